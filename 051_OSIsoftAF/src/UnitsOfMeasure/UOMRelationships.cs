using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;


namespace OSIsoft.AF.UnitsOfMeasure
{
    internal partial class UOMRelationships
    {
        /// <summary>   Time unit of measure class name.    </summary>
        internal const string TimeUOMClassName = "Time";

        /// <summary>   Convenience name for day time factor. </summary>
        private const int DayBasedTimeFactorIndex = 3;

        /// <summary>   Tolerance when comparing floating point time factors multiplied by each other.    </summary>
        private const double Tolerance = 1E-11;

        /// <summary>   Reference to the UOM database.  </summary>
        private readonly UOMDatabase _database;

        /// <summary>   The database revision number when these relationships were loaded.    </summary>
        private readonly int _databaseRevisionNumber;

        /// <summary>   The modify date of the database when it was checked out by the current user.    </summary>
        private readonly AFTime _checkedOutDatabaseModifiedDate;

        /// <summary>   List of warnings that have been attached to various objects.    </summary>
        private readonly List<KeyValuePair<AFObject, UOMWarning>> _warnings;

        /// <summary>   UOMs lookup for class that measures the Time.  </summary>
        private readonly Dictionary<UOM, IUomMapping> _uomMappings;

        /// <summary>   UOM classes vs dimensions.    </summary>
        private readonly Dictionary<UOMClass, Dimensions> _dimensionsForClass;

        /// <summary>   Uom dimensions vs classes.  </summary>
        private readonly Dictionary<Dimensions, List<UOMClass>> _classesForDimensions;

        /// <summary>
        /// Gets the time factor for days.
        /// </summary>
        internal static double DayBasedTimeFactor
        {
            // Index 3 of TimeFactors is 86400, the number of seconds in a day, so this returns
            // 86400.
            get { return TimeFactors[DayBasedTimeFactorIndex]; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UOMRelationships" /> class.
        /// </summary>
        /// <param name="uomDatabase">  The uom database. </param>
        public UOMRelationships(UOMDatabase uomDatabase)
        {
            // Every later member reads _database, so a null here would only fail later and far
            // from its cause.
            if (uomDatabase == null)
                throw new ArgumentNullException("uomDatabase");

            _database = uomDatabase;

            // The revision number and modify date are captured before the maps are built; IsValid
            // compares against these snapshots to decide whether the maps are stale.
            var transaction = _database.AFTransactable;
            _databaseRevisionNumber = transaction.RevisionNumber;
            _checkedOutDatabaseModifiedDate = transaction.ModifyDate;

            // All five lookups are built once here and never rebuilt; a changed catalogue needs a
            // new instance.
            LoadUoms(_database, out _uomMappings, out _warnings, out _dimensionsForClass, out _classesForDimensions);
        }

        /// <summary>
        /// Determines if this object is still valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                var transaction = _database.AFTransactable;
                // A revision change always invalidates. When the database is checked out to the
                // current user, local edits do not change the revision, so the modify date is
                // compared as well.
                return (_databaseRevisionNumber == transaction.RevisionNumber) &&
                       ((transaction.CheckOutInfo == null) ||
                        !transaction.CheckOutInfo.IsCheckedOutToMe ||
                        (_checkedOutDatabaseModifiedDate == transaction.ModifyDate));
            }
        }

        /// <summary>
        /// Gets a list of warnings that resulted from loading the database.
        /// </summary>
        /// <param name="cultureInfo">  Information describing the culture.   </param>
        /// <returns>   The warnings.   </returns>
        public System.Collections.Generic.IEnumerable<KeyValuePair<AFObject, string>> GetWarnings(CultureInfo cultureInfo = null)
        {
            if (_warnings == null)
                return Enumerable.Empty<KeyValuePair<AFObject, string>>();

            // The text is resolved lazily on each enumeration, so the culture lookup runs every
            // time the result is enumerated.
            return _warnings.Select(w => new KeyValuePair<AFObject, string>(w.Key, GetWarningString(w.Value, cultureInfo)));
        }

        /// <summary>
        /// Gets the warning mapped to the the UOM.
        /// </summary>
        /// <param name="warning">      The warning.    </param>
        /// <param name="cultureInfo">  Information describing the culture.   </param>
        /// <returns>   The warning.   </returns>
        private static string GetWarningString(UOMWarning warning, CultureInfo cultureInfo)
        {
            // A null culture falls back to the calling thread's current culture.
            cultureInfo = cultureInfo ?? CultureInfo.CurrentCulture;
            // The key is built with the invariant culture so the enum name always yields the same
            // resource key, for example "ERR_UOMWarning_NoTimeUomClassDefined".
            var resourceKey = string.Format(System.Globalization.CultureInfo.InvariantCulture, "ERR_UOMWarning_{0}", warning.ToString());
            var warningString = Properties.Resources.ResourceManager.GetString(resourceKey, cultureInfo);

            // With no resource for the key, the bare enum name is returned so a warning is never
            // null.
            if (warningString == null)
                warningString = warning.ToString();

            return warningString;
        }

