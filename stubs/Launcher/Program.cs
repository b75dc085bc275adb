/*
 * Stand-in for the phone: starts the stand-in web API and points this process's network at it,
 * starts the stand-in device on the passenger app's main launcher activity, prints the screen,
 * then runs one command a line from standard input and prints the screen after each.
 *
 *   dotnet run --project stubs/Launcher [-- --data DIR] [--offline]
 *
 * DIR keeps the server's state (DIR/server) and the phone's data (DIR/phone); a start on the same
 * DIR finds both again. Without --data a new directory is made. With --offline the phone has no
 * active network and its requests reach no server (the proxy points at a closed port), as with a
 * lost connection.
 */
using System;
using System.IO;
using System.Net;
using GarvaTra.Core.Services;
using GarvaTra.Droid.Common.Services;
using GarvaTra.Stubs.Android;
using GarvaTra.Stubs.ApiServer;
using TinyIoC;

namespace GarvaTra.Stubs.Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var data = Path.Combine(Path.GetTempPath(), "garvatra-phone-" + Guid.NewGuid().ToString("N"));
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--data") data = args[i + 1];
            Console.WriteLine("data directory: " + Path.GetFullPath(data));

            using (var server = ApiServer.ApiServer.Start(Path.Combine(data, "server")))
            {
                server.UseForThisProcess();
                var offline = Array.IndexOf(args, "--offline") >= 0;
                if (offline)
                    WebRequest.DefaultWebProxy = new WebProxy(ClosedPort());
                var device = Device.Start(new DeviceOptions
                {
                    DataDirectory = Path.Combine(data, "phone"),
                    Offline = offline,
                    ResourceClasses = new[] { typeof(Droid.CustomerApp.Resource), typeof(Droid.Common.Resource) },
                    Assemblies = new[] { typeof(Droid.CustomerApp.Resource).Assembly, typeof(Droid.Common.Resource).Assembly }
                });
                device.ExtraCommands["signin"] = words => SignIn(words);
                device.StartActivity(device.App, new global::Android.Content.Intent(device.App, device.MainLauncher));
                device.Settle();
                Console.WriteLine(device.Screen());

                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line == "quit")
                        break;
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    Console.WriteLine("> " + line);
                    Console.WriteLine(device.Run(line));
                }
            }
            return 0;
        }

        /// <summary>A local address where nothing listens.</summary>
        static Uri ClosedPort()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return new Uri($"http://127.0.0.1:{port}/");
        }

        /// <summary>
        /// Signs in as a driver app does before it shows the library's screens: the token from
        /// RemoteAuthService.Login, saved with SaveTokenSettings.
        /// </summary>
        static void SignIn(string[] words)
        {
            if (words.Length < 2)
                throw new CommandException("usage: signin USER PASSWORD");
            Droid.Common.AppInit.Init();
            try
            {
                var token = TinyIoCContainer.Current.Resolve<RemoteAuthService>().Login(words[0], words[1]).GetAwaiter().GetResult();
                TinyIoCContainer.Current.Resolve<GarvaTraPreferencesService>().SaveTokenSettings(token);
                Device.Current.Toast($"signed in as {token.Username} ({token.Roles})");
            }
            catch (WebException ex)
            {
                throw new CommandException("sign-in refused: " + ex.Message);
            }
        }
    }
}
