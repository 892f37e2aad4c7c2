using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Search;
using AFElementSearch = OSIsoft.AF.UI.AFElementSearch; // the finder's search object, not OSIsoft.AF.Search's
using AFEventFrameSearch = OSIsoft.AF.UI.AFEventFrameSearch;
using PIAFBuilder.Properties;
using Microsoft.Office.Tools.Excel;

namespace PIAFBuilder
{
	public partial class PIAFBuilderRibbon : RibbonBase
	{
		#region Ribbon Button Events 

		// This routine uses the AF finder dialog to help user select a group of elements.
		// Then calls import form to import using append based on user selection from the import form.
		private void FindElementsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				AFNamedCollectionList<AFElement> findElementsList = new AFNamedCollectionList<AFElement>();
				AFElementSearch elemSearch = null;

				AFElementCriteria elemCriteria = new AFElementCriteria(this.db);
				// This reloads the criteria last saved under the add-in's registry key, so the
				// finder opens with the user's previous filters.
				elemCriteria.RestoreCriteria(NonTranslatable.LABEL_ExcelRegKey);

				//select a group of elements
				if (AFOperations.FindElements(null, this.db, ref elemCriteria, true, true, false, false, out findElementsList, out elemSearch,
										  false, false, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-1B8BE7AA-3836-4CB0-BFB3-FC7968F092FF.html",
										  true, true, false) == System.Windows.Forms.DialogResult.OK)
				{
					// Criteria are saved only after OK. Cancelling the finder leaves the stored
					// filters as they were.
					elemCriteria.SaveCriteria(NonTranslatable.LABEL_ExcelRegKey);
					//import the list of elements
					if (findElementsList != null && findElementsList.Count > 0 && elemSearch == null)
					{
						AFIdentity selIdentity = AFIdentity.Model;
						Type selType = typeof(AFModel);

						// The list defaults to model identity and switches to element identity at
						// the first live, non-model entry. A selection made only of models, or of
						// deleted elements, therefore gets the model import options.
						foreach (AFElement elem in findElementsList)
						{
							if (elem != null && !elem.IsDeleted && elem.Identity != AFIdentity.Model)
							{
								// One real element is enough to treat the whole selection as
								// elements, so the loop stops here.
								selIdentity = AFIdentity.Element;
								selType = typeof(AFElement);
								break;
							}
						}

						IdentityWrapper idWrapper = null;
						// These shared fields are cleared before GetImportOptions fills them.
						// Import options left over from an earlier button therefore cannot reach
						// this import.
						importColHeaderList = null;
						importTypeList = null;

						if (GetImportOptions(selIdentity, selType, false, null, findElementsList, out importTypeList, out importColHeaderList, out idWrapper))
						{
							// Import runs only when the options form returned both the type list
							// and the column headers.
							if (importTypeList != null && importColHeaderList != null)
							{
								ImportObject(findElementsList, null);
							}
						}
					}
					//import the search itself
					else if (findElementsList != null && findElementsList.Count >= 0 && elemSearch != null)
					{
						importColHeaderList = null;
						importTypeList = null;
						IdentityWrapper idWrapper = null;
						if (GetImportOptions(AFIdentity.Element, typeof(AFElement), false, null, findElementsList, out importTypeList, out importColHeaderList, out idWrapper))
						{
							if (importTypeList != null && importColHeaderList != null)
							{
								// The search object is imported rather than its results, so the
								// sheet holds the query and not a snapshot of the matches.
								ImportObject(elemSearch, null);
							}
						}
					}  //import the search itself
				}
			}
		}

		//This routine allows the user to brows for an asset elemet and then call import form to import that element using overwrite option.
		private void BrowseElementsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			if (InitializeOperation(BuilderOperation.Browse, true, false, true))
			{
				// Refresh the root's element collection
				if (this.db != null)
				{
					// The root collection is refreshed so the browser shows elements changed on
					// the server since they were last loaded.
					this.db.Elements.Refresh();
				}

				// Browse elements
				AFElement selElement = null;
				if (AFOperations.BrowseElement(null, this.db, null, false, false, ref selElement, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-DD674498-04F9-4812-8A6C-BDAABDBC74CE.html") == true)
				{
					if (selElement != null && selElement != null)
					{
						importColHeaderList = null;
						importTypeList = null;
						IdentityWrapper idWrapper = null;
						// GetImportOptions takes a collection, so the single browsed element is
						// wrapped in a one-item list.
						AFNamedCollectionList<AFElement> selElements = new AFNamedCollectionList<AFElement>();
						if (selElements != null)
						{
							selElements.Add(selElement);
						}

						// Identity and type come from the selected object itself, so a browsed
						// model gets model options and a plain element gets element options.
						if (GetImportOptions(selElement.Identity, selElement.GetType(), false, null, selElements, out importTypeList, out importColHeaderList, out idWrapper))
						{
							if (importTypeList != null && importColHeaderList != null)
							{
								// The element itself is imported here, not the wrapper list built
								// for the options form.
								ImportObject(selElement, null);
							}
						}
					}
				}
			}
		}

		// find element attributes
		private void FindElementAttributesBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				AFNamedCollectionList<AFAttribute> findAttributes = new AFNamedCollectionList<AFAttribute>();

				if (AFOperations.FindAttributes(null, this.db, out findAttributes, true, false, false, true, this.GetType().ToString(),
											AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-F265673D-A83D-43DC-B6F9-14BFC074782F.html") == DialogResult.OK && findAttributes != null && findAttributes.Count > 0)
				{
					{
						importColHeaderList = null;
						importTypeList = null;
						IdentityWrapper idWrapper = null;
						// Attribute imports pass no collection to the options form. The options
						// depend only on the attribute identity and type.
						if (GetImportOptions(AFIdentity.Attribute, typeof(AFAttribute), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
						{
							if (importTypeList != null && importColHeaderList != null)
							{
								ImportObject(findAttributes, null);
							}
						}
					}
				}
			}
		}

		// This routine imports all the models from current asset db
		private void ImportAllModelsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			if (InitializeOperation(BuilderOperation.Import, true, false, true))
			{
				// Every model in the database is fetched in one call, sorted by name in ascending
				// order. Int32.MaxValue is passed as the page size so the result is not cut short.
				AFNamedCollectionList<AFModel> findModels = AFModel.FindModels(this.db, null, null, AFSearchField.Name, true, AFSortField.Name, AFSortOrder.Ascending, Int32.MaxValue);

				importColHeaderList = null;
				importTypeList = null;
				IdentityWrapper idWrapper = null;
				if (GetImportOptions(AFIdentity.Model, typeof(AFModel), false, null, findModels, out importTypeList, out importColHeaderList, out idWrapper))
				{
					if (importTypeList != null && importColHeaderList != null)
					{
						// Import needs both the server and the database to still be set after the
						// options form closes.
						if (this.ps != null && this.db != null)
						{
							ImportObject(findModels, null);
						}
					}
				}
			}
		}

		// This routine uses the AF finder dialog to help user select a group of models.
		// Then calls import form to import using append based on user selection from the import form.
		private void FindModelsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				IAFList selItems = null;
				// The picker is limited to model identity. Its layout is stored under the same
				// registry key as the finder criteria.
				if (AFOperations.ShowCollectionPickerDialog(null, this.db, AFIdentity.Model, null, true, true, out selItems, NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-54079533-5FB8-4972-9FB6-54B203691D03.html") == true)
				{
					if (selItems != null && selItems.Count > 0)
					{
						importColHeaderList = null;
						importTypeList = null;
						IdentityWrapper idWrapper = null;
						if (GetImportOptions(AFIdentity.Model, typeof(AFModel), false, null, selItems, out importTypeList, out importColHeaderList, out idWrapper))
						{
							if (importTypeList != null && importColHeaderList != null)
							{
								ImportObject(selItems, null);
							}
						}
					}
				}
			}
		}

		// Calls import form to import notifications based on user selection from the import form.
		private void ImportNotificationsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			InitializeOperation(BuilderOperation.Import, true, false, true);
			
		}

		//imports all notifications
		private void ImportAllNotificationsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// The import-all notifications button does exactly what the import notifications
			// button does.
			ImportNotificationsBtn_Click(sender, e);
		}

		//find notifications
		private void FindNotificationsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			//this method is no longer supported
			InitializeOperation(BuilderOperation.Find, true, false, true);

		}

		//This routine uses the AF finder dialog to help user select a group of Event Frames.
		//Then calls import form to import using append based on user selection from the import form.
		private void FindEventFramesBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				// Event frame searches are offered only when the connected server reports event
				// frame support. Otherwise the user gets a warning instead.
				if (this.ps != null && this.ps.Supports(PISystemFeatures.EventFrames))
				{
					AFNamedCollectionList<AFEventFrame> findEventFrames = new AFNamedCollectionList<AFEventFrame>();
					AFEventFrameSearch eventFrameSearch = null;

					AFEventFrameCriteria eventFrameCriteria = new AFEventFrameCriteria(this.db);
					eventFrameCriteria.RestoreCriteria(NonTranslatable.LABEL_ExcelRegKey);

					//select a group of event frames
					if (AFOperations.FindEventFrames(null, this.db, ref eventFrameCriteria, true, true, false, false, out findEventFrames, out eventFrameSearch,
											false, false, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-8AB66E81-932D-44CD-A522-F8DF24246E21.html",
											true, true, true, false, true) == System.Windows.Forms.DialogResult.OK)
					{
						// As with elements, the event frame criteria are stored only when the user
						// confirms the finder.
						eventFrameCriteria.SaveCriteria(NonTranslatable.LABEL_ExcelRegKey);
						//import the list of event frames or the search itself
						if (findEventFrames != null && findEventFrames.Count >= 0)
						{
							importColHeaderList = null;
							importTypeList = null;
							IdentityWrapper idWrapper = null;
							if (GetImportOptions(AFIdentity.EventFrame, typeof(AFEventFrame), false, null, findEventFrames, out importTypeList, out importColHeaderList, out idWrapper))
							{
								if (importTypeList != null && importColHeaderList != null)
								{
									// With no search object the concrete event frames are
									// imported; otherwise the search definition is imported in
									// their place.
									if (eventFrameSearch == null)
									{
										ImportObject(findEventFrames, null);
									}
									else
									{
										ImportObject(eventFrameSearch, null);
									}
								}
							}
						}
					}
				}
				else
				{
					ThisAddIn.ShowMessageBox(Resources.MSG_EventFrames_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
													   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		// find event frame attributes
		private void FindEventFrameAttributesBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				AFNamedCollectionList<AFAttribute> findAttributes = new AFNamedCollectionList<AFAttribute>();

				if (AFOperations.FindEventFrameAttributes(null, this.db, out findAttributes, true, false, false, true, null,
										AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-C8A320C8-3862-41E4-A56E-BFDEA5BCAFCC.html") == DialogResult.OK && findAttributes != null && findAttributes.Count > 0)
				{
					{
						importColHeaderList = null;
						importTypeList = null;
						IdentityWrapper idWrapper = null;
						if (GetImportOptions(AFIdentity.Attribute, typeof(AFAttribute), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
						{
							if (importTypeList != null && importColHeaderList != null)
							{
								ImportObject(findAttributes, null);
							}
						}
					}
				}
			}
		}

		//This opens the saved search form and allows the user to select previously saved 
		//saved searches for import.
		private void PersistedEventFrameSearchesBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				// The saved search dialog is limited to event frame searches in the current
				// database.
				SavedSearchDialog ssd = new SavedSearchDialog(this.db, AFIdentity.EventFrame);
				if (ssd != null)
				{
					try
					{
						if (ssd.ShowDialog() == DialogResult.OK)
						{
							// SelectedResults holds the saved searches the user chose, and these
							// are handed to the import unchanged.
							IAFList selSearchList = ssd.SelectedResults;
							if (selSearchList != null && selSearchList.Count > 0)
							{
								importColHeaderList = null;
								importTypeList = null;
								IdentityWrapper idWrapper = null;
								if (GetImportOptions(AFIdentity.EventFrame, typeof(AFEventFrame), false, null, selSearchList, out importTypeList, out importColHeaderList, out idWrapper))
								{
									if (importTypeList != null && importColHeaderList != null)
									{
										ImportObject(selSearchList, null);
									}

								}
							}
						}
					}
					finally
					{
						// Disposing in finally releases the dialog even when the options form or
						// the import throws.
						ssd.Dispose();
					}
				}
			}
		}

		// find transfers
		private void FindTransfersBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				AFNamedCollectionList<AFTransfer> findTransfers = new AFNamedCollectionList<AFTransfer>();

				if (AFOperations.FindTransfers(null, this.db, out findTransfers, true, false, false, true, null,
										AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-D1DD8355-501B-4757-A016-6AC8C2F1A7D8.html", false) == DialogResult.OK && findTransfers != null && findTransfers.Count > 0)
				{
					{
						importColHeaderList = null;
						importTypeList = null;
						IdentityWrapper idWrapper = null;
						if (GetImportOptions(AFIdentity.Transfer, typeof(AFTransfer), false, null, findTransfers, out importTypeList, out importColHeaderList, out idWrapper))
						{
							if (importTypeList != null && importColHeaderList != null)
							{
								ImportObject(findTransfers, null);
							}
						}
					}
				}
			}
		}

		// find transfer attributes
		private void FindTransferAttributesBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is true, show object relationship is false
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				AFNamedCollectionList<AFAttribute> findAttributes = new AFNamedCollectionList<AFAttribute>();

				if (AFOperations.FindTransferAttributes(null, this.db, out findAttributes, true, false, false, true, null,
										AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-814C8413-8628-42AC-AA14-E30BD1377B56.html") == DialogResult.OK && findAttributes != null && findAttributes.Count > 0)
				{
					{
						importColHeaderList = null;
						importTypeList = null;
						IdentityWrapper idWrapper = null;
						if (GetImportOptions(AFIdentity.Attribute, typeof(AFAttribute), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
						{
							if (importTypeList != null && importColHeaderList != null)
							{
								ImportObject(findAttributes, null);
							}
						}
					}
				}
			}
		}

		//This opens the saved search form and allows the user to select previously saved 
		//saved searches for import.
		private void persistedTransferSearchesBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				// The saved search dialog is limited to transfer searches in the current database.
				SavedSearchDialog ssd = new SavedSearchDialog(this.db, AFIdentity.Transfer);
				if (ssd != null)
				{
					try
					{
						if (ssd.ShowDialog() == DialogResult.OK)
						{
							IAFList selSearchList = ssd.SelectedResults;
							if (selSearchList != null && selSearchList.Count > 0)
							{
								importColHeaderList = null;
								importTypeList = null;
								IdentityWrapper idWrapper = null;
								if (GetImportOptions(AFIdentity.Transfer, typeof(AFTransfer), false, null, selSearchList, out importTypeList, out importColHeaderList, out idWrapper))
								{
									if (importTypeList != null && importColHeaderList != null)
									{
										ImportObject(selSearchList, null);
									}
								}
							}
						}
					}
					finally
					{
						// Disposing in finally releases the dialog even when the options form or
						// the import throws.
						ssd.Dispose();
					}
				}
			}
		}

		// Import all PI Identities
		private void ImportAllPIIdentitiesBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is false, show object relationship is true
			if (InitializeOperation(BuilderOperation.Import, true, true, false))
			{
				// PI identities belong to the data server, not the asset server. Without a data
				// server connection the user gets a warning.
				if (this.piSvr != null)
				{
					PIIdentities piIdentities = this.piSvr.Identities;
					IdentityWrapper idWrapper = null;
					importColHeaderList = null;
					importTypeList = null;
					if (GetImportOptions(AFIdentity.PIIdentity, typeof(PIIdentity), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
					{
						if (importTypeList != null && importColHeaderList != null)
						{
							if (this.piSvr != null)
							{
								if (this.piSvr.Identities != null)
								{
									// The identities are reloaded right before import so the sheet
									// matches the server at that moment, not when the collection
									// was first read.
									this.piSvr.Identities.Refresh();
								}
								ImportObject(this.piSvr.Identities, null);
							}
						}
					}
				}
				else
				{
					ThisAddIn.ShowMessageBox(Resources.MSG_SecurityIdentities_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
														   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		// Find and import PI Identities
		private void FindPIIdentitiesBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is false, show object relationship is true
			if (InitializeOperation(BuilderOperation.Find, true, true, false))
			{
				if (this.piSvr != null)
				{
					IList selItems = null;
					// The picker is given only the identities that GetValidPIIdentities returns,
					// not the server's full identity collection.
					List<PIIdentity> validIdentities = GetValidPIIdentities(this.piSvr);
					if (AFOperations.ShowCollectionPickerDialog(null, this.db, AFIdentity.PIIdentity, validIdentities, true, false, out selItems, NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-A99B37B8-6182-4F85-B042-41E023CB0E62.html") == true)
					{
						if (selItems != null && selItems.Count > 0)
						{
							importColHeaderList = null;
							importTypeList = null;
							IdentityWrapper idWrapper = null;
							// The options form gets no collection here; the chosen identities go
							// straight to ImportObject.
							if (GetImportOptions(AFIdentity.PIIdentity, typeof(PIIdentity), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
							{
								if (importTypeList != null && importColHeaderList != null)
								{
									ImportObject(selItems, null);
								}
							}
						}
					}
				}
				else
				{
					ThisAddIn.ShowMessageBox(Resources.MSG_SecurityIdentities_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
													   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		// Import all PI Mappings
		private void ImportAllPIMappingsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is false, show object relationship is true
			// only allow entire database import here 
			if (InitializeOperation(BuilderOperation.Import, true, true, false))
			{
				if (this.piSvr != null)
				{
					PIIdentityMappings piIdentityMappings = this.piSvr.IdentityMappings;
					IdentityWrapper idWrapper = null;
					importColHeaderList = null;
					importTypeList = null;
					if (GetImportOptions(AFIdentity.PIIdentityMapping, typeof(PIIdentityMapping), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
					{
						if (importTypeList != null && importColHeaderList != null)
						{
							if (this.piSvr != null)
							{
								if (this.piSvr.IdentityMappings != null)
								{
									// The mappings are reloaded right before import so the sheet
									// reflects the current server state.
									this.piSvr.IdentityMappings.Refresh();
								}
								ImportObject(this.piSvr.IdentityMappings, null);
							}
						}
					}
				}
				else
				{
					ThisAddIn.ShowMessageBox(Resources.MSG_SecurityIdentities_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
													   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		// Find and import PI Mappings
		private void FindPIMappingsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is false, show object relationship is true
			if (InitializeOperation(BuilderOperation.Find, true, true, false))
			{
				if (this.piSvr != null)
				{
					IList selItems = null;
					// The picker is given the server's mapping collection as the set of items the
					// user may choose from.
					if (AFOperations.ShowCollectionPickerDialog(null, this.db, AFIdentity.PIIdentityMapping, this.piSvr.IdentityMappings, true, false, out selItems, NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-E5AF898C-A6E5-400A-91E7-840EEDF91684.html") == true)
					{
						if (selItems != null && selItems.Count > 0)
						{
							importColHeaderList = null;
							importTypeList = null;
							IdentityWrapper idWrapper = null;
							if (GetImportOptions(AFIdentity.PIIdentityMapping, typeof(PIIdentityMapping), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
							{
								if (importTypeList != null && importColHeaderList != null)
								{
									ImportObject(selItems, null);
								}
							}
						}
					}
				}
				else
				{
					ThisAddIn.ShowMessageBox(Resources.MSG_SecurityIdentities_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
													   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		// Import all security identities
		private void ImportAllSecurityIdentitiesBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is false, show object relationship is true
			// only allow entire database import here 
			if (InitializeOperation(BuilderOperation.Import, true, false, true))
			{
				// Security identities need both a connected asset server and support for that
				// feature. Otherwise a warning is shown.
				if (this.ps != null && this.ps.Supports(PISystemFeatures.SecurityIdentities))
				{
					IdentityWrapper idWrapper = null;
					importColHeaderList = null;
					importTypeList = null;
					if (GetImportOptions(AFIdentity.SecurityIdentity, typeof(AFSecurityIdentity), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
					{
						if (importTypeList != null && importColHeaderList != null)
						{
							if (this.ps != null && this.db != null)
							{
								if (this.ps.SecurityIdentities != null)
								{
									// The identities are reloaded right before import so the sheet
									// matches the server at that moment.
									this.ps.SecurityIdentities.Refresh();
								}
								ImportObject(this.ps.SecurityIdentities, null);
							}
						}
					}
				}
				else
				{
					ThisAddIn.ShowMessageBox(Resources.MSG_SecurityIdentities_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
													   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		// Find and import security identites found
		private void FindSecurityIdentitiesBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is false, show object relationship is true
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				if (this.ps != null && this.ps.Supports(PISystemFeatures.SecurityIdentities))
				{
					IAFList selItems = null;
					if (this.ps.SecurityIdentities != null)
					{
						// The identities are reloaded before the picker opens so the user chooses
						// from the current server list.
						this.ps.SecurityIdentities.Refresh();
					}
					if (AFOperations.ShowCollectionPickerDialog(null, this.db, AFIdentity.SecurityIdentity, this.ps.SecurityIdentities, true, false, out selItems, NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-CB9788DD-555B-4A42-8294-9BFCE10374F2.html") == true)
					{
						if (selItems != null && selItems.Count > 0)
						{
							importColHeaderList = null;
							importTypeList = null;
							IdentityWrapper idWrapper = null;
							if (GetImportOptions(AFIdentity.SecurityIdentity, typeof(AFSecurityIdentity), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
							{
								if (importTypeList != null && importColHeaderList != null)
								{
									ImportObject(selItems, null);
								}
							}
						}
					}
				}
				else
				{
					ThisAddIn.ShowMessageBox(Resources.MSG_SecurityIdentities_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
													   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		// Import all security mappings
		private void ImportAllSecurityMappingsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is false, show object relationship is true
			// only allow entire database import here 
			if (InitializeOperation(BuilderOperation.Import, true, false, true))
			{
				// Mapping import is gated by the security identities feature, the same check used
				// for identities.
				if (this.ps != null && this.ps.Supports(PISystemFeatures.SecurityIdentities))
				{
					IdentityWrapper idWrapper = null;
					importColHeaderList = null;
					importTypeList = null;
					if (GetImportOptions(AFIdentity.SecurityMapping, typeof(AFSecurityMapping), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
					{
						if (importTypeList != null && importColHeaderList != null)
						{
							if (this.ps != null && this.db != null)
							{
								if (this.ps.SecurityMappings != null)
								{
									// The mappings are reloaded right before import so the sheet
									// reflects the current server state.
									this.ps.SecurityMappings.Refresh();
								}
								ImportObject(this.ps.SecurityMappings, null);
							}
						}
					}
				}
				else
				{
					ThisAddIn.ShowMessageBox(Resources.MSG_SecurityMappings_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
													   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		// Find and import security mappings found
		private void FindSecurityMappingsBtn_Click(System.Object sender, RibbonControlEventArgs e)
		{
			// Specify operation allowed and show referenced elements is false, show object relationship is true
			if (InitializeOperation(BuilderOperation.Find, true, false, true))
			{
				if (this.ps != null && this.ps.Supports(PISystemFeatures.SecurityIdentities))
				{
					IAFList selItems = null;
					if (this.ps.SecurityMappings != null)
					{
						// The mappings are reloaded before the picker opens so the user chooses
						// from the current server list.
						this.ps.SecurityMappings.Refresh();
					}
					if (AFOperations.ShowCollectionPickerDialog(null, this.db, AFIdentity.SecurityMapping, this.ps.SecurityMappings, true, false, out selItems, NonTranslatable.LABEL_ExcelRegKey, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-3802EC99-5228-47A7-910C-04047678C236.html") == true)
					{
						if (selItems != null && selItems.Count > 0)
						{
							importColHeaderList = null;
							importTypeList = null;
							IdentityWrapper idWrapper = null;
							if (GetImportOptions(AFIdentity.SecurityMapping, typeof(AFSecurityMapping), false, null, null, out importTypeList, out importColHeaderList, out idWrapper))
							{
								if (importTypeList != null && importColHeaderList != null)
								{
									ImportObject(selItems, null);
								}
							}
						}
					}
				}
				else
				{
					ThisAddIn.ShowMessageBox(Resources.MSG_SecurityMappings_Not_Supported, Resources.LABEL_Operation_Not_Allowed,
													   MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		#endregion

		/// <summary>
		/// The launcher on the import group opens the settings for import operations.
		/// </summary>
		private void ImportGroup_DialogLauncherClick(object sender, RibbonControlEventArgs e)
		{
			DisplaySettings(BuilderOperation.Import);
		}
	}

}
