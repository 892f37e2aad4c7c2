/*
 * Wraps the delivery formats of one notification rule or one notification rule template behind a
 * single adapter and hands them out as DeliveryFormat objects. Lookups come in three kinds:
 * explicit ones read the subscriber's own format or the context object's own
 * DefaultDeliveryFormats, inherited ones read the adapter's wider GetAllDefaultDeliveryFormats set
 * or the rule's template and PI system, and the combined ones try explicit first. Every AF format
 * handed out by a lookup passes through CreateFormat, which decides read-only from the collection
 * flag and from who owns the format. Changes are made on the AF objects through the adapter at
 * once, and Save has an empty body, so no step here writes them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AN;
using AN = OSIsoft.AN;

namespace OSIsoft.PINotifications.Formatting
{
    internal class DeliveryFormats : IDeliveryFormats
    {
        /// <summary>
        /// PI system used to resolve delivery channel plug-ins by ID or by name; it is taken from
        /// the rule or template given to the constructor.
        /// </summary>
        private readonly PISystem _piSystem;
        /// <summary>
        /// Chosen by the constructor; its concrete type also feeds the read-only rule in
        /// CreateFormat.
        /// </summary>
        private readonly INotificationFormatsAdapter _formatsAdapter;
        private readonly bool _readOnly;
        /// <summary>
        /// The rule or template itself; it is reported as the source of inherited formats and is
        /// used to reach the template and the PI system in GetInheritedDefaultDeliveryFormat.
        /// </summary>
        private readonly AFObject _contextAFObject;
        /// <summary>
        /// True only when built from a template, which makes GetInheritedDefaultDeliveryFormat skip
        /// the template lookup.
        /// </summary>
        private readonly bool _isTemplate; 

        public DeliveryFormats(AFNotificationRule notificationRule, bool readOnly = false)
        {
            _formatsAdapter = new NotificationRuleFormatsAdapter(notificationRule);
            _readOnly = readOnly;
            _piSystem = notificationRule.PISystem;
            _contextAFObject = notificationRule;
        }

        public DeliveryFormats(AFNotificationRuleTemplate notificationRuleTemplate, bool readOnly = false)
        {
            _contextAFObject = notificationRuleTemplate;
            _formatsAdapter = new NotificationRuleTemplateFormatsAdapter(notificationRuleTemplate);
            _readOnly = readOnly;
            _piSystem = notificationRuleTemplate.PISystem;
            _isTemplate = true;
        }

        /// <summary>
        /// The explicit format wins; only when the subscriber has none is the inherited default
        /// used, and the source reported by that lookup is discarded.
        /// </summary>
        public DeliveryFormat GetDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber)
        {
            var format = GetExplicitDeliveryFormatForSubscriber(subscriber);
            if (format == null)
            {
                AFObject inheritedFrom = null;
                format = GetInheritedDeliveryFormatForSubscriber(subscriber, out inheritedFrom);
            }
            return format;
        }

        public DeliveryFormat GetExplicitDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber)
        {
            return subscriber.DeliveryFormat != null ? CreateFormat(subscriber.DeliveryFormat) : null;
        }

        /// <summary>
        /// Returns null, with inheritedFrom null, when the subscriber has no delivery channel
        /// plug-in. Otherwise it first takes the last non-deleted format for that plug-in from the
        /// context object's own defaults and reports the context object as the source.
        /// </summary>
        public DeliveryFormat GetInheritedDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber,
            out AFObject inheritedFrom)
        {
            AFDeliveryFormat defaultForDeliveryChannelPlugin = null;
            inheritedFrom = null;
            if (subscriber.DeliveryChannelPlugIn != null)
            {
                defaultForDeliveryChannelPlugin = _formatsAdapter.DefaultDeliveryFormats.LastOrDefault(
                    f => f.DeliveryChannelPlugIn == subscriber.DeliveryChannelPlugIn && !f.IsDeleted);
                inheritedFrom = _contextAFObject;
                // Falls back to the wider default set indexed by plug-in, and the source becomes
                // that format's Owner, which may be a template or the PI system. If nothing is
                // found there, inheritedFrom stays the context object while the result is null.
                if (defaultForDeliveryChannelPlugin == null)
                {
                    defaultForDeliveryChannelPlugin = _formatsAdapter.GetAllDefaultDeliveryFormats()[subscriber.DeliveryChannelPlugIn];
                    if (defaultForDeliveryChannelPlugin != null)
                    {
                        inheritedFrom = defaultForDeliveryChannelPlugin.Owner;
                    }
                }
            }
            return CreateFormat(defaultForDeliveryChannelPlugin);
        }

        /// <summary>
        /// Matches by ID against every format the adapter lists. An unknown ID clears the
        /// subscriber's explicit format so inheritance applies, but only when the format's plug-in
        /// exists in the PI system; otherwise the subscriber is left as it was.
        /// </summary>
        public void SetDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber, DeliveryFormat format)
        {
            var afFormat = _formatsAdapter.GetAllDeliveryFormats().FirstOrDefault(fm => fm.ID == format.ID);
            if (afFormat == null)
            {
                var plugin = GetDeliveryChannelPlugin(format.DeliveryChannelPluginID);
                if (plugin != null)
                {
                    subscriber.DeliveryFormat = null;
                }
                return;
            }
            subscriber.DeliveryFormat = afFormat; 
        }

        /// <summary>
        /// Returns null for an unknown plug-in ID. SingleOrDefault throws InvalidOperationException
        /// if the wider default set holds two formats for the same plug-in.
        /// </summary>
        public DeliveryFormat GetDefaultDeliveryFormat(Guid deliveryChannelPluginGuid)
        {
            var plugin = GetDeliveryChannelPlugin(deliveryChannelPluginGuid);
            AFDeliveryFormat format = null;
            DeliveryFormat defaultForDeliveryChannelPlugin = null;
            if (plugin != null)
            {
                format = _formatsAdapter.GetAllDefaultDeliveryFormats().SingleOrDefault(f => f.DeliveryChannelPlugIn.ID == deliveryChannelPluginGuid);
                defaultForDeliveryChannelPlugin = CreateFormat(format);
            }
            return defaultForDeliveryChannelPlugin;
        }

        /// <summary>
        /// Same steps as GetDefaultDeliveryFormat but limited to the context object's own defaults,
        /// so a default that only comes from elsewhere yields null.
        /// </summary>
        public DeliveryFormat GetExplicitDefaultDeliveryFormat(Guid deliveryChannelPluginGuid)
        {
            var plugin = GetDeliveryChannelPlugin(deliveryChannelPluginGuid);
            AFDeliveryFormat format = null;
            DeliveryFormat defaultForDeliveryChannelPlugin = null;
            if (plugin != null)
            {
                format =
                    _formatsAdapter.DefaultDeliveryFormats.SingleOrDefault(
                        f => f.DeliveryChannelPlugIn.ID == deliveryChannelPluginGuid);
                defaultForDeliveryChannelPlugin = CreateFormat(format);
            }
            return defaultForDeliveryChannelPlugin;
        }

        /// <summary>
        /// For a rule with a template, the template's default for the plug-in is tried first and
        /// the template is reported as the source. If that finds nothing, or the context is a
        /// template or a rule without one, the PI system's formats are searched and the PI system
        /// is reported, even when that search also returns null.
        /// </summary>
        public DeliveryFormat GetInheritedDefaultDeliveryFormat(Guid deliveryChannelPluginGuid, out AFObject defaultFrom)
        {
            defaultFrom = null;
            AFDeliveryFormat value = null;
            if (!_isTemplate)
            {
                var notificationRule = _contextAFObject as AFNotificationRule;
                if (notificationRule != null && notificationRule.HasTemplate)
                {
                    value =
                        notificationRule.Template.DefaultDeliveryFormats.SingleOrDefault(
                            f => f.DeliveryChannelPlugIn.ID == deliveryChannelPluginGuid);
                    defaultFrom = notificationRule.Template;
                }
            }
            if (value == null)
            {
                value = _contextAFObject.PISystem.DeliveryFormats.SingleOrDefault(
                    f => f.DeliveryChannelPlugIn.ID == deliveryChannelPluginGuid && f.ID == deliveryChannelPluginGuid);
                defaultFrom = _contextAFObject.PISystem;
            }
            return CreateFormat(value);
        }

        public IReadOnlyList<DeliveryFormat> GetDeliveryFormatsForDeliveryChannel(Guid deliveryChannelPluginGuid)
        {
            var deliveryFormats = new List<DeliveryFormat>();

            AFPlugIn plugin = GetDeliveryChannelPlugin(deliveryChannelPluginGuid);
            if (plugin != null)
            {
                deliveryFormats = _formatsAdapter.GetAllDeliveryFormats(plugin).Select(format => CreateFormat(format)).ToList();
            }

            return deliveryFormats;
        }

        /// <summary>
        /// Passing true makes an unknown plug-in ID throw InvalidOperationException before anything
        /// is added. The result is built directly rather than through CreateFormat, so it is never
        /// read-only.
        /// </summary>
        public DeliveryFormat AddFormat(string name, Guid deliveryChannelPluginId)
        {
            var plugin = GetDeliveryChannelPlugin(deliveryChannelPluginId, true);
            var format = _formatsAdapter.DeliveryFormats.Add(name, plugin);

            return new DeliveryFormat(format);
        }

        /// <summary>
        /// The new AF format's name is the source name followed by the localized copy word and an
        /// asterisk. Properties are then copied key by key from the given DeliveryFormat, not from
        /// the stored AF format.
        /// </summary>
        public DeliveryFormat AddFormatCopy(DeliveryFormat format, string name = null)
        {
            var plugin = GetDeliveryChannelPlugin(format.DeliveryChannelPluginID, true);

            var afFormat = _formatsAdapter.DeliveryFormats.Add(string.Format("{0} - {1}*", format.Name, AN.LocalizedResources.N_Copy), plugin);

            foreach (var prop in format.Properties)
            {
                afFormat.Properties.Add(prop.Key, prop.Value);
            }

            return new DeliveryFormat(afFormat);
        }

        /// <summary>
        /// Removes by ID only; no other field of format is compared.
        /// </summary>
        public void RemoveFormat(DeliveryFormat format)
        {
            _formatsAdapter.DeliveryFormats.Remove(format.ID);
        }

        /// <summary>
        /// Adds the chosen format to the context object's own defaults unless it is already the
        /// effective default and an explicit entry for its plug-in already exists; choosing an
        /// inherited default again therefore turns it into an explicit one. formatId must match a
        /// known format, because its plug-in is read without a null check.
        /// </summary>
        public void SetDefaultDeliveryFormat(Guid formatId)
        {
            var newDefaultAFFormat = _formatsAdapter.GetAllDeliveryFormats().SingleOrDefault(f => f.ID == formatId);
            var toDelete = _formatsAdapter.DefaultDeliveryFormats.LastOrDefault(f => f.DeliveryChannelPlugIn == newDefaultAFFormat.DeliveryChannelPlugIn && !f.IsDeleted);
            var currentDefault = _formatsAdapter.GetAllDefaultDeliveryFormats().SingleOrDefault(f => f.DeliveryChannelPlugIn.ID == newDefaultAFFormat.DeliveryChannelPlugIn.ID);
            if (currentDefault != newDefaultAFFormat || toDelete == null)
            {
                _formatsAdapter.DefaultDeliveryFormats.Add(newDefaultAFFormat);
            }
        }

        /// <summary>
        /// The plug-in is looked up by channel name, and an unknown name does nothing; otherwise
        /// null is assigned for that plug-in in the context object's own defaults.
        /// </summary>
        public void ClearDefaultDeliveryFormat(string deliveryChannelName)
        {
            var plugin = _piSystem.DeliveryChannelPlugIns[deliveryChannelName];
            if (plugin != null)
            {
                _formatsAdapter.DefaultDeliveryFormats[plugin] = null;
            }
        }

        /// <summary>
        /// Fails when another format in the adapter's DeliveryFormats already has newName (compared
        /// with ==, so case matters) or when id is not found. Renaming a format to its current name
        /// succeeds, because its own ID is left out of the duplicate check.
        /// </summary>
        public bool RenameDeliveryFormat(Guid id, string newName)
        {
            if (!_formatsAdapter.DeliveryFormats.Any(f => f.ID != id && f.Name == newName))
            {
                var format = _formatsAdapter.DeliveryFormats[id];
                if (format != null)
                {
                    format.Name = newName;
                    return true;
                }
            }
            return false;
        }

        public void Save()
        {
        }

        /// <summary>
        /// Returns null for an unknown ID unless throwException is true; the methods that create
        /// formats pass true and get an error naming the ID and the PI system.
        /// </summary>
        private AFPlugIn GetDeliveryChannelPlugin(Guid deliveryChannelId, bool throwException = false)
        {
            var deliveryChannelPlugin = _piSystem.DeliveryChannelPlugIns[deliveryChannelId];
            if (deliveryChannelPlugin == null && throwException)
            {
                throw new InvalidOperationException(
                    string.Format("Plugin with id '{0}' does not exist for PI system '{1}'", deliveryChannelId, _piSystem.Name));
            }
            return deliveryChannelPlugin;
        }

        /// <summary>
        /// Null in, null out. Because &amp;&amp; binds tighter than ||, a format is read-only if
        /// the collection is, or, under a rule, if a template or the PI system owns it, or, under a
        /// template, if the PI system owns it. Example: a rule's collection with _readOnly false
        /// gives read-only for a template-owned format and editable for the rule's own format.
        /// </summary>
        private DeliveryFormat CreateFormat(AFDeliveryFormat format)
        {
            if (format != null)
            {
                bool isReadOnly = _readOnly ||
                                  _formatsAdapter is NotificationRuleFormatsAdapter &&
                                  ((format.Owner is AFNotificationRuleTemplate) || (format.Owner is PISystem))
                                  || _formatsAdapter is NotificationRuleTemplateFormatsAdapter && format.Owner is PISystem;

                return new DeliveryFormat(format, isReadOnly);
            }
            return null;
        }
    }
}
