using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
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
        private AFElementTemplate _tank;
        private IAFAttribute _level, _flow, _alarm;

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

        /// <summary>The rule's public static GetTriggeringInputs, on the type the library loaded from the server.</summary>
        private List<IAFAttribute> TriggeringInputs(AFTimeRule rule)
        {
            MethodInfo method = rule.GetType().GetMethod(nameof(Natural.GetTriggeringInputs),
                new[] { typeof(AFTimeRule), typeof(AFObject), typeof(IEnumerable<IAFAttribute>), typeof(IEnumerable<IAFAttribute>) });
            try
            {
                var inputs = (IEnumerable<IAFAttribute>)method.Invoke(null, new object[] { rule, _tank, new[] { _level, _flow, _alarm }, new[] { _alarm } });
                return inputs.ToList();
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void TriggeringInputs_AreTheConfiguredInputs_AndAConfigurationWithoutOneIsRefused()
        {
            AFTimeRule rule = CreateTimeRule("Level");
            Assert.Equal(typeof(Natural).FullName, rule.GetType().FullName);
            Assert.Equal("\"Level\"", rule.ConfigString);
            Assert.Equal(new[] { _level }, TriggeringInputs(rule));

            rule.GetType().GetMethod(nameof(Natural.SetTriggeringInputPaths)).Invoke(rule, new object[] { new string[0] });
            Assert.Equal(";", rule.ConfigString);
            var refused = Assert.Throws<AFAnalysisException>(() => TriggeringInputs(rule));
            Assert.Equal((int)NaturalError.InputsNullOrNotFound, refused.ErrorCode);
        }

        [Fact]
        public void AnOutputOfTheAnalysis_IsRefusedAsTrigger()
        {
            AFTimeRule rule = CreateTimeRule("Alarm");
            var refused = Assert.Throws<AFAnalysisException>(() => TriggeringInputs(rule));
            Assert.Equal((int)AFAnalysisError.InputIsOutput, refused.ErrorCode);
        }
    }
}
