using System;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.Search
{
	partial class PIPointQuerySearchCtrl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIPointQuerySearchCtrl));
			this.txtAttribute = new AFAutoCompleteTextBoxCtrl();
			this.btnContextMenu = new OSIsoft.AF.UI.AFButton();
			this.txtOperator = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.txtValue = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenuSearchOperators = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.SuspendLayout();
			// 
			// txtAttribute
			// 
			resources.ApplyResources(this.txtAttribute, "txtAttribute");
			this.txtAttribute.DoBackgroundAutoComplete = true;
			this.txtAttribute.Name = "txtAttribute";
			// 
			// btnContextMenu
			// 
			resources.ApplyResources(this.btnContextMenu, "btnContextMenu");
			this.btnContextMenu.Name = "btnContextMenu";
			this.toolTip.SetToolTip(this.btnContextMenu, resources.GetString("btnContextMenu.ToolTip"));
			this.btnContextMenu.Click += new System.EventHandler(this.btnContextMenu_Click);
			// 
			// txtOperator
			// 
			resources.ApplyResources(this.txtOperator, "txtOperator");
			this.txtOperator.Name = "txtOperator";
			this.txtOperator.ReadOnly = true;
			this.toolTip.SetToolTip(this.txtOperator, resources.GetString("txtOperator.ToolTip"));
			// 
			// txtValue
			// 
			resources.ApplyResources(this.txtValue, "txtValue");
			this.txtValue.Name = "txtValue";
			// 
			// contextMenuSearchOperators
			// 
			this.contextMenuSearchOperators.Name = "contextMenuSearchOptions";
			resources.ApplyResources(this.contextMenuSearchOperators, "contextMenuSearchOperators");
			// 
			// PIPointQuerySearchCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.txtOperator);
			this.Controls.Add(this.btnContextMenu);
			this.Controls.Add(this.txtAttribute);
			this.Name = "PIPointQuerySearchCtrl";
			this.ResumeLayout(false);
			this.PerformLayout();

        }

		#endregion

		private AFAutoCompleteTextBoxCtrl txtAttribute;
		private AFButton btnContextMenu;
		private AFTextBoxCtrl txtOperator;
		private AFTextBoxCtrl txtValue;
		private ToolTip toolTip;
		private ContextMenuStrip contextMenuSearchOperators;
	}
}
