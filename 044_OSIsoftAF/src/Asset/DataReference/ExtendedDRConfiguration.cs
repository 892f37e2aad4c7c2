/*
 * Holds one immutable set of retrieval settings for a data reference: unit name, rate unit name,
 * time method, time-range method, calculation basis, relative time string, minimum percent good
 * and case method. It also writes the non-default settings as text. Instances come from Create,
 * which returns the shared Default when the main inputs match it, or from the With* methods, which
 * pass a comparison and a setter to CloneImmutable instead of assigning fields on this instance.
 * ConfigurationType is derived on demand and cached until InvalidateCachedProperties clears it.
 * AppendConfiguration turns the values into ";Key=Value" pairs and skips each value that equals
 * its default.
 */
using System;
using System.Text;
using OSIsoft.AF.UnitsOfMeasure;
using Resx = OSIsoft.AF.Asset.DataReference.Properties.Resources;
using static OSIsoft.AF.AFBackwardCompatibility;

namespace OSIsoft.AF.Asset.DataReference 
{
    class ExtendedDRConfiguration : ImmutableConfiguration, IEquatable<ExtendedDRConfiguration>
    {
        private CalculationBasis _timeRangeBasis;
        private RangeRetrievalType _timeRangeMethod;
        private RetrievalType _timeMethod;
        private string _relativeTimeConfigString;
        private double _timeRangeMinPercentGood;
        /// <summary>
        /// Cache for ConfigurationType; null means it has not been computed yet or has been
        /// invalidated.
        /// </summary>
        private ConfigurationType? _configurationType;
        private CaseRetrievalType _caseMethod;

        public string UomName { get; private set; }
        public string RateUomName { get; private set; }

        public RetrievalType TimeMethod => _timeMethod;
        public RangeRetrievalType TimeRangeMethod => _timeRangeMethod;
        public CalculationBasis TimeRangeBasis => _timeRangeBasis;
        public string RelativeTimeConfigString => _relativeTimeConfigString;
        public double TimeRangeMinPercentGood => _timeRangeMinPercentGood;
        public CaseRetrievalType CaseMethod => _caseMethod;

        
        /// <summary>
        /// Create hands back this same Default instance for default-looking inputs, so
        /// AppendConfiguration can use this test to write nothing at all.
        /// </summary>
        public bool IsDefault => this == Default;
        public ConfigurationType ConfigurationType
        {
            get 
            {
                if (_configurationType.HasValue)
                {
                    return _configurationType.Value;
                }

                // Computed only from time method, range method and relative time string, so the
                // other settings never change the cached result.
                var configurationType = PIPointHelper.DetermineConfigurationType(_timeMethod, _timeRangeMethod, _relativeTimeConfigString);
                _configurationType = configurationType;
                return configurationType;
            }
        }

        /// <summary>
        /// Private, so this class builds instances only in Create and the Default initializer.
        /// </summary>
        private ExtendedDRConfiguration()
        {}

        protected override void InvalidateCachedProperties()
        {
            base.InvalidateCachedProperties();
            // Dropping the cache makes the next ConfigurationType read recompute from the current
            // fields.
            _configurationType = null;
        }

        public static ExtendedDRConfiguration Create(string uomName, string rateUomName, RetrievalType timeMethod, RangeRetrievalType timeRangeMethod, CalculationBasis timeRangeBasis, string relativeTimeConfigString, double timeRangeMinPercentGood, CaseRetrievalType caseMethod)
        {
            // For these range methods the caller's basis is replaced, so Create(…, Delta, any
            // basis, …) always stores TimeWeighted.
            if (timeRangeMethod == RangeRetrievalType.NotSupported
                || timeRangeMethod == RangeRetrievalType.Delta
                || timeRangeMethod == RangeRetrievalType.StartTime
                || timeRangeMethod == RangeRetrievalType.Minimum
                || timeRangeMethod == RangeRetrievalType.Maximum) 
            {
                timeRangeBasis = CalculationBasis.TimeWeighted;
            }

            // Only these five inputs are compared; rate unit, basis and percent good are not
            // consulted, so whatever was passed for them is not kept when Default is returned.
            if (string.IsNullOrEmpty(uomName) &&
                timeMethod == Default.TimeMethod &&
                timeRangeMethod == Default.TimeRangeMethod &&
                string.IsNullOrEmpty(relativeTimeConfigString) &&
                caseMethod == Default.CaseMethod)
            {
                return Default;
            }

            return new ExtendedDRConfiguration
            {
                UomName = uomName,
                RateUomName = rateUomName,
                _timeMethod = timeMethod,
                _timeRangeMethod = timeRangeMethod,
                _timeRangeBasis = timeRangeBasis,
                _relativeTimeConfigString = relativeTimeConfigString,
                _timeRangeMinPercentGood = timeRangeMinPercentGood,
                _caseMethod = caseMethod
            };
        }

