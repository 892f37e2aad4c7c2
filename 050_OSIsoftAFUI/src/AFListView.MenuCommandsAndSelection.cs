using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.Collective;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// The AFListView provides a way to view much of the AF data.
	/// </summary>
	/// <threadsafety static="false" instance="false"/>
	public partial class AFListView : System.Windows.Forms.ListView, IAFControlSecurity
	{
		#region Event Handlers

		/// <summary>
		/// The AFListView OnMenuItemClicked.
		/// </summary>
		/// <param name="sender">The sender argument.</param>
		/// <param name="e">OSIsoft.AF.UI.MenuItemClickedEventArgs value.</param>
		public void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
		{
			// Mark the command handled up front; each branch clears Handled when it declines the
			// command, so the caller can run its own default for it.
			e.Handled = true;

			// Capture the selection before any command runs, because a create command that fails
			// puts this selection back in the finally block.
			object originalSelectedObject = this.AFSelection;
			object newSelectedObject = null;
			// Create branches set this to true only when no object came back, so a cancelled or
			// failed create does not leave the selection moved.
			bool restoreOriginalSelectionOnFailure = false;
			// The menu command is identified by the clicked item's MergeIndex, compared against
			// AFMenu.MenuCommand values.
			int mergeIndex = e.ClickedItem.MergeIndex;
			int nrSelectedObjects = this.SelectedItems.Count;
			AFMenu menu = sender as AFMenu;

			try
			{
				// In-place rename needs exactly one selected item; with several selected, the
				// command is not handled here.
				if (mergeIndex == (int)AFMenu.MenuCommand.Rename && nrSelectedObjects == 1)
				{
					RenameItem(SelectedItems[0]);
					return;
				}

				// Paste objects to this collection !!!!
				if (mergeIndex == (int)AFMenu.MenuCommand.Paste)
				{
					// Only a transfer collection takes the copy-only path below; every other
					// collection uses the general paste.
					if (!(mCollection is AFNamedCollectionList<AFTransfer>))
					{
						PasteFromClipboard();
						return;
					}

					// Transfer collections only take a copy of the clipboard objects, otherwise the event is ignored
					ClipboardExportHeader mHeader;
					object mClipboardObjects = ClipboardHelper.GetClipboardObject(out mHeader);
					// Both the objects and the header must be present; if either is missing, the
					// paste is left marked handled but does nothing.
					if (mClipboardObjects != null && mHeader != null)
					{
						PasteClipboardCopy(mClipboardObjects);
						return;
					}
					return;
				}

				// Copying objects to clipboard means delayed writing
				if (mergeIndex == (int)AFMenu.MenuCommand.Copy)
				{
					// Copy is left to the caller when there is no AFMenu sender or when the
					// selection is a search object.
					if (menu != null && !(originalSelectedObject is AFSearchBase))
					{
						e.Handled = true;
						// Copy also places the selected rows as grid text, which cut does not.
						ClipboardHelper.SetClipboardFormats(GetClipboardObject(), SelectedGridString(true));
						return;
					}

					e.Handled = false;
					return;
				}

				// Cut objects and put into the clipboard for delayed writing
				if (mergeIndex == (int)AFMenu.MenuCommand.Cut)
				{
					if (menu != null)
					{
						e.Handled = true;
						ClipboardHelper.SetClipboardFormats(GetClipboardObject());
						return;
					}
					return;
				}

				if (mergeIndex == (int)AFMenu.MenuCommand.Import && menu != null &&
					AFContext is AFAnalysis && (this.mCollectionIdentity == AFIdentity.Analysis || 
												this.mCollectionIdentity == AFIdentity.Analyses))
				{
					// Save the global import flag so the finally block always puts it back, even
					// if the import throws.
					bool restore = AFOperations.DisableEventsDuringImport;

					try
					{
						e.Handled = true;
						// Events stay on during an analysis import, so the list receives the
						// change notifications for the imported objects.
						AFOperations.DisableEventsDuringImport = false;
						AFOperations.PerformCommand(this, AFMenu.MenuCommand.Import, menu.AFObject, menu.AFContext, menu.AFPath);
					}
					finally
					{
						AFOperations.DisableEventsDuringImport = restore;
					}

					return;
				}

				// New Element / New Child Element
				if (mergeIndex == (int)AFMenu.MenuCommand.NewChildElement || mergeIndex == (int)AFMenu.MenuCommand.NewElement)
				{
					AFElement eSel = AFSelection as AFElement;

					// A new child element goes under the selected element; otherwise, it goes into
					// the collection returned by GetElements().
					if( (eSel != null) && (mergeIndex == (int)AFMenu.MenuCommand.NewChildElement) )
					{
						newSelectedObject = AFOperations.NewElement(this, eSel.Elements, null, null, null, null, true);
					}
					else
					{
						AFElements elements = GetElements();

						if (elements != null)
						{
							// Only when the list shows an AFElements collection is the new element
							// added directly as a row; other views ask for a rename instead.
							bool createProperty = AFHelper.GetIdentity(mCollection) == AFIdentity.Elements;

							try
							{
								if (createProperty)
								{
									// Initializing state is held only around a direct add and is
									// always released in the finally block below.
									this.SaveInitializingState(true);
								}

								newSelectedObject = AFOperations.NewElement(this, elements, null, null, null, null, createProperty);

								if (newSelectedObject != null)
								{
									if (createProperty)
									{
										AddItem(newSelectedObject);
									}
									else
									{
										this.RenameSelection = true;
									}
								}
								else
								{
									e.Handled = false;
								}
							}
							finally
							{
								if (createProperty)
								{
									this.RestoreInitializingState();
								}
							}
						}
						else
						{
							e.Handled = false;
						}
					}
					// A null result means the create was cancelled or failed, so the finally block
					// puts the original selection back.
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				//
				// New Attribute / New Child Attribute
				//
				if (mergeIndex == (int)AFMenu.MenuCommand.NewAttribute || mergeIndex == (int)AFMenu.MenuCommand.NewChildAttribute)
				{
					object obj;
					AFAttribute a;
					AFBaseElement be;

					obj = AFSelection;
					a = obj as AFAttribute;
					be = obj as AFBaseElement;

					if (a != null )
					{
						AFAttributes ats;

						// A new child attribute goes under the selected attribute, and a sibling
						// goes under its parent attribute; a top-level attribute falls back to its
						// element's attributes.
						if ((mergeIndex == (int)AFMenu.MenuCommand.NewChildAttribute))
						{
							ats = a.Attributes;
						}
						else if (a.Parent != null)
						{
							ats = a.Parent.Attributes;
						}
						else
						{
							ats = a.Element.Attributes;
						}

						newSelectedObject = AFOperations.NewAttribute(this, ats, null, true, null);
					}
					else if (be != null)
					{
						newSelectedObject = AFOperations.NewAttribute(this, be.Attributes, null, true, null);
					}
					else if (mCollection is AFAttributes)
					{
                        // An attribute list with nothing selected adds to the shown collection
                        // itself.
                        newSelectedObject = AFOperations.NewAttribute(this, mCollection as AFAttributes, null, true, null);
						if (newSelectedObject == null)
						{
							e.Handled = false;
						}
					}
					else
					{
						e.Handled = false;
					}
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				//
				// New Attribute Template / New Child Attribute Template
				//
				if (mergeIndex == (int)AFMenu.MenuCommand.NewAttributeTemplate || mergeIndex == (int)AFMenu.MenuCommand.NewChildAttributeTemplate)
				{
					object obj;
					AFAttributeTemplate a;
					AFElementTemplate et;

					obj = AFSelection;
					a = obj as AFAttributeTemplate;
					et = obj as AFElementTemplate;

					if (a != null)
					{
						AFAttributeTemplates ats;

						// Same sibling or child rule as attributes: child templates go under the
						// selected template, and siblings go under its parent or element template.
						if ((mergeIndex == (int)AFMenu.MenuCommand.NewChildAttributeTemplate))
						{
							ats = a.AttributeTemplates;
						}
						else if (a.Parent != null)
						{
							ats = a.Parent.AttributeTemplates;
						}
						else
						{
							ats = a.ElementTemplate.AttributeTemplates;
						}
						newSelectedObject = AFOperations.NewAttributeTemplate(this, ats, null, true, null);
					}
					else if (et != null)
					{
						newSelectedObject = AFOperations.NewAttributeTemplate(this, et.AttributeTemplates, null, true, null);
					}
					else if (mCollection is AFAttributeTemplates)
					{
						newSelectedObject = AFOperations.NewAttributeTemplate(this, mCollection as AFAttributeTemplates, null, true, null);
						if (newSelectedObject == null)
						{
							e.Handled = false;
						}
					}
					else
					{
						e.Handled = false;
					}
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New Category
				if (mergeIndex == (int)AFMenu.MenuCommand.NewCategory)
				{
					AFCategories cats = AFSelection as AFCategories;

					// Selecting a categories set inside a collection of category sets adds the
					// category there; otherwise, it goes to the shown collection and is then
					// renamed in place.
					if (cats != null && mCollection is AFCategoriesCollection)
					{
						newSelectedObject = AFOperations.NewCategory(this, cats, true);
					}
					else
					{
						newSelectedObject = AFOperations.NewCategory(this, mCollection as AFCategories, false);

						if (newSelectedObject != null)
						{
							RenameSelection = true;
						}
						else
						{
							e.Handled = false;
						}
					}

					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New Database
				if (mergeIndex == (int)AFMenu.MenuCommand.NewDatabase)
				{
					newSelectedObject = AFOperations.NewDatabase(this, mCollection as AFDatabases, null, true);
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New PI System
				if (mergeIndex == (int)AFMenu.MenuCommand.NewPISystem)
				{
					newSelectedObject = AFOperations.NewPISystem(this, mCollection as PISystems, null, true);
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}
				// New PI Server
				if (mergeIndex == (int)AFMenu.MenuCommand.NewPIServer)
				{
                    newSelectedObject = AFOperations.NewPIServer(this, mCollection as PIServers, null, true);
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New Element Template
				if (mergeIndex == (int)AFMenu.MenuCommand.NewElementTemplate)
				{
					AFTemplateType tt = AFSelection as AFTemplateType;

					if (tt != null)
					{
						// A selected template type restricts the new template to that type's
						// instance type and collection.
						newSelectedObject = AFOperations.NewElementTemplate(this, tt.Collection as AFElementTemplates, null, tt.InstanceType, true);
					}
					else
					{
						newSelectedObject = AFOperations.NewElementTemplate(this, mCollection as AFElementTemplates, null, null, true);
					}
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New Enumeration
				if (mergeIndex == (int)AFMenu.MenuCommand.NewEnumerationSet)
				{
					newSelectedObject = AFOperations.NewEnumerationSet(this, mCollection as AFEnumerationSets, null, false);
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New Layer
				if (mergeIndex == (int)AFMenu.MenuCommand.NewLayer)
				{
					// A shown layer collection takes the new layer directly; otherwise, the
					// selection must be a model.
					if (mCollection is AFLayers)
					{
						newSelectedObject = AFOperations.NewLayer(this, mCollection as AFLayers, null, true);
					}
					else
					{
						AFModel m = this.AFSelection as AFModel;

						if (m != null)
						{
							newSelectedObject = AFOperations.NewLayer(this, m.Layers, null, true);
						}
						else
						{
							e.Handled = false;
						}
					}
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New Port
				if (mergeIndex == (int)AFMenu.MenuCommand.NewPort)
				{
					object obj = AFSelection;
					AFElementTemplate et = obj as AFElementTemplate;
					AFBaseElement be = obj as AFBaseElement;

					// The order of checks matters: an element template is tested before a base
					// element, and both are tested before the shown collection.
					if (et != null)
					{
						newSelectedObject = AFOperations.NewPort(this, et.Ports, null, true);
					}
					else if (be != null)
					{
						newSelectedObject = AFOperations.NewPort(this, be.Ports, null, true);
					}
					else if (mCollection is AFPorts)
					{
						newSelectedObject = AFOperations.NewPort(this, mCollection as AFPorts, null, true);
					}
					else
					{
						e.Handled = false;
					}
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New Reference Type
				if (mergeIndex == (int)AFMenu.MenuCommand.NewReferenceType)
				{
					newSelectedObject = AFOperations.InternalNewReferenceType(this, mCollection as IAFList, null, null, null, this.AFContext, this.AFFilter, true);
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New Transfer
				if (mergeIndex == (int)AFMenu.MenuCommand.NewTransfer)
				{
                    newSelectedObject = NewTransfer();
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New Table
				if (mergeIndex == (int)AFMenu.MenuCommand.NewTable)
				{
					newSelectedObject = AFOperations.InternalNewTable(this, mCollection as IAFList, null, this.AFContext, this.AFFilter, true);
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

                //New Table Connection
                if (mergeIndex == (int)AFMenu.MenuCommand.NewTableConnection)
                {
                    newSelectedObject = AFOperations.NewTableConnection(this, mCollection as AFTableConnections, null, this.AFContext, this.AFFilter, true);
                    restoreOriginalSelectionOnFailure = (newSelectedObject == null);
                    return;
                }

                // New UOM Class
                if (mergeIndex == (int)AFMenu.MenuCommand.NewUOMClass)
				{
					newSelectedObject = AFOperations.NewUOMClass(this, mCollection as UOMClasses, null, null, true);
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// New UOM
				if (mergeIndex == (int)AFMenu.MenuCommand.NewUOM)
				{
					// A shown UOM collection takes the new unit directly; otherwise, the class
					// comes from the selected class or unit, and each must pass AFValid.
					if (mCollection is UOMs)
					{
						newSelectedObject = NewUOM(mCollection);
					}
					else
					{
						object o  = this.AFSelection;

						if (o is UOMClass)
						{
							UOMClass c = this.AFSelection as UOMClass;

							if (AFValid(c))
							{
								// A unit created from a class starts from the class's canonical
								// UOM, while one created from a unit starts from that unit.
								newSelectedObject = AFOperations.NewUOM(this, c.UOMs, null, c.CanonicalUOM, true);
							}
						}
						else if (o is UOM)
						{
							UOM u = this.AFSelection as UOM;

							if (AFValid(u))
							{
								UOMClass c = u.Class;

								if (AFValid(c))
								{
									newSelectedObject = AFOperations.NewUOM(this, c.UOMs, null, u, true);
								}
							}
						}
					}

					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				//New UOMGroup
				if (mergeIndex == (int)AFMenu.MenuCommand.NewUOMGroup)
				{
					newSelectedObject = AFOperations.NewUOMGroup(this, mCollection as UOMGroups, null, true);
					restoreOriginalSelectionOnFailure = (newSelectedObject == null);
					return;
				}

				// Default PI System
				if (mergeIndex == (int)AFMenu.MenuCommand.SetAsDefaultPISystem)
				{
					if (SelectedItems.Count == 1)
					{
						PISystem system = SelectedItems[0].Tag as PISystem;

						if (system != null)
						{
                            // Read the current default before changing it, so its row can be
                            // redrawn after it stops being the default.
                            PISystems systems = new PISystems();
                            PISystem ds = systems.DefaultPISystem;

							AFOperations.SetAsDefault(system);
							// Redraw the old default's row first, then the new default's row, so
							// both rows show the change.
							ChangeTheItem(ds);
							UpdateItem(SelectedItems[0], system);
						}
					}
					return;
				}

				// Default PI Server
				if (mergeIndex == (int)AFMenu.MenuCommand.SetAsDefaultPIServer)
				{
					if (SelectedItems.Count == 1)
					{
						PIServer server = SelectedItems[0].Tag as PIServer;

						if (server != null)
						{
							// Take the old default server before SetAsDefault replaces it.
							PIServer ds = AFHelper.PIServers.DefaultPIServer;

							AFOperations.SetAsDefault(server);
							ChangeTheItem(ds);
							UpdateItem(SelectedItems[0], server);
						}
					}
					return;
				}

				// Default Database
				if (mergeIndex == (int)AFMenu.MenuCommand.SetAsDefaultDatabase)
				{
					if (SelectedItems.Count == 1)
					{
						AFDatabase db = SelectedItems[0].Tag as AFDatabase;

						if (db != null)
						{
							// The old default database comes from the same PI system as the chosen
							// database.
							AFDatabase ds = db.PISystem.Databases.DefaultDatabase;

							AFOperations.SetAsDefault(db);
							ChangeTheItem(ds);
							UpdateItem(SelectedItems[0], db);
						}
					}
					return;
				}

				// Connect
				if (mergeIndex == (int)AFMenu.MenuCommand.Connect)
				{
					if (SelectedItems.Count == 1)
					{
						// The tag can be a PISystem or a PIServer; each check runs separately, and
						// only the one that matches the tag acts.
						PISystem system = SelectedItems[0].Tag as PISystem;

						if (system != null)
						{
							AFOperations.Connect(this, system, true, null);
							UpdateItem(SelectedItems[0], system);
						}

						PIServer server = SelectedItems[0].Tag as PIServer;

						if (server != null)
						{
							AFOperations.Connect(this, server);
							UpdateItem(SelectedItems[0], server);
						}
					}
					return;
				}

				// Connect To Collective Member
				if (mergeIndex == (int)AFMenu.MenuCommand.ConnectToMember)
				{
					if (SelectedItems.Count == 1)
					{
						ListViewItem lvItem = SelectedItems[0];

						if (lvItem != null)
						{
							object selectedTag = lvItem.Tag;
							AFIdentity identity = AFHelper.GetIdentity(lvItem.Tag);
							PIServer server = AFHelper.GetPIServer(lvItem.Tag);

							// With no PI server, the item is an AF collective member or a PI
							// system; with a PI server, it is a PI collective member or the server
							// itself.
							if (server == null)
							{
								AFCollectiveMember pcm = selectedTag as AFCollectiveMember;

								if (pcm != null)
								{
									AFOperations.ConnectToMember(this, pcm);
									// Only member connections refresh the list, since a collective
									// member's displayed status can change.
									RefreshCollection();
								}
								else
								{
									PISystem pis = AFHelper.GetPISystem(lvItem.Tag);
									if (pis != null)
									{
										AFOperations.ConnectToMember(this, pis);
									}
								}
							}
							else
							{
								if (selectedTag is PICollectiveMember)
								{
									PICollectiveMember pcm = selectedTag as PICollectiveMember;

									if (pcm != null)
									{
										AFOperations.ConnectToMember(this, pcm);
										RefreshCollection();
									}
								}
								else 
								{
									if (server != null)
									{
										AFOperations.ConnectToMember(this, server);
									}
								}
							}
						}
					}
					return;
				}

				// Refresh
                if (mergeIndex == (int)AFMenu.MenuCommand.Refresh)
                {
                    if (this.SelectedItems.Count == 1)
                    {
                        // Library objects are not refreshed from the server; only their row is
                        // redrawn.
                        if (menu != null && !(menu.AFObject is AFLibrary))
                        {
                            AFOperations.Refresh(this.SelectedItems[0].Tag, true);
                        }
                        else if (menu != null)
                        {
                            AFLibrary oLib = this.SelectedItems[0].Tag as AFLibrary;
                            if (oLib != null)
                            {
                                this.UpdateItem(SelectedItems[0], oLib);
                            }
                        }

                        if (SelectedItems[0].Tag is PIServer)
                        {
                            //to show wait message for getting buffering status
                            SendBufferStatusStart();
                            // The flag is raised only for the UpdatePIServer call, so the buffer
                            // status is fetched for this one refresh.
                            RefreshBufferStatus = true;
                            UpdatePIServer(SelectedItems[0], SelectedItems[0].Tag as PIServer);
                            RefreshBufferStatus = false;
                        }
                        return;
                    }
                    else
                    {
                        // With no single selection, the whole view is refreshed: a transfer search
                        // or event-frame search reruns, and otherwise the collection is reloaded.
                        if (this.AFTransferSearch != null)
                        {
                            this.AFTransferSearch.DoSearch(true, new SearchUpdatedEventArgs(this));
                            if (this.AFListPage != null)
                            {
                                this.AFListPage.RefreshCalledOnListView();
                            }
                        }
                        else if (this.AFEventFrameSearch != null)
                        {
                            this.AFEventFrameSearch.DoSearch(true, new SearchUpdatedEventArgs(this));
                            if (this.AFListPage != null)
                            {
                                this.AFListPage.RefreshCalledOnListView();
                            }
                        }
                        else
                        {
                            //to show wait message for getting buffering status
                            if (this.UpdateStatus != null)
                            {
                                SendBufferStatusStart();
                                RefreshBufferStatus = true;
                            }
                            AFOperations.Refresh(mCollection, true);
                            if (mCollection != null)
                            {
                                AFOperations.AFControlEventManager.RaiseRefreshEvent(this, mCollection);
                            }
                            // When RefreshAll is already set, a pending full refresh reloads the
                            // list, so RefreshCollection is skipped to avoid doing it twice.
                            if (this.RefreshAll == false)
                            {
                                RefreshCollection();
                            }
                        }

                        return;
                    }
                }

                //Edit security
                if (mergeIndex == (int)AFMenu.MenuCommand.EditSecurity)
                {
                    // Security for the search itself is edited only when the selection is not an
                    // item of that search; otherwise, the caller edits the selected item's
                    // security.
                    if ((this.AFTransferSearch != null && !(this.AFSelection is AFTransfer)) ||
                        (this.AFEventFrameSearch != null && !(this.AFSelection is AFEventFrame)))
                    {
                        e.Handled = true;
                        // The transfer search takes precedence when both search types are set.
                        object obj = (this.AFTransferSearch == null) ? (object)this.AFEventFrameSearch : (object)this.AFTransferSearch;
                        AFOperations.EditSecurity(this, obj, IsSecurityReadOnly);
                        return;
                    }
                    e.Handled = false;
                    return;
                }

                // Paste Reference
				if (mergeIndex == (int)AFMenu.MenuCommand.PasteReference)
				{
					// Paste Reference applies only to an element collection and uses the identity
					// recorded in the clipboard header.
					if (mCollection is AFElements)
					{
						ClipboardExportHeader emHeader;
						object mClipboardObjects = ClipboardHelper.GetClipboardObject(out emHeader);

						if (mClipboardObjects != null && emHeader != null)
						{
							AFIdentity mCopyType = emHeader.AFIdentity;
							PasteClipboardAddReference(mClipboardObjects, mCopyType);
						}
					}
					else
					{
						e.Handled = false;
					}
					return;
				}

				// Properties
				if (mergeIndex == (int)AFMenu.MenuCommand.Properties)
				{
					// Properties are handled here only for a single selected library; the row is
					// redrawn after the dialog because the name or other fields can change.
					e.Handled = false;

					if (nrSelectedObjects == 1)
					{
						AFLibrary obj = this.SelectedItems[0].Tag as AFLibrary;

						if (obj != null)
						{
							e.Handled = true;
							AFOperations.PerformCommand(this, AFMenu.MenuCommand.Properties, obj, this.AFContext, this.AFPath);
							this.UpdateItem(SelectedItems[0], obj);
						}
					}
					return;
				}

				// New Case
				if (mergeIndex == (int)AFMenu.MenuCommand.NewCase)
				{
					AFCaseSearch caseSearch = this.AFCaseSearch;

					if (caseSearch != null)
					{
						e.Handled = true;
						AddNewCase(caseSearch);
					}
					else
					{
						e.Handled = false;
					}
					return;
				}

                // Create Collective
                if (mergeIndex == (int)AFMenu.MenuCommand.CreateCollective)
                {
                    // Create Collective works only on a PISystems view; the systems absorbed into
                    // the collective are removed from that collection.
                    PISystems systems = this.AFCollection as PISystems;
                    if (systems != null)
                    {
                        AFNamedCollectionList<PISystem> systemsToRemove = null;
                        // remove the systems that the collective now holds
                        if (AFOperations.CreateCollective(this, AFSelection as PISystem, out systemsToRemove))
                        {
                            if (systemsToRemove != null && systemsToRemove.Count > 0)
                            {
                                foreach (var sys in systemsToRemove)
                                {
                                    // Check by name before removing, so systems that are no longer
                                    // in the collection are skipped.
                                    if (sys != null && systems.Contains(sys.Name))
                                    {
                                        systems.Remove(sys);
                                    }
                                }
                                return;
                            }
                        }
                    }
                    else
                    {
                        e.Handled = false;
                    }
                    return;
                }

				// Otherwise we have not handled the command
				e.Handled = false;
			}
			finally
			{
				// Selection rule: on failure, restore the original selection; otherwise, select
				// the new object.
				bool restored = false;

				// The change to the collection can actually generate more menu commands, we need to be handling this specifc one right now.
				if (newSelectedObject != null)
				{
					// Record the new object for post-processing before HandlePostProcessEvent
					// runs, because the collection change can raise further commands.
					this.MenuItemSelection = newSelectedObject;
				}

				HandlePostProcessEvent();

				if (restoreOriginalSelectionOnFailure)
				{
					AFSelection = originalSelectedObject;
					restored = true;
				}

				if (restored == false && newSelectedObject != null)
				{
					// The selection which was occuring down below was on the items available.
					AFSelection = newSelectedObject;
				}
			}
		}

        /// <summary>
        /// to display buffering status being checked when clicking refresh
        /// </summary>
        private void SendBufferStatusStart()
        {
            // Copy the delegate so a handler removed on another thread cannot null it between the
            // check and the call.
            var handler = this.UpdateStatus;
            if (handler != null)
            {
                StatusArgs statusArgs2 = new StatusArgs();
                statusArgs2.Complete = false;
                statusArgs2.StatusToShow = OSIsoft.AF.UI.Properties.Resources.MSG_AFListViewServerBufferStatusInProgress;
                handler(this, statusArgs2);
            }
        }

        /// <summary>
        /// Adds a newly created AFCase object and sets it selected
        /// </summary>
        /// <param name="caseSearch">Case search object</param>
        internal void AddNewCase(AFCaseSearch caseSearch)
        {
            if (caseSearch == null)
            {
                return;
            }

            AFCase newCase = null;
            ListViewColumnSorter sorter = this.ListViewItemSorter as ListViewColumnSorter;

            try
            {
                // Sorting is cleared while the case is added so the new row is not re-sorted
                // mid-insert; the sort order is always restored in the finally block.
                if (sorter != null)
                {
                    sorter.ClearSortOrder();
                }

                SaveInitializingState(true);

                // Pop a modal dialog
                newCase = AFOperations.NewCase(this, caseSearch, string.Empty, true);

                if (newCase != null)
                {
                    AddAFCase(newCase);
                    AFSelection = newCase;
                }
            }
            finally
            {
                if (sorter != null)
                {
                    sorter.RestoreSortOrder();
                }

                // Restore the initializing state even if the dialog throws, pairing it with
                // SaveInitializingState(true).
                RestoreInitializingState();
            }
        }

		#region Label Edit

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AFListView));
			this.linkMore = new System.Windows.Forms.LinkLabel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.labelHelp = new System.Windows.Forms.Label();
			this.contextMenuStripShowColumnVisibility = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.SuspendLayout();

			resources.ApplyResources(this.linkMore, "linkMore");
			this.linkMore.Name = "linkMore";
			this.linkMore.TabStop = true;
            resources.ApplyResources(this.labelHelp, "labelHelp");
			this.labelHelp.Name = "labelHelp";
			// 
			// contextMenuStripShowColumnVisibility
			// 
			this.contextMenuStripShowColumnVisibility.Name = "contextMenuStripShowAttributes";
			resources.ApplyResources(this.contextMenuStripShowColumnVisibility, "contextMenuStripShowColumnVisibility");
			this.ResumeLayout(false);
		}

        /// <summary>
        /// Determine whether label editing is valid or not, then set the text box handlers for auto-saving.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The listview Label Edit Event arguments.</param>
        private void AFListView_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            //if is first click on open attributes and is displaying value, label will not be edited and will not automatically save
            if (firstClick)
            {
                // The first click after opening only marks beforeEditFired when that flag is
                // already being tracked; the edit is always cancelled.
                if (this.beforeEditFired.HasValue)
                    this.beforeEditFired = true;
                firstClick = false;
                e.CancelEdit = true;
                return;
            }

            ListViewItem item = this.Items[e.Item];
            object tag = item.Tag;

            // Search objects and PI systems skip the read-only and CanRename checks; all other
            // tags must pass both.
            if (DisallowTheNameEdit(tag))
            {
                e.CancelEdit = true;
                return;
            }
            else if (!(tag is AFSearchBase) && !(tag is PISystem))
            {
                if (this.ReadOnly || !AFHelper.CanRename(tag))
                {
                    e.CancelEdit = true;
                    return;
                }
            }

            e.CancelEdit = false;
            // Set mInLabelEdit only once editing is allowed; AfterLabelEdit always clears it.
            this.mInLabelEdit = true;
        }

		/// <summary>
		/// Event raised after the label in a tree view is edited.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The listview Label Edit Event arguments.</param>
		private void AFListView_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			try
			{
				// A null label means the user cancelled without typing, so nothing is saved.
				if (e.Label != null)
				{
					ListViewItem item = this.Items[e.Item];
					string s = e.Label.Trim();

					// A label that is blank after trimming is treated as a cancel, but pending
					// changes are still saved below.
					if (!e.CancelEdit && !string.IsNullOrEmpty(s))
					{
						// Save this change while just editing
						if (item != null)
						{
							bool fSuccess = AFOperations.Rename(this, item.Tag, s);
                            e.CancelEdit = !fSuccess;

                            if (fSuccess)
                            {
                                // Add Check in outside of rename so that it fails out of rename and cannot be applied 
                                if (item.Tag is AFSecurityIdentity || item.Tag is AFSecurityMapping)
                                {
                                    AFOperations.CheckIn(item.Tag);
                                }
                                else
                                {
                                    AFOperations.ApplyChanges(item.Tag);
                                }
                            }
						}
					}
					else
					{
						// Otherwise cancel any pending editing that is just lingering like a bad virus.
						e.CancelEdit = true;

                        // Check in or apply any changes left pending on the object
                        if (item != null && item.Tag != null && AFHelper.IsDirty(item.Tag))
                        {
                            if (item.Tag is AFSecurityIdentity || item.Tag is AFSecurityMapping)
                            {
                                AFOperations.CheckIn(item.Tag);
                            }
                            else
                            {
                                AFOperations.ApplyChanges(item.Tag);
                            }
                        }
					}
				}
				return;
			}
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
                // Any failure keeps the old label and shows the error, instead of letting the
                // exception escape.
                e.CancelEdit = true;
                return;
			}
			finally
			{
				// We are not editing anymore
				this.mInLabelEdit = false;
                this.firstClick = false;
			}
		}

		#endregion

		/// <summary>
		/// Event raised on resize of the window.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Any resize marks the last column for refitting.
			UpdateLastColumn = true;
		}

		/// <summary>
		/// Clear all pending objects to be refreshed.
		/// </summary>
		protected virtual void ClearAllPendingEvents()
		{
			// Clearing the refresh queue and RefreshAll under the same lock keeps a concurrent
			// producer from seeing one without the other.
			lock (this.refreshEvents)
			{
				RefreshAll = false;
				this.refreshEvents.Clear();
			}
		}

		/// <summary>
		/// Determines where the collection contains a specific id?
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns>The CollectionContains value.</returns>
		protected bool CollectionContains(Guid id)
		{
			object dummy = null;
			return CollectionContains(id, ref dummy);
		}

		/// <summary>
		/// Determines whether the collection contains a specific id?
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="outObj">The outObj value.</param>
		/// <returns>The CollectionContains value.</returns>
		protected bool CollectionContains(Guid id, ref object outObj)
		{
			// Quick check for Guid.Empty means it definitely cannot be here.
			if (id != Guid.Empty)
			{
				bool result = false;
				IAFList list = this.AFCollection as IAFList;

				if (AFValid(list))
				{
					outObj = list[id];
					result = outObj != null;
				}

				return result;
			}
			else
				return false;
		}

        /// <summary>
        /// Determines whether the list contains a specific tag?
        /// </summary>
        /// <param name="tag">The tag value.</param>
        /// <returns>The ListContainsTag value.</returns>
        protected bool ListContainsTag(object tag)
		{
            // Items still waiting to be added count as contained
            if (PendingAddItemsContainTag(tag))
            {
                return true;
            }

			return FindTag(tag) != null;
		}

        /// <summary>
        /// Find an object relative in some fashion to a specific collection.
        /// </summary>
        /// <param name="owner">The owner value.</param>
        /// <param name="e">The e value.</param>
        /// <param name="bCollectionContainedObject">The bCollectionContainedObject value.</param>
        /// <returns>The FindObjectFromCollection value.</returns>
        protected object FindObjectFromCollection(object owner, AFChangedEventArgs e, ref bool bCollectionContainedObject)
		{
			// With no args or an empty ID there is nothing to look up, and
			// bCollectionContainedObject is left unchanged.
			if (e == null || e.ID == Guid.Empty)
				return null;

			object obj = null;

			bCollectionContainedObject = CollectionContains(e.ID, ref obj);

			// Sometimes the list contains a null value, lets search for this special case and find the PI Data Archive instance.
			if (obj == null && this.AFCollection is PISystems)
			{
				obj = (this.AFCollection as PISystems)[e.ID];
			}

			// Sometimes the collection won't contain this in the AFCollection due to being a calculated collection;
			// This is particularly true in the Empty event, where we know ASSUREDLY because we are not checking
			// whether we are part of the collection we are showing.
			if (obj == null && PIServerAndSystemCollection)
			{
				if (e.Identity == AFIdentity.PIServer)
				{
					PIServers servers = owner as PIServers;

					// If the owner is not a PIServers collection, fall back to the global one.
					if (servers == null)
						servers = AFHelper.PIServers;

					if (servers != null)
					{
						obj = servers[e.ID];
					}
				}

				if (e.Identity == AFIdentity.System)
				{
					PISystems systems = owner as PISystems;

					if (systems == null)
						systems = AFHelper.PISystems;

					if (systems != null)
					{
						obj = systems[e.ID];
					}
				}
			}

			// As a last resort, the event args resolve the object from the owner.
			if (obj == null)
			{
				obj = e.FindObject(owner);
			}

			return obj;
		}

        /// <summary>
        /// This routine's purpose is that when a task needs to locate an item and ensure it gets selected.
        /// </summary>
        /// <param name="tag">The tag value.</param>
        /// <param name="bEnsureVisible">The bEnsureVisible value.</param>
        protected void SelectTagItem(object tag, bool bEnsureVisible)
		{
			SelectTagItem(tag, bEnsureVisible, false);
		}

        /// <summary>
        /// The SelectTagItem.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="bEnsureVisible">The bEnsureVisible.</param>
        /// <param name="clearSelectedItems">The clearSelectedItems.</param>
        protected void SelectTagItem(object tag, bool bEnsureVisible, bool clearSelectedItems)
		{
			SelectTagItem(tag, bEnsureVisible, clearSelectedItems, false);
		}

        /// <summary>
        /// The SelectTagItem.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="bEnsureVisible">The bEnsureVisible.</param>
        /// <param name="clearSelectedItems">The clearSelectedItems.</param>
        /// <param name="useTag">The useTag.</param>
        private void SelectTagItem(object tag, bool bEnsureVisible, bool clearSelectedItems, bool useTag)
		{
			// Find the associated item.
			ListViewItem item = this.FindTag(tag);

			if (item != null)
			{
				if (clearSelectedItems)
				{
					this.SelectedItems.Clear();
				}

				SelectListViewItem(item);

				if (bEnsureVisible)
				{
					// With useTag set, the tag is kept for ensure-visible instead of the index,
					// which can change if the list re-sorts.
					if (useTag && tag != null)
					{
						this.EnsureVisibleTag = tag;
					}
					else
					{
						this.EnsureVisibleIndex = item.Index;
					}
				}
			}
		}

        /// <summary>
        /// The SelectItem.
        /// </summary>
        /// <param name="index">The index value.</param>
        protected void SelectItem(int index)
		{
			// A negative index is not checked here; only indexes past the end are ignored.
			if (index < this.Items.Count)
			{
				SelectedItems.Clear();
				var item = this.Items[index];
				SelectListViewItem(item);
			}
		}

		/// <summary>
		/// The AFListView SelectLastItem.
		/// </summary>
		protected void SelectLastItem()
		{
			if (this.Items.Count > 0)
			{
				SelectItem(this.Items.Count - 1);
			}
		}

		/// <summary>
		/// The AFListView LoadComplete.
		/// </summary>
		protected bool LoadComplete
		{
			get { return mLoadComplete; }
			set 
			{
				// LoadCompleted fires only on a change from false to true; setting true again does
				// not fire it.
				bool fire = (mLoadComplete != value);
				mLoadComplete = value;

				if (value && fire)
				{
					OnLoadCompleted(EventArgs.Empty);
				}
			}
		}

		#region Load Complete Event

		/// <summary>General event for notifying loading of a tree has completed.</summary>
		[Category("AF"), Description("Event Handler when control has completely loaded.")]
		public event LoadCompletedHandler LoadCompleted;

		/// <summary>
        /// The OnLoadCompleted.
        /// </summary>
        /// <param name="e">The e value.</param>
        protected virtual void OnLoadCompleted(System.EventArgs e)
		{
			if (LoadCompleted != null)
			{
				LoadCompleted(this, e);
			}
		}

		#endregion

		/// <summary>
		/// The AFListView RenameSelection.
		/// </summary>
		protected bool RenameSelection
		{
			get { return mRenameSelection; }
			set
			{
				mRenameSelection = value;
				if (value)
				{
					// Setting this to true schedules post-processing, where the rename is started;
					// false only clears the flag.
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// The AFListView MenuItemSelection.
		/// </summary>
		protected object MenuItemSelection
		{
			get { return mMenuItemSelection; }
			set
			{
				mMenuItemSelection = value;
				if (value != null)
				{
					SetPostProcessEvent();
				}
			}
		}

        /// <summary>
        /// Is this change intended for this list?
        /// </summary>
        /// <param name="e">The event arguments.</param>
        /// <returns>The OwnedByThisCollection value.</returns>
        protected bool OwnedByThisCollection(AFChangedEventArgs e)
		{
			// A null event counts as owned, so callers treat it as affecting this list.
			if (e == null)
			{
				return true;
			}

			// An event with no identity is never owned.
			if (e.Identity == AFIdentity.None)
			{
				return false;
			}

			if (e.ParentID == Guid.Empty)
			{
				// This has no parent, it's a root object so anyone should be interested in the event
				return true;
			}

			// Combined server and system views own every server and system event, whatever its
			// parent.
			if (PIServerAndSystemCollection)
			{
				// Some collections are combinations of Servers and Systems
				return e.Identity == AFIdentity.PIServer || e.Identity == AFIdentity.System;
			}

			// Otherwise scan up the ownership hierarchy for a match
			object tag = AFHelper.GetOwningObject(this.AFCollection);

			// Event-frame events are owned when the list holds event frames and is owned by a
			// case.
			if (e.Identity == AFIdentity.EventFrame && tag != null)
			{
				IAFList list = this.AFCollection as IAFList;

				if (list != null)
				{
					if (list.ItemIdentity == e.Identity)
					{
						AFCase afCase;

						afCase = tag as AFCase;

						if (afCase != null)
						{
							return true;
						}
					}
				}
			}

            // Otherwise, ownership means the event's parent ID equals the ID of the object that
            // owns the shown collection.
            return (AFHelper.GetID(tag) == e.ParentID);
		}

        /// <summary>
        /// The IsAdjustmentResult.
        /// </summary>
        /// <param name="identity">The identity value.</param>
        /// <returns>The IsAdjustmentResult value.</returns>
        private bool IsAdjustmentResult(AFIdentity identity)
		{
            // With no collection shown, nothing belongs to it.
            if (this.AFCollection == null)
                return false;

			if (identity == AFIdentity.AFAdjustmentResult)
			{
				IAFList list = this.AFCollection as IAFList;

				if (list != null)
				{
					// An adjustment result counts only for an event-frame list.
					if (list.ItemIdentity == AFIdentity.EventFrame)
					{
						return true;
					}
				}
			}

			return false;
		}

        /// <summary>
        /// Determines whether this object changes belong in this collection?
        /// </summary>
        /// <param name="objectChanges">The objectChanges value.</param>
        /// <returns>The BelongsInThisCollection value.</returns>
        internal bool BelongsInThisCollection(ObjectChanges objectChanges)
		{
			// Belonging in this collection has only to do with the identity in our collection.
			// The object will be scanned later for parentage.

			if (objectChanges == null)
			{
				return false;
			}

			AFIdentity identity = objectChanges.ChangedEventArgs.Identity;

			// When the args carry no identity, take it from the sender.
			if (identity == AFIdentity.None)
			{
				identity = AFHelper.GetIdentity(objectChanges.Sender);
			}

			// Combined views accept only server and system identities, regardless of the
			// collection type.
			if (PIServerAndSystemCollection)
			{
				return identity == AFIdentity.PIServer || identity == AFIdentity.System;
			}

            return BelongsInThisCollection(identity);
		}

		/// <summary>
		/// Determines whether this object changes belong in this collection?
		/// </summary>
		/// <param name="identity">The identity value.</param>
		/// <returns>The BelongsInThisCollection value.</returns>
        protected bool BelongsInThisCollection(AFIdentity identity)
		{
            if (this.AFCollection == null)
                return false;
			return AFHelper.BelongsInCollection(this.AFCollection, identity);
		}

		#endregion Event Handlers
	}
}
