/*
 * Exports a notification rule subscriber and its child subscribers to XML or CSV, and imports them
 * back. ExportBuildList gathers the contact template and the child subscribers, ExportCore writes
 * only the settings that are set unless default values are requested, and ExportChildren recurses.
 * ImportNodeUpdate applies imported values through the public properties and reports problems
 * through RaiseProgressEvent. When a delivery format path cannot be found yet, it queues a
 * deferred change that ImportDeferred retries later. Column names come from the XML or CSV
 * constants, and in CSV the template column is renamed for subscribers that belong to a rule
 * template.
 */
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

namespace OSIsoft.AF.Notification
{
    public sealed partial class AFNotificationRuleSubscriber : AFObject, IAFNamedObject
    {
        /// <summary>
        /// Adds this subscriber to the export list once, and only when all references or peers are
        /// requested. Its contact template is added as top-level only, and children join only if
        /// they are overridden or default values are exported. With topLevelOnly, the base class is
        /// skipped and false is returned.
        /// </summary>
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            // Add to a list of objects to be exported
            if (!exportInfo.ExportListContains(this) && (exportInfo.AllReferences || includePeers))
            {
                if (ContactTemplate != null)
                {
                    ContactTemplate.ExportBuildList(exportInfo, false, true);
                }
                // Add child subscribers to export list
                foreach (AFNotificationRuleSubscriber subscriber in Subscribers)
                {
                    // Children that only mirror their contact template are skipped unless default
                    // values are wanted.
                    if (subscriber.IsOverridden || exportInfo.DefaultValues)
                    {
                        subscriber.ExportBuildList(exportInfo, true, topLevelOnly);
                    }
                }
            }

            if (topLevelOnly)
            {
                return false;
            }
            return base.ExportBuildList(exportInfo, includePeers, topLevelOnly);
        }

        /// <summary>
        /// Called to export to the exportInfo.Writer object.
        /// </summary>
        /// <remarks>
        /// This is not called if exportInfo.NoAFObjects is set. Use exportInfo.ExportCoreOverride if you want
        /// to be called in that state. Consider using ExportChildren if handling the children yourself.
        /// </remarks>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);
            // When dv is set, every column is written, including empty or default values.
            bool dv = exportInfo.DefaultValues;

            string descriptionColName = XML_DESCRIPTION_COL;
            string templateColName = GetTemplateColumnName(exportInfo?.UseCSV ?? false);
            string retryIntervalColName = XML_RETRYINTERVAL_COL;
            string escalationTimeoutColName = XML_ESCALATIONTIMEOUT_COL;
            string maxRetriesColName = XML_MAXIMUMRETRIES_COL;
            string notifyOptionColName = XML_NOTIFYOPTION_COL;
            string configStringColName = XML_CONFIGSTRING_COL;
            string deliveryFormatColName = XML_DELIVERYFORMAT_COL;
            // CSV uses the prefixed names; for example, RetryInterval becomes
            // SubscriberRetryInterval. The description column keeps its XML name in both formats.
            if (exportInfo.UseCSV)
            {
                retryIntervalColName = CSV_RETRYINTERVAL_COL;
                escalationTimeoutColName = CSV_ESCALATIONTIMEOUT_COL;
                maxRetriesColName = CSV_MAXIMUMRETRIES_COL;
                notifyOptionColName = CSV_NOTIFYOPTION_COL;
                configStringColName = CSV_CONFIGSTRING_COL;
                deliveryFormatColName = CSV_DELIVERYFORMAT_COL;
            }
            // Description is written only for subscribers not defined by a template, unless
            // default values are requested.
            if ((!IsDefinedByTemplate && !string.IsNullOrEmpty(Description)) || dv)
            {
                exportInfo.ExportStringValue(descriptionColName, Description);
            }
            if (ContactTemplate != null)
            {
                exportInfo.ExportStringValue(templateColName, ContactTemplate.Name);
            }
            else if (dv)
            {
                exportInfo.ExportStringValue(templateColName, string.Empty);
            }

