using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace GarvaTra.Tests
{
    /// <summary>
    /// The phone as a person uses it: the launcher in a process of its own (its own server and
    /// device), fed one command a line; each command gives back the screen text.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        readonly Process process;
        readonly bool ownsData;

        public string DataDirectory { get; }
        public string Screen { get; private set; }

        /// <param name="serverState">Changes the stand-in server's seed state before the first start.</param>
        public Phone(string dataDirectory = null, bool offline = false, Action<Newtonsoft.Json.Linq.JObject> serverState = null)
        {
            ownsData = dataDirectory == null;
            DataDirectory = dataDirectory ?? Path.Combine(Path.GetTempPath(), "garvatra-phone-" + Guid.NewGuid().ToString("N"));
            if (serverState != null)
            {
                var state = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
                serverState(state);
                Directory.CreateDirectory(Path.Combine(DataDirectory, "server"));
                File.WriteAllText(Path.Combine(DataDirectory, "server", "state.json"), state.ToString());
            }
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Launcher.dll")}\" --data \"{DataDirectory}\"" + (offline ? " --offline" : ""))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory
            };
            // A device started in this process points HOME at its own data; the phone gets its own.
            start.Environment["HOME"] = Path.GetTempPath();
            process = Process.Start(start);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            ReadLine();
            Screen = ReadScreen();
        }

        string ReadLine()
        {
            var read = process.StandardOutput.ReadLineAsync();
            if (!read.Wait(TimeSpan.FromSeconds(90)))
                throw new TimeoutException("the phone did not answer");
            return read.Result ?? throw new EndOfStreamException("the phone stopped");
        }

        string ReadScreen()
        {
            var screen = new StringBuilder();
            string line;
            while ((line = ReadLine()).Length > 0)
                screen.AppendLine(line);
            // An exception the app let escape is a crash on Android: no test passes over one.
            if (screen.ToString().Contains("* !! unhandled"))
                throw new Xunit.Sdk.XunitException("The app crashed:\n" + screen);
            return screen.ToString();
        }

        /// <summary>The stand-in server's state as it is saved now.</summary>
        public Newtonsoft.Json.Linq.JObject ServerState() =>
            Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(DataDirectory, "server", "state.json")));

        /// <summary>The app's shared preferences as they are saved now.</summary>
        public Newtonsoft.Json.Linq.JObject Preferences() =>
            Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(DataDirectory, "phone", "shared_prefs")).Single()));

        /// <summary>The server's account with this e-mail, or null.</summary>
        public Newtonsoft.Json.Linq.JToken Account(string email) =>
            System.Linq.Enumerable.FirstOrDefault(ServerState()["Accounts"], a => (string)a["Profile"]["Email"] == email);

        public string Run(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            ReadLine();
            return Screen = ReadScreen();
        }

        /// <summary>Runs each command in turn and returns the last screen.</summary>
        public string Run(params string[] commands)
        {
            foreach (var command in commands)
                Run(command);
            return Screen;
        }

        public void Quit()
        {
            if (process.HasExited) return;
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Flush();
            process.WaitForExit(30000);
        }

        public void Dispose()
        {
            Quit();
            if (!process.HasExited) process.Kill(true);
            process.Dispose();
            if (ownsData && Directory.Exists(DataDirectory))
                Directory.Delete(DataDirectory, true);
        }
    }
}
