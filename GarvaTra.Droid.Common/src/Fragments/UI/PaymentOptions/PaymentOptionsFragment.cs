/*
 * Lets the user pick account, card or cash payment and validates that choice. OnCreateView
 * inflates the layout once and finds the three buttons. It attaches their click handlers once,
 * then fetches the available payment types from PassengerService and shows or hides the account
 * button when they arrive. A click sends a broadcast carrying the chosen option. The button
 * colours follow PaymentOptionsModel, whose SelectedPaymentOption setter raises the event that
 * repaints them. IsValid reads that selection together with the parent booking fragment's
 * destination list.
 */
using System;

using Android.OS;

using Fragment = Android.Support.V4.App.Fragment;

using TextView = Android.Widget.TextView;
using RelativeLayout = Android.Widget.RelativeLayout;
using ImageView = Android.Widget.ImageView;
using Button = Android.Widget.Button;

using Color = Android.Graphics.Color;

using GarvaTra.Droid.Common.Adapters;
using System.Linq;
using System.Collections.Generic;
using GarvaTra.Droid.Common.Utils;
using Android.Views;
using GarvaTra.Core.Services;
using System.Threading.Tasks;
using TinyIoC;
using GarvaTra.Core.Models.Enums;
using Android.Preferences;
using GarvaTra.Droid.Common.Services;
using GarvaTra.Droid.Common.Fragments.UI.JobBooking;
using GarvaTra.Droid.Common.Receivers;

namespace GarvaTra.Droid.Common.Fragments.UI.PaymentOptions
{
    public class PaymentOptionsFragment : UIViewPagerFragmentBase
    {
        View view;

        bool optionSelected = false;

        Button btnAccount;
        Button btnCard;
        Button btnCash;

        /// <summary>
        /// These flags let FindControls and BindEvents run only once each, so repeated OnCreateView
        /// calls on the cached view neither look up the buttons again nor stack duplicate click
        /// handlers.
        /// </summary>
        bool controlsFound = false;
        bool eventsBound = false;

