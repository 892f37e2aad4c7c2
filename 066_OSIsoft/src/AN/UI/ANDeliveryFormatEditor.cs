using System;
using System.Windows.Forms;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Provides a basic editor for <see cref="DeliveryFormat"/> based on text only properties.
    /// </summary>
    public class ANDeliveryFormatEditor : UserControl
    {
        #region Data Fields
        DeliveryFormat _deliveryFormat;
        bool _readOnlySet = false;
        bool _isDirty = false;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ANDeliveryFormatEditor"/> class.
        /// </summary>
        public ANDeliveryFormatEditor()
        {
            
        }


        /// <summary>
        /// Loads a <see cref="DeliveryFormat"/> into the editor.
        /// </summary>
        /// <param name="deliveryFormat">The <see cref="DeliveryFormat"/>.</param>
        public void LoadDeliveryFormat(DeliveryFormat deliveryFormat)
        {
            _deliveryFormat = deliveryFormat;
            _isDirty = false;
            // Loading follows the combined read-only state of the control and the format.
            LoadFromDeliveryFormat(deliveryFormat, !CanWrite());
        }

        /// <summary>
        /// Forces the data in the editor to be saved into the supplied delivery format.
        /// </summary>
        /// <param name="deliveryFormat">The <see cref="DeliveryFormat"/> to save data into.</param>
        public void Save(DeliveryFormat deliveryFormat)
        {
            // Saving is skipped for a null or read-only format; the control's own ReadOnly flag
            // does not block an explicit Save.
            if (deliveryFormat != null && !deliveryFormat.IsReadOnly)
                SaveToDeliveryFormat(deliveryFormat);
        }

        /// <summary>
        /// Gets or sets whether this control is read only. If false, the frameworks writability will determine if the control is read only.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _readOnlySet; }

            set
            {
                if (_readOnlySet != value)
                {
                    _readOnlySet = value;

                    // Changing ReadOnly reloads the editor only when the loaded format is
                    // writable, since a read-only format is already shown read-only.
                    if (_deliveryFormat != null && !_deliveryFormat.IsReadOnly)
                        LoadFromDeliveryFormat(_deliveryFormat, _readOnlySet);
                }
            }
        }

        /// <summary>
        /// Gets the delivery format currently loaded into this control.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal virtual DeliveryFormat CurrentlyLoadedDeliveryFormat
        {
            get
            {
                return _deliveryFormat;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is dirty.
        /// Note that when this is set to true and the editor is writable, the current contents are saved into the current <see cref="DeliveryFormat"/>
        /// and the flag is cleared again.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dirty; otherwise, <c>false</c>.
        /// </value>
        protected bool IsDirty
        {
            get { return _isDirty; }

            set
            {
                // Setting true saves at once and clears the flag when writable; it stays true only
                // when the editor cannot write.
                _isDirty = value;

                // we only take action when the "dirty" flag is set to true.
                if (_isDirty == true)
                {
                    // save the contents of this user control to the delivery format.
                    if (CanWrite())
                    {
                        SaveToDeliveryFormat(_deliveryFormat);
                        _isDirty = false;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a content element.
        /// </summary>
        /// <param name="contentID">The content ID.</param>
        /// <param name="contentProperty">The content property.</param>
        /// <param name="expectedPropertyType">The expected content property type.</param>
        public virtual void InsertContent(Guid contentID, int contentProperty, Type expectedPropertyType)
        {
            //no content support by base ANDeliveryFormatEditor.
        }

        #region Internal Abstract Methods
        /// <summary>
        /// Loads the data from the delivery format. Derived editors override this.
        /// </summary>
        /// <param name="deliveryFormat">The delivery format.</param>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        protected virtual void LoadFromDeliveryFormat(DeliveryFormat deliveryFormat, bool readOnly)
        {
        }

        /// <summary>
        /// Saves the data to the delivery format. Derived editors override this.
        /// </summary>
        /// <param name="deliveryFormat">The delivery format.</param>
        protected virtual void SaveToDeliveryFormat(DeliveryFormat deliveryFormat)
        {
        }
        #endregion Abstract Methods

        /// <summary>
        /// Writing needs the control not to be read-only, a format to be loaded, and that format
        /// not to be read-only.
        /// </summary>
        private bool CanWrite()
        {
            // although the system is supposed to enforce read-only settings
            // this function's job is to bypass the delivery format setting logic if the control is in a read-only state.
            return !ReadOnly && _deliveryFormat != null && !_deliveryFormat.IsReadOnly;
        }
    }
}
