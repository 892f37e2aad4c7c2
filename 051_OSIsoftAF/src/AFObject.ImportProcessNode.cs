using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Threading;
using System.Xml;
using OSIsoft.AF.Data;
using System.ServiceModel.Configuration;
using System.Xml.XPath;
using System.Security.AccessControl;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using System.Windows.Markup;
using System.Collections.Concurrent;
using System.Data;

namespace OSIsoft.AF
{
    #region AFObject Class
    /// <summary>
    /// Represents a branch object implemented by AF
    /// </summary>
    public abstract partial class AFObject : IComparable<AFObject>, IComparable, IEquatable<AFObject>, ISerializable, IPIPersist
    {
        #region Import Helpers

        /// <summary>
        /// Process XML import node value into appropriate action and parameter(s)
        /// </summary>
        /// <param name="importInfo">The import info object.</param>
        /// <param name="nodeValues">The node values.</param>
        /// <param name="topLevel">if set to <c>true</c> [top level].</param>
        /// <param name="index">The index.</param>
        /// <param name="isNew">if set to <c>true</c> [is new].</param>
        /// <param name="thisIsImmediateParent">if set to <c>true</c> [this is immediate parent].</param>
        /// <param name="childIsNew">if set to <c>true</c> [child is new].</param>
        /// <returns>
        /// a new AFObject on success, else null
        /// </returns>
        internal AFObject ImportProcessNode(AFImportInfo importInfo, IDictionary nodeValues, bool topLevel, int index, bool isNew, bool thisIsImmediateParent, out bool childIsNew)
        {
            // Null means the node is skipped, or was deleted or removed.
            AFObject thisObject = null;
            AFProgressStatus progressStatus = AFProgressStatus.InProgress;
            AFProgressEventArgs progressArgs = null;
            childIsNew = false;
            StringDictionary columnDictionary = null;
            if (importInfo.UseCSV == true)
                columnDictionary = CsvColumnDictionary;

            string elementName = nodeValues[AFCsvColumn.GetColumnName(columnDictionary, XML_IDENTITY_COL)] as string;
            AFIdentity childIdentity = IdentityFromImportName(elementName);

            string elementID = nodeValues[AFCsvColumn.GetColumnName(columnDictionary, XML_ID_COL)] as string;
            Guid childID;
            if (String.IsNullOrEmpty(elementID))
                childID = Guid.Empty;
            else
            {
                try
                {
                    // XmlConvert.ToGuid throws FormatException for text that is not a GUID.
                    childID = XmlConvert.ToGuid(elementID);
                }
                catch (Exception)
                {
                    // In CSV, ID may not be a Guid for SecurityIdentity (mapping) or SecurityMapping objects, just use Guid.Empty
                    if (importInfo.UseCSV == true)
                    {
                        if (childIdentity == AFIdentity.SecurityIdentity || childIdentity == AFIdentity.SecurityMapping)
                            childID = Guid.Empty;
                        else
                            throw;
                    }
                    else
                        throw;
                }
            }

            // SetUniqueIDDisabled is set to true when the given Id of the exported object cannot be set to the imported object because the given id is already in use.
            // SetUniqueID is disabled so that the imported object can be imported with an id that is not already in use.
            bool setUniqueID = importInfo.AllowCreate && importInfo.AutoCheckIn && importInfo.PreserveUniqueIDs && childID != Guid.Empty;
            // A top-level identity starts a fresh object tree, so a collision recorded for the
            // previous tree must not suppress preserved IDs here.
            if (IdentityIsTopLevel(childIdentity))
                importInfo.SetUniqueIDDisabled = false;
            // Check if SetUniqueIDDisabled for each child object import.
            // If a child cannot be set to the given ID, skip setting the IDs for the remaining child objects.
            else if (importInfo.SetUniqueIDDisabled)
                setUniqueID = false;

            string currentName = nodeValues["Name"] as string;
            string newName = nodeValues[CSV_NEW_NAME_COL] as string;

            // Check if it is a reference to an object to be imported, if so return the proper AFObject reference
            if (importInfo.UseCSV == true && childIdentity != default(AFIdentity) && elementName.EndsWith(CSV_REFERENCE, StringComparison.OrdinalIgnoreCase))
            {
                // CSV only supports a reference off the current object, no path for items in the same database
                return ImportReference(importInfo, elementName, nodeValues, false);
            }

            // NextOperation is consumed and cleared here, so a delete or remove marker applies to
            // exactly one node and cannot leak into the next sibling.
            string nextOperation = importInfo.NextOperation;
            importInfo.NextOperation = null;
            bool deleteProperty = false;
            bool removeProperty = false;

            bool deleteOperation = !String.IsNullOrEmpty(nextOperation) && String.Equals(nextOperation, XML_OPERATION_DELETE, StringComparison.OrdinalIgnoreCase);
            bool removeOperation = !String.IsNullOrEmpty(nextOperation) && String.Equals(nextOperation, XML_OPERATION_REMOVE, StringComparison.OrdinalIgnoreCase);

            AFModel thisModel = this as AFModel;

            // Special logic for the ExtendedProperty, makes use of a similar name but not the same as the most commonly supported property bag
            // ExtendedProperty is Child AFObject and PropertyBag is Attribute
            if (childIdentity == default(AFIdentity) && elementName.EndsWith("ExtendedProperty", StringComparison.OrdinalIgnoreCase))
            {
                thisObject = FindChildExtendedProperty(currentName, childID, false);
            }
            // Special logic for overriding the parent mapping of Annotations
            else if (childIdentity == AFIdentity.Annotation)
            {
                thisObject = null;
            }
            else if (childIdentity == default(AFIdentity))
            {
                return null;
            }

            // Do nothing if the import is for an Analysis rule, the object will be created by tying the output attributes back to the analysis
            else if (childIdentity == AFIdentity.Result || childIdentity == AFIdentity.Adjustment)
            {
                thisObject = null;
            }
            // Special logic for specifying Analysis in the correct container when it is being applied to the database
            else if (childIdentity == AFIdentity.Analysis && thisModel != null && importInfo.IsAF1Schema == true)
            {
                currentName = MyName + "::" + currentName;
                thisObject = MyDatabase.FindChildObject(childIdentity, currentName, childID, false, false, null);
            }
            else if (childIdentity == AFIdentity.Analysis && thisModel != null && currentName.Contains("::") && !currentName.StartsWith(MyName + "::", StringComparison.OrdinalIgnoreCase))
            {
                int splitIndex = currentName.IndexOf("::", StringComparison.Ordinal);
                currentName = MyName + "::" + currentName.Substring(splitIndex + 2);
                thisObject = FindChildObject(childIdentity, currentName, Guid.Empty, false, false, null);
            }
            else if (importInfo.AllowUpdate == true && childIdentity == AFIdentity.TimeRule && Identity == AFIdentity.Analysis)
            {
                // TimeRule now supports an AnalysisRule.  
                AFAnalysis parentAnalysis = this as AFAnalysis;
                AFPlugIn timeRulePlugin = parentAnalysis.TimeRulePlugIn;
                if (timeRulePlugin != null)
                {
                    string timeRuleName = nodeValues[nameof(AFPlugIn)] as string;
                    // When the plug-in name differs, the old TimeRule is cleared so a new one is
                    // built from the node.
                    if (!String.Equals(timeRulePlugin.Name, timeRuleName, StringComparison.OrdinalIgnoreCase))
                    {
                        // We are trying to update a TimeRule with what appears to be a different object
                        // In order to do this we must first remove, then restore the TimeRule object
                        parentAnalysis.TimeRulePlugIn = null;
                        thisObject = null;
                    }
                }
            }
            else if (importInfo.AllowUpdate == true && childIdentity == AFIdentity.TimeRule && Identity == AFIdentity.AnalysisTemplate)
            {
                // TimeRule now supports an AnalysisRule.  
                AFAnalysisTemplate parentAnalysis = this as AFAnalysisTemplate;
                AFPlugIn timeRulePlugin = parentAnalysis.TimeRulePlugIn;
                if (timeRulePlugin != null)
                {
                    string timeRuleName = nodeValues[nameof(AFPlugIn)] as string;
                    if (!String.Equals(timeRulePlugin.Name, timeRuleName, StringComparison.OrdinalIgnoreCase))
                    {
                        // We are trying to update a TimeRule with what appears to be a different object
                        // In order to do this we must first remove, then restore the TimeRule object
                        parentAnalysis.TimeRulePlugIn = null;
                        thisObject = null;
                    }
                }
            }
            else if (importInfo.AllowUpdate == true && childIdentity == AFIdentity.AnalysisRule && Identity == AFIdentity.Analysis)
            {
                AFAnalysis parentAnalysis = this as AFAnalysis;
                AFPlugIn analysisRulePlugin = parentAnalysis.AnalysisRulePlugIn;
                if (analysisRulePlugin != null)
                {
                    string analysisRuleName = nodeValues[nameof(AFPlugIn)] as string;
                    // When the plug-in name differs, the old AnalysisRule is cleared and
                    // recreated.
                    if (!String.Equals(analysisRulePlugin.Name, analysisRuleName, StringComparison.OrdinalIgnoreCase))
                    {
                        // We are trying to update an AnalysisRule with what appears to be a different object
                        // In order to do this we must first remove, then restore the AnalysisRule object
                        parentAnalysis.AnalysisRulePlugIn = null;
                        thisObject = null;
                    }
                }
            }
            else if (importInfo.AllowUpdate == true && childIdentity == AFIdentity.AnalysisRule && Identity == AFIdentity.AnalysisTemplate)
            {
                AFAnalysisTemplate parentAnalysis = this as AFAnalysisTemplate;
                AFPlugIn analysisRulePlugin = parentAnalysis.AnalysisRulePlugIn;
                if (analysisRulePlugin != null)
                {
                    string analysisRuleName = nodeValues[nameof(AFPlugIn)] as string;
                    if (!String.Equals(analysisRulePlugin.Name, analysisRuleName, StringComparison.OrdinalIgnoreCase))
                    {
                        // We are trying to update an AnalysisRule with what appears to be a different object
                        // In order to do this we must first remove, then restore the AnalysisRule object
                        parentAnalysis.AnalysisRulePlugIn = null;
                        thisObject = null;
                    }
                }
            }
            else if (importInfo.UseXML == true && importInfo.AllowUpdate == true && index >= 0 && childIdentity == AFIdentity.AnalysisRule && Identity == AFIdentity.AnalysisRule)
            {
                AFAnalysisRule parent = this as AFAnalysisRule;
                if (parent != null)
                {
                    // For XML, sub-rules are matched by position; an index past the end means a
                    // new rule.
                    if (index < parent.AnalysisRules.Count)
                    {
                        // For XML removal of an analysis rule should also remove all child analysis rules of that object.
                        thisObject = parent.AnalysisRules[index];
                        if (thisObject != null)
                        {
                            string subRuleName = nodeValues[nameof(AFPlugIn)] as string;
                            if (!String.Equals((thisObject as AFAnalysisRule).PlugIn.Name, subRuleName, StringComparison.OrdinalIgnoreCase))
                            {
                                // We are trying to update a Sub Analysis Rule with what appears to be a different object
                                // In order to do this we must first remove, then restore the object
                                // since the index being passed is where the rule existed previously we must remove it plus any below it.
                                for (int i = parent.AnalysisRules.Count - 1; i >= index; i--)
                                    parent.AnalysisRules.RemoveAt(i);
                                thisObject = null;
                            }
                        }
                    }
                }
            }
            else
            {
                if (importInfo.UseCSV == true && (importInfo.AllowUpdate == true || importInfo.DeleteOperation == true))
                {
                    // for CSV, AnalysisRule do not have name conflicts, they should all be found by location or ID, but not FindChildObject
                    if (childIdentity == AFIdentity.AnalysisRule && Identity == AFIdentity.AnalysisRule)
                    {
                        // Should be found by ID, if not, then we'll create
                        AFAnalysisRule parent = this as AFAnalysisRule;
                        if (parent != null)
                        {
                            // The name is saved so it can be used later if this rule becomes the
                            // top-level import object.
                            importInfo.ImportObjectAlternateName = currentName;  // saved off for processing if this becomes the top level object

                            string findName = currentName;
                            // For the deepest parent, only the last segment of a
                            // backslash-separated path is used; "A\B\C" becomes "C".
                            if (thisIsImmediateParent == true)
                            {
                                // Try to get just the analysis rule name in case we our processing the deepest rule in the hierarchy already
                                string[] namePieces = currentName.Split(new char[] { '\\' });
                                if (namePieces != null && namePieces.Length > 0)
                                    findName = namePieces[namePieces.Length - 1];
                            }

                            AFAnalysisRule subAnalysisRule = AFAnalysisRule.FindImportAnalysisRule(parent, findName, childID);

                            if (subAnalysisRule != null)
                            {
                                // Set thisObject so the import will update rather than create the rule, but only if we're updating and not deleting
                                thisObject = subAnalysisRule;

                                // A delete only needs the found rule, so the plug-in comparison
                                // and removal below are skipped.
                                if (importInfo.DeleteOperation == true)
                                    goto TransactableCheck;
                                // For CSV We need to update the index because we use it to remove child rules in case the 
                                // the rule name points to a different plug-in.
                                index = parent.AnalysisRules.IndexOf(subAnalysisRule);
                                // This is not very efficient, but it only happens on updates.
                                string subRuleName = nodeValues["AnalysisRule"] as string;
                                if (!String.Equals(subAnalysisRule.PlugIn.Name, subRuleName, StringComparison.OrdinalIgnoreCase))
                                {
                                    // We are trying to update a Sub Analysis Rule with what appears to be a different object
                                    // In order to do this we must first remove, then restore the object
                                    // since the index being passed is where the rule existed previously we must remove it plus any below it.
                                    for (int i = parent.AnalysisRules.Count - 1; i >= index; i--)
                                        parent.AnalysisRules.RemoveAt(i);
                                    thisObject = null;
                                }
                            }
                        }
                        // CSV analysis rules under an analysis rule never reach the general name
                        // lookup. If the rule is not found, thisObject stays null and the rule is
                        // created.
                        goto TransactableCheck;
                    }
                }

                if (importInfo.AllowUpdate == true || childIdentity == AFIdentity.Database)
                {
                    if (childIdentity == Identity)
                    {
                        // A node of the same identity as this object, with no ID or a different
                        // ID, is treated as this object itself unless the identity is in the
                        // excluded list. This is pasting onto itself, and the node's ID and name
                        // are replaced by this object's.
                        if (childID == Guid.Empty || childID != this.ID)
                        {
                            // There are some situations where SetUniqueID should not be true
                            // ReferenceType has content that will completely invalidate it or reset back to the primary objects

                            if (childIdentity != AFIdentity.AttributeTemplate && childIdentity != AFIdentity.Attribute &&
                                childIdentity != AFIdentity.Element && childIdentity != AFIdentity.Model &&
                                childIdentity != AFIdentity.Connection && childIdentity != AFIdentity.AnalysisRule &&
                                childIdentity != AFIdentity.TimeRule && childIdentity != AFIdentity.NotificationContact &&
                                childIdentity != AFIdentity.NotificationRuleSubscriber && childIdentity != AFIdentity.EventFrame)
                            {
                                // do not overwrite the name when pasting a delivery format onto itself
                                if (childIdentity != AFIdentity.DeliveryFormat)
                                    currentName = MyName;
                                childID = ID;
                                thisObject = this;
                                goto TransactableCheck;
                            }
                        }
                    }
                }

                // Special logic for applying Delivery Format Property setting as 'New' overriding the AllowCreate property
                if (importInfo.UseCSV == true && childIdentity == AFIdentity.DeliveryFormat && childIdentity == Identity)
                {
                    // A DeliveryFormatProperty row never selects an object. With create rights it
                    // is added as a property later; with only delete it is removed. The flags
                    // choose which path runs below.
                    if (elementName.Equals("DeliveryFormatProperty", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only call ImportNodeAdd if we allow create
                        if (importInfo.AllowCreate)
                            deleteProperty = true;
                        else if (importInfo.DeleteOperation)
                            removeProperty = true;
                        goto TransactableCheck;
                    }
                }

                if ((this is AFDatabase) || (this is AFNotification))
                {
                    if (childIdentity == AFIdentity.Notification && nodeValues.Contains(nameof(AFNotification.Target)))
                    {
                        // This special retrieval process for notifications is in the case where the output AnalysisRule
                        // Will reference an existing target, by specifying the complete path
                        try
                        {
                            AFObject targetObj;
                            if (nodeValues[nameof(AFNotification.Target)] is AFObject)
                                targetObj = nodeValues[nameof(AFNotification.Target)] as AFObject;
                            else
                                targetObj = AFImportInfo.ReadTarget(nodeValues[nameof(AFNotification.Target)] as string, MyDatabase);
                            // If the target is in the path specified, then retrieve the object from that database
                            if (targetObj != null)
                                thisObject = targetObj.FindChildObject(childIdentity, currentName, childID, false, false, null);
                            else
                                thisObject = FindChildObject(childIdentity, currentName, childID, false, false, null);
                        }
                        catch (Exception ex)
                        {
                            // A catchable failure to read the target is reported and the node is
                            // skipped. Any other exception propagates.
                            if (AFImportInfo.IsCatchableException(ex))
                            {
                                // ignore read failure to save processing time if the target is specified incorrectly
                                importInfo.RaiseProgressEvent(this, ex, true);
                                return null;
                            }
                            throw;
                        }

                        goto TransactableCheck;
                    }
                }
                if ((this is AFDatabase) || (this is AFAnalysis))
                {
                    if (childIdentity == AFIdentity.Analysis && nodeValues.Contains(nameof(AFNotification.Target)))
                    {
                        // This special retrieval process for analysis is in the case where the output AnalysisRule
                        // Will reference an existing target, by specifying the complete path
                        try
                        {
                            AFObject targetObj;
                            if (nodeValues[nameof(AFNotification.Target)] is AFObject)
                                targetObj = nodeValues[nameof(AFNotification.Target)] as AFObject;
                            else
                                targetObj = AFImportInfo.ReadTarget(nodeValues[nameof(AFNotification.Target)] as string, MyDatabase);
                            // If the target is in the path specified, then retrieve the object from that database
                            if (targetObj != null)
                                thisObject = targetObj.FindChildObject(childIdentity, currentName, childID, false, false, null);
                            else
                                thisObject = FindChildObject(childIdentity, currentName, childID, false, false, null);
                        }
                        catch (Exception ex)
                        {
                            if (AFImportInfo.IsCatchableException(ex))
                            {
                                // ignore read failure to save processing time if the target is specified incorrectly
                                importInfo.RaiseProgressEvent(this, ex, true);
                                return null;
                            }
                            throw;
                        }

                        goto TransactableCheck;
                    }
                }
                if (this is AFNotification)
                {
                    if (childIdentity == AFIdentity.Analysis && nodeValues.Contains(nameof(AFNotification.Target)))
                    {
                        // This special retrieval process for analysis is in the case where the output AnalysisRule
                        // Will reference an existing target, by specifying the complete path.
                        AFObject targetObj = null;
                        // For paste operation add in support for paste to itself
                        if (importInfo.PasteOperation == true && !importInfo.GenerateUniqueNames && (importInfo.ImportObject is AFBaseElement))
                        {
                            targetObj = importInfo.ImportObject;
                            nodeValues[nameof(AFNotification.Target)] = targetObj;
                        }
                        // The explicit target path is used only for paste, or for files written by
                        // software between Version20 and Version26. Other files use the
                        // notification's own analysis.
                        if (importInfo.PasteOperation == true ||
                                (importInfo.SoftwareVersion != null &&
                                 importInfo.SoftwareVersion >= AFImportInfo.Version20 &&
                                 importInfo.SoftwareVersion < AFImportInfo.Version26))
                        {
                            if (targetObj == null)
                            {
                                if (nodeValues[nameof(AFNotification.Target)] is AFObject)
                                    targetObj = nodeValues[nameof(AFNotification.Target)] as AFObject;
                                else
                                {
                                    targetObj = AFImportInfo.ReadTarget(nodeValues[nameof(AFNotification.Target)] as string, MyDatabase);
                                }
                            }
                            if (targetObj != null)
                                thisObject = targetObj.FindChildObject(childIdentity, currentName, childID, false, false, null);
                            else
                                thisObject = FindChildObject(childIdentity, currentName, childID, false, false, null);
                        }
                        else
                        {
                            // Otherwise use the notification's own analysis
                            thisObject = (this as AFNotification).Analysis;
                        }
                        goto TransactableCheck;
                    }
                }

                // The lookup for an existing child runs for any object that is not new when
                // update, delete, unique-name or preserved-ID handling is requested. It also runs
                // for every identity except EventFrame, Analysis, NotificationRule and Contact.
                // Those four are looked up only when they carry an ID and the exported parent key
                // matches this object's UniqueID.
                if ((!isNew && (importInfo.AllowUpdate || importInfo.DeleteOperation || importInfo.GenerateUniqueNames || importInfo.PreserveUniqueIDs)) ||
                    ((childIdentity != AFIdentity.EventFrame && childIdentity != AFIdentity.Analysis && childIdentity != AFIdentity.NotificationRule && childIdentity != AFIdentity.Contact) ||
                    (childID != Guid.Empty && importInfo.ExportedParentKey == UniqueID)))
                {
                    // When nothing but create rights is given, a new Element or Model under a
                    // paging Elements collection skips the duplicate lookup. The body is
                    // intentionally empty, so thisObject stays null and the import goes on to
                    // create the child.
                    if (isNew && !importInfo.AllowUpdate && !importInfo.DeleteOperation && !importInfo.GenerateUniqueNames &&
                        (childIdentity == AFIdentity.Element || childIdentity == AFIdentity.Model) &&
                        ((this is AFDatabase && ((AFDatabase)this).Elements.IsPaging ||
                          this is AFElement && ((AFElement)this).Elements.IsPaging)))
                    {
                        // Skip duplicate check if the database is configured for paging and the this is the root or container element(s)
                        // Otherwise it will end up problematic when an element exists,
                        // but we cannot find it because the server has not fully loaded the results for that element
                    }
                    else
                    {
                        // The built-in administrators, world and owner identities are reported and
                        // never imported.
                        if (childIdentity == AFIdentity.SecurityIdentity)
                        {
                            // SecurityIdentities "world", "administrators", "Owner" cannot be duplicated (CAF performs name validation).
                            // They don't have unique IDs and it is not very interesting to create a new object with the same name.
                            if (AFSupport.StringCompare(currentName, NonTranslatable.ADMINISTRATORS_IDENTITY_NAME, true) ||
                                AFSupport.StringCompare(currentName, NonTranslatable.WORLD_IDENTITY_NAME, true) ||
                                AFSupport.StringCompare(currentName, NonTranslatable.OWNER_IDENTITY_NAME, true))
                            {
                                importInfo.RaiseProgressEvent(this, new AFProgressEventArgs(AFProgressStatus.InProgress, childIdentity, childID,
                                    AFSupport.FormatString(Resources.MSG_IMPORT_SKIPPING_BUILTIN_IDENTITIES, /* "{0} attribute '{1}' is skipped as '{2}', '{3}', and '{4}' are the built-in identities." */
                                    new object[] { elementName, currentName, NonTranslatable.ADMINISTRATORS_IDENTITY_NAME,
                                        NonTranslatable.OWNER_IDENTITY_NAME, NonTranslatable.WORLD_IDENTITY_NAME })));
                                return null;
                            }
                        }
                        bool checkThisIdentity = true; // Check this identity unless it is a special for SetUniqueID
                        bool searchAllDBs = false; // Search for identity amongst all local databases
                        if (setUniqueID)
                        {
                            // Essentially certain objects cannot have their GUID changed or pre-empted earlier engineering work
                            switch (childIdentity)
                            {
                                // Attributes and attribute templates are looked up by name, not by
                                // preserved ID.
                                case AFIdentity.Attribute:
                                case AFIdentity.AttributeTemplate:
                                    checkThisIdentity = false;
                                    break;
                                case AFIdentity.SecurityIdentity:
                                    // The built in identity "engineers" should not be imported.
                                    if (AFSupport.StringCompare(currentName, NonTranslatable.ENGINEERS_IDENTITY_NAME, true))
                                        checkThisIdentity = false;
                                    else
                                        searchAllDBs = true;
                                    break;
                                case AFIdentity.ReferenceType:
                                    // Composition is a special case where name is required (by CAF) to be Composition
                                    if (AFSupport.StringCompare(currentName, NonTranslatable.COMPOSITION_REFERENCE_TYPE_NAME, true)
                                         || AFSupport.StringCompare(currentName, NonTranslatable.PARENT_CHILD_REFERENCE_TYPE_NAME, true)
                                         || AFSupport.StringCompare(currentName, NonTranslatable.WEAK_REFERENCE_TYPE_NAME, true))
                                        checkThisIdentity = false;
                                    break;
                                // These shared objects are reused from any local database when one
                                // exists.
                                case AFIdentity.UOMDatabase:
                                case AFIdentity.UOM:
                                case AFIdentity.UOMBaseClass:
                                case AFIdentity.UOMClass:
                                case AFIdentity.UOMGroup:
                                case AFIdentity.Port:
                                case AFIdentity.SecurityMapping:
                                    // Attempt to find the existing object amongst all local databases.
                                    // If it exists, use that one, otherwise continue and create a new object.
                                    searchAllDBs = true;
                                    break;
                            }

                            if (checkThisIdentity)
                            {
                                AFObject objFoundByID = FindObjectByID(this, childIdentity, childID, Guid.Empty, AFTime.MaxValue, false);
                                // Treats a missing object and a deleted one alike; only a live
                                // object found by ID takes part in the collision handling below.
                                if (!(objFoundByID?.IsDeleted ?? true))
                                {
                                    bool throwUniqueIDCollisionException = true;
                                    // An ID owned by an object in this database, or by one with no
                                    // database, is reused as the update target. An ID owned by an
                                    // object in another database is reported as a collision
                                    // instead.
                                    if ((objFoundByID.MyDatabase == null) || (objFoundByID.MyDatabase == MyDatabase))
                                    {
                                        // Support overwrite of uomClass during import of UOMDatabase
                                        thisObject = objFoundByID;
                                        throwUniqueIDCollisionException = false;
                                    }
                                    if (throwUniqueIDCollisionException)
                                    {
                                        ArgumentException exception = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_UNIQUEID_ALREADY_IN_USE, /* ERR_IMPORT_UNIQUEID_ALREADY_IN_USE, "Unique ID {0} for {1} '{2}' is already in use by '{3}'.", */
                                            new object[] { objFoundByID.UniqueID, objFoundByID.IdentityString, currentName, objFoundByID.GetPath(AFEncodeType.FriendlyName, objFoundByID.PISystem) }));
                                        // This condition is always true; the progress handler
                                        // receives the exception object when present, or else a
                                        // formatted error message.
                                        if (exception != null)
                                        {
                                            if (importInfo.HasEventHandler)
                                                importInfo.RaiseProgressEvent(this, exception, true);
                                            else
                                                importInfo.RaiseProgressEvent(this, new AFProgressEventArgs(AFProgressStatus.HasError, childIdentity, childID, exception.Message));
                                            // After a collision, this child is created with a new
                                            // ID, and the disabled flag makes every later child of
                                            // the same top-level object skip preserved IDs as
                                            // well.
                                            setUniqueID = false;
                                            importInfo.SetUniqueIDDisabled = true;
                                        }
                                    }
                                }
                                // Attempt to find the existing object amongst all local databases.
                                // If it exists, use that one, otherwise continue and create a new object.
                                else if (searchAllDBs)
                                {
                                    thisObject = FindChildObject(childIdentity, currentName, childID, false, true, nodeValues);
                                }
                            }
                            else
                            {
                                thisObject = FindChildObject(childIdentity, currentName, childID, false, true, nodeValues);
                            }
                        }
                        else
                        {
                            thisObject = FindChildObject(childIdentity, currentName, childID, false, true, nodeValues);
                        }
                    }
                }
            }

