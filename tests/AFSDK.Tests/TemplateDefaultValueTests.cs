/*
 * Builds the template Boiler, whose attribute template Pressure holds 40.0, makes element B1 from
 * it, checks everything in, and reads Pressure from the element. B1's own attribute is never set,
 * so the only way to get 40.0 is through the template. Per-test host and folders are made in the
 * constructor and deleted in Dispose.
 */
using System;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// An element made from a template reads its template's default values, against the asset server stand-in
    /// (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class TemplateDefaultValueTests : IDisposable
    {
        private readonly string _host = "tmpldef-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public TemplateDefaultValueTests()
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

        [Fact]
        public void ElementFromTemplate_ReadsTemplateDefault()
        {
            var systems = new PISystems(true);
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase plant = system.Databases.Add("Plant");
            AFElementTemplate boiler = plant.ElementTemplates.Add("Boiler");
            // The value is set on the attribute template, not on any element.
            boiler.AttributeTemplates.Add("Pressure").SetValue(40.0, null);
            // Passing the template makes B1 take its attributes from Boiler.
            AFElement b1 = plant.Elements.Add("B1", boiler);
            plant.CheckIn();

            // Compared as an object with a boxed double, so the value must come back typed as
            // double for the assertion to hold.
            Assert.Equal(40.0, b1.Attributes["Pressure"].GetValue().Value);
        }
    }
}