        PaymentOptionsModel Model;
        public PaymentOptionsFragment()
        {
            this.Model = new PaymentOptionsModel();
        }
        public PaymentOptionsFragment(PaymentOptionsModel model)
        {
            this.Model = model;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Subscribed in OnCreate rather than OnCreateView, so the repaint handler is added
            // once per fragment instance; a null Model, possible through the second constructor,
            // skips it.
            if (this.Model != null)
            {
                this.Model.OnSelectedPaymentOption += (object sender, PaymentOptionsModel e) =>
                {
                    this.SetButtonUI();
                };
            }
        }
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {

            this.HasOptionsMenu = true;

            if (this.view == null)
            {
                this.view = inflater.Inflate(Resource.Layout.f_paymentoptionsfragment, null);
            }

            this.FindControls();
            this.BindEvents();

            // UpdateModelRemoteData is not awaited, so the view is returned before the payment
            // types arrive. ContinueWith runs UpdateView whether the fetch succeeded or failed; on
            // failure PaymentTypes keeps its old value, so with none set the account button is
            // hidden.
            this.UpdateModelRemoteData().ContinueWith(task =>
            {
                this.UpdateView();
            });

            return this.view;
        }
        void FindControls()
        {
            if (!this.controlsFound)
            {
                this.btnAccount = this.view.FindViewById<Button>(Resource.Id.paymentoptions_btn_account);
                this.btnCard = this.view.FindViewById<Button>(Resource.Id.paymentoptions_btn_card);
                this.btnCash = this.view.FindViewById<Button>(Resource.Id.paymentoptions_btn_cash);
                this.controlsFound = true;
            }
        }
        void BindEvents()
        {
            if (!this.eventsBound)
            {
                this.btnAccount.Click += (object sender, EventArgs e) =>
                {
                    this.BroadcastSelection(PaymentOptions.Account);
                };
                this.btnCard.Click += (object sender, EventArgs e) =>
                {
                    this.BroadcastSelection(PaymentOptions.Card);
                };
                this.btnCash.Click += (object sender, EventArgs e) =>
                {
                    this.BroadcastSelection(PaymentOptions.Cash);
                };
                this.eventsBound = true;
            }
        }
        void UpdateView()
        {
            // The continuation from OnCreateView may run on a worker thread, so the visibility
            // change is posted to the UI thread.
            this.Activity.RunOnUiThread(() =>
            {
                if (this.Model.HasAccount)
                {
                    this.btnAccount.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    this.btnAccount.Visibility = Android.Views.ViewStates.Gone;
                }
                this.view.Invalidate();
            });
        }
        void BroadcastSelection(PaymentOptions option)
        {

            // The option travels as its int value under the receiver's extra key, and a listener
            // for this action must cast it back to PaymentOptions. This method does not set
            // Model.SelectedPaymentOption, so the buttons repaint only when that property is
            // assigned.
            var broadcastIntent = new Android.Content.Intent(ReceiverFilters.PaymentOptionsReceiverAction);
            broadcastIntent.PutExtra(PaymentOptionsReceiverExtras.Selected_Payment_Option, (int)option);
            this.optionSelected = true;

            this.Activity.SendBroadcast(broadcastIntent);
        }
        /// <summary>
        /// Resolves PassengerService from the TinyIoC container and replaces PaymentTypes with its
        /// result.
        /// </summary>
        async Task UpdateModelRemoteData()
        {
            PassengerService service = TinyIoCContainer.Current.Resolve<PassengerService>();
            this.Model.PaymentTypes = await service.AvailablePaymentTypes();
        }
        /// <summary>
        /// A selection must exist, and an account payment also needs at least one destination on
        /// the parent JobBookingFragment. For example, Account with zero destinations gives
        /// validationResult false and accountHasDestination false, so the alert shows and the
        /// result is false. Card gives validationResult true and a result of true. With no
        /// selection the toast shows and the result is false.
        /// </summary>
        public override bool IsValid()
        {
            bool hasPaymentOption = this.Model.SelectedPaymentOption.HasValue;

            // Assumes this fragment's parent is a JobBookingFragment; any other parent makes this
            // cast throw InvalidCastException.
            JobBookingFragment bookingFragment = (JobBookingFragment)this.ParentFragment;
            
            PaymentOptions? option = this.Model.SelectedPaymentOption;

            bool accountHasDestination =
                ((option.HasValue && option.Value == PaymentOptions.Account) && bookingFragment.Model.DestinationAddressList.AddressModels.Count > 0);

            // True for no selection or for any option except Account; false only when Account is
            // chosen.
            bool validationResult =
                (!option.HasValue || option.Value != PaymentOptions.Account);

            if (validationResult == false && accountHasDestination == false)
            {
                CommonDialogs.ShowStandardAlertModal(
                    this.Activity,
                    "GarvaTra Booking Requirement",
                    "You must select at least one destination when paying by acccount.",
                    null
                );
            }

            if (!hasPaymentOption)
            {
                ShowInvalid();
            }

            return hasPaymentOption && (validationResult || accountHasDestination);
        }
        void SetButtonUI()
        {
            this.Activity.RunOnUiThread(() =>
            {
                // With a selection, only the chosen button is orange and the others are white;
                // with none, cash is shown orange as the default look.
                if (this.Model.SelectedPaymentOption.HasValue)
                {
                    PaymentOptions option = this.Model.SelectedPaymentOption.Value;

                    this.btnCash.SetBackgroundColor((option == PaymentOptions.Cash ? this.Resources.GetColor(Resource.Color.garvatra_orange) : this.Resources.GetColor(Resource.Color.white)));
                    this.btnCard.SetBackgroundColor((option == PaymentOptions.Card ? this.Resources.GetColor(Resource.Color.garvatra_orange) : this.Resources.GetColor(Resource.Color.white)));
                    this.btnAccount.SetBackgroundColor((option == PaymentOptions.Account ? this.Resources.GetColor(Resource.Color.garvatra_orange) : this.Resources.GetColor(Resource.Color.white)));
                }
                else
                {
                    this.btnCash.SetBackgroundColor(this.Resources.GetColor(Resource.Color.garvatra_orange));
                    this.btnCard.SetBackgroundColor(this.Resources.GetColor(Resource.Color.white));
                    this.btnAccount.SetBackgroundColor(this.Resources.GetColor(Resource.Color.white));
                }
            });
        }

        #region OptionsMenu
        public override void OnCreateOptionsMenu(Android.Views.IMenu menu, Android.Views.MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            menu.Add("Next")
                .SetIcon(Resource.Drawable.ic_navigate_next_white_24dp)
                .SetShowAsAction(Android.Views.ShowAsAction.Always);
        }
        #endregion

        public void ShowInvalid()
        {
            Android.Widget.Toast.MakeText(
                    this.Activity,
                    "Please select a payment option",
                    Android.Widget.ToastLength.Short
            ).Show();
        }

    }
    #region Model
    public class PaymentOptionsModel
    {
        PaymentOptions? selectedPaymentOption = null;

        public event EventHandler<PaymentOptionsModel> OnSelectedPaymentOption;

        /// <summary>
        /// Every assignment raises OnSelectedPaymentOption, even when the value is unchanged or set
        /// to null.
        /// </summary>
        public PaymentOptions? SelectedPaymentOption
        {
            get { return selectedPaymentOption; }
            set
            {
                selectedPaymentOption = value;
                if (this.OnSelectedPaymentOption != null)
                {
                    this.OnSelectedPaymentOption.Invoke(this, this);
                }
            }
        }

        public List<PaymentType> PaymentTypes { get; set; }
        /// <summary>
        /// False while PaymentTypes has not been fetched and is still null; otherwise reports
        /// whether the list holds PaymentType.Account.
        /// </summary>
        public bool HasAccount
        {
            get
            {
                if (this.PaymentTypes == null)
                {
                    return false;
                }
                return this.PaymentTypes.Contains(PaymentType.Account);
            }
        }
        /// <summary>
        /// Same rule as HasAccount, applied to PaymentType.Card.
        /// </summary>
        public bool HasCard
        {
            get
            {
                if (this.PaymentTypes == null)
                {
                    return false;
                }
                return this.PaymentTypes.Contains(PaymentType.Card);
            }
        }
    }
    #endregion
}
