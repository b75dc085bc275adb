/*
 * Lists the driver's recent messages as two-line rows showing type and text. Each time the
 * fragment resumes, it shows a progress bar and fetches the messages from DriverService. Assigning
 * them to the model raises the model's update event, which builds a new list adapter and hides the
 * progress bar. The view is inflated once and kept, and its controls are looked up only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GarvaTra.Droid.Common.Lib.Progress;
using GarvaTra.Core.Services;
using Newtonsoft.Json;
using Android.Support.V4.App;
using Android.Support.V7.App;

namespace GarvaTra.Droid.Common.Fragments.UI.RecentNotifications
{
    public class RecentNotificationsFragment : Android.Support.V4.App.Fragment
    {
        private Android.Views.View view;
        private ListView recentNotifications;
        private SimpleListItem2Adapter recentNotificationsAdapter;
        private bool controlsFound;
        private bool eventsBound;
        private GarvaTra.Core.Services.DriverService driverService;

        private GarvaTraProgressBar progressBar { get; set; }

		private RecentNotificationsFragmentModel model;
		public RecentNotificationsFragmentModel Model
		{
			get { return model; }
			set { model = value; }
		}

		/// <summary>
		/// Both constructors subscribe to the model's update event. The model constructor's own
		/// first assignment happens before that subscription, so it does not reach this fragment.
		/// </summary>
		public RecentNotificationsFragment()
		{
			Model = new RecentNotificationsFragmentModel ();
			OnUpdateModel ();
		}

		public RecentNotificationsFragment(RecentNotificationsFragmentModel _model)
		{
			Model = _model;
			OnUpdateModel ();
		}

		private void OnUpdateModel()
		{
			// The subscription is made on the model held at construction; assigning Model later
			// does not move it.
			Model.OnUpdateModel += (sender, e) => 
			{
				UpdateView();
			};
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			GetServiceReferences ();
		}

        private void GetServiceReferences()
        {
            driverService = TinyIoC.TinyIoCContainer.Current.Resolve<DriverService>();
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			HasOptionsMenu = true;

			if (view == null) 
			{
                // Inflated with no parent and kept, so FindControls finds its controls only the
                // first time.
                view = inflater.Inflate(Resource.Layout.f_recentnotificationsfragment, null);
			}

			FindControls ();
            SetupView();
			BindEvents ();
			UpdateView ();

			return view;
		}

        public override void OnResume()
        {
            // LoadData is started before base.OnResume and is not awaited. The progress bar shows
            // at once, and the list follows later through the model event.
            LoadData();
            base.OnResume();
        }

		private void FindControls()
		{
			if (!controlsFound)
			{
                progressBar = view.FindViewById<GarvaTraProgressBar>(Resource.Id.recentnotifications_progressbar);
                recentNotifications = view.FindViewById<ListView>(Resource.Id.recentnotifications_listview);

				controlsFound = true;
			}
		}

        private void SetupView()
        {
            
         }

        /// <summary>
        /// Setting RecentMessages raises the model event, which calls BindList, and BindList hides
        /// the progress bar again; a failed request hides it here and says so.
        /// </summary>
        private async Task LoadData()
        {
            ShowProgress();

            try
            {
                // update Model
                Model.RecentMessages = await driverService.GetRecentMessages();
            }
            catch (System.Net.WebException)
            {
                HideProgress();
                Toast.MakeText(Activity, "Failed to connect to the server", ToastLength.Short).Show();
            }
        }

		private void BindEvents()
		{
			if (!eventsBound) 
			{

				eventsBound = true;
			}
		}

		private void UpdateView()
		{
			BindList ();
		}

		private void BindList()
		{
			// Each message becomes a tuple of its type and text, and every update replaces the old
			// adapter with a new one.
			List<Tuple<string, string>> dataList = Model.RecentMessages.Select(x => new Tuple<string, string>(x.Type, x.Message)).ToList();
			var adapter = new SimpleListItem2Adapter(this.Activity, dataList);
			// The adapter is assigned on the UI thread because the model event can be raised on
			// whatever thread the awaited fetch resumed on.
			Activity.RunOnUiThread(() =>
			{
				recentNotifications.Adapter = adapter;
				HideProgress();
			});
		}

		private void ClearForm()
		{
			// Setting the empty list already raises the model event, so the list is bound a second
			// time by the UpdateView call here.
			ClearModel ();
			UpdateView ();
		}

		private void ClearModel()
		{
            Model.RecentMessages = new List<GarvaTra.Core.Models.GarvaTraAPIResponses.RecentMessage>();
		}

		/// <summary>
		/// progressBar is found in FindControls, so showing or hiding it needs OnCreateView to have
		/// run first.
		/// </summary>
		private void ShowProgress()
		{
			progressBar.Show (Activity);
		}

		private void HideProgress()
		{
			progressBar.Hide (Activity);
		}
    }
}
