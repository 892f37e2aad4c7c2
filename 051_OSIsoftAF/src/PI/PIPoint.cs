using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Represents a PI Point object in the PI Data Archive.
	/// </summary>
	[DebuggerDisplay("PIPoint '{ToString()}' {ID}")]
	public sealed partial class PIPoint: IAFNamedObject, IComparable, IComparable<PIPoint>, IEquatable<PIPoint>
	{
		// NOTE: This variable/region houses the attributes on the PI point object.
		#region private members

		/// <summary>
		/// Live references to hold live values on the PI points object retrieved from the server.
		/// </summary>
		private PIPointAttributeValues _attributeValues;

		#endregion

		#region private members (dirty)

		/// <summary>
		/// Dirty reference to hold the dirty name of the PI point object.
		/// </summary>
		private string _dirtyName;

		/// <summary>
		/// Dirty reference to hold the flag which indicates whether or not the
		/// PI point object instance has a dirty name.
		/// </summary>
		private bool _isNameDirty;

		/// <summary>
		/// Dirty reference to hold the flag which indicates whether or not the
		/// PI point object instance has a dirty point type.
		/// </summary>
		private bool _isTypeDirty;

		/// <summary>
		/// Dirty reference to hold the flag which indicates whether or not the
		/// PI point object instance has a dirty calculations step.
		/// </summary>
		private bool _isStepDirty;

		#endregion

		/// <summary>
		/// The maximum number of digital sets and digital states.
		/// </summary>
		internal const int Max_DigSets_DigStates = System.Int32.MaxValue - 1;

		/// <summary>
		/// Used to select all points.
		/// </summary>
		internal const string FILTER_TAG_ALL = "*";
		internal const int MAX_COUNT = Int32.MaxValue;

		#region Security
		private bool _hasSecurityToWrite;
		#endregion

		// XML Column Headers
		internal const string XML_DESCRIPTION_COL = "Description";
		internal const string XML_NAME_COL = "Name";
		internal const string XML_TAG_COL = "tag";

		// CSV Column Headers
		internal const string CSV_ALTERNATE_SELECT_COL = "Select (x)";
		internal const string CSV_DESCRIPTION_COL = "Description";
		internal const string CSV_IDENTITY_COL = "ObjectType";
		internal const string CSV_NAME_COL = "Name";
		internal const string CSV_POINTID_COL = "pointid";
		internal const string CSV_SELECTED_COL = "Selected(x)";
		internal const string CSV_TAG_COL = "tag";

		/// <summary>
		/// Returns the PI Stream object used to construct this PI point.
		/// </summary>
		/// <remarks>
		/// Setting the internal Stream for the PI point, typically only called in the factory method used by CreateObject
		/// in the MasterDictionary implementation.
		/// </remarks>
		internal OSIsoft.PI.Net.Stream Stream { get; private set; }

		/// <summary>
		/// Gets the names of the loaded attribute values, separated by tabs.
		/// </summary>
		/// <value>The current attribute names.</value>
		private string CurrentAttributeNames
		{
			// The names are joined with tabs and the trailing tab is trimmed. For example, loaded
			// names "tag" and "descriptor" give "tag\tdescriptor". An empty string is returned
			// when nothing is loaded.
			get
			{
				// The check is on the value array, while the names come from the mapping keys.
				if (_attributeValues != null && _attributeValues.AttributeValues.Length > 0)
				{
					StringBuilder names = new StringBuilder();
					foreach (string name in _attributeValues.NameValueMappings.Keys)
					{
						names.Append(name);
						names.Append('\t');
					}
					return names.ToString().TrimEnd('\t');
				}
				return string.Empty;
			}
		}

		private bool _isUsingSharedDictionary = true;


		/// <summary>
		/// Initializes an instance of <see cref="PIPoint"/> and assumes that the existence
		/// check has already been performed.
		/// </summary>
		/// <param name="piServer">Where PI point object resides</param>
		/// <param name="stream">An internal PI client library object.</param>
		/// <param name="attrList">List of all attributes to preload with the PI point.</param>
		/// <exception cref="ArgumentNullException">If 'piServer' is null</exception>
		internal PIPoint(PIServer piServer, OSIsoft.PI.Net.Stream stream, IEnumerable<KeyValuePair<OSIsoft.PI.Net.StreamAttributeIdentifier, object>> attrList = null)
		{
			// This throws for a null or deleted server before any state is set.
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);

			this.Server = piServer;
			this.Stream = stream;
			_isNameDirty = false;
			_isTypeDirty = false;
			_isStepDirty = false;

			// Without an attribute list, no attribute values are held. They stay null instead of
			// being an empty set.
			if (attrList != null)
				_tblMasterMappings.ConvertAttributeValues(this, attrList, out this._attributeValues);
			else
				this._attributeValues = null;
		}
		#region Find Single PIPoint

		/// <summary>
		/// Finds the PI point with the specified name that resides in the specified PI Data Archive.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="pointName">Name of PI point</param>
		/// <returns>PI point object found with the specified name.</returns>
		/// <exception cref="PIPointInvalidException">Unable to find PI point name within PI Data Archive.</exception>
		public static PIPoint FindPIPoint(PIServer piServer, string pointName)
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);

			PointCache.UpdateToken cacheToken = new PointCache.UpdateToken();

			PointCache pointCache = piServer.PointCache;
			if (pointCache != null)
			{
				PIPoint cachedPIPoint;
				// A true result with a null point means an earlier lookup recorded this name as
				// missing, so the name fails at once without another server round trip. The token
				// from this lookup must be handed back to the cache when storing a fresh result,
				// which is why it is created even when no cache exists.
				if (pointCache.TryGetCachedPoint(pointName, out cachedPIPoint, out cacheToken))
				{
					//return an exception if the point is null and the last query was cached.
					if (cachedPIPoint == null)
					{
						// -12011 is the error code this class uses for a point that is not found.
						// It is the same code the server path produces, so callers see one failure
						// shape whether the answer came from the cache or the server.
						throw new PIPointInvalidException(piServer, AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PIPOINT_NOT_FOUND2, piServer, pointName), -12011, null);
					}

					//the last query was cached
					//return the cached piPoint if it is not null
					return cachedPIPoint;
				}
			}

			piServer.AutoConnect(true);

			try
			{
				OSIsoft.PI.Net.Stream piStream = PIMDAHelper.StreamGetStream(piServer.Channel, pointName);
				PIPoint piPoint = new PIPoint(piServer, piStream);

				if (pointCache != null)
				{
					// The result is stored under the token taken before the server call, which
					// ties it to the lookup that produced it.
					pointCache.CacheQueryResult(cacheToken, piPoint);
				}

				return piPoint;
			}
			catch (OSIsoft.PI.Net.PIObjectNotFoundException e)
			{
				if (pointCache != null)
				{
					// Recording the name as missing is what lets the cached branch above throw on
					// the next lookup without asking the server again.
					pointCache.AddMissingName(cacheToken, pointName);
				}

				// The conversion call is expected to throw. The bare throw that follows is reached
				// only if it returns, and then the original exception is rethrown unchanged.
				PIException.ConvertAndThrowException(piServer, e, AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PIPOINT_NOT_FOUND2, piServer, pointName));
				throw;
			}
			catch (Exception e)
			{
				// Other failures keep the server's own message in the formatted text, while a
				// plain not-found does not.
				PIException.ConvertAndThrowException(piServer, e, AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PIPOINT_NOT_FOUND, piServer, pointName, e.Message));
				throw;
			}
		}

		/// <summary>
		/// Finds the PI point with the specified pointer ID that resides in the specified PI Data Archive.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="pointID"> pointer ID of PI point</param>
		/// <returns>PI point object found with the specified pointer ID.</returns>
		/// <exception cref="PIPointInvalidException">Unable to find PI point pointer ID within PI Data Archive.</exception>
		public static PIPoint FindPIPoint(PIServer piServer, int pointID)
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);

			//lookup point in cache
			PointCache pointCache = piServer.PointCache;
			if (pointCache != null)
			{
				PIPoint cachedPIPoint;
				// A cached null for an id does not fail fast the way a cached missing name does.
				// It falls through to a server lookup below.
				if (pointCache.TryGetCachedPoint(pointID, out cachedPIPoint))
				{
					if (cachedPIPoint != null)
					{
						return cachedPIPoint;
					}
				}
				else
				{
					return FindPIPoint(piServer, pointID, true);
				}
			}

			return FindPIPoint(piServer, pointID, true);
		}

		/// <summary>
		/// Finds the PI point with the specified pointer ID that resides in the specified PI Data Archive.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="pointID"> pointer ID of PI point</param>
		/// <returns>PI point object found with the specified pointer ID.</returns>
		/// <exception cref="PIPointInvalidException">Unable to find PI point pointer ID within PI Data Archive.</exception>
		private static PIPoint FindPIPoint(PIServer piServer, int pointID, bool doAutoConnectServer)
		{
			// The flag lets a caller skip connecting when it has already connected. Both callers
			// shown here pass true.
			if (doAutoConnectServer) piServer.AutoConnect(true);

			try
			{
				OSIsoft.PI.Net.Stream piStream = PIMDAHelper.StreamGetStream(piServer.Channel, pointID);
				return new PIPoint(piServer, piStream);
			}
			catch (OSIsoft.PI.Net.PIObjectNotFoundException e)
			{
				// There is no name to report, so the id is shown with a "?" prefix in the message.
				// For example, id 42 appears as "?42".
				string pointName = "?" + pointID.ToString(CultureInfo.CurrentCulture);
				PIException.ConvertAndThrowException(piServer, e, AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PIPOINT_NOT_FOUND2, piServer, pointName));
				throw;
			}
			catch (Exception e)
			{
				PIException.ConvertAndThrowException(piServer, e, AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PIPOINT_NOT_FOUND, piServer, pointID, e.Message));
				throw;
			}
		}

		/// <summary>
		/// Finds the PI point for a given path that resides in a PI Data Archive.
		/// </summary>
		/// <param name="path">Absolute path for a PI point (exp: \\PIServer\PointName)</param>
		/// <returns>Returns the PI point found at the given path, or <c>null</c> if the path is not a PI point path or no point was found.</returns>
		public static PIPoint FindPIPoint(string path)
		{
			// The path is parsed with no default system or database. A path that does not resolve
			// to a dynamic PI point yields null rather than an error.
			var path_ = AFPath.Parse(path, null, null, true, false, AFIdentity.PIPoint);

			if (!path_.IsDynamicPIPoint)
				return null;

			try
			{
				var pipoints_ = PIPoint.FindParsedPIPoints(new AFPath[] { path_ }).Results;

				if (pipoints_ != null)
				{
					var enumerator_ = pipoints_.Values.GetEnumerator();

					// Only the first result is returned, since one path was submitted.
					if (enumerator_.MoveNext())
						return enumerator_.Current;
				}
			}
			catch (Exception ex)
			{
				if (AFETWTrace.IsErrorEnabled) AFETWTrace.WriteError(ex);
			}

			return null;

		}

		/// <summary>
		/// Tries to find the PI point with the specified name that resides in the specified PI Data Archive.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="pointName">Name of PI point</param>
		/// <param name="piPoint">PI point object found with the specified name.</param>
		/// <returns><c>true</c>if PI point was found with the specified name otherwise <c>false</c>.</returns>
		public static bool TryFindPIPoint(PIServer piServer, string pointName, out PIPoint piPoint)
		{
			// This lookup bypasses the point cache and does not call AutoConnect. Any exception,
			// including a null or deleted server, becomes a false result with a null point.
			try
			{
				AFObject.CheckNullOrDeleted("piServer", piServer);
				OSIsoft.PI.Net.Stream piStream = PIMDAHelper.StreamGetStream(piServer.Channel, pointName);
				piPoint = new PIPoint(piServer, piStream);
				return true;
			}
			catch (Exception ex)
			{
				if (AFETWTrace.IsErrorEnabled) AFETWTrace.WriteError(ex);
				piPoint = null;
				return false;
			}
		}

		#endregion

		#region Find Multiple PIPoints (string based)
	
		/// <summary>
		/// Finds one or more PI points based on the specified name and source filters by using textual filters. 
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="nameFilter">Name filter to use for the search query</param>
		/// <param name="sourceFilter">Source filters to use for the search query</param>
		/// <param name="attributeNames">Additional PI point attribute names to load along with the points.</param>
		/// <returns>List of PI Points that match the name and search filters</returns>
		/// <remarks><para>If <paramref name="nameFilter"/> is null or empty, all PI points are matched.</para>
		/// <para>The source filter is only applied when it is not null or empty.</para>
		/// </remarks>
		public static IEnumerable<PIPoint> FindPIPoints(PIServer piServer, string nameFilter, string sourceFilter = null, IEnumerable<string> attributeNames = null)
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			// A null or empty name filter is widened to "*", which matches every point.
			if (String.IsNullOrEmpty(nameFilter)) nameFilter = PIPoint.FILTER_TAG_ALL;
            
            // Make the connection
			piServer.AutoConnect(true);

            //always select these values by default
            if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
            // Union adds the default attributes and drops duplicates, so a name the caller also
            // lists is requested once. The union is lazy, so the sequence is read when the
            // identifiers are resolved.
            attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);

			IEnumerable<PIPoint> collection;
			try
			{
                IList<StreamAttributeIdentifier> attributeIdentifiers = piServer.GetStreamAttributeIdentifiers(attributeNames);

                // An empty source filter selects the overload without a source condition, instead
                // of sending an empty filter to the server.
                if (String.IsNullOrEmpty(sourceFilter))
                    collection = PIMDAHelper.StreamDirectoryFindStreams(piServer.Channel, nameFilter, attributeIdentifiers, 
                                                                        new StreamFactory<PIPoint>(piServer.StreamFactory));
                else
                    collection = PIMDAHelper.StreamDirectoryFindStreams(piServer.Channel, nameFilter, sourceFilter, attributeIdentifiers, 
                                                                        new StreamFactory<PIPoint>(piServer.StreamFactory));

			}
			catch (Exception e)
			{
				PIException.ConvertAndThrowException(piServer, e);
				throw;
			}

			// Server errors raised while enumerating this loop are not passed through the
			// conversion above, because it sits outside the try block.
			foreach (PIPoint pt in collection)
			{
                yield return pt;
			}
		}

        /// <summary>
		/// Finds PI points which match the specified query string in the specified PI Data Archive.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="query">Query string that is parsed into PI point queries.</param>
		/// <param name="searchOption">The text search option used by the query parser.</param>
		/// <param name="attributeNames">Additional PI point attribute names to load along with the points.</param>
		/// <param name="searchNameAndDescriptor">boolean for searching the name and descriptor</param>
		/// <returns>List of PI Points that match the query</returns>
		/// <exception cref="ArgumentNullException">Thrown when the <paramref name="query"/> is null or white space.</exception>
		public static IEnumerable<PIPoint> FindPIPoints(PIServer piServer, string query, bool searchNameAndDescriptor, IEnumerable<string> attributeNames = null, AFSearchTextOption searchOption = AFSearchTextOption.ExactMatch)
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			if (string.IsNullOrWhiteSpace(query))
			{
				throw new ArgumentNullException("query");
			}

			// The text is parsed before any connection. Each inner sequence is a set of AND-ed
			// conditions, and the outer list is OR-ed.
			IList<IEnumerable<PIPointQuery>> queries = PIPointQuery.ParseQuery(piServer, query, searchNameAndDescriptor, searchOption);

			//always select these values by default
			if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
			// The default attributes are added again by the overload this call reaches. Union
			// keeps the set free of duplicates, so repeating it is harmless.
			attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);

			return FindPIPoints(piServer, queries, attributeNames);
		}

		/// <summary>
		/// Finds PI points which match the specified queries in the specified PI Data Archive.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="query">List of queries to run. Conditions of a query are joined using an "AND"</param>
		/// <param name="attributeNames">Additional PI point attribute names to load along with the points.</param>
		/// <returns>List of PI Points that match the name and search filters</returns>
		/// <remarks> 
		/// 1.All conditions present within a single query are joined using an AND operator. 
		/// 2.Queries are sent to the PI Data Archive as a list in which the result are comma separated and joined using an OR operator.
		/// </remarks>
		/// <exception cref="ArgumentNullException">Thrown when the <paramref name="query"/> is null</exception>
		public static IEnumerable<PIPoint> FindPIPoints(PIServer piServer, IEnumerable<PIPointQuery> query, IEnumerable<string> attributeNames = null)
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			if (query == null)
			{
				throw new ArgumentNullException("query");
			}

			//always select these values by default
			if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
			attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);

			// A single query set is wrapped as a list of one, so it goes down the single-query
			// path below.
			return FindPIPoints(piServer, new[] { query }, attributeNames);
		}

		/// <summary>
		/// Finds PI points which match the specified queries in the specified PI Data Archive.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="queries">List of queries to run. Conditions of a query are joined using an "AND"</param>
		/// <param name="attributeNames">Additional PI point attribute names to load along with the points.</param>
		/// <returns>List of PI Points that match the name and search filters</returns>
		/// <remarks> 
		/// 1.All conditions present within a single query are joined using an AND operator. 
		/// 2.Queries are sent to the PI Data Archive as a list in which the result are comma separated and joined using an OR operator.
		/// </remarks>
		/// <exception cref="ArgumentNullException">Thrown when the <paramref name="queries"/> is null</exception>
		public static IEnumerable<PIPoint> FindPIPoints(PIServer piServer, IList<IEnumerable<PIPointQuery>> queries, IEnumerable<string> attributeNames = null)
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			if (queries == null)
			{
				throw new ArgumentNullException("queries");
			}

			// An empty list returns an empty sequence without connecting.
			if (queries.Count() == 0)
			{
				return Enumerable.Empty<PIPoint>();
			}

			//always select these values by default
			if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
			attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);

			//single query
			if (queries.Count == 1)
			{
				var simpleQuery = queries[0];

				List<PIPointQuery> valueQuery;
				// When the query includes conditions on attribute values, valueQuery comes back
				// non-null. Those points are then filtered by value instead of being found with a
				// plain directory query.
				OSIsoft.PI.Net.StreamQuery mdaQuery = PIPointQuery.ConvertToStreamQuery(piServer, simpleQuery, out valueQuery);

				return ExecuteSinglePIPointQuery(piServer, mdaQuery, valueQuery, attributeNames);
			}

			//multiple queries
			var mdaQueryList = PIPointQuery.ConvertToStreamQuery(piServer, queries);

			return ExecuteMultiplePIPointQuery(piServer, mdaQueryList, attributeNames);
		}

		/// <summary>
		/// This is an iterator, so the query object is disposed by the using block only when
		/// enumeration finishes or the enumerator is disposed. It stays alive while the caller is
		/// still iterating.
		/// </summary>
		private static IEnumerable<PIPoint> ExecuteSinglePIPointQuery(PIServer piServer, OSIsoft.PI.Net.StreamQuery mdaQuery, List<PIPointQuery> valueQuery, IEnumerable<string> attributeNames)
		{
			piServer.AutoConnect(true);

			using (mdaQuery)
			{
				IEnumerable<PIPoint> collection = null;
				try
				{
					if (valueQuery == null)
					{
						if (mdaQuery != null)
						{
							IList<StreamAttributeIdentifier> attributeIdentifiers = piServer.GetStreamAttributeIdentifiers(attributeNames);

							collection = PIMDAHelper.StreamDirectoryFindStreams(piServer.Channel, mdaQuery, attributeIdentifiers,
																				new StreamFactory<PIPoint>(piServer.StreamFactory));
						}
					}
					else
                        collection = FilterPIPointsByAttributeAndValue(piServer, mdaQuery, valueQuery, attributeNames);
				}
				catch (Exception e)
				{
					PIException.ConvertAndThrowException(piServer, e);
					throw;
				}

				foreach (PIPoint pt in collection)
				{
                    yield return pt;
				}

			}

		
		}

		/// <summary>
		/// The finally block runs when enumeration completes or the enumerator is disposed. The
		/// converted query list stays alive for as long as results are being read.
		/// </summary>
		private static IEnumerable<PIPoint> ExecuteMultiplePIPointQuery(PIServer piServer, List<OSIsoft.PI.Net.StreamQuery> mdaQueryList, IEnumerable<string> attributeNames)
		{
			try
			{
				piServer.AutoConnect(true);

				IEnumerable<PIPoint> ptCollection;
				try
				{
					IList<StreamAttributeIdentifier> attributeIdentifiers = piServer.GetStreamAttributeIdentifiers(attributeNames);

					ptCollection = PIMDAHelper.StreamDirectoryFindStreams(piServer.Channel, mdaQueryList, attributeIdentifiers,
																		  new StreamFactory<PIPoint>(piServer.StreamFactory));
				}
				catch (Exception e)
				{
					PIException.ConvertAndThrowException(piServer, e);
					throw;
				}

				foreach (PIPoint pt in ptCollection)
				{
					yield return pt;
				}
			}
			finally
			{
				DisposeQueryList(ref mdaQueryList);
			}
		}

		#endregion

		#region Find Bulk (string based)

		/// <summary>
		/// Finds multiple PI points based on the specified PI Data Archive and collection of unique PI point names.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="names">Collection of unique PI point names.</param>
		/// <param name="attributeNames">Additional PI point attribute names to load along with the points.</param>
		/// <returns>Multiple PI point objects found with the specified names.</returns>
		/// <exception cref="PIPointInvalidException">Unable to find PI point names within PI Data Archive.</exception>
		public static IList<PIPoint> FindPIPoints(PIServer piServer, IEnumerable<string> names, IEnumerable<string> attributeNames = null)
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			if (names == null)
			{
				throw new ArgumentNullException("names");
			}

			// The token starts empty and is filled only by the cache lookup. The cache is then
			// updated under that token after the server call.
			PointCache.UpdateToken cacheToken = new PointCache.UpdateToken();
			List<string> nameList = null;
			PointCache pointCache = piServer.PointCache;
			if (pointCache != null)
			{
				// The names are materialized once so that the cache check and the server query
				// read the same items. This matters when the caller's sequence is lazy or can only
				// be read once.
				nameList = names.ToList();
				names = nameList;

				IList<PIPoint> cachedResults;
				// This branch returns only when the cache can answer for the whole list. Otherwise
				// the full list goes to the server, not just the missing names.
				if (pointCache.TryGetCachedPoints(nameList, out cachedResults, out cacheToken))
				{
					return cachedResults;
				}
			}

			piServer.AutoConnect(true);

			//always select these values by default
			if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
			attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);
			try
			{
                IList<StreamAttributeIdentifier> attributeIdentifiers = piServer.GetStreamAttributeIdentifiers(attributeNames);

				IEnumerable<PIPoint> enumerable = PIMDAHelper.StreamDirectoryGetStreams(piServer.Channel, names, attributeIdentifiers,
																				  new StreamFactory<PIPoint>(piServer.StreamFactory));

				// A non-null nameList means a cache exists. The results are cached while they are
				// enumerated, keyed against the requested names.
				if (nameList != null)
				{
					return pointCache.EnumerateAndCacheQueryResult(cacheToken, enumerable, nameList);
				}

				// Without a cache, null entries for names that were not found are dropped. The
				// returned list can therefore be shorter than the input.
				return ToNonNullList(enumerable);
			}
			catch (Exception e)
			{
				PIException.ConvertAndThrowException(piServer, e);
				throw;
			}
		}


		/// <summary>
		/// Finds multiple PI points based on the specified PI Data Archive and collection of pointer id's point names.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="ids">Collection of unique PI point pointers ids.</param>
		/// <param name="attributeNames">Additional PI point attribute names to load along with the points.</param>
		/// <returns>Multiple PI point objects found with the specified names.</returns>
		/// <exception cref="PIPointInvalidException">Unable to find PI point names within PI Data Archive.</exception>
		public static IList<PIPoint> FindPIPoints(PIServer piServer, IEnumerable<int> ids, IEnumerable<string> attributeNames = null)
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			if (ids == null)
			{
				throw new ArgumentNullException("ids");
			}

			PointCache.UpdateToken cacheToken = new PointCache.UpdateToken();
			List<int> pointIDList = null;
			PointCache pointCache = piServer.PointCache;
			if (pointCache != null)
			{
				// The ids are materialized once so that the cache check and the server request
				// read the same items.
				pointIDList = ids.ToList();
				ids = pointIDList;

				IList<PIPoint> cachedResults;
				if (pointCache.TryGetCachedPoints(pointIDList, out cachedResults, out cacheToken))
				{
					return cachedResults;
				}
			}

			piServer.AutoConnect(true);

			//always select these values by default
			if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
			attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);
			try
			{
                IList<StreamAttributeIdentifier> attributeIdentifiers = piServer.GetStreamAttributeIdentifiers(attributeNames);

				IEnumerable<PIPoint> ptEnumerator = PIMDAHelper.StreamDirectoryGetStreams(piServer.Channel, ids, attributeIdentifiers,
																				  new StreamFactory<PIPoint>(piServer.StreamFactory));

				// This checks the cache itself, where the name overload checks the materialized
				// list. Both are non-null together.
				if (pointCache != null)
				{
					return pointCache.EnumerateAndCacheQueryResult(cacheToken, ptEnumerator, pointIDList);
				}

				return ToNonNullList(ptEnumerator);
			}
			catch (Exception e)
			{
				PIException.ConvertAndThrowException(piServer, e);
				throw;
			}
		}
		#endregion

		#region Find by pi path

		/// <summary>
		/// Finds the PI points for the given paths in a PI Data Archive.
		/// </summary>
		/// <param name="paths">Collection of PI Point paths to use for search.</param>
		/// <returns>AFKeyedResults Object that contains a lookup table for the 
		/// uri string to AFPIPoint object and associated errors.</returns>
		/// <exception cref="System.ArgumentNullException">For the paths parameter when it is null.</exception>
		/// <remarks>
		/// <para>
		/// Null or empty paths are skipped. Paths that are not PI point paths are added to the Errors property
		/// of AFKeyedResult.
		/// </para>
		/// </remarks>
		public static AFKeyedResults<string, PIPoint> FindPIPointsByPath(IEnumerable<string> paths)
		{
			// Validate the parameters.
			if (paths == null)
			{
				throw new ArgumentNullException("paths");
			}

			// Create the result object.
			AFKeyedResults<string, PIPoint> resultObject = new AFKeyedResults<string, PIPoint>();


			List<AFPath> pathObjects = new List<AFPath>();

			foreach (string path in paths)
			{
				// Null or empty paths are skipped silently and get neither a result nor an error
				// entry.
				if (!String.IsNullOrEmpty(path))
				{
					try
					{
						// Unlike the single-path overload, parsing here falls back to the default
						// PI system.
						AFPath ap = AFPath.Parse(path, PISystemsManager.DefaultPISystem, null, true, false, AFIdentity.PIPoint); 
					

						// Paths that parse but do not name a dynamic PI point are reported as
						// argument errors and are not sent to the server.
						if (!ap.IsDynamicPIPoint)
						{
							resultObject.AddError(path, new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INVALID_PATH, path), "path"));
							continue;
						}

						pathObjects.Add(ap);

					}
					catch (Exception ex)
                    {
                        // A parse failure is recorded against the original string, and the loop
                        // continues with the other paths.
                        resultObject.AddError(path, ex);
                    }
				}
			}

			if (pathObjects != null)
			{
				// Execute the query.
				AFKeyedResults<string, PIPoint> vlr = PIPoint.FindParsedPIPoints(pathObjects);

				// Process the results.
				IDictionary<string, PIPoint> resultValues = vlr.Results as IDictionary<string, PIPoint>;
				IDictionary<string, Exception> errors = vlr.Errors as IDictionary<string, Exception>;

				// Add a result or an error for every parsed path.
				foreach (AFPath ap in pathObjects)
				{
					PIPoint PIPoint = null;
					// Results and errors are keyed by the parsed path. A point's key can therefore
					// differ in form from the string the caller passed.
					if (resultValues.TryGetValue(ap.Path, out PIPoint))
					{
						if (PIPoint != null)
						{
							// Good search result.
							resultObject.AddResult(ap.Path, PIPoint);
						}
						else // Found a matching value in the result; however, the value is empty.
						{
							// A key that is present with a null value is reported the same way as
							// a missing key.
							AFPath.AddPathNotFoundError<PIPoint>(resultObject, null, ap.Path, null, null, "PIPoint");
						}
					}
					else // No values in the result variables.
					{
						Exception ex;
						if (errors.TryGetValue(ap.Path, out ex))
						{
							// An error occurs in the query on this uri string.
							AFPath.AddError<PIPoint>(resultObject, null, ap.Path, ex);
						}
						else
						{
							AFPath.AddPathNotFoundError<PIPoint>(resultObject, null, ap.Path, null, null, "PIPoint");       //"Not found"
						}
					}
				}

				// Add PI Server errors with items
				if (vlr.PIServerErrorsWithItems.Count > 0)
				{
					// Server-wide failures are copied together with the items they affected, so
					// callers can tell these apart from per-path errors.
					foreach (KeyValuePair<PIServer, KeyValuePair<Exception, ICollection<string>>> error in vlr.PIServerErrorsWithItems)
					{
						resultObject.AddPIServerError(error.Key, error.Value.Key, error.Value.Value);
					}
				}
			}

			return resultObject;
		}
		#endregion

		#region Find Multiple PIPoints (string based) Async
		
		/// <summary>
		/// Finds one or more PI points based on the specified name and source filters by using textual filters. 
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="nameFilter">Name filter to use for the search query</param>
		/// <param name="sourceFilter">Source filters to use for the search query</param>
		/// <param name="attributeNames">Additional PI point attribute names to load along with the points.</param>
		/// <param name="cancellationToken">Token used to cancel the search.</param>
		/// <returns>List of PI Points that match the name and search filters</returns>
		/// <remarks><para>If <paramref name="nameFilter"/> is null or empty, all PI points are matched.</para>
		/// <para>The source filter is only applied when it is not null or empty.</para>
		/// </remarks>
		public static async Task<IEnumerable<PIPoint>> FindPIPointsAsync(PIServer piServer, string nameFilter, string sourceFilter = null, IEnumerable<string> attributeNames = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			// Unlike the blocking overload, validation and connection here run when the method is
			// called, not when the results are enumerated.
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			if (String.IsNullOrEmpty(nameFilter)) nameFilter = PIPoint.FILTER_TAG_ALL;

			// Make the connection
			piServer.AutoConnect(true);

			//always select these values by default
			if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
			attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);

			IEnumerable<PIPoint> collection;
			try
			{
				IList<StreamAttributeIdentifier> attributeIdentifiers = piServer.GetStreamAttributeIdentifiers(attributeNames);

				// ConfigureAwait(false) avoids resuming on the caller's synchronization context,
				// so a caller blocking on the task does not deadlock on a single-threaded context.
				if (String.IsNullOrEmpty(sourceFilter))
					collection = await PIMDAHelper.StreamDirectoryFindStreamsAsync(
						piServer.Channel, nameFilter, attributeIdentifiers,
						new StreamFactory<PIPoint>(piServer.StreamFactory),
						cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
				else
					collection = await PIMDAHelper.StreamDirectoryFindStreamsAsync(
						piServer.Channel, nameFilter, sourceFilter, attributeIdentifiers,
						new StreamFactory<PIPoint>(piServer.StreamFactory),
						cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (OperationCanceledException) { throw; }
			catch (Exception e)
			{
				PIException.ConvertAndThrowException(piServer, e);
				throw;
			}

			return collection;
		}

		/// <summary>
		/// Finds PI points which match the specified query string in the specified PI Data Archive.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="query">Query string that is parsed into PI point queries.</param>
		/// <param name="searchOption">The text search option used by the query parser.</param>
		/// <param name="attributeNames">Additional PI point attribute names to load along with the points.</param>
		/// <param name="searchNameAndDescriptor">boolean for searching the name and descriptor</param>
		/// <param name="cancellationToken">Token used to cancel the search.</param>
		/// <returns>List of PI Points that match the query</returns>
		/// <exception cref="ArgumentNullException">Thrown when the <paramref name="query"/> is null or white space.</exception>
		public static async Task<IEnumerable<PIPoint>> FindPIPointsAsync(PIServer piServer, string query, bool searchNameAndDescriptor, IEnumerable<string> attributeNames = null, AFSearchTextOption searchOption = AFSearchTextOption.ExactMatch, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			if (string.IsNullOrWhiteSpace(query))
			{
				throw new ArgumentNullException("query");
			}

			var queries = PIPointQuery.ParseQuery(piServer, query, searchNameAndDescriptor, searchOption);

			//always select these values by default
			if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
			attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);

			return await FindPIPointsAsync(piServer, queries, attributeNames, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
		}

		/// <summary>
		/// Finds PI points which match the specified queries in the specified PI Data Archive.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="query">List of queries to run. Conditions of a query are joined using an "AND"</param>
		/// <param name="attributeNames">Additional PI point attribute names to load along with the points.</param>
		/// <param name="cancellationToken">Token used to cancel the search.</param>
		/// <returns>List of PI Points that match the name and search filters</returns>
		/// <remarks> 
		/// 1.All conditions present within a single query are joined using an AND operator. 
		/// 2.Queries are sent to the PI Data Archive as a list in which the result are comma separated and joined using an OR operator.
		/// </remarks>
		/// <exception cref="ArgumentNullException">Thrown when the <paramref name="query"/> is null</exception>
		public static async Task<IEnumerable<PIPoint>> FindPIPointsAsync(PIServer piServer, IEnumerable<PIPointQuery> query, IEnumerable<string> attributeNames = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			if (query == null)
			{
				throw new ArgumentNullException("query");
			}

			//always select these values by default
			if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
			attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);

			return await FindPIPointsAsync(piServer, new[] { query }, attributeNames, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
		}
		
		/// <summary>
		/// Finds PI points which match the specified queries in the specified PI Data Archive.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="queries">List of queries to run. Conditions of a query are joined using an "AND"</param>
		/// <param name="attributeNames">Additional PI point attribute names to load along with the points.</param>
		/// <param name="cancellationToken">Token used to cancel the search.</param>
		/// <returns>List of PI Points that match the name and search filters</returns>
		/// <remarks> 
		/// 1.All conditions present within a single query are joined using an AND operator. 
		/// 2.Queries are sent to the PI Data Archive as a list in which the result are comma separated and joined using an OR operator.
		/// </remarks>
		/// <exception cref="ArgumentNullException">Thrown when the <paramref name="queries"/> is null</exception>
		public static async Task<IEnumerable<PIPoint>> FindPIPointsAsync(PIServer piServer, IList<IEnumerable<PIPointQuery>> queries, IEnumerable<string> attributeNames = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			if (queries == null)
			{
				throw new ArgumentNullException("queries");
			}

			// Here the list's Count property is used directly. An empty list returns without
			// parsing or connecting.
			if (queries.Count == 0)
			{
				return Enumerable.Empty<PIPoint>();
			}

			//always select these values by default
			if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
			attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);

			//single query
			if (queries.Count == 1)
			{
				var simpleQuery = queries[0];

				List<PIPointQuery> valueQuery;
				OSIsoft.PI.Net.StreamQuery mdaQuery = PIPointQuery.ConvertToStreamQuery(piServer, simpleQuery, out valueQuery);

				// The connection is made after the query conversion, so a conversion failure never
				// opens a connection.
				piServer.AutoConnect(true);

				IEnumerable<PIPoint> ptEnumerator = null;
				try
				{
					if (valueQuery == null)
					{
						if (mdaQuery != null)
						{
							IList<StreamAttributeIdentifier> attributeIdentifiers = piServer.GetStreamAttributeIdentifiers(attributeNames);

							ptEnumerator = await PIMDAHelper.StreamDirectoryFindStreamsAsync(
								piServer.Channel, mdaQuery, attributeIdentifiers,
								new StreamFactory<PIPoint>(piServer.StreamFactory),
								cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
						}
					}
					else
						ptEnumerator = await FilterPIPointsByAttributeAndValueAsync(piServer, mdaQuery, valueQuery, attributeNames, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
				}
				catch (OperationCanceledException) { throw; }
				catch (Exception e)
				{
					PIException.ConvertAndThrowException(piServer, e);
					throw;
				}

				return ptEnumerator;
			}

			//multiple queries
			List<OSIsoft.PI.Net.StreamQuery> mdaQueryList = null;
			// The query list is disposed once the awaited call completes or fails, including on
			// cancellation, because the results have already been collected by then.
			try
			{
				mdaQueryList = PIPointQuery.ConvertToStreamQuery(piServer,queries);

				piServer.AutoConnect(true);

				IEnumerable<PIPoint> ptCollection;
				try
				{
					IList<StreamAttributeIdentifier> attributeIdentifiers = piServer.GetStreamAttributeIdentifiers(attributeNames);

					ptCollection = await PIMDAHelper.StreamDirectoryFindStreamsAsync(
						piServer.Channel, mdaQueryList, attributeIdentifiers,
						new StreamFactory<PIPoint>(piServer.StreamFactory),
						cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
				}
				catch (OperationCanceledException) { throw; }
				catch (Exception e)
				{
					PIException.ConvertAndThrowException(piServer, e);
					throw;
				}

				return ptCollection;
			}
			finally
			{
				DisposeQueryList(ref mdaQueryList);
			}
		}
		#endregion

		#region Find Bulk (string based) Async

		/// <summary>
		/// Finds multiple PI points based on the specified PI Data Archive and collection of unique PI point names.
		/// </summary>
		/// <param name="piServer">PI Data Archive</param>
		/// <param name="names">Collection of unique PI point names.</param>
		/// <param name="attributeNames">The attribute names, if any, that should be pre-fetched along with the PI Points.</param>
		/// <param name="cancellationToken">Token used to cancel the search.</param>
		/// <returns>Multiple PI point objects found with the specified names.</returns>
		/// <exception cref="PIPointInvalidException">Unable to find PI point names within PI Data Archive.</exception>
		public static async Task<IList<PIPoint>> FindPIPointsAsync(PIServer piServer, IEnumerable<string> names, IEnumerable<string> attributeNames = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			OSIsoft.AF.AFObject.CheckNullOrDeleted("piServer", piServer);
			if (names == null)
			{
				throw new ArgumentNullException("names");
			}

			PointCache.UpdateToken cacheToken = new PointCache.UpdateToken();
			List<string> nameList = null;
			PointCache pointCache = piServer.PointCache;
			if (pointCache != null)
			{
				// The names are materialized once so that the cache check and the server request
				// read the same items.
				nameList = names.ToList();
				names = nameList;

				IList<PIPoint> cachedResults;
				if (pointCache.TryGetCachedPoints(nameList, out cachedResults, out cacheToken))
				{
					return cachedResults;
				}
			}

			piServer.AutoConnect(true);

			//always select these values by default
			if (attributeNames == null) attributeNames = Enumerable.Empty<String>();
			attributeNames = attributeNames.Union(PIPoint.MasterDictionary.LoadByDefaultAttributes);
			try
			{
				IList<StreamAttributeIdentifier> attributeIdentifiers = piServer.GetStreamAttributeIdentifiers(attributeNames);

				IList<PIPoint> result = await PIMDAHelper.StreamDirectoryGetStreamsAsync(
					piServer.Channel, names, attributeIdentifiers,
					new StreamFactory<PIPoint>(piServer.StreamFactory),
					cancellationToken)
					.ConfigureAwait(continueOnCapturedContext: false);

				if (nameList != null)
				{
					// The cache receives the full result list with the requested names and the
					// lookup token. This is eager, unlike the blocking overload, which caches
					// while enumerating.
					pointCache.CacheQueryResult(cacheToken, result, nameList);
				}

				// Unlike the blocking overload, the result is returned without null entries being
				// removed.
				return result;
			}
			catch (OperationCanceledException) { throw; }
			catch (Exception e)
			{
				PIException.ConvertAndThrowException(piServer, e);
				throw;
			}
		}
		#endregion
	}
}
