using System;
using System.Collections.Generic;
using System.Collections;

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
using System.Linq;

namespace OSIsoft.AF.Notification
{
    /// <summary>
    /// Represents a notification rule subscriber.
    /// </summary>
    ///
    /// <remarks>
    /// A notification rule subscriber is a node in the notification rule subscriber tree. It can
    /// be a contact (a person or group of people to be notified) or a subscriber list. They are contained in a 
    /// <see cref="AFNotificationRuleSubscribers">collection</see>.
    /// </remarks>

    [Serializable]
    public sealed partial class AFNotificationRuleSubscriber : AFObject, IAFNamedObject
    {
        /// <summary>
        /// Position among siblings; IsOverridden compares it with the index of this contact
        /// template in the parent's contact template list.
        /// </summary>
        private int _order;
        /// <summary>
        /// Boxed TimeSpan. Null means inherit from the template subscriber or contact template;
        /// GetChanges sends null as -1.
        /// </summary>
        private object _escalationTimeout;  //NULL if undefined.
        /// <summary>
        /// Boxed int. Null means inherit; the setter stores null again when the value equals the
        /// contact template's, so only real overrides are kept.
        /// </summary>
        private object _maximumRetries;     //NULL if undefined.
        private object _retryInterval;      //NULL if undefined.
        private AFNotifyOption _notifyOption;
        private string _description;
        private string _configString;
        private System.Guid _contactTemplateID;  
        /// <summary>
        /// A non-empty value makes IsDefinedByTemplate true, which makes most properties read-only
        /// and read through to that template subscriber.
        /// </summary>
        private System.Guid _subscriberDefinedOnTemplateID;  //Empty allow_default. The Template this object defined on. 
        /// <summary>
        /// Guid of a delivery format. It is only honoured when that format's plug-in matches this
        /// subscriber's delivery channel plug-in.
        /// </summary>
        private System.Guid _deliveryFormat;  //Empty allow_default. System/database specified delivery format will be used. 
        private AFDeliveryChannel _deliveryChannel;
        private AFNotificationRuleSubscriber _subscriberDefinedOnTemplate;
        private AFNotificationRuleSubscribers _subscribers;
        private AFNotificationContactTemplate _contactTemplate;
        /// <summary>
        /// Guards DeliveryChannel's lazy creation so that a re-entrant call from plug-in creation
        /// returns null instead of recursing.
        /// </summary>
        private bool _isLoadingDeliveryChannel; //true if _deliveryChannel is being loaded right now. stop recursive loading.
        /// <summary>
        /// Used as an Interlocked flag (0 or 1), so only one ConfigString set runs against the
        /// channel at a time.
        /// </summary>
        private int _isSettingDeliveryChannelConfigString;
    #region Methods

