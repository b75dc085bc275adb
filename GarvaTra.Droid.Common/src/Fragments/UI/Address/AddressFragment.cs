/*
 * The pickup page of the booking pager: the address typed in, found from its text by the geocoder,
 * or found from the device's current location; notes go with it when the model asks for them.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Core.Services;
using GarvaTra.Droid.Common.Lib.Progress;
using GarvaTra.Droid.Common.Utils;
using TinyIoC;

namespace GarvaTra.Droid.Common.Fragments.UI.Address
{
    public class AddressFragment : UIViewPagerFragmentBase, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        /// <summary>
        /// Kept across OnCreateView calls, so the field references and their handlers are made only
        /// once per fragment instance and the same view is returned when the pager rebuilds the
        /// page.
        /// </summary>
        View view;
        /// <summary>
        /// Without this flag each recreated page view would add another set of handlers, and one
        /// click would start several geocode lookups.
        /// </summary>
        bool eventsBound;
        GoogleApiClient googleApiClient;
        GoogleGeocodeService googleGeocodeService;

        EditText buildingIdentifier;
        EditText address1;
        EditText address2;
        EditText city;
        EditText county;
        EditText postCode;
        EditText notes;
        ImageButton btnGeocodeCurrentLocation;
        Button btnGeocodeAddress;
        Button btnClearButton;
        GarvaTraProgressBar progressBar;

        public AddressModel Model { get; set; }

        /// <summary>
        /// A default AddressModel has both button flags false, so the geolocation button and the
        /// control buttons start hidden.
        /// </summary>
        public AddressFragment()
        {
            Model = new AddressModel();
        }

        public AddressFragment(AddressModel model)
        {
            Model = model;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = Resources.GetString(Resource.String.jobbookingfragment_addressfragment);
            googleGeocodeService = TinyIoCContainer.Current.Resolve<GoogleGeocodeService>();
            // The client uses the application context and is connected only between OnStart and
            // OnStop; GeocodeCurrentLocation checks IsConnected before asking it for a fix.
            googleApiClient = new GoogleApiClient.Builder(Android.App.Application.Context)
                .AddConnectionCallbacks(this)
                .AddOnConnectionFailedListener(this)
                .AddApi(LocationServices.API)
                .Build();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.f_addressfragment, null);
                buildingIdentifier = view.FindViewById<EditText>(Resource.Id.address_buildingidentifier);
                address1 = view.FindViewById<EditText>(Resource.Id.address_address1);
                address2 = view.FindViewById<EditText>(Resource.Id.address_address2);
                city = view.FindViewById<EditText>(Resource.Id.address_city);
                county = view.FindViewById<EditText>(Resource.Id.address_county);
                postCode = view.FindViewById<EditText>(Resource.Id.address_postcode);
                notes = view.FindViewById<EditText>(Resource.Id.address_notes);
                btnGeocodeCurrentLocation = view.FindViewById<ImageButton>(Resource.Id.address_geocode_current_location_button);
                btnGeocodeAddress = view.FindViewById<Button>(Resource.Id.address_geocode_address_button);
                btnClearButton = view.FindViewById<Button>(Resource.Id.address_clear_button);
                progressBar = view.FindViewById<GarvaTraProgressBar>(Resource.Id.address_geocode_progressbar);
            }
            // BindEvents runs once, while SetupUI and UpdateForm run every time, so visibility and
            // field text follow whatever the Model holds now, including changes made while the
            // page was off screen.
            BindEvents();
            SetupUI();
            UpdateForm();
            return view;
        }

        void SetupUI()
        {
            progressBar.Hide(Activity);
            notes.Visibility = Model.AddressViewType == AddressViewType.WithNotes ? ViewStates.Visible : ViewStates.Gone;
            btnGeocodeCurrentLocation.Visibility = Model.ShowGeolocationButton ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById<LinearLayout>(Resource.Id.address_button_container).Visibility = Model.ShowControlButtons ? ViewStates.Visible : ViewStates.Gone;
        }

        void BindEvents()
        {
            if (eventsBound)
                return;
            // The notes field is bound even when hidden, so UpdateModel always has a field to
            // read.
            foreach (var field in new[] { buildingIdentifier, address1, address2, city, county, postCode, notes })
            {
                // Typed text reaches the Model only when a field gains or loses focus; Geocode and
                // IsValid call UpdateModel themselves so text still in the focused field is not
                // missed.
                field.FocusChange += (sender, e) => UpdateModel();
            }
            // Model.ToString() is built inside the lambda, which Geocode runs after UpdateModel,
            // so the lookup uses the text as typed at the moment of the click.
            btnGeocodeAddress.Click += async (sender, e) => await Geocode(() => googleGeocodeService.GeocodeFormattedAddress(Model.ToString()));
            btnGeocodeCurrentLocation.Click += async (sender, e) => await GeocodeCurrentLocation();
            btnClearButton.Click += (sender, e) => ClearForm();
            eventsBound = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // Shown with ShowAsAction.Always so it stays in the action bar; the menu exists only
            // because OnCreateView sets HasOptionsMenu.
            menu.Add("Next").SetIcon(Resource.Drawable.ic_navigate_next_white_24dp).SetShowAsAction(ShowAsAction.Always);
        }

        public override void OnStart()
        {
            base.OnStart();
            googleApiClient.Connect();
        }

        public override void OnStop()
        {
            // Disconnect before base.OnStop pairs with Connect after base.OnStart, so the client
            // is connected only while the page is started.
            googleApiClient.Disconnect();
            base.OnStop();
        }

        /// <summary>
        /// The notes text is copied even when the notes field is hidden.
        /// </summary>
        void UpdateModel()
        {
            Model.BuildingIdentifier = buildingIdentifier.Text;
            Model.Address1 = address1.Text;
            Model.Address2 = address2.Text;
            Model.City = city.Text;
            Model.County = county.Text;
            Model.PostCode = postCode.Text;
            Model.Notes = notes.Text;
        }

        void UpdateForm()
        {
            buildingIdentifier.Text = Model.BuildingIdentifier;
            address1.Text = Model.Address1;
            address2.Text = Model.Address2;
            city.Text = Model.City;
            county.Text = Model.County;
            postCode.Text = Model.PostCode;
            notes.Text = Model.Notes;
        }

        /// <summary>
        /// The device's last fix, turned into an address; its coordinates are the device's own.
        /// </summary>
        async Task GeocodeCurrentLocation()
        {
            // Null both when the client is not connected and when the fused provider has no last
            // fix yet; either way the user gets the same message.
            var location = googleApiClient.IsConnected ? LocationServices.FusedLocationApi.GetLastLocation(googleApiClient) : null;
            if (location == null)
            {
                Toast.MakeText(Activity, "Your current location is not known yet", ToastLength.Short).Show();
                return;
            }
            await Geocode(async () =>
            {
                var address = await googleGeocodeService.ReverseGeocodeAddress(location.Latitude, location.Longitude);
                // The reverse-geocoded address's own coordinates are replaced, so Fill stores the
                // device's coordinates in the Model.
                address.Lat = location.Latitude;
                address.Lng = location.Longitude;
                return address;
            });
        }

        /// <summary>
        /// Shows the progress bar, saves the form into the Model, runs the lookup and fills the
        /// form from its result.
        /// </summary>
        async Task Geocode(Func<Task<GarvaTra.Core.Models.Address>> lookup)
        {
            progressBar.Show(Activity);
            UpdateModel();
            try
            {
                // Fill is inside the try, so a lookup that returns null fails in Fill and shows
                // the same not-found message as a thrown error.
                Fill(await lookup());
            }
            catch (Exception)
            {
                Toast.MakeText(Activity, "The address could not be found", ToastLength.Short).Show();
            }
            // The catch swallows every exception, so the progress bar is hidden after both success
            // and failure.
            progressBar.Hide(Activity);
        }

        void ClearForm()
        {
            // Notes are cleared here because Fill writes every other model field but never touches
            // Notes.
            Model.Notes = "";
            Fill(new GarvaTra.Core.Models.Address());
        }

        /// <summary>
        /// The model and the fields take the address found; it has no second line.
        /// </summary>
        void Fill(GarvaTra.Core.Models.Address address)
        {
            Model.BuildingIdentifier = address.Building.TrimOrDefault();
            Model.Address1 = address.Street.TrimOrDefault();
            // Any second address line the user typed is discarded when an address is filled in.
            Model.Address2 = "";
            Model.City = address.Town.TrimOrDefault();
            Model.County = address.County.TrimOrDefault();
            Model.PostCode = address.PostCode.TrimOrDefault();
            Model.Lat = address.Lat;
            Model.Lng = address.Lng;
            UpdateForm();
        }

        /// <summary>
        /// A pickup needs at least its first address line.
        /// </summary>
        public override bool IsValid()
        {
            // IsValid can be asked before the page has a view; the Model is then checked as it
            // stands.
            if (view != null)
            {
                UpdateModel();
            }
            // A first line of only spaces counts as empty.
            if (string.IsNullOrWhiteSpace(Model.Address1))
            {
                Toast.MakeText(Activity, "Please enter a pickup address", ToastLength.Short).Show();
                return false;
            }
            return true;
        }

        public void OnConnected(Bundle connectionHint)
        {
        }

        public void OnConnectionSuspended(int cause)
        {
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
            // Hides the current-location button when Play services cannot connect; SetupUI shows
            // it again on the next OnCreateView if the Model asks for it.
            btnGeocodeCurrentLocation.Visibility = ViewStates.Gone;
        }
    }
}
