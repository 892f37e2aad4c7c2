using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using OSIsoft.AF.PI;
using OSIsoft.AF.Support;
using OSIsoft.AF.Properties;
using System.Xml;
using System.Globalization;
using System.Diagnostics;

namespace OSIsoft.AF
{
  /// <summary>
  /// Dictionary Collection
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <typeparam name="U"></typeparam>
  [DebuggerDisplay("Count = {Count}")]
  internal class AFDictionary<T, U> : IDictionary<T, U>
  {
    private Dictionary<T, U> _innerDictionary;
    private string _csvPropertyName;
    private readonly ValidationDelegate _keyValuePairValidator = null;

    /// <summary>
    /// True if changes should be checked in automatically.
    /// </summary>
    protected bool IsAutoCheckIn
    {
      // When true, every successful edit calls AutoCheckIn with the event flag from
      // InitEventItems.
      get;
      set;
    }

    #region Construction

    /// <summary>
    /// Create a new dictionary.
    /// </summary>
    /// <param name="csvPropertyName">The name of this property as it would appear on a configuration somewhere.</param>
    /// <param name="owner">The owning object of this collection.</param>
    /// <param name="keyValuePairValidator">A delegate to be invoked when adding key value pairs (used to verify input).</param>
    internal AFDictionary(string csvPropertyName, AFObject owner, ValidationDelegate keyValuePairValidator = null)
      : this(csvPropertyName, owner, false, null, keyValuePairValidator)
    {

    }

    /// <summary>
    /// Create a new dictionary that is read only and just takes its values from a template.
    /// </summary>
    /// <param name="csvPropertyName">The name of this property as it would appear on a configuration somewhere.</param>
    /// <param name="owner">The owning object of this collection.</param>
    /// <param name="templateDictionary">Dictionary of all values.</param>
    /// <param name="keyValuePairValidator">A delegate to be invoked when adding key value pairs (used to verify input).</param>
    internal AFDictionary(string csvPropertyName, AFObject owner, AFDictionary<T, U> templateDictionary, ValidationDelegate keyValuePairValidator = null)
      : this(csvPropertyName, owner, true, templateDictionary != null ? templateDictionary._innerDictionary : null, keyValuePairValidator)
    {
    }

    /// <summary>
    /// Main constructor to create an AFDictionary.
    /// </summary>
    /// <param name="csvPropertyName">The name of this property as it would appear on a configuration somewhere.</param>
    /// <param name="owner">The owning object of this collection.</param>
    /// <param name="isReadOnly">Whether this is a read only dictionary or not.</param>
    /// <param name="innerDictionary">The underlying dictionary that contains the data.</param>
    /// <param name="keyValuePairValidator">A delegate to be invoked when adding key value pairs (used to verify input).</param>
    private AFDictionary(string csvPropertyName, AFObject owner, bool isReadOnly, Dictionary<T, U> innerDictionary, ValidationDelegate keyValuePairValidator)
    {
      // The owner must be non-null and not deleted. This is checked before any field is set.
      AFObject.CheckNullOrDeleted("owner", owner);

      _csvPropertyName = csvPropertyName;

      // A supplied dictionary is used as is, not copied. An instance built from a template
      // therefore sees later changes made to the template's entries.
      if (innerDictionary != null)
        _innerDictionary = innerDictionary;
      else
        _innerDictionary = new Dictionary<T, U>();

      _keyValuePairValidator = keyValuePairValidator;

      // The setter is private and is only called here, so the read-only state is fixed for the
      // life of the instance.
      IsReadOnly = isReadOnly;
      Owner = owner;
    }

    #endregion

    #region IDictionary Members

