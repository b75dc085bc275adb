/*
 * SwapItems exchanges the items at two positions; mMobileCellPosition is a settable position kept
 * by the adapter.
 */
namespace GarvaTra.Droid.Common.Lib.Adapters
{
    using Android.Views;
    using Android.Widget;

    public interface IDraggableListAdapter
    {
        void SwapItems(int from, int to);
        int mMobileCellPosition { get; set; }
    }
}
