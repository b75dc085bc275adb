/*
 * Talks to the account endpoints: Login posts a password-grant form and returns the token, Logout
 * and IsAuthorised send that token as a bearer header, and the registration, profile and password
 * calls go through UrlService, which adds the stored token itself. Login, Logout, IsAuthorised and
 * GetVersionCode build their own HttpWebRequest on AppConstants.BaseAddress and read the reply by
 * hand, so they raise none of UrlService's request events. Failure handling differs per call:
 * Login and GetVersionCode let errors escape, Logout turns any exception into false, and
 * IsAuthorised turns only web errors into an unauthorised reply.
 */
using GarvaTra.Core.Constants;
using GarvaTra.Core.Extensions;
using GarvaTra.Core.Models;
using static GarvaTra.Core.Models.AccountBindingModels;
using GarvaTra.Core.Models.GarvaTraAPIResponses;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GarvaTra.Core.Services
{
    public class RemoteAuthService
    {
        UrlService urlSvc;

        public RemoteAuthService(UrlService _urlService)
        {
            urlSvc = _urlService;
        }

        /// <summary>
        /// Appends the relative path to BaseAddress, which already ends in a slash, and returns an
        /// unsent request on which the caller sets method and headers.
        /// </summary>
        private static HttpWebRequest GetRequest(string url)
        {
            var request = WebRequest.CreateHttp(new Uri(string.Format("{0}{1}", AppConstants.BaseAddress, url)));

            return request;
        }

        public async Task<TokenResponseModel> Login(string username, string password)
        {
            var request = GetRequest("Token");
            request.Method = "POST";

            // Encoding keeps characters such as & or = inside one field: a password a&b is sent as
            // a%26b and cannot split the form.
            var encodedUsername = WebUtility.UrlEncode(username);
            var encodedPassword = WebUtility.UrlEncode(password);
            var postData = $"username={encodedUsername}&password={encodedPassword}&grant_type=password";

            var bytes = Encoding.UTF8.GetBytes(postData);
            using (var requestStream = await request.GetRequestStreamAsync())
                requestStream.Write(bytes, 0, bytes.Length);

            // A rejected login, like any non-success status, surfaces here as a WebException;
            // Login catches nothing, so it reaches the caller.
            var response = await request.GetResponseAsync();
            var responseValue = string.Empty;
            using (var responseStream = response.GetResponseStream())
                responseValue = new StreamReader(responseStream).ReadToEnd();

            return JsonConvert.DeserializeObject<TokenResponseModel>(responseValue);
        }

        public async Task<bool> Logout(string accessToken)
        {
            var request = GetRequest("api/AccountApi/Logout");
            request.Method = "POST";
            request.Headers["Authorization"] = $"Bearer {accessToken}";
            
            try
            {
                var response = await request.GetResponseAsync();
                var responseValue = string.Empty;
                using (var responseStream = response.GetResponseStream())
                    responseValue = new StreamReader(responseStream).ReadToEnd();

                // Only checks that the body parses; text that is not JSON throws here and so makes
                // Logout report false.
                var responseModel = JsonConvert.DeserializeObject<object>(responseValue);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Any WebException, whether a 401 or a dropped connection, yields Authorised false with
        /// the current local time in ticks and a status text from Helpers; errors while parsing the
        /// body are not caught and reach the caller.
        /// </summary>
        public async Task<IsAuthorisedResponse> IsAuthorised(string accessToken)
        {
            var request = GetRequest("api/GarvaTraApi/IsAuthorised");
            request.Method = "POST";
            request.Accept = "application/json";

            request.Headers["Authorization"] = $"Bearer {accessToken}";

            try
            {
                // Opening the request stream sends the POST with an empty body, after the auth
                // header is set; a failure here is a web error like any other.
                using (await request.GetRequestStreamAsync()) { }
                using (var response = await request.GetResponseAsync())
                using (var responseStream = response.GetResponseStream())
                {
                    return JsonConvert.DeserializeObject<IsAuthorisedResponse>(new StreamReader(responseStream).ReadToEnd());
                }
            }
            catch (WebException webEx)
            {
                // If err in any way then user needs to login
                return new IsAuthorisedResponse
                {
                    Authorised = false,
                    AuthDate = DateTime.Now.Ticks,
                    Status = Helpers.HandleWebExceptionStatus(webEx.Status)
                };
            }
        }

        public async Task<AppVersionsResponse> GetVersionCode()
        {
            var request = GetRequest("api/AccountApi/GetVersionCode");
            request.Method = "POST";

            // Opening and closing the request stream sends the POST with an empty body before the
            // response is read; any failure, here or below, reaches the caller.
            using (await request.GetRequestStreamAsync()) { }
            var response = await request.GetResponseAsync();
            var responseValue = string.Empty;
            using (response)
            using (var responseStream = response.GetResponseStream())
                responseValue = new StreamReader(responseStream).ReadToEnd();

            return JsonConvert.DeserializeObject<AppVersionsResponse>(responseValue);
        }

        /// <summary>
        /// Builds a passenger registration with IsDriver false and no vehicle data, posted without
        /// a bearer header so no stored token is needed.
        /// </summary>
        public async Task<RegisterResponse> RegisterPassenger(string name, string email, string homeStreet, string homeTown, 
            string homePostcode, string mobileNumber, string password, string referrer)
        {
            var model = new RegisterBindingModel();
            model.Name = name;
            model.Email = email;
            model.HomeStreet = homeStreet;
            model.HomeTown = homeTown;
            model.HomePostcode = homePostcode;
            model.MobileNumber = mobileNumber;
            model.Password = password;
            model.IsDriver = false;
            model.ReferralNumber = referrer;

            return await urlSvc.LoadUrlAsync<RegisterBindingModel, RegisterResponse>(AppConstants.BaseAddress + "api/AccountApi/Register", model, false);
        }

        /// <summary>
        /// Same endpoint as RegisterPassenger, but with IsDriver true and the badge, plate,
        /// vehicle, council area and payment choices filled in; acceptedCardPayments maps to
        /// AcceptCardPayments.
        /// </summary>
        public async Task<RegisterResponse> RegisterDriver(string name, string email, string homeStreet, string homeTown, 
            string homePostcode, string mobileNumber, string badgeNumber, string plateNumber, string vehicleMake, 
            string vehicleModel, string vehicleColor, string vehicleReg, int numberOfSeats, string councilArea, string password, 
            bool acceptJobsByPhone, bool acceptAccountPayments, bool acceptedCardPayments)
        {
            var model = new RegisterBindingModel();
            model.Name = name;
            model.Email = email;
            model.HomeStreet = homeStreet;
            model.HomeTown = homeTown;
            model.HomePostcode = homePostcode;
            model.MobileNumber = mobileNumber;
            model.BadgeNumber = badgeNumber;
            model.PlateNumber = plateNumber;
            model.VehicleMake = vehicleMake;
            model.VehicleModel = vehicleModel;
            model.VehicleColour = vehicleColor;
            model.VehicleReg = vehicleReg;
            model.NumberOfSeats = numberOfSeats;
            model.CouncilArea = councilArea;
            model.Password = password;
            model.IsDriver = true;
            model.AcceptJobsByPhone = acceptJobsByPhone;
            model.AcceptAccountPayments = acceptAccountPayments;
            model.AcceptCardPayments = acceptedCardPayments;

            return await urlSvc.LoadUrlAsync<RegisterBindingModel, RegisterResponse>(AppConstants.BaseAddress + "api/AccountApi/Register", model, false);
        }

        /// <summary>
        /// Fetches the profile with a GET; a null result or a reply of the text null gives null.
        /// </summary>
        public async Task<RegisterBindingModel> GetProfile()
        {
            return await urlSvc.LoadUrlAsync<RegisterBindingModel>(AppConstants.BaseAddress + "/api/cabgoapi/GetProfile", true);
        }

        /// <summary>
        /// Posts the whole profile; the reply is parsed as a plain object and discarded, so success
        /// is only the absence of an exception.
        /// </summary>
        public async Task UpdateProfile(RegisterBindingModel profile)
        {
            await urlSvc.LoadUrlAsync<RegisterBindingModel, object>(AppConstants.BaseAddress + "/api/cabgoapi/UpdateProfile", profile, true);
        }

        public async Task<bool> UpdatePassword(string oldpassword, string newpassword)
        {
            // The anonymous object serializes to a JSON body with the fields oldpassword and
            // newpassword, named after the parameters.
            var obj = await urlSvc.LoadUrlAsync<object, Newtonsoft.Json.Linq.JObject>(AppConstants.BaseAddress + "/api/cabgoapi/UpdatePassword", 
                new { oldpassword, newpassword}, true);

            // Only the exact status "ok" counts as success; no reply or no "status" is a failure.
            return obj.HasStatus("ok");
        }
    }
}
