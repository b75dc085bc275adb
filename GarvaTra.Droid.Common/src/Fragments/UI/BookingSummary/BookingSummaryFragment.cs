/*
 * Shows the booking summary page: origin, destination route, journey date, passenger details and,
 * when destinations exist, a fare estimate from the fare service. It reads the JobBookingFragment
 * parent's Model each time the view is created. The estimate is refreshed on OnResume and whenever
 * the pager selects this page. UpdateEstimate chooses between two panels: the summary panel with
 * the price when at least one destination exists, otherwise a panel that shows only origin and
 * date. Visibility and text changes are posted through Activity.RunOnUiThread.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Core.Models.FareApiModels;
using GarvaTra.Droid.Common.Lib.Progress;
using GarvaTra.Droid.Common.Services;
using System.Threading.Tasks;
using TinyIoC;
using GarvaTra.Droid.Common.Fragments.UI.DateSelection;
using GarvaTra.Droid.Common.Fragments.UI.JobBooking;
using System.Globalization;

namespace GarvaTra.Droid.Common.Fragments.UI.BookingSummary
{
    public class BookingSummaryFragment : UIViewPagerFragmentBase
    {
        /// <summary>
        /// Inflated once and reused; controlsFound and eventsBound stop the lookups and the
        /// test-button handler from being repeated on later OnCreateView calls.
        /// </summary>
        View view;
        private LinearLayout nosummarypanel;
        private TextView nosummary_originText;
        private TextView nosummary_journeyDateText;
        private TextView nosummary_passengerNameText;
        private LinearLayout summarypanel;
        private TextView summary_priceText;
        private TextView summary_originText;
        private TextView summary_journeyDateText;
        private TextView summary_destinationText;
        private TextView summary_passengerNameText;
        GarvaTraProgressBar progressBar;
        Button btnTestFareService;

        bool controlsFound;
        bool eventsBound;

        /// <summary>
        /// The parent JobBookingFragment's model, reassigned in OnCreateView; all summary texts and
        /// the destination route are read from it.
        /// </summary>
        public JobBookingModel summaryModel { get; set; }
        public BookingSummaryModel Model { get; set; }

        public BookingSummaryFragment()
        {
            Model = new BookingSummaryModel();
        }

        public BookingSummaryFragment(BookingSummaryModel model)
        {
            Model = model;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            Title = Resources.GetString(Resource.String.jobbookingfragment_bookingsummaryfragment);

            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.f_bookingsummaryfragment, null);
            }

            // The cast throws if the parent fragment is not a JobBookingFragment. The model must
            // be set before SetupUI and any UpdateEstimate call read it.
            summaryModel = ((JobBookingFragment)ParentFragment).Model;
            FindControls();
            SetupUI(summaryModel);

            BindEvents();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            UpdateEstimate();
        }

        private string getDestinationString()
        {
            // The last address is the final destination and earlier ones are listed as waypoints
            // in list order, each shown as BuildingIdentifier then Address1. With A, B, C the
            // result is "C via A and B"; with four it is "D via A, B and C". With five or more
            // only the one before last is named, for example "E via multiple waypoints including
            // D". An empty list returns an empty string.
            int last = summaryModel.DestinationAddressList.AddressModels.Count;
            int lastIndex = last - 1;

            if (lastIndex > -1)
            {
                switch (last)
                {
                    case 0:
                        return "No Waypoints";
                    case 1:
                        return $"{summaryModel.DestinationAddressList.AddressModels[lastIndex].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex].Address1}";
                    case 2:
                        return $"{summaryModel.DestinationAddressList.AddressModels[lastIndex].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex].Address1} via {summaryModel.DestinationAddressList.AddressModels[lastIndex - 1].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex - 1].Address1}";
                    case 3:
                        return $"{summaryModel.DestinationAddressList.AddressModels[lastIndex].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex].Address1} via {summaryModel.DestinationAddressList.AddressModels[lastIndex - 2].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex - 2].Address1} and {summaryModel.DestinationAddressList.AddressModels[lastIndex - 1].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex - 1].Address1}";
                    case 4:
                        return $"{summaryModel.DestinationAddressList.AddressModels[lastIndex].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex].Address1} via {summaryModel.DestinationAddressList.AddressModels[lastIndex - 3].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex - 3].Address1}, {summaryModel.DestinationAddressList.AddressModels[lastIndex - 2].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex - 2].Address1} and {summaryModel.DestinationAddressList.AddressModels[lastIndex - 1].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex - 1].Address1}";
                    default:
                        return $"{summaryModel.DestinationAddressList.AddressModels[lastIndex].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex].Address1} via multiple waypoints including {summaryModel.DestinationAddressList.AddressModels[lastIndex - 1].BuildingIdentifier} {summaryModel.DestinationAddressList.AddressModels[lastIndex - 1].Address1}";
                }
            }

            return string.Empty;
        }

        #region UIActions

        private void FindControls()
        {
            if (!controlsFound)
            {
                progressBar = view.FindViewById<GarvaTraProgressBar>(Resource.Id.bookingsummaryfragment_progressbar);
                btnTestFareService = view.FindViewById<Button>(Resource.Id.btnTestFareService);
                // Hidden as soon as it is found; BindEvents still attaches its handler, which runs
                // UpdateEstimate.
                btnTestFareService.Visibility = ViewStates.Gone;

                summarypanel = view.FindViewById<LinearLayout>(Resource.Id.bookingsummaryfragment_summarypanel);
                summary_priceText = summarypanel.FindViewById<TextView>(Resource.Id.bookingsummaryfragment_fare_estimate_price_text);
                summary_originText = summarypanel.FindViewById<TextView>(Resource.Id.bookingsummaryfragment_fare_estimate_label_origin);
                summary_destinationText = summarypanel.FindViewById<TextView>(Resource.Id.bookingsummaryfragment_fare_estimate_label_destination);
                summary_journeyDateText = summarypanel.FindViewById<TextView>(Resource.Id.bookingsummaryfragment_fare_estimate_label_journeydate);
                summary_passengerNameText = summarypanel.FindViewById<TextView>(Resource.Id.bookingsummaryfragment_fare_estimate_label_passengername);

                nosummarypanel = view.FindViewById<LinearLayout>(Resource.Id.bookingsummaryfragment_nosummarypanel);
                // Both panels use the same view IDs, so each lookup is scoped to its own panel to
                // get that panel's copy rather than the first match in the whole view.
                nosummary_originText  = nosummarypanel.FindViewById<TextView>(Resource.Id.bookingsummaryfragment_fare_estimate_label_origin);
                nosummary_journeyDateText = nosummarypanel.FindViewById<TextView>(Resource.Id.bookingsummaryfragment_fare_estimate_label_journeydate);
                nosummary_passengerNameText  = nosummarypanel.FindViewById<TextView>(Resource.Id.bookingsummaryfragment_fare_estimate_label_passengername);


                controlsFound = true;
            }
        }
        private void SetupUI(JobBookingModel summaryModel)
        {
            Activity.RunOnUiThread(() => {
                // An empty name hides the passenger line instead of showing "Name: , Mobile:".
                if (string.IsNullOrEmpty(summaryModel.PersonalDetailsModel.Name))
                {
                    summary_passengerNameText.Visibility = ViewStates.Gone;
                }
                else
                {
                    summary_passengerNameText.Text = $"Name: {summaryModel.PersonalDetailsModel.Name}, Mobile:{summaryModel.PersonalDetailsModel.Mobile}";
                    summary_passengerNameText.Visibility = ViewStates.Visible;
                }

                summary_originText.Text = $"From: {summaryModel.OriginAddress.BuildingIdentifier} {summaryModel.OriginAddress.Address1}";
                nosummary_originText.Text = $"From: {summaryModel.OriginAddress.BuildingIdentifier} {summaryModel.OriginAddress.Address1}";
                // Only the summary panel has a destination line; the no-summary panel shows just
                // origin and date.
                summary_destinationText.Text = $"To: {getDestinationString()}";
                summary_journeyDateText.Text = $"On: {summaryModel.BookingDate.SelectedValue.ToString()}";
                nosummary_journeyDateText.Text = $"On: {summaryModel.BookingDate.SelectedValue.ToString()}";
            });
            // Every SetupUI call also hides the progress bar, including the calls from
            // ShowEstimatePanel and HideEstimatePanel.
            progressBar.Hide(Activity);
        }

        private void BindEvents()
        {
            if (!eventsBound)
            {
                btnTestFareService.Click += TestClickHandler;
                eventsBound = true;
            }
        }

        /// <summary>
        /// Declared async void because it is an event handler, and event handlers cannot return a
        /// Task.
        /// </summary>
        private async void TestClickHandler(object sender, System.EventArgs e)
        {
            await UpdateEstimate();
        }
        #endregion

        /// <summary>
        /// Runs each time the pager selects this page, so the estimate is recomputed against the
        /// parent's current model.
        /// </summary>
        public async override void UpdateOnPageSelected()
        {
            await UpdateEstimate();
        }

        private async Task UpdateEstimate()
        {
            // With no destinations there is nothing to price, so the no-summary panel is shown and
            // the fare service is not called.
            if (summaryModel.DestinationAddressList.AddressModels.Count > 0)
            { 
                ShowSpinner();
                // The fare request is made only when the parent fragment's IsValid passes.
                // Otherwise the spinner is hidden and the panel is shown with whatever price text
                // it already had.
                if (((JobBookingFragment)ParentFragment).IsValid())
                {
                    var result = await GetFareResponse();
                    if (result != null)
                    {
                        // en-GB makes {0:C} format as pounds whatever the device locale; fares
                        // 12.5, 10 and 15 give "£12.50 (£10.00 - £15.00)". A null response leaves
                        // the previous price text in place.
                        summary_priceText.Text = string.Format( CultureInfo.GetCultureInfo("en-GB"),"{0:C} ({1:C} - {2:C})", result.ActualFare, result.LowerFare, result.UpperFare);
                    }
                }
                HideSpinner();
                ShowEstimatePanel();
            }
            else
            {
                HideEstimatePanel();
            }
        }

        #region NoSummaryPanel

        /// <summary>
        /// Swaps to the price panel and then refreshes every summary text through SetupUI.
        /// </summary>
        private void ShowEstimatePanel() {
            Activity.RunOnUiThread(() => {
                nosummarypanel.Visibility = ViewStates.Gone;
                summarypanel.Visibility = ViewStates.Visible;
            });
            SetupUI(summaryModel)   ;
        }
        /// <summary>
        /// Swaps back to the origin-and-date panel; SetupUI still refreshes both panels' texts.
        /// </summary>
        private void HideEstimatePanel() {
            Activity.RunOnUiThread(() => {
                nosummarypanel.Visibility = ViewStates.Visible;
                summarypanel.Visibility = ViewStates.Gone;
            });
            SetupUI(summaryModel);
            
        }
		#endregion


		#region API Methods
        private async Task<FareResponse> GetFareResponse()
        {
            // The service is resolved from the TinyIoC container on each call, and the whole
            // parent model is passed to it for pricing.
            FareApiService fareService = TinyIoCContainer.Current.Resolve<FareApiService>();
            var model = ((JobBookingFragment)ParentFragment).Model;
            return await fareService.GetFares(model);
        }
        #endregion

        #region Progress Indicators
        private void ShowSpinner()
        {
            Activity.RunOnUiThread(() =>
            {
                progressBar.Show(Activity);
            });
        }
        private void HideSpinner()
        {
            Activity.RunOnUiThread(() =>
            {
                progressBar.Hide(Activity);
            });
        }
        #endregion



        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            menu.Add("Book Now").SetIcon(Resource.Drawable.ic_send_white_24dp).SetShowAsAction(ShowAsAction.Always);
        }

        public override bool IsValid()
        {
            return true;
        }

       
    }
}
