/*
 * Response and request models exchanged with the booking API. They cover a booking response
 * wrapping the request, driver profile and status, a registration result, a duty toggle, a
 * transaction check, two coordinate shapes and pre-booking job lists. Location and
 * UpdatePassengerLocationModel both hold a coordinate pair, but under different property names:
 * Latitude and Longitude versus Lat and Lng. So they serialize differently.
 */
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.GarvaTraAPIResponses;
using GarvaTra.Core.Models.GarvaTraAPIResponses.Enums;

namespace GarvaTra.Core.Models
{
    public class CabBookingResponse
    {
        public BookingResponseStatus BookingResponseStatus {get;set;}
        public CabBookingRequest CabBookingRequest { get; set; }
        public ProfileDriverInfoResponse ProfileDriverInfoResponse { get; set; }
        public bool StatusOk { get; set; }
        public string Message { get; set; }
    }

    public class RegisterResponse
    {
        public bool StatusOk { get; set; }
        public string Message { get; set; }
    }


    public class DriverOperatorDutyRequest
    {
        public bool IsAvailable { get; set; }
    }


    public class VerifyTransactionRequest
    {
        public string TransactionReference { get; set; }
    }


    public class Location
    {

        public Location()
        {
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }


    public class UpdatePassengerLocationModel
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public class PreBookingResponse
    {
        public System.Collections.Generic.List<CabBookingResponse> AvailableJobs { get; set; }
        public System.Collections.Generic.List<CabBookingResponse> AcceptedJobs { get; set; }
        /// <summary>
        /// Both lists start empty, so code can read them before any jobs are added.
        /// </summary>
        public PreBookingResponse()
        {
            AvailableJobs = new System.Collections.Generic.List<CabBookingResponse>();
            AcceptedJobs = new System.Collections.Generic.List<CabBookingResponse>();

        }
    }

}
