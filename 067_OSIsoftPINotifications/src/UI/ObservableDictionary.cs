/*
 * Wraps a Dictionary so that every change is reported both as a collection change and as property
 * changes for Count, the indexer, Keys and Values. It also lets XmlSerializer read and write it as
 * Item elements that each hold a Key and a Value. All writes go through Add, the indexer, Remove,
 * Clear or ReadXml; each changes the inner dictionary first and then calls OnChanged. Reads are
 * forwarded unchanged. Copy and ReadXml fill the inner dictionary directly and report at most one
 * Reset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A dictionary that tells bindings of every change (indexer bindings such as [Key] included) and writes
    /// itself as XML, an Item element (Key, Value) per entry (the column-visibility settings files).
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyPropertyChanged, INotifyCollectionChanged, IXmlSerializable
    {
        /// <summary>
        /// The only storage; key equality and the refusal of duplicate keys come from its default
        /// comparer.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _dictionary = new Dictionary<TKey, TValue>();

        public event PropertyChangedEventHandler PropertyChanged;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public TValue this[TKey key]
        {
            get { return _dictionary[key]; }
            set
            {
                TValue old;
                if (_dictionary.TryGetValue(key, out old))
                {
                    // Storing a value equal to the current one does nothing and raises nothing, so
                    // a binding that writes back what it read does not start a loop of
                    // notifications.
                    if (EqualityComparer<TValue>.Default.Equals(old, value))
                    {
                        return;
                    }
                    _dictionary[key] = value;
                    // The Replace event carries the new pair first and the old pair second. A
                    // missing key goes through Add instead and is reported as an Add.
                    OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                        new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, old)));
                }
                else
                {
                    Add(key, value);
                }
            }
        }

        public ICollection<TKey> Keys
        {
            get { return _dictionary.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return _dictionary.Values; }
        }

        public int Count
        {
            get { return _dictionary.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(TKey key, TValue value)
        {
            // A duplicate key makes the inner Add throw before any event is raised, so listeners
            // never see an entry that was not stored.
            _dictionary.Add(key, value);
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Remove(TKey key)
        {
            if (!_dictionary.Remove(key))
            {
                return false;
            }
            // Removal is reported as Reset rather than Remove, so collection listeners rebuild
            // from the whole dictionary. A missing key returns false with no event.
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            return true;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes the pair only if both key and value match; for example, with {a: 1},
            // removing (a, 2) returns false and leaves a in place.
            return Contains(item) && Remove(item.Key);
        }

        public void Clear()
        {
            // Reports Reset even when the dictionary was already empty.
            _dictionary.Clear();
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).Contains(item);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)_dictionary).CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// A new dictionary with the same entries.
        /// </summary>
        public ObservableDictionary<TKey, TValue> Copy()
        {
            // Entries go straight into the new instance's inner dictionary, so filling the copy
            // raises no events, and the copy does not share the original's subscribers. Keys and
            // values are assigned as they are, not cloned.
            var copy = new ObservableDictionary<TKey, TValue>();
            foreach (var pair in _dictionary)
            {
                copy._dictionary.Add(pair.Key, pair.Value);
            }
            return copy;
        }

        private void OnChanged(NotifyCollectionChangedEventArgs e)
        {
            // Collection listeners are told first, then the four property names follow. "Item[]"
            // is the name WPF uses to refresh indexer bindings such as [Key].
            CollectionChanged?.Invoke(this, e);
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("Count"));
                handler(this, new PropertyChangedEventArgs("Item[]"));
                handler(this, new PropertyChangedEventArgs("Keys"));
                handler(this, new PropertyChangedEventArgs("Values"));
            }
        }

        #region IXmlSerializable

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // One serializer per type argument, so keys and values appear in the same XML form
            // XmlSerializer gives those types on their own.
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            reader.MoveToContent();
            // An empty root element is read past, and the method returns before the entries are
            // cleared, raising no event.
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (empty)
            {
                return;
            }
            _dictionary.Clear();
            // Reads Item elements until the next content is something else. Each Item must hold
            // Key and then Value in that order, or the ReadStartElement calls throw.
            while (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == "Item")
            {
                reader.ReadStartElement("Item");
                reader.ReadStartElement("Key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("Value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // Assigns through the inner dictionary's indexer, so a repeated key keeps the last
                // value read: Items (a, 1) then (a, 2) leave a = 2.
                _dictionary[key] = value;
            }
            // Consumes the end of the root element, leaving the reader after the whole dictionary.
            reader.ReadEndElement();
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            // Written straight to a new document (the settings files), the entries need a root element of their own.
            bool ownRoot = writer.WriteState == WriteState.Start;
            if (ownRoot)
            {
                writer.WriteStartElement("Dictionary");
            }
            // Writes from a snapshot list of the entries rather than enumerating the live
            // dictionary while the serializers run.
            foreach (var pair in _dictionary.ToList())
            {
                writer.WriteStartElement("Item");
                writer.WriteStartElement("Key");
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("Value");
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            if (ownRoot)
            {
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
