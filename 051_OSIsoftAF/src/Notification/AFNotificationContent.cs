using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using System.Diagnostics;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;


namespace OSIsoft.AF.Notification
{
	/// <summary>
	/// Represents a notification content item.
	/// </summary>
    [Serializable]
	public sealed partial class AFNotificationContent : AFObject, IAFNamedObject, IComparable<AFNotificationContent>, IAFTrace
    {
        #region Tracing Methods
		/// <summary>
		/// Writes a trace message to the notification content object.
		/// </summary>
		/// <param name="level">An <see cref="AFTraceSwitchLevel"/> value representing the severity of the message.</param>
		/// <param name="message">The message to write.</param>
		public void TraceEvent(AFTraceSwitchLevel level, string message)
		{
			// Once the owning notification is deleted its tracing is no longer used, so messages
			// fall back to the global trace instead.
			if (Notification != null && !Notification.IsDeleted)
				Notification.TraceEvent(level, message);
			else
				AFTrace.TraceEvent(level, message);
		}

		/// <summary>
		/// Writes a formatted trace message to the notification content object.
		/// </summary>
		/// <param name="level">An <see cref="AFTraceSwitchLevel"/> value representing the severity of the message.</param>
		/// <param name="format">A format string conforming to the value in <c>string.Format()</c>.</param>
		/// <param name="args">A parameter list.</param>
		public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
		{
			if (Notification != null && !Notification.IsDeleted)
				Notification.TraceEvent(level, format, args);
			else
				AFTrace.TraceEvent(level, format, args);
		}

		/// <summary>
		/// Writes a trace message and duration to the notification content object.
		/// </summary>
		/// <param name="level">An <see cref="AFTraceSwitchLevel"/> value representing the severity of the message.</param>
		/// <param name="message">The message to write.</param>
		/// <param name="durationInMilliseconds">The duration in ms.</param>
		public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
		{
			if (Notification != null && !Notification.IsDeleted)
				Notification.TraceEvent(level, message, durationInMilliseconds);
			else
				AFTrace.TraceEvent(level, message, durationInMilliseconds);
		}

        /// <summary>
        /// Writes a formatted trace message to the console at the AFTraceSwitchLevel.Error level.
        /// </summary>
        /// <param name="format">A format string conforming to the value in <c>string.Format()</c>.</param>
        /// <param name="args">A parameter list.</param>
        public void TraceError(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Error, format, args);
		}

