/*
 * Fetches the charity list and available payment types, and checks an instance id's registration,
 * by handing each request to the shared UrlService and returning its typed result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GarvaTra.Core.Models.GarvaTraAPIResponses;

using GarvaTra.Core.Models;
using GarvaTra.Core.Models.Enums;

namespace GarvaTra.Core.Services
{
    public class PassengerService
    {
        /// <summary>
        /// Set once by the constructor; every method sends its request through it.
        /// </summary>
        UrlService urlService;
        public PassengerService(UrlService _urlService)
        {
            urlService = _urlService;
        }

        public async Task<List<Charity>> GetCharities()
        {
            // Passes false as the final flag, unlike the other two calls, which pass true.
            var charities = await urlService.LoadUrlAsync<List<Charity>>("https://system2.taxi.example//api/cabgoapi/GetCharities", false);
            return charities;
        }

        public async Task<List<PaymentType>> AvailablePaymentTypes()
        {
            var paymentTypes = await urlService.LoadUrlAsync<List<PaymentType>>("https://system2.taxi.example//api/cabgoapi/AvailablePaymentTypes",true);
            return paymentTypes;
        }


        public async Task<bool> GetIsIIDGCMRegistered(string iid)
        {
            var request=  new IsIIDGCMRegisteredModel();
            request.InstanceId = iid;
            // Wraps the id in a request model and returns the boolean read from the reply.
            var isIIDGCMRegistered = await urlService.LoadUrlAsync<IsIIDGCMRegisteredModel, bool>("https://system2.taxi.example//api/cabgoapi/GetIsIIDGCMRegistered", request,true);
            return isIIDGCMRegistered;
        }
    }
}
