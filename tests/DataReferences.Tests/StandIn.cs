using System;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using Xunit;

namespace DataReferences.Tests
{
    /// <summary>
    /// A server of the test's own name on the asset server stand-in (AF_SERVER_STANDIN), with the
    /// data-reference plug-in assemblies the test registers on it, as RegPlugIn does.
    /// </summary>
    public abstract class StandIn : IDisposable
    {
        private readonly string _host = "drs-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "datareferences-tests");

        protected StandIn()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            var systems = new PISystems();
            System = systems[_host] ?? systems.Add(_host);
            System.Connect();
        }

        protected PISystem System { get; }

        /// <summary>Registers the plug-in assembly of the given type and returns the named plug-in.</summary>
        protected AFPlugIn Register(Type plugInType, string name)
        {
            // The library loads a plug-in from its download folder when a copy of the same version is there
            // (every build here is 0.0.0.0): drop an earlier build's copy, so this build is downloaded.
            string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OSIsoft", "AF", "PlugIns");
            if (Directory.Exists(downloads))
            {
                foreach (string copy in Directory.GetFiles(downloads, Path.GetFileName(plugInType.Assembly.Location), SearchOption.AllDirectories))
                {
                    File.Delete(copy);
                }
            }
            if (System.UploadPlugInAssembly(plugInType.Assembly.Location, true) <= 0)
            {
                throw new InvalidOperationException("no plug-in registered from " + plugInType.Assembly.Location);
            }
            // The programs that use a plug-in connect after it is registered.
            System.Disconnect();
            System.Connect();
            return System.DataReferencePlugIns[name];
        }

        /// <summary>An attribute of the element configured with the plug-in and configuration.</summary>
        protected static AFAttribute Configure(AFElement element, string name, AFPlugIn plugIn, string configString)
        {
            AFAttribute attribute = element.Attributes.Add(name);
            attribute.DataReferencePlugIn = plugIn;
            attribute.ConfigString = configString;
            return attribute;
        }

        /// <summary>The error the library hands back, as the value, for a configuration the plug-in refuses.</summary>
        protected static Exception Refused(AFAttribute attribute)
        {
            AFValue value = attribute.GetValue();
            Assert.False(value.IsGood);
            return Assert.IsAssignableFrom<Exception>(value.Value);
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
