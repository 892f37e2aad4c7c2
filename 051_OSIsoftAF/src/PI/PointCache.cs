/*
 * Caches PI point lookups by name and by ID, storing each point's Stream, or null to record a
 * point known not to exist, and rebuilding a PIPoint through the server's StreamFactory on every
 * hit. A periodic scan asks the server for changed points with a changes cookie and evicts the
 * affected entries, or clears both maps when the scan fails or reports backfill. Name lookups and
 * ID-list lookups that miss hand out the current update token. Callers query the server and pass
 * that token back to the caching methods, which store results only if no scan has invalidated the
 * map since. Each map is guarded by its own lock.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
	/// <remarks>This type is thread-safe</remarks>
	internal sealed class PointCache : PeriodicAction
	{
		/// <summary>
		/// Value-compared counter; each scan that invalidates the maps moves their tokens forward,
		/// so a token issued earlier stops matching. A default instance holds 0.
		/// </summary>
		internal struct UpdateToken : IEquatable<UpdateToken>
		{
			private UpdateToken(Int32 id)
			{
				_updateId = id;
			}

			/// <summary>
			/// Returns a new token one higher and leaves this instance unchanged.
			/// </summary>
			public UpdateToken NextUpdateToken => new UpdateToken(_updateId + 1);

			public bool Equals(UpdateToken other)
			{
				return _updateId == other._updateId;
			}

			public override bool Equals(object obj)
			{
				if (obj is UpdateToken)
					return Equals((UpdateToken)obj);
				return false;
			}

			public override int GetHashCode()
			{
				// The counter itself serves as the hash, consistent with Equals.
				return _updateId;
			}

			private Int32 _updateId;
		}

		public PointCache(PIServer piServer)
		{
			_piServer = piServer;
			try
			{
				// Asks for at most one change with a null cookie only to obtain a starting cookie
				// and discards the returned list. On failure the cookie stays null, the error is
				// logged, and the timer is still started.
				_piServer.FindChangedPIPoints(1, null, out _changesCookie, null);
				_lastUpdateToken = _lastUpdateToken.NextUpdateToken;
			}
			catch (Exception ex)
			{
				if (AFETWTrace.IsErrorEnabled)
					AFETWTrace.WriteError(ex);
			}
			Start();
		}

		/// <summary>
		/// Caching counts as enabled only for a strictly positive update period.
		/// </summary>
		public static bool IsEnabled => AFGlobalSettings.PIPointCacheUpdatePeriod > TimeSpan.Zero;

		protected override TimeSpan Period
		{
			get
			{
				TimeSpan pcuPeriod = AFGlobalSettings.PIPointCacheUpdatePeriod;
				// A zero or negative period becomes TimeSpan.MaxValue, which OnPeriodUpdated
				// treats as disabled.
				if (pcuPeriod <= TimeSpan.Zero)
					return TimeSpan.MaxValue;
				return pcuPeriod;
			}
		}

		protected override TimeSpan GetCheckPeriodForPeriod(TimeSpan period)
		{
			// Caps the check interval at MaxCheckPeriod: a 60 s period is checked every 5 s, a 2 s
			// period every 2 s.
			if (period >= MaxCheckPeriod)
				return MaxCheckPeriod;
			return period;
		}

		public void ObserveNewPoint(PIPoint piPoint)
		{
			// Drops both the name and the ID entry, including null "missing" markers, so the next
			// lookup goes to the server.
			lock (_namesToCachedPoints)
				_namesToCachedPoints.Remove(piPoint.Name);
			lock (_idsToCachedPoints)
				_idsToCachedPoints.Remove(piPoint.ID);
		}

		public void ObserveNewPoints(IList<PIPoint> piPoints)
		{
			lock (_namesToCachedPoints)
				foreach (PIPoint piPoint in piPoints)
					_namesToCachedPoints.Remove(piPoint.Name);
			lock (_idsToCachedPoints)
				foreach (PIPoint piPoint in piPoints)
					_idsToCachedPoints.Remove(piPoint.ID);
		}

		public bool TryGetCachedPoint(Int32 id, out PIPoint cachedPoint)
		{
			Stream stream;
			bool isInCache;
			// A true result with a null point means the ID is cached as not existing. This
			// overload returns no token.
			lock (_idsToCachedPoints)
				isInCache = _idsToCachedPoints.TryGetValue(id, out stream);
			if (isInCache)
			{
				if (stream == null)
					cachedPoint = null;
				else
					cachedPoint = _piServer.StreamFactory(stream, null);
				return true;
			}
			cachedPoint = null;
			return false;
		}

		/// <summary>
		/// All-or-nothing: any ID absent from the map returns false with the current ID token. IDs
		/// cached as missing are skipped, so ids [5,7,9] with 7 marked missing yield two points
		/// that are not index-aligned with ids.
		/// </summary>
		public bool TryGetCachedPoints(
			List<Int32> ids,
			out IList<PIPoint> cachedPoints,
			out UpdateToken updateToken
		)
		{
			List<Stream> streams = new List<Stream>(ids.Count);
			lock (_idsToCachedPoints)
				foreach (Int32 id in ids)
				{
					Stream stream;
					if (_idsToCachedPoints.TryGetValue(id, out stream))
					{
						if (stream != null)
							streams.Add(stream);
					}
					else
					{
						updateToken = _idUpdateToken;
						cachedPoints = null;
						return false;
					}
				}
			if (streams.Count == 0)
				cachedPoints = ArrayHelper<PIPoint>.EmptyList;
			else
			{
				cachedPoints = new PIPoint[streams.Count];
				for (Int32 i = 0; i < streams.Count; i++)
					cachedPoints[i] = _piServer.StreamFactory(streams[i], null);
			}
			// A hit returns a default token rather than the map's token.
			updateToken = new UpdateToken();
			return true;
		}

		public bool TryGetCachedPoint(string name, out PIPoint cachedPoint, out UpdateToken updateToken)
		{
			Stream stream;
			bool isInCache;
			lock (_namesToCachedPoints)
			{
				isInCache = _namesToCachedPoints.TryGetValue(name, out stream);
				// The token is read under the same lock as the lookup, so it matches the map state
				// in which the miss was seen.
				updateToken = _nameUpdateToken;
			}
			if (isInCache)
			{
				updateToken = new UpdateToken();
				if (stream == null)
					cachedPoint = null;
				else
					cachedPoint = _piServer.StreamFactory(stream, null);
				return true;
			}
			cachedPoint = null;
			return false;
		}

		public bool TryGetCachedPoints(
			List<string> names,
			out IList<PIPoint> cachedPoints,
			out UpdateToken updateToken
		)
		{
			List<Stream> streams = new List<Stream>(names.Count);
			lock (_namesToCachedPoints)
				foreach (string name in names)
				{
					Stream stream;
					if (_namesToCachedPoints.TryGetValue(name, out stream))
					{
						if (stream != null)
							streams.Add(stream);
					}
					else
					{
						cachedPoints = null;
						updateToken = _nameUpdateToken;
						return false;
					}
				}
			if (streams.Count == 0)
				cachedPoints = ArrayHelper<PIPoint>.EmptyList;
			else
			{
				cachedPoints = new PIPoint[streams.Count];
				for (Int32 i = 0; i < streams.Count; i++)
					cachedPoints[i] = _piServer.StreamFactory(streams[i], null);
			}
			updateToken = new UpdateToken();
			return true;
		}

		/// <summary>
		/// Records the name as missing only if no scan has changed the name token since the miss.
		/// </summary>
		public void AddMissingName(UpdateToken updateToken, string missingName)
		{
			lock (_namesToCachedPoints)
				if (_nameUpdateToken.Equals(updateToken))
					_namesToCachedPoints[missingName] = null;
		}

		public void CacheQueryResult(UpdateToken updateToken, PIPoint pointFound)
		{
			// Each map checks its own token under its own lock, so a scan running between the two
			// locks can leave the point stored by ID but not by name.
			lock (_idsToCachedPoints)
				if (_idUpdateToken.Equals(updateToken))
					_idsToCachedPoints[pointFound.ID] = pointFound.Stream;
			lock (_namesToCachedPoints)
				if (_nameUpdateToken.Equals(updateToken))
					_namesToCachedPoints[pointFound.Name] = pointFound.Stream;
		}

		public void CacheQueryResult(UpdateToken updateToken, IList<PIPoint> pointsFound, List<Int32> idsRequested)
		{
			// Requested IDs that did not come back are cached as missing. For example, requesting
			// [1,2,3] and finding 1 and 3 caches 2 as null. The name map receives only the found
			// points.
			HashSet<Int32> missingIds = new HashSet<Int32>(idsRequested);
			foreach (PIPoint piPoint in pointsFound)
				missingIds.Remove(piPoint.ID);
			AddResultToIdCache(updateToken, pointsFound, missingIds);
			AddResultToNameCache(updateToken, pointsFound, null);
		}

		public void CacheQueryResult(UpdateToken updateToken, IList<PIPoint> pointsFound, List<string> namesRequested)
		{
			// Uses the same name comparer as the name map, so names that match under that comparer
			// count as found.
			HashSet<string> missingNames = new HashSet<string>(namesRequested, PIServer.PointNameComparer);
			foreach (PIPoint piPoint in pointsFound)
				missingNames.Remove(piPoint.Name);
			AddResultToIdCache(updateToken, pointsFound, null);
			AddResultToNameCache(updateToken, pointsFound, missingNames);
		}

		public IList<PIPoint> EnumerateAndCacheQueryResult(
			UpdateToken updateToken,
			IEnumerable<PIPoint> pointsFound,
			List<Int32> idsRequested
		)
		{
			HashSet<Int32> missingIds = new HashSet<Int32>(idsRequested);
			// Enumerates pointsFound exactly once into a list, which is then both cached and
			// returned. An exception from the enumeration surfaces before anything is cached.
			List<PIPoint> tempList = new List<PIPoint>();
			foreach (PIPoint piPoint in pointsFound)
			{
				tempList.Add(piPoint);
				missingIds.Remove(piPoint.ID);
			}
			AddResultToIdCache(updateToken, tempList, missingIds);
			AddResultToNameCache(updateToken, tempList, null);
			return tempList;
		}

		public IList<PIPoint> EnumerateAndCacheQueryResult(
			UpdateToken updateToken,
			IEnumerable<PIPoint> pointsFound,
			List<string> namesRequested
		)
		{
			HashSet<string> missingNames = new HashSet<string>(namesRequested, PIServer.PointNameComparer);
			List<PIPoint> tempList = new List<PIPoint>();
			foreach (PIPoint piPoint in pointsFound)
			{
				tempList.Add(piPoint);
				missingNames.Remove(piPoint.Name);
			}
			AddResultToIdCache(updateToken, tempList, null);
			AddResultToNameCache(updateToken, tempList, missingNames);
			return tempList;
		}

		private void AddResultToIdCache(UpdateToken updateToken, IList<PIPoint> pointsFound, HashSet<Int32> idsMissing)
		{
			lock (_idsToCachedPoints)
			{
				if (!_idUpdateToken.Equals(updateToken))
					return;
				if (idsMissing != null)
					foreach (Int32 id in idsMissing)
						_idsToCachedPoints[id] = null;
				// Found points are written after the missing markers and overwrite any existing
				// entry for the same ID.
				foreach (PIPoint piPoint in pointsFound)
					_idsToCachedPoints[piPoint.ID] = piPoint.Stream;
			}
		}

		private void AddResultToNameCache(
			UpdateToken updateToken,
			IList<PIPoint> pointsFound,
			HashSet<string> namesMissing
		)
		{
			lock (_namesToCachedPoints)
			{
				if (!_nameUpdateToken.Equals(updateToken))
					return;
				if (namesMissing != null)
					foreach (string name in namesMissing)
						_namesToCachedPoints[name] = null;
				foreach (PIPoint piPoint in pointsFound)
					_namesToCachedPoints[piPoint.Name] = piPoint.Stream;
			}
		}

		protected override void OnPeriodUpdated(TimeSpan newPeriod)
		{
			// MaxValue means caching was disabled. The cookie is detached and disposed, and
			// disposal errors are only logged.
			if (newPeriod == TimeSpan.MaxValue)
			{
				PIPointChangesCookie cookie = _changesCookie;
				_changesCookie = null;
				try
				{
					cookie?.Dispose();
				}
				catch (Exception ex)
				{
					if (AFETWTrace.IsErrorEnabled)
						AFETWTrace.WriteError(ex);
				}
			}
		}

		protected override void OnPeriodElapsed()
		{
			// Scanning repeats while a full chunk of ChunkSize changes comes back, because more
			// changes may still be pending.
			bool rescanNow = true;
			while (rescanNow)
			{
				IList<PIPointChangeInfo> changes;
				bool cacheNotRehydrated;
				Exception error = null;
				try
				{
					PIPointChangesCookie newCookie;
					changes = _piServer.FindChangedPIPoints(ChunkSize, _changesCookie, out newCookie, null) ??
							  ArrayHelper<PIPointChangeInfo>.Empty;
					// A backfilled scan means changes may have been missed, so it is handled like
					// a failure: both maps are cleared and an AFDataLossException is reported.
					cacheNotRehydrated = newCookie.BackfilledOnLastScan;
					if (cacheNotRehydrated)
						error = new AFDataLossException(AFTime.MinValue, AFTime.Now, false, string.Empty);
					// The cookie is replaced only after a successful call. After an exception the
					// old cookie is reused on the next run.
					_changesCookie = newCookie;
				}
				catch (Exception ex)
				{
					if (AFETWTrace.IsErrorEnabled)
						AFETWTrace.WriteError(ex);
					// On failure the changes list is empty, so rescanNow becomes false and the
					// loop ends after the maps are cleared.
					cacheNotRehydrated = true;
					error = ex;
					changes = ArrayHelper<PIPointChangeInfo>.Empty;
				}
				rescanNow = changes.Count >= ChunkSize;
				if (cacheNotRehydrated || changes.Count > 0)
				{
					// The token is advanced before eviction. Queries that started earlier still
					// hold the old token, so their results are rejected by the caching methods.
					_lastUpdateToken = _lastUpdateToken.NextUpdateToken;
					lock (_idsToCachedPoints)
					{
						_idUpdateToken = _lastUpdateToken;
						if (cacheNotRehydrated)
							_idsToCachedPoints.Clear();
						else
							foreach (PIPointChangeInfo changeEntry in changes)
								_idsToCachedPoints.Remove(changeEntry.ID);
					}
					lock (_namesToCachedPoints)
					{
						_nameUpdateToken = _lastUpdateToken;
						if (cacheNotRehydrated)
							_namesToCachedPoints.Clear();
						else
							foreach (PIPointChangeInfo changeEntry in changes)
							{
								// For a rename both the old and the new name are evicted, which
								// also drops any cached "missing" marker for the new name.
								if (changeEntry.OldName != null)
									_namesToCachedPoints.Remove(changeEntry.OldName);
								if (changeEntry.NewName != null)
									_namesToCachedPoints.Remove(changeEntry.NewName);
							}
					}

					if (cacheNotRehydrated)
					{
						// Notifications are raised after both locks have been released.
						_piServer.OnPointChangesError(error);
					}
					else
					{
						_piServer.OnPointChanges(changes);
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (_changesCookie != null)
					{
						// Disposal errors are logged rather than thrown, so base.Dispose still
						// runs.
						_changesCookie.Dispose();
					}
				}
				catch (Exception ex)
				{
					if (AFETWTrace.IsErrorEnabled)
						AFETWTrace.WriteError(ex);
				}
			}
			base.Dispose(disposing);
		}

		private static readonly TimeSpan MaxCheckPeriod = TimeSpan.FromSeconds(5);
		private const Int32 ChunkSize = 50000;

		/// <summary>
		/// A null value marks a name looked up and found not to exist. Keys use the server's
		/// point-name comparer.
		/// </summary>
		private readonly Dictionary<string, Stream> _namesToCachedPoints = new Dictionary<string, Stream>(PIServer.PointNameComparer);
		private UpdateToken _nameUpdateToken;
		private readonly Dictionary<Int32, Stream> _idsToCachedPoints = new Dictionary<Int32, Stream>();
		private UpdateToken _idUpdateToken;

		private readonly PIServer _piServer;
		private PIPointChangesCookie _changesCookie;
		/// <summary>
		/// Source of new tokens, advanced by the constructor and by scans that change the maps.
		/// </summary>
		private UpdateToken _lastUpdateToken;
	}
}
