using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using AFPlugInAssets.Properties;

namespace AFPlugInAssets
{
	/// <summary>
	/// Navigator for the database's element hierarchy: the browser shows the database's elements and,
	/// beside them, the element searches (persisted per database); the simple, advanced and attribute
	/// searches add their results under those searches.
	/// </summary>
	[AFDisplaysType("OSIsoft.AF.Asset.AFElement;OSIsoft.AF.Asset.AFAttribute;OSIsoft.AF.Asset.AFElements;OSIsoft.AF.Asset.AFAttributes")]
	internal class ElementNavigatorPlugIn : BaseNavigatorPlugIn
	{
		#region Constructors

		public ElementNavigatorPlugIn(AFExplorerPlugIn parent)
			: base(parent, @"Elements", Resources.TITLE_Elements, Resources.IMAGE_asset, NavigationMergeIndexElements)
		{
			SearchIdentity = AFIdentity.Element;
		}

		#endregion

		#region Load

		/// <summary>
		/// Roots the browser at the database (its elements) and adds the element searches beside it;
		/// runs once per database change.
		/// </summary>
		protected override void Load()
		{
			if (!resetDatabase)
				return;
			try
			{
				HostPlugIn.ParentForm.Cursor = Cursors.WaitCursor;
				resetDatabase = false;

				DesignerForm.AFViewer.AFSetObject(null, null, null, null);
				if (Database != null)
				{
					readOnly = (Database.Security == null) || (!Database.Security.CanWrite);
					DesignerForm.ReadOnly = readOnly;

					DesignerForm.AFBrowser.SetAFRoot(Database, null, null);
					if (DesignerForm.AFBrowser.Nodes.Count > 0)
						DesignerForm.AFBrowser.Nodes[0].Expand();

					try
					{
						elementSearches = new AFElementSearches(Resources.TITLE_ElementSearches, Database);
						elementSearches.LoadPersistedSearches(Database);
						UserSettings.AddSearchCollectionName(Resources.TITLE_ElementSearches, AFIdentity.Element);
						// Expanded (loaded) now, as the event frame searches are: loading later would replace the node
						// of a search added to it.
						TreeNode searchesNode = DesignerForm.AFBrowser.Create(null, elementSearches);
						if (searchesNode != null)
							searchesNode.Expand();
					}
					catch (Exception)
					{
						// The elements show even where the searches cannot be kept.
					}
				}
				else
				{
					DesignerForm.AFBrowser.SetAFRoot(null, null, null);
				}
			}
			catch (Exception ex)
			{
				resetDatabase = true;
				MessageBox.Show(ex.Message, Resources.TITLE_Elements);
			}
			finally
			{
				HostPlugIn.ParentForm.Cursor = Cursors.Default;
			}
		}

		#endregion

		#region Designer Form