        /// <summary>
        /// Gets the UOM mapping for the input UOM.
        /// </summary>
        /// <param name="inputUom">  The input Uom string. </param>
        public IUomMapping GetUomMapping(UOM inputUom)
        {
            // Every UOM in the database gets an entry when loading, so a miss means the UOM came
            // from elsewhere or was added after loading; the indexer then throws
            // KeyNotFoundException.
            return _uomMappings[inputUom];
        }

        /// <summary>
        /// Multiplies the two UOMs.
        /// </summary>
        /// <param name="value">    The value.  </param>
        /// <param name="x">        The x.      </param>
        /// <param name="y">        The y.      </param>
        public OSIsoft.AF.Data.Measurement.AFMeasurement Multiply(double value, UOM x, UOM y)
        {
            // Both classes must be present in the loaded catalogue; otherwise the indexer throws
            // KeyNotFoundException.
            var xDimensions = _dimensionsForClass[x.Class];
            var yDimensions = _dimensionsForClass[y.Class];

            var productDimensions = xDimensions * yDimensions;
            // Factors multiply along with dimensions; for example factors 2 and 3 give 6, and a
            // UOM with factor 6 within Tolerance is sought.
            var productFactor = x.Factor * y.Factor;
            List<UOMClass> classesForDimensions;

            if (_classesForDimensions.TryGetValue(productDimensions, out classesForDimensions))
            {
                UOM backupUom = null;

                foreach (var uomClass in classesForDimensions)
                {
                    // The canonical UOM of the first class with the product dimensions is kept as
                    // the fallback when no factor matches exactly.
                    backupUom = backupUom ?? uomClass.CanonicalUOM;

                    foreach (var uom in uomClass.UOMs)
                    {
                        if (Math.Abs(uom.Factor - productFactor) < Tolerance)
                        {
                            return OSIsoft.AF.Data.Measurement.AFMeasurementFactory.Create(value, uom, AFValueStatus.Good, null);
                        }
                    }
                }

                if (backupUom != null)
                {
                    // The value is rescaled into the fallback UOM; for example with product factor
                    // 6 and fallback factor 1 the value 5 becomes 30.
                    return OSIsoft.AF.Data.Measurement.AFMeasurementFactory.Create(value / backupUom.Factor * productFactor, backupUom, AFValueStatus.Good, null);
                }
            }

            // Reached only when no class has the product dimensions.
            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_NoUomClassForProduct, new object[] { x, y }));
        }

        /// <summary>
        /// Multiply two uoms together to get their product.
        /// </summary>
        /// <param name="x">    The x UOM.  </param>
        /// <param name="y">    The y UOM.  </param>
        /// <returns>
        /// The product UOM.
        /// </returns>
        public UOM Multiply(UOM x, UOM y)
        {
            // Unlike the overload that takes a value, this one has no canonical fallback: with no
            // exact factor match it returns null rather than throwing.
            var xDimensions = _dimensionsForClass[x.Class];
            var yDimensions = _dimensionsForClass[y.Class];

            var productDimensions = xDimensions * yDimensions;
            var productFactor = x.Factor * y.Factor;
            List<UOMClass> classesForDimensions;

            if (_classesForDimensions.TryGetValue(productDimensions, out classesForDimensions))
            {
                foreach (var uom in classesForDimensions.SelectMany(u => u.UOMs))
                {
                    if (Math.Abs(uom.Factor - productFactor) < Tolerance)
                    {
                        return uom;
                    }
                }
            }

            // Null means no UOM has the product dimensions with a factor within Tolerance.
            return null;
        }

        /// <summary>
        /// Loads UOM database relationships.
        /// </summary>
        /// <param name="uomDatabase">                  Database for UOM.   </param>
        /// <param name="timeIntegratedUomLookup">      [out] The time integrated UOM lookup.    </param>
        /// <param name="warnings">                     [out] The warnings.  </param>
        /// <param name="dimensionsForClass">           [out] The dimensions for each UOM class.    </param>
        /// <param name="classesForDimensions">         [out] The UOM classes for each set of dimensions.    </param>
        private static void LoadUoms(UOMDatabase uomDatabase, out Dictionary<UOM, IUomMapping> timeIntegratedUomLookup, out List<KeyValuePair<AFObject, UOMWarning>> warnings, out Dictionary<UOMClass, Dimensions> dimensionsForClass, out Dictionary<Dimensions, List<UOMClass>> classesForDimensions)
        {
            // Stays null unless a class named exactly "Time" is found.
            Dimensions timeDimensions = null;
            // Shared across all classes so that each base class gets one fixed position in every
            // Dimensions vector.
            var baseDimensions = new List<UOMClass>();

            // Get all dimensions 
            dimensionsForClass = new Dictionary<UOMClass, Dimensions>(uomDatabase.UOMClasses.Count);
            classesForDimensions = new Dictionary<Dimensions, List<UOMClass>>();

            warnings = new List<KeyValuePair<AFObject, UOMWarning>>();

            foreach (var uomClass in uomDatabase.UOMClasses)
            {
                // Classes are processed in database order; base-class indices are assigned in the
                // order they are first met.
                var dimensions = GetDimensionsFromClass(baseDimensions, uomClass);
                dimensionsForClass[uomClass] = dimensions;

                if (uomClass.Name == TimeUOMClassName)
                {
                    timeDimensions = dimensions;
                }

                List<UOMClass> classes;
                if (!classesForDimensions.TryGetValue(dimensions, out classes))
                {
                    classes = new List<UOMClass>();
                    classesForDimensions[dimensions] = classes;
                }

                // Report warning for multiple classes with the same dimension when
                // adding the first duplicate dimension
                if (classes.Count == 1)
                {
                    // When the second class joins a group, the first class is warned here, so it
                    // is only ever warned once.
                    warnings.Add(new KeyValuePair<AFObject, UOMWarning>(classes[0], UOMWarning.DuplicateUomClassWithSameDimensions));
                }

                // Report warning for multiple classes with the same dimensions for
                // all class after the first with the same dimension.
                classes.Add(uomClass);
                // After the Add, every class from the second onward is warned for itself.
                if (classes.Count > 1)
                {
                    warnings.Add(new KeyValuePair<AFObject, UOMWarning>(uomClass, UOMWarning.DuplicateUomClassWithSameDimensions));
                }
            }

            // Check if time integrals are applicable
            if (timeDimensions == null)
            {
                // No time class defined, add UOM to UOM mapping for all UOMs
                warnings.Add(new KeyValuePair<AFObject, UOMWarning>(uomDatabase, UOMWarning.NoTimeUomClassDefined));
                // Without a time class no integrals can be formed, so every UOM maps to an error.
                timeIntegratedUomLookup = BuildLookupForWarning(uomDatabase.UOMs, UOMWarning.NoTimeUomClassDefined);
            }
            else
            {
                int timeUomDimensionIndex;
                // Time must be exactly one base dimension to the power 1; anything else cannot
                // serve as the integration axis.
                if (!timeDimensions.TryGetSingleDimensionIndex(out timeUomDimensionIndex))
                {
                    // Invalid time class, add UOM to UOM mapping for all UOMs
                    warnings.Add(new KeyValuePair<AFObject, UOMWarning>(uomDatabase, UOMWarning.InvalidTimeUomClassDefined));
                    timeIntegratedUomLookup = BuildLookupForWarning(uomDatabase.UOMs, UOMWarning.InvalidTimeUomClassDefined);
                }
                else
                {
                    // Build time integral relationships
                    timeIntegratedUomLookup = new Dictionary<UOM, IUomMapping>(uomDatabase.UOMs.Count);
                    var submaps = new Dictionary<Dimensions, List<UOM>>();

                    // Assign errors for all unsupported UOMs and build dictionaries of each dimensionality without unsupported UOMs.
                    foreach (var dimension in classesForDimensions)
                    {
                        var submap = new List<UOM>();

                        foreach (var uom in dimension.Value.SelectMany(uomClass => uomClass.UOMs))
                        {
                            // An offset UOM's zero point is not zero, so multiplying by a time
                            // span gives no meaningful total.
                            if (uom.Offset != 0)
                            {
                                timeIntegratedUomLookup[uom] = new ErrorUomMapping(uom, UOMWarning.TimeIntegralsNotSupportedForOffsetUoms);
                                continue;
                            }

                            // A zero factor is treated as a formula UOM, and dividing by it in the
                            // factor ratio would fail.
                            if (uom.Factor == 0)
                            {
                                timeIntegratedUomLookup[uom] = new ErrorUomMapping(uom, UOMWarning.TimeIntegralsNotSupportedForFormulaUoms);
                                continue;
                            }

                            submap.Add(uom);
                        }

                        submaps[dimension.Key] = submap;
                    }

                    // Navigate each dimensionality in search of dimensional analogues to the base time class
                    foreach (var fromDimension in submaps)
                    {
                        // A rate times time gives its total; for example volume/time times time
                        // gives volume.
                        var toDimension = fromDimension.Key * timeDimensions;

                        List<UOM> toUoms;
                        if (submaps.TryGetValue(toDimension, out toUoms))
                        {
                            // Time class pairs exist: build a UOM mapping for each UOM of this dimensionality with a matching pair
                            foreach (var fromUom in fromDimension.Value)
                            {
                                // First, try to find a UOM with a matching factor and name suffix
                                // If no suitable UOM is found, fall back to the basic UOM in a UOM class that intersects with the dimensionality
                                var mapping = FindUomMappingByFactorAndName(fromUom, toUoms) ?? FindUomMappingDefault(fromUom, classesForDimensions[toDimension]);

                                timeIntegratedUomLookup[fromUom] = mapping;
                            }
                        }
                        else
                        {
                            // Time class pairs do not exist: all UOMs from this dimensionality are invalid time integrals
                            foreach (var fromUom in fromDimension.Value)
                            {
                                timeIntegratedUomLookup[fromUom] = new ErrorUomMapping(fromUom, UOMWarning.UomClassWithoutTimeIntegral);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps every UOM to the same error so lookups still succeed when integrals cannot be
        /// built; a duplicate UOM would make ToDictionary throw.
        /// </summary>
        private static Dictionary<UOM, IUomMapping> BuildLookupForWarning(IEnumerable<UOM> uoms, UOMWarning warning)
        {
            return uoms.ToDictionary(u => u, u => (IUomMapping)new ErrorUomMapping(u, warning));
        }

        /// <summary>
        /// Searches for the first UOM mapping with the same factor and name suffix.
        /// </summary>
        /// <param name="fromUom">          The source UOM. </param>
        /// <param name="candidateUoms">    The candidate UOMs.    </param>
        /// <returns>
        /// The found UOM mapping.
        /// </returns>
        private static IUomMapping FindUomMappingByFactorAndName(UOM fromUom, IEnumerable<UOM> candidateUoms)
        {
            // Search for the first UOM mapping with the same factor and name suffix.
            // Also checks for any UOM with the same factor, even if name suffix doesn't match.
            UOM exactNameMatch = null;
            // Once set, later exact-name candidates are ignored.
            bool foundExactMatch = false;
            // -1 lets any valid time factor beat the initial state.
            int exactMatchTimeFactorIndex = -1;

            UOM dayPartialMatch = null;

            foreach (var candidateUom in candidateUoms)
            {
                int timeFactorIndex;
                // Only candidates whose factor ratio to fromUom is exactly 1, 60, 3600 or 86400
                // are considered.
                if (TryGetValidTimeFactor(fromUom, candidateUom, out timeFactorIndex))
                {
                    if (!foundExactMatch && IsExactNameMatch(fromUom, candidateUom, timeFactorIndex))
                    {
                        // The candidate UOM has the same factor and an exact name match.
                        exactNameMatch = candidateUom;
                        exactMatchTimeFactorIndex = timeFactorIndex;

                        // A day-based exact match is the best result, so the search ends here.
                        if (timeFactorIndex == DayBasedTimeFactorIndex)
                        {
                            // Found an exact names match that is day based
                            dayPartialMatch = exactNameMatch;
                            break;
                        }

                        foundExactMatch = true;
                    }
                    else if (timeFactorIndex > exactMatchTimeFactorIndex ||
                             (timeFactorIndex == exactMatchTimeFactorIndex && IsPartialMatch(fromUom, candidateUom)))
                    {
                        // The candidate UOM has the same factor but a one has not been found
                        if (!foundExactMatch)
                        {
                            exactNameMatch = candidateUom;
                            exactMatchTimeFactorIndex = timeFactorIndex;
                        }

                        // The first day-based partial match is remembered as the day-based UOM
                        // even when the main target is finer.
                        if (timeFactorIndex == DayBasedTimeFactorIndex && dayPartialMatch == null)
                        {
                            // Found a day based partial name match, store in case we don't find a day based exact match
                            dayPartialMatch = candidateUom;
                        }
                    }
                }
            }

            if (exactNameMatch != null)
            {
                // The time factor for the chosen candidate is passed on; the day-based UOM may be
                // null.
                return new SingleUomMapping(fromUom, exactNameMatch, TimeFactors[exactMatchTimeFactorIndex], dayPartialMatch);
            }

            return null;
        }

        private static bool TryGetValidTimeFactor(UOM fromUom, UOM candidateUom, out int timeFactorIndex)
        {
            // This ratio is the number of seconds the rate is expressed per; for example to-factor
            // 3600 over from-factor 1 gives 3600, one hour.
            var secondBasedTotalConversionFactor = GetSecondBasedTotalConversionFactor(fromUom, candidateUom);
            for (var i = 0; i < TimeFactors.Length; i++)
            {
                if (IsEquivelent(secondBasedTotalConversionFactor, TimeFactors[i]))
                {
                    timeFactorIndex = i;
                    return true;
                }
            }

            // The 0 out value is meaningless when false is returned; callers must check the result
            // first.
            timeFactorIndex = 0;
            return false;
        }

        private static bool IsExactNameMatch(UOM fromUom, UOM toUom, int timeFactorIndex)
        {
            // The indexes of NameSuffixes and AbbreviationSuffixes line up with TimeFactors, so
            // the suffix is chosen by the matched factor.
            return IsNameMatch(fromUom.Name, toUom.Name, NameSuffixes[timeFactorIndex].Key) ||
                   IsNameMatch(fromUom.Abbreviation, toUom.Abbreviation, AbbreviationSuffixes[timeFactorIndex].Key);
        }

        private static bool IsNameMatch(string fromUom, string toUom, string rateSuffix)
        {
            // Only the length of the suffix is checked, not its text; for example "gallon per
            // hour" matches "gallon" because the lengths differ by the 9 characters of " per
            // hour".
            return fromUom.StartsWith(toUom, StringComparison.OrdinalIgnoreCase) && fromUom.Length == rateSuffix.Length + toUom.Length;
        }

        private static bool IsPartialMatch(UOM fromUom, UOM toUom)
        {
            // Prefix match in either direction, ignoring case.
            return fromUom.Name.StartsWith(toUom.Name, StringComparison.OrdinalIgnoreCase) ||
                   toUom.Name.StartsWith(fromUom.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Find the first time integral with the base factor in a UOM class with an intersecting dimensionality.
        /// </summary>
        /// <param name="fromUom">          The source UOM. </param>
        /// <param name="classes">          The candidate UOM classes. </param>
        /// <returns>
        /// The default UOM mapping.
        /// </returns>
        private static IUomMapping FindUomMappingDefault(UOM fromUom, IList<UOMClass> classes)
        {
            // classes is never empty here, since every list in classesForDimensions holds at least
            // one class.
            return new SingleUomMapping(
                fromUom,
                classes[0].CanonicalUOM,
                GetSecondBasedTotalConversionFactor(fromUom, classes[0].CanonicalUOM),
                null);
        }

        private static double GetSecondBasedTotalConversionFactor(UOM fromUom, UOM toUom)
        {
            // Relies on the caller having already rejected a zero fromUom.Factor.
            var conversionFactor = (toUom.Factor / fromUom.Factor);
            return conversionFactor;
        }

        private static bool IsEquivelent(double actual, double expected)
        {
            // A relative comparison, so the tolerance scales with the magnitude; expected must not
            // be zero, and TimeFactors never is.
            return Math.Abs((actual / expected) - 1) < Tolerance;
        }

        private static Dimensions GetDimensionsFromClass(List<UOMClass> baseDimensions, UOMClass uomClass)
        {
            var dimensions = new List<short>();

            if (uomClass.IsBaseClass)
            {
                // The receiving class is a base UOM class: add a UOM Class Power clause for itself,
                // 1st power of the receiving UOM Class
                var dimensionIndex = baseDimensions.IndexOf(uomClass);
                // A base class not yet seen is given the next free dimension slot.
                if (dimensionIndex < 0)
                {
                    dimensionIndex = baseDimensions.Count;
                    baseDimensions.Add(uomClass);
                }

                // Pads with zeros so the 1 lands at the index of this base class.
                while (dimensions.Count < dimensionIndex)
                {
                    dimensions.Add(0);
                }

                dimensions.Add(1);
            }
            else
            {
                foreach (var baseClass in uomClass.BaseClasses)
                {
                    var dimensionIndex = baseDimensions.IndexOf(baseClass.Class);
                    if (dimensionIndex < 0)
                    {
                        dimensionIndex = baseDimensions.Count;
                        baseDimensions.Add(baseClass.Class);
                    }

                    // Uses <= so the slot at dimensionIndex exists before it is assigned.
                    while (dimensions.Count <= dimensionIndex)
                    {
                        dimensions.Add(0);
                    }

                    // A base class listed twice keeps only its last power.
                    dimensions[dimensionIndex] = baseClass.Power;
                }
            }

            return new Dimensions(dimensions);
        }
    }
}
