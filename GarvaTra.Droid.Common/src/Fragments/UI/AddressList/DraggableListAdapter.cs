/*
 * Rows of the destination list, in route order; swapping two rows while dragging reorders the
 * list, and the new order is reported through OnReorderList when the row is put down.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using GarvaTra.Droid.Common.Fragments.UI.Address;
using GarvaTra.Droid.Common.Lib.Adapters;

namespace GarvaTra.Droid.Common.Fragments.UI.AddressList
{
    public class DraggableListAdapter : BaseAdapter, IDraggableListAdapter
    {
        private readonly Activity context;
        /// <summary>
        /// Minus one means that no row is being dragged.
        /// </summary>
        private int mobileCellPosition = -1;
        /// <summary>
        /// Set by SwapItems and cleared when the drag ends, so OnReorderList fires at most once per
        /// drag; swapping rows 1 and 2 and then back still fires it, though the order ends as it
        /// began.
        /// </summary>
        private bool reordered;

        public AddressListModel AddressListModel { get; private set; }

        public event EventHandler<AddressListModel> OnReorderList;

        public DraggableListAdapter(Activity context, AddressListModel addressListModel)
        {
            this.context = context;
            AddressListModel = addressListModel;
        }

        /// <summary>
        /// The row being dragged, or -1; setting it back to -1 ends the drag.
        /// </summary>
        public int mMobileCellPosition
        {
            get { return mobileCellPosition; }
            set
            {
                mobileCellPosition = value;
                // Any negative value ends the drag; a drag with no swap raises nothing.
                if (value < 0 && reordered)
                {
                    reordered = false;
                    if (OnReorderList != null)
                        OnReorderList(this, AddressListModel);
                }
            }
        }

        /// <summary>
        /// Swaps in place in the list the adapter was given, so anyone holding that
        /// AddressListModel sees the new order at once; both indexes must be in range or the list
        /// indexer throws.
        /// </summary>
        public void SwapItems(int from, int to)
        {
            var items = AddressListModel.AddressModels;
            var moved = items[from];
            items[from] = items[to];
            items[to] = moved;
            reordered = true;
            NotifyDataSetChanged();
        }

        public override int Count
        {
            get { return AddressListModel.AddressModels.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the address's one-line text from AddressModel.ToString().
            return AddressListModel.AddressModels[position].ToString();
        }

        public override long GetItemId(int position)
        {
            // Ids are positions, so a row's id changes whenever SwapItems moves it.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.a_waypointviewholder, null);
            var address = AddressListModel.AddressModels[position];
            // Trim removes the joining space when a part is empty: no building and "Park Row"
            // gives "Park Row".
            view.FindViewById<TextView>(Resource.Id.a_waypointsviewholder_textline1).Text = $"{address.BuildingIdentifier} {address.Address1}".Trim();
            view.FindViewById<TextView>(Resource.Id.a_waypointsviewholder_textline2).Text = $"{address.City} {address.PostCode}".Trim();
            return view;
        }
    }
}