    /// <summary>
    /// Get an item from the underlying dictionary.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public U this[T key]
    {
      get
      {
        return _innerDictionary[key];
      }
      set
      {
        // The read-only check and the validator run before any owner call, so rejected input
        // raises no events and checks nothing out.
        CheckReadOnly();

        // The validator returns void, so it can only reject a pair by throwing.
        if (_keyValuePairValidator != null)
          _keyValuePairValidator(key, value);
        
        // Avoid modifying existing dictionary if the inserted/updated pair actually has not changed
        U oldValue;
        // The owner is checked out and events are raised only when the key is new or the value
        // differs. Assigning an equal value changes nothing, does not touch the owner and raises
        // no events.
        if (!_innerDictionary.TryGetValue(key, out oldValue) || !EqualityComparer<U>.Default.Equals(oldValue, value))
        {
          // The flag starts false so that finally has a defined value if InitEventItems itself
          // throws.
          bool inEventInit = false;
          try
          {
            inEventInit = Owner.InitEventItems();
            // Check-out happens before the write. If AutoCheckOut throws, the inner dictionary
            // keeps its old contents.
            Owner.AutoCheckOut(null, false, true, true, true);
            _innerDictionary[key] = value;  // Just replace it, no bad action
            if (IsAutoCheckIn)
              AutoCheckIn(inEventInit);
          }
          finally
          {
            // This runs in finally with the flag that InitEventItems returned, so the event pass
            // happens even when check-out or the write throws.
            Owner.RaiseEventItems(inEventInit);
          }
        }
      }
    }

    /// <summary>
    /// Returns the number of elements in this dictionary.
    /// </summary>
    public int Count
    {
      get
      {
        return _innerDictionary.Count;
      }
    }

    /// <summary>
    /// True if this is a read only dictionary.
    /// </summary>
    public bool IsReadOnly
    {
      get;
      private set;
    }

    /// <summary>
    /// Get a collection of keys from the dictionary.
    /// </summary>
    public ICollection<T> Keys
    {
      get
      {
        return _innerDictionary.Keys;
      }
    }

    /// <summary>
    /// Get a collection of values from the dictionary.
    /// </summary>
    public ICollection<U> Values
    {
      get
      {
        return _innerDictionary.Values;
      }
    }

    /// <summary>
    /// Add a new key value pair to the dictionary.
    /// </summary>
    /// <param name="item"></param>
    public void Add(KeyValuePair<T, U> item)
    {
      Add(item.Key, item.Value);
    }

    /// <summary>
    /// Add a new key value pair to the dictionary.
    /// </summary>
    /// <param name="key">The key to add.</param>
    /// <param name="value">The value to add.</param>
    public void Add(T key, U value)
    {
      CheckReadOnly();

      if (_keyValuePairValidator != null)
        _keyValuePairValidator(key, value);
      
      bool inEventInit = false;
      try
      {
        inEventInit = Owner.InitEventItems();
        Owner.AutoCheckOut(null, false, true, true, true);
        // A duplicate key throws here after the owner has already been checked out. The finally
        // block still raises events.
        _innerDictionary.Add(key, value);
        if (IsAutoCheckIn)
          AutoCheckIn(inEventInit);
      }
      finally
      {
        Owner.RaiseEventItems(inEventInit);
      }
    }


    /// <summary>
    /// Remove all items from the dictionary.
    /// </summary>
    public void Clear()
    {
      CheckReadOnly();

      bool inEventInit = false;
      try
      {
        inEventInit = Owner.InitEventItems();
        Owner.AutoCheckOut(null, false, true, true, true);
        // Clearing an already empty dictionary still checks the owner out.
        _innerDictionary.Clear();
        if (IsAutoCheckIn)
          AutoCheckIn(inEventInit);
      }
      finally
      {
        Owner.RaiseEventItems(inEventInit);
      }
    }

    /// <summary>
    /// Check if the dictionary contains a given key value pair.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool Contains(KeyValuePair<T, U> item)
    {
      return _innerDictionary.Contains(item);
    }

