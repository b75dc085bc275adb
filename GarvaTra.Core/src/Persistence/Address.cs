/*
 * SQLite row for an address with street, town, county, postcode and coordinates; the database
 * assigns Id on insert, and Booking refers to a row through PickupAddressId.
 */
using Newtonsoft.Json;
using SQLite.Net.Attributes;

namespace GarvaTra.Core.Persistence
{
    public class Address
    {
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        public string Street { get; set; }
        public string Town { get; set; }
        public string County { get; set; }
        public string Postcode { get; set; }

        public double lat { get; set; }
        public double lon { get; set; }

        public Address()
        {

        }
    }
}