            // Every lookup branch converges here with thisObject set to the existing child, or
            // null when the child must be created.
            TransactableCheck:

            bool result;
            // Contacts defined by Active Directory are never imported, updated or deleted here.
            if ((thisObject as AFContact)?.IsDefinedByActiveDirectory ?? false)
                return null;

            // When importing a new element into a database row, need to set the target
            if (this is AFElement && thisObject is AFAnalysis)
                nodeValues[nameof(AFAnalysis.Target)] = this;

            // With GenerateUniqueNames, a match at the top level, or an Analysis,
            // AnalysisTemplate, NotificationRule or NotificationRuleTemplate, is not updated. The
            // name gets a trailing "*" and thisObject is cleared, so a new object is created
            // instead; "Pump" becomes "Pump*".
            if (thisObject != null && importInfo.GenerateUniqueNames == true)
            {
                // GenerateUniqueName is only set for the top level object or an Analysis/AnalysisTemplate under a Database
                if (topLevel || childIdentity == AFIdentity.Analysis || childIdentity == AFIdentity.AnalysisTemplate
                    || childIdentity == AFIdentity.NotificationRule || childIdentity == AFIdentity.NotificationRuleTemplate)
                {
                    // Delete and remove still need the matched object, so the rename step is
                    // skipped for them.
                    if (deleteOperation || removeOperation)
                    {
                        // Leave the existing object, but we will delete/remove it below in code
                        goto MainLogic;
                    }

                    // For special Database object for import, like UOM Database, the duplicate logic needs to return null;
                    if (String.Equals(importInfo.ExportedType, "AFDatabase", System.StringComparison.Ordinal))
                    {
                        AFTransactable transactable = thisObject.AFTransactable;
                        result = transactable?.IsSystemDefined ?? false;
                        if (result)
                            return null;
                    }
                    // An unnamed Case keeps its empty name rather than becoming a bare "*".
                    if (childIdentity != AFIdentity.Case || !String.IsNullOrEmpty(currentName))
                        currentName += "*";
                    thisObject = null;
                }
            }

