/*
 * Converts SQC settings to and from a name=value configuration string built on
 * ANConfigStringParser. LoadConfigurationFromSQCSettings writes Chart, ClearOnControlLimitChange
 * and OutputType, a PatternTests list of name=bool pairs, and X, Y and Side entries for enabled
 * tests. The constructor stores a string and parses it back into the same top-level values, plus
 * case-insensitive dictionaries of enabled flags and of X, Y and Side text keyed by test name.
 * Apart from the enabled flags, parsed values stay as strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using OSIsoft.AN;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// This class is for handling the parsing of the configuration string for SQC
    /// </summary>
    internal class SQCConfigStringParser
        : AN.ANConfigStringParser
    {
        private const string ChartString = "Chart";
        private const string ClearOnControlLimitChangeString = "ClearOnControlLimitChange";
        private const string PatternTestsString = "PatternTests";

        /// <summary>
        /// Key templates filled with a test's Pattern: for a pattern P the keys are PSide, PX and
        /// PY.
        /// </summary>
        private const string SideString = "{0}Side";
        private const string XString = "{0}X";
        private const string YString = "{0}Y";
        private const string OutputTypeString = "OutputType";

        private const char EqualsSeparator = '=';
        private const char CommaSeparator = ',';


        private Dictionary<string, string> _xstrings;
        private Dictionary<string, string> _ystrings;
        private Dictionary<string, string> _sideStrings;

        private string _outputType;
        private string _chart;
        private string _clearOnControlLimitChange;
        private Dictionary<string, bool> _patternTests;

        public string ConfigString
        {
            get => Configuration;
        }
        public string OutputType => _outputType;
        public string ChartType => _chart;
        public string ClearOnControlLimitChange => _clearOnControlLimitChange;
        public IDictionary<string, string> XStrings => _xstrings;
        public IDictionary<string, string> YStrings => _ystrings;

        public IDictionary<string, string> SideStrings => _sideStrings;


        public Dictionary<string, bool> PatternTests => _patternTests;

        /// <summary>
        /// Constructor for config handling.  When loading the config data this is the constructor to use.
        /// </summary>
        /// <param name="configString">The configuration string to store</param>
        public SQCConfigStringParser(string configString)
        {
            // The dictionaries must exist before LoadFromConfigString fills them; their keys
            // compare without regard to case.
            _patternTests = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            _xstrings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _ystrings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _sideStrings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Configuration = configString;
            LoadFromConfigString();
        }

        public static string LoadConfigurationFromSQCSettings(SQCSettings settings)
        {
            ANConfigStringParser newParser = new ANConfigStringParser();

            newParser.AddNameValue(ChartString, settings.Chart.ToString());
            newParser.AddNameValue(ClearOnControlLimitChangeString, settings.ClearOnControlLimitChange.ToString());
            newParser.AddNameValue(OutputTypeString, settings.OutputType.ToString());

            List<string> s = new List<string>();
            foreach (KeyValuePair<string, PatternTest> pair in settings.GetPatternTests)
            {
                // Each pair is written as key=True or key=False, using the dictionary key rather
                // than the test's Pattern.
                s.Add(string.Join(EqualsSeparator.ToString(), pair.Key, pair.Value.IsEnabled.ToString()));
            }

            string patternTestsString = string.Join(CommaSeparator.ToString(), s);
            if (!string.IsNullOrEmpty(patternTestsString))
            {
                newParser.AddNameValue(PatternTestsString, patternTestsString);
            }

            foreach (KeyValuePair<string, PatternTest> pair in settings.GetPatternTests)
            {
                PatternTest pt = pair.Value;
                // Disabled tests appear only in the PatternTests list, with no X, Y or Side
                // written. Trend gets no Y, and only the four patterns below get a Side.
                if (pt.IsEnabled)
                {
                    newParser.AddNameValue(string.Format(XString, pt.Pattern), pt.X.ToString());
                    if (!ANConfigStringParser.StringCompare(pt.Pattern, Patterns.Trend))
                    {
                        newParser.AddNameValue(string.Format(YString, pt.Pattern), pt.Y.ToString());
                    }

                    if (ANConfigStringParser.StringCompare(pt.Pattern, Patterns.OutsideControl) ||
                        ANConfigStringParser.StringCompare(pt.Pattern, Patterns.Outside1Sigma) ||
                        ANConfigStringParser.StringCompare(pt.Pattern, Patterns.Outside2Sigma) ||
                        ANConfigStringParser.StringCompare(pt.Pattern, Patterns.OneSideOfCenterLine))
                    {
                        newParser.AddNameValue(string.Format(SideString, pt.Pattern), pt.Side.ToString());
                    }
                }
            }

            return newParser.Configuration;
        }

        public static string SanitizeToken(string tokenWithGuid)
        {
            // Trims the token, then removes every brace-enclosed run followed by a semicolon, so "
            // {a1};Level " becomes "Level". A null token throws on Trim.
            string token = Regex.Replace(tokenWithGuid.Trim(), @"\{[^}]*\};", string.Empty);
            return token;
        }

        // Load all values from the configuration string
        private void LoadFromConfigString()
        {
            _chart = GetValue(ChartString);
            _outputType = GetValue(OutputTypeString);
            _clearOnControlLimitChange = GetValue(ClearOnControlLimitChangeString);

            string patternTestsString = GetValue(PatternTestsString);
            // With no PatternTests entry, the three per-test dictionaries stay empty.
            if (!string.IsNullOrEmpty(patternTestsString))
            {
                // Pairs are not trimmed, so " P=True" gives the key " P". A pair without exactly
                // one '=' is skipped, and a value that bool.TryParse rejects is stored as false. A
                // repeated name, ignoring case, makes Add throw ArgumentException.
                foreach (string pair in patternTestsString.Split(CommaSeparator))
                {
                    string[] splitUp = pair.Split(EqualsSeparator);
                    bool enabled = false;
                    if (splitUp != null && splitUp.Length == 2)
                    {
                        if (bool.TryParse(splitUp[1], out enabled))
                        {
                            _patternTests.Add(splitUp[0], enabled);
                        }
                        else
                        {
                            _patternTests.Add(splitUp[0], false);
                        }
                    }
                }
                // X, Y and Side are looked up for every listed test, enabled or not, keeping
                // whatever GetValue returns when a key is absent.
                foreach (KeyValuePair<string, bool> kp in _patternTests)
                {
                    _xstrings.Add(kp.Key, GetValue(string.Format(XString, kp.Key)));
                    _ystrings.Add(kp.Key, GetValue(string.Format(YString, kp.Key)));
                    _sideStrings.Add(kp.Key, GetValue(string.Format(SideString, kp.Key)));
                }
            }

        }
    }
}
