/*
 * Builds the import side of an asset database: ImportNodeAdd turns each imported node into a new
 * child object chosen by its identity, resolves named templates and reference types in this
 * database, and then passes the node's values to that object's ImportNodeUpdate. Names written as
 * backslash paths for elements, models and event frames are forwarded to the parent object that
 * the path names. ImportAddReference links elements or event frames that already exist, and queues
 * an AFDeferredChange when the target is missing or has pending edits; ImportDeferred later
 * replays those entries using the same object-array layout. ImportRemove takes imported objects
 * out again by identity, and ImportEnd checks in or applies the changes. Lookup failures are
 * reported through importInfo.RaiseProgressEvent and give a null result rather than an exception,
 * and the reference-type properties at the end load ReferenceTypes on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Permissions;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using AFAsset = OSIsoft.AF.Asset;
using AFNotification = OSIsoft.AF.Notification;

namespace OSIsoft.AF
{
	/// <summary>
	/// This defines a PI Asset Framework database that resides on a PI asset server
	/// </summary>
    public sealed partial class AFDatabase : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFChangedEvent, IComparable<AFDatabase>, IAFObjectContext
	{
        /// <summary>
        /// Database-level entry point for an imported child node: it passes this database's own
        /// Elements collection to the overload below, so an element created at this level becomes a
        /// root element.
        /// </summary>
        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            return ImportNodeAdd(importInfo, identity, childName, childID, nodeValues, Elements);
        }

        /// <summary>
        /// As ImportNodeAdd above; an imported element goes into <paramref name="elements"/> (the
        /// root elements of this database, or the children of an element that imports it).
        /// </summary>
        internal AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues, AFElements elements)
        {
            // An empty ID means the source gave none, so a new one is generated through NewGuid
            // for this identity before any branch uses childID. The branches below build their
            // objects with this ID, and the path branches forward it to the parent that takes
            // over.
            if (childID == Guid.Empty)
            {
                childID = NewGuid(this, identity);
            }
            
            // The identity picks the target collection and the object type. Every branch that
            // creates something applies the node values with ImportNodeUpdate after creating the
            // object. Identities with no case here reach default and produce null.
            switch (identity)
            {
            case (AFIdentity.Analysis):
				{
					// Get the template for this analysis instance if it has one
					AFAnalysisTemplate template = null;
					// nodeValues is a non-generic IDictionary keyed by column name, so a missing
					// column reads as null and "as string" also gives null for a non-string value.
					// Either way the analysis is built with no template.
					string tempStr = nodeValues[XML_TEMPLATE_COL] as string;
					if (!String.IsNullOrEmpty(tempStr))
					{
						// The template must already exist in this database's AnalysisTemplates by
						// that name. If it does not, the node is abandoned before any analysis
						// object is constructed.
						template = AnalysisTemplates[tempStr];
						if (template == null)
						{
							Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_INVALID_ANALYSIS_TEMPLATE,
								tempStr, childName, FriendlyName(true, false)));
							// The error goes to the progress event instead of being thrown, so the
							// import can go on with later nodes. The null return tells the caller
							// that nothing was created for this node.
							importInfo.RaiseProgressEvent(this, ex, true);
							return null;
						}
					}

					// An AFModelAnalysis is built when the node's identity column says
					// "AFModelAnalysis", compared without regard to case, or when the whole source
					// uses the AF1 schema. Every other analysis node becomes a plain AFAnalysis.
					if (String.Equals(nodeValues[XML_IDENTITY_COL] as string, "AFModelAnalysis", StringComparison.OrdinalIgnoreCase)
						|| importInfo.IsAF1Schema)
					{
						// The raw child name is passed through ExpandAndValidateName under the
						// Analysis identity before the model analysis is constructed with the
						// optional template.
						AFModelAnalysis m = new AFModelAnalysis(
							this, childID, ExpandAndValidateName(AFIdentity.Analysis, this, childName, "name"), template);
						if (m != null)
							m.ImportNodeUpdate(importInfo, m.Name, nodeValues);
						return m;
					}
					else
					{
						// The plain analysis gets the same name expansion and optional template,
						// and false as its last constructor argument.
						AFAnalysis a = new AFAnalysis(
							this, childID, ExpandAndValidateName(AFIdentity.Analysis, this, childName, "name"), template, false);
						if (a != null)
						{
							// we are pasting a new analysis which has a template that was
							// just created as part of the same paste op.
							bool unrooted = false;
							// The detach happens only during a paste and only when the analysis
							// came in bound to a template. unrooted records that it happened, so
							// the output mappings can be reconciled after the values are in.
							if (importInfo.PasteOperation && a.HasTemplate)
							{
								a.DetachFromTemplate();
								unrooted = true;
							}

							// The values are applied to the analysis after any detach. The
							// reconciliation that follows needs both the unrooted flag and a
							// non-null AnalysisRule, and it uses
							// importInfo.AnalysisAttributeMapMode with the analysis target cast to
							// AFObject.
							a.ImportNodeUpdate(importInfo, a.Name, nodeValues);

							// If we unrooted the analysis because has a "similar" template,
							// now reconcile its output attribute mappings
							if (a.AnalysisRule != null && unrooted)
							{
								// don't bother saving, ImportNodeUpdate above saved it
								a.AnalysisRule.ReconcileOutputMappings(
									importInfo.AnalysisAttributeMapMode, a.Target as AFObject);
							}
						}

						return a;
					}
				}
            // This branch and the category, enumeration set, reference type, table and table
            // connection branches share one pattern: AddInternal with the ID and name, then
            // ImportNodeUpdate when the result is not null. A null from AddInternal is handed back
            // unchanged.
            case AFIdentity.AnalysisTemplate:
                {
                    AFAnalysisTemplate a = AnalysisTemplates.AddInternal(childID, childName);
                    if (a != null)
                    {
                        a.ImportNodeUpdate(importInfo, a.Name, nodeValues);
                    }
                    return a;
                }
            // The six category identities differ only in which category collection of this
            // database receives the new AFCategory. Each one fills the category from the node
            // values in the same way.
            case AFIdentity.CategoryAnalysis:
                {
                    AFCategory category = AnalysisCategories.AddInternal(childID, childName);
                    if (category != null)
                    {
                        category.ImportNodeUpdate(importInfo, category.Name, nodeValues);
                    }
                    return category;
                }
            case AFIdentity.CategoryAttribute:
                {
                    AFCategory category = AttributeCategories.AddInternal(childID, childName);
                    if (category != null)
                    {
                        category.ImportNodeUpdate(importInfo, category.Name, nodeValues);
                    }
                    return category;
                }
            case AFIdentity.CategoryElement:
                {
                    AFCategory category = ElementCategories.AddInternal(childID, childName);
                    if (category != null)
                    {
                        category.ImportNodeUpdate(importInfo, category.Name, nodeValues);
                    }
                    return category;
                }
            case AFIdentity.CategoryNotificationRule:
                {
                    AFCategory category = NotificationRuleCategories.AddInternal(childID, childName);
                    if (category != null)
                    {
                        category.ImportNodeUpdate(importInfo, category.Name, nodeValues);
                    }
                    return category;
                }
            case AFIdentity.CategoryReferenceType:
                {
                    AFCategory category = ReferenceTypeCategories.AddInternal(childID, childName);
                    if (category != null)
                    {
                        category.ImportNodeUpdate(importInfo, category.Name, nodeValues);
                    }
                    return category;
                }
            case AFIdentity.CategoryTable:
                {
                    AFCategory category = TableCategories.AddInternal(childID, childName);
                    if (category != null)
                    {
                        category.ImportNodeUpdate(importInfo, category.Name, nodeValues);
                    }
                    return category;
                }
            // Handles the name path. With "\Plant" the last backslash is at index 0, so the
            // element is imported here as "Plant". With "Plant\Unit1\Pump" the last backslash is
            // at index 11: the element "Plant\Unit1" is looked up in Elements, and the name "Pump"
            // is handed to that element's ImportNodeAdd.
            case (AFIdentity.Element):
                {
                    // set the child name, accounting for existing element paths or the
                    if (!String.IsNullOrEmpty(childName))
                    {
                        // where is the last backslash
                        int lindex = childName.LastIndexOf('\\');

                        // is the backslash at index 0 (meaning it's a rooted name with backslash)
                        if (lindex == 0)
                        {
                            // A single leading backslash only marks the name as rooted, so it is
                            // dropped and the element is created at this level.
                            childName = childName.Substring(1);
                        }
                        // does the name contain a backslash specifying element path?
                        else if (lindex > 0)  // yes, use that element to import stuff
                        {
                            // see if the element exists
                            AFElement parentElement = Elements[childName.Substring(0, lindex)];

                            // The parent element found by the path does the actual import. Casting
                            // its result with "as AFElement" turns any non-element result into
                            // null.
                            if (parentElement != null)
                            {
                                // we don't seem to be pointing at the actual element, 
                                // so send rest of name to that element to see what it thinks
                                return parentElement.ImportNodeAdd(importInfo, identity, childName.Substring(lindex + 1), childID, nodeValues) as AFElement;
                            }
                            else
                            {
                                // When the parent path does not resolve, the error names that path
                                // and this database. No element is created for the node.
                                Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_ELEMENT_NOT_FOUND,
                                    childName.Substring(0, lindex), FriendlyName(true, false)));
                                importInfo.RaiseProgressEvent(this, ex, true);
                                return null;
                            }
                        }
                    }

                    // The reference type for an element comes from
                    // importInfo.NextReferenceObjName, which is read here and not from the node
                    // values. The path branch above returns before this point, so in that case the
                    // staged name is left for the parent's call.
                    AFReferenceType refType = null;
                    string refTypeName = importInfo.NextReferenceObjName; 
                    // The staged name and identity are cleared before the name is validated. A
                    // staged value therefore affects at most this one element, even when the
                    // lookup below fails, and it cannot carry over to a later node.
                    importInfo.NextReferenceObjName = null;
                    importInfo.NextReferenceObjIdentity = AFIdentity.Unknown;
                    if (!String.IsNullOrEmpty(refTypeName))
                    {
                        // The staged name must match a reference type already in this database. If
                        // it does not, the error is reported and the element is not created.
                        refType = ReferenceTypes[refTypeName];
                        if (refType == null)
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_REFERENCETYPE_NOT_FOUND,
                                refTypeName, childName, FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }
                        if (refType.Strength != AFReferenceStrength.Strong)
                        {
                            // This could still be an issue when importing a library which has soft references and tries to import
                            // but that would be a very obscure case. The alternative would be to scan the library package before importing
                            // to see if there are any soft ref types. Not worth the time at present.
                            if (importInfo.SoftwareVersion == null || importInfo.SoftwareVersion < new Version(2, 2, 0, 0))
                            {
                                // We want the stronger relationship between composition and default.
                                //   Simply wipe out the reference type if we're trying to import a soft reference from an older PI AF Server
                                //   and we'll get either the default (child-parent) or composition (strong relationship), depending on the content.
                                refType = null;
                            }
                        }
                    }

                    AFElement element = null;
                    // The template is optional, but a named template must exist in
                    // ElementTemplates. Otherwise the element is refused before it is created.
                    string templateName = nodeValues[XML_TEMPLATE_COL] as string;
                    if (!String.IsNullOrEmpty(templateName))
                    {
                        AFAsset.AFElementTemplate template = ElementTemplates[templateName];
                        if (template == null)
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_ELEMENT_TEMPLATE_NOT_FOUND,
                                templateName, childName, FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }
                        // With a template, the element is created through
                        // AFBaseElement.Create<AFElement>, which is given this database. Without
                        // one, it is constructed directly with null for the second argument.
                        element = AFBaseElement.Create<AFElement>(this, childID, childName, template, null, null, false);
                    }
                    else
                    {
                        element = new AFElement(AFIdentity.Element, null, childID, childName, null, false);
                    }

                    if (element != null)
                    {
                        // The element joins the target collection (root Elements or a parent's
                        // children, depending on the overload) with the resolved refType before
                        // its values are imported. ImportNodeUpdate therefore runs on an element
                        // that is already attached.
                        elements.Add(element, refType);
                        element.ImportNodeUpdate(importInfo, element.Name, nodeValues);
                    }
                    return element;
                }
            case (AFIdentity.ElementTemplate):
                {
                    // A node whose InstanceType column is exactly "Notification" (an ordinal,
                    // case-sensitive comparison) becomes an AFNotificationTemplate. The "?." with
                    // "== true" sends a missing column to the plain element template path.
                    string instanceType = nodeValues["InstanceType"] as string;
                    if (instanceType?.Equals("Notification") == true)
                    {
                        AFNotificationTemplate t = new AFNotificationTemplate(childID, childName);
                        // The notification template is constructed directly and added with
                        // ElementTemplates.Add, while plain templates go through AddInternal. Both
                        // kinds end up in the same ElementTemplates collection.
                        ElementTemplates.Add(t);
                        if (t != null)
                        {
                            t.ImportNodeUpdate(importInfo, t.Name, nodeValues);
                        }                        
                        return t;
                    }
                    else
                    {
                        AFElementTemplate t = ElementTemplates.AddInternal(childID, childName);
                        if (t != null)
                        {
                            t.ImportNodeUpdate(importInfo, t.Name, nodeValues);
                        }
                        return t;
                    }
                }
            case (AFIdentity.EnumerationSet):
                {
                    // Enumeration sets follow the shared AddInternal pattern; the new set is
                    // filled from the node values only when AddInternal returns one.
                    AFEnumerationSet ennumerationSet = EnumerationSets.AddInternal(childID, childName);
                    if (ennumerationSet != null)
                    {
                        ennumerationSet.ImportNodeUpdate(importInfo, ennumerationSet.Name, nodeValues);
                    }
                    return ennumerationSet;
                }
            // Event frames use the same rooted-name and path handling as elements, but the parent
            // is found by path with FindEventFrameInDatabase, not in Elements, and the rest of the
            // name goes to that event frame's ImportNodeAdd.
            case (AFIdentity.EventFrame):
                {
                    AFEventFrame ef = null;

                    if (!String.IsNullOrEmpty(childName))
                    {
                        // where is the last backslash
                        int lindex = childName.LastIndexOf('\\');

                        // is the backslash at index 0 (meaning it's a rooted name with backslash)
                        if (lindex == 0)
                        {
                            childName = childName.Substring(1);
                        }
                        // does the name contain a backslash specifying event frame path?
                        else if (lindex > 0)  // yes, use that event frame to import stuff
                        {
                            // see if the element exists
                            AFEventFrame p = AFEventFrame.FindEventFrameInDatabase(this, childName.Substring(0, lindex), Guid.Empty, true);

                            // Guid.Empty was passed in the lookup above, so the parent is matched
                            // by its path alone. Its ImportNodeAdd result is cast with "as
                            // AFEventFrame", so any other result becomes null.
                            if (p != null)  // found the event frame
                            {
                                // call the ImportNodeAdd for the event frame found
                                ef = p.ImportNodeAdd(importInfo, identity, childName.Substring(lindex + 1), childID, nodeValues) as AFEventFrame;
                                return ef;
                            }
                            else  // did not find the event frame
                            {
                                Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_EVENTFRAME_NOT_FOUND,
                                    childName.Substring(0, lindex), FriendlyName(true, false)));
                                importInfo.RaiseProgressEvent(this, ex, true);
                                return null;
                            }
                        }
                    }

                    // attempt to pick up the template
                    AFAsset.AFElementTemplate template = null;
                    // Event frame templates are looked up in ElementTemplates, the same collection
                    // that element templates use. A name that does not resolve stops the event
                    // frame from being created.
                    string templateName = nodeValues[XML_TEMPLATE_COL] as string;
                    if (!String.IsNullOrEmpty(templateName))
                    {
                        template = ElementTemplates[templateName];
                        if (template == null)
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_EVENTFRAME_TEMPLATE_NOT_FOUND,
                                templateName, childName, FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }
                    }

                    // finally create the new AFEventFrame
                    ef = new AFEventFrame(this, childID, childName, template, null, false);

                    if (ef != null)
                    {
                        // ImportDeferLocking runs after ImportNodeUpdate and is given the same
                        // node values. The Transfer branch below uses the same two calls in the
                        // same order.
                        ef.ImportNodeUpdate(importInfo, ef.Name, nodeValues);  // import the event frame
                        AFEventFrame.ImportDeferLocking(importInfo, ef, nodeValues);
                    }

                    return ef;
                }
            // Models follow the element branch with two differences: the reference type name comes
            // from the node's own "ReferenceType" column and not from importInfo, and the model is
            // always added to this database's Elements, never to the elements argument.
            case (AFIdentity.Model):
                {
                    AFModel m = null;

                    // The path handling matches the element branch. "Plant\Unit1\M" sends "M" to
                    // the element "Plant\Unit1"; that element's result is cast with "as AFModel".
                    if (!String.IsNullOrEmpty(childName))
                    {
                        // where is the last backslash
                        int lindex = childName.LastIndexOf('\\');

                        // is the backslash at index 0 (meaning it's a rooted name with backslash)
                        if (lindex == 0)
                        {
                            childName = childName.Substring(1);
                        }
                        // does the name contain a backslash specifying element path?
                        else if (lindex > 0)  // yes, use that element to import stuff
                        {
                            // see if the element exists
                            AFElement element = Elements[childName.Substring(0, lindex)];

                            if (element != null)
                            {
                                // we don't seem to be pointing at the actual element, 
                                // so send rest of name to that element to see what it thinks
                                m = element.ImportNodeAdd(importInfo, identity, childName.Substring(lindex + 1), childID, nodeValues) as AFModel;
                                return m;
                            }
                            else
                            {
                                Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_ELEMENT_NOT_FOUND,
                                    childName.Substring(0, lindex), FriendlyName(true, false)));
                                importInfo.RaiseProgressEvent(this, ex, true);
                                return null;
                            }
                        }
                    }

                    AFReferenceType refType = null;
                    // Here the reference type name is read from the node values, so nothing staged
                    // on importInfo is read or cleared by a model node.
                    string refTypeName = nodeValues["ReferenceType"] as string;
                    if (!String.IsNullOrEmpty(refTypeName))
                    {
                        refType = ReferenceTypes[refTypeName];
                        if (refType == null)
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_REFERENCETYPE_NOT_FOUND,
                                refTypeName, childName, FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }
                        if (refType.Strength != AFReferenceStrength.Strong)
                        {
                            // This could still be an issue when importing a library which has soft references and tries to import
                            // but that would be a very obscure case. The alternative would be to scan the library package before importing
                            // to see if there are any soft ref types. Not worth the time at present.
                            if (importInfo.SoftwareVersion == null || importInfo.SoftwareVersion < new Version(2, 2, 0, 0))
                            {
                                // We want the stronger relationship between composition and default.
                                //   Simply wipe out the reference type if we're trying to import a soft reference from an older PI AF Server
                                //   and we'll get either the default (child-parent) or composition (strong relationship), depending on the content.
                                refType = null;
                            }
                        }
                    }

                    string templateName = nodeValues[XML_TEMPLATE_COL] as string;
                    if (!String.IsNullOrEmpty(templateName))
                    {
                        AFAsset.AFElementTemplate template = ElementTemplates[templateName];
                        if (template == null)
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_ELEMENT_TEMPLATE_NOT_FOUND,
                                templateName, childName, FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }
                        // A templated model is created through AFBaseElement.Create<AFModel>. An
                        // untemplated model is constructed with null as its first argument.
                        m = AFBaseElement.Create<AFModel>(this, childID, childName, template, null, null, false);
                    }
                    else
                    {
                        m = new AFModel(null, childID, childName, null, false);
                    }
                    if (m != null)
                    {
                        // Elements.Add accepts the model with the resolved refType, and the
                        // model's values are imported only after it has been added.
                        Elements.Add(m, refType);
                        m.ImportNodeUpdate(importInfo, m.Name, nodeValues);
                    }
                    return m;
                }
            // Notifications are created only when PISystem is set and supports the Notification
            // feature. With no PISystem the branch returns null without reporting anything.
            case (AFIdentity.Notification):
                {
                    AFNotification.AFNotification n = null;

                    // Make sure notification features are supported
                    if (PISystem != null)
                    {
                        // When the feature is missing, the error names the server version and
                        // system name, and n stays null, so nothing is created.
                        if (!PISystem.Supports(PISystemFeatures.Notification))
                        {
                            Exception ex = new NotSupportedException(AFSupport.FormatString(Resources.ERR_LEGACY_NOTIFICATION_FEATURE_NOT_SUPPORTED,
                                PISystem.ServerVersion, PISystem.Name));
                            importInfo.RaiseProgressEvent(this, ex, true);
                        }
                        else
                        {
                            AFNotificationTemplate template = null;
                            string templateName = nodeValues[XML_TEMPLATE_COL] as string;
                            if (!String.IsNullOrEmpty(templateName))
                            {
                                // Capture the template for this notification, if one was given
                                template = ElementTemplates[templateName] as AFNotificationTemplate;
                                if (template == null)
                                {
                                    Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_INVALID_NOTIFICATION_TEMPLATE,
                                        templateName, childName, FriendlyName(true, false)));
                                    importInfo.RaiseProgressEvent(this, ex, true);
                                    return null;
                                }
                            }

                            // The notification is built with this database, the ID, the name and
                            // the optional template, and its values are imported only when it was
                            // created.
                            n = new AFNotification.AFNotification(this, childID, childName, template, null, false);
                            if (n != null)
                            {
                                n.ImportNodeUpdate(importInfo, n.Name, nodeValues);
                            }
                        }
                    }

                    return n;
                }
            case (AFIdentity.NotificationTemplate):
                {
                    AFNotificationTemplate t = null;
                    
                    // Make sure notification template features are supported
                    if (PISystem != null)
                    {
                        // Notification templates check the NotificationTemplate feature; they
                        // report the same message on failure and return null.
                        if (!PISystem.Supports(PISystemFeatures.NotificationTemplate))
                        {
                            Exception ex = new NotSupportedException(AFSupport.FormatString(Resources.ERR_LEGACY_NOTIFICATION_FEATURE_NOT_SUPPORTED,
                                PISystem.ServerVersion, PISystem.Name));
                            importInfo.RaiseProgressEvent(this, ex, true);
                        }
                        else
                        {
                            // The template is constructed directly and added to ElementTemplates
                            // before ImportNodeUpdate, the same order used by the InstanceType
                            // branch above.
                            t = new AFNotificationTemplate(childID, childName);
                            ElementTemplates.Add(t);

                            if (t != null)
                            {
                                t.ImportNodeUpdate(importInfo, t.Name, nodeValues);
                            }
                        }
                    }
                    return t;
                }
            case (AFIdentity.ReferenceType):
                {
                    // A reference type carries two extra names: the "ChildName" column is passed
                    // as the child-to-parent name and the "ParentName" column as the
                    // parent-to-child name. A missing column is passed as null.
                    string childToParentName = nodeValues["ChildName"] as string;
                    string parentToChildName = nodeValues["ParentName"] as string;
                    AFReferenceType t = ReferenceTypes.AddInternal(childID, childName, childToParentName, parentToChildName);
                    if (t != null)
                    {
                        t.ImportNodeUpdate(importInfo, t.Name, nodeValues);
                    }
                    return t;
                }
			case (AFIdentity.Table):
				{
					// Tables are added with DBNull.Value as the third AddInternal argument; the
					// node values are then applied to the new table.
					AFTable t = Tables.AddInternal(childID, childName, DBNull.Value);
					if (t != null)
					{
						t.ImportNodeUpdate(importInfo, t.Name, nodeValues);
					}
					return t;
				}
            case (AFIdentity.TableConnection):
                {
                    // Table connections follow the shared pattern: AddInternal with the ID and
                    // name, then ImportNodeUpdate when that returns an object.
                    AFTableConnection t = TableConnections.AddInternal(childID, childName);
                    if (t != null)
                    {
                        t.ImportNodeUpdate(importInfo, t.Name, nodeValues);
                    }
                    return t;
                }
            // Transfers take an optional element template like event frames. A named template that
            // is not found reports ERR_IMPORT_TRANSFER_TEMPLATE_NOT_FOUND and creates nothing.
            case (AFIdentity.Transfer):
                {
                    // create the transfer
                    AFTransfer tf = null;

                    AFAsset.AFElementTemplate template = null;
                    string templateName = nodeValues[XML_TEMPLATE_COL] as string;
                    if (!String.IsNullOrEmpty(templateName))
                    {
                        template = ElementTemplates[templateName];
                        if (template == null)
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_TRANSFER_TEMPLATE_NOT_FOUND,
                                templateName, childName, FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }
                    }

                    // The transfer is constructed with two false flags, then filled from the node
                    // values and passed to ImportDeferLocking, in the same order as event frames.
                    tf = new AFTransfer(this, childID, childName, template, false, false);

                    if (tf != null)
                    {
                        tf.ImportNodeUpdate(importInfo, tf.Name, nodeValues);
                        AFEventFrame.ImportDeferLocking(importInfo, tf, nodeValues);
                    }

                    return tf;
                }
            // The Unknown identity is imported as an extended property of this database. Load runs
            // first, and the property collection is created on first use if it does not exist yet.
            case (AFIdentity.Unknown):
                {
                    // Don't give ourself to the library SDK because it'll just get back a null result
                    if (!importInfo.LoadingLibrary)
                    {
                        Load();

                        if (_extendedProperties == null)
                        {
                            _extendedProperties = new AFAsset.AFExtendedProperties(this);
                        }

                        // The property is added by ID and name with null as its third argument,
                        // and its value comes from ImportNodeUpdate.
                        AFAsset.AFExtendedProperty prop = _extendedProperties.AddInternal(childID, childName, null, true);
                        if (prop != null)
                        {
                            prop.ImportNodeUpdate(importInfo, prop.Name, nodeValues);
                        }
                        return prop;
                    }
                    else
                    {
                        return null;
                    }
                }
            // These identities belong to the server rather than the database, so the node is
            // handed unchanged to PISystem.ImportNodeAdd and its result is returned.
            case AFIdentity.UOMDatabase:
            case AFIdentity.Contact:
            case AFIdentity.NotificationContactTemplate:
            case AFIdentity.SecurityIdentity:
            case AFIdentity.SecurityMapping:
            case AFIdentity.DeliveryFormat:
                {
                    return PISystem.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
                }
            // Units of measure and their classes go to the PISystem's UOMDatabase, one level below
            // the server.
            case AFIdentity.UOM:
            case AFIdentity.UOMClass:
                {
                    return PISystem.UOMDatabase.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
                }
            // Any other identity is not imported at database level and gives null.
            default:
                    return null;
            }
        }

        /// <summary>
        /// Attaches an object that already exists under this database as a reference. Element and
        /// model references resolve to elements, and event frame references are marked as root. A
        /// referent that cannot be used yet is queued for ImportDeferred.
        /// </summary>
        internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
        {
            try
            {
                switch (identity)
                {
                    case AFIdentity.Element:
                    case AFIdentity.Model:
                        {
                            // HINT: during tpt<->xml conversions the import of an element reference in a relationship needs to specify the element explicitly (to differentiate it from a model)
                            // even if there's a valid RefType (e.g. step 1 Element->Model 2 Element->Instance1). Prepend the module as 'AFElement' to the refname.
                            if (importInfo.IsAF1Schema)
                            {
                                // In AF1 schema sources an element inside a path is written with
                                // an extra "AFElement" segment. For example,
                                // "Plant\AFElement\Unit1" becomes "Plant\Unit1" before the lookup.
                                refName = refName.Replace("\\AFElement\\", "\\");
                            }

							// The same soft-reference rule as in ImportNodeAdd applies here, with
							// a null check first because the caller may pass no reference type.
							if (refType != null && refType.Strength != AFReferenceStrength.Strong)
							{
								// This could still be an issue when importing a library which has soft references and tries to import
								// but that would be a very obscure case. The alternative would be to scan the library package before importing
								// to see if there are any soft ref types. Not worth the time at present.
								if (importInfo.SoftwareVersion == null || importInfo.SoftwareVersion < new Version(2,2,0,0))
								{
									// We want the stronger relationship between composition and default.
									//   Simply wipe out the reference type if we're trying to import a soft reference from an older PI AF Server
									//   and we'll get either the default (child-parent) or composition (strong relationship), depending on the content.
									refType = null;
								}
							}

							// There are three outcomes. A referent that is found and not dirty is
							// added at once. A dirty one is queued together with the element
							// object. One that is not found is queued with its name and ID so it
							// can be looked up again later.
							AFAsset.AFElement referent = Elements[refName];
                            if (referent != null && referent.IsDirty == false)
                            {
                                Elements.Add(referent, refType);
                            }
                            else if (referent != null)
                            {
                                string progressMsg = AFSupport.FormatString(Resources.ERR_IMPORT_REFERENCED_ELEMENT_NOT_FOUND,
                                    refName, FriendlyName(true, false));
                                // Slot 2 of the queued array is the type name joined with XML_REF,
                                // which ImportDeferred matches on. Slot 3 holds the element itself
                                // here, so the replay can add it without looking it up again.
                                AFDeferredChange change = new AFDeferredChange(new object[] { this, progressMsg, typeof(AFAsset.AFElement).Name + XML_REF, referent, refType }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                                importInfo.AddDeferredChange(change);
                            }
                            else
                            {
                                string progressMsg = AFSupport.FormatString(Resources.ERR_IMPORT_REFERENCED_ELEMENT_NOT_FOUND,
                                    refName, FriendlyName(true, false));
                                // For a missing element, slot 3 holds the reference name and the
                                // refID and refType follow it. ImportDeferred looks the name up
                                // again in Elements when it replays the entry.
                                AFDeferredChange change = new AFDeferredChange(new object[] { this, progressMsg, typeof(AFAsset.AFElement).Name + XML_REF, refName, refID, refType }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                                importInfo.AddDeferredChange(change);
                            }
                            // The referent is returned even when it was only queued, and it is
                            // null when the lookup failed.
                            return referent;
                        }
                    case AFIdentity.EventFrame:
                        {
                            // Event frames are found by both name and ID. Marking one as root is
                            // how the reference takes effect, as opposed to adding it to a
                            // collection.
                            AFEventFrame referent = AFEventFrame.FindEventFrameInDatabase(this, refName, refID, true);
                            if (referent != null)
                            {
                                // Note that this call makes this mapping work like a root-level paste/import
                                //   This shouldn't really be a problem because other references to an element would force it to be rooted anyway...
                                if (referent.IsDirty)
                                {
                                    // Pending changes to a dirty event frame are applied through
                                    // this database's ApplyChanges for objects checked out on this
                                    // thread before IsRoot is set.
                                    ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutThisThread);
                                }
                                referent.IsRoot = true;
                            }
                            else
                            {
                                string progressMsg = AFSupport.FormatString(Resources.ERR_IMPORT_REFERENCED_EVENTFRAME_NOT_FOUND,
                                    refName, Name);
                                // A missing event frame is queued with its name in slot 3 and its
                                // refID in slot 4. ImportDeferred unboxes slot 4 as a Guid.
                                AFDeferredChange change = new AFDeferredChange(new object[] { this, progressMsg, typeof(AFEventFrame).Name + XML_REF, refName, refID, refType }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                                importInfo.AddDeferredChange(change);
                            }
                            return referent;
                        }
                }
            }
            catch (Exception ex)
            {
                // Exceptions that AFImportInfo accepts as catchable are reported. A true result
                // from RaiseProgressEvent ends with null; a false result falls through to the base
                // call. Any other exception is rethrown with "throw;", which keeps its original
                // stack trace.
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                    {
                        return null;
                    }
                }
                else
                {
                    throw;
                }
            }
            // This base call handles identities other than element, model and event frame, and
            // also a handled exception whose progress event returned false.
            return base.ImportAddReference(importInfo, identity, refName, refID, refType);
        }

        /// <summary>
        /// Takes an imported object out of this database by its identity. Collection members are
        /// removed from their collection, standalone objects are deleted, and server-level or UOM
        /// objects are passed to PISystem or its UOMDatabase.
        /// </summary>
        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            switch (afobject.Identity)
            {
                // Analyses are deleted through the object itself, and only after the type check
                // shows the object really is an AFAnalysis.
                case AFIdentity.Analysis:
                    AFAnalysis a = afobject as AFAnalysis;
                    if (a != null)
                    {
                        a.Delete();
                    }
                    break;
                // The category cases mirror ImportNodeAdd: each identity removes from the same
                // collection it added to, with an "as" cast on the object.
                case AFIdentity.AnalysisTemplate:
                    AnalysisTemplates.Remove(afobject as AFAnalysisTemplate);
                    break;
                case AFIdentity.CategoryAnalysis:
                    AnalysisCategories.Remove(afobject as AFCategory);
                    break;
                case AFIdentity.CategoryAttribute:
                    AttributeCategories.Remove(afobject as AFCategory);
                    break;
                case AFIdentity.CategoryElement:
                    ElementCategories.Remove(afobject as AFCategory);
                    break;
                case AFIdentity.CategoryNotificationRule:
                    NotificationRuleCategories.Remove(afobject as AFCategory);
                    break;
                case AFIdentity.CategoryReferenceType:
                    ReferenceTypeCategories.Remove(afobject as AFCategory);
                    break;
                case AFIdentity.CategoryTable:
                    TableCategories.Remove(afobject as AFCategory);
                    break;
                // Models were added to Elements in ImportNodeAdd, so both identities are removed
                // from Elements as AFElement.
                case (AFIdentity.Element):
                case (AFIdentity.Model):
                    Elements.Remove(afobject as AFAsset.AFElement);
                    break;
                // Notification templates share ElementTemplates with element templates, so one
                // removal covers both identities.
                case (AFIdentity.ElementTemplate):
                case (AFIdentity.NotificationTemplate):
                    ElementTemplates.Remove(afobject as AFAsset.AFElementTemplate);
                    break;
                case (AFIdentity.EnumerationSet):
                    EnumerationSets.Remove(afobject as AFAsset.AFEnumerationSet);
                    break;
                // Event frames are not held in a database collection here, so they are deleted
                // directly.
                case (AFIdentity.EventFrame):
                    (afobject as AFEventFrame).Delete();
                    break;
                case (AFIdentity.Notification):
                    AFNotification.AFNotification n = afobject as AFNotification.AFNotification;
                    if (n != null)
                    {
                        n.Delete();
                    }
                    break;
                // Notification rules and rule templates are deleted through the object after a
                // type check; ImportNodeAdd above has no case that creates them.
                case (AFIdentity.NotificationRule):
                    AFNotification.AFNotificationRule nr = afobject as AFNotification.AFNotificationRule;
                    if (nr != null) 
                    {
                        nr.Delete();
                    }
                    break;
                case (AFIdentity.NotificationRuleTemplate):
                    AFNotification.AFNotificationRuleTemplate nrt = afobject as AFNotification.AFNotificationRuleTemplate;
                    if (nrt != null)
                    {
                        nrt.Delete();
                    }
                    break;
                case (AFIdentity.ReferenceType):
                    ReferenceTypes.Remove(afobject as AFAsset.AFReferenceType);
                    break;
                case (AFIdentity.Table):
                    Tables.Remove(afobject as AFAsset.AFTable);
                    break;
                case (AFIdentity.TableConnection):
                    TableConnections.Remove(afobject as AFAsset.AFTableConnection);
                    break;
                // Transfers, like event frames, are deleted directly on the object.
                case (AFIdentity.Transfer):
                    (afobject as AFTransfer).Delete();
                    break;
                case (AFIdentity.Unknown):
                    // An Unknown object that is an extended property is removed from
                    // ExtendedProperties by its name. Anything else with that identity goes to the
                    // base class.
                    AFAsset.AFExtendedProperty p = afobject as AFAsset.AFExtendedProperty;
                    if (p != null)
                    {
						ExtendedProperties.Remove(p.Name);
                    }
                    else
                    {
                        base.ImportRemove(importInfo, afobject);
                    }
                    break;
                // These server-level identities are handed to PISystem, the same place
                // ImportNodeAdd created them.
                case (AFIdentity.Contact):
                case (AFIdentity.NotificationContactTemplate):
                case (AFIdentity.SecurityIdentity):
                case (AFIdentity.SecurityMapping):
                    PISystem.ImportRemove(importInfo, afobject);
                    break;
                // Units of measure and their classes are removed through the PISystem's
                // UOMDatabase, matching where they were added.
                case (AFIdentity.UOM):
                case (AFIdentity.UOMClass):
                    PISystem.UOMDatabase.ImportRemove(importInfo, afobject);
                    break;
                // Identities not handled at database level are left to the base class.
                default:
                    base.ImportRemove(importInfo, afobject);
                    break;
            }
        }

        /// <summary>
        /// Runs when the database node's import finishes. The base class is given its turn first,
        /// and then this thread's checked-out objects are either checked in or only applied,
        /// depending on importInfo.AutoCheckIn.
        /// </summary>
        internal override void ImportEnd(AFImportInfo importInfo, IDictionary nodeValues)
        {
            // give our parent the opportunity to do its thing
            base.ImportEnd(importInfo, nodeValues);

            if (importInfo.AutoCheckIn)
                CheckIn(AFCheckedOutMode.ObjectsCheckedOutThisThread);
            else
                ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutThisThread);
        }

        /// <summary>
        /// Replays an entry queued by ImportAddReference. Slot 2 picks the kind and slot 3 holds
        /// the object or its name. It returns true when the reference was made and false when the
        /// referent still cannot be found.
        /// </summary>
        internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChanges)
        {
            string nodeName = deferredChanges[2] as string;
            // Element entries hold either the element itself or its name in slot 3; the "as
            // AFElement" cast tells the two apart.
            if (nodeName == (typeof(AFAsset.AFElement).Name + XML_REF))
            {
                AFAsset.AFElement referent = deferredChanges[3] as AFAsset.AFElement;
                if (referent != null)
                {
                    // A referent still dirty at replay time has its pending changes applied for
                    // this thread before it is added with the slot 4 reference type.
                    if (referent.IsDirty)
                    {
                        ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutThisThread);
                    }
                    Elements.Add(referent, deferredChanges[4] as AFReferenceType);
                    return true;
                }
                else
                {
                    // For a name entry, the element is looked up again, since it may have been
                    // imported after the reference was queued. If it is still missing, control
                    // reaches the false result at the end.
                    string refName = deferredChanges[3] as string;
                    AFReferenceType refType = deferredChanges[4] as AFReferenceType;
                    referent = Elements[refName];
                    if (referent != null)
                    {
                        if (referent.IsDirty)
                        {
                            ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutThisThread);
                        }
                        Elements.Add(referent, refType);
                        return true;
                    }
                }
            }
            else if (nodeName == (typeof(AFEventFrame).Name + XML_REF))
            {
                string refName = deferredChanges[3] as string;
                // The unboxing cast needs slot 4 to be a Guid; ImportAddReference stores refID
                // there for event frames.
                Guid refID = (Guid)deferredChanges[4];
                AFEventFrame referent = AFEventFrame.FindEventFrameInDatabase(this, refName, refID, true);
                if (referent != null)
                {
                    // Note that this call makes this mapping work like a root-level paste/import
                    //   This shouldn't really be a problem because other references to an element would force it to be rooted anyway...
                    if (referent.IsDirty)
                    {
                        ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutThisThread);
                    }
                    // As in ImportAddReference, a resolved event frame is made root after any
                    // pending changes are applied.
                    referent.IsRoot = true;
                    return true;
                }
            }
            // False is returned for an unmatched node name or a referent that still does not
            // resolve.
            return false;
        }

        /// <summary>
        /// Loads ReferenceTypes when the caller forces it or when the collection has not been
        /// loaded yet; otherwise it does nothing.
        /// </summary>
        private void LoadReferernceTypes(bool force)
        {
            if (force || !ReferenceTypes.IsLoaded)
                ReferenceTypes.ForceLoad();
        }

        /// <summary>
        /// The default reference type is the parent-child type, and reading it goes through the
        /// lazy load below.
        /// </summary>
        internal AFAsset.AFReferenceType DefaultReferenceType { [DebuggerStepThrough()] get { return ParentChildReferenceType; } }
        internal AFAsset.AFReferenceType ParentChildReferenceType
        {
            [DebuggerStepThrough()]
            get {
				// A null backing field forces ReferenceTypes.ForceLoad on every read until the
				// field is set. A non-null field loads only if the collection has not been loaded
				// yet. The field is then returned as it stands, which can still be null.
				LoadReferernceTypes(parentChildReferenceType == null); 
				return parentChildReferenceType; 
			}
            // The setter only stores the field and does not trigger a load.
            [DebuggerStepThrough()]
            set { parentChildReferenceType = value; }
        }
        internal AFAsset.AFReferenceType CompositionReferenceType
        {
            [DebuggerStepThrough()]
            get {
				// The composition type uses the same rule: each read forces a reload while its
				// field is null.
				LoadReferernceTypes(compositionReferenceType == null); 
				return compositionReferenceType; 
			}
            [DebuggerStepThrough()]
            set { compositionReferenceType = value; }
        }
        internal AFAsset.AFReferenceType WeakReferenceType
        {
            [DebuggerStepThrough()]
            get {
				// The weak type follows the same lazy-load rule, keyed on its own backing field.
				LoadReferernceTypes(weakReferenceType == null); 
				return weakReferenceType; 
			}
            [DebuggerStepThrough()]
            set { weakReferenceType = value; }
        }

        /// <summary>
        /// The explicit IAFObjectContext members describe the database as a context: its system is
        /// its own PISystem, its database is itself, and it has no parent collection.
        /// </summary>
        PISystem IAFObjectContext.PISystem
        {
            get
            {
                return PISystem;
            }
        }

        AFDatabase IAFObjectContext.Database
        {
            get
            {
                // A database is its own database context.
                return this;
            }
        }

        AFCollection IAFObjectContext.ParentCollection
        {
            get
            {
                // Through this interface the database reports no parent collection, so null is
                // returned.
                return null;
            }
        }
    }
}