    /// <summary>
    /// Returns whether the key is present in the dictionary.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool ContainsKey(T key)
    {
      return _innerDictionary.ContainsKey(key);
    }

    /// <summary>
    /// Copies the dictionary to another array.
    /// </summary>
    /// <param name="array"></param>
    /// <param name="arrayIndex"></param>
    public void CopyTo(KeyValuePair<T, U>[] array, int arrayIndex)
    {
      ((ICollection<KeyValuePair<T, U>>)_innerDictionary).CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Removes a key value pair from the dictionary.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool Remove(KeyValuePair<T, U> item)
    {
      CheckReadOnly();
      if (!Contains(item))
        return false;
      return Remove(item.Key);
    }

    /// <summary>
    /// Removes a key from the dictionary.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool Remove(T key)
    {
      CheckReadOnly();

      bool inEventInit = false;
      try
      {
        inEventInit = Owner.InitEventItems();
        Owner.AutoCheckOut(null, false, true, true, true);
        // Removing an absent key still checks the owner out and still calls AutoCheckIn when that
        // is enabled. The method then returns false.
        bool removed = _innerDictionary.Remove(key);
        if (IsAutoCheckIn)
          AutoCheckIn(inEventInit);
        return removed;
      }
      finally
      {
        Owner.RaiseEventItems(inEventInit);
      }
    }

    /// <summary>
    /// Attempts to retrieve the value associated with the given key.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool TryGetValue(T key, out U value)
    {
      return _innerDictionary.TryGetValue(key, out value);
    }

    /// <summary>
    /// Gets an enumerator to loop over the dictionary.
    /// </summary>
    /// <returns></returns>
    public IEnumerator<KeyValuePair<T, U>> GetEnumerator()
    {
      // This is the inner dictionary's enumerator, so changing entries while enumerating throws
      // InvalidOperationException.
      return _innerDictionary.GetEnumerator();
    }

    /// <summary>
    /// Gets an enumerator to loop over the dictionary.
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    #endregion

    /// <summary>
    /// Check the object in after a change if required.
    /// </summary>
    // ReSharper disable once UnusedParameter.Local
    protected virtual void AutoCheckIn(bool raiseEvents)
    {
      // Nothing to do here if not overridden by subclass
    }

    #region Serialization

    /// <summary>
    /// Serializes the dictionary into an array of bytes.
    /// </summary>
    /// <returns></returns>
    internal byte[] Serialize()
    {
      // An empty dictionary serializes to null, not to an empty array. Deserialize treats null or
      // zero-length input as an empty dictionary, so the round trip holds.
      if (Count == 0)
        return null;

      return AFSerialize.BinaryValueSerialize(_innerDictionary, true);
    }

    /// <summary>
    /// Deserialize an array of bytes into the dictionary (clears any existing values).
    /// </summary>
    /// <param name="compressedXml"></param>
    /// <returns></returns>
    internal bool Deserialize(byte[] compressedXml)
    {
      Dictionary<T, U> newDict;

      if (compressedXml == null || compressedXml.Length == 0)
        newDict = new Dictionary<T, U>();
      else
        newDict = AFSerialize.BinaryValueDeserialize(compressedXml, true) as Dictionary<T, U>;

      // The contents are replaced only when they differ, and true tells the caller a change
      // happened. This path skips the read-only check, the validator, check-out and events.
      if (!AFSupport.DictionaryCompare(_innerDictionary, newDict))
      {
        SetInnerDictionary(newDict);
        return true;
      }
      return false;
    }

    #endregion

    private void CheckReadOnly()
    {
      if (IsReadOnly)
        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_DICTIONARY_READONLY, Owner.FriendlyName(true, false)));
    }

    internal void SetInnerDictionary(Dictionary<T, U> innerDictionary)
    {
      // The current instance is cleared first. When null is passed, the same instance stays in
      // place, now empty.
      _innerDictionary.Clear();
      if (innerDictionary != null)
      {
        _innerDictionary = innerDictionary;
      }
    }

