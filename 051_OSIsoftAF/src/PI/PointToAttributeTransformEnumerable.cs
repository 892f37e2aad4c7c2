/*
 * Pairs a stream of per-point results with the AF attributes that asked for them, so each value
 * comes out converted and carrying its attribute. The enumerator first groups the attributes by PI
 * server, in the order each server is first seen, and folds attributes that share a point ID on
 * the same server into one entry. Each value from the stream is then matched to the next entry,
 * and an entry with duplicates yields that same value once for every attribute it holds. Example:
 * attributes A(server1, point 5), B(server2), C(server1, point 5), D(server1, point 9) with values
 * v1, v2, v3 yield (v1,A), (v1,C), (v2,D), (v3,B).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.PI.Net;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Each call to GetEnumerator builds a new enumerator and regroups the attribute list, so the
	/// grouping reflects the attributes' points and servers at that moment.
	/// </summary>
	internal class PointToAttributeTransformEnumerable<TValue> : IEnumerable<TValue> where TValue : class
	{
		private readonly IList<AFAttribute>     _attributeList;
		private readonly IEnumerable<TValue>    _values;
		private readonly IAFDataCallToPI<TValue> _dataCall;

		internal PointToAttributeTransformEnumerable(IList<AFAttribute> attributeList, IEnumerable<TValue> values, IAFDataCallToPI<TValue> dataCall)
		{
			_attributeList = attributeList;
			_values        = values;
			_dataCall      = dataCall;
		}

		#region IEnumerable<TValue> Members
		public IEnumerator<TValue> GetEnumerator()
		{
			return new PIPointToAFAttributeEnumerator<TValue>(_attributeList, _values, _dataCall);
		}
		#endregion

		#region IEnumerable Members
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		/// <summary>
		/// One attribute slot in the enumeration: the first attribute seen for a point, plus any
		/// later attributes on the same server that resolved to the same point ID.
		/// </summary>
		private class EnumerationEntry : IEnumerable<AFAttribute>
		{
			public AFAttribute Attribute { get; set; }
			public List<AFAttribute> Duplicates { get; set; }
			public bool HasDuplicates => Duplicates != null && Duplicates.Count > 0;

			public IEnumerator<AFAttribute> GetEnumerator()
			{
				return new EnumerationEntryEnumerator(this);
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			/// <summary>
			/// Yields Attribute first and then each item of Duplicates in order; for A with
			/// duplicates [B, C] it gives A, B, C and then false.
			/// </summary>
			private class EnumerationEntryEnumerator : IEnumerator<AFAttribute>
			{
				private const int INITIAL_INDEX = -1;
				private AFAttribute _attribute;
				private EnumerationEntry _entry;
				private bool _atEnd;
				/// <summary>
				/// Stays -1 while Attribute is current and becomes the index into Duplicates after
				/// that.
				/// </summary>
				private int _entryIndex = INITIAL_INDEX;

				internal EnumerationEntryEnumerator(EnumerationEntry entry)
				{
					if (entry == null)
					{
						throw new ArgumentNullException(nameof(entry));
					}
					_entry = entry;
				}

				#region IEnumerator<AFAttribute> Members
				public AFAttribute Current
				{
					get
					{
						return _attribute;
					}
				}
				#endregion

				#region IDisposable Members
				public void Dispose()
				{
				}
				#endregion

				#region IEnumerator Members
				object IEnumerator.Current
				{
					get
					{
						return _attribute;
					}
				}

				public bool MoveNext()
				{
					if (_atEnd)
					{
						return false;
					}

					// The first call, with nothing current yet, selects the primary attribute.
					if (_attribute == null && _entryIndex == INITIAL_INDEX)
					{
						_attribute = _entry.Attribute;
					}
					else
					{
						// With no duplicates the entry ends after its primary attribute.
						if (_entryIndex == INITIAL_INDEX && (!_entry.HasDuplicates))
						{
							_attribute = null;
							_atEnd = true;
						}
						else
						{
							// Once the index reaches Duplicates.Count, _atEnd stays true and every
							// later call returns false.
							_entryIndex++;
							if (_entryIndex < _entry.Duplicates.Count)
							{
								_attribute = _entry.Duplicates[_entryIndex];
							}
							else
							{
								_atEnd = true;
							}
						}
					}
					return (!_atEnd);
				}

				public void Reset()
				{
					throw new NotSupportedException(Resources.ERR_ENUMERATOR_CANNOT_BE_RESET);
				}
				#endregion
			}
		}

		/// <summary>
		/// Walks three nested levels (server list, entry within server, attribute within entry) in
		/// step with the value enumerator.
		/// </summary>
		internal class PIPointToAFAttributeEnumerator<TValueEnum> : IEnumerator<TValueEnum> where TValueEnum : class
		{
			private IEnumerator<EnumerationEntry>				_entryEnumerator;
			private IEnumerator<AFAttribute>					_attributeEnumerator;
			private IEnumerator<TValueEnum>						_valueEnumerator;
			private IAFDataCallToPI<TValueEnum>					_dataCall;



			private IEnumerator<List<EnumerationEntry>>			_entryListEnumerator;
			private bool										_atStart = true;
			/// <summary>
			/// Outer index is the server's position by first appearance in the attribute list; each
			/// inner list holds that server's entries in attribute order.
			/// </summary>
			private List<List<EnumerationEntry>>				_entriesByServer = new List<List<EnumerationEntry>>();

			internal PIPointToAFAttributeEnumerator(IList<AFAttribute> attributeList,
													IEnumerable<TValueEnum> values, 
													IAFDataCallToPI<TValueEnum> dataCall)
			{
				BuildList(attributeList);
                _dataCall               = dataCall;
                _entryListEnumerator    = _entriesByServer.GetEnumerator();
                // Positions the entry and attribute enumerators before the first MoveNext; with an
                // empty attribute list _attributeEnumerator stays null, and MoveNext then returns
                // false at once.
                if (_entryListEnumerator.MoveNext())
                {
                    _entryEnumerator	= _entryListEnumerator.Current.GetEnumerator();
                    if (_entryEnumerator != null && _entryEnumerator.MoveNext())
                    {
                        _attributeEnumerator = _entryEnumerator.Current.GetEnumerator();
                    }
                }
                // Values are read lazily, one per entry, only as MoveNext advances past an entry.
                _valueEnumerator        = values.GetEnumerator();
            }

            /// <summary>
            /// Used when an attribute yields no PI point; it only handles attributes whose data
            /// reference plug-in has the PI point data reference's ID, and it returns null for any
            /// other attribute or when the property lookup throws.
            /// </summary>
            private static PIServer GetPIServerFromDR(AFAttribute attr)
			{
				PIServer pi = null;

				// WARNING DR - using reflection - not futureproof
				if (attr.DataReferencePlugIn != null && attr.DataReferencePlugIn.ID == AFDataReference.GetPIPointDataReference(null).ID)
				{
					try
					{
						pi = PIServer.FindPIServer(attr.DataReference.GetType().GetProperty("PIServer").GetValue(attr.DataReference).ToString());
					}
					catch(Exception e)
					{
						// The exception is only traced; a null return makes BuildList throw
						// InvalidOperationException for this attribute.
						if (AFETWTrace.IsErrorEnabled)
						{
							AFETWTrace.WriteError(e);
						}
					}
				}
				return pi;
			}

			/// <summary>
			/// Throws for any attribute whose server cannot be found, so the exception leaves the
			/// constructor and GetEnumerator.
			/// </summary>
			private void BuildList(IList<AFAttribute> attributeList)
			{
				Dictionary<PIServer, int>								serverToIndexMap = new Dictionary<PIServer, int>();
                // Point ID to entry, kept per server, so the same point ID on different servers
                // stays separate.
                Dictionary<PIServer, Dictionary<int, EnumerationEntry>> piPointWithinRun = new Dictionary<PIServer, Dictionary<int, EnumerationEntry>>();

				foreach (AFAttribute attr in attributeList)
				{
					PIPoint			point = null;
					PIServer		server = null;

					try
					{
						point = attr.PIPoint;
						if (point != null)
						{
							server = point.Server;
						}
						else
						{
							// If we got a point, we can get the server. If we don't get a point back, then we should go and look for a DR with a PIServer and use that.
							server = GetPIServerFromDR(attr);
						}
					}
					catch (PIException)	// This can happen if the PI 2 Point doesn't actually exist. Try to get a valid PIServer from some other source and use that.
					{
						server = GetPIServerFromDR(attr);
					}

					if (server != null)
					{
						int serverIndex = -1;
						int ptID = -1;

						// When point is null, reading its ID throws and is swallowed, leaving ptID
						// at -1; such attributes always get their own entry and are never merged
						// as duplicates.
						try	{ ptID = point.ID; } catch {} // this can throw an exception if point was not initialized. Bad point shouldn't be possible in this code path but obscure case identified by synthetic transaction.
                    
						// now based on the server, see if we have seen the server in this run already.  If so, find the server index list and add the attiribute to the
						// enumeration structure.  If we have not seen the server yet, we have to create a server index entry, create the enumeration structure, and add
						// the attribute. 
						if (serverToIndexMap.TryGetValue(server, out serverIndex))
						{
							// The same point already seen on this server: the attribute joins that
							// entry and uses no value of its own.
							if (ptID != -1 && piPointWithinRun.ContainsKey(server) && piPointWithinRun[server].ContainsKey(ptID))
							{
								EnumerationEntry entry = piPointWithinRun[server][ptID];
								if (entry.Duplicates == null)
								{
									entry.Duplicates = new List<AFAttribute>();
								}
								entry.Duplicates.Add(attr);
							}
							else
							{
								EnumerationEntry entry = new EnumerationEntry()
								{
									Attribute = attr
								};
								_entriesByServer[serverIndex].Add(entry);
								// Only attempt to optimize if pt is valid.
								if (ptID != -1)
								{
									if (!piPointWithinRun.ContainsKey(server))
									{
										piPointWithinRun.Add(server, new Dictionary<int, EnumerationEntry>());
									}
									piPointWithinRun[server].Add(point.ID, entry);
								}
							}
						}
						else
						{
							// First attribute for a new server: its list is appended, and the
							// index recorded is its position in _entriesByServer.
							List<EnumerationEntry> serverList = new List<EnumerationEntry>();
							EnumerationEntry entry = new EnumerationEntry();
							entry.Attribute = attr;
							serverList.Add(entry); // Note, it is documented that ((List<EnumerationEntry>)Add returns void.)
							_entriesByServer.Add(serverList);
							serverToIndexMap.Add(server, _entriesByServer.Count - 1);
							// Only attempt to optimize if pt is valid.
							if (ptID != -1)
							{
								Dictionary<int, EnumerationEntry> pointDictionary = new Dictionary<int, EnumerationEntry>();
								pointDictionary.Add(point.ID, entry);
								piPointWithinRun.Add(server, pointDictionary);
							}
						}
					}
					else
					{
						throw new InvalidOperationException(Resources.ERR_PIServerNull);
					}
				}
			}

			/// <summary>
			/// Returns null before the first MoveNext.
			/// </summary>
			private TValueEnum GetCurrent()
			{
				if (_atStart)
				{
					return null;
				}

                // This is what is returned by default. The conversion will convert this
                // value and return the same object.
				TValueEnum value = _valueEnumerator.Current;
                // A value shared by several attributes goes through the ref overload, which may
                // hand back a different object for each attribute instead of converting the one
                // value in place.
                if (_entryEnumerator.Current.HasDuplicates)
				{
                    _dataCall.CloneAndConvertResultFromPI(ref value, _attributeEnumerator.Current);
                }
				else
				{
					// before returning, transformit to an AFValue and
					// set the AFAttribute as context
                    _dataCall.ConvertResultFromPI(value, _attributeEnumerator.Current);
                }

				return value;
			}

			#region IEnumerator<TValueEnum> Members
			public TValueEnum Current
			{
				get
				{
					return GetCurrent();
				}
			}
			#endregion

			#region IDisposable Members
			/// <summary>
			/// When the values come from a PIPageProcessor, disposing the value enumerator also
			/// disposes that processor, which cancels and waits for its background task.
			/// </summary>
			public void Dispose()
			{
                if (_entryEnumerator != null)
                {
                    _entryEnumerator.Dispose();
                }
                if (_attributeEnumerator != null)
                {
                    _attributeEnumerator.Dispose();
                }
                if (_entryListEnumerator != null)
                {
                    _entryListEnumerator.Dispose();
                }
                if (_valueEnumerator != null)
                {
                    _valueEnumerator.Dispose();
                }
            }
			#endregion

			#region IEnumerator Members
            object IEnumerator.Current
			{
				get
				{
					return GetCurrent();
				}
			}

			/// <summary>
			/// Advances within the current entry's attributes first; only when those run out does
			/// it take the next value and move to the next entry, then to the next server's
			/// entries.
			/// </summary>
			public bool MoveNext()
			{
                if (_attributeEnumerator == null)
                {
                    return false;
                }
                bool getNextValue = _atStart || _attributeEnumerator.MoveNext();
				if (_atStart)
				{
					_atStart = false;
					// The first call must advance the attribute and the value together, so the
					// primary attribute pairs with the first value.
					getNextValue = _attributeEnumerator.MoveNext() && _valueEnumerator.MoveNext();
				}

				if (!getNextValue)
				{
					// Enumeration ends as soon as values run out, even if entries remain; if
					// entries run out first, one extra value has still been read before false is
					// returned.
					getNextValue = _valueEnumerator.MoveNext();
					if (getNextValue)
					{
						getNextValue = _entryEnumerator.MoveNext();

                        _attributeEnumerator.Dispose();

                        if (getNextValue)
                        {
                            _attributeEnumerator = _entryEnumerator.Current.GetEnumerator();
                            getNextValue = _attributeEnumerator.MoveNext();
                        }
                        else
                        {
                            // The current server's entries are used up, so move on to the next
                            // server's list.
                            getNextValue = _entryListEnumerator.MoveNext();

                            if (_entryEnumerator != null)
                            {
                                _entryEnumerator.Dispose();
                            }

                            if (getNextValue)
                            {
                                _entryEnumerator = _entryListEnumerator.Current.GetEnumerator();
                                getNextValue = _entryEnumerator.MoveNext();
                                if (getNextValue)
                                {
                                    _attributeEnumerator = _entryEnumerator.Current.GetEnumerator();
                                    getNextValue = _attributeEnumerator.MoveNext();
                                }
                            }
                        }
                    }
				}
				return getNextValue;
			}

			/// <summary>
			/// Not supported, because the value enumerator is consumed as it goes and cannot be
			/// replayed.
			/// </summary>
			public void Reset()
			{
				throw new NotSupportedException(Resources.ERR_ENUMERATOR_CANNOT_BE_RESET);
			}
			#endregion
		}
		}
}
