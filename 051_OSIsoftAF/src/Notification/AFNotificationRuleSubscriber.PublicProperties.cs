/*
 * Exposes the settings of a notification rule subscriber, each resolved through a chain of
 * sources. A subscriber defined by a template reads most values from its template subscriber,
 * which is found by stored ID and cached. Other subscribers use their own nullable override
 * fields, where null means inherit, and fall back to their contact template. Setters follow one
 * order: compare with the effective value, check the template restriction, start event collection,
 * check the object out, store the value, and raise events in a finally block. The delivery channel
 * is created on demand from the plug-in, and the configuration string is kept both in a stored
 * field and in that channel.
 */
using System;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.EventFrame;

using AF = OSIsoft.AF;
using AFASSET = OSIsoft.AF.Asset;
using AFDATA = OSIsoft.AF.Data;
using AFSUPPORT = OSIsoft.AF.Support;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Data.SqlClient;

namespace OSIsoft.AF.Notification
{
	public sealed partial class AFNotificationRuleSubscriber : AFObject, IAFNamedObject
	{
        #region Properties
        public AFNotifyOption NotifyOption
        {
            get
            {
                // Template-defined subscribers read the template's value. If that template is
                // gone, the stale local field is returned.
                if (IsDefinedByTemplate && SubscriberDefinedOnTemplate != null)
                {
                    return SubscriberDefinedOnTemplate.NotifyOption;
                }
                // Subscribers that are not template-defined use their own stored option, with no
                // contact template fallback.
                return _notifyOption;
            }
            set
            {
                // Compares with the effective value, so for a template-defined subscriber the
                // template's option is the baseline.
                if (NotifyOption != value)
                {
                    // Throws for template-defined subscribers, after the equality check, so
                    // setting the same value again never throws.
                    CheckIsDefinedOnTemplate(XML_NOTIFYOPTION_COL, false);
                    // Event collection starts before the checkout, and the finally block raises
                    // whatever was collected even when AutoCheckOut throws.
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _notifyOption = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to MyName, so the template and contact template resolution also applies to
        /// Name.
        /// </summary>
        public string Name
        {
            get { return MyName; }
            set { MyName = value; }
        }

        internal override string MyName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                if (!IsDeleted)
                {
                    // The name follows the template subscriber or the contact template; the stored
                    // name is used only when neither exists or the object is deleted.
                    if (IsDefinedByTemplate)
                    {
                        // A template subscriber that cannot be found yields an empty name. Because
                        // that lookup marks this subscriber deleted, later reads return the stored
                        // name instead.
                        return SubscriberDefinedOnTemplate?.Name ?? string.Empty;
                    }
                    if (ContactTemplate != null)
                    {
                        return ContactTemplate.Name;
                    }
                }
                return base.MyName;
            }
            set
            {
                // The stored name is written only when it differs from the effective name, so
                // setting the inherited name again does nothing.
                if (MyName != value)
                {
                    CheckIsDefinedOnTemplate("Name", true);
                    base.MyName = value;
                }
            }
        }

        /// <summary>
        /// Resolved through GetContactTemplate(false) on every read; nothing is cached here.
        /// </summary>
        public AFNotificationContactTemplate ContactTemplate
        {
            get { return GetContactTemplate(false); }
        }

        public AFNotificationContactType ContactType
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // A template-defined subscriber whose template subscriber is missing falls through
                // to the contact template.
                if (IsDefinedByTemplate && SubscriberDefinedOnTemplate != null)
                {
                    return SubscriberDefinedOnTemplate.ContactType;
                }
                // Falls back to Individual when no contact template resolves.
                return ContactTemplate?.ContactType ?? AFNotificationContactType.Individual;
            }
        }

