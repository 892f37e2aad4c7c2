/*
 * Keeps a list of Property objects keyed by their integer descriptor, and Add never appends a
 * second entry for a descriptor already present: it overwrites that entry's value instead.
 * Lookups, Contains and Remove find entries by a linear scan in insertion order. Equality compares
 * entries pairwise in list order, while the hash XORs descriptors and so ignores order. The copy
 * constructor gives each entry its own Property, whereas Merge can leave both collections sharing
 * instances.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PIDataServices.DataAccess
{
    [Serializable]
    public class Properties : ICollection<Property>
    {
        private List<Property> props;

        public Properties()
        {
            props = new List<Property>(4);
        }

        /// <summary>
        /// Each entry is copied through the Property copy constructor, so replacing a value in one
        /// collection later leaves the other unchanged.
        /// </summary>
        public Properties(Properties source)
        {
            if (object.ReferenceEquals(source, null))
                throw new ArgumentNullException("source");

            int count = source.props.Count;

            props = new List<Property>(count);

            for (int index = 0; index < count; ++index)
                props.Add(new Property(source.props[index]));
        }

        public bool Contains(int item)
        {
            for (int count = props.Count, index = 0; index < count; ++index)
                if (props[index].Descriptor == item) return true;

            return false;
        }

        /// <summary>
        /// Returns the first entry with the given descriptor, or null when none matches; each
        /// lookup scans the list.
        /// </summary>
        public Property this[int item]
        {
            get
            {
                for (int count = props.Count, index = 0; index < count; ++index)
                    if (props[index].Descriptor == item) return props[index];

                return null;
            }
        }

        public object GetPropertyValue(int item)
        {
            Property prop = this[item];

            if (object.ReferenceEquals(prop, null)) return null;

            return prop.Value;
        }

        /// <summary>
        /// Casts the stored object straight to T, so T must match the stored type exactly. A flag
        /// such as Questionable holds a boxed Int32 1 or 0, so GetPropertyValue&lt;int&gt; works
        /// but GetPropertyValue&lt;bool&gt; throws InvalidCastException.
        /// </summary>
        public T GetPropertyValue<T>(int item, T defaultValue)
        {
            Property prop = this[item];

            if (object.ReferenceEquals(prop, null)) return defaultValue;

            return (T)prop.Value;
        }

        /// <summary>
        /// For a new descriptor the passed instance itself is stored, so the caller keeps a live
        /// reference to it. For an existing one only the value is copied, through the Value setter,
        /// which throws ArgumentNullException if item holds no value yet.
        /// </summary>
        public void Add(Property item)
        {
            if (object.ReferenceEquals(item, null)) throw new ArgumentNullException("item");

            // The property value is replaced if it already exists
            Property prop = this[item.Descriptor];

            if (!object.ReferenceEquals(prop, null))
                prop.Value = item.Value;
            else
                props.Add(item);
        }

        /// <summary>
        /// Same replace-or-append rule, but a new entry is built by the Property(int, object)
        /// constructor, so the value is converted for the descriptor on both paths.
        /// </summary>
        public void Add(int item, object value)
        {
            Property prop = this[item];

            if (!object.ReferenceEquals(prop, null))
                prop.Value = value;
            else
                props.Add(new Property(item, value));
        }

        /// <summary>
        /// Removes at most one entry and reports whether it did; returning right after RemoveAt
        /// keeps the cached count from running past the shortened list.
        /// </summary>
        public bool Remove(int item)
        {
            for (int count = props.Count, index = 0; index < count; ++index)
            {
                if (props[index].Descriptor == item)
                {
                    props.RemoveAt(index);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Goes through Add for each source entry. Descriptors already present take the source
        /// value, and new ones are stored as the very Property instances held by source. A null
        /// source does nothing.
        /// </summary>
        public void Merge(Properties source)
        {
            if (object.ReferenceEquals(source, null)) return;

            for (int count = source.props.Count, index = 0; index < count; ++index)
                Add(source.props[index]);
        }

        public void Clear()
        {
            props.Clear();
        }

        public bool Contains(Property item)
        {
            if (object.ReferenceEquals(item, null)) throw new ArgumentNullException("item");

            return Contains(item.Descriptor);
        }

        public void CopyTo(Property[] array, int arrayIndex)
        {
            props.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return props.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(Property item)
        {
            if (object.ReferenceEquals(item, null)) throw new ArgumentNullException("item");

            return Remove(item.Descriptor);
        }

        public IEnumerator<Property> GetEnumerator()
        {
            return props.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return props.GetEnumerator();
        }

        /// <summary>
        /// Entry hashes are their descriptors, so XOR gives the same result in any order:
        /// descriptors 1 and 2 give 1 ^ 2 = 3 either way. This keeps equal collections hashing
        /// equal.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;

            for (int count = props.Count, index = 0; index < count; ++index)
                hashCode ^= props[index].GetHashCode();

            return hashCode;
        }

        public override string ToString()
        {
            return String.Empty;
        }

        /// <summary>
        /// Equal when both are null, or when counts match and entries are equal pairwise by index;
        /// the same entries in a different order compare unequal.
        /// </summary>
        public static bool operator ==(Properties properties1, Properties properties2)
        {
            if (object.ReferenceEquals(properties1, null))
                return object.ReferenceEquals(properties2, null);

            if (object.ReferenceEquals(properties2, null))
                return false;

            int count = properties1.Count;

            if (count != properties2.Count) return false;

            for (int index = 0; index < count; ++index)
            {
                if (!properties1.props[index].Equals(properties2.props[index]))
                    return false;
            }

            return true;
        }

        public static bool operator !=(Properties properties1, Properties properties2)
        {
            return !(properties1 == properties2);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            Properties p = obj as Properties;
            if (object.ReferenceEquals(p, null)) return false;

            return this == p;
        }
    }
}
