using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace Explorer.Tests
{
    /// <summary>
    /// A server of the asset server stand-in that only this test uses (its own host name, store and known-server
    /// list in a temporary folder), holding database Plant with element Area1\P-101 (template Pump, Flow = 12.5).
    /// </summary>
    public sealed class ExplorerFixture : IDisposable
    {
        internal static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        internal readonly string Host = "explorer-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        internal readonly string Folder;

        /// <summary>
        /// An X display of this test run's own: the tests type into the explorer with xdotool, and windows of other test
        /// projects running at the same time on a shared display would take the keys. Set before any window is made.
        /// </summary>
        static ExplorerFixture()
        {
            // The display ends with its last client: this process, which connects at once and stays till it exits.
            var start = new ProcessStartInfo("Xvfb", "-displayfd 1 -terminate -screen 0 1280x1024x24 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true };
            Environment.SetEnvironmentVariable("DISPLAY", ":" + Process.Start(start).StandardOutput.ReadLine());
            GC.KeepAlive(Screen.PrimaryScreen);
        }

        public ExplorerFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "explorer-tests", Host);
            string config = Path.Combine(Folder, "config", "OSIsoft", "AF");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(Folder, "store"));

            var systems = new PISystems(true);
            PISystem system = systems.Contains(Host) ? systems[Host] : systems.Add(Host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElementTemplate pump = db.ElementTemplates.Add("Pump");
            pump.AttributeTemplates.Add("Flow").Type = typeof(double);
            AFElement area = db.Elements.Add("Area1");
            area.Elements.Add("P-101", pump).Attributes["Flow"].SetValue(new AFValue(12.5));
            db.CheckIn();
        }

        /// <summary>The test's database, read through a new PISystems instance.</summary>
        internal AFDatabase Database()
        {
            PISystem system = new PISystems(true)[Host];
            system.Connect();
            return system.Databases["Plant"];
        }

        /// <summary>
        /// Pumps the window messages until the condition holds or the time is up. Like the program's message loop it
        /// raises Application.Idle, which drives the Elements navigator's deferred viewer updates (DoEvents does not).
        /// </summary>
        internal static bool PumpUntil(Func<bool> condition, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                Application.RaiseIdle(EventArgs.Empty);
                if (condition())
                    return true;
                Thread.Sleep(50);
            }
            return condition();
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
