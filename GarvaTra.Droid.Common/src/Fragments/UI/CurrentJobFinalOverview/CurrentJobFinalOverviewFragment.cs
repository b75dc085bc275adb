/*
 * Last step of the current ride: what was taken, and for which pickup.
 */
using System.Globalization;
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Core.Models;

namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJobFinalOverview
{
    /// <summary>
    /// A FarePrice of 0 makes the page show only the pickup line.
    /// </summary>
    public class CurrentJobFinalOverviewModel
    {
        public CabBookingResponse CabBookingResponse { get; set; }
        public decimal FarePrice { get; set; }
    }

    public class CurrentJobFinalOverviewFragment : UIViewPagerFragmentBase
    {
        View view;
        CurrentJobFinalOverviewModel model;

        public CurrentJobFinalOverviewModel Model
        {
            get { return model; }
            set
            {
                model = value;
                UpdateView();
            }
        }

        public CurrentJobFinalOverviewFragment()
        {
            model = new CurrentJobFinalOverviewModel();
        }

        public CurrentJobFinalOverviewFragment(CurrentJobFinalOverviewModel model)
        {
            this.model = model;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Title = "Overview";
            view = inflater.Inflate(Resource.Layout.f_currentjobfinaloverviewfragment, null);
            UpdateView();
            return view;
        }

        void UpdateView()
        {
            // The Model setter and OnCreateView both call this, so whichever of them runs last,
            // once the view, activity and booking all exist, writes the message.
            if (view == null || Activity == null || model.CabBookingResponse == null)
                return;
            var request = model.CabBookingResponse.CabBookingRequest;
            // A fixed en-GB culture keeps the currency independent of the device: a fare of 12.5
            // gives "Job complete: £12.50 taken for the pickup at …".
            var message = model.FarePrice > 0
                ? string.Format(CultureInfo.GetCultureInfo("en-GB"), "Job complete: {0:C} taken for the pickup at {1}.", model.FarePrice, request.PickUpAddress.AsCommaDelimited())
                : "Pickup at " + request.PickUpAddress.AsCommaDelimited();
            // Posted to the UI thread, so the text is set there whichever thread assigned the
            // Model.
            Activity.RunOnUiThread(() =>
            {
                view.FindViewById<TextView>(Resource.Id.currentjobfinaloverviewfragment_message_text).Text = message;
            });
        }
    }
}
