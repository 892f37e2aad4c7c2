/*
 * Shows one module of the module-database tree in three lists: its versions on top, and, below,
 * its child modules and properties side by side. setModule fills all three from a module node and
 * the tree's driver. Picking another version refills only the lower two lists. Copy in any list
 * replaces the tree's shared selectBuffer, and each paste entry goes to its own list, which
 * refreshes all three lists when the list reports a change.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// The values view of the module-database tree: the versions of a module (effective dates), and
	/// for the version picked its child modules and its properties, each list with its menu. Copy
	/// puts the picked objects in the tree's copy buffer; the paste entries paste it.
	/// </summary>
	public class ValueDialog : Form
	{
		/// <summary>
		/// The owner tree: its selectBuffer is the copy buffer the three lists share, and its error
		/// event receives every failure raised here.
		/// </summary>
		private MDBTreeNet tree;
		private ModuleNode moduleNode;
		private IModuleDB dbDriver;
		private ValueListView versionList;
		private ModuleListView moduleList;
		private PropertyListView propertyList;

		internal ValueDialog(MDBTreeNet tree)
		{
			this.tree = tree;
			versionList = new ValueListView();
			moduleList = new ModuleListView();
			propertyList = new PropertyListView();
			// Menu entries come as text-and-tag pairs. A null tag marks a separator or an entry
			// left to the list's own menuItemSelected; a MDBModifyTypes tag sends the entry
			// through the copy and paste path in menuItem_Click.
			setupList(versionList, "Effective Date", new object[] { "New Version...", null, "Copy Version...", null, "-", null, "Copy", MDBModifyTypes.MDBACT_COPY,
				"Paste", MDBModifyTypes.MDBACT_PASTE, "Paste Link", MDBModifyTypes.MDBACT_LINK, "-", null, "Delete Version", null, "-", null, "Properties...", null });
			setupList(moduleList, "Module", new object[] { "New Module...", null, "-", null, "Copy", MDBModifyTypes.MDBACT_COPY, "Paste", MDBModifyTypes.MDBACT_PASTE,
				"Paste Values Tree", MDBModifyTypes.MDBACT_PASTE_VALUES_TREE, "Paste Values", MDBModifyTypes.MDBACT_PASTE_VALUES, "Paste All", MDBModifyTypes.MDBACT_PASTE_ALL,
				"Paste Link", MDBModifyTypes.MDBACT_LINK, "-", null, "Delete", null, "Remove Link", null, "-", null, "Properties...", null });
			setupList(propertyList, "Property", new object[] { "New Property...", null, "-", null, "Copy", MDBModifyTypes.MDBACT_COPY, "Paste", MDBModifyTypes.MDBACT_PASTE,
				"Paste Here", MDBModifyTypes.MDBACT_PASTE_ALL, "Delete", null, "-", null, "Properties...", null });
			versionList.Dock = DockStyle.Top;
			versionList.Height = 120;
			versionList.SelectedIndexChanged += new EventHandler(versionList_SelectedIndexChanged);
			SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
			moduleList.Dock = propertyList.Dock = DockStyle.Fill;
			split.Panel1.Controls.Add(moduleList);
			split.Panel2.Controls.Add(propertyList);
			// The split is added before the version list because docking lays out the last-added
			// control first. The Top list therefore takes its 120 pixels, and the Fill split takes
			// the rest.
			Controls.Add(split);
			Controls.Add(versionList);
			ClientSize = new System.Drawing.Size(560, 380);
			Text = "Values";
		}

		/// <summary>Shows the versions, children and properties of a module node.</summary>
		internal void setModule(ModuleNode node, IModuleDB driver)
		{
			moduleNode = node;
			dbDriver = driver;
			foreach (ListViewBase list in new ListViewBase[] { versionList, moduleList, propertyList })
			{
				list.DBDriver = driver;
				list.CopyBuffer = tree.selectBuffer;
				list.FullParentPath = node.FullPath;
			}
			moduleList.setBaseValue(node);
			Text = "Values of " + node.Text;
			try
			{
				versionList.setBaseValue(node);
			}
			finally
			{
				// This runs in finally, so the lower lists still show whatever version the version
				// list reports as current even when reading the versions throws. The exception
				// still reaches the caller, and refreshView reports it through the tree.
				PIModule current = versionList.getCurrentValue();
				if (current != null)
				{
					moduleList.setCurrentValue(current);
					propertyList.setCurrentValue(current);
				}
			}
		}

		/// <summary>Reads the module shown again (after the tree changed it).</summary>
		public void refreshView()
		{
			if (moduleNode != null)
			{
				try
				{
					setModule(moduleNode, dbDriver);
				}
				catch (Exception ex)
				{
					tree.fireErrorEvent(this, ex.Message, 0);
				}
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The tree keeps one values view; closing it only hides it.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}

		private void setupList(ListViewBase list, string column, object[] items)
		{
			list.View = View.Details;
			list.FullRowSelect = true;
			list.HideSelection = false;
			list.Columns.Add(column, 160);
			list.Columns.Add("Value", 200);
			ContextMenu menu = new ContextMenu();
			// The loop steps by two over the pairs: for "Copy" at index 6 the tag is MDBACT_COPY
			// at index 7. Each handler captures its own list, so one menuItem_Click serves all
			// three.
			for (int i = 0; i < items.Length; i += 2)
			{
				MenuItem item = new MenuItem((string)items[i]);
				item.Tag = items[i + 1];
				item.Click += delegate(object sender, EventArgs e) { menuItem_Click(list, (MenuItem)sender); };
				menu.MenuItems.Add(item);
			}
			list.setMenu(menu);
			list.MouseUp += delegate(object sender, MouseEventArgs e)
			{
				// Copy assigns tree.selectBuffer a different list, so the buffer handed over in
				// setModule may be stale; it is read again before every menu shows.
				list.CopyBuffer = tree.selectBuffer;
				list.invokeMenuIfRightClick(e);
			};
		}

		private void menuItem_Click(ListViewBase list, MenuItem item)
		{
			try
			{
				// The list's own handling comes first. An entry it took, or one without a modify
				// action, ends here.
				if (list.menuItemSelected(item) || !(item.Tag is MDBModifyTypes))
					return;
				MDBModifyTypes action = (MDBModifyTypes)item.Tag;
				if (action == MDBModifyTypes.MDBACT_COPY)
				{
					// A null result, with nothing to copy, leaves the old buffer and source action
					// in place.
					SortedList nodes = list.makeNodeForActiveObject();
					if (nodes != null)
					{
						tree.selectBuffer = nodes;
						dbDriver.setSourceActionType(action);
					}
				}
				else if (list.copyFromClipBoard(action))
					refreshView();
			}
			catch (Exception ex)
			{
				tree.fireErrorEvent(this, ex.Message, 0);
			}
		}

		private void versionList_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A selection that yields no module, such as nothing picked, leaves the lower lists as
			// they are.
			PIModule version = versionList.selectItemChanged() as PIModule;
			if (version != null)
			{
				moduleList.setCurrentValue(version);
				propertyList.setCurrentValue(version);
			}
		}
	}
}
