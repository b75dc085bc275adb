/*
 * Contract exposing a received message as a settable string.
 */
namespace GarvaTra.Core.Events
{
    public interface ISignalRMessageReceivedEvent
    {
        string Message { get; set; }
    }
}
