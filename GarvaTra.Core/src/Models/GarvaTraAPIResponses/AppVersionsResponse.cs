/*
 * Version numbers for the driver and customer apps, as integers.
 */
namespace GarvaTra.Core.Models.GarvaTraAPIResponses
{
    public class AppVersionsResponse
    {
        public int DriverAppVersion { get; set; }
        public int CustomerAppVersion { get; set; }
    }
}
