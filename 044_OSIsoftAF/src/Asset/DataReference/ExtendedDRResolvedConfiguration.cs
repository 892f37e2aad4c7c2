/*
 * Turns the unit settings of an extended data reference configuration into a resolved unit, a rate
 * unit and a rate-conversion flag. Resolve looks up the configured unit name and lets ResolveUOM
 * swap in a count or seconds unit for count-based retrieval. It writes the chosen unit back into
 * the caller's configuration through the ref parameter, or resets the unit name to the default
 * when units are not valid.
 */
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UnitsOfMeasure;
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    internal class ExtendedDRResolvedConfiguration
    {
        public bool UseRateConversion { get; private set; }
        public UOM Uom { get; private set; }
        public UOM RateUom { get; private set; }

        /// <summary>
        /// The caller gets the rewritten configuration back through config and must carry that
        /// value forward, not the one it passed in.
        /// </summary>
        public static ExtendedDRResolvedConfiguration Resolve(IDataReference dataReference, bool isUomValid, ref ExtendedDRConfiguration config)
        {
            UOM uom;
            if (isUomValid)
            {
                AFObject owner = null;
                if ((!String.IsNullOrEmpty(config.UomName)))
                {
                    string q = config.UomName;
                    // A name wrapped in matching double or single quotes is looked up without
                    // them, so 'kg' finds kg; a lone quote character has length 1 and is looked up
                    // as is.
                    if (q.Length > 1 && q.StartsWith("\"", StringComparison.Ordinal) && q.EndsWith("\"", StringComparison.Ordinal))
                    {
                        owner = dataReference.PISystem.UOMDatabase.UOMs[q.Substring(1, q.Length - 2)];
                    }
                    else if (q.Length > 1 && q.StartsWith("'", StringComparison.Ordinal) && q.EndsWith("'", StringComparison.Ordinal))
                    {
                        owner = dataReference.PISystem.UOMDatabase.UOMs[q.Substring(1, q.Length - 2)];
                    }
                    else
                    {
                        owner = dataReference.PISystem.UOMDatabase.UOMs[q];
                    }
                }

                // owner stays null when no unit name is configured, so ResolveUOM then receives
                // null as the configured unit.
                uom = ResolveUOM(dataReference, config, (UOM)owner);
                config = config.WithUom(uom);
            }
            else
            {
                uom = null;
                config = config.WithUomName(ExtendedDRConfiguration.Default.UomName);
            }

            // The rate unit is resolved whether or not units are valid; rate conversion is on only
            // when a time unit was found and PIBaseDR accepts the range method and basis.
            var timeUom = PIPointHelper.GetTimeUOM(dataReference.PISystem, config.RateUomName);
            return new ExtendedDRResolvedConfiguration
            {
                Uom = uom,
                RateUom = timeUom,
                UseRateConversion = timeUom != null && PIBaseDR.ValidRateConversion(
                                                                            config.TimeRangeMethod,
                                                                            config.TimeRangeBasis),
            };
        }

        /// <summary>
        /// Only the Count range method can replace the configured unit. Event-weighted bases yield
        /// the unit named count and time-weighted bases the unit named s, provided that unit exists
        /// and no default unit is set or it has the same class as the default. The default comes
        /// from the template, or from the attribute when there is no template. Every other case
        /// returns configuredUOM unchanged.
        /// </summary>
        private static UOM ResolveUOM(IDataReference dataReference, ExtendedDRConfiguration config, UOM configuredUOM)
        {
            RangeRetrievalType timeMethod = config.TimeRangeMethod;
            if (timeMethod == RangeRetrievalType.Count)
            {
                UOM defUOM = (dataReference.Template != null) ? dataReference.Template.DefaultUOM : dataReference.Attribute.DefaultUOM;
                switch (config.TimeRangeBasis)
                {
                    case CalculationBasis.EventWeighted:
                    case CalculationBasis.EventWeightedExcludeMostRecentEvent:
                    case CalculationBasis.EventWeightedExcludeEarliestEvent:
                    case CalculationBasis.EventWeightedIncludeBothEnds:
                        PISystem pisys = dataReference.PISystem;
                        UOM uom = (pisys == null) ? null : pisys.UOMDatabase.UOMs["count"];
                        if ((uom == null) || ((defUOM != null) && (uom.Class != defUOM.Class)))
                        {
                            return configuredUOM;
                        }
                        else
                        {
                            return uom;
                        }
                    case CalculationBasis.TimeWeighted:
                    case CalculationBasis.TimeWeightedContinuous:
                    case CalculationBasis.TimeWeightedDiscrete:
                        pisys = dataReference.PISystem;
                        uom = (pisys == null) ? null : pisys.UOMDatabase.UOMs["s"];
                        if ((uom == null) || ((defUOM != null) && (uom.Class != defUOM.Class)))
                        {
                            return configuredUOM;
                        }
                        else
                        {
                            return uom;
                        }
                    default:
                        return configuredUOM;
                }
            }
            return configuredUOM;
        }
    }
}
