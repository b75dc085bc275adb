/*
 * First step of the current ride: the stops in order, and a button to go on to payment.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
namespace GarvaTra.Droid.Common.Fragments.UI.CurrentJobWaypoints
{
    using Address = GarvaTra.Core.Models.Address;

    public class CurrentJobWaypointsFragment : UIViewPagerFragmentBase
    {
        View view;
        CurrentJobWaypointsModel model;

        /// <summary>
        /// Assigning a new model rebuilds the stop list at once when the view exists.
        /// </summary>
        public CurrentJobWaypointsModel Model
        {
            get { return model; }
            set
            {
                model = value;
                UpdateView();
            }
        }

        public CurrentJobWaypointsFragment()
        {
            model = new CurrentJobWaypointsModel();
        }

        public CurrentJobWaypointsFragment(CurrentJobWaypointsModel model)
        {
            this.model = model;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Title = "Route";
            view = inflater.Inflate(Resource.Layout.f_currentjobwaypointsfragment, null);
            // This page keeps the base IsValid, which returns true, so the button always raises
            // OnMoveNext when something is subscribed.
            view.FindViewById<Button>(Resource.Id.currentjobwaypoints_btn_complete).Click += (sender, e) => MoveNext();
            UpdateView();
            return view;
        }

        void UpdateView()
        {
            // Before the view exists nothing is drawn; OnCreateView calls this again once it does.
            if (view != null && Activity != null)
            {
                // The stops are copied before posting to the UI thread, so later changes to
                // model.Items do not alter the list on screen until UpdateView runs again.
                var items = new List<Address>(model.Items);
                Activity.RunOnUiThread(() =>
                {
                    // A new adapter is set on each update instead of refreshing the old one.
                    view.FindViewById<ListView>(Resource.Id.currentjobwaypoints_recyclerView).Adapter = new WaypointsAdapter(Activity, items);
                });
            }
        }

        /// <summary>
        /// A read-only adapter over the copied stops, in the order the model gave them.
        /// </summary>
        class WaypointsAdapter : BaseAdapter
        {
            readonly Activity context;
            readonly List<Address> items;

            public WaypointsAdapter(Activity context, List<Address> items)
            {
                this.context = context;
                this.items = items;
            }

            public override int Count
            {
                get { return items.Count; }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                // Returns the stop as one comma-separated line.
                return items[position].AsCommaDelimited();
            }

            public override long GetItemId(int position)
            {
                // Ids are positions in the copied list.
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // Recycled rows are reused and only their two text lines are rewritten.
                var row = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.a_waypointviewholder, null);
                // Trim removes the joining space when a part is empty: no building and "Park Row"
                // gives "Park Row".
                row.FindViewById<TextView>(Resource.Id.a_waypointsviewholder_textline1).Text = $"{items[position].Building} {items[position].Street}".Trim();
                row.FindViewById<TextView>(Resource.Id.a_waypointsviewholder_textline2).Text = $"{items[position].Town} {items[position].PostCode}".Trim();
                return row;
            }
        }
    }
}
