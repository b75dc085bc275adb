/*
 * Calls the booking API under BaseApiUrl and turns each JSON reply into a typed result. LoadData
 * builds the request and adds a bearer token when one is given. For non-GET methods it writes args
 * as a key=value body, then reads the whole reply and parses it with Json.NET. GetUserGuid and
 * UpdateUserGCMRegId are thin calls through it. Failures from writing or reading reach the caller,
 * including error replies that surface as WebException.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using GarvaTra.Core.Extensions;
using Newtonsoft.Json;
using GarvaTra.Core.Services;

namespace GarvaTra.Core.Services
{
    public class RemoteApiService : IRemoteApiService
    {
        
        private UrlService urlService;

        public RemoteApiService(UrlService _urlService) {

            urlService = _urlService;

        }


        public async Task<string> GetUserGuid(string authToken)
        {
            // Null args give an empty query, so the URL ends with a bare question mark.
            return await LoadData<string>("api/appapi/GetUserGuid", null, "GET", authToken);
        }

        public async Task<bool> UpdateUserGCMRegId(string regId, string authToken) {
            var args = new Dictionary<string, string>();
            args.Add("regId", regId);
            // Sent as GET, so the ID goes in the URL: regId abc gives
            // api/cabgoapi/UpdateRegId?regId=abc after the base address.
            return await LoadData<bool>("api/cabgoapi/UpdateRegId", args, "GET", authToken);
        }

        public async Task<T> LoadData<T>(string apiUrl,Dictionary<string,string> args, string requestType, string authToken="")
        {
            HttpWebRequest request;

            switch (requestType.ToUpper()) {

                case "GET":
                    // Method is left at HttpWebRequest's default of GET here, which is what makes
                    // the body step below skip this case.
                    request = HttpWebRequest.CreateHttp(new Uri(string.Format("{0}{1}?{2}",GlobalConstants.BaseApiUrl, apiUrl, args.ToQueryString())));
                    break;
                
                default:
                    request = HttpWebRequest.CreateHttp(new Uri(string.Format("{0}{1}", GlobalConstants.BaseApiUrl, apiUrl)));
                    request.Method = requestType.ToUpper();
                        break;

            }

            // An empty or null token leaves the request without an Authorization header. It is set
            // before any body is written, since the headers cannot change after that.
            if (!string.IsNullOrEmpty(authToken)) {
                request.Headers["Authorization"] = string.Format("Bearer {0}", authToken);
            }

            if (request.Method != "GET") {
                    // The body uses the same key=value&key=value text as a query string, encoded
                    // as UTF-8.
                    var requestBody = args.ToQueryString();
                    byte[] bytes = Encoding.UTF8.GetBytes(requestBody);
                    try {
                        using (var stream = await request.GetRequestStreamAsync())
                            {
                                stream.Write(bytes, 0, bytes.Length);
                            }
                        }
                        catch (Exception)
                        {   
                            throw;
                        }
            }

            try
            {
                var response = await request.GetResponseAsync();

                string resp;
                using (var stream = response.GetResponseStream()) using (var reader = new System.IO.StreamReader(stream)) {
                    resp = reader.ReadToEnd();
                }
                // The whole reply is parsed as T, so a string result must arrive as a JSON string
                // literal.
                T result = JsonConvert.DeserializeObject<T>(resp);
                return result;
            }
            catch (Exception)
            {   
                throw;
            }

        }

    }
}