    internal AFObject Owner { get; }

    #region Xml/Csv/Import/Export

    /// <summary>
    /// XML element name of the dictionary.
    /// </summary>
    internal const string XML_AFDICTIONARY = "AFDictionary";

    /// <summary>
    /// XML_KEY_COL
    /// </summary>
    const string XML_KEY_COL = "Name";
    /// <summary>
    /// XML_VAL_COL
    /// </summary>
    const string XML_VAL_COL = "Value";

    /// <summary>
    /// Export xml representation into the export writer.
    /// </summary>
    /// <param name="exportInfo"></param>
    /// <param name="collectionName"></param>
    public void ExportXml(AFExportInfo exportInfo, string collectionName)
    {
      // A null or empty collection name exports nothing.
      if (string.IsNullOrEmpty(collectionName))
        return;

      foreach (var properties in this)
      {
        exportInfo.ExportStartElement(collectionName);
        exportInfo.ExportStringValue(XML_KEY_COL, properties.Key.ToString());
        exportInfo.ExportStringValue(XML_VAL_COL, properties.Value.ToString());
        exportInfo.ExportEndElement();
      }
    }

    /// <summary>
    /// Import values from an xml fragment.
    /// </summary>
    /// <param name="nodeValue"></param>
    public void ImportXml(string nodeValue)
    {
      if (string.IsNullOrEmpty(nodeValue))
        return;

      string key = null;
      string value = null;

      using (XmlTextReader reader = new XmlTextReader(nodeValue, XmlNodeType.Document, null))
      {
        // With DTD processing prohibited and no resolver, reading the fragment processes no DTD
        // and resolves no external resource.
        reader.DtdProcessing = DtdProcessing.Prohibit;
        reader.XmlResolver = null;
        while (reader.Read())
        {
          if (reader.IsStartElement())
          {
            // string.Equals is ordinal and case-sensitive, so only elements named exactly "Name"
            // and "Value" are read. A later element overwrites an earlier one, so each call
            // imports one pair, the last of each.
            if (string.Equals(reader.Name, XML_KEY_COL))
              key = reader.ReadString();
            else if (string.Equals(reader.Name, XML_VAL_COL))
              value = reader.ReadString();
          }
        }
      }

      // A fragment that lacks either a Name or a Value element is ignored without error.
      if (key != null && value != null)
      {
        // Conversion uses the invariant culture, so "1.5" becomes 1.5 for a double key or value on
        // any machine culture. A string that cannot convert throws.
        T realKey = (T)Convert.ChangeType(key, typeof(T), CultureInfo.InvariantCulture);
        U realValue = (U)Convert.ChangeType(value, typeof(U), CultureInfo.InvariantCulture);

        // Both branches go through Add or the indexer, so the read-only check, the validator,
        // check-out and events all apply to imported entries.
        if (!ContainsKey(realKey))
          Add(realKey, realValue);
        else
          this[realKey] = realValue;
      }
    }