		/// <summary>
		/// The shared assets form, created on first use with the entries that do not concern elements removed.
		/// </summary>
		protected override AssetsDesignerForm DesignerForm
		{
			get
			{
				if (designerForm == null)
				{
					designerForm = new AssetsDesignerForm(this);
					designerForm.AFBrowser.ShowElements = true;
					// The library's collections belong to the Library navigator.
					AFTreeView tree = designerForm.AFBrowser;
					tree.ShowElementTemplates = tree.ShowAnalysisTemplates = tree.ShowCaseTemplates = tree.ShowEventFrameTemplates = false;
					tree.ShowModelTemplates = tree.ShowNotificationTemplates = tree.ShowTransferTemplates = false;
					tree.ShowCategories = tree.ShowEnumerations = tree.ShowReferenceTypes = tree.ShowTables = false;

					MenuStrip strip = designerForm.Controls["menuStrip1"] as MenuStrip;
					if (strip != null)
					{
						ToolStripMenuItem fileItem = strip.Items["fileToolStripMenuItem"] as ToolStripMenuItem;
						if (fileItem != null)
						{
							fileItem.DropDownItems.RemoveByKey("menuItemNewModel");
							fileItem.DropDownItems.RemoveByKey("menuItemNewCategory");
							fileItem.DropDownItems.RemoveByKey("menuItemNewElementTemplate");
							fileItem.DropDownItems.RemoveByKey("menuItemNewEnumerationSet");
							fileItem.DropDownItems.RemoveByKey("menuItemNewReferenceType");
							fileItem.DropDownItems.RemoveByKey("menuItemNewTable");
							fileItem.DropDownItems.RemoveByKey("menuItemNewTableConnection");
							fileItem.DropDownItems.RemoveByKey("menuItemNewTransfer");
							fileItem.DropDownItems.RemoveByKey("menuItemNewEventFrame");
						}

						ToolStripMenuItem searchItem = strip.Items["searchToolStripMenuItem"] as ToolStripMenuItem;
						if (searchItem != null)
						{
							searchItem.DropDownItems.RemoveByKey("menuItemEventFrameSearch");
							searchItem.DropDownItems.RemoveByKey("menuItemTransferSearch");
							searchItem.DropDownItems.RemoveByKey("menuItemEventFrameAttributeSearch");
							searchItem.DropDownItems.RemoveByKey("menuItemTransferAttributeSearch");
							searchItem.Visible = searchItem.DropDownItems.Count > 0;
						}
					}

					ToolStrip toolstrip = designerForm.Controls["toolStrip1"] as ToolStrip;
					if (toolstrip != null)
					{
						toolstrip.Items.RemoveByKey("btnNewLibrary");
						toolstrip.Items.RemoveByKey("btnNewTransfer");
						toolstrip.Items.RemoveByKey("btnNewEventFrame");
					}
				}
				return designerForm;
			}
		}

		#endregion

		#region Searches

		/// <summary>
		/// Finds the elements whose field matches the text (under the selected element when the browser
		/// is rooted at one) and shows them as a new search under the element searches.
		/// </summary>
		public void ElementTextSearch(string simpleQueryString, SearchOptions searchOptions)
		{
			if (Database == null || searchOptions == null)
				return;

			AFElementSearch newSearch = new AFElementSearch(Database, true);
			AFElementCriteria criteria = new AFElementCriteria(Database, searchOptions.IncludeChildren);
			criteria.NameFilter = searchOptions.ApplySearchOption(simpleQueryString);
			criteria.TextSearchField = searchOptions.AFSearchField;
			newSearch.AFElementCriteria = criteria;
			newSearch.SetSearchResults(AFElement.FindElements(Database, null, searchOptions.ApplySearchOption(simpleQueryString),
				searchOptions.AFSearchField, searchOptions.IncludeChildren, AFSortField.Name, AFSortOrder.Ascending, searchOptions.MaxCount), true);

			if (newSearch.SearchResults == null || newSearch.SearchResults.Count <= 0)
			{
				MessageBox.Show(Resources.MSG_NoElementsFound, Resources.TITLE_FindElements);
				return;
			}
			AddSearch(newSearch, Resources.LABEL_QuickElementSearchResults);
		}

		/// <summary>Opens the element search dialog and shows the elements found as a new search.</summary>
		public void AdvancedSearch()
		{
			if (Database == null)
				return;

			AFNamedCollectionList<AFElement> elements;
			AFElementCriteria criteria = elementCriteria;
			if (AFOperations.FindElements(HostPlugIn.ParentForm, Database, ref criteria, criteria != null, true, false, true, out elements,
				false, false, null, null, false, true, false) != DialogResult.OK || elements == null)
				return;

			elementCriteria = criteria;
			AFElementSearch newSearch = new AFElementSearch(Database, true);
			if (criteria != null)
				newSearch.AFElementCriteria = criteria;
			newSearch.SetSearchResults(elements, true);
			AddSearch(newSearch, Resources.LABEL_ElementSearchResults);
		}

