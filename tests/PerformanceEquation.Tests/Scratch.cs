using System;
using System.IO;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AN.PerformanceEquation;
using Xunit;
using Xunit.Abstractions;

namespace PerformanceEquation.Tests
{
    public sealed class Scratch
    {
        private readonly ITestOutputHelper _o;
        public Scratch(ITestOutputHelper o) { _o = o; }
        [Fact]
        public void Probe()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", Path.Combine(Path.GetTempPath(), "pe-scratch"));
            var systems = new PISystems();
            string host = "pe-s" + Guid.NewGuid().ToString("N").Substring(0, 6);
            PISystem system = systems.Add(host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElement pump = db.Elements.Add("P-101");
            AFAttribute flow = pump.Attributes.Add("Flow");
            flow.Type = typeof(double);
            flow.SetValue(new AFValue(12.5));
            db.CheckIn();
            foreach (string expr in new[] { "TagVal('Flow', '*')", "TagAvg('Flow', '*-1h', '*')", "TagMax('Flow', '*-1h', '*')", "'Flow'" })
            {
                var eq = new ANPerformanceEquation { SourceExpression = expr, Target = pump };
                try
                {
                    AFValue v = eq.Evaluate(new AFTime(DateTime.UtcNow.AddHours(2)));
                    _o.WriteLine(expr + " => " + v?.Value + " err " + eq.LastError);
                }
                catch (Exception ex) { _o.WriteLine(expr + " threw " + ex); }
            }
            try { var vals = flow.Data.Summary(new AFTimeRange("*-1h", "*"), OSIsoft.AF.Data.AFSummaryTypes.Average, OSIsoft.AF.Data.AFCalculationBasis.TimeWeighted, OSIsoft.AF.Data.AFTimestampCalculation.Auto); foreach (var kv in vals) _o.WriteLine("summary " + kv.Key + " " + kv.Value.Value); }
            catch (Exception ex) { _o.WriteLine("summary threw " + ex.GetType() + ": " + ex.Message); }
            systems.Remove(host);
        }
    }
}
