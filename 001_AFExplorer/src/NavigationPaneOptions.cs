/*
 * A checkbox dialog lists navigation buttons so the user can choose which stay in the navigator.
 * Callers set NavigationButtons and BrowserSpine before showing it; OnLoad then adds one list item
 * per button, asks BrowserSpine for each button's state and checks only those in the navigator.
 * Items placed there by sizing are wrapped in AFDisabledListViewItem, and the ItemChecked handler
 * unwraps them once the user checks them. After the dialog closes, callers read each button's
 * result through GetItemState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using OSIsoft.AF.UI;

namespace AFExplorer
{
    public class NavigationPaneOptions : AFFormBase
    {
        private BrowserSpine mBrowserSpine;
        private System.Collections.Generic.List<ToolStripItem> mNavigationButtons;
        /// <summary>
        /// Holds each button's state as read during OnLoad, so GetItemState can return it for items
        /// that are still unchecked and wrapped; it stays null if NavigationButtons was null at
        /// load.
        /// </summary>
        private Dictionary<ToolStripItem, MovableItemState> mItemState;

        private IContainer components;
        private AFListView afListView;
        private System.Windows.Forms.ColumnHeader columnHeaderButtonName;
        private Label label1;
        private Button btnCancel;
        private Button btnOK;

        public NavigationPaneOptions()
        {
            InitializeComponent();
            this.afListView.ItemChecked += new ItemCheckedEventHandler(this.afListView_ItemChecked);
            SetDefaultRegistryKey();
            HelpFile = "AF.chm";
            HelpTopic = "GUID-00AFDB00-0604-4469-8940-275A25B9C988.html";
        }

        /// <summary>
        /// Stays false until OnLoad has filled the list, so check changes made while building items
        /// don't unwrap them.
        /// </summary>
        private bool FullyLoaded { get; set; }

        private void afListView_ItemChecked(
                    object sender,
                    ItemCheckedEventArgs e)
        {
            // don't want to jam the construction
            if (!FullyLoaded)
                return;
            ListViewItem lvi = e.Item;
            // Checking a wrapped item swaps its Tag back to the inner button, so GetItemState
            // stops treating it as disabled; unchecking it later does not wrap it again.
            if (lvi.Tag is AFDisabledListViewItem && lvi.Checked)
            {
                AFDisabledListViewItem afdUnChecked = (AFDisabledListViewItem)lvi.Tag;
                object o = afdUnChecked.Tag;
                lvi.Tag = o; // enable
            }
        }

        internal BrowserSpine BrowserSpine
        {
            get
            {
                return mBrowserSpine;
            }
            set
            {
                mBrowserSpine = value;
            }
        }

        public System.Collections.Generic.List<ToolStripItem> NavigationButtons
        {
            get
            {
                return mNavigationButtons;
            }
            set
            {
                mNavigationButtons = value;
            }
        }

        /// <summary>
        /// A checked item, or a button with no matching list item, yields InNavigator. An unchecked
        /// wrapped item yields its load-time state, for example AddedDueToControlSizing, or
        /// UserAddedDueToSplitterSizing when none was recorded. Any other unchecked item yields
        /// UserAddedThroughDialog.
        /// </summary>
        internal MovableItemState GetItemState(ToolStripItem button)
        {
            // Is it in the list box? Yep, it is in the list box.
            MovableItemState eMoItSt = MovableItemState.InNavigator;
            ListViewItem lvi = afListView.FindTag(button);
            if (null != lvi && lvi.Checked == false)
            {
                if (lvi.Tag is AFDisabledListViewItem)
                {
                    if (null != mItemState && mItemState.ContainsKey(button))
                    {
                        eMoItSt = mItemState[button];
                    }
                    else
                    {
                        // the main UI would handle this state, no need to check
                        eMoItSt = MovableItemState.UserAddedDueToSplitterSizing;
                    }
                }
                else
                {
                    eMoItSt = MovableItemState.UserAddedThroughDialog; // set it
                }
            }
            return eMoItSt;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (null != this.mNavigationButtons)
            {
                this.mItemState = new Dictionary<ToolStripItem, MovableItemState>();

                foreach (ToolStripItem button in this.mNavigationButtons)
                {
                    if (button != null)
                    {
                        ListViewItem lvi = this.afListView.Items.Add(button.Text);
                        if (lvi != null)
                        {
                            lvi.Tag = button;
                            MovableItemState moIt = MovableItemState.InNavigator;
                            // Without a BrowserSpine every button is treated as InNavigator and so
                            // starts checked.
                            if (null != this.BrowserSpine)
                            {
                                moIt = this.BrowserSpine.GetItemState(button);
                            }
                            mItemState[button] = moIt;
                            // Only InNavigator starts checked, which is how GetItemState later
                            // tells apart buttons the user unchecked.
                            lvi.Checked = (moIt == MovableItemState.InNavigator) ? true : false;
                            // Force items to be disabled which were added due to sizing
                            object o = lvi.Tag;
                            if (o is AFDisabledListViewItem)
                                o = ((AFDisabledListViewItem)lvi.Tag).Tag;
                            // Both sizing states get their Tag wrapped with an unchecked-pressed
                            // checkbox state. For example, a button reported as
                            // AddedDueToControlSizing starts unchecked and wrapped, and keeps that
                            // state unless the user checks it.
                            if ((moIt == MovableItemState.UserAddedDueToSplitterSizing) ||
                                 (moIt == MovableItemState.AddedDueToControlSizing))
                                o = new AFDisabledListViewItem(lvi.Tag, false, CheckBoxState.UncheckedPressed);
                            lvi.Tag = o;
                        }
                    }
                }
            }
            // Set only after every item exists, which turns on the ItemChecked handler.
            FullyLoaded = true;
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic(HelpFile, HelpTopic);
            hevent.Handled = true;
        }

        private void afListView_Resize(object sender, EventArgs e)
        {
            // Keeps the single header-less column as wide as the list; a zero width is skipped so
            // the column isn't collapsed.
            if (afListView.ClientSize.Width > 0)
                columnHeaderButtonName.Width = afListView.ClientSize.Width;
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NavigationPaneOptions));
            this.afListView = new AFListView();
            this.columnHeaderButtonName = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // afListView
            //
            resources.ApplyResources(this.afListView, "afListView");
            this.afListView.CheckBoxes = true;
            this.afListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnHeaderButtonName });
            this.afListView.HeaderStyle = ColumnHeaderStyle.None;
            this.afListView.HideSelection = false;
            this.afListView.MultiSelect = false;
            this.afListView.Name = "afListView";
            this.afListView.OwnerDraw = true;
            this.afListView.ShowItemToolTips = true;
            this.afListView.UseCompatibleStateImageBehavior = false;
            this.afListView.View = System.Windows.Forms.View.Details;
            this.afListView.Resize += new System.EventHandler(afListView_Resize);
            //
            // columnHeaderButtonName
            //
            resources.ApplyResources(this.columnHeaderButtonName, "columnHeaderButtonName");
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            //
            // btnCancel
            //
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // btnOK
            //
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            //
            // NavigationPaneOptions
            //
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.afListView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NavigationPaneOptions";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
