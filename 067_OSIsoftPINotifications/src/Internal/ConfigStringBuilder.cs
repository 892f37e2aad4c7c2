/*
 * Holds key/value pairs that round-trip with a "key=value;key=value" text form. Setting
 * ConfigString parses the text into a case-insensitive dictionary and keeps the text as the cached
 * string. The indexer and CopyFrom edit the dictionary and drop that cache, so the next read of
 * ConfigString rebuilds the text from the current pairs.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace OSIsoft.PINotifications.Internal
{
  internal class ConfigStringBuilder : IEnumerable<KeyValuePair<string, string>>
  {
    private const char KeyValueSeparator = '=';
    private const char PairsSeparator = ';';
    /// <summary>
    /// Keys match ignoring case, so "To" and "to" are one entry, and a later duplicate in parsed
    /// text replaces an earlier one.
    /// </summary>
    private readonly Dictionary<string, string> _values = new Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);
    private string _configString;

    public ConfigStringBuilder() { }


    public int Count => _values.Count;

    public string ConfigString
    {
      get
      {
        if (_configString == null)
        {
          _configString = CreateConfigString();
        }
        return _configString;
      }
      set
      {
        // A null assignment is treated as empty text, which clears every pair; the raw text is
        // cached, so the getter returns it unchanged rather than in rebuilt form.
        _configString = value ?? string.Empty;
        Parse(_configString);
      }
    }

    public string this[string key]
    {
      get
      {
        if (!_values.TryGetValue(key, out string result))
        {
          return null;
        }
        return result;
      }
      set
      {
        if (key == null)
        {
          throw new System.ArgumentNullException("key");
        }
        if (value == null)
        {
          // Assigning null deletes the key rather than storing a null value.
          _values.Remove(key);
        }
        else
        {
          _values[key] = value;
        }
        _configString = null;
      }
    }

    /// <summary>
    /// Existing keys are overwritten and keys not in source are kept; the cached string is
    /// cleared here.
    /// </summary>
    public ConfigStringBuilder CopyFrom(IEnumerable<KeyValuePair<string, string>> source)
    {
      foreach (KeyValuePair<string, string> keyValuePair in source)
      {
        // Unlike the indexer, a null value here is stored rather than removing the key.
        _values[keyValuePair.Key] = keyValuePair.Value;
      }
      _configString = null;
      return this;
    }

    public Dictionary<string, string> ToDictionary(IEqualityComparer<string> comparer)
    {
      return new Dictionary<string, string>(_values, comparer);
    }

    public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
    {
      return ((IEnumerable<KeyValuePair<string, string>>)_values).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private string CreateConfigString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      foreach (KeyValuePair<string, string> keyValuePair in _values)
      {
        // Each pair is followed by ';' and the last one is cut below; pairs A=1 and b=2 give
        // "A=1;b=2", in the dictionary's enumeration order.
        stringBuilder.Append(keyValuePair.Key).Append('=').Append(keyValuePair.Value).Append(';');
      }
      if (stringBuilder.Length > 0)
      {
        stringBuilder.Length--;
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Each pair splits at its first '=' and ends at the next ';', and both parts are trimmed. For
    /// example " A = 1; b=x=y;c" gives A="1" and b="x=y", while the trailing "c", which has no '=',
    /// is never stored.
    /// </summary>
    private void Parse(string configString)
    {
      _values.Clear();
      bool inKey = true;
      bool inValue = false;
      string key = null;
      using (StringReader stringReader = new StringReader(configString))
      {
        int read = stringReader.Read();
        StringBuilder stringBuilder = new StringBuilder();
        while (read != -1)
        {
          char c = (char)read;
          if (inKey && c == '=')
          {
            key = stringBuilder.ToString().Trim();
            stringBuilder.Clear();
            inValue = true;
            inKey = false;
          }
          else if (inValue && c == ';')
          {
            _values[key] = stringBuilder.ToString().Trim();
            stringBuilder.Clear();
            key = null;
            inValue = false;
            inKey = true;
          }
          else
          {
            stringBuilder.Append(c);
          }
          read = stringReader.Read();
        }
        if (key != null)
        {
          _values[key] = stringBuilder.ToString().Trim();
        }
      }
    }
  }
}
