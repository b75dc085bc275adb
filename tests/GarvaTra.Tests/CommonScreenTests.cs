/*
 * Shows Common's screens on a device started with only Common's resources and assembly, with no
 * customer app loaded. It checks the date-selection fragment's rules and the location service's
 * fix events. The class shares the device collection with AppServicesTests, so the two run one
 * after another. Each test gets its own data directory, which Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GarvaTra.Droid.Common.Services;
using GarvaTra.Stubs.Android;
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>Common's screens on the stand-in device, shown as a driver app would show them.</summary>
    [Collection("device")]
    public class CommonScreenTests : IDisposable
    {
        readonly string data = Path.Combine(Path.GetTempPath(), "garvatra-device-" + Guid.NewGuid().ToString("N"));
        readonly Device device;

        public CommonScreenTests()
        {
            device = Device.Start(new DeviceOptions
            {
                DataDirectory = data,
                ResourceClasses = new[] { typeof(Droid.Common.Resource) },
                Assemblies = new[] { typeof(Droid.Common.Resource).Assembly }
            });
        }

        public void Dispose()
        {
            Directory.Delete(data, true);
        }

        /// <summary>
        /// Opens the picker and sets the date, then the time, in separate commands; it returns the
        /// screen after the time is set, where any toast shows up.
        /// </summary>
        string PickLater(DateTime when)
        {
            device.Run("click btnDatePicker");
            device.Run("date " + when.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            return device.Run("time " + when.ToString("HH:mm", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void DateSelection_ImmediatelyOrAtLeastAnHourAhead()
        {
            var screen = device.Run("fragment GarvaTra.Droid.Common.Fragments.UI.DateSelection.DateSelectionFragment");
            Assert.Contains("dateselectionfragment_selecteddate TextView \"Immediately\"", screen);
            Assert.Contains("menu: Next", screen);

            var tooSoon = PickLater(DateTime.Now.AddMinutes(30));
            // Thirty minutes ahead is refused, and the toast asks for at least 65 minutes.
            Assert.Contains("toast: \"Please select a 'Immediate' or a time at least 65 minutes from now\"", tooSoon);

            var later = DateTime.Now.AddHours(2);
            var valid = PickLater(later);
            Assert.DoesNotContain("toast", valid);
            // Two hours ahead is accepted and shown in h:mm form, and the button is relabelled for
            // editing.
            Assert.Contains(later.ToString("h:mm", CultureInfo.InvariantCulture), valid);
            Assert.Contains("btnDatePicker Button \"Edit Booking Time\"", valid);

            // btnImmediateTime puts the selection back to Immediately.
            Assert.Contains("\"Immediately\"", device.Run("click btnImmediateTime"));
        }
    
        [Fact]
        public void LocationService_ConnectsAndRaisesEachFix()
        {
            var fixes = new List<double>();
            EventHandler<GarvaTraLocationChangedEventArgs> handler = (s, e) => fixes.Add(e.Location.Latitude);
            // LocationChanged is static, so the handler is removed in finally; otherwise it would
            // keep collecting fixes in later tests.
            GarvaTraLocationService.LocationChanged += handler;
            try
            {
                device.StartService(new Android.Content.Intent(device.App, typeof(GarvaTraLocationService)));
                device.Settle();
                device.Run("location 53.8 -1.55");
                device.Run("location 53.81 -1.56");
                // Each fix raises one event, in order.
                Assert.Equal(new[] { 53.8, 53.81 }, fixes);

                device.StopService(new Android.Content.Intent(device.App, typeof(GarvaTraLocationService)));
                device.Settle();
                device.Run("location 53.82 -1.57");
                // After StopService and Settle, a further fix raises nothing.
                Assert.Equal(new[] { 53.8, 53.81 }, fixes);
            }
            finally
            {
                GarvaTraLocationService.LocationChanged -= handler;
            }
        }
    }
}
