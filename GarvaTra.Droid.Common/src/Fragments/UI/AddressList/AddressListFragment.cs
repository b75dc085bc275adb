/*
 * Lets the user build an ordered list of destination addresses in a draggable list, shown as one
 * page of a pager. OnCreateView inflates the layout once and reuses it. It then finds the
 * controls, builds an adapter over Model, hooks up the add button and item taps, and toggles the
 * empty-list hint. Adding and editing go through an AddressDialogFragment whose callbacks change
 * Model.AddressModels and refresh the adapter, while a reorder from the adapter replaces Model
 * outright. IsValid requires at least one address only when the model asks for validation.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using GarvaTra.Droid.Common.Fragments.UI.Address;
using System.Collections.Generic;
using Android.Content;
using GarvaTra.Droid.Common.Lib;
using Android.Support.V4.App;
using GarvaTra.Droid.Common.Lib.Adapters;

using Android.Support.Design.Widget;

namespace GarvaTra.Droid.Common.Fragments.UI.AddressList
{
	public class AddressListFragment : UIViewPagerFragmentBase
	{
		/// <summary>
		/// Inflated once and kept across OnCreateView calls, so controlsFound and eventsBound stop
		/// the controls being looked up and the handlers being attached a second time.
		/// </summary>
		View view;

        bool controlsFound;
        bool eventsBound;

        #region "UI Constrols"
        LinearLayout noSelectionContainer;
        FloatingActionButton btnAddDestination;
        DraggableListView draggableListView;
        DraggableListAdapter draggableListAdapter;
        #endregion

        public AddressListModel Model { get; set; }

        public AddressListFragment(AddressListModel model)
        {
            Model = model;
        }

        public AddressListFragment()
        {
            Model = new AddressListModel();
        }
            

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            HasOptionsMenu = true;
            Title = Resources.GetString(Resource.String.jobbookingfragment_addresslistfragment);

            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.f_addresslistfragment, null);
            }

            // FindControls must run first because InitDraggableList and BindEvents use
            // draggableListView and btnAddDestination.
            FindControls();
            InitDraggableList();
            BindEvents();
            SetViewVisibility();

			return view;
		}

        private void FindControls()
        {
            if (!controlsFound)
            {
                noSelectionContainer = view.FindViewById<LinearLayout>(Resource.Id.addresslistfragment_preselection_info_container);
                btnAddDestination = view.FindViewById<FloatingActionButton>(Resource.Id.fab_add_destination_address);
                draggableListView = view.FindViewById<DraggableListView>(Resource.Id.dragList);
                controlsFound = true;
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            menu.Add("Next").SetIcon(Resource.Drawable.ic_navigate_next_white_24dp).SetShowAsAction(ShowAsAction.Always);
        }

        public void ShowAddAddressDialog()
        {
            AddressDialogFragment dialog = new AddressDialogFragment(AddAddress);
            dialog.Show(ChildFragmentManager, "Add_Address");
        }

        public void ShowEditAddressDialog(AddressModel model)
        {
            AddressDialogFragment dialog = new AddressDialogFragment(model, UpdateAddress, DeleteAddress);
            dialog.Show(ChildFragmentManager, "Edit_Address");
        }

        private void AddAddress(AddressModel addressModel)
        {
            Model.AddressModels.Add(addressModel);
            // The address is appended to the same list the adapter was built over, so a notify is
            // enough here; update and delete rebuild the adapter instead.
            draggableListAdapter.NotifyDataSetChanged();
            SetViewVisibility();
        }

        private void UpdateAddress(AddressModel addressModel)
        {
            InitAdapter();
            SetViewVisibility();
        }

        private void DeleteAddress(AddressModel addressModel)
        {
            // Remove uses the list's equality lookup; with no match the list is unchanged, but the
            // adapter is still rebuilt.
            Model.AddressModels.Remove(addressModel);
            InitAdapter();
            SetViewVisibility();
        }


        private void BindEvents()
        {
            if (!eventsBound)
            {
                btnAddDestination.Click += delegate {
                    ShowAddAddressDialog();
                };

                draggableListView.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
                {
                    // The item is read from the adapter's own model rather than Model, so the
                    // tapped position maps to the order the adapter shows.
                    AddressModel address = ((DraggableListAdapter)draggableListView.Adapter).AddressListModel.AddressModels[e.Position];
                    ShowEditAddressDialog(address);
                };

                eventsBound = true;
            } 
        }

		#region Dragable list methods
        private void InitDraggableList()
        {
            InitAdapter();
        }

        private void InitAdapter()
        {
            // Each new adapter gets its own reorder handler, which swaps in the reordered model
            // and builds yet another adapter over it.
            draggableListAdapter = new DraggableListAdapter(Activity, Model);
            draggableListAdapter.OnReorderList += delegate (object sender, AddressListModel e)
            {
                Model = e;
                InitAdapter();
                draggableListAdapter.NotifyDataSetChanged();
            };

            draggableListView.Adapter = draggableListAdapter;
        }

        private void SetViewVisibility()
        {
            // The hint shows only for an empty list; for example, after the last address is
            // deleted Count is 0 and the hint becomes Visible.
            noSelectionContainer.Visibility = Model.AddressModels.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }
		#endregion


		public override bool IsValid()
		{
            // Without UseValidation the page always passes; with it, an empty list shows a toast
            // and returns false.
            if (Model.UseValidation)
            {
                var isValid = Model.AddressModels.Count > 0;
                if (!isValid)
                {
                    ShowInvalid();
                }
                return isValid;
            }
            return true;
		}
        public void ShowInvalid()
        {
            Toast.MakeText(Activity, "Please add at least 1 destination address", ToastLength.Short).Show();
        }
    }
}
