using System.Collections.Generic;
using Android.Support.V4.App;
using GarvaTra.Droid.Common.Adapters;
using GarvaTra.Droid.Common.Lib;

namespace GarvaTra.Droid.CustomerApp.Adapters
{
	/// <summary>
	/// Pager pages from a list of fragments; a page's title is the fragment's own when it has one.
	/// </summary>
	public class FragmentAdapter : FragmentStatePagerAdapter, TitleProvider
	{
		public List<Fragment> Items { get; private set; }

		public FragmentAdapter(FragmentManager fm) : base(fm)
		{
			Items = new List<Fragment>();
		}

		public override int Count
		{
			get { return Items.Count; }
		}

		public override Fragment GetItem(int position)
		{
			return Items[position];
		}

		public string GetTitle(int position)
		{
			var navFragment = Items[position] as IGarvaTraNavFragment;
			return navFragment != null ? navFragment.Title : null;
		}
	}
}
