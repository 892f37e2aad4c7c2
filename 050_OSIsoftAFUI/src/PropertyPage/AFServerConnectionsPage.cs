using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// Contains the User Interface for showing active connections to a PI AF Server.
	/// </summary>
	public partial class AFServerConnectionsPage : AFPropertyPage
	{
		private const string kColumnWidthRegistryKey           = "AFServerConnections";

	   #region Events and Event Handlers

		private void btnPrevious_Click(object sender, EventArgs e)
		{
			  currentPage--;
			  FillInFields();
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			  currentPage++;

			  try
			  {
					FillInFields();
			  }
			  catch (Exception)
			  {
					// If fetching the next page throws, Next is disabled so the user cannot keep
					// stepping past the available data.
					btnNext.Enabled = false;
			  }
		}

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public AFServerConnectionsPage()
		{
			InitializeComponent();
			SetUpdateImmediately();

			listConnections.ColumnWidthRegistryKey = kColumnWidthRegistryKey;

			// Servers at 2.10.5 or later are sorted on the server through ColumnClick, so local
			// sorting is turned off for them. Older servers let the list view sort only the rows
			// already fetched.
			listConnections.AllowSorting = !OSIsoft.AF.UI.AFHelper.PISystemVersionIsMinimum(system, new Version(2, 10, 5));
			// The port column compares as numbers, so 9 sorts before 10000 rather than after it as
			// text would.
			listConnections.AddNumericSortColumn(2);
			// The time columns sort by each sub-item's Tag, which FillConnections sets to the raw
			// time value rather than the display string.
			listConnections.AddTagSortColumn(4);
			listConnections.AddTagSortColumn(5);

			listConnections.SmallImageList = null;
			listConnections.LargeImageList = null;

			// This overrides the designer's single-select setting so that several rows can be
			// copied at once.
			listConnections.MultiSelect = true;

			CreateContextMenu();

			listConnections.RestoreTheColumnWidths();

			listConnections.ClipboardRequested += new System.EventHandler<OSIsoft.AF.UI.AFListView.ClipboardEventArgs>(listConnections_ClipboardRequested);

			// Page size is fixed here and reused both as the fetch size and as the threshold for
			// enabling Next.
			this.pageSize = OSIsoft.AF.UI.AFHelper.MaximumPageCount(null);

			this.RefreshToolTip = new ToolTip();
			this.RefreshToolTip.SetToolTip(btnRefresh, String.Format(CultureInfo.CurrentCulture, Properties.Resources.TOOLTIP_Refresh));

			this.HelpFile = "AF.chm";
			this.HelpTopic = "GUID-7C875A11-0295-4B8E-AE11-784302B4F6EB.html";

			Bitmap img = Properties.Resources.refresh;
			// Magenta pixels in the bitmap become transparent on the button.
			img.MakeTransparent(Color.Magenta);

			btnRefresh.Image = img;
			this.Resize += new EventHandler(AFServerConnectionsPage_Resize);
		}

		#region Fix Label

		void AFServerConnectionsPage_Resize(object sender, EventArgs e)
		{
			FixLabelControls();
		}

		/// <summary>
		/// Switches between two layouts. When Previous would reach the "Connections" label, the
		/// server name moves onto its own line and the list moves down by one label height.
		/// movedList ensures the shift is applied or undone only once.
		/// </summary>
		private void FixLabelControls()
		{
			// the height of the label control
			int labelHeight = this.lblServer.Height + 3;

			// when the buttons get NEXT to the "Connections" label, render the labels in
			// a different manner (server above list view)
			if (btnPrevious.Location.X <= this.labelSize)
			{
				// change the text of the label control
				this.lblServer.Text = 
					   Properties.Resources.LABEL_Connections.
							 Remove(Properties.Resources.LABEL_Connections.Length - 3);
					
				// show the server name label control
				this.lblServerName.Visible = true;

				// on not already moved the list view control, move the list view control, etc
				if (!this.movedList)
				{
					// resize the list view control height
					this.listConnections.Height -= labelHeight;
					// setup the server name label location
					this.lblServerName.Location = new Point(lblServer.Location.X, lblServer.Location.Y + labelHeight);
					// move the list view down by the size of a label control
					this.listConnections.Location = new Point(listConnections.Location.X, listConnections.Location.Y + labelHeight);
					// mark the list as having been moved
					this.movedList = true;
				}
			}
			// otherwise, theres room next to the label for the buttons, implement as normal
			else if (btnPrevious.Location.X > this.labelSize)
			{
				// The resource is a format string that takes the server name, followed by a colon.
				this.lblServer.Text = 
					string.Format(OSIsoft.AF.UI.Properties.Resources.LABEL_Connections, this.system?.Name + ":");
				this.lblServerName.Visible = false;

				// put the list view control back if it was moved for any reason
				if (this.movedList)
				{
					// resize the list view control height
					this.listConnections.Height += labelHeight;
					// setup the server name label location
					this.lblServerName.Location = new Point(lblServer.Location.X, lblServer.Location.Y - labelHeight);
					// move the list view back up by the size of a label control
					this.listConnections.Location = new Point(listConnections.Location.X, listConnections.Location.Y - labelHeight);
					// mark the list as no longer moved
					this.movedList = false;
				}
			}
		}

		#endregion

		void listResults_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			AFSessionSortField field;
			switch (e.Column)
			{
				case userNameColumn:
				   field = AFSessionSortField.UserName;
				   break;
				case hostColumn:
				   field = AFSessionSortField.ClientHost;
				   break;
				case portColumn:
				   field = AFSessionSortField.PortNumber;
				   break;
				case authenticationTypeColumn:
				   field = AFSessionSortField.Authentication;
				   break;
				case startTimeColumn:
				   field = AFSessionSortField.StartTime;
				   break;
				case endTimeColumn:
				   field = AFSessionSortField.EndTime;
				   break;
				default:
				   field = AFSessionSortField.StartTime;
				   break;
			}

			// if this is the second time they've clicked the same field
			// the use toggles the sort order between asc and desc
			if (field == currentSortField)
			{
				// The order flips only when the same field is clicked again. Choosing a different
				// field keeps the current order.
				currentSortOrder = (currentSortOrder == AFSortOrder.Descending) ? AFSortOrder.Ascending : AFSortOrder.Descending;
			}

			// reset paging before we re-sort
			currentPage = 0;

			// set the current sort field
			currentSortField = field;
			// and sort
			FillInFields();
		}

		/// <summary>
		/// Copies only for copy requests that no one else has handled yet. Marking the request
		/// handled keeps other handlers from copying a second time.
		/// </summary>
		void listConnections_ClipboardRequested(object sender, AFListView.ClipboardEventArgs e)
		{
			if (e == null)
			{
				return;
			}
			else if (e.Handled)
			{
				return;
			}
			else if (!e.IsCopyOperation)
			{
				return;
			}

			// mark the event as handled
			e.Handled = true;

			// put text onto the clipboard
			CopyClipboardTextItems(listConnections);
		}

		#region Context Menu and Menu Items

		void CreateContextMenu()
		{
			try
			{
				using (AFMenu afMenu = new AFMenu())
				{
					if (afMenu == null)
					{
					   return;
					}

					this.mCopyItem = afMenu.GetMenuItem(AFMenu.MenuCommand.Copy);
					if (mCopyItem != null)
					{
						// Inserted at index 0 so that Copy appears above the designer's Select All
						// item.
						contextMenuStrip1.Items.Insert(0, mCopyItem);
						this.mCopyItem.Click += new System.EventHandler(this.mCopyItem_Click);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.listConnections.SelectAllItems();
		}

		private void mCopyItem_Click(object sender, EventArgs e)
		{
			CopyClipboardTextItems(this.listConnections);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Copies the selected rows, or every row when nothing is selected, as tab-separated text.
		/// A header line is included when headers are visible.
		/// </summary>
		internal static void CopyClipboardTextItems(AFListView listView)
		{
			if (listView == null)
			{
				return;
			}
			else if (listView.Items.Count <= 0)
			{
				return;
			}
			else if (listView.Columns.Count <= 0)
			{
				return;
			}

			bool selectAll = false;
			if (listView.SelectedIndices == null || listView.SelectedIndices.Count <= 0)
			{
				// nothing is selected, select them all
				selectAll = true;
			}

			try
			{
				StringBuilder sb = new StringBuilder();

				if (listView.HeaderStyle != ColumnHeaderStyle.None)
				{
					// show headers
					for (int i = 0; i < listView.Columns.Count; i++)
					{
						if (i != 0)
						{
							// give each value a tab
							sb.Append("\t");
						}

						string value = null;
						ColumnHeader column = listView.Columns[i];
						if (column != null)
						{
							value = column.Text;
						}

						if (value == null)
						{
							value = String.Empty;
						}

						sb.Append(value);
					}

					sb.AppendLine();
				}

				// build list of objects to work off of
				List<ListViewItem> items = new List<ListViewItem>();

				if (selectAll == true)
				{
					// all objects
					for (int i = 0; i < listView.Items.Count; i++)
					{
						ListViewItem item = listView.Items[i];
						if (item != null)
						{
							items.Add(item);
						}
					}
				} 
				else
				{
					// selected objects
					foreach (ListViewItem selected in listView.SelectedItems)
					{
						if (selected != null)
						{
							items.Add(selected);
						}
					}
				}

				// derive the text to copy for all the objects
				for (int i = 0; i < items.Count; i++)
				{
					ListViewItem item = items[i];
					if (item != null)
					{
						if (item.SubItems != null)
						{
							if (item.SubItems.Count > 0)
							{
								// Every row gets one field per column. Missing or null sub-items
								// become empty text, so the columns stay aligned when pasted.
								for (int j = 0; j < listView.Columns.Count; j++)
								{
									if (j != 0)
									{
										// give each value a tab
										sb.Append("\t");
									}

									string value = null;
									if (j < item.SubItems.Count)
									{
										ListViewItem.ListViewSubItem subItem = item.SubItems[j];
										if (subItem != null)
										{
											value = subItem.Text;
										}
									}

									if (value == null)
									{
										value = String.Empty;
									}

									sb.Append(value);
								}

								sb.AppendLine();
							}
						}
					}
				}

				// copy the string to the clipboard
				Clipboard.SetText(sb.ToString());
			}
			catch (Exception ex)
			{
				// Failures to build the text or to reach the clipboard are swallowed, and the
				// clipboard is left unchanged.
				GC.KeepAlive(ex);
			}
		}

		#endregion

		#region Private data

		private ToolStripMenuItem mCopyItem = null;

		#endregion

		#region Protected Methods

		/// <summary>
		/// Detaches the Copy item inserted by CreateContextMenu and unhooks its handler before
		/// disposing it. The null check makes a second call do nothing.
		/// </summary>
		protected void DisposeOfToolStripItems()
		{
			if (this.mCopyItem != null)
			{
			  contextMenuStrip1.Items.Remove(this.mCopyItem);
			  this.mCopyItem.Click -= new EventHandler(this.mCopyItem_Click);
			  this.mCopyItem.Dispose();
			  this.mCopyItem = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
		  if (disposing)
		  {
			DisposeOfToolStripItems();

			if (components != null)
			{
				components.Dispose();
			}
		  }

		  base.Dispose(disposing);
		}

		protected override void FillInFields()
		{
			system = this.AFObject as PISystem;

			listConnections.AllowSorting = !AFHelper.PISystemVersionIsMinimum(system, new Version(2, 10, 5));
			this.listConnections.ColumnClick -= new ColumnClickEventHandler(listResults_ColumnClick);
			if (AFHelper.PISystemVersionIsMinimum(system, new Version(2, 10, 5)))
			{
				this.listConnections.ColumnClick += new ColumnClickEventHandler(listResults_ColumnClick);
			}

			if (system != null)
			{
				// FixLabelControls below always rewrites lblServer.Text, so this appended name
				// does not pile up over repeated refreshes.
				this.lblServer.Text += system.Name + ":";
				// set up a size for when the server name text fits
				this.labelSize = this.lblServer.Location.X + this.lblServer.Size.Width;
				// set the label control to a la the serverName
				this.lblServerName.Text = system.Name + ":";
			}
			// the buttons can get close to the label control,
			// so this call will ensure no overlapping controls
			FixLabelControls();

			// Next is enabled only when a full page came back. If exactly pageSize sessions exist,
			// Next stays enabled and the following page comes back empty.
			btnNext.Enabled =
				((FillConnections()?.Count() ?? 0) < pageSize) ? false : true;
			// Previous is enabled only when the current page is not the first, which keeps
			// currentPage from going below zero.
			btnPrevious.Enabled = (currentPage != 0) ? true : false;
		}

		private List<AFSession> FillConnections()
		{
			// Returns null while another fill is running. The Initializing flag set below blocks
			// re-entry while the list is being rebuilt.
			if (Initializing)
			{
				return null;
			}

			List<AFSession> connections = null;

			try
			{
				SaveInitializingState(true);

				// call the GetSessions API on the PISystem with the correct parameters
				// depending on PISystem's version
				if (!OSIsoft.AF.UI.AFHelper.PISystemVersionIsMinimum(system, new Version(2, 10, 5)))
				{
					// The offset is the page index times the page size. For example, page 2 with a
					// page size of 100 starts at session 200.
					connections =
						system?.GetSessions(null, null, currentSortOrder, currentPage * pageSize, pageSize).ToList();
				}
				else
				{
					connections =
						system?.GetSessions(null, null, currentSortField, currentSortOrder, currentPage * pageSize,
							pageSize).ToList();
				}
				// begin updating the list
				listConnections.BeginUpdate();
				// clear the list of existing items
				listConnections.Items.Clear();

				if (connections != null)
				{
					if (connections.Count > 0)
					{
						List<ListViewItem> items = new List<ListViewItem>();

						// go through all the connections,
						// add them to the list view control
						foreach (AFSession connection in connections)
						{
							string[] items1 =
								new string[]
								{
									connection.UserName,
									connection.ClientHost,
									Convert.ToString(connection.ClientPort),
									connection.AuthenticationType,
									connection.StartTime.ToString(),
									connection.EndTime.ToString()
								};

							ListViewItem listViewItem = new ListViewItem(items1);

							// These Tags back the tag sort on columns 4 and 5. The indexes must
							// match startTimeColumn and endTimeColumn.
							listViewItem.SubItems[4].Tag = connection.StartTime;
							listViewItem.SubItems[5].Tag = connection.EndTime;

							items.Add(listViewItem);
						}

						listConnections.Items.AddRange(items.ToArray());
					}
				}

				// Older servers cannot sort by field, so the current page is always shown newest
				// start time first.
				if (!OSIsoft.AF.UI.AFHelper.PISystemVersionIsMinimum(system, new Version(2, 10, 5)))
				{
					// do a manual sorting
					ListViewColumnSorter sorter = new ListViewColumnSorter();
					sorter.SortColumn = startTimeColumn;
					sorter.Order = SortOrder.Descending;
					sorter.UseTagSort = true;
					listConnections.ListViewItemSorter = sorter;
				}

				// end updating the list
				listConnections.EndUpdate();
			}
			catch (Exception)
			{
				// do nothing
			}
			finally
			{
				// update UI components with current database's read only status
				ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);

				// Runs in finally so the initializing state is restored even when GetSessions
				// throws.
				RestoreInitializingState();
			}

			return connections;
		}

		#endregion

		#region OnHelpRequested

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			if (hevent.Handled)
			{
				return;
			}

			AFHelp.ShowHelpTopic("AF.chm", "GUID-74BA1B87-7E2A-44F4-BE7C-A793129EB930.html");

			hevent.Handled = true;
		}

		#endregion

		#region Event Handlers

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			try
			{
				FillInFields();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		#endregion
	}
}
