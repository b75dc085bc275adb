/*
 * Starts a device in this process for each test, with the customer app's and Common's resources
 * and assemblies, and checks two parts of the customer app on it. The first is the messaging
 * service's life, from its foreground start through a broadcast round trip to its stop. The second
 * is the AppStatus rule that decides whether a job may be offered directly. Each test gets its own
 * data directory, which Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using GarvaTra.Droid.CustomerApp;
using GarvaTra.Droid.CustomerApp.Services.LocalBound;
using GarvaTra.Droid.CustomerApp.Utils;
using GarvaTra.Stubs.Android;
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>The app's messaging service and its app-status rule, on a device in this process.</summary>
    [Collection("device")]
    public class AppServicesTests : IDisposable
    {
        readonly string data = Path.Combine(Path.GetTempPath(), "garvatra-device-" + Guid.NewGuid().ToString("N"));
        readonly Device device;

        public AppServicesTests()
        {
            device = Device.Start(new DeviceOptions
            {
                DataDirectory = data,
                ResourceClasses = new[] { typeof(Resource), typeof(Droid.Common.Resource) },
                Assemblies = new[] { typeof(Resource).Assembly, typeof(Droid.Common.Resource).Assembly }
            });
        }

        public void Dispose()
        {
            Directory.Delete(data, true);
        }

        /// <summary>
        /// Collects the "msg" extra of each broadcast in arrival order, so a test can compare what
        /// came back with what was sent.
        /// </summary>
        class Received : BroadcastReceiver
        {
            public readonly List<string> Messages = new List<string>();
            public override void OnReceive(Context context, Intent intent) => Messages.Add(intent.GetStringExtra("msg"));
        }

        [Fact]
        public void MessagingService_RunsInTheForeground_RoundTripBroadcasts_StopUpdatingStopsIt()
        {
            var received = new Received();
            device.Broadcasts.Register(device.App, received, new IntentFilter(CustomerRemoteMessagingService.CustomerSignalRMessageReceivedAction));
            device.StartService(new Intent(device.App, typeof(CustomerRemoteMessagingService)));
            // The foreground notification is expected as notification 1 in the screen dump, before
            // any updating starts.
            Assert.Contains("notification 1: \"GarvaTra is running!\"", device.Run("screen"));

            var service = device.RunningService<CustomerRemoteMessagingService>();
            // Both calls run on the UI thread, and Settle then lets the broadcast they queue reach
            // Received before the assert.
            device.Ui.Invoke(() => { service.StartUpdating(); service.RoundTrip("ping"); });
            device.Settle();
            Assert.Equal(new[] { "ping" }, received.Messages);

            device.Ui.Invoke(service.StopUpdating);
            device.Settle();
            // After StopUpdating the device no longer lists the service, so stopping updates stops
            // the service itself.
            Assert.Null(device.RunningService<CustomerRemoteMessagingService>());
        }

        [Fact]
        public void OfferJobDirectly_OnlyScreenOnUnlockedAndTheBookingActivityActiveOnTop()
        {
            device.Run("fragment GarvaTra.Droid.Common.Fragments.UI.DateSelection.DateSelectionFragment");
            bool Offer(bool on, bool locked, bool active)
            {
                device.ScreenOn = on;
                device.ScreenLocked = locked;
                // IsActive is static, so each call overwrites it; the finally block resets it to
                // false so later tests do not see it set.
                BookingActivity.IsActive = active;
                return AppStatus.Instance.GetAppStatus().OfferJobDirectly();
            }
            try
            {
                // Only screen on, unlocked and the activity flag set gives true; turning off any
                // one of the three gives false.
                Assert.True(Offer(true, false, true));
                Assert.False(Offer(false, false, true));
                Assert.False(Offer(true, true, true));
                Assert.False(Offer(true, false, false));
                // After going back from the fragment's screen, the same favourable flags give
                // false, so the rule also depends on what the device has on top, not only on
                // IsActive.
                device.Run("back");
                Assert.False(Offer(true, false, true));
            }
            finally
            {
                BookingActivity.IsActive = false;
            }
        }
    }
}
