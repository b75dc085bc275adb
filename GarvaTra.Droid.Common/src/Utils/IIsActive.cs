/*
 * Lets a component report whether it is currently active.
 */
namespace GarvaTra.Droid.Common.Utils
{
    public interface IIsActive
    {
        bool IsActive();
    }
}
