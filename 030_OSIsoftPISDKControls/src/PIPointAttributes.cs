/*
 * Shows the snapshot value, timestamp and point attributes of one PI point at a time, chosen from
 * a drop-down of points shown as \\server\name. Setting SelectedTags rebuilds the drop-down in
 * list order and selects the first entry. Because Clear leaves no selection, that always fires
 * SelectedIndexChanged, which loads the point at the same index. Errors while reading or
 * formatting the snapshot are written as the exception message into both value labels instead of
 * propagating. The attribute list is filled even then, and clicking a column header flips its sort
 * order.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
	/// <summary>
	/// Summary description for PIPointAttributes.
	/// </summary>
	internal class PIPointAttributes : System.Windows.Forms.Form 
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ComboBox tagNameCombo;
		private System.Windows.Forms.Label ptNamelabel;
		private System.Windows.Forms.Label snapShotLabel;
		private System.Windows.Forms.Label snapShotValue;
		private System.Windows.Forms.Label timeStampText;
		private System.Windows.Forms.Label timeStampLabel;
		private System.Windows.Forms.ListView ptAttrsList;
		private System.Windows.Forms.ColumnHeader nameColumnHdr;
		private System.Windows.Forms.ColumnHeader valueColumnHdr;
		private System.Windows.Forms.HelpProvider f1HelpProvider;

		/// <summary>
		/// Used only to translate point-type codes into display names.
		/// </summary>
		private PISDK.PISDKClass piSDK = new PISDK.PISDKClass();
		/// <summary>
		/// Holds PISDK.PIPoint objects whose positions match the drop-down items one to one.
		/// </summary>
		private System.Collections.ArrayList selectedTags;
		
		public PIPointAttributes()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			try
			{
				// A missing or unreadable help file is swallowed so the form still opens, only
				// without F1 help.
				f1HelpProvider.HelpNamespace = Utility.getHelpFile();
			}
			catch (Exception)
			{
				//most likely file is corrupt/missing. No help available
			} 
		}

		#region Windows Form Designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIPointAttributes));
			this.tagNameCombo = new System.Windows.Forms.ComboBox();
			this.ptNamelabel = new System.Windows.Forms.Label();
			this.snapShotLabel = new System.Windows.Forms.Label();
			this.snapShotValue = new System.Windows.Forms.Label();
			this.timeStampText = new System.Windows.Forms.Label();
			this.timeStampLabel = new System.Windows.Forms.Label();
			this.ptAttrsList = new System.Windows.Forms.ListView();
			this.nameColumnHdr = new System.Windows.Forms.ColumnHeader();
			this.valueColumnHdr = new System.Windows.Forms.ColumnHeader();
			this.f1HelpProvider = new System.Windows.Forms.HelpProvider();
			this.SuspendLayout();
			// 
			// tagNameCombo
			// 
			resources.ApplyResources(this.tagNameCombo, "tagNameCombo");
			this.tagNameCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tagNameCombo.FormattingEnabled = true;
			this.f1HelpProvider.SetHelpKeyword(this.tagNameCombo, resources.GetString("tagNameCombo.HelpKeyword"));
			this.f1HelpProvider.SetHelpNavigator(this.tagNameCombo, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tagNameCombo.HelpNavigator"))));
			this.tagNameCombo.Name = "tagNameCombo";
			this.f1HelpProvider.SetShowHelp(this.tagNameCombo, ((bool)(resources.GetObject("tagNameCombo.ShowHelp"))));
			this.tagNameCombo.SelectedIndexChanged += new System.EventHandler(this.tagNameCombo_SelectedIndexChanged);
			// 
			// ptNamelabel
			// 
			resources.ApplyResources(this.ptNamelabel, "ptNamelabel");
			this.ptNamelabel.Name = "ptNamelabel";
			// 
			// snapShotLabel
			// 
			resources.ApplyResources(this.snapShotLabel, "snapShotLabel");
			this.snapShotLabel.Name = "snapShotLabel";
			// 
			// snapShotValue
			// 
			resources.ApplyResources(this.snapShotValue, "snapShotValue");
			this.snapShotValue.Name = "snapShotValue";
			// 
			// timeStampText
			// 
			resources.ApplyResources(this.timeStampText, "timeStampText");
			this.timeStampText.Name = "timeStampText";
			// 
			// timeStampLabel
			// 
			resources.ApplyResources(this.timeStampLabel, "timeStampLabel");
			this.timeStampLabel.Name = "timeStampLabel";
			// 
			// ptAttrsList
			// 
			resources.ApplyResources(this.ptAttrsList, "ptAttrsList");
			this.ptAttrsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.nameColumnHdr,
			this.valueColumnHdr});
			this.ptAttrsList.FullRowSelect = true;
			this.ptAttrsList.GridLines = true;
			this.f1HelpProvider.SetHelpKeyword(this.ptAttrsList, resources.GetString("ptAttrsList.HelpKeyword"));
			this.f1HelpProvider.SetHelpNavigator(this.ptAttrsList, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("ptAttrsList.HelpNavigator"))));
			this.ptAttrsList.Name = "ptAttrsList";
			this.f1HelpProvider.SetShowHelp(this.ptAttrsList, ((bool)(resources.GetObject("ptAttrsList.ShowHelp"))));
			this.ptAttrsList.UseCompatibleStateImageBehavior = false;
			this.ptAttrsList.View = System.Windows.Forms.View.Details;
			this.ptAttrsList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ptAttrsList_ColumnClick);
			// 
			// nameColumnHdr
			// 
			resources.ApplyResources(this.nameColumnHdr, "nameColumnHdr");
			// 
			// valueColumnHdr
			// 
			resources.ApplyResources(this.valueColumnHdr, "valueColumnHdr");
			// 
			// PIPointAttributes
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ptAttrsList);
			this.Controls.Add(this.timeStampText);
			this.Controls.Add(this.timeStampLabel);
			this.Controls.Add(this.snapShotValue);
			this.Controls.Add(this.snapShotLabel);
			this.Controls.Add(this.ptNamelabel);
			this.Controls.Add(this.tagNameCombo);
			this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.Name = "PIPointAttributes";
			this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Both accessors throw ObjectDisposedException once the form is disposed.
		/// </summary>
		internal System.Collections.ArrayList SelectedTags
		{
			get
			{
				if(this.IsDisposed)
				{
					throw new ObjectDisposedException(this.Name);
				}
				return selectedTags;
			}

			set{
				if(this.IsDisposed)
				{
					throw new ObjectDisposedException(this.Name);
				}
				selectedTags = value;
				tagNameCombo.Items.Clear();

				foreach(PISDK.PIPoint pt in selectedTags)
				{
					// For example, server "srv1" and point "sinusoid" give the entry
					// \\srv1\sinusoid.
					tagNameCombo.Items.Add(@"\\" + pt.Server.Name + @"\" + pt.Name);
				}
				// An empty list makes this throw ArgumentOutOfRangeException, since index 0
				// doesn't exist.
				tagNameCombo.SelectedIndex = 0;
			}
		}

		#region member functions

		private void closeButton_Click(object sender, System.EventArgs e)
		{
			// Disable the DialogResult != Cancel behavior
			DialogResult = DialogResult.None;
			Close();
		}
		
		private void tagNameCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The drop-down index is used directly as the list index, relying on the matching
			// order built in SelectedTags.
			PISDK.PIPoint selectedPt = (PISDK.PIPoint) selectedTags[this.tagNameCombo.SelectedIndex];

			PISDK.PIValue piVal = null;

			try
			{
				// If this read fails, piVal stays null, the error text stays in the labels and
				// formatting is skipped.
				piVal = selectedPt.Data.Snapshot;
			}
			catch(System.Exception ex1)
			{
				this.timeStampText.Text = ex1.Message;
				this.snapShotValue.Text = ex1.Message;
			}
			
			//get the snapshot
			if(piVal != null)
			{
				try
				{
					TagSnapshotSummary ss = new TagSnapshotSummary(selectedPt, piVal);
					this.timeStampText.Text = ss.Timestamp;
					this.snapShotValue.Text = ss.GetValueWithEngUnits();
				}
				catch(Exception ex)
				{
					this.timeStampText.Text = ex.Message;
					this.snapShotValue.Text = ex.Message;
				}
			}

			//get the attributes
			this.ptAttrsList.Items.Clear();

			// Attributes are listed even when the snapshot couldn't be read.
			foreach(PISDK.PointAttribute attrib in selectedPt.PointAttributes)
			{
				ListViewItem lvItem = this.ptAttrsList.Items.Add(attrib.Name, attrib.Name);
				// The third argument makes the name comparison case-insensitive.
				if(string.Compare(attrib.Name, "pointtype", true) == 0)
				{
					// The boxed value is unboxed as short, so a value boxed as any other type
					// throws InvalidCastException.
					string ptType = Utility.getTranslatedPointTypeName(this.piSDK, (PISDK.PointTypeConstants) (short)attrib.Value);
					lvItem.SubItems.Add(ptType);
				}
				else if (string.Compare(attrib.Name, "digitalset", true) == 0)
				{
					if (String.IsNullOrEmpty(attrib.Value.ToString()) == true)
					{
						lvItem.SubItems.Add("System");	//PI displays "system"
					}
					else
					{
						lvItem.SubItems.Add(attrib.Value.ToString());
					}
				}
				else
				{
					lvItem.SubItems.Add(attrib.Value.ToString());
				}
			}
		}

		private void ptAttrsList_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// A None or Ascending state becomes Descending, and Descending becomes Ascending. With
			// no custom sorter, Sort orders by item text (the attribute name) whichever column was
			// clicked.
			SortOrder order = SortOrder.Descending;

			// Determine what the last sort order was and    
			// change it.  
			if (ptAttrsList.Sorting == SortOrder.Descending) 
			{
				order = SortOrder.Ascending;
			}
			this.ptAttrsList.Sorting = order;
			this.ptAttrsList.Sort();
		}
		#endregion //member functions
	}
}
