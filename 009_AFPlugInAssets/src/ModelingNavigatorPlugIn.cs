/*
 * Lets the user browse the models of the current AF database in a designer form, with menu entries
 * and toolbar buttons for other object kinds taken out. Load queries the models and marks the form
 * read-only when the database gives no write access. It then roots the browser at the result. Load
 * only works while the resetDatabase flag is set: it clears that flag, and sets it again on
 * failure. The Database setter and OnSelected call Load while the navigator is active, and the
 * Models getter calls it when a reset is pending. ModelTextSearch runs a filtered query and adds
 * the matches to the browser as a new node.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using AFPlugInAssets.Properties;

namespace AFPlugInAssets
{
	internal class ModelingNavigatorPlugIn : BaseNavigatorPlugIn
	{
		#region Constructors

		public ModelingNavigatorPlugIn(AFExplorerPlugIn parent)
			: base(parent, @"Modeling", Resources.TITLE_Modeling, Resources.IMAGE_model, 150)
		{
			SearchIdentity = AFIdentity.Model;
		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// Loads first when a reset is pending. If that load fails, or the database is null, the
		/// getter returns the last loaded collection, or null if nothing has been loaded yet.
		/// </summary>
		internal AFNamedCollection<AFModel> Models
		{
			get
			{
				if (resetDatabase)
					Load();

				return models;
			}
		}

		#endregion

		#region Protected Methods
		/// <summary>
		/// Loads this instance.
		/// </summary>
		protected override void Load()
		{
			// Runs only once per reset; the flag is cleared before querying and set again if
			// loading fails, so a failed query is retried on the next load.
			if (resetDatabase)
			{
				try
				{
					// The finally block restores the default cursor, so the wait cursor is cleared
					// even when the query throws.
					HostPlugIn.ParentForm.Cursor = Cursors.WaitCursor;

					//Reset temp variables
					resetDatabase = false;

					if (Database != null)
					{
						// A database without a security object counts as read-only, and the
						// designer form takes the same setting.
						readOnly = (Database.Security == null) || (!Database.Security.CanWrite);
						DesignerForm.ReadOnly = readOnly;

						// Queries by Name with an empty string and no starting element. Results
						// are sorted by name, ascending, and capped at
						// UserSettings.MaximumQueryCount.
						models = AFModel.FindModels(Database, null, "", AFSearchField.Name, false, AFSortField.Name, AFSortOrder.Ascending, UserSettings.MaximumQueryCount);

						// Clears the viewer before re-rooting the browser, so nothing from the
						// previous database stays displayed.
						DesignerForm.AFViewer.AFSetObject(null, null, null, null);
						DesignerForm.AFBrowser.SetAFRoot(models, null, null);
					}
					else
					{
						// With no database, the browser and the viewer are both emptied, but
						// models keeps its previous value.
						DesignerForm.AFBrowser.SetAFRoot(null, null, null);
						DesignerForm.AFViewer.AFSetObject(null, null, null, null);
					}


				}
				catch (System.Exception ex)
				{
					// Sets the reset flag again so the next Load, including one through Models,
					// retries the query. The error is shown in a message box instead of being
					// thrown.
					resetDatabase = true;
					MessageBox.Show(ex.Message, Resources.TITLE_Modeling);
				}
				finally
				{
					HostPlugIn.ParentForm.Cursor = Cursors.Default;
				}
			}
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// Gets the designer form.
		/// </summary>
		/// <value>The designer form.</value>
		protected override AssetsDesignerForm DesignerForm
		{
			get
			{
				// The form is built once and cached, and its menus and toolbar are trimmed only at
				// that moment.
				if (designerForm == null)
				{
					designerForm = new AssetsDesignerForm(this);
					designerForm.AFBrowser.ShowLayers = true;

					//Remove the items from the File menu that do not fit with the palette function
					MenuStrip strip = designerForm.Controls["menuStrip1"] as MenuStrip;

					if (strip != null)
					{
						ToolStripMenuItem ts = strip.Items["fileToolStripMenuItem"] as ToolStripMenuItem;

						if (ts != null)
						{
							// RemoveByKey does nothing when a key is absent, so a menu item that
							// does not exist causes no error.
							ts.DropDownItems.RemoveByKey("menuItemNewCategory");
							ts.DropDownItems.RemoveByKey("menuItemNewElementTemplate");
							ts.DropDownItems.RemoveByKey("menuItemNewEnumerationSet");
							ts.DropDownItems.RemoveByKey("menuItemNewReferenceType");
							ts.DropDownItems.RemoveByKey("menuItemNewTable");
							ts.DropDownItems.RemoveByKey("menuItemNewTableConnection");
							ts.DropDownItems.RemoveByKey("menuItemNewTransfer");
							ts.DropDownItems.RemoveByKey("menuItemNewEventFrame");
						}

						ToolStripMenuItem searchItem = strip.Items["searchToolStripMenuItem"] as ToolStripMenuItem;

						if (searchItem != null)
						{
							searchItem.DropDownItems.RemoveByKey("menuItemSearchElements");
							searchItem.DropDownItems.RemoveByKey("menuItemSearchCategories");
							searchItem.DropDownItems.RemoveByKey("menuItemSearchElementTemplates");
							searchItem.DropDownItems.RemoveByKey("menuItemSearchEnumerations");
							searchItem.DropDownItems.RemoveByKey("menuItemSearchTables");
							searchItem.DropDownItems.RemoveByKey("menuItemSearchTableConnections");
							searchItem.DropDownItems.RemoveByKey("menuItemSearchTransfers");
							searchItem.DropDownItems.RemoveByKey("menuItemSearchEventFrames");
							searchItem.DropDownItems.RemoveByKey("menuItemSearchAdvancedSeparator");
							searchItem.DropDownItems.RemoveByKey("menuItemEventFrameAttributeSearch");
							searchItem.DropDownItems.RemoveByKey("menuItemTransferAttributeSearch");
							searchItem.DropDownItems.RemoveByKey("menuItemEventFrameSearch");
							searchItem.DropDownItems.RemoveByKey("menuItemTransferSearch");
							searchItem.DropDownItems.RemoveByKey("menuItemTagSearch");
							searchItem.DropDownItems.RemoveByKey("menuItemSearchAnalysisTemplates");
							searchItem.DropDownItems.RemoveByKey("menuItemElementSearch");
							// Hides the Search menu once every entry in it has been removed,
							// instead of leaving an empty drop-down.
							searchItem.Visible = searchItem.DropDownItems.Count > 0;
						}
					}
					//Remove the buttons from the toolstrip that do not fit with the palette function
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

		#region Public methods

		/// <summary>
		/// Searches under the browser's current root when that root is an AFElement. Otherwise the
		/// as-cast yields null, and the search starts from the database itself. The query text
		/// passes through searchOptions.ApplySearchOption, and the field, child option and count
		/// all come from searchOptions. Nothing happens when no database is set.
		/// </summary>
		public void ModelTextSearch(string simpleQueryString, SearchOptions searchOptions)
		{
			if (Database != null)
			{
				AFElement element = DesignerForm.AFBrowser.AFRoot as AFElement;
				AFSearchResult searchResultsContainer = new AFSearchResult(this.Database, true);
				searchResultsContainer.SearchResults = AFModel.FindModels(this.Database, (AFElement)element, searchOptions.ApplySearchOption(simpleQueryString), searchOptions.AFSearchField, searchOptions.IncludeChildren, AFSortField.Name, AFSortOrder.Ascending, searchOptions.MaxCount);

				// A null or empty result only shows a message box; no browser node is added.
				if ((searchResultsContainer.SearchResults == null) || (searchResultsContainer.SearchResults.Count <= 0))
				{
					MessageBox.Show(Resources.MSG_NoModelsFound, Resources.TITLE_FindModels);
					return;
				}

				searchResultsContainer.Text = Resources.LABEL_QuickModelSearchResults;
				// The results container becomes a new browser node, which is selected and expanded
				// when Create returns one.
				TreeNode node = DesignerForm.AFBrowser.Create(null, (object)searchResultsContainer);
				if (node != null)
				{
					DesignerForm.AFBrowser.SelectedNode = node;
					node.Expand();
				}
			}
		}

		#endregion

		#region Base Members

		/// <summary>
		/// Gets or sets the state of the current.
		/// </summary>
		/// <value>The current state.</value>
		public override AFHistoryItem AFCurrentState
		{
			get
			{
				// Reading goes through DesignerForm, which builds the form if needed. Setting
				// updates both the base and the form so they hold the same state.
				return DesignerForm.AFCurrentState;
			}
			set
			{
				base.AFCurrentState = value;
				DesignerForm.AFCurrentState = value;
			}
		}

		/// <summary>
		/// Gets or sets the database.
		/// </summary>
		/// <value>The database.</value>
		public override AFDatabase Database
		{
			set
			{
				// The base setter runs first. Load is called only while the navigator is active,
				// and it does nothing unless a reset is pending.
				base.Database = value;

				if (IsActive)
				{
					Load();
				}
			}
		}

		/// <summary>
		/// Called when [selected].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		public override void OnSelected(System.Object sender, System.EventArgs e)
		{
			// The base handler runs before Load, the reverse of the palettes, which refresh before
			// calling their base.
			base.OnSelected(sender, e);

			if (this.IsActive)
			{
				Load();
			}
		}

		/// <summary>
		/// Shows the help.
		/// </summary>
		/// <returns></returns>
		public override bool ShowHelp()
		{
			return designerForm.ShowHelp();
		}

		#endregion

		#region Private Variables

		/// <summary>
		/// Last loaded models. Only a FindModels call that returns, made with a non-null database,
		/// replaces this value.
		/// </summary>
		private AFNamedCollection<AFModel> models;

		#endregion
	}
}
