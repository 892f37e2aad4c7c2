/*
 * Stands in for a data reference that could not be built, keeping its name and either a
 * description or the exception that caused the failure. Every data-retrieval override returns the
 * same Bad-status error value, stamped at the requested time and wrapped in whatever shape that
 * method returns. Callers therefore get an error value instead of an exception. ConfigString is
 * stored and saved without being interpreted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset
{
    [Serializable]
    [DebuggerDisplay("AFDataReferenceStub {GetMyName()}: '{ToString()}'")]
    internal sealed class AFDataReferenceStub : AFDataReference
    {
        /// <summary>
        /// The description becomes the error text. It is logged at the ETW error level when that
        /// level is enabled.
        /// </summary>
        public AFDataReferenceStub(string name, string description) : base(name, description) //pass name up to allow auto create overrides
        {
            _description = description;
            if (AFETWTrace.IsErrorEnabled)
                AFETWTrace.WriteError(NonTranslatable.ETW_CreatingDataReferenceStub_Description, name, description);
        }
        
        /// <summary>
        /// ex must be non-null, because its Message is read for the base constructor. The exception
        /// is kept so that GetErrorValue can embed it in the returned values.
        /// </summary>
        public AFDataReferenceStub(string name, Exception ex) : base(name, ex.Message) //pass name up to allow auto create overrides
        {
            _description = ex.Message;
            _ex = ex;
            if (AFETWTrace.IsErrorEnabled)
                AFETWTrace.WriteError(ex, false, NonTranslatable.ETW_CreatingDataReferenceStub, name);
        }

        public override string ConfigString
        {
            [DebuggerStepThrough]
            get
            {
                return _configString;
            }

            // The setter stores the value and saves it as-is; nothing parses or validates it.
            set
            {
                _configString = value;
                SaveConfigChanges();
            }
        }

        public String ErrorDescription
        {
            [DebuggerStepThrough]
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// GetValue is the only data reference method advertised.
        /// </summary>
        public override AFDataReferenceMethod SupportedMethods
        {
            [DebuggerStepThrough]
            get
            {
                return AFDataReferenceMethod.GetValue;
            }
        }

        public override AFDataMethods SupportedDataMethods
        {
            get
            {
                return 
                    AFDataMethods.InterpolatedValue | 
                    AFDataMethods.InterpolatedValues |
                    AFDataMethods.InterpolatedValuesAtTimes |
                    AFDataMethods.RecordedValue |
                    AFDataMethods.RecordedValues |
                    AFDataMethods.RecordedValuesByCount |
                    AFDataMethods.PlotValues |
                    AFDataMethods.RecordedValuesAtTimes |
                    AFDataMethods.Summary | 
                    AFDataMethods.Summaries;
            }
        }

        /// <summary>
        /// GetValue has no time argument, so its error value is stamped AFTime.MinValue.
        /// </summary>
        public override AFValue GetValue(object context, object timeContext, AFAttributeList inputAttributes, AFValues inputValues)
        {
            return GetErrorValue(AFTime.MinValue);
        }

        public override AFValue RecordedValue(AFTime time, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues inputValues)
        {
            return GetErrorValue(time);
        }

        public override AFValue InterpolatedValue(AFTime time, AFAttributeList inputAttributes, AFValues inputValues)
        {
            return GetErrorValue(time);
        }

        /// <summary>
        /// The result is a single error value stamped at the range start. The filter, boundary,
        /// maxCount and input arguments are ignored.
        /// </summary>
        public override AFValues RecordedValues(AFTimeRange timeRange, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes,int maxCount = 0 )
        {
            return AFData.PackageValueInList(GetErrorValue(timeRange.StartTime));
        }

        public override AFValues RecordedValuesByCount(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes)
        {
            return AFData.PackageValueInList(GetErrorValue(startTime));
        }

        public override AFValues PlotValues(AFTimeRange timeRange, int intervals, AFAttributeList inputAttributes, AFValues[] inputValues, List<AFTime> inputTimes)
        {
            return AFData.PackageValueInList(GetErrorValue(timeRange.StartTime));
        }

        public override IDictionary<AFSummaryTypes, AFValues> Summaries(AFTimeRange timeRange, AFTimeSpan summaryDuration, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            // The error value is packaged under the requested summary types.
            return AFSummaryTypesHelper.PackageErrorValues(summaryType, GetErrorValue(timeRange.StartTime));
        }

        public override IDictionary<AFSummaryTypes, AFValue> Summary(AFTimeRange timeRange, AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFTimestampCalculation timeType)
        {
            return AFSummaryTypesHelper.PackageErrorValue(summaryType, GetErrorValue(timeRange.StartTime));
        }

        public override AFValues InterpolatedValuesByCount(AFTimeRange timeRange, int numberOfValues, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            return AFData.PackageValueInList(GetErrorValue(timeRange.StartTime));
        }

        public override AFValues InterpolatedValuesAtTimes(IList<AFTime> times, string filterExpression, bool includeFilteredValues, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            // At least one time is required, because the single error value is stamped at
            // times[0].
            return AFData.PackageValueInList(GetErrorValue(times[0]));
        }

        public override AFValues RecordedValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            // As with interpolated values, only the first requested time is used.
            return AFData.PackageValueInList(GetErrorValue(times[0]));
        }

        /// <summary>
        /// Both branches return a Bad value with no unit of measure. With a stored exception the
        /// value carries the exception object; otherwise it carries the Description text.
        /// </summary>
        private AFValue GetErrorValue(AFTime timestamp)
        {
            if (_ex != null)
            {   //this makes the attribute snapshot value bad
                return new AFValue(Attribute, _ex, timestamp, (UOM)null, AFValueStatus.Bad);
            }
            return new AFValue(Attribute, Description, timestamp, (UOM)null, AFValueStatus.Bad);
        }

        private string _configString;
        /// <summary>
        /// This is the text returned by ErrorDescription, taken from the description argument or
        /// from the exception message.
        /// </summary>
        private String _description;
        private Exception _ex;
    }
}
