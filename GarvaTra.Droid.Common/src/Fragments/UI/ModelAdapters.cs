/*
 * Converts between the core address and booking types and the form models used by the booking
 * screens. Addresses go one way by splitting the street into two lines and the other way by
 * joining those lines with ", ". A JobBookingModel becomes a CabBookingRequest with a new GUID,
 * mapped addresses, a split proxy name and a payment type. The reverse builds a JobBookingModel
 * treated as an immediate, non-operator booking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarvaTra.Core.Models;
using GarvaTra.Droid.Common.Fragments.UI.Address;
using GarvaTra.Droid.Common.Fragments.UI.JobBooking;
using GarvaTra.Droid.Common.Fragments.UI.PaymentOptions;
using GarvaTra.Droid.Common.Fragments.UI.PersonalDetails;

namespace GarvaTra.Droid.Common.Fragments.UI
{
    public static class ModelAdapters
    {
        //Address
        public static AddressModel AddressAdapterToAddressModel(GarvaTra.Core.Models.Address model)
        {
            var res = new AddressModel();
            res.BuildingIdentifier = model.Building;
            // The street is split on commas with empty pieces dropped, so "1 High St,,Flat 2"
            // gives Address1 "1 High St" and Address2 "Flat 2"; any third piece is discarded, and
            // the spaces the ", " join adds are trimmed.
            var addressSplit = model.Street.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            // The Count checks give empty lines when the street has fewer pieces; a street of only
            // commas gives no pieces, so both lines are "".
            res.Address1 = addressSplit.Count() > 0 ? addressSplit[0].Trim() : "";
            res.Address2 = addressSplit.Count() > 1 ? addressSplit[1].Trim() : "";
            res.City = model.Town;
            res.County = model.County;
            res.PostCode = model.PostCode;

            res.Lat = model.Lat;
            res.Lng = model.Lng;

            return res;
        }
        public static GarvaTra.Core.Models.Address AddressAdapterToAddressModel(AddressModel model)
        {
            var res = new GarvaTra.Core.Models.Address();
            res.Building = model.BuildingIdentifier;
            // The lines are joined with ", " even when Address2 is empty, e.g. "1 High St, ".
            // Splitting that back gives "1 High St" and a blank piece that trims to "", so the
            // address round-trips.
            res.Street = model.Address1 + ", "+ model.Address2;
            res.Town = model.City;
            res.County = model.County;
            res.PostCode = model.PostCode;
            res.Lat = model.Lat;
            res.Lng = model.Lng;
            return res;
        }
        /// <summary>
        /// The body is the same as the overload above.
        /// </summary>
        public static GarvaTra.Core.Models.Address AddressModelToAddressAdapter(AddressModel model)
        {
            var res = new GarvaTra.Core.Models.Address();
            res.Building = model.BuildingIdentifier;
            res.Street = model.Address1 + ", " + model.Address2;
            res.Town = model.City;
            res.County = model.County;
            res.PostCode = model.PostCode;
            res.Lat = model.Lat;
            res.Lng = model.Lng;
            return res;
        }

        //JobBooking
        public static GarvaTra.Core.Models.CabBookingRequest JobBookingModelToCabBookingRequestAdapter(JobBookingModel model)
        {
            var res = new GarvaTra.Core.Models.CabBookingRequest();
            // An immediate booking sets BookingDate to the local time now (in this branch the
            // ternary always picks DateTime.Now); a pre-booking sets only PreBookDate.
            if (model.BookingDate.Immediately)
            {
                //Special case for immediate - modern timestamp must be there.
                res.BookingDate = model.BookingDate.Immediately ? DateTime.Now : model.BookingDate.SelectedValue;
            }
            else
            {
                res.PreBookDate = model.BookingDate.SelectedValue;
            }
            var personalDetailsModel = model.PersonalDetailsModel;
            if (model.PersonalDetailsModel != null)
            {
                res.CustomerName = personalDetailsModel.Name;
                res.CustomerPhone = personalDetailsModel.Mobile;
            }
            // A new GUID is made on every call, so converting the same model twice gives two
            // different booking ids.
            res.BookingIdGuid = Guid.NewGuid().ToString();
            // OriginAddress must be non-null; it supplies both the pick-up address and the notes.
            res.PickUpAddress = AddressModelToAddressAdapter(model.OriginAddress);
            res.Destinations = new List<GarvaTra.Core.Models.Address>();
            res.Destinations.AddRange(model.DestinationAddressList.AddressModels.Select(x => AddressModelToAddressAdapter(x)));
            res.DriverUserGuid = "";
            res.IsProxyBooking = model.IsOperatorBooking;
            res.Notes = model.OriginAddress.Notes;
            // The name splits on single spaces: "Jane Ann Smith" gives first "Jane" and last "Ann
            // Smith"; "Jane" gives last ""; a null or empty name is used as first, with last "".
            // This branch needs PersonalDetailsModel to be non-null.
            if (model.IsOperatorBooking)
            {
                //ProxyBooking
                var fullname = model.PersonalDetailsModel.Name;
                var nameSplit = !string.IsNullOrEmpty(fullname) ? fullname.Split(' ') : null;
                var first = nameSplit != null ? nameSplit.FirstOrDefault() : fullname;
                var last = nameSplit != null ? string.Join(" ", nameSplit.Skip(1)) : "";

                res.ProxyBooking_FirstName = first;
                res.ProxyBooking_LastName = last;
                res.ProxyBooking_Phone = model.PersonalDetailsModel.Mobile;
            }
            if (!model.BookingDate.Immediately)
            {
                res.PreBookDate = model.BookingDate.SelectedValue;
            }
            // Each option is checked on its own; if none matches, PaymentType keeps the value the
            // new request starts with.
            res.PONumber = "";
            if (model.PaymentOptionsModel.SelectedPaymentOption != null && model.PaymentOptionsModel.SelectedPaymentOption == PaymentOptions.PaymentOptions.Cash)
            {
                res.PaymentType = Core.Models.Enums.PaymentType.Cash;
            }
            if (model.PaymentOptionsModel.SelectedPaymentOption != null && model.PaymentOptionsModel.SelectedPaymentOption == PaymentOptions.PaymentOptions.Card)
            {
                res.PaymentType = Core.Models.Enums.PaymentType.Card;
            }
            if (model.PaymentOptionsModel.SelectedPaymentOption != null && model.PaymentOptionsModel.SelectedPaymentOption == PaymentOptions.PaymentOptions.Account)
            {
                res.PaymentType = Core.Models.Enums.PaymentType.Account;
            }
            return res;
        }
        public static JobBookingModel CabBookingRequestAdapterToJobBookingModel(CabBookingRequest model)
        {
            var res = new JobBookingModel();
            // Always marked immediate, on duty and not an operator booking; the date comes from
            // BookingDate only.
            res.BookingDate.Immediately = true;
            res.BookingDate.SelectedValue = model.BookingDate;
            res.DestinationAddressList.AddressModels.AddRange(model.Destinations.Select(x => AddressAdapterToAddressModel(x)));
            res.BookingSummary.PriceEstimate = model.FareEstimateFrom;
            // Compares enum names across two enum types, so this is true only when the request's
            // payment type is named the same as PaymentOptions.Card.
            res.HasPaymentCard = model.PaymentType.ToString() == PaymentOptions.PaymentOptions.Card.ToString();
            res.IsOnDuty = true;
            res.IsOperatorBooking = false;
            res.OriginAddress = AddressAdapterToAddressModel(model.PickUpAddress);
            res.PersonalDetailsModel.Mobile = model.CustomerPhone;
            res.PersonalDetailsModel.Name = model.CustomerName;
            return res;
        }
    }
}
