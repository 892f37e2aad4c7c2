/*
 * Lets the user pick one or more PI point attribute names. The point classes offered by the
 * servers checked in the server control are merged into the combo box. The attributes of the
 * chosen class on every server are then merged, de-duplicated and listed. InitializePointClasses
 * fills the combo box and UpdateList fills the list; both run in OnLoad and again when the timer
 * fires after the server selection changes, while a class change runs only UpdateList. Each list
 * item shows a possibly localized label and keeps the raw attribute key in its Tag, which
 * SelectedItems returns. OK is enabled only while at least one item is selected.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.Dialog
{
    /// <summary>
    /// Component used to display list to select a PI point attribute
    /// </summary>
    internal class SelectPointAttributes : AFFormBase
    {
        /// <summary>
        /// Stays false until OnLoad has filled the combo box and the list. All three refresh
        /// handlers return early until then, so setting SelectedIndex inside the first
        /// InitializePointClasses does not trigger an extra UpdateList.
        /// </summary>
        bool mOnLoadCompleted;

        #region Windows Form Designer generated code

        /// <summary>
        /// The timer is created with this container, so disposing the container in Dispose also
        /// disposes the timer.
        /// </summary>
        private IContainer components;
        private AFLabel labelPIServers;
        private MultiSelectPIServerCtrl multiSelectPIServerCtrl;
        private AFLabel labelPointClass;
        private AFComboBox cmbPointClass;        
        private AFListView afListView;
        private AFLabel labelPointAttribute;
        private AFButton btnCancel;
        private AFButton btnOK;
        /// <summary>
        /// Debounce for server changes. Its Interval is set to 1500 ms in InitializeComponent; each
        /// server change restarts it, and its Tick rebuilds the classes and the list once.
        /// </summary>
        private System.Windows.Forms.Timer timer;

        /// <summary>
        /// Constructor
        /// </summary>
        public SelectPointAttributes()
        {
            InitializeComponent();

            afListView.DoubleClick += new EventHandler(afListView_DoubleClick);
            afListView.SelectedIndexChanged += new EventHandler(afListView_SelectedIndexChanged);

            cmbPointClass.SelectedIndexChanged += new EventHandler(cmbPointClass_SelectedIndexChanged);
            multiSelectPIServerCtrl.TextChanged += new EventHandler(multiSelectPIServerCtrl_TextChanged);

            SetDefaultRegistryKey();

            // With no small image list, the items are drawn without icons.
            afListView.SmallImageList = null;
        }


        /// <summary>
        /// Checks to see if OKButton should be enabled
        /// </summary>
        private void CheckOKButton()
        {
            // Called after every selection change and after every rebuild of the list.
            btnOK.Enabled = (afListView.SelectedIndices.Count > 0);
        }

        void afListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckOKButton();
        }

        private void multiSelectPIServerCtrl_TextChanged(object sender, EventArgs e)
        {
            // Do not refresh list if the control has not completed loading
            // Also do not update list when the form is initializing, in order
            // to speed up vertical resizing of the form
            if (! mOnLoadCompleted || Initializing)
                return;

            // OK is disabled while the list is stale. Stop followed by Start restarts the
            // countdown, so three changes 500 ms apart produce a single refresh, 1500 ms after the
            // last change.
            btnOK.Enabled = false;
            timer.Stop();
            timer.Start();
        }

        void cmbPointClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Do not refresh list if the control has not completed loading
            // Also do not update list when the form is initializing, in order
            // to speed up vertical resizing of the form
            if (!mOnLoadCompleted || Initializing)
                return;

            // The server set is unchanged here, so only the attributes are reloaded, not the
            // classes.
            UpdateList();
        }

        void afListView_DoubleClick(object sender, EventArgs e)
        {
            // On a modal form, setting DialogResult closes the dialog. Double-clicking empty space
            // therefore does nothing.
            if (afListView.ListHasSelectedItems) {
                DialogResult = DialogResult.OK;
            }
        }


        /// <summary>
        /// Initially Checked ServerNames to display in this PI Servers multiselect control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public string InitiallyCheckedServerNames
        {
            get
            {
                return multiSelectPIServerCtrl.InitiallyCheckedServerNames;
            }
            set
            {
                multiSelectPIServerCtrl.InitiallyCheckedServerNames = value;
            }
        }
        
        /// <summary>
        /// The selected items from the list of point attributes
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public List<string> SelectedItems
        {
            get
            {
                // Returns null, not an empty list, when nothing is selected, so callers must check
                // for null.
                if (afListView.SelectedIndices.Count <= 0)
                    return null;

                List<string> items = new List<string>();

                foreach (int i in afListView.SelectedIndices)
                {
                    ListViewItem lvi = afListView.Items[i];
                    if (lvi != null)
                    {
                        // UpdateList keeps the bare attribute key in the item's Tag. The
                        // display text is used only when no key is stored.
                        string point = lvi.Tag as string ?? lvi.Text;

                        // Empty keys are skipped, so the list can be shorter than the number of
                        // selected items.
                        if (! string.IsNullOrEmpty(point))
                            items.Add(point);
                    }
                }
                return items;
            }
        }

        /// <summary>
        /// Initializes the list of point classes
        /// </summary>
        private void InitializePointClasses()
        {
            // Keep a memory of originally selected matter
            string originallySelectedPointClass = "classic";
            // Remembers the current class so it can be reselected after the rebuild. On the first
            // call the combo box is empty, so the literal default is used.
            if(cmbPointClass.Items.Count > 0 && cmbPointClass.SelectedIndex >= 0)
                originallySelectedPointClass = cmbPointClass.Items[cmbPointClass.SelectedIndex] as string;

            cmbPointClass.Items.Clear();

            try
            {
                // The finally block restores the cursor on every path, including the early return
                // when there are no servers.
                Cursor = Cursors.WaitCursor;

                // For each server, retrieve available point classes
                List<PIServer> servers = multiSelectPIServerCtrl.Servers;
                // Are there any servers in the list here?
                if (servers == null)
                    return;

                // Merges names across servers. For example, if one server offers classes A and B
                // and another offers B and C, the combo box gets A, B and C.
                HashSet<string> pointClassNames = new HashSet<string>();
                foreach (PIServer s in servers)
                {
                    if (s == null)
                        continue;

                    // If one server fails to connect, the error is shown and that server is
                    // skipped; the other servers are still read.
                    try
                    {
                        // if not connected, try to connect here.
                        if(!s.ConnectionInfo.IsConnected)
                            s.Connect(false);
                    }
                    catch (Exception error)
                    {
                        DisplayErrorMessage(error);
                        continue;
                    }

                    PIPointClasses pointClasses = s.PointClasses;
                    if (pointClasses == null || pointClasses.Count <= 0)
                        continue;

                    foreach (PIPointClass pointClass in pointClasses)
                    {
                        if (pointClass == null)
                            continue;

                        string pointClassName = pointClass.Name;
                        if (string.IsNullOrEmpty(pointClassName) || pointClassNames.Contains(pointClassName))
                            continue;

                        pointClassNames.Add(pointClassName);
                    }
                }

                // Add point classes to combo box
                List<string> sortedList = pointClassNames.ToList();

                foreach (string pointClassName in sortedList)
                {
                    cmbPointClass.Items.Add(pointClassName);
                }

                if (cmbPointClass.Items.Count > 0)
                {
                    int index = 0;

                    // Did the user have something originally selected?
                    if (!string.IsNullOrEmpty(originallySelectedPointClass))
                    {
                        // FindString returns the first item that starts with the text, ignoring
                        // case. So if class "A" is gone but "AB" exists, "AB" is chosen; if
                        // nothing matches, index stays 0.
                        int tempIndex = cmbPointClass.FindString(originallySelectedPointClass);
                        if (tempIndex >= 0)
                            index = tempIndex;
                    }
                    // Setting the index can raise SelectedIndexChanged, whose handler runs
                    // UpdateList only after load has completed.
                    cmbPointClass.SelectedIndex = index;
                }
            }
            catch (Exception error)
            {
                DisplayErrorMessage(error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Update the list with point attributes
        /// </summary>
        private void UpdateList()
        {
            // Cleared first, so any early return below leaves an empty list, and the finally block
            // then disables OK.
            afListView.Items.Clear();

            try
            {
                Cursor = Cursors.WaitCursor;

                // The single column is added only on the first call. It spans the client width,
                // and its header is hidden.
                if (afListView.Columns.Count <= 0)
                {
                    int column = afListView.Columns.Add(new ColumnHeader());

                    if (column >= 0)
                    {
                        afListView.Columns[column].Name = "Point Attribute";
                        afListView.Columns[column].Text = DrawingHelper.StripAmpersandAndColon("Point Attribute");
                        afListView.Columns[column].Width = ClientSize.Width;
                    }

                    afListView.HeaderStyle = ColumnHeaderStyle.None;
                }

                try
                {
                    // With no class selected, the list stays empty; the finally block still runs.
                    object pointClassObject = cmbPointClass.AFSelection;
                    if (pointClassObject == null)
                        return;

                    string pointClass = pointClassObject.ToString();

                    if (string.IsNullOrEmpty(pointClass))
                        return;

                    HashSet<string> totalList = new HashSet<string>();
                    List<PIServer> servers = multiSelectPIServerCtrl.Servers;
                    if (servers != null && servers.Count > 0)
                    {
                        foreach (PIServer s in servers)
                        {
                            if (s == null)
                                continue;

                            try
                            {
                                // if not connected, try to connect here.
                                if (!s.ConnectionInfo.IsConnected)
                                    s.Connect(false);
                            }
                            catch (Exception error)
                            {
                                DisplayErrorMessage(error);
                                continue;
                            }

                            PIPointClasses pointClasses = s.PointClasses;
                            // Servers that do not define the chosen class add nothing.
                            if(pointClasses == null || pointClasses.Count <= 0 || !pointClasses.Contains(pointClass))
                                continue;

                            PIPointClass thePointClass = pointClasses[pointClass];
                            if (thePointClass == null)
                                continue;

                            // Only the dictionary keys are used as attribute names; the values are
                            // ignored.
                            IDictionary<string, object> attributes  = thePointClass.GetAttributes();
                            if(attributes == null || attributes.Count <= 0)
                                continue;

                            foreach(KeyValuePair<string, object> keyValuePair in attributes)
                            {
                                if(!string.IsNullOrEmpty(keyValuePair.Key) && ! totalList.Contains(keyValuePair.Key))
                                    totalList.Add(keyValuePair.Key);
                            }
                        }

                        // No attributes on any server leaves the list empty.
                        if (totalList == null || totalList.Count <= 0)
                            return;

                        List<string> filteredList = totalList.ToList();

                        // Build the display list for attributes showing the localized name, but
                        // keeping the key the same
                        List<string> displayList = new List<string>();
                        Dictionary<string, string> keysByDisplay = new Dictionary<string, string>();

                        foreach (string attribute in filteredList)
                        {
                            string entry = attribute;

                            // For attributes with a localized name, the label combines that name
                            // and the key through a resource format string; otherwise the label is
                            // the key itself.
                            if (PIServerHelper.HasLocalizedPIPointAttribute(attribute))
                            {
                                string localizedAttribute = PIServerHelper.GetLocalizedPIPointAttribute(attribute);
                                if (! string.IsNullOrEmpty(localizedAttribute))
                                    entry = string.Format(Properties.NonTranslatable.FMT_PIPointAttributeMapping, localizedAttribute, attribute);
                            }

                            displayList.Add(entry);
                            // The indexer assignment lets a repeated label overwrite the earlier
                            // key instead of throwing, so the last key wins.
                            keysByDisplay[entry] = attribute;
                        }
                        
                        // Sorting is done on the labels, so the order follows what the user sees
                        // rather than the keys.
                        displayList.Sort(new SimpleStringSorter());

                        foreach(string displayEntry in displayList)
                        {
                            ListViewItem lvi = new ListViewItem(displayEntry);

                            if(lvi != null)
                            {
                                // SelectedItems reads this key back instead of the label.
                                lvi.Tag = keysByDisplay[displayEntry];
                                afListView.Items.Add(lvi);
                            }
                        }
                    }
                    else
                    {
                        // Caught by the catch below and shown as a message; the list stays empty.
                        throw new Exception(Resources.ERR_PleaseAddAPIServer);
                    }
                }
                catch (Exception error)
                {
                    DisplayErrorMessage(error);
                }
            }
            finally
            {
                // The rebuild cleared the selection, so this normally leaves OK disabled until the
                // user picks an item.
                CheckOKButton();
                Cursor = Cursors.Default;
            }
        }
       
        /// <summary>
        /// Returns an empty string for null; otherwise returns AFValueTypedCell.GetString's text
        /// for the value.
        /// </summary>
        private string GetText(object value)
        {
            string text = string.Empty;

            if(value != null)
            {
                text = AFValueTypedCell.GetString(value);
            }

            return text;
        }

        /// <summary>
        /// OnLoad events
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Classes are loaded first because UpdateList reads the selected class from the combo
            // box.
            InitializePointClasses();
            UpdateList();

            // The base call raises Load after both controls are filled.
            base.OnLoad(e);

            // Set last, so the handlers run nothing during the initial fill.
            mOnLoadCompleted = true;
        }

        /// <summary>
        /// Requests help
        /// </summary>
        /// <param name="hevent"></param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // A handler reached through the base call can mark the event handled; in that case
            // this dialog's own topic is not shown.
            base.OnHelpRequested(hevent);

            if (hevent.Handled)
                return;

            AFHelp.ShowHelpTopic("AF.chm", "GUID-7FE12796-DC9D-4DC8-93ED-6A361C143F69.html");
            hevent.Handled = true;
        }

        /// <summary>
        /// Respond to timer to update list.
        /// We are only updating the list 1500 ms after a PI Server selection
        /// was made. This way if the user is trying to read off descriptive
        /// text in the control to find PI servers they don't want, there is
        /// not a delay associated with lots of UpDated Lists
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Same guard as the other handlers. The timer keeps running, so it retries on the next
            // tick.
            if(!mOnLoadCompleted || Initializing)
            return;

            // Stopped first so it fires once per burst of changes; only another server change
            // starts it again.
            timer.Stop();
            // The server set has changed, so the classes are rebuilt before the list that depends
            // on them.
            InitializePointClasses();
            UpdateList();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectPointAttributes));
            this.labelPIServers = new OSIsoft.AF.UI.AFLabel();
            this.multiSelectPIServerCtrl = new OSIsoft.AF.UI.MultiSelectPIServerCtrl();
            this.labelPointClass = new OSIsoft.AF.UI.AFLabel();
            this.cmbPointClass = new OSIsoft.AF.UI.AFComboBox();
            this.afListView = new OSIsoft.AF.UI.AFListView();
            this.labelPointAttribute = new OSIsoft.AF.UI.AFLabel();
            this.btnCancel = new OSIsoft.AF.UI.AFButton();
            this.btnOK = new OSIsoft.AF.UI.AFButton();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelPIServers
            // 
            resources.ApplyResources(this.labelPIServers, "labelPIServers");
            this.labelPIServers.BackColor = System.Drawing.Color.Transparent;
            this.labelPIServers.Name = "labelPIServers";
            // 
            // multiSelectPIServerCtrl
            // 
            resources.ApplyResources(this.multiSelectPIServerCtrl, "multiSelectPIServerCtrl");
            this.multiSelectPIServerCtrl.BackColor = System.Drawing.Color.Transparent;
            this.multiSelectPIServerCtrl.Name = "multiSelectPIServerCtrl";
            // 
            // labelPointClass
            // 
            resources.ApplyResources(this.labelPointClass, "labelPointClass");
            this.labelPointClass.BackColor = System.Drawing.Color.Transparent;
            this.labelPointClass.Name = "labelPointClass";
            // 
            // cmbPointClass
            // 
            resources.ApplyResources(this.cmbPointClass, "cmbPointClass");
            this.cmbPointClass.DropDownHeight = 1200;
            this.cmbPointClass.FormattingEnabled = true;
            this.cmbPointClass.Name = "cmbPointClass";
            // 
            // afListView
            // 
            resources.ApplyResources(this.afListView, "afListView");
            this.afListView.HideSelection = false;
            this.afListView.LabelEdit = false;
            this.afListView.Name = "afListView";
            this.afListView.ShowItemToolTips = true;
            this.afListView.UseCompatibleStateImageBehavior = false;
            this.afListView.View = System.Windows.Forms.View.Details;
            // 
            // labelPointAttribute
            // 
            resources.ApplyResources(this.labelPointAttribute, "labelPointAttribute");
            this.labelPointAttribute.BackColor = System.Drawing.Color.Transparent;
            this.labelPointAttribute.Name = "labelPointAttribute";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // timer
            // 
            this.timer.Interval = 1500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // SelectPointAttributes
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.labelPointAttribute);
            this.Controls.Add(this.afListView);
            this.Controls.Add(this.cmbPointClass);
            this.Controls.Add(this.labelPointClass);
            this.Controls.Add(this.labelPIServers);
            this.Controls.Add(this.multiSelectPIServerCtrl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectPointAttributes";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
