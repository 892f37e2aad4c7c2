using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.AF.Search
{
	/// <summary>
	/// Used to store a list of AFSearchTokenBase derived tokens.
	/// </summary>
	[Serializable]
	public sealed class AFSearchTokenCollection : IList<AFSearchTokenBase>
	{
		AFSearchTokenBase[] _tokens;
		/// <summary>
		/// Exposing the array as IList makes Insert, RemoveAt, Remove and Clear throw
		/// NotSupportedException, because an array has a fixed size; only the wrapper can change
		/// the contents, by replacing _tokens.
		/// </summary>
		IList<AFSearchTokenBase> Tokens => _tokens;

		/// <summary>
		/// Initializes a new instance of the AFSearchTokenCollection class.
		/// </summary>
		/// <param name="tokens">The tokens to be added to the collection.</param>
		internal AFSearchTokenCollection(IList<AFSearchTokenBase> tokens)
		{
			_tokens = new AFSearchTokenBase[tokens?.Count ?? 0];
			tokens?.CopyTo(_tokens, 0);
		}

		/// <summary>
		/// Initializes a new instance of the AFSearchTokenCollection class.
		/// </summary>
		/// <param name="tokens">The obsolete tokens to be added to the collection.</param>
		/// <remarks>Obsolete call left to avoid binary incompatibilities</remarks>
		internal AFSearchTokenCollection(IList<AFSearchToken> tokens)
		{
			_tokens = new AFSearchTokenBase[tokens?.Count ?? 0];

			if (tokens != null)
			{
				// Each token is added one at a time so that the conversion to AFSearchTokenBase
				// happens through the static type rather than a runtime cast of the list.
				List<AFSearchTokenBase> values = new List<AFSearchTokenBase>(tokens.Count);

				// Can't do List<> = tokens.ToList<AFSearchTokenBase>() as it will fail at runtime
				// Error: System.InvalidCastException: Unable to cast object of type 'OSIsoft.AF.Search.AFSearchToken' to type 'OSIsoft.AF.Search.AFSearchTokenBase'.
				foreach (AFSearchToken token in tokens)
				{
					values.Add(token);
				}

				values.CopyTo(_tokens, 0);
			}
		}

		/// <summary>
		/// Searches the Search Token Collection recursively for a search token with the given filter. The first search token found will be returned.
		/// </summary>
		/// <param name="filter">The filter to search for.</param>
		/// <param name="token">The search token that was found.</param>
		/// <returns>A boolean which is true if a token was found, false otherwise.</returns>
		public bool TryFindSearchToken(AFSearchFilter filter, out AFSearchTokenBase token)
			=> TryFindSearchToken<AFSearchTokenBase>(filter, out token);

		internal bool TryFindSearchToken<T>(AFSearchFilter filter, out T token) where T : AFSearchTokenBase
		{
			token = FindFirstSearchTokenOfFilter<T>(new AFSearchFilter[] { filter });

			return token != null;
		}

		/// <summary>
		/// Breadth-first search: every token at one level is checked before any subtoken, so a
		/// match near the top wins over a deeper one even if the deeper one comes earlier in order.
		/// </summary>
		internal T FindFirstSearchTokenOfFilter<T>(IList<AFSearchFilter> filters) where T : AFSearchTokenBase
		{
			// This list is a queue that grows while it is read; the index loop below picks up
			// parents added during the walk, so no recursion is needed.
			List<IAFSearchTokenWithTokens> tokens = new List<IAFSearchTokenWithTokens>();
			foreach (AFSearchTokenBase token in Tokens)
			{
				// A token that matches is returned without looking inside it, even if it also
				// holds subtokens.
				if (token is T shortToken && filters.Contains(shortToken.Filter))
				{
					return shortToken;
				}

				if (token is IAFSearchTokenWithTokens longToken)
				{
					tokens.Add(longToken);
				}
			}

			for (int i = 0; i < tokens.Count; i++)
			{
				foreach (AFSearchTokenBase token in tokens[i].TokenCollection)
				{
					if (token is T shortToken && filters.Contains(shortToken.Filter))
					{
						return shortToken;
					}

					if (token is IAFSearchTokenWithTokens longToken)
					{
						tokens.Add(longToken);
					}
				}
			}

			// Null here means nothing matched, and TryFindSearchToken reports that as false.
			return null;
		}

		/// <summary>
		/// Searches the Search Token Collection for AFSearchTokens with the given filter. The first level only is searched.
		/// </summary>
		/// <param name="filter">The filter to search for.</param>
		/// <param name="tokens">A list of tokens matching the filter criteria.</param>
		/// <returns>True if they are matching tokens, false otherwise.</returns>
		public bool TryFindSearchTokens(AFSearchFilter filter, out IList<AFSearchTokenBase> tokens)
		{
			// The output list is always created, so callers get an empty list rather than null
			// when nothing matches.
			tokens = new List<AFSearchTokenBase>();

			// A None filter never matches, even though container tokens built from it carry that
			// filter.
			if (filter == AFSearchFilter.None)
			{
				return false;
			}

			bool found = false;
			foreach (AFSearchTokenBase token in Tokens)
			{
				if (token.Filter == filter)
				{
					found = true;
					tokens.Add(token);
				}
			}

			return found;
		}

		/// <summary>
		/// Searches the Search Token Collection using recursion for AFSearchTokens with the given filter.
		/// </summary>
		/// <param name="filter">The filter to search for.</param>
		/// <param name="tokens">A list of tokens matching the filter criteria.</param>
		/// <returns>True if they are matching tokens, false otherwise.</returns>
		internal bool TryFindSearchTokensRecursive(AFSearchFilter filter, out IList<AFSearchTokenBase> tokens)
		{
			tokens = new List<AFSearchTokenBase>();

			List<IAFSearchTokenWithTokens> parents = new List<IAFSearchTokenWithTokens>();

			// Check this list first
			foreach (AFSearchTokenBase token in Tokens)
			{
				// A token that matches is collected but its own subtokens are not searched, so
				// matches nested inside a matching token are left out.
				if (filter == token.Filter)
				{
					tokens.Add(token);
				}
				else if (token is IAFSearchTokenWithTokens longToken)
				{
					parents.Add(longToken);
				}
			}

			// Work down the parenthood list
			for (int i = 0; i < parents.Count; i++)
			{
				// check the subtoken list
				foreach (AFSearchTokenBase token2 in parents[i].TokenCollection)
				{
					if (filter == token2.Filter)
					{
						tokens.Add(token2);
					}
					else if (token2 is IAFSearchTokenWithTokens longToken)
					{
						parents.Add(longToken);
					}
				}
			}

			if (tokens.Count > 0)
			{
				return true;
			}

			// Unlike TryFindSearchTokens, a miss sets the output to null, not to an empty list.
			tokens = null;
			return false;
		}

		/// <summary>
		/// Converts the values of a list to its equivalent AFSearchTokenKeyword representation.
		/// </summary>
		/// <returns>A string that represents a string of search tokens.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString() => AFSearchTokenBase.ToString(Tokens);

		#region IList<AFSearchToken> Members

		#region Read Only

		/// <summary>
		/// Gets the number of tokens contained in the collection.
		/// </summary>
		public int Count => Tokens.Count;

		#region IEnumerator Members

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>An enumerator for the collection.</returns>
		public IEnumerator<AFSearchTokenBase> GetEnumerator() => Tokens.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		#endregion

		#endregion

		#region !Read Only

		/// <summary>
		/// Add an element to the collection.
		/// </summary>
		/// <param name="item">The object to add to the object.</param>
		/// <remarks><para>By default, this adds an object to the end of the collection.</para></remarks>
		public void Add(AFSearchTokenBase item) => Insert(Tokens.Count, item);

		/// <summary>
		/// Insert an element into the collection.
		/// </summary>
		/// <param name="index">A zero based index. The object is inserted into the
		/// collection at this index.</param>
		/// <param name="item">The object to insert into the collection.</param>
		public void Insert(int index, AFSearchTokenBase item) => Tokens.Insert(index, item);

		/// <summary>
		/// Removes the element at the specified index from the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		public void RemoveAt(int index) => Tokens.RemoveAt(index);

		/// <summary>
		/// Removes the first occurrence of a specific object from the  collection.
		/// </summary>
		/// <param name="item">The object to remove from the collection.</param>
		/// <returns>True if the object is removed from the collection.</returns>
		public bool Remove(AFSearchTokenBase item) => Tokens.Remove(item);

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		public void Clear() => Tokens.Clear();

		#endregion

		/// <summary>
		/// Gets the token at the specified index. Setting a token is not supported.
		/// </summary>
		/// <param name="index">The zero-based index of the token.</param>
		public AFSearchTokenBase this[int index]
		{
			get { return Tokens[index]; }
			// Writing by index always throws; the wrapper's indexer writes the array directly
			// instead.
			set { throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY); }
		}
		/// <summary>
		/// Gets a value that indicates whether the collection is read-only.
		/// </summary>
		public bool IsReadOnly => true;

		/// <summary>
		/// Returns the index of a specified value in the collection.
		/// </summary>
		/// <param name="item">The object to find.</param>
		/// <returns>A zero-based or negative one if not found.</returns>
		public int IndexOf(AFSearchTokenBase item) => Tokens.IndexOf(item);

		/// <summary>
		/// Determines whether the specified value exists within the collection.
		/// </summary>
		/// <param name="item">The object to find in the collection.</param>
		/// <returns>True if the object is found in the collection.</returns>
		public bool Contains(AFSearchTokenBase item) => Tokens.Contains(item);

		/// <summary>
		/// Copies the contents of the collection to the specified array.
		/// </summary>
		/// <param name="array">The destination array.</param>
		/// <param name="arrayIndex">The zero based index to copy items.</param>
		public void CopyTo(AFSearchTokenBase[] array, int arrayIndex) =>
				Tokens.CopyTo(array, arrayIndex);

		#endregion

		#region AFSearchTokenCollectionWrapper

		internal AFSearchTokenCollectionWrapper GetWrapper() => new AFSearchTokenCollectionWrapper(this);

		/// <summary>
		/// A wrapper type to IList that ensures Type Safety.
		/// </summary>
		[Serializable]
		internal sealed class AFSearchTokenCollectionWrapper : IList<AFSearchToken>, IEquatable<IList<AFSearchTokenBase>>
		{
			internal AFSearchTokenCollection TokenCollection { get; }

			internal AFSearchTokenCollectionWrapper(in IList<AFSearchTokenBase> tokens)
			{
				// An existing AFSearchTokenCollection is shared, so changes made through the
				// wrapper show in that collection; any other list is copied.
				TokenCollection = tokens as AFSearchTokenCollection ?? new AFSearchTokenCollection(tokens);
			}

			#region IList<OSIsoft.AF.Search.AFSearchToken> Members

			public AFSearchToken this[int index]
			{
				// The cast throws InvalidCastException if the stored token is not an
				// AFSearchToken.
				get { return (AFSearchToken)TokenCollection[index]; }
				// The value goes straight into the array, bypassing the read-only indexer of the
				// wrapped collection.
				set { TokenCollection._tokens[index] = value; }
			}

			#region Read only

			/// <summary>
			/// Gets the number of tokens contained in the collection.
			/// </summary>
			public int Count => TokenCollection.Count;

			#endregion

			#region Not Read Only

			/// <summary>
			/// Add an element to the collection.
			/// </summary>
			/// <param name="item">The object to add to the object.</param>
			/// <remarks><para>By default, this adds an object to the end of the collection.</para></remarks>
			public void Add(AFSearchToken item) => Insert(Count, item);

			/// <summary>
			/// Insert an element into the collection.
			/// </summary>
			/// <param name="index">A zero based index. The object is inserted into the
			/// collection at this index.</param>
			/// <param name="item">The object to insert into the collection.</param>
			public void Insert(int index, AFSearchToken item)
			{
				// Every change copies the array into a list, edits it, and stores a new array, so
				// each Insert or Remove costs time in proportion to Count.
				List<AFSearchTokenBase> values = new List<AFSearchTokenBase>(TokenCollection._tokens);
				values.Insert(index, item);

				TokenCollection._tokens = values.ToArray();
			}

			/// <summary>
			/// Removes the first occurrence of a specific object from the  collection.
			/// </summary>
			/// <param name="item">The object to remove from the collection.</param>
			/// <returns>True if the object is removed from the collection.</returns>
			public bool Remove(AFSearchToken item)
			{
				List<AFSearchTokenBase> values = new List<AFSearchTokenBase>(TokenCollection._tokens);
				bool toReturn = values.Remove(item);

				TokenCollection._tokens = values.ToArray();

				return toReturn;
			}

			/// <summary>
			/// Removes the element at the specified index from the collection.
			/// </summary>
			/// <param name="index">The zero-based index of the element to remove.</param>
			public void RemoveAt(int index)
			{
				List<AFSearchTokenBase> values = new List<AFSearchTokenBase>(TokenCollection._tokens);
				values.RemoveAt(index);

				TokenCollection._tokens = values.ToArray();
			}

			/// <summary>
			/// Removes all elements from the collection.
			/// </summary>
			public void Clear() => TokenCollection._tokens = Array.Empty<AFSearchTokenBase>();

			#endregion

			/// <summary>
			/// Gets a value that indicates whether the collection is read-only.
			/// </summary>
			public bool IsReadOnly => false;

			/// <summary>
			/// Determines whether the specified value exists within the collection.
			/// </summary>
			/// <param name="item">The object to find in the collection.</param>
			/// <returns>True if the object is found in the collection.</returns>
			public bool Contains(AFSearchToken item) => TokenCollection.Contains(item);

			/// <summary>
			/// Copies the contents of the collection to the specified array.
			/// </summary>
			/// <param name="array">The destination array.</param>
			/// <param name="arrayIndex">The zero based index to copy items.</param>
			public void CopyTo(AFSearchToken[] array, int arrayIndex)
			{
				if (array == null)
				{
					throw new ArgumentNullException(nameof(array));
				}

				// Copying stops at the end of the destination, so a short array gets only the
				// items that fit and no exception is thrown.
				for (int i = 0; i < Count && arrayIndex + i < array.Length; i++)
				{
					array[arrayIndex + i] = (AFSearchToken)TokenCollection[i];
				}
			}

			/// <summary>
			/// Returns the index of a specified value in the collection.
			/// </summary>
			/// <param name="item">The object to find.</param>
			/// <returns>A zero-based or negative one if not found.</returns>
			public int IndexOf(AFSearchToken item) => TokenCollection.IndexOf(item);

			/// <summary>
			/// Enumerates the tokens of the wrapped collection as AFSearchToken values.
			/// </summary>
			internal class AFSearchTokenEnumerator : IEnumerator<AFSearchToken>
			{
				private IEnumerator<AFSearchTokenBase> _enumerator;

				/// <summary>
				/// Initializes a new instance of AFSearchTokenEnumerator class.
				/// </summary>
				/// <param name="enumerator">Wraps a System.Collections.IEnumerator object.</param>
				internal AFSearchTokenEnumerator(ref IEnumerator<AFSearchTokenBase> enumerator) => _enumerator = enumerator;

				/// <summary>
				/// Gets the element in the collection at the current of the enumerator.
				/// </summary>
				public AFSearchToken Current => (AFSearchToken)_enumerator.Current;

				object IEnumerator.Current => Current;

				/// <summary>
				/// Releases all resources used by the AFSearchTokenEnumerator.
				/// </summary>
				public void Dispose()
				{
					Dispose(true);
					// No finalizer is defined, so this call only keeps derived types consistent
					// with the dispose pattern.
					GC.SuppressFinalize(this);
				}

				private void Dispose(bool disposing)
				{
					if (disposing && _enumerator != null)
					{
						_enumerator.Dispose();
						_enumerator = null;
					}
				}

				/// <summary>
				/// Advances the enumerator to the next element in the collection.
				/// </summary>
				/// <returns>True if the enumerator was successfully advanced to the next element, false if the
				/// enumerator has passed the end of the collection.</returns>
				public bool MoveNext() => _enumerator.MoveNext();

				/// <summary>
				/// Sets the enumerator to its initial position, which is before the first element in the collection.
				/// </summary>
				public void Reset() => _enumerator.Reset();
			}

			public IEnumerator<AFSearchToken> GetEnumerator()
			{
				var enumerator = TokenCollection.GetEnumerator();
				return new AFSearchTokenEnumerator(ref enumerator);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
			#endregion

			/// <summary>
			/// This defers to the collection's own Equals, which is not overridden here, so the
			/// result is reference equality with the collection.
			/// </summary>
			public bool Equals(IList<AFSearchTokenBase> other) => TokenCollection.Equals(other);
		}
		#endregion
	}
}
