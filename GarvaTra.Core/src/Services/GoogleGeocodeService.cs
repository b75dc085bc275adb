/*
 * Looks up places through the Google Geocoding API, sending either address text or coordinates as
 * the address query. Each method loads the JSON reply through UrlService into the nested result
 * classes, then reads the first result. It takes either that result's location or its address
 * components, picked by type, into an Address. Only GeocodeFormattedAddress copies coordinates
 * into the Address and copes with an empty result list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using GarvaTra.Core.Models;

namespace GarvaTra.Core.Services
{
    public class GoogleGeocodeService
    {
        /// <summary>
        /// {0} takes the escaped query text; region=gb biases matches toward the United Kingdom.
        /// </summary>
        const string geoCodeUrl = "https://maps.googleapis.com/maps/api/geocode/json?address={0}&region=gb";

        UrlService _urlService;

        public GoogleGeocodeService(UrlService urlService){
            _urlService=urlService;
        }

        /// <summary>
        /// Location here is the nested lat and lng class, not the model type of the same name.
        /// </summary>
        public async Task<Location> GeocodeAddress(string address){

            var results = await _urlService.LoadUrlAsync<GeocodeResults>(string.Format(geoCodeUrl, Uri.EscapeDataString(address)),false);
            // With no results, First throws and the returned task faults.
            return results.results.First().geometry.location;

        }

        public async Task<Address> GeocodeFormattedAddress(string addressStr){

            var results = await _urlService.LoadUrlAsync<GeocodeResults>(string.Format(geoCodeUrl, Uri.EscapeDataString(addressStr)),false);

            var address = new Address();

            // With no results, the blank Address made above is returned: null text parts and zero
            // coordinates.
            if(results.results.Any()){

                var location = results.results.First().geometry.location;
                var adComp = results.results.First().address_components;

                var streetNo = AddressPart(adComp,"street_number");
                var building = AddressPart(adComp,"premise");
                // The street number follows the premise after a space: premise Rose Court and
                // number 12 give Rose Court 12. With no premise, the result is a space then 12.
                address = new Address(){
                    Building=building+(!string.IsNullOrEmpty(streetNo) ? " "+streetNo: ""),
                    Street=AddressPart(adComp,"route"),
                    Town=AddressPart(adComp,"postal_town"),
                    County=AddressPart(adComp,"administrative_area_level_2"),
                    PostCode=AddressPart(adComp,"postal_code"),
                    Lat = location.lat,
                    Lng = location.lng
                };

            }

            return address;

        }

        public async Task<Address> ReverseGeocodeAddress(double lat, double lng)
        {

            // Coordinates are sent through the same address query as "lat,lng" text, with a decimal
            // point whatever the phone's culture; the reply's location is ignored, so Lat and Lng
            // stay zero.
            var results = await _urlService.LoadUrlAsync<GeocodeResults>(string.Format(geoCodeUrl, Uri.EscapeDataString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}",lat,lng))),false);

            // Unlike GeocodeFormattedAddress, an empty result list makes First throw here.
            var addComp = results.results.First().address_components;

            var streetNo = AddressPart(addComp,"street_number");
            var building = AddressPart(addComp,"premise");
            return new Address()
            {
                Building = building + (!string.IsNullOrEmpty(streetNo) ? " " + streetNo : ""),
                Street = AddressPart(addComp, "route"),
                Town = AddressPart(addComp, "postal_town"),
                County = AddressPart(addComp, "administrative_area_level_2"),
                PostCode = AddressPart(addComp, "postal_code")
            };

        }


        /// <summary>
        /// Returns the long name of the first component listing the type, or an empty string when
        /// none does. So a missing part becomes empty text rather than null.
        /// </summary>
        static string AddressPart(List<AddressComponent> address_components, string type){
            var addComp = address_components.FirstOrDefault(a => a.types.Contains(type));
            if(addComp==null)
                return "";
            return  addComp.long_name;
        }

        /// <summary>
        /// The nested classes mirror the reply's JSON field names, so the reply's fields map onto
        /// them by name.
        /// </summary>
        public class Geometry
        {
            public Location location { get; set; }
        }

        public class Result
        {
            public Geometry geometry { get; set; }
            public List<AddressComponent> address_components { get; set; }
        }

        public class GeocodeResults
        {
            public List<Result> results { get; set; }
        }

        public class Location
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        public class AddressComponent
        {
            public string long_name { get; set; }
            public string short_name { get; set; }
            public List<string> types { get; set; }
        }

    }
}
