/*
 * Shows an address entry dialog that either edits a caller's address or builds a new one, and can
 * fill the fields by reverse geocoding the device's last known location or by geocoding the typed
 * text. Construction chooses add or edit mode. OnCreate builds the location client when
 * geolocation is enabled. OnCreateDialog inflates the view, finds controls, binds handlers and
 * builds an alert whose buttons call OkClicked, CancelClicked or DeleteClicked. Focus changes keep
 * the model and the text fields in step. OnStart and OnStop connect and disconnect the location
 * client, and OnConnected stores the fix that GeocodeCurrentLocation needs.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Runtime;
using Android.Content;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Locations;
using Android.Support.V7.Widget;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using System.Runtime;
using GarvaTra.Core;
using System.Threading.Tasks;
using GarvaTra.Core.Services;
using GarvaTra.Core.Models;
using GarvaTra.Droid.Common.Lib.Progress;
using GarvaTra.Droid.Common.Utils;
using Location = Android.Locations.Location;

namespace GarvaTra.Droid.Common.Fragments.UI.Address
{
	/// <summary>
	/// Implements the client callbacks itself so that SetupApis can register this instance as both
	/// the connection and the failure listener.
	/// </summary>
	public class AddressDialogFragment : Android.Support.V4.App.DialogFragment, GoogleApiClient.IConnectionCallbacks,
	GoogleApiClient.IOnConnectionFailedListener
	{

		View view;

		#region Geocoding Related
		GoogleApiClient googleApiClient;
		Location lastKnownLocation;
		#endregion

		#region UI Elements

		ImageButton btnGeocodeCurrentLocation { get; set; }
		EditText buildingIdentifier { get; set; }
		EditText address1 { get; set; }
		EditText address2 { get; set; }
		EditText city { get; set; }
		EditText county { get; set; }
		EditText postCode { get; set; }
		EditText notes { get; set; }

		LinearLayout buttonControlsArea { get; set; }
		Button btnGeocodeAddress { get; set; }
		Button btnClearButton { get; set; }

		GarvaTraProgressBar progressBar { get; set; }

		/// <summary>
		/// Set once FindControls has run, so a second OnCreateDialog reuses the control references
		/// instead of looking them up again.
		/// </summary>
		private bool controlsFound;

		/// <summary>
		/// Guards against adding the handlers twice, which would make every click or focus change
		/// run its action once per binding.
		/// </summary>
		private bool eventsBound;

		#endregion

		#region Model

		AddressModel model;
		/// <summary>
		/// The setter pushes the new model into the fields; until FindControls has run, UpdateForm
		/// sees a null buildingIdentifier and does nothing.
		/// </summary>
		public AddressModel Model
		{
			get
			{
				return model;
			}
			set
			{
				model = value;
				UpdateForm();
			}
		}
		#endregion


		GoogleGeocodeService googleGeocodeService;

		Action<AddressModel> positiveAction;
		Action<AddressModel> negativeAction;

		private const string addButtonLabel = "Add";
		private const string editButtonLabel = "Update";
		private const string deleteButtonLabel = "Delete";
		private const string cancelButtonLabel = "Cancel";

		bool isEdit;
		// The edited address as it was when the dialog opened, so Cancel can put it back.
		string originalModelJson;

		/// <summary>
		/// Add mode starts from a new model with notes hidden and the geolocation and control
		/// buttons shown; it has no delete callback and no snapshot to restore.
		/// </summary>
		public AddressDialogFragment(Action<AddressModel> _positiveAction = null)
		{

			isEdit = false;

			model = new AddressModel();

			model.AddressViewType = AddressViewType.WithoutNotes;
			model.ShowGeolocationButton = true;
			model.ShowControlButtons = true;

			positiveAction = _positiveAction;
		}

		/// <summary>
		/// Edit mode works on the caller's own instance, so typed changes reach the caller before
		/// OK is pressed; the JSON snapshot taken here is what Cancel restores.
		/// </summary>
		public AddressDialogFragment(AddressModel _model, Action<AddressModel> _positiveAction = null, Action<AddressModel> _negativeAction = null)
		{

			isEdit = true;

			model = _model;
			originalModelJson = Newtonsoft.Json.JsonConvert.SerializeObject(_model);
			positiveAction = _positiveAction;
			negativeAction = _negativeAction;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// SetupApis runs before OnStart's ConnectApis, and both test ShowGeolocationButton, so
			// the client is built whenever Connect is called.
			SetupApis();
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// The view is inflated with no parent because the alert dialog hosts it through
			// SetView.
			LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
			view = inflater.Inflate(Resource.Layout.f_addressfragment, null);


			FindControls();
			SetupUI();
			BindEvents();

			var alert = new Android.Support.V7.App.AlertDialog.Builder(Context);
			// The title and message are the same in both modes; only the positive label and the
			// presence of Delete differ.
			alert
				.SetTitle("Add Address")
				.SetMessage("Add a new Address msg...")
				.SetPositiveButton(isEdit ? editButtonLabel : addButtonLabel, (a, c) => { OkClicked(); })
				.SetNeutralButton(cancelButtonLabel, (a, c) => { CancelClicked(); })
				.SetView(view);


			if (isEdit)
			{
				alert.SetNegativeButton(deleteButtonLabel, (a, c) => { DeleteClicked(); });
			}

			// Fills the fields from the model now that the controls exist.
			UpdateForm();

			return alert.Create();
		}


		void SetupApis()
		{
			if (Model.ShowGeolocationButton)
			{
				googleGeocodeService = TinyIoC.TinyIoCContainer.Current.Resolve<GoogleGeocodeService>();

				googleApiClient = new GoogleApiClient.Builder(Android.App.Application.Context)
				   .AddConnectionCallbacks(this)
				   .AddOnConnectionFailedListener(this)
				   .AddApi(LocationServices.API)
				   .Build();
			}
		}

		void OkClicked()
		{
			// Reads the fields one last time, because the field that still has focus has not yet
			// fired a focus change.
			UpdateModel();

			if (positiveAction != null)
			{
				positiveAction(Model);
			}
		}

		void DeleteClicked()
		{
			// Passes the model as it stands, including any edits the focus handlers have already
			// written into it.
			if (negativeAction != null)
			{
				negativeAction(Model);
			}
		}

		/// <summary>
		/// The focus handlers write typed text into the caller's model as it is typed, so
		/// cancelling an edit puts back the values the dialog opened with.
		/// </summary>
		void CancelClicked()
		{
			// PopulateObject writes the saved values back onto the same instance, so the caller's
			// reference is restored in place rather than replaced.
			if (isEdit)
				Newtonsoft.Json.JsonConvert.PopulateObject(originalModelJson, Model);
		}

		void FindControls()
		{
			if (!controlsFound)
			{
				btnGeocodeCurrentLocation = view.FindViewById<ImageButton>(Resource.Id.address_geocode_current_location_button);
				buildingIdentifier = view.FindViewById<EditText>(Resource.Id.address_buildingidentifier);
				address1 = view.FindViewById<EditText>(Resource.Id.address_address1);
				address2 = view.FindViewById<EditText>(Resource.Id.address_address2);
				city = view.FindViewById<EditText>(Resource.Id.address_city);
				county = view.FindViewById<EditText>(Resource.Id.address_county);
				postCode = view.FindViewById<EditText>(Resource.Id.address_postcode);
				notes = view.FindViewById<EditText>(Resource.Id.address_notes);

				buttonControlsArea = view.FindViewById<LinearLayout>(Resource.Id.address_button_container);
				btnClearButton = view.FindViewById<Button>(Resource.Id.address_clear_button);
				btnGeocodeAddress = view.FindViewById<Button>(Resource.Id.address_geocode_address_button);

				progressBar = view.FindViewById<GarvaTraProgressBar>(Resource.Id.address_geocode_progressbar);

				controlsFound = true;
			}
		}

		void SetupUI()
		{
			progressBar.Hide(this.Activity);

			this.notes.Visibility = Model.AddressViewType == AddressViewType.WithNotes ? ViewStates.Visible : ViewStates.Gone;
			// This is only the starting state: OnConnected and OnConnectionSuspended later hide or
			// show the button depending on whether a fix is available.
			btnGeocodeCurrentLocation.Visibility = Model.ShowGeolocationButton ? ViewStates.Visible : ViewStates.Gone;
			buttonControlsArea.Visibility = Model.ShowControlButtons ? ViewStates.Visible : ViewStates.Gone;
		}

		void BindEvents()
		{
			if (!eventsBound)
			{
				btnGeocodeCurrentLocation.Click += async (sender, e) =>
				{
					await GeocodeCurrentLocation();
				};

				// Fires both when focus is gained and when it is lost, and each time copies every
				// field into the model.
				buildingIdentifier.FocusChange += (sender, e) =>
				{

					UpdateModel();

				};

				address1.FocusChange += (sender, e) =>
				{
					UpdateModel();
				};

				address2.FocusChange += (sender, e) =>
				{
					UpdateModel();
				};

				city.FocusChange += (sender, e) =>
				{
					UpdateModel();
				};

				county.FocusChange += (sender, e) =>
				{
					UpdateModel();
				};

				postCode.FocusChange += (sender, e) =>
				{
					UpdateModel();
				};

				notes.FocusChange += (sender, e) =>
				{
					UpdateModel();
				};

				btnGeocodeAddress.Click += async (sender, e) =>
				{
					await GeocodeAddress();
				};

				btnClearButton.Click += (sender, e) =>
				{
					ClearForm();
				};

				eventsBound = true;
			}
		}

		/// <summary>
		/// Copies the six text fields into the model, then writes them back through UpdateForm. Lat
		/// and Lng are left alone, so typing after a geocode keeps its coordinates.
		/// </summary>
		public void UpdateModel()
		{
			Model.BuildingIdentifier = buildingIdentifier.Text;
			Model.Address1 = address1.Text;
			Model.Address2 = address2.Text;
			Model.City = city.Text;
			Model.County = county.Text;
			Model.PostCode = postCode.Text;

			UpdateForm();

		}

		private void UpdateForm()
		{
			// buildingIdentifier stands in for all the controls, since FindControls assigns them
			// together.
			if (buildingIdentifier != null)
			{
				buildingIdentifier.Text = Model.BuildingIdentifier;
				address1.Text = Model.Address1;
				address2.Text = Model.Address2;
				city.Text = Model.City;
				county.Text = Model.County;
				postCode.Text = Model.PostCode;
			}
		}

		/// <summary>
		/// Does nothing until the location client has connected and given a fix.
		/// </summary>
		public async Task<GarvaTra.Core.Models.Address> GeocodeCurrentLocation()
		{
			if (lastKnownLocation == null)
				return null;

			// Fields are saved first, so typed text survives when the service returns null,
			// because AddressToModel ignores a null result.
			ShowSpinner();

			UpdateModel();

			GarvaTra.Core.Models.Address address = await this.googleGeocodeService.ReverseGeocodeAddress(lastKnownLocation.Latitude, lastKnownLocation.Longitude);
			if (address != null)
			{
				// The result's coordinates are overwritten with the device fix, so the model
				// stores where the device was rather than the position the service reports.
				address.Lat = this.lastKnownLocation.Latitude;
				address.Lng = this.lastKnownLocation.Longitude;
			}

			AddressToModel(address);
			UpdateForm();

			HideSpinner();

			return address;

		}

		public async Task<GarvaTra.Core.Models.Address> GeocodeAddress()
		{
			ShowSpinner();

			UpdateModel();
			// The model's ToString output is the query text; the coordinates come from the service
			// result through AddressToModel.
			GarvaTra.Core.Models.Address address = await this.googleGeocodeService.GeocodeFormattedAddress(this.model.ToString());


			AddressToModel(address);
			UpdateForm();

			HideSpinner();


			return address;

		}

		private void AddressToModel(GarvaTra.Core.Models.Address address)
		{
			// A null result leaves the model and its coordinates unchanged.
			if (address != null)
			{
				Model.BuildingIdentifier = address.Building.TrimOrDefault();
				Model.Address1 = address.Street.TrimOrDefault();
				// Address2 is emptied on every non-null result; each other text part goes through
				// TrimOrDefault.
				Model.Address2 = "";
				Model.City = address.Town.TrimOrDefault();
				Model.County = address.County.TrimOrDefault();
				Model.PostCode = address.PostCode.TrimOrDefault();
				Model.Lat = address.Lat;
				Model.Lng = address.Lng;
			}
		}

		private void ClearForm()
		{
			ClearModel();
			UpdateForm();
		}

		private void ClearModel()
		{
			Model.BuildingIdentifier = "";
			Model.Address1 =  "";
			Model.Address2 = "";
			Model.City = "";
			Model.County = "";
			Model.PostCode = "";
			// Clearing also resets the coordinates, so a cleared model reads as position 0, 0.
			Model.Lat = 0;
			Model.Lng = 0;
		}


		void ShowSpinner()
		{
			this.progressBar.Show(this.Activity);
		}

		void HideSpinner()
		{
			this.progressBar.Hide(this.Activity);
		}


		public override void OnStart()
		{
			base.OnStart();
			// Connects each time the dialog starts, and OnStop disconnects it.
			ConnectApis();
		}

		public override void OnStop()
		{
			base.OnStop();
			DisconnectApis();
		}

		private void DisconnectApis()
		{
			// A null check is needed because the client only exists when geolocation was enabled
			// in OnCreate.
			if (googleApiClient != null)
			{
				this.googleApiClient.Disconnect();
			}
		}

		private void ConnectApis()
		{
			if (Model.ShowGeolocationButton)
			{
				this.googleApiClient.Connect();
			}
		}

		public void OnConnected(Bundle connectionHint)
		{
			// GetLastLocation can return null when no fix is cached; the button is then hidden,
			// and GeocodeCurrentLocation returns null early.
			lastKnownLocation = LocationServices.FusedLocationApi.GetLastLocation(googleApiClient);
			btnGeocodeCurrentLocation.Visibility = lastKnownLocation != null ? ViewStates.Visible : ViewStates.Gone;
		}

		public void OnConnectionSuspended(int cause)
		{
			// The stored fix is kept, so only the button's visibility changes here.
			btnGeocodeCurrentLocation.Visibility = ViewStates.Gone;
		}

		public void OnConnectionFailed(
			ConnectionResult result)
		{
			// Reports the failure and leaves the button's visibility as it was.
			Toast.MakeText(Activity, string.Format("Connection to location service failed: {0}", result.ErrorMessage),
					ToastLength.Short).Show();
		}

	}
}
