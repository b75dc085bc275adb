/*
 * Holds the four page models of the current job screen and announces changes to each one through
 * its own event. For each sub-model, both the property setter and a matching Update method raise
 * that sub-model's event with null event args. The hosting fragment listens to three of these
 * events to refresh its pages. UpdateWithCabBookingResponse spreads one booking response into all
 * four sub-models in a fixed order, and two static helpers round-trip the whole model through JSON
 * for saved state.
 */
using GarvaTra.Droid.Common.Fragments.UI.BookingSummary;
using GarvaTra.Core.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJobComponent
{
    public class CurrentJobComponentFragmentModel
    {
        #region "Events/Pub"
        /// <summary>
        /// The Update method raises this event without replacing the object, for changes made in
        /// place such as editing the item list.
        /// </summary>
        public event EventHandler OnUpdateCurrentJobWaypointsModel;
        public void UpdateCurrentJobWaypointsModel()
        {
            if (OnUpdateCurrentJobWaypointsModel != null)
            {
                OnUpdateCurrentJobWaypointsModel(this, null);
            }
        }
        CurrentJobWaypoints.CurrentJobWaypointsModel currentJobWaypointsModel;
        public CurrentJobWaypoints.CurrentJobWaypointsModel CurrentJobWaypointsModel
        {
            get
            {
                return currentJobWaypointsModel;
            }
            set
            {
                currentJobWaypointsModel = value;
                if (OnUpdateCurrentJobWaypointsModel != null)
                {
                    OnUpdateCurrentJobWaypointsModel(this, null);
                }
            }
        }

        public event EventHandler OnUpdateCurrentJobPaymentOptionsModel;
        public void UpdateCurrentJobPaymentOptionsModel()
        {
            if (OnUpdateCurrentJobPaymentOptionsModel != null)
            {
                OnUpdateCurrentJobPaymentOptionsModel(this, null);
            }
        }
        CurrentJobPaymentOptions.CurrentJobPaymentOptionsModel currentJobPaymentOptionsModel;
        public CurrentJobPaymentOptions.CurrentJobPaymentOptionsModel CurrentJobPaymentOptionsModel
        {
            get
            {
                return currentJobPaymentOptionsModel;
            }
            set
            {
                currentJobPaymentOptionsModel = value;
                if (OnUpdateCurrentJobPaymentOptionsModel != null)
                {
                    OnUpdateCurrentJobPaymentOptionsModel(this, null);
                }
            }
        }

        public event EventHandler OnUpdateCurrentJobCompleteModel;
        public void UpdateCurrentJobCompleteModel()
        {
            if (OnUpdateCurrentJobCompleteModel != null)
            {
                OnUpdateCurrentJobCompleteModel(this, null);
            }
        }
        CurrentJobComplete.CurrentJobCompleteModel currentJobCompleteModel;
        public CurrentJobComplete.CurrentJobCompleteModel CurrentJobCompleteModel
        {
            get
            {
                return currentJobCompleteModel;
            }
            set
            {
                currentJobCompleteModel = value;
                if (OnUpdateCurrentJobCompleteModel != null)
                {
                    OnUpdateCurrentJobCompleteModel(this, null);
                }
            }
        }

        public event EventHandler OnUpdateCurrentJobFinalOverviewModel;
        public void UpdateCurrentJobFinalOverviewModel()
        {
            if (OnUpdateCurrentJobFinalOverviewModel != null)
            {
                OnUpdateCurrentJobFinalOverviewModel(this, null);
            }
        }
        CurrentJobFinalOverview.CurrentJobFinalOverviewModel currentJobFinalOverviewModel;
        public CurrentJobFinalOverview.CurrentJobFinalOverviewModel CurrentJobFinalOverviewModel
        {
            get
            {
                return currentJobFinalOverviewModel;
            }
            set
            {
                currentJobFinalOverviewModel = value;
                if (OnUpdateCurrentJobFinalOverviewModel != null)
                {
                    OnUpdateCurrentJobFinalOverviewModel(this, null);
                }
            }
        }
        #endregion

        public CurrentJobComponentFragmentModel()
        {
            // The setters run here, but no handlers are attached yet, so no events fire. The
            // payment option defaults to Cash.
            CurrentJobWaypointsModel = new CurrentJobWaypoints.CurrentJobWaypointsModel();
            CurrentJobPaymentOptionsModel = new CurrentJobPaymentOptions.CurrentJobPaymentOptionsModel();
            CurrentJobPaymentOptionsModel.SelectedPaymentOption = Core.Models.Enums.PaymentType.Cash;
            CurrentJobCompleteModel = new CurrentJobComplete.CurrentJobCompleteModel();
            CurrentJobFinalOverviewModel = new CurrentJobFinalOverview.CurrentJobFinalOverviewModel();
        }
        public void UpdateWithCabBookingResponse(Core.Models.CabBookingResponse cabBookingResponse)
        {
            // The existing list is cleared and refilled rather than replaced. A page holding the
            // same list object sees the new destinations, and repeated calls do not pile up
            // duplicates.
            CurrentJobWaypointsModel.Items.Clear();
            CurrentJobWaypointsModel.Items.AddRange(cabBookingResponse.CabBookingRequest.Destinations);
            UpdateCurrentJobWaypointsModel();

            // The payment options, complete and final overview models all receive the same
            // response object.
            CurrentJobPaymentOptionsModel.CabBookingResponse = cabBookingResponse;
            UpdateCurrentJobPaymentOptionsModel();

            CurrentJobCompleteModel.CabBookingResponse = cabBookingResponse;
            UpdateCurrentJobCompleteModel();

            CurrentJobFinalOverviewModel.CabBookingResponse = cabBookingResponse;
            // The fare is copied from the complete model as it stands now, not taken from the
            // response, so the overview gets whatever fare the complete model already holds.
            CurrentJobFinalOverviewModel.FarePrice = CurrentJobCompleteModel.FarePrice;
            UpdateCurrentJobFinalOverviewModel();
        }

        public static string GetModelJson(CurrentJobComponentFragmentModel model)
        {
            // Json.NET writes the public properties; event subscribers are not part of the JSON,
            // so a restored model starts with no handlers.
            return JsonConvert.SerializeObject(model);
        }
        public static CurrentJobComponentFragmentModel GetJobBookingModel(string json)
        {
            // Deserialising runs the parameterless constructor and then sets the properties, which
            // raises events that have no subscribers yet.
            return JsonConvert.DeserializeObject<CurrentJobComponentFragmentModel>(json);
        }
    }
}
