using System;
using System.IO;
using OSIsoft.AF;

namespace TimeRules.Tests
{
    /// <summary>
    /// A server of the test's own name on the asset server stand-in (AF_SERVER_STANDIN), with the plug-in
    /// assemblies the test registers on it.
    /// </summary>
    public abstract class StandIn : IDisposable
    {
        private readonly string _host = "rules-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "timerules-tests");

        protected StandIn()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            var systems = new PISystems();
            System = systems[_host] ?? systems.Add(_host);
            System.Connect();
        }

        protected PISystem System { get; }

        /// <summary>Registers the plug-in assembly of the given type on the server, as RegPlugIn does.</summary>
        protected void Register(Type plugInType)
        {
            // The library loads a plug-in from its download folder when a copy of the same version is there
            // (every build here is 0.0.0.0): drop an earlier build's copy, so this build is downloaded.
            DropDownloadedCopy(plugInType);
            if (System.UploadPlugInAssembly(plugInType.Assembly.Location, true) <= 0)
            {
                throw new InvalidOperationException("no plug-in registered from " + plugInType.Assembly.Location);
            }
            // The programs that use a plug-in connect after it is registered.
            System.Disconnect();
            System.Connect();
        }

        private static void DropDownloadedCopy(Type plugInType)
        {
            string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OSIsoft", "AF", "PlugIns");
            if (Directory.Exists(downloads))
            {
                foreach (string copy in Directory.GetFiles(downloads, Path.GetFileName(plugInType.Assembly.Location), SearchOption.AllDirectories))
                {
                    File.Delete(copy);
                }
            }
        }

        public void Dispose()
        {
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            if (Directory.Exists(store))
            {
                Directory.Delete(store, true);
            }
        }
    }
}
