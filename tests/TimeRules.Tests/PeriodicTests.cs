/*
 * Checks the Periodic time rule and its editors as the library loads them for an analysis on a
 * Tank element. CreateTimeRule registers the rule, keeps the plug-in in _plugIn for the editor
 * test and returns the analysis's time rule with the given config. NextTriggers walks GetNextEvent
 * from a start time, seeding each call with the previous event. Expected times are built in local
 * time through Local, so they read as wall-clock hours. The last test drives the WinForms editor
 * and reads the config it writes back.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Time.TimeRule;
using Xunit;

namespace TimeRules.Tests
{
    /// <summary>
    /// The Periodic time rule, loaded by the library from the server as an analysis's time rule.
    /// </summary>
    public sealed class PeriodicTests : StandIn
    {
        /// <summary>
        /// Filled only by CreateTimeRule; CreateFormInstance in the editor test depends on that
        /// call coming first.
        /// </summary>
        private AFPlugIn _plugIn;

        private AFTimeRule CreateTimeRule(string configString)
        {
            Register(typeof(Periodic));
            AFPlugIn plugIn = _plugIn = System.TimeRulePlugIns["Periodic"];
            Assert.NotNull(plugIn);

            AFDatabase db = System.Databases.Add("Plant");
            AFElement tank = db.Elements.Add("Tank");
            AFAnalysis analysis = db.Analyses.Add("Every five minutes");
            analysis.Target = tank;
            analysis.TimeRulePlugIn = plugIn;
            analysis.TimeRule.ConfigString = configString;
            return analysis.TimeRule;
        }

        private static AFTime Local(int year, int month, int day, int hour, int minute)
        {
            return new AFTime(new DateTime(year, month, day, hour, minute, 0, DateTimeKind.Local));
        }

        /// <summary>The trigger times after the given time: each event's end is the next trigger.</summary>
        private static AFTime[] NextTriggers(AFTimeRule rule, AFTime after, int count)
        {
            var triggers = new AFTime[count];
            // The first call starts from the given time and later calls from the previous event,
            // so consecutive end times are consecutive triggers.
            AFTimeRuleEvent ev = rule.GetNextEvent(after);
            for (int i = 0; i < count; i++)
            {
                triggers[i] = ev.EndTime;
                ev = rule.GetNextEvent(ev);
            }
            return triggers;
        }

        [Fact]
        public void NextThreeTriggerTimes_FollowTheConfiguredPeriodOrDays()
        {
            // Frequency and Offset are in seconds: every 300 s, shifted by 60 s. From 10:02, the
            // next times whose minute is one past a multiple of five are 10:06, 10:11 and 10:16.
            AFTimeRule rule = CreateTimeRule("Frequency=300;Offset=60");
            Assert.Equal(typeof(Periodic).FullName, rule.GetType().FullName);
            Assert.Equal("Frequency=300;Offset=60", rule.ConfigStringStored);
            Assert.True(rule.IsConfigured);
            Assert.Equal(
                new[] { Local(2020, 1, 7, 10, 6), Local(2020, 1, 7, 10, 11), Local(2020, 1, 7, 10, 16) },
                NextTriggers(rule, Local(2020, 1, 7, 10, 2), 3));

            // Tuesday 7 January 2020, 10:00: the next Monday, Wednesday or Friday at 08:00.
            rule.ConfigString = "Day=Mon,Wed,Fri;Offset=28800";
            // Offset 28800 s is 8 hours, and the third trigger wraps past the weekend to Monday
            // the 13th.
            Assert.Equal(
                new[] { Local(2020, 1, 8, 8, 0), Local(2020, 1, 10, 8, 0), Local(2020, 1, 13, 8, 0) },
                NextTriggers(rule, Local(2020, 1, 7, 10, 0), 3));
        }

        [Fact]
        public void ZeroOffset_IsAccepted_AndTriggersOnTheHour()
        {
            // An offset of 0 is valid; with 3600 s, the triggers after 10:02 fall at 11:00, 12:00
            // and 13:00.
            AFTimeRule rule = CreateTimeRule("Frequency=3600;Offset=0");
            Assert.Equal(
                new[] { Local(2020, 1, 7, 11, 0), Local(2020, 1, 7, 12, 0), Local(2020, 1, 7, 13, 0) },
                NextTriggers(rule, Local(2020, 1, 7, 10, 2), 3));
        }

        [Fact]
        public void PeriodEditor_AcceptsADailyPeriod()
        {
            // A 24-hour TimeSpan builds a configuration whose Frequency is 86400, the period in
            // seconds.
            var period = new PeriodConfigurationViewModel { Period = TimeSpan.FromHours(24) };
            Assert.True(period.IsValid);
            Assert.Equal(86400, period.BuildConfiguration().Frequency);
        }
    
        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested containers too; Single throws if the name matches no control or more
            // than one.
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>The rule's WinForms editor as the library opens it (run under xvfb-run).</summary>
        [Fact]
        public void Editor_ShowsTheRule_AndWritesTheChosenDaysBack()
        {
            AFTimeRule rule = CreateTimeRule("Frequency=300;Offset=60");
            // The form comes from the plug-in kept by CreateTimeRule, and the using block disposes
            // it at the end.
            using (Form editor = _plugIn.CreateFormInstance(rule.EditorType, rule, false))
            {
                // Show plus DoEvents lets the form load and fill its controls from the rule before
                // they are read.
                editor.Show();
                Application.DoEvents();
                // The stored 300 s is shown as 5 with Minute(s) as the unit.
                Assert.Equal("5", Find<TextBox>(editor, "txtFrequency").Text);
                Assert.Equal("Minute(s)", Find<ComboBox>(editor, "comboHMS").Text);
                Assert.True(Find<Panel>(editor, "panelPeriodic").Visible);

                // Switches to daily and ticks only Mon and Fri; OK then writes a config that drops
                // Frequency but keeps Offset=60.
                Find<RadioButton>(editor, "rbtnDaily").Checked = true;
                foreach (string day in new[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" })
                {
                    Find<CheckBox>(editor, "cbx" + day).Checked = day == "Mon" || day == "Fri";
                }
                Find<Button>(editor, "btnOK").PerformClick();
            }
            Assert.Equal("Offset=60;Day=Mon,Fri", rule.ConfigString);
        }
    }
}
