using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF 
{
    /// <summary>
    /// Base object for all PI AF elements.
    /// </summary>
    public abstract partial class AFObject : IComparable<AFObject>, IComparable, IEquatable<AFObject>, ISerializable, IPIPersist
    {
        #region Miscellaneous internal methods

        /// <summary>
        /// Finds an extended property by ID, by name, or both, in the order picked by preferName.
        /// It returns the first match, or null when nothing matches or when this object's type is
        /// not one of the listed owners.
        /// </summary>
        internal virtual AFExtendedProperty FindChildExtendedProperty(string childName, Guid childID, bool preferName)
        {
            AFExtendedProperty xProp = null;

            // The ID lookup runs first only when an ID is given and the caller does not prefer the
            // name. The name lookup below then serves as the fallback.
            if (childID != Guid.Empty && !preferName)
            {
                if (this is AFBaseElement)
                {
                    xProp = ((AFBaseElement)this).FindExtendedPropertyByID(childID);
                }
                else if (this is AFElementTemplate)
                {
                    xProp = ((AFElementTemplate)this).FindExtendedPropertyByID(childID);
                }
                else if (this is AFAnalysis)
                {
                    xProp = ((AFAnalysis)this).FindExtendedPropertyByID(childID);
                }
                else if (this is AFAnalysisTemplate)
                {
                    xProp = ((AFAnalysisTemplate)this).FindExtendedPropertyByID(childID);
                }
                else if (this is AFTable)
                {
                    xProp = ((AFTable)this).FindExtendedPropertyByID(childID);
                }
                else if (this is AFDatabase)
                {
                    xProp = ((AFDatabase)this).FindExtendedPropertyByID(childID);
                }
                else if (this is PISystem)
                {
                    xProp = ((PISystem)this).FindExtendedPropertyByID(childID);
                }
                else
                {
                    // Types outside this list have no extended properties to search, so the method
                    // returns null at once instead of trying the other key.
                    return null;
                }
            }

            // This runs when the ID lookup found nothing or never ran. An empty or null name skips
            // it, so with neither an ID nor a name the result is null.
            if (xProp == null && !string.IsNullOrEmpty(childName))
            {
                if (this is AFBaseElement)
                {
                    xProp = ((AFBaseElement)this).FindExtendedPropertyByName(childName);
                }
                else if (this is AFElementTemplate)
                {
                    xProp = ((AFElementTemplate)this).FindExtendedPropertyByName(childName);
                }
                else if (this is AFAnalysis)
                {
                    xProp = ((AFAnalysis)this).FindExtendedPropertyByName(childName);
                }
                else if (this is AFAnalysisTemplate)
                {
                    xProp = ((AFAnalysisTemplate)this).FindExtendedPropertyByName(childName);
                }
                else if (this is AFTable)
                {
                    xProp = ((AFTable)this).FindExtendedPropertyByName(childName);
                }
                else if (this is AFDatabase)
                {
                    xProp = ((AFDatabase)this).FindExtendedPropertyByName(childName);
                }
                else if (this is PISystem)
                {
                    xProp = ((PISystem)this).FindExtendedPropertyByName(childName);
                }
                else
                {
                    return null;
                }
            }

            // This is the mirror case: when the name is preferred, the ID is tried only after the
            // name lookup found nothing. At most one ID lookup ever runs, because this block and
            // the first one require opposite values of preferName.
            if (xProp == null && childID != Guid.Empty && preferName)
            {
                if (this is AFBaseElement)
                {
                    xProp = ((AFBaseElement)this).FindExtendedPropertyByID(childID);
                }
                else if (this is AFElementTemplate)
                {
                    xProp = ((AFElementTemplate)this).FindExtendedPropertyByID(childID);
                }
                else if (this is AFAnalysis)
                {
                    xProp = ((AFAnalysis)this).FindExtendedPropertyByID(childID);
                }
                else if (this is AFAnalysisTemplate)
                {
                    xProp = ((AFAnalysisTemplate)this).FindExtendedPropertyByID(childID);
                }
                else if (this is AFTable)
                {
                    xProp = ((AFTable)this).FindExtendedPropertyByID(childID);
                }
                else if (this is AFDatabase)
                {
                    xProp = ((AFDatabase)this).FindExtendedPropertyByID(childID);
                }
                else if (this is PISystem)
                {
                    xProp = ((PISystem)this).FindExtendedPropertyByID(childID);
                }
                else
                {
                    return null;
                }
            }

            return xProp;
        }

        #endregion

        #region Export and Import

        /// <summary>
        /// Internal collection for CSV column names.
        /// </summary>
        internal static StringDictionary CsvColumnDictionary
        {
            get { 
                // The dictionary is built lazily and shared by all instances. It maps the XML
                // identity and ID column names to their CSV headings, and CSV column names are
                // resolved through it.
                if (_csvColNameDictionary == null)
                {
                    _csvColNameDictionary = new StringDictionary();
                    _csvColNameDictionary[XML_IDENTITY_COL] = CSV_IDENTITY_COL;
                    _csvColNameDictionary[XML_ID_COL] = CSV_UNIQUEID_COL;
                }
                return _csvColNameDictionary;
            }
        }

        /// <summary>
        /// Determine if the specified objects are either preferred or has some preference for their owner to also be included.
        /// </summary>
        /// <param name="exportInfo">Information about the object being exported (Export Object).</param>
        /// <param name="includePeers">True to include peers of the specified object.</param>
        /// <param name="topLevelOnly">True if the object is a root object.</param>
        /// <returns>Return True if the specified object is included - So the caller will not include processing its referenced objects.</returns>
        internal virtual bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            // If delete is pending, skip it
            if (IsDeleted)
            {
                return false;
            }

            // AddToExportList gives false when the object is already listed, so an object reached
            // twice through references is expanded only once. That also stops reference cycles
            // from recursing without end.
            if (exportInfo.AddToExportList(this) && !exportInfo.NoReferences)
            {
                // Security identities are pulled in only for a full-reference, security-enabled
                // export that is not a whole-database export.
                if (exportInfo.AllReferences && exportInfo.Security && !exportInfo.DatabaseExport)
                {
                    // Include security completely related to this object
                    IAFSecurable securable = this as IAFSecurable;

                    // If we are a securable object and not a security or a case or event chain (because we found a reference to it) save the security
                    if (securable != null
                            && (Identity != AFIdentity.SecurityIdentity)
                            && (Identity != AFIdentity.SecurityMapping)
                            && (Identity != AFIdentity.Case)
                            && (Identity != AFIdentity.Transfer))
                    {
                        long securityId = securable.Security.SecurityDescriptorId;

                        // If we have never exported the security descriptor then loop through its individual entries exporting them
                        if (exportInfo.AddToExportSecurityIdList(securityId))
                        {
                            foreach (AFSecurityEntry securityEntry in securable.Security.GetSecurityEntries())
                            {
                                AFSecurityIdentity cloneIdentity = securityEntry.Identity;

                                if (cloneIdentity != null)
                                {
                                    cloneIdentity.ExportBuildList(exportInfo, false, false);
                                }
                            }
                        }
                    }
                }

                if (exportInfo.HasEventHandler)
                {
                    // Progress for list building is reported only for these container-level types,
                    // which keeps the event count low on large exports.
                    if (this is UOMDatabase || this is AFBaseElement || this is AFElementTemplate || this is AFDatabase || this is PISystem)
                    {
                        var e = new AFProgressEventArgs(AFProgressStatus.InProgress, Identity, ID,
                                                        AFSupport.FormatString(Properties.Resources.MSG_PREPARING_LIST,
                                                                               EncodeName(AFEncodeType.FriendlyName,
                                                                                          false)));
                        exportInfo.RaiseProgressEvent(this, e);
                        // Cancelling makes this object count as not included, even though it was
                        // already added to the export list.
                        if (e.CancelNext)
                        {
                            return false;
                        }
                    }
                }

                // True tells the caller this object was newly added, so it goes on to process the
                // object's referenced objects.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Development support for export.
        /// </summary>
        /// <param name="exportInfo">Information about the object being exported (Export Object).</param>
        /// <returns></returns>
        virtual internal int Export(AFExportInfo exportInfo)
        {
            // If delete is pending, skip it
            if (IsDeleted)
            {
                return 0;
            }

            if (ExportSkip(exportInfo))
            {
                return 0;
            }

            IAFTransactable transactableObject = this as IAFTransactable;
            AFDatabase database = this as AFDatabase;
            AFDeliveryFormat transportObject = this as AFDeliveryFormat;
            PISystem system = this as PISystem;
            UOMClass uomClass = this as UOMClass;
            UOMGroup uomGroup = this as UOMGroup;

            if (exportInfo.HasEventHandler &&
                (exportInfo.UseCSV || 
                transactableObject != null || 
                database != null || 
                transportObject != null || 
                system != null || 
                uomClass != null) ||
                (uomGroup != null))
            {
                // Only generate the progress messages for XML Export.
                if (exportInfo.UseXML)
                {
                    var e = new AFProgressEventArgs(AFProgressStatus.InProgress, Identity, ID,
                                                    AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_SHORT,
                                                                           EncodeName(AFEncodeType.FriendlyName, false)));
                    exportInfo.RaiseProgressEvent(this, e);
                    if (e.CancelNext)
                    {
                        // A cancelled object is still counted, so the progress count stays in step
                        // with the number of objects visited.
                        exportInfo.ExportedCount++;
                        return 0;
                    }
                }
            }

            ExportStart(exportInfo);
            ExportCore(exportInfo);
            ExportChildren(exportInfo);
            ExportEnd(exportInfo);

            // Only these kinds of objects advance ExportedCount. Nested values such as attributes
            // are written inside their owner and are not counted on their own.
            if (exportInfo.UseCSV || 
                transactableObject != null || 
                database != null || 
                system != null ||
                uomClass != null)
            {
                exportInfo.ExportedCount++;
            }

            return 1;
        }

        /// <summary>
        /// Internal virtual ExportObjectReference.
        /// </summary>
        /// <param name="exportInfo">Information about the object being exported (Export Object).</param>
        virtual internal void ExportReference(AFExportInfo exportInfo)
        {
            if (exportInfo.UseXML)
            {
                string refName = GetType().Name + XML_REF;
                if (exportInfo.UniqueID)
                {
                    exportInfo.ExportStartElement(refName);
                    // We have to write the ID independently because ExportValue uses write element string.
                    exportInfo.WriteAttributeID(ID);
                    exportInfo.ExportValue(MyName);
                    exportInfo.ExportEndElement();
                }
                else
                {
                    // Without unique IDs, the reference is written as a single element whose text
                    // is the name.
                    exportInfo.ExportStringValue(refName, MyName);
                }
            }
            else if (exportInfo.UseCSV)
            {
                // When exporting a CSV file use the code for the native objects so that the values are put in the 
                // CSV columns
                InternalExportCore(exportInfo);
            }
        }

        /// <summary>
        /// Internal virtual ExportSkip.
        /// </summary>
        /// <param name="exportInfo">Information about the object being exported (Export Object).</param>
        virtual internal bool ExportSkip(AFExportInfo exportInfo)
        {
            // Do not skip this by default
            return false;
        }

        /// <summary>
        /// Internal virtual ExportStart.
        /// </summary>
        /// <param name="exportInfo">Information about the object being exported (Export Object).</param>
        virtual internal void ExportStart(AFExportInfo exportInfo)
        {
            if (exportInfo.UseXML)
            {
                string tagName = GetType().Name;
                exportInfo.ExportStartElement(tagName);
            }
        }

        /// <summary>
        /// Internal virtual ExportCore.
        /// </summary>
        /// <param name="exportInfo">Information about the object being exported (Export Object).</param>
        virtual internal void ExportCore(AFExportInfo exportInfo)
        {
            InternalExportCore(exportInfo);
        }

        private void InternalExportCore(AFExportInfo exportInfo)
        {
            // Get the CSV column name and value dictionary if it is a CVS export
            StringDictionary valuesByColumnName = null;
            if (exportInfo.UseCSV)
            {
                valuesByColumnName = CsvColumnDictionary;
            }

            string objectName = string.Empty;

            // A case whose name is just its ID text gets an empty name. The ID check below then
            // writes the ID instead, so the same value is not written twice.
            if (this is AFCase && MyName == ID.ToString())
            {
                objectName = string.Empty;
            }
            else if ((this is AFElement || this is AFEventFrame) && exportInfo.UseCSV && exportInfo.ExportObjectIsReference)
            {
                // SDK NOTE: The reason for this change is that CSV and XML are using the current object's UniqueID for a "Reference Only"
                //       This works fine in many cases as long as the name of the top level object is for a Root Element or Event Frame.
                //       However, it didn't work in the case where you had "Imoprted" an Element into a different Root or Element and what you
                //       wanted was the flattened result of the ultimate Parent Structure.
                if (this is AFElement)
                {
                    // SDK NOTE: PrimaryPath*... is NOT thread safe or stable (could call UnregisterWithParent at anytime during Load)
                    objectName = ((AFElement)this).PrimaryPathFromDatabase;
                }
                else if (this is AFEventFrame)
                {
                    // SDK NOTE: PrimaryPath*... is NOT thread safe or stable (could call UnregisterWithParent at anytime during Load)
                    objectName = ((AFEventFrame)this).PrimaryPathFromDatabase;
                }
            }
            else if (exportInfo.Flat && this is AFElement && exportInfo.ExportObject != this)
            {
                // SDK NOTE: PrimaryPath*... is NOT thread safe or stable (could call UnregisterWithParent at anytime during Load)
                var element = (this as AFElement);
                
                if (exportInfo.ExportObject is AFDatabase)
                {
                    objectName = element.PrimaryPathFromDatabase;
                }
                else
                {
                    objectName = element.PrimaryPathFromElement(exportInfo.ExportObject as AFElement, false);
                }
            }
            else if (exportInfo.Flat && this is AFEventFrame && exportInfo.ExportObject != this && ((AFEventFrame)this).CheckEventFrameChildrenSupported(false))
            {
                // SDK NOTE: PrimaryPath*... is NOT thread safe or stable (could call UnregisterWithParent at anytime during Load)
                var eventFrame = (this as AFEventFrame);

                if (exportInfo.ExportObject is AFDatabase)
                {
                    objectName = eventFrame.PrimaryPathFromDatabase;
                }
                else
                {
                    objectName = eventFrame.PrimaryPathFromEventFrame(exportInfo.ExportObject as AFEventFrame, false);
                }
            }
            else if (exportInfo.Flat && this is AFAttributeTemplate && MyElementTemplate != null)
            {
                // SDK NOTE: PrimaryPath*... is NOT thread safe or stable (could call UnregisterWithParent at anytime during Load)
                objectName = GetPath(MyElementTemplate);
            }
            else if (exportInfo.Flat && this is AFAttribute && MyBaseElement != null)
            {
                // SDK NOTE: PrimaryPath*... is NOT thread safe or stable (could call UnregisterWithParent at anytime during Load)
                objectName = GetPath(MyBaseElement);
            }
            else
            {
                objectName = MyName;
            }

            // For proper ordering, ID must be first for parsing XML. We also want to include the ID whenever possible (if the name is empty)
            if (exportInfo.UniqueID || string.IsNullOrEmpty(objectName))
            {
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(valuesByColumnName, XML_ID_COL), XmlConvert.ToString(ID));
            }

            if (!string.IsNullOrEmpty(objectName))
            {
                exportInfo.ExportStringValue("Name", objectName);
            }

            if (exportInfo.UseCSV)
            {
                if (exportInfo.IncludeCSVSelected)
                {
                    // If the first heading is already a variant of the "selected" column, the
                    // caller's own spelling is reused so the value lands in the existing column.
                    if ((exportInfo.ExportHeadings != null)
                        && exportInfo.ExportHeadings[0] != null
                        && AFCsvColumn.StringIsVariantOfSelectedX(exportInfo.ExportHeadings[0]))
                    {
                        exportInfo.ExportStringValue(exportInfo.ExportHeadings[0], "x");
                    }
                    else
                    {
                        exportInfo.ExportStringValue(CSV_SELECTED_COL, "x");
                    }
                }

                // CSV security is written here, inside the object's row, and only for objects
                // exported in full. XML security is written in ExportEnd instead.
                if (!exportInfo.ExportObjectIsReference)
                {
                    ExportSecurity(exportInfo);
                }
            }
        }

        /// <summary>
        /// Internal virtual ExportObjectChildren.
        /// </summary>
        /// <param name="exportInfo">Information about the object being exported (Export Object).</param>
        virtual internal void ExportChildren(AFExportInfo exportInfo)
        {
            // NOOP
        }

        /// <summary>
        /// Internal virtual ExportEnd.
        /// </summary>
        /// <param name="exportInfo">Information about the object being exported (Export Object).</param>
        virtual internal void ExportEnd(AFExportInfo exportInfo)
        {
            // Security is written before the end element so that it nests inside this object's XML
            // element.
            if (exportInfo.UseXML)
            {
                ExportSecurity(exportInfo);
                exportInfo.ExportEndElement();
            }
        }

        private void ExportSecurity(AFExportInfo exportInfo)
        {
            // CSV always includes security columns, while XML includes them only when Security is
            // requested.
            if (exportInfo.Security || exportInfo.UseCSV)
            {
                // Databases, systems, transfers, cases and security objects are not written with a
                // security block of their own, even when they are securable.
                if (!(this is AFDatabase)
                    && !(this is PISystem)
                    && !(this is AFTransfer)
                    && !(this is AFCase)
                    && !(this is AFSecurityIdentity)
                    && !(this is AFSecurityMapping)
                    && (this as IAFSecurable) != null)
                {
                    IAFSecurable securedObject = this as IAFSecurable;
                    // A securable object whose Security is null is left out without error.
                    if (securedObject.Security != null)
                    {
                        securedObject.Security.Export(exportInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Internal virtual XmlImport.
        /// </summary>
        /// <param name="importInfo">Information about the object being imported (Import Object).</param>
        /// <param name="nodeName">The name of the node to process on import.</param>
        /// <returns></returns>
        internal int ImportXml(AFImportInfo importInfo, string nodeName)
        {
            // Read...
            if (!importInfo.Read())
            {
                return 0;
            }

            // Processs...
            // We don't care about the count
            return ImportXmlNodes(importInfo, nodeName, true, -1, false);
        }

        /// <summary>
        /// Internal virtual XmlImport.
        /// </summary>
        /// <param name="importInfo">Information about the object being imported (Import Object).</param>
        /// <param name="nodeName">The name of the node to process on import.</param>
        /// <param name="topLevel">Marker on whether it is a top level node or not.</param>
        /// <param name="index">The index number for the list of nodes in the importInfo.  Probably should not be used.</param>
        /// <param name="isNew">Flag the object has isNew set.</param>
        /// <returns></returns>
        private int ImportXmlNodes(AFImportInfo importInfo, string nodeName, bool topLevel, int index, bool isNew)
        {
            // Reads the element named nodeName and its children, building one object from the
            // collected values. It returns 1 when an object was produced and 0 otherwise.
            int totalCount = 0;

            if (nodeName.EndsWith(XML_REF, StringComparison.OrdinalIgnoreCase))
            {
                ImportReference(importInfo, nodeName, null, isNew);
            }

            var nodeValues = new ListDictionary();
            // The node name is stored under the identity key, so ImportProcessNode can tell which
            // type of object to create.
            nodeValues.Add(XML_IDENTITY_COL, nodeName);
            if (!string.IsNullOrEmpty(importInfo.NextOperation))
            {
                nodeValues.Add(XML_OPERATION_ATTR, importInfo.NextOperation);
            }

            bool processNode = false;
            AFObject obj = null;
            int childIndex = 0;

            do
            {
                if (importInfo.ReaderIsStartElement())
                {
                    string nodeReaderCurrentNodeName = importInfo.ReaderCurrentNodeName;
                    AFImportNextNodeInfo nextNodeInfo = ImportXmlNodeItem(importInfo, nodeValues, nodeName);

                    if (nextNodeInfo != null)
                    {
                        // Scalar child values collect in nodeValues until the first nested element
                        // appears. The object is then created once, from the values read so far,
                        // so that nested children have a parent to attach to.
                        if (!processNode)
                        {
                            processNode = true;
                            obj = ImportProcessNode(importInfo, nodeValues, topLevel, index, isNew, true,
                                                    out isNew);
                        }
                        //Get referenced objects
                        if (!ReferenceEquals(obj, null) && nextNodeInfo.Name.EndsWith(XML_REF, StringComparison.OrdinalIgnoreCase))
                        {
                            importInfo.NextReferenceObjName = nextNodeInfo.ReferenceObjName;
                            importInfo.NextReferenceObjIdentity = AFIdentity.ReferenceType;
                            importInfo.NextOperation = nextNodeInfo.Operation;
                            obj.ImportReference(importInfo, nextNodeInfo.Name, null, isNew);
                        }
                        else if (!ReferenceEquals(obj, null) && nextNodeInfo.Name.EndsWith(XML_MAPPING, StringComparison.OrdinalIgnoreCase))
                        {
                            importInfo.NextReferenceObjName = nextNodeInfo.ReferenceObjName;
                            importInfo.NextReferenceObjIdentity = AFIdentity.UOMGroup;
                            importInfo.NextOperation = nextNodeInfo.Operation;
                            obj.ImportMapping(importInfo, nextNodeInfo.Name, null, null);
                        }
                        //Import export objects
                        else if (!ReferenceEquals(obj, null))
                        {
                            
                            // Children count as top level only directly under a top-level database
                            // or system. Extended properties never do, even there.
                            bool topLevelChild = topLevel && ((obj is AFDatabase) || (obj is PISystem)) &&
                                                 !String.Equals(nextNodeInfo.Name, "AFExtendedProperty");

                            importInfo.NextReferenceObjName = nextNodeInfo.ReferenceObjName;
                            importInfo.NextReferenceObjIdentity = AFIdentity.ReferenceType;
                            importInfo.NextOperation = nextNodeInfo.Operation;
                            // Each nested child gets the next sibling index. The child's operation
                            // and reference type are passed through importInfo before the
                            // recursive call.
                            obj.ImportXmlNodes(importInfo, nextNodeInfo.Name, topLevelChild, childIndex++, isNew);
                        }
                        //Skip to next known element
                        else
                        {
                            // first skip the first one, we only want to skip the children..
                            importInfo.Read();
                            ImportXmlSkipNode(importInfo, nodeReaderCurrentNodeName);
                        }
                    }
                }
                else if (importInfo.ReaderAtObjectEnd(nodeName))
                {
                    // An element with no nested children is created here, when its end tag is
                    // reached.
                    if (!processNode)
                    {
                        processNode = true;
                        obj = ImportProcessNode(importInfo, nodeValues, topLevel, index, isNew, true,
                                                out isNew);
                    }

                    break;
                }
            } while (importInfo.Read());

            if (!ReferenceEquals(obj, null))
            {
                // ImportEnd receives all the collected values, including ones read after the
                // object was created.
                obj.ImportEnd(importInfo, nodeValues);
                totalCount++;
            }

            return totalCount;
        }

        /// <summary>
        /// Internal virtual XmlNodeItem.
        /// </summary>
        /// <param name="importInfo">Information about the object being imported (Import Object).</param>
        /// <param name="nodeValues">Dictionary of all the nodes being imported.</param>
        /// <param name="parentNode">Parent node of the node being examined.</param>
        /// <returns></returns>
        internal static AFImportNextNodeInfo ImportXmlNodeItem(AFImportInfo importInfo, IDictionary nodeValues,
                                                         string parentNode)
        {
            string nodeName = importInfo.ReaderCurrentNodeName;
            string readString = string.Empty;
            // Reference and unit mapping nodes are returned as nested items, so their caller can
            // route them to ImportReference or ImportMapping.
            if (nodeName.EndsWith(XML_REF, StringComparison.OrdinalIgnoreCase))
            {
                string operation = importInfo.ReaderGetAttribute(XML_OPERATION_ATTR);
                string refObjType = importInfo.ReaderGetAttribute("ReferenceType");
                return new AFImportNextNodeInfo(nodeName, operation, refObjType, AFIdentity.ReferenceType);
            }
            if (nodeName.Equals("UOMMapping", StringComparison.OrdinalIgnoreCase))
            {
                string operation = importInfo.ReaderGetAttribute(XML_OPERATION_ATTR);
                string uomGroupName = importInfo.ReaderGetAttribute("UOMGroup");
                return new AFImportNextNodeInfo(nodeName, operation, uomGroupName, AFIdentity.UOMGroup);
            }
            // An empty element with no attributes is recorded as an empty string, so the key is
            // present but holds no value.
            if (importInfo.ReaderCurrentNodeIsEmpty && !importInfo.ReaderHasAttributes)
            {
                nodeValues[nodeName] = string.Empty;
            }
            else
            {
                // Schema, DataTable and most Target nodes are stored as raw inner XML and are not
                // parsed further. Target is parsed only under an analysis template.
                if (nodeName == "Schema" || nodeName == "DataTable" || (nodeName == "Target" && parentNode != "AFAnalysisTemplate"))
                {
                    // skip any processing of these nodes
                    readString = importInfo.ReadInnerContent();

                    // set the default so it is not null
                    nodeValues[nodeName] = readString;
                    return null;
                }
                string valueType = null;
                string operation = null;
                string refObjType = null;
                if (importInfo.ReaderHasAttributes)
                {
                    const AFImportNextNodeInfo nextInfo = null;
                    string keepDefaults = importInfo.ReaderGetAttribute(XML_DEFAULT_ATTR);
                    // When the keep-defaults attribute is true, the node is skipped and nothing is
                    // recorded, so the existing value is kept.
                    if (!string.IsNullOrEmpty(keepDefaults) && importInfo.ReadBoolean(keepDefaults))
                    {
                        return nextInfo;
                    }


                    valueType = importInfo.ReaderGetAttribute(XML_TYPE_ATTR);
                    // File values and arrays are stored as the type name, a space, and the raw
                    // content, for example "Type[2] content". Later parsing splits them at the
                    // first space.
                    if (valueType == typeof(AFFile).FullName)
                    {
                        readString = importInfo.ReadInnerContent();
                        nodeValues[nodeName] = valueType + " " + readString;
                        return nextInfo;
                    }
                    else if ((valueType != null) && valueType.EndsWith("]", StringComparison.OrdinalIgnoreCase) && char.IsDigit(valueType[valueType.Length - 2]))
                    {
                        // if it ends with "]" then is it an array, skip as we handled elsewhere
                        readString = importInfo.ReadInnerContent();
                        nodeValues[nodeName] = valueType + " " + readString;
                        return nextInfo;
                    }
                    operation = importInfo.ReaderGetAttribute(XML_OPERATION_ATTR);
                    refObjType = importInfo.ReaderGetAttribute("ReferenceType");
                }
                else if (parentNode != null && parentNode.Equals("AFAnnotation"))
                {
                    if (nodeName == "Attachment")
                    {
                        readString = importInfo.ReadInnerContent();
                        nodeValues[nodeName] = readString;
                        return null;
                    }
                }
                else if (nodeName == XML_VALUE_COL)
                {
                    // All the attribute values are now exported without type="String" attributes set, but we don't want to change the logic on importing, so here
                    // we set valueType for them.  We could not just set it as the value, because then it would not be the same as other values in other properties that
                    // use the regular object name as the identifier for the node, and some of the new Arrays Export have a mix of type and non-type markers.
                    valueType = "String";
                }
                else if (parentNode == "AFDeliveryFormat" && nodeName.Equals("Property", StringComparison.OrdinalIgnoreCase))
                {
                    // For AFDeliveryFormat, the "Property" node is one of several named the same thing, so in the new schemas they have to be wrapped with the Collection reference item <Property>
                    // to differentiate between the root level <Type>Property reference that came with versions prior to AF 2015 SP1, and the new name/value pair.
                    List<String> DFProperties;

                    // Serialize the contents back into a reference string.
                    if (!nodeValues.Contains(nodeName))
                    {
                        DFProperties = new List<string>();
                        nodeValues[nodeName] = DFProperties;
                    }
                    else
                    {
                        DFProperties = (List<string>)nodeValues[nodeName];
                    }
                    // Repeated delivery format Property nodes are collected into a list, each one
                    // kept as its own wrapped XML string.
                    DFProperties.Add(string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", nodeName, importInfo.ReadInnerContent()));

                    return null;
                }
                if (importInfo.ReaderCurrentNodeIsEmpty)
                {
                    if (valueType == null)
                    {
                        nodeValues[nodeName] = string.Empty;
                    }
                    else
                    {
                        // A typed empty element keeps its type with a trailing space, so the
                        // parser still sees a "type value" pair with an empty value.
                        nodeValues[nodeName] = valueType + " ";
                    }
                }
                else
                {
                    // Read into next item
                    if (importInfo.Read())
                    {
                        //Foreward cursor to content
                        if (importInfo.ReaderMoveToContent() == XmlNodeType.Element)
                        {
                            // The node counts as a reference only when it carries a ReferenceType
                            // attribute.
                            AFIdentity refObjIdentity = (String.IsNullOrEmpty(refObjType) ? AFIdentity.Unknown : AFIdentity.ReferenceType);
                            //foreward cursor is an element type
                            return new AFImportNextNodeInfo(nodeName, operation, refObjType, refObjIdentity);
                        }

                        readString = importInfo.ReadString();
                        if (valueType == null)
                        {
                            nodeValues[nodeName] = readString;
                        }
                        else
                        {
                            nodeValues[nodeName] = valueType + " " + readString;
                        }
                    }
                }
            }

            return null;
        }

        #endregion
    }
}
