/*
 * Names a single tag as a data stream. The Name may carry a point id after a '?', as built by
 * CreatePersistString, and DisplayName strips it again. Equality, hashing and copying all rest on
 * Name.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace OSIsoft.Context.Cog
{
    [DataContract]
    public class Tag : DataStream
    {
        #region XML Schema

        private string _name;

        [XmlAttribute("Name")]
        [DataMember(EmitDefaultValue=false)]
        public string Name
        {
            get
            {
                return _name;
            }
            // Null and empty names are accepted; any other name containing ';' raises
            // ArgumentException and leaves the old name in place.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (value.Contains(";"))
                        throw new System.ArgumentException("Tag Name can not include ';'.");
                }
                _name = value;
            }
        }

        /// <summary>
        /// Returns the text before the first '?' when that '?' comes after the first character, and
        /// otherwise the whole name. For example, "T1?42" gives "T1" and "?42" stays "?42". A null
        /// Name makes IndexOf throw NullReferenceException.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string name = this.Name;
                int queryIndex = name.IndexOf('?');
                return queryIndex > 0 ? name.Substring(0, queryIndex) : name;
            }
        }
        #endregion

        #region Public Static Methods

        /// <summary>
        /// Joins name and pointId with '?' only when pointId is non-empty: ("T1", "42") gives
        /// "T1?42" and ("T1", null) gives "T1". The name is not checked for ';' here; that check
        /// happens when the result is assigned to Name.
        /// </summary>
        public static string CreatePersistString(string name, string pointId)
        {
            if (!String.IsNullOrEmpty(pointId))
            {
                return name + "?" + pointId;
            }
            return name;
        }
        #endregion

        #region Overloaded Operators

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;
            Tag val = obj as Tag;
            if (val == null)
                return false;
            if (Name != val.Name)
                return false;
            return base.Equals(obj);
        }

        public static bool operator ==(Tag tag1, Tag tag2)
        {
            if ((tag1 as object) == null)
                return (tag2 as object) == null;
            else
                return tag1.Equals(tag2);
        }

        public static bool operator !=(Tag tag1, Tag tag2)
        {
            return !(tag1 == tag2);
        }
        
        public override int GetHashCode()
        {
            return HashCodeUtility.GetHashCodeOrZero(Name) ^ base.GetHashCode();
        }
        #endregion

        #region Copy Methods

        public override DataStream Copy()
        {
            Tag ret = new Tag();
            this.CopyTo(ret);
            return ret;
        }

        public override void CopyTo(DataStream obj)
        {
            base.CopyTo(obj);
            Tag t = obj as Tag;
            if (t != null)
            {
                t.Name = this.Name;
            }
        }
        #endregion
    }
}
