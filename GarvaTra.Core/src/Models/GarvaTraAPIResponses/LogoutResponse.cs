/*
 * An empty reply type for logging out; it carries no fields.
 */
namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public class LogoutResponse
    {
    }
}