		/// <summary>
		/// Writes a formatted trace message to the console at the AFTraceSwitchLevel.Warning level.
		/// </summary>
		/// <param name="format">A format string conforming to the value in <c>string.Format()</c>.</param>
		/// <param name="args">A parameter list.</param>
		public void TraceWarning(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Warning, format, args);
		}

		/// <summary>
		/// Writes a formatted trace message to the console at the AFTraceSwitchLevel.Information level.
		/// </summary>
		/// <param name="format">A format string conforming to the value in <c>string.Format()</c>.</param>
		/// <param name="args">A parameter list.</param>
		public void TraceInformation(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Information, format, args);
		}

		/// <summary>
		/// Writes a formatted trace message to the console at the AFTraceSwitchLevel.Summary level.
		/// </summary>
		/// <param name="format">A format string conforming to the value in <c>string.Format()</c>.</param>
		/// <param name="args">A parameter list.</param>
		public void TraceSummary(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Summary, format, args);
		}

		/// <summary>
		/// Writes a formatted trace message to the console at the AFTraceSwitchLevel.Detail level.
		/// </summary>
		/// <param name="format">A format string conforming to the value in <c>string.Format()</c>.</param>
		/// <param name="args">A parameter list.</param>
		public void TraceDetail(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Detail, format, args);
		}

		/// <summary>
		/// Writes a formatted trace message to the console at the AFTraceSwitchLevel.Data level.
		/// </summary>
		/// <param name="format">A format string conforming to the value in <c>string.Format()</c>.</param>
		/// <param name="args">A parameter list.</param>
		public void TraceData(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Data, format, args);
		}

		/// <summary>
		/// Tests the trace switch is set at the specified level.
		/// </summary>
		/// <param name="level">An <see cref="AFTraceSwitchLevel"/> value representing the severity of the message.</param>
		/// <returns>True is returned if the message should be traced.</returns>
		public bool IsTraced(AFTraceSwitchLevel level)
		{
            // The trace level is checked against the owning notification or template, not against
            // this content item.
            return AFTrace.IsTraced(level, Owner); 
		}
		#endregion


        #region IAFNamedObject Members

        /// <summary>
        /// Gets the name of the <see cref="AFNotificationContent"/>.
        /// </summary>
        public string Name
        {
            [DebuggerStepThrough()]
            get
            {
                return MyName;
            }
        }

        internal override string MyName
        {
            [DebuggerStepThrough()]
            get
            {
                // A deleted item, or one whose template content, attribute and attribute template
                // are all deleted or missing, reports the localized "unknown" text instead of
                // throwing.
                if (!IsDeleted)
                {
                    // Content inherited from a template always takes the template's name, so
                    // renaming the template renames every instance.
                    if (IsDefinedByTemplate && !TemplateContent.IsDeleted)
                        return TemplateContent.Name;
                    else
                    {
                        // Without a template, the name is the attribute's short path relative to
                        // the notification. The attribute template's path relative to the
                        // notification template is the fallback.
                        if (Attribute != null && !Attribute.IsDeleted)
                            return Attribute.FullPathName(AFEncodeType.ShortName, Notification, false, false);
                        else
                        {
                            if (AttributeTemplate != null && !AttributeTemplate.IsDeleted)
                                return AttributeTemplate.FullPathName(AFEncodeType.ShortName, NotificationTemplate, false, false);
                        }
                    }
                }
                return Resources.MSG_UNKNOWN;
            }
        }

        #endregion IAFNamedObject Members


        #region IsIndirectlyContainedBy

        /// <summary>
        /// Gets the database owning the <see cref="AFNotificationContent"/>.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough()]
            get 
            {
                if (Notification == null)
                {
                    if (NotificationTemplate == null)
                        return null;
                    return NotificationTemplate.Database;
                }
                return Notification.Database;
            }
        }

        #endregion


        #region TemplateContent

        /// <summary>
        /// Gets the AFNotificationTemplate this instance is associated with explicitly or from parent AFNotificationTemplate.
        /// </summary>
        public AFNotificationTemplate NotificationTemplate
        {
            [DebuggerStepThrough()]
            get
            {
                // Instance content reaches its notification template through the template content
                // it inherits from, because its owner is the notification, not the template.
                if (IsDefinedByTemplate)
                {
                    return TemplateContent.NotificationTemplate;
                }

                // When the owner is a notification and the content is not template-defined, this
                // cast gives null.
                return _ownerObject as AFNotificationTemplate;
            }
        }

        /// <summary>
        /// Gets the AFNotification this instance is associated with.
        /// </summary>
        public AFNotification Notification
        {
            [DebuggerStepThrough()]
            get
            {
                return _ownerObject as AFNotification;
            }
        }

        /// <summary>
        /// Gets the template content this instance is defined by.
        /// </summary>
        public AFNotificationContent TemplateContent
        {
            get;
            internal set;
        }
        #endregion


        #region DisplayName

        /// <summary>
        /// Gets or sets the display name of the content.
        /// </summary>
        public string DisplayName
        {
            get 
            {
                // Template-defined content inherits its display name, but an attribute-typed item
                // may replace it with the path of the matching attribute on the target element.
                if (IsDefinedByTemplate)
                {
                    string displayName = TemplateContent.DisplayName;

                    //look to see if this is an attribute.  If it is we will need to see if the attribute template has a child with the same path. 
                    //            ie.  Can't just load the attribute template.
                    if (ContentType == AFNotificationContentType.AFAttribute && Attribute != null)
                    {
                        // The attribute's value holds an attribute template, not an attribute. The
                        // template has to be resolved against the target element before the
                        // instance path can be shown.
                        AFAttributeTemplate attTemplate = Attribute.GetValue().Value as AFAttributeTemplate;
                        if (attTemplate != null && this.Notification != null)
                        {
                            AFElement element = this.Notification.Target as AFElement;
                            if (element != null)
                            {
                                AFAttribute attribute = AFAttribute.FindAttribute(element, attTemplate);
                                if (attribute != null)
                                    displayName = attribute.GetPath();
                            }
                        }
                    }
                    return displayName;
                }
                else
                    return AFObject.NonNullString(_displayName);
            }
            set
            {
                // Assigning an equal value does nothing, so setting an inherited value to itself
                // does not throw.
                if (DisplayName != value)
                {
                    if (IsDefinedByTemplate)
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
                            XML_DISPLAYNAME_COL, FriendlyName(true, false)));

                    // Display names are limited to 1000 characters, and an empty value is accepted
                    // by the trailing true.
                    this.ValidateString(XML_DISPLAYNAME_COL, value, 1000, true);
                    // Events collected during the check-out and assignment are raised in the
                    // finally block, even when the check-out throws.
                    bool raiseEvents = base.InitEventItems();
                    try
                    {
                        AutoCheckOut(); _displayName = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        #endregion DisplayName

        #region ContentType

        /// <summary>
        /// Gets or sets the content type of the content.
        /// </summary>
        public AFNotificationContentType ContentType
        {

            [DebuggerStepThrough()]
            get
            {
                // The content type of template-defined content is always read from the template.
                // The local field is ignored.
                if (IsDefinedByTemplate)
                {
                    return TemplateContent.ContentType;
                }

                return _contentType;
            }
            set
            {
                if (ContentType != value)
                {
                    if (IsDefinedByTemplate)
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
                            XML_CONTENTTYPE_COL, FriendlyName(true, false)));

                    bool raiseEvents = base.InitEventItems();
                    try
                    {
                        AutoCheckOut(); _contentType = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        #endregion ContentType

        #region AttributeID

        /// <summary>
        /// Gets the AFTemplateAttribute this instance is associated with.
        /// </summary>
        public AFAttributeTemplate AttributeTemplate
        {
            get
            {
                // A resolved attribute takes priority over the cached object, and its own template
                // is returned.
                if (Attribute != null)
                    return Attribute.Template;

                // Without a stored ID or a notification template there is nothing to look up, so
                // the result is null.
                if (_attributeID == Guid.Empty || NotificationTemplate == null)
                    return null;

                AFAttributeTemplate attTemplate = _contentObject as AFAttributeTemplate;

                // A deleted cached template is treated as missing so it can be looked up again by
                // ID.
                if (attTemplate != null && attTemplate.IsDeleted)
                    attTemplate = null;

                if (attTemplate == null)
                {
                    attTemplate = AFAttributeTemplate.FindAttributeTemplate(NotificationTemplate, _attributeID);
                    // The lookup result is cached in the shared content-object field. That field
                    // holds either an attribute or an attribute template.
                    _contentObject = attTemplate;
                }
                return attTemplate;
            }
        }

        /// <summary>
        /// Gets the AFAttribute this instance is associated with.
        /// </summary>
        public AFAttribute Attribute
        {
            get
            {
                AFAttribute att = _contentObject as AFAttribute;
                if (att != null && att.IsDeleted)
                    att = null;

                // For template-defined content the attribute is found through the template's
                // attribute template. The stored ID is never consulted, and a null result is
                // cached as well.
                if (att == null && IsDefinedByTemplate && !TemplateContent.IsDeleted)
                {
                    att = AFAttribute.FindAttribute(Notification, TemplateContent.AttributeTemplate);
                    _contentObject = att;
                    return att;
                }

                // Only notification-owned content can resolve an attribute by ID, so
                // template-owned content always gets null here.
                if (att == null && _attributeID != Guid.Empty && Notification != null)
                {
                    att = AFAttribute.FindAttribute(Notification, _attributeID);
                    _contentObject = att;
                }
                return att;
            }
        }

        /// <summary>
        /// Gets the value of the attribute for normal attributes and converts it to a readable string for those 
        /// attributes that are formatted.
        /// </summary>
        internal AFValue GetValue(AFNotificationContentResults results)
        {
            // Without both a notification and a resolved attribute nothing can be evaluated, and
            // null is returned.
            if (Notification != null && Attribute != null)
            {
                AFValue returnValue = null;

                //this value will be updated if it is an AFLink and hence is associated with a AFAttributeTemplate and not an Attribute.
                _contentValue = Attribute.GetValue();

                switch (ContentType)
                {
                    case AFNotificationContentType.BasicValue:
                    case AFNotificationContentType.Other:
                        returnValue = new AFValue(_contentValue);
                        break;

                    case AFNotificationContentType.SoundFile:
                    case AFNotificationContentType.NonSoundFile:
                    case AFNotificationContentType.StaticLink:
                        // A blank display name is filled with the content name so that file and
                        // static-link contents always show a label.
                        if (String.IsNullOrEmpty(_displayName))
                            _displayName = Name;
                        returnValue = new AFValue(_contentValue);
                        break;

                    case AFNotificationContentType.AFAttribute:
                        AFAttribute attribute = null;
                        if (IsDefinedByTemplate)
                        {
                            //when it is being defined by the template the value can be either an AttributeTemplate or an Attribute.
                            AFAttributeTemplate attTemplate = _contentValue.Value as AFAttributeTemplate;
                            if (attTemplate != null)
                            {
                                AFElement element = this.Notification.Target as AFElement;
                                if (element != null)
                                {
                                    //try and find the instance
                                    attribute = AFAttribute.FindAttribute(element, attTemplate);
                                }
                            }
                            else
                            {
                                attribute = _contentValue.Value as AFAttribute;
                            }
                        }
                        else
                        {
                            attribute = _contentValue.Value as AFAttribute;
                        }

                        if (attribute == null)
                            break;

                        // The element is refreshed before reading, so the value is not taken from
                        // a stale cached copy.
                        IAFTransactable transactObject = attribute.Element as IAFTransactable;
                        if (transactObject != null)
                        {
                            transactObject.Refresh();
                        }

                        // When a trigger time is set, the value is read at the moment of the
                        // trigger rather than the current value.
                        if (results.TriggerTime > AFTime.MinValue)
                        {
                            returnValue = attribute.GetValue(results.TriggerTime);
                        }
                        else
                        {
                            returnValue = attribute.GetValue();
                        }

                        // An existing display name is kept. Only a blank one is replaced by the
                        // attribute name.
                        if (!String.IsNullOrEmpty(_displayName))
                            break;

                        _displayName = attribute.Name;
                        break;

                    case AFNotificationContentType.TriggerInput:
                        // Trigger-input content returns the analysis rule's input list, not the
                        // attribute value.
                        if (_contentValue.Value is Guid && Notification.Analysis != null)
                        {
                            AFAnalysisRule rule = Notification.Analysis.AnalysisRule;
                            if (rule != null)
                                returnValue = new AFValue(rule.GetInputs());
                        }
                        break;

                    case AFNotificationContentType.DynamicLink:
                    case AFNotificationContentType.RtWebPartsLink:
                    case AFNotificationContentType.RtReports:
                        returnValue = _contentValue;
                        // The cast assumes the link content is stored as a string list: index 0 is
                        // the link template and index 1 is the base address. Index 3, when
                        // present, is the display name.
                        List<string> contentValueCollection = (List<string>)returnValue.Value; //STRING[0] IS THE CONTENT STRING
                                                                                               //STRING[1] IS THE BASE URL
                        StringBuilder content = new StringBuilder(contentValueCollection[0]);

                        #region Get the Attribute Values and Replace in Link
                        // Each child attribute's value is a GUID string. Any occurrence of that
                        // GUID in the link template is replaced by the result value of the
                        // matching attribute.
                        if (Attribute.HasChildren)
                        {
                            AFAttribute attr;
                            foreach (var attrChild in Attribute.Attributes)
                            {

                                //Note: if it is a display name this is not the complete name; It is the Name for the attribute
                                // which means that if the DisplayName is "Owner" and there is an attribute name "X" that is the sub attribute
                                // of the owner.  The attribute list will not contain Owner|X but will contain X.
                                string id = attrChild.GetValue().Value.ToString();
                                AFNotificationContentResult attrResult = null;
                                if (IsDefinedByTemplate)
                                {
                                    // For template-defined content the GUID names a template-side
                                    // attribute, so the matching notification attribute is found
                                    // first and its ID is used for the result lookup.
                                    attr = AFAttribute.FindAttribute(Notification, new Guid(id));
                                    if (attr != null)
                                        attrResult = results[attr.ID];
                                }
                                else
                                {
                                    // The GUID constructor throws FormatException when a child
                                    // value is not a valid GUID.
                                    attrResult = results[new Guid(id)];
                                }

                                if (attrResult != null)
                                {
                                    //If result has not been updated then update
                                    if (!attrResult.IsUpdated)
                                        attrResult.Update(results);

                                    //replace attribute guid with attribute value
                                    content.Replace(id, attrResult.Value.Value.ToString());
                                }
                            }
                        }//if (Attribute.HasChildren)
                        #endregion

                        string uniqueId = string.Empty;

                        if (IsDefinedByTemplate)
                            uniqueId = NotificationTemplate.UniqueID;
                        else
                            uniqueId = Notification.UniqueID;

                        #region Apply Notification Parameters
                        //Replace notification parameters
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.Name.ToString(), results.NotificationName);
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.Description.ToString(), results.NotificationDescription);
                        // Times are written as UTC seconds in invariant culture, so the link text
                        // does not depend on the server locale.
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.StartTime.ToString(), results.StartTime.UtcSeconds.ToString(CultureInfo.InvariantCulture));
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.TriggerTime.ToString(), results.TriggerTime.UtcSeconds.ToString(CultureInfo.InvariantCulture));
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.EndTime.ToString(), results.EndTime.UtcSeconds.ToString(CultureInfo.InvariantCulture));
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.TriggerValue.ToString(), results.NotificationState);
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.EscalationLevel.ToString(), results.EscalationLevel.ToString(CultureInfo.InvariantCulture));
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.Target.ToString(), results.Target);
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.Priority.ToString(), results.Priority);
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.NotificationID.ToString(), results.NotificationUniqueID.ToString());
                        content.Replace(uniqueId + "." + AFNotificationContentURLParameter.InstanceID.ToString(), results.NotificationInstanceID.ToString(CultureInfo.InvariantCulture));

                        //Encode the string
                        string encodedLink = EncodeLink(content.ToString(), contentValueCollection[1]);

                        //Set to the return value
                        if (contentValueCollection.Count > 3)
                        {
                            _displayName = contentValueCollection[3]; //in case it was left blank previously, we will now have the updated Base URL in here.
                        }
                        returnValue = new AFValue(encodedLink);
                        #endregion
                        break;

                    case AFNotificationContentType.ProcessBookFile:
                        string zipFileName = null;
                        // If the attribute has no stored display file, the package holds only
                        // context data and no display entry.
                        if (_contentValue == null)
                        {
                            zipFileName = CreateZipPackage(results, null, Attribute.Name);
                        }
                        else
                        {
                            MemoryStream stream = _contentValue.Value as MemoryStream;
                            zipFileName = CreateZipPackage(results, stream, Attribute.Name);
                        }
                        // The temporary zip file is read fully into memory, but the file itself is
                        // not deleted here.
                        returnValue = new AFValue(new MemoryStream(File.ReadAllBytes(zipFileName)));
                        _displayName = Name; //in case it was left blank previously, we will now have the updated name
                        break;

                    default:
                        returnValue = new AFValue();
                        break;
                }
                return returnValue;
            }
            else
                return null;
        }

        /// <summary>
        /// Gets the value of the attribute for normal attributes and converts it to a readable string for those 
        /// attributes that are formatted.
        /// </summary>
        internal AFValue GetValue()
        {
            // The attribute value is read once and then cached. Later calls return the cached
            // value even if the attribute changes.
            if (_contentValue == null && Attribute != null)
            {
                _contentValue = Attribute.GetValue();
            }
            return _contentValue;
        }

        #endregion AttributeID

        #region Impl

        /// <summary>
        /// Gets the database object that this database object belongs to.
        /// </summary>
        private AFObject Owner
        {
            [DebuggerStepThrough()]
            get
            {
                // A notification-owned item reports the notification as its owner; otherwise the
                // notification template is reported.
                if (Notification != null)
                    return Notification;
                return NotificationTemplate;
            }
        }

        /// <summary>
        /// Indicates if the AFNotificationContent is inherited from a AFNotificationContentTemplate.
        /// </summary>
        internal bool IsDefinedByTemplate
        {
            [DebuggerStepThrough()]
            get
            {
                return TemplateContent != null;
            }
        }

        #endregion

        #region Collections

        /// <summary>
        /// Gets the collection of <see cref="AFNotificationContact"/> objects.
        /// </summary>
        public AFNotificationContacts NotificationContacts
        {
            [DebuggerStepThrough()]
            get
            {
                if (_notificationContacts == null)
                    CreateContactSubCollections();
                return _notificationContacts;
            }
        }

        private void CreateContactSubCollections()
        {
            // The collection is built only once. Contacts from the template are matched to the
            // notification's own contacts, and unmatched template contacts are skipped.
            if (_notificationContacts == null)
            {
                _notificationContacts = new AFNotificationContacts(
                    AFCollectionType.AllowDuplicateNames | AFCollectionType.SubCollection | AFCollectionType.RefCollection | AFCollectionType.ReferenceSubType,
                    this);

                if (TemplateContent != null)
                {
                    // The contacts are added in load mode, so inheriting them does not count as a
                    // user edit.
                    AFCollectionMode loadMode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
                    //We need to populate the contact lists from the parent.
                    foreach (AFNotificationContact parentContact in TemplateContent.NotificationContacts)
                    {
                        AFNotificationContact contact = AFNotificationContact.FindNotificationContact(Notification, parentContact);
                        if (contact != null)
                        {
                            _notificationContacts.AddItemInternal(contact, loadMode);
                        }
                    }
                }
            }
        }

        private bool HasContacts
        {
            get
            {
                // This does not force the collection to be created, so exporting does not build
                // contact lists that were never loaded.
                return _notificationContacts != null && NotificationContacts.Count > 0;
            }
        }

        #endregion Collections

        int IComparable<AFNotificationContent>.CompareTo(AFNotificationContent other)
        {
            if (other == null)
                return 1;
            // Ordering uses the current culture and ignores case, so sorted order can differ
            // between machines with different cultures.
            return string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Throws AFInvalidParentException if newName is not a valid name within the current ParentCollection.
        /// </summary>
        protected override void ValidateNameInParentCollection(string newName)
        {
            //do nothing
        }


        /// <summary>
        /// Changes the name of this item in its containing collection.
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            AFNotificationContents parentCollection = ParentCollection<AFNotificationContents>();
            if (parentCollection != null)
                parentCollection.ChangeItemName(this, newName);
        }

        /// <summary>
        /// Determines if the instance is considered to be the same as the referenced template.  This is determined by looking at the notification contact lists
        /// to see if all the contacts match.
        /// </summary>
        internal bool IsSameAsTemplate
        {
            get
            {
                if (!IsDefinedByTemplate)
                {
                    return false;
                }
                else
                {
                    //check to see if the contact list matches
                    if (TemplateContent.NotificationContacts.Count == NotificationContacts.Count)
                    {
                        foreach (AFNotificationContact contact in NotificationContacts)
                        {
                            if (contact.ContactDefinition != null && TemplateContent.NotificationContacts.Contains(contact.ContactDefinition))
                            {
                                continue;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        #region Export

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            // Inherited items export their type and display name only when default values are
            // requested, since otherwise the template supplies them.
            if (!IsDefinedByTemplate || exportInfo.DefaultValues)
            {
                exportInfo.ExportStringValue(XML_CONTENTTYPE_COL, ContentType.ToString());
                if (!string.IsNullOrEmpty(DisplayName) || exportInfo.DefaultValues)
                    exportInfo.ExportStringValue(XML_DISPLAYNAME_COL, DisplayName.ToString());
            }
        }

        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            if (HasContacts)
            {
                foreach (AFNotificationContact contact in NotificationContacts.CopyToSortedArray())
                {
                    // Contacts already supplied by the template are skipped unless default values
                    // are requested.
                    if (exportInfo.DefaultValues || !IsDefinedByTemplate || contact.ContactDefinition == null || !TemplateContent.NotificationContacts.Contains(contact.ContactDefinition))
                        contact.ExportReference(exportInfo);
                }
            }
        }

        #endregion

        #region Import

        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                base.ImportNodeUpdate(importInfo, newName, nodeValues);

                if (!IsDefinedByTemplate)
                {
                    string value = nodeValues[XML_CONTENTTYPE_COL] as string;
                    if (value != null)
                    {
                        try
                        {
                            ContentType = (AFNotificationContentType)Enum.Parse(typeof(AFNotificationContentType), value, true);
                        }
                        catch (ArgumentException e)
                        {
                            Exception error = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_CONTENTTYPE_ENUM_NOT_RECOGNIZED,
                                value, FriendlyName(true, false)), e);

                            // When the progress handler returns true, the import of this node
                            // stops. Otherwise the display name is still imported.
                            if (importInfo.RaiseProgressEvent(this, error, true))
                                return;
                        }
                    }

                    value = nodeValues[XML_DISPLAYNAME_COL] as string;
                    if (value != null)
                    {
                        DisplayName = value;
                    }
                }
            }
            catch (Exception e)
            {
                // Non-catchable exceptions are rethrown; the others go to the import progress
                // handler.
                if (AFImportInfo.IsCatchableException(e))
                {
                    if (importInfo.RaiseProgressEvent(this, e, true))
                        return;
                }
                else
                    throw;
            }
        }

        internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
        {
            try
            {
                if (identity == AFIdentity.NotificationContact)
                {
                    AFNotificationContact contact = Owner.FindChildObject(identity, refName, refID, false, false) as AFNotificationContact;

                    //Fix legacy nam issue
                    if (contact == null && importInfo.SoftwareVersion < new Version(2, 1, 0, 3300) /*.WX05*/)
                    {
                        int slashIndex = refName.IndexOf('\\');
                        if ((slashIndex >= 0) && (slashIndex < refName.Length - 1))
                            contact = Owner.FindChildObject(identity, refName.Substring(slashIndex + 1), refID, false, false) as AFNotificationContact;
                    }

                    if (contact == null)
                    {
                        Exception error = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_NOTIFICATIONCONTACT_NOT_FOUND,
                            refName, FriendlyName(true, false)));

                        // If the progress handler returns false, a null contact is still passed on
                        // to Add.
                        if (importInfo.RaiseProgressEvent(this, error, true))
                            return null;
                    }
                    NotificationContacts.Add(contact);
                    return contact;
                }
            }
            catch (Exception e)
            {
                if (AFImportInfo.IsCatchableException(e))
                {
                    if (importInfo.RaiseProgressEvent(this, e, true))
                        return null;
                }
                else
                    throw;
            }
            return base.ImportAddReference(importInfo, identity, refName, refID, refType);
        }
        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            if (afobject.Identity == AFIdentity.NotificationContact)
                //AFContactDefinition parameters come from template
                NotificationContacts.Remove(afobject as AFNotificationContact);
            else
                base.ImportRemove(importInfo, afobject);
        }
        #endregion Import

        #region Unified Changes
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            dcNotificationContent dc = new dcNotificationContent();

            // Content whose attribute and attribute template both fail to resolve is left out of
            // the change set entirely.
            if (IsDeleted || (Attribute == null && AttributeTemplate == null))
                return;

            base.GetChanges(changes, dc, parentCollection, idx);

            if (IsDefinedByTemplate)
            {
                // The ContentType value -1 marks inherited content. The receiving side then skips
                // its local type, ID and name, and checks whether the template was deleted.
                dc.ContentType = -1; //Marker for Template inherited.
                dc.AttributeID = (Attribute != null) ? Attribute.ID : Guid.Empty;
                dc.DisplayName = DisplayName;
            }
            else
            {
                dc.NotificationContentType = _contentType;
                dc.AttributeID = _attributeID;
                dc.DisplayName = _displayName;
            }

            if (!IsDeleted)
            {
                CreateContactSubCollections();
                if (_notificationContacts != null)
                {
                    _notificationContacts.GetChanges(changes, dc);
                    dc.Contacts = dc.ContactList.ToArray();
                }
            }

            ((IdcNotificationObjectData)changes).NotificationContentList.Add(dc);
        }

        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool EF = base.UpdateHeaderImplementation(data, header);

            dcNotificationContent dc = header as dcNotificationContent;

            // Local fields are only overwritten from data that is not inherited. Each difference
            // sets the change flag.
            if (dc != null && dc.ContentType != -1)
            {
                if (_contentType != dc.NotificationContentType)
                {
                    SetBool(ref EF);
                    _contentType = dc.NotificationContentType;
                }
                if (_attributeID != dc.AttributeID)
                {
                    SetBool(ref EF);
                    _attributeID = dc.AttributeID;
                }
                // Display names are compared with the boolean flag set, so a change that is only
                // in case may not count as a change.
                if (!AFSupport.StringCompare(_displayName, dc.DisplayName, true))
                {
                    SetBool(ref EF);
                    _displayName = dc.DisplayName;
                }
            }
            else
            {
                // Inherited content is marked deleted once its template content is deleted.
                if (TemplateContent != null && TemplateContent.IsDeleted)
                {
                    SetBool(ref EF);
                    IsDeleted = true;
                }
            }

            return EF;
        }

        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool EF = base.UpdateData(data, header, raiseEvents, inLoad);
            dcNotificationContent dc = header as dcNotificationContent;

            // The cast result is not checked for null here.
            if (_notificationContacts != null || (dc.Contacts != null && dc.Contacts.Length > 0))
            {
                CreateContactSubCollections();
                AFCollectionMode loadMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
                
                if (Notification != null)
                    loadMode |= AFCollectionMode.NotDefinedByTemplate;

                if (_notificationContacts.Load(data, dc.Contacts, loadMode))
                {
                    SetBool(ref EF);
                }
            }
            return EF;
        }

        #endregion
    }
}
