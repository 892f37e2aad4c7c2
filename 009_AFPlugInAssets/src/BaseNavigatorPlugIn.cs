using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AF.UI;
using AFPlugInAssets.Properties;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;

namespace AFPlugInAssets
{
    /// <summary>
    /// This BaseNavigatorPlugIn component is the base class for OSIsoft.AF.UI.AFExplorer.AFNavigatorPlugIn used in the PI System Explorer Assets pane
    /// This class defines a kFocusOnTextSearch constant which holds the key combination (Ctrl + F) used to focus the text search.
    /// This class is inherited by the following classes:
    ///     ElementNavigatorPlugIn
    ///     LibraryNavigatorPlugIn
    ///     TransfersNavigatorPlugIn
    ///     ModelingNavigatorPlugIn
    /// </summary>
	internal class BaseNavigatorPlugIn: AFNavigatorPlugIn
	{
		#region Local Variables
		protected AssetsDesignerForm designerForm;
		protected bool readOnly;
        protected bool resetDatabase;
        private const Keys kFocusOnTextSearch = Keys.Control | Keys.F;
        #endregion Local Variables

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hostPlugIn"><see cref="AFExplorerPlugIn"/> serving as a parent for this class</param>
        /// <param name="name">string name of PlugIn (Element, Library, Transfers, Modeling)</param>
        /// <param name="text">Title of the navigator (Element assets, Library Assets, etc.)</param>
        /// <param name="image">Image that designates the IDescribable Type (Element, Library, Transfers, Modeling)</param>
        /// <param name="mergeIndex">Used to keep the order of the navigators fixed</param>
		public BaseNavigatorPlugIn(AFExplorerPlugIn hostPlugIn, string name, string text, Image image, int mergeIndex)
            : base(hostPlugIn, name, text, image, mergeIndex)
        { }

        #region IDisposabke Implementation

