/*
 * Shows one cab booking to the driver: its date, pickup address, passenger, phone, notes and a map
 * marker. The actions offered depend on the view type in the arguments: passenger on board or
 * cancel for a live job, confirm or decline for a reminder, or the cancellation or alert panel.
 * OnCreate reads the arguments into the model and the mode flags. OnCreateView then finds
 * controls, picks the visible panels, binds the buttons once and fills the fields; for a plain
 * booking view or an alert it also fetches the current booking from BookingService. Every
 * navigation is a broadcast with the navigation action, carrying a nav item id and the booking as
 * JSON.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Android.Support.V4.App;
using Android.Gms.Maps;
using Android.Gms.Common.Apis;
using Android.Gms.Maps.Model;
using GarvaTra.Core.Models;
using GarvaTra.Core.Models.GarvaTraAPIResponses.Enums;
using GarvaTra.Core.Services;
using Android.Support.V7.App;
using Android.Content;
using GarvaTra.Droid.Common.Navigation;
using GarvaTra.Droid.Common.Receivers;

namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJob
{
    public class CurrentJobFragment : Android.Support.V4.App.Fragment, IOnMapReadyCallback
    {
        /// <summary>
        /// Argument keys: the booking as JSON, a cancellation flag, and a view type string that
        /// GetArgs compares in upper case.
        /// </summary>
        public static string CabBookingResponseArg = "arg_CabBookingResponseArg";
        public static string IsCancellationArg = "arg_IsCancellationArg";
		public static string ViewType = "arg_ViewType";

		/// <summary>
		/// Inflated once and kept across OnCreateView calls, so the same controls and handlers
		/// serve every later call.
		/// </summary>
		private View view;

        private SupportMapFragment mapFragment;

		/// <summary>
		/// Mode flags set in GetArgs. When a ViewType argument is present, at most one of the four
		/// is true, and it replaces any value read from IsCancellationArg.
		/// </summary>
		private bool IsCancellation = false;

        private bool IsConfirmation = false;

		private bool IsAlert = false;

		private bool IsJobHistory = false;

		/// <summary>
		/// Guards that make FindControls and BindEvents do their work only once, because
		/// OnCreateView can run again with the kept view.
		/// </summary>
		private bool controlsFound;

		private bool eventsBound;

		/// <summary>
		/// Default when no ViewType argument is given; it matches none of the four modes, so all
		/// their flags stay false.
		/// </summary>
		private string viewType = "BookingDetail";

        /// <summary>
        /// Resolved from the TinyIoC container in OnCreate; the confirm button handler resolves it
        /// again at click time.
        /// </summary>
        public BookingService bookingService { get; set; }

		private CurrentJobFragmentModel model;
		/// <summary>
		/// Setting the model redraws the fields through UpdateView, which does nothing until the
		/// view exists and an Activity is attached.
		/// </summary>
		public CurrentJobFragmentModel Model
        {
            get { return model; }
            set
            {
                model = value;
                UpdateView();
            }
        }

		private TextView confirmDate;
        private TextView confirmAddress;
        private TextView confirmPassenger;
        private TextView confirmContactNum;
		private TextView confirmNotes;

        private Button btnPassengerOnBoard;
		private Button btnCancelNoShow;

        private Button btnConfirm;
        private Button btnConfirmCancel;

        /// <summary>
        /// Starts with an empty model so GetArgs can fill CabBookingResponse without checking Model
        /// for null.
        /// </summary>
        public CurrentJobFragment()
        {
            model = new CurrentJobFragmentModel();
        }

        /// <summary>
        /// Uses the given model as is; GetArgs and the later steps dereference Model, so it is
        /// expected to be non-null.
        /// </summary>
        public CurrentJobFragment(CurrentJobFragmentModel _model)
        {
            model = _model;
        }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// The arguments must be read first, since CheckHistoricJobStatus looks at the booking
			// they fill in.
			GetArgs ();

			// Runs before the view exists; if the booking already has the passenger on board, it
			// broadcasts navigation to the current jobs straight away.
			CheckHistoricJobStatus();

            // GetRemoteData and the button handlers depend on this service.
            bookingService = TinyIoC.TinyIoCContainer.Current.Resolve<BookingService>();
		}

		private void GetArgs()
		{
			if (Arguments != null)
			{
				if (Arguments.ContainsKey (CabBookingResponseArg)) 
				{
					string json = Arguments.GetString (CabBookingResponseArg);
                    // A missing or empty JSON string leaves the booking null, which later steps
                    // treat as no booking loaded.
                    if (!String.IsNullOrEmpty(json))
                    {
                        Model.CabBookingResponse = JsonConvert.DeserializeObject<CabBookingResponse>(json);
                    }
				}
				if (Arguments.ContainsKey (IsCancellationArg)) 
				{
					IsCancellation = Arguments.GetBoolean (IsCancellationArg);
				}
				if (Arguments.ContainsKey (ViewType)) 
				{
					// Example: ViewType "Reminder" upper-cases to REMINDER, so IsConfirmation
					// becomes true and IsCancellation, IsAlert and IsJobHistory become false.
					viewType = Arguments.GetString (ViewType);
					IsConfirmation = viewType.ToUpper() == "REMINDER";
					IsCancellation = viewType.ToUpper() == "CANCELLATION";
					IsAlert = viewType.ToUpper() == "ALERT";
					IsJobHistory = viewType.ToUpper() == "JOBHISTORY";
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			HasOptionsMenu = true;
                
			if (view == null)
			{
                // Inflated with no parent and kept, so a second OnCreateView returns this same
                // view instance.
                view = inflater.Inflate(Resource.Layout.f_currentJobfragment, null);
			}
            // Called on the UI thread, this action runs at once. The order matters: the controls
            // must be found before panels are set and events bound, and UpdateView writes into the
            // TextViews found first.
            Activity.RunOnUiThread(() =>
            {
                FindControls();
                SetupView();
                BindEvents();
                UpdateView();

                // Reminder, job history and cancellation views show only the booking passed in.
                // The plain booking view and the alert view ask the server for the current
                // booking.
                if (!IsConfirmation && !IsJobHistory  && !IsCancellation)
                {
                    GetRemoteData();
                }
            });

            return view;
		}

		private void FindControls()
		{
			if (!controlsFound)
			{
				confirmDate  = view.FindViewById<TextView> (Resource.Id.confirmDate);
                confirmAddress = view.FindViewById<TextView> (Resource.Id.confirmAddress);
                confirmPassenger = view.FindViewById<TextView> (Resource.Id.confirmPassengerName);
                confirmContactNum = view.FindViewById<TextView> (Resource.Id.confirmContactNum);
                confirmNotes = view.FindViewById<TextView> (Resource.Id.confirmNotes);

                btnPassengerOnBoard = view.FindViewById<Button>(Resource.Id.btnPassengerOnBoard);
				btnCancelNoShow = view.FindViewById<Button>(Resource.Id.btnCancel);

                btnConfirm = view.FindViewById<Button>(Resource.Id.btnConfirm);
                btnConfirmCancel = view.FindViewById<Button> (Resource.Id.btnConfirmCancel);
                
                // From here on the fields refer to the controls of the kept view.
                controlsFound = true;
            }
		}

        /// <summary>
        /// The map fragment is added to the container on the first OnCreateView call only, since
        /// the view is kept, and OnMapReady then adds the pickup marker to that map.
        /// </summary>
        private void SetupView()
        {
            // GetMapAsync later calls OnMapReady. That is the only caller of AddJobMarker, so the
            // marker shows the booking known when the map becomes ready.
            if (mapFragment == null)
            {
                mapFragment = new SupportMapFragment();
                mapFragment.GetMapAsync(this);

                FragmentTransaction fragmentTx = Activity.SupportFragmentManager.BeginTransaction();
                fragmentTx.Add(Resource.Id.current_job_map_container, mapFragment);
                fragmentTx.Commit();
            }

			// The notes row is hidden when the request has no notes. With no booking loaded, its
			// visibility is left as the layout sets it.
			if (Model != null && Model.CabBookingResponse != null && Model.CabBookingResponse.CabBookingRequest != null) {
				view.FindViewById<TableRow>(Resource.Id.table_row_notes).Visibility = String.IsNullOrEmpty (Model.CabBookingResponse.CabBookingRequest.Notes) ? ViewStates.Gone : ViewStates.Visible;
			}

			// The driver actions appear only for a plain booking view whose status is not
			// completed or passenger on board; without a booking yet, the current booking is
			// still being fetched for it.
			var isActionable = !IsCancellation && !IsConfirmation && !IsAlert && (Model.CabBookingResponse == null || Model.CabBookingResponse.BookingResponseStatus != BookingResponseStatus.Complete &&
				                         Model.CabBookingResponse.BookingResponseStatus != BookingResponseStatus.PassengerOnBoard);
			
			view.FindViewById<LinearLayout> (Resource.Id.currentjob_action_panel).Visibility = isActionable ? ViewStates.Visible : ViewStates.Gone;

			// These three panels each follow their own flag, and GetArgs leaves at most one of
			// those flags true.
			view.FindViewById<LinearLayout> (Resource.Id.currentjob_cancellation_panel).Visibility = IsCancellation ? ViewStates.Visible : ViewStates.Gone;

			view.FindViewById<LinearLayout> (Resource.Id.currentjob_confirmation_action_panel).Visibility = IsConfirmation ? ViewStates.Visible : ViewStates.Gone;

			view.FindViewById<LinearLayout> (Resource.Id.currentjob_alert_panel).Visibility = IsAlert ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Does something only when a booking is loaded and an Activity is attached; it assumes
        /// CabBookingRequest and PickUpAddress are set. The camera centres on the pickup at zoom
        /// 14, turned to bearing 155 degrees and tilted 65 degrees.
        /// </summary>
        private void AddJobMarker(GoogleMap map)
        {
            if(Model.CabBookingResponse != null && Activity != null )
            {
                Activity.RunOnUiThread(() =>
                {
                    var lat = Model.CabBookingResponse.CabBookingRequest.PickUpAddress.Lat;
                    var lng = Model.CabBookingResponse.CabBookingRequest.PickUpAddress.Lng;
                    // Add a marker
                    MarkerOptions marker = new MarkerOptions();
                    marker.SetPosition(new LatLng(lat, lng));
                    marker.SetTitle(Model.CabBookingResponse.CabBookingRequest.PickUpAddress.Street);
                    map.AddMarker(marker);

                    // Zoom and tilt the map
                    CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
                    builder.Target(new LatLng(lat, lng));
                    builder.Zoom(14);
                    builder.Bearing(155);
                    builder.Tilt(65);
                    CameraUpdate cameraUpdate = CameraUpdateFactory.NewCameraPosition(builder.Build());
                    map.MoveCamera(cameraUpdate);
                });
            }

        }


        /// <summary>
        /// The eventsBound guard keeps the kept view's buttons from gaining a duplicate handler on
        /// each OnCreateView call.
        /// </summary>
        private void BindEvents()
		{
            if (!eventsBound)
            {
                //Buttons button binding
                btnPassengerOnBoard.Click += async (sender, e) =>
                {
                    await BtnPassengerOnBoard_Click(sender, e);
                };

                btnCancelNoShow.Click += BtnCancelNoShow_Click;

                // Confirmation click listeners
                btnConfirm.Click += async (object sender, EventArgs e) =>
                {
                    bookingService = TinyIoC.TinyIoCContainer.Current.Resolve<BookingService>();
                    var bookingGuid = Model.CabBookingResponse.CabBookingRequest.BookingIdGuid;

                    // The toast and the navigation to the duty view follow only a confirmation the
                    // server accepted; otherwise the driver is told and stays here.
                    await bookingService.ConfirmPreBooking(bookingGuid).ContinueWith((task) =>
                    {
                        // IsFaulted is checked first, so Result is read only when the call did not
                        // fault. A false result counts as a failure as well.
                        if (task.IsFaulted || !task.Result)
                        {
                            Activity.RunOnUiThread(() => Toast.MakeText(Activity, "Failed to Confirm Booking", ToastLength.Short).Show());
                            return;
                        }
                        Activity.RunOnUiThread(() =>
                            {
                                Toast.MakeText(Activity, "Booking Confirmed", ToastLength.Short).Show();
                            });

                        // NavigateTo only sends a broadcast, so it is called from the continuation
                        // without switching to the UI thread.
                        NavigateTo(Locations.DutyFragmentFragment);
                    });
                };

                // Declining makes no server call; it only shows a toast and returns to the duty
                // view.
                btnConfirmCancel.Click += (object sender, EventArgs e) =>
                {
                    Toast.MakeText(Activity, "Booking NOT Confirmed", ToastLength.Short).Show();
                    NavigateTo(Locations.DutyFragmentFragment);
                };

                eventsBound = true;
            }
		}

        /// <summary>
        /// On success the status becomes PassengerOnBoard and the app navigates to the current job; on
        /// failure it only shows a toast.
        /// </summary>
        private async Task BtnPassengerOnBoard_Click(object sender, EventArgs e)
        {
            // Assumes a booking with its request is loaded. The returned flag says whether the
            // server accepted the on-board call.
            var result = await bookingService.PassengerOnBoard(Model.CabBookingResponse.CabBookingRequest.BookingIdGuid);

			// Activity is checked again after the await, because the fragment may have been
			// detached meanwhile; in that case the result is dropped.
			if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
					if (result)
					{
						NavigateAfterSuccessfullOnBoarding();
					}
	                else
	                {
						Toast.MakeText(Activity, "Passenger On Board: Request Failed", ToastLength.Short).Show();
	                }
	    			
      			});
			}
		}

        private void NavigateAfterSuccessfullOnBoarding()
        {
			// The local status is changed first, so the booking JSON that NavigateTo broadcasts
			// already carries PassengerOnBoard.
			Model.CabBookingResponse.BookingResponseStatus = BookingResponseStatus.PassengerOnBoard;
            Activity.RunOnUiThread(() =>
                {
                    Toast.MakeText(Activity, "Passenger On Board Confirmed", ToastLength.Short).Show();
                });
            NavigateTo(Locations.CurrentJobComponentFragment);
        }

        private void ShowCancelledJobView()
        {
			// Unlike NavigateTo, this broadcast carries no navItemId extra, only the booking JSON.
			var broadcastIntent = new Intent ();
			broadcastIntent.SetAction (DriverReceiverTypes.Navigation);

			string cabBookingResponseJson = JsonConvert.SerializeObject(Model.CabBookingResponse);
			broadcastIntent.PutExtra ("cabBookingResponseJson", cabBookingResponseJson);

			Activity.SendBroadcast (broadcastIntent);
		}

		/// <summary>
		/// The booking JSON is added only when a booking is loaded. An attached Activity is needed
		/// to send the broadcast.
		/// </summary>
		private void NavigateTo(int navItemId)
		{
			var broadcastIntent = new Intent ();
			broadcastIntent.SetAction (DriverReceiverTypes.Navigation);
			broadcastIntent.PutExtra ("navItemId", navItemId);
			if (Model.CabBookingResponse != null) {
				broadcastIntent.PutExtra ("cabBookingResponseJson", JsonConvert.SerializeObject(Model.CabBookingResponse));
			}
			Activity.SendBroadcast (broadcastIntent);
		}

		/// <summary>
        ///	Local UI
        /// </summary>
		
		private void BtnCancelNoShow_Click(object sender, EventArgs e)
		{
            ShowCancellationDialog();
		}

        private void ShowCancellationDialog()
        {
            var dialogFragment = new CancellationDialogFragment();
            dialogFragment.Show(ChildFragmentManager, "dialog_fragment");
            // The handler is attached right after Show. The event fires only from a later button
            // click on the UI thread, so no result is missed.
            dialogFragment.OnDismissed += (sender, args) =>
                {
                    // The returned task is not awaited; CancelDialogHandler reports a failed
                    // cancellation itself.
                    CancelDialogHandler(sender, args);
                };
        }

        /// <summary>
        /// Confirmed false means the driver chose not to cancel. A WebException leaves result
        /// false, so it is reported the same way as a cancellation the server rejected.
        /// </summary>
        private async Task CancelDialogHandler(object sender, DialogEventArgs args)
        {
            if(args.Confirmed != false)
            {
                var result = false;
                try
                {
                    result = await bookingService.CancelBooking(Model.CabBookingResponse, args.Text);
                }
                catch (System.Net.WebException)
                {
                }
                
                if(result == true)
                {
                    Toast.MakeText(Activity, "Job Successfully Cancelled", ToastLength.Short).Show();
                    // The navigation broadcast carries the booking as it was sent to
                    // CancelBooking.
                    ShowCancelledJobView();
                }
                else
                {
                    Toast.MakeText(Activity, "Failed to Cancel", ToastLength.Short).Show();
                }
            }
            else
            {
                Toast.MakeText(Activity, "No action was taken", ToastLength.Short).Show();
            }
        }



        private void UpdateView()
        {
            // Activity is null once the fragment is detached, e.g. when a fetch ends after the
            // user has left.
            if (view != null && model != null && Activity != null)
            {
				// With no booking loaded, the fields keep whatever text they already had.
				if (Model.CabBookingResponse != null)
				{
					var cabBookingResponse = Model.CabBookingResponse;
					Activity.RunOnUiThread(() =>
					{
						// Shows the booking date as the short date, then " at ", then the short
						// time, both in the current culture's format.
						var viewDate = String.Format("{0} at {1}", cabBookingResponse.CabBookingRequest.BookingDate.ToShortDateString(), cabBookingResponse.CabBookingRequest.BookingDate.ToShortTimeString());
						confirmDate.Text = viewDate;

						var pickUpAddress = cabBookingResponse.CabBookingRequest.PickUpAddress;
						// Every address part is followed by a newline, so the text ends with an
						// empty line; a null part prints as an empty line.
						confirmAddress.Text = pickUpAddress.Street + System.Environment.NewLine +
						pickUpAddress.Town + System.Environment.NewLine +
						pickUpAddress.County + System.Environment.NewLine +
						pickUpAddress.PostCode + System.Environment.NewLine;

						confirmPassenger.Text = cabBookingResponse.CabBookingRequest.CustomerName;
						confirmContactNum.Text = cabBookingResponse.CabBookingRequest.CustomerPhone;

						confirmNotes.Text = cabBookingResponse.CabBookingRequest.Notes;
			        });
				}
            }
        }

        private void CheckHistoricJobStatus()
        {
			if (Model.CabBookingResponse != null && Model.CabBookingResponse.BookingResponseStatus == BookingResponseStatus.PassengerOnBoard)
			{
				NavigateTo (Locations.CurrentJobs);
			}
        }

		/// <summary>
		/// The continuation may run off the UI thread, so dialogs go through RunOnUiThread; setting
		/// Model does the same inside UpdateView.
		/// </summary>
		private void GetRemoteData()
		{
			bookingService.GetCurrentBooking().ContinueWith(tsk =>
			{
                // On a failed fetch, an error dialog is shown and the current model is left
                // unchanged.
                if (tsk.Exception != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                        builder.SetTitle("Error!");
                        builder.SetMessage("Failed to connect to the server");
                        builder.SetPositiveButton("Ok", (send, f) =>
                        {
                            return;
                        });
                        builder.Show();
                    });
                    return;
                }
                // In alert mode the fetched booking is dropped, and the booking from the arguments
                // stays on screen.
                if(!IsAlert)
                {
                    // Update model (i.e. update view)
				    var newModel = new CurrentJobFragmentModel();
				    newModel.CabBookingResponse = tsk.Result;
				    Model = newModel;

                    // If the server already has the passenger on board, the fragment moves on to
                    // the current job, just as after a successful on-board request.
                    if(Model.CabBookingResponse.BookingResponseStatus == BookingResponseStatus.PassengerOnBoard)
                    {
                        NavigateAfterSuccessfullOnBoarding();
                    }
                }
			});
		}

        private void ClearForm()
		{
			ClearModel ();
			UpdateView ();
		}

		private void ClearModel()
		{
		}

        public void OnMapReady(GoogleMap googleMap)
        {
            // Turns on the zoom buttons and the compass before the pickup marker is placed.
            googleMap.UiSettings.ZoomControlsEnabled = true;
            googleMap.UiSettings.CompassEnabled = true;
            AddJobMarker(googleMap);
        }
    }
}