            // Timing values are written in seconds, and only when set locally and positive. For
            // example, a 90-second retry interval is written as 90, while an unset interval is
            // skipped unless dv forces the property value out.
            if (((_retryInterval != null) && (RetryInterval.Ticks > 0)) || dv)
            {
                exportInfo.WriteElementDouble(retryIntervalColName, RetryInterval.TotalSeconds);
            }
            if (((_escalationTimeout != null) && (EscalationTimeout.Ticks > 0)) || dv)
            {
                exportInfo.WriteElementDouble(escalationTimeoutColName, EscalationTimeout.TotalSeconds);
            }
            if (((_maximumRetries != null) && (MaximumRetries > 0)) || dv)
            {
                exportInfo.WriteElementInteger(maxRetriesColName, MaximumRetries);
            }
            // NotifyOption is written by enum name, which import parses back without regard to
            // case.
            if ((NotifyOption != AFNotifyOption.Default) || dv)
            {
                exportInfo.ExportStringValue(notifyOptionColName, NotifyOption.ToString());
            }
            if (!string.IsNullOrEmpty(ConfigString) || dv)
            {
                exportInfo.ExportStringValue(configStringColName, ConfigString);
            }
            // The delivery format is written as a path relative to Database, and import resolves
            // the same path with FindObject.
            var format = GetSubscriberDeliveryFormat();
            if (format != null)
            {
                exportInfo.ExportStringValue(deliveryFormatColName, format.GetPath(Database));
            }
            else if (dv)
            {
                exportInfo.ExportStringValue(deliveryFormatColName, string.Empty);
            }

