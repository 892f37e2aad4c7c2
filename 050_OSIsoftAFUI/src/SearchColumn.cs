/*
 * Models named column entries, each with checked and visible flags, a tag and an order index, and
 * stores them in user settings. A single column turns into text in two formats with different
 * field orders: GetRegistryKey/RestoreRegistryKey and PersistString/RestoreSearchColumn.
 * SaveEntries/RetrieveEntries store plain string collections and gzip them once there are more
 * than 15 entries. SearchColumnList adds name and tag lookups, an indexer that tolerates bad
 * indexes, and SaveSearchColumns/RestoreSearchColumns, which write a names list plus one subkey
 * per column under a caller-supplied key that restore must reuse. SearchColumnListComparer orders
 * columns by Name under a chosen SortOrder.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Linq.Expressions;
using System.IO;
using System.IO.Compression;

namespace OSIsoft.AF.UI
{
	public class SearchColumn
	{
		private const string kSubEntriesRegistryName = @"SearchColumnEntries";
		private const string kCompressedRegistryName = @"Compressed";
		private const string kCompressedDataRegistryName = @"CompressedData";
		/// <summary>
		/// SaveEntries compresses only when the count is strictly greater than this: 15 entries are
		/// stored plainly, 16 are zipped.
		/// </summary>
		private const int kCompressionThreshhold = 15;
		/// <summary>
		/// Joins entries before zipping. An entry containing this character comes back as several
		/// entries, so stored entries must not contain it.
		/// </summary>
		private const string kCompressedCollectionDelimiter = @"*"; // this is a string because it is used with AFHelper.BuildCollectionString method
		
		[NonSerialized()]
		protected object mTag = null;
	  /// <summary>
	  /// Internal flag; written to and read back from both text formats.
	  /// </summary>
	  private bool mIsNonTemplated = false;
	  [NonSerialized()]
	  private bool mDoNotIncludeCheckedInToString = false;
	  [NonSerialized()]
	  private bool mUseTypeAsToString = false;
	  
		public SearchColumn()
		{			
		}

		public SearchColumn(string name, bool bChecked, bool bVisible)
		{
			if (name != null)
				this.Name = name;
			this.Checked = bChecked;
			this.Visible = bVisible;
		}

		public SearchColumn(string name, bool bChecked, bool bVisible, object tag)
		{
			if (name != null)
				this.Name = name;
			this.Checked = bChecked;
			this.Visible = bVisible;
			this.Tag = tag;
		}



		#region compression
		/// <summary>
		/// Each char becomes one byte holding its low 8 bits, and GetString widens each byte back
		/// to a char. The pair round-trips only text whose chars are all below 256. Null or empty
		/// input gives null, not an empty array.
		/// </summary>
		internal static byte[] GetBytes(string value)
    {
        if (string.IsNullOrEmpty(value))
          return null;
        
			  byte[] bytes = new byte[value.Length];
			  int indx = 0;
			  foreach(char c in value.ToCharArray())
			  {
			    bytes[indx++] = (byte)c;
			  }
			  return bytes;
    }

		internal static string GetString(byte[] bytes)
    {
			    if ((bytes == null) || (bytes.Length == 0))
            return String.Empty;

			    System.Text.StringBuilder builder = new System.Text.StringBuilder(bytes.Length);
			    for (int i = 0; i < bytes.Length; i++)
			    {
				    builder.Append((char)bytes[i]);
			    }

			    return builder.ToString();
    }

    /// <summary>
    /// Same byte-to-char widening as the array overload, used on the List that UnZipToBytes
    /// returns.
    /// </summary>
    internal static string GetString(List<byte> bytes)
    {
			    if ((bytes == null) || (bytes.Count <= 0))
            return String.Empty;

			    System.Text.StringBuilder builder = new System.Text.StringBuilder(bytes.Count);
			    for (int i = 0; i < bytes.Count; i++)
			    {
				    builder.Append((char)bytes[i]);
			    }

			    return builder.ToString();
    }
    
		/// <summary>
		/// String path into compression: GetBytes, then ZipBytes. Empty input yields null, so
		/// callers must treat null as "nothing to store".
		/// </summary>
		internal static byte[] Zip(string value)
		{
				if (string.IsNullOrEmpty(value))
					return null;

				byte[] bytes = GetBytes(value);
				if ((bytes == null) || (bytes.Length == 0))
					return null;

				return ZipBytes(bytes);
		}

		/// <summary>
		/// Produces a complete gzip stream in memory. The gzip wrapper is disposed by its using
		/// block before ToArray reads the buffer. The outer finally disposes the MemoryStream and
		/// swallows any error from doing so.
		/// </summary>
		internal static byte[] ZipBytes(byte[] byteArray)
		{
        if ((byteArray == null) || (byteArray.Length == 0))
					return null;

				byte[] compressedBytes = null;

				System.IO.MemoryStream stream = null;
				
				try
				{
					stream = new System.IO.MemoryStream();

          using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Compress))
					{		
						gzip.Write(byteArray,0,byteArray.Length);
					}
					//GZipStream doesn't flush until closed, therefore named streams must be closed before accessing the target stream

					// set return value 
					compressedBytes = stream.ToArray();
				}
				finally
				{
					try
					{
						if (stream != null)
							stream.Dispose();
					}
					catch
					{
					}
				}
				return compressedBytes;
		}

    /// <summary>
    /// Reverses Zip. Null or empty input makes UnZipToBytes return null, which GetString turns into
    /// String.Empty.
    /// </summary>
    internal static string UnZip(byte[] byteArray)
		{
      string decompressedString = GetString(UnZipToBytes(byteArray));
      return decompressedString;
		}

    /// <summary>
    /// Reads the decompressed stream one byte at a time until ReadByte returns -1, which marks the
    /// end of the stream. The using blocks close both streams even if reading throws.
    /// </summary>
    internal static List<byte> UnZipToBytes(byte[] byteArray)
		{
        if ((byteArray == null) || (byteArray.Length == 0))
          return null;

        List<byte> decompressedBytes = new List<byte>();

        using (System.IO.MemoryStream inStream = new System.IO.MemoryStream(byteArray))
        {
        using(System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(inStream, System.IO.Compression.CompressionMode.Decompress))
        {						
          int bytesRead = 0;
          int byteIn = gzip.ReadByte();
          while (byteIn != -1)
          {
            byte byteInByte = System.Convert.ToByte(byteIn);
            decompressedBytes.Add(byteInByte);
            bytesRead++;
            byteIn = gzip.ReadByte();
          };
        }
        }
        return decompressedBytes;
		}
		
		/// <summary>
		/// Drops empty entries and joins the rest with the delimiter. For example, ["A", "", "B"]
		/// becomes "A*B" before zipping. Returns null for a null or empty list.
		/// </summary>
		private static byte[] BuildCompressedData(List<string> entries)
		{
			byte[] compressedData = null;
			if ((entries == null) || (entries.Count <= 0))
				return compressedData;

			StringBuilder plainData = new StringBuilder();
			foreach(string entry in entries)
			{
				if (!string.IsNullOrEmpty(entry))
				{
					if (plainData.Length > 0)
						plainData.Append(kCompressedCollectionDelimiter);
					plainData.Append(entry);
				}
			}
			return Zip(plainData.ToString());
		}

    /// <summary>
    /// Inverse of BuildCompressedData. Splitting "A*B" gives ["A","B"]. Empty pieces are skipped,
    /// so adjacent or trailing delimiters add nothing. Always returns a list, never null.
    /// </summary>
    private static List<string> UncompressedData(byte[] compressedData)
		{
			List<string> entries = new List<string>();

			if ((compressedData == null) || (compressedData.Length <= 0))
				return entries;
			
			string plainData = UnZip(compressedData);
			if (string.IsNullOrEmpty(plainData))
				return entries;

			string[] splits = plainData.Split(kCompressedCollectionDelimiter.ToCharArray());
			if (splits != null)
			{
				foreach(string split in splits)
				{
					if (!string.IsNullOrEmpty(split))
						entries.Add(split);
				}
			}
			return entries;
		}
		#endregion compression

		/// <summary>
		/// Stores under key\subKey\SearchColumnEntries. An empty key does nothing at all.
		/// </summary>
		internal static void SaveEntries(string key, string subKey, List<string> entries)
		{
			if (string.IsNullOrEmpty(key))
				return;

			string keySubEntries = UserSettings.CombineKeys(key, subKey);
			keySubEntries = UserSettings.CombineKeys(keySubEntries, SearchColumn.kSubEntriesRegistryName);
						
      // Clears the whole subkey first, so earlier values of the other format, or surplus entries
      // from a longer list, do not linger. Because this runs before the empty check, saving an
      // empty list erases what was stored.
      UserSettings.DeleteKey(keySubEntries);

			if ((entries == null) || (entries.Count <= 0))
				return;

			// The Compressed flag is written alongside the data so RetrieveEntries knows which
			// format to read back.
			bool bCompressData = (entries.Count > kCompressionThreshhold);
			UserSettings.SaveBool(keySubEntries, kCompressedRegistryName, bCompressData);

			if (!bCompressData)
      {
				UserSettings.SaveEntries(keySubEntries, entries, true);
      }
			else
			{
				byte[] compressedData = BuildCompressedData(entries);

        UserSettings.SaveToRegistry(keySubEntries, kCompressedDataRegistryName, compressedData, Microsoft.Win32.RegistryValueKind.Binary);
			}
		}

    /// <summary>
    /// Returns defaultEntries unchanged when the key is empty, or when plain storage holds no
    /// entries. In the compressed branch the decompressed list is returned even when empty, so the
    /// defaults are not used there.
    /// </summary>
    internal static List<string> RetrieveEntries(string key, string subKey, List<string> defaultEntries)
		{
			List<string> entries =  defaultEntries;
			if (string.IsNullOrEmpty(key))
				return entries;
			string keySubEntries = UserSettings.CombineKeys(key, subKey);
			keySubEntries = UserSettings.CombineKeys(keySubEntries, SearchColumn.kSubEntriesRegistryName);
						
			if (UserSettings.GetBool(keySubEntries, kCompressedRegistryName, false) == false)
			{
				List<string> savedEntries = UserSettings.GetRegistryEntries(keySubEntries, true);
				if ((savedEntries != null) && (savedEntries.Count > 0))
				{
					entries = savedEntries;
				}
			}
			else
			{
				byte[] compressedData = UserSettings.GetFromRegistry(keySubEntries, kCompressedDataRegistryName, null, Microsoft.Win32.RegistryValueKind.Binary) as byte[];
				entries = UncompressedData(compressedData);
			}
			      
			return entries;
		}
		
		
		
		/// <summary>
		/// Fields are Name, Checked, Visible, IsNonTemplated, IncludeAttribute, OrderIndex, in that
		/// order. RestoreRegistryKey reads them back by position.
		/// </summary>
		internal static string GetRegistryKey(SearchColumn searchColumn)
		{
			if (searchColumn == null)
				return String.Empty;
			return AFHelper.DelimitedString(new StringList() {searchColumn.Name.ToString(), searchColumn.Checked.ToString(), 
				searchColumn.Visible.ToString(), searchColumn.IsNonTemplated.ToString(), searchColumn.IncludeAttribute.ToString(), searchColumn.OrderIndex.ToString()}); 
		}
		
		/// <summary>
		/// Parses by position. Fields that are missing or fail to parse keep the constructor
		/// defaults: Checked and Visible true, the two internal flags false, OrderIndex
		/// int.MaxValue. A single-field entry "Col" therefore yields a checked, visible column
		/// named Col.
		/// </summary>
		internal static SearchColumn RestoreRegistryKey(string entry)
		{
			List<string> list = AFHelper.GetStringList(entry);			
			if ((list == null) || (list.Count <= 0))
				return null;
						
			SearchColumn column = new SearchColumn();						
			if (list.Count >= 1)
				column.Name = list[0];
			bool value = false;
			int orderIndex = int.MaxValue;
			
			if ((list.Count >= 2) && bool.TryParse(list[1], out value))
				column.Checked = value;			
			if ((list.Count >= 3) && bool.TryParse(list[2], out value))
				column.Visible = value;			
			if ((list.Count >= 4) && bool.TryParse(list[3], out value))
			  column.IsNonTemplated = value;
			if ((list.Count >= 5) && bool.TryParse(list[4], out value))
			  column.IncludeAttribute = value;
			if ((list.Count >= 6) && int.TryParse(list[5], out orderIndex))
			  column.OrderIndex = orderIndex;
		  
			return column;
		}
		
		/// <summary>
		/// A string argument counts as equal when it matches Name, so a column compares equal to
		/// its own name. Any other type is unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
	  	if (obj is string)
	    	return this.Equals(obj as string);
  		if (obj is SearchColumn)
    		return this.Equals(obj as SearchColumn);	  
		  return false;
  	}

		/// <summary>
		/// Identity is Name only, using ordinal comparison. Two columns with different Checked or
		/// Tag values are still equal.
		/// </summary>
		public bool Equals(SearchColumn column)
  	{
	  	if (column == null)
		  	return false;
		  if (string.Equals(column.Name, this.Name) == false)
		  	return false;
	  	return true;
  	}

  	public bool Equals(string name)
  	{
	  	if (name == null)
		  	return false;		
		  return string.Equals(name, this.Name);
  	}

    public bool Equals(string name, StringComparison comparison)
    {
      if (name == null)
        return false;
      return string.Equals(name, this.Name, comparison);
    }

		/// <summary>
		/// Hashes Name to stay consistent with Equals. The Name setter keeps the field non-null, so
		/// this only relies on it never being assigned null directly.
		/// </summary>
		public override int GetHashCode()
  	{
	  	return this.Name.GetHashCode();
  	}

    internal bool DoNotIncludeCheckedInToString
    {
	    get
	    {	
		    return this.mDoNotIncludeCheckedInToString ;
	    }
	    set
	    {	
		    this.mDoNotIncludeCheckedInToString = value;
	    }
    }

    internal bool UseTypeAsToString
    {
	    get
	    {	
		    return this.mUseTypeAsToString ;
	    }
	    set
	    {	
		    this.mUseTypeAsToString = value;
	    }
    }

    const string kFieldSeparator = @"?";
		
    /// <summary>
    /// Three forms. With UseTypeAsToString set, it returns the type's full name. Otherwise a column
    /// named "Path" that is checked gives "Path:True", or just "Path" when
    /// DoNotIncludeCheckedInToString is set.
    /// </summary>
    public override string ToString()
    {
      if (UseTypeAsToString)
        return GetType().ToString();
      
      if (DoNotIncludeCheckedInToString == false)
        return string.Format(CultureInfo.CurrentCulture, "{0}:{1}", Name, Checked.ToString());
      else
        return Name;		
    }

    // the order that we add the names to this list is key to the serialization order
    private static List<string> GetPropertyNames()
    {
      // Deliberately differs from GetRegistryKey's order: here Visible comes before Checked, and
      // IncludeAttribute before IsNonTemplated.
      List<string> propertyNames = new List<string>();
      propertyNames.Add(AFAdvancedSearchCtrl.NameOf<SearchColumn>.Property(e => e.Name));
      propertyNames.Add(AFAdvancedSearchCtrl.NameOf<SearchColumn>.Property(e => e.Visible));
      propertyNames.Add(AFAdvancedSearchCtrl.NameOf<SearchColumn>.Property(e => e.Checked));
      propertyNames.Add(AFAdvancedSearchCtrl.NameOf<SearchColumn>.Property(e => e.IncludeAttribute));
      propertyNames.Add(AFAdvancedSearchCtrl.NameOf<SearchColumn>.Property(e => e.IsNonTemplated));
      propertyNames.Add(AFAdvancedSearchCtrl.NameOf<SearchColumn>.Property(e => e.OrderIndex));
      return propertyNames;
    }

    /// <summary>
    /// Joins property values with "?" in GetPropertyNames order. A default column named Col gives
    /// "Col?True?True?False?False?2147483647".
    /// </summary>
    public static string PersistString(SearchColumn searchColumn)
    {
      if (searchColumn == null)
        return string.Empty;

      List<string> propertyNames = GetPropertyNames();
      if ((propertyNames == null) || (propertyNames.Count <= 0))
        return string.Empty;

      StringBuilder persistString = new StringBuilder();
      foreach(string propertyName in propertyNames)
      {
        // A property that fails is skipped without a separator, which leaves fewer than six
        // fields. RestoreSearchColumn then rejects the string. A Name containing "?" likewise
        // changes the field count.
        try
        {
          if (string.IsNullOrEmpty(propertyName))
            continue;

          // NonPublic is needed because IncludeAttribute, IsNonTemplated and OrderIndex are
          // internal.
          PropertyInfo propInfo = typeof(SearchColumn).GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
          if (propInfo == null)
            continue;

          object val = propInfo.GetValue(searchColumn, null);
          if (val == null)
            val = string.Empty;
          
					if (persistString.Length > 0)
					  persistString.Append(kFieldSeparator);
					persistString.Append(val.ToString());
				}
        catch(Exception)
        {
        }
      }
      return persistString.ToString();
    }

    /// <summary>
    /// Returns null unless the string splits into exactly as many fields as GetPropertyNames lists.
    /// Each field is converted to its property's type and set in turn, and a failure on one
    /// property leaves that property at its default.
    /// </summary>
    public static SearchColumn RestoreSearchColumn(string persistString)
    {
      if (string.IsNullOrEmpty(persistString))
        return null;

      List<string> propertyNames = GetPropertyNames();
      if ((propertyNames == null) || (propertyNames.Count <= 0))
        return null;

      StringList list = AFHelper.GetStringList(persistString, kFieldSeparator[0]);
      if ((list == null) || (list.Count != propertyNames.Count))
        return null;

      SearchColumn newSearchColumn = new SearchColumn();
      for(int i = 0; i < list.Count; i++)
      {
        try
        {
          string propertyName = propertyNames[i];
          string val = list[i];

          PropertyInfo propInfo = typeof(SearchColumn).GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
          if (propInfo == null)
            continue;

          object newVal = AFType.TryChangeType(val, propInfo.PropertyType, false);
				  propInfo.SetValue(newSearchColumn, newVal, null);
				}
        catch(Exception)
        {
        }
      }
      return newSearchColumn;
    }

		  
    public bool Visible
    {
	    get
	    {	
		    return this.mVisible ;
	    }
	    set
	    {	
		    this.mVisible = value;
	    }
    }
    
    /// <summary>
    /// Null is stored as String.Empty, so Name never returns null. Equals, GetHashCode and the list
    /// lookups depend on this.
    /// </summary>
    public string Name
    {
	    get
	    {	
		    return this.mName ;
	    }
	    set
	    {	
		    if (value == null)
			    this.mName = String.Empty;
		    else
			    this.mName = value;
	    }
    }

    public bool Checked
    {
	    get
	    {	
		    return this.mChecked ;
	    }
	    set
	    {	
		    this.mChecked = value;
	    }
    }

    public object Tag
    {
	    get
	    {	
		    return mTag ;
	    }
	    set
	    {	
		    this.mTag = value;
	    }
    }

		/// <summary>
		/// Checked and Visible default to true. This is also what a restored column keeps when its
		/// stored fields are missing.
		/// </summary>
		protected bool mChecked = true;
		protected bool mVisible = true;
		protected string mName = String.Empty;
		/// <summary>
		/// int.MaxValue when never set. RestoreRegistryKey also keeps this value when the sixth
		/// field is missing or not an integer.
		/// </summary>
		private int mOrderIndex = int.MaxValue;
    private bool mIncludeAttribute = false;
    internal bool IncludeAttribute
    {
	    get
	    {	
		    return this.mIncludeAttribute ;
	    }
	    set
	    {	
		    this.mIncludeAttribute = value;
	    }
    }
    
    internal bool IsNonTemplated
    {
      get
      {
        return mIsNonTemplated;
      }
      set
      {
        mIsNonTemplated = value;
      }
    }
    
    internal int OrderIndex
    {
      get
      {
        return mOrderIndex;
      }
      set
      {
        mOrderIndex = value;
      }
    }
 	}

		
  /// <summary>
  /// The Add, Insert and indexer members hide List members rather than overriding them. Calls made
  /// through a List&lt;SearchColumn&gt; reference bypass them.
  /// </summary>
  public class SearchColumnList : List<SearchColumn>
  {
    protected SortOrder mSortOrder = SortOrder.None;

    public SearchColumnList()
    {
    }

    /// <summary>
    /// Shallow copy: the clone holds the same SearchColumn instances, so changing a column through
    /// either list affects both. Null elements are left out.
    /// </summary>
    public SearchColumnList Clone()
    {
      SearchColumnList colClone = new SearchColumnList();
      if (this.Count <= 0)
        return colClone;

      for (int i = 0; i < this.Count; i++)
      {
        SearchColumn column = this[i] as SearchColumn;
        if (column == null)
          continue;
        colClone.Add(column);
      }
      return colClone;
    }

    public new void Add(SearchColumn inSearchColumn)
    {
      base.Add(inSearchColumn);     
    }

    /// <summary>
    /// Unlike Add, Insert resets the stored sort order to None.
    /// </summary>
    public new void Insert(int index, SearchColumn inSearchColumn)
    {
      mSortOrder = SortOrder.None;
      base.Insert(index, inSearchColumn);
    }

    public SearchColumn  Find(string name)
    {
      return this.Find(name, false);
    }

	  /// <summary>
	  /// Returns the first column in list order whose Name equals name ordinally, optionally
	  /// skipping unchecked columns. Returns null for no match or a null name.
	  /// </summary>
	  public SearchColumn  Find(string name, bool checkedValuesOnly)
	  {
		  for (int i = 0; i < this.Count; i++)
		  {
			  SearchColumn pc = this[i];
        if (pc == null)
          continue;
        if ((checkedValuesOnly == true) && (pc.Checked == false))
          continue;			  
        if (pc.Equals(name))
          return pc;			  
		  }
		  return null;
    }

	  public SearchColumn  Find(string name, bool checkedValuesOnly, StringComparison comparison)
	  {
		  for (int i = 0; i < this.Count; i++)
		  {
			  SearchColumn pc = this[i];
        if (pc == null)
          continue;
        if ((checkedValuesOnly == true) && (pc.Checked == false))
          continue;			  
        if (pc.Equals(name, comparison))
          return pc;			  
		  }
		  return null;
    }

    /// <summary>
    /// Matching is reversed: a column matches when the searched name begins with the column's Name,
    /// ignoring case in the current culture. "Template.Value" matches a column "Template", and a
    /// column with an empty Name matches any name. The first match in list order wins.
    /// </summary>
    public SearchColumn FindStartsWith(string name, bool checkedValuesOnly, StringComparison comparison)
    {
      if (string.IsNullOrEmpty(name))
        return null;

		  for (int i = 0; i < this.Count; i++)
		  {
			  SearchColumn pc = this[i];
        if (pc == null)
          continue;
        if ((checkedValuesOnly == true) && (pc.Checked == false))
          continue;
        string s = pc.Name;
		if (name.StartsWith(s, StringComparison.CurrentCultureIgnoreCase))
          return pc;
		  }
		  return null;
    }

    /// <summary>
    /// Out-of-range reads return null instead of throwing, and out-of-range writes are silently
    /// ignored. The Find methods rely on this through this[i].
    /// </summary>
    public new SearchColumn this[int index]
    {
      get
      {
        if ((index < 0) || (index >= Count))
          return null;
        return base[index];
      }
      set
      {
        if ((index >= 0) && (index < Count))
          base[index] = value;
      }
    }
   
    /// <summary>
    /// With useTag, a string Tag replaces Name as the storage name. A column named "A" tagged
    /// "a.key" persists as "a.key"; a non-string Tag falls back to Name.
    /// </summary>
    private string GetPersistName(SearchColumn searchColumn, bool useTag)
    {
      if (searchColumn == null)
        return string.Empty;

      string persistName = searchColumn.Name;
      if ((useTag == true) && (searchColumn.Tag is string))
        persistName = searchColumn.Tag as string;
      return persistName;
    }

    private StringList GetListOfNames(bool useTag)
    {
      StringList list = new StringList();
      if (this.Count <= 0)
        return list;

      foreach(SearchColumn column in this)
      {
        if (column == null)
          continue;

        string persistName = GetPersistName(column, useTag);
        if (string.IsNullOrEmpty(persistName))
          continue;

        list.Add(persistName);
      }
      return list;
    }


    /// <summary>
    /// Builds one GetRegistryKey string per column. It can leave out non-templated columns,
    /// unchecked columns, or both, and skips null elements.
    /// </summary>
    private static List<string> GetRegistryEntries(SearchColumnList list, bool excludeNonTemplatedEntries, bool onlyChecked)
    {
      List<string> strings = new List<string>();
      if ((list == null) || (list.Count <= 0))
        return strings;

      foreach (SearchColumn column in list)
      {
        if (column == null)
          continue;
        if ((excludeNonTemplatedEntries == true) && (column.IsNonTemplated == true))
          continue;
        if ((onlyChecked == true) && (column.Checked == false))
          continue;
        strings.Add(SearchColumn.GetRegistryKey(column));
      }
      return strings;
    }


    #region Restore/Save SortListColumns

    const string kSearchColumnNamesKey = "SearchColumnNames";
	  const string kSearchColumnNameListKey = "SearchColumnNamesList";

	  /// <summary>
	  /// Reads the names list stored under key\SearchColumnNamesList, falling back to defaultList.
	  /// An empty key gives null.
	  /// </summary>
	  private static StringList GetSearchColumnNames(string key, StringList defaultList)
	  {
      if (string.IsNullOrEmpty(key))
        return null;
      return StringList.GetEntries(UserSettings.CombineKeys(key, kSearchColumnNameListKey), defaultList);
      
	  }
	  
	  private static void SaveSearchColumnNames(string key, SearchColumnList list)
	  {
      if (string.IsNullOrEmpty(key))
        return;
      
      if ((list == null) || (list.Count <= 0))
        return;
      StringList strings = list.GetListOfNames(true);
      if ((strings == null) || (strings.Count <= 0))
        return;      
		  StringList.SaveEntries(UserSettings.CombineKeys(key, kSearchColumnNameListKey), strings);
	  }

	  /// <summary>
	  /// An empty key returns null. If no names are found, the result is an empty list. Otherwise
	  /// it builds one column per stored name, or per default persist name, read from
	  /// key\SearchColumnNames\name.
	  /// </summary>
	  internal static SearchColumnList RestoreSearchColumns(string key, SearchColumnList defaultList)
	  {		  
		  SearchColumnList list = null;
      if (defaultList == null)
        defaultList = new SearchColumnList();
					
      if (string.IsNullOrEmpty(key))
        return list;

		  StringList names = GetSearchColumnNames(key, defaultList.GetListOfNames(true));
		  
		  list = new SearchColumnList();
		  if ((names == null) || (names.Count <= 0))
        return list;

      string key1 = UserSettings.CombineKeys(key, kSearchColumnNamesKey);
      foreach(string name in names)
      {
        if (string.IsNullOrEmpty(name))
          continue;

        string key2 = UserSettings.CombineKeys(key1, name);
        // Serves as the restore default: Tag set to the name, checked and visible, and type-name
        // ToString, matching how SaveSearchColumns prepares the columns it saves.
        SearchColumn defaultColumn = new SearchColumn(name, true, true, name);
        defaultColumn.UseTypeAsToString = true;
  		  SearchColumn searchColumn = UserSettings.RestoreClass(key2, typeof(SearchColumn), defaultColumn, true, null) as SearchColumn;
  		  if (searchColumn != null)
  		    list.Add(searchColumn);
      }
		  
		  return list;
	  }

	  /// <summary>
	  /// Works only on the list argument, not on this instance.
	  /// </summary>
	  internal void  SaveSearchColumns(string key, SearchColumnList list)
	  {
      if ((list == null) || (list.Count <= 0))
        return;
      if (string.IsNullOrEmpty(key))
        return;
			
      // The names list is written first, then the per-column subtree is wiped and rewritten.
      // Without the wipe, subkeys of columns removed since the last save would remain.
      SaveSearchColumnNames(key, list);

			// remove all subkeys
			string key1 = DeleteKey(key);
      foreach(SearchColumn column in list)
      {
        if (column == null)
          continue;
        string name = GetPersistName(column, true);
        if (string.IsNullOrEmpty(name))
          continue;

        string key2 = UserSettings.CombineKeys(key1, name);

        // Sets this flag on the caller's column objects themselves, so their ToString stays the
        // type name after saving.
        column.UseTypeAsToString = true;
        UserSettings.SaveClass(key2, column, null);
      }
	  }
	  
	  /// <summary>
	  /// Deletes key\SearchColumnNames with its subkeys and returns that path, so callers can write
	  /// fresh column subkeys under it.
	  /// </summary>
	  internal static string DeleteKey(string key)
	  {
			string key1 = UserSettings.CombineKeys(key, kSearchColumnNamesKey);
			UserSettings.DeleteKey(key1);
			return key1;
	  }

    /// <summary>
    /// Uses Name rather than Tag, so these names can differ from the persist names that
    /// SaveSearchColumnNames stores.
    /// </summary>
    internal static List<string> GetSearchColumnNames(SearchColumnList list)
    {
      List<string> names = new List<string>();
      if ((list == null) || (list.Count <= 0))
        return names;

      foreach(SearchColumn sortColumn in list)
      {
        string name = sortColumn.Name;
        if (string.IsNullOrEmpty(name))
          continue;

        names.Add(name);
      }
      return names;
    }
		
	  private static Type GetObjectType(object inTag)
	  {
		  if (inTag == null)
			  return null;
		  return inTag.GetType();
	  }
	  
	  /// <summary>
	  /// Needs an exact runtime type match before value equality. An int tag 5 does not match a
	  /// long tag 5. A null inTag matches the first column whose Tag is null.
	  /// </summary>
	  internal SearchColumn FindTag(object inTag)
	  {
		  Type type = GetObjectType(inTag);
		  foreach(SearchColumn column in this)
		  {
			  if (column == null)
				  continue;
			  if (object.Equals(GetObjectType(column.Tag), type) == false)
				  continue;
			  if (object.Equals(inTag, column.Tag) == false)
				  continue;
			  return column;
		  }
		  return null;
	  }
    #endregion Restore/Save SortListColumns
	}

  public class SearchColumnListComparer : IComparer<SearchColumn>
  {
    /// <summary>
    /// Sentinel meaning "neither argument is null". NullResult never returns it as a real
    /// comparison result.
    /// </summary>
    const int kiInvalidNullResult = int.MaxValue;
    
    private SortOrder mSortOrder = SortOrder.None;
    internal SearchColumnListComparer(SortOrder sortOrder)
    {
      this.SortOrder = sortOrder;
    }

    public int Compare(SearchColumn searchColumnX, SearchColumn searchColumnY)
    {
      return ConvertOrder(InternalCompare(searchColumnX, searchColumnY));
    }

    protected bool mUseNumericSort = false;
    public bool UseNumericSort
    {
        get { return mUseNumericSort; }
        set { mUseNumericSort = value; }
    }
    
    /// <summary>
    /// References are checked first, then nulls. In ascending order a null column sorts before any
    /// non-null one.
    /// </summary>
    private int InternalCompare(SearchColumn searchColumnX, SearchColumn searchColumnY)
    {
      if (searchColumnX == searchColumnY)
        return 0;

      int nullResult = NullResult(searchColumnX, searchColumnY);
      if (nullResult != kiInvalidNullResult)
        return nullResult;


      int result = 0;
      // UseNumericSort false routes names through ListViewColumnSorter.SpecialSort. True uses a
      // plain current-culture string comparison.
      if (UseNumericSort == false)
        result = ListViewColumnSorter.SpecialSort(searchColumnX.Name, searchColumnY.Name);
      else
        result = String.Compare(searchColumnX.Name, searchColumnY.Name, StringComparison.CurrentCulture);
      return result;
    }

    private static int NullResult(object objX, object objY)
    {
      if ((objX == null) && (objY == null))
        return 0;
        
      if (objX == null)
        return -1;

      if (objY == null)
        return 1;
      
      return kiInvalidNullResult;      
    }
    
    /// <summary>
    /// Ascending keeps the result and Descending negates it. Any other SortOrder, such as None,
    /// makes every pair compare equal, so sorting leaves the order undefined rather than applying a
    /// name order.
    /// </summary>
    private int ConvertOrder(int compareResult)
    {
      if (SortOrder == SortOrder.Ascending)
        return compareResult;
      else if (SortOrder == SortOrder.Descending)
        return -compareResult;
      else
        return 0;
    }
    
    public SortOrder SortOrder
    {
	    get
	    {	
		    return this.mSortOrder ;
	    }
	    set
	    {	
		    this.mSortOrder = value;
	    }
    }

  }
}
