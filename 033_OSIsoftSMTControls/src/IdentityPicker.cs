/*
 * A modal Windows Forms dialog that lists the enabled identities of a PI server and returns the
 * name the user picks. The list is filtered by the type chosen in a combo box and, optionally, by
 * trust and mapping flags. The caller must set PIServer, or loading throws; Trustable, Mapable and
 * a preselected name are optional. On load, the preselected name's type chooses the combo entry,
 * UpdateListView fills the list, and the matching row is selected. OK is enabled only while a row
 * is selected, and SelectedIdentity reads the first selected row's text.
 */
using OSIsoft.SMT.Controls.Identities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Type = OSIsoft.SMT.Controls.Identities.Type;

namespace OSIsoft.SMT.Controls
{
	public class IdentityPicker : System.Windows.Forms.Form
	{
		#region Member Variables

		/// <summary>
		/// Composite format whose {0} becomes the server name at load; until then the label shows
		/// this raw text.
		/// </summary>
		private const string _selectServerLabel = "Select from server {0}";
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelIdentityPicker;
		private System.Windows.Forms.ComboBox comboBoxType;
		private ListViewEx listViewIdentities;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Panel panelTypeLabel;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.Panel panelSelectIdentityText;
		private System.Windows.Forms.Label labelSelectIdentityFromServer;
		private System.Windows.Forms.Panel panelTypeDescription;
		private System.Windows.Forms.Label labelTypeDescription;
		private System.Windows.Forms.ImageList imageList16;
		private PIServer piServer;
		/// <summary>
		/// Name requested by the caller, read only during load to choose the type and preselect a
		/// row; the SelectedIdentity getter never returns it.
		/// </summary>
		private string _selectedIdentity;

		#endregion Member Variables

		#region Constructors

		public IdentityPicker()
		{
			InitializeComponent();
			// These keys are the image keys UpdateListView gives each row, so renaming one here
			// breaks the row icons there.
			imageList16.Images.Add("Identity", Properties.Resources.Identity16);
			imageList16.Images.Add("User", Properties.Resources.User);
			imageList16.Images.Add("Group", Properties.Resources.Groups);
			// Width -2 sizes a column to fit its header and content; UpdateListView reapplies it
			// after every refill.
			listViewIdentities.Columns.Add("Name", "Name", -2);
			listViewIdentities.Columns.Add("Description", "Description", -2);
			// Item order fixes the indexes the switches rely on: 0 identities, 1 groups, 2 users,
			// 3 all types.
			comboBoxType.Items.Add("PI Identities");
			comboBoxType.Items.Add("PI Groups");
			comboBoxType.Items.Add("PI Users");
			comboBoxType.Items.Add("All");
		} // IdentityPicker()

