using System;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Search;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Notification;
using System.Security.Principal;
using System.DirectoryServices;


namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Summary description for AFListView.
    /// </summary>
    public partial class AFListView : System.Windows.Forms.ListView, IAFControlSecurity
    {
        #region Update

        /// <summary>
        /// Updates the control based on the specified item
        /// </summary>
        /// <param name="afobject">Object</param>
        /// <remarks>
        /// The function is used to update the list view where the first column of the control is an icon
        /// and the second column is the name of the object.  This function updates the name of the
        /// item (second column) and the image (first column)
        /// </remarks>
        protected void AddItem(object afobject, AFIdentity identity)
        {
            try
            {
                switch (identity)
                {
                    case AFIdentity.System:
                        // When the list mixes servers and systems, both kinds use the common row
                        // format so their columns line up.
                        if (!PIServerAndSystemCollection)
                           AddPISystem(afobject as PISystem);
                        else
                            AddPICommon(afobject);
                        break;

                    case AFIdentity.Adjustment:
                        AddAFAdjustment(afobject as AFAdjustment);
                        break;

                    case AFIdentity.Analysis:
                        AddAFAnalysis(afobject as AFAnalysis);
                        break;
                    case AFIdentity.AFDatabaseTemplate:
                    case AFIdentity.AFAnalysisCategoriesTemplate:
                    case AFIdentity.AFElementCategoriesTemplate:
                        AddAFTemplates(afobject);
                        break;
                    case AFIdentity.AnalysisTemplate:
                        AddAFAnalysisTemplate(afobject as AFAnalysisTemplate);
                        break;

                    case AFIdentity.BaseElement:
                        AddBaseElement(afobject as AFBaseElement);
                        break;

                    case AFIdentity.Element:
                        AddElement(afobject as AFElement);
                        break;

                    case AFIdentity.Attribute:
						AddAFAttribute(afobject as AFAttribute);
                        break;

                    case AFIdentity.Case:
                        AddAFCase(afobject as AFCase);
                        break;

                    case AFIdentity.AFCategoriesDefault:
                    case AFIdentity.Categories:
                    case AFIdentity.CategoriesAnalysis:
                    case AFIdentity.CategoriesAttribute:
                    case AFIdentity.CategoriesElement:
                    case AFIdentity.CategoriesReferenceType:
                    case AFIdentity.CategoriesNotificationRule:
                    case AFIdentity.CategoriesTable:
                        AddAFCategories(afobject as AFCategories);
                        break;

                    case AFIdentity.CategoryAttribute:
                    case AFIdentity.Category:
                    case AFIdentity.CategoryAnalysis:
                    case AFIdentity.CategoryElement:
                    case AFIdentity.CategoryReferenceType:
                        AddAFCategory(afobject as AFCategory);
                        break;

                    case AFIdentity.CollectiveMember:
                        AddAFCollectiveMember(afobject as AFCollectiveMember);
                        break;

                    case AFIdentity.Connection:
                        AddAFConnection(afobject as AFConnection);
                        break;

                    case AFIdentity.Contact:
                        AddAFContact(afobject as AFContact);
                        break;

                    case AFIdentity.PlugIn:
                        AddAFPlugIn(afobject as AFPlugIn, null);
                        break;

                    case AFIdentity.PlugInsDataReference:
                        {
                            AFPlugIns group = afobject as AFPlugIns;
                            // An empty plug-in group creates no ListViewGroup. The group key and
                            // header are both the identity string, so a later group with the same
                            // identity gets the same key.
                            if (group.Count > 0)
                            {
                                ListViewGroup listGroup = this.Groups.Add(AFHelper.GetIdentityString(group.Identity), AFHelper.GetIdentityString(group.Identity));

                                foreach (AFPlugIn child in group)
                                {
                                    AddAFPlugIn(child, listGroup);
                                }
                            }
                            break;
                        }

                    case AFIdentity.Database:
                        AddAFDatabase(afobject as AFDatabase);
                        break;

                    case AFIdentity.ElementTemplate:
                    case AFIdentity.EventFrameTemplate:
						AddAFElementTemplate(afobject as AFElementTemplate);
                        break;

                    case AFIdentity.EnumerationSet:
                        AddAFEnumerationSet(afobject as AFEnumerationSet);
                        break;

                    case AFIdentity.EventFrame:
                        AddAFEventFrame(afobject as AFEventFrame);
                        break;

                    case AFIdentity.Layer:
                        AddAFLayer(afobject as AFLayer);
                        break;

                    case AFIdentity.Library:
                        AddAFLibrary(afobject as AFLibrary);
                        break;

                    case AFIdentity.Model:
                        AddElement(afobject as AFElement);
                        break;

                    case AFIdentity.Notification:
                        AddAFNotification(afobject as AFNotification);
                        break;

                    case AFIdentity.PlugInDataReference:
						// AFPlugIns is added here as a single plug-in with no group.
						AddAFPlugIn(afobject as AFPlugIn, null);       // since were adding individually
                        break;

                    case AFIdentity.Port:
                        AddAFPort(afobject as AFPort);
                        break;

                    case AFIdentity.ReferenceType:
                        AddAFReferenceType(afobject as AFReferenceType);
                        break;

                    case AFIdentity.SecurityIdentity:
						AddAFSecurityIdentity(afobject as AFSecurityIdentity);
                        break;

                    case AFIdentity.SecurityMapping:
						AddAFSecurityMapping(afobject as AFSecurityMapping);
                        break;

                    case AFIdentity.Table:
						AddAFTable(afobject as AFTable);
                        break;

                    case AFIdentity.TableConnection:
						AddAFTableConnection(afobject as AFTableConnection);
                        break;

                    case AFIdentity.Transfer:
                        // Transfers are routed by what the current list holds. A list of transfers
                        // adds a transfer row, and a list of base elements adds a base element
                        // row. With no valid list, a transfer row is added. A valid list of any
                        // other item identity adds nothing.
                        var aflist = mCollection as IAFList;
                        if (AFValid(aflist) && aflist.ItemIdentity == AFIdentity.Transfer)
                            AddAFTransfer(afobject as AFTransfer);
                        else if (AFValid(aflist) && aflist.ItemIdentity == AFIdentity.BaseElement)
                            AddBaseElement(afobject as AFBaseElement);
                        else if (!AFValid(aflist))
                            AddAFTransfer(afobject as AFTransfer);
                        break;

                    case AFIdentity.UOM:
                        AddUOM(afobject as UOM);
                        break;

                    case AFIdentity.UOMClass:
                        AddUOMClass(afobject as UOMClass);
                        break;

                    case AFIdentity.UOMGroup:
                        AddUOMGroup(afobject as UOMGroup);
                        break;

                    case AFIdentity.PIPoint:
                        AddAFPIPoint(afobject);
                        break;

                    case AFIdentity.PIIdentity:
                        AddPIIdentity(afobject as PIIdentity);
                        break;

                    case AFIdentity.PIIdentityMapping:
                        AddPIIdentityMapping(afobject as PIIdentityMapping);
                        break;

                    case AFIdentity.PIServer:
                        if (!PIServerAndSystemCollection)
                            AddPIServer(afobject as PIServer);
                        else
                            AddPICommon(afobject);
                        break;

                    default:
                        // Any identity not listed is added only when the object is a search.
                        // Otherwise it is ignored.
                        if (afobject is AFSearchBase)
                            AddAFSearchBase(afobject as AFSearchBase);
                        break;
                }

                // Repaints after every case, including the default case when nothing was added.
                InvalidateAll();
            }
            catch (Exception)
            {
                // so many areas throwing exceptions in this region
            }
        }

        /// <summary>
        /// Identifies whether to add a extended properties as a child in the list view
        /// </summary>
        internal bool ExtendedProperties { get; set; }

        /// <summary>
        /// Updates the control based on the specified item
        /// </summary>
        /// <param name="afobject">Object</param>
        /// <remarks>
        /// The function is used to update the list view where the first column of the control is an icon
        /// and the second column is the name of the object.  This function updates the name of the
        /// item (second column) and the image (first column)
        /// </remarks>
        protected void AddItem(object afobject)
        {
            try
            {
                var identity = AFHelper.GetIdentity(afobject);
                // A PIPoint, or an AFValue that carries one, is dispatched by the identity of the
                // point. Any other object keeps its own identity. The null-conditional yields null
                // for objects that are not AFValue.
                var piPoint = afobject as PIPoint ?? (afobject as AFValue)?.PIPoint;
                if (piPoint != null)
                    identity = AFHelper.GetIdentity(piPoint);
                // The two-argument AddItem catches its own exceptions. Because of that, the object
                // is still added to mFilteredListRows even when no row could be made for it.
                AddItem(afobject, identity);

                // The filtered row list is kept in step only while filtering is active, which is
                // when the list is non-null.
                if (mFilteredListRows != null)
                    mFilteredListRows.Add(afobject);
            }
            catch (Exception)
            {
                // so many areas throwing exceptions in this region
            }
        }

        private void AddTheItem(object afobject)
        {
            if (!AFValid(afobject))
                return;

            // Change events can arrive off the UI thread. Invoke runs this method again on the UI
            // thread and blocks the caller until it finishes.
            if (this.InvokeRequired)
            {
                AddTheItemDelegate mydelegate = new AddTheItemDelegate(AddTheItem);
                this.Invoke(mydelegate, new object[] { afobject });
            }
            else
            {
                // This is the identity of the shown collection itself, not of the object being
                // added.
                AFIdentity identity = AFHelper.GetIdentity(this.AFCollection);

                // could this be self refresh?
                if ((!PIServerAndSystemCollection && identity == AFIdentity.NamedCollectionList) ||
                    identity == AFIdentity.CollectionList)
                {
                    bool okayToAdd = true;
                    IAFList aflist = this.AFCollection as IAFList;

                    if (AFValid(aflist))
                    {
                        // An adjustment under a case is inserted into the underlying list if it is
                        // not already there. The IndexOf check keeps it from being stored twice.
                        // okayToAdd is cleared, so the row is also added below.
                        if (aflist.ItemIdentity == AFIdentity.Adjustment)
                        {
                            AFAdjustment adjustment = afobject as AFAdjustment;
                            if (adjustment != null && aflist.Parent as AFCase != null)
                            {
                                okayToAdd = false;
                                if (aflist.IndexOf(adjustment) < 0)
                                    aflist.Add(adjustment);
                            }
                        }
                        else
                            okayToAdd = !ValidAddition(aflist, AFHelper.GetIdentity(afobject));
                    }
                    if (okayToAdd)
                        return;
                }
                AddItem(afobject);
            }
        }

        /// <summary>
        /// Indicates whether the list can hold items of that identity
        /// </summary>
        /// <param name="identity">AFObject identity of item to add</param>
        private bool ValidAddition(IAFList aflist, AFIdentity identity)
        {
            // With no list, no identity is accepted.
            if (aflist == null)
                return false;

            bool valid = aflist.ItemIdentity == identity;
            // check if its valid to actually be added
            if (valid)
                return true;

            // A combined server-and-system list accepts both PISystem and PIServer items. Any
            // other identity is rejected.
            if (aflist.ItemIdentity == AFIdentity.PIServerAndSystem)
            {
                if (identity == AFIdentity.System || identity == AFIdentity.PIServer)
                    valid = true;
                else            // can't do anything
                    valid = false;
            }
            return valid;
        }

        private void RefreshItems(object afobject)
        {
            if (this.InvokeRequired)
            {
                RefreshItemsDelegate mydelegate = new RefreshItemsDelegate(RefreshItems);
                this.Invoke(mydelegate, new object[] { afobject });
            }
            else
            {
                try
                {
                    // The object passed in is not used. Every refresh reloads the whole
                    // collection.
                    RefreshCollection();
                }
                catch (Exception)
                {
                    // so many areas throwing exceptions in this region
                }
            }
        }


        #endregion

        #region Remove

        /// <summary>
        /// Removes an item from the list view control
        /// </summary>
        /// <param name="inObj">AFObject associated with the item to be removed.</param>
        private void RemoveTheItem(object inObj)
        {
            // A null object has no row, so there is nothing to marshal.
            if (inObj == null)
                return;

            if (this.InvokeRequired)
            {
                RemoveTheItemDelegate mydelegate = new RemoveTheItemDelegate(RemoveTheItem);
                this.Invoke(mydelegate, new object[] { inObj });
            }
            else
            {
                try
                {
                    // The row is found by the object stored in its Tag. When no row holds the
                    // object, nothing is removed.
                    ListViewItem item = FindTag(inObj);
                    if (item != null)
                    {
                        RemoveItem(item);

                        // The filter list is trimmed only while filtering is active, so the
                        // filtered view does not show a removed row again.
                        if (FilterItems != null)
                            RemoveFilterItem(item);
                    }
                }
                catch (Exception)
                {
                    // so many areas throwing exceptions in this region
                }
            }
        }
        #endregion

        #region Rename

        private void RenameTheItem(object afobject)
        {
            if (this.InvokeRequired)
            {
                RenameTheItemDelegate mydelegate = new RenameTheItemDelegate(RenameTheItem);
                this.Invoke(mydelegate, new object[] { afobject });
            }
            else
            {
                // A rename does no row lookup. It repaints every row.
                this.InvalidateAll();
            }
        }

        #endregion

        #region Change

        private void ChangeTheItem(object afobject)
        {
            if (this.InvokeRequired)
            {
                ChangeTheItemDelegate mydelegate = new ChangeTheItemDelegate(ChangeTheItem);
                this.Invoke(mydelegate, new object[] { afobject });
            }
            else
            {
                ListViewItem item = FindTag(afobject);
                if (item != null)
                {
                    // The object stored in the row's Tag is used, not the object passed in.
                    UpdateItem(item, item.Tag);
                }
                else if (this.AFCollection is OSIsoft.AF.Modeling.AFPorts)
                {
                    // AFPorts collection are the parents to the AFPorts.
                    // If a change event occurs in that collection, one having to update the parent name.
                    UpdatePortImages();
                }
                this.InvalidateAll();
            }
        }

        #endregion

        #region Internal

        internal void UpdateItems(bool selectedOnly)
        {
            // Both early returns come before BeginUpdate, so BeginUpdate and EndUpdate stay
            // paired.
            if (this.Items.Count <= 0)
                return;

            if (selectedOnly && this.SelectedIndices.Count <= 0)
                return;           

            try
            {
                // BeginUpdate stops repainting during the bulk update. The finally block always
                // undoes it, even after an exception.
                this.BeginUpdate();
                this.SuspendLayout();

                if (selectedOnly)
                {
					// Each row has its own try block, so one failing row does not stop the rest
					// from updating.
					foreach (int index in this.SelectedIndices)
					{
						try
						{
							ListViewItem eachItem = this.Items[index];
							if (eachItem != null && eachItem.Tag != null)
							{
								UpdateItem(eachItem, eachItem.Tag);
							}
						}
						catch (Exception)
						{
							// probably just a deleded object now, so we dont need it
						}
					}
                }
                else
                {
                    // update all items in the list view control
                    foreach (ListViewItem eachItem in this.Items)
                    {
                        try
                        {
                            if (eachItem != null && eachItem.Tag != null)
                            {
                                UpdateItem(eachItem, eachItem.Tag);
                            }
                        }
                        catch (Exception)
                        {
                            // probably just a deleded object now, so we dont need it
                        }
                    }
                }
            }
            finally
            {
				this.ResumeLayout();
                this.EndUpdate();
            }
        }
		#endregion

		#region Item Update

		/// <summary>
		/// Generic update for the item based on the object stored in the tag
		/// </summary>
		/// <param name="item">ListViewItem to be updated</param>
		protected void UpdateItem(ListViewItem item, object inObj)
        {
			// Both the row and its object are needed. Otherwise the call does nothing.
			if (item == null || inObj == null)
				return;
			
			AFIdentity identity = AFHelper.GetIdentity(inObj);
            switch (identity)
            {
                case AFIdentity.Adjustment:
                    UpdateAFAdjustment(item, inObj as AFAdjustment);
                    break;

                case AFIdentity.BaseElement:
                    UpdateAFBaseElement(item, inObj as AFBaseElement);
                    break;

                case AFIdentity.Element:
                    UpdateAFElement(item, inObj as AFElement);
                    break;

                case AFIdentity.Attribute:
                    UpdateAFAttribute(item, inObj as AFAttribute);
                    break;

                case AFIdentity.AttributeTemplate:
                    UpdateAFAttributeTemplate(item, inObj as AFAttributeTemplate);
                    break;

                case AFIdentity.Case:
                    UpdateAFCase(item, inObj as AFCase);
                    break;

                case AFIdentity.CategoryAttribute:
                case AFIdentity.Category:
                    UpdateAFCategory(item, inObj as AFCategory);
                    break;

                case AFIdentity.CategoryAnalysis:
                case AFIdentity.CategoryTable:
                    UpdateAFCategory(item, inObj as AFCategory);
                    break;

                case AFIdentity.CategoryElement:
                case AFIdentity.CategoryReferenceType:
                    UpdateAFCategory(item, inObj as AFCategory);
                    break;

                case AFIdentity.CollectiveMember:
                    UpdateAFCollectiveMember(item, inObj as AFCollectiveMember);
                    break;

                case AFIdentity.Connection:
                    UpdateAFConnection(item, inObj as AFConnection);
                    break;

                case AFIdentity.Database:
                    UpdateAFDatabase(item, inObj as AFDatabase);
                    break;

                case AFIdentity.ElementTemplate:
                case AFIdentity.EventFrameTemplate:
                    UpdateAFElementTemplate(item, inObj as AFElementTemplate);
                    break;

                case AFIdentity.EnumerationSet:
                    UpdateAFEnumerationSet(item, inObj as AFEnumerationSet);
                    break;

                case AFIdentity.EventFrame:
                    UpdateAFEventFrame(item, inObj as AFEventFrame);
                    break;

                case AFIdentity.Layer:
                    UpdateAFLayer(item, inObj as AFLayer);
                    break;

                case AFIdentity.Library:
                    UpdateAFLibrary(item, inObj as AFLibrary);
                    break;

                case AFIdentity.Model:
                    UpdateAFElement(item, inObj as AFElement);
                    break;

                case AFIdentity.Analysis:
                    UpdateAFAnalysis(item, inObj as AFAnalysis);
                    break;

                case AFIdentity.PIServer:
                    UpdatePIServer(item, inObj as PIServer);
                    break;

                case AFIdentity.Port:
                    UpdateAFPort(item, inObj as AFPort);
                    break;

                case AFIdentity.ReferenceType:
                    UpdateAFReferenceType(item, inObj as AFReferenceType);
                    break;

                case AFIdentity.SecurityIdentity:
                    UpdateAFSecurityIdentity(item, inObj as AFSecurityIdentity);
                    break;

                case AFIdentity.SecurityMapping:
                    UpdateAFSecurityMapping(item, inObj as AFSecurityMapping);
                    break;

                case AFIdentity.System:
                    UpdatePISystem(item, inObj as PISystem);
                    break;

                case AFIdentity.Table:
                    UpdateAFTable(item, inObj as AFTable);
                    break;

                case AFIdentity.TableConnection:
                    UpdateAFTableConnection(item, inObj as AFTableConnection);
                    break;

                case AFIdentity.Transfer:
                    UpdateAFTransfer(item, inObj as AFTransfer);
                    break;

                case AFIdentity.UOM:
                    // Changing a unit also refreshes rows whose RefUOM is that unit, and then rows
                    // that refer to those. That covers two levels of reference; units further down
                    // the chain are not updated here.
                    UOM uom = inObj as UOM;
                    if (AFValid(uom))
                    {
                        this.UpdateUOM(item, uom);

                        // there could be other iteams that contain references to changed UOM
                        // and hence require an update
                        foreach (ListViewItem eachItem in this.Items)
                        {
                            if (eachItem != null)
                            {
                                UOM refUOM = eachItem.Tag as UOM;
                                if (AFValid(refUOM) && uom.Equals(refUOM.RefUOM))
                                {
                                    UpdateUOM(eachItem, refUOM);


                                    foreach (ListViewItem childUOMeachItem in this.Items)
                                    {
                                        if (eachItem != null)
                                        {
                                            UOM refUOMChild = childUOMeachItem.Tag as UOM;
                                            if (AFValid(refUOMChild) && refUOM.Equals(refUOMChild.RefUOM))
                                            {
                                                UpdateUOM(childUOMeachItem, refUOMChild);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;

                case AFIdentity.UOMClass:
                    UpdateUOMClass(item, inObj as UOMClass);
                    break;

                case AFIdentity.UOMGroup:
                    UpdateUOMGroup(item, inObj as UOMGroup);
                    break;

                // Identities without an update method leave the row unchanged.
                default:
                    break;
            }
		}
		#endregion

		#region Helpers

		/// <summary>
		/// If row sorting is implemented, this verifies if the refresh item event count has exceeded the identified threshold.  
		///  If it exceeds the count, then a full list refresh will occur.
		/// </summary>
		/// <returns>true if we should refresh the list regardless of affect objects.</returns>
		protected bool MaximumRefreshEventExceeded()
        {
            // RefreshAll overrides the event count and always asks for a full reload.
            if (RefreshAll)
            {
                return true;
            }

            // A collection that is missing or no longer valid always asks for a full reload,
            // because rows cannot be matched against it.
            if (!AFValid(mCollection))
                return true;

            // An empty collection never asks for a full reload, and this return comes before the
            // division below.
            if (mCollection.Count <= 0)
                return false;

            bool returnValue = false;

            // Any exception while counting leaves returnValue false, so no full reload is
            // requested.
            try
            {
                AFNamedCollectionList<AFTransfer> transferCollection = mCollection as AFNamedCollectionList<AFTransfer>;

                // Forces a full reload when refreshEvents reaches maxRefreshItems, or when there
                // are at least 25 events and they exceed 25 percent of the collection. The
                // percentage uses integer division. For example, 40 events over 100 items gives
                // 40*100/100 = 40, which is above 25, so the list reloads. 30 events over 200
                // items gives 3000/200 = 15, so it does not reload. mCollection.Count is above
                // zero at this point, so the division is safe.
                returnValue = (refreshEvents.Count >= maxRefreshItems
                    || (transferCollection != null && mCollection.Count <= 0)
                    || (refreshEvents.Count >= 25 && ((refreshEvents.Count * 100 / mCollection.Count) > 25)));
            }
            catch (Exception)
            {
            }

            return returnValue;
        }

        protected bool HasDefaultBitmap(object sender, AFChangedEventArgs e)
        {
            // Only a SetDefault on a system or a database changes which row shows the default
            // bitmap.
            return e.Action == AFChangeAction.SetDefault
                && (e.Identity == AFIdentity.System || e.Identity == AFIdentity.Database);
        }

        #endregion

        #region UOM 

        /// <summary>
        /// Method to determine if the object changed is a Base UOM in any of the Class starting from UOM Class
        /// or the DB dirty bit turns to false after being true.
        /// </summary>
        /// <param name="sender">The object that sent the change event</param>
        /// <param name="e">change event datastructure</param>
        /// <returns>true if change was to any UOM or change to true false bit , false otherwise</returns>
        protected bool IsUOMRefreshAll(object sender, AFChangedEventArgs e)
        {
            bool ret = false;

            // Several checks below apply only while the list shows a UOMs collection.
            bool bIsAFCollectionUOMs = ((this.AFCollection is UOMs) ? true : false);


            //if refresh event triggered by UOM Class and change was UpdateValue
            if ((((sender as UOMClass) != null) && bIsAFCollectionUOMs) && (e.Action == AFChangeAction.UpdateValue))
                ret = true;

            if (ret == false)
            {
                //If the Object type is UOM database and UOM class bit is turned of this implies class addition
                // happened and hence we need to do a refresh all, We need to consider class deletion becoz
                // this is not the list of class available under UOM Database.
                //3 cases considered when AFListView is pointing to UOM Class or the UOM Database at the root par of the hierarchy
                // 1. The Dirty Bit turns from true to false when some error occured and UOM cant be retrieved
                // 2. Some changes have occured directly on the Database level ex . Class unit has changed
                // 3. During UOM creation time when UOM is added to any await UOM class

                OSIsoft.AF.UnitsOfMeasure.UOMDatabase uomDb = sender as OSIsoft.AF.UnitsOfMeasure.UOMDatabase;
                if (uomDb != null)
                {
                    // To cover UOM Class addition, UOM Class units change
                    if (ret == false && e.Action == AFChangeAction.DirtyCleared)
                    {
                        bool bIsAFCollectionUOMClasses = ((this.AFCollection is UOMClasses) ? true : false);
                        if ((!uomDb.IsDirty) && (bIsAFCollectionUOMs | bIsAFCollectionUOMClasses))
                            ret = true;
                    }
                    if (ret == false)
                    {
                        //To cover cases 2 & 3
                        if (e.Action == AFChangeAction.SubObjectChange && e.Identity == AFIdentity.UOMClass
                            && (bIsAFCollectionUOMs == true))
                            ret = true;
                    }
                }
            }

            return ret;
        }
        #endregion

        protected bool IsNamedCollectionList
        {
            get
            {
                if (this.AFCollection == null)
                    return false;

                // An AFCollection reports its identity directly. Other collections are checked
                // through IAFList, and anything else is not a named collection list.
                var afCollection = this.AFCollection as AFCollection;
                if (afCollection != null)
                    return afCollection.Identity == AFIdentity.NamedCollectionList;

                return this.AFCollection is IAFList && ((IAFList)this.AFCollection).Identity == AFIdentity.NamedCollectionList;
            }
        }

        #region Event Handlers

        private void object_ChangedEvent(object sender, AFChangedEventArgs e)
        {
            try
            {
                // Marshals to the UI thread with Invoke. Exceptions from either path are
                // swallowed, so no event handler call fails back to the sender.
                if (this.InvokeRequired)
                {
                    ChangedDelegate mydelegate = new ChangedDelegate(object_ChangedEvent);
                    this.Invoke(mydelegate, new object[] { sender, e });
                }
                else
                    object_Changed(sender, e);
            }
            catch (Exception)
            {
                // so many areas throwing exceptions in this region
            }
        }

        #endregion

    }

}
