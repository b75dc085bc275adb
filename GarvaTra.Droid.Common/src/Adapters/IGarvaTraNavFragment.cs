/*
 * Gives a navigation fragment a title that can be read and set.
 */
namespace GarvaTra.Droid.Common.Adapters
{
    public interface IGarvaTraNavFragment
    {
        string Title { get; set; }
    }
}
