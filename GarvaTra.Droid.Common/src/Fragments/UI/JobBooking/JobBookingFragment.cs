/*
 * Runs a booking wizard in an Android ViewPager and chooses which pages appear from the booking
 * view type, whether the user already holds a payment card, and which payment option they pick.
 * One JobBookingModel holds all booking state, taken from the constructor, a rebooking JSON
 * argument or saved instance state, and each page is built from one part of it. OnCreate reads
 * arguments, while OnCreateView inflates the view once, binds handlers once and builds the pager.
 * OnStart registers a payment-option broadcast receiver and starts an asynchronous card check, and
 * both lead back into SetupPagerViews. Operators also get a duty switch kept in step with the
 * driver service, and Book Now passes the model to ProcessAction after a confirmation dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using GarvaTra.Droid.Common.Lib;
using GarvaTra.Droid.Common.Utils;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.Enums;
using GarvaTra.Core.Services;
using TinyIoC;
using Android.Net;
using Newtonsoft.Json;
using GarvaTra.Droid.Common.Adapters.UI;
using GarvaTra.Droid.Common.Fragments.UI.PersonalDetails;
using GarvaTra.Droid.Common.Fragments.UI.Address;
using GarvaTra.Droid.Common.Fragments.UI.AddressList;
using GarvaTra.Droid.Common.Fragments.UI.DateSelection;
using GarvaTra.Droid.Common.Fragments.UI.PaymentOptions;
using GarvaTra.Droid.Common.Fragments.UI.BookingSummary;
using GarvaTra.Droid.Common.Receivers;
using Android.Support.V4.App;
using GarvaTra.Droid.Common.Fragments.UI.PaymentCardSetup;

namespace GarvaTra.Droid.Common.Fragments.UI.JobBooking
{
    /// <summary>
    /// Stored in the arguments bundle as an int, so Operator is 0, Passenger 1 and CardSetupOnly 2.
    /// </summary>
    public enum JobBookingViewType
    {
        Operator = 0,
        Passenger,
        CardSetupOnly
    }

    public class JobBookingFragment : UIViewPagerFragmentBase
    {
        private const string logTag = "GarvaTra.Droid.Common.Fragments.UI.JobBooking";
        /// <summary>
        /// Argument keys read by GetArgs in OnCreate.
        /// </summary>
        public static string JobBookingViewTypeArg = "arg_JobBookingViewType";
        public static string BookingDataTypeArg = "arg_BookingDataTypeArg";
        public JobBookingViewType JobBookingViewType { get; set; }
        public JobBookingModel Model { get; set; }

        private DriverService driverService;

        View view;
        PaymentOptionsReceiver paymentOptionsReceiver;

        private SwitchCompat dutySwitch;
        private TextView DutyStatus;
        private UIFragmentAdapter fragmentAdapter;
        private ViewPager viewPager;
        private Lib.CirclePageIndicator circlePageIndicator;
        private TextView fragmentTitle;
        /// <summary>
        /// Holds whichever page list was built last; IsValid checks this list, not the adapter's.
        /// </summary>
        List<UIViewPagerFragmentBase> fragmentPages;
        /// <summary>
        /// While set, the next CheckedChange of the duty switch is skipped and the flag is cleared,
        /// so only one change goes unsent.
        /// </summary>
        private bool autoSwitch;
        /// <summary>
        /// The inflated view is kept and reused when OnCreateView runs again, so this guard stops
        /// the same widgets from getting a second set of handlers.
        /// </summary>
        private bool actionsBound;
        /// <summary>
        /// Called with Model when the user confirms Book Now; if nothing is assigned, confirming
        /// does nothing.
        /// </summary>
        public Action<JobBookingModel> ProcessAction;

        /// <summary>
        /// Starts as an operator booking with empty sub-models; OnCreate can still change both the
        /// view type and the model through the arguments bundle.
        /// </summary>
        public JobBookingFragment()
        {
            Model = new JobBookingModel();

            JobBookingViewType = JobBookingViewType.Operator;
        }

        public JobBookingFragment(JobBookingModel model)
        {
            Model = model;

            JobBookingViewType = JobBookingViewType.Operator;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            GetArgs();

            driverService = TinyIoCContainer.Current.Resolve<DriverService>();
        }

        /// <summary>
        /// A rebooking argument replaces any model passed to the constructor. Saved instance state,
        /// read later in OnCreateView, replaces both.
        /// </summary>
        private void GetArgs()
        {
            if (Arguments != null)
            {
                if (Arguments.ContainsKey(JobBookingViewTypeArg))
                {
                    JobBookingViewType = (JobBookingViewType)Arguments.GetInt(JobBookingViewTypeArg);
                }

                if (Arguments.ContainsKey(BookingDataTypeArg))
                {
                    // The argument holds a CabBookingResponse as JSON, and only its
                    // CabBookingRequest is turned into the wizard model.
                    var reBookingData = JsonConvert.DeserializeObject<CabBookingResponse>(Arguments.GetString(BookingDataTypeArg));

                    var model = ModelAdapters.CabBookingRequestAdapterToJobBookingModel(reBookingData.CabBookingRequest);
                    model.IsRebooking = true;
                    Model = model;
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            if (savedInstanceState != null)
            {
                // Restores the model written under the same "Model" key by OnSaveInstanceState.
                Model = JobBookingModel.GetJobBookingModel(savedInstanceState.GetString("Model"));
            }

            // Inflated only on the first call; after that GetViews finds the same widgets, which
            // BindActions relies on.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.f_jobbookingfragment, null);
            }

            GetViews();

            BindActions();

            InitUI();

            return view;
        }

        public override void OnInflate(Context context, IAttributeSet attrs, Bundle savedInstanceState)
        {
            base.OnInflate(context, attrs, savedInstanceState);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Matches the item's string form against the menu titles. The two checks are
            // independent, and the base result is always returned.
            if (item.ToString() == "Next")
            {
                MoveNext();
            }

            if (item.ToString() == "Book Now")
            {
                // The confirmation names the pickup by its BuildingIdentifier and Address1, for
                // example "Confirm booking for 12 High Street?".
                var message = string.Format("Confirm booking for {0} {1}?", Model.OriginAddress.BuildingIdentifier, Model.OriginAddress.Address1 );

                CommonDialogs.DoConfirmationAction(Activity, "Confirm Booking", message, DoProcessAction);
                
            }

            return base.OnOptionsItemSelected(item);
        }

        private void DoProcessAction()
        {
            if (ProcessAction != null) ProcessAction(Model);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Serialises the whole model, including every page's sub-model, so OnCreateView can
            // rebuild the wizard from it.
            outState.PutString("Model", JobBookingModel.GetModelJson(Model));
        }

        public override void OnStart()
        {
            base.OnStart();

            // A new receiver is made on each start and unregistered in OnStop, so registrations
            // stay paired with the instance that was created.
            paymentOptionsReceiver = new PaymentOptionsReceiver();
            paymentOptionsReceiver.OnPaymentOptionsSelected += (object sender, OnPaymentOptionsSelectedEventArgs e) =>
            {
                // Storing the chosen option first matters, because SetupPagerViews picks its
                // branch from SelectedPaymentOption.
                Model.PaymentOptionsModel.SelectedPaymentOption = e.SelectedPaymentOptions;
                SetupPagerViews();
            };

            Activity.RegisterReceiver(paymentOptionsReceiver, new IntentFilter(ReceiverFilters.PaymentOptionsReceiverAction));

            // Not awaited; its continuation later rebuilds the UI through InitUI once the payment
            // types arrive.
            CheckUserHasValidcard();
        }

        /// <summary>
        /// For example, a passenger without a card who picks Card takes the second branch and gets
        /// five pages plus the card page. If that user then picks another option, the third branch
        /// drops the card page. A user with a card whose pages hold no card page takes the last
        /// branch and only moves one page forward.
        /// </summary>
        private void SetupPagerViews()
        {
            // Card is not setup & user has not selected a payment method yet so include them; a
            // screen restored with no pages yet starts from them too
            if ((!Model.HasPaymentCard || fragmentAdapter == null) && Model.PaymentOptionsModel.SelectedPaymentOption == null)
            {
                if(JobBookingViewType != JobBookingViewType.CardSetupOnly)
                {
                    // This builds the adapter only; it is attached to the ViewPager in InitUI,
                    // which calls SetupPagerViews first.
                    InitialFragmentPagerConfig();
                }
                else
                {
                    SetupCardOnlyPagerConfig();
                }
            }

            // Card is not setup and user has clicked card in the payment options.
            else if (!Model.HasPaymentCard && Model.PaymentOptionsModel.SelectedPaymentOption == PaymentOptions.PaymentOptions.Card)
            {
                PaymentSetupFragmentPagerConfig();
            }

            // A payment option is selected and the card setup page is still shown (or, on a restored
            // screen, no pages yet) so remove the card setup 
            else if(Model.PaymentOptionsModel.SelectedPaymentOption != null && (fragmentAdapter == null || fragmentAdapter.Fragments.Any(x => x is PaymentCardSetupFragment)))
            {
                NoPaymentSetupFragmentPagerConfig();
            }
            else
            {
                MoveNext();
            }


        }

        public override void OnStop()
        {
            // Pairs with the RegisterReceiver call in OnStart.
            this.Activity.UnregisterReceiver(paymentOptionsReceiver);

            base.OnStop();
        }

        private void GetViews()
        {
            dutySwitch = view.FindViewById<SwitchCompat>(Resource.Id.dutySwitchOperator);

            viewPager = (ViewPager)view.FindViewById(Resource.Id.job_booking_viewpager);

            circlePageIndicator = (Lib.CirclePageIndicator)view.FindViewById(Resource.Id.job_booking_viewpager_circlepageindicator);

            fragmentTitle = (TextView)view.FindViewById(Resource.Id.jobbookingfragment_Title);
        }

        /// <summary>
        /// Can run twice: once from OnCreateView and again when the card check completes. Each run
        /// attaches whatever adapter SetupPagerViews left in fragmentAdapter.
        /// </summary>
        private void InitUI()
        {
            SetupPagerViews();

            Activity.RunOnUiThread(() =>
            {
                viewPager.Adapter = fragmentAdapter;
                // The title is taken from the first page even though the pager-config methods may
                // have moved to a later page.
                fragmentTitle.Text = fragmentAdapter.Fragments[0].Title;
            });

            if (JobBookingViewType == JobBookingViewType.Operator)
            {
                SetOperatorDutyStatusFromServer(dutySwitch);
            }
            else
            {
                Activity.RunOnUiThread(() => {

                    dutySwitch.Visibility = ViewStates.Gone;
                });
            }

            // Must follow the adapter assignment queued above so the indicator counts the current
            // pages; when called on the UI thread, that queued block runs immediately.
            circlePageIndicator.SetRadius(24f);
            circlePageIndicator.SetViewPager(viewPager);
        }

        private void BindActions()
        {
            if (!actionsBound)
            {
                if (JobBookingViewType == JobBookingViewType.Operator)
                {
                    // Only the switch text follows this event; the checked state is set by
                    // SetOperatorDutyStatusFromServer.
                    driverService.OperatorDutyChanged += (object sender, bool dutyStatus) =>
                    {
                        if (Activity != null)
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                if (dutyStatus)
                                {
                                    dutySwitch.Text = "On Duty";
                                }
                                else
                                {
                                    dutySwitch.Text = "Off Duty";
                                }
                            });
                        }
                    };

                    dutySwitch.CheckedChange += async (object sender, CompoundButton.CheckedChangeEventArgs e) =>
                    {
                        if (!autoSwitch)
                        {
                            if (HasInternetConnection)
                            {
                                await SwitchOperatorDuty();
                            }
                            else
                            {
                                CommonDialogs.ShowNoInternetModal(Activity);
                            }
                        }
                        else
                        {
                            autoSwitch = false;
                        }
                    };
                }

                // Swiping forward is undone when the page just left is not valid. For example,
                // moving from page 3 to page 4 with page 3 invalid snaps back to 3. Only the page
                // directly before the new one is checked.
                viewPager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) => {
                    var currentItem = e.Position;

                    fragmentTitle.Text = fragmentAdapter.Fragments[e.Position].Title;

                    if (currentItem > 0)
                    {
                        if (!fragmentAdapter.Fragments[currentItem - 1].IsValid())
                        {
                            viewPager.CurrentItem = currentItem - 1;
                        }
                    }


                };

                actionsBound = true;
            }
        }

        private async Task SwitchOperatorDuty()
        {
            // Sends the switch's checked state and stores the duty status that the service
            // returns, not the requested one.
            Model.IsOnDuty = await driverService.SetOperatorDuty(dutySwitch.Checked);
        }

        private void SetOperatorDutyStatusFromServer(SwitchCompat switchCompat)
        {
            if (HasInternetConnection)
            {
                try
                {
                    // The request's own failure shows up as a faulted task and is filtered in the
                    // continuation; the try only covers starting the call.
                    driverService.GetOperatorDuty().ContinueWith(t =>
                    {
                        // On failure, or once the fragment is detached, the switch keeps its
                        // current state and no message is shown.
                        if (t.IsCompleted && !t.IsFaulted && Activity != null)
                        {
                            // Model and switch are changed only inside RunOnUiThread, so the
                            // continuation's thread doesn't matter.
                            Activity.RunOnUiThread(() =>
                            {
                                Model.IsOnDuty = t.Result;
                                dutySwitch.Checked = t.Result;
                            });
                        }
                    });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                CommonDialogs.ShowNoInternetModal(Activity);
            }
        }

        public bool HasInternetConnection
        {
            get
            {
                ConnectivityManager cm = (ConnectivityManager)Activity.GetSystemService(Context.ConnectivityService);
                // ActiveNetworkInfo is null when there is no active network, which counts as
                // offline. The getter needs an attached Activity.
                bool isConnected = cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnected;

                return isConnected;
            }
        }

        /// <summary>
        /// Builds six pages for an operator (details, pickup, destinations, date, payment, summary)
        /// and five for any other view type. It sets fragmentAdapter and fragmentPages but never
        /// touches viewPager.
        /// </summary>
        private void InitialFragmentPagerConfig()
        {

            Model.OriginAddress.ShowControlButtons = true;
            Model.OriginAddress.ShowGeolocationButton = true;

            fragmentAdapter = new UIFragmentAdapter(ChildFragmentManager);

            fragmentPages = new List<UIViewPagerFragmentBase>();

            if (JobBookingViewType == JobBookingViewType.Operator)
            {
                var personalDetailsFragment = new PersonalDetailsFragment(Model.PersonalDetailsModel);

                fragmentPages.Add(personalDetailsFragment);
            }

            var addressFragment = new AddressFragment(Model.OriginAddress);

            fragmentPages.Add(addressFragment);

            var addressListFragment = new AddressListFragment(Model.DestinationAddressList);

            fragmentPages.Add(addressListFragment);

            var dateSelectionFragment = new DateSelectionFragment(Model.BookingDate);

            fragmentPages.Add(dateSelectionFragment);

            var paymentOptionsFragment = new PaymentOptionsFragment(Model.PaymentOptionsModel);

            fragmentPages.Add(paymentOptionsFragment);

            var bookingSummaryFragment = new BookingSummaryFragment(Model.BookingSummary);

            fragmentPages.Add(bookingSummaryFragment);

            fragmentAdapter.Fragments = fragmentPages;
        }

        /// <summary>
        /// Update the fragment pager and adapter to include payment setup
        /// </summary>
        public void PaymentSetupFragmentPagerConfig()
        {
            // All three pager-config methods follow the same order: clear the pager, build a new
            // adapter, attach it, jump to a page, notify and redraw, then set the title from the
            // page now shown.
            ResetViewPager();

            // The new adapter is built with ChildFragmentManager, so each page fragment belongs to
            // this fragment.
            fragmentAdapter = new UIFragmentAdapter(ChildFragmentManager);

            fragmentAdapter.Fragments.Clear();

            fragmentAdapter.Fragments.AddRange(PaymentSetupFragmentPages());

            viewPager.ClearFocus();

            viewPager.RemoveViews(0, viewPager.ChildCount);

            viewPager.Adapter = fragmentAdapter;

            // The card setup page: index 5 for an operator (details, pickup, destinations, date,
            // payment, card, summary), 4 for a passenger, whose list has no details page.
            viewPager.SetCurrentItem(fragmentAdapter.Fragments.FindIndex(x => x is PaymentCardSetupFragment), true);


            fragmentAdapter.NotifyDataSetChanged();
            viewPager.Invalidate();
            view.Invalidate();

            fragmentTitle.Text = fragmentAdapter.Fragments[viewPager.CurrentItem].Title;
        }

        /// <summary>
        /// Same order as the initial list, with PaymentCardSetupFragment placed between the payment
        /// options and the summary, so FindIndex in the caller never returns -1.
        /// </summary>
        private List<UIViewPagerFragmentBase> PaymentSetupFragmentPages()
        {
            fragmentPages = new List<UIViewPagerFragmentBase>();

            if (JobBookingViewType == JobBookingViewType.Operator)
            {
                var personalDetailsFragment = new PersonalDetailsFragment(Model.PersonalDetailsModel);

                fragmentPages.Add(personalDetailsFragment);
            }

            Model.OriginAddress.ShowControlButtons = true;
            Model.OriginAddress.ShowGeolocationButton = true;
            var addressFragment = new AddressFragment(Model.OriginAddress);

            fragmentPages.Add(addressFragment);

            var addressListFragment = new AddressListFragment(Model.DestinationAddressList);

            fragmentPages.Add(addressListFragment);

            var dateSelectionFragment = new DateSelectionFragment(Model.BookingDate);

            fragmentPages.Add(dateSelectionFragment);

            var paymentOptionsFragment = new PaymentOptionsFragment(Model.PaymentOptionsModel);

            fragmentPages.Add(paymentOptionsFragment);

            var paymentCardSetupFragment = new PaymentCardSetupFragment(Model.PaymentCardSetupModel);

            fragmentPages.Add(paymentCardSetupFragment);

            var bookingSummaryFragment = new BookingSummaryFragment(Model.BookingSummary);

            fragmentPages.Add(bookingSummaryFragment);

            return fragmentPages;
        }

        /// <summary>
        /// Update the fragment pager and adapter to not include the payment setup fragment
        /// </summary>
        public void NoPaymentSetupFragmentPagerConfig()
        {
            ResetViewPager();

            fragmentAdapter = new UIFragmentAdapter(ChildFragmentManager);

            fragmentAdapter.Fragments.Clear();

            fragmentAdapter.Fragments.AddRange(NoPaymentSetupFragmentPages());

            viewPager.ClearFocus();

            viewPager.RemoveViews(0, viewPager.ChildCount);

            viewPager.Adapter = fragmentAdapter;

            // For an operator, index 4 is the payment options page. For a passenger, whose list
            // has no details page, it is the summary.
            viewPager.SetCurrentItem(4, true);

            fragmentAdapter.NotifyDataSetChanged();
            viewPager.Invalidate();
            view.Invalidate();

            fragmentTitle.Text = fragmentAdapter.Fragments[viewPager.CurrentItem].Title;
        }

        private List<UIViewPagerFragmentBase> NoPaymentSetupFragmentPages()
        {
             fragmentPages = new List<UIViewPagerFragmentBase>();

            if (JobBookingViewType == JobBookingViewType.Operator)
            {
                var personalDetailsFragment = new PersonalDetailsFragment(Model.PersonalDetailsModel);

                fragmentPages.Add(personalDetailsFragment);
            }

            Model.OriginAddress.ShowControlButtons = true;
            Model.OriginAddress.ShowGeolocationButton = true;

            var addressFragment = new AddressFragment(Model.OriginAddress);

            fragmentPages.Add(addressFragment);

            var addressListFragment = new AddressListFragment(Model.DestinationAddressList);

            fragmentPages.Add(addressListFragment);

            var dateSelectionFragment = new DateSelectionFragment(Model.BookingDate);

            fragmentPages.Add(dateSelectionFragment);

            var paymentOptionsFragment = new PaymentOptionsFragment(Model.PaymentOptionsModel);

            fragmentPages.Add(paymentOptionsFragment);

            var bookingSummaryFragment = new BookingSummaryFragment(Model.BookingSummary);

            fragmentPages.Add(bookingSummaryFragment);
            
            return fragmentPages;
        }

        public void SetupCardOnlyPagerConfig()
        {
            ResetViewPager();

            fragmentAdapter = new UIFragmentAdapter(ChildFragmentManager);

            fragmentAdapter.Fragments.Clear();

            fragmentAdapter.Fragments.AddRange(SetupCardOnlyFragmentPages());

            viewPager.ClearFocus();

            viewPager.RemoveViews(0, viewPager.ChildCount);

            viewPager.Adapter = fragmentAdapter;

            // Only one page exists here. ViewPager clamps a requested position to the last page,
            // so the pager lands on position 0 and the title comes from the card setup page.
            viewPager.SetCurrentItem(1, true);

            fragmentAdapter.NotifyDataSetChanged();
            viewPager.Invalidate();
            view.Invalidate();

            fragmentTitle.Text = fragmentAdapter.Fragments[viewPager.CurrentItem].Title;
        }

        private List<UIViewPagerFragmentBase> SetupCardOnlyFragmentPages()
        {
            fragmentPages = new List<UIViewPagerFragmentBase>();

            var paymentCardSetupFragment = new PaymentCardSetupFragment(Model.PaymentCardSetupModel);

            fragmentPages.Add(paymentCardSetupFragment);

            return fragmentPages;
        }

        /// <summary>
        /// Advances only when the current page reports valid, and then lets the new page refresh
        /// through UpdateOnPageSelected. The next page is read after CurrentItem changes, so it is
        /// whichever page the pager actually moved to.
        /// </summary>
        public void MoveNext()
        {
            var currentItem = viewPager.CurrentItem;

            if (fragmentAdapter.Fragments[currentItem].IsValid())
            {
                viewPager.CurrentItem++;
                fragmentAdapter.Fragments[viewPager.CurrentItem].UpdateOnPageSelected();
            }
        }
        /// <summary>
        /// True only when no page in the most recently built list is invalid. An empty list counts
        /// as valid.
        /// </summary>
        public override bool IsValid()
        {
            return fragmentPages.Where(x => !x.IsValid()).ToList().Count < 1;
        }

        /// <summary>
        /// Also blanks the title, which each pager-config method sets again from the page it lands
        /// on.
        /// </summary>
        private void ResetViewPager()
        {
            viewPager.RemoveAllViews();

            fragmentTitle.Text = "";
        }

        /// <summary>
        /// Resolving whether the user already holds a credit card decides which page set is shown.
        /// The continuation runs on the UI thread, where the pager may be changed; it reads
        /// task.Result, so a failed call surfaces there and the pager is not rebuilt from it.
        /// </summary>
        private async Task CheckUserHasValidcard()
        {
            // The service is resolved from the container on every call rather than kept in a field
            // like driverService.
            var passengerService = TinyIoCContainer.Current.Resolve<PassengerService>();
            passengerService.AvailablePaymentTypes().ContinueWith(task =>
            {
                var availablePaymentTypes = task.Result;
                // Only a Card entry in the available payment types counts as holding a card; any
                // other types leave HasPaymentCard false.
                Model.HasPaymentCard = availablePaymentTypes.Contains(PaymentType.Card);

                // InitUI runs SetupPagerViews itself, once.
                InitUI();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

    }

    /// <summary>
    /// Serialised whole into saved instance state, so every property here survives a restore.
    /// </summary>
    public class JobBookingModel
    {
        public bool IsRebooking { get; set; }
        public bool IsOnDuty { get; set; }
        public bool IsOperatorBooking { get; set; }
        public bool HasPaymentCard { get; set; }
        
        public PersonalDetailsModel PersonalDetailsModel { get; set; }
        public AddressModel OriginAddress { get; set; }
        public AddressListModel DestinationAddressList { get; set; }
        public DateSelectionModel BookingDate { get; set; }
        public PaymentOptionsModel PaymentOptionsModel { get; set; }
        public PaymentCardSetupModel PaymentCardSetupModel { get; set; }
        public BookingSummaryModel BookingSummary { get; set; }

        /// <summary>
        /// Every sub-model is created here, so a fresh model never has a null page model. The
        /// origin address is set up with notes and with control and geolocation buttons.
        /// </summary>
        public JobBookingModel()
        {
            HasPaymentCard = false;
            PersonalDetailsModel = new PersonalDetailsModel();
            
            OriginAddress = new AddressModel();

            OriginAddress.AddressViewType = Fragments.UI.Address.AddressViewType.WithNotes;
            OriginAddress.ShowControlButtons = true;
            OriginAddress.ShowGeolocationButton = true;

            DestinationAddressList = new AddressListModel();

            BookingDate = new DateSelectionModel();

            PaymentOptionsModel = new PaymentOptionsModel();
            
            PaymentCardSetupModel = new PaymentCardSetupModel();
            
            BookingSummary = new BookingSummaryModel();
        }

        public static string GetModelJson(JobBookingModel model)
        {
            return JsonConvert.SerializeObject(model);
        }

        public static JobBookingModel GetJobBookingModel(string json)
        {
            // Newtonsoft.Json creates the object through this default constructor before filling
            // it, so properties missing from the JSON keep their constructor defaults.
            return JsonConvert.DeserializeObject<JobBookingModel>(json);
        }
    }
}
