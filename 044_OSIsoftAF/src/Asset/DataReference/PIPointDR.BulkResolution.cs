using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Data Reference to a PI Point
    /// </summary>
    public partial class PIPointDR : PIBaseDR
    {
        /// <summary>
        /// Resolve a tag by attempting to find the PI Point on the given server.
        /// </summary>
        /// <param name="piserver">The PI server to search for the PI point.</param>
        /// <param name="strTagConfig">The tag name to look up.</param>
        /// <returns>The PI point that was found.</returns>
        private PIPoint ResolveTagString(PIServer piserver, string strTagConfig)
        {
            int count;

            // Alias-form strings are rejected here rather than looked up as a tag name.
            if (TryParsePIAlias(strTagConfig, out count))
            {
                // This method should never be reached with a PI Alias. It is an error
                throw new NotSupportedException(AFBackwardCompatibility.Format(Properties.Resources.Culture, Properties.Resources.ERR_PIAliasFormatNotSupported, new object[] { strTagConfig }));
            }

            PIPoint piPoint;
            // TryFindPIPoint's return value is ignored; the null check below alone decides
            // failure.
            PIPoint.TryFindPIPoint(piserver, strTagConfig, out piPoint);

            if (piPoint == null)
            {
                throw new ApplicationException(AFBackwardCompatibility.Format(Properties.Resources.Culture, Properties.Resources.ERR_CannotRetrievePIPoint, new object[] { strTagConfig, Path }));
            }

            return piPoint;
        }

        private string ConvertFilter(PIServer server, string filter)
        {
            // Null or empty filters are returned as is and are never passed to the converter.
            if (String.IsNullOrEmpty(filter))
                return filter;

            return AFCalculation.ConvertFilterTarget(this.Attribute, server, filter);
        }

        private static readonly string[] DefaultPointAttributesToLoad = new string[] { "tag", "pointtype", "step", "future" };

        /// <summary>
        /// Tasks from this shared factory run at most 4 at a time across all instances.
        /// </summary>
        private static TaskFactory s_taskFactory = new TaskFactory(new PIServer.LimitedConcurrencyLevelTaskScheduler(4));

        /// <summary>
        /// A null value gives a null attribute instead of a NullReferenceException.
        /// </summary>
        private static readonly Func<AFValue, AFAttribute> UpdateValuesAttributeSelector = values => values?.Attribute;

        // Groups the values to update by the PI Server of their PI Point
        private static readonly PIPointHelper.PartitioningPointAction<AFValue, Dictionary<PIServer, IList<AFValue>>> UpdateValuesResultAction =
            (AFValue item, PIPoint piPoint, ref Dictionary<PIServer, IList<AFValue>> results) =>
            {
                PIServer server = piPoint.Server;
                IList<AFValue> serverValues;
                // The dictionary is created by the caller, and one list is created per server the
                // first time that server is seen. Values keep their input order within each
                // server's list.
                if (!results.TryGetValue(server, out serverValues))
                {
                    serverValues = new List<AFValue>();
                    results.Add(server, serverValues);
                }
                serverValues.Add(item);
            };

        private static readonly PIPointHelper.PartitioningErrorAction<AFValue, AFErrors<AFValue>> UpdateValuesErrorAction =
            (AFValue item, Exception error, ref AFErrors<AFValue> errors) =>
            {
                // The errors collection starts null and is created only on the first failure, so
                // callers can tell no errors occurred from a null result.
                if (errors == null)
                {
                    errors = new AFErrors<AFValue>();
                }
                errors.AddError(item, error);
            };

        private static readonly Func<AFValues, AFAttribute> ReplaceValuesAttributeSelector = values => values?.Attribute;

        // Groups the value collections to replace by the PI Server of their PI Point
        private static readonly PIPointHelper.PartitioningPointAction<AFValues, Dictionary<PIServer, IList<AFValues>>> ReplaceValuesResultAction =
            (AFValues item, PIPoint piPoint, ref Dictionary<PIServer, IList<AFValues>> results) =>
            {
                PIServer server = piPoint.Server;
                IList<AFValues> serverValues;
                if (!results.TryGetValue(server, out serverValues))
                {
                    serverValues = new List<AFValues>();
                    results.Add(server, serverValues);
                }
                serverValues.Add(item);
            };

        // Every value of a failed collection is reported with the same error
        private static readonly PIPointHelper.PartitioningErrorAction<AFValues, AFErrors<AFValue>> ReplaceValuesErrorAction =
            (AFValues item, Exception error, ref AFErrors<AFValue> errors) =>
            {
                // The collection is created only on the first failure; otherwise it stays null.
                if (errors == null)
                {
                    errors = new AFErrors<AFValue>();
                }
                foreach (AFValue value in item)
                {
                    errors.AddError(value, error);
                }
            };

        #region Internal Utility Classes

        // Simple wrapper around a list of PIPointList, since the PIPointList does not have an add method
        // Also, we don't have to go through the interface to add a PIPoint to the list, so no boxing occurs
        internal sealed class BulkPointResolveResult
        {
            public BulkPointResolveResult(int attributeCount)
            {
                _attributeCount = attributeCount;
                _piPoints = new List<OSIsoft.AF.PI.PIPoint>(_attributeCount);
            }

            // Used to extract all the native resolution information out of this result object
            public List<OSIsoft.AF.PI.PIPoint> ExtractFields(out List<int> indexMap, out Dictionary<int, Exception> errors)
            {
                indexMap = _attributeIndexMap;
                errors = _errors;

                return _piPoints;
            }

            // The index is the i value from the loop iterating attributes. The loop in this case is in the resolve step,
            // but it could just as easily been in the configuration step, when loading attributes and determining which
            // ones are PIPointDRs. This is also the loop that calls this method
            public void SetPoint(int index, OSIsoft.AF.PI.PIPoint point)
            {
                // A gap appears at the first attribute whose index no longer matches the point
                // count, after an earlier attribute recorded an error code instead of a point.
                // From then on every point needs an explicit map entry; the getter below backfills
                // ordinals for the points already added.
                if (index != _piPoints.Count)
                {
                    // The entry is the position the point is about to take in _piPoints, not the
                    // attribute index.
                    AttributeIndexMap.Add(_piPoints.Count);
                }
                _piPoints.Add(point);
            }

            public void UpdateDeferredPoint(int index, OSIsoft.AF.PI.PIPoint point)
            {
                // The map entry is either a real point position or a negative code from
                // PointErrorCodes.
                int pointIndex = MapPIPointIndex(index);
                // A deferred attribute holds no slot yet, so the point is appended and the map
                // entry is redirected to it.
                if (pointIndex == PointErrorCodes.DeferForNameResolution)
                {
                    AttributeIndexMap[index] = _piPoints.Count;
                    _piPoints.Add(point);
                }
                else
                {
                    // The attribute already owns a slot, so its point is overwritten in place and
                    // the list length is unchanged.
                    _piPoints[pointIndex] = point;
                }
            }
            
            /// <summary>
            /// This records only a negative code in the map, so the attribute has no point slot and
            /// no Errors entry. Forcing the map into existence keeps later point positions from
            /// being taken as ordinals.
            /// </summary>
            public void SetError(int index, int errorCode)
            {
                // No exception object - happens when deferred point wasn't added
                AttributeIndexMap.Add(errorCode);
            }

            /// <summary>
            /// Errors is keyed by attribute index, so a second error for the same index throws
            /// ArgumentException.
            /// </summary>
            public void SetError(int index, int errorCode, Exception error)
            {
                AttributeIndexMap.Add(errorCode);
                Errors.Add(index, error);
            }

            public void UpdateDeferredError(int index, int errorCode, Exception error)
            {
                // This overwrites the map entry, which may have been DeferForNameResolution. Any
                // slot already added for this attribute stays in _piPoints without a map entry.
                AttributeIndexMap[index] = errorCode;
                try
                {
                    // This could fail, but don't want to blow up in the attempt to report errors.
                    Errors.Add(index, error);
                }
                catch (ArgumentException)
                {
                }
            }
            
            public void Simplify()
            {
                // If the index map does not have an entry for every attribute and there are no errors, we can create
                // a sequential attribute map, avoiding the whole indexing layer.
                if (_attributeIndexMap != null &&
                    _piPoints.Count == _attributeCount &&
                    _attributeIndexMap.Count == _attributeCount &&
                    _errors == null)
                {
                    try
                    {
                        // attributeIndex points into piPoints, piPoints is only the successfully fetched PI Points
                        // We want the attributeIndex to point to the PI Point for that attribute, so we traverse the list,
                        // extracting the point for the attribute from the list and make an array out of it.
                        List<OSIsoft.AF.PI.PIPoint> tempPIPoints = new List<OSIsoft.AF.PI.PIPoint>(_attributeCount);
                        for (int i = 0; i < _attributeCount; ++i)
                        {
                            // A negative code left in the map would throw here and is caught
                            // below, leaving both lists untouched because the swap happens only
                            // after the loop.
                            tempPIPoints.Add(_piPoints[_attributeIndexMap[i]]);
                        }
                        _piPoints = tempPIPoints;
                        _attributeIndexMap = null;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // Failure to properly index the points - should not be possible if there's no errors, but just
                        // in case, simply leave the partitioned safe state that was created during the processing loop
                    }
                }
            }

            private bool CheckIndex(int index)
            {
                // Make sure we are in the correct mode for the index being added, ie either don't add indexes,
                // or do, if the index is in the correct sequence.
                return _attributeIndexMap == null || _attributeIndexMap.Count == index;
            }

            private int MapPIPointIndex(int attributeIndex)
            {
                // A null map means no gap or error has been recorded, so attribute i is point i.
                if (_attributeIndexMap == null)
                {
                    // in this mode, ordinals are assumed
                    return attributeIndex;
                }
                else
                {
                    return _attributeIndexMap[attributeIndex];
                }
            }

            /// <summary>
            /// The index map between the attributes and the _piPoint collection
            /// </summary>
            private List<int> AttributeIndexMap
            {
                get
                {
                    if (_attributeIndexMap == null)
                    {
                        _attributeIndexMap = new List<int>(_attributeCount);
                        // This backfills identity entries for the points already added in ordinal
                        // mode, so lazily switching to mapped mode keeps their positions.
                        for (int i = 0; i < _piPoints.Count; ++i)
                        {
                            _attributeIndexMap.Add(i);
                        }
                    }

                    return _attributeIndexMap;
                }
            }

            /// <summary>
            /// Error points are kept in a map, rather than parallel collections, as it will be relatively rare
            /// </summary>
            private Dictionary<int, Exception> Errors
            {
                get
                {
                    if (_errors == null)
                    {
                        _errors = new Dictionary<int, Exception>();
                    }
                    return _errors;
                }
            }

            private readonly int _attributeCount;
            private List<OSIsoft.AF.PI.PIPoint> _piPoints;
            private List<int> _attributeIndexMap;
            private Dictionary<int, Exception> _errors;
        }

        // This is a utility class used to partition between groups of attributes to be initialized in bulk
        // (bulk meaning having one PIPointList load all the attributes.)  It also has generalizable
        // logic to chunkify the batch should the maximum batch size be met
        private sealed class BulkPIPointsForInitialization
        {
            public void Add(int index, OSIsoft.AF.PI.PIPoint piPoint, SinglePIPointResolvedConfiguration resolvedConfig)
            {
                AttributeIndex.Add(index);
                InitializePointList.Add(piPoint);
                ConfigurationsToUpdate.Add(resolvedConfig);
            }

            /// <summary>
            /// Break the contents of this instance into (potentially) multiple instances based on the passed maximum.
            /// </summary>
            /// <param name="maxSize">The maximum number of attributes to have in each chunk</param>
            public IList<BulkPIPointsForInitialization> Chunkify(int maxSize)
            {
                // Returning this instance unsplit avoids copying when it already fits, including
                // when it is empty.
                if (this.AttributeIndex.Count <= maxSize)
                {
                    return new BulkPIPointsForInitialization[1] { this };
                }
                else // we have to chunk
                {
                    List<BulkPIPointsForInitialization> chunkedList = new List<BulkPIPointsForInitialization>();
                    BulkPIPointsForInitialization currentInitList = new BulkPIPointsForInitialization();
                    for (int i = 0; i < this.AttributeIndex.Count; ++i)
                    {
                        currentInitList.Add(this.AttributeIndex[i], this.InitializePointList[i], this.ConfigurationsToUpdate[i]);
                        // A new chunk is started only when more items remain, so there is never a
                        // trailing empty chunk. Example: with 5 items and a maxSize of 2, the
                        // chunks hold 2, 2 and 1.
                        if (currentInitList.AttributeIndex.Count >= maxSize && (i + 1) < this.AttributeIndex.Count)
                        {
                             chunkedList.Add(currentInitList);
                             currentInitList = new BulkPIPointsForInitialization();
                        }
                    }
                    chunkedList.Add(currentInitList);

                    return chunkedList;
                }
            }

            public void LoadAndUpdateConfiguration()
            {
                // only load what we need to create a reference - loading PI Points is potentially an expensive operation
                InitializePointList.LoadAttributes(DefaultPointAttributesToLoad);
                for (int i = 0; i < ConfigurationsToUpdate.Count; ++i)
                {
                    PIPoint piPoint = InitializePointList[i];
                    // On newer SDKs an unresolved point leaves its configuration untouched. Older
                    // SDKs set it regardless, whether resolved or not.
                    if (piPoint.IsResolved || !isAF275SDKOrGreater)
                    {
                        // LEGACY BEHAVIOR for AF SDK 2.7.4 and earlier
                        // Originally, new bulk-schedulable PIPointDRs would be unresolved if the PIPoint configuration
                        // was unresolved.
                        ConfigurationsToUpdate[i].SetResolvedPIPoint(piPoint, true);
                    }
                }
            }

            public List<int> AttributeIndex { get; } = new List<int>();

            public PIPointList InitializePointList { get; } = new PIPointList();

            public List<SinglePIPointResolvedConfiguration> ConfigurationsToUpdate { get; } = new List<SinglePIPointResolvedConfiguration>();
        }

        private sealed class BulkTagNamesToResolve
        {
            public void Add(int index, string tagName, SinglePIPointResolvedConfiguration resolvedConfig)
            {
                AttributeIndex.Add(index);
                TagNames.Add(tagName);
                ConfigurationsToUpdate.Add(resolvedConfig);
            }

            public List<int> AttributeIndex { get; } = new List<int>();

            public List<string> TagNames { get; } = new List<string>();

            public List<SinglePIPointResolvedConfiguration> ConfigurationsToUpdate { get; } = new List<SinglePIPointResolvedConfiguration>();
        }

        // Compares instances by reference identity, ignoring any Equals or GetHashCode overrides of the type
        private sealed class ReferenceEqualityComparer<T> : IEqualityComparer<T>
            where T : class // implicit reference check in ReferenceEquals, so we don't implode but get compiler error right away
        {
            public static readonly ReferenceEqualityComparer<T> Instance = new ReferenceEqualityComparer<T>();

            public bool Equals(T x, T y)
                => ReferenceEquals(x, y);

            public int GetHashCode(T obj)
                => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
        #endregion

        #region Point Error Codes
        /// <summary>
        /// The error codes that are used in BulkPointResolveResult.
        /// </summary>
        internal static class PointErrorCodes
        {
            /// <summary>
            /// The tag was not found when resolved by name.
            /// </summary>
            public const int TagNotFoundWhenResolvedByName = -1;

            /// <summary>
            /// This error code is set when there is a server or PI Point Tag configuration error.
            /// </summary>
            public const int ServerOrTagConfigurationError = -2;

            /// <summary>
            /// An unknown error occurred while resolving the PI Point.
            /// </summary>
            public const int InternalError = -3;

            /// <summary>
            /// This error code is set when the attribute in the index was not a PIPointDR.
            /// </summary>
            public const int AttributeNotPIPointDR = -5;

            /// <summary>
            /// The point was not resolved yet; its resolution is deferred to a later name resolution step.
            /// </summary>
            public const int DeferForNameResolution = -6;
        }
        #endregion
    }
}
