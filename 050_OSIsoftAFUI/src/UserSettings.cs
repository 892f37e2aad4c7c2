/*
 * Keeps the AF user interface settings in the current user's registry, below one fixed root path,
 * and reads them back. Every key a caller passes is relative to that root and goes through Open,
 * which turns registry exceptions into a trace warning and a null key. Callers read a null key as
 * "nothing saved", so reads fall back to defaults and writes are dropped. On top of the plain
 * typed readers and writers sit numbered string lists, dictionaries of column settings, window
 * positions, saved search criteria and attribute value queries. Whole objects are saved and
 * restored by reflecting over their properties. The query and tree page limits are cached in
 * static fields and read from the registry the first time they are needed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The user's settings of the AF user interface, kept in the current user's registry hive under
    /// <see cref="AFUICommonRegPath"/>. Keys handed in by callers are relative to that path; several
    /// parts are joined with <see cref="CombineKeys"/>. Values are kept as registry strings, integers,
    /// binary data or lists of strings.
    /// </summary>
    public static class UserSettings
    {
        /// <summary>Registry path (under HKEY_CURRENT_USER) of the settings of the AF user interface.</summary>
        public const string AFUICommonRegPath = @"Software\PISystem\AF Client\UI";
        /// <summary>Registry path (under HKEY_CURRENT_USER) of the settings of the explorer program.</summary>
        public const string AFExplorerRegistryKey = @"Software\PISystem\AF Client\Explorer";
        /// <summary>Value name telling whether substitute property pages of plug-ins are loaded.</summary>
        public const string LoadSubstitutePages = "LoadSubstitutePages";
        /// <summary>Value name (and environment variable) of the plug-in folder.</summary>
        public const string PlugInPath = "PIHOME_AF_PLUGINS";

        /// <summary>
        /// Value and sub key names used below the settings root; the Criteria names become the
        /// first part of the key for each kind of saved search criteria.
        /// </summary>
        private const string kMaximumQueryCount = "MaximumQueryCount";
        private const string kMaximumTreeBranchPageSize = "MaximumTreeBranchPageSize";
        private const string kUseDisplayDigits = "UseDisplayDigits";
        private const string kEntries = "Entries";
        private const string kEmptyList = "EmptyList";
        private const string kClassVersion = "ClassVersion";
        private const string kEventFrameCriteria = "EventFrameCriteria";
        private const string kTransferCriteria = "TransferCriteria";
        private const string kAttributeCriteria = "AttributeCriteria";
        private const string kCaseCriteria = "CaseCriteria";
        private const string kTimeZones = "TimeZones";
        private const string kAnalysisOutputServer = "AnalysisOutputPIServer";

        /// <summary>
        /// Used when the registry holds no limit; a saved limit is still raised to at least the
        /// minimum when read.
        /// </summary>
        private const int kDefaultMaximumQueryCount = 1000;
        private const int kDefaultMaximumTreeBranchPageSize = 1000;

        /// <summary>
        /// -1 means not loaded yet: the getters load these from the registry while they are 0 or
        /// less, and the setters never store less than the minimum, so after the first load or set
        /// the registry is not read again until an Update method is called.
        /// </summary>
        private static int mMaximumQueryCount = -1;
        private static int mMaximumTreeBranchPageSize = -1;

        #region keys

        /// <summary>Joins registry key parts with a backslash, skipping empty parts.</summary>
        public static string CombineKeys(string key1, string key2)
        {
            // Empty parts are skipped, and a slash at the seam is neither lost nor doubled:
            // ("A\\", "\\B") gives "A\\B", ("", "B") gives "B", ("A", null) gives "A", and two
            // empty parts give an empty string.
            if (string.IsNullOrEmpty(key1))
                return key2 ?? string.Empty;
            if (string.IsNullOrEmpty(key2))
                return key1;
            return key1.TrimEnd('\\') + "\\" + key2.TrimStart('\\');
        }

        /// <summary>The key under which one kind of object keeps its settings below a base key.</summary>
        public static string RegistryKey(string baseKey, string name)
        {
            return CombineKeys(baseKey, name);
        }

        /// <summary>
        /// Turns a caller's relative key into the full path below HKEY_CURRENT_USER; an empty key
        /// maps to the settings root itself.
        /// </summary>
        private static string FullPath(string key)
        {
            return CombineKeys(AFUICommonRegPath, key);
        }

        /// <summary>
        /// With create the key is made if it is missing and opened for writing; without it the key
        /// is opened read-only and is null when absent. Callers own the returned key and dispose
        /// it.
        /// </summary>
        private static RegistryKey Open(string key, bool create)
        {
            try
            {
                return create ? Registry.CurrentUser.CreateSubKey(FullPath(key)) : Registry.CurrentUser.OpenSubKey(FullPath(key));
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ex.Message);
                return null;
            }
        }

        /// <summary>Whether the key exists.</summary>
        public static bool RegistryKeyExists(string key)
        {
            // The key is disposed as soon as its existence has been checked.
            using (RegistryKey rkey = Open(key, false))
                return rkey != null;
        }

        /// <summary>Deletes the key and all below it.</summary>
        public static void DeleteKey(string key)
        {
            // An empty key would map through FullPath to the settings root and delete every UI
            // setting, so it is ignored here.
            if (string.IsNullOrEmpty(key))
                return;
            try
            {
                // Passing false means a missing key is not an error; any other failure is traced
                // and swallowed.
                Registry.CurrentUser.DeleteSubKeyTree(FullPath(key), false);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ex.Message);
            }
        }

        /// <summary>Deletes the key; with <paramref name="includeSubKeys"/> its sub keys go too, else only its values.</summary>
        public static void DeleteAllKeys(string key, bool includeSubKeys = true)
        {
            // With sub keys the whole tree goes. Otherwise the key is opened for writing and only
            // its values are deleted, so the key and its sub keys remain.
            if (includeSubKeys)
            {
                DeleteKey(key);
                return;
            }
            using (RegistryKey rkey = Open(key, true))
            {
                if (rkey == null)
                    return;
                foreach (string name in rkey.GetValueNames())
                    rkey.DeleteValue(name, false);
            }
        }

        #endregion

        #region plain values

        /// <summary>
        /// A missing key or value gives the default; the kind is not used when reading, so the
        /// caller gets whatever type the registry holds.
        /// </summary>
        public static object GetFromRegistry(string key, string name, object defaultValue, RegistryValueKind kind)
        {
            using (RegistryKey rkey = Open(key, false))
            {
                if (rkey == null)
                    return defaultValue;
                object value = rkey.GetValue(name, defaultValue);
                return value ?? defaultValue;
            }
        }

        /// <summary>
        /// A null value removes the value name rather than writing an empty entry; if the key
        /// cannot be opened or created, the save is dropped.
        /// </summary>
        public static void SaveToRegistry(string key, string name, object value, RegistryValueKind kind)
        {
            using (RegistryKey rkey = Open(key, true))
            {
                if (rkey == null)
                    return;
                if (value == null)
                    rkey.DeleteValue(name, false);
                else
                    rkey.SetValue(name, value, kind);
            }
        }

        /// <summary>
        /// Non-string registry values are converted with the invariant culture, so a DWord 5 reads
        /// as "5".
        /// </summary>
        public static string GetRegistryString(string key, string name, string defaultValue)
        {
            object value = GetFromRegistry(key, name, null, RegistryValueKind.String);
            return value == null ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static void SaveRegistryString(string key, string name, string value)
        {
            SaveToRegistry(key, name, value, RegistryValueKind.String);
        }

        /// <summary>
        /// Booleans are stored as the strings "True"/"False" by SaveBool. Text that bool.TryParse
        /// rejects, or a missing value, gives the default.
        /// </summary>
        public static bool GetBool(string key, string name, bool defaultValue)
        {
            bool result;
            return bool.TryParse(GetRegistryString(key, name, null), out result) ? result : defaultValue;
        }

        public static void SaveBool(string key, string name, bool value)
        {
            SaveRegistryString(key, name, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// DWord values come back as int directly. A value stored as text is parsed with the
        /// invariant culture, so "250" gives 250, while "abc" or a missing value gives the default.
        /// </summary>
        public static int GetInt(string key, string name, int defaultValue)
        {
            object value = GetFromRegistry(key, name, null, RegistryValueKind.DWord);
            if (value is int)
                return (int)value;
            int result;
            return value != null && int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static void SaveInt(string key, string name, int value)
        {
            SaveToRegistry(key, name, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Enumerations are kept as their integer value, through the same DWord storage as GetInt.
        /// </summary>
        public static int GetEnum(string key, string name, int defaultValue)
        {
            return GetInt(key, name, defaultValue);
        }

        public static void SaveEnum(string key, string name, int value)
        {
            SaveInt(key, name, value);
        }

        /// <summary>A string value of the explorer program's own key.</summary>
        public static string GetAFExplorerRegistryString(string name, string defaultValue)
        {
            // Reads from the explorer program's key directly below HKEY_CURRENT_USER, not below
            // the UI settings root, so it does not go through Open; failures still fall back to
            // the default.
            try
            {
                using (RegistryKey rkey = Registry.CurrentUser.OpenSubKey(AFExplorerRegistryKey))
                {
                    object value = rkey == null ? null : rkey.GetValue(name);
                    return value == null ? defaultValue : value.ToString();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ex.Message);
                return defaultValue;
            }
        }

        #endregion

        #region options

        /// <summary>Smallest number of objects a query may be limited to.</summary>
        public static int MinimumMaximumQueryCount
        {
            get { return 1; }
        }

        /// <summary>Smallest number of nodes a tree branch page may hold.</summary>
        public static int MinimumMaximumTreeBranchPageSize
        {
            get { return 10; }
        }

        /// <summary>Largest number of objects a search returns.</summary>
        public static int MaximumQueryCount
        {
            // Loads lazily: the first get reads the registry, and later gets return the cached
            // value. The setter only changes the cache; SaveMaximumQuerySize writes it out.
            get
            {
                if (mMaximumQueryCount <= 0)
                    RestoreMaximumQuerySize();
                return mMaximumQueryCount;
            }
            // Values below 1 are raised, so a set of 0 or a negative number stores 1.
            set { mMaximumQueryCount = Math.Max(MinimumMaximumQueryCount, value); }
        }

        /// <summary>Largest number of nodes shown under a tree branch before paging.</summary>
        public static int MaximumTreeBranchPageSize
        {
            get
            {
                if (mMaximumTreeBranchPageSize <= 0)
                    RestoreMaximumPageSize();
                return mMaximumTreeBranchPageSize;
            }
            // Page sizes below 10 are raised to 10.
            set { mMaximumTreeBranchPageSize = Math.Max(MinimumMaximumTreeBranchPageSize, value); }
        }

        /// <summary>Whether values are shown with their attribute's display digits.</summary>
        public static bool UseDisplayDigits
        {
            // Unlike the limits above, this is read from the registry on every get, with true when
            // nothing is saved.
            get { return GetBool(string.Empty, kUseDisplayDigits, true); }
            set { SaveBool(string.Empty, kUseDisplayDigits, value); }
        }

        public static void RestoreMaximumQuerySize()
        {
            // A saved 0 or a negative value becomes 1; with nothing saved the limit is 1000.
            mMaximumQueryCount = Math.Max(MinimumMaximumQueryCount, GetInt(string.Empty, kMaximumQueryCount, kDefaultMaximumQueryCount));
        }

        public static void SaveMaximumQuerySize()
        {
            // Goes through the getter, so if the limit was never loaded or set it is read first
            // and the same value is written back.
            SaveInt(string.Empty, kMaximumQueryCount, MaximumQueryCount);
        }

        /// <summary>Reads the query limit again, so a change made in another window applies.</summary>
        public static void UpdateMaximumQueryCount()
        {
            // Rereading replaces any value set through the setter but not yet saved.
            RestoreMaximumQuerySize();
        }

        public static void RestoreMaximumPageSize()
        {
            // The same rule as the query limit, with a floor of 10 and a default of 1000.
            mMaximumTreeBranchPageSize = Math.Max(MinimumMaximumTreeBranchPageSize, GetInt(string.Empty, kMaximumTreeBranchPageSize, kDefaultMaximumTreeBranchPageSize));
        }

        public static void SaveMaximumPageSize()
        {
            SaveInt(string.Empty, kMaximumTreeBranchPageSize, MaximumTreeBranchPageSize);
        }

        public static void UpdateMaximumPageSize()
        {
            RestoreMaximumPageSize();
        }

        /// <summary>The name of a time zone saved at the given index, or null.</summary>
        public static string GetTimeZoneNameByIndex(int index)
        {
            // Time zone names are kept as values named "0", "1", ... directly in the TimeZones
            // key; a missing index gives null.
            return GetRegistryString(kTimeZones, index.ToString(CultureInfo.InvariantCulture), null);
        }

        /// <summary>
        /// The data archive server suggested for the output attributes of analyses; <paramref name="success"/>
        /// tells whether one was saved for the given analysis (or for all, when it is null).
        /// </summary>
        public static string GetAnalysisOutputAttributeSuggestion(string analysisKey, ref bool success)
        {
            // The server is read from the key kAnalysisOutputServer\analysisKey. A null or empty
            // analysis key makes CombineKeys give just kAnalysisOutputServer, which is where the
            // setter writes.
            string server = GetRegistryString(CombineKeys(kAnalysisOutputServer, analysisKey), kAnalysisOutputServer, null);
            // An empty saved string counts as no suggestion, so success is false, and an empty
            // string rather than null is returned.
            success = !string.IsNullOrEmpty(server);
            return server ?? string.Empty;
        }

        /// <summary>
        /// Saves the data archive server suggested for the output attributes of all analyses; with
        /// <paramref name="createPIPoint"/> false no server is suggested.
        /// </summary>
        public static void SetAnalysisOutputAttributeSuggestion(string server, bool createPIPoint)
        {
            // Without createPIPoint an empty string is saved, which the getter reports as no
            // suggestion.
            SaveRegistryString(kAnalysisOutputServer, kAnalysisOutputServer, createPIPoint ? server ?? string.Empty : string.Empty);
        }

        /// <summary>Whether the open key holds a value of that name.</summary>
        public static bool RegistryValueExists(RegistryKey key, string name)
        {
            // A null key counts as no value.
            return key != null && key.GetValue(name) != null;
        }

        #endregion

        #region sub keys and saved searches

        /// <summary>The names of the keys directly below the open key.</summary>
        public static List<string> GetRegistrySubKeys(RegistryKey key)
        {
            // A null key gives an empty list, so callers can pass the result of a failed open.
            return key == null ? new List<string>() : new List<string>(key.GetSubKeyNames());
        }

        /// <summary>The names of the keys directly below the key (a key below the user settings).</summary>
        public static List<string> GetRegistrySubKeys(string key)
        {
            // Opens read-only and disposes the key after copying the names.
            using (RegistryKey rkey = Open(key, false))
                return GetRegistrySubKeys(rkey);
        }

        private const string kSearchCollections = "SearchCollections";

        /// <summary>Registers the name of a collection of saved searches for objects of the identity (once a name).</summary>
        public static void AddSearchCollectionName(string name, AFIdentity identity)
        {
            // The names are kept as a numbered list in the Entries sub key of
            // SearchCollections\identity. The check for duplicates uses ordinary string equality,
            // so names differing only in case are both kept, and the whole list is rewritten when
            // one is added.
            if (string.IsNullOrEmpty(name))
                return;
            string key = CombineKeys(kSearchCollections, identity.ToString());
            List<string> names = GetRegistryEntries(key, true);
            if (names.Contains(name))
                return;
            names.Add(name);
            SaveEntries(key, names, true);
        }

        /// <summary>The names of the collections of saved searches registered for objects of the identity.</summary>
        public static List<string> GetSearchCollectionNames(AFIdentity identity)
        {
            return GetRegistryEntries(CombineKeys(kSearchCollections, identity.ToString()), true);
        }

        #endregion

        #region lists

        /// <summary>The strings saved as a list under the key.</summary>
        public static List<string> GetRegistryEntries(string key, bool subKey = false)
        {
            // Entries are values named by their index. They are sorted by number so "10" follows
            // "2" instead of "1", and non-numeric names such as EmptyList sort last and are
            // skipped.
            List<string> entries = new List<string>();
            using (RegistryKey rkey = Open(subKey ? CombineKeys(key, kEntries) : key, false))
            {
                if (rkey == null)
                    return entries;
                string[] names = rkey.GetValueNames();
                // For example, names "0", "10", "2" and "EmptyList" sort as 0, 2, 10 and then
                // EmptyList (int.MaxValue), so the list is read in saved order and the flag is
                // left out.
                Array.Sort(names, (a, b) => ParseIndex(a).CompareTo(ParseIndex(b)));
                foreach (string name in names)
                {
                    if (ParseIndex(name) == int.MaxValue)
                        continue;
                    // Values that are not strings are left out of the list rather than converted.
                    string value = rkey.GetValue(name) as string;
                    if (value != null)
                        entries.Add(value);
                }
            }
            return entries;
        }

        /// <summary>The strings saved as a list under the key; <paramref name="found"/> tells whether a list was saved there at all.</summary>
        public static List<string> GetRegistryEntries(string key, bool subKey, ref bool found)
        {
            // found tells whether the list key exists, even if it holds no entries, so a list
            // saved empty can be told apart from one never saved.
            found = RegistryKeyExists(subKey ? CombineKeys(key, kEntries) : key);
            return GetRegistryEntries(key, subKey);
        }

        private static int ParseIndex(string name)
        {
            int index;
            // Any name that is not an invariant integer maps to int.MaxValue, which the callers
            // treat as not an entry.
            return int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) ? index : int.MaxValue;
        }

        /// <summary>Replaces the list saved under the key.</summary>
        public static void SaveEntries(string key, IList<string> entries, bool subKey = false)
        {
            // The list key is deleted first so a shorter list leaves no stale entries: saving 3
            // entries over 5 would otherwise leave "3" and "4" behind. The delete also removes any
            // EmptyList flag in that key.
            string listKey = subKey ? CombineKeys(key, kEntries) : key;
            DeleteKey(listKey);
            using (RegistryKey rkey = Open(listKey, true))
            {
                // With a null list the key is still deleted and recreated empty; null entries are
                // saved as empty strings.
                if (rkey == null || entries == null)
                    return;
                for (int i = 0; i < entries.Count; i++)
                    rkey.SetValue(i.ToString(CultureInfo.InvariantCulture), entries[i] ?? string.Empty);
            }
        }

        /// <summary>Marks a saved list as deliberately empty, so it is not replaced by defaults.</summary>
        public static void CreateEmptyListEntry(string key, bool subKey)
        {
            // The flag is written after SaveEntries because SaveEntries deletes the list key,
            // which would remove a flag set earlier.
            SaveEntries(key, new List<string>(), subKey);
            SaveBool(subKey ? CombineKeys(key, kEntries) : key, kEmptyList, true);
        }

        public static bool EmptyListExists(string key, bool subKey)
        {
            // Reads the flag where CreateEmptyListEntry writes it: in the key itself, or in its
            // Entries sub key.
            return GetBool(subKey ? CombineKeys(key, kEntries) : key, kEmptyList, false);
        }

        /// <summary>Whether entries are kept in the older form directly in the key (not in its list sub key).</summary>
        public static bool UncorrectedEntryExists(string key)
        {
            // In the older form the numbered values sit in the key itself rather than in its
            // Entries sub key; a single numeric value name is enough to report it.
            using (RegistryKey rkey = Open(key, false))
            {
                if (rkey == null)
                    return false;
                foreach (string name in rkey.GetValueNames())
                    if (ParseIndex(name) != int.MaxValue)
                        return true;
                return false;
            }
        }

        public static void DeleteUncorrectedEntriesKey(string key)
        {
            // Removes only the values of the key, so an Entries sub key holding the newer form of
            // the list survives.
            DeleteAllKeys(key, false);
        }

        #endregion

        #region layout

        public static void SavePositionInformation(string key, Point location, Size size, FormWindowState windowState)
        {
            // Each part is a separate DWord value, and the window state is kept as its integer
            // value.
            SaveInt(key, "X", location.X);
            SaveInt(key, "Y", location.Y);
            SaveInt(key, "Width", size.Width);
            SaveInt(key, "Height", size.Height);
            SaveInt(key, "WindowState", (int)windowState);
        }

        /// <summary>Reads a saved window position; values not saved leave the arguments as they are.</summary>
        public static void GetPositionInformation(string key, ref Point location, ref Size size, ref FormWindowState windowState)
        {
            // The values passed in serve as defaults, so each part that was never saved keeps the
            // caller's value.
            location = new Point(GetInt(key, "X", location.X), GetInt(key, "Y", location.Y));
            size = new Size(GetInt(key, "Width", size.Width), GetInt(key, "Height", size.Height));
            windowState = (FormWindowState)GetInt(key, "WindowState", (int)windowState);
        }

        public static void SaveColumnWidths(string key, string settingsKey, HybridDictionary widths)
        {
            SaveDictionary(CombineKeys(key, settingsKey), widths);
        }

        public static void RestoreColumnWidths(string key, string settingsKey, ref HybridDictionary widths)
        {
            // Widths are stored as text. A value that is not an integer maps to null, and
            // RestoreDictionary skips it, leaving that column's current width.
            RestoreDictionary(CombineKeys(key, settingsKey), ref widths, v => ParseIndex(v) == int.MaxValue ? null : (object)ParseIndex(v));
        }

        public static void SaveColumnVisibility(string key, string settingsKey, HybridDictionary visibility)
        {
            SaveDictionary(CombineKeys(key, settingsKey), visibility);
        }

        public static void SaveColumnVisibility(string key, string identity, string column, bool visible)
        {
            // The single column form keeps one boolean per column under key\identity, beside the
            // dictionary form above.
            SaveBool(CombineKeys(key, identity), column, visible);
        }

        public static void RestoreColumnVisibility(string key, string settingsKey, ref HybridDictionary visibility)
        {
            // Values other than "True"/"False" (in any case) map to null and are skipped.
            RestoreDictionary(CombineKeys(key, settingsKey), ref visibility, v => { bool b; return bool.TryParse(v, out b) ? (object)b : null; });
        }

        public static object GetColumnVisibility(string key, string identity, string column, bool defaultValue)
        {
            return GetBool(CombineKeys(key, identity), column, defaultValue);
        }

        /// <summary>
        /// The key is rebuilt from scratch, so entries removed from the dictionary are not restored
        /// later. Keys and values are saved as invariant strings, with null values saved as empty
        /// strings.
        /// </summary>
        private static void SaveDictionary(string key, HybridDictionary values)
        {
            DeleteKey(key);
            if (values == null)
                return;
            using (RegistryKey rkey = Open(key, true))
            {
                if (rkey == null)
                    return;
                foreach (System.Collections.DictionaryEntry entry in values)
                    rkey.SetValue(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), Convert.ToString(entry.Value, CultureInfo.InvariantCulture) ?? string.Empty);
            }
        }

        /// <summary>
        /// Saved values are merged into the dictionary: existing entries not in the registry stay,
        /// and restored names are string keys whatever type the original keys had. The dictionary
        /// is created only when the key exists.
        /// </summary>
        private static void RestoreDictionary(string key, ref HybridDictionary values, Func<string, object> parse)
        {
            using (RegistryKey rkey = Open(key, false))
            {
                if (rkey == null)
                    return;
                if (values == null)
                    values = new HybridDictionary();
                foreach (string name in rkey.GetValueNames())
                {
                    object value = parse(Convert.ToString(rkey.GetValue(name), CultureInfo.InvariantCulture));
                    if (value != null)
                        values[name] = value;
                }
            }
        }

        #endregion

        #region objects and classes

        /// <summary>Saves which AF object was last chosen, by its path.</summary>
        public static void PersistAFObject(string key, string name, AFObject afobject)
        {
            // A null object is saved as an empty string, which RestoreAFObject reads as nothing
            // saved.
            SaveRegistryString(key, name, afobject == null ? string.Empty : afobject.GetPath());
        }

        /// <summary>Finds the AF object saved by <see cref="PersistAFObject"/> again in the database.</summary>
        public static AFObject RestoreAFObject(string key, string name, AFDatabase database)
        {
            string path = GetRegistryString(key, name, null);
            // Both a missing database and a missing or empty path give null without searching.
            if (database == null || string.IsNullOrEmpty(path))
                return null;
            try
            {
                // The path saved by PersistAFObject is looked up again in the given database; a
                // lookup that throws is traced and gives null.
                return AFObject.FindObject(path, database);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ex.Message);
                return null;
            }
        }

        private static bool Persistable(Type type)
        {
            // Nullable types count by their underlying type, so int? is saved like int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Primitive covers bool, char and the numeric types; other types, AF objects among
            // them, are not saved.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        private static string ClassKey(string name, object instance)
        {
            // The object's runtime type name is appended, so different criteria classes saved
            // under one name get separate keys.
            return CombineKeys(name, instance.GetType().Name);
        }

        /// <summary>
        /// Saves the public, readable and writable properties of plain types (text, numbers, enumerations,
        /// times, IDs) of an object under the name. A database handed in is saved by name so that a restore
        /// for another database can tell.
        /// </summary>
        public static void SaveClass(string name, object instance, AFDatabase database = null)
        {
            if (instance == null)
                return;
            string key = ClassKey(name, instance);
            // The key is deleted first so a property that is now null, and so not written, does
            // not keep an older saved value.
            DeleteKey(key);
            using (RegistryKey rkey = Open(key, true))
            {
                if (rkey == null)
                    return;
                foreach (PropertyInfo property in instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Only public instance properties that can be read and written, are not
                    // indexers, and have a plain type are saved.
                    if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0 || !Persistable(property.PropertyType))
                        continue;
                    object value;
                    // A getter that throws skips that property only; the rest of the object is
                    // still saved.
                    try { value = property.GetValue(instance, null); }
                    catch (TargetInvocationException) { continue; }
                    if (value != null)
                        rkey.SetValue(property.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
                // The library version is written on every save; NewVersionPersisted only checks
                // that this value is there, not what it holds.
                rkey.SetValue(kClassVersion, instance.GetType().Assembly.GetName().Version.ToString());
                // The database path is saved so that RestoreClass with checkDatabase can skip
                // values saved for another database.
                if (database != null)
                    rkey.SetValue("Database", database.GetPath());
            }
        }

        /// <summary>
        /// Restores the properties saved by <see cref="SaveClass"/> into the object. With
        /// <paramref name="checkDatabase"/>, nothing is restored when the saved database is another one.
        /// </summary>
        public static object RestoreClass(string name, Type type, object instance, bool checkDatabase = false, AFDatabase database = null)
        {
            if (instance == null)
                return null;
            // The key is named after the given type, or the instance's type when none is given,
            // but the properties are read from the instance's own type.
            using (RegistryKey rkey = Open(CombineKeys(name, (type ?? instance.GetType()).Name), false))
            {
                if (rkey == null)
                    return instance;
                // The check needs both the flag and a database. A save that holds no database path
                // is still restored, and paths are compared ignoring case.
                if (checkDatabase && database != null)
                {
                    string saved = rkey.GetValue("Database") as string;
                    if (!string.IsNullOrEmpty(saved) && !string.Equals(saved, database.GetPath(), StringComparison.OrdinalIgnoreCase))
                        return instance;
                }
                foreach (PropertyInfo property in instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Unlike SaveClass, a property only needs to be writable here. A property with
                    // no saved value keeps its current value.
                    if (!property.CanWrite || property.GetIndexParameters().Length > 0 || !Persistable(property.PropertyType))
                        continue;
                    string text = rkey.GetValue(property.Name) as string;
                    if (text == null)
                        continue;
                    // A value that fails to parse or set is traced, and only that property is
                    // skipped.
                    try
                    {
                        property.SetValue(instance, ParseValue(text, property.PropertyType), null);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning(ex.Message);
                    }
                }
            }
            // The same instance is filled in and returned; when no key exists it comes back
            // unchanged.
            return instance;
        }

        /// <summary>
        /// Reverses the invariant-culture text written by SaveClass. Enumerations are saved as
        /// their names, so "Descending" parses back to that member; other plain types go through
        /// Convert.ChangeType with the invariant culture.
        /// </summary>
        private static object ParseValue(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(TimeSpan))
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(Guid))
                return Guid.Parse(text);
            if (type == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Whether the object's class was saved under the name by this version of the library.</summary>
        public static bool NewVersionPersisted(string name, object instance)
        {
            // True only when the key for the object's type exists and holds the version value that
            // every SaveClass writes.
            if (instance == null)
                return false;
            using (RegistryKey rkey = Open(ClassKey(name, instance), false))
                return rkey != null && rkey.GetValue(kClassVersion) != null;
        }

        public static void DeleteClassKey(string name, object instance)
        {
            if (instance != null)
                DeleteKey(ClassKey(name, instance));
        }

        private static string CriteriaKey(string kind, string name)
        {
            // A null or empty name becomes "Default". For example, the event frame criteria with
            // no name are kept under EventFrameCriteria\Default, and SaveClass then appends the
            // type name.
            return CombineKeys(kind, string.IsNullOrEmpty(name) ? "Default" : name);
        }

        public static void SetEventFrameCriteria(string name, AFEventFrameCriteria criteria)
        {
            // The criteria are saved without a database, so a later restore does not skip them for
            // a database mismatch.
            SaveClass(CriteriaKey(kEventFrameCriteria, name), criteria);
        }

        public static void GetEventFrameCriteria(string name, ref AFEventFrameCriteria criteria)
        {
            // The object is filled in place, so the ref is not reassigned; a null criteria is left
            // as it is.
            if (criteria != null)
                RestoreClass(CriteriaKey(kEventFrameCriteria, name), criteria.GetType(), criteria);
        }

        public static void GetEventFrameCriteria(string name, AFEventFrameCriteria criteria)
        {
            GetEventFrameCriteria(name, ref criteria);
        }

        public static bool EventFrameCriteriaExists(string name)
        {
            // True once a criteria key with that name exists, even if it holds no values.
            return RegistryKeyExists(CriteriaKey(kEventFrameCriteria, name));
        }

        public static bool EventFrameSubKeyExists(string name)
        {
            return EventFrameCriteriaExists(name);
        }

        public static void DeleteEventFrameCriteria(string name)
        {
            DeleteKey(CriteriaKey(kEventFrameCriteria, name));
        }

        public static void SetTransferCriteria(string name, AFTransferCriteria criteria)
        {
            SaveClass(CriteriaKey(kTransferCriteria, name), criteria);
        }

        public static void GetTransferCriteria(string name, ref AFTransferCriteria criteria)
        {
            if (criteria != null)
                RestoreClass(CriteriaKey(kTransferCriteria, name), criteria.GetType(), criteria);
        }

        public static void GetTransferCriteria(string name, AFTransferCriteria criteria)
        {
            GetTransferCriteria(name, ref criteria);
        }

        public static bool TransferCriteriaExists(string name)
        {
            return RegistryKeyExists(CriteriaKey(kTransferCriteria, name));
        }

        public static bool TransferSubKeyExists(string name)
        {
            return TransferCriteriaExists(name);
        }

        public static void DeleteTransferCriteria(string name)
        {
            DeleteKey(CriteriaKey(kTransferCriteria, name));
        }

        public static bool AttributeSubKeyExists(string name)
        {
            return RegistryKeyExists(CriteriaKey(kAttributeCriteria, name));
        }

        public static void DeleteAttributeCriteria(string name)
        {
            DeleteKey(CriteriaKey(kAttributeCriteria, name));
        }

        public static bool CaseCriteriaExists(string name)
        {
            return RegistryKeyExists(CriteriaKey(kCaseCriteria, name));
        }

        public static void DeleteCaseCriteria(string name)
        {
            DeleteKey(CriteriaKey(kCaseCriteria, name));
        }

        #endregion

        #region attribute value queries

        /// <summary>Saves attribute value queries as "template|operator|value" lines.</summary>
        public static void SaveAttributeValueQueries(string key, string name, AFAttributeValueQuery[] queries)
        {
            // Each query becomes one line: the attribute template's name, or the query's attribute
            // path when it has no template, then the operator's enumeration name, then the value
            // as invariant text.
            List<string> lines = new List<string>();
            if (queries != null)
            {
                foreach (AFAttributeValueQuery query in queries)
                {
                    string template = query.AttributeTemplate != null ? query.AttributeTemplate.Name : GetQueryAttributePath(query);
                    lines.Add(string.Join("|", template ?? string.Empty, query.Operator.ToString(),
                        Convert.ToString(query.AttributeValue, CultureInfo.InvariantCulture) ?? string.Empty));
                }
            }
            // Saved as a numbered list directly in key\name, replacing any earlier list.
            SaveEntries(CombineKeys(key, name), lines);
        }

        /// <summary>
        /// Restores the queries saved by <see cref="SaveAttributeValueQueries"/>; the template of each is kept
        /// as its attribute path, which the search resolves against its database.
        /// </summary>
        public static AFAttributeValueQuery[] RestoreAttributeValueQueries(string key, string name, AFAttributeValueQuery defaultQuery = default(AFAttributeValueQuery))
        {
            List<AFAttributeValueQuery> queries = new List<AFAttributeValueQuery>();
            foreach (string line in GetRegistryEntries(CombineKeys(key, name)))
            {
                // The split stops at three parts, so a value that contains '|' stays whole:
                // "Temp|GreaterThan|5|x" gives the value "5|x". Lines with fewer than three parts
                // are dropped.
                string[] parts = line.Split(new[] { '|' }, 3);
                if (parts.Length < 3)
                    continue;
                AFSearchOperator searchOperator;
                // An operator name that does not parse falls back to the operator of the default
                // query passed in.
                if (!Enum.TryParse(parts[1], out searchOperator))
                    searchOperator = defaultQuery.Operator;
                // The value is always restored as a string, and no template object is set; the
                // saved template text is set as the attribute path instead.
                AFAttributeValueQuery query = new AFAttributeValueQuery(null, searchOperator, parts[2]);
                SetQueryAttributePath(ref query, parts[0]);
                queries.Add(query);
            }
            return queries.ToArray();
        }

        /// <summary>
        /// Found once by reflection, including non-public members. When the property is absent,
        /// getting the path gives null and setting it does nothing.
        /// </summary>
        private static readonly PropertyInfo AttributePathProperty =
            typeof(AFAttributeValueQuery).GetProperty("AttributePath", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>The attribute path of a query that names its attribute by path rather than by template.</summary>
        public static string GetQueryAttributePathText(AFAttributeValueQuery query)
        {
            return GetQueryAttributePath(query);
        }

        private static string GetQueryAttributePath(AFAttributeValueQuery query)
        {
            // If the query holds something other than a string there, the as-cast makes the result
            // null.
            return AttributePathProperty == null ? null : AttributePathProperty.GetValue(query, null) as string;
        }

        /// <summary>Sets the attribute path of a query that names its attribute by path rather than by template.</summary>
        public static void SetQueryAttributePath(ref AFAttributeValueQuery query, string path)
        {
            if (AttributePathProperty == null)
                return;
            // The query is boxed so reflection sets the path on that object. The result is then
            // assigned back through the ref, which carries the change out when the query is a
            // value type.
            object boxed = query;
            AttributePathProperty.SetValue(boxed, path, null);
            query = (AFAttributeValueQuery)boxed;
        }

        #endregion

        /// <summary>Formats a time span the way the duration controls show it.</summary>
        public static string FormatTimeSpan(TimeSpan span, bool showMilliseconds)
        {
            // The sign is taken first and the span made positive, so the parts below are never
            // negative.
            string sign = span < TimeSpan.Zero ? "-" : string.Empty;
            span = span.Duration();
            // Days appear only when there is at least one: 1 day 2h 3m 4s gives "1.02:03:04", and
            // 2h 3m 4s gives "02:03:04".
            string text = span.Days > 0
                ? string.Format(CultureInfo.CurrentCulture, "{0}.{1:00}:{2:00}:{3:00}", span.Days, span.Hours, span.Minutes, span.Seconds)
                : string.Format(CultureInfo.CurrentCulture, "{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
            // Milliseconds are added only when asked for and not zero, after the current culture's
            // decimal separator: 500 ms gives "02:03:04.500" where the separator is a period.
            if (showMilliseconds && span.Milliseconds != 0)
                text += CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + span.Milliseconds.ToString("000", CultureInfo.CurrentCulture);
            return sign + text;
        }
    }
}