        public ExtendedDRConfiguration WithRateUomName(string name)
        {
            // Rate unit names compare ignoring case, so "kg/h" against "KG/H" counts as no change.
            return this.CloneImmutable((c, v) => string.Equals(v, c.RateUomName, StringComparison.OrdinalIgnoreCase), (c, v) => c.RateUomName = v, name);
        }

        public ExtendedDRConfiguration WithTimeMethod(RetrievalType timeMethod)
        {
            return this.CloneImmutable((c, v) => c._timeMethod == v, (c, v) => c._timeMethod = v, timeMethod);
        }

        public ExtendedDRConfiguration WithTimeRangeMethod(RangeRetrievalType timeRangeMethod)
        {
            return this.CloneImmutable((c, v) => c._timeRangeMethod == v, (c, v) => c._timeRangeMethod = v, timeRangeMethod);
        }

        public ExtendedDRConfiguration WithTimeRangeBasis(CalculationBasis timeRangeBasis)
        {
            return this.CloneImmutable((c, v) => c._timeRangeBasis == v, (c,v) => c._timeRangeBasis = v, timeRangeBasis);
        }

        public ExtendedDRConfiguration WithRelativeTimeConfigString(string relativeTimeConfigString)
        {
            // Relative time strings compare ordinally, so a difference in case alone counts as a
            // change.
            return this.CloneImmutable((c, v) => string.Equals(v, c._relativeTimeConfigString, StringComparison.Ordinal), (c, v) => c._relativeTimeConfigString = v, relativeTimeConfigString);
        }

        public ExtendedDRConfiguration WithTimeRangeMinPercentGood(double timeRangeMinPercentGood)
        {
            // Exact double equality decides whether a new value counts as a change.
            return this.CloneImmutable((c, v) => c._timeRangeMinPercentGood == v, (c, v) => c._timeRangeMinPercentGood = v, timeRangeMinPercentGood);
        }

        public ExtendedDRConfiguration WithCaseMethod(IDataReference dataReference, CaseRetrievalType caseMethod)
        {
            // Returning early here means an unchanged case method is accepted even when the checks
            // below would reject it.
            if (_caseMethod == caseMethod)
            {
                return this;
            }

            // StartTime and EndTime case methods need a time method; dataReference is used only
            // for its Path in the error message.
            if (_timeMethod == RetrievalType.NotSupported &&
                (caseMethod == CaseRetrievalType.StartTime || caseMethod == CaseRetrievalType.EndTime))
            {
                throw new ArgumentException(Format(Resx.Culture, Resx.ERR_TimeMethodNeededForCaseMethodWithName, dataReference.Path, caseMethod.ToString()));
            }

            // A TimeRange case method needs a time-range method to be set.
            if (_timeRangeMethod == RangeRetrievalType.NotSupported && caseMethod == CaseRetrievalType.TimeRange)
            {
                throw new ArgumentException(Format(Resx.Culture, Resx.ERR_TimeRangeMethodNeededForCaseMethodWithName, dataReference.Path, caseMethod.ToString()));
            }

            // This overload takes no comparison because equality was already tested at the top of
            // the method.
            return this.CloneImmutable((c,v) => c._caseMethod = v, caseMethod);
        }

        public ExtendedDRConfiguration WithUomName(string uomName)
        {
            // Unlike the rate unit, the unit name compares case-sensitively.
            return this.CloneImmutable((c, v) => string.Equals(v, c.UomName, StringComparison.Ordinal), (c, v) => c.UomName = v, uomName);
        }

        public ExtendedDRConfiguration WithUom(UOM uom)
        {
            var serializedUom = GetSerializedUom(uom);

            // Comparing the serialized form avoids a clone when the unit would serialize to the
            // stored name.
            if (UomName == serializedUom)
            {
                return this;
            }

            return WithUomName(serializedUom);
        }

