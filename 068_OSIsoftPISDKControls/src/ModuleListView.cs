using System;
using System.Windows.Forms;
using System.Collections;
using PISDKCommon;
using PISDK;
using PISDKDlg;
using PITimeServer;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for ModuleListView.
	/// </summary>
	class ModuleListView : ListViewBase
	{
		private ModuleNode theValue;

		/// <summary>
		/// Sets the base value.
		/// </summary>
		/// <param name="theValue">The new base value.</param>
		public void setBaseValue(ModuleNode theValue)
		{
			this.theValue = theValue;
		}

		/// <summary>
		/// Sets the current value.
		/// </summary>
		/// <param name="theValue">The new value.</param>
		public override void setCurrentValue(PIModule theValue)
		{
			base.setCurrentValue(theValue);
			//use server timezone info
			if(ModuleDB.useServerTime())
				piTimeFmt.TimeZoneInfo = theValue.Server.PITimeZoneInfo;
			fillModuleInfo();
		}
		
		/// <summary>
		/// Sets the menu items.
		/// </summary>
		/// <param name="item">The l item.</param>
		/// <param name="isItemSelected">if set to <c>true</c> [is item selected].</param>
		/// <returns></returns>
		internal override bool	setMenuItems(ListViewItem item, bool isItemSelected)
		{
			bool ok = true;
			bool linkedValue = false;
			bool multipleValues = false;
			DropTargetType type = DropTargetType.Invalid;
			if(copyBuffer != null && copyBuffer.Values.Count>0)
			{
				type = theValue.isValidDropTarget(copyBuffer);
				// Paste is allowed only when every clipboard entry is a module node; one other
				// node disables all paste entries.
				multipleValues = true;
				//if any of these aren't module nodes, we can't copy any of them
				//--if there are multiple items
				foreach(TvwNode node in copyBuffer.Values)
				{
					if(!(node is ModuleNode))
					{
						multipleValues=false;
						break;
					}
				}
			}
			if(isItemSelected)
			{
				string modName = SelectedItems[0].Text;
				// Children are looked up by the displayed name, so item text must stay equal to
				// the module name.
				PIModule addModule = ((PIModules)currentVal.Version.ChildCollection())[modName];
				//find out if these are linked modules
				linkedValue = theValue.isLinkedModule(addModule);
				
			}
			bool writeable = currentVal.Security.IsWriteable();
			if(writeable)
				writeable = !(this.dbDriver.isSecondaryNode(currentVal.Server, ""));
			myMenu.MenuItems[0].Enabled = writeable;
			myMenu.MenuItems[2].Enabled = isItemSelected;
			myMenu.MenuItems[3].Enabled = (!multipleValues || ((int)type <= 3))?
				(false): (writeable);
			myMenu.MenuItems[4].Enabled = (!multipleValues || (type != DropTargetType.Valid))? 
				(false): (writeable);
			myMenu.MenuItems[5].Enabled = (!multipleValues || (type != DropTargetType.Valid))?
				(false): (writeable);
			myMenu.MenuItems[6].Enabled = (!multipleValues || (type != DropTargetType.Valid))?
				(false): (writeable);
			myMenu.MenuItems[7].Enabled = (!multipleValues || (type != DropTargetType.Valid))?
				(false): (writeable);
			// Delete is offered for owned children and unlink for linked ones, never both for the
			// same item.
			myMenu.MenuItems[9].Enabled = (!isItemSelected || linkedValue)?
				(false): (writeable);
			myMenu.MenuItems[10].Enabled = (!isItemSelected || !linkedValue)?
				(false): (writeable);
			myMenu.MenuItems[12].Enabled = isItemSelected;
			
			return ok;
		}

		/// <summary>
		/// Menus the item selected.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		public override bool menuItemSelected(MenuItem item)
		{
			bool ok = false;
			int	index = findMenuItem(item); //index of item in menu
			//sort through the menu alternatives
			//create a new module
			if(index==0)
			{
				ModuleEditDlg modEdit = new ModuleEditDlg();
				modEdit.setParentNode(currentVal, currentVal.Server.PIModuleDB.PIHeadingSets, false, false);
				if(DialogResult.OK == modEdit.ShowDialog(this))
				{
					this.fillModuleInfo();
					ok = true;
				}
			}
			else if(index == 9) //delete module
			{

				foreach(ListViewItem selectedItem in SelectedItems)
				{
					string modName = selectedItem.Text;
					PIModule myValue = ((PIModules)currentVal.Version.ChildCollection())[modName];
					int result=0;
					try
					{
						//if we can use this search method, do so as it doesn't check any kids and is faster
						//if the heading set is empty, this should fail though, so we should delete the module specifically
						((PIModules)currentVal.Version.ChildCollection()).Remove(myValue);
					}
					catch(System.Runtime.InteropServices.COMException ce)
					{
						// A COMException with error code 0 is treated as success.
						if(ce.ErrorCode!=0)
						{
							result=-1;
						}
						//else do nothing
					}
					if(result!=0)
					{
						//only delete the version (sort of)
						ModuleNode node = new ModuleNode(myValue, dbDriver.getInstanceData());
						result= node.deleteMe(MDBModifyTypes.MDBACT_DEL_MODVAL);						myValue = null;
					}
					//if we haven't fully deleted the module- but the database is in a valid state, proceed
					if(result>=0)
						ok = true;
				}
				//don't refresh here because the node will, we're just keeping
				//track of the return value
				fillModuleInfo();
			}
			else if(index ==10) //break a link
			{
				string modName = SelectedItems[0].Text;
				PIModule myValue = ((PIModules)currentVal.Version.ChildCollection())[modName];
				((PIModules)currentVal.Version.ChildCollection()).Remove(myValue);
				// Always call updateLinkedImages instead of just updating the [single] node impacted
				// since this operation can impact more than the removed node.
				theValue.updateLinkImages(myValue, false);
				myValue = null;
				fillModuleInfo();
				ok = true;
			}
			else if(index == 12) //edit properties
			{
				string modName = SelectedItems[0].Text;
				PIModule myValue = ((PIModules)currentVal.Version.ChildCollection())[modName];
				ModuleEditDlg modEdit = new ModuleEditDlg();
				modEdit.NewNode = myValue;
				bool canEdit = currentVal.Security.IsWriteable();
				if(canEdit)
					canEdit = !(this.dbDriver.isSecondaryNode(currentVal.Server, ""));
				modEdit.setParentNode(null, currentVal.Server.PIModuleDB.PIHeadingSets, !canEdit, false);
				if(DialogResult.OK == modEdit.ShowDialog(this))
				{
					this.fillModuleInfo();
					ok = true;
				}
				myValue = null;
			}
			
			return ok;
		}
		/// <summary>
		/// ll the specified new name.
		/// </summary>
		/// <param name="newName">New name.</param>
		public override bool renameNode(string newName)
		{
			bool ok = false;
			if(SelectedItems.Count>0)
			{
				string modName = SelectedItems[0].Text;
				PIModule myValue = ((PIModules)currentVal.Version.ChildCollection())[modName];
				try
				{
					myValue.Name = newName;
					ok =true;
				}
				catch(Exception ex)
				{
					// A failed rename refills the list so the shown name goes back to the stored
					// one.
					this.fillModuleInfo();
				}
			}
			return ok;
		}
		/// <summary>
		/// Copies from clip board.
		/// </summary>
		/// <returns></returns>
		public override bool copyFromClipBoard(MDBModifyTypes copyAction)
		{
			bool ok = false;
			if(copyBuffer != null)
			{
				foreach(TvwNode theNode in copyBuffer.Values)
				{	
					if(theNode is ModuleNode)
					{
						SortedList copyList = new SortedList();
						copyList.Add(0, theNode);
						ModuleNode pasteModule = new ModuleNode(currentVal, dbDriver.getInstanceData());
						// Each module is copied on its own, so one failure does not stop the rest;
						// ok is true if any copy succeeds.
						int result = pasteModule.copyTo(copyList, MDBModifyTypes.MDBACT_COPY, copyAction);
						if( result >= 0)
							ok = true;
					}
				}
			}
			if(ok)
				//do our refresh after all applicable items are copied
				fillModuleInfo();
			return ok;
		}
		
		/// <summary>
		/// Checks to see if the drop target is valid
		/// </summary>
		/// <param name="item">The l item.</param>
		/// <returns></returns>
		public override DropTargetType isValidDropTarget(ListViewItem item)
		{
			//if the clipboard contains multiple types, make a determination based on
			//the first type-- it should be the same type for all
			//the only time that we check anything but this was item will be 
			//when we paste right on a module
			DropTargetType type = this.theValue.isValidDropTarget(copyBuffer);
			//see if the copy buffer contains modules (we could be over
			//the parent list view
			if((int)type>3)
			{
				foreach(TvwNode node in copyBuffer.Values)
				{
					if(!(node is ModuleNode))
					{
						type = DropTargetType.Invalid;
						break;
					}
				}
			}
			return type;
		}
		
		/// <summary>
		/// Check to see if we can make a node of the current object(s)
		/// </summary>
		/// <returns></returns>
		public override SortedList makeNodeForActiveObject()
		{
			//create a sorted list
			SortedList ret = new SortedList();
			int counter = 0;	
			foreach(ListViewItem item in SelectedItems)
			{
				string modName = item.Text;
				PIModule newMod = ((PIModules)currentVal.Version.ChildCollection())[modName];
				ModuleNode node = new ModuleNode(newMod, dbDriver.getInstanceData());
				node.setMDBPathForNode(this.FullParentPath + "\\" + newMod.Name);
				// Keys are selection order, starting at 0.
				ret.Add(counter++, node);
			}
			return ret;		
		}
		
		/// <summary>
		/// Fills the module info.
		/// </summary>
		private void		fillModuleInfo()
		{
			this.Items.Clear();
			try
			{
				string theTime = null;
				PIModules modVersions = ((PIModules)currentVal.Version.ChildCollection());
				// PIModules is 1-based, so the loop runs from 1 to Count inclusive.
				for(int i= 1; i <= modVersions.Count; i++)
				{
					piTimeFmt.UTCSeconds = ((PITime)(modVersions[i].Version.EffectiveDate)).UTCSeconds;
					//Get the string version of the effective time so we can add it to the string
					theTime = piTimeFmt.OutputString;
					ListViewItem eventualItem; 
					eventualItem = new ListViewItem(
						new string[]{modVersions[i].Name, theTime});
					//set the name to what we want to draw
					eventualItem.Text = modVersions[i].Name;
					this.Items.Add(eventualItem);
				}
				if(Items.Count > 0)
					Items[0].Selected = true;
			}
			catch(Exception ex)
			{
				ModuleDB.reportError(this, "Error: " + ex.Message + "From ModuleListView:fillModuleInfo");
			}
		}
	}
}
