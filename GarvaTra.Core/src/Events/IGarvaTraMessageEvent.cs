/*
 * Contract for an event carrying a settable name and message text.
 */
namespace GarvaTra.Core.Events
{
    public interface IGarvaTraMessageEvent
    {
        string Name { get; set; }
        string Message { get; set; }
    }
}
