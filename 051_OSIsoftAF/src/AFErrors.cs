/*
 * Collects the failures of a batch operation at three levels: per PI system, per PI server, and
 * per item key. Each system or server entry pairs one exception with the set of item keys that
 * failed through it. Every key added through such an entry is also written to the per-key Errors
 * map with that entry's stored exception. Each add path sets HasErrors. The maps are created on
 * first use, and the private *Enumerable views let Add read another instance without creating its
 * maps. MergeError folds repeated failures for one key into an AggregateException, and
 * AddStreamOperationStatusErrors turns a stream status's warnings into per-key errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.PI;
using OSIsoft.PI.Net;

namespace OSIsoft.AF
{
	public class AFErrors<TKey>
	{
		/// <summary>
		/// Maps each PI system to the first exception recorded for it and the set of keys that
		/// failed through it; null until PISystemErrorsWithItems is first read.
		/// </summary>
		private IDictionary<PISystem, KeyValuePair<Exception, ICollection<TKey>>> _piSystemErrorsWithItems;
		private IDictionary<PIServer, KeyValuePair<Exception, ICollection<TKey>>> _piServerErrorsWithItems; 
		private IDictionary<TKey, Exception> _errors;

		/// <summary>
		/// Set to true by every add path and never reset here; Add checks it to skip a source with
		/// nothing recorded.
		/// </summary>
		public bool HasErrors { get; set; }

		public IDictionary<PISystem, Exception> PISystemErrors => PISystemErrorsWithItems.ToDictionary(p => p.Key, p => p.Value.Key);
		internal IDictionary<PISystem, KeyValuePair<Exception, ICollection<TKey>>> PISystemErrorsWithItems
		{
			get
			{
				if (_piSystemErrorsWithItems == null)
				{
					_piSystemErrorsWithItems = new Dictionary<PISystem, KeyValuePair<Exception, ICollection<TKey>>>();
				}

				return _piSystemErrorsWithItems;
			}
		}

		/// <summary>
		/// Reads the map without creating it, so an instance with no system errors yields an empty
		/// sequence and stays unallocated.
		/// </summary>
		private IEnumerable<KeyValuePair<PISystem, KeyValuePair<Exception, ICollection<TKey>>>> PISystemErrorsWithItemsEnumerable => _piSystemErrorsWithItems ?? Enumerable.Empty<KeyValuePair<PISystem, KeyValuePair<Exception, ICollection<TKey>>>>();

		/// <summary>
		/// Returns the stored key set itself, not a copy, or null when the system has no entry; the
		/// lookup creates the empty map as a side effect.
		/// </summary>
		internal ICollection<TKey> GetItemsWithError(PISystem piSystem)
		{
			KeyValuePair<Exception, ICollection<TKey>> tryGetValue;
			if (PISystemErrorsWithItems.TryGetValue(piSystem, out tryGetValue))
			{
				return tryGetValue.Value;
			}
			return null;
		}

		public void AddPISystemError(PISystem system, Exception ex)
		{
			// Registers the system failure with no affected keys, so Errors is not touched.
			AddPISystemError(system, ex, null);
		}

		/// <summary>
		/// Only the first exception per system is kept. After (s, e1, [a]) then (s, e2, [b]), the
		/// entry holds e1 with {a, b}, and Errors maps both a and b to e1, replacing any earlier
		/// per-key error for them.
		/// </summary>
		internal void AddPISystemError(PISystem system, Exception ex, ICollection<TKey> items)
		{
			this.HasErrors = true;
			KeyValuePair<Exception, ICollection<TKey>> keyValuePair;
			if (!PISystemErrorsWithItems.TryGetValue(system, out keyValuePair))
			{
				PISystemErrorsWithItems[system] = new KeyValuePair<Exception, ICollection<TKey>>(ex, new HashSet<TKey>());
			}
			if (items != null)
			{
				foreach (TKey item in items)
				{
					PISystemErrorsWithItems[system].Value.Add(item);
					AddError(item, PISystemErrorsWithItems[system].Key);
				}
			}
		}

		public IDictionary<PIServer, Exception> PIServerErrors => PIServerErrorsWithItems.ToDictionary(p => p.Key, p => p.Value.Key);
		internal IDictionary<PIServer, KeyValuePair<Exception, ICollection<TKey>>> PIServerErrorsWithItems 
		{
			get
			{
				if (_piServerErrorsWithItems == null)
				{
					_piServerErrorsWithItems = new Dictionary<PIServer, KeyValuePair<Exception, ICollection<TKey>>>();
				}

				return _piServerErrorsWithItems;
			}
		}
		private IEnumerable<KeyValuePair<PIServer, KeyValuePair<Exception, ICollection<TKey>>>> PIServerErrorsWithItemsEnumerable => _piServerErrorsWithItems ?? Enumerable.Empty<KeyValuePair<PIServer, KeyValuePair<Exception, ICollection<TKey>>>>();

		internal ICollection<TKey> GetItemsWithError(PIServer piServer)
		{
			KeyValuePair<Exception, ICollection<TKey>> tryGetValue;
			if (PIServerErrorsWithItems.TryGetValue(piServer, out tryGetValue))
			{
				return tryGetValue.Value;
			}
			return null;	
		}

		public void AddPIServerError(PIServer piServer, Exception ex)
		{
			AddPIServerError(piServer, ex, null);
		}
		internal void AddPIServerError(PIServer piServer, Exception ex, ICollection<TKey> items)
		{
			this.HasErrors = true;
			KeyValuePair<Exception, ICollection<TKey>> keyValuePair;
			if (!PIServerErrorsWithItems.TryGetValue(piServer, out keyValuePair))
			{
				keyValuePair = new KeyValuePair<Exception, ICollection<TKey>>(ex, new HashSet<TKey>());
				PIServerErrorsWithItems[piServer] = keyValuePair;
			}
			if (items != null)
			{
				foreach (TKey item in items)
				{
					keyValuePair.Value.Add(item);
					AddError(item, keyValuePair.Key);
				}
			}
		}
		/// <summary>
		/// Same as AddPIServerError, except that a key which already has a per-key error is neither
		/// added to the server's set nor given the server's exception, so an earlier, more specific
		/// error survives.
		/// </summary>
		internal void AddPIServerErrorMissing(PIServer piServer, Exception ex, ICollection<TKey> items)
		{
			this.HasErrors = true;
			KeyValuePair<Exception, ICollection<TKey>> keyValuePair;
			if (!PIServerErrorsWithItems.TryGetValue(piServer, out keyValuePair))
			{
				PIServerErrorsWithItems[piServer] = keyValuePair = new KeyValuePair<Exception, ICollection<TKey>>(ex, new HashSet<TKey>());
				PIServerErrorsWithItems[piServer] = keyValuePair;
			}
			if (items != null)
			{
				foreach (TKey item in items)
				{
					if (!Errors.ContainsKey(item))
					{
						keyValuePair.Value.Add(item);
						AddError(item, keyValuePair.Key);
					}
				}
			}
		}
   
		/// <summary>
		/// When TKey is string, keys compare ordinal-ignore-case, so "Tag1" and "TAG1" share one
		/// entry; for any other TKey the cast gives null and the dictionary uses the default
		/// comparer.
		/// </summary>
		public IDictionary<TKey, Exception> Errors => _errors ?? (_errors = new Dictionary<TKey, Exception>(StringComparer.OrdinalIgnoreCase as IEqualityComparer<TKey>));
		private IEnumerable<KeyValuePair<TKey, Exception>> ErrorsEnumerable => _errors ?? Enumerable.Empty<KeyValuePair<TKey, Exception>>();

		/// <summary>
		/// Overwrites any exception already stored for the key.
		/// </summary>
		public void AddError(TKey key, Exception ex)
		{
			this.HasErrors = true;
			Errors[key] = ex;
		}

		internal void AddErrors(IEnumerable<TKey> keys, Exception ex)
		{
			foreach (TKey key in keys)
			{
				AddError(key, ex);
			}
		}

		/// <summary>
		/// Keeps the existing exception for keys already present and only fills in the rest.
		/// </summary>
		internal void AddErrorsMissing(IEnumerable<TKey> keys, Exception ex)
		{
			foreach (TKey key in keys)
			{
				if (!Errors.ContainsKey(key))
				{
					AddError(key, ex);
				}
			}
		}

		/// <summary>
		/// Merges another instance: its system and server entries go through the Add* paths, so an
		/// entry already present here keeps its own exception while gaining the other's keys. A
		/// null source or one with HasErrors false is ignored.
		/// </summary>
		internal void Add(AFErrors<TKey> errors)
		{
			if (errors == null || !errors.HasErrors)
			{
				return;
			}

			foreach (KeyValuePair<PISystem, KeyValuePair<Exception, ICollection<TKey>>> p in errors.PISystemErrorsWithItemsEnumerable)
			{
				AddPISystemError(p.Key, p.Value.Key, p.Value.Value);
			}

			foreach (KeyValuePair<PIServer, KeyValuePair<Exception, ICollection<TKey>>> sp in errors.PIServerErrorsWithItemsEnumerable)
			{
				AddPIServerError(sp.Key, sp.Value.Key, sp.Value.Value);
			}

			// Plain per-key errors run last and never replace a key already set, including keys
			// just filled from the system and server entries above.
			foreach (KeyValuePair<TKey, Exception> p in errors.ErrorsEnumerable)
			{
				if (!Errors.ContainsKey(p.Key))
				{
					AddError(p.Key, p.Value);
				}
			}
		}

		/// <summary>
		/// Combines with any earlier exception, flattening one level: prev A + new B gives
		/// Aggregate(A, B); prev Aggregate(A, B) + new C gives Aggregate(A, B, C); prev
		/// Aggregate(A) + new Aggregate(C, D) gives Aggregate(A, C, D).
		/// </summary>
		internal void MergeError(TKey key, Exception ex)
		{
			if (!Errors.ContainsKey(key))
			{
				AddError(key, ex);
			}
			else
			{
				Exception prevEx = Errors[key];
				AggregateException aggEx = ex as AggregateException;
				AggregateException aggPrevEx = prevEx as AggregateException;
				if (aggPrevEx != null)
				{
					List<Exception> exceptions = new List<Exception>(aggPrevEx.InnerExceptions);
					if (aggEx != null)
					{
						exceptions.AddRange(aggEx.InnerExceptions);
					}
					else
					{
						exceptions.Add(ex);
					}

					Errors[key] = new AggregateException(exceptions);
				}
				else if (aggEx != null)
				{
					// In this branch the incoming aggregate's inner exceptions come first and the
					// earlier single exception is appended after them: prev X + new Aggregate(C,
					// D) gives Aggregate(C, D, X).
					List<Exception> exceptions = new List<Exception>(aggEx.InnerExceptions);
					exceptions.Add(prevEx);

					Errors[key] = new AggregateException(exceptions);
				}
				else
				{
					Errors[key] = new AggregateException(prevEx, ex);
				}
			}
		}

		/// <summary>
		/// Acts only on a Warning status that has at least one warning. Each warning's key becomes
		/// an error key and is written with AddError, so it replaces any earlier error for that
		/// key.
		/// </summary>
		internal static void AddStreamOperationStatusErrors(PIServer piServer, AFErrors<string> errors, StreamOperationStatus status)
		{
			if (status.Type == PIStatusType.Warning && status.Warnings.Count > 0)
			{
				foreach (KeyValuePair<string, object> kvp in status.Warnings)
				{
					string errorkey = kvp.Key;
					IDictionary<string, object> warning = kvp.Value as IDictionary<string, object>;
					if (warning != null)
					{
						List<Exception> exceptions = new List<Exception>();
						foreach (var exkvp in warning)
						{
							OSIsoft.PI.Net.PIException piEx = exkvp.Value as OSIsoft.PI.Net.PIException;
							if (piEx != null)
							{
								// The entry's key becomes the ArgumentException's parameter name,
								// and the converted PI exception is kept as its inner exception.
								ArgumentException argEx = new ArgumentException(piEx.Message, exkvp.Key, OSIsoft.AF.PI.PIException.ConvertToPIException(piServer, piEx, null, null, false));
								exceptions.Add(argEx);
							}
							else if (exkvp.Value is Exception)
							{
								Exception ex = exkvp.Value as Exception;
								ArgumentException argEx = new ArgumentException(ex.Message, exkvp.Key, ex);
								exceptions.Add(argEx);
							}
						}
						// A single exception is stored as is and several are wrapped in one
						// AggregateException. When no entry held an exception, no error is
						// recorded for this key.
						if (exceptions.Count > 0)
						{
							if (exceptions.Count == 1)
							{
								errors.AddError(errorkey, exceptions[0]);
							}
							else
							{
								errors.AddError(errorkey, new AggregateException(exceptions));
							}
						}
					}
					else if (kvp.Value is OSIsoft.PI.Net.PIException)
					{
						errors.AddError(errorkey, OSIsoft.AF.PI.PIException.ConvertToPIException(piServer, (OSIsoft.PI.Net.PIException) kvp.Value, null, null, false));
					}
					else
					{
						// Neither a dictionary nor a PI exception, so the whole status is
						// converted and stored under this key.
						errors.AddError(errorkey, PIServer.ConvertPIStatusToException(piServer, status));
					}
				}
			}
		}
	}
}
