/*
 * A postal address with coordinates that can print itself as one line.
 */
using System.Linq;

namespace GarvaTra.Core.Models
{
    public class Address
    {
    
        public string Building { get; set; }
        public string Street { get; set; }
        public string Town { get; set; }
        public string County { get; set; }
        public string PostCode { get; set; }
        
        public double Lat { get; set; }
        public double Lng { get; set; }

        public string AsCommaDelimited() {

            // Empty parts and the coordinates are left out: Street High St, Town Leeds and
            // PostCode LS1 give High St, Leeds, LS1.
            return string.Join(", ", new [] { Building, Street, Town, County, PostCode }.Where(s => !string.IsNullOrEmpty(s)).ToArray());

        }

    }
}
