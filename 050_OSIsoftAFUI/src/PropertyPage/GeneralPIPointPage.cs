/*
 * Shows one PI point on an AF property page: its path, its current snapshot value with a local
 * timestamp, and a two-column name/value list of point attributes that can be edited in place.
 * Assigning AFObject or PIPoint stores the point and, unless an update is pending for load, runs
 * LoadUpdate. LoadUpdate calls FillInFields, which clears the controls, writes the snapshot and
 * rebuilds the list through SetPointClass and GetAttributes. Editing a value cell turns its row
 * bold, and Save writes only bold rows back with SetAttribute, commits them with SaveAttributes,
 * and on success returns every row to the normal font. Rows that IsSystemAssignedAttribute reports
 * as system assigned cannot be opened for editing.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// GeneralPIPointPage is the general OSIsoft.PI.PlugIn.PIPoint property page.
    /// Do not inherit from this class unless you intend to modify it.
    /// Although you have code access to this class, we recommend that you do not modify it.  
    /// If you do modify this class, remember that changes to it will not be retained when you update your installation of the
    /// OSIsoft.PI.PlugIn.PlugInPublic.dll, so you will have to reimplement your personal changes.
    /// </summary>
    internal class GeneralPIPointPage : AFPropertyPage
    {
        /// <summary>
        /// Created on the first edit and reused after that; Save treats a row whose font is bold as
        /// changed.
        /// </summary>
        private System.Drawing.Font boldFont = null;
        /// <summary>
        /// Point class of the shown point, set by SetPointClass and GetAttributes; the
        /// restore-default menu and IsDefaultValue read defaults from it and do nothing when it is
        /// null.
        /// </summary>
        private PIPointClass pointClass = null;
        /// <summary>
        /// Built on first use by SkipAttribute; holds the names that GetAttributes leaves out of
        /// its point class loop and fills separately.
        /// </summary>
        private HashSet<String> mSkippedAttributes = null;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Editor that the list view places over a value cell while it is being edited; its help
        /// menu carries the restore-default item.
        /// </summary>
        private EditControlWithCompletionAid editControlWithCompletionAid2;
        private AFTextBoxCtrl valueName;
        private AFLabel labelName;
        private AFLabel labelSnapShot;
        private AFTextBoxCtrl txtSnapshot;
        private AFLabel labelTimeStamp;
        private AFTextBoxCtrl txtTimeStamp;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageAlphabetic;
        private AFListView afListViewAlphabetic;

        /// <summary>
        /// GeneralPIPointPage constructor.
        /// </summary>
        public GeneralPIPointPage()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Saves the current contents of the displayed PIPlugIn object. 
        /// </summary>
        /// <returns>
        ///   true if successful,
        ///   false if not.
        /// </returns>
        public override bool Save()
        {
            // With nothing dirty, control goes straight to base.Save.
            if (IsDirty)
            {
                // SaveInitializingState here and RestoreInitializingState in the finally block
                // bracket the save, so the state is restored on every exit, including the early
                // false returns.
                try
                {
                    // Saving
                    SaveInitializingState(true);

                    //force the edit control to lose focus to commit any changes
                    if (!Validate(true))
                        return false;

                    PIPoint point = PIPoint;

                    PIPointClass pi3Class = point.PointClass;
                    pi3Class.GetAttributes();

                    // Only a point that passes AFValid is written; otherwise nothing is sent and
                    // base.Save still runs.
                    if (AFValid(point))
                    {
                        //now save
                        foreach (ListViewItem item in afListViewAlphabetic.Items)
                        {
                            // The value comes from subitem 1, the Value column added by
                            // AddColumns.
                            string name = item.Text;
                            string value = item.SubItems[1].Text;
                            // Bold marks rows changed since the last load or save: SubitemChanged
                            // sets the bold font and restore-default clears it, so untouched rows
                            // are not sent.
                            if (item.Font.Bold)
                                point.SetAttribute(name, value);
                        }

                        // The values set above are committed here in one call; the returned error
                        // collection is tested for null as well as HasErrors.
                        var errors = point.SaveAttributes();
                        if (errors != null && errors.HasErrors)
                        {
                            // Point errors are looked up by point name and server errors by
                            // server; if both lists are empty the message stays null and the
                            // dialog shows no detail. Rows stay bold after a failure, so a later
                            // Save sends them again.
                            string message = null;
                            if (errors.Errors.Count > 0)
                                message = errors.Errors[point.Name].Message;
                            else if (errors.PIServerErrors.Count > 0)
                                message = errors.PIServerErrors[point.Server].Message;

                            DrawingHelper.ShowErrorMessage(this, Properties.Resources.TITLE_Error, null, message);
                            return false;
                        }
                        else
                        {
                            // After a successful save every row goes back to the list font, so the
                            // next Save sends nothing until cells are edited again.
                            foreach (ListViewItem item in afListViewAlphabetic.Items)
                            {
                                item.Font = afListViewAlphabetic.Font;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Runs on every path, including early returns and rethrown exceptions.
                    ResetControlFocus();
                    RestoreInitializingState();
                }
            }

            // The base Save runs even when nothing was dirty.
            return base.Save();
        }

        /// <summary>
        /// Gets or sets the AFObject for the AFBaseUserControl.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public override object AFObject
        {
            get
            {
                return mAFObject;
            }
            set
            {
                // Values that are not a PIPoint are ignored, and the page keeps its current point.
                PIPoint point = value as PIPoint;
                if (point != null)
                    PIPoint = point;
            }
        }

        /// <summary>
        /// Gets or sets the PIPoint for the AFBaseUserControl.
        /// </summary>
        public PIPoint PIPoint
        {
            get { return (mAFObject as PIPoint); }
            set {
                // A hidden page sets UpdateOnLoad so filling waits until it is shown; a visible
                // page sets IgnoreBaseUpdateLoad, which is cleared again at the end of the setter.
                if (!Visible)
                {
                    UpdateOnLoad = true;
                }
                else
                {
                    IgnoreBaseUpdateLoad = true;
                }

                Object.Equals(base.AFObject, value);
                base.AFObject = value;
                // LoadUpdate runs here only when no update is pending for load.
                if (!UpdateOnLoad)
                    LoadUpdate();

                IgnoreBaseUpdateLoad = false;
            }
        }

        /// <summary>
        /// Refreshes the controls of the UserControl.
        /// </summary>
        protected override void LoadUpdate()
        {
            // The fields are filled before the base refresh runs.
            FillInFields();
            base.LoadUpdate();
        }

        /// <summary>
        /// Empties the name, snapshot and timestamp boxes and the attribute list.
        /// </summary>
        protected void ClearFields(PIPoint piPoint)
        {
            valueName.Text = String.Empty;
            txtSnapshot.Text = String.Empty;
            txtTimeStamp.Text = String.Empty;
            afListViewAlphabetic.SetAFCollection(null, null);
        }

        /// <summary>
        /// Fills in the PlugIn property page controls.
        /// </summary>
        protected override void FillInFields()
        {
            // Nothing is filled while the page is initializing.
            if (Initializing) return;

            try
            {
                // FillingInFields and the wait cursor cover the server calls below; the finally
                // block resets both and sets FieldCleared.
                FillingInFields = true;
                Cursor = Cursors.WaitCursor;

                SaveInitializingState(true);

                PIPoint point = PIPoint;

                // Clear all fields
                ClearFields(point);

                // A null point leaves the controls cleared; an invalid point returns after
                // clearing, and the finally block still runs.
                if (point != null)
                {
                    if (!AFValid(point))
                        return;

                    // Set only after AFValid passes for a non-null point.
                    mIsValidAFObject = true;
                    valueName.Text = point.GetPath();

                    SetSnapshot(point);

                    SetPointClass(point);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
                FillingInFields = false;
                FieldCleared = true;
                Cursor = Cursors.Default;
            }
        }

        private void SetTimeStamp(AFTime timeStamp)
        {
            txtTimeStamp.Text = String.Empty;

            // AFTime.MinValue stands for no timestamp here, as passed by SetSnapshot, and leaves
            // the box empty.
            if (timeStamp == AFTime.MinValue)
                return;

            try
            {
                // Displayed in local time with current-culture formatting; a formatting error
                // leaves the box empty.
                txtTimeStamp.Text = timeStamp.LocalTime.ToString(CultureInfo.CurrentCulture);
            }
            catch (Exception) { }
        }

        private void SetSnapshot(PIPoint piPoint)
        {
            txtSnapshot.Text = String.Empty;

            if (piPoint == null)
                return;

            try
            {
                // An exception from this read or from formatting leaves the snapshot box empty.
                AFValue snapshot = piPoint.CurrentValue();
                string value = String.Empty;

                // Null is tested first; bad quality is reported only for values that are neither
                // enumeration values nor digital states, so a bad-quality digital state still
                // shows its state name.
                if (snapshot == null || snapshot.Value == null)
                {
                    value = Properties.Resources.TYPE_Null;
                }
                else if (!snapshot.IsGood && !(snapshot.Value is AFEnumerationValue) && !PIDigitalStateWrapper.IsInstanceOfDigitalState(snapshot.Value))
                {
                    value = Properties.Resources.MSG_BadQuality;
                }
                else if (PIDigitalStateWrapper.IsInstanceOfDigitalState(snapshot.Value))
                {
                    string name;
                    int id;
                    // A digital state is shown by its name; the id is not used.
                    OSIsoft.AF.PI.PIDigitalStateWrapper.GetDigitalStateInfo(snapshot.Value, out name, out id);
                    value = name;
                }
                else
                {
                    value = AFValueTypedCell.GetString(snapshot.Value);
                }

                // An empty result is shown as TITLE_Empty, so it reads differently from a null
                // value.
                if (String.IsNullOrEmpty(value))
                    value = Properties.Resources.TITLE_Empty;

                // A null snapshot passes AFTime.MinValue, which leaves the timestamp box empty.
                if (snapshot != null)
                {
                    SetTimeStamp(snapshot.Timestamp);
                }
                else
                {
                    SetTimeStamp(AFTime.MinValue);
                }

                txtSnapshot.Text = value;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Adds Name and Value columns, each half the list width; every reader of the value uses
        /// subitem index 1, the second column.
        /// </summary>
        private void AddColumns()
        {
            int index = afListViewAlphabetic.Columns.Add(new System.Windows.Forms.ColumnHeader());
            if (index >= 0)
            {
                afListViewAlphabetic.Columns[index].Name = Properties.Resources.TITLE_Name;
                afListViewAlphabetic.Columns[index].Text = Properties.Resources.TITLE_Name;
                afListViewAlphabetic.Columns[index].Width = afListViewAlphabetic.Width / 2;
            }

            index = afListViewAlphabetic.Columns.Add(new System.Windows.Forms.ColumnHeader());
            if (index >= 0)
            {
                afListViewAlphabetic.Columns[index].Name = Properties.Resources.TITLE_Value;
                afListViewAlphabetic.Columns[index].Text = Properties.Resources.TITLE_Value;
                afListViewAlphabetic.Columns[index].Width = afListViewAlphabetic.Width / 2;
            }
        }

        /// <summary>
        /// With exactly one row selected and a point class known, the class default goes into the
        /// editor as invariant-culture text and the row returns to the list font; a null default
        /// changes nothing, and any other selection clears the editor text.
        /// </summary>
        private void menuItemDefault_Click(object sender, System.EventArgs e)
        {
            if (pointClass != null && afListViewAlphabetic.SelectedItems.Count == 1)
            {
                ListViewItem item = afListViewAlphabetic.SelectedItems[0];
                string name = item.Text;
                object value = pointClass.GetAttributeValue(name);
                if (value != null)
                {
                    editControlWithCompletionAid2.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    item.Font = afListViewAlphabetic.Font;
                }
            }
            else
            {
                editControlWithCompletionAid2.Text = String.Empty;
            }
        }

        /// <summary>
        /// The sender must be a MenuItem; its caption is inserted into the editor.
        /// </summary>
        private void menuItem_Click(object sender, System.EventArgs e)
        {
            MenuItem menu = sender as MenuItem;
            editControlWithCompletionAid2.InsertText(menu.Text);
        }

        /// <summary>
        /// Adds a submenu entry whose click inserts its own caption through menuItem_Click.
        /// </summary>
        private MenuItem AddSubMenuItem(MenuItem menu, String text)
        {
            MenuItem item = menu.MenuItems.Add(text);
            item.Click += new System.EventHandler(this.menuItem_Click);
            return item;
        }

        /// <summary>
        /// Null or empty names count as skipped. The set uses the default case-sensitive comparer,
        /// so "Tag" would not match "tag".
        /// </summary>
        private Boolean SkipAttribute(String attribute)
        {
            if (String.IsNullOrEmpty(attribute))
                return true;

            if (mSkippedAttributes == null)
            {
                mSkippedAttributes = new HashSet<string>();
                mSkippedAttributes.Add("tag");
                mSkippedAttributes.Add("step");
                mSkippedAttributes.Add("pointtype");
            }

            return mSkippedAttributes.Contains(attribute);
        }

        /// <summary>
        /// Null becomes TYPE_Null and an empty string becomes TITLE_Empty; other values go through
        /// AFValueTypedCell.GetString, with an empty result also shown as TITLE_Empty.
        /// </summary>
        private string GetText(object value)
        {
            string text = String.Empty;

            if (value == null)
            {
                text = Properties.Resources.TYPE_Null;
            }
            else
            {
                text = AFValueTypedCell.GetString(value);
            }

            if (String.IsNullOrEmpty(text))
                text = Properties.Resources.TITLE_Empty;

            return text;
        }

        /// <summary>
        /// Every early return yields an empty map, and the list then shows no rows.
        /// </summary>
        private Dictionary<String, String> GetAttributes(PIPoint piPoint)
        {
            Dictionary<String, String> attributes = new Dictionary<string, string>();

            if (piPoint == null)
                return attributes;

            // Also updates the pointClass field, which the restore-default menu reads later.
            pointClass = piPoint.PointClass;
            if (pointClass == null)
                return attributes;

            IDictionary<string, Object> itemAttributes = pointClass.GetAttributes();
            if (itemAttributes == null || itemAttributes.Count <= 0)
                return attributes;

            // Asks the point for values of exactly the attribute names its class defines.
            IDictionary<string, Object> values = piPoint.GetAttributes(itemAttributes.Keys.ToArray());
            if (values == null || values.Count <= 0)
                return attributes;

            foreach (KeyValuePair<string, object> pair in values)
            {
                if (SkipAttribute(pair.Key))
                    continue;
                
                Object value = pair.Value;
                String text;
                // DateTime values are converted to local time before formatting.
                if (value is DateTime)
                    text = GetText((Object)((DateTime)(value)).ToLocalTime());
                else
                    text = GetText(value);

                // The indexer overwrites, so a repeated key keeps the last text.
                attributes[pair.Key] = text;
            }

            // Step and point type come from the point's own properties rather than the class loop,
            // where they are skipped; the point name goes in under the LABEL_Tag resource text as
            // its key.
            String before = GetText(piPoint.Step);
            attributes["step"] = before;

            before = GetText(piPoint.PointType);
            attributes["pointtype"] = before;

            String tag = GetText(piPoint.Name);
            attributes[Properties.Resources.LABEL_Tag] = tag;

            return attributes;
        }

        private void SetPointClass(PIPoint piPoint)
        {
            // reset the controls
            afListViewAlphabetic.SetAFCollection(null, null);

            // add column headings
            AddColumns();

            // add the shortcut menu to the edit control
            editControlWithCompletionAid2.HelpMenu.MenuItems.Add(Properties.Resources.MENU_RestoreDefaultValue).Click += new System.EventHandler(menuItemDefault_Click);

            // Set here as well as inside GetAttributes, which assigns it again before reading
            // attributes.
            if (piPoint != null)
                pointClass = piPoint.PointClass;

            // An exception stops filling; rows added before it stay in the list.
            try
            {
                foreach (KeyValuePair<String, String> pair in GetAttributes(piPoint))
                {
                    String value = pair.Value;
                    ListViewItem item = afListViewAlphabetic.Items.Add(pair.Key);
                    if (item != null)
                    {
                        //check to see if this is a user attribute that's been set to a valid SID
                        if (!String.IsNullOrEmpty(value) && AFHelper.IsValidSID(value))
                        {
                            // A value that is a valid SID is shown as its account name when the
                            // lookup returns one; otherwise the raw SID text stays.
                            SecurityIdentifier sid = AFHelper.GetSID(value);

                            if (sid != null)
                            {
                                string accountName = OSIsoft.AF.AFSecurity.GetAccountNameForSID(sid, false);

                                if (!String.IsNullOrEmpty(accountName))
                                {
                                    value = accountName;
                                }
                            }
                        }

                        item.SubItems.Add(value);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void afListViewAlphabetic_SubitemClicked(object sender, SubitemClickEventArgs e)
        {
            try
            {
                // Editing opens only on the Value column (index 1), for attributes not system
                // assigned, and only when the page is not read-only; errors appear in a message
                // box laid out right to left when the control is.
                if (e.Subitem == 1 && !IsSystemAssignedAttribute(e.Item.Text) && !ReadOnly)
                {
                    afListViewAlphabetic.StartEditing(editControlWithCompletionAid2, e.Item, e.Subitem);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, OSIsoft.AF.UI.Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
            }
        }

        private void afListViewAlphabetic_SubitemChanged(object sender, SubitemClickEventArgs e)
        {
            // Built once from the list font and kept for later edits.
            if (boldFont == null)
            {
                boldFont = new Font(afListViewAlphabetic.Font, FontStyle.Bold);
            }

            // Bolding the row is what tells Save to write this attribute.
            e.Item.Font = boldFont;
        }

        // returns true if the item at the specified index has the default value
        private Boolean IsDefaultValue(ListViewItem item)
        {
            // Returns true when there is no point class, when the class default is null, or when
            // the default's invariant text equals the cell text by ordinal comparison; a default
            // of 0 gives "0", so a cell reading "0.0" returns false.
            if (pointClass != null)
            {
                string name = item.Text;
                string value = item.SubItems[1].Text;

                object defaultValue = pointClass.GetAttributeValue(name);
                if (defaultValue != null && String.Compare(Convert.ToString(defaultValue, CultureInfo.InvariantCulture), value, StringComparison.Ordinal) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Matching ignores case through ToLowerInvariant, so "PointID" becomes "pointid" and
        /// returns true; null or empty names also count as system assigned.
        /// </summary>
        internal static bool IsSystemAssignedAttribute(string attrName)
        {
            if (String.IsNullOrEmpty(attrName))
                return true;

            switch (attrName.ToLowerInvariant())
            {
                case "tag":
                case "(tag)":
                case "pointid":
                case "scrptid":
                case "ptclassid":
                case "ptclassname":
                case "ptclassrev":
                case "recno":
                case "srcptid":
                case "creator":
                case "creationdate":
                case "changer":
                case "changedate":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, not from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: positions and texts come from the resource file through
        /// ApplyResources, the list view's SubitemClicked and SubitemChanged handlers are wired
        /// here, and the completion editor is added to the page itself rather than to the list.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralPIPointPage));
            this.valueName = new AFTextBoxCtrl();
            this.labelName = new AFLabel();
            this.labelSnapShot = new AFLabel();
            this.txtSnapshot = new AFTextBoxCtrl();
            this.labelTimeStamp = new AFLabel();
            this.txtTimeStamp = new AFTextBoxCtrl();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageAlphabetic = new System.Windows.Forms.TabPage();
            this.afListViewAlphabetic = new AFListView();
            this.editControlWithCompletionAid2 = new EditControlWithCompletionAid();
            this.tabControl.SuspendLayout();
            this.tabPageAlphabetic.SuspendLayout();
            this.SuspendLayout();
            // 
            // valueName
            // 
            resources.ApplyResources(this.valueName, "valueName");
            this.valueName.Name = "valueName";
            this.valueName.ReadOnly = true;
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.BackColor = System.Drawing.Color.Transparent;
            this.labelName.Name = "labelName";
            // 
            // labelSnapShot
            // 
            resources.ApplyResources(this.labelSnapShot, "labelSnapShot");
            this.labelSnapShot.BackColor = System.Drawing.Color.Transparent;
            this.labelSnapShot.Name = "labelSnapShot";
            // 
            // txtSnapshot
            // 
            resources.ApplyResources(this.txtSnapshot, "txtSnapshot");
            this.txtSnapshot.Name = "txtSnapshot";
            this.txtSnapshot.ReadOnly = true;
            // 
            // labelTimeStamp
            // 
            resources.ApplyResources(this.labelTimeStamp, "labelTimeStamp");
            this.labelTimeStamp.BackColor = System.Drawing.Color.Transparent;
            this.labelTimeStamp.Name = "labelTimeStamp";
            // 
            // txtTimeStamp
            // 
            resources.ApplyResources(this.txtTimeStamp, "txtTimeStamp");
            this.txtTimeStamp.Name = "txtTimeStamp";
            this.txtTimeStamp.ReadOnly = true;
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.tabPageAlphabetic);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPageAlphabetic
            // 
            this.tabPageAlphabetic.Controls.Add(this.afListViewAlphabetic);
            resources.ApplyResources(this.tabPageAlphabetic, "tabPageAlphabetic");
            this.tabPageAlphabetic.Name = "tabPageAlphabetic";
            this.tabPageAlphabetic.UseVisualStyleBackColor = true;
            // 
            // afListViewAlphabetic
            // 
            resources.ApplyResources(this.afListViewAlphabetic, "afListViewAlphabetic");
            this.afListViewAlphabetic.HideSelection = false;
            this.afListViewAlphabetic.Name = "afListViewAlphabetic";
            this.afListViewAlphabetic.ShowItemToolTips = true;
            this.afListViewAlphabetic.UseCompatibleStateImageBehavior = false;
            this.afListViewAlphabetic.View = System.Windows.Forms.View.Details;
            this.afListViewAlphabetic.SubitemClicked += new System.EventHandler<SubitemClickEventArgs>(this.afListViewAlphabetic_SubitemClicked);
            this.afListViewAlphabetic.SubitemChanged += new System.EventHandler<SubitemClickEventArgs>(this.afListViewAlphabetic_SubitemChanged);
            // 
            // editControlWithCompletionAid2
            // 
            resources.ApplyResources(this.editControlWithCompletionAid2, "editControlWithCompletionAid2");
            this.editControlWithCompletionAid2.Editing = false;
            this.editControlWithCompletionAid2.Name = "editControlWithCompletionAid2";
            this.editControlWithCompletionAid2.SelectedText = "";
            this.editControlWithCompletionAid2.SelectionLength = 0;
            this.editControlWithCompletionAid2.SelectionStart = 0;
            this.editControlWithCompletionAid2.TabStop = false;
            this.editControlWithCompletionAid2.UseEscapeAsCancel = true;
            this.editControlWithCompletionAid2.UseReturnAsAccept = true;
            // 
            // GeneralPIPointPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.editControlWithCompletionAid2);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.txtTimeStamp);
            this.Controls.Add(this.labelTimeStamp);
            this.Controls.Add(this.txtSnapshot);
            this.Controls.Add(this.labelSnapShot);
            this.Controls.Add(this.valueName);
            this.Controls.Add(this.labelName);
            this.Name = "GeneralPIPointPage";
            this.tabControl.ResumeLayout(false);
            this.tabPageAlphabetic.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
