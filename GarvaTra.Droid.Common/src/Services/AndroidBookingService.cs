/*
 * Turns a booking model into a cab booking request, posts it to the remote booking endpoint and
 * returns the parsed response.
 */
namespace GarvaTra.Droid.Common.Services
{
    using System.Threading.Tasks;
    using GarvaTra.Core.Models;
    using GarvaTra.Core.Services;
    using GarvaTra.Droid.Common.Fragments.UI;
    using GarvaTra.Droid.Common.Fragments.UI.JobBooking;
     
    public class AndroidBookingService
    {
        private readonly UrlService urlService;

        public AndroidBookingService(UrlService _urlService)
        {
            urlService = _urlService;
        }

        public async Task<CabBookingResponse> BookNow(JobBookingModel model)
        {           
            // There is no error handling here, so exceptions from the adapter or from the request
            // reach the awaiting caller.
            var request = ModelAdapters.JobBookingModelToCabBookingRequestAdapter(model);

            var responseObject = await urlService.LoadUrlAsync<CabBookingRequest, CabBookingResponse>("https://system2.booking.example//api/cabgoapi/RequestBooking", request, true);

            return responseObject;            
        }
    }
}
