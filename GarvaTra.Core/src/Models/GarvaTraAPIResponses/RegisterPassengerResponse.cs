/*
 * An empty reply type for passenger registration, with no fields.
 */
namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public class RegisterPassengerResponse
    {
    }
}