        /// <summary>
        /// The object itself is the lock target, so any outside code locking this instance contends
        /// with delivery channel loading.
        /// </summary>
        private object LockObject { get { return this; } }  // LOCKING: for _deliveryChannel

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.NotificationRuleSubscriber; }
        }
        internal sealed override AFName StorageForName { get; set; }
        internal override bool StorageForIsDeleted { get; set; }                  // Error when deleted
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        private AFNotificationRuleSubscriber(AFCollection parentCollection, Guid id, string name, bool skipNameValidation) : base(parentCollection, id)
        {
            StorageForName = AFName.Create<AFNotificationRuleSubscriber>(this, name, skipNameValidation);
            CreateSubCollections();
        }

        /// <summary>
        /// Builds a subscriber from server data. Returns null when the header is of another kind or
        /// its contact template cannot be found in the PI system.
        /// </summary>
        internal static AFNotificationRuleSubscriber Create(AFCollection parentCollection, OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            OSIsoft.AF.Service.dcNotificationRuleSubscriber myheader = header as OSIsoft.AF.Service.dcNotificationRuleSubscriber;
            if (myheader == null)
            {
                return null;
            }
            AFNotificationContactTemplate template = parentCollection.PISystem?.NotificationContactTemplates[myheader.ContactTemplateID];
            if (template == null)
            {
                return null;
            }
            // Name is passed as null, so the name comes from the contact template.
            AFNotificationRuleSubscriber obj = new AFNotificationRuleSubscriber(parentCollection, myheader.ID, null, template);
            // Database and PISystem are copied from the parent collection so that UpdateData can
            // resolve templates.
            if (obj.Database == null) { obj.MyDatabase = parentCollection.MyDatabase; }
            if (obj.PISystem == null) { obj.PISystem = parentCollection.PISystem; }
            if (parentCollection != null) { obj.MyParentCollection = parentCollection; }
            // Loads with events off and inLoad on, so no change events are raised during
            // construction.
            obj.UpdateData(data, header, false, true);
            return obj;
        }

        // create from another
        internal AFNotificationRuleSubscriber(AFNotificationRuleSubscribers parentCollection, AFNotificationRuleSubscriber templateSubscriber)
            : base(parentCollection, templateSubscriber.ID)
        {
            // This copy shares the template subscriber's ID, and its name is not validated again.
            StorageForName = AFName.Create(templateSubscriber.Name);  //We do quick checking, only check once on Templates created.
            _subscriberDefinedOnTemplate = templateSubscriber;
            _subscriberDefinedOnTemplateID = templateSubscriber.ID;
            CreateSubCollections();
            CreateSubscribers(templateSubscriber, false);
        }

        /// <summary>
        /// Mirrors the template subscriber's children as template-defined copies. When refresh is
        /// true, existing children are cleared first.
        /// </summary>
        internal void CreateSubscribers(AFNotificationRuleSubscriber templateSubscriber, bool refresh)
        {
            if (refresh)
            {
                _subscribers.ClearItems(true);
            }
            System.Collections.Generic.IEnumerator<AFNotificationRuleSubscriber> en = templateSubscriber.Subscribers.GetEnumerator(false, true);
            while (en.MoveNext())
            {
                AFNotificationRuleSubscriber child = en.Current;
                _subscribers.AddItemInternal(new AFNotificationRuleSubscriber(_subscribers, child),
                    AFCollectionMode.InLoad | AFCollectionMode.Loaded);
            }
        }

        /// <summary>
        /// Constructs a new <see cref="AFNotificationRuleSubscriber"/>, using the specified rule subscriber collection 
        /// and contact template. 
        /// </summary>
        /// <param name="parentCollection">The rule subscriber collection to which this object belongs.</param>
        /// <param name="template">
        /// The <see cref="AFNotificationContactTemplate"/> upon which this rule subscriber depends,
        /// and from which it obtains it delivery channel, configuration string and initial settings.
        /// </param>
        /// <param name="addChildren">Indicates whether to recursively add subscribers from templates.</param>
        /// <exception cref="System.InvalidOperationException">template is an individual contact without a delivery channel plug-in.</exception>
        internal AFNotificationRuleSubscriber(AFNotificationRuleSubscribers parentCollection, AFNotificationContactTemplate template, bool addChildren = true)
            : this(parentCollection, OSIsoft.AF.Support.AFGuid.GenerateNotificationRuleSubscriberID(parentCollection, template), template.Name, skipNameValidation: true)
        {
            // An individual contact needs a plug-in to deliver through. Groups and escalations do
            // not, because their children deliver instead.
            if (template.ContactType == AFNotificationContactType.Individual && template.DeliveryChannelPlugIn == null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DELIVERYCHANNEL_NOT_DEFINE, "ContactTemplate", this.FriendlyName()));
            }
            _contactTemplate = template;
            _contactTemplateID = template.ID;
            if (addChildren)
            {
                AddChildSubscribers(template);
            }
        }

        private void AddChildSubscribers(AFNotificationContactTemplate template)
        {
            if (template.ContactType != AFNotificationContactType.Individual)
            {
                AFCollectionMode addMode = AFCollectionMode.InLoad;
                // StartLoadInProgress returning false means this template is already being
                // expanded, which stops cyclic contact template trees from recursing forever.
                if (template.StartLoadInProgress())
                {
                    try
                    {
                        foreach (AFNotificationContactTemplate child in template.NotificationContactTemplates)
                        {
                            // Recurses through the whole contact template tree, one subscriber per
                            // nested contact template.
                            AFNotificationRuleSubscriber childSub = new AFNotificationRuleSubscriber(_subscribers, child, addChildren: true);
                            _subscribers.AddItemInternal(childSub, addMode);
                        }
                    }
                    finally
                    {
                        // Always releases the load flag, even if adding a child throws.
                        template.FinishLoadInProgress();
                    }
                }
            }
        }

        /// <summary>
        /// Used internally to create <see cref="AFNotificationRuleSubscriber"/> objects from Remoting calls.
        /// </summary>
        internal AFNotificationRuleSubscriber(AFCollection parentCollection, Guid id, AFNotificationRuleSubscriber templateSubscriber, AFNotificationContactTemplate contactTemplate)
            : this(parentCollection, id, (templateSubscriber?.Name ?? contactTemplate.Name), true)
        {
            _contactTemplate = contactTemplate;
            _contactTemplateID = contactTemplate.ID;

            if (templateSubscriber != null)
            {
                _subscriberDefinedOnTemplateID = templateSubscriber.ID;
                _subscriberDefinedOnTemplate = templateSubscriber;
            }
        }

        private void CreateSubCollections()
        {
            if (_subscribers == null)
            {
                _subscribers = new AFNotificationRuleSubscribers(this);
            }
        }
    #endregion
    }
}
