/*
 * An address as the booking form edits it: building, two address lines, city, county and postcode,
 * its coordinates, pickup notes, and which controls the address page shows.
 */
using System.Linq;

namespace GarvaTra.Droid.Common.Fragments.UI.Address
{
    public class AddressModel
    {
        public string BuildingIdentifier { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string PostCode { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public string Notes { get; set; }

        public AddressViewType AddressViewType { get; set; }
        public bool ShowControlButtons { get; set; }
        public bool ShowGeolocationButton { get; set; }

        /// <summary>
        /// The address as one line for the geocoder, empty parts left out: for example
        /// "12 Park Row, Leeds, LS1 5HD".
        /// </summary>
        public override string ToString()
        {
            var street = string.Join(" ", new[] { BuildingIdentifier, Address1 }.Where(s => !string.IsNullOrWhiteSpace(s)));
            return string.Join(", ", new[] { street, Address2, City, County, PostCode }.Where(s => !string.IsNullOrWhiteSpace(s)));
        }
    }
}
