/*
 * Result containers that also inherit AFErrors, so a batch call can return values and per-key
 * failures in one object. AFListResults keeps results in insertion order, and AFKeyedResults keeps
 * them by key. Both allocate their storage on first use. Count reports 0 without allocating.
 * Outside code sees them as read-only: AddResult and AddResults are the only ways to add, and the
 * mutating interface members throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF
{
	public sealed class AFListResults<TKey, TResult> : AFErrors<TKey>, IList<TResult>
	{
		private List<TResult> _results;

		public AFListResults()
		{
		}

		public AFListResults(int capacity) : this()
		{
			_results = new List<TResult>(capacity);
		}

		/// <summary>
		/// Creates the list on first read; Count and the indexer check the field instead, so they
		/// do not allocate.
		/// </summary>
		public IList<TResult> Results => _results ?? (_results = new List<TResult>());

		public int Count
		{
			get
			{
				if (_results == null)
				{
					return 0;
				}
				return Results.Count;
			}
		}

		public TResult this[int index]
		{
			get
			{
				if (_results == null)
				{
					// With no storage yet, any index is out of range, so this throws the same
					// exception type a List would throw for a bad index.
					throw new ArgumentOutOfRangeException("index");
				}
				return Results[index];
			}
			set
			{
				// Results can be appended through AddResult or AddResults but never replaced or
				// removed.
				throw new NotImplementedException();
			}
		}

		public void AddResult(TResult result)
		{
			Results.Add(result);
		}

		/// <summary>
		/// Appends in order; a null sequence makes AddRange throw ArgumentNullException.
		/// </summary>
		public void AddResults(IEnumerable<TResult> results)
		{
			if (_results == null)
			{
				_results = new List<TResult>();
			}
			_results.AddRange(results);
		}
		
		int IList<TResult>.IndexOf(TResult item)
		{
			if (Results == null)
			{
				return -1;
			}
			return Results.IndexOf(item);
		}

		void IList<TResult>.Insert(int index, TResult item)
		{
			throw new NotImplementedException();
		}

		void IList<TResult>.RemoveAt(int index)
		{
			throw new NotImplementedException();
		}

		void ICollection<TResult>.Add(TResult item)
		{
			throw new NotImplementedException();
		}

		void ICollection<TResult>.Clear()
		{
			throw new NotImplementedException();
		}

		bool ICollection<TResult>.Contains(TResult item)
		{
			if (Results == null)
			{
				return false;
			}
			return Results.Contains(item);
		}

		void ICollection<TResult>.CopyTo(TResult[] array, int arrayIndex)
		{
			if (Results != null)
			{
				Results.CopyTo(array, arrayIndex);
			}
		}

		/// <summary>
		/// Reported as read-only because every mutating ICollection member throws.
		/// </summary>
		bool ICollection<TResult>.IsReadOnly => true;

		bool ICollection<TResult>.Remove(TResult item)
		{
			throw new NotImplementedException();
		}

		IEnumerator<TResult> IEnumerable<TResult>.GetEnumerator()
		{
			return Results.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Results.GetEnumerator();
		}
	}

	public sealed class AFKeyedResults<TKey, TResult> : AFErrors<TKey>, IEnumerable<TResult>
	{
		private Dictionary<TKey, TResult> _results;

		public AFKeyedResults()
		{
		}

		public AFKeyedResults(int capacity) : this()
		{
			_results = new Dictionary<TKey, TResult>(capacity, StringComparer.OrdinalIgnoreCase as IEqualityComparer<TKey>);
		}

		/// <summary>
		/// Uses the same ordinal-ignore-case comparison as the inherited Errors map when TKey is
		/// string.
		/// </summary>
		public IDictionary<TKey, TResult> Results => _results ?? (_results = new Dictionary<TKey, TResult>(StringComparer.OrdinalIgnoreCase as IEqualityComparer<TKey>));

		public int Count
		{
			get
			{
				if (_results == null)
				{
					return 0;
				}
				return Results.Count;
			}
		}

		public TResult this[TKey key]
		{
			get
			{
				TResult result;
				// A missing key returns default(TResult) rather than throwing, so null or zero can
				// mean either a missing key or a stored default.
				TryGetValue(key, out result);
				return result;
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		public bool TryGetValue(TKey key, out TResult value)
		{
			if (_results != null)
			{
				return Results.TryGetValue(key, out value);
			}

			// A null key throws even before any results exist, as a Dictionary lookup would.
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}

			value = default(TResult);
			return false;
		}

		public void AddResult(TKey key, TResult result)
		{
			Results[key] = result;
		}

		/// <summary>
		/// The non-generic enumerator yields KeyValuePair entries, while the generic one below
		/// yields only the values.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return Results.GetEnumerator();
		}

		IEnumerator<TResult> IEnumerable<TResult>.GetEnumerator()
		{
			return Results.Values.GetEnumerator();
		}
	}
}
