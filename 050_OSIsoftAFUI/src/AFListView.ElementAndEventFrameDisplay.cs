/*
 * Fills a WinForms list view with rows for AF attributes, attribute templates, elements, element
 * templates, analysis templates, transfers and event frames. Each kind follows the same chain: a
 * Display method rebuilds the columns, sets CollectionParent and hooks events, then calls an Add
 * method for each valid item, which creates the row and passes it to an Update method. The Update
 * method clears and refills the row's subitems. The flags ShowNameOnly, UseCategoryDisplay and
 * mbShowPath shape both the column builders and the subitem builders, so the two must be changed
 * together to keep the cells lined up. When reading an object throws inside an Update method, the
 * row's text becomes the exception message in angle brackets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using ADODB;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{

	public partial class AFListView : ListView, IWin32Window, IAFControlSecurity
	{
		#region Private Methods

		#region ProcessAttributes - Attribute
		/// <summary>
		/// Rewrites one row in place for an attribute. Clearing SubItems first lets the same row be
		/// refreshed later. With UseCategoryDisplay off the subitems are description then
		/// categories. With it on they are the attribute's categories then its template's
		/// categories.
		/// </summary>
		private void UpdateAFAttribute(ListViewItem item, AFAttribute attribute)
		{
			// A null row or an invalid attribute leaves the row exactly as it was.
			if (item == null || !AFValid(attribute))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = attribute.Name;
				item.Tag = attribute;
				// GetStateImageKey swallows its own errors and returns an empty key, so an image
				// lookup failure never reaches the catch below.
				item.ImageKey = GetStateImageKey(attribute);

                if (ShowNameOnly == false)
                {
                    if (UseCategoryDisplay == false)
                        item.SubItems.Add(attribute.Description);

                    // A failure here drops only the category cells; the name and the description
                    // added above stay on the row.
                    try
                    {
                        string temp = CategoriesListDlg.GetCategoriesString(attribute);
                        item.SubItems.Add(temp);

                        if (UseCategoryDisplay)
                        {
                            temp = System.String.Empty;
                            // An attribute without a template still gets an empty cell, so every
                            // row has the same number of cells.
                            if (attribute.Template != null)
                                temp = CategoriesListDlg.GetCategoriesString(attribute.Template);
                            item.SubItems.Add(temp);
                        }
                    }
                    catch (Exception)
                    {
                        // error but go on. This can be problem when offline or
                        // target item has been deleted.
                    }
                }
            }
			catch (Exception e)
			{
				// Errors raised through reflection arrive wrapped, so one level is unwrapped to
				// show the underlying message. The row text then reads "<" + message + ">", with
				// the subitems cleared or partly filled.
				if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				item.Text = "<" + e.Message + ">";
			}
		}

		private ListViewItem AddAFAttribute(AFAttribute attribute)
		{
			if (attribute == null)
			{
				return null;
			}

			// The name passed here is only the initial text; UpdateAFAttribute sets it again along
			// with Tag and image.
			ListViewItem item = AddToItemsCollection(attribute.Name);
			UpdateAFAttribute(item, attribute);
			return item;
		}

		private void DisplayAFAttributes(AFAttributes attributes)
		{
			// Columns are rebuilt before the null check, so a null collection still leaves an
			// empty list with the attribute headers.
			AddAttributeColumns();

			if (attributes == null)
				return;

			// Every attribute in an AFAttributes shares one owning element, so that single element
			// becomes the parent and is the only object hooked for events. The attribute rows
			// themselves are not hooked.
			CollectionParent = attributes.Element;
			AddObjectEvent(CollectionParent);

			foreach (AFAttribute attr in attributes)
			{
				// Invalid attributes are skipped without producing a row.
				if (AFValid(attr))
					AddAFAttribute(attr);
			}
		}

		/// <summary>
		/// An AFAttributeList can mix attributes from many elements, so there is no single parent
		/// and CollectionParent is cleared.
		/// </summary>
		private void DisplayAFAttributes(AFAttributeList attributes)
		{
			AddAttributeColumns();

			if (attributes == null)
				return;

			CollectionParent = null;
			// Used as a set; the values are always null. For example, five attributes from two
			// elements give two keys and so two AddObjectEvent calls after all rows exist.
			Dictionary<AFBaseElement, object> elements = new Dictionary<AFBaseElement, object>();

			foreach (AFAttribute attr in attributes)
			{
				if (AFValid(attr))
				{
					// we need to get the parent element to attach events - but we don't want to add it more than once
					if (AFValid(attr.Element) && !elements.ContainsKey(attr.Element))
						elements[attr.Element] = null;
					AddAFAttribute(attr);
				}
			}

			foreach (KeyValuePair<AFBaseElement, object> pair in elements)
			{
				AddObjectEvent(pair.Key);
			}
		}
		#endregion

		#region ProcessAttributeTemplate - 
		/// <summary>
		/// Widths are sized for two columns, Name and Description, whether or not the Description
		/// column is added.
		/// </summary>
		private void AddAttributeTemplateColumns()
		{
			int width = GetColumnWidth(2);

			Columns.Clear();
			AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width);
			if (ShowNameOnly == false)
			{
				AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Description, width);
			}
		}

		/// <summary>
		/// Same refresh pattern as for attributes, with a single Description subitem after the
		/// name.
		/// </summary>
		private void UpdateAFAttributeTemplate(ListViewItem item, AFAttributeTemplate attributeTemplate)
		{
			if (item == null || !AFValid(attributeTemplate))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = attributeTemplate.Name;
				item.Tag = attributeTemplate;
				item.ImageKey = GetStateImageKey(attributeTemplate);

				if (ShowNameOnly == false)
				{
					item.SubItems.Add(attributeTemplate.Description);
				}
			}
			catch (Exception e)
			{
				if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				item.Text = "<" + e.Message + ">";
			}
		}

		private ListViewItem AddAFAttributeTemplate(AFAttributeTemplate attributeTemplate)
		{
			if (attributeTemplate == null)
			{
				return null;
			}

			// Unlike elements, attribute template rows are not hooked individually. Only the
			// owning element template is hooked, in DisplayAFAttributeTemplates.
			ListViewItem item = AddToItemsCollection(attributeTemplate.Name);
			UpdateAFAttributeTemplate(item, attributeTemplate);
			return item;
		}

		private void DisplayAFAttributeTemplates(AFAttributeTemplates attributeTemplates)
		{
			AddAttributeTemplateColumns();

			if (attributeTemplates == null)
				return;

			CollectionParent = attributeTemplates.ElementTemplate;
			AddObjectEvent(CollectionParent);

			foreach (AFAttributeTemplate attr in attributeTemplates)
			{
				if (AFValid(attr))
					AddAFAttributeTemplate(attr);
			}
		}
		#endregion

		#region ProcessBaseElement - 
		/// <summary>
		/// Builds the columns for base elements. The width divisor is 6 with a path, 5 without, and
		/// 3 in category display. Column order: Name, Path, Description, Category, Template
		/// categories, Type, Template; each optional column depends on the same flags tested in
		/// UpdateAFBaseElement.
		/// </summary>
		private void AddBaseElementColumns()
		{
			int maxColumns = mbShowPath ? 6 : 5;
			if (UseCategoryDisplay)
			{
				maxColumns = 3;
			}
			int width = GetColumnWidth(maxColumns);

			Columns.Clear();
			AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width);
			if (ShowNameOnly == false)
			{
				// The path column appears only outside category display, matching the check in
				// UpdateAFBaseElement.
				if (mbShowPath && !UseCategoryDisplay)
				{
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Path, width);
				}

				if (UseCategoryDisplay == false)
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Description, width);
				AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Category, width);

				if (UseCategoryDisplay == true)
					AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_BulkCategoriesTemplateCatgories, width);

				if (UseCategoryDisplay == false)
				{
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Type, width);
				}

				if (UseCategoryDisplay == false)
				{
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Template, width);
				}
			}
		}

		/// <summary>
		/// Creates, fills and hooks one row. It does the same steps as AddAFBaseElement further
		/// down.
		/// </summary>
		private ListViewItem AddBaseElement(AFBaseElement element)
		{
			if (element == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(element.Name);
			UpdateAFBaseElement(item, element);
			AddObjectEvent(element);
			return item;
		}

		/// <summary>
		/// Fills cells in the same order as AddBaseElementColumns. Example: mbShowPath on and
		/// UseCategoryDisplay off give path, description, categories, type and template name, which
		/// is five subitems plus the name for six columns.
		/// </summary>
		private void UpdateAFBaseElement(ListViewItem item, AFBaseElement element)
		{
			if (item == null || !AFValid(element))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = element.Name;
				item.Tag = element;
				item.ImageKey = GetStateImageKey(element);

				if (ShowNameOnly == false)
				{
					if (mbShowPath && !UseCategoryDisplay)
					{
						// The path is taken relative to the element's own database.
						item.SubItems.Add(element.GetPath(element.Database));
					}

					if (UseCategoryDisplay == false)
						item.SubItems.Add(element.Description);

					string temp = CategoriesListDlg.GetCategoriesString(element);
					item.SubItems.Add(temp);

					if (UseCategoryDisplay)
					{
						temp = System.String.Empty;
						if (element.Template != null)
							temp = CategoriesListDlg.GetCategoriesString(element.Template);
						item.SubItems.Add(temp);
					}

					if (UseCategoryDisplay == false)
					{
						// The Type cell is empty when no entry in ElementTypes matches the
						// element.
						item.SubItems.Add(FindElementType(element));
					}

					if (UseCategoryDisplay == false)
					{
						if (element.Template != null)
						{
							item.SubItems.Add(element.Template.Name);
						}
						else
						{
							// An empty cell keeps the Template column aligned for elements without
							// a template.
							item.SubItems.Add(String.Empty);
						}
					}
				}
			}
			catch (Exception e)
			{
				if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				item.Text = "<" + e.Message + ">";
			}
		}

		/// <summary>
		/// Same column layout and width divisors as AddBaseElementColumns, used for AFElements
		/// collections.
		/// </summary>
		private void AddElementColumns()
		{
			int maxColumns = mbShowPath ? 6 : 5;
			if (UseCategoryDisplay)
			{
				maxColumns = 3;
			}


			int nwidth = GetColumnWidth(maxColumns);

			Columns.Clear();
			AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, nwidth);
			if (ShowNameOnly == false)
			{
				if (mbShowPath && !UseCategoryDisplay)
				{
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Path, nwidth);
				}
				if (UseCategoryDisplay == false)
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Description, nwidth);
				AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Category, nwidth);

				if (UseCategoryDisplay == true)
					AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_BulkCategoriesTemplateCatgories, nwidth);

				if (UseCategoryDisplay == false)
				{
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Type, nwidth);
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Template, nwidth);
				}

			}
		}

		/// <summary>
		/// Same cell order as UpdateAFBaseElement, typed for AFElement; it must stay in step with
		/// AddElementColumns.
		/// </summary>
		private void UpdateAFElement(ListViewItem item, AFElement element)
		{
			if (item == null || !AFValid(element))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = element.Name;
				item.Tag = element;
				item.ImageKey = GetStateImageKey(element);

				if (ShowNameOnly == false)
				{
					if (mbShowPath && !UseCategoryDisplay)
					{
						item.SubItems.Add(element.GetPath(element.Database));
					}

					if (UseCategoryDisplay == false)
						item.SubItems.Add(element.Description);

					string temp = CategoriesListDlg.GetCategoriesString(element);
					item.SubItems.Add(temp);

					if (UseCategoryDisplay)
					{
						temp = System.String.Empty;
						if (element.Template != null)
							temp = CategoriesListDlg.GetCategoriesString(element.Template);
						item.SubItems.Add(temp);
					}

					if (UseCategoryDisplay == false)
					{
						item.SubItems.Add(FindElementType(element));
					}

					if (UseCategoryDisplay == false)
					{
						if (element.Template != null)
						{
							item.SubItems.Add(element.Template.Name);
						}
						else
						{
							item.SubItems.Add(String.Empty);
						}
					}
				}
			}
			catch (Exception e)
			{
				if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				item.Text = "<" + e.Message + ">";
			}
		}

        /// <summary>
        /// Scans ElementTypes in order, skipping null entries, and returns the display text of the
        /// first entry whose AFElementType equals the element's Type. It returns an empty string
        /// for an invalid element or when nothing matches.
        /// </summary>
        protected String FindElementType(AFBaseElement element)
        {
            if (AFValid(element))
            {
                for (int ii = 0; ii < ElementTypes.Count; ++ii)
                {
                    InstanceAndElementType _type = ElementTypes[ii];
                    if (_type != null)
                    {
                        if (_type.AFElementType == element.Type)
                        {
                            return _type.ToString();
                        }
                    }
                }
            }

            return System.String.Empty;
        }

        /// <summary>
        /// Hooking each element here lets changes to that element reach its row through the event
        /// handlers.
        /// </summary>
        private ListViewItem AddElement(AFElement element)
		{
			if (element == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(element.Name);
			UpdateAFElement(item, element);
			AddObjectEvent(element);
			return item;
		}

		private void DisplayElements(AFElements elements)
		{
			AddElementColumns();

			if (elements == null)
				return;

			// Nested elements use their parent element and root-level elements use the database.
			// The cast to object gives the conditional operator a common type for the two
			// branches.
			CollectionParent = (elements.Parent != null) ? (object)elements.Parent : elements.Database;
			AddObjectEvent(CollectionParent);

			foreach (AFElement element in elements)
			{
				if (AFValid(element))
					AddElement(element);
			}
		}

		private ListViewItem AddAFBaseElement(AFBaseElement element)
		{
			if (element == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(element.Name);
			UpdateAFBaseElement(item, element);
			AddObjectEvent(element);
			return item;
		}

		private void DisplayAFBaseElements(AFBaseElements elements)
		{
			AddBaseElementColumns();

			if (elements == null)
				return;

			CollectionParent = (elements.Parent != null) ? (object)elements.Parent : elements.Database;
			AddObjectEvent(CollectionParent);

			foreach (AFBaseElement element in elements)
			{
				if (AFValid(element))
					AddAFBaseElement(element);
			}
		}
		#endregion

		#region AddElementTemplate - 
		/// <summary>
		/// Widths are sized for four columns: Name, Description, Category and Type.
		/// </summary>
		private void AddElementTemplateColumns()
		{
			int nwidth = GetColumnWidth(4);

			Columns.Clear();
			AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, nwidth);
			if (ShowNameOnly == false)
			{
				AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Description, nwidth);
				AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Category, nwidth);
				AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Type, nwidth);
			}
		}

		/// <summary>
		/// Cells after the name are description, categories and a type label that combines element
		/// type and instance type.
		/// </summary>
		private void UpdateAFElementTemplate(ListViewItem item, AFElementTemplate elementTemplate)
		{
			if (item == null || !AFValid(elementTemplate))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = elementTemplate.Name;
				item.Tag = elementTemplate;
				item.ImageKey = GetStateImageKey(elementTemplate);

				if (ShowNameOnly == false)
				{
					item.SubItems.Add(elementTemplate.Description);

                    string temp = CategoriesListDlg.GetCategoriesString(elementTemplate);
					item.SubItems.Add(temp);

					item.SubItems.Add(FindInstanceAndElementType(elementTemplate));
				}
			}
			catch (Exception e)
			{
				if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				item.Text = "<" + e.Message + ">";
			}
		}

		/// <summary>
		/// Like FindElementType but requires both the element type and the instance type to match.
		/// The first matching entry wins, and an empty string means no match or an invalid
		/// template.
		/// </summary>
		private String FindInstanceAndElementType(AFElementTemplate template)
		{
			if (AFValid(template))
			{
				for (int ii = 0; ii < InstanceAndElementTypes.Count; ++ii)
				{
					InstanceAndElementType _type = InstanceAndElementTypes[ii];
					if (_type != null)
					{
						if (_type.AFElementType == template.Type &&
							_type.InstanceType == template.InstanceType)
						{
							return _type.ToString();
						}
					}
				}
			}
			return System.String.Empty;
		}

		private ListViewItem AddAFElementTemplate(AFElementTemplate elementTemplate)
		{
			if (elementTemplate == null)
			{
				return null;
			}

			// A template is shown when AFFilter is null or not a Type. When AFFilter is a Type, it
			// is shown only if its InstanceType equals that Type, or if its InstanceType is
			// AFModel and the filter is AFElement. Example: with filter typeof(AFElement), AFModel
			// templates are listed, while a template of any other unmatched instance type gets no
			// row.
			if (AFFilter == null || !(AFFilter is Type) ||
				((AFFilter is Type) &&
				 (elementTemplate.InstanceType == (Type)AFFilter ||
				  (elementTemplate.InstanceType == typeof(AFModel) &&
				   (Type)AFFilter == typeof(AFElement)))))
			{
				ListViewItem item = AddToItemsCollection(elementTemplate.Name);
				UpdateAFElementTemplate(item, elementTemplate);
				AddObjectEvent(elementTemplate);
				return item;
			}
			// Filtered-out templates return null; DisplayAFElementTemplates ignores the return
			// value.
			return null;
		}

		private void DisplayAFElementTemplates(AFElementTemplates elementTemplates)
		{
			AddElementTemplateColumns();
			if (elementTemplates == null)
				return;

			// Element templates belong to a database, so the database is the collection parent
			// hooked for events.
			CollectionParent = elementTemplates.Database;
			AddObjectEvent(CollectionParent);

			foreach (AFElementTemplate template in elementTemplates)
			{
				if (AFValid(template))
					AddAFElementTemplate(template);
			}
		}

		#endregion

		#region AddAnalysisTemplate - 
		/// <summary>
		/// Column set is Name, plus Description and Category unless ShowNameOnly is set.
		/// </summary>
		private void AddAnalysisTemplateColumns()
		{
			int nwidth = GetColumnWidth(4);

			Columns.Clear();
			AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, nwidth);
			if (ShowNameOnly == false)
			{
				AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Description, nwidth);
				AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Category, nwidth);
			}
		}

		/// <summary>
		/// Cells after the name are description then categories, matching
		/// AddAnalysisTemplateColumns.
		/// </summary>
		private void UpdateAFAnalysisTemplate(ListViewItem item, AFAnalysisTemplate analysisTemplate)
		{
			if (item == null || !AFValid(analysisTemplate))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = analysisTemplate.Name;
				item.Tag = analysisTemplate;
				item.ImageKey = GetStateImageKey(analysisTemplate);

				if (ShowNameOnly == false)
				{
					item.SubItems.Add(analysisTemplate.Description);

                    string temp = CategoriesListDlg.GetCategoriesString(analysisTemplate);
					item.SubItems.Add(temp);
				}
			}
			catch (Exception e)
			{
				if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				item.Text = "<" + e.Message + ">";
			}
		}

		private ListViewItem AddAFAnalysisTemplate(AFAnalysisTemplate analysisTemplate)
		{
			if (analysisTemplate == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(analysisTemplate.Name);
			UpdateAFAnalysisTemplate(item, analysisTemplate);
			AddObjectEvent(analysisTemplate);
			return item;
		}

		private void DisplayAFAnalysisTemplates(AFAnalysisTemplates analysisTemplates)
		{
			AddAnalysisTemplateColumns();

			if (analysisTemplates == null)
				return;

			CollectionParent = analysisTemplates.Database;
			AddObjectEvent(CollectionParent);

			foreach (AFAnalysisTemplate template in analysisTemplates)
			{
				if (AFValid(template))
					AddAFAnalysisTemplate(template);
			}
		}
		#endregion

		#region AddElementTemplate - (Template of Templates)
		/// <summary>
		/// Builds a name-only row for any object, using ToString as text and the object itself as
		/// Tag. No subitems are added, so only the first column is filled.
		/// </summary>
		private void UpdateAFTemplates(ListViewItem item, object templates)
		{
			if (item == null)
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = templates.ToString();
				item.Tag = templates;
				item.ImageKey = GetStateImageKey(templates);
			}
			catch (Exception e)
			{
				if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				item.Text = "<" + e.Message + ">";
			}
		}

		/// <summary>
		/// The only null guard for UpdateAFTemplates; a null object gets no row.
		/// </summary>
		private ListViewItem AddAFTemplates(object afobject)
		{
			if (afobject == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(afobject.ToString());
			UpdateAFTemplates(item, afobject);
			return item;
		}
		#endregion

		#region ProcessTransfer - AFTransfer
		/// <summary>
		/// Width divisor is 7 normally and 3 in category display. Outside category display the
		/// columns are Name, Start, End, Source, Destination, Template and Categories.
		/// </summary>
		private void AddTransferColumns()
		{
			int max = 7;
			if (UseCategoryDisplay)
			{
				max = 3;
			}
			int width = GetColumnWidth(max);

			Columns.Clear();

			AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width);
			if (ShowNameOnly == false)
			{
				if (UseCategoryDisplay == false)
				{
					int colnumTimeStart = AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_StartTime, width);
					// Both time columns are recorded in TagSortColumns. Their cells carry the raw
					// time in Tag, set in UpdateAFTransfer.
					TagSortColumns.Add(colnumTimeStart);
					int colnumTimeEnd = AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_EndTime, width);
					TagSortColumns.Add(colnumTimeEnd);
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Source, width);
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Destination, width);
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Template, width);
				}
				AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Categories, width);
				if (UseCategoryDisplay == true)
					AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_BulkCategoriesTemplateCatgories, width);
			}
		}

		/// <summary>
		/// Cells follow AddTransferColumns: times, source, destination, template, then categories,
		/// and template categories only in category display. A null source, destination or template
		/// gives an empty cell so later cells keep their column.
		/// </summary>
		private void UpdateAFTransfer(ListViewItem item, AFTransfer transfer)
		{
			if (item == null || !AFValid(transfer))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = transfer.Name;
				item.Tag = transfer;
				item.ImageKey = GetStateImageKey(transfer);

				if (ShowNameOnly == false)
				{
					if (UseCategoryDisplay == false)
					{
						// SubItems.Add returns the new cell, so its Tag is set inline to the
						// AFTime next to the localized text.
						item.SubItems.Add(AFHelper.GetLocalTimeString(transfer.StartTime)).Tag = transfer.StartTime;
						item.SubItems.Add(AFHelper.GetLocalTimeString(transfer.EndTime)).Tag = transfer.EndTime;
					}

					if (UseCategoryDisplay == false)
					{
						if (transfer.Source != null)
						{
							item.SubItems.Add(transfer.Source.Name);
						}
						else
						{
							item.SubItems.Add(String.Empty);
						}
					}

					if (UseCategoryDisplay == false)
					{
						if (transfer.Destination != null)
						{
							item.SubItems.Add(transfer.Destination.Name);
						}
						else
						{
							item.SubItems.Add(String.Empty);
						}
					}

					if (UseCategoryDisplay == false)
					{
						if (transfer.Template != null)
						{
							item.SubItems.Add(transfer.Template.Name);
						}
						else
						{
							item.SubItems.Add(String.Empty);
						}
					}
					// Categories are added in both modes, which is why the Categories column is
					// added outside the UseCategoryDisplay test.
					string temp = CategoriesListDlg.GetCategoriesString(transfer);
					item.SubItems.Add(temp);

					if (UseCategoryDisplay == true)
					{
						temp = System.String.Empty;
						if (transfer.Template != null)
							temp = CategoriesListDlg.GetCategoriesString(transfer.Template);
						item.SubItems.Add(temp);
					}
				}
			}
			catch (Exception e)
			{
				if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				item.Text = "<" + e.Message + ">";
			}
		}

		private ListViewItem AddAFTransfer(AFTransfer transfer)
		{
			if (transfer == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(transfer.Name);
			UpdateAFTransfer(item, transfer);
			AddObjectEvent(transfer);
			return item;
		}

		private void DisplayAFTransfers(AFNamedCollectionList<AFTransfer> transfers)
		{
			AddTransferColumns();

			if (transfers == null)
				return;

			// The owning object becomes the parent but is not hooked here; each transfer is hooked
			// one by one in AddAFTransfer.
			CollectionParent = AFHelper.GetOwningObject(transfers);

			foreach (AFTransfer transfer in transfers)
			{
				if (AFValid(transfer))
					AddAFTransfer(transfer);
			}
		}
		#endregion

		#region ProcessEventFrame - AFEventFrame
		/// <summary>
		/// Same scheme as AddTransferColumns, without Source and Destination: Name, Start, End,
		/// Template and Categories, or Name, Categories and Template categories in category
		/// display.
		/// </summary>
		private void AddEventFrameColumns()
		{

			int max = 7;
			if (UseCategoryDisplay)
			{
				max = 3;
			}
			int width = GetColumnWidth(max);

			Columns.Clear();

			AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Name, width);
			if (ShowNameOnly == false)
			{
				if (UseCategoryDisplay == false)
				{
					int colnumTimeStart = AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_StartTime, width);
					TagSortColumns.Add(colnumTimeStart);
					int colnumTimeEnd = AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_EndTime, width);
					TagSortColumns.Add(colnumTimeEnd);
					AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Template, width);
				}
				AddColumn(OSIsoft.AF.UI.Properties.Resources.MENU_Categories, width);

				if (UseCategoryDisplay == true)
					AddColumn(OSIsoft.AF.UI.Properties.Resources.TITLE_BulkCategoriesTemplateCatgories, width);
			}
		}

		/// <summary>
		/// Identities get a stateless image key. For other objects a base is chosen: an element's
		/// template, or for an attribute its template's element template, else its owning element.
		/// The base is used only in category display and when it is non-null. A null input or any
		/// exception yields an empty key.
		/// </summary>
		internal String GetTheStateImageKey(object inObj)
		{
			String retval = System.String.Empty;
			try
			{
				if (inObj is AFIdentity)
				{
					retval = AFImageList.GetStatelessImageKey((ImageList)AFImageList.ImageListAFObject20, inObj);
				}
				else if (inObj != null)
				{
					Object _baseType = null;
					if (inObj is AFBaseElement)
					{
						AFBaseElement el = (AFBaseElement)inObj;
						_baseType = el.Template;
					}
					else if (inObj is AFAttribute)
					{
						AFAttribute attr = (AFAttribute)inObj;
						if (attr.Template != null)
							_baseType = attr.Template.ElementTemplate;
						else
							_baseType = attr.Element;
					}
					if ((!UseCategoryDisplay) || (_baseType == null))
						retval = AFImageList.GetStateImageKey((ImageList)AFImageList.ImageListAFObject20, inObj);
					else
						retval = AFImageList.GetStateImageKey((ImageList)AFImageList.ImageListAFObject20, inObj, _baseType, 0, true);
				}
			}
			catch (Exception)
			{
			}
			return retval;
		}

		/// <summary>
		/// Protected entry point; all Update methods in this file get their image keys through it.
		/// </summary>
		protected String GetStateImageKey(object inObj)
		{
			return GetTheStateImageKey(inObj);
		}

		/// <summary>
		/// Returns an empty key for a null object or when the image lookup throws.
		/// </summary>
		protected String GetStateImageKeyForParentList(object inObj, object inChild)
		{
			String retval = System.String.Empty;
			try
			{
				if (inObj != null)
				{
					retval = AFImageList.GetStateImageKeyForParentList((ImageList)AFImageList.ImageListAFObject20, inObj, inChild);
				}
			}
			catch (Exception)
			{
			}
			return retval;
		}

		/// <summary>
		/// Cells follow AddEventFrameColumns: start and end times with AFTime tags, template name
		/// or empty, then categories. In category display the cells are categories and then
		/// template categories.
		/// </summary>
		private void UpdateAFEventFrame(ListViewItem item, AFEventFrame eventFrame)
		{
			if (item == null || !AFValid(eventFrame))
			{
				return;
			}

			try
			{
				item.SubItems.Clear();
				item.Text = eventFrame.Name;
				item.Tag = eventFrame;
				item.ImageKey = GetStateImageKey(eventFrame);

				if (ShowNameOnly == false)
				{
					if (UseCategoryDisplay == false)
					{
						// The raw AFTime goes in each cell's Tag, matching the columns registered
						// in TagSortColumns.
						item.SubItems.Add(AFHelper.GetLocalTimeString(eventFrame.StartTime)).Tag = eventFrame.StartTime;
						item.SubItems.Add(AFHelper.GetLocalTimeString(eventFrame.EndTime)).Tag = eventFrame.EndTime;

						if (eventFrame.Template != null)
						{
							item.SubItems.Add(eventFrame.Template.Name);
						}
						else
						{
							item.SubItems.Add(String.Empty);
						}
					}
					string temp = CategoriesListDlg.GetCategoriesString(eventFrame);
					item.SubItems.Add(temp);
					if (UseCategoryDisplay == true)
					{
						temp = System.String.Empty;
						if (eventFrame.Template != null)
							temp = CategoriesListDlg.GetCategoriesString(eventFrame.Template);
						item.SubItems.Add(temp);
					}

				}
			}
			catch (Exception e)
			{
				if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				item.Text = "<" + e.Message + ">";
			}
		}

		private ListViewItem AddAFEventFrame(AFEventFrame eventFrame)
		{
			if (eventFrame == null)
			{
				return null;
			}

			ListViewItem item = AddToItemsCollection(eventFrame.Name);
			UpdateAFEventFrame(item, eventFrame);
			AddObjectEvent(eventFrame);
			return item;
		}

		private void DisplayAFEventFrames(AFNamedCollectionList<AFEventFrame> eventFrames)
		{
			AddEventFrameColumns();

			if (eventFrames == null)
				return;

			// As with transfers, the owning object is recorded as the parent but not hooked for
			// events; AddAFEventFrame hooks each event frame instead.
			CollectionParent = AFHelper.GetOwningObject(eventFrames);

			foreach (AFEventFrame eventFrame in eventFrames)
			{
				if (AFValid(eventFrame))
					AddAFEventFrame(eventFrame);
			}
		}
		#endregion

		#endregion
	}
}
