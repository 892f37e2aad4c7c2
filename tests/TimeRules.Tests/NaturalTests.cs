/*
 * Checks how the Natural time rule picks triggering inputs when attached to an analysis through
 * the plug-in loaded from the server. CreateTimeRule builds a Tank template with Level, Flow and
 * Alarm and an analysis template that uses the rule. It fills the fields that the short
 * TriggeringInputs overload later passes, with Alarm as the only output. Because the rule's type
 * comes from the library, its static GetTriggeringInputs is reached by reflection on the rule's
 * runtime type. Refusals surface as AFAnalysisException, whose error codes the tests compare.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Time.TimeRule;
using Xunit;

namespace TimeRules.Tests
{
    /// <summary>
    /// The Natural time rule, loaded by the library from the server as the time rule of an analysis template, picks
    /// its triggering inputs out of the analysis's inputs.
    /// </summary>
    public sealed class NaturalTests : StandIn
    {
        /// <summary>
        /// Set only by CreateTimeRule; the short TriggeringInputs overload reads them, so
        /// CreateTimeRule must run first in the same test.
        /// </summary>
        private AFElementTemplate _tank;
        private IAFAttribute _level, _flow, _alarm;

        /// <summary>
        /// The simplified config lists input names, and the rule rewrites it into its own
        /// ConfigString format, which the first test checks.
        /// </summary>
        private AFTimeRule CreateTimeRule(string simplifiedConfig)
        {
            Register(typeof(Natural));
            AFDatabase db = System.Databases.Add("Plant");
            _tank = db.ElementTemplates.Add("Tank");
            _level = _tank.AttributeTemplates.Add("Level");
            _flow = _tank.AttributeTemplates.Add("Flow");
            _alarm = _tank.AttributeTemplates.Add("Alarm");
            AFAnalysisTemplate analysis = _tank.AnalysisTemplates.Add("On level");
            analysis.TimeRulePlugIn = System.TimeRulePlugIns["Natural"];
            analysis.TimeRule.SimplifiedConfigString = simplifiedConfig;
            return analysis.TimeRule;
        }

        private List<IAFAttribute> TriggeringInputs(AFTimeRule rule)
        {
            // All three attributes are inputs and Alarm is also an output, which the second test
            // expects to be refused.
            return TriggeringInputs(rule, _tank, new[] { _level, _flow, _alarm }, new[] { _alarm });
        }

        /// <summary>The rule's public static GetTriggeringInputs, on the type the library loaded from the server.</summary>
        private static List<IAFAttribute> TriggeringInputs(AFTimeRule rule, AFObject target, IAFAttribute[] inputs, IAFAttribute[] outputs)
        {
            // The lookup names all four parameter types, so only that exact signature matches;
            // GetMethod returns null if none does.
            MethodInfo method = rule.GetType().GetMethod(nameof(Natural.GetTriggeringInputs),
                new[] { typeof(AFTimeRule), typeof(AFObject), typeof(IEnumerable<IAFAttribute>), typeof(IEnumerable<IAFAttribute>) });
            try
            {
                return ((IEnumerable<IAFAttribute>)method.Invoke(null, new object[] { rule, target, inputs, outputs })).ToList();
            }
            catch (TargetInvocationException e)
            {
                // Invoke wraps any exception from the rule in TargetInvocationException;
                // rethrowing the inner one lets Assert.Throws see the AFAnalysisException and its
                // ErrorCode directly.
                throw e.InnerException;
            }
        }

        [Fact]
        public void TriggeringInputs_AreTheConfiguredInputs_AndAConfigurationWithoutOneIsRefused()
        {
            AFTimeRule rule = CreateTimeRule("Level");
            // Full names are compared rather than Type objects, since the loaded type need not be
            // the one compiled into this assembly.
            Assert.Equal(typeof(Natural).FullName, rule.GetType().FullName);
            // The single name "Level" is stored quoted, and the resolved trigger list is just the
            // Level attribute.
            Assert.Equal("\"Level\"", rule.ConfigString);
            Assert.Equal(new[] { _level }, TriggeringInputs(rule));

            // The empty path array is set reflectively on the loaded instance and leaves ";" as
            // the config; with no configured input, the rule is expected to refuse with
            // InputsNullOrNotFound instead of returning an empty list.
            rule.GetType().GetMethod(nameof(Natural.SetTriggeringInputPaths)).Invoke(rule, new object[] { new string[0] });
            Assert.Equal(";", rule.ConfigString);
            var refused = Assert.Throws<AFAnalysisException>(() => TriggeringInputs(rule));
            Assert.Equal((int)NaturalError.InputsNullOrNotFound, refused.ErrorCode);
        }

        [Fact]
        public void AnOutputOfTheAnalysis_IsRefusedAsTrigger()
        {
            // Alarm is configured as the trigger and also listed among the outputs, so
            // InputIsOutput is expected.
            AFTimeRule rule = CreateTimeRule("Alarm");
            var refused = Assert.Throws<AFAnalysisException>(() => TriggeringInputs(rule));
            Assert.Equal((int)AFAnalysisError.InputIsOutput, refused.ErrorCode);
        }

        [Fact]
        public void PIPointInputs_TriggerTheRule_ConfiguredOrAsAnyInput()
        {
            // Points of an archive of the test's own (the archive stand-in).
            string archive = Path.Combine(Path.GetTempPath(), "timerules-archive-" + Guid.NewGuid().ToString("N"));
            // Both variables point under a fresh directory named with a 32-digit hex Guid, so each
            // run has its own store; they are set before PIServers is created.
            Environment.SetEnvironmentVariable("PIINTEROP_STORE", Path.Combine(archive, "archive"));
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", Path.Combine(archive, "pisdk"));
            try
            {
                PIServer server = new PIServers().DefaultPIServer;
                Register(typeof(PIPointDR));
                Register(typeof(Natural));
                AFElement b1 = System.Databases.Add("Plant").Elements.Add("B1");
                foreach (string name in new[] { "Pressure", "Temperature" })
                {
                    // The point names B1.Pressure and B1.Temperature match what the
                    // %Element%.%Attribute% substitution produces for element B1.
                    server.CreatePIPoint("B1." + name, new Dictionary<string, object> { { PICommonPointAttributes.PointType, PIPointType.Float64 } });
                    AFAttribute point = b1.Attributes.Add(name);
                    point.DataReferencePlugIn = System.DataReferencePlugIns["PI Point"];
                    point.ConfigString = @"\\" + server.Name + @"\%Element%.%Attribute%";
                }
                // Setpoint holds a static value with no data reference, so it is not a PI point.
                b1.Attributes.Add("Setpoint").SetValue(new AFValue(6.5));
                AFAnalysis analysis = b1.Analyses.Add("On B1");
                analysis.TimeRulePlugIn = System.TimeRulePlugIns["Natural"];
                // Inputs are passed in attribute order (Pressure, Temperature, Setpoint), and the
                // expected lists keep that order.
                IAFAttribute[] inputs = b1.Attributes.Cast<IAFAttribute>().ToArray();

                analysis.TimeRule.SimplifiedConfigString = "Pressure;Temperature";
                Assert.Equal(new[] { "Pressure", "Temperature" }, TriggeringInputs(analysis.TimeRule, b1, inputs, new IAFAttribute[0]).Select(i => i.Name));
                // With an empty config, every input is a trigger, including the static Setpoint;
                // the named config returns only the two points.
                analysis.TimeRule.ConfigString = "";
                Assert.Equal(new[] { "Pressure", "Temperature", "Setpoint" }, TriggeringInputs(analysis.TimeRule, b1, inputs, new IAFAttribute[0]).Select(i => i.Name));
            }
            finally
            {
                // Deletes the temporary tree recursively even when an assertion failed.
                Directory.Delete(archive, true);
            }
        }
    }
}
