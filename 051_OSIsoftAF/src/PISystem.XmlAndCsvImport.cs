using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;
using System;
using System.Globalization;
using System.Xml;
using D = System.DateTime;
using Microsoft.VisualBasic.FileIO;
using System.IO;
using OSIsoft.AF.Data;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents a PI System.
    /// </summary>
    /// <seealso cref="OSIsoft.AF.AFObject" />
    /// <seealso cref="OSIsoft.AF.IAFSecurable" />
    /// <seealso cref="OSIsoft.AF.IAFNamedObject" />
    /// <seealso cref="OSIsoft.AF.IAFObjectDescription" />
    /// <seealso cref="OSIsoft.AF.Time.IAFTimeSource" />
    /// <seealso cref="System.IComparable{PISystem}" />
    /// <seealso cref="System.IEquatable{PISystem}" />
    /// <seealso cref="System.IDisposable" />
    public sealed partial class PISystem : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFTimeSource, IAFChangedEvent, IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
    {
        #region ImportExport

        /// <summary>
        /// Imports the XML representation of a structured data object to this PI System.
        /// </summary>
        /// <param name="importObject">The collection or parent Element on which to import the XML.</param>
        /// <param name="importMode">Determines several aspects of the actions that the client library will take as it imports the XML text:
        /// <ul><li> Import into children or siblings</li><li>Allows creation of new types as needed</li>
        /// <li>Allows updates of existing objects</li>
        /// <li>Controls whether AFObject <see cref="OSIsoft.AF.IAFObjectDescription.Description">Descriptions</see> are imported</li>
        /// <li>Determines if securities are imported</li>
        /// <li>Determines if the imported objects are checked in automatically</li>
        /// <li>Controls whether AF SDK clients can export UOM, PI Point and PI Point Category formatted XML as if they were Template formatted XML.</li>
        /// </ul></param>
        /// <param name="xmlStream">Stream containing the structured XML text to import.</param>
        /// <param name="eventHandler">Callback to send progress events to. Can be null.</param>
        /// <returns>The number of objects actually imported.</returns>
        /// <exception cref="System.ArgumentException">
        /// importMode must have the AllowUpdate flag set because the Database and UOMClasses must already be present on the parent PISystem.
        /// -or-
        /// Invalid starting element, expected either AF or UnitsOfMeasure.
        /// -or-
        /// Nothing in XML to import.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">No objects found to import into.</exception>
        /// <exception cref="System.InvalidOperationException">
        /// Expecting exactly one Database to exist and be configured on the PI system to import in UOM XML
        /// -or-
        /// Could not find configured UOMDatabase for UOMs to import.
        /// </exception>
        /// <seealso cref="PIImportMode"/>
        /// <exception cref="T:System.ArgumentNullException"><c>xmlStream</c> is <c>null</c>.</exception>
        public int ImportXml(
            object importObject,
            OSIsoft.AF.PIImportMode importMode,
            System.IO.Stream xmlStream,
            System.EventHandler<AFProgressEventArgs> eventHandler)
        {
            if (xmlStream == null)
                throw new ArgumentNullException(nameof(xmlStream));

            XmlReader reader = System.Xml.XmlReader.Create(xmlStream);

            return ImportXml(importObject, importMode, reader, eventHandler);
        }

        /// <summary>
        /// Imports the XML representation of a structured data object to this PI System.
        /// </summary>
        /// <param name="importObject">The collection or parent element on which to import the XML.</param>
        /// <param name="importMode">Determines several aspects of the actions that the client library will take as it imports the XML text:
        /// <ul><li>Import into children or siblings</li>
        /// <li>Allows creation of new types as needed</li>
        /// <li>Allows updates of existing objects</li>
        /// <li>Controls whether AFObject <see cref="OSIsoft.AF.IAFObjectDescription.Description">Descriptions</see> are imported</li>
        /// <li>Determines if securities are imported</li>
        /// <li>Determines if the imported objects are checked in automatically</li>
        /// <li>Controls whether AF SDK clients can export UOM, PI Point and PI Point Category formatted XML as if they were Template formatted XML.</li>
        /// </ul></param>
        /// <param name="reader">XmlReader containing the structured XML text to import</param>
        /// <param name="eventHandler">Callback to send progress events to.  Can be null.</param>
        /// <returns>The number of objects actually imported.</returns>
        /// <exception cref="System.ArgumentException">
        /// importMode must have the AllowUpdate flag set because the Database and UOMClasses must already be present on the parent PISystem.
        /// -or-
        /// Invalid starting element, expected either AF or UnitsOfMeasure.
        /// -or-
        /// Nothing in XML to import.
        /// </exception>
        /// <exception cref="System.OperationCanceledException">No objects found to import into.</exception>
        /// <exception cref="System.InvalidOperationException">
        /// Expecting exactly one Database to exist and be configured on the PI system to import in UOM XML
        /// -or-
        /// Could not find configured UOMDatabase for UOMs to import.
        /// </exception>
        /// <seealso cref="PIImportMode"/>
        /// <exception cref="T:System.ArgumentNullException"><c>reader</c> is <c>null</c>.</exception>
        public int ImportXml(
            object importObject,
            PIImportMode importMode,
            XmlReader reader,
            EventHandler<AFProgressEventArgs> eventHandler)
        {
            if (importObject == null)
                importObject = this;

            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            AFImportInfo importInfo = new AFImportInfo(importMode, true, this, reader, eventHandler);

            return ImportXmlInternal(importObject, importInfo);
        }

        internal int ImportXmlInternal(object importObject, AFImportInfo importInfo)
        {
            // AllowUpdate and GenerateUniqueNames conflict: one overwrites an existing object of
            // the same name and the other creates a renamed copy, so the mode is rejected before
            // anything is read.
            if (importInfo.AllowUpdate && importInfo.GenerateUniqueNames)
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_SET_ALLOWUPDATE_AND_GENERATEUNIQUENAMES, "importMode");
            // GenerateUniqueNames only has meaning when new objects may be created, so it requires
            // AllowCreate.
            if (!importInfo.AllowCreate && importInfo.GenerateUniqueNames)
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_SET_ALLOWCREATE_AND_GENERATEUNIQUENAMES, "importMode");
            if (importInfo.PreserveUniqueIDs)
            {
                // Keeping exported IDs needs AllowCreate and AutoCheckIn, and a paste is refused
                // with it, because the paste logic below may ask for unique names for copies of
                // objects that already exist.
                if (!importInfo.AllowCreate || !importInfo.AutoCheckIn)
                    throw new ArgumentException(
                        OSIsoft.AF.Properties.Resources.ERR_MUST_SET_ALLOWCREATE_WITH_PRESERVEUNIQUEIDS,
                        "importMode");
                if (importInfo.PasteOperation)
                    throw new ArgumentException(
                        OSIsoft.AF.Properties.Resources.ERR_CANNOT_SET_PASTEOPERATION_WITH_PRESERVEUNIQUEIDS,
                        "importMode");
            }
            // Determine that the mode is UseXml or UseCsv 
            // If both are set then throw an exception
            if (importInfo.UseCSV && importInfo.UseXML)
                throw new ArgumentException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_SET_USEXML_AND_USECSV_MODES, "importMode");

            // Counts only objects returned by the ImportXml calls on the chosen parent; references
            // and skipped elements add nothing.
            int numberOfItems = 0;

            // The current setting is saved so the finally block can restore it; notifications stay
            // off for the whole import, even when it fails.
            bool prevAutoCreateNotifications = this.AutoCreateNotificationsEnabled;
            // The result is handed to RaiseEventItems in the finally block, so queued events are
            // raised once after the import and not for every object.
            bool doWePopulate = EventQueue.InitEventItems();
            try
            {
                this.AutoCreateNotificationsEnabled = false;
                AFObject parentToUse = null;

                // check for End of XML
                // LAST Node in file should be.  </AF>

                while (importInfo.Read() == true)
                {
                    //// Return True if System is at an Xml Start Element 
                    if (importInfo.ReaderIsStartElement() == true)
                    {
                        // The first start element is the root and sets up the whole import; every
                        // later start element is an object passed to the parent chosen here.
                        if (parentToUse == null)
                        {
                            string impName = importInfo.ReaderCurrentNodeName;
                            // Only "AF", "Modeling" and "UnitsOfMeasure" roots are accepted,
                            // compared case-sensitively; any other root fails before any object is
                            // imported.
                            if (string.Compare(impName, "AF", StringComparison.Ordinal) != 0
                                // Accepts XML from AF 1.0 and AF 1.0 SP1 UOM XML files
                                && string.Compare(impName, "Modeling", StringComparison.Ordinal) != 0
                                && string.Compare(impName, "UnitsOfMeasure", StringComparison.Ordinal) != 0)
                                throw new ArgumentException(
                                    OSIsoft.AF.Properties.Resources.ERR_IMPORT_XML_INVALID_STARTING_ELEMENT, "xml");

                            importInfo.ExportedType =
                                importInfo.ReaderGetAttribute(EXPORTEDTYPE_XMLNAME);
                            importInfo.ExportedMode =
                                importInfo.ReaderGetAttribute(EXPORTMODE_XMLNAME);
                            importInfo.ExportedObjectName =
                                importInfo.ReaderGetAttribute(EXPORTEDOBJECT_XMLNAME);

                            // Check for Supported Schema Version
                            string schemaVersion = importInfo.ReaderGetAttribute(SCHEMAVERSION_XMLNAME);
                            string softwareVersion = importInfo.ReaderGetAttribute(SOFTWAREVERSION_XMLNAME);
                            string exportedSystem = importInfo.ReaderGetAttribute(PISYSTEM_XMLNAME);

                            // These root attributes describe where the export came from and are
                            // compared below with the paste target to decide on unique names and
                            // on the parent.
                            string identity = importInfo.ReaderGetAttribute("Identity");
                            string uniqueId = importInfo.ReaderGetAttribute("id");
                            string exportedParentKey = importInfo.ReaderGetAttribute(PARENTKEY_XMLNAME);
                            importInfo.ExportedParentKey = exportedParentKey;

                            // With no SchemaVersion attribute, importInfo.SchemaVersion keeps its
                            // earlier value and no version check is done.
                            if (schemaVersion != null)
                            {
                                // PTC-8959 : the release version of AF 5.0 PI Points has "5.0" as the Schema Version. This causes Exceptions when SchemaVersion is checked later in the code.
                                // Need to set it to "1.0" if this is an UnitsOfMeasure UOM XML file with SchemaVersion = "5.0"
                                // The other PI Point formats already use SchemaVersion = "1.0"
                                if (string.Equals(schemaVersion, "5.0", StringComparison.OrdinalIgnoreCase))
                                {
                                    // The "5.0" to "1.0" rewrite applies only to UnitsOfMeasure
                                    // files; a "5.0" value on any other root is checked against
                                    // the current schema as it stands.
                                    if ((string.Equals(impName, "UnitsOfMeasure", StringComparison.Ordinal)))
                                    {
                                        schemaVersion = "1.0";
                                    }
                                }

                                // Only the major part is compared, so a newer minor schema still
                                // imports and a higher major one is refused. A value that is not a
                                // version string throws here and is reported through the general
                                // catch.
                                Version schema = new Version(schemaVersion);
                                Version maxSchema = new Version(CURRENT_SCHEMA_VERSION);
                                if (schema.Major > maxSchema.Major)
                                {
                                    throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_NEWER_SCHEMA);
                                }
                                importInfo.SchemaVersion = schema;
                            }

                            if (softwareVersion != null)
                                importInfo.SoftwareVersion = new Version(softwareVersion);
                            else
                                importInfo.SoftwareVersion = new Version();	// set to 0.0.0.0

                            // PreserveIDsOnImport is only looked at with the internal AFImportMode if it is set
                            //	otherwise we will just default back to the regular PIImportMode's default behavior
                            //	in the current version of AF.
                            if (importInfo.PreserveUniqueIDs)
                            {
                                // issue an error that we cannot preserve id's if they were exported with NoUniqueID as their ExportMode
                                if (importInfo.ExportedMode.Contains(PIExportMode.NoUniqueID.ToString()))
                                {
                                    // This is only reported to the progress handler and the import
                                    // goes on. ExportedMode is read without a null check, so the
                                    // root must carry the export-mode attribute when
                                    // PreserveUniqueIDs is set.
                                    importInfo.RaiseProgressEvent(
                                        this,
                                        new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_CANT_PRESERVE_ID_NOUNIQUE_ID_EXPORTED),
                                        -1, -1, false);
                                }
                            }

                            // Pasting works out the ID of the target, and for UOMs and analyses a
                            // second class or model ID, to tell whether the data is being pasted
                            // back where it came from.
                            if (importInfo.PasteOperation)
                            {
                                string destID = string.Empty;
                                string destClassID = string.Empty;
                                if (importObject is OSIsoft.AF.UnitsOfMeasure.UOMs)
                                {
                                    //// the importObject is a UOMs collection first check if parent is a UOMDatabase or UOMClass
                                    UOMs theCollection = importObject as UOMs;
                                    // XmlConvert gives the same GUID string form the exporter
                                    // wrote to the parent key, so a plain string comparison can
                                    // match them.
                                    destID = XmlConvert.ToString(theCollection.Database.ID);
                                    if (theCollection.Class != null)
                                        destClassID = XmlConvert.ToString(theCollection.Class.ID);
                                }
                                else if (importObject is OSIsoft.AF.UnitsOfMeasure.UOM)
                                {
                                    //// the importObject is a UOM
                                    UOM uom = importObject as UOM;
                                    destID = XmlConvert.ToString(uom.Database.ID);
                                    // Unlike the UOMs case, a single UOM is expected to always
                                    // have a Class.
                                    destClassID = XmlConvert.ToString(uom.Class.ID);
                                }
                                else if (importObject is OSIsoft.AF.Analysis.AFModelAnalyses)
                                {
                                    OSIsoft.AF.Analysis.AFModelAnalyses analysisCollection = importObject as OSIsoft.AF.Analysis.AFModelAnalyses;
                                    if (analysisCollection.Database != null)
                                    {
                                        destID = XmlConvert.ToString(analysisCollection.Database.ID);
                                    }
                                    if (analysisCollection.Model != null)
                                    {
                                        destClassID = XmlConvert.ToString(analysisCollection.Model.ID);
                                    }
                                }
                                else if (importObject is AFObject)
                                {
                                    // Any AFObject not matched above uses its own ID. UOMs, UOM
                                    // and AFModelAnalyses come first so they can also set the
                                    // class or model ID.
                                    destID = XmlConvert.ToString(((AFObject)importObject).ID);
                                }
                                else if ((importObject is AFCollection)
                                         && ((AFCollection)importObject).ParentObject != null)
                                {
                                    destID = XmlConvert.ToString(((AFCollection)importObject).ParentObject.ID);
                                }

                                // make sure both the exportedby name and our name are the same before we do our copyguid check
                                // since copyguid feature requires that the database or system that you are doing the 
                                // copy on be on the same system
                                //
                                // if both are not the same then turn OFF copyguid check
                                //
                                if (exportedSystem != null
                                    && !string.Equals(exportedSystem, Name, System.StringComparison.OrdinalIgnoreCase))
                                    importInfo.Mode &= ~AFImportInfo.PreserveUniqueID;
                                else if (exportedParentKey == destID || exportedParentKey == destClassID)
                                {
                                    // We don't have a parent to set path on when we are importing on a database or other there is no parent
                                    importInfo.Mode |= PIImportMode.GenerateUniqueNames;
                                    if (importObject is AFObject)
                                        parentToUse = (AFObject)importObject;

                                    // Notification templates keep their own attribute mapping
                                    // mode; for everything else analyses and notifications are
                                    // cleared, and other objects try to resolve their attribute
                                    // references.
                                    if (!string.Equals(importInfo.ExportedType, "AFNotificationTemplate", StringComparison.Ordinal))
                                    {
                                        if (identity == AFIdentity.Analysis.ToString() ||
                                            identity == AFIdentity.AnalysisTemplate.ToString() ||
                                            identity == AFIdentity.Notification.ToString())
                                        {
                                            importInfo.AnalysisAttributeMapMode =
                                                AFImportInfo.AFAnalysisAttributeMappingMode.Clear;
                                        }
                                        else
                                        {
                                            importInfo.AnalysisAttributeMapMode =
                                                AFImportInfo.AFAnalysisAttributeMappingMode.TryToResolve;
                                        }
                                    }
                                }
                                else if (identity == AFIdentity.Analysis.ToString() ||
                                         identity == AFIdentity.AnalysisTemplate.ToString())
                                {
                                    // An analysis pasted onto itself goes to that analysis's
                                    // parent with a unique name; pasted anywhere else, it keeps
                                    // its name and drops preserved IDs.
                                    if (importObject is AFModelAnalysis && String.Equals(destID, uniqueId, System.StringComparison.OrdinalIgnoreCase))
                                    {
                                        importInfo.Mode |= PIImportMode.GenerateUniqueNames;
                                        parentToUse = ((AFObject)importObject).FindParentObject();
                                        if (!string.Equals(importInfo.ExportedType, "AFNotificationTemplate", StringComparison.Ordinal))
                                        {
                                            importInfo.AnalysisAttributeMapMode = AFImportInfo.AFAnalysisAttributeMappingMode.Clear;
                                        }
                                    }
                                    else
                                    {
                                        importInfo.Mode &= ~AFImportInfo.PreserveUniqueID;
                                        if (!string.Equals(importInfo.ExportedType, "AFNotificationTemplate", StringComparison.Ordinal))
                                        {
                                            importInfo.AnalysisAttributeMapMode =
                                                AFImportInfo.AFAnalysisAttributeMappingMode.TryToResolve;
                                        }
                                    }
                                }
                                else
                                {
                                    // We don't have a parent to set path on when we are importing on a database or other there is no parent
                                    // make sure only if we are import on a database or if this is not where the object was exported from
                                    // since SetPath on a Notification is not allowed.
                                    if ((importObject is AFDatabase && (identity == AFIdentity.Notification.ToString()
                                                                        || identity == AFIdentity.Analysis.ToString()
                                                                        || identity == AFIdentity.NotificationRule.ToString())))
                                    {
                                        importInfo.Mode |= PIImportMode.GenerateUniqueNames;
                                        parentToUse = (AFObject)importObject;
                                    }
                                    else if (importObject is AFObject)
                                    {
                                        // Pasting on the exported object itself means the copy
                                        // belongs next to it, so it goes under that object's
                                        // parent with a unique name.
                                        if (XmlConvert.ToString(((AFObject)importObject).ID) == uniqueId)
                                        {
                                            //// we are pasting on either a copy or its true parent
                                            //// we need to GenerateUniqueNames
                                            importInfo.Mode |= PIImportMode.GenerateUniqueNames;
                                            parentToUse = ((AFObject)importObject).FindParentObject();
                                        }
                                        else
                                        {
                                            //// we are pasting on something other than the true object or a copy
                                            //// we should NOT generate unique name
                                            parentToUse = (AFObject)importObject;
                                        }
                                    }
                                    else if (importObject is AFElements
                                             && !String.IsNullOrEmpty(uniqueId)
                                             && (((AFElements)importObject).Contains(new Guid(uniqueId))))
                                    {
                                        importInfo.Mode |= PIImportMode.GenerateUniqueNames;
                                    }
                                    else if ((importObject is AFElements && identity == AFIdentity.Element.ToString())
                                             || (importObject is AFAttributes && identity == AFIdentity.Attribute.ToString())
                                             || (importObject is AFElementTemplates && identity == AFIdentity.ElementTemplate.ToString())
                                             || (importObject is AFAttributeTemplates && identity == AFIdentity.AttributeTemplate.ToString()))
                                    {
                                        importInfo.Mode |= PIImportMode.GenerateUniqueNames;
                                    }
                                    else
                                        importInfo.Mode &= ~AFImportInfo.PreserveUniqueID;
                                }
                                // A paste always creates objects, whatever mode the caller passed.
                                importInfo.Mode |= PIImportMode.AllowCreate;
                                //// Make sure that SetPath and GenerateUniqueNames are not Both set
                                //// If it is then the GenerateUniqueNames takes priority and
                                ////	SetPath is cleared.
                                if (importInfo.GenerateUniqueNames)
                                    importInfo.Mode &= ~AFImportInfo.SetPath;
                                else if ((importObject is AFDatabase && identity == AFIdentity.Database.ToString())
                                         || (importObject is UOMDatabase
                                             || importObject is UOMClass
                                             || importObject is UOMClasses
                                             || importObject is UOMs))
                                    importInfo.Mode |= PIImportMode.AllowUpdate;
                            }

                            // When paste handling picked no parent, or this is not a paste, the
                            // parent comes from the type of importObject.
                            if (parentToUse == null)
                            {
                                if (importObject is AFCollection)
                                {
                                    //// we want to end up on the parent of the collection we were passed
                                    AFCollection coll = importObject as AFCollection;
                                    // A collection only takes a root whose identity is empty,
                                    // unknown, a named collection list, the collection's own
                                    // identity or item identity, or one of three allowed pairs.
                                    // Any other identity cancels with nothing imported.
                                    if (!String.IsNullOrEmpty(identity)
                                            &&
                                        coll.Identity != AFIdentity.Invalid
                                            &&
                                        // "Unknown" will cause problems for concrete subtypes of AFCollection because the Identity to Type lookup will fail.
                                        identity != nameof(AFIdentity.Unknown) &&
                                        identity != AFIdentity.NamedCollectionList.ToString() &&
                                        coll.Identity.ToString() != identity &&
                                        coll.ItemIdentity.ToString() != identity &&
                                        !(coll.Identity == AFIdentity.ElementTemplates && identity == AFIdentity.NotificationTemplate.ToString()) &&
                                        !(coll.Identity == AFIdentity.Elements && identity == AFIdentity.Model.ToString()) &&
                                        !(coll.Identity == AFIdentity.Attributes && identity == AFIdentity.AttributeList.ToString())

                                        )
                                    {
                                        // This cancel has no inner exception, so the catch below
                                        // ends the import quietly and the finally block reports
                                        // the result.
                                        throw new OperationCanceledException(
                                            OSIsoft.AF.Properties.Resources.ERR_IMPORT_NOTHING_TO_IMPORT);
                                    }

                                    // Items are imported through the collection's owner, so the
                                    // parent becomes the owning object and not the collection.
                                    parentToUse = coll.ParentObject;
                                }
                                else if (importObject is AFObject)
                                {
                                    // For a normal import with unique names, importing onto the
                                    // exported object itself places the copy under that object's
                                    // parent.
                                    if (!importInfo.PasteOperation &&
                                        importInfo.GenerateUniqueNames &&
                                        importInfo.AllowCreate &&
                                        XmlConvert.ToString(((AFObject)importObject).ID) == uniqueId)
                                    {
                                        // we are pasting on either a copy or its true parent
                                        parentToUse = ((AFObject)importObject).FindParentObject();
                                    }
                                    else
                                    {
                                        parentToUse = importObject as AFObject;
                                    }
                                }
                                else
                                    parentToUse = this;
                            }
                            // A collection with no ParentObject leaves parentToUse null, and then
                            // every child element is read but not imported.
                            if (parentToUse != null)
                            {
                                importInfo.ImportObject = parentToUse;
                            }
                        }
                        else
                        {
                            string element = importInfo.ReaderCurrentNodeName;
                            AFIdentity identity = AFObject.IdentityFromImportName(element);
                                    
                            // Unknown element names are skipped with all their children, so their
                            // contents do not reach the parent.
                            if (AFIdentity.Invalid == identity)
                                importInfo.ReaderSkip();
                            else
                            {
                                // set im.next identity (type)
                                importInfo.SetNextIdentity(identity);

                                // The operation and reference type are carried on importInfo for
                                // the next ImportXml or ImportReference call to use.
                                if (importInfo.ReaderHasAttributes)
                                {
                                    string operation = importInfo.ReaderGetAttribute(
                                        XML_OPERATION_ATTR);
                                    if (!string.IsNullOrEmpty(operation))
                                        importInfo.NextOperation = operation;

                                    string refType =
                                        importInfo.ReaderGetAttribute(
                                            "ReferenceType");
                                    if (!string.IsNullOrEmpty(refType))
                                    {
                                        importInfo.NextReferenceObjName = refType;
                                        importInfo.NextReferenceObjIdentity =
                                            AFIdentity.ReferenceType;
                                    }
                                }
                                if (parentToUse != null)
                                {
                                    //// Instead of including a bunch of static members for every combination of reference types
                                    //// We are going to let the object know that we are starting to import something that is a reference 
                                    //// and what the name of that reference is.
                                    if (element.EndsWith(XML_REF, System.StringComparison.OrdinalIgnoreCase))
                                        parentToUse.ImportReference(importInfo, element, null, false);
                                    else
                                        numberOfItems += parentToUse.ImportXml(importInfo, element);
                                }
                            }
                        }
                    }
                    

                    //// done
                    if (importInfo.ReaderAtObjectEnd("AF"))
                        break;
                }
                // If the im.next identity does not get reset, later calls to Import appear to be nulls
                importInfo.SetNextIdentity(AFIdentity.Unknown);

                // Deferred changes, such as references to objects later in the file, are applied
                // after the whole document is read; any that still fail stay in DeferredChanges.
                importInfo.ProcessFinalDeferredChanges();

                if (importInfo.HasDeferredChanges)
                {
                    // Assigned deferred changes to report progress
                    foreach (AFDeferredChange change in importInfo.DeferredChanges)
                    {
                        if (change != null)
                        {
                            // Report the event including DataItemIndex and Position
                            object[] d = change.ChangeData;
                            // ChangeData is expected to hold at least two entries: the affected
                            // object and an error message. With an object the failure is reported
                            // against it; without one, a general error is reported against this
                            // system.
                            if (d[0] != null && d[0] is AFObject && d[1] is string)
                            {
                                // Did not happen until ProcessFinalDeferredChanges
                                Exception ex = new InvalidOperationException((String)d[1]);
                                importInfo.RaiseProgressEvent(d[0] as AFObject, ex, change.OriginalLineNumber, change.OriginalPosition, true);
                            }
                            else if (d[1] != null)
                            {
                                Exception ex = new InvalidOperationException(
                                                        OSIsoft.AF.Properties.Resources.ERR_IMPORT_ERROR_OCCURRED +
                                                        "\r\n" +
                                                        OSIsoft.AF.Properties.Resources.ERR_IMPORT_UNABLE_TO_PROCESS_ALL_CHANGES);
                                importInfo.RaiseProgressEvent(this, ex, change.OriginalLineNumber, change.OriginalPosition, true);
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException canceledException)
            {
                //// If an inner exception exists, report the warning.
                //// Otherwise, just stop the import operation.
                if (canceledException.InnerException != null)
                    throw;
            }
            catch (Exception ex)
            {
                // Any other failure goes to the progress handler and is not thrown, so the caller
                // gets the partial count and must check the reported errors.
                importInfo.RaiseProgressEvent(this, ex, false);
            }
            finally
            {
                // Clear resources associated with the reader and writer and raise notification about the outcome of the operation
                importInfo.CloseReader();

                // Only one final status is sent: errors outrank cancellation, and cancellation
                // outranks success.
                if (importInfo.HasEventHandler)
                {
                    if (importInfo.ErrorCount > 0)
                    {
                        AFProgressEventArgs eArgs = new AFProgressEventArgs(
                                        AFProgressStatus.CompleteWithErrors,
                                        Identity,
                                        ID,
                                        OSIsoft.AF.Properties.Resources.MSG_ACTION_COMPLETE_WITH_ERRORS);
                        importInfo.RaiseProgressEvent(this, eArgs);
                    }
                    else if (importInfo.Canceled)
                    {
                        AFProgressEventArgs eArgs = new AFProgressEventArgs(
                                        AFProgressStatus.Canceled,
                                        Identity,
                                        ID,
                                        OSIsoft.AF.Properties.Resources.MSG_ACTION_CANCELED);
                        importInfo.RaiseProgressEvent(this, eArgs);
                    }
                    else
                    {
                        AFProgressEventArgs eArgs = new AFProgressEventArgs(
                                        AFProgressStatus.Complete,
                                        Identity,
                                        ID,
                                        OSIsoft.AF.Properties.Resources.MSG_ACTION_COMPLETE);
                        importInfo.RaiseProgressEvent(this, eArgs);
                    }
                }
                //// only re-enable these if we are supposed to
                if (prevAutoCreateNotifications)
                    this.AutoCreateNotificationsEnabled = true;

                EventQueue.RaiseEventItems(doWePopulate);
            }

            return numberOfItems;
        }

        /// <summary>
        /// Imports the CSV representation of a structured data object to this PI System.
        /// </summary>
        /// <param name="targetDB">
        /// The target database to import on.
        /// </param>
        /// <param name="importMode">Determines several aspects of the actions that the client library will take as it imports the CSV text:
        /// <ul><li> Import into children or siblings</li><li>Allows creation of new types as needed</li>
        /// <li>Allows updates of existing objects</li>
        /// <li>Controls whether AFObject <see cref="OSIsoft.AF.IAFObjectDescription.Description">Descriptions</see> are imported</li>
        /// <li>Determines if securities are imported</li>
        /// <li>Determines if the imported objects are checked in automatically</li>
        /// <li>Controls whether AF SDK clients can export UOM, PI Point and PI Point Category formatted CSV as if they were Template formatted CSV.</li>
        /// </ul></param>
        /// <param name="culture">Culture information</param>
        /// <param name="handler">The handle of the control or form window to which to send progress reports during the import. Can be null.</param>
        /// <param name="csvData">String arg that contains the CSV data</param>
        /// <returns>The number of objects actually imported.</returns>
        public int ImportCsv(
            AFDatabase targetDB,
            PIImportMode importMode,
            CultureInfo culture,
            string csvData,
            EventHandler<AFProgressEventArgs> handler)
        {
            if (!string.IsNullOrEmpty(csvData))
            {
                // Text with line breaks, or text that does not name an existing file, is parsed as
                // CSV content. Otherwise the text is opened as a file path by TextFieldParser.
                if (csvData.Contains("\n") || !File.Exists(csvData))
                {
                    StringReader stringReader = new StringReader(csvData);
                    TextFieldParser parser = new TextFieldParser(stringReader);
                    if (stringReader != null)
                    {
                        return ImportCsv(targetDB, importMode, culture, parser, handler);
                    }
                }
                else
                {
                    TextFieldParser filePaser = new TextFieldParser(csvData);
                    return ImportCsv(targetDB, importMode, culture, filePaser, handler);
                }
            }
            // Null or empty text imports nothing and returns 0 without reading anything.
            return 0;
        }

        /// <summary>
        /// Imports the CSV representation of a structured data object to this PI System.
        /// </summary>
        /// <param name="targetDB">
        /// The target database to import on.
        /// </param>
        /// <param name="importMode">Determines several aspects of the actions that the client library will take as it imports the CSV text:
        /// <ul><li> Import into children or siblings</li><li>Allows creation of new types as needed</li>
        /// <li>Allows updates of existing objects</li>
        /// <li>Controls whether AFObject <see cref="OSIsoft.AF.IAFObjectDescription.Description">Descriptions</see> are imported</li>
        /// <li>Determines if securities are imported</li>
        /// <li>Determines if the imported objects are checked in automatically</li>
        /// <li>Controls whether AF SDK clients can export UOM, PI Point and PI Point Category formatted CSV as if they were Template formatted CSV.</li>
        /// </ul></param>
        /// <param name="culture">Culture information</param>
        /// <param name="handler">The handle of the control or form window to which to send progress reports during the import. Can be null.</param>
        /// <param name="csvStream">Stream that contains the CSV data</param>
        /// <returns>The number of objects actually imported.</returns>
        public int ImportCsv(
            AFDatabase targetDB,
            PIImportMode importMode,
            CultureInfo culture,
            System.IO.Stream csvStream,
            EventHandler<AFProgressEventArgs> handler)
        {
            // The parser is built on the caller's stream and handed to the parser overload to
            // import.
            TextFieldParser textFieldParser = new TextFieldParser(csvStream);
            return ImportCsv(targetDB, importMode, culture, textFieldParser, handler);
        }
        #endregion
    }
}
