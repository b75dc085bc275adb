/*
 * Starts one server per test run, in its own temp directory, for every class in the "server"
 * collection, and stops it and deletes that directory at the end. NewAccount registers a passenger
 * or driver under a unique email and returns a signed-in Session. Session wires the Core services
 * over one settings object, one request service and its own database file. SignIn logs in first
 * and only then stores the access token in Settings, the object the session's UrlService was
 * given, so later calls carry it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using GarvaTra.Core.Models;
using GarvaTra.Core.Services;
using GarvaTra.Stubs.ApiServer;
using SQLite.Net.Platform.XamarinAndroid;
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>
    /// Starts the stand-in server once for the test run on a new data directory, points this
    /// process's web requests at it and trusts its certificate alone.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public const string Passenger = "passenger@garvatra.example", PassengerPassword = "Passenger1";
        public const string Driver = "driver@garvatra.example", DriverPassword = "Driver1";

        /// <summary>
        /// The "N" format is 32 hex digits with no hyphens, so each fixture gets a fresh directory.
        /// </summary>
        public string DataDirectory { get; } = Path.Combine(Path.GetTempPath(), "garvatra-server-" + Guid.NewGuid().ToString("N"));
        public ApiServer Server { get; }

        public ServerFixture()
        {
            Server = ApiServer.Start(DataDirectory);
            Server.UseForThisProcess();
        }

        public void Dispose()
        {
            Server.Dispose();
            // Recursive, because the directory holds whatever the server wrote during the run.
            Directory.Delete(DataDirectory, true);
        }

        /// <summary>A new account of the given kind, signed in on a device of its own.</summary>
        public async Task<Session> NewAccount(bool driver)
        {
            // A new guid-based email per call, so registrations never collide on a shared server.
            var email = Guid.NewGuid().ToString("N") + "@garvatra.example";
            var auth = new RemoteAuthService(new UrlService(new TestSettings()));
            var result = driver
                ? await auth.RegisterDriver("Dan Driver", email, "1 Road", "Leeds", "LS1 1AA", "0770", "B9", "P9", "Ford", "Galaxy",
                    "Blue", "YK20 XYZ", 6, "Leeds", "secret1", true, false, true)
                : await auth.RegisterPassenger("Pat Rider", email, "1 Road", "Leeds", "LS1 1AA", "0771", "secret1", "FOOD01");
            // On failure the server's message becomes the assertion text.
            Assert.True(result.StatusOk, result.Message);
            return await Session.SignIn(email, "secret1");
        }
    }

    /// <summary>
    /// Binds every [Collection("server")] class to the one ServerFixture instance.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    public class TestSettings : ISettingsService
    {
        public string AuthToken { get; set; }
    }

    /// <summary>One signed-in device: the Core services over its own database and token.</summary>
    public class Session
    {
        public TestSettings Settings = new TestSettings();
        public TokenResponseModel Token;
        public UrlService Url;
        public DatabaseService Db;
        public RemoteAuthService Auth;
        public BookingService Bookings;
        public DriverService Drivers;
        public PassengerService Passengers;

        public Session()
        {
            Url = new UrlService(Settings);
            // A guid-named database file per session, so sessions never see each other's local
            // bookings or offers.
            Db = new DatabaseService(new SQLitePlatformAndroid(), Path.Combine(Path.GetTempPath(), "garvatra-" + Guid.NewGuid().ToString("N") + ".db3"));
            Auth = new RemoteAuthService(Url);
            Bookings = new BookingService(Db, Url);
            // DriverService shares this session's BookingService and database.
            Drivers = new DriverService(Url, Db, Bookings);
            Passengers = new PassengerService(Url);
        }

        public static async Task<Session> SignIn(string email, string password)
        {
            var session = new Session();
            session.Token = await session.Auth.Login(email, password);
            session.Settings.AuthToken = session.Token.AccessToken;
            return session;
        }
    }
}
