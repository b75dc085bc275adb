/*
 * Sends JSON requests over HttpWebRequest and hands back the body, adding the stored bearer token
 * when asked. The two generic LoadUrlAsync overloads serialize input for a POST or send a bodiless
 * GET, then deserialize whatever the string-returning LoadUrlAsync returns; that overload does all
 * the network work. StartedRequest and EndedRequest bracket each call so subscribers can track
 * calls in progress. A 401 reply is swallowed and returned as null only while AuthenticationError
 * has a subscriber; otherwise every web error reaches the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using GarvaTra.Core.Extensions;

namespace GarvaTra.Core.Services
{
    public class UrlService
    {
        /// <summary>
        /// Read on every authenticated request, so a token changed after construction is used at
        /// once.
        /// </summary>
        ISettingsService settingService;

        public UrlService(ISettingsService _settings)
        {
            settingService = _settings;
        }

        // Events
        public event Action StartedRequest;
        public event Action EndedRequest;
        public event Action AuthenticationError;

        /// <summary>
        /// Uses default Json.NET settings; a null input becomes the text null.
        /// </summary>
        string SerializeObject(object data)
        {
            var jsonSettings = new JsonSerializerSettings();

            var serializedStr = JsonConvert.SerializeObject(data, Formatting.None, jsonSettings);
            
            return serializedStr;
        }

        /// <summary>
        /// With data left at its default of null, the body sent is the four characters null,
        /// because that text is not empty; a null result, as after a handled 401, gives
        /// default(Tout).
        /// </summary>
        public async Task<Tout> LoadUrlAsync<Tin, Tout>(string url, Tin data = default(Tin), bool isAuthenticated = true)
        {
            var result = await LoadUrlAsync("POST", url, SerializeObject(data), isAuthenticated);

            if (result != null)
            {
                var obj = JsonConvert.DeserializeObject<Tout>(result);
                return obj;
            }

            return default(Tout);
        }

        /// <summary>
        /// Sends a GET with an empty body string, so no body is written; a reply of the JSON
        /// literal null is treated like no reply and gives default(Tout).
        /// </summary>
        public async Task<Tout> LoadUrlAsync<Tout>(string url, bool isAuthenticated = true)
        {
            var result = await LoadUrlAsync("GET", url, string.Empty, isAuthenticated);

            if (result != null && result != "null")
            {
                var obj = JsonConvert.DeserializeObject<Tout>(result);
                return obj;
            }

            return default(Tout);
        }

        /// <summary>
        /// EndedRequest is raised once the call ends, whether the body write, the response or
        /// neither fails.
        /// </summary>
        public async Task<string> LoadUrlAsync(string method, string url, string data, bool isAuthenticated)
        {
            if (StartedRequest != null) 
                StartedRequest ();

            var request = HttpWebRequest.CreateHttp (url);
            request.Method = method;

            if (isAuthenticated)
                request.Headers["Authorization"] = $"Bearer {this.settingService.AuthToken}";

            if (!string.IsNullOrEmpty(data))
            {
                request.ContentType = "application/json";
                var bytes = Encoding.UTF8.GetBytes(data);

                try 
                {
                    using (var stream = await request.GetRequestStreamAsync())
                        stream.Write(bytes, 0, bytes.Length);
                } 
                catch (Exception) 
                {
                    // Raised here because the try with the finally below has not been entered yet,
                    // so it fires once, not twice.
                    if (EndedRequest != null) 
                        EndedRequest ();
                    
                    throw;
                }
            }

            try 
            {
                using (var response = await request.GetResponseAsync())
                using(var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream)) 
                {
                    var output = reader.ReadToEnd();
                    return output;
                }
            } 
            catch(WebException ex) 
            { 
                var httpResponse = ex.Response as HttpWebResponse;
                // Only a 401 with a subscribed handler returns null; other codes, and failures
                // with no response at all such as a refused connection, rethrow.
                if(httpResponse != null && (int)httpResponse.StatusCode == 401)
                {
                    if (AuthenticationError != null) {
                        AuthenticationError();
                        return null;
                    }

                    throw;
                }
                else
                    throw;
            }
            finally
            {
                if (EndedRequest != null)
                    EndedRequest ();
            }
        }
    }
}