        public AFNotificationRuleSubscriber Parent
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Returns the subscriber that owns this subscriber's collection, or null when this
                // subscriber is not in a subscribers collection.
                AFNotificationRuleSubscribers parent = this.ParentCollection<AFNotificationRuleSubscribers>();
                if (parent != null)
                {
                    return parent.Parent;
                }
                return null;
            }
        }

        public AFNotificationRule NotificationRule
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Both this and NotificationRuleTemplate come from the owning collection; Database
                // tries the rule first and the rule template second.
                AFNotificationRuleSubscribers parent = this.ParentCollection<AFNotificationRuleSubscribers>();
                if (parent != null)
                {
                    return parent.NotificationRule;
                }
                return null;
            }
        }

        public AFNotificationRuleTemplate NotificationRuleTemplate
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                AFNotificationRuleSubscribers parent = this.ParentCollection<AFNotificationRuleSubscribers>();
                if (parent != null)
                {
                    return parent.NotificationRuleTemplate;
                }
                return null;
            }
        }

        public bool IsDefinedByTemplate
        {
            // True as soon as a template ID is stored, even when the template subscriber itself
            // can no longer be found.
            get { return _subscriberDefinedOnTemplateID != Guid.Empty; }
        }

        /// <summary>
        /// Reading this can mark the subscriber deleted, through the lookup in
        /// GetSubscriberDefinedOnTemplate.
        /// </summary>
        public AFNotificationRuleSubscriber SubscriberDefinedOnTemplate
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return GetSubscriberDefinedOnTemplate(false); }
        }

        /// <summary>
        /// Re-resolves a deleted or missing template subscriber on the owning rule template. If it
        /// cannot be found, this subscriber is marked deleted.
        /// </summary>
        internal AFNotificationRuleSubscriber GetSubscriberDefinedOnTemplate(bool inLoad)
        {
            // A cached template subscriber that has since been deleted is dropped, so that it is
            // looked up again by ID.
            if (_subscriberDefinedOnTemplate?.IsDeleted ?? false)
            {
                _subscriberDefinedOnTemplate = null;
            }
            if (IsDefinedByTemplate && _subscriberDefinedOnTemplate == null)
            {
                AFNotificationRuleSubscribers parent = this.ParentCollection<AFNotificationRuleSubscribers>();
                if (parent != null)
                {
                    // Searches the owning collection's rule template for the stored ID. A
                    // subscriber outside any collection skips the search and is marked deleted.
                    _subscriberDefinedOnTemplate = FindNotificationRuleSubscriber(parent.NotificationRuleTemplate, _subscriberDefinedOnTemplateID, Guid.Empty, inLoad);
                }
                if (_subscriberDefinedOnTemplate == null)
                {
                    IsDeleted = true;
                }
            }
            return _subscriberDefinedOnTemplate;
        }

        public string Description
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Same order as the name: template subscriber, then contact template, then the
                // stored text, with null read as empty.
                if (IsDefinedByTemplate)
                {
                    return SubscriberDefinedOnTemplate?.Description ?? string.Empty;
                }
                if (ContactTemplate != null)
                {
                    return ContactTemplate.Description;
                }
                return AFObject.NonNullString(_description);
            }
            set
            {
                if (Description != value)
                {
                    CheckIsDefinedOnTemplate("Description", true);
                    // Runs before events start and before checkout, so a failure here leaves no
                    // checkout behind.
                    ValidateSearchableDescription(value);
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        _description = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        public AFDeliveryChannel DeliveryChannel
        {
            get
            {
                // Created lazily on first access. While creation is in progress the getter returns
                // null, and so does the getter if no plug-in resolves.
                if (_deliveryChannel == null)
                {
                    // Stays false when loading is not started, for example during a re-entrant
                    // read, and that false is still passed to RaiseEventItems.
                    bool raiseEvents = false;
                    lock (LockObject)
                    {
                        if (StartLoadingDeliveryChannel())
                        {
                            raiseEvents = InitEventItems();
                            try
                            {
                                // With no plug-in from the template subscriber or the contact
                                // template, _deliveryChannel stays null and the next read tries
                                // again.
                                if (DeliveryChannelPlugIn != null)
                                {
                                    _deliveryChannel = DeliveryChannelPlugIn.CreateDeliveryChannelInstance(this, PlugInConfigString);
                                }
                            }
                            finally
                            {
                                // In finally, so a plug-in that throws while creating the channel
                                // still ends the loading state.
                                FinishLoadingDeliveryChannel();
                            }
                        }
                    }
                    // Events are raised outside the lock.
                    RaiseEventItems(raiseEvents);
                }
                return _deliveryChannel;
            }
        }

        public AFPlugIn DeliveryChannelPlugIn
        {
            get
            {
                if (IsDefinedByTemplate)
                {
                    // A missing or deleted template subscriber yields no plug-in, which blocks
                    // config and format changes on this subscriber.
                    if (SubscriberDefinedOnTemplate?.IsDeleted ?? true)
                    {
                        return null;
                    }
                    return SubscriberDefinedOnTemplate.DeliveryChannelPlugIn;
                }
                // Subscribers that are not template-defined always take the plug-in of their
                // contact template, or null when there is none.
                return ContactTemplate?.DeliveryChannelPlugIn;
            }
        }

        public string ConfigString
        {
            get
            {
                // Before a channel exists, resolution goes: own value, template subscriber (same
                // plug-in), contact template (same plug-in), then a newly created channel. Reading
                // it may therefore create the channel.
                if (_deliveryChannel == null)
                {
                    if (PlugInConfigString == null)
                    {
                        if (IsDefinedByTemplate)
                        {
                            // The template subscriber's string is used only when its plug-in
                            // equals the one this subscriber resolves, so a string meant for
                            // another channel type is never returned.
                            if (!(SubscriberDefinedOnTemplate?.IsDeleted ?? true) && object.Equals(SubscriberDefinedOnTemplate.DeliveryChannelPlugIn, DeliveryChannelPlugIn))
                            {
                                return AFObject.NonNullString(SubscriberDefinedOnTemplate.ConfigString);
                            }
                        }
                        if (ContactTemplate != null && !ContactTemplate.IsDeleted && object.Equals(ContactTemplate.DeliveryChannelPlugIn, DeliveryChannelPlugIn))
                        {
                            return ContactTemplate.ConfigString;
                        }
                        if (DeliveryChannel != null)
                        {
                            return AFObject.NonNullString(DeliveryChannel.ConfigString);
                        }
                    }
                    // Also reached when a stored string exists, and that string then wins over
                    // both templates.
                    return AFObject.NonNullString(PlugInConfigString);
                }
                // Once a channel exists, its string is the answer and the stored field is not
                // read.
                if (DeliveryChannel != null)
                {
                    return AFObject.NonNullString(DeliveryChannel.ConfigString);
                }
                return string.Empty;
            }
            set
            {
                // With validation disabled, only the stored string is updated. The channel is
                // brought in line where it can be, and a null value means falling back to the
                // contact template's string.
                if (this.PISystem != null && !this.PISystem.ConfigStringValidationEnabled)
                {
                    if (value != PlugInConfigString)
                    {
                        CheckIsDefinedOnTemplate(XML_CONFIGSTRING_COL, false);
                        // A non-empty string needs a plug-in. Null or empty is allowed so that an
                        // override can be cleared without one.
                        if (PlugInID == Guid.Empty && !string.IsNullOrEmpty(value))
                        {
                            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DELIVERYCHANNEL_NOT_DEFINE, XML_CONFIGSTRING_COL, FriendlyName()));
                        }
                        ValidateConfigString(value);
                        bool raiseEvents = InitEventItems();
                        try
                        {
                            AutoCheckOut(null, false, true, true, true);
                            PlugInConfigString = value;
                            // Reading DeliveryChannel here may create the channel;
                            // StartInitializing gates the update, and FinishInitializing always
                            // ends it.
                            if (DeliveryChannel != null && _deliveryChannel.StartInitializing())
                            {
                                try
                                {
                                    // With a null override and a contact template on the same
                                    // plug-in, the channel gets the contact template's string
                                    // while the stored field stays null. Otherwise the channel
                                    // gets the value just stored.
                                    if (value == null && ContactTemplate != null && ContactTemplate.PlugInID == PlugInID)
                                    {
                                        _deliveryChannel.ConfigString = ContactTemplate.ConfigString;
                                    }
                                    else
                                    {
                                        _deliveryChannel.ConfigString = _configString;
                                    }
                                }
                                catch
                                {
                                    // the stored configuration string is kept even if the channel rejects it
                                }
                                finally
                                {
                                    _deliveryChannel.FinishInitializing();
                                }
                            }
                        }
                        finally
                        {
                            RaiseEventItems(raiseEvents);
                        }
                    }
                    // Returns here so that the validated path below, which requires a channel, is
                    // skipped.
                    return;
                }
                // With validation enabled, a channel must resolve, or the set throws, even for a
                // null value.
                if (DeliveryChannel == null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DELIVERYCHANNEL_NOT_DEFINE, XML_CONFIGSTRING_COL, FriendlyName()));
                }
                // Compared with the channel's current string rather than with the stored field.
                if (DeliveryChannel.ConfigString != value)
                {
                    CheckIsDefinedOnTemplate(XML_CONFIGSTRING_COL, false);
                    ValidateConfigString(value);
                    // A re-entrant set from the channel's own callback is dropped silently.
                    if (StartSettingDeliveryChannelConfigString())
                    {
                        bool raiseEvents = InitEventItems();
                        try
                        {
                            bool usedContactTemplate = false;
                            // Null clears the override. The channel then takes the contact
                            // template's string when the plug-ins match, and otherwise receives
                            // null directly.
                            if (value == null)
                            {
                                AutoCheckOut(null, false, true, true, true);
                                _configString = null;
                                // If StartInitializing declines or the contact template does not
                                // match, usedContactTemplate stays false and the channel receives
                                // null directly below.
                                if (DeliveryChannel.StartInitializing())
                                {
                                    try
                                    {
                                        if (ContactTemplate != null && ContactTemplate.PlugInID == PlugInID)
                                        {
                                            DeliveryChannel.ConfigString = ContactTemplate.ConfigString;
                                            usedContactTemplate = true;
                                        }
                                    }
                                    catch
                                    {
                                        // fall back to setting the value directly below
                                    }
                                    finally
                                    {
                                        DeliveryChannel.FinishInitializing();
                                    }
                                }
                            }
                            if (!usedContactTemplate)
                            {
                                // On this path a non-null value goes only to the channel, which
                                // the getter reads once it exists.
                                DeliveryChannel.ConfigString = value;
                            }
                        }
                        finally
                        {
                            // Both run in finally, so the re-entry flag is cleared and events are
                            // raised even when the channel rejects the value.
                            FinishSettingDeliveryChannelConfigString();
                            RaiseEventItems(raiseEvents);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The raw stored override, with no fallback; null means this subscriber has no string of
        /// its own.
        /// </summary>
        internal string PlugInConfigString
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _configString; }
            set { _configString = value; }
        }

        /// <summary>
        /// Used to match config strings and contact templates. It prefers a live template
        /// subscriber's plug-in, then the contact template's, and is Guid.Empty when neither
        /// resolves.
        /// </summary>
        private Guid PlugInID
        {
            get
            {
                if (IsDefinedByTemplate)
                {
                    if (!(SubscriberDefinedOnTemplate?.IsDeleted ?? true))
                    {
                        return SubscriberDefinedOnTemplate.PlugInID;
                    }
                }
                return ContactTemplate?.PlugInID ?? Guid.Empty;
            }
        }

        public AFDatabase Database
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // A rule is tried first, then a rule template; a subscriber under neither has no
                // database.
                if (NotificationRule != null)
                {
                    return NotificationRule.Database;
                }
                if (NotificationRuleTemplate != null)
                {
                    return NotificationRuleTemplate.Database;
                }
                return null;
            }
        }

        public TimeSpan EscalationTimeout
        {
            get
            {
                // Null means no override. Template-defined subscribers then read the template
                // subscriber and others read the contact template, and with no source the result
                // is a zero TimeSpan.
                if (_escalationTimeout == null)
                {
                    if (IsDefinedByTemplate)
                    {
                        return SubscriberDefinedOnTemplate?.EscalationTimeout ?? default(TimeSpan);
                    }
                    return ContactTemplate?.EscalationTimeout ?? default(TimeSpan);
                }
                return (TimeSpan)_escalationTimeout;
            }
            set
            {
                // Compares with the effective value, so setting the inherited timeout again stores
                // nothing and raises no events.
                if (EscalationTimeout != value)
                {
                    CheckIsDefinedOnTemplate(XML_ESCALATIONTIMEOUT_COL, false);
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        // Only the contact template's value decides whether the override field is
                        // cleared.
                        AFNotificationContactTemplate template = ContactTemplate;
                        // Setting a value equal to the contact template's stores null, so later
                        // template changes flow through. For example, a template value of 5
                        // minutes and a set of 5 minutes leaves no override.
                        if (template != null && template.EscalationTimeout == value)
                        {
                            _escalationTimeout = null;
                        }
                        else
                        {
                            _escalationTimeout = value;
                        }
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        public TimeSpan RetryInterval
        {
            get
            {
                // Inherits the same way as EscalationTimeout: with no override and a contact
                // template interval of 30 seconds, this returns 30 seconds.
                if (_retryInterval == null)
                {
                    if (IsDefinedByTemplate)
                    {
                        return SubscriberDefinedOnTemplate?.RetryInterval ?? default(TimeSpan);
                    }
                    return ContactTemplate?.RetryInterval ?? default(TimeSpan);
                }
                return (TimeSpan)_retryInterval;
            }
            set
            {
                if (RetryInterval != value)
                {
                    CheckIsDefinedOnTemplate(XML_RETRYINTERVAL_COL, false);
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        AFNotificationContactTemplate template = ContactTemplate;
                        // With a contact template at 30 seconds, setting 45 seconds stores 45;
                        // setting 30 seconds afterwards clears the field back to null.
                        if (template != null && template.RetryInterval == value)
                        {
                            _retryInterval = null;
                        }
                        else
                        {
                            _retryInterval = value;
                        }
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        public int MaximumRetries
        {
            get
            {
                // Null inherits from the template subscriber or the contact template, and gives 0
                // when neither exists.
                if (_maximumRetries == null)
                {
                    if (IsDefinedByTemplate)
                    {
                        return SubscriberDefinedOnTemplate?.MaximumRetries ?? 0;
                    }
                    return ContactTemplate?.MaximumRetries ?? 0;
                }
                return (int)_maximumRetries;
            }
            set
            {
                if (MaximumRetries != value)
                {
                    CheckIsDefinedOnTemplate(XML_MAXIMUMRETRIES_COL, false);
                    // Checked after the equality test, so -1 throws unless the current value is
                    // already -1.
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException(XML_MAXIMUMRETRIES_COL, value, Properties.Resources.ERR_GREATER_THAN_EQUAL_ZERO);
                    }
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        // Lifted comparison: with no contact template the left side is null and
                        // never equals value, so the value is stored as an override.
                        if (ContactTemplate?.MaximumRetries == value)
                        {
                            _maximumRetries = null;
                        }
                        else
                        {
                            _maximumRetries = value;
                        }
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// True when any local setting differs from the contact template, including the sibling
        /// position. For example, _order of 2 while contact template index 2 holds another contact
        /// counts as overridden.
        /// </summary>
        internal bool IsOverridden
        {
            get
            {
                // A template-defined subscriber is never reported as overridden, whatever its own
                // fields hold.
                if (IsDefinedByTemplate)
                {
                    return false;
                }
                // Any stored timing field counts, even one that now equals the inherited value
                // because the contact template changed later.
                if (_escalationTimeout != null)
                {
                    return true;
                }
                if (_maximumRetries != null)
                {
                    return true;
                }
                if (_retryInterval != null)
                {
                    return true;
                }
                // Reading ConfigString may create the delivery channel.
                if (ConfigString != ContactTemplate?.ConfigString)
                {
                    return true;
                }
                // Any option other than Default counts as an override.
                if (NotifyOption != AFNotifyOption.Default)
                {
                    return true;
                }
                if (_deliveryFormat != Guid.Empty)
                {
                    return true;
                }
                // The sibling check applies only when this subscriber has a parent subscriber with
                // a contact template; the siblings are that contact template's own contact
                // templates.
                AFNotificationContactTemplates siblings = Parent?.ContactTemplate?.NotificationContactTemplates;
                if (siblings != null)
                {
                    // The count test runs first, so the index never goes out of range; for
                    // example, _order 3 with three siblings counts as overridden.
                    if (_order >= siblings.Count || siblings[_order].ID != ContactTemplate?.ID)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Convenience overload that discards which level supplied the format.
        /// </summary>
        public AFDeliveryFormat GetDeliveryFormat()
        {
            AFObject source;
            return GetDeliveryFormat(out source);
        }

        /// <summary>
        /// Looks in the rule's formats, then the rule template's, then the system's. The format is
        /// returned only if its plug-in matches this subscriber's.
        /// </summary>
        private AFDeliveryFormat GetSubscriberDeliveryFormat()
        {
            if (_deliveryFormat != Guid.Empty)
            {
                // Looks up the stored format ID. A missing rule, or a miss in its formats, falls
                // through to the rule template and then to the system.
                AFDeliveryFormat format = NotificationRule?.DeliveryFormats[_deliveryFormat];
                if (format == null)
                {
                    format = NotificationRuleTemplate?.DeliveryFormats[_deliveryFormat] ?? this.PISystem?.DeliveryFormats[_deliveryFormat];
                }
                // A format found under the ID but built for another plug-in is ignored, as if no
                // override were set.
                if (format != null && DeliveryChannelPlugIn != null && (AFObject)format.DeliveryChannelPlugIn == (AFObject)DeliveryChannelPlugIn)
                {
                    return format;
                }
            }
            return null;
        }

        /// <summary>
        /// Fallback order is this subscriber, the rule default, the rule template default, then the
        /// system default. source reports which level supplied it, and it is null when there is no
        /// plug-in.
        /// </summary>
        public AFDeliveryFormat GetDeliveryFormat(out AFObject source)
        {
            AFPlugIn plugIn = DeliveryChannelPlugIn;
            AFDeliveryFormat format = null;
            source = null;
            // Without a plug-in no level is consulted, so both the format and source stay null.
            if (plugIn != null)
            {
                format = GetSubscriberDeliveryFormat();
                if (format != null)
                {
                    source = this;
                    return format;
                }
                if (NotificationRule != null)
                {
                    // Rule and rule template defaults are looked up by the plug-in, not by the
                    // stored format ID.
                    format = NotificationRule.DefaultDeliveryFormats[plugIn];
                    if (format != null)
                    {
                        source = NotificationRule;
                        return format;
                    }
                }
                if (NotificationRuleTemplate != null)
                {
                    format = NotificationRuleTemplate.DefaultDeliveryFormats[plugIn];
                    if (format != null)
                    {
                        source = NotificationRuleTemplate;
                        return format;
                    }
                }
                // source is set only when the system default exists; otherwise both results stay
                // null.
                format = this.PISystem?.DeliveryFormats.GetDefaultDeliveryFormat(plugIn);
                if (format != null)
                {
                    source = this.PISystem;
                }
                return format;
            }
            return format;
        }

        public AFDeliveryFormat DeliveryFormat
        {
            get
            {
                if (IsDefinedByTemplate)
                {
                    // Template-defined subscribers return the template's effective format,
                    // defaults included, while others return only their own override.
                    return SubscriberDefinedOnTemplate?.GetDeliveryFormat();
                }
                // Without a stored ID, a subscriber that is not template-defined reports no
                // format, even when a rule or system default applies.
                if (_deliveryFormat != Guid.Empty)
                {
                    return GetSubscriberDeliveryFormat();
                }
                return null;
            }
            set
            {
                // Runs before the equality test, unlike the other setters, so it applies even when
                // the value does not change.
                CheckIsDefinedOnTemplate(XML_DELIVERYFORMAT_COL, false);
                // Null maps to Guid.Empty, which clears the override.
                Guid formatID = value == null ? Guid.Empty : value.ID;
                if (_deliveryFormat != formatID)
                {
                    if (value != null)
                    {
                        // Checked with CheckNullOrDeleted before event collection starts and
                        // before the object is checked out.
                        AFObject.CheckNullOrDeleted(XML_DELIVERYFORMAT_COL, value);
                    }
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        if (value != null)
                        {
                            // A format built for another plug-in is rejected. This check comes
                            // after AutoCheckOut, so a rejected set still leaves the object
                            // checked out.
                            if ((DeliveryChannelPlugIn?.ID ?? Guid.Empty) != value.DeliveryChannelPlugIn.ID)
                            {
                                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DELIVERYCHANNEL_INCORRECT, XML_DELIVERYFORMAT_COL, FriendlyName(), value.DeliveryChannelPlugIn.Name, DeliveryChannelPlugIn?.Name));
                            }
                        }
                        _deliveryFormat = formatID;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Position among sibling subscribers; IsOverridden compares it with the contact template
        /// list.
        /// </summary>
        internal int Order
        {
            get { return _order; }
            set { _order = value; }
        }
		#endregion
	}
}
