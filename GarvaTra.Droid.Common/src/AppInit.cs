/*
 * Prepares the shared library once per process before the first screen: the services in the IoC
 * container and the database file.
 */
namespace GarvaTra.Droid.Common
{
    using GarvaTra.Droid.Common.Services;

    public static class AppInit
    {
        public static void Init()
        {
            ConfigureIoC.Register();
        }
    }
}
