/*
 * Shows a radio group of payment choices for the current job and writes the chosen one into its
 * model. On construction it subscribes to the model's booking-response event, which reloads the
 * available payment types from BookingService and then redraws. UpdateView shows or hides the
 * account and card buttons from HasAccount and HasCard and checks the button that matches the
 * booking's payment type. SetSelectedPaymentOption maps a checked button id to a PaymentType. The
 * continue button calls the base class's MoveNext.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.Enums;
using System;
using System.Threading.Tasks;
using Android.Support.V7.Widget;
using Android.Widget;
using GarvaTra.Core.Services;
using Newtonsoft.Json;

namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJobPaymentOptions
{
    public class CurrentJobPaymentOptionsFragment : UIViewPagerFragmentBase
    {
        public static string CurrentJobPaymentOptionsFragmentArg = "arg_CurrentJobPaymentOptionsModelArg";
        View view;
        bool controlsFound = false;
        bool eventsBound = false;
        CurrentJobPaymentOptionsModel model;
        public CurrentJobPaymentOptionsModel Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
                // Redraws on every assignment; before the view is inflated, UpdateView touches no
                // controls.
                UpdateView();
            }
        }
        public CurrentJobPaymentOptionsFragment(CurrentJobPaymentOptionsModel model)
        {
            Model = model;
            //Get fresh data.
            Model.OnUpdateCabBookingResponse += (object sender, Core.Models.CabBookingResponse e) =>
            {
                UpdateModelRemoteData();
            };
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Unlike the parent fragment's kept view, this view is inflated again on each
            // OnCreateView, so InitView binds its handlers to the new controls each time.
            view = inflater.Inflate(Resource.Layout.f_currentjobpaymentoptionsfragment, null);
            GetArgs();
            InitView();
            return view;
        }
        /// <summary>
        /// Loads the payment types allowed for the model's booking response, stores them on the
        /// model, then redraws.
        /// </summary>
        async Task UpdateModelRemoteData()
        {
            ShowProgress();
            Model.PaymentTypes = await TinyIoC.TinyIoCContainer.Current.Resolve<BookingService>().AvailablePaymentTypesForBooking(Model.CabBookingResponse);
            UpdateView();
        }
        void GetArgs()
        {
        }
        void InitView()
        {
            var btnContinue = view.FindViewById<Button>(Resource.Id.currentjobpaymentoptions_btn_continue);
            btnContinue.Click += (object sender, EventArgs e) =>
            {
                MoveNext();
            };

            var radioGroup = view.FindViewById<RadioGroup>(Resource.Id.currentjobpaymentoptions_radiogroup);
            radioGroup.CheckedChange += (object sender, RadioGroup.CheckedChangeEventArgs e) =>
            {
                SetSelectedPaymentOption(e.CheckedId);
            };
            // Syncs the model with the button the layout starts checked. If none is checked, the
            // id is -1 and matches no button, so SelectedPaymentOption keeps its value, which the
            // parent model sets to Cash.
            SetSelectedPaymentOption(radioGroup.CheckedRadioButtonId);
        }
        void ShowProgress()
        {
        }
        void HideProgress()
        {
        }

        void UpdateView()
        {
            if (view != null)
            {
                // Posted to the UI thread so UpdateView can be called after the await or from the
                // model event.
                Activity.RunOnUiThread(() =>
                {
                    var account = view.FindViewById<AppCompatRadioButton>(Resource.Id.currentjobpaymentoptions_account_radiobutton);
                    account.Visibility = Model.HasAccount ? ViewStates.Visible : ViewStates.Gone;
                    var card = view.FindViewById<AppCompatRadioButton>(Resource.Id.currentjobpaymentoptions_card_radiobutton);
                    card.Visibility = Model.HasCard ? ViewStates.Visible : ViewStates.Gone;
                    var cash = view.FindViewById<AppCompatRadioButton>(Resource.Id.currentjobpaymentoptions_cash_radiobutton);


                    // Checks the button that matches the booking request's payment type and stores
                    // that type in the model; for PaymentType.Card, the card button is checked and
                    // SelectedPaymentOption becomes Card. Check also raises CheckedChange, which
                    // sets the same value again.
                    if (Model.CabBookingResponse != null)
                    {
                        var radioGroup = view.FindViewById<RadioGroup>(Resource.Id.currentjobpaymentoptions_radiogroup);
                        if (Model.CabBookingResponse.CabBookingRequest.PaymentType == PaymentType.Account)
                        {
                            SetSelectedPaymentOption(Resource.Id.currentjobpaymentoptions_account_radiobutton);
                            radioGroup.Check(Resource.Id.currentjobpaymentoptions_account_radiobutton);
                        }
                        if (Model.CabBookingResponse.CabBookingRequest.PaymentType == PaymentType.Card)
                        {
                            SetSelectedPaymentOption(Resource.Id.currentjobpaymentoptions_card_radiobutton);
                            radioGroup.Check(Resource.Id.currentjobpaymentoptions_card_radiobutton);
                        }
                        if (Model.CabBookingResponse.CabBookingRequest.PaymentType == PaymentType.Cash)
                        {
                            SetSelectedPaymentOption(Resource.Id.currentjobpaymentoptions_cash_radiobutton);
                            radioGroup.Check(Resource.Id.currentjobpaymentoptions_cash_radiobutton);
                        }
                    }
                });
            }
            HideProgress();
        }
        public override void OnResume()
        {
            base.OnResume();
            // Redraws on resume so the button visibility and the checked button reflect the model.
            UpdateView();
        }
        void UpdateRemoteData()
        {
        }
        void SetSelectedPaymentOption(int selectedid)
        {
            var cash = view.FindViewById<AppCompatRadioButton>(Resource.Id.currentjobpaymentoptions_cash_radiobutton);
            var card = view.FindViewById<AppCompatRadioButton>(Resource.Id.currentjobpaymentoptions_card_radiobutton);
            card.Visibility = Model.HasCard ? ViewStates.Visible : ViewStates.Gone;
            var account = view.FindViewById<AppCompatRadioButton>(Resource.Id.currentjobpaymentoptions_account_radiobutton);
            account.Visibility = Model.HasAccount ? ViewStates.Visible : ViewStates.Gone;
            // Each id is compared on its own; an id matching no button leaves the selection
            // unchanged. Visibility is refreshed on every call, but the cash button's visibility
            // is never changed here.
            if (cash.Id == selectedid)
            {
                Model.SelectedPaymentOption = PaymentType.Cash;
            }
            if (card.Id == selectedid)
            {
                Model.SelectedPaymentOption = PaymentType.Card;
            }
            if (account.Id == selectedid)
            {
                Model.SelectedPaymentOption = PaymentType.Account;
            }
        }
    }
}
