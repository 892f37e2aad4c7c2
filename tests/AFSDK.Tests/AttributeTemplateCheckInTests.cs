using System;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// An element template's attribute template edited and checked in, as the explorer's Attribute Templates tab
    /// does, against the asset server stand-in (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class AttributeTemplateCheckInTests : IDisposable
    {
        private readonly string _host = "attrtmpl-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public AttributeTemplateCheckInTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "afsdk-tests", _host);
            string config = Path.Combine(_folder, "config");
            Directory.CreateDirectory(Path.Combine(config, "OSIsoft", "AF"));
            File.WriteAllText(Path.Combine(config, "OSIsoft", "AF", "AFSDK.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Configuration>\n  <PISystems />\n</Configuration>\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(_folder, "store"));
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>A new PISystems instance (as a newly started program has) and its connected system.</summary>
        private PISystem Connect()
        {
            var systems = new PISystems(true);
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            return system;
        }

        [Fact]
        public void ExistingAttributeTemplateDefault_CheckedIn_IsReadBack()
        {
            AFDatabase works = Connect().Databases.Add("Works");
            works.ElementTemplates.Add("Motor").AttributeTemplates.Add("Speed").SetValue(1500.0, null);
            works.CheckIn();

            AFElementTemplate motor = Connect().Databases["Works"].ElementTemplates["Motor"];
            motor.AttributeTemplates["Speed"].SetValue(1800.0, null);
            motor.CheckIn();

            Assert.Equal(1800.0, Connect().Databases["Works"].ElementTemplates["Motor"].AttributeTemplates["Speed"].GetValue(null));
        }

        [Fact]
        public void ElementTemplateRemovedFromTheDatabase_CheckedIn_IsGoneForANewConnection()
        {
            AFDatabase works = Connect().Databases.Add("Works");
            works.ElementTemplates.Add("Motor");
            works.CheckIn();

            works = Connect().Databases["Works"];
            works.ElementTemplates.Remove(works.ElementTemplates["Motor"]);
            works.CheckIn();

            Assert.Empty(Connect().Databases["Works"].ElementTemplates);
        }
    }
}
