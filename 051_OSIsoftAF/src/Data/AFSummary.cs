/*
 * Turns a requested set of AF summary flags into the requests sent to PI and to data references,
 * then reshapes their answers into per-type dictionaries and picks a unit converter for each
 * summary. AFSummaryTypesHelper holds the requested flags. PISummariesType and
 * DataReferenceSummaries build the outgoing request; ConvertPISummaryResults or the two
 * ConvertDataReference methods map the replies back. TotalWithUOM is asked for as a Total and is
 * relabelled afterwards. AFSummaryValueConverter then chooses an IMeasurementConverter per type
 * from the attribute's units and calculation basis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Read-only wrapper around one requested AFSummaryTypes flag set. It implements the error
    /// packager for both dictionary shapes: single values and value lists.
    /// </summary>
    internal struct AFSummaryTypesHelper :
        IErrorValuePackager<IDictionary<AFSummaryTypes, AFValue>>,
        IErrorValuePackager<IDictionary<AFSummaryTypes, AFValues>>
    {
        // denotes all totals requested in AFSummaryTypes
        private const AFSummaryTypes AllTotals = AFSummaryTypes.Total | AFSummaryTypes.TotalWithUOM;

        /// <summary>
        /// Set once in the constructor; every property, conversion and packaging method below reads
        /// it.
        /// </summary>
        private readonly AFSummaryTypes _requestedSummaries;

        public AFSummaryTypesHelper(AFSummaryTypes summaryTypes)
        {
            _requestedSummaries = summaryTypes;
        }

        public AFSummaryTypes RequestedSummaries
        {
            get { return _requestedSummaries; }
        }

        /// <summary>
        /// Summary types required to packaged up to return to the user.
        /// TotalWithUOM returns Total summaries with UOM information
        /// </summary>
        public AFSummaryTypes DataReferenceSummaries
        {
            get
            {
                // Example: Average | TotalWithUOM becomes Average | Total, because the data
                // reference is asked for a plain Total that ConvertDataReferenceSummaryResults
                // later moves or copies into TotalWithUOM. A request without TotalWithUOM passes
                // through unchanged.
                if ((_requestedSummaries & AFSummaryTypes.TotalWithUOM) != AFSummaryTypes.None)
                {
                    AFSummaryTypes dataReferenceSummaries =
                        _requestedSummaries & ~AFSummaryTypes.TotalWithUOM;
                    return dataReferenceSummaries | AFSummaryTypes.Total;
                }
                return _requestedSummaries;
            }
        }

        /// <summary>
        /// Summary types to ask of PI
        /// </summary>
        public SummariesType PISummariesType
        {
            get
            {
                if (_requestedSummaries == AFSummaryTypes.None)
                    return SummariesType.All; // Need something, so use all (the default)

                if (_requestedSummaries == AFSummaryTypes.PercentGood)
                    return SummariesType.Count; // AF requests Count if only PercentGood is requested

                // Casts through int to carry the AF bits over to PI's flag enum, keeping only the
                // bits that PI's All value also contains, so bits PI does not know are dropped
                // here.
                SummariesType retVal = (SummariesType)((int)_requestedSummaries & (int)SummariesType.All);

                // Masking with AllTotals isolates the two total flags. Equality with TotalWithUOM
                // means it was requested without Total, so Total is added for PI to return a value
                // that can fill the TotalWithUOM slot.
                if ((RequestedSummaries & AllTotals) == AFSummaryTypes.TotalWithUOM)
                    retVal |= SummariesType.Total; // PI Total doesn't give any UOM info we need.

                return retVal;
            }
        }

        /// <summary>
        /// True only when every bit of summaryType is set, so passing a combined flag requires all
        /// of its parts to be requested.
        /// </summary>
        public bool IsSet(AFSummaryTypes summaryType)
        {
            return (_requestedSummaries & summaryType) == summaryType;
        }

        /// <summary>
        /// Groups the flat stream of PI results into one AFValues list per summary type, appending
        /// in arrival order. A tag-level error fills every requested output type with one shared
        /// one-element list and sets isTagLevelError, but the loop continues with later items. A
        /// result type not handled below throws ArgumentException.
        /// </summary>
        public Dictionary<AFSummaryTypes, AFValues> ConvertPISummaryResults(
            IEnumerable<PISummaryResultWrapper> inValues,
            out bool isTagLevelError)
        {
            isTagLevelError = false;

            // Request these summaries
            bool requestCount = IsSet(AFSummaryTypes.Count);
            bool requestTotal = IsSet(AFSummaryTypes.Total);
            bool requestTotalWithUom = IsSet(AFSummaryTypes.TotalWithUOM);

            // worry about begin and ending values/counts.
            bool receivedFirstSummary = true;
            AFSummaryTypes firstType = AFSummaryTypes.None;

            Dictionary<AFSummaryTypes, AFValues> results = new Dictionary<AFSummaryTypes, AFValues>();

            foreach (PISummaryResultWrapper piSummary in inValues)
            {
                if (piSummary.IsTagLevelError)
                {
                    // Creating a fake AFValue, where the first one is the bad one
                    AFValues badValues = AFData.PackageValueInList(piSummary.GetValue());
                    // Every output type receives the same list instance, and this assignment
                    // replaces any values already gathered for that type.
                    foreach (AFSummaryTypes type in OutputSummaryTypes)
                        results[type] = badValues;
                    isTagLevelError = true;
                }
                else
                {
                    if (receivedFirstSummary && IsSet(AFSummaryTypes.PercentGood))
                    {
                        firstType = piSummary.SummaryType;
                    }

                    // Only add percent good if this is the first type we recieved
                    if (firstType == piSummary.SummaryType)
                    {
                        // Example: for Average | Maximum | PercentGood with results arriving
                        // Average, Maximum, Average, Maximum, firstType is Average. PercentGood
                        // therefore gets one value per Average item, two in all, instead of one
                        // per result.
                        AddValue(results, AFSummaryTypes.PercentGood, piSummary.GetPercentGoodValue());
                    }

                    // Plain statistics are kept whenever PI sends them; only Count and Total are
                    // filtered by the request.
                    switch (piSummary.SummaryType)
                    {
                        case AFSummaryTypes.Average:
                        case AFSummaryTypes.Minimum:
                        case AFSummaryTypes.Maximum:
                        case AFSummaryTypes.Range:
                        case AFSummaryTypes.StdDev:
                        case AFSummaryTypes.PopulationStdDev:
                            AddValue(results, piSummary.SummaryType, piSummary.GetValue());
                            break;

                        case AFSummaryTypes.Count:
                            if (requestCount)
                            {
                                AddValue(results, AFSummaryTypes.Count, piSummary.GetValue());
                            }
                            break;

                        case AFSummaryTypes.Total:
                            if (requestTotal)
                            {
                                AddValue(results, AFSummaryTypes.Total, piSummary.GetValue());
                            }

                            // One PI Total can feed both the Total and the TotalWithUOM lists;
                            // GetValue is called separately for each.
                            if (requestTotalWithUom)
                            {
                                // They will not need to be converted (so no need to get new measurements)
                                AddValue(results, AFSummaryTypes.TotalWithUOM, piSummary.GetValue());
                            }
                            break;

                        default:
                            throw new ArgumentException(
                                OSIsoft.AF.Properties.Resources.ERR_UnexpectedSummaryTypeFromPI);
                    }
                }

                // Cleared after every item, error or not. If the first item is a tag-level error,
                // no later type is captured as the PercentGood reference.
                receivedFirstSummary = false;
            }

            return results;
        }

        /// <summary>
        /// Rewrites, in place, a single-value summary dictionary returned by a data reference that
        /// was asked for DataReferenceSummaries. When TotalWithUOM was requested, the dictionary
        /// must hold a Total entry. That value is either copied into a new TotalWithUOM entry, when
        /// Total was also requested, or moved out of Total into TotalWithUOM.
        /// </summary>
        public void ConvertDataReferenceSummaryResults(
            IDictionary<AFSummaryTypes, AFValue> valuesFromDataReference)
        {
            if ((_requestedSummaries & AFSummaryTypes.TotalWithUOM) != AFSummaryTypes.None)
            {
                // If TotalWithUOM, then DataReference would have returned a Total
                // The values are not converted for UOM, so we don't need to redo them
                AFValue totalWithUomValue = valuesFromDataReference[AFSummaryTypes.Total];

                if ((_requestedSummaries & AFSummaryTypes.Total) != AFSummaryTypes.None)
                {
                    // copy as a separate value
                    totalWithUomValue = new AFValue(totalWithUomValue.Timestamp, totalWithUomValue.Measurement, totalWithUomValue.Attribute);
                    // totalWithUomValue is already a clone of the AFValue from data reference - we preserve it's attribute to
                    //  help associate the summary with it's attribute
                }
                else
                {
                    // If only TotalWithUOM, then remove the Total
                    valuesFromDataReference.Remove(AFSummaryTypes.Total);
                }

                // Reached from both branches. Afterwards TotalWithUOM is present whenever it was
                // requested, and Total remains only if it was requested as well.
                valuesFromDataReference[AFSummaryTypes.TotalWithUOM] = totalWithUomValue;
            }
        }

        /// <summary>
        /// List counterpart of ConvertDataReferenceSummaryResults, following the same rules. When
        /// both totals are requested, it builds a new AFValues of equal capacity with the same
        /// attribute and one fresh AFValue per entry, so the two entries share neither the list nor
        /// its items.
        /// </summary>
        public void ConvertDataReferenceSummariesResults(
            IDictionary<AFSummaryTypes, AFValues> valuesFromDataReference)
        {
            if ((_requestedSummaries & AFSummaryTypes.TotalWithUOM) != AFSummaryTypes.None)
            {
                // If TotalWithUOM, then DataReference would have returned a Total
                // The values are not converted for UOM, so we don't need to redo them
                AFValues totalWithUomValues = valuesFromDataReference[AFSummaryTypes.Total];

                if ((_requestedSummaries & AFSummaryTypes.Total) != AFSummaryTypes.None)
                {
                    AFValues newTotalValues = new AFValues(totalWithUomValues.Count);
                    newTotalValues.SetAttribute(totalWithUomValues.Attribute, false);
                    foreach (AFValue totalWithUomValue in totalWithUomValues)
                        newTotalValues.Add(new AFValue(totalWithUomValue.Timestamp, totalWithUomValue.Measurement, totalWithUomValue.Attribute));

                    valuesFromDataReference[AFSummaryTypes.TotalWithUOM] = newTotalValues;
                }
                else
                {
                    // If only TotalWithUOM, then remove the Total
                    valuesFromDataReference.Remove(AFSummaryTypes.Total);
                    // With only TotalWithUOM requested, the original list is moved rather than
                    // copied, because no Total entry remains to share it.
                    valuesFromDataReference[AFSummaryTypes.TotalWithUOM] = totalWithUomValues;
                }
            }
        }

        /// <summary>
        /// Appends to the list for summaryType, creating and storing the list on first use. A type
        /// that never receives a value therefore has no key at all.
        /// </summary>
        private static void AddValue(Dictionary<AFSummaryTypes, AFValues> results,
            AFSummaryTypes summaryType, AFValue nextValue)
        {
            AFValues values;
            if (!results.TryGetValue(summaryType, out values))
            {
                values = new AFValues();
                results[summaryType] = values;
            }
            values.Add(nextValue);
        }

        public IEnumerable<AFSummaryTypes> OutputSummaryTypes
        {
            get { return GetIndividualSummaries(_requestedSummaries); }
        }

        /// <summary>
        /// Splits a flag set into single summary flags in a fixed order: Average, Count, Maximum,
        /// Minimum, PercentGood, PopulationStdDev, Range, StdDev, Total, TotalWithUOM. Each test
        /// checks for any shared bit. The sequence is lazy, so the checks rerun on every
        /// enumeration.
        /// </summary>
        public static IEnumerable<AFSummaryTypes> GetIndividualSummaries(AFSummaryTypes summaryTypes)
        {
            if ((summaryTypes & AFSummaryTypes.Average) != AFSummaryTypes.None)
                yield return AFSummaryTypes.Average;

            if ((summaryTypes & AFSummaryTypes.Count) != AFSummaryTypes.None)
                yield return AFSummaryTypes.Count;

            if ((summaryTypes & AFSummaryTypes.Maximum) != AFSummaryTypes.None)
                yield return AFSummaryTypes.Maximum;

            if ((summaryTypes & AFSummaryTypes.Minimum) != AFSummaryTypes.None)
                yield return AFSummaryTypes.Minimum;

            if ((summaryTypes & AFSummaryTypes.PercentGood) != AFSummaryTypes.None)
                yield return AFSummaryTypes.PercentGood;

            if ((summaryTypes & AFSummaryTypes.PopulationStdDev) != AFSummaryTypes.None)
                yield return AFSummaryTypes.PopulationStdDev;

            if ((summaryTypes & AFSummaryTypes.Range) != AFSummaryTypes.None)
                yield return AFSummaryTypes.Range;

            if ((summaryTypes & AFSummaryTypes.StdDev) != AFSummaryTypes.None)
                yield return AFSummaryTypes.StdDev;

            if ((summaryTypes & AFSummaryTypes.Total) != AFSummaryTypes.None)
                yield return AFSummaryTypes.Total;

            if ((summaryTypes & AFSummaryTypes.TotalWithUOM) != AFSummaryTypes.None)
                yield return AFSummaryTypes.TotalWithUOM;
        }

        /// <summary>
        /// Maps each individual requested type to the same bad AFValue instance. A request holding
        /// none of the listed flags yields an empty dictionary.
        /// </summary>
        public static IDictionary<AFSummaryTypes, AFValue> PackageErrorValue(AFSummaryTypes requestedSummaries, AFValue badValue)
        {
            Dictionary<AFSummaryTypes, AFValue> errors = new Dictionary<AFSummaryTypes, AFValue>();
            foreach (AFSummaryTypes individualSummary in GetIndividualSummaries(requestedSummaries))
                errors[individualSummary] = badValue;
            return errors;
        }

        public static IDictionary<AFSummaryTypes, AFValues> PackageErrorValues(AFSummaryTypes requestedSummaries, AFValue badValue)
        {
            // Wraps the single bad value in a one-element list through AFData.PackageValueInList;
            // the overload below then shares that one list across all types.
            return PackageErrorValues(requestedSummaries, AFData.PackageValueInList(badValue));
        }

        public static IDictionary<AFSummaryTypes, AFValues> PackageErrorValues(AFSummaryTypes requestedSummaries, AFValues badValues)
        {
            Dictionary<AFSummaryTypes, AFValues> errors = new Dictionary<AFSummaryTypes, AFValues>();
            foreach (AFSummaryTypes individualSummary in GetIndividualSummaries(requestedSummaries))
                errors[individualSummary] = badValues;
            return errors;
        }

        /// <summary>
        /// The instance forms use the stored request. This one also satisfies the packager
        /// interface for the single-value dictionary shape.
        /// </summary>
        public IDictionary<AFSummaryTypes, AFValue> PackageErrorValue(AFValue value)
        {
            return PackageErrorValue(_requestedSummaries, value);
        }

        public IDictionary<AFSummaryTypes, AFValues> PackageErrorValues(AFValue value)
        {
            return PackageErrorValues(_requestedSummaries, value);
        }

        /// <summary>
        /// An explicit implementation is required because the public PackageErrorValue(AFValue)
        /// already has this signature but returns the single-value dictionary. Callers using the
        /// list-shaped packager interface land here and get value lists instead.
        /// </summary>
        IDictionary<AFSummaryTypes, AFValues> IErrorValuePackager<IDictionary<AFSummaryTypes, AFValues>>.PackageErrorValue(AFValue value)
        {
            return PackageErrorValues(_requestedSummaries, value);
        }
    }

    /// <summary>
    /// Fix AFSummary data returned from a data reference to include Attribute DefaultUOM
    /// </summary>
    internal sealed class AFSummaryValueConverter
    {
        /// <summary>
        /// May be null. Attribute lookups below use null-conditional access, and
        /// GetMeasurementConverter falls back to plain unit converters when no attribute is set.
        /// </summary>
        private readonly AFAttribute _attribute;
        /// <summary>
        /// True for the four event-weighted calculation bases. It selects the integer Count and the
        /// non-mapped Total and TotalWithUOM converters.
        /// </summary>
        private readonly bool _isEventWeighted;
        private readonly bool _valuesAlreadyConvertedForAttribute;
        /// <summary>
        /// Set only when a target UOM exists and the values still carry the data reference's units.
        /// A non-null _fromUom therefore always comes with a non-null _toUom.
        /// </summary>
        private readonly UOM _fromUom;
        private readonly UOM _toUom;
        private readonly UOMDatabase _uomDatabase;

        /// <summary>
        /// Picks the target unit in priority order: resultUOM, then the attribute's DefaultUOM,
        /// then the data reference's UOM. Example: with DefaultUOM set, values not yet converted
        /// and a data reference UOM present, _fromUom is the data reference UOM and _toUom is
        /// DefaultUOM, so results are converted. With neither resultUOM nor DefaultUOM, the data
        /// reference UOM becomes _toUom and _fromUom stays null, so units are only attached.
        /// </summary>
        public AFSummaryValueConverter(AFAttribute attribute, AFCalculationBasis calcBasis, bool valuesAlreadyConvertedForAttribute, UOM resultUOM = null)
        {
            _attribute = attribute;
            _isEventWeighted = (calcBasis == AFCalculationBasis.EventWeighted ||
                calcBasis == AFCalculationBasis.EventWeightedExcludeEarliestEvent ||
                calcBasis == AFCalculationBasis.EventWeightedExcludeMostRecentEvent ||
                calcBasis == AFCalculationBasis.EventWeightedIncludeBothEnds);
            _valuesAlreadyConvertedForAttribute = valuesAlreadyConvertedForAttribute;

            _toUom = resultUOM ?? _attribute?.DefaultUOM;
            if (_toUom == null)
            {
                _toUom = _attribute?.DataReference?.UOM;
            }
            else if (!_valuesAlreadyConvertedForAttribute)
            {
                _fromUom = _attribute?.DataReference?.UOM;
            }

            // Used to look up the count, s and % units. It prefers the attribute's PI system,
            // falls back to the target UOM's own database, and stays null if neither is available.
            _uomDatabase = _attribute?.PISystem?.UOMDatabase ?? _toUom?.Database;
        }

        /// <summary>
        /// Returns a converter matched to how each summary type relates to the source units. Any
        /// value other than the single flags listed, including a combined flag, throws
        /// ArgumentException.
        /// </summary>
        public IMeasurementConverter GetMeasurementConverter(AFSummaryTypes summaryType)
        {
            switch (summaryType)
            {
                case AFSummaryTypes.Minimum:
                case AFSummaryTypes.Maximum:
                    // With an attribute, Minimum and Maximum go through
                    // ApplyAttributeConfiguration, which also converts them to the attribute's
                    // value type, not just its unit.
                    if (_attribute != null)
                    {
                        return new ApplyAttributeConfiguration(_attribute?.Type, _fromUom, _toUom);
                    }
                    else
                    {
                        return GetDoubleValueWithUnits();
                    }

                case AFSummaryTypes.Count:
                    // Event-weighted Count becomes an integer in the count unit. If no unit
                    // database was found, the unit is left null.
                    if (_isEventWeighted)
                    {
                        return new IntValueWithUnits(_uomDatabase?.UOMs["count"]);
                    }
                    else
                    {
                        // Expecting this to be a number of seconds
                        return new DoubleValueWithUnits(_uomDatabase?.UOMs["s"]);
                    }

                case AFSummaryTypes.Average:
                    return GetDoubleValueWithUnits();

                case AFSummaryTypes.PercentGood:
                    return new DoubleValueWithUnits(_uomDatabase?.UOMs["%"]);

                case AFSummaryTypes.Range:
                case AFSummaryTypes.StdDev:
                case AFSummaryTypes.PopulationStdDev:

                    // Both sides switch to their delta equivalents. _toUom cannot be null here,
                    // because _fromUom is only ever set alongside it.
                    if (_fromUom != null)
                    {
                        return new DoubleValueWithUnitConversion(_fromUom.DeltaUOMEquivalent(), _toUom.DeltaUOMEquivalent());
                    }
                    else
                    {
                        return new DoubleValueWithUnits(_toUom?.DeltaUOMEquivalent());
                    }

                case AFSummaryTypes.Total:

                    // The non-event-weighted Total goes through the Total converter using the
                    // target UOM's mapping. Total asks it for the day-based integral unit;
                    // TotalWithUOM lets the mapping build the result.
                    if (!_isEventWeighted)
                    {
                        return new Total(_fromUom, _toUom?.UomMapping, true);
                    }
                    else
                    {
                        return GetDoubleValueWithUnits();
                    }

                case AFSummaryTypes.TotalWithUOM:
                    if (!_isEventWeighted)
                    {
                        return new Total(_fromUom, _toUom?.UomMapping, false);
                    }
                    else
                    {
                        return GetDoubleValueWithUnits();
                    }

                default:
                    throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_InvalidSummaryType);
            }
        }

        /// <summary>
        /// Three cases. With no units known, it returns the shared DoNothing. With only a target,
        /// it attaches the target unit to the double value without converting. With a source unit,
        /// it converts from that unit to the target.
        /// </summary>
        private IMeasurementConverter GetDoubleValueWithUnits()
        {
            if (_fromUom == null)
            {
                if (_toUom == null)
                    return DoNothing.Instance;
                else
                    return new DoubleValueWithUnits(_toUom);
            }
            else
            {
                return new DoubleValueWithUnitConversion(_fromUom, _toUom);
            }
        }

        /// <summary>
        /// Stateless singleton with a private constructor; returns the same measurement object
        /// unchanged.
        /// </summary>
        private sealed class DoNothing : IMeasurementConverter
        {
            private DoNothing()
            {}
            public readonly static IMeasurementConverter Instance = new DoNothing();

            public AFMeasurement Convert(AFMeasurement measurement)
            {
                return measurement;
            }
        }

        private sealed class IntValueWithUnits : IMeasurementConverter
        {
            private readonly OSIsoft.AF.UnitsOfMeasure.UOM _uom;

            public IntValueWithUnits(OSIsoft.AF.UnitsOfMeasure.UOM uom)
            {
                _uom = uom;
            }

            /// <summary>
            /// Rebuilds the measurement as an integer carrying _uom, keeping status and additional
            /// info. Any earlier unit is replaced, not converted.
            /// </summary>
            public AFMeasurement Convert(AFMeasurement measurement)
            {
                return AFMeasurementFactory.Create(measurement.GetIntValue(), _uom, measurement.Status, measurement.AdditionalInfo);
            }
        }

        private sealed class DoubleValueWithUnits : IMeasurementConverter
        {
            private readonly OSIsoft.AF.UnitsOfMeasure.UOM _uom;

            public DoubleValueWithUnits(OSIsoft.AF.UnitsOfMeasure.UOM uom)
            {
                _uom = uom;
            }

            public AFMeasurement Convert(AFMeasurement measurement)
            {
                // Rebuilds the measurement as a double carrying _uom. Any earlier unit is
                // replaced, not converted.
                return AFMeasurementFactory.Create(measurement.GetDoubleValue(), _uom, measurement.Status, measurement.AdditionalInfo);
            }
        }

        private sealed class DoubleValueWithUnitConversion : IMeasurementConverter
        {
            private readonly OSIsoft.AF.UnitsOfMeasure.UOM _fromUom;
            private readonly OSIsoft.AF.UnitsOfMeasure.UOM _toUom;

            public DoubleValueWithUnitConversion(OSIsoft.AF.UnitsOfMeasure.UOM fromUom, OSIsoft.AF.UnitsOfMeasure.UOM toUom)
            {
                _fromUom = fromUom;
                _toUom = toUom;
            }

            public AFMeasurement Convert(AFMeasurement measurement)
            {
                // A unitless measurement that holds a value and supports units is first labelled
                // with _fromUom, giving ConvertToUOM a source unit. A measurement that already
                // carries a unit converts from its own unit instead.
                if (measurement.UOM == null && !measurement.IsValueNull && measurement.SupportsUOM)
                {
                    measurement = measurement.CloneWith(_fromUom, true);
                }
                return measurement.ConvertToUOM(_toUom, true, false);
            }
        }

        private sealed class ApplyAttributeConfiguration : IMeasurementConverter
        {
            private readonly Type _type;
            private readonly OSIsoft.AF.UnitsOfMeasure.UOM _fromUom;
            private readonly OSIsoft.AF.UnitsOfMeasure.UOM _toUom;

            public ApplyAttributeConfiguration(Type type, OSIsoft.AF.UnitsOfMeasure.UOM fromUom, OSIsoft.AF.UnitsOfMeasure.UOM toUom)
            {
                _type = type;
                _fromUom = fromUom;
                _toUom = toUom;
            }

            public AFMeasurement Convert(AFMeasurement measurement)
            {
                // Applies the same labelling as DoubleValueWithUnitConversion, but skips it when
                // no source unit is known. Type and unit conversion then runs only when
                // NeedsConversion reports a difference, and it uses the current culture.
                if (_fromUom != null && measurement.UOM == null && !measurement.IsValueNull && measurement.SupportsUOM)
                {
                    measurement = measurement.CloneWith(_fromUom, true);
                }
                if (measurement.NeedsConversion(_type, null, _toUom))
                {
                    measurement = AFValueConverter.ConvertTypeAndUom(measurement, _type, null, _toUom, System.Globalization.CultureInfo.CurrentCulture, _toUom != null);
                }

                return measurement;
            }
        }

        private sealed class Total : IMeasurementConverter
        {
            private readonly OSIsoft.AF.UnitsOfMeasure.UOM _fromUom;
            private readonly OSIsoft.AF.UnitsOfMeasure.IUomMapping _uomMapping;
            private readonly bool _onlyDayUnits;

            public Total(OSIsoft.AF.UnitsOfMeasure.UOM fromUom, OSIsoft.AF.UnitsOfMeasure.IUomMapping uomMapping, bool onlyDayUnits)
            {
                _fromUom = fromUom;
                _uomMapping = uomMapping;
                _onlyDayUnits = onlyDayUnits;
            }

            public AFMeasurement Convert(AFMeasurement measurement)
            {
                // Without a mapping, the total is returned untouched, units included.
                if (_uomMapping == null)
                {
                    return measurement;
                }
                if (_fromUom != null && measurement.UOM == null && !measurement.IsValueNull && measurement.SupportsUOM)
                {
                    measurement = measurement.CloneWith(_fromUom, true);
                }

                // Converts to the mapping's base Uom first, so the time-integral unit applied next
                // describes a value expressed in that unit.
                measurement = measurement.ConvertToUOM(_uomMapping.Uom, true, false);

                // For Total, the converted number is kept and only the day-based time-integral
                // unit is swapped in. For TotalWithUOM, the mapping builds a new measurement from
                // the double value, status and additional info.
                if (_onlyDayUnits)
                {
                    return measurement.CloneWith(_uomMapping.DayBasedTimeIntegralUOM, false);
                }
                else
                {
                    return _uomMapping.GetTimeIntegratedUom(measurement.GetDoubleValue(), measurement.Status, measurement.AdditionalInfo);
                }
            }
        }
    }

    /// <summary>
    /// Summary results keyed by type, plus the two settings that data reference summaries need
    /// alongside them.
    /// </summary>
    internal sealed class ClientSideSummary<T> : Dictionary<AFSummaryTypes, T>
    {
        /// <summary>
        /// The AFValues in this collection are all for this AFAttribute - Required for data reference summaries
        /// </summary>
        public bool IsAttributeUomConverted { get; set; }

        /// <summary>
        /// The results in this collection converted to this UOM - Required for data reference summaries
        /// </summary>
        public UOM ResultUOM { get; set; }
    }
}
