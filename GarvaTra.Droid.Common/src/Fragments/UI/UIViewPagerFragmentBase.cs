/*
 * A page of the booking and current-job pagers: it has a title, says whether its input is valid,
 * is told when it is selected, and asks its pager to move on.
 */
using System;
using GarvaTra.Droid.Common.Adapters;

namespace GarvaTra.Droid.Common.Fragments.UI
{
    public class UIViewPagerFragmentBase : Android.Support.V4.App.Fragment, IGarvaTraNavFragment
    {
        public string Title { get; set; }

        /// <summary>
        /// Raised by MoveNext once the page is valid; the pager that owns the page moves on.
        /// </summary>
        public event EventHandler OnMoveNext;

        public virtual bool IsValid()
        {
            return true;
        }

        public virtual void UpdateOnPageSelected()
        {
        }

        public void MoveNext()
        {
            if (IsValid() && OnMoveNext != null)
            {
                OnMoveNext(this, EventArgs.Empty);
            }
        }
    }
}
