/*
 * Runs an AF Explorer navigator that shows a database's library (categories, element templates,
 * enumeration sets, reference types, tables and table connections) instead of its elements. The
 * DesignerForm property builds the assets designer form on first use, removes the element, model,
 * transfer and event-frame menu and toolbar entries, and restores the tree organizations saved by
 * SaveState when the plug-in closed. Load only does work while resetDatabase is set; it points the
 * browser at the current Database and expands the template collections, and it runs when Database
 * is set or the plug-in is selected while active. Each browser selection picks which library type
 * the quick-search box targets. The text search methods run a name-sorted find and add the hits as
 * a new selected tree node.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;

namespace AFPlugInAssets
{
   /// <summary>
   /// The attribute takes one string of fully qualified AF type names separated by semicolons,
   /// naming the library object types associated with this navigator.
   /// </summary>
   [AFDisplaysType("OSIsoft.AF.Analysis.AFAnalysisTemplate;OSIsoft.AF.Asset.AFCategory;OSIsoft.AF.Asset.AFElementTemplate;OSIsoft.AF.Asset.AFEnumerationSet;OSIsoft.AF.Asset.AFEnumerationValue;OSIsoft.AF.Asset.AFReferenceType;OSIsoft.AF.Asset.AFTable;OSIsoft.AF.Asset.AFTableConnection;OSIsoft.AF.Asset.AFAttributeTemplate;OSIsoft.AF.Notification.AFNotificationTemplate;OSIsoft.AF.AFDatabase;OSIsoft.AF.AFCategories;OSIsoft.AF.UI.AFTemplateType;OSIsoft.AF.Asset.AFElementTemplates")]
   class LibraryNavigatorPlugIn : BaseNavigatorPlugIn
   {

      /// <summary>
      /// Holds the Database captured by the last Load that had one; Load sets it as the browser
      /// root.
      /// </summary>
      private AFDatabase libraryDatabase;

      /// <summary>
      /// "Library" is passed to the base as this navigator's key, together with its title, image
      /// and the value 300.
      /// </summary>
      public LibraryNavigatorPlugIn(AFExplorerPlugIn parent)
         : base(parent, "Library", AFPlugInAssets.Properties.Resources.TITLE_Library, AFPlugInAssets.Properties.Resources.IMAGE_library, 300)
      {
         // Element templates are the starting search target, the same target the default case in
         // BrowserAfterSelectCalled falls back to.
         SearchIdentity = AFIdentity.ElementTemplate;
         // ARGB with alpha 255, so the header green is fully opaque.
         base.HeaderColor = System.Drawing.Color.FromArgb(255, 102, 204, 102);
      }

      /// <summary>
      /// Restores eleven tree organization choices from the "\\AFExplorer" user settings key. Each
      /// read uses the browser's current value as its default, so a missing entry leaves that
      /// setting unchanged.
      /// </summary>
      private void LoadState()
      {
         // Enum.Parse throws on stored text that is not an AFTreeOrganization name. The empty
         // catch then stops the remaining reads: settings assigned before the bad entry keep their
         // stored values, and later ones keep the current values.
         try
         {
            string nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "AnalysisOrganization", DesignerForm.AFBrowser.AnalysisOrganization.ToString());
            // Parsing ignores case, so stored text such as "alphabetic" and "Alphabetic" gives the
            // same value.
            DesignerForm.AFBrowser.AnalysisOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);

            nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "AnalysisTemplateOrganization", DesignerForm.AFBrowser.AnalysisTemplateOrganization.ToString());
            DesignerForm.AFBrowser.AnalysisTemplateOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);

            nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "CaseTemplateOrganization", DesignerForm.AFBrowser.CaseTemplateOrganization.ToString());
            DesignerForm.AFBrowser.CaseTemplateOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);
            
            nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "ElementTemplateOrganization", DesignerForm.AFBrowser.ElementTemplateOrganization.ToString());
            DesignerForm.AFBrowser.ElementTemplateOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);

            nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "EventFrameTemplateOrganization", DesignerForm.AFBrowser.EventFrameTemplateOrganization.ToString());
            DesignerForm.AFBrowser.EventFrameTemplateOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);

            nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "ModelTemplateOrganization", DesignerForm.AFBrowser.ModelTemplateOrganization.ToString());
            DesignerForm.AFBrowser.ModelTemplateOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);

            nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "NotificationTemplateOrganization", DesignerForm.AFBrowser.NotificationTemplateOrganization.ToString());
            DesignerForm.AFBrowser.NotificationTemplateOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);

            nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "ReferenceTypeOrganization", DesignerForm.AFBrowser.ReferenceTypeOrganization.ToString());
            DesignerForm.AFBrowser.ReferenceTypeOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);

            nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "TableOrganization", DesignerForm.AFBrowser.TableOrganization.ToString());
            DesignerForm.AFBrowser.TableOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);

            nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "TableConnectionOrganization", DesignerForm.AFBrowser.TableConnectionOrganization.ToString());
            DesignerForm.AFBrowser.TableConnectionOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);

            nodeOrganization = UserSettings.GetRegistryString("\\AFExplorer", "TransferTemplateOrganization", DesignerForm.AFBrowser.TransferTemplateOrganization.ToString());
            DesignerForm.AFBrowser.TransferTemplateOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), nodeOrganization, true);            
         }
         catch { }
      }

      /// <summary>
      /// Writes the same eleven settings under the same value names LoadState reads. A name changed
      /// in only one of the two methods would stop that setting from being restored.
      /// </summary>
      private void SaveState()
      {
         // The first failing write silently skips all writes after it.
         try
         {
            UserSettings.SaveRegistryString("\\AFExplorer", "AnalysisOrganization", DesignerForm.AFBrowser.AnalysisOrganization.ToString());
            UserSettings.SaveRegistryString("\\AFExplorer", "AnalysisTemplateOrganization", DesignerForm.AFBrowser.AnalysisTemplateOrganization.ToString());
            UserSettings.SaveRegistryString("\\AFExplorer", "CaseTemplateOrganization", DesignerForm.AFBrowser.CaseTemplateOrganization.ToString());
            UserSettings.SaveRegistryString("\\AFExplorer", "ElementTemplateOrganization", DesignerForm.AFBrowser.ElementTemplateOrganization.ToString());
            UserSettings.SaveRegistryString("\\AFExplorer", "EventFrameTemplateOrganization", DesignerForm.AFBrowser.EventFrameTemplateOrganization.ToString());
            UserSettings.SaveRegistryString("\\AFExplorer", "ModelTemplateOrganization", DesignerForm.AFBrowser.ModelTemplateOrganization.ToString());
            UserSettings.SaveRegistryString("\\AFExplorer", "NotificationTemplateOrganization", DesignerForm.AFBrowser.NotificationTemplateOrganization.ToString());
            UserSettings.SaveRegistryString("\\AFExplorer", "ReferenceTypeOrganization", DesignerForm.AFBrowser.ReferenceTypeOrganization.ToString());
            UserSettings.SaveRegistryString("\\AFExplorer", "TableOrganization", DesignerForm.AFBrowser.TableOrganization.ToString());
            UserSettings.SaveRegistryString("\\AFExplorer", "TableConnectionOrganization", DesignerForm.AFBrowser.TableConnectionOrganization.ToString());
            UserSettings.SaveRegistryString("\\AFExplorer", "TransferTemplateOrganization", DesignerForm.AFBrowser.TransferTemplateOrganization.ToString());
         }
         catch { }
      }

      /// <summary>
      /// Set once the DisplayPalette handler has been attached, so repeated Loads do not subscribe
      /// it again and fire it several times per event.
      /// </summary>
      bool _armedViewerEvents = false;
      protected bool ArmedViewerEvents
      {
         get { return _armedViewerEvents; }
         set { _armedViewerEvents = value; }
      }

      /// <summary>
      /// The handler needs both the form and its viewer, so the method returns early without
      /// setting the flag when either is missing. That lets a later Load try again.
      /// </summary>
      private void ArmTheViewerEvents()
      {
         if (DesignerForm == null) return;
         if (DesignerForm.AFViewer == null) return;
         if (ArmedViewerEvents) return;
         ArmedViewerEvents = true;

         DesignerForm.AFViewer.DisplayPalette += new AFPropertyPage.DisplayPaletteEventHandler(AFViewer_DisplayPalette);
      }

      /// <summary>
      /// Reacts to the viewer asking for a palette. A named palette is looked up on the host and
      /// activated, and it is also shown first when ForceVisible is set. An empty name with
      /// ForceVisible hides the host palette, and an empty name without it does nothing.
      /// </summary>
      void AFViewer_DisplayPalette(object sender, DisplayPaletteEventArgs e)
      {
         if (DesignerForm == null) return;
         if (DesignerForm.AFViewer == null) return;

         // Any exception from palette lookup or display is swallowed, so a palette problem never
         // breaks the viewer event.
         try
         {
            string paletteName = e.DesiredPaletteName;
            if (!String.IsNullOrEmpty(paletteName))
            {
               AFPalettePlugIn palettePlugIn = base.HostPlugIn.GetPalettePlugIn(paletteName);
               if (palettePlugIn != null)
               {
                  if (e.ForceVisible)
                  {
                     palettePlugIn.ShowPalette(true);
                  }
                  palettePlugIn.Activate();
               }
            }
            else if (e.ForceVisible)
            {
               base.HostPlugIn.ShowPalette(false);
            }
         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Rebinds the designer form to the current Database, but only while resetDatabase is set;
      /// otherwise it changes nothing.
      /// </summary>
      protected override void Load()
      {
         if (this.resetDatabase)
         {
            try
            {
               ArmTheViewerEvents();
               // The wait cursor is restored in the finally block, even when a later step throws.
               // There is no catch, so the exception itself still propagates to the caller.
               base.HostPlugIn.ParentForm.Cursor = Cursors.WaitCursor;

               // The flag is cleared before the rebinding, so the steps below do not run again
               // until resetDatabase is set again, even if one of them throws.
               this.resetDatabase = false;
               if (Database != null)
               {
                  // A database with no Security object, or one the user cannot write, is treated
                  // as read-only, and the designer form follows that flag.
                  readOnly = Database.Security == null || !Database.Security.CanWrite;
                  // The designer form follows the flag computed just above.
                  DesignerForm.ReadOnly = readOnly;

                  libraryDatabase = Database;
                  // The viewer is cleared before the new root is set, so it does not keep showing
                  // an object from the previous database.
                  DesignerForm.AFViewer.AFSetObject(null, null, null, null);
                  DesignerForm.AFBrowser.SetAFRoot(libraryDatabase);
                  // Expand the categories and template collections one level from the root
                  AFTreeView treeView = DesignerForm.AFBrowser;

                  // Expansion happens only when the root has at least two children; for example, a
                  // root with one child stays as the tree built it.
                  if (treeView.Nodes.Count > 0 && treeView.Nodes[0].Nodes.Count > 1)
                  {
                     foreach (AFTreeNode node in treeView.Nodes[0].Nodes)
                     {
                        // Only the categories collection and collections keyed by AFIdentity
                        // holding AFTemplateType entries are expanded; other children of the root
                        // stay collapsed.
                        if (node.AFObject is AFCategoriesCollection)
                        {
                           node.Expand();
                        }
                        else
                           if (node.AFObject is KeyedCollection<AFIdentity, AFTemplateType>)
                           {
                              node.Expand();
                           }    
                     }
                  }
               }
               else
               {
                  // With no database, both browser and viewer are emptied.
                  DesignerForm.AFBrowser.SetAFRoot(null);
                  DesignerForm.AFViewer.AFSetObject(null, null, null, null);
               }
            }
            finally
            {
               base.HostPlugIn.ParentForm.Cursor = Cursors.Default;
            }
         }
      }

      /// <summary>
      /// Builds and configures the form on first access and returns the same instance afterwards.
      /// Reading this property from Load, the search methods or the selection handlers can
      /// therefore create the form.
      /// </summary>
      protected override AssetsDesignerForm DesignerForm
      {
         get
         {
            if (designerForm == null)
            {
               designerForm = new AssetsDesignerForm(this);

               AFTreeView tree = designerForm.AFBrowser;
               // The tree shows library objects only: elements are hidden while categories,
               // element templates, enumerations, reference types and tables are shown.
               tree.ShowElements = false;
               tree.ShowCategories = true;
               tree.ShowElementTemplates = true;
               // This single flag hides both analysis and case templates, and it also hides the
               // analysis template search entry further down.
               bool show = false;
               tree.ShowAnalysisTemplates = show;
               tree.ShowCaseTemplates = show;
               System.Version minimumVersion = new System.Version(1, 1, 0, 0);
               // Notification templates appear only when AFHelper.PianoVersionIsMinimum reports at
               // least version 1.1.0.0.
               tree.ShowNotificationTemplates = AFHelper.PianoVersionIsMinimum(minimumVersion);
               tree.ShowEnumerations = true;
               tree.ShowReferenceTypes = true;
               tree.ShowTables = true;

               

               // Remove the items from the menus that don't apply to a library being shown
               MenuStrip menu = designerForm.Controls["menuStrip1"] as MenuStrip;
               // Menus and items are found by control name, and any that are missing are skipped.
               // RemoveByKey does nothing when no item has that key.
               if (menu != null)
               {
                  ToolStripMenuItem item = menu.Items["fileToolStripMenuItem"] as ToolStripMenuItem;
                  if (item != null)
                  {
                     item.DropDownItems.RemoveByKey("menuItemNewElement");
                     item.DropDownItems.RemoveByKey("menuItemNewModel");
                     item.DropDownItems.RemoveByKey("menuItemNewTransfer");
                     item.DropDownItems.RemoveByKey("menuItemNewEventFrame");
                  }

                  item = menu.Items["searchToolStripMenuItem"] as ToolStripMenuItem;
                  if (item != null)
                  {
                     item.DropDownItems.RemoveByKey("menuItemSearchElements");
                     item.DropDownItems.RemoveByKey("menuItemSearchModels");
                     item.DropDownItems.RemoveByKey("menuItemSearchTransfers");
                     item.DropDownItems.RemoveByKey("menuItemSearchEventFrames");
                     item.DropDownItems.RemoveByKey("menuItemSearchAdvancedSeparator");

                     item.DropDownItems.RemoveByKey("menuItemEventFrameAttributeSearch");
                     item.DropDownItems.RemoveByKey("menuItemTransferAttributeSearch");
                     item.DropDownItems.RemoveByKey("menuItemEventFrameSearch");
                     item.DropDownItems.RemoveByKey("menuItemTransferSearch");
                     item.DropDownItems.RemoveByKey("menuItemTagSearch");
                     item.DropDownItems.RemoveByKey("menuItemElementSearch");

                     item.DropDownItems.RemoveByKey("menuItemElementAttributeSearch");
                     // The analysis template search item is hidden rather than removed, so it
                     // stays in DropDownItems.
                     if (!show)
                     {
                        ToolStripItem item2 = item.DropDownItems["menuItemSearchAnalysisTemplates"];
                        if (item2 != null)
                        {
                           item2.Visible = false;
                        }
                     }
                       

                     // The search menu is hidden when removing items has left it with no entries;
                     // an item hidden above still counts.
                     item.Visible = (item.DropDownItems.Count > 0);
                  }
               }

               ToolStrip toolStrip = designerForm.Controls["toolStrip1"] as ToolStrip;
               // The toolbar loses the same element, transfer and event-frame creation entries as
               // the File menu.
               if (toolStrip != null)
               {
                  toolStrip.Items.RemoveByKey("btnNewElement");
                  toolStrip.Items.RemoveByKey("btnNewTransfer");
                  toolStrip.Items.RemoveByKey("btnNewEventFrame");
               }

               // The New button starts out creating element templates, matching the initial
               // SearchIdentity.
               this.designerForm.UpdateLibraryNewButton(AFIdentity.ElementTemplate);
               // Saved organizations are applied after the tree options are set, and only once,
               // when the form is first built.
               LoadState();

            }
            return designerForm;
         }
      }

      /// <summary>
      /// Does nothing without a Database. The query passes through searchOptions.ApplySearchOption,
      /// and results are sorted by name ascending and capped at searchOptions.MaxCount.
      /// </summary>
      public void ElementTemplateTextSearch(string simpleQueryString, SearchOptions searchOptions)
      {
         if (Database != null)
         {
            AFSearchResult findResult = new AFSearchResult(Database, true);
            findResult.SearchResults = AFElementTemplate.FindElementTemplates(Database,
               searchOptions.ApplySearchOption(simpleQueryString),
               searchOptions.AFSearchField,
               AFSortField.Name,
               AFSortOrder.Ascending,
               searchOptions.MaxCount);

            // A null or empty result shows a message and adds no tree node.
            if (findResult.SearchResults == null || findResult.SearchResults.Count <= 0)
            {
               MessageBox.Show(AFPlugInAssets.Properties.Resources.MSG_NoElementTemplatesFound,
                   AFPlugInAssets.Properties.Resources.TITLE_FindElementTemplates);
               return;
            }

            findResult.Text = AFPlugInAssets.Properties.Resources.LABEL_QuickElementTemplateSearchResults;
            // The results are added as a node with no parent, then selected and expanded so the
            // hits are visible at once.
            TreeNode node = DesignerForm.AFBrowser.Create(null, findResult);
            if (node != null)
            {
               DesignerForm.AFBrowser.SelectedNode = node;
               node.Expand();
            }
         }
      }

      /// <summary>
      /// Follows the same steps as ElementTemplateTextSearch, but finds enumeration sets and uses
      /// enumeration messages and labels.
      /// </summary>
      public void EnumerationTextSearch(string simpleQueryString, SearchOptions searchOptions)
      {
         if (Database != null)
         {
            AFSearchResult findResult = new AFSearchResult(Database, true);
            findResult.SearchResults = AFEnumerationSet.FindEnumerationSets(Database,
               searchOptions.ApplySearchOption(simpleQueryString),
               searchOptions.AFSearchField,
               AFSortField.Name,
               AFSortOrder.Ascending,
               searchOptions.MaxCount);

            if (findResult.SearchResults == null || findResult.SearchResults.Count <= 0)
            {
               MessageBox.Show(AFPlugInAssets.Properties.Resources.MSG_NoEnumerationsFound,
                   AFPlugInAssets.Properties.Resources.TITLE_FindEnumerations);
               return;
            }
             
            findResult.Text = AFPlugInAssets.Properties.Resources.LABEL_QuickEnumerationSearchResults;
            TreeNode node = DesignerForm.AFBrowser.Create(null, findResult);
            if (node != null)
            {
               DesignerForm.AFBrowser.SelectedNode = node;
               node.Expand();
            }
         }
      }

      /// <summary>
      /// Follows the same steps as ElementTemplateTextSearch, but finds tables.
      /// </summary>
      public void TableTextSearch(string simpleQueryString, SearchOptions searchOptions)
      {
         if (Database != null)
         {
            AFSearchResult findResult = new AFSearchResult(Database, true);
            findResult.SearchResults = AFTable.FindTables(Database,
               searchOptions.ApplySearchOption(simpleQueryString),
               searchOptions.AFSearchField,
               AFSortField.Name,
               AFSortOrder.Ascending,
               searchOptions.MaxCount);

            if (findResult.SearchResults == null || findResult.SearchResults.Count <= 0)
            {
               MessageBox.Show(AFPlugInAssets.Properties.Resources.MSG_NoTablesFound,
                   AFPlugInAssets.Properties.Resources.TITLE_FindTables);
               return;
            }
 
            findResult.Text = AFPlugInAssets.Properties.Resources.LABEL_QuickTableSearchResults;
            TreeNode node = DesignerForm.AFBrowser.Create(null, findResult);
            if (node != null)
            {
               DesignerForm.AFBrowser.SelectedNode = node;
               node.Expand();
            }
         }
      }

      /// <summary>
      /// Follows the same steps as ElementTemplateTextSearch, but finds table connections.
      /// </summary>
      public void TableConnectionTextSearch(string simpleQueryString, SearchOptions searchOptions)
      {
         if (Database != null)
         {
            AFSearchResult findResult = new AFSearchResult(Database, true);
            findResult.SearchResults = AFTableConnection.FindTableConnections(Database,
               searchOptions.ApplySearchOption(simpleQueryString),
               searchOptions.AFSearchField,
               AFSortField.Name,
               AFSortOrder.Ascending,
               searchOptions.MaxCount); 

            if (findResult.SearchResults == null || findResult.SearchResults.Count <= 0)
            {
               MessageBox.Show(AFPlugInAssets.Properties.Resources.MSG_NoTableConnectionsFound,
                   AFPlugInAssets.Properties.Resources.TITLE_FindTableConnections);
               return;
            }
             
            findResult.Text = AFPlugInAssets.Properties.Resources.LABEL_QuickTableConnectionSearchResults;
            TreeNode node = DesignerForm.AFBrowser.Create(null, findResult);
            if (node != null)
            {
               DesignerForm.AFBrowser.SelectedNode = node;
               node.Expand();
            }
         }
      }

      /// <summary>
      /// Follows the same steps as ElementTemplateTextSearch, but finds analysis templates through
      /// AFAnalysisTemplate.
      /// </summary>
      public void AnalysisTemplateTextSearch(string simpleQueryString, SearchOptions searchOptions)
      {
         if (Database != null)
         {
            AFSearchResult findResult = new AFSearchResult(Database, true);
            findResult.SearchResults = OSIsoft.AF.Analysis.AFAnalysisTemplate.FindAnalysisTemplates(Database,
               searchOptions.ApplySearchOption(simpleQueryString),
               searchOptions.AFSearchField,
               AFSortField.Name,
               AFSortOrder.Ascending,
               searchOptions.MaxCount); 

            if (findResult.SearchResults == null || findResult.SearchResults.Count <= 0)
            {
               MessageBox.Show(AFPlugInAssets.Properties.Resources.MSG_NoAnalysisTemplatesFound,
                   AFPlugInAssets.Properties.Resources.TITLE_FindAnalysisTemplates);
               return;
            }
             
            findResult.Text = AFPlugInAssets.Properties.Resources.LABEL_QuickAnalysisTemplateSearchResults;
            TreeNode node = DesignerForm.AFBrowser.Create(null, findResult);
            if (node != null)
            {
               DesignerForm.AFBrowser.SelectedNode = node;
               node.Expand();
            }
         }
      }
      
      /// <summary>
      /// Gets the identity of the selected item as it pertains to this plugin.
      /// </summary>
      private AFIdentity GetSelectionIdentity(Object selection)
      {
         // No selection counts as the database itself, which BrowserAfterSelectCalled handles with
         // its default element template search.
         if (selection == null) return AFIdentity.Database;

         AFSearchBase search = selection as AFSearchBase;
         // A search result node reports the identity of its contents. For example, selecting a
         // table search result keeps quick search aimed at tables.
         if (search != null) return search.SearchContentsIdentity;

         // Fall back on the base model.
         return AFHelper.GetIdentity(selection);
      }

      public override void BrowserAfterSelectCalled(object selection)
      {
         base.BrowserAfterSelectCalled(selection);
         if (DesignerForm == null) return;

         try
         {
            AFIdentity selectionIdentity = GetSelectionIdentity(selection);

            // Each case sets the text cue and SearchIdentity together so the prompt matches the
            // target. Enumeration values map to enumeration sets, and every unlisted identity,
            // including Database, falls back to element templates.
            switch (selectionIdentity)
            {
               case AFIdentity.AnalysisTemplate:
                  DesignerForm.SetTextCue(AFPlugInAssets.Properties.Resources.LABEL_SearchAnalysisTemplates);
                  SearchIdentity = AFIdentity.AnalysisTemplate;
                  break;

               case AFIdentity.EnumerationSet:
               case AFIdentity.EnumerationValue:
                  DesignerForm.SetTextCue(AFPlugInAssets.Properties.Resources.LABEL_SearchEnumerationSets);
                  SearchIdentity = AFIdentity.EnumerationSet;
                  break;

               case AFIdentity.Table:
                  DesignerForm.SetTextCue(AFPlugInAssets.Properties.Resources.LABEL_SearchTables);
                  SearchIdentity = AFIdentity.Table;
                  break;

               case AFIdentity.TableConnection:
                  DesignerForm.SetTextCue(AFPlugInAssets.Properties.Resources.LABEL_SearchTableConnections);
                  SearchIdentity = AFIdentity.TableConnection;
                  break;
               default:
                  DesignerForm.SetTextCue(AFPlugInAssets.Properties.Resources.LABEL_SearchElementTemplates);
                  SearchIdentity = AFIdentity.ElementTemplate;
                  break;
            }
         }
         catch (Exception)
         {
         }
      }

      public override AFDatabase Database
      {
         set
         {
            // The base stores the database first; Load then reads it through Database.
            base.Database=value;

            // An inactive plug-in skips loading here, and OnSelected loads when it becomes active.
            if (IsActive)
            {
               Load();
            }
         }
      }

      public override void OnSelected(object sender, EventArgs e)
      {
         base.OnSelected(sender, e);
         if (IsActive)
         {
            Load();

            // The palette is hidden unless the browser has attribute templates or an element
            // template selected, or the viewer shows attribute templates. When the viewer shows
            // attribute templates, the data reference palette is activated. The cast to
            // AssetsExplorerPlugIn throws if the host is another type. An element template
            // selection with no attribute templates in the viewer leaves the palette as it was.
            if (!((DesignerForm.AFBrowser.AFSelection is AFAttributeTemplates  ||
                DesignerForm.AFBrowser.AFSelection is AFElementTemplate ||
                DesignerForm.AFViewer.AFCurrentObject is AFAttributeTemplates )))
            {
               base.HostPlugIn.ShowPalette(false);
            }
            else if(DesignerForm.AFViewer.AFCurrentObject is AFAttributeTemplates)
            {
               ((AssetsExplorerPlugIn)base.HostPlugIn).DataReferencePalette.Activate();
            }
         }
      }

      public override void OnClosed(object sender, System.EventArgs e)
      {
         // Organizations are saved before the base close runs, while the designer form is still
         // reachable.
         SaveState();
         base.OnClosed(sender, e);
      }

      public override bool ShowHelp()
      {
         // Uses the designerForm field rather than the property, so asking for help never builds
         // the form.
         return designerForm.ShowHelp();
      }
   }
}