		/// <summary>Opens the attribute search dialog for element attributes and shows what it finds as a new search.</summary>
		public void GetElementAttributeResults()
		{
			if (Database == null)
				return;

			AFAttributeCriteria criteria = new AFAttributeCriteria(Database);
			criteria.ElementCriteria = new AFElementCriteria(Database, true);
			AFNamedCollectionList<AFAttribute> found = null;
			using (AttributeSearchDialog dialog = new AttributeSearchDialog(false))
			{
				dialog.EnablePISystem = false;
				dialog.EnableDatabase = false;
				dialog.Database = Database;
				dialog.AFAttributeCriteria = criteria;
				dialog.MultiSelect = true;
				if (dialog.ShowDialog(HostPlugIn.ParentForm) != DialogResult.OK)
					return;
				found = new AFNamedCollectionList<AFAttribute>(AFIdentity.Attribute, dialog.Database);
				if (dialog.Attributes != null)
				{
					foreach (AFAttribute attribute in dialog.Attributes)
					{
						if (AFHelper.AFValid(attribute))
							found.Add(attribute);
					}
				}
				criteria = dialog.AFAttributeCriteria ?? criteria;
			}

			AFAttributeSearch newSearch = new AFAttributeSearch(Database, true);
			newSearch.QualifiedIdentity = AFIdentity.Element;
			newSearch.BaseSearchCriteria = criteria;
			newSearch.SetSearchResults(found, true);
			AddSearch(newSearch, Resources.LABEL_ElementAttributeSearchResults);
		}

		/// <summary>Names the search after its kind, numbered among the element searches, and selects its node.</summary>
		private void AddSearch(AFSearchBase newSearch, string name)
		{
			newSearch.Name = name;
			newSearch.Text = name;

			AFTreeNode searchesNode = null;
			foreach (TreeNode node in DesignerForm.AFBrowser.Nodes)
			{
				AFTreeNode treeNode = node as AFTreeNode;
				if (treeNode != null && treeNode.AFObject == elementSearches)
				{
					searchesNode = treeNode;
					break;
				}
			}
			if (searchesNode != null && elementSearches != null)
			{
				newSearch.Name = string.Format(Resources.FMT_SearchName, name, FindNextSearchTextNumber(searchesNode, name));
				if (!newSearch.UseNameForText)
					newSearch.Text = newSearch.Name;
				elementSearches.Add(newSearch, false);
			}

			TreeNode t = DesignerForm.AFBrowser.Create(searchesNode, newSearch);
			if (t != null)
			{
				DesignerForm.AFBrowser.SelectedNode = t;
				t.Expand();
			}
		}

		/// <summary>
		/// The number for the next search named <paramref name="beginningText"/> under the node: one more
		/// than the highest number that follows that text among its children's texts (1 when there is none).
		/// </summary>
		internal static int FindNextSearchTextNumber(AFTreeNode treeNode, string beginningText)
		{
			int next = 1;
			if (treeNode == null || string.IsNullOrEmpty(beginningText))
				return next;
			foreach (TreeNode node in treeNode.Nodes)
			{
				int number;
				if (node != null && node.Text.StartsWith(beginningText, StringComparison.CurrentCulture)
					&& int.TryParse(node.Text.Substring(beginningText.Length).Trim(), out number) && number >= next)
				{
					next = number + 1;
				}
			}
			return next;
		}

		#endregion

		#region Base Members

		public override AFDatabase Database
		{
			set
			{
				base.Database = value;
				if (IsActive)
					Load();
			}
		}

		public override void OnSelected(object sender, EventArgs e)
		{
			base.OnSelected(sender, e);
			if (IsActive)
			{
				Load();

				// The template palette offers element templates (not transfer ones) here.
				AssetsExplorerPlugIn host = HostPlugIn as AssetsExplorerPlugIn;
				if (host != null && host.ElementTemplatePalette != null)
					host.ElementTemplatePalette.ShowTransfersOnly = false;
			}
		}

		#endregion

		#region Private Variables

		private AFElementSearches elementSearches;
		private static AFElementCriteria elementCriteria;

		#endregion
	}
}
