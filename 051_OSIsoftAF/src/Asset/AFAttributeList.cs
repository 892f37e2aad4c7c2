using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using Q = OSIsoft.AF.Data.Query;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// A list of attributes, of any elements, whose data is read and written together. Reads go
    /// through the data access layer, which calls data references that can answer for many
    /// attributes at once (such as PI Points of one PI Data Archive) in one call per plug-in.
    /// </summary>
    public class AFAttributeList : AFCollectionList<AFAttribute>
    {
        /// <summary>
        /// How a value at a time is read: interpolated, or recorded with the retrieval mode of the
        /// same number in <see cref="AFRetrievalMode"/>.
        /// </summary>
        internal enum ListRetrievalMode
        {
            Auto = AFRetrievalMode.Auto,
            AtOrBefore = AFRetrievalMode.AtOrBefore,
            AtOrAfter = AFRetrievalMode.AtOrAfter,
            Exact = AFRetrievalMode.Exact,
            Before = AFRetrievalMode.Before,
            After = AFRetrievalMode.After,
            Interpolated = 16,
        }

        /// <summary>
        /// Creates an empty list.
        /// </summary>
        public AFAttributeList()
            : base(AFIdentity.AttributeList, AFIdentity.Attribute, AFCollectionType.NoAutoCheckOutUserDefined, parent: null)
        {
        }

        /// <summary>
        /// Creates a list of the attributes.
        /// </summary>
        public AFAttributeList(IEnumerable<AFAttribute> attributes)
            : base(AFIdentity.AttributeList, AFIdentity.Attribute, attributes, parent: null)
        {
        }

        /// <summary>
        /// Creates the list of the attributes a search of a database found, in the order found. The
        /// owners (elements, else event frames) are read in one call; attributes that no longer
        /// exist are left out.
        /// </summary>
        internal AFAttributeList(AFDatabase database, Service.dcAttributeID[] headers)
            : this()
        {
            if (database == null || headers == null || headers.Length == 0)
                return;

            PISystem system = database.PISystem;
            AFTime queryDate = database.QueryDate;
            var ownerIds = new List<Guid>();
            foreach (Service.dcAttributeID header in headers)
            {
                if (header != null && !ownerIds.Contains(header.ElementID))
                    ownerIds.Add(header.ElementID);
            }

            var owners = new Dictionary<Guid, AFBaseElement>();
            foreach (AFElement element in AFElement.LoadElements(system, ownerIds.ToArray(), queryDate))
            {
                if (element != null)
                    owners[element.ID] = element;
            }
            foreach (Guid id in ownerIds)
            {
                if (!owners.ContainsKey(id) &&
                    AFObject.FindObjectInDatabaseByID(database, AFIdentity.EventFrame, id, Guid.Empty, queryDate, false) is AFBaseElement eventFrame)
                    owners[id] = eventFrame;
            }

            foreach (Service.dcAttributeID header in headers)
            {
                if (header == null || !owners.TryGetValue(header.ElementID, out AFBaseElement owner))
                    continue;
                AFAttribute attribute = AFAttribute.FindAttribute(owner, header.ID);
                if (attribute != null)
                    Add(attribute);
            }
        }

        /// <summary>
        /// Gets the object that reads and writes the data of all the attributes at once.
        /// </summary>
        public AFListData Data
        {
            get { return new AFListData(this); }
        }

        #region Reading Values

        /// <summary>
        /// Gets the current value of each attribute, in list order.
        /// </summary>
        public AFValues GetValue()
        {
            return GetValues(Q.NoTimeContextQuery.ErrorAtNow);
        }

        /// <summary>
        /// Gets the value of each attribute at the time.
        /// </summary>
        public AFValues GetValue(AFTime time)
        {
            return GetValues(new Q.SingleTimeContextQuery(time));
        }

        /// <summary>
        /// Gets the value of each attribute for the time range.
        /// </summary>
        public AFValues GetValue(AFTimeRange timeRange)
        {
            return GetValues(new Q.TimeRangeContextQuery(timeRange));
        }

        /// <summary>
        /// Gets the value of each attribute in the context of the case.
        /// </summary>
        public AFValues GetValue(AFCase caseContext)
        {
            if (caseContext == null)
                throw new ArgumentNullException(nameof(caseContext));
            return GetValues(new Q.CaseContextQuery(caseContext));
        }

        /// <summary>
        /// Gets the value of each attribute in its own context (the time range of its event
        /// frame, otherwise the current value) with the data of a provider, such as the values of
        /// an event frame being captured.
        /// </summary>
        internal AFValues GetValue(AFDataProvider dataProvider)
        {
            AFAttribute[] attributes = ToArray();
            AFEventFrame eventFrame = attributes.Length > 0 ? attributes[0]?.Element as AFEventFrame : null;
            bool oneEventFrame = eventFrame != null && attributes.All(a => a != null && ReferenceEquals(a.Element, eventFrame));
            if (oneEventFrame || attributes.All(a => a == null || !(a.Element is AFEventFrame)))
            {
                Q.SingleValueQuery query = oneEventFrame
                    ? new Q.EventFrameContextQuery(eventFrame.TimeRange)
                    : Q.NoTimeContextQuery.ErrorAtNow;
                return ToValues(((Data.IExecutableDataQuery<AFValue>)query).ExecuteWithVisitor(attributes, dataProvider ?? AFDataProvider.Current));
            }

            // Attributes of several event frames each take their own frame's range.
            var values = new AFValue[attributes.Length];
            for (int i = 0; i < attributes.Length; i++)
                values[i] = attributes[i]?.GetValue((UOM)null, dataProvider);
            return ToValues(values);
        }

        private AFValues GetValues(Q.SingleValueQuery query)
        {
            return ToValues(((Data.IExecutableDataQuery<AFValue>)query).ExecuteWithVisitor(ToArray(), AFDataProvider.Current));
        }

        /// <summary>
        /// Gets the value of each attribute with a query at one time, recorded or interpolated.
        /// </summary>
        internal AFValues GetRecordedValue(Q.RdaSingleTimeQuery query)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            return ToValues(((Data.IExecutableDataQuery<AFValue>)query).ExecuteWithVisitor(ToArray(), AFDataProvider.Current));
        }

        /// <summary>
        /// Gets the value of each attribute with a query at one time, without blocking.
        /// </summary>
        internal async Task<AFValues> ListGetValueAsync(Q.RdaSingleTimeQuery query, CancellationToken cancellationToken)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            AFAttribute[] attributes = ToArray();
            AFValue[] results = new AFValue[attributes.Length];
            Task<AFValue>[] tasks = new Task<AFValue>[attributes.Length];
            for (int i = 0; i < attributes.Length; i++)
            {
                AFAttribute attribute = attributes[i];
                tasks[i] = attribute == null
                    ? Task.FromResult<AFValue>(null)
                    : AFDataCaller<AFValue>.CreateAsync(cancellationToken).ExecuteQuery((Data.IExecutableDataQuery<AFValue>)query, attribute, AFDataProvider.Current, null);
            }
            for (int i = 0; i < tasks.Length; i++)
                results[i] = await tasks[i].ConfigureAwait(false);
            return ToValues(results);
        }

        /// <summary>
        /// Runs a query for every attribute of the list, in list order.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="pagingConfig">How the data archive calls are paged.</param>
        /// <param name="evaluateNow">True to evaluate all results before returning, false to
        /// evaluate them as they are enumerated.</param>
        internal IEnumerable<T> MakeBulkCall<T>(Data.IAFBulkDataCallToPI<T> query, PIPagingConfiguration pagingConfig, bool evaluateNow) where T : class
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            // The query asks the data reference's bulk method when it has one and otherwise each
            // attribute in turn; an empty list gives no results.
            IEnumerable<T> results = query.MakeBulkCall(ToArray(), pagingConfig) ?? Enumerable.Empty<T>();
            return evaluateNow ? results.ToList() : results;
        }

        /// <summary>
        /// Reads the source values of attributes through their data references, for the data access
        /// layer's bulk step: one value per attribute, in order.
        /// </summary>
        internal static IList<AFValue> GetMultipleValues(IList<AFAttribute> attributes, AFDataProvider dataProvider, Q.SingleValueQuery query)
        {
            List<AFValue> values = new List<AFValue>(attributes?.Count ?? 0);
            if (attributes == null)
                return values;

            Data.IExecutableDataQuery<AFValue> executable = query;
            foreach (AFAttribute attribute in attributes)
            {
                AFDataReference dataReference = attribute?.DataReference;
                try
                {
                    values.Add(dataReference == null
                        ? executable.ExecuteQueryForStaticAttribute(attribute, null)
                        : executable.ExecuteQueryForSource(attribute, dataReference, null));
                }
                catch (Exception ex)
                {
                    values.Add(query.PackageError(attribute, ex));
                }
            }
            return values;
        }

        private static AFValues ToValues(IEnumerable<AFValue> results)
        {
            AFValues values = new AFValues();
            foreach (AFValue value in results)
                values.Add(value);
            return values;
        }

        private AFAttribute[] ToArray()
        {
            AFAttribute[] attributes = new AFAttribute[Count];
            CopyTo(attributes, 0);
            return attributes;
        }

        /// <summary>
        /// Gets the PI Point of each attribute whose data reference reads one. The data references
        /// of a plug-in that can look up many PI Points at once are asked together.
        /// </summary>
        public AFKeyedResults<AFAttribute, PIPoint> GetPIPoint()
        {
            AFKeyedResults<AFAttribute, PIPoint> results = new AFKeyedResults<AFAttribute, PIPoint>();
            foreach (IGrouping<string, AFAttribute> group in ToArray().Where(a => a?.DataReference != null).GroupBy(GetPlugInKey, StringComparer.OrdinalIgnoreCase))
            {
                List<AFAttribute> attributes = group.ToList();
                DataReferenceSource source = attributes[0].DataReference.DataSource;
                object[] points = null;
                if (source.IsBulkGetPIPointsSupported)
                {
                    try
                    {
                        points = source.BulkGetPIPoints(attributes);
                    }
                    catch (Exception)
                    {
                        points = null;
                    }
                }

                for (int i = 0; i < attributes.Count; i++)
                {
                    AFAttribute attribute = attributes[i];
                    try
                    {
                        PIPoint point = (points != null && i < points.Length) ? points[i] as PIPoint : attribute.DataReference.PIPoint;
                        if (point != null)
                            results.AddResult(attribute, point);
                    }
                    catch (Exception ex)
                    {
                        results.AddError(attribute, ex);
                    }
                }
            }
            return results;
        }

        #endregion

        #region Bulk Helpers

        /// <summary>
        /// The key that groups attributes whose data references can be called together: the key of
        /// the plug-in, or an empty key for attributes without a data reference.
        /// </summary>
        internal static string GetPlugInKey(AFAttribute attribute)
        {
            return GetPlugInKey(attribute?.DataReference);
        }

        internal static string GetPlugInKey(AFDataReference dataReference)
        {
            return dataReference?.PlugIn?.PlugInKey ?? string.Empty;
        }

        /// <summary>
        /// Notes in the trace that a plug-in offers no bulk method, so its attributes are read one
        /// by one.
        /// </summary>
        internal static void TraceBulkMethodNotSupported(string dataReferenceName)
        {
            if (AFETWTrace.IsDataEnabled)
                AFETWTrace.Write("Bulk call not supported by data reference '{0}'; attributes are read one by one.", dataReferenceName);
        }

        #endregion
    }
}
