/*
 * Shows either the server aliases or the path aliases of a PISDK instance, chosen by the aliasType
 * combo box, and lets the user add, edit or remove them. Form1_Load creates the PISDK object,
 * selects the first type, fills the list and sizes the form to fit the alias count.
 * aliasType_SelectedIndexChanged is the one refill routine: after an editor dialog returns OK it
 * is called again, so the list is rebuilt from the SDK rather than patched. The context menu, the
 * Delete key and double-click all route to the toolbar button handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PISDK;
using PISDKCommon;

namespace OSIsoft.PISDKControls
{
	/// <summary>
	/// Maintains Server and Path Aliases.
	/// </summary>
	public partial class AliasesMaintenance : Form
	{
		bool showPathAliases;
		PISDKClass piSDK;
		bool readOnly;

		public AliasesMaintenance()
		{
			InitializeComponent();
		}

		internal bool ShowPathAliases
		{
			set {showPathAliases = value;}
			get {return (showPathAliases);}
		}

		internal bool ReadOnly
		{
			set
			{
				readOnly = value;
				// Disables both the toolbar buttons and their context menu twins; later refills
				// and selection changes re-enable buttons only while readOnly is false.
				addAliaseBtn.Enabled = removeButton.Enabled = editButton.Enabled = !value;
				addAliasToolStripMenuItem.Enabled = removeAliasToolStripMenuItem.Enabled = editSelectedAliasToolStripMenuItem.Enabled = !value;
			}
			get {return readOnly;}
		}

		private void Form1_Load(object sender, EventArgs e)
		{
			piSDK = new PISDK.PISDKClass();
			aliasType.SelectedIndex = 0; // Select server Aliases
			// The handler clears the list first, so calling it here cannot duplicate rows even if
			// the SelectedIndex assignment already raised it.
			aliasType_SelectedIndexChanged(this, new EventArgs());  // add server alias to list

			// Example: with 5 aliases, (5+1)*15 = 90 lies within 60..300, so Height = 270; with an
			// 8 pt font it stays 270, and with a 10 pt font it becomes 337 after truncation.
			int height = (aliasesList.Items.Count + 1) * 15;	// Resize to fit all aliases
			if (height < 60)
				height = 60;
			if (height > 300)
				height = 300;
			this.Height = 180 + height; // Min Height
			this.Height = (int)(this.Height * (this.Font.Size/8.0));	// Adjust for DPI setting
			try
			{
				// A failed help file lookup is swallowed, so the form still opens, just without F1
				// help.
				this.f1HelpProvider.HelpNamespace = Utility.getHelpFile();
			}
			catch (Exception)
			{}
		}

		private void aliasType_SelectedIndexChanged(object sender, EventArgs e)
		{
			aliasesList.Items.Clear();
			// Index 0 means server aliases, and any index above 0 is treated as path aliases.
			aliasesList.Columns[0].Text = aliasType.SelectedIndex > 0 ? PISDKControls.Properties.Resources.ALIASFRM_PTHALIASES : PISDKControls.Properties.Resources.ALIASFRM_SRVALIASES;
			if (aliasType.SelectedIndex == 0)
			{
				serverAliasesLbl.Visible = true;
				pathAliasesLbl.Visible = false;
				// Each enumerated key is looked up again to get its target; an entry whose lookup
				// or add throws is left out of the list.
				foreach (string alias in piSDK.Servers.Aliases)	// Add each server alias to the list
				{
					try
					{
						string serverName = piSDK.Servers.Aliases[alias];
						ListViewItem item = aliasesList.Items.Add(alias, alias, 0);
						item.SubItems.Add(serverName);
					}
					catch (Exception) {}	// ignore errors
				}
			}
			else
			{
				serverAliasesLbl.Visible = false;
				pathAliasesLbl.Visible = true;
				foreach (string path in piSDK.Servers.PathAliases)	// Add each path alias to the list
				{
					try
					{
						string pathEntry = piSDK.Servers.PathAliases[path];
						ListViewItem item = aliasesList.Items.Add(path, path, 0);
						item.SubItems.Add(pathEntry);
					}
					catch (Exception) {}	// ignore errors
				}
			}
			// Selecting the first row lets remove and edit be enabled right after a refill; an
			// empty list leaves them disabled.
			if (aliasesList.Items.Count > 0)
				aliasesList.Items[0].Selected = true;
			if (!readOnly)
			{
				removeButton.Enabled = editButton.Enabled = aliasesList.SelectedIndices.Count > 0;
			}
		}

		private void removeButton_Click(object sender, EventArgs e)
		{
			DialogResult ret = MessageBox.Show(this, PISDKControls.Properties.Resources.ALIASFRM_CNF_MSG, PISDKControls.Properties.Resources.ALIASFRM_CNF_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
			if (ret == DialogResult.Yes)
			{
				// The collection follows the list type now shown, and rows are dropped from the
				// view one by one instead of refilling.
				PISDK.Aliases aliases = aliasType.SelectedIndex == 0 ? piSDK.Servers.Aliases : piSDK.Servers.PathAliases; // which type of alias
				foreach (ListViewItem item in aliasesList.SelectedItems)
				{
					aliases.Remove(item.Text);	// just remove the alias, Don't del the server connection
					aliasesList.Items.Remove(item);
				}
			}
		}

		private void aliasesList_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete acts only while removeButton is enabled, so it does nothing in read-only mode
			// or with no selection.
			if (e.KeyCode == Keys.Delete && removeButton.Enabled)
			{
				removeButton_Click(sender, e);
				e.Handled = true;
			}
		}

		private void addAliaseBtn_Click(object sender, EventArgs e)
		{
			ServerAliasEditor Dlg = new ServerAliasEditor();
			// Empty name and target open the editor for a new alias; the flag tells it whether
			// this is a path alias.
			Dlg.setAliasToEdit("", "", aliasType.SelectedIndex > 0);
			Dlg.ReadOnly = readOnly;
			if (DialogResult.OK == Dlg.ShowDialog(this))
			{
				PISDKCommon.IRefresh tmp = (PISDKCommon.IRefresh)piSDK.Servers; // aliases automatically refreshed
				aliasType_SelectedIndexChanged(sender, e);  // add new alias to list
			}
		}

		private void editButton_Click(object sender, EventArgs e)
		{
			ServerAliasEditor Dlg = new ServerAliasEditor();
			ListViewItem item = aliasesList.SelectedItems[0];
			Dlg.ReadOnly = readOnly;
			// SubItems[1] holds the target that the refill stored next to the alias name.
			Dlg.setAliasToEdit(item.Text, item.SubItems[1].Text, aliasType.SelectedIndex > 0);
			if (DialogResult.OK == Dlg.ShowDialog(this))
			{
				PISDKCommon.IRefresh tmp = (PISDKCommon.IRefresh)piSDK.Servers; // aliases automatically refreshed
				aliasType_SelectedIndexChanged(sender, e);  // add new alias to list
			}

		}

		private void aliasesList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!readOnly && aliasesList.SelectedIndices.Count > 0)
				editButton.Enabled = aliasesList.SelectedIndices.Count == 1;
			// While not read-only, remove and edit end up enabled whenever at least one row is
			// selected.
			if (!readOnly)
				removeButton.Enabled = editButton.Enabled = aliasesList.SelectedIndices.Count > 0;
		}

		private void AliasListCtxMenu_Opening(object sender, CancelEventArgs e)
		{
			// Menu items copy the toolbar button states each time the menu opens, so one set of
			// enable rules covers both.
			addAliasToolStripMenuItem.Enabled = addAliaseBtn.Enabled;
			removeAliasToolStripMenuItem.Enabled = removeButton.Enabled;
			editSelectedAliasToolStripMenuItem.Enabled = editButton.Enabled;
		}

		private void addAliasToolStripMenuItem_Click(object sender, EventArgs e)
		{
			addAliaseBtn_Click(sender, e);
		}

		private void removeAliasToolStripMenuItem_Click(object sender, EventArgs e)
		{
			removeButton_Click(sender, e);
		}

		private void editSelectedAliasToolStripMenuItem_Click(object sender, EventArgs e)
		{
			editButton_Click(sender, e);
		}

		private void aliasesList_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// Double-click takes the same path as the Edit menu item.
			editSelectedAliasToolStripMenuItem_Click(sender, e);
		}
	}
}
