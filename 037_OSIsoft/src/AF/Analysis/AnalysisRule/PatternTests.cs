/*
 * Holds the SQC pattern tests and drives them. The class is a dictionary of PatternTest objects
 * plus a BufferMax size, while the rolling buffer and control limits live in the PatternTestsData
 * of the state's AnalysisSQC.PrivateData. Control limits are read from state inputs or
 * configuration attributes, converted to the private data's UOM when one is set, and stored only
 * when all three are good. AddToBuffer fills the buffer from history on first use, then appends
 * good, in-order events and trims it to BufferMax; Run and RunAll evaluate the enabled tests
 * against that buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AN;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal class PatternTests : Dictionary<string, PatternTest>
    {

        /// <summary>
        /// Largest number of values kept in the buffer; it is also the sample count requested when
        /// the buffer is first filled from history.
        /// </summary>
        private int _bufferMax;

        public PatternTests()
        {
        }

        public int BufferMax
        {
            get => _bufferMax;
            set
            {
                if (_bufferMax != value)
                {
                    _bufferMax = value;
                }
            }
        }



        /// <summary>
        /// Loads the limits from the configuration's resolved input attributes instead of a running
        /// state. A null configuration does nothing, and if any limit is missing or bad the stored
        /// limits stay as they were. PrivateData must be an AnalysisSQC.PrivateData; otherwise the
        /// cast gives null and the UOM lookup throws.
        /// </summary>
        public static void InitializeControlLimits(AFAnalysisRuleConfiguration analysisRuleConfiguration)
        {
            if (null == analysisRuleConfiguration)
            {
                return;
            }

            AFValue privateUcl = null;
            AFValue privateCl = null;
            AFValue privateLcl = null;

            GetLimitsFromConfiguration(analysisRuleConfiguration, out var configUcl, out var configCl, out var configLcl); // can be user choice values or non user defaults
            AnalysisSQC.PrivateData privateData = analysisRuleConfiguration.PrivateData as AnalysisSQC.PrivateData;
            GetUomConvertedSQCValues(privateData, configUcl, configCl, configLcl, out privateUcl, out privateCl, out privateLcl);

            // denom, numer and hat receive the upper limit, center line and lower limit, in that
            // order.
            if (AllControlLimitsGood(privateUcl, privateCl, privateLcl, out var denom, out var numer, out var hat))
            {
                if (privateData.PatternTestsData.UCLValue != denom)
                {
                    privateData.PatternTestsData.UCLValue = denom;
                }

                if (privateData.PatternTestsData.CLValue != numer)
                {
                    privateData.PatternTestsData.CLValue = numer;
                }

                if (privateData.PatternTestsData.LCLValue != hat)
                {
                    privateData.PatternTestsData.LCLValue = hat;
                }

            }

        }


        /// <summary>
        /// Same flow as InitializeControlLimits, but reads the limits from the state's inputs and
        /// reports whether any stored limit changed. Returns true when all three limits were good
        /// and stored and false otherwise; it never returns null. Example: a stored UCL of null
        /// with an input of 10 counts as a change, while a stored 10 with an input of 10.0 does
        /// not.
        /// </summary>
        public static bool? TrySetControlLimits(IAFAnalysisRuleState state, out bool controlLimitsHaveChanged)
        {

            AFValue privateUcl = null;
            AFValue privateCl = null;
            AFValue privateLcl = null;


            controlLimitsHaveChanged = false;

            GetLimitsFromState(state, out var inputUcl, out var inputCl, out var inputLcl);
            var denom = 0.0;
            var numer = 0.0;
            var hat = 0.0;
            AnalysisSQC.PrivateData privateData = state.PrivateData as AnalysisSQC.PrivateData;
            GetUomConvertedSQCValues(privateData, inputUcl, inputCl, inputLcl, out privateUcl, out privateCl, out privateLcl);


            if (AllControlLimitsGood(privateUcl, privateCl, privateLcl, out denom, out numer, out hat))
            {

                if (privateData.PatternTestsData.UCLValue != denom) // NOTE: this is a double comparison
                {
                    privateData.PatternTestsData.UCLValue = denom;
                    controlLimitsHaveChanged = true;
                }

                if (privateData.PatternTestsData.CLValue != numer)
                {
                    privateData.PatternTestsData.CLValue = numer;
                    controlLimitsHaveChanged = true;
                }

                if (privateData.PatternTestsData.LCLValue != hat)
                {
                    privateData.PatternTestsData.LCLValue = hat;
                    controlLimitsHaveChanged = true;
                }

                return true;
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// Leaves IsBufferInitialized set, so the buffer then refills only from live events, not
        /// from history.
        /// </summary>
        public static void ClearBuffer(PatternTestsData data)
        {
            data.Buffer.Clear();
        }


        /// <summary>
        /// Get an instance of a PatternTest class that has the same name as the given string.
        /// </summary>
        /// <param name="test"></param>
        /// <returns></returns>
        public static PatternTest GetPatternTestInstance(string test)
        {
            // Names are matched in a fixed order and the first match wins; an unknown name yields
            // null.
            if (ANConfigStringParser.StringCompare(test, Patterns.OutsideControl))
            {
                return new OutsideControl();
            }
            if (ANConfigStringParser.StringCompare(test, Patterns.Outside1Sigma))
            {
                return new Outside1Sigma();
            }
            if (ANConfigStringParser.StringCompare(test, Patterns.Outside2Sigma))
            {
                return new Outside2Sigma();
            }
            if (ANConfigStringParser.StringCompare(test, Patterns.OneSideOfCenterLine))
            {
                return new OneSideOfCenterLine();
            }
            if (ANConfigStringParser.StringCompare(test, Patterns.Mixture))
            {
                return new Mixture();
            }
            if (ANConfigStringParser.StringCompare(test, Patterns.Stratification))
            {
                return new Stratification();
            }
            if (ANConfigStringParser.StringCompare(test, Patterns.Trend))
            {
                return new Trend();
            }
            return null;
        }

        /// <summary>
        /// Returns the Pattern of the first enabled test whose Run is true, in the order the
        /// dictionary yields its values; later tests are not run. If nothing matches, returns
        /// Patterns.Normal.
        /// </summary>
        public string Run(IAFAnalysisRuleState state)
        {
            AnalysisSQC.PrivateData privateData = state.PrivateData as AnalysisSQC.PrivateData;
            foreach (PatternTest test in this.Values)
            {
                if (test.IsEnabled)
                {
                    if (test.Run(privateData.PatternTestsData))
                    {
                        return test.Pattern;
                    }
                }
            }
            return Patterns.Normal;
        }

        public IDictionary<string, bool> RunAll(IAFAnalysisRuleState state)
        {
            AnalysisSQC.PrivateData privateData = state.PrivateData as AnalysisSQC.PrivateData;
            IDictionary<string, bool> tests = new Dictionary<string, bool>();
            foreach (PatternTest test in this.Values)
            {
                // A disabled test is not run and maps to false, because && stops at IsEnabled.
                // Tests with the same Pattern share one key, so the later result wins.
                tests[test.Pattern] = test.IsEnabled && test.Run(privateData.PatternTestsData);
            }

            return tests;
        }



        /// <summary>
        /// Adds the new event to the buffer, after checking whether or not it is new.
        /// This method also initializes the buffer.
        /// </summary>
        public bool AddToBuffer(IAFAnalysisRuleState state,
            AFValue newSourceEvent)
        {
            bool newEvent = false;
            AnalysisSQC.PrivateData privateData = state.PrivateData as AnalysisSQC.PrivateData;
            // The first call for a state fills the buffer from history up to this event's
            // timestamp. The event is neither checked with IsNew nor appended here, and the result
            // is true only if its status is good.
            if (!privateData.PatternTestsData.IsBufferInitialized)
            {
                InitializeBuffer(state, newSourceEvent);
                if (newSourceEvent.IsGood)
                {
                    newEvent = true;
                }
                else
                {
                    ANTrace.TraceDetail("Source event had bad status. Test skipped.");
                }
            }
            else
            {

                // Later events are appended only if IsNew accepts them and their status is good;
                // anything else leaves the buffer untouched and returns false.
                if (IsNew(privateData.PatternTestsData, newSourceEvent))
                {
                    if (newSourceEvent.IsGood)
                    {
                        privateData.PatternTestsData.Buffer.Add(newSourceEvent);
                        // One oldest value is dropped per add. With BufferMax 8 and 8 values, the
                        // add makes 9 and RemoveAt(0) brings the count back to 8.
                        if (privateData.PatternTestsData.Buffer.Count > BufferMax) // time to remove the oldest event
                        {
                            privateData.PatternTestsData.Buffer.RemoveAt(0);
                        }
                        newEvent = true;
                    }
                    else
                    {
                        ANTrace.TraceDetail("Source event had bad status. Test skipped.");
                    }
                }
                else
                {
                    ANTrace.TraceDetail("Source event was out-of-order. Test skipped.");
                }
            }


            return newEvent;
        }


        /// <summary>
        /// Removes every test and sets BufferMax to 0; buffers held in private data are not
        /// touched.
        /// </summary>
        public void ClearTests()
        {
            this.Clear();
            BufferMax = 0;
        }

        /// <summary>
        /// Accepts an event if the buffer is empty, if its timestamp is later than the newest
        /// buffered value, or if the timestamps match but the numeric values differ. Example: with
        /// the newest value 5 at time t, a new 6 at t is accepted, but 5 at t or anything earlier
        /// than t is not. A value that cannot be converted to double gives false.
        /// </summary>
        private static bool IsNew(PatternTestsData data, AFValue newSourceEvent)
        {
            if (data.Buffer.Count == 0)
            {
                return true;
            }

            AFValue lastSourceEvent = data.Buffer[data.Buffer.Count - 1];

            try
            {
                if (newSourceEvent.Timestamp > lastSourceEvent.Timestamp ||
                (newSourceEvent.Timestamp == lastSourceEvent.Timestamp &&
                   Convert.ToDouble(newSourceEvent.Value) !=
                   Convert.ToDouble(lastSourceEvent.Value))) // double comparison
                {
                    return true;
                }
            }
            catch(Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Each limit must be non-null with good status. Every bad limit is traced and leaves its
        /// output at 0.0, and all three are checked even after one fails. A conversion exception
        /// stops the checks and makes the result false.
        /// </summary>
        private static bool AllControlLimitsGood(AFValue upperLimit, AFValue centerLine, AFValue lowerLimit, out double upprLimit, out double centerLn, out double lwrLimit)
        {
            bool goodVals = true;
            upprLimit = 0.0;
            centerLn = 0.0;
            lwrLimit = 0.0;
            try
            {
                if (upperLimit != null && upperLimit.IsGood)
                {
                    upprLimit = Convert.ToDouble(upperLimit.Value);
                }
                else
                {
                    ANTrace.TraceError("Upper Control Limit status is bad.");
                    goodVals = false;
                }

                if (centerLine != null && centerLine.IsGood)
                {
                    centerLn = Convert.ToDouble(centerLine.Value);
                }
                else
                {
                    ANTrace.TraceError("CenterLine status is bad.");
                    goodVals = false;
                }

                if (lowerLimit != null && lowerLimit.IsGood)
                {
                    lwrLimit = Convert.ToDouble(lowerLimit.Value);
                }
                else
                {
                    ANTrace.TraceError("Lower Control Limit status is bad.");
                    goodVals = false;
                }
            }
            catch (Exception)
            {
                ANTrace.TraceError("One of the control limits is bad");
                goodVals = false;
            }
            return goodVals;
        }

        private static void GetLimitsFromState(IAFAnalysisRuleState state, out AFValue ucl, out AFValue cl, out AFValue lcl)
        {
            ucl = SQCInputs.GetInputValue(state, SQCInputs.SQCInputIndex.UCL);
            cl  = SQCInputs.GetInputValue(state, SQCInputs.SQCInputIndex.CL);
            lcl = SQCInputs.GetInputValue(state, SQCInputs.SQCInputIndex.LCL);
        }

        private static void GetLimitsFromConfiguration(AFAnalysisRuleConfiguration analysisRuleConfiguration, out AFValue ucl, out AFValue cl, out AFValue lcl)
        {
            // If an input's attribute is not an AFAttribute, ?. gives a null value, which
            // AllControlLimitsGood later treats as a bad limit.
            ucl = (analysisRuleConfiguration.ResolvedInputs[(int)SQCInputs.SQCInputIndex.UCL].Attribute as AFAttribute)?.GetValue();
            cl = (analysisRuleConfiguration.ResolvedInputs[(int)SQCInputs.SQCInputIndex.CL].Attribute as AFAttribute)?.GetValue();
            lcl = (analysisRuleConfiguration.ResolvedInputs[(int)SQCInputs.SQCInputIndex.LCL].Attribute as AFAttribute)?.GetValue();
        }

        /// <summary>
        /// With no target UOM the values pass through unchanged. If any conversion throws,
        /// including on a null value, all three fall back to their unconverted values, so the
        /// limits are never a mix of converted and unconverted.
        /// </summary>
        private static void GetUomConvertedSQCValues(AnalysisSQC.PrivateData privateData, AFValue tempUcl, AFValue tempCl, AFValue tempLcl, out AFValue ucl, out AFValue cl, out AFValue lcl)
        {
            UnitsOfMeasure.UOM outputUom = privateData.ConvertToUom;
            if (outputUom != null) //  only try to convert if the UOM is not null
            {
                try // UOM conversion can throw exceptions
                {
                    ucl = tempUcl.Convert(outputUom);
                    cl = tempCl.Convert(outputUom);
                    lcl = tempLcl.Convert(outputUom);
                }
                catch (Exception)
                {
                    ucl = tempUcl; // use the original AFValue
                    cl = tempCl;
                    lcl = tempLcl;

                }
            }
            else
            {
                ucl = tempUcl; // use the original AFValue
                cl = tempCl;
                lcl = tempLcl;
            }
        }

        /// <summary>
        /// Grabs sufficient historical data for each input such that all tests can be run.
        /// </summary>
        private void InitializeBuffer(IAFAnalysisRuleState state, AFValue lastSourceEvent)
        {
            AnalysisSQC.PrivateData privateData = state.PrivateData as AnalysisSQC.PrivateData;
            try
            {


                AFTime timestamp = lastSourceEvent.Timestamp;

                AFValues sourceValues = SQCInputs.GetSourceValues(state, timestamp, BufferMax); // because SQC needs all the sources at exact same timestamp need to use samples and remove any non-good inputs when computing

                for (int i = 0; i < sourceValues.Count; i++)  // add in reverse order to preserve new samples at the end
                {
                    if (sourceValues[i].IsGood) // don't add to buffer if not a good value
                    {
                        privateData.PatternTestsData.Buffer.Insert(0, sourceValues[i]);

                    }
                }
            }
            catch (Exception)
            {
                // nothing, the try block above uses exceptions as a form of logic. So just move on and let the buffer get populated as new events come in.
            }
            // Set even after a failure, so history is read at most once; any values inserted
            // before an exception stay in the buffer.
            privateData.PatternTestsData.IsBufferInitialized = true;
        }



    }
}
