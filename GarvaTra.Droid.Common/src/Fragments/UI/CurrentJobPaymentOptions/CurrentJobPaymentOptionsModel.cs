using System;
using System.Collections.Generic;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.Enums;

namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJobPaymentOptions
{
    /// <summary>
    /// The current booking, the payment types the server allows for it and the one chosen; a new
    /// booking raises OnUpdateCabBookingResponse so the allowed types are fetched again.
    /// </summary>
    public class CurrentJobPaymentOptionsModel
    {
        CabBookingResponse cabBookingResponse;

        public event EventHandler<CabBookingResponse> OnUpdateCabBookingResponse;

        public CabBookingResponse CabBookingResponse
        {
            get { return cabBookingResponse; }
            set
            {
                cabBookingResponse = value;
                if (OnUpdateCabBookingResponse != null)
                {
                    OnUpdateCabBookingResponse(this, value);
                }
            }
        }

        public List<PaymentType> PaymentTypes { get; set; }

        public PaymentType SelectedPaymentOption { get; set; }

        public bool HasAccount
        {
            get { return PaymentTypes != null && PaymentTypes.Contains(PaymentType.Account); }
        }

        public bool HasCard
        {
            get { return PaymentTypes != null && PaymentTypes.Contains(PaymentType.Card); }
        }
    }
}
