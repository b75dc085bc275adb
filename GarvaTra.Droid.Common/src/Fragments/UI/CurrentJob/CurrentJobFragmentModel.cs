/*
 * Holds the booking shown on the current job screen and converts the whole model to and from JSON
 * with Json.NET. The JSON has a single CabBookingResponse property.
 */
using Newtonsoft.Json;
using GarvaTra.Core.Models;

namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJob
{
    public class CurrentJobFragmentModel
    {
        private CabBookingResponse cabBookingResponse;
        public CabBookingResponse CabBookingResponse
        {
            get { return cabBookingResponse; }
            set { cabBookingResponse = value; }
        }

        public static string GetModelJson(CurrentJobFragmentModel model) {
            return JsonConvert.SerializeObject (model);
        }

        public static CurrentJobFragmentModel GetJobBookingModel(string json) {
            return JsonConvert.DeserializeObject<CurrentJobFragmentModel> (json);
        } 
    }
}
