/*
 * Registers the app's services in the shared TinyIoC container once per process. It creates the
 * SQLite database file first so that the database service can be built around it. The static flag
 * makes later calls return without registering anything again.
 */
namespace GarvaTra.Droid.Common.Services
{
    using System;
    using System.IO;
    using GarvaTra.Core.Services;
    using GarvaTra.Droid.Common.Events;
    using SQLite.Net.Interop;
    using SQLite.Net.Platform.XamarinAndroid;
    using TinyIoC;

    public static class ConfigureIoC
    {
        public static bool IsConfigured { get; set; }

        public static void Register()
        {
            // Without this check, a second call would register every service again.
            if (!IsConfigured)
            {
                // Built by hand rather than by the container because it needs the platform object
                // and the file path; registering the instance makes every resolve return this same
                // object.
                DatabaseService databaseService = new DatabaseService(new SQLitePlatformAndroid(), CreateDbFile());
                TinyIoCContainer.Current.Register<DatabaseService>(databaseService);
                TinyIoCContainer.Current.Register<EventAggregator>().AsSingleton();
                TinyIoCContainer.Current.Register<DriverService>().AsSingleton();
                TinyIoCContainer.Current.Register<PassengerService>().AsSingleton();
                TinyIoCContainer.Current.Register<AndroidBookingService>().AsSingleton();
                
                TinyIoCContainer.Current.Register<UrlService>().AsSingleton();
                TinyIoCContainer.Current.Register<RemoteAuthService>().AsSingleton();
                TinyIoCContainer.Current.Register<IRemoteApiService, RemoteApiService>().AsSingleton();
                // Resolving ISettingsService yields one shared, preferences-backed instance for
                // the whole container.
                TinyIoCContainer.Current.Register<ISettingsService, GarvaTraPreferencesService>().AsSingleton();
                IsConfigured = true;
            }
        }

        /// <summary>
        /// Returns the full path of the database file in the personal folder, creating an empty
        /// file first if none exists.
        /// </summary>
        private static string CreateDbFile()
        {
            var sqliteFilename = "garvaTra.db3";
            var personalFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var path = Path.Combine(personalFolder, sqliteFilename);
            if (!File.Exists(path))
            {
                File.Create(path).Dispose();
            }

            return path;
        }
    }
}