        /// <summary>
        /// Quotes the abbreviation so it can sit inside the configuration text: "%" becomes
        /// "\"%\"", and an abbreviation holding a double quote is wrapped in single quotes. A null
        /// unit gives Default.UomName, which is null.
        /// </summary>
        private static string GetSerializedUom(UOM uom)
        {
            if (uom != null)
            {
                // An abbreviation holding both ' and " takes this branch and is wrapped in double
                // quotes.
                if (uom.Abbreviation.IndexOf('%') >= 0 ||
                    uom.Abbreviation.IndexOf('\'') >= 0) 
                {
                    return '"' + uom.Abbreviation + '"';
                }
                else if (uom.Abbreviation.IndexOf("\"", StringComparison.Ordinal) >= 0)
                {
                    return '\'' + uom.Abbreviation + '\'';
                }
                else
                {
                    return uom.Abbreviation;
                }
            }

            return Default.UomName;
        }

        public void AppendConfiguration(StringBuilder configBuilder) 
        {
            // The shared default writes nothing, so the caller's builder is left untouched.
            if (IsDefault) 
            {
                return;
            }

            var timeMethod  = _timeMethod;
            var timeRangeMethod = _timeRangeMethod;
            var caseMethod = _caseMethod;

            // Only output the property if it's not AUTOMATIC
            if (timeMethod != RetrievalType.Automatic) 
            {
                configBuilder.AppendFormat(
                    ";TimeMethod={0}",
                    Enum.GetName(timeMethod.GetType(), timeMethod));
            }
            // A relative time is written only when a time method is in use and the string is
            // neither null nor empty.
            if (!string.IsNullOrEmpty(_relativeTimeConfigString) && timeMethod != RetrievalType.NotSupported)
            {
                configBuilder.AppendFormat(";RelativeTime={0}", _relativeTimeConfigString);
            }
            // Range settings below are written only when a time-range method is in use.
            if (timeRangeMethod != RangeRetrievalType.NotSupported)
            {
                configBuilder.AppendFormat(
                    ";TimeRangeMethod={0}",
                    Enum.GetName(timeRangeMethod.GetType(), timeRangeMethod));
            }
            // TimeRangeBasis is written only when it differs from TimeWeighted, its default.
            if (timeRangeMethod != RangeRetrievalType.NotSupported && timeRangeMethod != RangeRetrievalType.NotSupported && _timeRangeBasis != CalculationBasis.TimeWeighted)
            {
                configBuilder.AppendFormat(
                    ";TimeRangeBasis={0}",
                    Enum.GetName(_timeRangeBasis.GetType(), _timeRangeBasis));
            }
            // 80 is the default and is skipped. AppendFormat without a format provider uses the
            // current culture, so 75.5 may be written as "75,5".
            if (timeRangeMethod != RangeRetrievalType.NotSupported && _timeRangeMinPercentGood != 80d)
            {
                configBuilder.AppendFormat(";TimeRangeMinPercentGood={0}", _timeRangeMinPercentGood);
            }

            // Only output the property if it's not AUTOMATIC
            if (caseMethod != CaseRetrievalType.Automatic) 
            {
                configBuilder.AppendFormat(
                    ";CaseMethod={0}",
                    Enum.GetName(caseMethod.GetType(), caseMethod));
            }

            // UOM is written last. RateUomName is never written here.
            if (!string.IsNullOrEmpty(UomName)) 
            {
                configBuilder.AppendFormat(";UOM={0}", UomName);
            }
        }

        public bool Equals(ExtendedDRConfiguration other)
        {
            // Equality is whatever == gives for this type; no field-by-field comparison is done
            // here.
            return this == other;
        }

        /// <summary>
        /// The reference values that Create, IsDefault and AppendConfiguration compare against: no
        /// unit, automatic time and case methods, no range method, TimeWeighted basis, empty
        /// relative time and 80 percent good.
        /// </summary>
        public static readonly ExtendedDRConfiguration Default = new ExtendedDRConfiguration
        {
            UomName = null,
            RateUomName = null,
            _timeMethod = RetrievalType.Automatic,
            _timeRangeMethod = RangeRetrievalType.NotSupported,
            _timeRangeBasis = CalculationBasis.TimeWeighted,
            _relativeTimeConfigString = String.Empty,
            _timeRangeMinPercentGood = 80d,
            _caseMethod = CaseRetrievalType.Automatic
        };
        
    }
}