            MainLogic:
            bool setAttributeCounts = importInfo.UseCSV;
            bool isTopLevelIdentity = IdentityIsTopLevel(childIdentity);

            // Only top-level identities, DeliveryFormat, UOMGroup and UOMClass raise the general
            // progress event and are counted.
            if (isTopLevelIdentity || childIdentity == AFIdentity.DeliveryFormat || childIdentity == AFIdentity.UOMGroup || childIdentity == AFIdentity.UOMClass)
            {
                setAttributeCounts = true;
                if (isTopLevelIdentity)
                    importInfo.SetNextIdentity(childIdentity);
                // DeliveryFormat can exist when the import is being done for the top level object
                // But after top-level direct objects are created, children will be updated, and progress events
                // Must be fired, commenting this inner if statement will report progress on both the top-level and child objects
                // UOMGroup, UOMClass have bullet list items that need progress events in CAF 2.7+
                if (importInfo.HasEventHandler == true)
                {
                    if (!String.IsNullOrEmpty(elementName))
                    {
                        // For AF 1.x schema, elements under elements are processed without a
                        // progress event.
                        if (importInfo.IsAF1Schema && this is AFElement && childIdentity == AFIdentity.Element)
                        {
                            // PI AF 1.x has problems with progress reporting so don't raise the progress here
                        }
                        else
                        {
                            if (deleteOperation)
                            {
                                if (thisObject != null)
                                    progressArgs = new AFProgressEventArgs(progressStatus, childIdentity,
                                        childID, AFSupport.FormatString(Resources.MSG_IMPORT_DELETING, /* ERR_IMPORT_DELETING, "{0} '{1}' is deleting." */
                                        new object[] { elementName, currentName }));
                                else
                                    progressArgs = new AFProgressEventArgs(progressStatus, childIdentity,
                                        childID, AFSupport.FormatString(
                                        importInfo.UseCSV ? Resources.MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND : Resources.MSG_SKIPPING_PROCESSING, /* ERR_IMPORT_DELETING, "{0} '{1}' was not found and is being skipped. Skipping because deleting.", */
                                        new object[] { elementName, currentName }));
                            }
                            else if (removeOperation)
                            {
                                if (thisObject != null)
                                    // ERR_IMPORT_REMOVING, "{0} '{1}' is removing."
                                    progressArgs = new AFProgressEventArgs(progressStatus, childIdentity,
                                        childID, AFSupport.FormatString(Resources.MSG_IMPORT_REMOVING,
                                        new object[] { elementName, currentName }));
                                else
                                    // ERR_IMPORT_REMOVE_SKIPPING, "{0} '{1}' was not found and is being skipped. Skipping because removing.", 
                                    progressArgs = new AFProgressEventArgs(progressStatus, childIdentity,
                                        childID, AFSupport.FormatString(
                                        importInfo.UseCSV ? Resources.MSG_IMPORT_REMOVE_SKIPPING : Resources.MSG_SKIPPING_PROCESSING,
                                        new object[] { elementName, currentName }));
                            }
                            else if (!String.IsNullOrEmpty(currentName))
                            {
                                // ERR_PROCESSING_LONG, "{0} '{1}' is processing."
                                progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID,
                                AFSupport.FormatString(Resources.MSG_PROCESSING_LONG,
                                    new object[] { elementName, currentName }));
                            }
                            else
                            {
                                // ERR_PROCESSING_LONG, "{0} '{1}' is processing."
                                string timeRange = String.Empty;
                                // An unnamed node, such as an event frame, is described by its
                                // start and end time; both must be present, or the range stays
                                // empty.
                                string start = nodeValues["StartTime"] as string;
                                string end = nodeValues["EndTime"] as string;
                                if (start != null && end != null)
                                {
                                    timeRange = AFSupport.FormatString(Resources.FMT_TimeRange,
                                        new object[] { importInfo.ReadDateTime(start).LocalTime, importInfo.ReadDateTime(end).LocalTime });
                                }

                                progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID,
                                AFSupport.FormatString(Resources.MSG_PROCESSING_LONG,
                                    new object[] { elementName, timeRange }));
                            }

                            if (progressArgs != null)
                            {
                                importInfo.RaiseProgressEvent(this, progressArgs);
                                // A handler can set CancelNext to skip this node entirely; nothing
                                // is created, updated or counted.
                                if (progressArgs.CancelNext)
                                    return null;  // Skip this processing
                            }
                        }
                    }
                }
            }
            else if (importInfo.UseCSV == true && importInfo.HasEventHandler == true)
            {
                if (!String.IsNullOrEmpty(elementName))
                {
                    if (deleteOperation)
                    {
                        if (thisObject != null)
                        {
                            // ERR_IMPORT_DELETING, "{0} '{1}' is deleting."
                            string deleteResource = Resources.MSG_IMPORT_DELETING;
                            AFIdentity thisIdentity = Identity;
                            string foundObjectName = thisObject.ToString();
                            // A CSV deletion of a child analysis rule is deferred, and its name is
                            // kept for the later analysis-rule processing.
                            if (thisIdentity == AFIdentity.AnalysisRule && childIdentity == AFIdentity.AnalysisRule)
                            {
                                // This will take advantage of the AnalysisRule import for CSV/AE Import
                                deleteResource = Resources.MSG_DEFERRING_PROCESSING_LONG; //"{0} '{1}' is being processed."
                                importInfo.ImportObjectAlternateName = currentName;
                            }
                            else if (thisIdentity == AFIdentity.NotificationRuleSubscriber)
                            {
                                // This will take advantage of the NotificationRuleSubscriber for CSV Import
                                // MSG_IMPORT_SKIPPING_SUBSCRIBER, "{0} '{1}' is being skipped, because subscriber is the end of the path; use owner attribute"
                                AFNotificationRuleSubscriber nrSub = this as AFNotificationRuleSubscriber;
                                AFNotificationRuleSubscriber nrFoundChildSub = thisObject as AFNotificationRuleSubscriber; 
                                if (nrSub != null && nrFoundChildSub != null && nrFoundChildSub.Parent == nrSub)
                                {
                                    deleteResource = Resources.MSG_IMPORT_REMOVE_SKIPPING_SUBSCRIBER;
                                }
                                // Deletion through a subscriber path never deletes here;
                                // thisObject is cleared, so the code below returns null.
                                thisObject = null;
                            }
                            if (String.IsNullOrEmpty(currentName))
                                progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID,
                                        AFSupport.FormatString(deleteResource, new object[] { elementName, foundObjectName }));
                            else
                                progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID,
                                        AFSupport.FormatString(deleteResource, new object[] { elementName, currentName }));
                        }
                        else if (String.IsNullOrEmpty(currentName))
                        {
                            progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID, AFSupport.FormatString(Resources.MSG_IMPORT_DELETE_SKIPPING_LINENUM_NOT_FOUND, /*MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND, "{0} '{1}' was not found and is being skipped."*/
                                new object[] { elementName, importInfo.ReaderCurrentLineNumber.ToString(CultureInfo.CurrentCulture) }));
                        }
                        else if (!removeProperty)
                        {
                            progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID,
                                    AFSupport.FormatString(Resources.MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND, /*MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND, "{0} '{1}' was not found and is being skipped."*/
                                    new object[] { elementName, currentName }));
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(currentName))
                        {
                            // A CSV analysis rule that is not yet found raises no event here. Its
                            // name is saved, prefixed with the parent-substitution prefix unless
                            // this is the immediate parent.
                            if (thisObject == null && Identity == AFIdentity.AnalysisRule && childIdentity == AFIdentity.AnalysisRule)
                            {
                                // This will skip the progress event
                                importInfo.ImportObjectAlternateName = (thisIsImmediateParent == true) ? currentName : (NonTranslatable.IMPORT_CSV_PARENT_SUBSTITUTION_PREFIX + currentName);
                            }
                            else
                                progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID, AFSupport.FormatString(Resources.MSG_PROCESSING_LONG, /* ERR_PROCESSING_LONG, "{0} '{1}' is processing."*/
                                new object[] { elementName, currentName }));
                        }
                        else if (childIdentity == AFIdentity.EnumerationValue
                            && String.Equals(elementName, Resources.ENUMExtra_AFIdentity_DigitalState.Replace(" ", String.Empty)) && thisObject != null)
                        {
                            string digitalStateString = importInfo.ReaderGetAttribute(nameof(AFIdentity.EnumerationValue));
                            if (!String.IsNullOrEmpty(elementID))
                                progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID, AFSupport.FormatString(Resources.MSG_PROCESSING_LONG, /* ERR_PROCESSING_LONG, "{0} '{1}' is processing."*/
                                new object[] { elementName, elementID }));
                            else if (!String.IsNullOrEmpty(digitalStateString))
                                progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID, AFSupport.FormatString(Resources.MSG_PROCESSING_LONG_WITH_VALUE, /* ERR_PROCESSING_LONG, "{0} '{1}' is processing with value {2}."*/
                                new object[] { elementName, digitalStateString }));
                        }
                    }
                    if (progressArgs != null)
                        importInfo.RaiseProgressEvent(this, progressArgs);
                }
            }

            if (deleteOperation || removeOperation)
            {
                // Deleting or removing a child that was not found does nothing, except for a
                // DeliveryFormat property removal, which works from nodeValues.
                if (thisObject == null && !removeProperty)
                {
                    // Do not create object as this is a Delete/Remove attribute and the object was not found
                    return null;
                }

                // A delete without update rights is an error for XML only; CSV deletes may run
                // with just the delete option.
                if (importInfo.AllowUpdate == false && deleteOperation == true && importInfo.UseCSV == false)
                {
                    Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_CANNOT_DELETE, /* "{0} '{1}' cannot be deleted without update import rights."*/
                        new object[] { elementName, currentName }));
                    importInfo.RaiseProgressEvent(this, ex, true);
                    removeProperty = false;
                    // Clearing the object here turns the delete below into a no-op instead of
                    // stopping the import.
                    thisObject = null;  // null out the object so that we don't have a delete operation
                }
                if (importInfo.AllowUpdate == false && removeOperation == true)
                {
                    Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_CANNOT_REMOVE, /* "{0} '{1}' cannot be removed without update import rights."*/
                        new object[] { elementName, currentName }));
                    importInfo.RaiseProgressEvent(this, ex, true);
                    removeProperty = false;
                    thisObject = null;  // null out the object so that we don't have a remove operation
                }

                // Only elements, contacts, event frames and PI state sets are truly deleted. Any
                // other type falls through to ImportRemove.
                if (deleteOperation)
                {
                    // For Elements and Contacts, just call delete
                    bool deleted = false;
                    AFElement element = thisObject as AFElement;
                    if (element != null)
                    {
                        // For CSV, an element under a layer is only taken out of the layer's
                        // Elements, not deleted.
                        if (importInfo.UseCSV && this is AFLayer)
                        {
                            // Elements are added/removed to layers which in turn is found in the ElementLinks list during connections.
                            ((AFLayer)(this as AFLayer)).Elements.Remove(element);
                        }
                        else
                            element.Delete();
                        deleted = true;
                    }
                    AFContact contact = thisObject as AFContact;
                    if (contact != null)
                    {
                        contact.Delete();
                        deleted = true;
                    }
                    AFEventFrame eventFrame = thisObject as AFEventFrame;
                    if (eventFrame != null)
                    {
                        eventFrame.Delete();
                        deleted = true;
                    }
                    AFEnumerationSet enumSet = thisObject as AFEnumerationSet;
                    if (enumSet != null)
                    {
                        // A non-PI enumeration set is left for ImportRemove.
                        if (enumSet.IsPIStateSet == true)
                        {
                            enumSet.PIServer.StateSets.Remove(enumSet);
                            deleted = true;
                        }
                    }
                    if (deleted)
                    {
                        // CSV counts a delete as not imported; the return afterwards skips the
                        // count at the end.
                        if (importInfo.UseCSV == true && setAttributeCounts == true)
                            importInfo.IncrementImportedCounts(false, childIdentity);
                        if (thisObject != null)
                        {
                            // For event frames, we do not want to put them in the collection for updates later, 
                            // this would cause AF to configure the event frame amongst other things.
                            if (!(this is AFEventFrame && thisObject is AFEventFrame))
                            {
                                // When this object is already checked out in another context, a
                                // progress event is raised.
                                if (ImportAddObjectToApply(importInfo, this))
                                {
                                    progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID,
                                        AFSupport.FormatString(Resources.MSG_IMPORT_OBJ_CHECKED_OUT_OTHER_CONTEXT, IdentityString, MyName));
                                    if (progressArgs != null)
                                        importInfo.RaiseProgressEvent(this, progressArgs);
                                }
                            }
                        }
                        return null;
                    }
                }

                try
                {
                    if (removeProperty)
                        ImportRemove(importInfo, nodeValues);
                    else
                        ImportRemove(importInfo, thisObject);
                    if (thisObject != null)
                    {
                        // For event frames, we do not want to put them in the collection for updates later, 
                        // this would cause AF to configure the event frame amongst other things.
                        if (!(this is AFEventFrame && thisObject is AFEventFrame))
                        {
                            if (ImportAddObjectToApply(importInfo, this))
                            {
                                progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID,
                                    AFSupport.FormatString(Resources.MSG_IMPORT_OBJ_CHECKED_OUT_OTHER_CONTEXT, IdentityString, MyName));
                                if (progressArgs != null)
                                    importInfo.RaiseProgressEvent(this, progressArgs);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (AFImportInfo.IsCatchableException(ex))
                    {
                        // A catchable remove failure is reported; the node is abandoned only if
                        // the handler cancels. Otherwise the method continues and returns null.
                        if (importInfo.RaiseProgressEvent(this, ex, true))
                            return null;  // if canceled return null
                        // else continue
                    }
                    else
                        throw;
                }
                thisObject = null;
            }
            else
            {
                // Main logic for import, if this is an update or create operation
                if (thisObject == null)
                {
                    // A missing child is created with create rights, or with update rights when it
                    // is below the top level. A top-level object under update-only rights is
                    // reported as an error.
                    if (importInfo.AllowCreate || ((importInfo.AllowUpdate) && !topLevel))
                    {
                        try
                        {
                            // For CSV use the original name provides more support for other existing additional information
                            string createName = currentName;
                            // CSV creates use the new-name column when it is given, except for
                            // analysis rules, which are named by path.
                            if (importInfo.UseCSV && !String.IsNullOrEmpty(newName) && childIdentity != AFIdentity.AnalysisRule && Identity != AFIdentity.AnalysisRule)
                            {
                                createName = newName;
                            }
                            if (deleteProperty)
                            {
                                ImportNodeAdd(importInfo, createName, nodeValues);
                            }
                            else
                            {
                                // Event frame IDs cannot be preserved on servers below
                                // compatibility number 2900050. The error is reported and a new ID
                                // is used.
                                if (setUniqueID && (PISystem != null) && (childIdentity == AFIdentity.EventFrame) && (PISystem.ServerCompatibilityNumber < 2900050))
                                {
                                    var exception = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_CANT_SET_EF_ID_ON_OLDER_SERVER, createName));
                                    importInfo.RaiseProgressEvent(this, exception, true);
                                    setUniqueID = false;
                                }
                                thisObject = ImportNodeAdd(importInfo, childIdentity, createName, setUniqueID ? childID : Guid.Empty, nodeValues);
                            }
                            if (thisObject != null)
                            {
                                // For event frames, we do not want to put them in the collection for updates later, 
                                // this would cause AF to configure the event frame amongst other things.
                                if (!(this is AFEventFrame && thisObject is AFEventFrame))
                                {
                                    if (ImportAddObjectToApply(importInfo, this))
                                    {
                                        progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID,
                                            AFSupport.FormatString(Resources.MSG_IMPORT_OBJ_CHECKED_OUT_OTHER_CONTEXT, IdentityString, MyName));
                                        if (progressArgs != null)
                                            importInfo.RaiseProgressEvent(this, progressArgs);
                                    }
                                }
                            }
                            // childIsNew is set even when the add returned null.
                            childIsNew = true;
                        }
                        catch (Exception ex)
                        {
                            if (AFImportInfo.IsCatchableException(ex))
                            {
                                importInfo.RaiseProgressEvent(this, ex, true);
                                return null;
                            }
                            throw;
                        }
                        // The attribute count is still applied after a successful create.
                        goto AddAttributes;
                    }
                }

                result = importInfo.AllowUpdate;                
                bool systemDefined = false;
                if (thisObject != null)
                {
                    // An existing object is updated only when one of these holds: update rights, a
                    // database-like container (UOMDatabase, AFDatabase, PISystem), create rights
                    // below the top level, contacts or contact templates under an imported
                    // database, or, for CSV, ports and attributes whose owning element or element
                    // template is still new in this transaction. Everything else falls through to
                    // the rights errors below.
                    systemDefined = result || thisObject is UOMDatabase || thisObject is AFDatabase || thisObject is PISystem || (importInfo.AllowCreate && !topLevel)
                            || ((thisObject is AFContact && importInfo.ImportObject is AFDatabase)
                                || (thisObject is AFNotificationContactTemplate && importInfo.ImportObject is AFDatabase))
                            || (importInfo.UseCSV && (thisObject is AFPort || thisObject is AFAttribute)
                                && thisObject.MyBaseElement != null && thisObject.MyBaseElement.AFTransactable != null
                                && thisObject.MyBaseElement.AFTransactable.IsNew)
                            || (importInfo.UseCSV && thisObject is AFPort
                                && thisObject.MyElementTemplate != null && thisObject.MyElementTemplate.AFTransactable != null
                                && thisObject.MyElementTemplate.AFTransactable.IsNew);
                }
                if (systemDefined)
                {
                    AFEventFrame ef = thisObject as AFEventFrame;
                    // Locked event frames are never updated; the node is reported and skipped.
                    if (ef != null && ef.IsLocked)
                    {
                        progressArgs = new AFProgressEventArgs(progressStatus, ef.Identity, ef.ID, AFSupport.FormatString(Resources.MSG_IMPORT_SKIPPING_UPDATE_BECAUSE_LOCKED, /* MSG_IMPORT_SKIPPING_UPDATE_BECAUSE_LOCKED, "{0} '{1}' is being skipped because the Event Frame Lock is on."), */
                            new object[] { ef.IdentityString, ef.Name }));
                        importInfo.RaiseProgressEvent(this, progressArgs);
                        return null;
                    }

                    string updateName = currentName;
                    // For CSV use the original name provides more support for other existing additional information
                    // AnalysisRules are referenced by full pathname included outside AFImportInfo class for some special cases
                    if (importInfo.UseCSV && !String.IsNullOrEmpty(newName) && childIdentity != AFIdentity.AnalysisRule && Identity != AFIdentity.AnalysisRule
                        && !String.IsNullOrEmpty(newName.Trim()))
                    {
                        updateName = newName;
                    }
                    thisObject.ImportNodeUpdate(importInfo, updateName, nodeValues);

                    if (ImportAddObjectToApply(importInfo, thisObject))
                    {
                        progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID,
                            AFSupport.FormatString(Resources.MSG_IMPORT_OBJ_CHECKED_OUT_OTHER_CONTEXT, thisObject.IdentityString, thisObject.MyName));
                        if (progressArgs != null)
                            importInfo.RaiseProgressEvent(this, progressArgs);
                    }
                    // An analysis under a notification also gets a reference and queues the
                    // notification for apply.
                    if (this is AFNotification && thisObject is AFAnalysis)
                    {
                        // For CSV very important, for other types of import it just makes the update clearer, doesn't hurt, avoids exceptions in future updates where it throws error referring to the reference types
                        ImportAddReference(importInfo, thisObject, null);

                        if (ImportAddObjectToApply(importInfo, this))
                        {
                            progressArgs = new AFProgressEventArgs(progressStatus, childIdentity, childID,
                                AFSupport.FormatString(Resources.MSG_IMPORT_OBJ_CHECKED_OUT_OTHER_CONTEXT, IdentityString, MyName));
                            if (progressArgs != null)
                                importInfo.RaiseProgressEvent(this, progressArgs);
                        }
                    }

                    goto AddAttributes;
                }
                else
                {
                    // No create rights, no match found and no update allowed: the node is reported
                    // and skipped.
                    if (thisObject == null)
                    {
                        Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_CANNOT_CREATE, /* "{0} '{1}' exists but cannot be found for update without create or update import rights."*/
                            new object[] { elementName, currentName }));
                        importInfo.RaiseProgressEvent(this, ex, true);
                        return null;
                    }
                    else
                    {
                        // A paste error is reported with false, not true, and the found object is
                        // still returned.
                        if (importInfo.PasteOperation == true)
                        {
                            Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_CANNOT_PASTE_UPDATE, /* "{0} '{1}' cannot be pasted without create rights."*/
                                new object[] { elementName, currentName }));
                            importInfo.RaiseProgressEvent(this, ex, false);
                        }
                        else if (!(thisObject.AFTransactable?.IsSystemDefined ?? false))
                        {
                            Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_CANNOT_UPDATE, /* "{0} '{1}' exists but cannot be updated without update import rights."*/
                                new object[] { elementName, currentName }));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            thisObject = null;
                        }

                    }
                }
            }

            // Counted as imported even when the object was found but not updated.
            AddAttributes:
            if (setAttributeCounts == true)
            {
                // Fix up status count for non-imported, imported, and most importantly new import objects
                // For CSV import we should only count the top level object imported
                importInfo.IncrementImportedCounts(true, childIdentity);
            }

            return thisObject;
        }
    #endregion
    }
    #endregion
}
