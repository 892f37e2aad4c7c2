using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AN;
using AN = OSIsoft.AN;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Delivery format definition
    /// </summary>
    public class DeliveryFormat : IDeliveryFormat, IEquatable<DeliveryFormat>
    {
        /// <summary>
        /// Create delivery format object from the AF delivery format object
        /// </summary>
        /// <param name="format">The AF delivery format.</param>
        /// <param name="readOnly">If set to true - the object is readonly.</param>
        public DeliveryFormat(AFDeliveryFormat format, bool readOnly = false)
        {
            if (format == null)
            {
                throw new ArgumentNullException("format");
            }
            ID = format.ID;
            Name = format.Name;
            // A format without a plug-in gets Guid.Empty as its channel ID.
            DeliveryChannelPluginID = format.DeliveryChannelPlugIn != null ? format.DeliveryChannelPlugIn.ID : Guid.Empty;
            IsReadOnly = readOnly;
            // Properties is never left null. Without a fallback, the lookup and set methods would
            // throw.
            Properties = format.Properties ?? new Dictionary<string, string>();
            PISystem = format.PISystem;
            Owner = format.Owner;
        }

        /// <summary>
        /// Creates an unitialized document format.
        /// It is used by the UI to create 'new' formats.
        /// </summary>
        public DeliveryFormat()
        {
            Properties = new Dictionary<string, string>();
        }

        public DeliveryFormat(string name, Guid plugInId, IDictionary<string, string> properties, PISystem system,
            Guid id, AFObject owner = null, bool readOnly = false)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (name.Length == 0)
            {
                throw new ArgumentException("Empty format name", "name");
            }
            // Guid.Empty means "assign a new ID", so every instance built here has a non-empty ID.
            ID = id != Guid.Empty ? id : Guid.NewGuid();
            Name = name;
            DeliveryChannelPluginID = plugInId;
            IsReadOnly = readOnly; ;
            if (properties != null)
            {
                // Copies the entries, so later changes to the caller's dictionary do not affect
                // this format. Duplicate keys are impossible, because the source is itself a
                // dictionary.
                Properties = new Dictionary<string, string>();
                foreach (var prop in properties)
                {
                    Properties.Add(prop.Key, prop.Value);
                }
            }
            else
            {
                Properties = new Dictionary<string, string>();
            }
            PISystem = system;
            if (owner != null)
            {
                Owner = owner;
            }
        }

        /// <summary>
        /// Gets or sets the document format name. The name must be unique for a single PI Notifications Manager.
        /// </summary>
        /// <value>The document format name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the format unique ID.
        /// </summary>
        /// <value>The id.</value>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the ID of the delivery channel, which supports this document format.
        /// </summary>
        /// <value>The document format delivery channel plug-in ID.</value>
        public Guid DeliveryChannelPluginID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets the format properties
        /// </summary>
        public IDictionary<string, string> Properties { get; set; }

        /// <summary>
        /// Get the format owner
        /// </summary>
        public AFObject Owner { get; set; }

        /// <summary>
        /// Gets the pi system.
        /// </summary>
        /// <value>
        /// The pi system.
        /// </value>
        public PISystem PISystem { get; set; }

        /// <summary>
        /// Gets the document format property value.
        /// </summary>
        /// <param name="key">Property name</param>
        /// <returns>Property value</returns>
        public string GetValueOrDefault(string key)
        {
            string value;
            if (Properties.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a missing key. Use GetValueOrDefault to get null
        /// instead.
        /// </summary>
        public string GetValue(string key)
        {
            return Properties[key];
        }

        /// <summary>
        /// Sets the document format property value.
        /// </summary>
        /// <param name="key">Property name</param>
        /// <param name="value">Property value</param>
        public void SetValue(string key, string value)
        {
            // A null value is ignored rather than stored, so SetValue cannot clear a property.
            if (value != null)
            {
                Properties[key] = value;
            }
        }

        /// <summary>
        /// Unlike SetValue, a null value is stored. The write happens only when the key is missing
        /// or the value differs.
        /// </summary>
        public void SetIfChanged(string key, string value)
        {
            string oldValue;
            if (!Properties.TryGetValue(key, out oldValue))
            {
                Properties[key] = value;
            }
            else if (oldValue != value)
            {
                Properties[key] = value;
            }
        }

        /// <summary>
        /// Makes Properties match newProperties exactly. Keys missing from newProperties are
        /// removed first, then each new value is written. newProperties must not be null.
        /// </summary>
        public void SetProperties(IDictionary<string, string> newProperties)
        {
            var missingMailProperties = new List<String>();
            // Keys to remove are collected first, because removing from a dictionary while
            // enumerating it throws.
            foreach (var prop in Properties)
            {
                if (!newProperties.ContainsKey(prop.Key))
                {
                    missingMailProperties.Add(prop.Key);
                }
            }
            foreach (var prop in missingMailProperties)
            {
                Properties.Remove(prop);
            }
            foreach (var prop in newProperties)
            {
                SetIfChanged(prop.Key, prop.Value);
            }
        }

        /// <summary>
        /// Creates a copy.
        /// </summary>
        /// <returns>DeliveryFormat</returns>
        public DeliveryFormat Clone()
        {
            // A copy gets a new ID and is always editable. For example, "Alarm" becomes "Alarm - "
            // followed by the localized copy suffix.
            var docFormatCopy = new DeliveryFormat
                                    {
                                        ID = Guid.NewGuid(),
                                        DeliveryChannelPluginID = DeliveryChannelPluginID,
                                        Name = string.Format("{0} - {1}", Name, LocalizedResources.N_Copy),
                                        PISystem = PISystem,
                                        IsReadOnly = false,
                                        Owner = Owner
                                    };

            foreach (var prop in Properties)
            {
                docFormatCopy.Properties.Add(prop.Key, prop.Value);
            }

            return docFormatCopy;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(DeliveryFormat other)
        {
            if (other == null)
            {
                return false;
            }
            // Owner is compared by reference, and property comparison is ordinal and
            // case-sensitive on values.
            return ID == other.ID
                && DeliveryChannelPluginID == other.DeliveryChannelPluginID
                && string.Equals(Name, other.Name)
                && IsReadOnly == other.IsReadOnly
                && Owner == other.Owner
                && ArePropertiesEqual(other.Properties);
        }

        /// <summary>
        /// Only ID is hashed. Objects that are equal share an ID, so they hash alike even though
        /// Equals compares more fields.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }


        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type match is required, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals(obj as DeliveryFormat);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return string.Format("{0} ('{1}')", Name, ID);
        }

        private bool ArePropertiesEqual(IDictionary<string, string> other)
        {
            // The counts must match first. Then checking that each key exists in the other
            // dictionary is enough to prove both hold the same keys.
            if (other == null || Properties.Count != other.Count)
            {
                return false;
            }
            foreach (var prop in Properties)
            {
                string otherValue;
                if (other.TryGetValue(prop.Key, out otherValue) && string.Equals(prop.Value, otherValue))
                    continue;

                return false;
            }
            return true;
        }
    }
}
