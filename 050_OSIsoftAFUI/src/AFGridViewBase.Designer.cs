using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase
    {
        /// <summary>
        /// Creates the scroll bars, the editing controls placed over a cell while it is edited (hidden
        /// until then), the context menus of table definitions and analysis rules, the attribute
        /// column drop-down, the timers and the help label and link.
        /// </summary>
        private new void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.scrHorizontal = new HScrollBar();
            this.scrVertical = new VScrollBar();
            this.toolTip = new ToolTip(this.components);
            this.toolTipScrollbar = new ToolTip(this.components);
            this.afDateTimePicker = new AFDateTimePickerCtrl();
            this.afComboBoxCtrl = new AFComboBox();
            this.afValueCell = new AFValueCell();
            this.afValueTypedCell = new AFValueTypedCell();
            this.afTextButtonCtrl = new AFTextButtonCtrl();
            this.afCategories = new AFCategoriesCtrl();
            this.afNumericUpDown = new AFNumericUpDown();
            this.afUOMDropDown = new AFUOMDropDown();
            this.afTypesDropDown = new AFTypesDropDown();
            this.afEnumOnlyTypesDropDown = new AFTypesDropDown();
            this.afElementTypeCtrl = new AFElementTypeCtrl();
            this.afElementFindCtrl = new AFElementFindCtrl();
            this.afCheckBox = new AFCheckBox();
            this.errorProvider = new ErrorProvider(this.components);
            this.contextMenuStripDataTable = new ContextMenuStrip(this.components);
            this.toolStripMenuItemInsert = new ToolStripMenuItem();
            this.toolStripMenuItemDelete = new ToolStripMenuItem();
            this.toolStripSeparatorMove = new ToolStripSeparator();
            this.toolStripMenuItemMoveUp = new ToolStripMenuItem();
            this.toolStripMenuItemMoveDown = new ToolStripMenuItem();
            this.contextMenuStripAnalysis = new ContextMenuStrip(this.components);
            this.toolStripMenuItemSettings = new ToolStripMenuItem();
            this.toolStripSeparatorSettings = new ToolStripSeparator();
            this.toolStripMenuItemAddPlugIn = new ToolStripMenuItem();
            this.toolStripMenuItemAddChildPlugIn = new ToolStripMenuItem();
            this.toolStripMenuItemDeletePlugIn = new ToolStripMenuItem();
            this.toolStripSeparatorAdd = new ToolStripSeparator();
            this.toolStripMenuItemCopy = new ToolStripMenuItem();
            this.toolStripMenuItemPaste = new ToolStripMenuItem();
            this.toolStripMenuItemMoveAnalysisRuleUp = new ToolStripMenuItem();
            this.toolStripMenuItemMoveAnalysisRuleDown = new ToolStripMenuItem();
            this.afDropDownAttributeValueColumns = new AFDropDownButtonCtrl();
            this.contextMenuStripShowAttributes = new ContextMenuStrip(this.components);
            this.toolStripMenuItemShowAttributes = new ToolStripMenuItem();
            this.toolStripMenuItemSelectAttributes = new ToolStripMenuItem();
            this.attributeColumnsToolStripMenuItem = new ToolStripMenuItem();
            this.refreshTimer = new Timer(this.components);
            this.timerEditStart = new Timer(this.components);
            this.linkMore = new LinkLabel();
            this.labelHelp = new Label();
            this.SuspendLayout();

            // The scroll bars are laid out by UpdateScrollBars; they start hidden.
            this.scrHorizontal.Name = "scrHorizontal";
            this.scrHorizontal.Visible = false;
            this.scrHorizontal.ValueChanged += new System.EventHandler(this.scrHorizontal_ValueChanged);
            this.scrVertical.Name = "scrVertical";
            this.scrVertical.Visible = false;
            this.scrVertical.ValueChanged += new System.EventHandler(this.scrVertical_ValueChanged);
            this.scrVertical.VisibleChanged += new System.EventHandler(this.scrVertical_VisibleChanged);

            this.toolTipScrollbar.ShowAlways = true;

            // The editors are placed over the cell being edited and are hidden otherwise.
            Control[] editors = new Control[]
            {
                this.afDateTimePicker, this.afComboBoxCtrl, this.afValueCell, this.afValueTypedCell,
                this.afTextButtonCtrl, this.afCategories, this.afNumericUpDown, this.afUOMDropDown,
                this.afTypesDropDown, this.afEnumOnlyTypesDropDown, this.afElementTypeCtrl,
                this.afElementFindCtrl, this.afCheckBox
            };
            string[] editorNames = new string[]
            {
                "afDateTimePicker", "afComboBoxCtrl", "afValueCell", "afValueTypedCell",
                "afTextButtonCtrl", "afCategories", "afNumericUpDown", "afUOMDropDown",
                "afTypesDropDown", "afEnumOnlyTypesDropDown", "afElementTypeCtrl",
                "afElementFindCtrl", "afCheckBox"
            };
            for (int i = 0; i < editors.Length; i++)
            {
                editors[i].Name = editorNames[i];
                editors[i].Visible = false;
                editors[i].TabStop = false;
            }

            this.errorProvider.ContainerControl = null;
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            // Context menu of a table definition: insert, delete and move data columns.
            this.toolStripMenuItemInsert.Name = "toolStripMenuItemInsert";
            this.toolStripMenuItemInsert.Text = "Insert";
            this.toolStripMenuItemInsert.Click += new System.EventHandler(this.toolStripMenuItemInsert_Click);
            this.toolStripMenuItemDelete.Name = "toolStripMenuItemDelete";
            this.toolStripMenuItemDelete.Text = Resources.MENU_Delete;
            this.toolStripMenuItemDelete.Click += new System.EventHandler(this.toolStripMenuItemDelete_Click);
            this.toolStripSeparatorMove.Name = "toolStripSeparatorMove";
            this.toolStripMenuItemMoveUp.Name = "toolStripMenuItemMoveUp";
            this.toolStripMenuItemMoveUp.Text = "Move Up";
            this.toolStripMenuItemMoveUp.Click += new System.EventHandler(this.toolStripMenuItemMoveUp_Click);
            this.toolStripMenuItemMoveDown.Name = "toolStripMenuItemMoveDown";
            this.toolStripMenuItemMoveDown.Text = "Move Down";
            this.toolStripMenuItemMoveDown.Click += new System.EventHandler(this.toolStripMenuItemMoveDown_Click);
            this.contextMenuStripDataTable.Name = "contextMenuStripDataTable";
            this.contextMenuStripDataTable.Items.AddRange(new ToolStripItem[]
            {
                this.toolStripMenuItemInsert, this.toolStripMenuItemDelete, this.toolStripSeparatorMove,
                this.toolStripMenuItemMoveUp, this.toolStripMenuItemMoveDown
            });
            this.contextMenuStripDataTable.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripDataTable_Opening);

            // Context menu of analysis and time rules: settings, plug-ins, copy and paste, order.
            this.toolStripMenuItemSettings.Name = "toolStripMenuItemSettings";
            this.toolStripMenuItemSettings.Text = Resources.MENU_Settings;
            this.toolStripMenuItemSettings.Click += new System.EventHandler(this.toolStripMenuItemSettings_Click);
            this.toolStripSeparatorSettings.Name = "toolStripSeparatorSettings";
            this.toolStripMenuItemAddPlugIn.Name = "toolStripMenuItemAddPlugIn";
            this.toolStripMenuItemAddPlugIn.Click += new System.EventHandler(this.toolStripMenuItemAddPlugIn_Click);
            this.toolStripMenuItemAddChildPlugIn.Name = "toolStripMenuItemAddChildPlugIn";
            this.toolStripMenuItemAddChildPlugIn.Click += new System.EventHandler(this.toolStripMenuItemAddChildPlugIn_Click);
            this.toolStripMenuItemDeletePlugIn.Name = "toolStripMenuItemDeletePlugIn";
            this.toolStripMenuItemDeletePlugIn.Text = Resources.MENU_Delete;
            this.toolStripMenuItemDeletePlugIn.Click += new System.EventHandler(this.toolStripMenuItemDeletePlugIn_Click);
            this.toolStripSeparatorAdd.Name = "toolStripSeparatorAdd";
            this.toolStripMenuItemCopy.Name = "toolStripMenuItemCopy";
            this.toolStripMenuItemCopy.Text = Resources.MENU_Copy;
            this.toolStripMenuItemCopy.Click += new System.EventHandler(this.toolStripMenuItemCopy_Click);
            this.toolStripMenuItemPaste.Name = "toolStripMenuItemPaste";
            this.toolStripMenuItemPaste.Text = Resources.MENU_Paste;
            this.toolStripMenuItemPaste.Click += new System.EventHandler(this.toolStripMenuItemPaste_Click);
            this.toolStripMenuItemMoveAnalysisRuleUp.Name = "toolStripMenuItemMoveAnalysisRuleUp";
            this.toolStripMenuItemMoveAnalysisRuleUp.Text = "Move Up";
            this.toolStripMenuItemMoveAnalysisRuleUp.Click += new System.EventHandler(this.toolStripMenuItemMoveAnalysisRuleUp_Click);
            this.toolStripMenuItemMoveAnalysisRuleDown.Name = "toolStripMenuItemMoveAnalysisRuleDown";
            this.toolStripMenuItemMoveAnalysisRuleDown.Text = "Move Down";
            this.toolStripMenuItemMoveAnalysisRuleDown.Click += new System.EventHandler(this.toolStripMenuItemMoveAnalysisRuleDown_Click);
            this.contextMenuStripAnalysis.Name = "contextMenuStripAnalysis";
            this.contextMenuStripAnalysis.Items.AddRange(new ToolStripItem[]
            {
                this.toolStripMenuItemSettings, this.toolStripSeparatorSettings,
                this.toolStripMenuItemAddPlugIn, this.toolStripMenuItemAddChildPlugIn, this.toolStripMenuItemDeletePlugIn,
                this.toolStripSeparatorAdd, this.toolStripMenuItemCopy, this.toolStripMenuItemPaste,
                this.toolStripMenuItemMoveAnalysisRuleUp, this.toolStripMenuItemMoveAnalysisRuleDown
            });
            this.contextMenuStripAnalysis.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripAnalysis_Opening);

            // The drop-down at the top right of the header chooses the attribute value columns.
            this.toolStripMenuItemShowAttributes.Name = "toolStripMenuItemShowAttributes";
            this.toolStripMenuItemShowAttributes.Text = Resources.MENU_ShowAttributes;
            this.toolStripMenuItemShowAttributes.CheckOnClick = true;
            this.toolStripMenuItemSelectAttributes.Name = "toolStripMenuItemSelectAttributes";
            this.toolStripMenuItemSelectAttributes.Text = Resources.MENU_OtherAttributes;
            this.attributeColumnsToolStripMenuItem.Name = "attributeColumnsToolStripMenuItem";
            this.attributeColumnsToolStripMenuItem.Text = Resources.MENU_AttibuteValueColumns;
            this.contextMenuStripShowAttributes.Name = "contextMenuStripShowAttributes";
            this.contextMenuStripShowAttributes.Items.AddRange(new ToolStripItem[]
            {
                this.toolStripMenuItemShowAttributes, this.toolStripMenuItemSelectAttributes, this.attributeColumnsToolStripMenuItem
            });
            this.contextMenuStripShowAttributes.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripShowAttributes_Opening);
            this.contextMenuStripShowAttributes.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuStripShowAttributes_ItemClicked);
            this.afDropDownAttributeValueColumns.Name = "afDropDownAttributeValueColumns";
            this.afDropDownAttributeValueColumns.AccessibleName = NonTranslatable.AC_DropDownButton;
            this.afDropDownAttributeValueColumns.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.afDropDownAttributeValueColumns.Size = new Size(18, 18);
            this.afDropDownAttributeValueColumns.Visible = false;
            this.afDropDownAttributeValueColumns.VisibleChanged += new System.EventHandler(this.afDropDownAttributeValueColumns_VisibleChanged);
            this.afDropDownAttributeValueColumns.MouseEnter += new System.EventHandler(this.afDropDownAttributeValueColumns_MouseEnter);

            // The refresh timer batches change events; the edit timer starts an edit after a click
            // that was not part of a double click.
            this.refreshTimer.Interval = 500;
            this.timerEditStart.Interval = SystemInformation.DoubleClickTime + 10;
            this.timerEditStart.Tick += new System.EventHandler(this.timerEditStart_Tick);

            // The help label and the link below it are shown over an empty list.
            this.labelHelp.Name = "labelHelp";
            this.labelHelp.AutoSize = false;
            this.labelHelp.Visible = false;
            this.labelHelp.BackColor = SystemColors.Window;
            this.labelHelp.ForeColor = SystemColors.GrayText;
            this.linkMore.Name = "linkMore";
            this.linkMore.AutoSize = true;
            this.linkMore.Visible = false;

            this.Controls.Add(this.scrHorizontal);
            this.Controls.Add(this.scrVertical);
            this.Controls.AddRange(editors);
            this.Controls.Add(this.afDropDownAttributeValueColumns);
            this.Controls.Add(this.labelHelp);
            this.Controls.Add(this.linkMore);
            this.Name = "AFGridViewBase";
            this.Size = new Size(400, 200);
            this.BackColor = SystemColors.Window;
            this.ResumeLayout(false);
        }
    }
}
