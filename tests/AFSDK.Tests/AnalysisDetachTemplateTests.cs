using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>A time rule the test registers on its server as the analysis's own rule.</summary>
    [Guid("6b0f1c52-8a7e-4d1b-9f3c-2e51a7d4c901")]
    public sealed class DetachLocalRule : AFTimeRule
    {
    }

    /// <summary>A time rule the test registers on its server as the template's rule.</summary>
    [Guid("0d7e3a94-52c1-4f6b-8e2a-9b13c6f4d702")]
    public sealed class DetachTemplateRule : AFTimeRule
    {
    }

    /// <summary>
    /// An analysis detached from its template (as an import from an older file does), against the asset server
    /// stand-in (AF_SERVER_STANDIN).
    /// </summary>
    public sealed class AnalysisDetachTemplateTests : IDisposable
    {
        private readonly string _host = "detach-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _folder;

        public AnalysisDetachTemplateTests()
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
        public void DetachFromTemplate_KeepsALocallyOverriddenTimeRule()
        {
            var systems = new PISystems();
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            system.UploadPlugInAssembly(typeof(DetachLocalRule).Assembly.Location, true);
            system.Disconnect();
            system.Connect();
            AFPlugIn local = system.TimeRulePlugIns["DetachLocalRule"];
            AFPlugIn fromTemplate = system.TimeRulePlugIns["DetachTemplateRule"];

            AFDatabase db = system.Databases.Add("Works");
            AFAnalysisTemplate template = db.AnalysisTemplates.Add("T");
            template.TimeRulePlugIn = fromTemplate;
            AFAnalysis analysis = db.Analyses.Add("A");
            analysis.Template = template;
            analysis.TimeRulePlugIn = local;
            Assert.False(analysis.IsTimeRuleDefinedByTemplate);

            typeof(AFAnalysis).GetMethod("DetachFromTemplate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(analysis, null);

            Assert.Null(analysis.Template);
            Assert.Same(local, analysis.TimeRulePlugIn);
        }

        [Fact]
        public void InputWithASuppliedMappingToAnInvalidPath_ResolvesAsFailed()
        {
            var systems = new PISystems();
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            AFElement tank = db.Elements.Add("Tank");
            tank.Attributes.Add("Level");
            db.CheckIn();

            AFAnalysisRuleInputDefinition input = AFAnalysisRuleInputDefinition.CreateInputWithMapping(new AFVariableMappingData("|Level|"));

            Assert.True(input.Resolve(null, tank).ResolutionFailed);
        }
    }
}