            // Each CSV row also carries the parent's path and ID. The parent is the parent
            // subscriber if there is one, otherwise the owning rule, otherwise the rule template.
            // The row is closed by ExportFinishCurrentLine.
            if (exportInfo.UseCSV)
            {
                Guid parentUniqueID = Guid.Empty;
                string parent = string.Empty;
                if (this.Parent != null)
                {
                    parent = this.Parent.FullPathName(AFEncodeType.Name, Database);
                    parentUniqueID = this.Parent.ID;
                }
                else if (this.NotificationRule != null)
                {
                    parent = this.NotificationRule.FullPathName(AFEncodeType.Name, Database);
                    parentUniqueID = this.NotificationRule.ID;
                }
                else if (this.NotificationRuleTemplate != null)
                {
                    parent = this.NotificationRuleTemplate.FullPathName(AFEncodeType.Name, Database);
                    parentUniqueID = this.NotificationRuleTemplate.ID;
                }
                if (!string.IsNullOrEmpty(parent))
                {
                    exportInfo.ExportStringValue(CSV_PARENT_COL, parent);
                }
                if (parentUniqueID != Guid.Empty)
                {
                    exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, System.Xml.XmlConvert.ToString(parentUniqueID));
                }
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        /// <summary>
        /// Called to export this object's children to the writer in exportInfo.
        /// </summary>
        /// <remarks>
        /// This is not called if exportInfo.NoAFObjects is set. Use exportInfo.ExportCoreOverride if you want
        /// to be called in that state. 
        /// </remarks>
        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            // Children are exported only when references are allowed, and for CSV only when the
            // subscriber type is among the types being exported.
            if (!exportInfo.NoReferences)
            {
                if (exportInfo.UseXML || (exportInfo.UseCSV && exportInfo.IsExportingType(typeof(AFNotificationRuleSubscriber))))
                {
                    foreach (AFNotificationRuleSubscriber child in Subscribers)
                    {
                        child.Export(exportInfo);
                    }
                }
            }
        }

        // Called to update this object from an imported node
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, System.Collections.IDictionary nodeValues)
        {
            // Catchable exceptions are passed to RaiseProgressEvent and all others are rethrown.
            // Wherever RaiseProgressEvent returns true, the method returns at once and skips the
            // remaining columns.
            try
            {
                string templateColName = GetTemplateColumnName(importInfo?.UseCSV ?? false);
                string retryIntervalColName = XML_RETRYINTERVAL_COL;
                string escalationTimeoutColName = XML_ESCALATIONTIMEOUT_COL;
                string legacyMaxRetriesColName = XML_LEGACY_MAXIMUMRETRIES_COL;
                string maxRetriesColName = XML_MAXIMUMRETRIES_COL;
                string notifyOptionColName = XML_NOTIFYOPTION_COL;
                string configStringColName = XML_CONFIGSTRING_COL;
                string deliveryFormatColName = XML_DELIVERYFORMAT_COL;
                if (importInfo.UseCSV)
                {
                    retryIntervalColName = CSV_RETRYINTERVAL_COL;
                    escalationTimeoutColName = CSV_ESCALATIONTIMEOUT_COL;
                    legacyMaxRetriesColName = CSV_LEGACY_MAXIMUMRETRIES_COL;
                    maxRetriesColName = CSV_MAXIMUMRETRIES_COL;
                    notifyOptionColName = CSV_NOTIFYOPTION_COL;
                    configStringColName = CSV_CONFIGSTRING_COL;
                    deliveryFormatColName = CSV_DELIVERYFORMAT_COL;
                }

                base.ImportNodeUpdate(importInfo, newName, nodeValues);
                // Name is set from the node after the base update.
                Name = newName;

                string val;
                // Description uses the XML column name in both formats. An empty string clears it,
                // and a missing column leaves it unchanged.
                val = nodeValues[XML_DESCRIPTION_COL] as string;
                if (val != null) { Description = val; }

                // The template column cannot change the contact template. A name that is not
                // found, or that names a different template, is reported as an error. An
                // explicitly empty value is an error only when a contact template exists.
                val = nodeValues[templateColName] as string;
                if (!string.IsNullOrEmpty(val))
                {
                    AFNotificationContactTemplate t = this.PISystem.NotificationContactTemplates[val];
                    if (t == null)
                    {
                        System.Exception e = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND, val, this.FriendlyName()));
                        if (importInfo.RaiseProgressEvent(this, e, true))
                        {
                            return;
                        }
                    }
                    if (ContactTemplate != t)
                    {
                        System.Exception e = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_NOTIFICATION_TEMPLATE_CANNOT_BE_MODIFIED, this.Name));
                        if (importInfo.RaiseProgressEvent(this, e, true))
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if ((val != null) && (val.Length == 0))
                    {
                        if (ContactTemplate != null)
                        {
                            System.Exception e = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_NOTIFICATION_TEMPLATE_CANNOT_BE_MODIFIED, this.Name));
                            if (importInfo.RaiseProgressEvent(this, e, true))
                            {
                                return;
                            }
                        }
                    }
                }

                // Timing columns are read as seconds; for example, "120" sets a two-minute
                // interval.
                val = nodeValues[retryIntervalColName] as string;
                if (val != null)
                {
                    RetryInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(val));
                }

                val = nodeValues[escalationTimeoutColName] as string;
                if (val != null)
                {
                    EscalationTimeout = TimeSpan.FromSeconds(importInfo.ReadDouble(val));
                }

                // When both spellings are present, the current column name wins.
                val = nodeValues[maxRetriesColName] as string;
                if (val == null)        // Check for old CSV file with incorrect maximum retries spelling
                {
                    val = nodeValues[legacyMaxRetriesColName] as string;
                }
                if (val != null)
                {
                    MaximumRetries = importInfo.ReadInteger(val);
                }

                val = nodeValues[notifyOptionColName] as string;
                if (val != null)
                {
                    try
                    {
                        // The parse ignores case. An unknown name raises ArgumentException, which
                        // is rewrapped with the value, the subscriber name and the owner's name in
                        // the message.
                        NotifyOption = (AFNotifyOption)Enum.Parse(typeof(AFNotifyOption), val, true);
                    }
                    catch (Exception e)
                    {
                        if (e is ArgumentException)
                        {
                            e = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_NOTIFY_OPTION_ENUM_NOT_RECOGNIZED, val, Name, FindParentObject().FriendlyName()), e);
                        }
                        if (importInfo.RaiseProgressEvent(this, e, true))
                        {
                            return;
                        }
                    }
                }

                // The config string is imported only when a delivery channel plug-in is present.
                if (DeliveryChannelPlugIn != null)
                {
                    val = nodeValues[configStringColName] as string;
                    if (val != null)
                    {
                        ConfigString = val;
                    }
                }

                // A delivery format path that does not resolve yet is queued as a deferred change,
                // together with the current reader position. The array holds this object, the
                // message, the column name and the path, and ImportDeferred reads indices 2 and 3.
                val = nodeValues[deliveryFormatColName] as string;
                if (!string.IsNullOrEmpty(val))
                {
                    AFDeliveryFormat df = (AFDeliveryFormat)FindObject(val, Database);
                    if (df != null)
                    {
                        DeliveryFormat = df;
                    }
                    else
                    {
                        string errorString = AFSupport.FormatString(Properties.Resources.ERR_OBJECT_PATH_NOT_FOUND, val, this.FriendlyName());
                        AFDeferredChange dc = new AFDeferredChange(new object[] { this, errorString, CSV_DELIVERYFORMAT_COL, val }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                        importInfo.AddDeferredChange(dc);
                    }
                }
                else if (val != null && val.Length == 0 && !IsDefinedByTemplate)
                {
                    // An explicitly empty column clears the format, but not on template-defined
                    // subscribers.
                    DeliveryFormat = null;
                }
            }
            catch (Exception e)
            {
                if (AFImportInfo.IsCatchableException(e))
                {
                    if (importInfo.RaiseProgressEvent(this, e, true))
                    {
                        return;
                    }
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Retries a queued delivery format lookup. It returns true only when the path now resolves
        /// and the format has been set, and returns false for any other property name.
        /// </summary>
        internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChanges)
        {
            string propertyName = deferredChanges[2] as string;
            string value = deferredChanges[3] as string;

            if (propertyName == XML_DELIVERYFORMAT_COL || propertyName == CSV_DELIVERYFORMAT_COL)
            {
                AFDeliveryFormat df = (AFDeliveryFormat)FindObject(value, Database);
                if (df == null)     // If still not found,
                {
                    return false;   // return false, dependency not resolved, no change made
                }
                DeliveryFormat = df;
                return true;        // return true, the dependency was resolved
            }
            return false;
        }

        /// <summary>
        /// Called to import a new item with command nodeName (for CSV, this will have been processed by the parent objects ImportCSV).
        /// </summary>
        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            // Only child subscribers are handled here. The contact template named in the template
            // column must already exist; otherwise an error is raised and nothing is added. The
            // new child is added in load mode before ImportNodeUpdate applies its columns.
            string templateColName = GetTemplateColumnName(importInfo?.UseCSV ?? false);
            if (identity == AFIdentity.NotificationRuleSubscriber)
            {
                AFNotificationContactTemplate template = null;                
                string val = nodeValues[templateColName] as string;
                if (!string.IsNullOrEmpty(val))
                {                
                    template = this.PISystem.NotificationContactTemplates[val];
                }
                if (template == null)
                {                    
                    System.Exception e = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND_CANNOT_ADD, val, childName, FriendlyName()));
                    importInfo.RaiseProgressEvent(this, e, true);
                    return null;
                }

                // The child takes its name from the contact template, and the constructor creates
                // its own children from the template's children.
                AFNotificationRuleSubscriber childSub = new AFNotificationRuleSubscriber(Subscribers, template);
                Subscribers.AddItemInternal(childSub, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
                if (childSub != null)
                {
                    childSub.ImportNodeUpdate(importInfo, childSub.Name, nodeValues);
                }
                return childSub;
            }
            return null;
        }

        internal override void ImportRemove(AFImportInfo importInfo, AFObject item)
        {
            // Child subscribers are removed from Subscribers, and any other item is passed to the
            // base class.
            if (item.Identity == AFIdentity.NotificationRuleSubscriber)
            {
                Subscribers.Remove(item as AF.Notification.AFNotificationRuleSubscriber);
            }
            else
            {
                base.ImportRemove(importInfo, item);
            }
        }

        /// <summary>
        /// In CSV, a subscriber whose collection belongs to a rule template uses the BaseTemplate
        /// column. Every other case uses the Template column.
        /// </summary>
        private string GetTemplateColumnName(bool useCSV = false)
        {
            // We need the column name to specify if this subscriber is being created for a template or a notification
            bool subscriberIsForTemplate = MyParentCollection?.ParentObject is AF.Notification.AFNotificationRuleTemplate;
            return GetTemplateColumnName(useCSV, subscriberIsForTemplate);
        }

        private static string GetTemplateColumnName(bool useCSV, bool subscriberIsForTemplate)
        {
            string templateColName = CSV_TEMPLATE_COL;
            // Only use BaseTemplate for a template exported to CSV
            if (useCSV && subscriberIsForTemplate)
            {
                templateColName = "BaseTemplate";
            }
            return templateColName;
        }

        /// <summary>
        /// Called by the remote service to make sure that the supporting objects are transfered to the remoting side.
        /// </summary>
        internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
        {
            // Adds the contact template, then recurses only into child subscribers that are
            // already loaded.
            changesList.AddReferenceIfNew(ContactTemplate);
            var en = Subscribers.GetLoadedObjectsEnumerator(); //internal, ok to use enum.
            while (en.MoveNext())
            {
                en.Current.RemoteAddReferencedObjects(changesList);
            }
        }

    }
}
