/*
 * Resolves a list data reference's configuration into a PI server and an ordered array of PI
 * points, one slot per '|'-separated entry in TagConfig. Resolve first settles the extended unit
 * settings through the base class, then the server, then the points. Twice along the way it hands
 * any rewritten configuration back to the data reference with CompareExchangeConfiguration,
 * passing the configuration it started from. ResolvePIPoints looks points up by saved tag ID where
 * allowed and otherwise by name in one batch, then rebuilds the tag name and tag configuration
 * strings. UpdateDataType keeps the attribute's array type in step with the first point and the
 * range method.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Asset.DataReference
{
    internal sealed class PIPointListResolvedConfiguration : PIPointResolvedConfiguration
    {
        public PIPointListConfiguration PIPointListConfiguration { get; private set; }
        public IReadOnlyList<PIPoint> PointArray { get; private set; }
        /// <summary>
        /// Stays false when the data reference has no attribute, because then no points are
        /// resolved and PointArray stays null.
        /// </summary>
        public bool IsArrayFullyResolved { get; private set; }
        private PIPointListResolvedConfiguration(IDataReference dataReference)
            : base(dataReference)
        {
        }

        public static PIPointListResolvedConfiguration Resolve(IDataReference dataReference, PIPointListConfiguration config)
        {
            // initialConfig tracks the configuration last handed back, so each comparison below
            // publishes only changes made since the previous hand-back.
            PIPointListConfiguration initialConfig = config;
            PIPointListResolvedConfiguration instanceBeingCreated = new PIPointListResolvedConfiguration(dataReference);

            ExtendedDRConfiguration configAsExtendedDRConfig = config.ExtendedConfiguration;
            PIPointResolvedConfiguration.Resolve(
                instanceBeingCreated,
                dataReference,
                isUomValid: true,
                config: ref configAsExtendedDRConfig);
            config = (PIPointListConfiguration)config.WithExtendedConfiguration(configAsExtendedDRConfig);
            if (!object.ReferenceEquals(initialConfig, config))
            {
                dataReference.CompareExchangeConfiguration(initialConfig, config);
            }
            initialConfig = config;

            // Retrieve the PointList
            if (string.IsNullOrEmpty(config.TagConfig))
            {
                // A list with no tag entries cannot be resolved, so this fails before any server
                // lookup.
                throw new ApplicationException(AFBackwardCompatibility.Format(Properties.Resources.Culture, Properties.Resources.ERR_TagNamesNotSpecified, dataReference.Path));
            }

            string resolvedServerName;
            string resolvedServerId;
            bool pathIsFullyResolved;
            bool tagIdsAreInvalid;
            instanceBeingCreated.PIServer = PIPointHelper.ResolvePIServer(
                dataReference,
                config.ServerName,
                config.ServerId,
                out resolvedServerName,
                out resolvedServerId,
                out pathIsFullyResolved,
                out tagIdsAreInvalid);
            // When the server path was not fully resolved, the configuration takes the resolved
            // server name and ID. When it was fully resolved, or the saved tag IDs are flagged
            // invalid, ResolvePIPoints is told to ignore tag IDs.
            if (!pathIsFullyResolved)
            {
                config = (PIPointListConfiguration)config.WithServerNameAndId(resolvedServerName, resolvedServerId);
            }

            AFAttribute attribute = dataReference.Attribute;
            if (attribute != null)
            {
                // Split keeps empty entries, so 'A||B' gives three slots and the point array stays
                // aligned with the entries by position.
                string[] tagConfigArray = config.TagConfig.Split('|');
                string tagNames;
                string tagConfig;
                int undefinedTagCount;
                instanceBeingCreated.PointArray = ResolvePIPoints(
                    dataReference,
                    config,
                    instanceBeingCreated.PIServer,
                    ignoreTagIds: pathIsFullyResolved || tagIdsAreInvalid,
                    tagConfigArray: tagConfigArray,
                    tagNames: out tagNames,
                    tagConfig: out tagConfig,
                    undefinedTagCount: out undefinedTagCount);
                instanceBeingCreated.IsArrayFullyResolved = undefinedTagCount == 0;
                config = config.WithTagNamesAndConfig(tagNames: tagNames, tagConfig: tagConfig);
            }

            if (!object.ReferenceEquals(initialConfig, config))
            {
                dataReference.CompareExchangeConfiguration(initialConfig, config);
            }
            initialConfig = config;
            // Stored only after the last hand-back, so Configuration reflects every rewrite made
            // during resolution.
            instanceBeingCreated.PIPointListConfiguration = config;

            return instanceBeingCreated;
        }

        public override PIPointConfiguration Configuration => PIPointListConfiguration;

        public override UnitsOfMeasure.UOM UOM => ResolvedExtendedConfiguration.Uom;

        /// <summary>
        /// Returns whether the attribute's array elements are value types. A non-array type gets
        /// one chance to be corrected through UpdateDataTypeIfDirty; if it is still neither an
        /// array nor Object, resolution fails.
        /// </summary>
        public bool CheckIsAttributeTypeValueArray()
        {
            if (_dataReference.Attribute == null)
            {
                return false;
            }

            // if the type is not an array yet, update the data type and recheck it
            Type t = _dataReference.Attribute.Type;
            if (!t.IsArray)
            {
                UpdateDataTypeIfDirty(null);
                t = _dataReference.Attribute.Type;
                if(!t.IsArray && !t.Equals(typeof(Object)))
                {
                    throw new ApplicationException(AFBackwardCompatibility.Format(
                        Properties.Resources.Culture, Properties.Resources.ERR_MustBeArray, _dataReference.Path));
                }
            }

            // double[] gives true, string[] gives false, and an Object attribute gives false
            // because Object itself is not a value type.
            return t.IsArray ? t.GetElementType().IsValueType : t.IsValueType;
        }

        /// <summary>
        /// Nothing is changed unless at least one point is resolved and the first slot is filled; a
        /// null piPoint falls back to that first point.
        /// </summary>
        protected override void UpdateDataType(PIPoint piPoint)
        {
            if (PointArray == null || PointArray.Count <= 0
                || PointArray[0] == null)
            {
                return;
            }
            if (piPoint == null)
            {
                piPoint = PointArray[0];
            }
            if (piPoint == null)
            {
                return;
            }
            Type t = _dataReference.Attribute.Type;
            Type eType = PIBaseDR.GetTypeArrayFromPointType(piPoint.PointType);
            // Methods that return raw point values (NotSupported, Maximum, Minimum, StartTime,
            // Delta) take the array type of the point's own type. Every other method needs numeric
            // results and forces double[] unless the type is already a numeric array.
            switch (PIPointListConfiguration.TimeRangeMethod)
            {
                case RangeRetrievalType.NotSupported:
                case RangeRetrievalType.Maximum:
                case RangeRetrievalType.Minimum:
                case RangeRetrievalType.StartTime:
                case RangeRetrievalType.Delta:
                    if (eType != null && eType != t)
                    {
                        try
                        {
                            _dataReference.Attribute.Type = eType;
                        }
                        catch
                        {
                            // The attribute may be read-only, but we should entertain to set it anyway since setting attribute type should not be a hard requirement for successful data ingestion task.
                        }
                    }
                    break;
                default:
                    // Only set to double array if the type cannot be successfully converted to a double
                    bool perform = t != null && (t == typeof(Int16[])
                        || t == typeof(Int16[]) || t == typeof(Int32[]) || t == typeof(Int64[])
                        || t == typeof(Byte[])
                        || t == typeof(UInt16[]) || t == typeof(UInt32[]) || t == typeof(UInt64[])
                        || t == typeof(double[]) || t == typeof(float[]));
                    // Example: Int32[] is kept, while string[] or a null type becomes double[]. A
                    // failure to set the type is ignored.
                    if (!perform)
                    {
                        try
                        {
                            _dataReference.Attribute.Type = typeof(double[]);
                        }
                        catch
                        {
                            // The attribute may be read-only, but we should entertain to set it anyway since setting attribute type should not be a hard requirement for successful data ingestion task.
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills one slot per entry, leaving a slot null when its point is not found, and reports
        /// how many queried entries stayed undefined. It also returns the tag names and the tag
        /// configuration rebuilt from the entries.
        /// </summary>
        private static PIPoint[] ResolvePIPoints(
            IDataReference dataReference,
            PIPointListConfiguration config,
            PIServer piserver,
            bool ignoreTagIds,
            string[] tagConfigArray,
            out string tagNames,
            out string tagConfig,
            out int undefinedTagCount)
        {
            PIPoint[] points = new PIPoint[tagConfigArray.GetLength(0)];
            string[] queryNames = new string[tagConfigArray.GetLength(0)];
            IList<PIPoint> foundPoints;
            List<string> queryPoints = new List<string>();

            const char tagIdDelimiter = '?';
            undefinedTagCount = 0;

            for (int i = 0; i < tagConfigArray.GetLength(0); ++i)
            {
                // Lookups use the trimmed entry with parameters substituted, but the strings built
                // below come from the raw entries, so parameter placeholders survive into tagNames
                // and tagConfig.
                string path = dataReference.SubstituteParameters(null, tagConfigArray[i].Trim());
                int idIndex = path.IndexOf(tagIdDelimiter);
                int tagId = 0;
                PIPoint pt = null;
                // A '?' after at least one character separates a name from a tag ID. The ID is
                // used only when UseTagId is set, IDs are not ignored and it parses as a positive
                // integer; 'B?12' looks up point 12.
                if (idIndex > 0)
                {
                    string tagIdStr = path.Substring(idIndex + 1);
                    if (config.UseTagId && !ignoreTagIds && Int32.TryParse(tagIdStr, out tagId) && tagId > 0)
                    {
                        pt = PIPoint.FindPIPoint(piserver, tagId);
                    }
                }

                // Slots resolved by ID keep queryNames null, which the merge below uses to skip
                // them; every other slot is queued for the batch lookup by name.
                if (pt != null)
                {
                    points[i] = pt;
                }
                else if (idIndex > 0)
                {
                    queryNames[i] = path.Substring(0, idIndex);
                    queryPoints.Add(queryNames[i]);
                }
                else
                {
                    queryNames[i] = path;
                    queryPoints.Add(path);
                }
            }

            foundPoints = PIPoint.FindPIPoints(piserver, queryPoints, (string[])null);

            // When nothing is found, every queried name counts as undefined.
            if (foundPoints == null || foundPoints.Count == 0)
            {
                undefinedTagCount += queryPoints.Count;
            }
            // Using this loop to determine the tag names because it requires the loop above.
            int j = 0;

            // The merge walks the found points and the slots together, so it relies on found
            // points coming back in query order with unfound names left out. Trace: entries A,
            // B?12, C, with B found by ID and only C found by name. A does not match C, so it is
            // counted undefined. B's slot is skipped and C fills slot 2, leaving a count of 1.
            foreach (PIPoint id in foundPoints)
            {
                while (j < points.Length)
                {
                    if (queryNames[j] == null)
                    {
                        // Slot already resolved by id.
                        j++;
                    }
                    else if (string.Equals(queryNames[j], id.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        points[j] = id;
                        break;
                    }
                    else
                    {
                        points[j] = null;
                        ++undefinedTagCount;
                        j++;
                    }
                }
                // Moves past the slot just matched, so the next found point searches from the
                // following slot.
                j++;
            }

            // Queried slots after the last found point are undefined too.
            if (foundPoints != null && foundPoints.Count > 0)
            {
                // Named slots after the last match were not found, so each adds to the undefined
                // count.
                for (; j < points.Length; ++j)
                {
                    if (queryNames[j] != null)
                    {
                        ++undefinedTagCount;
                    }
                }
            }

            // put together tag names and tag configuration
            System.Text.StringBuilder sbTags = null;
            System.Text.StringBuilder sbTagConfig = null;
            // Split always yields at least one entry, so both builders are always created before
            // ToString.
            for (int i = 0; i < tagConfigArray.Length; ++i)
            {
                if (sbTags == null)
                {
                    sbTags = new System.Text.StringBuilder();
                    sbTagConfig = new System.Text.StringBuilder();
                }
                else
                {
                    sbTags.Append("|");
                    sbTagConfig.Append("|");
                }
                int tagIdIndex = tagConfigArray[i].IndexOf(tagIdDelimiter);
                if (tagIdIndex >= 0)
                {
                    // This strips the ID suffix in the caller's array as well, since
                    // tagConfigArray is modified in place.
                    tagConfigArray[i] = tagConfigArray[i].Substring(0, tagIdIndex);
                }
                sbTags.Append(tagConfigArray[i]);
                // With SaveIds, each resolved slot records its point ID; for example, 'A' found as
                // point 5 becomes 'A?5' in tagConfig but stays 'A' in tagNames.
                if (config.SaveIds && points[i] != null)
                {
                    sbTagConfig.Append(tagConfigArray[i]).Append(tagIdDelimiter).Append(points[i].ID.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    sbTagConfig.Append(tagConfigArray[i]);
                }
            }
            tagNames = sbTags.ToString();
            tagConfig = sbTagConfig.ToString();

            return points;
        }
    }
}
