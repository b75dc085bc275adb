/*
 * Completion step of the current ride: the driver enters the fare and takes the payment, of the
 * type chosen on the payment step, through the booking service.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Core.Models;
using GarvaTra.Core.Services;
using GarvaTra.Droid.Common.Fragments.UI.CurrentJobComponent;
using TinyIoC;

namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJobComplete
{
    /// <summary>
    /// FarePrice 0 means no fare has been set yet; UpdateView then leaves the fare box as it is.
    /// </summary>
    public class CurrentJobCompleteModel
    {
        public CabBookingResponse CabBookingResponse { get; set; }
        public decimal FarePrice { get; set; }
    }

    public class CurrentJobCompleteFragment : UIViewPagerFragmentBase
    {
        View view;
        /// <summary>
        /// True only once the booking service reports success; IsValid returns it, so MoveNext does
        /// nothing until the payment is taken.
        /// </summary>
        bool paymentTaken;
        CurrentJobCompleteModel model;

        public event EventHandler OnModelUpdated;

        public CurrentJobCompleteModel Model
        {
            get { return model; }
            set
            {
                model = value;
                // The setter redraws the fare, while the constructors set the field directly
                // before any view exists.
                UpdateView();
            }
        }

        public CurrentJobCompleteFragment()
        {
            model = new CurrentJobCompleteModel();
        }

        public CurrentJobCompleteFragment(CurrentJobCompleteModel model)
        {
            this.model = model;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Title = "Complete";
            view = inflater.Inflate(Resource.Layout.f_currentjobcompletefragment, null);
            // The view is inflated on every OnCreateView call, so each new button gets its own
            // single handler.
            view.FindViewById<Button>(Resource.Id.currentjobcomplete_btn_complete).Click += async (sender, e) => await TakePayment();
            UpdateView();
            return view;
        }

        void UpdateView()
        {
            if (view != null && Activity != null && model.FarePrice > 0)
            {
                Activity.RunOnUiThread(() =>
                {
                    // Written with the invariant culture to two places, so 12.5 shows as "12.50"
                    // and TakePayment parses it back the same way.
                    view.FindViewById<EditText>(Resource.Id.fareprice_currentjobcompletefragment).Text = model.FarePrice.ToString("0.00", CultureInfo.InvariantCulture);
                });
            }
        }

        async Task TakePayment()
        {
            decimal fare;
            var text = view.FindViewById<EditText>(Resource.Id.fareprice_currentjobcompletefragment).Text;
            // Text that does not parse, zero and negative fares are all refused before anything is
            // sent.
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out fare) || fare <= 0)
            {
                Toast.MakeText(Activity, "Please enter the fare", ToastLength.Short).Show();
                return;
            }
            // The payment type is read at click time from the parent, which must be a
            // CurrentJobComponentFragment or the cast throws.
            var paymentType = ((CurrentJobComponentFragment)ParentFragment).Model.CurrentJobPaymentOptionsModel.SelectedPaymentOption;
            var bookingService = TinyIoCContainer.Current.Resolve<BookingService>();
            // On a false result paymentTaken stays false, so the page stays invalid and the driver
            // can try again.
            paymentTaken = await bookingService.TakePayment(model.CabBookingResponse.CabBookingRequest.BookingIdGuid, paymentType, fare);
            if (!paymentTaken)
            {
                Toast.MakeText(Activity, "The payment could not be taken", ToastLength.Short).Show();
                return;
            }
            // The fare is stored only after the payment succeeds, so listeners of OnModelUpdated
            // read the amount actually taken.
            model.FarePrice = fare;
            if (OnModelUpdated != null)
            {
                OnModelUpdated(this, EventArgs.Empty);
            }
            Toast.MakeText(Activity, "Payment taken", ToastLength.Short).Show();
            // IsValid is now true, so MoveNext raises OnMoveNext.
            MoveNext();
        }

        public override bool IsValid()
        {
            return paymentTaken;
        }
    }
}
