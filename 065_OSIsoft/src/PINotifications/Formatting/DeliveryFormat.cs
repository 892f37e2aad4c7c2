using OSIsoft.AF;
using OSIsoft.AF.Notification;
using System;
using System.Collections.Generic;
using OSIsoft.AN;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Format used for delivery.
    /// </summary>
    public class DeliveryFormat : IEquatable<DeliveryFormat>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryFormat" /> class.
        /// </summary>
        /// <param name="format">The original formats.</param>
        /// <param name="readOnly">Indicator if the format can be modified.</param>
        /// <exception cref="System.ArgumentNullException">AFFormat - AF format needs to be passed</exception>
        public DeliveryFormat(AFDeliveryFormat format, bool readOnly = false)
        {
            if (format == null)
            {
                // The exception's parameter name is "AFFormat", not the real parameter name.
                throw new ArgumentNullException("AFFormat");
            }

            ID = format.ID;
            Name = format.Name;
            // A format without a plug-in gets Guid.Empty as its plug-in id.
            DeliveryChannelPluginID = format.DeliveryChannelPlugIn != null ? format.DeliveryChannelPlugIn.ID : Guid.Empty;
            IsReadOnly = readOnly;
            // The AF properties dictionary is used directly, not copied, so edits through this
            // object change the source format's dictionary.
            Properties = format.Properties ?? new Dictionary<string, string>();
            PISystem = format.PISystem;
            Owner = format.Owner;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryFormat"/> class.
        /// </summary>
        public DeliveryFormat()
        {
            Properties = new Dictionary<string, string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryFormat"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="plugInId">The plug in id.</param>
        /// <param name="properties">The properties.</param>
        /// <param name="system">The system used to find plugin</param>
        /// <param name="id">Unique identifier of formant</param>
        /// <param name="owner">Element that owns this format</param>
        /// <param name="readOnly">Indicator if the format can be modified.</param>
        /// <exception cref="System.ArgumentNullException">FormatName - Name needs to be passed</exception>
        public DeliveryFormat(string name, Guid plugInId, IDictionary<string, string> properties, PISystem system, Guid id, AFObject owner = null, bool readOnly = false)
        {
            if (string.IsNullOrEmpty(name))
            {
                // An empty name also throws ArgumentNullException, not ArgumentException.
                throw new ArgumentNullException("FormatName");
            }

            // Guid.Empty means "no id", so a new one is created; any other id is kept as given.
            ID = id != Guid.Empty ? id : Guid.NewGuid();
            Name = name;
            DeliveryChannelPluginID = plugInId;
            IsReadOnly = readOnly;

            if (properties != null)
            {
                Properties = new Dictionary<string, string>();
                // The given properties are copied, so later changes to the caller's dictionary do
                // not affect this format; a duplicate key cannot occur in a source dictionary.
                foreach (var kvp in properties)
                {
                    Properties.Add(kvp.Key, kvp.Value);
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
        /// Name of format.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Unique identifier of format.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid ID { get; set; }

        /// <summary>
        /// Unique identifier of the delivery plug-in.
        /// </summary>
        /// <value>
        /// The delivery plug in identifier.
        /// </value>
        public Guid DeliveryChannelPluginID { get; set; }

        /// <summary>
        /// Indicator if the format can be modified.
        /// </summary>
        /// <value>
        /// Indicator if the format is read only.
        /// </value>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public IDictionary<string, string> Properties { get; set; }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        public AFObject Owner { get; set; }

        /// <summary>
        /// Gets or sets the PISystem.
        /// </summary>
        /// <value>
        /// The PISystem.
        /// </value>
        public PISystem PISystem { get; set; }

        /// <summary>
        /// Gets the value for the specified key or default value if not found.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Value found for the key or default value if not found.</returns>
        public string GetValueOrDefault(string key)
        {
            string value;

            if (Properties.TryGetValue(key, out value))
            {
                return value;
            }

            // A missing key gives null, so the caller cannot tell a missing key from one stored
            // with a null value.
            return null;
        }

        /// <summary>
        /// Gets the value for the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Value found for the key.</returns>
        public string GetValue(string key)
        {
            // A missing key throws KeyNotFoundException.
            return Properties[key];
        }

        /// <summary>
        /// Sets the value for the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetValue(string key, string value)
        {
            // Null values are ignored, so this method cannot clear a key or store null.
            if (value != null)
            {
                Properties[key] = value;
            }
        }

        /// <summary>
        /// Sets the value for the specified key if the value is not the same as the value in the properties.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetIfChanged(string key, string value)
        {
            string existingValue;

            if (!Properties.TryGetValue(key, out existingValue))
            {
                // Unlike SetValue, null is stored here.
                Properties[key] = value;
                return;
            }

            if (existingValue != value)
            {
                Properties[key] = value;
            }
        }

        /// <summary>
        /// Sets the properties.
        /// </summary>
        /// <param name="newProperties">The new properties.</param>
        public void SetProperties(IDictionary<string, string> newProperties)
        {
            // Keys to remove are gathered first, because removing while iterating the dictionary
            // would throw InvalidOperationException.
            var keysToRemove = new List<string>();

            foreach (var existingProperty in Properties)
            {
                if (!newProperties.ContainsKey(existingProperty.Key))
                {
                    keysToRemove.Add(existingProperty.Key);
                }
            }

            foreach (var keyToRemove in keysToRemove)
            {
                Properties.Remove(keyToRemove);
            }

            // After this, Properties has exactly the keys of newProperties; a null newProperties
            // throws at the first ContainsKey.
            foreach (var property in newProperties)
            {
                // Set value if it has changed.
                SetIfChanged(property.Key, property.Value);
            }
        }

        /// <summary>
        /// Clone Format with a new ID.
        /// </summary>
        /// <returns>Cloned delivery format.</returns>
        public DeliveryFormat Clone()
        {
            // The clone gets a new id, is always editable and its name gets the localized copy
            // suffix, e.g. "Email" becomes "Email - " plus that suffix.
            var cloned = new DeliveryFormat
            {
                ID = Guid.NewGuid(),
                DeliveryChannelPluginID = DeliveryChannelPluginID,
                Name = $"{Name} - {LocalizedResources.N_Copy}",
                PISystem = PISystem,
                IsReadOnly = false,
                Owner = Owner,
            };

            // Properties are copied into a new dictionary, while PISystem and Owner stay shared
            // references.
            foreach (KeyValuePair<string, string> kvp in Properties)
            {
                cloned.Properties.Add(kvp.Key, kvp.Value);
            }

            return cloned;
        }

        /// <inheritdoc/>
        public bool Equals(DeliveryFormat other)
        {
            // PISystem is not compared; Owner is compared by reference; property order does not
            // matter.
            return other != null &&
                ID == other.ID &&
                DeliveryChannelPluginID == other.DeliveryChannelPluginID &&
                string.Equals(Name, other.Name) &&
                IsReadOnly == other.IsReadOnly &&
                Owner == other.Owner &&
                ArePropertiesEqual(other.Properties);
        }

        /// <inheritdoc /> 
        public override int GetHashCode()
        {
            // Only the ID is hashed, so equal formats always share a hash; formats with the same
            // ID still differ under Equals if other fields differ.
            return ID.GetHashCode();
        }

        /// <inheritdoc />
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

            // An exact type match is required, so a subclass instance is never equal to a base
            // instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals(obj as DeliveryFormat);
        }

        /// <summary>
        /// String representation of this Format.
        /// </summary>
        /// <returns>String representation of this Format.</returns>
        public override string ToString()
        {
            return $"{Name} ('{ID}')";
        }

        private bool ArePropertiesEqual(IDictionary<string, string> other)
        {
            // Equal counts plus every key matching means both sides hold the same key set; values
            // compare ordinally and two nulls count as equal.
            if (other == null || Properties.Count != other.Count)
            {
                return false;
            }

            foreach (var prop in Properties)
            {
                string otherPropValue;
                if (!other.TryGetValue(prop.Key, out otherPropValue) ||
                    !string.Equals(prop.Value, otherPropValue))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
