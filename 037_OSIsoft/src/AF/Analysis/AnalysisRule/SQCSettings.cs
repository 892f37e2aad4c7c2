/*
 * Holds the statistical quality control settings for one analysis rule and converts them to and
 * from a configuration string. The constructor hands the string to the event-frame settings and
 * then to LoadFromConfigString, which parses the chart type, output type, clear flag and pattern
 * tests, and records problems in an error list instead of throwing. Property setters and
 * pattern-test setters clear a cached string through SetDirty, so ConfigString rebuilds it from
 * ToString on the next read. TryDefineInputs is static and builds the Source, UCL, CL and LCL rule
 * inputs from a variable map.
 */
using System.Collections.Generic;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal class SQCSettings
    {
        #region Variable names

        /// <summary>
        /// Keys looked up in the variable map by TryDefineInputs; UCL, CL and LCL become snapshot
        /// inputs, Source becomes the value input.
        /// </summary>
        internal const string UpperControlLimitString = "UCL";
        internal const string ControlLimitString = "CL";
        internal const string LowerControlLimitString = "LCL";
        internal const string SourceString = "Source";
        #endregion

        #region Nested Enums
        public enum ChartType { Individuals, X_Bar, MovingAverage, EWMA, StandardDeviation, MovingStandardDeviation, Range, MovingRange }

        #endregion
        #region Private Fields

        /// <summary>
        /// A one-element array caches the config string; null or empty means stale and forces
        /// ConfigString to regenerate it. The same array instance is what the event-frame settings
        /// constructor receives.
        /// </summary>
        private string[] _configString = new string[1];

        private SQCOutputType _outputType;
        private ChartType _chart;
        private bool _clearOnControlLimitChange;

        private PatternTests _patternTests;

        /// <summary>
        /// Set only by LoadFromConfigString, true when loading added no errors; it keeps its
        /// default of false if the constructor catches an exception before loading finishes.
        /// </summary>
        private bool _isReady;

        /// <summary>
        /// Collects every configuration problem found while loading; each item also makes IsReady
        /// false.
        /// </summary>
        private IList<AFAnalysisException> _sqcConfigurationErrors;

        private AN.EventFrameSettings _eventFrameSettings;

        #endregion

        #region Constructors


        public SQCSettings(AFDatabase database, string configString)
        {
            _patternTests = new PatternTests();
            _sqcConfigurationErrors = new List<AFAnalysisException>();

            // Any exception from building the event-frame settings or parsing is turned into a
            // recorded error, so construction never throws for a bad string.
            try
            {
                _configString[0] = configString;
                _eventFrameSettings = new AN.EventFrameSettings(database, _configString);
                
                LoadFromConfigString(configString);
            }
            catch (System.Exception ex)
            {
                // Clearing the cache makes ConfigString rebuild from the in-memory settings
                // instead of returning the string that failed to load.
                _configString[0] = null;
                _sqcConfigurationErrors.Add(SQCErrorSupport.CreateError(ex, AFAnalysisErrorSeverity.Error));
            }
        }

        #endregion

        #region Public Properties

        public string ConfigString
        {
            get
            {
                // Lazy regeneration: after any setter calls SetDirty, the next read serialises the
                // current settings once and caches the result.
                if (string.IsNullOrEmpty(_configString[0]))
                {
                    _configString[0] = ToString();
                }
                return _configString[0];
            }
        }

        public SQCOutputType OutputType
        {
            get { return _outputType; }
            set 
            {
                // Only a real change marks the cached string stale; assigning the same value keeps
                // the cache.
                if (_outputType != value)
                {
                    SetDirty();
                    _outputType = value;
                }
            }
        }

        public ChartType Chart 
        {
            get { return _chart; }
            set
            {
                if (_chart != value)
                {
                    SetDirty();
                    _chart = value;
                }
            }
 
        }

        public bool ClearOnControlLimitChange 
        {
            get { return _clearOnControlLimitChange; }
            set
            {
                if (_clearOnControlLimitChange != value)
                {
                    SetDirty();
                    _clearOnControlLimitChange = value;
                }
            }
        }

        public bool IsReady { get { return _isReady; } }

        public IEnumerable<AFAnalysisException> SQCConfigurationErrors { get { return _sqcConfigurationErrors; } }

        public PatternTests GetPatternTests { get { return _patternTests;} }

        public AN.EventFrameSettings EventFrameSettings { get { return _eventFrameSettings; } }

        #endregion
        #region Internal Fields

        /// <summary>
        /// Seven pattern names used by LoadFromConfigString to fill in any test the config string
        /// did not mention, so lookups by these names succeed afterwards.
        /// </summary>
        internal static readonly string[] DefaultPatternTestOrder = new string[] {
            Patterns.OutsideControl, Patterns.Outside2Sigma, 
            Patterns.Outside1Sigma, Patterns.OneSideOfCenterLine, 
            Patterns.Stratification, Patterns.Mixture, Patterns.Trend };

        #endregion
        #region Public Methods
        
        /// <summary>
        /// Inserts the four inputs at fixed positions 0 to 3 in the order Source, UCL, CL, LCL; the
        /// order matters because each Insert index assumes the earlier ones are already present.
        /// Stops at the first missing mapping, sets the matching error and returns false.
        /// </summary>
        public static bool TryDefineInputs(AFAnalysisRuleVariableDefinitions analysisRuleVariableDefinitions, AFVariableMap variableMap, int sourceInputValuesCount, out AFAnalysisException exception)
        {
            exception = null;
            AFVariableMappingData variableMappingData = null;

            if (variableMap.TryGetMapping(SourceString, out variableMappingData))
            {
                AFAnalysisRuleInputDefinition sourceInputDefinition = null;
                
                try
                {
                    // First tries a source input that requests sourceInputValuesCount values; if
                    // that throws for any reason, it falls back to a plain value input without a
                    // count range.
                    sourceInputDefinition = CreateSourceInputDefinitionUnsafe(variableMappingData, sourceInputValuesCount);
                }
                catch
                {
                    sourceInputDefinition = AFAnalysisRuleInputDefinition.CreateInputWithMapping(
                        variableMappingData, 
                        AFAnalysisInputType.Value, 
                        SQCConfigStringParser.SanitizeToken(variableMappingData.MappedPath), null, false);
                }
                
                analysisRuleVariableDefinitions.Inputs.Insert(0, sourceInputDefinition);
            }
            else
            {
                exception = SQCErrorSupport.CreateError(SQCError.SourceInputIsNotConfigured);
                return false;
            }

            if (variableMap.TryGetMapping(UpperControlLimitString, out variableMappingData))
            {
                // Control limits are read as snapshot inputs, while the source is read as a value
                // input.
                var uclInputDefinition = AFAnalysisRuleInputDefinition.CreateInputWithMapping(
                    variableMappingData, 
                    AFAnalysisInputType.Snapshot, 
                    SQCConfigStringParser.SanitizeToken(variableMappingData.MappedPath), null, false);

                analysisRuleVariableDefinitions.Inputs.Insert(1, uclInputDefinition);
            }
            else
            {
                exception = SQCErrorSupport.CreateError(SQCError.UCLInputIsNotConfigured);
                return false;
            }

            if (variableMap.TryGetMapping(ControlLimitString, out variableMappingData))
            {
                var clInputDefinition = AFAnalysisRuleInputDefinition.CreateInputWithMapping(
                    variableMappingData,
                    AFAnalysisInputType.Snapshot,
                    SQCConfigStringParser.SanitizeToken(variableMappingData.MappedPath), null, false);

                analysisRuleVariableDefinitions.Inputs.Insert(2, clInputDefinition);
            }
            else
            {
                exception = SQCErrorSupport.CreateError(SQCError.CLInputIsNotConfigured);
                return false;
            }

            if (variableMap.TryGetMapping(LowerControlLimitString, out variableMappingData))
            {
                var lclInputDefinition = AFAnalysisRuleInputDefinition.CreateInputWithMapping(
                    variableMappingData,
                    AFAnalysisInputType.Snapshot,
                    SQCConfigStringParser.SanitizeToken(variableMappingData.MappedPath), null, false);

                analysisRuleVariableDefinitions.Inputs.Insert(3, lclInputDefinition);
            }
            else
            {
                exception = SQCErrorSupport.CreateError(SQCError.LCLInputIsNotConfigured);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the whole collection by reference, so later changes to the passed object also
        /// show up here; the cached string is marked stale.
        /// </summary>
        public void SetPatternTests(PatternTests patterns)
        {
            _patternTests = patterns;

            SetDirty();
        }

        /// <summary>
        /// For a test not in the collection, returns the X of a fresh default instance, so callers
        /// get a default instead of a failed lookup.
        /// </summary>
        public int GetXForPattern(string testName)
        {
            PatternTest patternTest;
            if (GetPatternTests.TryGetValue(testName, out patternTest))
            {
                return patternTest.X;
            }
            else
            {
                return PatternTests.GetPatternTestInstance(testName).X;
            }
        }

        /// <summary>
        /// Silently does nothing for a test name that is not in the collection; only an existing
        /// test is changed and the cache marked stale.
        /// </summary>
        public void SetXForPattern(string testName, int x)
        {
            PatternTest patternTest;
            if (GetPatternTests.TryGetValue(testName, out patternTest))
            {
                GetPatternTests[testName].X = x;
                SetDirty();
            }
        }

        public int GetYForPattern(string testName)
        {
            PatternTest patternTest;
            if (GetPatternTests.TryGetValue(testName, out patternTest))
            {
                return patternTest.Y;
            }
            else
            {
                return PatternTests.GetPatternTestInstance(testName).Y;
            }
        }

        public void SetYForPattern(string testName, int y)
        {
            PatternTest patternTest;
            if (GetPatternTests.TryGetValue(testName, out patternTest))
            {
                GetPatternTests[testName].Y = y;
                SetDirty();
            }
        }

        /// <summary>
        /// Same fallback as GetXForPattern: an unconfigured test reports the side of a default
        /// instance.
        /// </summary>
        public PatternTest.SideOfCenterLine GetSideForPattern(string testName)
        {
            PatternTest patternTest;
            if (GetPatternTests.TryGetValue(testName, out patternTest))
            {
                return patternTest.Side;
            }
            else
            {
                return PatternTests.GetPatternTestInstance(testName).Side;
            }
        }

        public void SetSideForPattern(string testName, PatternTest.SideOfCenterLine side)
        {
            PatternTest patternTest;
            if (GetPatternTests.TryGetValue(testName, out patternTest))
            {
                GetPatternTests[testName].Side = side;
                SetDirty();
            }
        }

        /// <summary>
        /// The event-frame part is appended after a ";" only for EventFrame output and only when
        /// the SQC part is non-empty; other output types return just the SQC part.
        /// </summary>
        public override string ToString()
        {
            string sqcSettingsString = SQCConfigStringParser.LoadConfigurationFromSQCSettings(this);

            if (OutputType == SQCOutputType.EventFrame)
            {
                if (!string.IsNullOrEmpty(sqcSettingsString))
                {
                    return sqcSettingsString + ";" + _eventFrameSettings.ToString();
                }
                return sqcSettingsString;
            }

            return sqcSettingsString;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Requests a single count range with sourceInputValuesCount as the count; this call may
        /// throw, which is why TryDefineInputs wraps it and falls back.
        /// </summary>
        private static AFAnalysisRuleInputDefinition CreateSourceInputDefinitionUnsafe(AFVariableMappingData variableMappingData, int sourceInputValuesCount)
        {
            return AFAnalysisRuleInputDefinition.CreateSingleInputWithMappingAndRanges(variableMappingData, 
                null,
                new AFInputCountData[] { new AFInputCountData(sourceInputValuesCount, 0, null) },
                AFAnalysisInputType.Value, 
                SQCConfigStringParser.SanitizeToken(variableMappingData.MappedPath), null, false);

        }
        
        /// <summary>
        /// Only drops the cached string; nothing is rebuilt until ConfigString is read.
        /// </summary>
        private void SetDirty()
        {
            _configString[0] = null;
        }

        private void LoadFromConfigString(string configString)
        {
            // Reset first so an exception part-way through leaves the settings not ready.
            _isReady = false;

            SQCConfigStringParser configParser = new SQCConfigStringParser(configString);

            ChartType newChartType;
            // Unknown or missing values fall back to defaults: Individuals chart, EventFrame
            // output, and ClearOnControlLimitChange true.
            if (System.Enum.TryParse<ChartType>(configParser.ChartType, out newChartType))
            {
                _chart = newChartType;
            }
            else
            {
                _chart = ChartType.Individuals;
            }
            
            SQCOutputType outputType;
            if (System.Enum.TryParse<SQCOutputType>(configParser.OutputType, out outputType))
            {
                _outputType = outputType;
            }
            else
            {
                _outputType = SQCOutputType.EventFrame;
            }

            // Event-frame settings are parsed only for EventFrame output; for other types they
            // keep whatever the constructor produced.
            if (OutputType == SQCOutputType.EventFrame)
            {
                _eventFrameSettings.LoadFromConfigString(configParser);
            }

            bool clearOnUpdate;
            if (bool.TryParse(configParser.ClearOnControlLimitChange, out clearOnUpdate)) 
            {
                _clearOnControlLimitChange = clearOnUpdate;
            }
            else
            {
                _clearOnControlLimitChange = true;
            }
            
            // Start from an empty collection so tests from an earlier load do not linger.
            _patternTests.ClearTests();

            foreach(var pair in configParser.PatternTests) 
            {
                PatternTest newTest = null;

                // A false value marks a disabled test: it is added as a default instance without
                // parsing X, Y or side, and an unknown name is skipped without an error.
                if (!pair.Value)
                {
                    newTest = PatternTests.GetPatternTestInstance(pair.Key);

                    if (newTest != null)
                    {
                        _patternTests.Add(newTest.Pattern, newTest);
                    }
                }
                else if (TryInitializeTest(pair.Key, configParser, out newTest))
                {
                    newTest.IsEnabled = true;

                    _patternTests.Add(newTest.Pattern, newTest);
                    // BufferMax ends as the largest Y among enabled tests; for example enabled
                    // tests with Y 3 and 8 give 8, assuming BufferMax starts lower.
                    _patternTests.BufferMax = System.Math.Max(newTest.Y, _patternTests.BufferMax);
                }
                else
                {
                    // A test that failed to initialise is still stored with whatever values it
                    // got, together with an error naming it.
                    if (newTest != null)
                    {
                        _patternTests.Add(newTest.Pattern, newTest);
                    }

                    _sqcConfigurationErrors.Add(SQCErrorSupport.CreateError(SQCError.CouldNotInitializePatternTest, AFAnalysisErrorSeverity.Error, pair.Key));
                } 
            }

            // Checked before the defaults are filled in, so only tests named in the config string
            // count here.
            if (_patternTests.Count <= 0)
            {
                _sqcConfigurationErrors.Add(SQCErrorSupport.CreateError(SQCError.CouldNotFindAnyValidPatternTest, AFAnalysisErrorSeverity.Error));
            }            

            string[] patterns = DefaultPatternTestOrder;
            // When the count differs from the seven defaults, every default name that is missing
            // is added as a default instance.
            if (_patternTests.Count != patterns.Length)
            {
                foreach (string pattern in patterns)
                {
                    PatternTest patternTest;
                    if (!_patternTests.TryGetValue(pattern, out patternTest))
                    {
                        _patternTests.Add(pattern, PatternTests.GetPatternTestInstance(pattern));
                    }
                }
            }
            
            _isReady = (_sqcConfigurationErrors.Count <= 0);

        }

        /// <summary>
        /// The local success flag is set to true on each failed step, and the method returns true
        /// only when an instance exists and no step failed. Every step still runs after a failure,
        /// so all problems with one test are recorded.
        /// </summary>
        private bool TryInitializeTest(string test, SQCConfigStringParser parser, out PatternTest outTest)
        {
            outTest = PatternTests.GetPatternTestInstance(test);
            bool success = false;

            if (outTest != null)
            {
                if (!TrySetTestX(outTest, parser))
                {
                    success = true;
                }

                // Only these four patterns read a side from the config string; the others keep
                // their instance default.
                if (AN.ANConfigStringParser.StringCompare(outTest.Pattern, Patterns.OutsideControl)
                    || AN.ANConfigStringParser.StringCompare(outTest.Pattern, Patterns.Outside1Sigma)
                    || AN.ANConfigStringParser.StringCompare(outTest.Pattern, Patterns.Outside2Sigma)
                    || AN.ANConfigStringParser.StringCompare(outTest.Pattern, Patterns.OneSideOfCenterLine))
                {
                    if (!TrySetTestSide(outTest, parser))
                    {
                        success = true;
                    }
                }

                if (!AN.ANConfigStringParser.StringCompare(outTest.Pattern, Patterns.Trend)) // Patterns.Trend does not have a "Y"
                {
                    if (!TrySetTestY(outTest, parser))
                    {
                        success = true;
                    }
                }
                else
                {
                    // For Trend, Y is derived from X: X = 6 gives Y = 7, and no Y text is parsed.
                    if (!TrySetTestY(outTest, parser, outTest.X + 1))
                    {
                        success = true;
                    }
                }

                if (!ValidTestConfiguration(outTest))
                {
                    success = true;
                }
            }

            return (outTest != null) && !success;
        }

        /// <summary>
        /// A null test adds an error with an empty name and fails. X greater than Y records an
        /// error, which later makes IsReady false. A negative X records an error and fails.
        /// </summary>
        private bool ValidTestConfiguration(PatternTest test)
        {
            if (test == null)
            {
                _sqcConfigurationErrors.Add(SQCErrorSupport.CreateError(SQCError.CouldNotInitializePatternTest, AFAnalysisErrorSeverity.Error, string.Empty));
                return false;
            }
            
            if (test.X > test.Y)
            {
                _sqcConfigurationErrors.Add(SQCErrorSupport.CreateError(SQCError.CouldNotInitializePatternTestXIsGreaterThanY, AFAnalysisErrorSeverity.Error, test.Pattern, test.X.ToString(), test.Y.ToString()));
            }

            if (test.X < 0)
            {
                _sqcConfigurationErrors.Add(SQCErrorSupport.CreateError(SQCError.CouldNotInitializePatternTestXIsLessThan0, AFAnalysisErrorSeverity.Error, test.Pattern, test.X.ToString()));
                return false;
            }


            return true;
        }

        /// <summary>
        /// A side text that does not parse as a SideOfCenterLine value records an error and leaves
        /// the test's side unchanged.
        /// </summary>
        private bool TrySetTestSide(PatternTest test, SQCConfigStringParser parser)
        {
            PatternTest.SideOfCenterLine result;
            if (System.Enum.TryParse(parser.SideStrings[test.Pattern], out result))
            {
                test.Side = result;
            }
            else
            {
                _sqcConfigurationErrors.Add(SQCErrorSupport.CreateError(SQCError.CouldNotInitializePatternTestSideIsIncompatible, AFAnalysisErrorSeverity.Error, test.Pattern));
                return false;
            }

            return true;
        }

        /// <summary>
        /// On a parse failure X is forced to 0 before the error is recorded, so the stored test
        /// never keeps an unparsed value.
        /// </summary>
        private bool TrySetTestX(PatternTest test, SQCConfigStringParser parser)
        {
            int TempX;
            if (int.TryParse(parser.XStrings[test.Pattern], out TempX))
            {
                test.X = TempX;
            }
            else
            {
                test.X = 0;
                _sqcConfigurationErrors.Add(SQCErrorSupport.CreateError(SQCError.CouldNotInitializePatternTestXIsIncompatible, AFAnalysisErrorSeverity.Error, test.Pattern));
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// int.MinValue marks that no Y was supplied, so Y is parsed from the config string; any
        /// other value is used as Y directly, as the Trend case does.
        /// </summary>
        private bool TrySetTestY(PatternTest test, SQCConfigStringParser parser, int givenY = int.MinValue)
        {
            if (givenY == int.MinValue)
            {
                int TempY;
                if (int.TryParse(parser.YStrings[test.Pattern], out TempY))
                {
                    test.Y = TempY;
                }
                else
                {
                    // As with X, a Y that cannot be parsed becomes 0 and an error naming the test
                    // is recorded.
                    test.Y = 0;
                    _sqcConfigurationErrors.Add(SQCErrorSupport.CreateError(SQCError.CouldNotInitializePatternTestYIsIncompatible, AFAnalysisErrorSeverity.Error, test.Pattern));
                    return false;
                }
            }
            else
            {
                test.Y = givenY;
            }
            
            return true;
        }
        #endregion
    }
}