        /// <summary>
        /// Only the designer form is disposed here; the controls handed out by the getters belong
        /// to it.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && designerForm != null)
			{
				designerForm.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Inheritance Implementation

		protected virtual AssetsDesignerForm DesignerForm
		{
			get { return designerForm; }
		}

        public override AFHistoryItem AFCurrentState
        {
			get { return DesignerForm.AFCurrentState; }
            set
            {
                // Load runs before the path is resolved, so a derived navigator can prepare its
                // designer form before DesignerForm is used below.
                Load();

                // Modify path if the AFObject can not be found and the path doesn't start with the \ separator.
                if (value.Object == null && !string.IsNullOrEmpty(value.Path))
                {
                    int backSlashIndex = value.Path.IndexOf('\\');
                    int openBracketIndex = value.Path.IndexOf('[');
                    // A bracket only counts when it sits in the first path segment and not at
                    // index 0, so "Pump[1]\X" is left as is while "Area\Pump[1]" still gets
                    // wrapped.
                    bool existingBracket = openBracketIndex > 0 && (backSlashIndex < 0 || openBracketIndex < backSlashIndex);
                    if (!value.Path.StartsWith(@"\", StringComparison.Ordinal) && !existingBracket)
                    {
                        if (this is ElementNavigatorPlugIn)
                        {
                            // The first segment becomes the collection key and the rest is kept,
                            // so "Area\Pump" becomes "Elements[Area]\Pump"; a path starting with a
                            // backslash never reaches here.
                            if (backSlashIndex > 0)
                                value.Path = $"Elements[{value.Path.Substring(0, backSlashIndex)}]{value.Path.Substring(backSlashIndex)}";
                            else
                                value.Path = $"Elements[{value.Path}]";
                        }
                        else if (this is LibraryNavigatorPlugIn)
                        {
                            if (backSlashIndex > 0)
                                value.Path = $"ElementTemplates[{value.Path.Substring(0, backSlashIndex)}]{value.Path.Substring(backSlashIndex)}";
                            else
                                value.Path = $"ElementTemplates[{value.Path}]";
                        }
                        else if (this is ModelingNavigatorPlugIn)
                        {
                            if (backSlashIndex > 0)
                                value.Path = $"Models[{value.Path.Substring(0, backSlashIndex)}]{value.Path.Substring(backSlashIndex)}";
                            else
                                value.Path = $"Models[{value.Path}]";
                        }
                        else if (this is TransfersNavigatorPlugIn)
                        {
                            if (backSlashIndex > 0)
                                value.Path = $"Transfers[{value.Path.Substring(0, backSlashIndex)}]{value.Path.Substring(backSlashIndex)}";
                            else
                                value.Path = $"Transfers[{value.Path}]";
                        }
                    }

                    // The lookup runs even when the path was not rewritten, so a path with a
                    // leading separator or an existing bracket is still resolved against the
                    // current database.
                    value.Object = AFObject.FindObject(value.Path, Database);
                }

                // The base state is set before the designer form, and both receive the same,
                // possibly rewritten, item.
                base.AFCurrentState = value;
                DesignerForm.AFCurrentState = value;
            }
        }

        public override OSIsoft.AF.AFDatabase Database
        {
            set
            {
                base.Database = value;
                // When AFExplorer changes databases, we need to update the
                // configuration pane.
                resetDatabase = true;
            }
        }

        public override Control GetBrowserControl()
		{
			return DesignerForm.AFBrowser;
		}

        public override Control GetViewerControl()
        {
            return DesignerForm.AFViewer;
        }

		public override MenuStrip GetMergeMenu()
		{
            // The menu and tool strip are looked up by control name, so renaming them on the
            // designer form makes these return null.
            return DesignerForm.Controls["menuStrip1"] as MenuStrip;
		}

		public override ToolStrip GetMergeToolStrip()
		{
            return DesignerForm.Controls["toolStrip1"] as ToolStrip;
		}

        public override void OnApplyChanges(Object sender, CancelEventArgs e)
        {
            // Apply any property/property page changes.
            if (DesignerForm.AFViewer.IsDirty == true)
            {
                // A failed save cancels the apply, so the host keeps the pending edits instead of
                // committing them.
                if (DesignerForm.SaveAndApplyNonEventFrame() == false)
                {
                    e.Cancel = true;
                    return;
                }

                DesignerForm.UpdateStatusSoon();

                object selection = DesignerForm.AFBrowser.AFSelection;
                // Databases and event frames are skipped; ApplyChanges is called only for other
                // selected objects.
                if ((selection != null) && !((selection is AFDatabase) || (selection is AFEventFrame)))
                {
                    // This will update the Analysis Service if there is an Analysis 
                    // bound to this asset.
                    AFOperations.ApplyChanges(selection);
                }
            }
        }

        public override void OnCancelChanges(Object sender, EventArgs e)
        {
            // Cancel any pending validations.
            DesignerForm.AFViewer.CancelValidation();

			// Clear out any changes made through drag and drop.
			DesignerForm.AFBrowser.MenuSelect(OSIsoft.AF.UI.AFMenu.MenuCommand.CancelDragDrop);

			// We need to force a refresh because the objects may be changed in the configuration display.
            AFViewControl viewer = DesignerForm.AFViewer;
            // The viewer is reset with its own current object, context, path and filter, which
            // redraws it without changing what is shown.
            viewer.AFSetObject(viewer.AFObject, viewer.AFContext, viewer.AFPath, viewer.AFFilter);

            DesignerForm.UpdateStatusSoon();
        }

		public override void OnSelected(Object sender, EventArgs e)
        {
            base.OnSelected(sender, e);

			DesignerForm.UpdateStatusSoon();
		}

		public override void OnCommit(Object sender, CancelEventArgs e)
        {
			base.OnCommit(sender, e);

			DesignerForm.UpdateStatusSoon();
		}

        public override void ShowProperties(Object afobject, Object afcontext, String afpath, Object afselection, bool readOnly)
        {
            AFOperations.ShowPropertiesWithSelection(HostPlugIn.ParentForm, afobject, afcontext, afpath, null, afselection, readOnly);
        }

        #endregion

        #region Overrides

        public override void WantsKeyUp(KeyEventArgs e)
        {
            base.WantsKeyUp(e);
            // Key events can arrive before any derived navigator has created its form.
            if (DesignerForm == null) { return; }
            // if it has been handled just return
            if (e.Handled)
            {
                return;
            }

            // KeyData must match exactly, so Ctrl+Shift+F or Ctrl+Alt+F does not move focus to
            // search.
            if (e.KeyData == kFocusOnTextSearch)
            {
                DesignerForm.SetSearchFocus();
                e.Handled = true;
            }
        }

        public override bool ShowHelp()
        {
            // This reads the field rather than DesignerForm, so it skips any override of that
            // property.
            return designerForm.ShowHelp();
        }

        #endregion Overrides

        /// <summary>
        /// Called before the current state is applied.
        /// Currently a noop in this class. Overridden in
        /// ElementNavigatorPlugIn, LibraryNavigatorPlugIn, ModelingNavigatorPlugIn, and TransfersNavigatorPlugIn.
        /// </summary>
        protected virtual void Load()
		{
		}
	}
}
