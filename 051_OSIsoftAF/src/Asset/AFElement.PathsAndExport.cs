// Part of the Asset Framework
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Linq;
using System.Xml;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
    public partial class AFElement : AFBaseElement,
                                     IAFTransactable,
                                     IAFChangedEvent,
                                     IAFSecurable,
                                     IAFVersionable,
                                     IComparable<AFElement>
    {
        #region Helper Methods

        /// <summary>
        /// Collects every path that leads to this element, since an element can sit under several
        /// parents through references. A root element first adds its own path, shaped by
        /// matchRelativePath. Each parent is then fetched in name-ordered pages, and each parent's
        /// own paths, found by recursion, get "\" plus this element's name appended. alreadySeen
        /// holds the IDs of elements already queued on the way up, so a parent reached twice, or a
        /// loop in the references, is not walked again. Example: with Database matching, root
        /// "Plant" yields "Plant", and its child "Pump" yields "Plant\Pump".
        /// </summary>
        private IList<string> GetPathsInClient(RelativePathMatch matchRelativePath, Dictionary<Guid, AFElement> alreadySeen)
        {
            List<string> results = new List<string>();
            if (IsRoot)
            {
                // None, NoMatch and any other value give the full database path. System gives the
                // database path as GetPath encodes it in short-name form against PISystem.
                // Database gives the bare name, so the result starts at the database's top level.
                switch (matchRelativePath)
                {
                    case RelativePathMatch.None:
                    case RelativePathMatch.NoMatch:
                    default:
                        results.Add(Database.GetPath() + @"\" + Name);
                        break;
                    case RelativePathMatch.System:
                        results.Add(Database.GetPath(AFEncodeType.ShortName, PISystem) + @"\" + Name);
                        break;
                    case RelativePathMatch.Database:
                        results.Add(Name);
                        break;
                }
            }


            // Parents are read one page at a time. The page size comes from the global collection
            // page size, and both the running start index and the last name seen are passed to the
            // next request.
            int batchSize = AFGlobalSettings.CollectionPageSize;
            int startIndex = 0;
            string afterName = null;
            AFNamedCollectionList<AFElement> parents = new AFNamedCollectionList<AFElement>(AFIdentity.Element);
            while (true)
            {
                int totalChildren;
                AFNamedCollectionList<AFElement> thisBatch = GetParentsImpl(AFSortField.Name,
                                                                            AFSortOrder.Ascending,
                                                                            afterName,
                                                                            startIndex,
                                                                            batchSize,
                                                                            false,
                                                                            out totalChildren);

                // AF 2.0 Bug 27: GetParents returns null if there are no children.  Expected an empty list instead.
                if (thisBatch == null || thisBatch.Count <= 0)
                {
                    // A null or empty page ends the paging, so an element with no parents keeps
                    // only its root path, if it has one.
                    break;
                }
                foreach (AFElement parent in thisBatch)
                {
                    // Because we are getting them by name, we could get elements that we have seen because their path contains this element as well as being a parent
                    // Ignore those
                    if (!alreadySeen.ContainsKey(parent.ID))
                    {
                        // The parent is marked as seen before any recursion starts, so a sibling
                        // branch that reaches the same parent during this walk does not add it
                        // again.
                        alreadySeen.Add(parent.ID, parent);
                        parents.Add(parent);
                    }
                    // afterName tracks the last name on the page, including skipped parents, so
                    // the next request continues after the page just read.
                    afterName = parent.GetMyName();
                }
                // A page shorter than batchSize is the last one. With a page size of 1000 and
                // exactly 1000 parents, one more request is made, and it ends at the empty-page
                // check above.
                if (thisBatch.Count < batchSize)
                {
                    break;
                }
                startIndex += batchSize;
            }
            // Recursion starts only after paging is done, so every parent of this element is
            // already in alreadySeen before any of them is walked.
            foreach (AFElement parent in parents)
            {
                IList<string> parentPaths = parent.GetPathsInClient(matchRelativePath, alreadySeen);
                foreach (string path in parentPaths)
                {
                    results.Add(path + @"\" + Name);
                }
            }

            // Removing this element's ID once its paths are built lets another branch that reaches
            // it later walk it again and produce its paths there too.
            alreadySeen.Remove(ID);

            return results;
        }


        /// <summary>
        /// Fetches, in one server call, the paths of every element in childIDs and appends them to
        /// pathDict under each element's ID, keeping entries already there. Unless
        /// matchRelativePath is Database, the system path and the database name are put in front of
        /// each returned path. Example: with no matching, a header for database "Ops" with path
        /// "Plant\Pump" becomes the system's short path followed by "\Ops\Plant\Pump".
        /// </summary>
        private static void AddPathsFromServer(PISystem system, RelativePathMatch matchRelativePath, string relativePath, IList<Guid> childIDs, IDictionary<Guid, IList<string>> pathDict)
        {

            // With System matching, the relative path is not sent to the server; the full
            // system-and-database prefix is built locally below.
            if (matchRelativePath == RelativePathMatch.System)
            {
                relativePath = null;
            }

            OSIsoft.AF.Service.dcElementPathHeader[] serverPathHeaders;

            // The proxy is disposed as soon as the single request returns. The query is made as of
            // the system's version query date.
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                serverPathHeaders = proxy.GetElementPaths(relativePath, childIDs.ToArray(), AFVersion.GetQueryDate(system));
            }

            // A null or empty reply leaves pathDict untouched.
            if (serverPathHeaders == null || serverPathHeaders.Length == 0)
            {
                return;
            }


            string rel;
            // System, None and NoMatch share a system-level prefix ending in "\". Database, the
            // only other case, adds no prefix at all.
            switch (matchRelativePath)
            {
                case RelativePathMatch.System:
                case RelativePathMatch.None:
                case RelativePathMatch.NoMatch:
                    rel = system.GetPath(AFEncodeType.ShortName, null) + @"\";
                    break;
                default:
                    rel = string.Empty;
                    break;
            }

            string pathBase = rel;

            // lastDatabaseId caches the database of the previous header, so the database lookup
            // and pathBase are redone only when consecutive headers change database.
            Guid lastDatabaseId = Guid.Empty;

            foreach (OSIsoft.AF.Service.dcElementPathHeader pathHeader in serverPathHeaders)
            {
                switch (matchRelativePath)
                {
                    case RelativePathMatch.Database:
                        break;
                    case RelativePathMatch.None:
                    case RelativePathMatch.NoMatch:
                    case RelativePathMatch.System:
                    default:
                        // Database matching skips this block and keeps the empty pathBase.
                        if (lastDatabaseId != pathHeader.DatabaseID)
                        {
                            AFDatabase targetDb = system.Databases[pathHeader.DatabaseID];
                            // A header whose database is not in the system's Databases is dropped.
                            // lastDatabaseId stays unchanged, so the next header for that database
                            // is looked up again.
                            if (targetDb == null)
                            {
                                continue;
                            }
                            lastDatabaseId = pathHeader.DatabaseID;
                            pathBase = rel + targetDb.Name + @"\";
                        }
                        break;
                }
                IList<string> allPaths;
                // An element with several paths gets one list holding all of them, created on its
                // first header.
                if (!pathDict.TryGetValue(pathHeader.ID, out allPaths))
                {
                    allPaths = new List<string>();
                    pathDict.Add(pathHeader.ID, allPaths);
                }
                allPaths.Add(pathBase + pathHeader.Path);
            }

        }

        #endregion

        #region AF Export/Import Methods

        /// <summary>
        /// The CSV columns of elements, with the columns of the child object types asked for (all
        /// of them when childObjTypes is null); built as for models.
        /// </summary>
        internal static AFCsvColumns GetCsvColumns(IList<Type> childObjTypes)
        {
            // When the base element columns are null, null is returned and no optional or child
            // columns are added. Otherwise the version, transactable-date and security columns are
            // appended after them, in that order.
            AFCsvColumns columns = GetCsvColumns(AFIdentity.Element);
            if (columns != null)
            {
                AFCsvColumns optional = AFVersion.GetOptionalCsvColumns();
                if (optional != null)
                    columns.AddRange(optional);

                optional = GetTransactibleDateCsvColumns(columns);
                if (optional != null)
                    columns.AddRange(optional);

                optional = AFSecurity.GetOptionalCsvColumns();
                if (optional != null)
                    columns.AddRange(optional);

                // The type is set once the element's own columns are complete and before the child
                // type columns are added. AFElements and AFReferenceTypes are then registered as
                // extra types.
                columns.SetType(typeof(AFElement));
                GetChildCsvColumns(ref columns, AFIdentity.Element, childObjTypes);
                columns.AddExtraTypes(new List<Type> { typeof(AFElements), typeof(AFReferenceTypes) });
            }
            return columns;
        }

        /// <summary>
        /// Follows Parent up to the element with no primary parent and builds the export list from
        /// there, without peers and top level only. The list is therefore rooted at the topmost
        /// primary ancestor rather than at this element.
        /// </summary>
        internal bool ExportBuildListFromTopMostElement(AFExportInfo exportInfo)
        {
            if (Parent != null)
            {
                return Parent.ExportBuildListFromTopMostElement(exportInfo);
            }

            return ExportBuildList(exportInfo, false, true);
        }

        /// <summary>
        /// Adds this element to the export list. When exportInfo.AllReferences is set, it also adds
        /// its analyses, notification rules, reference types and child elements. The recurse list
        /// guards against loops: an element already being visited returns false at once, and the
        /// finally block takes it off the list however the method ends. Deleted elements are never
        /// added.
        /// </summary>
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            if (IsDeleted)
            {
                return false;
            }

            if (!exportInfo.AddToRecurseList(this))
            {
                return false;
            }

            try
            {
                // The base class decides whether the element joins the list. Only then is the
                // element loaded, its dependents visited, and true returned.
                if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
                {
                    Load();
                    if (exportInfo.AllReferences)
                    {
                        // Analyses and notification rules are added only for exports that are
                        // neither database exports nor CSV.
                        if (!exportInfo.DatabaseExport && !exportInfo.UseCSV)
                        {
                            if (SupportsNotificationRule() && HasNotifications)
                            {
                                foreach (AFNotificationRule rule in NotificationRules)
                                {
                                    // want to export them all, but not the children.
                                    rule.ExportBuildList(exportInfo, false, true);
                                }
                            }

                            if (HasAnalyses)
                            {
                                foreach (AFAnalysis analysis in Analyses)
                                {
                                    // want to export them all, but not the children.
                                    analysis.ExportBuildList(exportInfo, false, true);
                                }
                            }
                        }

                        if (HasChildren)
                        {
                            int index = 0;

                            // force the element collection to be loaded (because we're presumably going to want all children anyway)
                            // 2.7 - Load is not sufficient because the Load will not load elements if Elements.Count > 0.  We need to force the Elements collection to contain the server side references.

                            if (Elements.Count < 100)
                            {
                                // When Elements already holds 100 or more entries, the collection
                                // is used as it stands.
                                LoadElements(Elements);
                            }

                            // in the composite export case (exportInfo.DatabaseExport == false), we need to ensure that all child elements
                            // are included in the export (including those which are references, but not part of the composition).
                            // The following loop accomplishes that, though it may be heavier-than-usual for very large element collections

                            if (!exportInfo.DatabaseExport)
                            {
                                // References are read in pages of 1000 for the element's current
                                // version, and each resolvable reference type is added to the
                                // export list. A null result or a page shorter than 1000 ends the
                                // loop. Example: 2500 references are read at indexes 0, 1000 and
                                // 2000.
                                while (true)
                                {
                                    OSIsoft.AF.Service.dcTypedElementReference[] elementReferences;
                                    using (AFSerialProxy proxy = GetProxy(false))
                                    {
                                        // NOTE: always load the complete list because (a) we do so anyway a little further down, and (b) because
                                        // we're loading references only (which generally doesn't take long).
                                        elementReferences = proxy.GetElementReferences(this.ID, this.AFVersion.VersionID, this.Name, index, 1000);
                                    }
                                    if (elementReferences == null)
                                    {
                                        break;
                                    }
                                    foreach (OSIsoft.AF.Service.dcTypedElementReference elementReference in elementReferences)
                                    {
                                        AFReferenceType referenceType = AFReferenceType.GetReferenceType(Database, elementReference);
                                        if (referenceType != null)
                                        {
                                            referenceType.ExportBuildList(exportInfo, false, true);
                                        }
                                    }
                                    if (elementReferences.Length < 1000)
                                    {
                                        break;
                                    }
                                    index += 1000;
                                }
                            }


                            // Each child is added with includePeers false and topLevelOnly true.
                            // Its own ExportBuildList also goes through the recurse list, so a
                            // child that points back to an ancestor returns at once.
                            foreach (AFElement targetElement in Elements)
                            {
                                // want to eventually export them, but not the children.
                                targetElement.ExportBuildList(exportInfo, false, true);
                            }

                        }

                    }

                    return true;

                }
                else
                {
                    return false;
                }
            }
            finally
            {
                // Removing the element in finally lets a later, separate visit add it again, while
                // loops within this walk stay blocked.
                exportInfo.RemoveFromRecurseList(this);
            }
        }

        /// <summary>
        /// Return the primary path of this element, starting with the database as the root.
        /// </summary>
        internal string PrimaryPathFromDatabase
        {
            get
            {
                StringBuilder pathFromDatabase = new StringBuilder(this.Name);
                AFElement targetParent = this.Parent;
                List<AFElement> parents = new List<AFElement>();

                // The walk stops at an element with no parent, at this element, or at a parent
                // already seen, so a loop in the Parent chain ends instead of running forever.
                // Example: Pump under Area under root Plant gives "Pump", then "Area\Pump", then
                // "Plant\Area\Pump".
                while ((targetParent != null) && (targetParent != this) && !parents.Contains(targetParent))
                {
                    parents.Add(targetParent);
                    pathFromDatabase.Insert(0, targetParent.Name + "\\");
                    targetParent = targetParent.Parent;
                }
                return pathFromDatabase.ToString();
            }
        }

        /// <summary>
        /// Return the primary path of this element, starting with the database as the root.
        /// </summary>
        internal string GetPrimaryPathFromDatabase(bool includeRelativeIndicator)
        {
            // Example: the path "Plant\Area\Pump" becomes ".\Plant\Area\Pump" when the relative
            // indicator is requested.
            string path = this.PrimaryPathFromDatabase;
            if (includeRelativeIndicator)
            {
                path = @".\" + path;
            }
            return path;
        }

        /// <summary>
        /// Return the primary path of this element, starting with the specified rootElement.
        /// </summary>
        internal string PrimaryPathFromElement(AFElement rootElement, bool includeRelativeIndicator)
        {
            // Builds the path from this element up to, but not including, rootElement. Example:
            // root Plant and this element at Plant\Area\Pump give "Area\Pump", or ".\Area\Pump"
            // with the indicator. If rootElement never appears on the Parent chain, the walk runs
            // to the top and the result is the path from the database, with no ".\" prefix.
            StringBuilder pathFromRoot = new StringBuilder(this.Name);
            AFElement targetParent = this.Parent;
            List<AFElement> parents = new List<AFElement>();
            // The "." shortcut applies only with the indicator. Without it, an element passed as
            // its own root is never matched by the loop and gets its path from the database.
            if (includeRelativeIndicator && (this == rootElement))
            {
                return ".";
            }
            // The same stop rules as PrimaryPathFromDatabase apply: no parent, a return to this
            // element, or a repeated parent.
            while ((targetParent != null) && (targetParent != this) && !parents.Contains(targetParent))
            {
                if (targetParent != rootElement)
                {
                    parents.Add(targetParent);
                    pathFromRoot.Insert(0, targetParent.Name + "\\");
                    targetParent = targetParent.Parent;
                }
                else
                {
                    if (includeRelativeIndicator)
                    {
                        pathFromRoot.Insert(0, @".\");
                    }
                    break;
                }
            }
            return pathFromRoot.ToString();
        }

        /// <summary>
        /// Writes this element as a reference rather than in full. In XML it is one tag, named
        /// after the runtime type plus XML_REF, whose value is a path: relative to the exported
        /// object when that is an element, otherwise from the database. In CSV it becomes a
        /// reference row written through InternalExportCore. In every case CurrentParent and
        /// CurrentReferenceType are cleared at the end, so callers set them just before calling.
        /// </summary>
        internal override void ExportReference(AFExportInfo exportInfo, AFReferenceType refType)
        {
            if (exportInfo.UseXML)
            {
                string tagName = this.GetType().Name + XML_REF;
                exportInfo.ExportStartElement(tagName);

                if (refType != null)
                {
                    exportInfo.ExportAttributeString("ReferenceType", refType.Name);
                }

                if (exportInfo.UniqueID)
                {
                    exportInfo.WriteAttributeID(this.ID);
                }

                AFElement targetElement = exportInfo.ExportObject as AFElement;

                string refPath = null;
                if (targetElement != null)
                {
                    refPath = this.PrimaryPathFromElement(targetElement, true);
                }
                else
                {
                    // The ".\" prefix appears only when exportInfo reports a database-elements
                    // export.
                    refPath = this.GetPrimaryPathFromDatabase(exportInfo.IsDatabaseElementsExport);
                }

                exportInfo.ExportValue(refPath);

                exportInfo.ExportEndElement();
            }
            else if (exportInfo.UseCSV)
            {
                // The reference flag is set only for this call, so InternalExportCore writes a
                // reference row; the caller's value is restored afterwards.
                bool holdReference = exportInfo.ExportObjectIsReference;
                exportInfo.ExportObjectIsReference = true;
                base.ExportReference(exportInfo, refType);
                this.InternalExportCore(exportInfo);
                exportInfo.ExportObjectIsReference = holdReference;
            }

            exportInfo.CurrentParent = null;
            exportInfo.CurrentReferenceType = null;
        }

        internal override void ExportStart(AFExportInfo exportInfo)
        {
            // Load runs before any output, so the later export steps work on the loaded element.
            Load();

            if (exportInfo.UseXML)
            {
                string tagName = this.GetType().Name;
                // Only the opening tag is written here. The ReferenceType attribute comes from
                // CurrentReferenceType, which ExportChildElementReferences sets before exporting a
                // child.
                exportInfo.ExportStartElement(tagName);

                if (exportInfo.CurrentReferenceType != null)
                {
                    exportInfo.ExportAttributeString("ReferenceType", exportInfo.CurrentReferenceType.Name);
                }
            } 
        }

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            // The base class writes its part first; InternalExportCore then adds version data and,
            // for CSV, the rest of the row.
            base.ExportCore(exportInfo);

            this.InternalExportCore(exportInfo);
        }

        internal override void ExportEnd(AFExportInfo exportInfo)
        {
            base.ExportEnd(exportInfo);

            // A second pass over child references runs only in flat exports that include
            // references, and never for the exported object itself. It passes true, so
            // ExportChildElementReferences knows it is the follow-up pass.
            if (exportInfo.Flat && !exportInfo.NoReferences && exportInfo.ExportObject != this)
            {
                // after doing the "tree export", we need to do a "flat export" to complete
                // (that is, include in the export file all referenced objects which are not composed)
                ExportChildElements(exportInfo, true);
            }
        }

        /// <summary>
        /// Writes version data, which references skip, and for CSV fills the parent, layer, date
        /// and identity columns before finishing the line. Reference rows take their parent from
        /// exportInfo.CurrentParent, which the caller sets. Ordinary rows take it from this
        /// element's primary Parent.
        /// </summary>
        private void InternalExportCore(AFExportInfo exportInfo)
        {
            // Version info element is not needed for references
            if (!exportInfo.ExportObjectIsReference)
            {
                this.AFVersion.Export(exportInfo);
            }

            if (exportInfo.UseCSV)
            {
                AFElement parentElement = null;
                StringBuilder identityString = new StringBuilder(this.Identity.ToString());
                // A row is marked as a reference either when the reference flag is set or when the
                // element is written under an event frame. The identity column then holds the
                // identity followed by CSV_REFERENCE.
                if (exportInfo.ExportObjectIsReference || exportInfo.CurrentParent is AFEventFrame)
                {
                    identityString.Append(" ");
                    identityString.Append(CSV_REFERENCE);
                    // With no CurrentParent, the parent columns stay unset and only the identity
                    // marks the row as a reference. When the parent is the database, an empty
                    // parent is written with no parent ID.
                    if (exportInfo.CurrentParent != null)
                    {
                        if (exportInfo.CurrentParent is AFElement)
                        {
                            // we are in the middle of the reference hierarchy
                            parentElement = exportInfo.CurrentParent as AFElement;
                            exportInfo.ExportStringValue(CSV_PARENT_COL, parentElement.PrimaryPathFromDatabase);
                            exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL,  XmlConvert.ToString(parentElement.ID));
                        }
                        else if (exportInfo.CurrentParent == this.Database)
                        {
                            // we are at the top of the reference hierarchy and it is the system database
                            exportInfo.ExportStringValue(CSV_PARENT_COL, string.Empty);
                        }
                        else
                        {
                            // AF 2.7 CSV export is not consistent with XML
                            exportInfo.ExportStringValue(CSV_PARENT_COL, exportInfo.CurrentParent.GetPath(this.Database));
                            exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(exportInfo.CurrentParent.ID));
                        }
                    }
                    // Only reference rows add to ExportedCount here.
                    exportInfo.ExportedCount++;
                }
                else
                {
                    // An ordinary row uses the primary parent, so a root element leaves the parent
                    // columns empty.
                    parentElement = this.Parent;
                    if (parentElement != null)
                    {
                        exportInfo.ExportStringValue(CSV_PARENT_COL, parentElement.PrimaryPathFromDatabase);
                        exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(parentElement.ID));
                        // The reference type column is filled from the parent only when no
                        // reference type is current and the export has that heading. The first
                        // type found between parent and child is used.
                        if (exportInfo.CurrentReferenceType == null && 
                            exportInfo.ContainsExportHeading("ReferenceType"))
                        {
                            // AF 2.3.2 - CSV/file explorer display for enterprise and element references appears twice.  fallback to getting the reference types from the datareference pool
                            AFNamedCollectionList<AFReferenceType> referenceTypes = parentElement.GetReferenceTypes(this);
                            if (referenceTypes != null && referenceTypes.Count > 0)
                            {
                                AFReferenceType referenceType = referenceTypes[0];
                                if (referenceType != null)
                                {
                                    exportInfo.ExportStringValue("ReferenceType", referenceType.Name);
                                }
                            }
                        }

                    }
                }

                // parentElement holds an element only when one was set above. Layers are therefore
                // written only for a child of a model, only when the layers column is in the
                // export, and only when the layer string is not empty.
                AFModel parentModel = parentElement as AFModel;
                if (parentModel != null)
                {
                    if (exportInfo.ContainsExportHeading(CSV_LAYERS_COL))
                    {
                        string layerString = AFLayer.BuildLayerString(parentModel.GetLayers(this));

                        if (!string.IsNullOrEmpty(layerString))
                        {
                            exportInfo.ExportStringValue(CSV_LAYERS_COL, layerString);
                        }
                    }
                }

                // Each date is written only when present and not empty, using the server time
                // zone. When PISystem is null, a null time zone is passed.
                AFTime lastModDate = this.AFTransactable.ModifyDate;
                if (lastModDate != null && !lastModDate.IsEmpty)
                {
                    exportInfo.WriteElementDateTime(CSV_MODIFYDATE_COL, (DateTime)lastModDate, PISystem?.ServerTimeZone);
                }
                AFTime createDate = this.AFTransactable.CreationDate;

                if (createDate != null && !createDate.IsEmpty)
                {
                    exportInfo.WriteElementDateTime(CSV_CREATIONDATE_COL, (DateTime)createDate, PISystem?.ServerTimeZone);
                }

                // The identity column is filled last, then the line is finished for this element.
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, identityString.ToString());
                exportInfo.ExportFinishCurrentLine(this);
            }
            
        }

        /// <summary>
        /// After the base children, writes child elements, then analyses, then notification rules.
        /// Child elements are skipped only for XML exports with NoReferences; CSV always writes
        /// them.
        /// </summary>
        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            bool exportReferences = true;

            if (exportInfo.UseXML)
            {
                if (exportInfo.NoReferences)
                {
                    exportReferences = false;
                }
            }

            if (exportReferences)
            {
                ExportChildElements(exportInfo, false);
            }

            // Analyses are walked through the array returned by CopyToSortedArray rather than the
            // live collection. Deleted analyses and analyses with a notification are skipped, and
            // model analyses are written only in CSV.
            if (exportInfo.IsExportingType(typeof(AFAnalysis)) && HasAnalyses)
            {
                foreach (AFAnalysis target in Analyses.CopyToSortedArray())
                {
                    if (!target.IsDeleted && !target.HasNotification)
                    {
                        if (!(target is AFModelAnalysis) || exportInfo.UseCSV)
                        {
                            target.Export(exportInfo);
                        }
                    }
                }
            }

            // Notification rules require support on this element, a request for that type, and at
            // least one rule. Deleted rules are skipped.
            if (SupportsNotificationRule() &&
                exportInfo.IsExportingType(typeof(AFNotificationRule)) &&
                HasNotifications)
            {
                foreach (AFNotificationRule notify in NotificationRules.CopyToSortedArray())
                {
                    if (!notify.IsDeleted)
                    {
                        notify.Export(exportInfo, true);
                    }
                }
            }
        }

        /// <summary>
        /// Exports child element references in up to two passes. The first uses the in-memory
        /// _elementReferences, copied under a lock, and includes composition children. The second
        /// runs for saved elements with children when there was no in-memory list or it holds fewer
        /// entries than Elements; it reads references from the server in pages of 1000. The second
        /// pass includes composition children only when the first pass did not run. The recurse
        /// list stops re-entry for an element already being exported.
        /// </summary>
        internal void ExportChildElements(AFExportInfo exportInfo, bool flatExportAfterNormalExport)
        {
            // try to complete an export attempted on an element with transactable references after the back end transaction is complete

            if (!exportInfo.AddToRecurseList(this))
            {
                return;
            }

            try
            {

                OSIsoft.AF.Service.dcTypedElementReference[] elementReferences = null;

                bool completedPass = false;

                // After the lock is released only the copied array is used, so later changes to
                // _elementReferences do not affect this export.
                lock (_transactable)  // prevents _transactable from being changed out from under the routine
                {
                    if (_elementReferences != null)
                    {
                        if (_elementReferences.Count > 0)
                        {
                            elementReferences = new OSIsoft.AF.Service.dcTypedElementReference[_elementReferences.Count];
                            _elementReferences.Values.CopyTo(elementReferences, 0);
                        }
                    }
                }

                if (elementReferences != null)
                {
                    if (elementReferences.Length > 0)
                    {
                        // With fewer than 100 references, the children are loaded into Elements
                        // first. Larger lists rely on the per-reference lookup in
                        // ExportChildElementReferences.
                        if (elementReferences.Length < 100)
                        {
                            LoadElements(Elements);
                        }

                        ExportChildElementReferences(exportInfo, elementReferences, true, flatExportAfterNormalExport);
                        completedPass = true;
                    }
                }

                if (!this.IsNew)
                {
                    if (HasChildren)
                    {
                        // A missing in-memory list, or one shorter than Elements, means some
                        // children were not covered, so the server list is read.
                        if (elementReferences == null || elementReferences.Length < Elements.Count)  // AF 2.0 - Critical Path - It is unlikely but possible ...
                        {
                            int index = 0;
                            // Example: 2500 references are read at indexes 0, 1000 and 2000, and
                            // the short last page ends the loop. A null or empty page ends it at
                            // once.
                            while (true)
                            {
                                using (AFSerialProxy proxy = GetProxy(false))
                                {
                                    elementReferences = proxy.GetElementReferences(this.ID, this.AFVersion.VersionID, this.Name, index, 1000);
                                }
                                if (elementReferences == null || elementReferences.Length == 0)
                                {
                                    break;
                                }

                                // Only the first page decides whether to load Elements, and only
                                // when that page has fewer than 100 entries.
                                if (index == 0)
                                {
                                    if (elementReferences.Length < 100)
                                    {
                                        LoadElements(Elements);
                                    }
                                }
                                // When the first pass ran, composition references are skipped here
                                // so those children are not written twice.
                                ExportChildElementReferences(exportInfo, elementReferences, !completedPass, flatExportAfterNormalExport);
                                if (elementReferences.Length < 1000)
                                {
                                    break;
                                }
                                index += 1000;
                            }
                        }
                    }
                }
            }
            finally
            {
                exportInfo.RemoveFromRecurseList(this);
            }
        }

        /// <summary>
        /// Writes the given references in three passes over refList so the output is ordered. The
        /// first pass writes children whose primary parent is this element and that are not models.
        /// The second writes model children with this primary parent. The third writes references
        /// to elements whose primary parent is elsewhere. Every pass skips references waiting for
        /// creation, deleted ones, ones removed from the collection, and composition references
        /// when exportComposition is false.
        /// </summary>
        internal void ExportChildElementReferences(AFExportInfo exportInfo, OSIsoft.AF.Service.dcTypedElementReference[] refList, bool exportComposition, bool flatExportAfterNormalExport)
        {
            // Normally, we would just pass off the work to the child object's ExportChildElement.
            // However, because we need to load all child elements so that we can ensure the desired sorted export order,
            // we're taking advantage of the fact that we've already got the child elements here
            // to avoid the extraneous ExportChildElement calls.
            bool exportingRefsFirst = exportInfo.IsExportingType(typeof(AFReferenceTypes));
            bool exportingElements = exportInfo.IsExportingType(typeof(AFElements));
            bool needsSortModel = false;
            bool needsSortOther = false;

            // Nothing is written when neither reference types nor elements are being exported.
            if (!exportingElements && !exportingRefsFirst)
            {
                return;
            }

            foreach (OSIsoft.AF.Service.dcTypedElementReference reference in refList)
            {
                if (reference.ChangeRowState == OSIsoft.AF.Service.dcChangeType.ReadyForCreate)
                {
                    continue;
                }
                if (reference.ChangeRowState == OSIsoft.AF.Service.dcChangeType.Deleted)
                {
                    continue;
                }
                if (IsRemovedFromCollection(reference.ID))
                {
                    continue;
                }

                // This skips the reference when exportComposition is false and the reference is a
                // composition reference.
                if (!(exportComposition || !AFReferenceType.IsCompositionReference(Database, reference, false)))
                {
                    continue;
                }

                // A child missing from Elements is looked up by ID at this element's query date.
                AFElement targetElement = Elements[reference.ID];
                if (targetElement == null)
                {
                    // AF 2.0 - Market Pain - This is normally done in the Load ... and load hint is sometimes set to query for references instead of all elements.
                    targetElement = FindElement(PISystem, reference.ID, QueryDate);
                }

                // In CSV, an element already on the export list is skipped here, so it is not
                // written again under a reference type that does not own it.
                if (exportInfo.UseCSV)
                {
                    if (exportInfo.ExportListContains(targetElement))
                    {
                        // Must do this first or we will have a duplicate under a reference type that does not own the object
                        continue;
                    }
                }

                // Model children and elements owned by another parent are only flagged here and
                // written by the later passes. A null target falls through every branch and is
                // skipped.
                if (targetElement is AFModel && targetElement.Parent == this)
                {
                    needsSortModel = true;
                }
                else if (targetElement != null && targetElement.Parent != this)
                {
                    needsSortOther = true;
                }
                else if (targetElement != null)
                {
                    // AF 2.0 Bug 34: Performance - Improve the retrieval of Reference Types.
                    AFReferenceType referenceType = AFReferenceType.GetReferenceType(Database, reference);
                    exportInfo.CurrentReferenceType = referenceType;
                    // An element on the recurse list is already being exported further up, so it
                    // is written only as a reference. That happens only outside the flat follow-up
                    // pass and only when reference types are exported.
                    if (exportInfo.RecurseListContains(targetElement))
                    {
                        if (!flatExportAfterNormalExport && exportingRefsFirst)
                        {
                            exportInfo.CurrentParent = this;
                            targetElement.ExportReference(exportInfo, referenceType);
                            exportInfo.CurrentParent = null;
                        }
                    }
                    else if (exportingElements)
                    {
                        // A full export runs when the export is not flat, in the flat follow-up
                        // pass, or when this element is the export root.
                        if (!exportInfo.Flat || flatExportAfterNormalExport || exportInfo.ExportObject == this)
                        {
                            targetElement.Export(exportInfo);
                        }
                    }
                    exportInfo.CurrentReferenceType = null;
                    continue;
                }
            }

            // The second pass applies the same filters but acts only on model children whose
            // primary parent is this element. It makes the same choice between reference and full
            // export as the first pass.
            if (needsSortModel)
            {
                foreach (OSIsoft.AF.Service.dcTypedElementReference reference in refList)
                {
                    if (reference.ChangeRowState == OSIsoft.AF.Service.dcChangeType.ReadyForCreate)
                    {
                        continue;
                    }
                    if (reference.ChangeRowState == OSIsoft.AF.Service.dcChangeType.Deleted)
                    {
                        continue;
                    }
                    if (IsRemovedFromCollection(reference.ID))
                    {
                        continue;
                    }

                    if (!(exportComposition || !AFReferenceType.IsCompositionReference(Database, reference, false)))
                    {
                        continue;
                    }

                    AFElement targetElement = Elements[reference.ID];
                    if (targetElement == null)
                    {
                        // AF 2.0 - Market Pain - This is normally done in the Load ... and load hint is sometimes set to query for references instead of all elements.
                        targetElement = FindElement(PISystem, reference.ID, QueryDate);
                    }

                    if (!(targetElement is AFModel && targetElement.Parent == this))
                    {
                        continue;
                    }

                    // AF 2.0 Bug 34: Performance - Improve the retrieval of Reference Types.
                    AFReferenceType referenceType = AFReferenceType.GetReferenceType(Database, reference);
                    exportInfo.CurrentReferenceType = referenceType;
                    if (exportInfo.RecurseListContains(targetElement))
                    {
                        if (!flatExportAfterNormalExport && exportingRefsFirst)
                        {
                            exportInfo.CurrentParent = this;
                            targetElement.ExportReference(exportInfo, referenceType);
                        }
                    }
                    else if (exportingElements)
                    {
                        if (!exportInfo.Flat ||  flatExportAfterNormalExport || exportInfo.ExportObject == this)
                        {
                            targetElement.Export(exportInfo);
                        }
                    }
                    continue;
                }
            }

            // The third pass is skipped in the flat follow-up. Elements owned by another parent
            // are always written here as references, never in full, with this element as their
            // parent.
            if (exportingRefsFirst && needsSortOther && !flatExportAfterNormalExport)
            {
                foreach (OSIsoft.AF.Service.dcTypedElementReference reference in refList)
                {
                    if (reference.ChangeRowState == OSIsoft.AF.Service.dcChangeType.ReadyForCreate)
                    {
                        continue;
                    }
                    if (reference.ChangeRowState == OSIsoft.AF.Service.dcChangeType.Deleted)
                    {
                        continue;
                    }
                    if (IsRemovedFromCollection(reference.ID))
                    {
                        continue;
                    }

                    if (!(exportComposition || !AFReferenceType.IsCompositionReference(Database, reference, false)))
                    {
                        continue;
                    }

                    AFElement targetElement = Elements[reference.ID];
                    if (targetElement == null)
                    {
                        // AF 2.0 - Market Pain - This is normally done in the Load ... and load hint is sometimes set to query for references instead of all elements.
                        targetElement = FindElement(PISystem, reference.ID, QueryDate);
                    }

                    // Unresolved elements and this element's own children were handled in the
                    // earlier passes.
                    if (targetElement == null || targetElement.Parent == this)
                    {
                        continue;
                    }

                    AFReferenceType referenceType = AFReferenceType.GetReferenceType(Database, reference);
                    exportInfo.CurrentReferenceType = referenceType;
                    exportInfo.CurrentParent = this;
                    targetElement.ExportReference(exportInfo, referenceType);
                    continue;
                }
            }
        }

        /// <summary>
        /// Applies an imported row or node to this element. The base update runs first. CSV rows
        /// may then change model layers, the reference type to the parent, and the parent itself.
        /// Version data is imported for every format. Catchable errors are reported through a
        /// progress event instead of being thrown; all others are rethrown.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                base.ImportNodeUpdate(importInfo, newName, nodeValues);
                if (importInfo.UseCSV)
                {
                    // Layers are read only when the primary parent is a model and the row has a
                    // layers value.
                    AFModel model = this.Parent as AFModel;
                    if (model != null)
                    {
                        string layerString = nodeValues[CSV_LAYERS_COL] as string;
                        if (layerString != null)
                        {
                            model.ImportUpdateLayers(importInfo, this, layerString);
                        }
                    }

                    // AF 2.1 - Allow updating of reference type property on element reference for reclassify purposes.
                    AFElement parent = this.Parent;
                    if (parent != null)
                    {
                        string referenceTypeName = nodeValues["ReferenceType"] as string;
                        if (!string.IsNullOrEmpty(referenceTypeName))
                        {

                            AFNamedCollection<AFReferenceType> referenceTypes;
                            referenceTypes = parent.GetReferenceTypes(this);
                            // The reference type changes only when a name is given and it differs
                            // from every type already linking parent and child.
                            if (referenceTypes != null && !referenceTypes.Contains(referenceTypeName))
                            {
                                AFReferenceType targetReferenceType = parent.Database.ReferenceTypes[referenceTypeName];
                                // An unknown type name is reported as an error through the
                                // progress event, and the update continues.
                                if (targetReferenceType == null)
                                {
                                    // AF 2.3.2 - Wrong exception type making the line a warning that was abort.
                                    importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_REFERENCE_PROCESSING_REFERENCE_TYPE_NOT_FOUND, parent.Name, Name, referenceTypeName)), true);
                                }
                                else
                                {
                                    // The progress event is built before the change and raised
                                    // after it. The imported counts are then incremented for this
                                    // element's identity.
                                    AFProgressEventArgs progress = new AFProgressEventArgs(AFProgressStatus.InProgress, Parent.Identity, Parent.ID, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, Parent.IdentityString, Parent.Name));
                                    parent.ChangeReferenceType(targetReferenceType, this);
                                    importInfo.RaiseProgressEvent(this, progress);
                                    importInfo.IncrementImportedCounts(false, this.Identity);
                                }

                            }
                        }
                    }

                    string newParentPath = nodeValues[CSV_NEW_PARENT_COL] as string;
                    if (!string.IsNullOrEmpty(newParentPath))
                    {
                        // The new parent is looked up by path in the database's Elements
                        // collection.
                        AFElement newParent = Database.Elements[newParentPath];
                        if (newParent != null)
                        {
                            // AF 2.6 - When elements are moved to a new parent in a csv, they don't show up in the pending identities list

                            // check before the add because we need the outgoing parent post add
                            bool isRoot = IsRoot;

                            // add the item first, then remove it from the db if the addition ot the parent succeeded
                            newParent.Elements.Add(this);
                            AFElement oldParent = Parent;
                            // Parent switches to the new parent after the old one has been saved.
                            // The root flag read before the add decides which collection the
                            // element leaves: a root leaves the database's top-level Elements, any
                            // other element leaves its old parent's Elements.
                            Parent = newParent;

                            // AF 2.3.2 - wrong collection was updated, and the prev parent may be unaffected there.
                            if (!isRoot)
                            {
                                oldParent.Elements.Remove(this);
                            }
                            else
                            {
                                Database.Elements.Remove(this);
                            }
                        }
                        else
                        {
                            // A parent path that matches nothing is reported through the progress
                            // event, and the rest of the update still runs.
                            Exception err = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_FIND_PARENT, newParentPath));
                            // AF 2.3.2 - Can't find parent should not prevent an update to the parent ...,  The exception would cause this update loop to be aborted.
                            importInfo.RaiseProgressEvent(this, err, true);
                        }
                    }

                }

                // Version data is imported after the CSV-only steps, whatever the format.
                this.AFVersion.Import(importInfo, nodeValues);
            }
            catch (Exception exc)
            {
                // For a catchable exception, the progress event is raised, and the method then
                // returns without throwing whatever the event returns.
                if (AFImportInfo.IsCatchableException(exc))
                {
                    if (importInfo.RaiseProgressEvent(this, exc, true))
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

        #endregion


    }
}