		#endregion Constructors

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container also owns imageList16, because it was created with this container, so
			// the image list is released here too.
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		} // Dispose(Boolean)

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.tableLayoutPanelIdentityPicker = new System.Windows.Forms.TableLayoutPanel();
			this.comboBoxType = new System.Windows.Forms.ComboBox();
			this.listViewIdentities = new ListViewEx();
			this.imageList16 = new System.Windows.Forms.ImageList(this.components);
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.panelTypeLabel = new System.Windows.Forms.Panel();
			this.labelType = new System.Windows.Forms.Label();
			this.panelSelectIdentityText = new System.Windows.Forms.Panel();
			this.labelSelectIdentityFromServer = new System.Windows.Forms.Label();
			this.panelTypeDescription = new System.Windows.Forms.Panel();
			this.labelTypeDescription = new System.Windows.Forms.Label();
			this.tableLayoutPanelIdentityPicker.SuspendLayout();
			this.panelTypeLabel.SuspendLayout();
			this.panelSelectIdentityText.SuspendLayout();
			this.panelTypeDescription.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanelIdentityPicker
			// 
			this.tableLayoutPanelIdentityPicker.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanelIdentityPicker.ColumnCount = 4;
			this.tableLayoutPanelIdentityPicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelIdentityPicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelIdentityPicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelIdentityPicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelIdentityPicker.Controls.Add(this.comboBoxType, 1, 1);
			this.tableLayoutPanelIdentityPicker.Controls.Add(this.listViewIdentities, 0, 3);
			this.tableLayoutPanelIdentityPicker.Controls.Add(this.buttonOK, 2, 4);
			this.tableLayoutPanelIdentityPicker.Controls.Add(this.buttonCancel, 3, 4);
			this.tableLayoutPanelIdentityPicker.Controls.Add(this.panelTypeLabel, 0, 1);
			this.tableLayoutPanelIdentityPicker.Controls.Add(this.panelSelectIdentityText, 0, 0);
			this.tableLayoutPanelIdentityPicker.Controls.Add(this.panelTypeDescription, 1, 2);
			this.tableLayoutPanelIdentityPicker.Location = new System.Drawing.Point(12, 12);
			this.tableLayoutPanelIdentityPicker.Name = "tableLayoutPanelIdentityPicker";
			this.tableLayoutPanelIdentityPicker.RowCount = 5;
			this.tableLayoutPanelIdentityPicker.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelIdentityPicker.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelIdentityPicker.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelIdentityPicker.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelIdentityPicker.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelIdentityPicker.Size = new System.Drawing.Size(420, 234);
			this.tableLayoutPanelIdentityPicker.TabIndex = 0;
			// 
			// comboBoxType
			// 
			this.tableLayoutPanelIdentityPicker.SetColumnSpan(this.comboBoxType, 3);
			this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxType.FormattingEnabled = true;
			this.comboBoxType.Location = new System.Drawing.Point(43, 22);
			this.comboBoxType.Name = "comboBoxType";
			this.comboBoxType.Size = new System.Drawing.Size(108, 21);
			this.comboBoxType.TabIndex = 2;
			this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
			// 
			// listViewIdentities
			// 
			this.tableLayoutPanelIdentityPicker.SetColumnSpan(this.listViewIdentities, 4);
			this.listViewIdentities.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewIdentities.FullRowSelect = true;
			this.listViewIdentities.Location = new System.Drawing.Point(3, 86);
			this.listViewIdentities.Name = "listViewIdentities";
			this.listViewIdentities.Size = new System.Drawing.Size(414, 116);
			this.listViewIdentities.SmallImageList = this.imageList16;
			this.listViewIdentities.TabIndex = 4;
			this.listViewIdentities.UseCompatibleStateImageBehavior = false;
			this.listViewIdentities.View = System.Windows.Forms.View.Details;
			this.listViewIdentities.SelectedIndexChanged += new System.EventHandler(this.listViewIdentities_SelectedIndexChanged);
			this.listViewIdentities.DoubleClick += new System.EventHandler(this.listViewIdentities_DoubleClick);
			// 
			// imageList16
			// 
			this.imageList16.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList16.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(261, 208);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(342, 208);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// panelTypeLabel
			// 
			this.panelTypeLabel.AutoSize = true;
			this.panelTypeLabel.Controls.Add(this.labelType);
			this.panelTypeLabel.Location = new System.Drawing.Point(0, 22);
			this.panelTypeLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.panelTypeLabel.Name = "panelTypeLabel";
			this.panelTypeLabel.Size = new System.Drawing.Size(37, 16);
			this.panelTypeLabel.TabIndex = 1;
			// 
			// labelType
			// 
			this.labelType.AutoSize = true;
			this.labelType.Location = new System.Drawing.Point(0, 3);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(34, 13);
			this.labelType.TabIndex = 0;
			this.labelType.Text = "Type:";
			// 
			// panelSelectIdentityText
			// 
			this.panelSelectIdentityText.AutoSize = true;
			this.tableLayoutPanelIdentityPicker.SetColumnSpan(this.panelSelectIdentityText, 4);
			this.panelSelectIdentityText.Controls.Add(this.labelSelectIdentityFromServer);
			this.panelSelectIdentityText.Location = new System.Drawing.Point(0, 3);
			this.panelSelectIdentityText.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.panelSelectIdentityText.Name = "panelSelectIdentityText";
			this.panelSelectIdentityText.Size = new System.Drawing.Size(112, 13);
			this.panelSelectIdentityText.TabIndex = 0;
			// 
			// labelSelectIdentityFromServer
			// 
			this.labelSelectIdentityFromServer.AutoSize = true;
			this.labelSelectIdentityFromServer.Location = new System.Drawing.Point(0, 0);
			this.labelSelectIdentityFromServer.Name = "labelSelectIdentityFromServer";
			this.labelSelectIdentityFromServer.Size = new System.Drawing.Size(109, 13);
			this.labelSelectIdentityFromServer.TabIndex = 0;
			this.labelSelectIdentityFromServer.Text = _selectServerLabel;
			// 
			// panelTypeDescription
			// 
			this.panelTypeDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanelIdentityPicker.SetColumnSpan(this.panelTypeDescription, 3);
			this.panelTypeDescription.Controls.Add(this.labelTypeDescription);
			this.panelTypeDescription.Location = new System.Drawing.Point(43, 49);
			this.panelTypeDescription.Name = "panelTypeDescription";
			this.panelTypeDescription.Size = new System.Drawing.Size(374, 31);
			this.panelTypeDescription.TabIndex = 3;
			// 
			// labelTypeDescription
			// 
			this.labelTypeDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelTypeDescription.AutoEllipsis = true;
			this.labelTypeDescription.Location = new System.Drawing.Point(0, 0);
			this.labelTypeDescription.Name = "labelTypeDescription";
			this.labelTypeDescription.Size = new System.Drawing.Size(377, 33);
			this.labelTypeDescription.TabIndex = 0;
			this.labelTypeDescription.Text = "Lorem ipsum dolor sit amet, consectetur adipisicing elit, sed do eiusmod tempor i" +
				"ncididunt ut labore et dolore magna aliqua.";
			// 
			// IdentityPicker
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(444, 258);
			this.Controls.Add(this.tableLayoutPanelIdentityPicker);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(460, 289);
			this.Name = "IdentityPicker";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select PI Identity, PI Group, or PI User";
			this.Load += new System.EventHandler(this.IdentityPicker_Load);
			this.tableLayoutPanelIdentityPicker.ResumeLayout(false);
			this.tableLayoutPanelIdentityPicker.PerformLayout();
			this.panelTypeLabel.ResumeLayout(false);
			this.panelTypeLabel.PerformLayout();
			this.panelSelectIdentityText.ResumeLayout(false);
			this.panelSelectIdentityText.PerformLayout();
			this.panelTypeDescription.ResumeLayout(false);
			this.ResumeLayout(false);
		} // InitializeComponent()

		#endregion Component Designer generated code

		#region Properties

		/// <summary>
		/// Null means no mapping filter; true or false keeps only identities whose Mapable equals
		/// it.
		/// </summary>
		private bool? _mapable = null;
		public bool? Mapable
		{
			get
			{
				return _mapable;
			} // Get

			set
			{
				_mapable = value;
			} // Set
		} // Property Mapable

		/// <summary>
		/// Null means no trust filter; true also adds the "$" row in the user views and makes the
		/// description say "Trust".
		/// </summary>
		private bool? _trustable = null;
		public bool? Trustable
		{
			get
			{
				return _trustable;
			} // Get

			set
			{
				_trustable = value;
			} // Set
		} // Property Trustable

		/// <summary>
		/// Write-only, and must be assigned before the form loads because both loading and every
		/// list rebuild read it.
		/// </summary>
		public PIServer PIServer
		{
			set
			{
				piServer = value;
			} // Set
		} // Property PIServer

		/// <summary>
		/// Returns the text of the first selected row, or null with no selection; the value passed
		/// to the setter is not consulted here.
		/// </summary>
		public string SelectedIdentity
		{
			get
			{
				if (listViewIdentities.SelectedItems.Count > 0)
					return listViewIdentities.SelectedItems[0].Text;
				return null;
			} // Get

			set
			{
				_selectedIdentity = value;
			} // Set
		} // Property SelectedIdentity

		#endregion Properties

		#region Private Methods

		private void IdentityPicker_Load(object sender, System.EventArgs e)
		{
			using (CursorHelper cursor = new CursorHelper())
			{
				// Thrown from the Load handler, so the failure surfaces while the dialog is being
				// shown.
				if (piServer == null)
					throw new System.ArgumentNullException("piServer");
				labelSelectIdentityFromServer.Text = string.Format(_selectServerLabel, piServer.Name);

				bool found = false;
				if (string.IsNullOrEmpty(_selectedIdentity))
					comboBoxType.SelectedIndex = 0;
				else
				{
					// Case-insensitive search for the first matching identity; its type picks the
					// combo entry, e.g. a PIUser selects index 2 (users).
					foreach (Identity identity in piServer.Identities)
						if (string.Compare(identity.Name, _selectedIdentity, true) == 0)
						{
							found = true;
							switch (identity.Type)
							{
								case OSIsoft.SMT.Controls.Identities.Type.PIPrincipal:
									comboBoxType.SelectedIndex = 0;
									break;

								case OSIsoft.SMT.Controls.Identities.Type.PIUser:
									comboBoxType.SelectedIndex = 2;
									break;

								case OSIsoft.SMT.Controls.Identities.Type.PIGroup:
									comboBoxType.SelectedIndex = 1;
									break;
							} // switch
							break;
						} // if
					// An unknown name falls back to the identities view.
					if (!found)
						comboBoxType.SelectedIndex = 0;
				} // else
				// Rebuilds explicitly, since setting SelectedIndex raises the change event only
				// when the index actually changes.
				UpdateListView();

				found = false;
				// With no requested name the comparison against null never matches, so no row is
				// selected and OK starts disabled.
				foreach (ListViewItem lvi in listViewIdentities.Items)
					if (string.Compare(lvi.Text, _selectedIdentity, true) == 0)
					{
						lvi.Selected = true;
						found = true;
						break;
					} // if
				// Left disabled when the requested name is not shown in the current view.
				buttonOK.Enabled = found;
			} // using
		} // IdentityPicker_Load(Object, EventArgs)

		private void UpdateListView()
		{
			using (CursorHelper cursor = new CursorHelper())
			{
				List<ListViewItem> lvis = new List<ListViewItem>();
				listViewIdentities.BeginUpdate();
				try
				{
					listViewIdentities.Items.Clear();

					string imageElement = string.Empty;
					foreach (Identity identity in piServer.Identities)
					{
						bool add = false;

						// Skip disabled identities
						if (!identity.Disabled)
						{
							// With both flags null every enabled identity passes; with both set,
							// both must match; with one set, only that one must match. For
							// example, Trustable true and Mapable null keeps trustable identities
							// whatever their mapping.
							if (!_trustable.HasValue && !_mapable.HasValue)
								add = true;
							else if (_trustable.HasValue && _mapable.HasValue)
							{
								if ((identity.Trustable == _trustable) && (_trustable.HasValue)
									&& (identity.Mapable == _mapable) && (_mapable.HasValue))
									add = true;
							} // else if
							else if (_trustable.HasValue)
							{
								if ((identity.Trustable == _trustable) && (_trustable.HasValue))
									add = true;
							} // else if
							else if (_mapable.HasValue)
							{
								if ((identity.Mapable == _mapable) && (_mapable.HasValue))
									add = true;
							} // else if
						} // if

						if (add)
						{
							// The combo index restricts rows to one type; index 3 keeps every type
							// and picks the icon from it.
							switch (comboBoxType.SelectedIndex)
							{
								case 0:
									if (identity.Type == Type.PIPrincipal)
									{
										imageElement = "Identity";
										lvis.Add(new ListViewItem(
											new string[] { identity.Name, identity.Description }, imageElement));
									} // if
									break;

								case 1:
									if (identity.Type == Type.PIGroup)
									{
										imageElement = "Group";
										lvis.Add(new ListViewItem(
											new string[] { identity.Name, identity.Description }, imageElement));
									} // if
									break;

								case 2:
									if (identity.Type == Type.PIUser)
									{
										imageElement = "User";
										lvis.Add(new ListViewItem(
											new string[] { identity.Name, identity.Description }, imageElement));
									} // if
									break;

								case 3:
									switch (identity.Type)
									{
										case Type.PIPrincipal:
											imageElement = "Identity";
											break;

										case Type.PIUser:
											imageElement = "User";
											break;

										case Type.PIGroup:
											imageElement = "Group";
											break;
									} // switch
									lvis.Add(
										new ListViewItem(new string[] { identity.Name, identity.Description }, imageElement));
									break;
							} // switch
						} // if
					} // foreach

					// The users and all-types views get an extra "$" row, appended after the
					// server's identities, only when Trustable is true.
					switch (comboBoxType.SelectedIndex)
					{
						case 2:
						case 3:
							if (_trustable == true)
								lvis.Add(new ListViewItem(
									new string[] { "$", "Use Windows account name to match to an existing PI user." }, "User"));
							break;
					} // switch

					// The word inserted into the description is "Trust" only when Trustable is
					// true, otherwise "Mapping".
					string query;
					if (Trustable == true)
						query = "Trust";
					else if (Mapable == true)
						query = "Mapping";
					else
						query = "Mapping";
					switch (comboBoxType.SelectedIndex)
					{
						case 0:
							labelTypeDescription.Text = string.Format(
								"Defining against a PI Identity is the preferred method of configuring a PI {0}.", query);
							break;

						case 1:
							labelTypeDescription.Text = string.Format(
								"Defining against a PI Group is not the preferred method of configuring a PI {0}. Instead, define against a PI Identity where possible.", query);
							break;

						case 2:
							labelTypeDescription.Text = string.Format(
								"Defining against a PI User is the least preferred method of configuring a PI {0}. Instead, define against a PI Identity where possible.", query);
							break;

						// The all-types view reuses the identity wording.
						case 3:
							labelTypeDescription.Text = string.Format(
								"Defining against a PI Identity is the preferred method of configuring a PI {0}.", query);
							break;
					} // Switch
					// All rows are added in one call inside BeginUpdate, and finally guarantees
					// EndUpdate even if reading the server throws.
					listViewIdentities.Items.AddRange(lvis.ToArray());
					foreach (ColumnHeader ch in listViewIdentities.Columns)
						ch.Width = -2;
				}
				finally
				{
					listViewIdentities.EndUpdate();
				} // finally
			} // using
		} // UpdateListView()

		private void listViewIdentities_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Keeps OK tied to having a selection, so the caller never gets a null
			// SelectedIdentity after OK.
			buttonOK.Enabled = (listViewIdentities.SelectedItems.Count > 0);
		} // listViewIdentities_SelectedIndexChanged(Object, EventArgs)

		private void comboBoxType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateListView();
		} // comboBoxType_SelectedIndexChanged(Object, EventArgs)

		private void listViewIdentities_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking a row accepts the dialog as OK would; a double-click with nothing
			// selected does nothing.
			if (listViewIdentities.SelectedItems.Count > 0)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			} // if
		} // listViewIdentities_DoubleClick(Object, EventArgs)

		#endregion Private Methods
	} // Class IdentityPicker
} // Namespace OSIsoft.SMT.Controls
