/*
 * Resolves percent-delimited substitution tokens such as %ELEMENT%, %TIME:yyMMdd% or %@Attribute%
 * into text taken from an AF object's surroundings, and can rename the object with the result. The
 * public ResolveName overloads choose a pattern, either the one given or the element template's
 * naming pattern, and ResolveAndExpandNameInternal hands it to ResolveNameInternal. That method
 * scans the string, looks each token up in the case-insensitive _nameSubstitutionTable, and
 * computes a value from the item, parent, owner, context or time context; names not in the table
 * are read as environment variables. HasChanged compares the result with the current name, and
 * ExpandNameInternal passes it through ExpandUniqueName before storing it. Substituted values have
 * control and blocked characters turned into spaces, and GetSubstitutionList exposes the token
 * table filtered by Filters.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace OSIsoft.AF
{
    /// <summary>
    /// Provides a mechanism to resolve names using a collection of substitution strings.
    /// </summary>
    public static class AFNameSubstitution
    {
        /// <summary>
        /// One builder per thread, reused by ReplaceBlockedCharacters so threads never share its
        /// contents; a ThreadStatic field starts out null on every thread, which is why the method
        /// creates it lazily instead of relying on an initializer.
        /// </summary>
        [ThreadStatic]
        private static StringBuilder _replaceBlockedCharacters;

        /// <summary>
        /// Returns a list of substitution tokens and the a type hint of the value
        /// </summary>
        /// <param name="filters">Specifies the type of substitutions to return. Default is to return all tokens</param>
        /// <returns>A list of key value pairs.  Key is the token, value is the type of name substitution</returns>
        public static IList<KeyValuePair<string, AFNameSubstitutionType>> GetSubstitutionList(Filters filters = Filters.None)
        {
            // Builds a fresh list on every call, so callers may modify it without affecting the
            // static token table.
            var nameSubstitutions = new List<KeyValuePair<string, AFNameSubstitutionType>>();
            // Each table entry is tested on its own against the requested flags; the result holds
            // only the display name (see SubstitutionItem.Name) and the type, not the raw key.
            foreach (var item in _nameSubstitutionTable.Values)
            {
                // Filters.None returns every token. Otherwise an entry qualifies when it shares at
                // least one category bit with the request, with the Advanced bit masked out of
                // that test, and it is either not advanced or the caller also asked for Advanced.
                // For example, Filters.Element includes TIME (its Default flags contain Element)
                // but excludes ..\ELEMENT, which carries Advanced, until the caller passes Element
                // | Advanced.
                if (filters == Filters.None
                    || (filters & item.Filters & ~Filters.Advanced) != Filters.None && (!item.IsAdvanced || (filters & Filters.Advanced) != Filters.None))
                {
                    // Only the exact value Filters.EventFrame drops TIME and UTCTIME, even though
                    // both match through their Default flags; a combination such as EventFrame |
                    // Advanced keeps them.
                    if (filters != Filters.EventFrame
                        || (item.Type != AFNameSubstitutionType.Time && item.Type != AFNameSubstitutionType.UtcTime))
                    {
                        // The key is the formatted display name, so time tokens appear with their
                        // default format suffix and the attribute-value token appears as its
                        // resource text.
                        nameSubstitutions.Add(new KeyValuePair<string, AFNameSubstitutionType>(item.Name, item.Type));
                    }
                }
            }
            // Order follows the dictionary's enumeration of its values.
            return nameSubstitutions;
        }

        /// <summary>
        /// Replaces the name of an AFObject using a name substitution pattern.
        /// If a name substitution pattern is not specified, the name of the template is used.
        /// If a template is not specified or does not contain a defined name substitution pattern, the AFObject name is used.
        /// The name substitution syntax is based on the .NET DateTime.ToString(string, IFormatProvider) method.
        /// </summary>
        /// <param name="item">The AFObject to resolve.</param>
        /// <param name="name">Optional name substitution pattern.</param>
        /// <param name="provider">Optional format provider for time based substitutions (e.g. <c>TIME:\%X\%</c>).</param>
        /// <returns>
        /// True if the name of the object changed as a result of name resolution, false otherwise.
        /// </returns>
        /// <example>
        /// Given an element <c>MyTemplate</c> with a name substitution pattern of
        /// <c>%R(SH.WM0,CM.WM0)%_BATCH_%TIME:yyMMdd%_%TIME:hhmmss%</c>, resolving the name at noon on January 3, 2016
        /// will result in a name of <c>SH_BATCH_160103_120000</c>
        /// </example>
        public static bool ResolveName(AFObject item, string name = null, IFormatProvider provider = null)
        {
            // Uses the shared AFDataProvider.Query and no time context, so TIME and UTCTIME
            // resolve to the current clock time.
            return ResolveName(item, AFDataProvider.Query, name, provider, null);
        }

        /// <summary>
        /// Replaces the name of an AFObject using a name substitution pattern.
        /// If a name substitution pattern is not specified, the name of the template is used.
        /// If a template is not specified or does not contain a defined name substitution pattern, the AFObject name is used.
        /// The name substitution syntax is based on the .NET DateTime.ToString(string, IFormatProvider) method.
        /// </summary>
        /// <param name="item">The AFObject to resolve.</param>
        /// <param name="dataProvider">Data provider for querying server for more information (used for resolving some name substitutions).</param>
        /// <param name="name">Optional name substitution pattern.</param>
        /// <param name="provider">Optional format provider for time based substitutions (e.g. <c>TIME:\%X\%</c>).</param>
        /// <returns>
        /// True if the name of the object changed as a result of name resolution, false otherwise.
        /// </returns>
        /// <example>
        /// Given an element <c>MyTemplate</c> with a name substitution pattern of
        /// <c>%R(SH.WM0,CM.WM0)%_BATCH_%TIME:yyMMdd%_%TIME:hhmmss%</c>, resolving the name at noon on January 3, 2016
        /// will result in a name of <c>SH_BATCH_160103_120000</c>
        /// </example>
        public static bool ResolveName(AFObject item, IAFDataProvider dataProvider, string name = null, IFormatProvider provider = null)
        {
            // Wraps the caller's provider in an AFCachedDataProvider before delegating; there is
            // no time context, so time tokens use the current clock time.
            return ResolveName(item, new AFCachedDataProvider(dataProvider), name, provider, null);
        }


        /// <summary>
        /// Replaces the name of an AFObject using a name substitution pattern and a specified context.
        /// If a name substitution pattern is not specified, the name of the template is used.
        /// If a template is not specified or does not contain a defined name substitution pattern, the AFObject name is used.
        /// The name substitution syntax is based on the .NET DateTime.ToString(string, IFormatProvider) method.
        /// </summary>
        /// <param name="item">The AFObject to resolve.</param>
        /// <param name="timeContext">
        /// Optional context for time based name substitutions. It may be a DateTime, AFTime, AFTimeRange, or IAFTimePeriod object.
        /// The context cannot be set to null. Specify DateTime.MinValue instead.
        /// </param>
        /// <param name="dataProvider">Optional data provider for querying server for more information (used for resolving some name substitutions).</param>
        /// <param name="name">Optional name substitution pattern.</param>
        /// <param name="provider">Optional format provider for time based substitutions (e.g. <c>TIME:\%X\%</c>).</param>
        /// <returns>
        /// True if the name of the object changed as a result of name resolution, false otherwise.
        /// </returns>
        /// <example>
        /// Given an element <c>MyTemplate</c> with a name substitution pattern of
        /// <c>%R(SH.WM0,CM.WM0)%_BATCH_%TIME:yyMMdd%_%TIME:hhmmss%</c>, resolving the name at noon on January 3, 2016
        /// will result in a name of <c>SH_BATCH_160103_120000</c>
        /// </example>
        public static bool ResolveName(AFObject item, object timeContext, IAFDataProvider dataProvider = null, string name = null, IFormatProvider provider = null)
        {
            // A null data provider falls back to the shared AFDataProvider.Query; any other
            // provider is wrapped in AFCachedDataProvider as in the overload above.
            var provider2 = dataProvider == null ? AFDataProvider.Query : new AFCachedDataProvider(dataProvider);
            var retVal = ResolveName(item, provider2, name, provider, timeContext);

            // The internal ResolveName switches an element into InResolveNameMode when it falls
            // back to the template's naming pattern; this overload turns that mode off again, but
            // only when the name actually changed and a time context was supplied.
            if (retVal && timeContext != null)
            {
                // Only AFBaseElement instances carry InResolveNameMode, so other object types skip
                // the reset.
                var e = item as AFBaseElement;
                if (e != null)
                {
                    e.InResolveNameMode = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Gets an array of blocked characters for a specified type of AF object.
        /// </summary>
        internal static char[] GetBlockedCharacters(AFIdentity identity)
        {
            // Maps an object identity to the character set ReplaceBlockedCharacters turns into
            // spaces; a null return means no character list applies, though control characters are
            // still replaced.
            switch (identity)
            {
                // Contact-related identities share ContactBlockedChars, which permits braces, the
                // backtick and the apostrophe.
                case AFIdentity.Contact:
                case AFIdentity.NotificationContact:
                case AFIdentity.NotificationContacts:
                case AFIdentity.NotificationContactTemplate:
                case AFIdentity.NotificationContactTemplates:
                    return ContactBlockedChars;
                // Security identities and mappings use a list that differs from the default only
                // by allowing the backslash.
                case AFIdentity.SecurityIdentity:
                case AFIdentity.SecurityIdentities:
                case AFIdentity.SecurityMapping:
                case AFIdentity.SecurityMappings:
                    return SecurityIdentityBlockedChars;
                // Enumeration values get no blocked list, so only control characters are replaced
                // in substituted text for them.
                case AFIdentity.EnumerationValue:
                    return null;
                // Every identity not listed above, including AFIdentity.Unknown used when no item
                // is available, falls back to DefaultBlockedChars.
                default:
                    return DefaultBlockedChars;
            }
        }

        // replaces controls and blocked characters in name with space character
        private static string ReplaceBlockedCharacters(AFIdentity identity, string name)
        {
            // Reuses the per-thread builder; Clear is required because the previous call on this
            // thread left its output in it.
            if (_replaceBlockedCharacters == null)
            {
                _replaceBlockedCharacters = new StringBuilder();
            }
            else
            {
                _replaceBlockedCharacters.Clear();
            }
            // The identity decides which list applies; a null or empty list disables
            // blocked-character filtering but not the control-character check below.
            char[] blockedChars = GetBlockedCharacters(identity);
            // Computed once so the per-character loop does not repeat the null and length checks.
            var filteringBlockedChars = blockedChars != null && blockedChars.Length > 0;

            for (int index = 0; index < name.Length; index++)
            {
                char c = name[index];
                // Control characters become spaces regardless of identity, so tabs or line breaks
                // in a substituted value never reach the name.
                if (Char.IsControl(c))
                {
                    _replaceBlockedCharacters.Append(' ');
                }
                else
                {
                    // Blocked characters become spaces with one exception: an asterisk in the last
                    // position is kept. For example "A*B*" becomes "A B*", since only the trailing
                    // asterisk survives.
                    if (filteringBlockedChars && (Array.IndexOf(blockedChars, c) >= 0))
                    {
                        // Allow final wildcard character for managed GUID by TemplateFacility plugin
                        if ((c != '*') || (index < name.Length - 1))
                        {
                            _replaceBlockedCharacters.Append(' ');
                            continue;
                        }
                    }
                    // Characters that are neither control nor blocked are copied unchanged, as is
                    // a final asterisk.
                    _replaceBlockedCharacters.Append(c);
                }
            }
            // Returns a new string, so the shared builder can be cleared on the next call without
            // affecting this result.
            return _replaceBlockedCharacters.ToString();
        }

        /// <summary>
        /// Shared by the public ResolveName overloads. An explicit pattern is used as given;
        /// otherwise the pattern comes from the element template, and a missing one means nothing
        /// to resolve.
        /// </summary>
        internal static bool ResolveName(AFObject item, AFDataProvider dataProvider, string name, IFormatProvider provider, object timeContext)
        {
            // Validates the item before any pattern lookup, so a null or deleted object fails here
            // instead of deep inside resolution.
            AFObject.CheckNullOrDeleted("item", item); // argument checking

            // With no pattern supplied, only an AFBaseElement whose template has a non-empty
            // NamingPattern can be resolved; any other object returns false and keeps its name.
            if (string.IsNullOrEmpty(name))
            {
                var e = item as AFBaseElement;
                var e2 = e?.Template;
                var namingPattern = e2?.NamingPattern;
                if (String.IsNullOrEmpty(namingPattern))
                {
                    return false;
                }
                // e cannot be null here, because a non-empty naming pattern could only have come
                // through e?.Template; the flag is cleared again only by the time-context
                // overload.
                e.InResolveNameMode = true;
                name = namingPattern;
            }

            // Passes no parent, so relative lookups such as parent elements rely on the item's own
            // hierarchy.
            return ResolveAndExpandNameInternal(item, name, null, dataProvider, provider, timeContext);
        }

        /// <summary>
        /// Decides whether resolvedName differs from origName, treating trailing digits and a
        /// trailing wildcard as uniqueness decoration. The character comparison is case-sensitive.
        /// </summary>
        private static bool HasChanged(string origName, string resolvedName)
        {
            // When either side is null or empty the strings are compared directly, so null and
            // empty count as different from each other.
            if (String.IsNullOrEmpty(resolvedName) || String.IsNullOrEmpty(origName))
            {
                return (resolvedName != origName);
            }

            // A current name of just "*" is a placeholder, so any resolution counts as a change.
            if (StringComparer.OrdinalIgnoreCase.Equals(origName, "*"))
            {
                return true;
            }

            // end marks how many characters of resolvedName must match origName exactly.
            int end = resolvedName.Length;
            // For resolved "Pump12*", end first drops the asterisk and then the digits "12",
            // leaving end = 4 so only "Pump" is compared.
            if (resolvedName.EndsWith("*", StringComparison.CurrentCultureIgnoreCase))
            {
                // when a wild card was added to the end to enforce uniqueness
                --end;
                // Stops at index 0 so a name made only of digits and a wildcard compares nothing
                // before checking origName.
                while (end > 0 && char.IsDigit(resolvedName[end - 1]))
                {
                    --end; // move end to before numeric digits in case they changed
                }
            }

            // Walks the shared prefix and then checks origName's remaining characters. Without a
            // wildcard the same tail rule applies: orig "Pump1" against resolved "Pump" reaches n
            // == end at 4, finds only the digit "1" left and reports no change.
            for (int n = 0; n <= end; n++)
            {
                // check until the wildcard
                if (n == end)
                { // the rest must be numeric digits
                    // Any non-digit in origName past the compared prefix means the names differ;
                    // for orig "Pumps" and resolved "Pump*" the leftover "s" returns true.
                    for (int j = n; j < origName.Length; j++)
                    {
                        if (!char.IsDigit(origName[j]))
                        {
                            return true;
                        }
                    }
                    return false; // at this point it has not changed
                }

                // origName shorter than the compared prefix means resolvedName has extra text, so
                // it changed.
                if (n >= origName.Length)
                {
                    return true;
                }
                // The first mismatching character inside the prefix settles it as changed.
                if (resolvedName[n] != origName[n])
                {
                    return true;
                }
            }
            // Reached only after the n == end branch has returned, so it acts as a formal end of
            // the method.
            return false; // at this point the name has not changed
        }

        /// <summary>
        /// Substitutes the template's naming pattern for name when forced or when name is the "*"
        /// placeholder, and reports through usedNamingPattern whether it did. An empty pattern
        /// leaves name untouched and the flag false.
        /// </summary>
        private static string GetNamingPattern(string namingPattern, string name, bool force, out bool usedNamingPattern)
        {
            usedNamingPattern = false;
            // Without a pattern there is nothing to substitute, so the caller keeps its own name
            // even when force is set.
            if (!string.IsNullOrEmpty(namingPattern))
            {
                // Either the caller insists on the pattern or the object was given the wildcard
                // placeholder name.
                if (force || AFSupport.StringCompare("*", name, true))
                {
                    usedNamingPattern = true;

                    name = namingPattern;
                    // The pattern always leaves here ending in "*", which later lets uniqueness
                    // expansion append a number; for example "Tank_%ELEMENT%" becomes
                    // "Tank_%ELEMENT%*".
                    if (!name.EndsWith("*", StringComparison.OrdinalIgnoreCase))
                    {
                        name += "*";
                    }
                    else if ((name.Length > 2) && char.IsWhiteSpace(name[name.Length - 2]))
                    {
                        // fix spaces between GUID and wildcard character for managed GUID by TemplateFacility plugin
                        name = name.Insert(name.Length - 1, "1");
                    }
                }
            }
            // Returns the original name when the pattern was not applied.
            return name;
        }

        /// <summary>
        /// Builds a base name from an identity: Unknown yields "Item", other identities use their
        /// enum member name with a leading "AF" removed only when characters remain after it.
        /// </summary>
        internal static string GenerateBaseItemName(AFIdentity identity)
        {
            string baseName;
            // AFIdentity.Unknown has no meaningful member name for naming, so a fixed word is
            // used.
            if (identity == AFIdentity.Unknown)
            {
                baseName = "Item";
            }
            else
            {
                // The prefix test ignores case under the current culture, and the length check
                // keeps a name that is exactly "AF" intact.
                baseName = identity.ToString();
                // remove AF from AFElement, AFEventFrame, etc
                if (baseName.StartsWith("AF", StringComparison.CurrentCultureIgnoreCase) && baseName.Length > 2)
                {
                    baseName = baseName.Substring(2);
                }
            }
            return baseName;
        }

        /// <summary>
        /// Convenience overload that resolves with the shared AFDataProvider.Query.
        /// </summary>
        internal static bool ResolveAndExpandNameInternal(AFObject item, AFElementTemplate template, AFObject parent, string name, bool force, out bool usedNamingPattern)
        {
            return ResolveAndExpandNameInternal(item, template, parent, name, AFDataProvider.Query, force, out usedNamingPattern);
        }

        /// <summary>
        /// Chooses between full token resolution and plain uniqueness expansion. It fills an empty
        /// name from the item's current name, may swap in the template pattern, and then resolves
        /// when force is set or the pattern was used; otherwise the name is expanded as given with
        /// no token substitution.
        /// </summary>
        internal static bool ResolveAndExpandNameInternal(AFObject item, AFElementTemplate template, AFObject parent, string name, AFDataProvider dataProvider, bool force, out bool usedNamingPattern)
        {
            usedNamingPattern = false;

            // Starts from the object's current name so that a "*" placeholder name can trigger the
            // template pattern below.
            if (string.IsNullOrEmpty(name))
            {
                var nam = item as IAFNamedObject;
                if (nam != null)
                {
                    name = nam.Name;
                }
            }

            // Without a template, usedNamingPattern stays false and only force can lead to token
            // resolution.
            if (template != null)
            {
                name = GetNamingPattern(template.NamingPattern, name, force, out usedNamingPattern);
            }

            // Reached when neither the argument, the item nor the template supplied any text.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // Percent tokens are only resolved on this branch; with force false and no pattern, a
            // name containing % is passed to expansion literally.
            if (force || usedNamingPattern)
            {
                return ResolveAndExpandNameInternal(item, name, parent, dataProvider);
            }
            // ExpandNameInternal reports whether the expanded name differs from the current one by
            // the HasChanged rules.
            return ExpandNameInternal(item, name, parent);
        }

        /// <summary>
        /// Resolves tokens in name, compares the result with the current name and renames only on a
        /// change. Objects without a name return false and are left alone.
        /// </summary>
        private static bool ResolveAndExpandNameInternal(AFObject item, string name, AFObject parent, AFDataProvider dataProvider, IFormatProvider provider = null, object timeContext = null)
        {
            var nam = item as IAFNamedObject;
            // Only named objects can be renamed, so anything else ends here with no change.
            if (nam == null)
            {
                return false;
            }

            // Passing nameof(name) as paramName makes ResolveNameInternal throw
            // ArgumentNullException when the pattern trims to empty; the result is trimmed again
            // because substituted values can add leading or trailing spaces.
            var sysName = AFSupport.TrimString(ResolveNameInternal(needToTrim: true, name: name, paramName: nameof(name), provider: provider, dataProvider: dataProvider, parent: parent, item: item, timeContext: timeContext));
            // Compared before expansion, so a resolution that differs only in trailing digits or
            // the wildcard counts as unchanged and leaves the object's name as it is.
            var retVal = HasChanged(nam.Name, sysName);
            // Expansion and assignment happen only for a real change, so an unchanged resolution
            // never renames the object.
            if (retVal)
            {
                ExpandNameInternal(item, sysName, parent, wasResolved: true);
            }
            return retVal;
        }

        /// <summary>
        /// Makes name unique and stores it on the item. With wasResolved the caller has already
        /// decided the name changed; otherwise the current name is captured first and compared with
        /// the stored result.
        /// </summary>
        private static bool ExpandNameInternal(AFObject item, string name, AFObject parent, bool wasResolved = false)
        {
            string orig = null;

            string expandedName;

            // The original name must be read before assignment below overwrites it; when
            // wasResolved is true it is not needed and stays null.
            if (!wasResolved)
            {
                var nam = item as IAFNamedObject;
                if (nam == null)
                {
                    return false;
                }
                orig = nam.Name;
            }

            // Objects already in a collection are expanded against that collection; the rest use
            // the item's own ExpandUniqueName together with the supplied parent.
            if (item.MyParentCollection != null)
            {
                expandedName = item.MyParentCollection.ExpandUniqueName(name, nameof(name), true);
            }
            else
            {
                // Used for objects not yet placed in a collection, where the parent argument is
                // the only way to reach siblings.
                expandedName = item.ExpandUniqueName(name, parent);
            }

            // Elements and event frames go through SetResolvedName; every other object type has
            // MyName assigned directly.
            var obj = item as AFBaseElement;
            if (obj != null)
            {
                obj.SetResolvedName(expandedName);
            }
            else
            {
                item.MyName = expandedName;
            }

            // Short-circuits on wasResolved, so HasChanged never sees the null orig from that
            // path.
            return wasResolved || HasChanged(orig, expandedName);
        }

        /// <summary>
        /// Expands every %token% in name and returns the text. Parameters give the objects values
        /// are read from: item first, then parent and owner, plus context and timeContext for time
        /// and analysis data; dr limits lookups to data-reference tokens. A token that yields no
        /// value is kept verbatim. For an attribute whose element is "T1", "Tank_%ELEMENT%_x"
        /// returns "Tank_T1_x": literal "Tank_", the ELEMENT value, then the trailing literal "_x".
        /// </summary>
        internal static string ResolveNameInternal(string name, string paramName, IFormatProvider provider = null, AFDataProvider dataProvider = null, AFObject owner = null, AFObject parent = null, AFObject item = null, AFDataReference dr = null, bool dataReferenceDefinedByTemplate = false, bool timeContextWasNull = false, object context = null, object timeContext = null, string templateName = null, bool needToTrim = true, bool replaceBlockedChars = true)
        {
            // Trimming first means surrounding spaces never count as literal text and a
            // whitespace-only name is treated as empty.
            if (needToTrim)
            {
                name = AFSupport.TrimString(name);
            }
            // A null paramName lets an empty name through, and it comes back empty because no % is
            // found.
            if (paramName != null && string.IsNullOrEmpty(name)) // argument checking
            {
                throw new ArgumentNullException(paramName);
            }
            // Time-range and snapshot lookups later need a provider, so a null one falls back to
            // the shared query provider.
            dataProvider = dataProvider ?? AFDataProvider.Query;

            // With no percent sign the name is returned as is, skipping blocked-character
            // replacement and the format provider setup.
            int pos = name.IndexOf('%');
            if (pos < 0)
            {   // no subsitution string
                return name;
            }

            // Invariant culture keeps formatted times and values independent of the machine's
            // regional settings unless the caller supplies a provider.
            if (provider == null)
            {
                provider = CultureInfo.InvariantCulture;
            }

            // Supplying a data reference restricts GetSubstitutionItem to tokens flagged
            // DataReference and disables the @ shortcut.
            var fromDR = (dr != null);
            // st is where the not-yet-copied literal text begins; result stays null until
            // something is appended, so an untouched name can be returned without allocation.
            int st = 0;
            StringBuilder result = null;

            // pos always points at a candidate opening percent sign; the loop ends when no further
            // % exists.
            while (pos >= 0 && pos < name.Length)
            {
                // Copies the literal text between the previous consumed position and this % into
                // the result.
                var len = pos - st;
                if (len > 0)
                {
                    if (result == null)
                    {
                        result = new StringBuilder();
                    }
                    result.Append(name.Substring(st, len));
                }
                // If this token yields no value, st still points at its opening %, so the token
                // text is copied as a literal on the next pass.
                st = pos; // st is the start of the substitution string (including the %)
                pos++;
                // A lone % with no closing partner ends scanning; the text from it onward is
                // appended verbatim after the loop.
                var term = name.IndexOf('%', pos);
                if (term < 0)
                {   // no terminating % char, so just break out of the while loop
                    break;
                }
                // For "%TIME:yyMMdd%" this yields "TIME:yyMMdd"; an empty token "%%" gives an
                // empty string.
                string subName = name.Substring(pos, term - pos); // name substitution term without surrounding percent symbols
                // Leaves the lookup key in subName and returns the trailing path or format part
                // used by the cases below.
                string subPathOrFormat = SharedSubstitutionHelper.SplitSubFormat(ref subName);

                string subValue = null;
                AFNameSubstitution.SubstitutionItem subItem;
                // Known tokens resolve through the switch; names not in the table go on to the
                // relative-path checks or the environment lookup.
                if (GetSubstitutionItem(fromDR, subName, ref subPathOrFormat, out subItem))
                {
                    AFNameSubstitutionType subType = subItem.Type;

                    switch (subType)
                    {
                        // Every branch below sets subValue to a string, possibly empty, except
                        // those guarded by dataReferenceDefinedByTemplate or timeContextWasNull,
                        // which can leave it null so the token stays in the text.
                        case AFNameSubstitutionType.None:
                            subValue = string.Empty;
                            break;
                        // With no time context, TIME formats the current local clock time.
                        case AFNameSubstitutionType.Time:
                            if (timeContext == null)
                            {
                                subValue = FormatTime(AFTime.TimeProvider.Now, subPathOrFormat, provider);
                                break;
                            }
                            // With a time context, TIME behaves exactly like ENDTIME, so an item
                            // that is itself a time period wins over the context; for an event
                            // frame from 08:00 to 09:00, %TIME:HH% gives "09".
                            goto case AFNameSubstitutionType.EndTime;

                        // UTCTIME mirrors TIME: current UTC time without a context, otherwise the
                        // UTCENDTIME rules.
                        case AFNameSubstitutionType.UtcTime:
                            if (timeContext == null)
                            {
                                subValue = FormatTime(AFTime.TimeProvider.UtcNow, subPathOrFormat, provider);
                                break;
                            }
                            goto case AFNameSubstitutionType.UtcEndTime;

                        // Sources are tried in order: the item as a time period, the context as a
                        // time period, the time context as a time period, then the time context as
                        // an AFTimeRange, AFTime or DateTime.
                        case AFNameSubstitutionType.StartTime:
                            IAFTimePeriod tpStart = item as IAFTimePeriod;
                            if (tpStart == null)
                            {
                                tpStart = context as IAFTimePeriod;
                            }
                            if (tpStart == null)
                            {
                                tpStart = timeContext as IAFTimePeriod;
                            }
                            // Uses the period's local start time and the optional format from the
                            // token.
                            if (tpStart != null)
                            {
                                subValue = FormatTime(tpStart.StartTime.LocalTime, subPathOrFormat, provider);
                                break;
                            }

                            // Boxed structs are unboxed with as-nullable casts, so the first
                            // matching type wins and other types fall through to an empty value.
                            if (timeContext != null)
                            {
                                var tr = timeContext as AFTimeRange?;
                                if (tr != null)
                                {
                                    subValue = FormatTime(tr.Value.StartTime.LocalTime, subPathOrFormat, provider);
                                    break;
                                }
                                var t = timeContext as AFTime?;
                                if (t != null)
                                {
                                    subValue = FormatTime(t.Value.LocalTime, subPathOrFormat, provider);
                                    break;
                                }
                                // A bare DateTime context is formatted in local time.
                                var dt = timeContext as DateTime?;
                                if (dt != null)
                                {
                                    var theTime = dt.Value;
                                    // A Local DateTime is used directly; any other kind goes
                                    // through AFTime to obtain local time before formatting.
                                    if (theTime.Kind != DateTimeKind.Local)
                                    {
                                        theTime = new AFTime(theTime).LocalTime;
                                    }
                                    subValue = FormatTime(theTime, subPathOrFormat, provider);
                                    break;
                                }
                            }

                            // No usable time source produces an empty value instead of leaving the
                            // token in place.
                            subValue = string.Empty;
                            break;

                        // Same source order as STARTTIME, but values are formatted in UTC and a
                        // DateTime of any kind other than Utc is converted through AFTime.
                        case AFNameSubstitutionType.UtcStartTime:
                            IAFTimePeriod tpUtcStart = item as IAFTimePeriod;
                            if (tpUtcStart == null)
                            {
                                tpUtcStart = context as IAFTimePeriod;
                            }
                            if (tpUtcStart == null)
                            {
                                tpUtcStart = timeContext as IAFTimePeriod;
                            }
                            if (tpUtcStart != null)
                            {
                                subValue = FormatTime(tpUtcStart.StartTime.UtcTime, subPathOrFormat, provider);
                                break;
                            }

                            if (timeContext != null)
                            {
                                var tr = timeContext as AFTimeRange?;
                                if (tr != null)
                                {
                                    subValue = FormatTime(tr.Value.StartTime.UtcTime, subPathOrFormat, provider);
                                    break;
                                }
                                var t = timeContext as AFTime?;
                                if (t != null)
                                {
                                    subValue = FormatTime(t.Value.UtcTime, subPathOrFormat, provider);
                                    break;
                                }
                                var dt = timeContext as DateTime?;
                                if (dt != null)
                                {
                                    var theTime = dt.Value;
                                    if (theTime.Kind != DateTimeKind.Utc)
                                    {
                                        theTime = new AFTime(theTime).UtcTime;
                                    }
                                    subValue = FormatTime(theTime, subPathOrFormat, provider);
                                    break;
                                }
                            }

                            subValue = string.Empty;
                            break;

                        // Same source order as STARTTIME; in addition an end time of
                        // AFTime.MaxValue, or DateTime.MaxValue for a bare DateTime, yields an
                        // empty value instead of a formatted date.
                        case AFNameSubstitutionType.EndTime:
                            IAFTimePeriod tpEnd = item as IAFTimePeriod;
                            if (tpEnd == null)
                            {
                                tpEnd = context as IAFTimePeriod;
                            }
                            if (tpEnd == null)
                            {
                                tpEnd = timeContext as IAFTimePeriod;
                            }
                            if (tpEnd != null)
                            {
                                // An item or context period whose end equals AFTime.MaxValue
                                // contributes an empty string here and does not fall through to
                                // the time-context checks.
                                if (tpEnd.EndTime == AFTime.MaxValue)
                                {
                                    subValue = string.Empty;
                                    break;
                                }
                                subValue = FormatTime(tpEnd.EndTime.LocalTime, subPathOrFormat, provider);
                                break;
                            }

                            if (timeContext != null)
                            {
                                var tr = timeContext as AFTimeRange?;
                                if (tr != null)
                                {
                                    var t = tr.Value.EndTime;
                                    if (t == AFTime.MaxValue)
                                    {
                                        subValue = string.Empty;
                                        break;
                                    }
                                    subValue = FormatTime(t.LocalTime, subPathOrFormat, provider);
                                    break;
                                }
                                var at = timeContext as AFTime?;
                                if (at != null)
                                {
                                    if (at == AFTime.MaxValue)
                                    {
                                        subValue = string.Empty;
                                        break;
                                    }
                                    subValue = FormatTime(at.Value.LocalTime, subPathOrFormat, provider);
                                    break;
                                }
                                var dt = timeContext as DateTime?;
                                if (dt != null)
                                {
                                    var dtVal = dt.Value;
                                    // The maximum test runs before the kind conversion, so only an
                                    // exact DateTime.MaxValue is blanked.
                                    if (dtVal == DateTime.MaxValue)
                                    {
                                        subValue = string.Empty;
                                        break;
                                    }
                                    if (dtVal.Kind != DateTimeKind.Local)
                                    {
                                        dtVal = new AFTime(dtVal).LocalTime;
                                    }
                                    subValue = FormatTime(dtVal, subPathOrFormat, provider);
                                    break;
                                }
                            }

                            subValue = string.Empty;
                            break;

                        // UTC counterpart of ENDTIME with the same maximum-value checks; non-Utc
                        // DateTime values are converted through AFTime.
                        case AFNameSubstitutionType.UtcEndTime:
                            IAFTimePeriod tpUtcEnd = item as IAFTimePeriod;
                            if (tpUtcEnd == null)
                            {
                                tpUtcEnd = context as IAFTimePeriod;
                            }
                            if (tpUtcEnd == null)
                            {
                                tpUtcEnd = timeContext as IAFTimePeriod;
                            }
                            if (tpUtcEnd != null)
                            {
                                if (tpUtcEnd.EndTime == AFTime.MaxValue)
                                {
                                    subValue = string.Empty;
                                    break;
                                }
                                subValue = FormatTime(tpUtcEnd.EndTime.UtcTime, subPathOrFormat, provider);
                                break;
                            }

                            if (timeContext != null)
                            {
                                var tr = timeContext as AFTimeRange?;
                                if (tr != null)
                                {
                                    var t = tr.Value.EndTime;
                                    if (t == AFTime.MaxValue)
                                    {
                                        subValue = string.Empty;
                                        break;
                                    }
                                    subValue = FormatTime(t.UtcTime, subPathOrFormat, provider);
                                    break;
                                }
                                var at = timeContext as AFTime?;
                                if (at != null)
                                {
                                    if (at == AFTime.MaxValue)
                                    {
                                        subValue = string.Empty;
                                        break;
                                    }
                                    subValue = FormatTime(at.Value.UtcTime, subPathOrFormat, provider);
                                    break;
                                }
                                var dt = timeContext as DateTime?;
                                if (dt != null)
                                {
                                    var dtVal = dt.Value;
                                    if (dtVal == DateTime.MaxValue)
                                    {
                                        subValue = string.Empty;
                                        break;
                                    }
                                    if (dtVal.Kind != DateTimeKind.Utc)
                                    {
                                        dtVal = new AFTime(dtVal).UtcTime;
                                    }
                                    subValue = FormatTime(dtVal, subPathOrFormat, provider);
                                    break;
                                }
                            }

                            subValue = string.Empty;
                            break;

                        // The event frame comes from the item itself or from an attribute's owning
                        // element; the computation and formatting are delegated to
                        // SharedSubstitutionHelper along with both contexts.
                        case AFNameSubstitutionType.Duration:
                            subValue = SharedSubstitutionHelper.SubstituteDuration(subPathOrFormat, GetElement<AFEventFrame>(item), context, timeContext, provider);
                            break;

                        // GetPISystem prefers the item, then parent, then owner; no system found
                        // gives an empty string.
                        case AFNameSubstitutionType.System:
                            var sys = GetPISystem(owner, parent, item);
                            subValue = sys == null ? string.Empty : sys.Name;
                            break;

                        case AFNameSubstitutionType.SystemID:
                            var sysId = GetPISystem(owner, parent, item);
                            subValue = sysId == null ? string.Empty : sysId.UniqueID;
                            break;

                        // Resolves the database by the same item, parent, owner order, then asks
                        // GetDefaultPIServerName, which also copes with a null database.
                        case AFNameSubstitutionType.Server:
                            var db1 = GetDatabase(owner, parent, item);
                            subValue = GetDefaultPIServerName(db1);
                            break;

                        // DATABASE and DATABASEID both locate the database with GetDatabase and
                        // return its Name or UniqueID, empty when none is found.
                        case AFNameSubstitutionType.Database:
                            var db2 = GetDatabase(owner, parent, item);
                            subValue = db2 == null ? string.Empty : db2.Name;
                            break;

                        case AFNameSubstitutionType.DatabaseID:
                            var db3 = GetDatabase(owner, parent, item);
                            subValue = db3 == null ? string.Empty : db3.UniqueID;
                            break;

                        // NAME needs a path: without one it yields an empty string, not the item's
                        // own name. With a path, FindObject searches relative to item and parent.
                        case AFNameSubstitutionType.Name:
                            var nam = (string.IsNullOrEmpty(subPathOrFormat)) ? null : AFObject.FindObject(subPathOrFormat, item, null, parent, AFExcludedOption.UseGlobalSetting) as IAFNamedObject;
                            subValue = nam == null ? string.Empty : nam.Name;
                            break;

                        // Unlike NAME, ID without a path returns the item's own UniqueID.
                        case AFNameSubstitutionType.ID:
                            AFObject obj = (string.IsNullOrEmpty(subPathOrFormat)) ? item : AFObject.FindObject(subPathOrFormat, item, null, parent, AFExcludedOption.UseGlobalSetting);
                            subValue = (obj == null) ? string.Empty : obj.UniqueID;
                            break;

                        // Without a path the item's own description is used, provided it
                        // implements IAFObjectDescription.
                        case AFNameSubstitutionType.Description:
                            var desc = (string.IsNullOrEmpty(subPathOrFormat)) ? item as IAFObjectDescription : AFObject.FindObject(subPathOrFormat, item, null, parent, AFExcludedOption.UseGlobalSetting) as IAFObjectDescription;
                            subValue = desc == null ? string.Empty : desc.Description;
                            break;

                        // When the data reference's own template defines it, this and the other
                        // guarded element and event frame tokens leave subValue null, so the token
                        // text remains in the output.
                        case AFNameSubstitutionType.Template:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                // An explicit templateName from the caller takes precedence;
                                // otherwise analyses and notification rules use their own Template
                                // and any other object goes through GetTemplate.
                                if (string.IsNullOrEmpty(templateName))
                                { // no template named specified, use the object's name
                                    if (item != null)
                                    {
                                        var analysis = item as AFAnalysis;
                                        if (analysis != null)
                                        {
                                            var ta = analysis.Template;
                                            if (ta != null)
                                            {
                                                templateName = ta.Name;
                                            }
                                        }
                                        else
                                        {
                                            var rule = item as AFNotificationRule;
                                            if (rule != null)
                                            {
                                                var tn = rule.Template;
                                                if (tn != null)
                                                {
                                                    templateName = tn.Name;
                                                }
                                            }
                                            else
                                            {
                                                var t = GetTemplate(parent, item);
                                                if (t != null)
                                                {
                                                    templateName = t.Name;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Runs even when item is null, so a caller-supplied templateName
                                // still resolves with no object.
                                subValue = AFObject.NonNullString(templateName);
                            }
                            break;

                        // Uses the template of the element one level above without following an
                        // event frame's primary referenced element; if no such element exists, the
                        // parent event frame's template is used.
                        case AFNameSubstitutionType.ParentTemplate:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                AFElementTemplate lv2;
                                var ele = GetParentElement(parent, item, 1, false);
                                if (ele != null)
                                {
                                    lv2 = ele.Template;
                                }
                                else
                                {
                                    var ef = GetParentEventFrame(parent, item);
                                    lv2 = ef?.Template;
                                }
                                subValue = lv2?.Name ?? string.Empty;
                            }
                            break;

                        // Same fallback as ParentTemplate but climbs to the topmost element, then
                        // the topmost event frame, when finding the template.
                        case AFNameSubstitutionType.RootTemplate:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                AFElementTemplate lastTemplate = null;
                                var ele2 = GetRootElement(parent, item, false);
                                if (ele2 != null)
                                {
                                    lastTemplate = ele2.Template;
                                }
                                else
                                {
                                    var ef2 = GetRootEventFrame(parent, item);
                                    lastTemplate = ef2?.Template;
                                }
                                subValue = lastTemplate?.Name ?? string.Empty;
                            }
                            break;

                        // When no analysis is found and timeContextWasNull is true, subValue stays
                        // null and %ANALYSIS% is kept in the text; otherwise it becomes empty.
                        case AFNameSubstitutionType.Analysis:
                            var ana = GetAnalysis(parent, item, context);
                            if (ana != null)
                            {
                                subValue = ana.Name;
                            }
                            else if (!timeContextWasNull)
                            {
                                subValue = string.Empty;
                            }                            
                            break;

                        case AFNameSubstitutionType.AnalysisID:
                            var ana2 = GetAnalysis(parent, item, context);
                            if (ana2 != null)
                            {
                                subValue = ana2.UniqueID;
                            }
                            else if (!timeContextWasNull)
                            {
                                subValue = string.Empty;
                            }
                            break;

                        // ATTRIBUTE and ATTRIBUTEID apply only when the item itself is an
                        // attribute; any other object gives an empty value.
                        case AFNameSubstitutionType.Attribute:
                            var attr2 = item as IAFAttribute;
                            subValue = attr2?.Name ?? string.Empty;
                            break;

                        case AFNameSubstitutionType.AttributeID:
                            var attrId = item as IAFAttribute;
                            subValue = attrId?.UniqueID ?? string.Empty;
                            break;

                        // The token path, such as "Flow" from %@Flow%, names the attribute; see
                        // ResolveAttributeValue for how the time used for the value is chosen.
                        case AFNameSubstitutionType.AttributeValue:
                            subValue = ResolveAttributeValue(provider, item, subPathOrFormat, timeContextWasNull, context, timeContext, dataProvider);
                            break;

                        // The parent and root attribute variants share GetParentAttribute or
                        // GetRootAttribute and differ only in the property read.
                        case AFNameSubstitutionType.ParentAttribute:
                            var attrp = GetParentAttribute(parent, item);
                            subValue = attrp?.Name ?? string.Empty;
                            break;

                        case AFNameSubstitutionType.ParentAttributeID:
                            var attrpId = GetParentAttribute(parent, item);
                            subValue = attrpId?.UniqueID ?? string.Empty;
                            break;

                        case AFNameSubstitutionType.ParentAttributeDescription:
                            var attrpd = GetParentAttribute(parent, item);
                            subValue = attrpd?.Description ?? string.Empty;
                            break;

                        // Root attribute lookups climb past the item to the topmost attribute; see
                        // GetRootAttribute for the case when the item has no parent.
                        case AFNameSubstitutionType.RootAttribute:
                            var attrr = GetRootAttribute(parent, item);
                            subValue = attrr?.Name ?? string.Empty;
                            break;

                        case AFNameSubstitutionType.RootAttributeID:
                            var attrrId = GetRootAttribute(parent, item);
                            subValue = attrrId?.UniqueID ?? string.Empty;
                            break;

                        case AFNameSubstitutionType.RootAttributeDescription:
                            var attrrd = GetRootAttribute(parent, item);
                            subValue = attrrd?.Description ?? string.Empty;
                            break;

                        // ELEMENT reports a related element, never the item itself: an element
                        // item yields an empty value.
                        case AFNameSubstitutionType.Element:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                // Breaking here means an element's own name can never come from
                                // %ELEMENT%.
                                if (item is AFElement)
                                {
                                    subValue = string.Empty;
                                    break;
                                }
                                // For attributes this is the owning element, or, when the
                                // attribute belongs to an event frame, that frame's primary
                                // referenced element; an event frame item also maps to its primary
                                // referenced element.
                                AFElement ele = GetElement<AFElement>(item, true);
                                if (ele != null)
                                {
                                    subValue = ele.Name;
                                    break;
                                }
                                // Template-level objects have no element, so an element template
                                // or an attribute template's element template supplies the value
                                // instead.
                                var elet = GetElementTemplate(item);
                                subValue = elet?.Name ?? string.Empty;
                            }
                            break;

                        // Unlike ELEMENT, the ID, description and path variants accept an element
                        // item and report its own values.
                        case AFNameSubstitutionType.ElementID:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ele = GetElement<AFElement>(item, true);
                                if (ele != null)
                                {
                                    subValue = ele.UniqueID;
                                    break;
                                }
                                var elet = GetElementTemplate(item);
                                subValue = elet?.UniqueID ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.ElementDescription:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ele = GetElement<AFElement>(item, true);
                                if (ele != null)
                                {
                                    subValue = ele.Description;
                                    break;
                                }
                                var elet = GetElementTemplate(item);
                                subValue = elet?.Description ?? string.Empty;
                            }
                            break;

                        // ELEMENTPATH has no template fallback, so template-level objects get an
                        // empty path.
                        case AFNameSubstitutionType.ElementPath:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ele3 = GetElement<AFElement>(item, true);
                                subValue = ele3?.PrimaryPathFromDatabase ?? string.Empty;
                            }
                            break;

                        // Parent element lookups follow the primary referenced element for event
                        // frames by default; see GetParentElement.
                        case AFNameSubstitutionType.ParentElement:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ele = GetParentElement(parent, item);
                                subValue = ele?.Name ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.ParentElementID:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ele = GetParentElement(parent, item);
                                subValue = ele?.UniqueID ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.ParentElementDescription:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ele = GetParentElement(parent, item);
                                subValue = ele?.Description ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.ParentElementPath:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ele = GetParentElement(parent, item);
                                subValue = ele?.PrimaryPathFromDatabase ?? string.Empty;
                            }
                            break;

                        // Root element tokens climb from the item's element, or the parent
                        // argument when that element has no parent, up to the topmost element.
                        case AFNameSubstitutionType.RootElement:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ele = GetRootElement(parent, item);
                                subValue = ele?.Name ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.RootElementID:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ele = GetRootElement(parent, item);
                                subValue = ele?.UniqueID ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.RootElementDescription:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ele = GetRootElement(parent, item);
                                subValue = ele?.Description ?? string.Empty;
                            }
                            break;

                        // Like ELEMENT, %EVENTFRAME% excludes the item itself: an event frame item
                        // yields an empty value while the ID, description and path variants report
                        // its own values.
                        case AFNameSubstitutionType.EventFrame:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                // For an attribute the owning event frame is used; no
                                // primary-referenced-element resolution applies to event frames.
                                var ef = (item is AFEventFrame) ? null : GetElement<AFEventFrame>(item);
                                subValue = ef?.Name ?? string.Empty;
                            }
                            break;

                        // EVENTFRAMEID, EVENTFRAMEDESCRIPTION and EVENTFRAMEPATH read the item's
                        // own frame, or an attribute's owning frame, without excluding event frame
                        // items.
                        case AFNameSubstitutionType.EventFrameID:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ef = GetElement<AFEventFrame>(item);
                                subValue = ef?.UniqueID ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.EventFrameDescription:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ef = GetElement<AFEventFrame>(item);
                                subValue = ef?.Description ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.EventFramePath:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ef = GetElement<AFEventFrame>(item);
                                subValue = ef?.PrimaryPathFromDatabase ?? string.Empty;
                            }
                            break;

                        // Parent and root event frame tokens walk the event frame hierarchy
                        // through GetParentEventFrame and GetRootEventFrame.
                        case AFNameSubstitutionType.ParentEventFrame:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ef = GetParentEventFrame(parent, item);
                                subValue = ef?.Name ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.ParentEventFrameID:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ef = GetParentEventFrame(parent, item);
                                subValue = ef?.UniqueID ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.ParentEventFrameDescription:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ef = GetParentEventFrame(parent, item);
                                subValue = ef?.Description ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.ParentEventFramePath:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ef = GetParentEventFrame(parent, item);
                                subValue = ef?.PrimaryPathFromDatabase ?? string.Empty;
                            }
                            break;

                        // Root event frame lookups follow the same rules as GetRootElement but
                        // never follow primary referenced elements.
                        case AFNameSubstitutionType.RootEventFrame:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ef = GetRootEventFrame(parent, item);
                                subValue = ef?.Name ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.RootEventFrameID:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ef = GetRootEventFrame(parent, item);
                                subValue = ef?.UniqueID ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.RootEventFrameDescription:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var ef = GetRootEventFrame(parent, item);
                                subValue = ef?.Description ?? string.Empty;
                            }
                            break;

                        // MODEL excludes the item itself like ELEMENT does; MODELID below accepts
                        // a model item and reports its own ID.
                        case AFNameSubstitutionType.Model:
                            {
                                // A model is found directly in item or context, or as the target
                                // of an analysis found by GetAnalysis; with none and
                                // timeContextWasNull set, the token stays in the text.
                                var mod = (item is AFModel) ? null : GetModel(parent, item, context);
                                if (mod != null)
                                {
                                    subValue = mod.Name;
                                }
                                else if (!timeContextWasNull)
                                {
                                    subValue = string.Empty;
                                }
                            }
                            break;

                        // Same lookup as MODEL including the rule that leaves the token unresolved
                        // when timeContextWasNull is set.
                        case AFNameSubstitutionType.ModelID:
                            {
                                var mod = GetModel(parent, item, context);
                                if (mod != null)
                                {
                                    subValue = mod.UniqueID;
                                }
                                else if (!timeContextWasNull)
                                {
                                    subValue = string.Empty;
                                }
                            }
                            break;

                        // Transfer tokens mirror the event frame rules: a transfer item gives an
                        // empty %TRANSFER%, while TRANSFERID reports its own ID.
                        case AFNameSubstitutionType.Transfer:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var transfer = (item is AFTransfer) ? null : GetElement<AFTransfer>(item);
                                subValue = transfer?.Name ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.TransferID:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var transferId = GetElement<AFTransfer>(item);
                                subValue = transferId?.UniqueID ?? string.Empty;
                            }
                            break;

                        // SOURCE and DESTINATION read the named endpoint of the transfer, empty
                        // when either the transfer or the endpoint is missing.
                        case AFNameSubstitutionType.Source:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var transfer = GetElement<AFTransfer>(item);
                                subValue = transfer?.Source?.Name ?? string.Empty;
                            }
                            break;

                        case AFNameSubstitutionType.Destination:
                            if (!dataReferenceDefinedByTemplate)
                            {
                                var transfer = GetElement<AFTransfer>(item);
                                subValue = transfer?.Destination?.Name ?? string.Empty;
                            }
                            break;

                        // Table entries whose type has no case here substitute an empty string.
                        default:
                            subValue = string.Empty;
                            break;
                    }
                }

                else if (!dataReferenceDefinedByTemplate && subName.Length > 3 && subName[0] == '.' && subName[1] == '.')
                {    // test for path format
                    // Reached for tokens absent from the table (or rejected under a data
                    // reference) that start with ".." and are longer than three characters;
                    // single-level forms such as "..\ELEMENT" are table keys, so this handles
                    // deeper paths like "..\..\ELEMENT". An invalid path leaves subValue null,
                    // keeping the token in the text, and never falls through to the environment
                    // lookup.
                    if (subName[2] == '\\')
                    {
                        //Relative path format "%..\..\TEMPLATE%"
                        var levels = subName.Split('\\');
                        // The last segment names the token to apply at the target level; every
                        // earlier segment must be ".." for the path to count.
                        string mostNested = null;

                        // At least two ".." segments are needed; "..\..\ELEMENT" splits into three
                        // parts and asks for the element two levels up.
                        bool validSub = (levels.Length > 2);

                        if (validSub)
                        {
                            mostNested = levels[levels.Length - 1];
                            // Any segment other than "..", such as a named folder, makes the whole
                            // path invalid.
                            for (int index = 0; index < (levels.Length - 1); index++)
                            {
                                if (!levels[index].Equals("..", StringComparison.OrdinalIgnoreCase))
                                {
                                    validSub = false;
                                    break;
                                }
                            }
                        }

                        // The final segment must itself be a known token; levels.Length - 1 is the
                        // number of levels to climb.
                        if (validSub && GetSubstitutionItem(fromDR, mostNested, ref subPathOrFormat, out subItem))
                        {
                            AFNameSubstitutionType subType = subItem.Type;
                            switch (subType)
                            {
                                // These types fall out with subValue null, so the token text is
                                // kept in the output.
                                case AFNameSubstitutionType.ParentElement:
                                case AFNameSubstitutionType.ParentElementID:
                                case AFNameSubstitutionType.ParentElementDescription:
                                case AFNameSubstitutionType.ParentElementPath:
                                case AFNameSubstitutionType.RootElement:
                                case AFNameSubstitutionType.RootElementID:
                                case AFNameSubstitutionType.RootElementDescription:
                                    // not supported since child elements do not know parent reference elements
                                    break;
                                // Climbs the element hierarchy without following primary
                                // referenced elements, then falls back to the event frame
                                // hierarchy when no element is found.
                                case AFNameSubstitutionType.Template:
                                    AFElementTemplate lastTemplate = null;
                                    // For "..\..\TEMPLATE" this asks for the element two levels
                                    // above the item.
                                    var ele = GetParentElement(parent, item, levels.Length - 1, false);
                                    if (ele != null)
                                    {
                                        lastTemplate = ele.Template;
                                    }
                                    else
                                    {
                                        var ef = GetParentEventFrame(parent, item, levels.Length - 1);
                                        lastTemplate = ef?.Template;
                                    }
                                    subValue = lastTemplate?.Name ?? string.Empty;
                                    break;
                                // The element variants climb with GetParentElement's default,
                                // which follows an event frame's primary referenced element.
                                case AFNameSubstitutionType.Element:
                                    var eleLv2 = GetParentElement(parent, item, levels.Length - 1);
                                    subValue = eleLv2?.Name ?? string.Empty;
                                    break;
                                case AFNameSubstitutionType.ElementID:
                                    var eleIdLv2 = GetParentElement(parent, item, levels.Length - 1);
                                    subValue = eleIdLv2?.UniqueID ?? string.Empty;
                                    break;
                                case AFNameSubstitutionType.ElementDescription:
                                    var eleDescLv2 = GetParentElement(parent, item, levels.Length - 1);
                                    subValue = eleDescLv2?.Description ?? string.Empty;
                                    break;
                                case AFNameSubstitutionType.ElementPath:
                                    var elePathLv2 = GetParentElement(parent, item, levels.Length - 1);
                                    subValue = elePathLv2?.PrimaryPathFromDatabase ?? string.Empty;
                                    break;
                                // The event frame variants climb the event frame hierarchy by the
                                // same number of levels.
                                case AFNameSubstitutionType.EventFrame:
                                    var efLv2 = GetParentEventFrame(parent, item, levels.Length - 1);
                                    subValue = efLv2?.Name ?? string.Empty;
                                    break;
                                case AFNameSubstitutionType.EventFrameID:
                                    var efIdLv2 = GetParentEventFrame(parent, item, levels.Length - 1);
                                    subValue = efIdLv2?.UniqueID ?? string.Empty;
                                    break;
                                case AFNameSubstitutionType.EventFrameDescription:
                                    var efDescLv2 = GetParentEventFrame(parent, item, levels.Length - 1);
                                    subValue = efDescLv2?.Description ?? string.Empty;
                                    break;
                                case AFNameSubstitutionType.EventFramePath:
                                    var efPathLv2 = GetParentEventFrame(parent, item, levels.Length - 1);
                                    subValue = efPathLv2?.PrimaryPathFromDatabase ?? string.Empty;
                                    break;
                                // Other token types at the end of a relative path leave subValue
                                // null and the token unchanged.
                                default:
                                    break;
                            }
                        }
                    }
                    else if (subName[2] == '|')
                    {
                        // Relative attribute path format "%..|..|Attribute%"
                        var levels = subName.Split('|');
                        string mostNested = null;
                        bool validSub = (levels.Length > 2);
                        if (validSub)
                        {
                            mostNested = levels[levels.Length - 1];
                            for (int index = 0; index < (levels.Length - 1); index++)
                            {
                                if (!levels[index].Equals("..", StringComparison.OrdinalIgnoreCase))
                                {
                                    validSub = false;
                                    break;
                                }
                            }
                        }
                        // A relative attribute path is accepted only if the final segment resolves
                        // to one of the attribute, ID or description types below.
                        if (validSub && GetSubstitutionItem(fromDR, mostNested, ref subPathOrFormat, out subItem))
                        {
                            AFNameSubstitutionType subType = subItem.Type;
                            switch (subType)
                            {
                                // Walks parent attributes through GetParentAttribute with
                                // levels.Length - 1 steps.
                                case AFNameSubstitutionType.Attribute: // Attribute substitution type needed for non-attribute reference objects
                                    var attrLv2 = GetParentAttribute(parent, item, levels.Length - 1);
                                    subValue = attrLv2?.Name ?? string.Empty;
                                    break;
                                // Both ATTRIBUTEID and ID at the end of the path yield the
                                // ancestor attribute's UniqueID.
                                case AFNameSubstitutionType.AttributeID:
                                case AFNameSubstitutionType.ID:
                                    var attrIdLv2 = GetParentAttribute(parent, item, levels.Length - 1);
                                    subValue = attrIdLv2?.UniqueID ?? string.Empty;
                                    break;
                                case AFNameSubstitutionType.Description:
                                    var attrDescLv2 = GetParentAttribute(parent, item, levels.Length - 1);
                                    subValue = attrDescLv2?.Description ?? string.Empty;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Any other name is read as an environment variable; an unset variable returns
                    // null, which keeps the token in the text.
                    subValue = Environment.GetEnvironmentVariable(subName);
                }

                // A null subValue means the token produced nothing and is preserved literally,
                // while an empty string removes it.
                if (subValue != null)
                {
                    // Replacement runs on substituted values only; literal text of the pattern is
                    // never altered.
                    if (replaceBlockedChars)
                    {
                        // Without an item the Unknown identity applies, which selects the default
                        // blocked list.
                        AFIdentity identity = AFIdentity.Unknown;
                        if (item != null)
                        {
                            identity = item.Identity;
                        }
                        // For example a substituted description "A;B" becomes "A B" for objects
                        // using the default list.
                        subValue = ReplaceBlockedCharacters(identity, subValue);
                    }
                    if (result == null)
                    {
                        result = new StringBuilder();
                    }
                    result.Append(subValue);
                    // Consumption moves past the closing %, so the next literal starts right after
                    // the token.
                    st = term + 1;
                    // Searches for the next opening % after the consumed token; -1 ends the loop
                    // and leaves the rest as literal text.
                    if (pos < name.Length)
                    {
                        pos = name.IndexOf('%', st);
                    }
                }
                else
                {
                    // The closing % of the unresolved token is tried as the next opening %. In
                    // "%X%A%" where X yields nothing, "%X" is copied as literal text and "%A%" is
                    // then tried as a token.
                    pos = term;
                }
            }
            // result is null only when the first character was a % with no closing partner, in
            // which case the input comes back unchanged.
            if (result != null)
            {
                // Appends whatever follows the last consumed token, including an unmatched % and
                // the text after it.
                if (st < name.Length)
                {
                    result.Append(name.Substring(st));
                }
                return result.ToString();
            }
            // Returns the trimmed input when nothing was appended.
            return name;
        }

        /// <summary>
        /// Looks up a token key and reports whether it may be used. Direct table hits are allowed
        /// unless a data reference is involved and the entry lacks the DataReference flag; keys are
        /// matched ignoring case.
        /// </summary>
        private static bool GetSubstitutionItem(bool fromDR, string subName, ref string subPathOrFormat, out AFNameSubstitution.SubstitutionItem subItem)
        {
            // The dictionary's comparer makes "%element%" and "%ELEMENT%" equivalent.
            if (_nameSubstitutionTable.TryGetValue(subName, out subItem))
            {
                // Under a data reference, the "@" entry is the only table key without the
                // DataReference flag, so it alone is rejected here.
                return (!fromDR || ((subItem.Filters & Filters.DataReference) != Filters.None));
            }
            else if (!fromDR)
            {
                // check for attribute shortcut syntax %@AttributePath%
                if ((subName.Length >= 2) && (subName[0] == '@'))
                {
                    // For "%@Flow%" the path becomes "Flow" and the item is the "@" entry; this
                    // replaces any format split off earlier. A bare "@" is a direct table key and
                    // keeps its original path.
                    subPathOrFormat = subName.Substring(1);
                    return _nameSubstitutionTable.TryGetValue("@", out subItem);
                }
            }
            // False sends the caller to the relative-path check or the environment variable
            // lookup.
            return false;
        }

        /// <summary>
        /// Returns the first non-null PISystem from item, parent, then owner; null when none has
        /// one.
        /// </summary>
        private static PISystem GetPISystem(AFObject owner, AFObject parent, AFObject item)
        {
            PISystem sys = null;
            if (item != null)
            {
                sys = item.PISystem;
            }
            if (sys == null && parent != null)
            {
                sys = parent.PISystem;
            }
            if (sys == null && owner != null)
            {
                sys = owner.PISystem;
            }
            return sys;
        }

        /// <summary>
        /// Same precedence as GetPISystem: item's database first, then parent's, then owner's.
        /// </summary>
        private static AFDatabase GetDatabase(AFObject owner, AFObject parent, AFObject item)
        {
            AFDatabase db = null;
            if (item != null)
            {
                db = item.MyDatabase;
            }
            if (db == null && parent != null)
            {
                db = parent.MyDatabase;
            }
            if (db == null && owner != null)
            {
                db = owner.MyDatabase;
            }
            return db;
        }

        /// <summary>
        /// Formats a time with the token's optional format part.
        /// </summary>
        private static string FormatTime(DateTime dt, string format, IFormatProvider provider)
        {
            if (string.IsNullOrEmpty(format))
            {
                // An empty format uses the provider's general format; with the default invariant
                // culture that is month/day/year followed by 24-hour time.
                return dt.ToString(provider);
            }
            else
            {
                // Custom format strings follow DateTime.ToString; a format of "HHmm" at 14:05
                // gives "1405".
                return dt.ToString(format, provider);
            }
        }

        /// <summary>
        /// Finds the attribute by path relative to item and returns its value as text, or an empty
        /// string when the attribute is missing or its value is null or not good.
        /// </summary>
        private static string ResolveAttributeValue(IFormatProvider provider, AFObject item, string path, bool timeContextWasNull, object context, object timeContext, AFDataProvider dataProvider)
        {
            // The path is what followed "@" in the token, or the format part of a bare "@" token.
            var attribute = AFAttribute.FindAttribute(path, item);
            string val = string.Empty;
            if (attribute != null)
            {
                AFValue value = null;

                // The value's time is chosen in order: an AFCase context, the snapshot when
                // timeContextWasNull is set, an AFTime or AFTimeRange time context, the item's own
                // time range, the context's time range, and finally the snapshot.
                var analysisCase = context as AFCase;
                if (analysisCase != null)
                {
                    value = attribute.GetValue(analysisCase);
                }
                else if (timeContextWasNull)
                {
                    // timeContextWasNull forces the current snapshot even when the item or context
                    // carries a time range.
                    value = attribute.GetValue((UOM)null, dataProvider); // get snapshot attribute
                }
                else if (timeContext is AFTime)
                {
                    value = attribute.GetValue((AFTime)timeContext, (UOM)null, dataProvider); // get attribute at AFTime context passed in
                }
                else if (timeContext is AFTimeRange)
                {
                    value = attribute.GetValue((AFTimeRange)timeContext, (UOM)null, dataProvider); // get end value within the AFTimeRange passed in
                }
                else if (item is IAFTimePeriod)
                {
                    value = attribute.GetValue(((IAFTimePeriod)item).TimeRange, (UOM)null, dataProvider); // get end value within the timeperiod of the object
                }
                else if (context is IAFTimePeriod)
                {
                    value = attribute.GetValue(((IAFTimePeriod)context).TimeRange, (UOM)null, dataProvider); // get end value within the timeperiod of the context event or analysis
                }
                else 
                {
                    value = attribute.GetValue((UOM)null, dataProvider); // get snapshot attribute
                }

                // Only values that are non-null and good produce text; a bad value yields an empty
                // string.
                if ((value.Value != null) && (value.IsGood == true))
                {
                    if (value.Value is DateTime)
                    {
                        // Dates are shown in local time with seven fractional digits, so half a
                        // second prints as .5000000; the slashes are the provider's date
                        // separator, which is "/" in the invariant culture.
                        val = FormatTime(((DateTime)value.Value).ToLocalTime(), "yyyy/MM/dd HH:mm:ss.fffffff", provider);
                    }
                    else if (value.Value is AFTime)
                    {
                        val = FormatTime(((AFTime)value.Value).LocalTime, "yyyy/MM/dd HH:mm:ss.fffffff", provider);
                    }
                    else
                    {
                        // Numbers and other values are converted with the same provider used for
                        // time formatting.
                        val = Convert.ToString(value.Value, provider);
                    }
                }
            }
            // Empty when the attribute was not found or the value was rejected above.
            return val;
        }

        /// <summary>
        /// Picks the database's default server name, then the PISystem's default, then
        /// GetDefaultPIServerNameFromKST. Any exception is traced when error tracing is enabled and
        /// an empty string is returned.
        /// </summary>
        internal static string GetDefaultPIServerName(AFDatabase db)
        {
            try
            {
                if (db != null)
                {
                    if (!string.IsNullOrEmpty(db.DefaultPIServerName))
                    {
                        return db.DefaultPIServerName;
                    }
                    else if ((db.PISystem != null) && !string.IsNullOrEmpty(db.PISystem.DefaultPIServerName))
                    {
                        return db.PISystem.DefaultPIServerName;
                    }
                    else
                    {
                        // Reached when neither the database nor its PISystem names a default
                        // server; the PISystem may be null here.
                        return GetDefaultPIServerNameFromKST(db.PISystem);
                    }
                }
                else
                {
                    // No database at all still yields the default server known to
                    // PISystemsManager.
                    return GetDefaultPIServerNameFromKST(null);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged only, so name resolution carries on with an empty server
                // name.
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(ex);
                }
            }
            // Reached only after an exception was caught.
            return string.Empty;
        }

        /// <summary>
        /// With a system, uses the default server of its parent collection and falls back to the
        /// PISystemsManager default when that name is null; without a system, uses the
        /// PISystemsManager default directly.
        /// </summary>
        private static string GetDefaultPIServerNameFromKST(PISystem sys)
        {
            if (sys != null)
            {
                return sys.ParentCollection.PIServers.DefaultPIServer.Name ?? PISystemsManager.DefaultPIServer.Name;
            }
            else
            {
                return PISystemsManager.DefaultPIServer.Name;
            }
        }

        /// <summary>
        /// Returns the attribute levels steps above the item. With no item, parent itself counts as
        /// the first level; otherwise the item's parent attribute is the first level, or the parent
        /// argument when the item is not an attribute or has no parent. For attribute A under B
        /// under C, levels = 2 returns C.
        /// </summary>
        private static IAFAttribute GetParentAttribute(AFObject parent, AFObject item, int levels = 1)
        {
            // Remembers whether the start point came from parent, because then no first step
            // upward is taken.
            bool itemNotDefined = (item == null);
            if (itemNotDefined)
            {
                item = parent;
            }
            IAFAttribute parentAttribute = item as IAFAttribute;
            if (!itemNotDefined)
            {
                // The parent argument stands in for the first level when the hierarchy gives none,
                // so attributes not yet attached can still reach their intended parent.
                parentAttribute = (parentAttribute?.Parent != null) ? parentAttribute.Parent : parent as IAFAttribute;
            }
            // Each further level follows Parent; reaching the top stops the walk with null.
            for (int i = 1; i < levels; ++i)
            {
                if (parentAttribute == null)
                {
                    break;
                }
                parentAttribute = parentAttribute.Parent;
            }
            return parentAttribute;
        }

        /// <summary>
        /// Returns the topmost attribute above the item, never the item itself. With no item, or
        /// when the item has no parent attribute, the climb starts from the parent argument, which
        /// may itself be the root. For A under B under C it returns C.
        /// </summary>
        private static IAFAttribute GetRootAttribute(AFObject parent, AFObject item)
        {
            bool itemNotDefined = (item == null);
            if (itemNotDefined)
            {
                item = parent;
            }

            IAFAttribute rootAttribute = item as IAFAttribute;     
            if (!itemNotDefined)
            {
                // A missing or parentless item attribute switches the start to the parent argument
                // and marks it as already one level up.
                if (rootAttribute == null || rootAttribute.Parent == null)
                {
                    itemNotDefined = true;
                    rootAttribute = parent as IAFAttribute;
                }
            }

            if (rootAttribute != null)
            {
                // search up the attribute hierarchy levels to find the root
                if (!itemNotDefined)
                {
                    // Takes the first step from the item so the item itself can never be returned.
                    rootAttribute = rootAttribute.Parent;
                }

                if (rootAttribute != null)
                {
                    while (rootAttribute.Parent != null)
                    {
                        rootAttribute = rootAttribute.Parent;
                    }
                }
            }
            return rootAttribute;
        }

        /// <summary>
        /// Gives template-level objects an element template: the item itself, or an attribute
        /// template's owning element template; null otherwise.
        /// </summary>
        private static AFElementTemplate GetElementTemplate(AFObject item)
        {
            AFElementTemplate elementTemplate = item as AFElementTemplate;
            if (elementTemplate == null)
            {
                AFAttributeTemplate at = item as AFAttributeTemplate;
                if (at != null)
                {
                    elementTemplate = at.ElementTemplate;
                }
            }
            return elementTemplate;
        }

        /// <summary>
        /// Finds the T-typed element for item: the item itself, or an attribute's owning element.
        /// With resolvePrimaryReferenceElement, an event frame, whether the item or an attribute's
        /// owner, is replaced by its primary referenced element when T does not match it.
        /// </summary>
        private static T GetElement<T>(AFObject item, bool resolvePrimaryReferenceElement = false) where T: AFBaseElement
        {
            if (item == null)
            {
                return default(T);
            }

            var baseElement = item as T;
            if (baseElement == null)
            {
                AFAttribute attribute = item as AFAttribute;
                if (attribute != null)
                {
                    // For an attribute on an event frame with T = AFElement this cast gives null,
                    // which triggers the primary-reference branch.
                    baseElement = attribute.Element as T;
                    if (baseElement == null && resolvePrimaryReferenceElement)
                    {
                        var eventFrame = attribute.Element as AFEventFrame;
                        if (eventFrame != null)
                        {
                            baseElement = eventFrame.PrimaryReferencedElement as T;
                        }

                    }
                }
            }
            // Handles an event frame item directly; the cast holds because its Identity is
            // EventFrame.
            if (baseElement == null && resolvePrimaryReferenceElement && item.Identity == AFIdentity.EventFrame)
            {
                var eventFrame = (AFEventFrame)item;
                baseElement = eventFrame.PrimaryReferencedElement as T;
            }

            return baseElement;
        }

        /// <summary>
        /// Returns the element levels steps above the item, following the same first-level rules as
        /// GetParentAttribute. By default an event frame, or an attribute on one, is first mapped
        /// to its primary referenced element, so its parent is that element's parent.
        /// </summary>
        private static AFElement GetParentElement(AFObject parent, AFObject item, int levels = 1, bool resolvePrimaryReferenceElement = true)
        {
            bool itemNotDefined = (item == null);
            if (itemNotDefined)
            {
                item = parent;
            }
            // Primary reference resolution applies only when an item was given; with no item,
            // parent is taken as is.
            AFElement parentElement = GetElement<AFElement>(item, !itemNotDefined && resolvePrimaryReferenceElement);
            if (!itemNotDefined)
            {
                // A missing element parent falls back to the parent argument, which must itself be
                // an AFElement to count.
                parentElement = (parentElement?.Parent != null) ? parentElement.Parent : parent as AFElement;
            }
            for (int i = 1; i < levels; ++i)
            {
                if (parentElement == null)
                {
                    break;
                }
                parentElement = parentElement.Parent;
            }
            return parentElement;
        }

        /// <summary>
        /// Returns the topmost element above the item's element using the rules of
        /// GetRootAttribute, with optional primary-referenced-element resolution for event frames.
        /// </summary>
        private static AFElement GetRootElement(AFObject parent, AFObject item, bool resolvePrimaryReferenceElement = true)
        {
            bool itemNotDefined = (item == null);
            if (itemNotDefined)
            {
                item = parent;
            }

            AFElement rootElement = GetElement<AFElement>(item, !itemNotDefined && resolvePrimaryReferenceElement);        
            if (!itemNotDefined)
            {
                // When the item's element has no parent, the parent argument becomes the start and
                // is climbed from directly.
                if (rootElement == null || rootElement.Parent == null)
                {
                    itemNotDefined = true;
                    rootElement = parent as AFElement;
                }
            }

            if (rootElement != null)
            {
                // search up the element hierarchy levels to find the root
                if (!itemNotDefined)
                {
                    rootElement = rootElement.Parent;
                }

                if (rootElement != null)
                {
                    while (rootElement.Parent != null)
                    {
                        rootElement = rootElement.Parent;
                    }
                }
            }
            return rootElement;
        }

        /// <summary>
        /// Event frame version of GetParentElement; primary referenced elements are never followed.
        /// </summary>
        private static AFEventFrame GetParentEventFrame(AFObject parent, AFObject item, int levels = 1)
        {
            bool itemNotDefined = (item == null);
            if (itemNotDefined)
            {
                item = parent;
            }
            // The item's own event frame, or an attribute's owning event frame, is the starting
            // point.
            AFEventFrame parentElement = GetElement<AFEventFrame>(item);
            if (!itemNotDefined)
            {
                parentElement = (parentElement?.Parent != null) ? parentElement.Parent : parent as AFEventFrame;
            }
            for (int i = 1; i < levels; ++i)
            {
                if (parentElement == null)
                {
                    break;
                }
                parentElement = parentElement.Parent;
            }
            return parentElement;
        }

        /// <summary>
        /// Returns the topmost event frame above the item's frame, falling back to the parent
        /// argument as in GetRootElement.
        /// </summary>
        private static AFEventFrame GetRootEventFrame(AFObject parent, AFObject item)
        {
            bool itemNotDefined = (item == null);
            if (itemNotDefined)
            {
                item = parent;
            }

            AFEventFrame rootElement = GetElement<AFEventFrame>(item);
            if (!itemNotDefined)
            {
                if (rootElement == null || rootElement.Parent == null)
                {
                    itemNotDefined = true;
                    rootElement = parent as AFEventFrame;
                }
            }

            if (rootElement != null)
            {
                // search up the element hierarchy levels to find the root
                if (!itemNotDefined)
                {
                    rootElement = rootElement.Parent;
                }

                if (rootElement != null)
                {
                    while (rootElement.Parent != null)
                    {
                        rootElement = rootElement.Parent;
                    }
                }
            }
            return rootElement;
        }

        /// <summary>
        /// Finds an analysis: the item (or parent when item is null) or the context if either is an
        /// AFAnalysis, otherwise the Analysis of an event frame found the same way; null if none.
        /// </summary>
        private static AFAnalysis GetAnalysis(AFObject parent, AFObject item, object context)
        {
            if (item == null)
            {
                item = parent;
            }
            AFAnalysis analysis = item as AFAnalysis;
            if (analysis == null)
            {
                analysis = context as AFAnalysis;
            }
            if (analysis != null)
            {
                return analysis;
            }

            // Event frames carry the analysis that produced them, so they are checked only after
            // direct analysis matches fail.
            AFEventFrame eventFrame = item as AFEventFrame;
            if (eventFrame == null)
            {
                eventFrame = context as AFEventFrame;
            }
            if (eventFrame != null)
            {
                return eventFrame.Analysis;
            }
            return null;
        }

        /// <summary>
        /// Finds a model directly in item (or parent) or context, otherwise the Target of the
        /// analysis from GetAnalysis when that target is an AFModel.
        /// </summary>
        private static AFModel GetModel(AFObject parent, AFObject item, object context)
        {
            if (item == null)
            {
                item = parent;
            }
            AFModel model = item as AFModel;

            if (model == null)
            {
                model = context as AFModel;
            }
            if (model != null)
            {
                return model;
            }
            // The original item is already replaced by parent when null, so GetAnalysis sees the
            // same object.
            AFAnalysis analysis = GetAnalysis(parent, item, context);
            if (analysis != null)
            {
                return analysis.Target as AFModel;
            }
            return null;
        }

        /// <summary>
        /// Finds the template for %TEMPLATE% by checking, in order, an attribute's element
        /// template, an attribute template's element template, and a base element's template. An
        /// element template item reports its BaseTemplate, while an element template passed only as
        /// parent reports itself.
        /// </summary>
        private static AFElementTemplate GetTemplate(AFObject parent, AFObject item)
        {
            bool itemNotDefined = (item == null);
            if (itemNotDefined)
            {
                item = parent;
            }
            AFAttribute attribute = item as AFAttribute;
            if (attribute != null && attribute.Element != null)
            {
                return attribute.Element.Template;
            }
            AFAttributeTemplate attributeTemplate = item as AFAttributeTemplate;
            if (attributeTemplate != null)
            {
                return attributeTemplate.ElementTemplate;
            }
            AFBaseElement element = item as AFBaseElement;
            if (element != null)
            {
                return element.Template;
            }
            // Only when the start point came from parent is an element template returned as is.
            if (itemNotDefined)
            {
                return parent as AFElementTemplate;
            }
            // For an element template item the base template is reported, not the template itself.
            AFElementTemplate template = item as AFElementTemplate;
            if (template != null)
            {
                return template.BaseTemplate;
            }
            return null;
        }

        /// <summary>
        /// Bit flags marking where a substitution token applies; GetSubstitutionList and
        /// GetSubstitutionItem test them with bitwise AND.
        /// </summary>
        [Flags]
        public enum Filters : int
        {
            None                = 0x00000000,
            /// <summary>
            /// Advanced is not a category: GetSubstitutionList masks it out of the category match
            /// and uses it only to hide or show advanced tokens.
            /// </summary>
            Advanced            = 0x00000001,
            Create              = 0x00000002,
            DataReference       = 0x00000008,
            Element             = 0x00000010,
            EventFrame          = 0x00000020,
            Notification        = 0x00000040,
            Analysis            = 0x00000080,
            Case                = 0x00000100,
            Transfer            = 0x00000200,
            /// <summary>
            /// Rename covers the object categories but not Create or DataReference.
            /// </summary>
            Rename = Element | EventFrame | Transfer | Notification | Case | Analysis,
            /// <summary>
            /// Default covers every category except Advanced, so a Default entry is listed for any
            /// category request yet counts as non-advanced.
            /// </summary>
            Default = Create | DataReference | Element | EventFrame | Notification | Case | Analysis | Transfer,
            // Names callers written against other SDK versions use.
            All = Default,
            Elements = Element,
            AFCase = Case,
            AFEventFrame = EventFrame,
            AFNotification = Notification,
            AFTransfer = Transfer,
        }

        /// <summary>
        /// Token table keyed case-insensitively with ordinal comparison, so lookups ignore case
        /// without depending on culture.
        /// </summary>
        private class AFNameSubstitionDictionary : Dictionary<string, AFNameSubstitution.SubstitutionItem>
        {
            /// <summary>
            /// Passing the comparer to the base constructor fixes case-insensitivity for every
            /// lookup in ResolveNameInternal and GetSubstitutionItem.
            /// </summary>
            internal AFNameSubstitionDictionary() : base(StringComparer.OrdinalIgnoreCase) { }

            /// <summary>
            /// Lets the collection initializer below list key, type and flags together; a duplicate
            /// key would make the base Add throw during static initialization.
            /// </summary>
            internal void Add(string key, AFNameSubstitutionType type, Filters filters = Filters.Default)
            {
                Add(key,new SubstitutionItem(key, type, filters));
            }
        }

        /// <summary>
        /// Default characters replaced by spaces in substituted values; it also serves identities
        /// not named in GetBlockedCharacters.
        /// </summary>
        internal static readonly char[] DefaultBlockedChars = new char[]
        {
            '*',
            '?',
            ';',
            '{',
            '}',
            '[',
            ']',
            '|',
            '\\',
            '`',
            '\'',
            '"',
        };

        /// <summary>
        /// Identical to the default list except that the backslash is allowed.
        /// </summary>
        private static readonly char[] SecurityIdentityBlockedChars = new char[]
        {
            '*',
            '?',
            ';',
            '{',
            '}',
            '[',
            ']',
            '|',
            '`',
            '\'',
            '"',
        };

        /// <summary>
        /// Permits braces, the backtick and the apostrophe, which the default list blocks.
        /// </summary>
        private static readonly char[] ContactBlockedChars = new char[]
        {
            '*',
            '?',
            ';',
            '[',
            ']',
            '|',
            '\\',
            '"',
        };

        /// <summary>
        /// The single source of known tokens. Keys are matched whole, so "..\ELEMENT" and
        /// "\ELEMENT" are separate entries; deeper relative paths go through the path branch of
        /// ResolveNameInternal. The flags decide where each token is listed and whether data
        /// references may use it.
        /// </summary>
        private static AFNameSubstitionDictionary _nameSubstitutionTable = new AFNameSubstitionDictionary
        {
            { "TIME", AFNameSubstitutionType.Time, Filters.Default },
            { "UTCTIME", AFNameSubstitutionType.UtcTime, Filters.Default },
            { "STARTTIME", AFNameSubstitutionType.StartTime, Filters.DataReference | Filters.EventFrame | Filters.Case | Filters.Transfer },
            { "UTCSTARTTIME", AFNameSubstitutionType.UtcStartTime, Filters.DataReference | Filters.EventFrame | Filters.Case | Filters.Transfer },
            { "ENDTIME", AFNameSubstitutionType.EndTime, Filters.Advanced | Filters.DataReference | Filters.EventFrame | Filters.Case | Filters.Transfer },
            { "UTCENDTIME", AFNameSubstitutionType.UtcEndTime, Filters.Advanced | Filters.DataReference | Filters.EventFrame | Filters.Case | Filters.Transfer },
            { "SYSTEM", AFNameSubstitutionType.System, Filters.Default | Filters.Advanced },
            { "SYSTEMID", AFNameSubstitutionType.SystemID, Filters.Default | Filters.Advanced },
            { "SERVER", AFNameSubstitutionType.Server, Filters.DataReference },
            { "DATABASE", AFNameSubstitutionType.Database, Filters.Default | Filters.Advanced },
            { "DATABASEID", AFNameSubstitutionType.DatabaseID, Filters.Default | Filters.Advanced },
            { "NAME", AFNameSubstitutionType.Name, Filters.Default | Filters.Advanced },
            { "ID", AFNameSubstitutionType.ID, Filters.Default | Filters.Advanced },
            { "DESCRIPTION", AFNameSubstitutionType.Description, Filters.Default | Filters.Advanced },
            { "TEMPLATE", AFNameSubstitutionType.Template, Filters.Default },
            { "..\\TEMPLATE", AFNameSubstitutionType.ParentTemplate, Filters.Advanced | Filters.DataReference | Filters.Element | Filters.EventFrame | Filters.Notification | Filters.Case | Filters.Transfer },
            { "\\TEMPLATE", AFNameSubstitutionType.RootTemplate, Filters.Advanced | Filters.DataReference | Filters.Element | Filters.EventFrame | Filters.Notification | Filters.Case | Filters.Transfer },
            { "ANALYSIS", AFNameSubstitutionType.Analysis, Filters.Advanced | Filters.DataReference | Filters.Analysis },
            { "ANALYSISID", AFNameSubstitutionType.AnalysisID, Filters.Advanced | Filters.DataReference | Filters.Analysis },
            { "ATTRIBUTE", AFNameSubstitutionType.Attribute, Filters.DataReference },
            { "ATTRIBUTEID", AFNameSubstitutionType.AttributeID, Filters.Advanced | Filters.DataReference },
            { "@", AFNameSubstitutionType.AttributeValue, Filters.Create | Filters.Element | Filters.EventFrame | Filters.Notification | Filters.Analysis | Filters.Case | Filters.Transfer },
            { "..|ATTRIBUTE", AFNameSubstitutionType.ParentAttribute, Filters.DataReference },
            { "..|ATTRIBUTEID", AFNameSubstitutionType.ParentAttributeID, Filters.Advanced | Filters.DataReference },
            { "..|DESCRIPTION", AFNameSubstitutionType.ParentAttributeDescription, Filters.DataReference },
            { "|ATTRIBUTE", AFNameSubstitutionType.RootAttribute, Filters.DataReference },
            { "|ATTRIBUTEID", AFNameSubstitutionType.RootAttributeID, Filters.Advanced | Filters.DataReference },
            { "|DESCRIPTION", AFNameSubstitutionType.RootAttributeDescription, Filters.DataReference },
            { "ELEMENT", AFNameSubstitutionType.Element, Filters.DataReference | Filters.EventFrame },
            { "ELEMENTID", AFNameSubstitutionType.ElementID, Filters.Advanced | Filters.DataReference | Filters.EventFrame },
            { "ELEMENTDESCRIPTION", AFNameSubstitutionType.ElementDescription, Filters.DataReference | Filters.EventFrame },
            { "ELEMENTPATH", AFNameSubstitutionType.ElementPath, Filters.Advanced | Filters.DataReference },
            { "..\\ELEMENT", AFNameSubstitutionType.ParentElement, Filters.Advanced | Filters.DataReference | Filters.Element | Filters.EventFrame },
            { "..\\ELEMENTID", AFNameSubstitutionType.ParentElementID, Filters.Advanced | Filters.DataReference | Filters.Element | Filters.EventFrame },
            { "..\\ELEMENTDESCRIPTION", AFNameSubstitutionType.ParentElementDescription, Filters.Advanced | Filters.DataReference | Filters.Element | Filters.EventFrame },
            { "..\\ELEMENTPATH", AFNameSubstitutionType.ParentElementPath, Filters.Advanced | Filters.DataReference },
            { "\\ELEMENT", AFNameSubstitutionType.RootElement, Filters.Advanced | Filters.DataReference | Filters.Element | Filters.EventFrame },
            { "\\ELEMENTID", AFNameSubstitutionType.RootElementID, Filters.Advanced | Filters.DataReference | Filters.Element | Filters.EventFrame },
            { "\\ELEMENTDESCRIPTION", AFNameSubstitutionType.RootElementDescription, Filters.Advanced | Filters.DataReference | Filters.Element | Filters.EventFrame },
            { "EVENTFRAME", AFNameSubstitutionType.EventFrame, Filters.DataReference },
            { "EVENTFRAMEID", AFNameSubstitutionType.EventFrameID, Filters.Advanced | Filters.DataReference },
            { "EVENTFRAMEDESCRIPTION", AFNameSubstitutionType.EventFrameDescription, Filters.DataReference },
            { "EVENTFRAMEPATH", AFNameSubstitutionType.EventFramePath, Filters.Advanced | Filters.DataReference },
            { "..\\EVENTFRAME", AFNameSubstitutionType.ParentEventFrame, Filters.Advanced | Filters.DataReference | Filters.EventFrame },
            { "..\\EVENTFRAMEID", AFNameSubstitutionType.ParentEventFrameID, Filters.Advanced | Filters.DataReference | Filters.EventFrame },
            { "..\\EVENTFRAMEDESCRIPTION", AFNameSubstitutionType.ParentEventFrameDescription, Filters.Advanced | Filters.DataReference | Filters.EventFrame },
            { "..\\EVENTFRAMEPATH", AFNameSubstitutionType.ParentEventFramePath, Filters.Advanced | Filters.DataReference },
            { "\\EVENTFRAME", AFNameSubstitutionType.RootEventFrame, Filters.Advanced | Filters.DataReference | Filters.EventFrame },
            { "\\EVENTFRAMEID", AFNameSubstitutionType.RootEventFrameID, Filters.Advanced | Filters.DataReference | Filters.EventFrame },
            { "\\EVENTFRAMEDESCRIPTION", AFNameSubstitutionType.RootEventFrameDescription, Filters.Advanced | Filters.DataReference | Filters.EventFrame },
            { "MODEL", AFNameSubstitutionType.Model, Filters.DataReference },
            { "MODELID", AFNameSubstitutionType.ModelID, Filters.Advanced | Filters.DataReference },
            { "TRANSFER", AFNameSubstitutionType.Transfer, Filters.DataReference },
            { "TRANSFERID", AFNameSubstitutionType.TransferID, Filters.Advanced | Filters.DataReference },
            { "SOURCE", AFNameSubstitutionType.Source, Filters.DataReference | Filters.Transfer },
            { "DESTINATION", AFNameSubstitutionType.Destination, Filters.DataReference | Filters.Transfer },
            { "DURATION", AFNameSubstitutionType.Duration, Filters.DataReference },
        };

        /// <summary>
        /// Table entry pairing a key with its substitution type and flags; resolution uses Type
        /// while Name serves only for display in GetSubstitutionList.
        /// </summary>
        private struct SubstitutionItem
        {
            /// <summary>
            /// Includes the leading colon so it can be appended directly after a time token's key.
            /// </summary>
            private const string DefaultTimeFormat = ":yyyy-MM-dd HH:mm:ss.fff";


            public string Key { get; private set; }

            public AFNameSubstitutionType Type { get; private set; }

            public Filters Filters { get; private set; }

            /// <summary>
            /// Display form of the token: time tokens show the default format, for example
            /// "%TIME:yyyy-MM-dd HH:mm:ss.fff%", the attribute-value token shows a resource
            /// message, and all others are "%KEY%", so "..\ELEMENT" displays as "%..\ELEMENT%".
            /// </summary>
            public string Name
            {
                get
                {
                    switch (Type)
                    {
                        case AFNameSubstitutionType.Time:
                        case AFNameSubstitutionType.UtcTime:
                        case AFNameSubstitutionType.StartTime:
                        case AFNameSubstitutionType.UtcStartTime:
                        case AFNameSubstitutionType.EndTime:
                        case AFNameSubstitutionType.UtcEndTime:
                            return "%" + Key + DefaultTimeFormat + "%";
                        // The "@" key needs a path to be meaningful, so a descriptive message is
                        // shown instead of a bare token.
                        case AFNameSubstitutionType.AttributeValue:
                            return Resources.MSG_NAMESUBST_ATTRIBUTEVALUE;
                        default:
                            return "%" + Key + "%";
                    }
                }
            }

            /// <summary>
            /// True when the flags carry Advanced, which GetSubstitutionList uses to hide the entry
            /// unless Advanced is requested.
            /// </summary>
            public bool IsAdvanced => (Filters & Filters.Advanced) != Filters.None;

            /// <summary>
            /// Chains to this() so the struct's auto-property backing fields are definitely
            /// assigned before the property setters run.
            /// </summary>
            public SubstitutionItem(string key, AFNameSubstitutionType type, Filters filters) : this()
            {
                Key = key;
                Type = type;
                Filters = filters;
            }
        }
    }
}
