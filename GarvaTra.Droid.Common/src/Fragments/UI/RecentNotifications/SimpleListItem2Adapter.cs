/*
 * Shows each tuple as a row with two text views: Item1, the message type, on the first line and
 * Item2, the message text, on the second. GetView inflates a new row for every position and never
 * uses convertView, so rows are not reused while scrolling.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace GarvaTra.Droid.Common.Fragments.UI.RecentNotifications
{
	public class SimpleListItem2Adapter : ArrayAdapter<Tuple<string, string>>
	{
		readonly Activity context;

		public SimpleListItem2Adapter(Activity context, IList<Tuple<string, string>> objects)
			: base (context, Android.Resource.Id.Text1, objects)
		{
			this.context = context;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
            View rowView = context.LayoutInflater.Inflate(Resource.Layout.f_recentnotificationsfragmentlistitem, null);
            var item = GetItem(position);
			rowView.FindViewById<TextView>(Resource.Id.f_recentnotificationsfragmentlistitem_text1).Text = item.Item1;
			rowView.FindViewById<TextView>(Resource.Id.f_recentnotificationsfragmentlistitem_text2).Text = item.Item2;
			return rowView;
		}
	}
}
