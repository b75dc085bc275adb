/*
 * Enums naming the sending app and the message type.
 */
namespace GarvaTra.Core.Models
{
    public enum SourceApp
    {
        Passenger,
        Driver
    }

    public enum MessageType
    {
        iOSPush,
        GCMS,
        IIDGCMS
    }
}
