/*
 * Asks the fare API for the prices of a journey: the waypoints and journey date are wrapped in a
 * GetFaresRequest and posted as JSON with the stored bearer token through UrlService.
 */
using GarvaTra.Core.Constants;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.FareApiModels;
using System.Threading.Tasks;

namespace GarvaTra.Core.Services
{
    public class FareService
    {
        private UrlService urlService;

        public FareService(UrlService _urlService)
        {
            urlService = _urlService;
        }

        public async Task<FareResponse> GetFares(System.Collections.Generic.List<Address> waypoints, System.DateTime journeyDate)
        {
            var data = new GetFaresRequest()
            {
                Waypoints = waypoints,
                JourneyDate = journeyDate
            };

            // Returns the default FareResponse when UrlService reports a 401 to a subscribed
            // AuthenticationError handler instead of throwing.
            return await urlService.LoadUrlAsync<GetFaresRequest, FareResponse>($"{AppConstants.BaseAddress}api/fareapi/GetFares", data, true);
        }
    }
}
