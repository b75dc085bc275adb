/*
 * A list whose rows can be reordered: a long press picks a row up, moving over another row swaps
 * the two through the adapter, and letting go puts it down.
 */
namespace GarvaTra.Droid.Common.Lib
{
    using Android.Content;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using GarvaTra.Droid.Common.Lib.Adapters;

    public class DraggableListView : ListView
    {
        /// <summary>
        /// True from a long press on a row, with a draggable adapter, until the finger lifts or the
        /// gesture is cancelled; while false, touches reach the ListView as usual.
        /// </summary>
        private bool dragging;

        public DraggableListView(Context context) : this(context, null)
        {
        }

        public DraggableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ItemLongClick += (sender, e) =>
            {
                var adapter = Adapter as IDraggableListAdapter;
                if (adapter != null)
                {
                    adapter.mMobileCellPosition = e.Position;
                    dragging = true;
                }
            };
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            var adapter = Adapter as IDraggableListAdapter;
            if (!dragging || adapter == null)
            {
                return base.OnTouchEvent(e);
            }
            switch (e.Action)
            {
                case MotionEventActions.Move:
                    // PointToPosition gives the row under the finger, or -1 over no row, which the
                    // check skips.
                    var position = PointToPosition((int)e.GetX(), (int)e.GetY());
                    if (position >= 0 && position != adapter.mMobileCellPosition)
                    {
                        // Example: carrying row 2 over row 3 swaps items 2 and 3, and the carried
                        // row is now at 3, so the next move compares against 3.
                        adapter.SwapItems(adapter.mMobileCellPosition, position);
                        adapter.mMobileCellPosition = position;
                    }
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    dragging = false;
                    // -1 marks that no row is being carried.
                    adapter.mMobileCellPosition = -1;
                    break;
            }
            // Every event during a drag is consumed, so the list neither scrolls nor clicks under
            // it.
            return true;
        }
    }
}
