/*
 * Shows the confirmed cab booking held in AppGarvaTra.Current.CurrentBookingResponse. It fills in
 * the pickup address and the driver and vehicle details, places a map with a pickup marker, and
 * fetches the stored booking in the background to hide the cancel button if that booking is
 * already cancelled. Cancelling opens a dialog that sends a reason through BookingService. "Use
 * details" hands the response to BookingActivity as JSON. The UI code and the map code both read
 * the same shared response, so it has to be set before this activity starts.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using GarvaTra.Core.Models;
using GarvaTra.Droid.Common.Extensions;
using GarvaTra.Droid.CustomerApp.Bases;
using Gms = Android.Gms;
using GarvaTra.Droid.Common.Events;
using TinyIoC;
using GarvaTra.Droid.CustomerApp.Utils;
using GarvaTra.Core.Services;
using GarvaTra.Droid.CustomerApp.Services.LocalBound;
using Android.Views;

namespace GarvaTra.Droid.CustomerApp
{
	
	[Activity (Label = "GarvaTra", Theme ="@style/OrangeActionBarTheme")]			
	public class BookingConfirmationActivity : ActionBarActivityBase
	{

        Gms.Maps.MapFragment mapFragment;
        CabBookingResponse bookingResponse;
        Core.Persistence.Model.Booking booking;

        Button btnCancel;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.BookingConfirmation);

            // The map fragment is created in code and added into the mapOne container. Because a
            // fragment transaction commit is carried out later, the map is not ready during
            // OnCreate, which is why the map is set up in OnResume.
            mapFragment = new Gms.Maps.MapFragment();
            Android.App.FragmentTransaction fragmentTx = FragmentManager.BeginTransaction();
              fragmentTx.Add (Resource.Id.mapOne, mapFragment);
            fragmentTx.Commit();

            UpdateUI();
		}

        private void UpdateUI()
        {
            base.RunOnUiThread(() =>
            {
                var txtPickUp = base.FindViewById<TextView>(Resource.Id.txtPickUp);
                var txtName = base.FindViewById<TextView>(Resource.Id.txtName);
                var txtPlate = base.FindViewById<TextView>(Resource.Id.txtPlate);
                var txtVehicle = base.FindViewById<TextView>(Resource.Id.txtVehicle);
                var txtVehicleReg = base.FindViewById<TextView>(Resource.Id.txtVehicleReg);
                // The response is copied into a field so that GetBooking, the cancel dialog and
                // btnUseDetails_Click all work on the same object.
                bookingResponse = AppGarvaTra.Current.CurrentBookingResponse;
                if (bookingResponse != null)
                {
                    // Each of the four address parts is followed by a newline, e.g. "1 High
                    // St\nTown\nCounty\nAB1 2CD\n", so the text ends with a blank line. A null
                    // part adds only its newline, because string concatenation treats null as
                    // empty.
                    txtPickUp.Text = string.Format("{0}{1}{2}{3}", bookingResponse.CabBookingRequest.PickUpAddress.Street + "\n", bookingResponse.CabBookingRequest.PickUpAddress.Town + "\n", bookingResponse.CabBookingRequest.PickUpAddress.County + "\n", bookingResponse.CabBookingRequest.PickUpAddress.PostCode + "\n");
                    txtName.Text = bookingResponse.ProfileDriverInfoResponse.FirstName;
                    txtPlate.Text = bookingResponse.ProfileDriverInfoResponse.BadgeNumber;
                    // The parts are joined with spaces, e.g. "Red" "Ford" "Focus" becomes
                    // "Red Ford Focus".
                    txtVehicle.Text = string.Format("{0} {1} {2}", bookingResponse.ProfileDriverInfoResponse.VehicleColour, bookingResponse.ProfileDriverInfoResponse.VehicleMake, bookingResponse.ProfileDriverInfoResponse.VehicleModel);
                    txtVehicleReg.Text = bookingResponse.ProfileDriverInfoResponse.VehicleReg;
                }

                var btnUseDetails = base.FindViewById<Button>(Resource.Id.btnUseDetails);
                // Click handlers are attached inside UpdateUI, so UpdateUI running more than once
                // would attach them again. Here it is called only from OnCreate.
                btnUseDetails.Click += btnUseDetails_Click;

                btnCancel = base.FindViewById<Button>(Resource.Id.btnCancel);
                // Reads bookingResponse, so it must come after the assignment above; with no
                // response there is no booking to get.
                if (bookingResponse != null)
                    GetBooking();
                btnCancel.Click += btnCancel_Click;
            });

        }

        void GetBooking()
        {
            // we need to get the booking to see if it is cancelled.
            TinyIoCContainer.Current.Resolve<BookingService>().GetBookingByGuid(bookingResponse.CabBookingRequest.BookingIdGuid).ContinueWith(response =>
            {
                // When the task has faulted, reading Result would throw again, so the method shows
                // the error and stops here.
                if (response.Exception != null)
                {
                    Dialogs.ShowStandardAlertModal(this, "Unable to obtain Booking", "Unable to get booking details due to " + response.Exception.Message, null);
                    return;
                }

                // The fetched record is kept in a field, but only its BookingCancelled flag is
                // used in this activity.
                booking = response.Result;

                if (booking.BookingCancelled)
                {
                    // we have to run on UI thread becasue booking data is fetched asynchrously after ui is rendered, so it is changed from arrived code.
                    base.RunOnUiThread(()=> this.btnCancel.Visibility = ViewStates.Invisible);
                }
            });
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Each click builds a new dialog with its own Send handler, so nothing is shared
            // between earlier and later dialogs.
            var dialog = new Dialog(this);
            dialog.SetContentView(Resource.Layout.CancelBookingLayout);
            dialog.SetTitle("Reason for Cancelling?");
            dialog.Show();

            var txtReason = dialog.FindViewById<EditText>(Resource.Id.txtReasonReason);
            var btnSend = dialog.FindViewById<Button>(Resource.Id.btnSendReason);

            btnSend.Click += async (obj, evt) => {
                
                var bookingService = TinyIoCContainer.Current.Resolve<Core.Services.BookingService>();
                var cancelled = false;
                // A booking not stored on this phone, or a failed call, is reported as not
                // cancelled.
                try
                {
                    var result = await bookingService.GetBookingByGuid(bookingResponse.CabBookingRequest.BookingIdGuid);

                    // If the stored record has no response JSON, it gets the current response
                    // serialized into it, so the record passed to CancelBooking carries the driver
                    // and request details.
                    if(result != null && result.CabBookingResponseJson == null)
                    {
                        result.CabBookingResponseJson = Newtonsoft.Json.JsonConvert.SerializeObject(bookingResponse);
                    }

                    // The && short-circuits, so CancelBooking is only called when a stored record
                    // was found.
                    cancelled = result != null && await bookingService.CancelBooking(result, txtReason.Text);
                }
                catch (Exception)
                {
                }

                // The result message goes through RunOnUiThread because it shows toasts and may
                // start an activity. The dialog is closed afterwards whether or not the cancel
                // succeeded.
                RunOnUiThread(() => DisplayResultMessage(cancelled));
                if(dialog.IsShowing)
                    dialog.Dismiss();
            };
        }

        private void btnUseDetails_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(BookingActivity));
            // The response travels as JSON under the key "BookingResponse". Finish then removes
            // this screen, so Back from BookingActivity does not return to it.
            intent.PutJsonSerialized("BookingResponse", bookingResponse);
            this.StartActivity(intent);
            this.Finish();
        }

        private void DisplayResultMessage(bool result)
        {
            if(result)
            {
                // On success this opens BookingActivity without the booking extra and finishes
                // this screen. On failure the user stays here and can try again.
                Toast.MakeText(this, "This booking has been Cancelled", ToastLength.Long).Show();
                //go back
                Intent intent = new Intent(this, typeof(BookingActivity));

                this.StartActivity (intent);
                this.Finish ();
            }
            else
            {
                Toast.MakeText(this, "Unable to Cancel Booking", ToastLength.Long).Show();
            }
        }

        protected override void OnResume ()
        {
            base.OnResume ();

            // Map is null until the map fragment is ready, so the map is only set up on a resume
            // after that, and only for a booking.
            if(mapFragment.Map != null && bookingResponse != null) {
                InitMap(mapFragment.Map);
            }

        }

        /// <summary>
        /// Called only from OnResume, after Map is ready and only when a booking response exists.
        /// AddJobMarker reads the shared current response, not the field.
        /// </summary>
        static void InitMap (Gms.Maps.GoogleMap map)
        {

            map.UiSettings.ZoomControlsEnabled = true;
            map.UiSettings.CompassEnabled = true;

            AddJobMarker(map);
        }

        static private void AddJobMarker(Gms.Maps.GoogleMap map)
        {

            // The marker and camera are at the pickup location; the map is cleared first, so a
            // resume does not add a second marker.
            Double lat = AppGarvaTra.Current.CurrentBookingResponse.CabBookingRequest.PickUpAddress.Lat;
            Double lng = AppGarvaTra.Current.CurrentBookingResponse.CabBookingRequest.PickUpAddress.Lng;

            map.Clear();
            var markerOptions = new Gms.Maps.Model.MarkerOptions ();
            markerOptions.SetPosition (new Gms.Maps.Model.LatLng (lat, lng));
            markerOptions.SetTitle (AppGarvaTra.Current.CurrentBookingResponse.CabBookingRequest.PickUpAddress.Street);
            map.AddMarker(markerOptions);

            // Instantiates a new CameraUpdate object, with a target and zoom level.

            var builder = Gms.Maps.Model.CameraPosition.InvokeBuilder ();

            builder.Target (new Gms.Maps.Model.LatLng (lat, lng));
            // The camera looks at the pickup point at zoom 14, rotated 155 degrees clockwise from
            // north and tilted 65 degrees from straight down.
            builder.Zoom (14);
            builder.Bearing (155);
            builder.Tilt (65);

            var update = Gms.Maps.CameraUpdateFactory.NewCameraPosition (builder.Build ());

            // Moves the camera.
            map.MoveCamera (update);

        }
	}
}
