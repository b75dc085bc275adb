/*
 * Binds a list of cab booking responses to an expandable list in which each booking is one group
 * with exactly one child. The group row shows the pickup street and the booking date, with its
 * colours and icon changed while expanded. The child row shows the full pickup address, customer
 * name, phone and notes, plus a select button. Both view methods index Items directly by group
 * position. Pressing select raises OnSelectedBooking with the booking's id string, either from an
 * inline handler or through SelectClickListener, which reads the id back from the button's tag.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.App;
using Android.Widget;
using Android.Graphics;

using GarvaTra.Core.Models;

namespace GarvaTra.Droid.Common.Adapters.UI
{
	public class ExpandedBookingListAdapter : BaseExpandableListAdapter
	{
		/// <summary>
		/// Used only for its LayoutInflater in both view methods, so it must be set before the list
		/// asks for any view.
		/// </summary>
		private Activity 										context = null;
		/// <summary>
		/// The adapter keeps the caller's list itself rather than a copy, so GroupCount and the
		/// view methods see later changes to it; a null list makes GroupCount throw.
		/// </summary>
		public List<CabBookingResponse>				Items;
		public bool 														isProxy = false;

		/// <summary>
		/// Raised with the chosen booking's BookingIdGuid as a string; the sender is the adapter
		/// when raised by the inline handler and the SelectClickListener instance when raised by
		/// its OnClick.
		/// </summary>
		public event EventHandler<string>			OnSelectedBooking;

		public ExpandedBookingListAdapter (Activity _context, List<CabBookingResponse> _items, bool _isProxy)
		{
			context 				= _context;
			Items						= _items;
			isProxy = _isProxy;
		}		

		#region implmentation of BaseExpandableListAdapter
		/// <summary>
		/// Child data is read straight from Items in GetChildView, so no Java object is handed out
		/// here.
		/// </summary>
		public override Java.Lang.Object GetChild (int groupPosition, int childPosition)
		{
			return null;
		}

		/// <summary>
		/// Gets the child id for the given child position and group the of item
		/// </summary>
		/// <returns>The child identifier.</returns>
		/// <param name="groupPosition">Group position.</param>
		/// <param name="childPosition">Child position.</param>
		public override long GetChildId (int groupPosition, int childPosition)
		{
			// Every group has one child, so within a group this id is always 0.
			return childPosition;
		}

		/// <summary>
		/// Gets the number of children in a specified group
		/// </summary>
		/// <returns>The children count.</returns>
		/// <param name="groupPosition">Group position.</param>
		public override int GetChildrenCount (int groupPosition)
		{
			return 1;	//one detail
		}

		/// <summary>
		/// Gets a View that displays the data for the given child position and group.
		/// </summary>
		/// <returns>The child view.</returns>
		/// <param name="groupPosition">Group position.</param>
		/// <param name="childPosition">Child position.</param>
		/// <param name="isLastChild">If set to <c>true</c> is last child.</param>
		/// <param name="convertView">Convert view.</param>
		/// <param name="parent">Parent.</param>
		public override View GetChildView (int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
		{
			// groupPosition indexes Items directly and must be below Items.Count.
			var _item 								= this.Items [groupPosition];
			var view 									= convertView;

			// A recycled row keeps whatever it last showed, so every text and the button's tag are
			// rewritten below on each call.
			if (view == null) 
			{
				view 										= context.LayoutInflater.Inflate (Resource.Layout.ad_expandable_list_item_select, null);

				//initialize the click listeners for the select button, once per row: a recycled row
				//keeps them, and they read the booking id from the button's tag set below
				var _btnnew = view.FindViewById<Button> (Resource.Id.ad_expandable_list_item_select_btnselect);
				_btnnew.SetOnClickListener (new SelectClickListener (this.context, this));
				_btnnew.Click += (object sender, EventArgs e) => 
				{
					//notificatoin dispatch
					if (this.OnSelectedBooking != null) 
						OnSelectedBooking.Invoke(this, ((View)sender).Tag.ToString());
				};
			}

			//initialize the view
			var _item_detail_address 		= view.FindViewById<TextView> (Resource.Id.ad_expandable_list_item_detail_address);
			var _item_detail_cust_name 	= view.FindViewById<TextView> (Resource.Id.ad_expandable_list_item_detail_customer_name);
			var _item_detail_cust_num 	= view.FindViewById<TextView> (Resource.Id.ad_expandable_list_item_detail_customer_number);
			var _item_detail_notes 			= view.FindViewById<TextView> (Resource.Id.ad_expandable_list_item_detail_notes);

			var booking_address					= _item.CabBookingRequest.PickUpAddress;
			// Builds a four-line block: street, town and county each end in a newline, followed by
			// the postcode with no trailing newline.
			_item_detail_address.Text 	= string.Format ("{0}{1}{2}{3}", 
				booking_address.Street 	+ System.Environment.NewLine, 
				booking_address.Town 		+ System.Environment.NewLine,
				booking_address.County 	+ System.Environment.NewLine,
				booking_address.PostCode);

			_item_detail_cust_name.Text 	= _item.CabBookingRequest.CustomerName;
			_item_detail_cust_num.Text 		= _item.CabBookingRequest.CustomerPhone;
			_item_detail_notes.Text 			= _item.CabBookingRequest.Notes;


			var _btnselect = view.FindViewById<Button> (Resource.Id.ad_expandable_list_item_select_btnselect);
			// The tag carries the booking id so the select listeners can recover it from the
			// clicked view alone.
			_btnselect.Tag = _item.CabBookingRequest.BookingIdGuid;

			return view;
		}
		/// <summary>
		/// Gets the group at the specified position.
		/// </summary>
		/// <returns>The group.</returns>
		/// <param name="groupPosition">Group position.</param>
		public override Java.Lang.Object GetGroup (int groupPosition)
		{
			return null;
		}


		/// <summary>
		/// Gets the unique id for a group based on its position.
		/// </summary>
		/// <returns>The group identifier.</returns>
		/// <param name="groupPosition">Group position.</param>
		public override long GetGroupId (int groupPosition)
		{
			return groupPosition;
		}

		/// <summary>
		/// Gets the number of groups
		/// </summary>
		/// <value>The group count.</value>
		public override int GroupCount{
			get{
				return Items.Count;
			}
		}

		/// <summary>
		/// Gets a View that displays the given group.
		/// </summary>
		/// <returns>The group view.</returns>
		/// <param name="groupPosition">Group position.</param>
		/// <param name="isExpanded">If set to <c>true</c> is expanded.</param>
		/// <param name="convertView">Convert view.</param>
		/// <param name="parent">Parent.</param>
		public override View GetGroupView (int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
		{		
			// Same indexing rule as the child view: groupPosition must be a valid index into
			// Items.
			var _item 											= this.Items [groupPosition];
			var view 											= convertView;

			if (view == null) {
				view 													= this.context.LayoutInflater.Inflate (Resource.Layout.ad_expandable_list_item_detail, null);
			}

			//initialize views
			var _item_street_name 					= view.FindViewById<TextView> (Resource.Id.ad_expandable_list_item_detail_street_name);
			var _item_booking_date 					= view.FindViewById<TextView> (Resource.Id.ad_expandable_list_item_detail_booking_date);

			var booking_address							= _item.CabBookingRequest.PickUpAddress;
			_item_street_name.Text 					= booking_address.Street;
			// "g" is the current culture's general pattern of short date plus short time.
			_item_booking_date.Text 				= _item.CabBookingRequest.BookingDate.ToString("g");

			//change images and text color when is expandeds
			var _item_location_icon 				= view.FindViewById<ImageView> (Resource.Id.ad_expandable_list_item_detail_location_icon);
			// isExpanded is passed in on every draw, so both branches set the colours and the icon
			// to undo the state a recycled row last showed.
			if (isExpanded) {
				_item_street_name.SetTextColor (Color.Orange);
				_item_booking_date.SetTextColor (Color.Orange);
				_item_location_icon.SetImageResource (Resource.Drawable.icon_history_active);
			} else {
				_item_street_name.SetTextColor (Color.Black);
				// The collapsed date is drawn in mid grey, while the street stays black.
				_item_booking_date.SetTextColor (Color.ParseColor ("#808080"));
				_item_location_icon.SetImageResource (Resource.Drawable.icon_history);
			}

			return view;
		}

		/// <summary>
		/// Gets a value indicating whether the child at the specified position is selectable.
		/// </summary>
		/// <returns><c>true</c>, if child selectable was ised, <c>false</c> otherwise.</returns>
		/// <param name="groupPosition">Group position.</param>
		/// <param name="childPosition">Child position.</param>
		public override bool IsChildSelectable (int groupPosition, int childPosition)
		{
			// Child rows are reported as selectable, so the list can take clicks on the detail row
			// as well as on its button.
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has stable identifiers.
		/// </summary>
		/// <value><c>true</c> if instance has stable identifiers; otherwise, <c>false</c>.</value>
		public override bool HasStableIds{
			get{ 
				return true;
			}
		}
		#endregion

		/// <summary>
		/// Java-side click listener for the select button that raises the adapter's event; it holds
		/// the adapter only to reach that event.
		/// </summary>
		private class SelectClickListener : Java.Lang.Object, View.IOnClickListener 
		{
			private	Activity activity;
			private readonly ExpandedBookingListAdapter bookingListAdapter;

			public SelectClickListener (Activity activity, ExpandedBookingListAdapter blAdapter) : base () 
			{
				this.activity = activity;
				this.bookingListAdapter = blAdapter;
			}

			/// <summary>
			/// Does nothing when no one has subscribed to OnSelectedBooking.
			/// </summary>
			public void OnClick (View v) 
			{		
				//notificatoin dispatch
				if (bookingListAdapter.OnSelectedBooking != null) {
					// GetChildView sets the tag to the booking id before attaching this listener;
					// a view without a tag would throw at this call.
					string bookingId = v.Tag.ToString();
					bookingListAdapter.OnSelectedBooking (this, bookingId);
				}			
			}
		}

	}
}
