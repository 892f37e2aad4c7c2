namespace OSIsoft.AF.Analysis
{
	using OSIsoft.AF;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Diagnostics;
	using OSIsoft.AF.PI;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Security.Permissions;
	using System.Text;
	using System.Text.RegularExpressions;

    /// <summary>
    /// Class used to get and set variable mappings associated with an <see cref="AFAnalysisRule"/>
    /// </summary>
    public abstract class AFVariableMap
	{
		/// <summary>
		/// Separates a variable name from its mapped path within one ';'-delimited record; parsing
		/// looks it up ignoring case, so a name or path containing "||" splits at its first
		/// occurrence.
		/// </summary>
		private const string NameValueSeparator = "||";
		/// <summary>
		/// Name used for records that carry the ID of the preceding mapping rather than a variable
		/// of their own; any parsed name containing this text is skipped as a variable.
		/// </summary>
		private const string GUIDExt = "[GUID]";
		/// <summary>
		/// Trailing sentinel written after all ID records; parsing treats it as "no ID" so it never
		/// produces a Guid.
		/// </summary>
		private const string UnsetGUIDExt = "[UNSET]";
		/// <summary>
		/// Matches an optional leading version record such as "v2", which has no "||" and is
		/// skipped only when it is the first record.
		/// </summary>
		private readonly static Regex _versionRegex = new Regex("^v\\d+$", RegexOptions.IgnoreCase);

		/// <summary>
		/// Variable names are case-insensitive, so "Temp" and "temp" share one entry and the later
		/// one wins.
		/// </summary>
		private readonly static StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

		private readonly static char[] _splitChar = new char[] { ';' };

		/// <summary>
		/// get mappings
		/// </summary>
		/// <param name="getCopy">This indicates whether the instance should return a copy.
		/// Only the calling code can determine whether it is safe to return an internal reference or not.
		/// For example in <see cref="PersistedVariableMap"/> a copy need be returned since it isn't persisted until UpdateMappings is called.
		/// Conversely, in <see cref="InMemoryVariableMap" /> the internal mappings may be returned because they represent the final state and
		/// the caller now has the opportunity to persist if needed.
		/// </param>
		protected abstract Dictionary<string, AFVariableMappingData> GetMappings(bool getCopy);

		/// <summary>
		/// update mappings
		/// </summary>
		/// <param name="mappings">
		///	Either an empty list, a sub-list, or the object returned by <see cref="GetMappings" />.
		/// In the case that <see cref="GetMappings"/> returned an internalized mapping, typically
		/// <see cref="GetMappings"/> would be called with getCopy = false, updated, and passed right back to <see cref="UpdateMappings"/>
		/// so that there would be NOT be any new object (from the runtime's point of view) created.</param>
		protected abstract void UpdateMappings(IEnumerable<KeyValuePair<string, AFVariableMappingData>> mappings);


		/// <summary>
		/// See <see cref="AFVariableMap.ToString" />
		/// </summary>
		protected abstract String SerializedMappings {
			get;
		}


		/// <summary>
		/// Constructor to prevent the creation of unwanted <see cref="AFVariableMap"/>
		/// </summary>
		private AFVariableMap()
		{ }

		/// <summary>
		/// Creates an in-memory container for variable mappings
		/// </summary>
		/// <returns>An <see cref="AFVariableMap"/> object</returns>
		public static AFVariableMap Create()
		{
			return new InMemoryVariableMap( GetNewCollection() );
		}

		/// <summary>
		/// Creates an in-memory container for variable mappings based on a variable mapping string
		/// </summary>
		/// <param name="variableMappingString">The variable mapping string</param>
		/// <returns>An <see cref="AFVariableMap"/> object</returns>
		public static AFVariableMap Create( string variableMappingString)
		{
			return new InMemoryVariableMap( GetMappingsFromString( variableMappingString ) );
		}

		/// <summary>
		/// Creates an in-memory container for variable mappings based on the variable mapping stored in an <see cref="AFAnalysisRule"/> object
		/// <para>
		/// Changes made to variable mappings via this AFVariableMap object are not written back to the passed AFAnalysisRule
		/// object.
		/// </para>
		/// </summary>
		/// <param name="analysisRule">The analysis rule containing the variable mapping</param>
		/// <returns>An <see cref="AFVariableMap"/> object</returns>
		public static AFVariableMap Create( AFAnalysisRule analysisRule)
		{
			// A null rule yields an empty in-memory map rather than an exception.
			Dictionary<string, AFVariableMappingData> mappings;

			if (analysisRule == null) 
			{
				mappings = GetNewCollection();
			} 
			else 
			{
				mappings = GetMappingsFromString(analysisRule.VariableMapping);
			}

			return new InMemoryVariableMap(mappings);
		}

		/// <summary>
		/// Gets or sets the value of the mapping for the specified variable name.
		/// </summary>
		/// <param name="variableName">The name of the variable</param>
		/// <returns>A <see cref="AFVariableMappingData"/> object containing the mapped object path.
		/// If the variable name isn't mapped null will be returned.</returns>
		/// <remarks>
		/// Example:
		/// 
		/// <code>
		/// AFVariableMap map = AFVariableMap.Create(myAnalysis);
		/// AFVariableMappingData mapData = map["myVariable"]
		/// if (mapData != null)
		/// {
		///		Console.WriteLine(mapData.ToString());
		/// }
		/// </code>
		/// </remarks>
		public AFVariableMappingData this[String variableName]
		{
			get
			{
				AFVariableMappingData variableMapping;

				// Dictionary lookup throws on a null key, so null is answered here as "not
				// mapped".
				if ( variableName != null && TryGetMapping( variableName, out variableMapping))
				{
					return variableMapping;
				}

				return null; 
			}

			set
			{
				SetMapping(variableName, value);
			}
		}

		/// <summary>
		/// Attempts to get the mapped value for the specificed variable name
		/// </summary>
		/// <param name="variableName">The variable to retrieve the mapping for</param>
		/// <param name="variableMapping">The variable mapping value for the specified variable name</param>
		/// <returns>True if the variable name is mapped. False if it is not.</returns>
		/// <remarks><para>
		/// Example:
		/// </para>
		/// <code>
		/// AFVariableMap map = AFVariableMap.Create(myAnalysis);
		/// AFVariableMappingData value;
		/// if (map.TryGetMapping("myVariable", out value))
		/// {
		///		Console.WriteLine(value);
		/// }
		/// else
		/// {
		///		Console.WriteLine("No data was mapped to the \"myVariable\" variable");
		/// }
		/// </code>
		/// </remarks>
		public bool TryGetMapping(String variableName, out AFVariableMappingData variableMapping)
		{
			// Throws for a null name, unlike the indexer getter; the reference is not copied
			// because it is only read.
			return GetMappings(false).TryGetValue(variableName, out variableMapping);
		}

		/// <summary>
		/// Sets the mapped value for the specified variable name.
		/// </summary>
		/// <param name="variableName">The name of the variable to set the mapping for</param>
		/// <param name="variableMapping">The data to set for the specified variable name. If null then the variable name will
		/// be removed from the mappings.</param>
		/// <remarks>
		/// Example:
		/// <code>
		/// AFVariableMap map = AFVariableMap.Create(myAnalysis);
		/// map.SetMapping("myVariable", new AFVariableMappingData(templateAttribute));
		/// // map now has a template based mapping for "myVariable"
		/// map.SetMapping("myVariable", null);
		/// // map no longer has a mapping for "myVariable"
		/// </code>
		/// </remarks>
		public void SetMapping(String variableName, AFVariableMappingData variableMapping)
		{
			Dictionary<string, AFVariableMappingData> mappings = GetMappings(false);

			// A null value means "remove", so a mapping to null can never be stored.
			if (variableMapping != null)
			{
				mappings[variableName] = variableMapping;
			}
			else
			{
				mappings.Remove(variableName);
			}

			// For the in-memory map this is the same dictionary and the update is a no-op; for the
			// persisted map it re-serializes into the rule.
			UpdateMappings(mappings);
		}

		/// <summary>
		/// Updates all mapped data by determining if the target has any matching attributes or templates.
		/// </summary>
		/// <param name="target">The object that contains new paths for each of the variables in the variable map</param>
		public void RefreshMappings( AFObject target )
		{
			// Builds a new dictionary, so even the in-memory map gets a real update rather than
			// the reference short-circuit.
			Dictionary<string, AFVariableMappingData> mappingsToRefresh = RefreshMappings(GetMappings(false), target);

			// An empty map is left untouched rather than being rewritten to an empty string.
			if ( mappingsToRefresh.Count > 0 )
			{
				UpdateMappings(mappingsToRefresh);
			}
		}

		/// <summary>
		/// Refreshes the mapping paths of a collection against a new target.
		/// </summary>
		/// <param name="mappings">The collection to refresh</param>
		/// <param name="target">The object that contains new paths for each of the variables in the variable map</param>
		internal static Dictionary<string, AFVariableMappingData> RefreshMappings( Dictionary<string, AFVariableMappingData> mappings, AFObject target)
		{
			Dictionary<string, AFVariableMappingData> resolvedMappings = new Dictionary<string, AFVariableMappingData>(mappings.Count);

			foreach (KeyValuePair<string, AFVariableMappingData> item in mappings)
			{
				// Every entry is kept; entries that do not resolve against the target keep their
				// path and lose their ID.
				resolvedMappings[item.Key] = item.Value.ResolvedData(target);
			}

			return resolvedMappings;
		}

		/// <summary>
		/// Static helper for use with anything that needs to refresh mappings in a persisted variable mapping string.
		/// </summary>
		internal static String RefreshMappings(string mappingString, AFObject target, bool includeIds)
		{
			// Parses, re-resolves and re-serializes; records that fail to parse are dropped from
			// the result.
			return SerializeMappings(RefreshMappings(GetMappingsFromString(mappingString), target), includeIds);
		}

		/// <summary>
		/// Determines if the specified variable has a mapping object.
		/// </summary>
		/// <param name="variableName">The name of the variable to test against</param>
		/// <returns>True if the variable has a mapped path, false indicates it has no mapping.</returns>
		public Boolean IsVariableMapped(String variableName)
		{
			return GetMappings(false).ContainsKey(variableName);
		}

		/// <summary>
		/// Removes the specified variable from the collection
		/// </summary>
		/// <param name="variableName">The name of the variable to remove</param>
		/// <returns>True if the variable was removed. False indicates the variable was not found.</returns>
		public Boolean RemoveMapping(String variableName)
		{
			Dictionary<string, AFVariableMappingData> mappingsToUpdate = GetMappings(false);
			// The persisted map hands back a freshly parsed dictionary, so only a write-back
			// through UpdateMappings changes the rule.
			Boolean removed = mappingsToUpdate.Remove(variableName);
			if (removed)
			{
				UpdateMappings(mappingsToUpdate);
			}
			return removed;
		}

		/// <summary>
		/// Removes the specified variables from the collection
		/// </summary>
		/// <param name="variablesToRemove">A collection of variable names to remove</param>
		public void RemoveMappings(IEnumerable<String> variablesToRemove)
		{
			if (variablesToRemove != null)
			{
				Dictionary<string, AFVariableMappingData> mappingsToUpdate = GetMappings(false);
				bool dirty = false;

				foreach (String name in variablesToRemove)
				{
					if (mappingsToUpdate.Remove(name))
					{
						dirty = true;
					}
				}

				// Skips rewriting when none of the names existed, so an unchanged persisted string
				// is not re-serialized.
				if ( dirty )
				{
					UpdateMappings(mappingsToUpdate);
				}
			}
		}

		/// <summary>
		/// Removes all variables. except those specified.
		/// </summary>
		/// <param name="variablesToKeep">A collection of variable names that should not be removed.</param>
		public void ClearAllExceptSpecified(IEnumerable<string> variablesToKeep)
		{
			if (variablesToKeep == null)
			{
				throw new ArgumentNullException("variablesToKeep");
			}

			var mappings = this.GetMappings(false);

			var survivingMappings = new List<KeyValuePair<string, AFVariableMappingData>>();

			// Names to keep that are not mapped are ignored; a duplicate name adds a second pair,
			// and the later one wins on update.
			foreach (string name in variablesToKeep)
			{
				AFVariableMappingData mapping;

				if (mappings.TryGetValue(name, out mapping))
				{
					survivingMappings.Add(new KeyValuePair<string, AFVariableMappingData>(name, mapping));
				}
			}

			// ***************************************************************************
			// Avoid pushing back the mapping collection if there was nothing being removed
			// ***************************************************************************
			if (survivingMappings.Count != mappings.Count)
			{
				// The list is a new object, so the in-memory map clears and refills itself from
				// it.
				this.UpdateMappings(survivingMappings);
			}
		}

		/// <summary>
		/// Removes all variable mappings
		/// </summary>
		public void Clear()
		{
			UpdateMappings(Enumerable.Empty<KeyValuePair<String, AFVariableMappingData>>());
		}

		/// <summary>
		/// The serialized variable mappings as a string. This is a convenience method for getting the variable mapping
		/// string in a format ready to be persisted without have to worry about the format of that string.
		/// <see cref="AFAnalysisRule.VariableMapping"/>
		/// </summary>
		/// <returns>A string containing the serialized variable mapping data</returns>
		public override String ToString()
		{
			return this.SerializedMappings;
		}

		/// <summary>
		/// Gets a copy of all the variable mappings.
		/// </summary>
		/// <returns>Returns a dictionary of all variable mappings where variable name is the key.</returns>
		public IDictionary<String, AFVariableMappingData> GetMappings()
		{
			return GetMappings(true);
		}

		/// <summary>
		/// Sets all variable mappings with the input variable mappings.
		/// </summary>
		/// <param name="variableMappings">Variable mappings to set. The variable name is the key.</param>
		public void SetVariableMap(IEnumerable<KeyValuePair<String, AFVariableMappingData>> variableMappings)
		{
			UpdateMappings(variableMappings);
		}

		#region Private Implementation

		/// <summary>
		/// Creates a passthrough data structure
		/// </summary>
		/// <param name="analysisRule">The analysis rule data to pass through</param>
		/// <returns>An <see cref="AFVariableMap"/> containing the data specified</returns>
		internal static AFVariableMap CreatePersistedVariableMap(AFAnalysisRule analysisRule)
		{
			// Every read re-parses the rule's string and every write re-serializes it with IDs, so
			// changes land on the rule immediately.
			return new PersistedVariableMap(analysisRule);
		}

		// Persistence Strategy:
		// ------- Variable mapping string encoding-------
		// [ var_name '||' mapped_object_path] [ ';' '[GUID]' '||' '{XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}' ] [ ';' var_name '||' mapped_object_path ] ... [';' '[GUID]' '||' '[UNSET]']

		// NOTE:
		// A '[GUID]' record following a mapping holds the ID of the mapped object.
		// Mapping strings without '[GUID]' records are still loaded, with path only.

		/// <summary>
		/// Converts a variable mapping string to a variable mapping collection.
		/// </summary>
		/// <param name="variableMappingString">The variable mapping string in the persisted format</param>
		/// <returns>The new dictionary</returns>
		internal static Dictionary<string, AFVariableMappingData> GetMappingsFromString(string variableMappingString)
		{
			Dictionary<string, AFVariableMappingData> variableMapping = GetNewCollection();

			// if nothing to process, we return a Dictionary with 0 count
			if (variableMappingString != null)
			{
				// Empty records, such as from a trailing ';' or ";;", are dropped before indexing,
				// so the lookahead to index + 1 sees the next real record.
				string[] splits = variableMappingString.Split(_splitChar, StringSplitOptions.RemoveEmptyEntries);

				for (int count = splits.Length, index = 0; index < count; index++)
				{
					var expression = splits[index];

					//Retrieve the mapping delimiter
					int strSplit = expression.IndexOf(NameValueSeparator, StringComparison.OrdinalIgnoreCase);

					//If no delimiter found...
					if (strSplit == -1)
					{
						// A leading version record is skipped, anything else clears the mappings
						if (index == 0 && _versionRegex.IsMatch(expression.Trim()))
						{
							continue;
						}
						else
						{
							// One malformed record discards every mapping, including ones already
							// parsed, rather than leaving a partial map.
							variableMapping.Clear();
							if (AFETWTrace.IsErrorEnabled)
								AFETWTrace.WriteError("Invalid format for variable mapping string.  No '{0}' separator found", NameValueSeparator);
							break;
						}
					}

					try
					{
						// 1. The variable name is the key, the name of the variable in the variable pattern
						// 2. The mapping is the value, the xpath to resolve the value
						string variableName = expression.Substring(0, strSplit).Trim();
						string mapping = expression.Substring(strSplit + NameValueSeparator.Length).Trim();

						// 3. If GUID mapping we'll have an extra record and should be processed in next interation
						if (variableName.Contains(GUIDExt))
						{
							// ID records are consumed while handling the mapping before them; an
							// ID record with no mapping before it is ignored.
							continue;
						}
						else
						{
							// Stored path-only first, so the mapping survives even if the
							// following ID record is absent or unusable.
							variableMapping[variableName] = new AFVariableMappingData(mapping); // original default case for legacy (single extra record)
						}

						// 4. If we have a [GUID] next iteration record token and associated value, attempt to create for later synchronization
						if (count > index + 1)
						{
							// Throws ArgumentOutOfRangeException (an ArgumentException) when the
							// next record has no "||", which is caught below with the path-only
							// mapping already kept.
							string potentialGuidRecord = splits[index + 1].Substring(0, splits[index + 1].IndexOf(NameValueSeparator, StringComparison.OrdinalIgnoreCase)) == GUIDExt ? splits[index + 1] : null;
							if (potentialGuidRecord != null)
							{
								strSplit = potentialGuidRecord.IndexOf(NameValueSeparator, StringComparison.OrdinalIgnoreCase);
								var guidString = potentialGuidRecord.Substring(strSplit + NameValueSeparator.Length).Trim();
								// Both the empty value and the "[UNSET]" sentinel leave the
								// path-only mapping in place.
								if (!string.IsNullOrEmpty(guidString) && guidString != UnsetGUIDExt)
								{
									// A malformed Guid throws FormatException, which is not an
									// ArgumentException and is not caught here.
									Guid mappedID = new Guid(guidString);
									variableMapping[variableName] = new AFVariableMappingData(mapping, mappedID); // include GUID with existing string value
								}
							}
						}
					}
					catch (ArgumentException e)
					{
						if (AFETWTrace.IsErrorEnabled)
						{
							AFETWTrace.WriteError(e);
						}

					}
				}
			} //if anything to process...
			return variableMapping;
		}


		/// <summary>
		/// Serialize a variable mapping to a string
		/// </summary>
		/// <param name="mappings">The mapping to serialize</param>
		/// <param name="includeIds">Whether to include the <see cref="AFVariableMappingData.MappedID"/> records</param>
		/// <returns>The variable mapping string data</returns>
		internal static string SerializeMappings(IEnumerable<KeyValuePair<String, AFVariableMappingData>> mappings, bool includeIds)
		{
			StringBuilder variableMappingString = new StringBuilder();

			// if nothing to serialize, we return an empty string
			if (mappings.Count() > 0)
			{
				foreach (var item in mappings)
				{
					// A mapping with an empty path writes no name record, but its ID may still be
					// written below with no owning record.
					var aggregatePath = item.Value.MappedPath;
					if (!string.IsNullOrEmpty(aggregatePath))
					{
						variableMappingString.Append(item.Key);
						variableMappingString.Append(NameValueSeparator);
						variableMappingString.Append(aggregatePath);
						variableMappingString.Append(";");
					}

					if (includeIds)
					{
						// add ids
						var aggregateGUID = item.Value.MappedID;
						// Empty IDs get no record, so parsing reloads such a mapping path-only.
						if (aggregateGUID != Guid.Empty)
						{
							variableMappingString.Append(GUIDExt);
							variableMappingString.Append(NameValueSeparator);
							// Example: id 1b4e28ba-2fa1-11d2-883f-0016d3cca427 is written as
							// "[GUID]||{1b4e28ba-2fa1-11d2-883f-0016d3cca427};".
							variableMappingString.Append(("{" + (aggregateGUID.ToString() + "}")));
							variableMappingString.Append(";");
						}
					}
				}

				// The "[UNSET]" record is added only when at least one ID was written, so strings
				// without IDs stay in the path-only form.
				if (includeIds && variableMappingString.Length >= 0 && variableMappingString.ToString().Contains(GUIDExt))
				{
					// append "[UNSET]" GUID delimiter to the end the mapping string
					variableMappingString.Append(GUIDExt);
					variableMappingString.Append(NameValueSeparator);
					variableMappingString.Append(UnsetGUIDExt);
					variableMappingString.Append(";");
				}
			}
			return variableMappingString.ToString();
		}

		private static Dictionary<string, AFVariableMappingData> GetNewCollection()
		{
			return new Dictionary<string, AFVariableMappingData>(_comparer);
		}

		private sealed class PersistedVariableMap : AFVariableMap
		{
			private readonly AFAnalysisRule _analysisRule;

			internal PersistedVariableMap(AFAnalysisRule analysisRule)
			{
				if (analysisRule == null)
					throw new ArgumentNullException("analysisRule");

				_analysisRule = analysisRule;
			}

			protected override Dictionary<string, AFVariableMappingData> GetMappings(bool getCopy)
			{
				// getCopy is ignored: each call parses a new dictionary, so callers never hold the
				// rule's live state.
				return AFVariableMap.GetMappingsFromString(_analysisRule.VariableMapping);
			}

			protected override void UpdateMappings(IEnumerable<KeyValuePair<string, AFVariableMappingData>> mappings)
			{
				_analysisRule.VariableMapping = AFVariableMap.SerializeMappings(mappings, true);
			}

			protected override string SerializedMappings
			{
                get
				{
					// Returns the rule's stored text as is, without re-serializing it.
					return _analysisRule.VariableMapping;
				}
			}
		}



		private sealed class InMemoryVariableMap : AFVariableMap
		{
			private readonly Dictionary<string, AFVariableMappingData> _mappings;

			public InMemoryVariableMap(Dictionary<string, AFVariableMappingData> mappings)
			{
				if (mappings == null)
					throw new ArgumentNullException("mappings");

				_mappings = mappings;
			}

			protected override Dictionary<string, AFVariableMappingData> GetMappings(bool getCopy)
			{
				// The copy keeps the case-insensitive comparer so lookups behave the same as on
				// the original.
				return getCopy
					? new Dictionary<string, AFVariableMappingData>(_mappings, AFVariableMap._comparer)
					: _mappings;
			}

			protected override void UpdateMappings(IEnumerable<KeyValuePair<string, AFVariableMappingData>> mappings)
			{
				if (mappings == null)
					throw new ArgumentNullException("mappings");

				// Passing back the dictionary from GetMappings(false) must return early; clearing
				// it first would empty the very source being copied.
				if (ReferenceEquals(mappings, _mappings))
					return;

				_mappings.Clear();

				foreach (var mapping in mappings)
				{
					_mappings[mapping.Key] = mapping.Value;
				}
			}

			protected override string SerializedMappings
			{
                get
				{
					return AFVariableMap.SerializeMappings(_mappings, true);
				}
			}
		}
		#endregion
	}
}
