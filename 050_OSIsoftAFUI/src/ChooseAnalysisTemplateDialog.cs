/*
 * Lets the user pick one analysis template from a database. The list can be filtered by a category
 * chosen in a combo box and, optionally, limited to templates whose analysis rule is a model
 * analysis rule. The constructor stores the inputs, and OnLoad fills the template list and the
 * category combo. Every change of category refills the list through FillTemplatesListView. Each
 * selection change in the list writes the chosen template into the template field, which
 * AnalysisTemplate returns after the dialog closes; the "None" row carries no Tag, so picking it
 * yields null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	class ChooseAnalysisTemplateDialog : AFFormBase
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required; the constructor throws ArgumentNullException when it is not a valid AF object.
		/// </summary>
		private AFDatabase			database;
		/// <summary>
		/// Current category filter; null means the "Any" entry and shows templates of every
		/// category.
		/// </summary>
		private AFCategory			category;
		/// <summary>
		/// Holds the template to preselect at first. Once the list is filled, it holds the template
		/// of the single selected row, kept in step by listTemplates_SelectedIndexChanged.
		/// </summary>
		private AFAnalysisTemplate	template;
		/// <summary>
		/// When null, OnLoad hides the parent label and text box; otherwise its name is shown
		/// read-only.
		/// </summary>
		private object				parentOrName;
		
		private System.Windows.Forms.TextBox		txtParent;
		private System.Windows.Forms.Label			labelParent;
		private System.Windows.Forms.Label			label2;
		private System.Windows.Forms.ListView		listTemplates;
		private OSIsoft.AF.UI.AFComboBox			comboCategories;
		private System.Windows.Forms.Label			label4;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.ColumnHeader columnName;

		/// <summary>
		/// Read each time the list is filled, so a change after load takes effect at the next
		/// category change.
		/// </summary>
		private bool mModelAnalysisRulesOnly = false;

		public ChooseAnalysisTemplateDialog(AFDatabase database, AFAnalysisTemplate template, AFCategory category, object parentOrName)
			: base()
		{
			if (!AFFormBase.AFValid(database))
			{
				throw new System.ArgumentNullException("database");
			}
			this.database = database;

			// An invalid category or template is dropped and the field stays null, meaning no
			// filter and no preselection.
			if (AFFormBase.AFValid(category)) this.category = category;

			if (AFFormBase.AFValid(template)) this.template = template;

			this.parentOrName = parentOrName;

			InitializeComponent();

			this.listTemplates.SmallImageList = AFImageList.ImageListAFObject16;
			
			// Need to be last, in order to override defaults
			SetDefaultRegistryKey();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (listTemplates != null)
				{
					// Detaches the image list assigned in the constructor before the controls are
					// disposed.
					listTemplates.SmallImageList = null;
				}

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Public Instance Properties
		[DefaultValue(false)]
		[Browsable(true), Bindable(true), Description("If set only templates that contain AF analysis rules that support model analysis are displayed.")]
		public bool ModelAnalysisRulesOnly
		{
			get{ return mModelAnalysisRulesOnly;}
			set{ mModelAnalysisRulesOnly = value;}
		}

		public AFAnalysisTemplate AnalysisTemplate
		{
			get { return template; }
		}
		#endregion

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			try
			{
			object parent = this.parentOrName;
			if (parent != null)
			{
				string nameOrDescription = AFHelper.GetName(parent);
				this.txtParent.Text = nameOrDescription;
			}
			else
			{
				labelParent.Visible = false;
				txtParent.Visible = false;
			}

			// Fill the Templates ListView
			FillTemplatesListView();

			// Fill the Categories comboBox
			AFCategories categories = database.AnalysisCategories;
			// Paged collections are left in their given order; only non-paged ones are sorted in
			// place.
			if (!AFHelper.PagedCollection(categories))
			{
				categories.Sort();
			}
			comboCategories.BeginUpdate();
			// The first entry is a plain string, not an AFCategory, so selecting it makes
			// comboCategories_SelectedIndexChanged see a null category, which means no filter.
			comboCategories.Items.Add(OSIsoft.AF.UI.Properties.Resources.LABEL_Any);
			foreach (AFCategory cat in database.AnalysisCategories)
			{
				// Deleted categories are not offered.
				if (!cat.IsDeleted)
				{
					comboCategories.Items.Add(cat);
				}
			}

			// Select this.category
			if (category != null)
			{
				comboCategories.AFSelection = category;
			}
			else
			{
				// With no category, the "Any" entry at index 0 is selected; since this.category is
				// already null, the change handler does not refill the list.
				comboCategories.SelectedIndex = 0;
			}

			comboCategories.EndUpdate();

			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.ToString());
				// Errors while loading are not shown to the user; they only go to debug output and
				// fail an assertion in debug builds.
				System.Diagnostics.Debug.Assert(false);
			}
		}


		private void FillTemplatesListView()
		{
			AFAnalysisTemplates templates = database.AnalysisTemplates;
			ListViewItem selectedItem = null;

			try
			{
				if (!AFHelper.PagedCollection(templates))
					templates.Sort();

				this.listTemplates.BeginUpdate();

				// The designer creates the list non-scrollable; scrolling is switched on only when
				// there is at least one template.
				if (templates.Count > 0)
				{
					// Ensures correct setting of listTemplates.Left
					this.listTemplates.Scrollable = true;
				}

				this.listTemplates.Items.Clear();

				ListViewItem xItem = null;

				AFSecurity dbSecurity = this.database.GetSecurity(AFSecurityItem.Element);
				if ((dbSecurity != null) && (dbSecurity.CanWriteData == true))
				{
					// The "None" row uses image index 0 and has no Tag. It is offered only when
					// the user can write data on elements of the database.
					this.listTemplates.Items.Add(Resources.LABEL_NoneEntry, 0);	// default "None" value
				}

				if (!AFFormBase.AFValid(AnalysisTemplate))
					selectedItem = xItem;

				foreach (AFAnalysisTemplate template in templates)
				{
					if (AFFormBase.AFValid(template))
					{
						// A template passes when no category is chosen or when its Categories
						// holds one with the chosen name. Next, it passes the model filter when
						// that option is off, when it has no analysis rule, or when its rule's
						// plug-in is a model analysis rule.
						if ((category == null) ||  (template.Categories[this.category.Name] != null))
						{
							// Insert an or condition here to filter for model analysis rules
							if (!this.ModelAnalysisRulesOnly || (template.AnalysisRule == null) || (AFAnalysisRule.IsModelAnalysisRule(template.AnalysisRule.PlugIn)))
							{
								string name = template.Name;
								xItem = this.listTemplates.Items.Add(name, AFImageList.GetStatelessImageKey(AFImageList.ImageListAFObject16, template));
								xItem.Tag = template;				// Select if this.template is not null
								// Reference comparison with the template to preselect; the
								// matching row is remembered and selected in the finally block.
								if (template == AnalysisTemplate)	// Marks the item to be selected
									selectedItem = xItem;
							}
						}
					}
				}
				
				if (this.listTemplates.Columns.Count > 0)
				{
					this.listTemplates.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
				}

				this.listTemplates.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);

				// With nothing selected yet, the first row is selected. That is the "None" row
				// when present, otherwise the first template, and the selection handler updates
				// template.
				if ((this.listTemplates.SelectedItems.Count == 0) && (this.listTemplates.Items.Count > 0))
				{
					this.listTemplates.SelectedIndices.Add(0);
				}

			}
			finally
			{
				this.listTemplates.HeaderStyle = ColumnHeaderStyle.None;
				this.listTemplates.EndUpdate();
				 
				// Selecting the remembered row last overrides the default first-row selection
				// above, and through the selection handler puts its template back into the
				// template field.
				if (selectedItem != null)
				{
					this.listTemplates.SelectedItems.Clear();	// Clears "None"
					this.listTemplates.SelectedIndices.Clear();	// Clears "None"

					selectedItem.Focused = true;
					selectedItem.Selected = true;
					selectedItem.EnsureVisible();
				}
			}

			// OK is enabled only when exactly one row is selected, so with an empty list it stays
			// disabled.
			btnOK.Enabled = (this.listTemplates.SelectedItems.Count == 1);
		}


		private void listTemplates_Resize(object sender, System.EventArgs e)
		{
			columnName.Width = this.listTemplates.ClientSize.Width;		// This is needed in order for left/right scrolling to be avoided
		}

		private void listTemplates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listTemplates.SelectedItems.Count == 1)
			{
				// The Tag holds the AFAnalysisTemplate set when the row was added; the "None" row
				// has no Tag, so this yields null.
				template = listTemplates.SelectedItems[0].Tag as AFAnalysisTemplate;
			}
			else
			{
				template = null;
			}
		}

		private void listTemplates_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Setting DialogResult closes the modal dialog with OK, keeping the template taken
			// from the current selection.
			if (listTemplates.SelectedItems.Count > 0)
			{
				// "Do It"
				DialogResult = DialogResult.OK;
			}
			// else ignore
		}

		private void comboCategories_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The "Any" entry is a string, so the cast gives null and the filter is cleared.
			AFCategory selectedCategory = comboCategories.SelectedItem as AFCategory;
			// Refills only on a real change, so reselecting the current category keeps the list
			// and its selection.
			if (selectedCategory != this.category)
			{
				this.category = selectedCategory;
				FillTemplatesListView();
			}
		}
		
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			AFHelp.ShowHelpTopic("AF.chm", "GUID-E7EC2CE3-7C19-4CAE-B74A-867661FCF15D.html");
			// Marking the request handled stops further processing of it.
			hevent.Handled = true;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OSIsoft.AF.UI.ChooseAnalysisTemplateDialog));
			this.txtParent = new System.Windows.Forms.TextBox();
			this.labelParent = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.listTemplates = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.comboCategories = new OSIsoft.AF.UI.AFComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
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
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// listTemplates
			// 
			resources.ApplyResources(this.listTemplates, "listTemplates");
			this.listTemplates.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName});
			this.listTemplates.FullRowSelect = true;
			this.listTemplates.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listTemplates.HideSelection = false;
			this.listTemplates.MultiSelect = false;
			this.listTemplates.Name = "listTemplates";
			this.listTemplates.Scrollable = false;
			this.listTemplates.ShowGroups = false;
			this.listTemplates.UseCompatibleStateImageBehavior = false;
			this.listTemplates.View = System.Windows.Forms.View.Details;
			this.listTemplates.Resize += new System.EventHandler(this.listTemplates_Resize);
			this.listTemplates.SelectedIndexChanged += new System.EventHandler(this.listTemplates_SelectedIndexChanged);
			// 
			// columnName
			// 
			this.columnName.Name = "columnName";
			resources.ApplyResources(this.columnName, "columnName");
			// 
			// comboCategories
			// 
			resources.ApplyResources(this.comboCategories, "comboCategories");
			this.comboCategories.FormattingEnabled = true;
			this.comboCategories.Name = "comboCategories";
			this.comboCategories.Sorted = false;
			this.comboCategories.SelectedIndexChanged += new System.EventHandler(this.comboCategories_SelectedIndexChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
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
			// ChooseAnalysisTemplateDialog
			// 
			resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
			this.Controls.Add(this.txtParent);
			this.Controls.Add(this.labelParent);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.listTemplates);
			this.Controls.Add(this.comboCategories);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChooseAnalysisTemplateDialog";
			this.CancelButton = this.btnCancel;
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
