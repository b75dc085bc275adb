/*
 * Builds a fare quote request from a booking model, with the origin and all destinations as
 * waypoints, posts it to the remote fare endpoint and returns the parsed reply.
 */
using System.Linq;

namespace GarvaTra.Droid.Common.Services
{
    using System.Threading.Tasks;
    using GarvaTra.Core.Models;
    using GarvaTra.Core.Models.FareApiModels;
    using GarvaTra.Core.Services;
    using GarvaTra.Droid.Common.Fragments.UI.Address;
    using GarvaTra.Droid.Common.Fragments.UI.JobBooking;

    public class FareApiService
    {
        private readonly UrlService urlService;

        public FareApiService(UrlService _urlService)
        {
            urlService = _urlService;
        }

        public async Task<FareResponse> GetFares(JobBookingModel jobBookingModel)
        {
            var request = new GetFaresRequest();
            request.JourneyDate = jobBookingModel.BookingDate.SelectedValue;

            // The origin must go first; destinations follow in list order, so an origin plus two
            // drop-offs gives three waypoints.
            request.Waypoints.Add(AddressModelToAddressAdapter(jobBookingModel.OriginAddress));

            var dests = jobBookingModel.DestinationAddressList.AddressModels.Select(x => AddressModelToAddressAdapter(x)).ToList();
            request.Waypoints.AddRange(dests);

            var responseObject = await urlService.LoadUrlAsync<GetFaresRequest, FareResponse>("https://system2.booking.example//api/fareapi/GetFares", request, true);

            return responseObject;
        }

        private static Address AddressModelToAddressAdapter(AddressModel model)
        {
            // Address1 and Address2 are joined with a comma and a space, so 1 High St and Flat 2
            // become "1 High St, Flat 2"; an empty or null second line still leaves the separator
            // at the end.
            return new Address
            {
                Building = model.BuildingIdentifier,
                Street = model.Address1 + ", " + model.Address2,
                Town = model.City,
                County = model.County,
                PostCode = model.PostCode,
                Lat = model.Lat,
                Lng = model.Lng
            };
        }
    }
}
