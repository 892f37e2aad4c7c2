using System;
using System.Xml;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using System.Diagnostics;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace OSIsoft.AF.Notification
{
    /// <summary>
    /// Represents a delivery format for a delivery channel.
    /// </summary>
    [Serializable]
    public sealed class AFDeliveryFormat : AFObject, IAFNamedObject, System.IComparable<AFDeliveryFormat>
    {
        /// <summary>
        /// Cached plug-in for this format. It is resolved lazily from _deliveryChannelID by the
        /// DeliveryChannelPlugIn getter, so it stays null until first read or until the setter
        /// runs.
        /// </summary>
        private AFPlugIn _deliveryChannelPlugIn = null;

        /// <summary>
        /// The channel identity that is kept in sync with the server. UpdateHeaderImplementation
        /// overwrites it from the server header and clears _deliveryChannelPlugIn.
        /// </summary>
        private System.Guid _deliveryChannelID = System.Guid.Empty;

        /// <summary>
        /// Created on the first read of Properties. While it is null, CopyTo, GetChanges and
        /// ExportChildren treat the format as having no properties.
        /// </summary>
        private AFDeliveryFormatProperties _properties = null;

        internal const string XML_DELIVERYFORMATPROPERTY_COL = "Property";
        private const string XML_DELIVERYCHANNEL_COL = "DeliveryChannel";
        private const string XML_PROPERTIES_VALUE_COL = "PropertyValue";

        private const string CSV_PREFIX = "DeliveryFormat";
        /// <summary>
        /// The CSV column names are the XML names with the "DeliveryFormat" prefix. For example,
        /// "Property" becomes "DeliveryFormatProperty", which is also the identity value that marks
        /// property rows on CSV import.
        /// </summary>
        internal const string CSV_DELIVERYFORMATPROPERTY_COL = CSV_PREFIX + XML_DELIVERYFORMATPROPERTY_COL;
        internal const string CSV_DELIVERYCHANNEL_COL = CSV_PREFIX + XML_DELIVERYCHANNEL_COL;
        internal const string CSV_PROPERTIES_VALUE_COL = CSV_PREFIX + XML_PROPERTIES_VALUE_COL;

        #region Internal Storage Members

        /// <summary>
        /// Internal object must override to specify what AFIdentity to use when constructing AFIdentityItem
        /// </summary>
        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.DeliveryFormat; }
        }

        internal sealed override AFName StorageForName { get; set; }

        internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion

        /// <summary>
        /// Guards the lazy resolution of _deliveryChannelPlugIn in the DeliveryChannelPlugIn
        /// getter.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Internal Constructor for AFDeliveryFormat
        /// </summary>
        /// <param name="parentCollection">reference to the owning collection</param>
        /// <param name="name">name of this AFDeliverFormat</param>
        /// <param name="deliveryChannelPlugIn">Plugin defining how data should be delivered</param>
        internal AFDeliveryFormat(AFCollection parentCollection, string name, AFPlugIn deliveryChannelPlugIn)
            : base(parentCollection, Guid.Empty)
        {
            StorageForName = AFName.Create(name);
            CheckNullOrDeleted("deliveryChannelPlugIn", deliveryChannelPlugIn);
            // Formats defined by a channel take the plug-in's ID as their own ID. This means each
            // plug-in has at most one such format with a stable identity.
            this.ID = deliveryChannelPlugIn.ID;
            // This goes through the private setter, which throws if the format is template-defined
            // and keeps _deliveryChannelID in step with the plug-in.
            DeliveryChannelPlugIn = deliveryChannelPlugIn; // sets _deliveryChannelID
            // Marks the format as belonging to the channel. This stops the Name setter from
            // pushing to the server, and GetChanges never sends it.
            IsDefinedByDeliveryChannel = true;
        }

        /// <summary>
        /// Internal Constructor for AFDeliveryFormat
        /// </summary>
        /// <param name="parentCollection">reference to the owning collection</param>
        /// <param name="deliveryChannelPlugIn">Plugin defining how data should be delivered</param>
        /// <param name="name">Name of this AFDeliveryFormat. By default the name of the PlugIn will be used</param>
        /// <param name="skipPlugIn"></param>
        internal AFDeliveryFormat(AFCollection parentCollection, AFPlugIn deliveryChannelPlugIn, string name,
            bool skipPlugIn = false)
            : this(parentCollection, deliveryChannelPlugIn, Guid.NewGuid(), name, false, skipPlugIn) { }

        /// <summary>
        /// Internal Constructor for AFDeliveryFormat
        /// </summary>
        /// <param name="parentCollection">reference to the owning collection</param>
        /// <param name="deliveryChannelPlugIn">Plugin defining how data should be delivered</param>
        /// <param name="id">ID of the AFDeliveryFormat</param>
        /// <param name="name">Name of this AFDeliveryFormat. By default the name of the PlugIn will be used</param>
        /// <param name="skipNameValidation">Whether or not name validation should be skipped</param>
        /// <param name="skipPlugIn">Internal to aid in AFDictionary recreation from AFServer</param>
        internal AFDeliveryFormat(AFCollection parentCollection, AFPlugIn deliveryChannelPlugIn, Guid id, string name,
            bool skipNameValidation, bool skipPlugIn = false)
            : base(parentCollection, id)
        {
            // Server loads pass skipNameValidation = true, so names that came from storage are
            // accepted without running the collection's validation.
            this.StorageForName = AFName.Create<AFDeliveryFormat>(this, name, skipNameValidation);
            if (!skipPlugIn)
            {
                // When skipPlugIn is true, both the plug-in and _deliveryChannelID stay empty.
                // Callers must fill in the channel later, for example through
                // UpdateHeaderImplementation.
                CheckNullOrDeleted("deliveryChannelPlugIn", deliveryChannelPlugIn); // only call when initing via plugin ref
                DeliveryChannelPlugIn = deliveryChannelPlugIn; // sets _deliveryChannelID
            }
        }

        /// <summary>
        /// Constructor for use by AFDeliveryFormats to create notification format on template.
        /// </summary>
        /// <param name="parentCollection">reference to the owning collection</param>
        /// <param name="templateFormat">The format on the template that this item should be derived from.</param>
        internal AFDeliveryFormat(AFCollection parentCollection, AFDeliveryFormat templateFormat)
            : base(parentCollection, templateFormat.ID)
        {
            // The stored name and ID are copies from the template format, but Name and
            // DeliveryChannelPlugIn read through to the template on every call.
            this.StorageForName = AFName.Create(templateFormat.Name);
            DeliveryFormatOnTemplate = templateFormat;
        }

        /// <summary>
        /// Constructor for use by AFDeliveryFormats when processing idcstorage
        /// </summary>
        /// <param name="parentCollection">reference to the owning collection</param>
        /// <param name="data">The IdcObjectData related to all info for this object</param>
        /// <param name="header">The IdcObjectHeader describing this type of info</param>
        internal static AFDeliveryFormat Create(AFCollection parentCollection,
            OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            OSIsoft.AF.Service.dcDeliveryFormat dcHeader = header as OSIsoft.AF.Service.dcDeliveryFormat;
            // Returns null for any header that is not a delivery format, so callers must be able
            // to handle a null result.
            if (dcHeader == null) { return null; }
            // If there is no PISystem or the channel ID is unknown, the lookup yields null and the
            // record is skipped (null is returned below) rather than loaded without a channel.
            var deliveryChannelPlugIn = parentCollection.PISystem?.DeliveryChannelPlugIns[dcHeader.DeliveryChannelID]; // get from AFServer
            AFPlugIn deliveryChannel = deliveryChannelPlugIn;
            if (deliveryChannel == null) { return null; }
            // skipNameValidation is true because names already stored on the server are taken as
            // they are.
            var dlite = new AFDeliveryFormat(parentCollection, deliveryChannel, dcHeader.ID, dcHeader.Name, true);
            if (dlite.Database == null)
            {
                dlite.MyDatabase = parentCollection.MyDatabase;
            }
            if (dlite.PISystem == null)
            {
                dlite.PISystem = parentCollection.PISystem;
            }
            // By this point parentCollection has already been dereferenced above, so this check
            // can never be reached with a null.
            if (parentCollection != null) //failsafe check
            {
                dlite.MyParentCollection = parentCollection;
            }
            // The ownership fields are set before UpdateData so that any lookups it makes through
            // the database, system or parent resolve correctly.
            dlite.UpdateData(data, header, false, true);
            return dlite;
        }

        /// <summary>
        /// TemplateFormat
        /// </summary>
        internal AFDeliveryFormat DeliveryFormatOnTemplate { get; private set; }

        /// <summary>
        /// Determines whether the AFDeliveryFormat is defined by an AFNotificationContactTemplate.
        /// </summary>
        public bool IsDefinedByTemplate
        {
            get { return DeliveryFormatOnTemplate != null; }
        }

        /// <summary>
        /// Gets or sets the name of the AFDeliveryFormat. When the AFDeliveryFormat is defined
        /// by a template, this property is forwarded back to the format defined on the template.
        /// </summary>
        public string Name
        {
            get
            {
                // Template-defined formats always report the template's current name, so a rename
                // on the template shows up here without any copy being made.
                if (IsDefinedByTemplate)
                    return DeliveryFormatOnTemplate.Name;
                else
                    return MyName;
            }
            set
            {
                // Throws InvalidOperationException for template-defined formats. Their name
                // belongs to the template.
                CheckIsDefinedOnTemplate("Name");
                this.MyName = value;
                //CheckIn channels since we may be adding these via the C# API as well and not via a channel/server.
                if (!this.IsDefinedByDeliveryChannel)
                {
                    PISystem parentCollectionPIsystem = this.Owner as PISystem;
                    if (parentCollectionPIsystem != null)
                        parentCollectionPIsystem.RemoteSetDeliveryFormats();
                }
            } 
        }

        /// <summary>
        /// AFDatabase that this PISystemDeliveryFormat resides in.
        /// </summary>
        public AFDatabase Database {
        [DebuggerStepThrough]
            get { return this.MyDatabase; }
        }

        /// <summary>
        /// AFNotificationRule that this PISystemDeliveryFormat directly resides in.
        /// </summary>
        internal AFNotificationRule NotificationRule
        {
            [DebuggerStepThrough]
            get
            {
                AFDeliveryFormats parent = this.ParentCollection<AFDeliveryFormats>();
                return parent?.ParentObject as AFNotificationRule;
            }
        }

        internal AFNotificationRuleTemplate NotificationRuleTemplate
        {
            [DebuggerStepThrough]
            get
            {
                AFDeliveryFormats parent = this.ParentCollection<AFDeliveryFormats>();
                return parent?.ParentObject as AFNotificationRuleTemplate;
            }
        }

        /// <summary>
        /// Gets whether or not this object is required as part of the DeliveryChannelPlugIn
        /// </summary>
        public bool IsDefinedByDeliveryChannel { get; internal set; }

        /// <summary>
        /// Gets or sets the PlugIn defining how data should be delivered
        /// </summary>
        public AFPlugIn DeliveryChannelPlugIn
        {
            get
            {
                if (this.IsDefinedByTemplate)
                    return this.DeliveryFormatOnTemplate.DeliveryChannelPlugIn;
                // Double-checked lazy load. The outer test skips taking the lock once the plug-in
                // is cached, and the inner test stops two threads from both resolving it.
                if (_deliveryChannelPlugIn == null)
                {
                    var shouldFireEvents = false;
                    try
                    {
                        lock (_lock)
                        {
                            if (_deliveryChannelPlugIn == null)
                            {
                                // Events are collected while the lock is held and only raised in
                                // the finally block, so handlers never run inside the lock.
                                // Returning early from inside the lock still raises them.
                                shouldFireEvents = this.InitEventItems();
                                if (this.IsDefinedByTemplate)
                                    return this.DeliveryFormatOnTemplate.DeliveryChannelPlugIn;
                                // With no PISystem the result stays null and the lookup is tried
                                // again on the next read.
                                if (PISystem != null)
                                    _deliveryChannelPlugIn = PISystem.DeliveryChannelPlugIns[_deliveryChannelID];
                            }
                        }
                    }
                    finally
                    {
                        this.RaiseEventItems(shouldFireEvents);
                    }
                }
                return _deliveryChannelPlugIn;
            }
            private set
            {
                CheckIsDefinedOnTemplate("DeliveryChannelPlugIn");
                // Null is allowed to pass through here, in which case the ID falls back to
                // Guid.Empty. The call rejects only deleted plug-ins.
                CheckNullOrDeleted("DeliveryChannelPlugIn", value);
                _deliveryChannelPlugIn = value;
                _deliveryChannelID = value != null ? value.ID : System.Guid.Empty;
            }
        }

        /// <summary>
        /// Gets the property dictionary. This is a synchronized dictionary of properties to be used to customize the actual delivery of messages.
        /// </summary>
        public IDictionary<string, string> Properties
        {
            get
            {
                // Template-defined formats wrap the template's dictionary. This reads the
                // template's _properties field directly, so it passes null if the template has
                // never created its own dictionary.
                if (_properties == null)
                {
                    if (IsDefinedByTemplate)
                        _properties = new AFDeliveryFormatProperties(this, DeliveryFormatOnTemplate._properties);
                    else
                        _properties = new AFDeliveryFormatProperties(this);
                }
                return _properties;
            }
        }

        /// <summary>
        /// Checks if the parent plugin is defined by a template.
        /// </summary>
        /// <param name="propertyName"></param>
        private void CheckIsDefinedOnTemplate(string propertyName)
        {
            if (IsDefinedByTemplate)
                throw new System.InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, propertyName, FriendlyName(true, false)));
        }
        /// <summary>
        /// Gets the AFObject owner of this object or null if there is no owner.
        /// </summary>
        /// <returns>The owning AFObject or null.</returns>
        public AFObject Owner
        {
            get
            {
                AFDeliveryFormats parentCollection = ParentCollection<AFDeliveryFormats>();
                return parentCollection != null ? parentCollection.ParentObject : null;
            }
        }

        /// <summary>
        /// Validate the name. This turns around and calls back to AFDeliveryFormats and lets it decide if name is valid.
        /// </summary>
        /// <param name="newName">Name to validate</param>
        protected override void ValidateNameInParentCollection(string newName)
        {
            // A null parent collection gets past ValidateName but then throws on the duplicate
            // check. Renaming a format that is not in a collection fails.
            AFDeliveryFormats parentCollection = ParentCollection<AFDeliveryFormats>();
            ValidateName<AFDeliveryFormat>(parentCollection, newName, "name");
            // Duplicates are checked per delivery channel, so the same name can exist under
            // different channels.
            parentCollection.CheckForDuplicateName(DeliveryChannelPlugIn, newName);
        }

        /// <summary>
        /// Change the name. This updates the name in the SortKeyEntry.
        /// </summary>
        /// <param name="oldName">Old name used to rename sorted entry for this object prior to calling this method.</param>
        /// <param name="newName">New name receiving renamed sorted entry for this object.</param>
        /// <param name="force">Ignored but normally used to override read only setting.</param>
        /// <param name="inLoad">Ignored.</param>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            AFDeliveryFormats parentCollection = ParentCollection<AFDeliveryFormats>();
            if (parentCollection != null)
                parentCollection.ChangeItemName(this, newName);
        }

        /// <summary>
        /// Compares this object with another object.
        ///
        /// Note that this method is implemented only to support sorting. It can not be used to test that a name in a collection
        /// is unique. Instead, AFCollection.Remove must be called and checked for failure.
        /// </summary>
        /// <param name="other">Object to compare to</param>
        /// <returns>1 if this object &gt; other, 0 if this object == other, -1 if this object &lt; other.</returns>
        /// <remarks>This calls name's CompareTo method.</remarks>
        int System.IComparable<AFDeliveryFormat>.CompareTo(AFDeliveryFormat other)
        {
            // Null sorts first. Names compare case-insensitively under the current culture, so the
            // order can change with the thread culture.
            return other == null ? 1 : String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Copy this object's values to another sorted collection of notification format
        /// </summary>
        /// <param name="parentCollection">Database collection</param>
        internal void CopyTo(AFDeliveryFormats parentCollection)
        {
            // The copy keeps this ID and name, skips name validation, and uses the
            // DeliveryChannelPlugIn property, which resolves the plug-in when needed.
            AFDeliveryFormat newDeliveryFormat = new AFDeliveryFormat(parentCollection, DeliveryChannelPlugIn, ID, Name, true);
            // Properties are copied only if this format has already materialised its dictionary. A
            // format that has never been read gives a copy with no entries.
            if (_properties != null)
            {
                AFDeliveryFormatProperties props = (AFDeliveryFormatProperties)newDeliveryFormat.Properties;
                foreach (KeyValuePair<string, string> itm in _properties)
                {
                    props.Add(itm.Key, itm.Value);

                }
            }
            // A database takes priority, and PISystem is set only for formats that sit directly on
            // the system.
            if (MyDatabase != null)
            {
                newDeliveryFormat.MyDatabase = MyDatabase;
            }
            else if (PISystem != null)
            {
                newDeliveryFormat.PISystem = PISystem;
            }

            // Added in load mode, so the add is not treated as a user change that would need to be
            // checked in.
            parentCollection.AddItemInternal(newDeliveryFormat, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
        }

        /// <summary>
        /// Static helper function to generate a template delivery format from a channel plug-in.
        /// </summary>
        /// <param name="coll">The set of notification formats being configured.</param>
        /// <param name="deliveryChannelPlugIn">AFPlugIn for the delivery channel.</param>
        internal static AFDeliveryFormat CreateFromDeliveryChannelPlugIn(AFDeliveryFormats coll, AFPlugIn deliveryChannelPlugIn)
        {
            // Check for the existence of a call back to initialize the delivery format. If this doesn't exist then we don't need to create one.
            try
            {
                // A channel that does not expose a public static LoadDefaultDeliveryFormat gets no
                // default format, and null is returned.
                MethodInfo initDeliveryFormatMethod =
                    deliveryChannelPlugIn.GetMethod("LoadDefaultDeliveryFormat", BindingFlags.Public | BindingFlags.Static);
                if (initDeliveryFormatMethod != null)
                {
                    // Create new instance of default delivery format
                    AFDeliveryFormat deliveryFormat = new AFDeliveryFormat(coll, deliveryChannelPlugIn.Name, deliveryChannelPlugIn);
                    if (deliveryFormat != null)
                    {
                        // The format is added to the collection before the plug-in callback runs,
                        // so the callback sees it already in place. If the callback throws, the
                        // format stays in the collection but null is returned.
                        coll.AddItemInternal(deliveryFormat, AFCollectionMode.InLoad);
                    }
                    // Initialize format by calling method on channel
                    deliveryChannelPlugIn.CallMethod(initDeliveryFormatMethod, new object[] { deliveryFormat });
                    // This is set again because the callback might have changed the flag.
                    deliveryFormat.IsDefinedByDeliveryChannel = true;
                    
                    // Any failure in the lookup, construction or callback is traced and turned
                    // into null instead of being thrown.
                    return deliveryFormat;
                }
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(ex);
                }
            }
            return null;
        }

        /// <summary>
        /// This is called by the Export Methods and allows additional data to be exported
        /// </summary>
        /// <param name="exportInfo">This is a pass through value and allows export information to be shared between methods
        /// Should never be null when passed in from Export Methods</param>
        /// <remarks>This methods throws no exceptions.</remarks>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            string deliveryChannel_col = XML_DELIVERYCHANNEL_COL;
            if (exportInfo.UseCSV)
            {
                deliveryChannel_col = CSV_DELIVERYCHANNEL_COL;
            }
            
            bool defaultValues = exportInfo.DefaultValues;
            // Only export MetaData if not defined on Template
            if (!IsDefinedByTemplate | defaultValues)
            {
                if (DeliveryChannelPlugIn != null)
                {
                    exportInfo.ExportStringValue(deliveryChannel_col, DeliveryChannelPlugIn.Name);
                }
                else if (defaultValues)
                {
                    exportInfo.ExportStringValue(deliveryChannel_col, string.Empty);
                }
            }
            // A CSV row gets identity and parent columns here, then the row is closed. Property
            // rows are written afterwards by ExportChildren.
            if (exportInfo.UseCSV)
            {
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
                if (NotificationRule != null)
                {
                    string parentNameValue = NotificationRule.FullPathName(AFEncodeType.Name, Database, false, false);
                    exportInfo.ExportStringValue(CSV_PARENT_COL, parentNameValue);
                    exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(NotificationRule.ID));
                }
                else if (NotificationRuleTemplate != null)
                {
                    string parentNameValue = NotificationRuleTemplate.FullPathName(AFEncodeType.Name, Database, false, false);
                    exportInfo.ExportStringValue(CSV_PARENT_COL, parentNameValue);
                    exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(NotificationRuleTemplate.ID));
                }
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        /// <summary>
        /// Export property info.
        /// </summary>
        /// <param name="exportInfo">Export state and options.</param>
        /// <param name="objName">The name of the object to do the export on</param>
        internal void ExportProperty(AFExportInfo exportInfo, string objName)
        {
            AFObject saveParent = exportInfo.CurrentParent;
            exportInfo.CurrentParent = this;
            // Throws if _properties has never been created. Callers must only use this on a format
            // whose Properties have been read.
            _properties.ExportCsvProperty(exportInfo, Database, CSV_DELIVERYFORMATPROPERTY_COL, objName);
            exportInfo.CurrentParent = saveParent;
        }

        /// <summary>
        /// This is called by the Export Methods and allows children to be exported
        /// </summary>
        /// <param name="exportInfo">This is a pass through value and allows export information to be shared between methods
        /// Should never be null when passed in from Export Methods</param>
        /// <remarks>This methods throws no exceptions.</remarks>
        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            // A null dictionary or an empty one exports nothing, and no property rows or elements
            // are written.
            if (_properties?.Count > 0)
            {
                if (exportInfo.UseXML)
                {
                    _properties.ExportXml(exportInfo, XML_DELIVERYFORMATPROPERTY_COL);
                }
                else if (exportInfo.UseCSV)
                {
                    // Property rows go out only when the export includes the key/value pair type
                    // registered in GetCsvColumns.
                    if (exportInfo.IsExportingType(typeof(KeyValuePair<string, string>)))
                    {
                        AFObject saveParent = exportInfo.CurrentParent;
                        exportInfo.CurrentParent = this;
                        _properties.ExportCsv(exportInfo, CSV_DELIVERYFORMATPROPERTY_COL, Database);
                        exportInfo.CurrentParent = saveParent;
                    }
                }
            }
        }
        /// <summary>
        /// Automates the process of importing the AF object. Most implementations shouldn't need to override this
        /// </summary>
        /// <param name="importInfo">This is a pass through value and allows import information to be shared between methods
        /// Should never be null when passed in from Import Methods</param>
        /// <param name="childName">Name of the child property to add (Not NewName - useful for pitoolsimport)</param>
        /// <param name="nodeValues">This is an attributename to value mapping(including any child name)</param>
        /// <remarks>This method throws no exceptions.</remarks>
        internal override object ImportNodeAdd(AFImportInfo importInfo, string childName, IDictionary nodeValues)
        {
            object result = null;
            try
            {
                // Only CSV rows whose identity is the property column are handled. Every other
                // call returns null without doing anything.
                if (importInfo != null && importInfo.UseCSV && !string.IsNullOrEmpty(childName) && nodeValues != null)
                {
                    string value = nodeValues[CSV_IDENTITY_COL] as string;
                    if (value != null && string.Equals(value, CSV_DELIVERYFORMATPROPERTY_COL, StringComparison.OrdinalIgnoreCase))
                    {
                        string propValue = nodeValues[CSV_PROPERTIES_VALUE_COL] as string;
                        if (propValue != null)
                        {
                            AFDeliveryFormatProperties props = Properties as AFDeliveryFormatProperties;
                            if (props != null)
                            {
                                string errMsg = string.Empty;
                                // A validation failure is reported as a progress event. If the
                                // handler returns true, import of this row stops. Otherwise the
                                // value is skipped.
                                if (!props.ValidateImport(importInfo, childName, out errMsg))
                                {
                                    Exception e = new InvalidOperationException(errMsg);
                                    if (importInfo.RaiseProgressEvent(this, e, true))
                                        return result;
                                }
                                else
                                {
                                    props.ImportCsv(childName, propValue);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions that are not catchable are rethrown. Catchable ones become progress
                // events, and null is returned either way.
                if (AFImportInfo.IsCatchableException(exc) && importInfo != null)
                {
                    if (importInfo.RaiseProgressEvent(this, exc, true))
                        return null;
                }
                else { throw; }
            }
            return result;
        }
        /// <summary>
        /// Automates the process of importing the AF object. Most implementations shouldn't need to override this
        /// </summary>
        /// <param name="importInfo">This is a pass through value and allows import information to be shared between methods
        /// Should never be null when passed in from Import Methods</param>
        /// <param name="newName">Not always used. Some code needs to deal with renaming objects directly (object is a name)</param>
        /// <param name="nodeValues">This is a dictionary of namevalue pairs to apply to this object</param>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                AFIdentity itmType = AFIdentity.DeliveryFormat;
                // Process current AF object values
                string value = nodeValues[CSV_IDENTITY_COL] as string;
                // A missing identity counts as a delivery format row. An identity that cannot be
                // parsed becomes Unknown, so no rename is done.
                if (!string.IsNullOrEmpty(value) && !AFSupport.EnumTryParse<AFIdentity>(value, out itmType))
                {
                    itmType = AFIdentity.Unknown;
                }
                if (itmType == AFIdentity.DeliveryFormat)
                {
                    // Renaming a template-defined format throws here, and the catch block below
                    // turns it into a progress event.
                    Name = newName;
                }
                if (importInfo.UseXML)
                {
                    base.ImportNodeUpdate(importInfo, newName, nodeValues);
                    if (!IsDefinedByTemplate)
                    {
                        value = nodeValues[XML_DELIVERYCHANNEL_COL] as string;
                        if (value != null)
                        {
                            // An empty channel name keeps the current plug-in, and only a channel
                            // that does not resolve is reported. A name that is not found sets the
                            // plug-in to null, and the error follows.
                            if (value.Length > 0)
                            {
                                AFPlugIn plugin = PISystem.DeliveryChannelPlugIns[value];
                                DeliveryChannelPlugIn = plugin;
                            }
                            if (DeliveryChannelPlugIn == null)
                            {
                                Exception e = new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DELIVERYCHANNEL_NOT_FOUND, value, FriendlyName(true, false)));
                                // If the progress handler returns true, import stops before
                                // properties are read. Otherwise properties are still imported
                                // without a channel.
                                if (importInfo.RaiseProgressEvent(this, e, true))
                                    return;
                            }
                        }
                        if (nodeValues[XML_DELIVERYFORMATPROPERTY_COL] != null)
                        {
                            List<string> props = nodeValues[XML_DELIVERYFORMATPROPERTY_COL] as List<string>;
                            if (props != null)
                            {
                                foreach (string dfp in props)
                                {
                                    ((AFDeliveryFormatProperties)Properties).ImportXml(dfp);
                                }
                            }
                        }
                    }
                }
                else if (importInfo.UseCSV)
                {
                    if (string.Equals(nodeValues[CSV_IDENTITY_COL] as string, CSV_DELIVERYFORMATPROPERTY_COL, StringComparison.OrdinalIgnoreCase))
                    {
                        AFDeliveryFormatProperties props = Properties as AFDeliveryFormatProperties;
                        if (props != null)
                        {
                            var oldName = nodeValues["Name"] as string;
                            if (oldName != null)
                            {
                                bool renamePropNeeded = false;
                                var newPropName = nodeValues[CSV_NEW_NAME_COL] as string;
                                // A new name that differs only in letter case does not count as a
                                // rename.
                                if (!string.IsNullOrEmpty(newPropName) && !oldName.Equals(newPropName, StringComparison.OrdinalIgnoreCase))
                                {
                                    // Renaming onto an existing key is rejected so the other entry
                                    // is not overwritten. If the handler does not stop the import,
                                    // the value is still updated under the old name.
                                    if (props.ContainsKey(newPropName))
                                    {
                                        Exception e = new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DELIVERYFORMATPROPERTY_RENAME, oldName, newPropName));
                                        if (importInfo.RaiseProgressEvent(this, e, true))
                                            return;
                                    }
                                    else
                                    {
                                        renamePropNeeded = true;
                                    }
                                }
                                var propValue = nodeValues[CSV_PROPERTIES_VALUE_COL] as string;
                                if (propValue != null)
                                {
                                    string errMsg = string.Empty;
                                    if (!props.ValidateImport(importInfo, oldName, out errMsg))
                                    {
                                        Exception e = new InvalidOperationException(errMsg);
                                        if (importInfo.RaiseProgressEvent(this, e, true))
                                            return;
                                    }
                                    else
                                    {
                                        // The value is written under the old key first, and the
                                        // rename below then moves it along with the new value.
                                        props.ImportCsv(oldName, propValue);
                                    }
                                }
                                if (renamePropNeeded)
                                {
                                    string itmVal = null;
                                    // The rename only happens if the old key exists after the
                                    // import. If validation skipped a value for a key that is
                                    // missing, no rename takes place.
                                    if (props.TryGetValue(oldName, out itmVal))
                                    {
                                        props[newPropName] = itmVal;
                                        props.Remove(oldName);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        value = nodeValues[CSV_DELIVERYCHANNEL_COL] as string;
                        if (value != null)
                        {
                            if (value.Length > 0)
                            {
                                AFPlugIn plugin = PISystem.DeliveryChannelPlugIns[value];
                                DeliveryChannelPlugIn = plugin;
                            }
                            if (DeliveryChannelPlugIn == null)
                            {
                                Exception e = new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_IMPORT_DELIVERYCHANNEL_NOT_FOUND, value, FriendlyName(true, false)));
                                // Unlike the XML path, the result of the progress event is ignored
                                // here. Import carries on whatever the handler returns.
                                importInfo.RaiseProgressEvent(this, e, true);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                if (AFImportInfo.IsCatchableException(exc))
                {
                    if (importInfo.RaiseProgressEvent(this, exc, true))
                        return;
                }
                else { throw; }
            }
        }

        /// <summary>
        /// Removes the targeted child object
        /// </summary>
        /// <param name="importInfo">Global information for import session</param>
        /// <param name="nodeValues">Name/Values of the attributes for the object itself</param>
        internal override void ImportRemove(AFImportInfo importInfo, IDictionary nodeValues)
        {
            if (importInfo != null && nodeValues != null)
            {
                StringDictionary colDict = null;
                if (importInfo.UseCSV)
                {
                    colDict = CsvColumnDictionary;
                }
                // In CSV mode the identity column name is mapped through the CSV column
                // dictionary. In XML mode a null dictionary is passed.
                string itemType = nodeValues[AFCsvColumn.GetColumnName(colDict, XML_IDENTITY_COL)] as string;
                string name = nodeValues["Name"] as string;
                // Only property deletions are handled here. Rows for other item types, and rows
                // missing a type or name, are ignored.
                if (!string.IsNullOrEmpty(itemType) && !string.IsNullOrEmpty(name))
                {
                    var props = Properties as AFDeliveryFormatProperties;
                    if (itemType.Equals(CSV_DELIVERYFORMATPROPERTY_COL, StringComparison.OrdinalIgnoreCase) && props != null)
                    {
                        AFProgressEventArgs e = null;
                        bool removeProp = false;
                        // Properties that are missing are reported as skipped rather than treated
                        // as errors, so deletion is idempotent.
                        if (Properties.ContainsKey(name))
                        {
                            e = new AFProgressEventArgs(AFProgressStatus.InProgress, Identity, ID,
                                AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_IMPORT_DELETING, itemType, name));
                            removeProp = true;
                        }
                        else
                        {
                            e = new AFProgressEventArgs(AFProgressStatus.InProgress, Identity, ID,
                                AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND, itemType, name));
                        }
                        // The progress event is raised before the removal, so a handler sees the
                        // message even if the removal later throws.
                        if (e != null)
                            importInfo.RaiseProgressEvent((object)this, e);
                        if (removeProp)
                        {
                            Properties.Remove(name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static Method to return the column names for use by the csv parser.
        /// </summary>
        /// <returns></returns>
        internal static AFCsvColumns GetCsvColumns()
        {
            AFCsvColumns result = GetStandardCsvColumns(true);
            if (result == null) { result = new AFCsvColumns(); }
            if (result != null)
            {
                // SetType is called between the two Add calls. The channel column is added before
                // it and the property value column after it.
                result.Add(new AFCsvColumn(false, string.Empty, CSV_DELIVERYCHANNEL_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_DELIVFORMAT_DELIVCHANNEL, typeof(AFDeliveryFormat), typeof(AFPlugIn)));
                result.SetType(typeof(AFDeliveryFormat));
                result.Add(new AFCsvColumn(false, string.Empty, CSV_PROPERTIES_VALUE_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_DELIVFORMAT_PROPERTIES, typeof(AFDeliveryFormat), typeof(KeyValuePair<string, string>)));
                var extraTypes = new List<System.Type>();
                if (extraTypes != null)
                {
                    // The key/value pair type is registered so that CSV export and import handle
                    // property rows as a separate item type.
                    extraTypes.Add(typeof(KeyValuePair<string, string>));
                    result.AddExtraTypes(extraTypes);
                }
            }
            return result;
        }

        /// <summary>
        /// This method is called by some of the overloaded versions and will create a copy containing only the changes
        /// </summary>
        /// <param name="changes">The overall IdcObjectData data (that everything should be appended to)</param>
        /// <param name="header">The current AFObject header to append</param>
        /// <param name="parentCollection">The parent collection, so we can check for a references AFE collection</param>
        /// <param name="idx">What index into the current object array this method is accessing (some code needs this information).</param>
        internal override void GetChanges(OSIsoft.AF.Service.IdcObjectData changes,
            OSIsoft.AF.Service.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            OSIsoft.AF.Service.IdcObjectHeader dcHeader = new OSIsoft.AF.Service.dcDeliveryFormat();
            base.GetChanges(changes, dcHeader, parentCollection, idx);
            // Reference collections send no format data, and neither do formats that are
            // template-defined or channel-defined. Only standalone formats are written to the
            // server.
            if (parentCollection == null || !parentCollection.IsRefCollection)
            {
                if (!this.IsDefinedByTemplate && !this.IsDefinedByDeliveryChannel)
                {
                    var dchanHeader = dcHeader as OSIsoft.AF.Service.dcDeliveryFormat;
                    dchanHeader.ID = ID;
                    dchanHeader.Name = Name;
                    dchanHeader.DeliveryChannelID = _deliveryChannelID;
                    // A dictionary that has never been materialised sends null properties.
                    dchanHeader.Properties = _properties?.Serialize();
                    

                    (changes as OSIsoft.AF.Service.IdcDeliveryFormatObjectData).DeliveryFormatsList.Add(dchanHeader);
                }
            }
        }

        /// <summary>
        /// This method is called by the main UpdateData method to finish cleaning up and updating all data in this object
        /// from the service.  This function always needs to be overridden
        /// </summary>
        /// <param name="data">The IdcObjectData related to this object</param>
        /// <param name="header">The IdcObjectHeader describing this type of object</param>
        /// <returns>Returns true if any object has changed.  This is used to keep track if we need to tell owner object that
        /// things changed, so setting this to true has no negative effect except the values aren't needed.</returns>
        /// <remarks>This call will when creating new objects always be fed an IdcObjectHeader with the methods
        /// appended and changes overwriting them.  Use the types and error out for the types you expect to process</remarks>
        internal override bool UpdateHeaderImplementation(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            bool result = base.UpdateHeaderImplementation(data, header);
            var itmData = header as OSIsoft.AF.Service.dcDeliveryFormat;
            if (itmData != null)
            {
                // The ID is updated and the cached _deliveryChannelPlugIn is cleared so that it is
                // resolved again from the new ID.
                if (_deliveryChannelID != itmData.DeliveryChannelID)
                {
                    _deliveryChannelID = itmData.DeliveryChannelID;
                    _deliveryChannelPlugIn = null;
                    SetBool(ref result);
                }
                // Reading Properties here creates the dictionary when needed, so server data is
                // always applied. A true result from Deserialize means the content changed.
                if (((AFDictionary<string, string>)Properties).Deserialize(itmData.Properties))
                {
                    SetBool(ref result);
                }
            }
            return result;
        }
    }
}
