/*
 * Shows a modal picker that lists a database's element templates, filtered by category and by the
 * kind of object being created, and also lets the user choose a reference type. The constructor
 * stores the inputs, and OnLoad fills the category and reference-type combos and then calls
 * FillTemplatesListView. The selection handlers write back into the template, category and
 * referenceType fields, and the public properties return those fields. Changing the category
 * refills the template list, and choosing the untagged 'none' row yields a null template. Setting
 * ChangeElementTemplate swaps the reference-type controls for a warning and relabels the parent
 * box as a name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
	internal class ChooseElementTemplateDialog : AFFormBase
	{
		private AFDatabase database;
		private Type instanceType;
		private AFCategory category;
		private AFReferenceType referenceType;
		private AFElementTemplate template;
		/// <summary>
		/// Shown by name in the read-only parent box; when null, OnLoad hides the box and its
		/// label.
		/// </summary>
		private object parentOrName;
		/// <summary>
		/// Changed only through ChangeElementTemplate, whose setter also flips control visibility
		/// and the parent label text.
		/// </summary>
		private bool changeElementTemplate;

		private IContainer components;
		private Button btnOK;
		private Button btnCancel;
		private Label labelReferenceType;
		private AFComboBox comboReferenceTypes;
		private ListView listTemplates;
		private Label label2;
		private Label label4;
		private AFComboBox comboCategories;
		private ColumnHeader columnName;
		private TextBox labelWarning;
		private TextBox txtParent;
		private Label labelParent;

		public ChooseElementTemplateDialog(AFDatabase database, AFElementTemplate template, Type instanceType, AFReferenceType referenceType,
			AFCategory category, object parentOrName)
		{
            // Only the database is required. An invalid category, reference type or template is
            // ignored and its field stays null, which later code reads as no filter or no
            // preselection.
            if (!AFFormBase.AFValid(database))  throw new ArgumentNullException("database");

			this.database = database;
            if (AFFormBase.AFValid(category)) this.category = category;
			this.instanceType = instanceType;
            if (AFFormBase.AFValid(referenceType)) this.referenceType = referenceType;
            if (AFFormBase.AFValid(template)) this.template = template;
			this.parentOrName = parentOrName;


            this.InitializeComponent();
            // Items take image keys from this shared list; Dispose clears the reference again.
            this.listTemplates.SmallImageList = AFImageList.ImageListAFObject16;
			this.SetDefaultRegistryKey();

			// Any other instance type keeps the label text from the resources.
			if (instanceType == typeof(AFTransfer)) this.label2.Text = Properties.Resources.LABEL_TransferTemplate;
			else if (instanceType == typeof(AFEventFrame)) this.label2.Text = Properties.Resources.LABEL_EventFrameTemplate;
			else if (instanceType == typeof(AF.Modeling.AFModel)) label2.Text = Properties.Resources.LABEL_ModelTemplate;
			else if (instanceType == typeof(AF.Analysis.AFAnalysis)) label2.Text = Properties.Resources.LABEL_AnalysisTemplate;
			else if (instanceType == typeof(AF.Analysis.AFCase)) label2.Text = Properties.Resources.LABEL_CaseTemplate;

			ChooseElementTemplateAdvancedDialog.SetTitle(this, instanceType);
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches the shared image list assigned in the constructor before the components
				// are disposed.
				if (this.listTemplates != null)
                    this.listTemplates.SmallImageList = null;

				if (this.components != null)
                    this.components.Dispose();
			}

			base.Dispose(disposing);
		}


		public AFElementTemplate ElementTemplate
		{
			get { return template; }
		}


		public Type InstanceType
		{
			get { return instanceType; }
		}


		public AFReferenceType ReferenceType
		{
			get { return referenceType; }
		}


		public bool ChangeElementTemplate
		{
			get { return changeElementTemplate; }

			set
			{
				// Controls change only on a real change of value, so setting the same value twice
				// does nothing.
				if (value != changeElementTemplate)
				{
					changeElementTemplate = value;
					this.comboReferenceTypes.Visible = !value;
					this.labelReferenceType.Visible = !value;
					this.labelWarning.Visible = value;
					this.labelParent.Text = value ? Properties.Resources.LABEL_Name : Properties.Resources.LABEL_Parent;
				}
			}
		}


		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try
			{
                if (parentOrName != null)
				{
					string name = AFHelper.GetName(parentOrName);
					this.txtParent.Text = name;
				}
				else
				{
					this.labelParent.Visible = false;
					this.txtParent.Visible = false;
				}

				this.FillTemplatesListView();

				AFCategories categories = this.database.ElementCategories;
                // Sorting is skipped for paged collections; reference types and templates follow
                // the same pattern.
                if (!AFHelper.PagedCollection(categories)) categories.Sort();

                this.comboCategories.BeginUpdate();
				// The 'Any' entry at index 0 is not an AFCategory, so selecting it sets category
				// to null and refills the list without a category filter.
				this.comboCategories.Items.Add(Properties.Resources.LABEL_Any);

				foreach (AFCategory c in this.database.ElementCategories)
					if (!c.IsDeleted)
						this.comboCategories.Items.Add(c);

                if (this.category != null)
                    this.comboCategories.AFSelection = this.category;
                else
                    this.comboCategories.SelectedIndex = 0;

				this.comboCategories.EndUpdate();

                // Transfers take no reference type, so the combo is hidden, and the last step of
                // this method hides its label too.
                if (this.instanceType == typeof(AFTransfer))
                {
                    this.comboReferenceTypes.Visible = false;
                }
                else
                {
                    AFReferenceTypes referenceTypes = this.database.ReferenceTypes;

                    if (!AFHelper.PagedCollection(referenceTypes)) referenceTypes.Sort();

                    try
                    {
                        this.comboReferenceTypes.BeginUpdate();

                        this.comboReferenceTypes.PrepareSort(referenceTypes);
                        foreach (AFReferenceType referenceType in referenceTypes)
                            if (!referenceType.IsDeleted && referenceType.Strength != AFReferenceStrength.Weak)
                                this.comboReferenceTypes.Items.Add(referenceType);

                        // A missing or weak preset falls back to the database's standard
                        // parent-child type. If that type cannot be selected either, the first
                        // listed type is used below.
                        if (!AFFormBase.AFValid(this.referenceType) || this.referenceType.Strength == AFReferenceStrength.Weak)
                            this.referenceType = AFHelper.StandardParentChild(this.database);

                        if (this.referenceType != null)
                            this.comboReferenceTypes.AFSelection = this.referenceType;

                        if (this.comboReferenceTypes.AFSelection == null && this.comboReferenceTypes.Items.Count > 0)
                        {
                            this.referenceType = this.comboReferenceTypes.Items[0] as AFReferenceType;
                            this.comboReferenceTypes.SelectedIndex = 0;
                        }
                    }
                    catch { }
                    finally { this.comboReferenceTypes.EndUpdate(); }
                }

                this.labelReferenceType.Visible = this.comboReferenceTypes.Visible;
			}
			catch { }
		}


		private void FillTemplatesListView()
		{
			AFElementTemplates templates	= this.database.ElementTemplates;
			ListViewItem selectedItem		= null;

			try
			{
                if (!AFHelper.PagedCollection(templates)) templates.Sort();
				this.listTemplates.BeginUpdate();

                // Scrolling is off from InitializeComponent until at least one template exists.
                if (templates.Count > 0)
					this.listTemplates.Scrollable = true;

				this.listTemplates.Items.Clear();
				ListViewItem newItem = null;
				
				bool hasTransfer	= this.instanceType == typeof(AFTransfer);
				bool hasEventFrame	= this.instanceType == typeof(AFEventFrame);

				// add 'none' entry
                if (this.database != null && hasTransfer)
                {
                    AFSecurity security = this.database.GetSecurity(AFSecurityItem.Transfer);
                    if (security != null && security.CanWriteData)
                        this.listTemplates.Items.Add(Properties.Resources.LABEL_NoneEntry, 0);
                }
                else if (this.database != null && hasEventFrame)
                {
                    AFSecurity security = this.database.GetSecurity(AFSecurityItem.EventFrame);
                    if (security != null && security.CanWriteData)
                        this.listTemplates.Items.Add(Properties.Resources.LABEL_NoneEntry, 0);
                }
                else this.listTemplates.Items.Add(Properties.Resources.LABEL_NoneEntry, 0);

				if (!AFFormBase.AFValid(this.ElementTemplate)) 
					selectedItem = newItem;

				foreach (AFElementTemplate etemplate in templates)
				{
                    if (!AFFormBase.AFValid(etemplate)) continue;
                    if (this.category != null && etemplate.Categories[this.category.Name] == null) continue;
                    // A template is kept when no instance type is set or the types match exactly.
                    // Except for event frames, it is also kept when its type derives from the
                    // requested one. So a request for event frames rejects a template whose type
                    // is a subclass of AFEventFrame.
                    if (this.instanceType != null && this.instanceType != etemplate.InstanceType && (hasEventFrame == true || (etemplate.InstanceType.IsSubclassOf(this.instanceType) == false))) continue;

					// Base-only templates are never listed.
					if (!etemplate.BaseTemplateOnly) {
						// For transfers and event frames, a template is also hidden unless its own
						// security allows writing data.
						if (hasTransfer || hasEventFrame)
						{
							IAFSecurable sem = etemplate as IAFSecurable;
							if (sem == null || sem.Security == null || !sem.Security.CanWriteData) 
								continue;
						}

						string lvItemName = etemplate.Name;

						newItem = this.listTemplates.Items.Add(lvItemName, AFImageList.GetStatelessImageKey(AFImageList.ImageListAFObject16, etemplate));
						newItem.Tag = etemplate;

						// A row matching the preset template is marked so it can be reselected
						// after EndUpdate.
						if (etemplate == this.ElementTemplate)
							selectedItem = newItem;
					}
				}

				if (this.listTemplates.Columns.Count > 0)
					this.listTemplates.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
				this.listTemplates.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);

				// When nothing is selected, the first row is selected, and that is the 'none' row
				// whenever that row was added.
				if (this.listTemplates.SelectedItems.Count == 0 && this.listTemplates.Items.Count > 0)
					this.listTemplates.SelectedIndices.Add(0);
			}
			finally
			{
				this.listTemplates.HeaderStyle = ColumnHeaderStyle.None;
				this.listTemplates.EndUpdate();

				// Selection is applied after EndUpdate so the preset row ends up focused, selected
				// and scrolled into view.
				if (selectedItem != null)
				{
					this.listTemplates.SelectedItems.Clear();
					this.listTemplates.SelectedIndices.Clear();
					selectedItem.Focused	= true;
					selectedItem.Selected	= true;
					selectedItem.EnsureVisible();
				}
			}

			// OK needs exactly one selected row. The list is single-select, so OK is disabled only
			// when nothing is selected.
			this.btnOK.Enabled = this.listTemplates.SelectedItems.Count == 1;
		}

		private void listTemplates_Resize(object sender, EventArgs e)
		{
			// Keeps the single column as wide as the list so that full-row selection spans the
			// whole width.
			this.columnName.Width	= this.listTemplates.ClientSize.Width;
		}

		private void listTemplates_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The 'none' row has no Tag, so choosing it or clearing the selection both leave
			// template null.
			if (listTemplates.SelectedItems.Count == 1) template = listTemplates.SelectedItems[0].Tag as AFElementTemplate;
            else template = null;
		}

		private void listTemplates_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// A double-click closes the dialog with OK.
			if (this.listTemplates.SelectedItems.Count > 0) this.DialogResult = DialogResult.OK;
		}

		private void comboCategories_SelectedIndexChanged(object sender, EventArgs e)
		{
			AFCategory c = this.comboCategories.SelectedItem as AFCategory;

			// The list is refilled only on an actual change; for example, picking 'Any' twice
			// refills only the first time.
			if (c != this.category)
			{
				this.category = c;
				this.FillTemplatesListView();
			}
		}

		private void comboReferenceTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Any item that is not an AFReferenceType makes the field null.
			referenceType = this.comboReferenceTypes.SelectedItem as AFReferenceType;
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			// A handler of the base help event has already responded, so nothing more is shown.
			if (hevent.Handled)
				return;

			// This is the default topic for instance types that have no entry of their own below.
			string topic = "GUID-2027095F-B60D-4642-9908-63A8A4EEA5E5.html";

			if (this.InstanceType == typeof(AFElement)) topic = "GUID-B947F61D-12F9-4D73-9042-D6684B607660.html";
			else if (this.InstanceType == typeof(AF.EventFrame.AFEventFrame)) topic = "GUID-116DD1C8-1744-4F4F-A0C3-A1311AF39E03.html";
			else if (this.InstanceType == typeof(AF.EventFrame.AFTransfer)) topic = "GUID-B6C9A634-77DD-463F-8F39-D48A092A1998.html";
			else if (this.InstanceType == typeof(OSIsoft.AF.Modeling.AFModel)) topic = "GUID-7CBA21DC-817C-4B9C-80CE-8E316A04012F.html";

            AFHelp.ShowHelpTopic("AF.chm", topic);
			hevent.Handled = true;
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ChooseElementTemplateDialog));
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.labelReferenceType = new Label();
			this.comboReferenceTypes = new AFComboBox();
			this.listTemplates = new ListView();
			this.columnName = new ColumnHeader();
			this.label2 = new Label();
			this.label4 = new Label();
			this.comboCategories = new AFComboBox();
			this.labelWarning = new TextBox();
			this.txtParent = new TextBox();
			this.labelParent = new Label();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// labelReferenceType
			// 
			resources.ApplyResources(this.labelReferenceType, "labelReferenceType");
			this.labelReferenceType.Name = "labelReferenceType";
			// 
			// comboReferenceTypes
			// 
			resources.ApplyResources(this.comboReferenceTypes, "comboReferenceTypes");
			this.comboReferenceTypes.FormattingEnabled = true;
			this.comboReferenceTypes.Name = "comboReferenceTypes";
			this.comboReferenceTypes.SelectedIndexChanged += new EventHandler(this.comboReferenceTypes_SelectedIndexChanged);
			// 
			// listTemplates
			// 
			resources.ApplyResources(this.listTemplates, "listTemplates");
			this.listTemplates.Columns.AddRange(new ColumnHeader[] { this.columnName });
			this.listTemplates.FullRowSelect = true;
			this.listTemplates.HeaderStyle = ColumnHeaderStyle.None;
			this.listTemplates.HideSelection = false;
			this.listTemplates.MultiSelect = false;
			this.listTemplates.Name = "listTemplates";
			this.listTemplates.Scrollable = false;
			this.listTemplates.ShowGroups = false;
			this.listTemplates.UseCompatibleStateImageBehavior = false;
			this.listTemplates.View = View.Details;
			this.listTemplates.SelectedIndexChanged += new EventHandler(this.listTemplates_SelectedIndexChanged);
			this.listTemplates.MouseDoubleClick += new MouseEventHandler(this.listTemplates_MouseDoubleClick);
			this.listTemplates.Resize += new EventHandler(this.listTemplates_Resize);
			// 
			// columnName
			// 
			this.columnName.Name = "columnName";
			resources.ApplyResources(this.columnName, "columnName");
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// comboCategories
			// 
			resources.ApplyResources(this.comboCategories, "comboCategories");
			this.comboCategories.FormattingEnabled = true;
			this.comboCategories.Name = "comboCategories";
			this.comboCategories.Sorted = false;
			this.comboCategories.SelectedIndexChanged += new EventHandler(this.comboCategories_SelectedIndexChanged);
			// 
			// labelWarning
			// 
			resources.ApplyResources(this.labelWarning, "labelWarning");
			this.labelWarning.BorderStyle = BorderStyle.None;
			this.labelWarning.Name = "labelWarning";
			this.labelWarning.ReadOnly = true;
			this.labelWarning.TabStop = false;
			// 
			// txtParent
			// 
			resources.ApplyResources(this.txtParent, "txtParent");
			this.txtParent.Name = "txtParent";
			this.txtParent.ReadOnly = true;
			// 
			// labelParent
			// 
			resources.ApplyResources(this.labelParent, "labelParent");
			this.labelParent.Name = "labelParent";
			// 
			// ChooseElementTemplateDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.txtParent);
			this.Controls.Add(this.labelParent);
			this.Controls.Add(this.listTemplates);
			this.Controls.Add(this.comboCategories);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.comboReferenceTypes);
			this.Controls.Add(this.labelReferenceType);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.labelWarning);
			this.Controls.Add(this.label2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChooseElementTemplateDialog";
			this.SaveWindowState = false;
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