    /// <summary>
    /// Export a single value stored in the dictionary
    /// Serialize the dictionary value for the give key to the export info.
    /// </summary>
    /// <param name="exportInfo"></param>
    /// <param name="database"></param>
    /// <param name="collectionName"></param>
    /// <param name="key"></param>
    public void ExportCsvProperty(AFExportInfo exportInfo, AFDatabase database, string collectionName, string key)
    {
      var realKey = (T)Convert.ChangeType(key, typeof(T), CultureInfo.InvariantCulture);
      // The indexer throws KeyNotFoundException when the key is absent.
      var value = this[realKey];

      // For example, a collectionName of "Properties" gives the column name "PropertiesValue".
      var csvName = collectionName + XML_VAL_COL;

      if (exportInfo.IncludeCSVSelected)
      {
        // When the first heading is a recognised variant of "Selected(x)", its exact spelling is
        // reused so the column lines up with the existing header.
        if (exportInfo.ExportHeadings != null && exportInfo.ExportHeadings[0] != null && AFCsvColumn.StringIsVariantOfSelectedX(exportInfo.ExportHeadings[0]))
          exportInfo.ExportStringValue(exportInfo.ExportHeadings[0], "x");
        else
          exportInfo.ExportStringValue("Selected(x)", "x");
      }
      if (exportInfo.CurrentParent != null)
      {
        exportInfo.ExportStringValue("Parent", exportInfo.CurrentParent.GetPath(database));
        exportInfo.ExportStringValue("ParentUniqueID", XmlConvert.ToString(exportInfo.CurrentParent.ID));
      }
      exportInfo.ExportStringValue(XML_KEY_COL, key);
      exportInfo.ExportStringValue("ObjectType", collectionName);
      exportInfo.ExportStringValue(csvName, value.ToString());

      exportInfo.ExportFinishCurrentLine(collectionName, collectionName, Guid.Empty, key);
    }

    /// <summary>
    /// Export dictionary into csv text format.
    /// </summary>
    /// <param name="exportInfo"></param>
    /// <param name="database"></param>
    ///<param name="collectionName"></param>
    public void ExportCsv(AFExportInfo exportInfo, string collectionName, AFDatabase database)
    {
      // A null or empty collection name exports no rows.
      if (string.IsNullOrEmpty(collectionName))
        return;

      foreach (var key in Keys)
        ExportCsvProperty(exportInfo, database, collectionName, key as string);
    }

    /// <summary>
    /// Import a value into the dictionary via key and value (can convert from string).
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void ImportCsv(string key, string value)
    {
      if (string.IsNullOrEmpty(key))
        return;

      // An empty key is skipped above. The value is not checked before conversion.
      T realKey = (T)Convert.ChangeType(key, typeof(T), CultureInfo.InvariantCulture);
      U realValue = (U)Convert.ChangeType(value, typeof(U), CultureInfo.InvariantCulture);

      if (!ContainsKey(realKey))
        Add(realKey, realValue);
      else
        this[realKey] = realValue;
    }

    /// <summary>
    /// Checks if the import can keep going based on the updates allowed flags
    /// </summary>
    /// <param name="importInfo">The import info used to see if updates/creates are allowed</param>
    /// <param name="key">The key value</param>
    /// <param name="message">Validation Error message if something fails</param>
    /// <returns>true if import is allowed</returns>
    public bool ValidateImport(AFImportInfo importInfo, T key, out string message)
    {
      //If the values aren't there then there isn't anything to check so we will let is go
      bool shouldImport = true;
      message = String.Empty;
      // With no import info, or with a null key (or an empty one for string keys), the import is
      // allowed and the message is empty.
      if (importInfo == null || IsNull(key))
        return shouldImport;

      //Check if we can create and if we can't that the key isn't there
      if (importInfo.AllowCreate && !importInfo.AllowUpdate && ContainsKey(key))
      {
        message = AFSupport.FormatString(Resources.ERR_IMPORT_CANNOT_UPDATE, _csvPropertyName, key);
        shouldImport = false;
      }
      //Check if we can update and if we can't that the key is there
      else if (!importInfo.AllowCreate && importInfo.AllowUpdate && !ContainsKey(key))
      {
        message = AFSupport.FormatString(Resources.ERR_IMPORT_CANNOT_CREATE, _csvPropertyName, key);
        shouldImport = false;
      }
      return shouldImport;
    }

    private static bool IsNull(T key)
    {
      // For string keys an empty string counts as null, as well as null itself.
      if (typeof(T) == typeof(string))
        return string.IsNullOrEmpty(key as string);

      return key == null;
    }
    #endregion

    /// <summary>
    /// Used to validate a key value pair.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="val"></param>
    internal delegate void ValidationDelegate(T key, U val);
  }
}
