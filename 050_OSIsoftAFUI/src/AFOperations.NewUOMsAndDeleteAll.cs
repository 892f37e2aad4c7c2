using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Common methods for interacts with PI System objects.
	/// </summary>
	public static partial class AFOperations
	{
		#region Public methods

		/// <summary>
		/// Creates a new units of measure class and displays a properties control to help configure the new class.
		/// </summary>
		/// <param name="window">
		/// The parent window for any messages and dialog boxes that may be presented.
		/// </param>
		/// <param name="uomClasses">
		/// The collection of units of measure classes that will own this class.
		/// </param>
		/// <param name="name">
		/// The name of the new class. Must be unique in the collection. Set to null or empty for the framework to create a unique default name.
		/// </param>
		/// <param name="canonicalUOM">
		/// The units of measure to use as the canonical units for this class. Set to null or empty for the framework to create a unique default unit of measure name.
		/// </param>
		/// <param name="displayProperties">
		/// Specifies whether to pop-up a window that presents the user an editable view to the properties of the new class.
		/// </param> 
		/// <returns></returns>
		public static UOMClass NewUOMClass(IWin32Window window, UOMClasses uomClasses, string name, string canonicalUOM, bool displayProperties)
		{
			if (uomClasses == null)
			{
				return null;
			}

			if (String.IsNullOrEmpty(name))
			{
				name = GetWildCardName(Resources.FMT_DefaultUOMClassName);
			}

			if (String.IsNullOrEmpty(canonicalUOM))
			{
				canonicalUOM = GetWildCardName(Resources.FMT_DefaultUOMName);
			}

			// The canonical UOM name is passed for both the canonical name and its abbreviation.
			UOMClass uomClass = uomClasses.Add(name, canonicalUOM, canonicalUOM);

			// Determine if we need to bring up the custom dialog to manually edit the values
			if (displayProperties)
			{
				// add the custom dialog
				if (AFOperations.ShowProperties(window, uomClass, null, null, null, false, AFIdentity.Invalid) == DialogResult.Cancel)
				{
					// Cancelling the property dialog removes the class that was just added, so a
					// cancel leaves no trace, and null is returned.
					AFOperations.Delete(window, uomClass, uomClasses, false);
					uomClass = null;
				}
			}

			AFOperations.LastOperation = DateTime.UtcNow;
			return uomClass;
		}

		/// <summary>
		/// Creates a new units of measure and displays a properties control to help configure the new units of measure.
		/// </summary>
		/// <param name="window">
		/// The parent window for any messages and dialog boxes that may be presented.
		/// </param>
		/// <param name="uoms">
		/// The collection of units of measure that will own this unit of measure. Mutually exclusive with parameter referenceUOM.
		/// </param>
		/// <param name="name">
		/// The name of the new units of measure. Must be unique in the collection. Set to null or empty for the framework to create a unique default name.
		/// </param>
		/// <param name="referenceUOM">
		/// The reference units of measures to be used when determining the owning class and belonging database. Mutually exclusive with parameter uoms. 
		/// </param>
		/// <param name="displayProperties">
		/// Specifies whether to pop-up a window that presents the user an editable view to the properties of the new units of measure.
		/// </param> 
		/// <returns></returns>
		public static UOM NewUOM(IWin32Window window, UOMs uoms, string name, UOM referenceUOM, bool displayProperties)
		{
			if (String.IsNullOrEmpty(name))
			{
				name = GetWildCardName(Resources.FMT_DefaultUOMName);
			}


			// With no collection given, the reference UOM's class supplies it; with neither, null
			// is returned.
			if (uoms == null && referenceUOM != null)
			{
				uoms = referenceUOM.Class.UOMs;
			}

			if (uoms == null)
			{
				return null;
			}

			// When no reference is given, the class's canonical UOM becomes the reference.
			if (referenceUOM == null)
			{
				UOMClass uomClass = uoms.Class;
				if (uomClass != null)
				{
					referenceUOM = uomClass.CanonicalUOM;
				}
			}

			// Factor 1 and offset 0 make the new UOM convert one to one to its reference until the
			// dialog edits it.
			UOM uom = uoms.Add(name, null, referenceUOM, 1, 0);

			// Determine if we need to bring up the custom dialog to manually edit the values
			if (displayProperties)
			{
				// add the custom dialog
				if (AFOperations.ShowProperties(window, uom, null, null, null, false, AFIdentity.Invalid) == DialogResult.Cancel)
				{
					// Cancelling the dialog deletes the UOM just created and returns null.
					AFOperations.Delete(window, uom, uoms, false);
					uom = null;
				}
			}

			AFOperations.LastOperation = DateTime.UtcNow;
			return uom;
		}

		/// <summary>
		/// Creates a new units of measure group and displays a properties control to help configure the new group.
		/// </summary>
		/// <param name="window">
		/// The parent window for any messages and dialog boxes that may be presented.
		/// </param>
		/// <param name="uomGroups">
		/// The collection of units of measure group that will own this class.
		/// </param>
		/// <param name="name">
		/// The name of the new group. Must be unique in the collection. Set to null or empty for the framework to create a unique default name.
		/// </param>
		/// <param name="displayProperties">
		/// Specifies whether to pop-up a window that presents the user an editable view to the properties of the new class.
		/// </param> 
		/// <returns></returns>
		public static UOMGroup NewUOMGroup(IWin32Window window, UOMGroups uomGroups, string name, bool displayProperties)
		{
			if (uomGroups == null)
			{
				return null;
			}

			if (String.IsNullOrEmpty(name))
			{
				name = GetWildCardName(Resources.FMT_DefaultUOMGroupName);
			}

			UOMGroup uomGroup = uomGroups.Add(name);

			// Determine if we need to bring up the custom dialog to manually edit the values
			if (displayProperties)
			{
				// add the custom dialog
				if (AFOperations.ShowProperties(window, uomGroup, null, null, null, false, AFIdentity.Invalid) == DialogResult.Cancel)
				{
					// Cancel removes the group just created and returns null.
					AFOperations.Delete(window, uomGroup, uomGroups, false);
					uomGroup = null;
				}
			}

			AFOperations.LastOperation = DateTime.UtcNow;

			return uomGroup;
		}
		#endregion

		#region Private methods
		private static bool ParentAlreadyDeleted(AFAttribute attribute)
		{
			if (attribute == null)
			{
				return false;
			}

			if (attribute.IsDeleted)
			{
				return true;
			}

			// Walk the whole parent chain, so a nested attribute counts as gone when any ancestor
			// is deleted.
			AFAttribute currentObject = attribute.Parent;
			while (currentObject != null)
			{
				if (currentObject.IsDeleted)
				{
					return true;
				}

				currentObject = currentObject.Parent;
			}

			return false;
		}

		private static bool ParentAlreadyDeleted(AFAttributeTemplate template)
		{
			if (template == null)
			{
				return false;
			}

			if (template.IsDeleted)
			{
				return true;
			}

			// Same rule as for attributes: any deleted ancestor template means this one is already
			// gone.
			AFAttributeTemplate currentObject = template.Parent;
			while (currentObject != null)
			{
				if (currentObject.IsDeleted)
				{
					return true;
				}

				currentObject = currentObject.Parent;
			}

			return false;
		}

		private static void DeleteAttributes(IAFList attributes, IList list)
		{
			if (AFHelper.IsAFListAndIsDeleted(list))
			{
				// It's all already been deleted!
				return;
			}

			if (!AFValid(attributes)
				|| list == null
				|| list.Count <= 0)
			{
				return;
			}

			if (attributes.ItemIdentity != AFIdentity.Attribute)
			{
				// Only for Attributes
				return;
			}

			Exception exception = null;
			bool somethingDeleted = false;

			for (int index = 0; index < list.Count; index++)
			{
				try
				{
					AFAttribute attr = list[index] as AFAttribute;

					if (attr != null)
					{
						// Skip attributes under a deleted ancestor; removing them again would fail
						// once the parent removal has already taken them.
						if (!(ParentAlreadyDeleted(attr)))
						{
							((IList)attributes).Remove(attr);
							somethingDeleted = true;
						}
					}
				}
				catch (Exception ex)
				{
					if (exception == null)
						exception = ex;
				}
			}

			// Errors are swallowed per item. The first error is rethrown only when nothing at all
			// was removed; a partial success returns silently.
			if (exception != null && !somethingDeleted)
			{
				throw exception;
			}
		}

		private static void DeleteAttributeTemplates(AFAttributeTemplates templates, IList list)
		{
			if (AFHelper.IsAFListAndIsDeleted(list))
			{
				// It's all already been deleted!
				return;
			}

			if (!AFValid(templates)
				|| list == null
				|| list.Count <= 0)
			{
				return;
			}

			Exception exception = null;
			bool somethingDeleted = false;

			for (int index = 0; index < list.Count; index++)
			{
				try
				{
					AFAttributeTemplate templ = list[index] as AFAttributeTemplate;

					if (templ != null)
					{
						if (!(ParentAlreadyDeleted(templ)))
						{
							templates.Remove(templ);
							somethingDeleted = true;
						}
					}
				}
				catch (Exception ex)
				{
					if (exception == null)
						exception = ex;
				}
			}

			if (exception != null && !somethingDeleted)
			{
				throw exception;
			}
		}

		private static void DeleteUOMs(IList list, IWin32Window window)
		{
			if (AFHelper.IsAFListAndIsDeleted(list))
			{
				// It's all already been deleted!
				return;
			}

			if (list == null || list.Count <= 0)
			{
				return;
			}

			Exception exception = null;
			bool somethingDeleted = false;

			// Cannot delete the canonical UOM, so throw a message box
			for (int index = 0; index < list.Count; index++)
			{
				try
				{
					UOM uom = list[index] as UOM;

					// The canonical check runs over the whole list before anything is removed, so
					// a selection holding any canonical UOM deletes nothing and only shows the
					// message.
					if (uom != null && uom.Equals(uom.Class.CanonicalUOM))
					{
						string errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.ERR_CannotDeleteCanonicalUOM, uom.Name, uom.Class.Name);
						MessageBox.Show(window, errorMessage, Resources.TITLE_Delete, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}
				catch (Exception ex)
				{
					if (exception == null)
						exception = ex;
				}
			}

			// Second pass: remove each UOM through its database. A null database skips the item
			// without marking it deleted.
			for (int index = 0; index < list.Count; index++)
			{
				try
				{
					UOM uom = list[index] as UOM;

					if (uom != null)
					{
						UOMDatabase database = uom.Database;

						if (database != null)
						{
							database.UOMs.Remove(uom);
							somethingDeleted = true;
						}
					}
				}
				catch (Exception ex)
				{
					if (exception == null)
						exception = ex;
				}
			}

			if (exception != null && !somethingDeleted)
			{
				throw exception;
			}

		}

		private static void DeleteUOMClasses(IList list)
		{
			if (AFHelper.IsAFListAndIsDeleted(list))
			{
				// It's all already been deleted!
				return;
			}

			if (list == null || list.Count <= 0)
			{
				return;
			}

			Exception exception = null;
			bool somethingDeleted = false;

			for (int index = 0; index < list.Count; index++)
			{
				try
				{
					UOMClass uomClass = list[index] as UOMClass;

					if (uomClass != null)
					{
						UOMDatabase database = uomClass.Database;

						if (database != null)
						{
							database.UOMClasses.Remove(uomClass);
							somethingDeleted = true;
						}
					}
				}
				catch (Exception ex)
				{
					if (exception == null)
						exception = ex;
				}
			}

			if (exception != null && !somethingDeleted)
			{
				throw exception;
			}
		}

		private static void DeletePorts(AFPorts ports, IList list)
		{
			if (AFHelper.IsAFListAndIsDeleted(list))
			{
				// It's all already been deleted!
				return;
			}

			if (!AFValid(ports)
				|| list == null
				|| list.Count <= 0)
			{
				return;
			}

			Exception exception = null;
			bool somethingDeleted = false;

			for (int index = 0; index < list.Count; index++)
			{
				try
				{
					AFPort port = list[index] as AFPort;

					if (port != null)
					{
						ports.Remove(port);
						somethingDeleted = true;
					}
				}
				catch (Exception ex)
				{
					if (exception == null)
						exception = ex;
				}
			}

			if (exception != null && !somethingDeleted)
			{
				throw exception;
			}
		}
		#endregion

		#region Public Delete-Related methods
		/// <summary>
		/// Deletes one or more objects that belong to a collection. 
		/// </summary>
		/// <param name="window">
		/// The parent window of any dialog boxes that appear.
		/// </param>
		/// <param name="list">
		/// A IList that contains the objects to delete. This list is expected to be homogeneous.
		/// </param>
		/// <param name="afcontext">
		/// The associated AF. If the type of AF object cannot by itself determine the associated AF (such as lists), the AF can optionally be specified here.
		/// </param>
		/// <param name="affilter">
		/// An AFFilterObject object that specifies anything list specific.
		/// </param>
		/// <param name="prompt">
		/// If true (the default), the user is prompted before the delete. If this is set to false, the command line UI considers it for force=true. The Client does not consider this value at all.
		/// </param>
		/// <returns>
		/// true if the delete was completed successfully; false otherwise.
		/// </returns>
		public static bool DeleteAll(IWin32Window window, IList list, object afcontext, object affilter, bool prompt)
		{
			return AFOperations.DeleteAllInternal(window, list, afcontext, affilter, prompt);
		}

		/// <summary>
		/// Deletes one or more objects that belong to a collection. 
		/// </summary>
		/// <param name="window">
		/// The parent window of any dialog boxes that appear.
		/// </param>
		/// <param name="list">
		/// A IList that contains the objects to delete. This list is expected to be homogeneous.
		/// </param>
		/// <param name="afcontext">
		/// The associated AF. If the type of AF object cannot by itself determine the associated AF (such as lists), the AF can optionally be specified here.
		/// </param>
		/// <param name="prompt">
		/// If true (the default), the user is prompted before the delete. If this is set to false, the command line
		///  UI considers it for force=true. The Client does not consider this value at all.
		/// </param>
		/// <returns>
		/// true if the delete was completed successfully; false otherwise.
		/// </returns>
		public static bool DeleteAll(IWin32Window window, IList list, object afcontext, bool prompt)
		{
			return AFOperations.DeleteAllInternal(window, list, afcontext, null, prompt);
		}

		private static bool IsEnumerationValue(object afobject)
		{
			if (afobject == null)
			{
				return false;
			}

			if (afobject is AFEnumerationValue)
			{
				return true;
			}

			if (afobject is AFNamedCollectionList<AFEnumerationValue>)
			{
				return true;
			}

			if (afobject is AFEnumerationValue[])
			{
				return true;
			}

			ArrayList al = afobject as ArrayList;

			// For an ArrayList only the first element is inspected, relying on the list being
			// homogeneous.
			if (al != null && al.Count > 0 && (al[0] is AFEnumerationValue))
			{
				return true;
			}

			return false;
		}

		private static bool DeleteAllInternal(IWin32Window window, IList list, object afcontext, object affilter, bool prompt)
		{
			try
			{
				/********** Set up things before we begin deleting **********/
				bool containsSecuredItems = false;

				// get out if no work or invalid inputs
				if (AFHelper.IsAFListAndIsDeleted(list))
				{
					return false;
				}

				if (list.Count == 0)
				{
					return false;
				}

				// A single item with no filter goes through the single-object Delete and its own
				// prompt. Filtered requests always continue, because the filter may change what
				// gets deleted.
				if (list.Count == 1 && affilter == null)
				{
					return AFOperations.Delete(window, list[0], afcontext, prompt);
				}

				// Before deleting, determine the identity and the items to delete.
				AFIdentity id = AFHelper.GetListIdentity(list);
				IList shownList = list;

				AFNamedCollectionList<AFElementTemplate> objects = null;

				// For an AFElementTemplates collection, if the caller requested to delete by type, first set up the template list, filtering items based on the types specified.
				// This might cause items to actually be deleted through this method.
				// Finally, we show the new (reduced) list to the user.
				if (id == AFIdentity.ElementTemplate
					&& affilter != null
					&& affilter is Type)
				{
					AFElementTemplates templates = null;

					if (list is AFElementTemplates)
					{
						templates = (AFElementTemplates)list;
					}

					if (templates != null)
					{
						// Filter templates by the derived type
						objects = templates.FilterBy((Type)affilter);

						if (objects != null)
						{
							if (objects.Count == 0)
							{
								// an empty list, so nothing to do.
								return false;
							}

							// If filtering leaves exactly one template, the single-object Delete
							// handles it, which also prompts when prompt is true.
							if (objects.Count == 1)
							{
								// a list with a single item, so just delete the item
								return AFOperations.Delete(window, objects[0], afcontext, prompt);
							}

							// The list with the filtered objects is the shown list, not the original list.
							shownList = objects;
						}
						else
						{
							// In delete all, the user chose an invalid derived type, and this resulted in an empty list. 
							// Get out.
							return false;
						}
					}
				}

				// Before deleting, determine the items to delete.
				// If filtering items, set up the new list of filtered objects
				AFFilterObject filterObject = affilter as AFFilterObject;

				// The filter's objects replace the shown list, including any type-filtered list
				// set above; an empty result tells the user and stops.
				if (filterObject != null && filterObject.UseFilterObject)
				{
					shownList = filterObject.FilteredObjects;

					if (shownList.Count == 0)
					{
						DrawingHelper.ShowInfoMessage(window, Resources.TITLE_NothingToDelete, null, Resources.MSG_NothingToDelete);
						return false;
					}
				}

				// Before deleting, discern the desired delete mode.
				DeleteType deleteType = DeleteType.Default;

				/********** If desired, prompt users at this time for the desired effect of the delete options **********/
				if (prompt)
				{
					string prompt2 = String.Empty;
					// The bulk-delete option depends on the first item of the original list, not
					// the filtered one. Lists are expected to be homogeneous.
					bool hasBulkDeleteOption = HasBulkDeleteOption(list[0]);
					
					// Deleting enumeration values through these operations is always soft-deleting an enumeration set
					// This option only triggers on the server side, so don't prompt for the delete mode.
					// Also, prompt is implicitly determined, so don't modify shown list either.
					if (!IsEnumerationValue(shownList))
					{
						string shownListName = AFHelper.GetName(shownList);

						if (String.IsNullOrEmpty(shownListName))
						{
							shownListName = Resources.FMT_DefaultCollectionName;
						}

						// default prompt if nothing else exists
						if (shownList is AFDatabases || id == AFIdentity.Database)
						{
							// it's unique because they operate on AFServers
							prompt2 = String.Format(CultureInfo.CurrentCulture, Resources.Q_DeleteDatabases, shownList.Count);
						}
						else if (hasBulkDeleteOption)
						{
							prompt2 = String.Format(CultureInfo.CurrentCulture, Resources.Q_DeleteAllMethod, shownList.Count, shownListName);
						}
						else
						{
							prompt2 = String.Format(CultureInfo.CurrentCulture, Resources.Q_DeleteAll, shownList.Count, shownListName);
						}
					}
					else
					{
						prompt2 = Resources.MSG_ConfirmEnumerationValueChange;
					}

					// Warn that deleting templates will cause loss of attributes/ports if attributes/ports are not part of this operation
					MessageBoxIcon icon = MessageBoxIcon.Question;
					if (AFHelper.IsElementTemplateItemIdentity(id))
					{
						System.Text.StringBuilder sb = new System.Text.StringBuilder();
						sb.AppendLine(prompt2);
						string temp = Resources.WARNING_DeletingTemplatesWillDeleteAttributesAndPorts;
						sb.Append(temp);
						prompt2 = sb.ToString();
						icon = MessageBoxIcon.Exclamation;
					}
					// Warn that deleting security items will get removed from any files they are referenced in.
					else if (id == AFIdentity.SecurityIdentity || id == AFIdentity.SecurityMapping)
					{
						string prompt3 = GetSecurityObjectDeletionPrompt(list, prompt2);

						if (!(String.IsNullOrEmpty(prompt3)))
						{
							prompt2 = prompt3;
							icon = MessageBoxIcon.Exclamation;
						}

						// Set even when no extra prompt text was produced, so the check-in after
						// one-at-a-time security deletes still happens.
						containsSecuredItems = true;
					}

					// Point to specific help topic depending on what we are deleting.
					string helpFile = string.Empty;
					string helpTopic = string.Empty;

					if (shownList is AFElements)
					{
						helpFile = "AF.chm";
						helpTopic = "GUID-F813E0A2-A16A-4EFF-9899-4CB00FE85161.html";
					}

					// ask the user to determine the delete type, or just prompt for Yes or No
					if (hasBulkDeleteOption)
					{
						// Permanent delete is offered for PluginPerm and EventFrame identities;
						// every identity except EventFrame gets the last flag.
						deleteType = AFOperations.AskWhichDeleteType(window, Resources.TITLE_Delete, prompt2, true, ((id == AFIdentity.PluginPerm) || (id == AFIdentity.EventFrame)), (id != AFIdentity.EventFrame));

						if (deleteType == DeleteType.Cancel)
						{
							return false;
						}
					}
					else
					{
						using (AFMessageBox dlg = new AFMessageBox())
						{
							dlg.ShowHelp = true;
							dlg.Message = prompt2;
							dlg.Text = Resources.TITLE_Delete;
							dlg.SetStandardIcon(icon);
							dlg.YesNo = true;
							dlg.HelpButton = false;

							if (String.IsNullOrEmpty(helpFile))
							{
								dlg.ShowHelp = false;
							}
							else
							{
								dlg.ShowHelp = true;
							}

							dlg.HelpFile = helpFile;
							dlg.HelpTopic = helpTopic;

							if (dlg.ShowDialog(window) != DialogResult.Yes)
							{
								return false;
							}
						}
					}
				}

				/********** Start the deleting process **********/
				object checkInObject = AFHelper.GetOwningObject(shownList[0]);

				// Climb owners until reaching an AFDatabase or an IAFTransactable; that object
				// receives ApplyChanges after the deletes. If no owner qualifies the loop ends at
				// null and no changes are applied.
				while (checkInObject != null && checkInObject as AFDatabase == null && checkInObject as IAFTransactable == null)
				{
					checkInObject = AFHelper.GetOwningObject(checkInObject);
				}

				if (deleteType == DeleteType.PermanentlyDelete)
				{
					// Permanent deletion takes a separate path and skips the ApplyChanges and
					// partial-failure message below.
					return DeleteAllPermanentInternal(shownList);
				}
				else
				{
					bool requestFailed = false;

					// Initial delete with the shown list
					AFIdentity idOfList = AFHelper.GetIdentity(shownList);

					if (idOfList != AFIdentity.Invalid && idOfList != AFIdentity.SecurityIdentities && idOfList != AFIdentity.SecurityMappings)
					{
						// Collections with a known identity delete all of their items at once
						shownList.Clear();
						// Clear on a collection with a known identity removes every item at once;
						// any item still present afterwards counts as a failed request and
						// triggers the warning after changes are applied.
						requestFailed = shownList.Count > 0;
					}
					else if (idOfList == AFIdentity.SecurityMappings || idOfList == AFIdentity.SecurityIdentities)
					{
						// Security objects are deleted one at a time.
						ArrayList values = new ArrayList(shownList);

						for (int index = 0; index < values.Count; index++)
						{
							object obj = values[index];
							if (!(AFValid(obj)))
							{
								continue;
							}

							if (AFHelper.CanDelete(obj, AFMenu.MenuCommand.Delete, checkInObject))
							{
								AFOperations.DeleteInternal(window, obj, afcontext, false);
							}
							else
							{
								requestFailed = true;
							}
						}

						if (containsSecuredItems)
						{
							// Security items are checked in before the list is cleared or pruned,
							// so deleted entries are committed first.
							CheckIn(shownList);
						}

						if (!requestFailed)
						{
							shownList.Clear();
						}
						else
						{
							// Remove "null" items only if it fails to delete.
							// This is because checkin may happen afterwards, where UDP plugin would undo page modifications and remove items.
							// This causes "null" items to appear.
							RemoveDeletedItems(shownList);
						}
					}
					else
					{
						// Deal with units of measure specially.
						// Attributes and ports are deleted through their owning collection; an attribute whose parent is already deleted is skipped.
						switch (id)
						{
							case AFIdentity.UOM:
							case AFIdentity.UOMClass:
								if (id == AFIdentity.UOM)
								{
									AFOperations.DeleteUOMs(shownList, window);
								}
								else
								{
									AFOperations.DeleteUOMClasses(shownList);
								}
								break;

							default:
								IList owningList = AFHelper.GetOwningCollection(shownList);
								AFIdentity owningId = AFHelper.GetIdentity(owningList);

								// Items whose owner is not an attribute, element or port
								// collection are deleted one by one, skipping attributes and
								// templates under a deleted parent.
								if (owningId != AFIdentity.Attributes && owningId != AFIdentity.Element && owningId != AFIdentity.Port)
								{
									AFAttribute attribute = null;
									AFAttributeTemplate template = null;

									for (int index = 0; index < shownList.Count; index++)
									{
										object obj = shownList[index];
										attribute = obj as AFAttribute;
										template = obj as AFAttributeTemplate;

										if (attribute != null && ParentAlreadyDeleted(attribute))
										{
											continue;
										}

										if (template != null && ParentAlreadyDeleted(template))
										{
											continue;
										}

										AFOperations.DeleteInternal(window, shownList[index], afcontext, false);
									}
								}
								else
								{
									// An owner identity of AttributeTemplates never reaches this
									// branch, because the outer condition admits only Attributes,
									// Element and Port.
									if (owningId == AFIdentity.Attributes || owningId == AFIdentity.Element)
									{
										AFOperations.DeleteAttributes(owningList as IAFList, shownList);
									}
									else if (owningId == AFIdentity.AttributeTemplates)
									{
										AFOperations.DeleteAttributeTemplates(owningList as AFAttributeTemplates, shownList);
									}
									else if (owningId == AFIdentity.Port)
									{
										AFOperations.DeletePorts(owningList as AFPorts, shownList);
									}
								}
								break;
						}
					}

					// Check In to refresh UI
					if (checkInObject is AFDatabase)
					{
						((AFDatabase)checkInObject).ApplyChanges();
					}
					else if (checkInObject is IAFTransactable)
					{
						((IAFTransactable)checkInObject).ApplyChanges();
					}

					if (requestFailed)
					{
						// Shown only after the changes have been applied, so the items that were
						// deleted stay deleted.
						MessageBox.Show(window, Resources.MSG_CouldNotDeleteAllItemsInList, AFMenu.GetMenuText(AFMenu.MenuCommand.Delete, true));
					}
				} // perform deletes
			}
			catch (Exception ex)
			{
				// The timestamp is updated on failure too, so LastOperation marks the attempt
				// whatever its outcome.
				LastOperation = DateTime.UtcNow;
				DrawingHelper.DisplayErrorMessage(window, Resources.TITLE_Delete, null, ex);
				return false;
			}

			LastOperation = DateTime.UtcNow;
			return true;
		}

		// Prunes list of stuff that has been deleted.
		// NOTE: DELETED OBJECTS ARE NOT EQUALS() THE SAME OBJECT THAT WAS REMOVED. THERE ARE NO GUARANTEES ABOUT WHAT OBJECTS ARE REMOVED!!
		private static void RemoveDeletedItems(IList finalList)
		{
			if (finalList == null || finalList.Count <= 0)
			{
				return;
			}

			try
			{
				// very inefficient, but required to iterate through backwards because we are modifying the enumeration
				for (int i = finalList.Count - 1; i >= 0; --i)
				{
					AFObject afobj = finalList[i] as AFObject;

					// deleted items have a null reference value, which means equals() will look to the reference to determine if it's the same.
					// We need to take care and validate "null" results
					if (afobj != null && AFHelper.IsDeleted(afobj))
					{
						finalList.RemoveAt(i);
					}
				}
			}
			catch (Exception)
			{
				// best effort, we don't want to interrupt the flow for this
			}
		}
		#endregion

		#region Confirmation methods

		internal static string CollectiveDeletePrompt(AFCollectiveMember member, bool pageIsDirty, ref MessageBoxButtons buttons)
		{
			string prompt = String.Empty;

			// An invalid member returns an empty prompt and leaves buttons unchanged.
			if (!AFValid(member))
			{
				return prompt;
			}

			AFCollectiveMember primary = null;
			if (member != null && member.Collective != null)
			{
				primary = member.Collective.FindPrimary();
			}

			// A missing primary counts the same as an unavailable one.
			bool primaryAvailable = primary != null && primary.IsAvailable;

			if (member.ServerRole == AFServerRole.Primary)
			{
				if (primaryAvailable)
				{
					prompt = String.Format(CultureInfo.CurrentCulture, Resources.Q_RemoveCollectivePrimary, member.Name, member.Collective.PISystem.Name);
				}
				else
				{
					// Removing the primary while it is unavailable adds a Cancel choice. Every
					// other case keeps the caller's buttons.
					buttons = MessageBoxButtons.YesNoCancel;
					prompt = String.Format(CultureInfo.CurrentCulture, Resources.Q_RemoveCollectivePrimaryUnavailable, member.Name, member.Collective.PISystem.Name);
				}
			}
			else
			{
				if (primaryAvailable)
				{
					prompt = String.Format(CultureInfo.CurrentCulture, Resources.Q_RemoveCollectiveMember, member.Name, member.Collective.PISystem.Name);
				}
				else
				{
					prompt = String.Format(CultureInfo.CurrentCulture, Resources.Q_RemoveCollectiveMemberUnavailablePrimary, member.Name, member.Collective.PISystem.Name);
				}

				if (pageIsDirty)
				{
					// The dirty-page note wraps only non-primary prompts; the primary prompts
					// above never get it.
					prompt = String.Format(CultureInfo.CurrentCulture, Resources.MSG_PageChangesWillBeApplied, prompt);
				}
			}

			return prompt;
		}

		#endregion
	}
}
