using System;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
    public partial class AFElement : AFBaseElement, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFVersionable, IComparable<AFElement>
    {
        #region Functions

        internal override void GetChanges(OSIsoft.AF.Service.IdcObjectData changes, OSIsoft.AF.Service.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            OSIsoft.AF.Service.IdcObjectHeader newHeader;

            OSIsoft.AF.Service.dcLayer dcLayerHeader = header as OSIsoft.AF.Service.dcLayer;
            // In a reference collection the element is sent as a reference row, not as its own
            // header: a layer element row when the given header is a layer, otherwise a plain
            // element reference.
            if (parentCollection != null && parentCollection.IsRefCollection)
            {
                // we need to see if we have a layer or regular reference here.
                // if we have a layer then change the ref header to a layer element header. piserver
                // expects a refrenece.				
                if (dcLayerHeader != null)
                {
                    newHeader = new OSIsoft.AF.Service.dcLayerElement();
                }
                else
                {
                    newHeader = new OSIsoft.AF.Service.dcElementReference();
                }
            }
            else
            {
                newHeader = header;
            }

            base.GetChanges(changes, newHeader, parentCollection, idx);

            // Owner, version, check-out and sub-element details are written only when this element
            // is sent as itself, not as a reference row.
            if (parentCollection == null || parentCollection.IsRefCollection == false)
            {
                OSIsoft.AF.Service.dcElementHeader elementHeader = newHeader as OSIsoft.AF.Service.dcElementHeader;
                Debug.Assert(elementHeader != null);

                // need to do this here because when auto creating sub objects
                // the parent has been set already but we need to get the relationship changes captured
                if (ParentID != Database.ID)
                {
                    elementHeader.OwnerID = ParentID;
                }
                elementHeader.OwnerSetBySDK = _parentSetBySDK;
                elementHeader.OwnerReferenceStrength = ParentStrength;
                elementHeader.DatabaseReferenceTypeID = _databaseReferenceTypeID;

                elementHeader.HasNotifications = _hasNotifications;
                // The flag was just sent to the server as the current value, so it is treated as
                // loaded to avoid an extra fetch.
                _hasNotificationsLoaded = true;// Mark the dirty attribute as loaded so we don't try to reload it, as it should have been set during UpdateData!!!
                
                // Reading AnalysesCreated may scan the Analyses collection when its lazy flag is
                // set.
                elementHeader.AnalysesCreated = this.AnalysesCreated;
                elementHeader.NotificationRulesCreated = this.NotificationRulesCreated;
                elementHeader.HasAnalyses = _hasAnalyses;
                _hasAnalysesLoaded = true;// Mark the dirty attribute as loaded so we don't try to reload it, as it should have been set during UpdateData!!!

                _versionable.Version.GetVersionInfo(elementHeader);

                // Check-out info is optional; when there is none, CheckedOutClientOnly is left at
                // its default.
                var checkOutInfo = _transactable.GetCheckOutInfo(true);
                if (checkOutInfo != null)
                {
                    elementHeader.CheckedOutClientOnly = checkOutInfo.CheckedOutClientOnly;
                }

                if (!IsDeleted)
                {
                    var dcElement = changes as OSIsoft.AF.Service.IdcElement;
                    Debug.Assert(dcElement != null);

                    // References are read under the transactable lock because UpdateData can
                    // replace the dictionary at the same time.
                    lock (_transactable)
                    {
                        if (_elementReferences != null)
                        {
                            bool elementsChanged = false;

                            foreach (var tempRef in _elementReferences.Values)
                            {
                                // The cast to AFObject makes the null test use AFObject's
                                // comparison rather than any operator on the reference type.
                                if ((AFObject)tempRef.ElementReference != null)
                                {
                                    // ensure we have the latest name for the new element reference
                                    tempRef.Name = tempRef.ElementReference.Name;
                                }

                                if (tempRef.ChangeRowState != OSIsoft.AF.Service.dcChangeType.Unchanged)
                                {
                                    elementsChanged = true;
                                }
                            }

                            // The full reference list is sent only when at least one row changed;
                            // if none changed, Elements stays null so no reference changes are
                            // sent.
                            if (elementsChanged)
                            {
                                dcElement.Elements = new OSIsoft.AF.Service.dcTypedElementReference[_elementReferences.Count];
                                _elementReferences.Values.CopyTo(dcElement.Elements, 0);
                            }
                        }
                    }
                }
            }
            else if (dcLayerHeader != null) // it is refence but its a layer.
            {
                OSIsoft.AF.Service.dcLayerElement dcLayerElementDto = newHeader as OSIsoft.AF.Service.dcLayerElement;
                dcLayerHeader.LayerElementList.Add(dcLayerElementDto);
            }
        }

        internal override bool UpdateHeader(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            // The revision and child flag are captured before the base call because the base call
            // can change both.
            int currentRevNumber = this.AFTransactable.RevisionNumber;
            bool hadChildElements = _hasChildElements;

            // remote server gets this via update header
            bool updateChildElements = base.UpdateHeader(data, header);

            if (this._elements != null && this._elements.IsLoaded)
            {
                // The server flipped the has-children flag. When it now reports none and the
                // loaded collection is empty, the collection is stamped as current; otherwise the
                // stamp is reset so the children reload.
                if (hadChildElements != _hasChildElements)
                {
                    if (!_hasChildElements && (_elements.GetCount() == 0))
                    {
                        this._elements.SetLastCollUpdate();
                    }
                    else
                    {
                        this._elements.ResetLastCollUpdate();
                    }
                }
                else if (!updateChildElements && currentRevNumber >= this.AFTransactable.RevisionNumber && !this._elements.LastCollUpdate.IsReset)
                {
                    this._elements.SetLastCollUpdate();
                }
            }

            return updateChildElements;
        }

        internal override bool UpdateHeaderImplementation(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            bool alertCacheUpdate = base.UpdateHeaderImplementation(data, header);

            OSIsoft.AF.Service.dcElementHeader elementHeader = header as OSIsoft.AF.Service.dcElementHeader;

            if (elementHeader != null)
            {
                // Reverse of the rule in GetChanges: an empty owner with a database reference type
                // means the database owns the element.
                if (elementHeader.OwnerID == Guid.Empty && this.Database != null && elementHeader.DatabaseReferenceTypeID != Guid.Empty)
                {
                    elementHeader.OwnerID = this.Database.ID;
                }

                // Each differing ownership value sets the returned flag so callers know cached
                // lookups by parent need refreshing.
                if (this.ParentID != elementHeader.OwnerID)
                {
                    AFObject.SetBool(ref alertCacheUpdate);
                    this.ParentID = elementHeader.OwnerID;
                }

                if (this.ParentStrength != elementHeader.OwnerReferenceStrength)
                {
                    AFObject.SetBool(ref alertCacheUpdate);
                    this.ParentStrength = elementHeader.OwnerReferenceStrength;
                }

                if (_databaseReferenceTypeID != elementHeader.DatabaseReferenceTypeID)
                {
                    AFObject.SetBool(ref alertCacheUpdate);
                    _databaseReferenceTypeID = elementHeader.DatabaseReferenceTypeID;
                }

                // This flag is taken as is without raising a cache alert; UpdateHeader compares it
                // with the earlier value itself.
                _hasChildElements = elementHeader.HasChildElements;


                if (this._analysesCreated != elementHeader.AnalysesCreated)
                {
                    if (_analysesCreated && this.IsAnalysesLoaded)
                    {
                        // Our own loaded collection already holds auto-created analyses, so the
                        // server's flag is not taken over it; clearing the needs-loaded flag keeps
                        // the locally computed true value instead of rescanning the collection.
                        _analysesCreatedNeedsLoaded = false;
                    }
                    else
                    {
                        this._analysesCreated = elementHeader.AnalysesCreated;
                    }
                }

                if (this._notificationRulesCreated != elementHeader.NotificationRulesCreated)
                {
                    if (_notificationRulesCreated && IsNotificationRulesLoaded)
                    {
                        // Same rule as for analyses: with rules loaded locally and the flag
                        // already true, the local value wins and the lazy rescan is switched off.
                        _notificationRulesCreatedNeedsLoaded = false;
                    }
                    else
                    {
                        _notificationRulesCreated = elementHeader.NotificationRulesCreated;
                    }
                }

                // The has-analyses and has-notifications flags are read only from servers that
                // send them; otherwise the old values and loaded state stay.
                if (SupportsHasAnalysesAndNotifications(this.PISystem))
                {
                    _hasAnalysesLoaded = true;
                    bool hasAnalyses = elementHeader.HasAnalyses;
                    // The server says there are no analyses, but a user-added analysis that is new
                    // in the sandbox has not reached the server yet, so the local true value is
                    // kept rather than dropped.
                    if (_hasAnalyses && !hasAnalyses && HasNewAnalysis())
                    {
                        hasAnalyses = true;
                    }

                    if (_hasAnalyses != hasAnalyses)
                    {
                        AFObject.SetBool(ref alertCacheUpdate);
                        _hasAnalyses = hasAnalyses;
                    }

                    _hasNotificationsLoaded = true;

                    if (_hasNotifications != elementHeader.HasNotifications)
                    {
                        AFObject.SetBool(ref alertCacheUpdate);
                        _hasNotifications = elementHeader.HasNotifications;
                    }
                }

            }

            // Version, security and check-out details are applied even when the header is not an
            // element header; each receives null when the header lacks that part.
            _versionable.Version.UpdateVersionInfo(header as OSIsoft.AF.Service.IdcVersionHeader);
            _security.UpdateSecurityInfo(header as OSIsoft.AF.Service.IdcSecurityHeader);
            _transactable.UpdateCheckOutInfo(header as OSIsoft.AF.Service.IdcCheckOutInfoHeader);

            return alertCacheUpdate;
        }

        internal override bool UpdateData(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool retValue = false;
            bool updateStarted = false;

            // The tree loader Force updates can call this repeatedly
            if (this.Identity != AFIdentity.Element || (updateStarted = this.AFTransactable.StartUpdateInProgress()))
            {
                try
                {
                    OSIsoft.AF.Service.IdcElement dcElement = data as OSIsoft.AF.Service.IdcElement;

                    // need to not mark this element changed but need to process it.
                    // we must do this first for the defaultValue processing
                    int previousRevision = this.AFTransactable.RevisionNumber;

                    retValue = base.UpdateData(data, header, raiseEvents, inLoad);

                    // Base processing raised the revision, so the child element set may have
                    // changed; resetting the collection stamp forces the loaded sub-elements to be
                    // fetched again. This is skipped when the stamp is already reset or there are
                    // no child elements.
                    if (previousRevision < this.AFTransactable.RevisionNumber && _hasChildElements && _elements != null && _elements.IsLoaded && !_elements.LastCollUpdate.IsReset)
                    {
                        _elements.ResetLastCollUpdate();
                    }

                    // A null or empty Elements array leaves the current references as they are; it
                    // is not read as the element having no sub-elements.
                    if (dcElement.Elements != null)
                    {
                        if (dcElement.Elements.Length > 0)
                        {
                            var checkout = this.AFTransactable.GetCheckOutInfo(true);
                            // A full replace is done unless the element is checked out client-only
                            // with references already held; in that case a full replace would
                            // throw away local pending reference edits.
                            if (checkout == null || _elementReferences == null || !checkout.CheckedOutClientOnly)
                            {
                                // All other cases we draw  a line in the sand here and copy the server values in to the SDK properties.
                                _elementReferences = new Dictionary<Guid, OSIsoft.AF.Service.dcTypedElementReference>(dcElement.Elements.Length);

                                foreach (OSIsoft.AF.Service.dcTypedElementReference tempRef in dcElement.Elements)
                                {
                                    tempRef.ChangeRowState = OSIsoft.AF.Service.dcChangeType.Unchanged;
                                    _elementReferences[tempRef.ID] = tempRef;
                                }
                            }
                            else if (this.PISystem.SupportsCompositionAutoCheckOut())
                            {
                                // We can safely ignore the case where the object is check out. Any modifications
                                // to "contained" objects will autocheckout the parent element. The only case not
                                // done above is if this is a client only check out but a sub element was checked
                                // out thyough the DB. So we just need to handle adding the new sub element and not
                                // the full refresh above.

                                foreach (OSIsoft.AF.Service.dcTypedElementReference tempRef in dcElement.Elements)
                                {
                                    // we need this because we need to make sure client only check outs still see new sub elements added in
                                    // a normal security mode.
                                    if (AFReferenceType.IsCompositionReference(this.Database, tempRef, true) && _elementReferences.ContainsKey(tempRef.ID) == false)
                                    {
                                        tempRef.ChangeRowState = OSIsoft.AF.Service.dcChangeType.Unchanged;
                                        _elementReferences.Add(tempRef.ID, tempRef);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // FinishUpdateInProgress is called only when this call started the update, so
                    // a nested or skipped call cannot end an outer update.
                    if (updateStarted)
                    {
                        this.AFTransactable.FinishUpdateInProgress();
                    }
                }
            }

            return retValue;
        }

        internal override OSIsoft.AF.Service.IdcBaseElement CreateDataObject()
        {
            OSIsoft.AF.Service.dcElement dcElementBlank = new OSIsoft.AF.Service.dcElement();
            dcElementBlank.Header = new OSIsoft.AF.Service.dcElementHeader();
            dcElementBlank.Header.TypeOfElement = (int)OSIsoft.AF.Service.dcElementTypeData.Base;

            return dcElementBlank;
        }
        #endregion

        #region Analyses & Notifications

        internal bool AnalysesCreated
        {
            get
            {
                // The value is computed lazily once: true when a new, not deleted, auto-created
                // analysis exists. Reading it may load the Analyses collection.
                if (_analysesCreatedNeedsLoaded)
                {
                    _analysesCreatedNeedsLoaded = false;

                    bool analysesCreated = false;
                    foreach (AFAnalysis analysis in this.Analyses)
                    {
                        if (analysis.IsNew && !analysis.IsDeleted && analysis.AutoCreated)
                        {
                            analysesCreated = true;
                            break;
                        }
                    }
                    _analysesCreated = analysesCreated;
                }

                return _analysesCreated;
            }
            private set
            {
                _analysesCreated = value;
            }
        }

        internal bool NotificationRulesCreated
        {
            get
            {
                // Lazy once-only scan for new, not deleted, auto-created notification rules,
                // matching AnalysesCreated.
                if (_notificationRulesCreatedNeedsLoaded)
                {
                    _notificationRulesCreatedNeedsLoaded = false;

                    bool notificationRulesCreated = false;
                    foreach (AFNotificationRule notification in this.NotificationRules)
                    {
                        if (notification.IsNew && !notification.IsDeleted && notification.AutoCreated)
                        {
                            notificationRulesCreated = true;
                            break;
                        }
                    }
                    _notificationRulesCreated = notificationRulesCreated;
                }

                return _notificationRulesCreated;
            }
            private set
            {
                _notificationRulesCreated = value;
            }
        }

        internal bool IsAnalysesLoaded
        {
            get { return (!this.IsDeleted && _analyses != null && _analyses.IsLoaded); }
        }

        internal bool IsNotificationRulesLoaded
        {
            get { return (!this.IsDeleted && _notificationRules != null && _notificationRules.IsLoaded); }
        }

        /// <summary>
        /// True only for a user-created analysis that is new in the sandbox; auto-created and
        /// deleted ones do not count, and an unloaded collection gives false.
        /// </summary>
        bool HasNewAnalysis()
        {
            if(this.IsAnalysesLoaded)
            {
                var enumerator = _analyses.GetEnumerator(false, true);
                while (enumerator.MoveNext())
                {
                    AFAnalysis a = enumerator.Current;
                    if (a != null && !a.IsDeleted && !a.AutoCreated && a.AFTransactable.IsNewInSandbox)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        bool HasNewNotificationRule()
        {
            if (this.IsNotificationRulesLoaded)
            {
                var enumerator = _notificationRules.GetEnumerator(false, true);
                while (enumerator.MoveNext())
                {
                    AFNotificationRule n = enumerator.Current;
                    if (n != null && !n.IsDeleted && !n.AutoCreated && n.AFTransactable.IsNewInSandbox)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // We do not clear the dirty flags as we are called in the GetChanges path
        internal void ClearDeletedAnalyses(bool updateHasAnalyses = false)
        {
            lock (_transactable)
            {
                if (this.IsAnalysesLoaded)
                {
                    // Clear out all deleted analyses as we are checked in
                    List<AFAnalysis> rmvCol = new List<AFAnalysis>();
                    var enumerator = _analyses.GetEnumerator(false, true);
                    while (enumerator.MoveNext())
                    {
                        AFAnalysis a = enumerator.Current;
                        if (a != null)
                        {
                            if (a.IsDeleted)
                            {
                                rmvCol.Add(a);
                            }
                            else if (updateHasAnalyses && !a.AutoCreated && a.AFTransactable.IsNewInSandbox)
                            {
                                // check for unchecked in analysis and set HasAnalyses if we find such. 
                                // send event to clients if checked in item is new or when we are in UpdateData.
                                _hasAnalyses = true;
                            }
                        }
                    }
                    foreach (AFAnalysis i in rmvCol)
                    {
                        _analyses.RemoveOnlyInternal(i);
                    }
                    this.CheckForEmptyAnalyses();
                }
            }
        }

        // We do not clear the dirty flags as we are called in the GetChanges path
        internal void ClearDeletedNotificationRules(bool updateHasNotifications = false)
        {
            lock (_transactable)
            {
                if (this.IsNotificationRulesLoaded)
                {
                    // Clear out all deleted notification rules as we are checked in
                    List<AFNotificationRule> rmvCol = new List<AFNotificationRule>();
                    var enumerator = _notificationRules.GetEnumerator(false, true);
                    while (enumerator.MoveNext())
                    {
                        AFNotificationRule nr = enumerator.Current;
                        if (nr != null)
                        {
                            if (nr.IsDeleted)
                            {
                                rmvCol.Add(nr);
                            }
                            else if (updateHasNotifications && !nr.AutoCreated && nr.AFTransactable.IsNewInSandbox)
                            {
                                // check for unchecked in notifications and set HasNotifications if we find such. 
                                // send event to clients if checked in item is new or when we are in UpdateData.
                                _hasNotifications = true;
                            }
                        }
                    }
                    foreach (AFNotificationRule i in rmvCol)
                    {
                        _notificationRules.RemoveOnlyInternal(i);
                    }

                    this.CheckForEmptyNotificationRules();
                }
            }
        }

        internal AFAnalysis AddTemplatedAnalysis(AFAnalysisTemplate template, bool autoCreateNotification)
        {
            AFAnalysis analysis = null;

            // A deleted template creates nothing and gives null.
            if (!template.IsDeleted)
            {
                // Servers without notification rule support create notifications through an
                // analysis; the analysis comes from the notification built on the template.
                if (template.GetHasNotificationTemplate(true) && !this.SupportsNotificationRule())
                {
                    if (autoCreateNotification && this.PISystem.AutoCreateNotificationsEnabled)
                    {
                        AFNotificationTemplate notificationTemplate = template.NotificationTemplate;
                        if (notificationTemplate != null && !notificationTemplate.IsDeleted &&
                            (notificationTemplate.AutoCreate == AFNotificationTemplate.AutoCreateOption.AutoCreate || notificationTemplate.AutoCreate == AFNotificationTemplate.AutoCreateOption.AutoCreateAndStart))
                        {
                            // need to check not already exists in this case genertated auto created analysis
                            // name - see NotificationCacheRulesDataObjectBuilder
                            string analysisName = AFObject.ExpandAndValidateName(AFIdentity.Notification, this.Database, "*", "name");
                            if (!_analyses.Contains(analysisName))
                            {
                                AFNotification notification = new AFNotification(Database, analysisName, notificationTemplate, this);
                                analysis = notification.Analysis;

                                if (analysis != null)
                                {
                                    // need to do this for add
                                    _analyses.AddItemInternal(analysis, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A matching auto-created analysis with the template's name is reused. A
                    // non-deleted match always wins; a deleted one is taken only as a fallback
                    // when nothing better was found and its template ID matches.
                    foreach (AFAnalysis existingAnalysis in _analyses)
                    {
                        // this might be a templated analyses already created, perhaps checked out
                        if (existingAnalysis.AutoCreated && String.Equals(existingAnalysis.Name, template.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            // we prefer to match on ID over name. However we dont want to pick up a deleted analysis
                            // even if the ID matches.
                            if (!existingAnalysis.IsDeleted || (analysis == null && existingAnalysis.TemplateID == template.ID))
                            {
                                analysis = existingAnalysis;
                            }
                        }
                    }

                    // No reusable analysis exists, so a new one is auto-created, set enabled or
                    // disabled by the template, and targeted at this element.
                    if (analysis == null)
                    {
                        this.AnalysesCreated = true;

                        // probably need to link
                        analysis = new AFAnalysis(this.Database, template.Name, template);
                        analysis.AutoCreated = true;
                        analysis.Status = template.CreateEnabled ? AFStatus.Enabled : AFStatus.Disabled;
                        analysis.SetTarget(this, null, false);

                        _analyses.AddItemInternal(analysis, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
                    }
                    else if (analysis.IsDeleted)
                    {
                        // need to set this to false locally as we cannot beleive all info from server because its part of TLC.
                        analysis.IsDeleted = false;
                    }
                }
            }

            return analysis;
        }

        internal AFNotificationRule AddTemplatedNotificationRule(AFNotificationRuleTemplate template)
        {
            AFNotificationRule notificationRule = null;

            if (!template.IsDeleted)
            {
                // Same reuse rule as analyses: a non-deleted name match wins, and a deleted one
                // with the same template ID is only a fallback.
                foreach (AFNotificationRule existingRule in _notificationRules)
                {
                    // this might be a templated notification rule already created, perhaps checked out
                    if (existingRule.AutoCreated && String.Equals(existingRule.Name, template.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        // we prefer to match on ID over name. However we dont want to pick up a deleted notification
                        // even if the ID matches.
                        if (!existingRule.IsDeleted || (notificationRule == null && existingRule.TemplateID == template.ID))
                        {
                            notificationRule = existingRule;
                        }
                    }
                }

                if (notificationRule == null)
                {
                    this.NotificationRulesCreated = true;

                    notificationRule = new AFNotificationRule(template.Name, template);
                    notificationRule.AutoCreated = true;
                    notificationRule.SetStatus(template.CreateEnabled ? AFStatus.Enabled : AFStatus.Disabled);
                    notificationRule.SetTarget(this, null, false, false);

                    _notificationRules.AddItemInternal(notificationRule, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
                }
                else if (notificationRule.IsDeleted)
                {
                    // need to set this to false locally as we cannot beleive all info from server because its part of TLC.
                    notificationRule.IsDeleted = false;
                }
            }

            return notificationRule;
        }

        internal AFAnalysis RemoveTemplatedAnalysis(AFAnalysisTemplate template)
        {
            if (this.IsAnalysesLoaded)
            {
                var enumerator = _analyses.GetEnumerator(false, true);
                while (enumerator.MoveNext())
                {
                    AFAnalysis a = enumerator.Current;
                    // Only an auto-created analysis whose template has no notification template is
                    // removed. Any other analysis on the template, kept or user-made, marks the
                    // element as having analyses.
                    if (a != null && template.Equals(a.GetTemplate(true, false)))
                    {
                        if (!template.GetHasNotificationTemplate(true) && a.AutoCreated)
                        {
                            // Deleted analyses that are already stored are removed only when the
                            // analysis supports auto-creation; new or live ones are always
                            // removed.
                            if (a.SupportsAutoCreated() || !a.IsDeleted || a.IsNew)
                            {
                                RemoveAnalysis(a, a.IsDeleted);
                                return a;
                            }
                        }

                        // check for unchecked in analysis and set HasAnalyses if we find such. 
                        // send event to clients if checked in item is new or when we are in UpdateData.
                        _hasAnalyses = true;
                    }
                }
            }

            return null;
        }

        internal AFNotificationRule RemoveTemplatedNotification(AFNotificationRuleTemplate template)
        {
            if (this.IsNotificationRulesLoaded)
            {
                var enumerator = _notificationRules.GetEnumerator(false, true);
                while (enumerator.MoveNext())
                {
                    AFNotificationRule n = enumerator.Current;
                    if (n != null && template.Equals(n.GetTemplate(true, false)))
                    {
                        // Any auto-created rule on the template is removed, and the first match
                        // returns. A non-auto-created match instead marks the element as having
                        // notifications.
                        if (n.AutoCreated)
                        {
                            RemoveNotificationRule(n, n.IsDeleted);
                            return n;
                        }

                        // check for unchecked in notifications and set HasNotifications if we find such. 
                        // send event to clients if checked in item is new or when we are in UpdateData.
                        _hasNotifications = true;
                    }
                }
            }

            return null;
        }

        internal bool ShouldAutoCreateItems
        {
            get
            {
                // Items are auto-created only on the latest version when no obsolete date is set,
                // meaning ObsoleteDate is at the maximum time.
                return this.AFVersion.IsLatestVersion && this.AFVersion.ObsoleteDate >= AFTime.MaxValue;
            }
        }

        internal void AddTemplateAnalyses(bool autoCreateNotification = false)
        {
            if (ShouldAutoCreateItems)
            {
                lock (_transactable)
                {
                    if (_analyses != null)
                    {
                        // The template chain is walked from this template through every base
                        // template, so inherited analysis templates are applied too.
                        for (AFElementTemplate t = this.Template; t != null; t = t.BaseTemplate)
                        {
                            if (t.HasAnalyses == true)
                            {
                                foreach (AFAnalysisTemplate analysisTemplate in t.AnalysisTemplates)
                                {
                                    AddTemplatedAnalysis(analysisTemplate, autoCreateNotification);
                                }
                            }
                        }
                    }
                }
            }
        }

        internal void UpdateAutoCreatedObjects(AFElementTemplate newTemplate, AFElementTemplate oldTemplate, AFIdentity[] typesToLoad = null, bool inLoad = false, bool autoCreateRelated = false)
        {
            // With neither template present there are no template changes to compare.
            if (newTemplate == null && oldTemplate == null)
                return;

            Dictionary<Type, AFTargetedTemplateChanges> templateChanges;
            AFElementTemplate.CompareAutoCreatedTemplates(newTemplate, oldTemplate, out templateChanges, typesToLoad, inLoad);

            UpdateAutoCreatedObjects(templateChanges, false, autoCreateRelated, false);
        }

        /// <summary>
        /// Update information on presence of targeted objects.
        /// </summary>
        private void UpdateHasTargetedObjects(Type type, bool value)
        {
            if (type == typeof(AFAnalysis))
            {
                _hasAnalyses = value;
                // Clearing analyses also clears notifications on servers where notifications exist
                // only through analyses.
                if (!value && !SupportsNotificationRule())
                {
                    _hasNotifications = value;
                }
            }
            else if (type == typeof(AFNotificationRule))
            {
                // For rules the flag is always cleared, whatever value is passed.
                _hasNotifications = false;
            }
        }

        internal bool IsTargetedCollectionLoaded(Type type)
        {
            if (type == typeof(AFAnalysis))
            {
                return this.IsAnalysesLoaded;
            }
            else if (type == typeof(AFNotificationRule))
            {
                return this.IsNotificationRulesLoaded;
            }

            return false;
        }

        internal IAFTargetedCollection GetTargetedCollection(Type type)
        {
            if (type == typeof(AFAnalysis))
            {
                return _analyses;
            }
            else if (type == typeof(AFNotificationRule))
            {
                return _notificationRules;
            }

            return null;
        }
        
        /** template template... yeah yeah, there's a template which
        * templates the templated thing, so we're having a template template
        */
        private AFObject AddTemplatedTargetedObject(AFObject template, bool autoCreateRelated)
        {
            Type type = template.GetType();
            if (type == typeof(AFAnalysisTemplate))
            {
                // Analysis has special logic as it can be auto created through the template by the Recalculation
                // service if notification extensions are installed
                return AddTemplatedAnalysis(template as AFAnalysisTemplate, autoCreateRelated);
            }
            else if (type == typeof(AFNotificationRuleTemplate))
            {
                return AddTemplatedNotificationRule(template as AFNotificationRuleTemplate);
            }

            return null;
        }

        private void CheckForEmptyTargetedObjects(Type type)
        {
            if (type == typeof(AFAnalysis))
            {
                this.CheckForEmptyAnalyses();
            }
            else if (type == typeof(AFNotificationRule))
            {
                this.CheckForEmptyNotificationRules();
            }
        }

        internal void UpdateAutoCreatedObjects(Dictionary<Type, AFTargetedTemplateChanges> templateChanges, bool isBulkUpdate = true, bool autoCreateRelated = false, bool raiseEvents = false)
        {
            // For each targeted type, auto-created objects whose template was removed are deleted
            // first and templates that were added are created afterwards, so a replaced template
            // does not leave two objects.
            foreach (KeyValuePair<Type, AFTargetedTemplateChanges> templateChange in templateChanges)
            {
                // We need to collect all templates that we cannot remove now for deferred handling below.
                List<IAFTargetedObject> removedCol = new List<IAFTargetedObject>();
                Type type = templateChange.Key;

                // First compare targeted objects which are already present and check their templates.
                // Then remove all the templated targeted objects under this element which no longer exist
                if (IsTargetedCollectionLoaded(type))
                {
                    var enumerator = GetTargetedCollection(type).GetEnumerator(false, true);
                    var changed = false;
                    while (enumerator.MoveNext())
                    {
                        IAFTargetedObject ao = enumerator.Current as IAFTargetedObject;
                        Debug.Assert(ao != null, "Targeted collection must only have objects that are targeted.");

                        if (ao.AutoCreated)
                        {
                            if (templateChange.Value.RemovedTemplates?.Contains(ao.TemplateID) == true)
                            {
                                // Objects with a linked object are never removed here.
                                if (!ao.GetHasLinkedObject(true))
                                {
                                    if (isBulkUpdate || (ao.SupportsAutoCreated() || !ao.IsDeleted || ao.IsNew))
                                    {
                                        // If the delete cannot finish during enumeration, the
                                        // object is removed after the loop.
                                        if (!DeleteTargetedObject(ao, true))
                                        {
                                            removedCol.Add(ao);
                                        }

                                        changed = true;
                                    }

                                    // The changed flag carries across iterations, so once any
                                    // removal happens, later removable objects that were skipped
                                    // also raise remove events.
                                    if (changed && raiseEvents)
                                    {
                                        AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, ao.Identity, ao.ID, this.ID, false);
                                    }
                                }
                            }
                        }
                    }

                    // Do deferred deletes outside the enumerator
                    foreach (IAFTargetedObject targetedObject in removedCol)
                    {
                        this.RemoveTargetedObject(targetedObject, targetedObject.IsDeleted);
                    }

                    if (this.ShouldAutoCreateItems && templateChange.Value.NewTemplates != null)
                    {
                        // now that we are done removing all templated targeted objects that no longer exist as set by the new template
                        // add in all templated targeted objects that have been added/changed in the new template.
                        foreach (AFObject t in templateChange.Value.NewTemplates)
                        {
                            var obj = AddTemplatedTargetedObject(t, autoCreateRelated);
                            if (raiseEvents && obj != null)
                            {
                                AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, obj.Identity, obj.ID, this.ID, false);
                            }
                        }
                    }

                    // After changes or a bulk update the emptiness flags are recomputed;
                    // otherwise, on older servers and for elements that are not new, the element
                    // is marked as having objects of that type.
                    if (isBulkUpdate || changed)
                    {
                        // Some sub objects may have been added so check for empty ones
                        this.CheckForEmptyTargetedObjects(type);
                    }
                    else if (!this.IsNew)
                    {
                        // A missing PISystem counts as the threshold version, so the branch is
                        // skipped.
                        if ((this.PISystem?.ServerCompatibilityNumber ?? AFServerVersion.Version2600000) < AFServerVersion.Version2600000)
                        {
                            UpdateHasTargetedObjects(type, true);
                        }
                    }
                }
            }
        }

        internal void AddTemplateNotificationRules()
        {
            if (ShouldAutoCreateItems)
            {
                lock (_transactable)
                {
                    if (_notificationRules != null)
                    {
                        for (AFElementTemplate t = this.Template; t != null; t = t.BaseTemplate)
                        {
                            if (t.HasNotifications == true)
                            {
                                foreach (AFNotificationRuleTemplate notificationRuleTemplate in t.NotificationRuleTemplates)
                                {
                                    AddTemplatedNotificationRule(notificationRuleTemplate);
                                }
                            }
                        }
                    }
                }
            }
        }

        internal void RemoveTemplateAnalyses(AFElementTemplate newTemplate)
        {
            bool oldTemplateContainsNewTemplate = false;
            AFElementTemplate barrierTemplate = null;

            if (newTemplate != null && this.Template != null)
            {
                // is oldTemplate up the chain from new template or the same
                if (newTemplate.IsTypeOf(this.Template, false))
                {
                    oldTemplateContainsNewTemplate = true;
                }
                else
                {
                    // need to find out common base template since then we will NOT remove any templated analysis beyond this point
                    // reason is those templates will never be apart of the new template base set They must be created after the template change
                    // explicitly.
                    barrierTemplate = this.Template.FindCommonBaseTemplate(newTemplate);
                    oldTemplateContainsNewTemplate = (barrierTemplate != null);
                }
            }

            lock (_transactable)
            {
                if (this.IsAnalysesLoaded)
                {
                    //auto-created analyses
                    List<AFAnalysis> removedCol = new List<AFAnalysis>();
                    var enumerator = _analyses.GetEnumerator(false, true);
                    while (enumerator.MoveNext())
                    {
                        AFAnalysis analysis = enumerator.Current;
                        if (analysis != null && analysis.AutoCreated)
                        {
                            // found it so see if we need to check it out.
                            if (!oldTemplateContainsNewTemplate || this.GetTemplate(true, true).IsTargetOfOrOverridden(analysis.GetTemplate(true, false), barrierTemplate, newTemplate))
                            {
                                // if it does return true then go ahead and remove
                                // if false we need it in the enumerator but ok to mark deleted now
                                if (!DeleteAnalysis(analysis))
                                {
                                    removedCol.Add(analysis);
                                }
                            }
                        }
                    }

                    foreach (AFAnalysis analysis in removedCol)
                    {
                        _analyses.RemoveOnlyInternal(analysis);
                    }
                    this.CheckForEmptyAnalyses();
                }
            }
        }

        internal void RemoveTemplateNotificationRules(AFElementTemplate newTemplate)
        {
            bool oldTemplateContainsNewTemplate = false;
            AFElementTemplate barrierTemplate = null;

            if (newTemplate != null && this.Template != null)
            {
                // is oldTemplate up the chain from new template or the same
                if (newTemplate.IsTypeOf(this.Template, false))
                {
                    oldTemplateContainsNewTemplate = true;
                }
                else
                {
                    // need to find out common base template since then we will NOT remove any templated notification rule beyond this point
                    // reason is those templates will never be apart of the new template base set They must be created after the template change
                    // explicitly.
                    barrierTemplate = this.Template.FindCommonBaseTemplate(newTemplate);
                    oldTemplateContainsNewTemplate = (barrierTemplate != null);
                }
            }

            lock (_transactable)
            {
                if (this.IsNotificationRulesLoaded)
                {
                    //auto-created notification rules
                    List<AFNotificationRule> removedCol = new List<AFNotificationRule>();
                    var enumerator = _notificationRules.GetEnumerator(false, true);
                    while (enumerator.MoveNext())
                    {
                        AFNotificationRule notificationRule = enumerator.Current;
                        if (notificationRule != null && notificationRule.AutoCreated)
                        {
                            // found it so see if we need to check it out.
                            if (!oldTemplateContainsNewTemplate || this.Template.IsTargetOfOrOverridden(notificationRule.GetTemplate(false, false), barrierTemplate, newTemplate))
                            {
                                // if it does return true then go ahead and remove
                                // if false we need it in the enumerator but ok to mark deleted now
                                if (!DeleteNotification(notificationRule))
                                {
                                    removedCol.Add(notificationRule);
                                }
                            }
                        }
                    }

                    foreach (AFNotificationRule rule in removedCol)
                    {
                        _notificationRules.RemoveOnlyInternal(rule);
                    }
                    this.CheckForEmptyNotificationRules();
                }
            }
        }

        internal void AddAnalysis(AFAnalysis analysis, bool addToAnalyses)
        {
            if (analysis != null)
            {
                lock (_transactable)
                {
                    // Note we need addToAnalyses in all cases as we need ObjectModel to handle adding an analysis set through AFAnalysisSet.Add
                    if (addToAnalyses == true)
                    {
                        AFAnalyses parentAnalyses = null;

                        // For a new element the collection is loaded if needed and the creation
                        // flag is set; for stored elements the analysis is added only when the
                        // collection is already loaded, otherwise it is not added.
                        if (this.AFTransactable.IsNewInSandbox)
                        {
                            if (this._analyses == null)
                            {
                                LoadAnalyses(false);
                            }
 
                            // this element is new, just add to the naked list
                            parentAnalyses = this._analyses;
                            this.AnalysesCreated = true;
                        }
                        else if (this.IsAnalysesLoaded)
                        {
                            // In this case we are adding to a checked out and loaded or dirty element so we need to get the
                            // yes list for server updates correct.
                            parentAnalyses = this._analyses;
                        }

                        if (parentAnalyses != null)
                        {
                            // A new analysis with no database is registered with this database
                            // before it is added to the collection.
                            if (analysis.IsNew && analysis.Database == null)
                            {
                                if (this.Database != null)
                                {
                                    // We need this to cager this new object
                                    this.Database.AddNewObject(parentAnalyses, analysis);
                                }
                            }
                            parentAnalyses.AddItem(analysis, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
                            analysis.SetParentCollection(parentAnalyses, true);
                        }
                    }

                    // Analyses whose template targets elements are tracked by template, so only
                    // the others set HasAnalyses here.
                    if (!analysis.HasTemplate || !analysis.Template.HasTarget)
                    {
                        this._hasAnalyses = true;
                    }
                }
            }
        }

        internal void AddNotificationRule(AFNotificationRule notificationRule, bool addToNotifications)
        {
            if (notificationRule != null)
            {
                lock (_transactable)
                {
                    // Note we need addToNotifications in all cases as we need ObjectModel to handle adding a notification rule
                    if (addToNotifications == true)
                    {
                        AFNotificationRules parentNotifications = null;

                        // Same rule as AddAnalysis: a new element loads the collection if needed,
                        // and a stored element adds the rule only when its collection is already
                        // loaded.
                        if (this.AFTransactable.IsNewInSandbox)
                        {
                            if (this._notificationRules == null)
                            {
                                LoadNotificationRules();
                            }
                            
                            // this element is new, just add to the naked list
                            parentNotifications = this._notificationRules;
                            this.NotificationRulesCreated = true;
                        }
                        else if (this.IsNotificationRulesLoaded)
                        {
                            // In this case we are adding to a checked out and loaded or dirty element so we need to get the
                            // yes list for server updates correct.
                            parentNotifications = this._notificationRules;
                        }

                        if (parentNotifications != null)
                        {
                            if (notificationRule.IsNew && notificationRule.Database == null)
                            {
                                if (this.Database != null)
                                {
                                    // We need this to cager this new object
                                    this.Database.AddNewObject(parentNotifications, notificationRule);
                                }
                            }
                            parentNotifications.AddItem(notificationRule, AFCollectionMode.InLoad | AFCollectionMode.Loaded);
                            notificationRule.SetParentCollection(parentNotifications, true);
                        }
                    }

                    if (!notificationRule.HasTemplate || !notificationRule.Template.HasTarget)
                    {
                        this._hasNotifications = true;
                    }
                }
            }
        }

        internal void RemoveAnalysis(AFAnalysis analysis, bool removeOnly = false)
        {
            if (analysis != null)
            {
                lock (_transactable)
                {
                    if (this.IsAnalysesLoaded)
                    {
                        // With removeOnly the object leaves the collection without being deleted;
                        // otherwise it leaves only when the delete does not handle removal itself.
                        if (removeOnly || !DeleteAnalysis(analysis))
                        {
                            _analyses.RemoveOnlyInternal(analysis);
                        }
                        this.CheckForEmptyAnalyses();
                    }
                }
            }
        }

        internal void RemoveNotificationRule(AFNotificationRule item, bool removeOnly = false)
        {
            if (item != null)
            {
                lock (_transactable)
                {
                    if (this.IsNotificationRulesLoaded)
                    {
                        if (removeOnly || !DeleteNotification(item))
                        {
                            _notificationRules.RemoveOnlyInternal(item);
                        }
                        this.CheckForEmptyNotificationRules();
                    }
                }
            }
        }

        internal void RemoveTargetedObject(IAFTargetedObject item, bool removeOnly = false)
        {
            if (item != null)
            {
                Type type = item.GetType();
                lock (_transactable)
                {
                    if (this.IsTargetedCollectionLoaded(type))
                    {
                        // Same removal rule as RemoveAnalysis, for any targeted type whose
                        // collection is loaded.
                        if (removeOnly || !DeleteTargetedObject(item))
                        {
                            GetTargetedCollection(type).RemoveOnlyInternal(item);
                        }
                        this.CheckForEmptyTargetedObjects(type);
                    }
                }
            }
        }
        #endregion
    }
}
