/*
 * Request-side models for cab bookings. They cover the booking itself with pickup, destinations,
 * fare range and payment, and lists of recent and pending jobs. Small bodies handle cancelling,
 * confirming a pre-booking, toggling driver duty, checking an instance ID, marking a passenger on
 * board and taking a payment. The list holders create empty lists in their constructors, so code
 * can add to them without a null check. Destinations in the booking is not created and stays null
 * until set.
 */
using System;
using System.Collections.Generic;
using GarvaTra.Core.Models.Enums;

namespace GarvaTra.Core.Models
{
    public class CabBookingRequest
    {
        public string BookingIdGuid { get; set; }
        public string CustomerUserGuid { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public bool IsProxyBooking { get; set; }
        public string ProxyBooking_FirstName { get; set; }
        public string ProxyBooking_LastName { get; set; }
        public string ProxyBooking_Phone { get; set; }
        public string DriverUserGuid { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// BookingDate is not nullable and is DateTime.MinValue until set. PreBookDate is null when
        /// no pre-booking date is given.
        /// </summary>
        public DateTime BookingDate { get; set; }
        public Address PickUpAddress { get; set; }
        public List<Address> Destinations { get; set; }
        /// <summary>
        /// FareEstimateFrom and FareEstimateTo hold the two ends of a fare estimate as decimals.
        /// </summary>
        public decimal FareEstimateFrom { get; set; }
        public decimal FareEstimateTo { get; set; }
        public int Timeout { get; set; }
        public PaymentType PaymentType { get; set; }
        public string PONumber { get; set; }

        public DateTime? PreBookDate { get; set; }
    
    }

    public class DriverHistoryData
    {
        public List<CabBookingResponse> RecentJobs { get; set; }

        public DriverHistoryData()
        {
            RecentJobs = new List<CabBookingResponse>();
        }
    }

    public class PassengerBookingsData
    {
        public List<CabBookingResponse> RecentJobs { get; set; }

        public List<CabBookingResponse> PendingJobs { get; set; }

        public PassengerBookingsData()
        {
            RecentJobs = new List<CabBookingResponse>();
            PendingJobs = new List<CabBookingResponse>();
        }
    }

    public class CancelBookingNotice
    {
        public CabBookingResponse CabBookingResponse { get; set; }
        public string BookingId { get; set; }
        public string Reason { get; set; }

    }


    public class ConfirmPreBookingRequest
    {
        public string BookingGuid { get; set; }
    }



    public class DriverDutyRequest
    {
        public bool IsAvailable { get; set; }
    }


    public class IsIIDGCMRegisteredModel
    {
        
        public string InstanceId { get; set; }
    }

    public class PassengerOnBoardRequest
    {
        public string BookingId { get; set; }
    }


    public class TakePaymentRequest
    {
        public string BookingId { get; set; }
        public PaymentType PaymentType { get; set; }
        public decimal Amount { get; set; }
    }
}
