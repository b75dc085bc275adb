/*
 * Supplies the display title for the page at a given position.
 */
namespace GarvaTra.Droid.Common.Lib
{
    using Android.Support.V4.View;

    public interface TitleProvider
    {
        string GetTitle(int position);
    }
}
