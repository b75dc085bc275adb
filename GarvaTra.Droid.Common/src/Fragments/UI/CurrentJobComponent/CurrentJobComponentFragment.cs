/*
 * Hosts a four-page pager for the current job (waypoints, payment options, completion, final
 * overview), where each page works on one sub-model of a shared CurrentJobComponentFragmentModel.
 * Arguments and saved state seed the model first. OnCreateView then inflates the view once, finds
 * the controls, builds the pager once, and asks the booking service for the current booking, whose
 * result is spread into the model. Model update events refresh three of the pages, and each page's
 * move-next event jumps to a fixed index. Page selection keeps the title in step and steps back
 * while an earlier page is not valid. GetViews must run before InitUI, because InitUI uses the
 * controls it finds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;
using GarvaTra.Droid.Common.Adapters.UI;
using GarvaTra.Droid.Common.CustomViews;
using Android.Support.V4.Widget;
using GarvaTra.Droid.Common.Lib;
using GarvaTra.Core.Models;
using Android.Support.V4.App;
using Newtonsoft.Json;

namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJobComponent
{
    public class CurrentJobComponentFragment : Android.Support.V4.App.Fragment
    {
        Receivers.Passenger.PaymentTakenReceiver paymentTakenReceiver;
        Android.Views.View view;
        UIFragmentAdapter fragmentAdapter;
        NonSwipeViewPager viewPager;
        List<UIViewPagerFragmentBase> fragmentPages;
        CirclePageIndicator circlePageIndicator;
        TextView fragmentTitle;
        /// <summary>
        /// Set by GetViews. UpdateView checks it, so setting Model before the view exists (as both
        /// constructors do) touches no controls.
        /// </summary>
        bool controlsFound = false;
        bool eventsBound = false;
        /// <summary>
        /// Argument keys read by GetArgs. The request key holds a CabBookingResponse serialised as
        /// JSON.
        /// </summary>
        public static string BookingIdArg = "arg_CurrentJobComponentFragmentBookingIdArg";
        public static string CabBookingRequestArg = "arg_CurrentJobComponentFragmentCabBookingRequestArg";
        /// <summary>
        /// Called with the current Model when the "Book Now" menu item is chosen; if it is null,
        /// that item does nothing here.
        /// </summary>
        public Action<CurrentJobComponentFragmentModel> ProcessAction;
        string bookingId;
        CurrentJobComponentFragmentModel model;
        public CurrentJobComponentFragmentModel Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
                UpdateView();
            }
        }

        public CurrentJobComponentFragment(CurrentJobComponentFragmentModel _model)
        {
            Model = _model;
        }
        /// <summary>
        /// Gives a model with empty sub-models, which GetArgs can then fill from the arguments.
        /// </summary>
        public CurrentJobComponentFragment()
        {
            Model = new CurrentJobComponentFragmentModel();
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // GetArgs runs in OnCreate, before OnCreateView, so the model already holds the
            // argument booking when the pages are built from its sub-models.
            GetArgs();
        }
        void GetArgs()
        {
            //CurrentJobId
            if (this.Arguments != null && this.Arguments.ContainsKey(BookingIdArg))
            {
                bookingId = this.Arguments.GetString(BookingIdArg);
            }
            if (this.Arguments != null && this.Arguments.ContainsKey(CabBookingRequestArg))
            {
                // The JSON string is deserialised with Json.NET and then spread into all four
                // sub-models.
                var cabBookingResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<GarvaTra.Core.Models.CabBookingResponse>(this.Arguments.GetString(CabBookingRequestArg));
                Model.UpdateWithCabBookingResponse(cabBookingResponse);
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            // Saved state, written by OnSaveInstanceState under "Model", replaces the model built
            // from the arguments.
            if (savedInstanceState != null)
            {
                Model = CurrentJobComponentFragmentModel.GetJobBookingModel(savedInstanceState.GetString("Model"));
            }
            // The view is inflated only once and is kept across later OnCreateView calls; it is
            // inflated with no parent.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.f_currentjobcomponentfragment, null);
            }
            GetViews();
            InitUI();
            // Runs on every OnCreateView, so the current booking is fetched again each time the
            // view is created.
            GetCurrentJobDataAndUpdateUI();
            return view;
        }
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Menu items are matched on the text that item.ToString() gives, so these strings must
            // match the menu titles exactly.
            if (item.ToString() == "Next")
            {
                MoveNext();
            }
            if (item.ToString() == "Book Now")
            {
                if (ProcessAction != null)
                {
                    ProcessAction(Model);
                }
            }
            return base.OnOptionsItemSelected(item);
        }
        public void MoveNext()
        {
            // Advances only when the page now shown reports IsValid. The page moved to then gets
            // UpdateOnPageSelected; for example, a valid page 0 moves the pager to 1 and refreshes
            // page 1.
            var cur = viewPager.CurrentItem;
            if (fragmentAdapter.Fragments[cur].IsValid())
            {
                viewPager.CurrentItem = viewPager.CurrentItem + 1;
                fragmentAdapter.Fragments[viewPager.CurrentItem].UpdateOnPageSelected();
            }
        }
        public void MovePrev()
        {
            // Unlike MoveNext, stepping back does not check IsValid.
            viewPager.CurrentItem = viewPager.CurrentItem - 1;
            fragmentAdapter.Fragments[viewPager.CurrentItem].UpdateOnPageSelected();

        }
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // The whole model is stored as JSON under "Model", the key OnCreateView reads back.
            outState.PutString("Model", CurrentJobComponentFragmentModel.GetModelJson(Model));
        }
        void UpdateView()
        {
            if (controlsFound == true)
            {
                // Posted to the UI thread so the Model setter can be used from any thread.
                Activity.RunOnUiThread(() =>
                {
                    // The title shows the waypoint count and the current time, e.g. "3, " followed
                    // by the time for three waypoints.
                    fragmentTitle.Text = model.CurrentJobWaypointsModel.Items.Count.ToString() + ", " + DateTime.Now.ToString();
                });
            }
        }
        void GetViews()
        {
            circlePageIndicator = view.FindViewById<Lib.CirclePageIndicator>(Resource.Id.currentjobcomponentfragment_circlepageindicator);
            fragmentTitle = view.FindViewById<TextView>(Resource.Id.currentjobcomponentfragment_title);
            viewPager = view.FindViewById<NonSwipeViewPager>(Resource.Id.currentjobcomponentfragment_viewpager);
            controlsFound = true;
        }
        void InitUI()
        {
            // The kept view keeps its pager, pages and handlers, so a second OnCreateView adds
            // none again.
            if (fragmentAdapter != null)
                return;
            InitialFragmentPagerConfig();
            // With swiping off, pages change only through code: MoveNext, MovePrev, the OnMoveNext
            // handlers and the rollback below.
            viewPager.SwipeEnabled = false;
            viewPager.Adapter = fragmentAdapter;
            
            // Sets the first page's title, since no PageSelected event fires for the initial page.
            fragmentTitle.Text = fragmentAdapter.Fragments[0].Title;
            viewPager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) =>
            {
                var cur = e.Position;
                fragmentTitle.Text = fragmentAdapter.Fragments[cur].Title;

                // Rollback: selecting page cur while page cur-1 is invalid moves back to cur-1,
                // which raises PageSelected again and checks cur-2 in turn. For example, jumping
                // to 3 with pages 2 and 1 both invalid ends on page 1.
                if (cur > 0 && !fragmentAdapter.Fragments[cur - 1].IsValid())
                {
                    viewPager.CurrentItem = cur - 1;
                }
            };
            circlePageIndicator.SetRadius(24);
            circlePageIndicator.SetViewPager(viewPager);
        }

        private void InitialFragmentPagerConfig()
        {
            // ChildFragmentManager is used because the pages are nested inside this fragment.
            fragmentAdapter = new UIFragmentAdapter(this.ChildFragmentManager);
            fragmentPages = new List<UIViewPagerFragmentBase>();
            // Each page gets the same sub-model object that Model holds, so both sides share that
            // object until a sub-model is replaced.
            var waypointsFragment = new CurrentJobWaypoints.CurrentJobWaypointsFragment(Model.CurrentJobWaypointsModel);
            var paymentOptionsFragment = new CurrentJobPaymentOptions.CurrentJobPaymentOptionsFragment(Model.CurrentJobPaymentOptionsModel);
            var completeFragment = new CurrentJobComplete.CurrentJobCompleteFragment(Model.CurrentJobCompleteModel);
            var finalOverviewFragment = new CurrentJobFinalOverview.CurrentJobFinalOverviewFragment(Model.CurrentJobFinalOverviewModel);

            fragmentPages.Add(waypointsFragment);
            // The OnMoveNext handlers jump to fixed indexes 1, 2 and 3 without animation or an
            // IsValid check, so these numbers must match the order in which pages are added.
            waypointsFragment.OnMoveNext += (object sender, EventArgs e) =>
            {
                viewPager.SetCurrentItem(1, false);
            };
            // When the model announces new waypoints, for example from
            // UpdateWithCabBookingResponse, the page's Model is reassigned so the page redraws.
            Model.OnUpdateCurrentJobWaypointsModel += (sender, e) =>
            {
                waypointsFragment.Model = Model.CurrentJobWaypointsModel;
            };

            paymentOptionsFragment.OnMoveNext += (object sender, EventArgs e) =>
            {
                viewPager.SetCurrentItem(2, false);
            };
            fragmentPages.Add(paymentOptionsFragment);

            completeFragment.OnMoveNext += (object sender, EventArgs e) =>
            {
                viewPager.SetCurrentItem(3, false);
            };
            fragmentPages.Add(completeFragment);
            Model.OnUpdateCurrentJobCompleteModel += (sender, e) =>
            {
                completeFragment.Model = Model.CurrentJobCompleteModel;
            };

            Model.OnUpdateCurrentJobFinalOverviewModel += (sender, e) =>
            {
                finalOverviewFragment.Model = Model.CurrentJobFinalOverviewModel;
            };
            fragmentPages.Add(finalOverviewFragment);

            // When the completion page updates its model, its booking response and fare are copied
            // into the final overview model and pushed to the last page.
            completeFragment.OnModelUpdated += (sender, e) =>
            {
                Model.CurrentJobFinalOverviewModel.CabBookingResponse = completeFragment.Model.CabBookingResponse;
                Model.CurrentJobFinalOverviewModel.FarePrice = completeFragment.Model.FarePrice;
                finalOverviewFragment.Model = Model.CurrentJobFinalOverviewModel;
            };

            // The list order sets the page indexes: 0 waypoints, 1 payment options, 2 complete, 3
            // final overview.
            fragmentAdapter.Fragments = fragmentPages;
        }

        void GetCurrentJobDataAndUpdateUI()
        {
            var ioc = TinyIoC.TinyIoCContainer.Current;
            var bookingService = ioc.Resolve<Core.Services.BookingService>();
            // The continuation may run off the UI thread, which is why the failure toast is posted
            // through RunOnUiThread.
            bookingService.GetCurrentBooking().ContinueWith(tsk =>
            {
                // Only a task that ran to completion updates the model; a faulted or cancelled
                // task shows the toast instead. The update goes through the field, so sub-model
                // events fire but the title is not refreshed.
                if (tsk.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                {
                    var currentBooking = tsk.Result;
                    model.UpdateWithCabBookingResponse(currentBooking);
                }
                else
                {
                    // Activity is read once and null-checked because the fragment may be detached
                    // by the time the task ends.
                    var activity = this.Activity;
                    if (activity != null)
                    {
                        activity.RunOnUiThread(() =>
                        {
                            Toast.MakeText(activity, "GetCurrentJobDataAndUpdateUI > GetCurrentBooking failed (TODO: handle failure)", ToastLength.Short).Show();
                        });
                    }
                }
            });
        }

    }
}
