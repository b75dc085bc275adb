/*
 * Holds the API base address and the page address for each content type.
 */
using System.Collections.Generic;

namespace GarvaTra.Core
{
    public static class GlobalConstants
    {

        /// <summary>
        /// The trailing slash lets callers append relative paths such as api/appapi/GetUserGuid
        /// directly.
        /// </summary>
        public const string BaseApiUrl = "https://system2.taxibooking.example/";

        public enum ContentTypes
        {

            FAQ,
            Details
        }

        public static Dictionary<ContentTypes, string> ContentUrls = new Dictionary<ContentTypes, string>(){
            {ContentTypes.FAQ,"https://system2.taxibooking.example/cabgoapp/faq"},
            {ContentTypes.Details,"https://www.taxibooking.example/Content/PassengerAppContent"},
        };
    }
}
