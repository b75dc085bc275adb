/*
 * Pager adapter over a list of page fragments; each page's title comes from the fragment. A new
 * adapter set on a pager makes its own pages, so a page list can be swapped for another.
 */
using System.Collections.Generic;
using GarvaTra.Droid.Common.Fragments.UI;
using GarvaTra.Droid.Common.Lib;
using Android.Support.V4.App;

namespace GarvaTra.Droid.Common.Adapters.UI
{
    public class UIFragmentAdapter : FragmentStatePagerAdapter, TitleProvider
    {
        public List<UIViewPagerFragmentBase> Fragments { get; set; }

        public UIFragmentAdapter(FragmentManager fm) : base(fm)
        {
            Fragments = new List<UIViewPagerFragmentBase>();
        }

        public override int Count
        {
            get { return Fragments.Count; }
        }

        public override Fragment GetItem(int position)
        {
            return Fragments[position];
        }

        public string GetTitle(int position)
        {
            return Fragments[position].Title;
        }
    }
}
