using System;
using System.Windows.Forms;
using System.Collections;
using PISDK;
using PISDKCommon;
using PISDKDlg;
using PITimeServer;
namespace OSIsoft.PISDK.Controls
{
	//list view class specific for properties

	/// <summary>
	/// Summary description for PropertyListView.
	/// </summary>
	class PropertyListView : ListViewBase
	{
		private SortedList	parentList;
		private bool		wasItemClicked = false;

		/// <summary>
		/// Sets the current value.
		/// </summary>
		/// <param name="theValue">The new value.</param>
		public override void setCurrentValue(PIModule theValue)
		{
			base.setCurrentValue(theValue);
			parentList = new SortedList();
			fillModData();
		}
		
		/// <summary>
		/// Menus the item selected.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		public override bool menuItemSelected(MenuItem item)
		{
			bool ok = false;
			PIProperty selected = null;
			int	index = findMenuItem(item); //index of item in menu
			//don't worry about off indices=-- eg:refreshing the list of values
			if((wasItemClicked && SelectedIndices.Count > 0)||(index == 7 && SelectedIndices.Count > 0 ))
			{
				//the selected item is always the selected index-- it does not matter anywhere
				selected = (PIProperty)parentList.GetByIndex(SelectedIndices[0]);//get the current object
			}
			//sort through the menu alternatives
			//create a new module
			if(index==0)
			{
				PropertyEditDlg propEdit = new PropertyEditDlg();
				if(null==selected)
					propEdit.setup(currentVal.PIProperties, false);
				else
					propEdit.setup(selected, false);

				if(DialogResult.OK == propEdit.ShowDialog(this))
				{
					this.fillModData();
				}
				ok = true;
			}
			//cut an object
			else if(index == 5)
			{
				//remove the selected property
				//we need to make sure that the item was clicked on first
				//because the active object's menu Item is also actually in this menu in index 4
					//when items were clicked, this would only get called when the button was pressed
					if(selected.Parent is PIModule)
						currentVal.PIProperties.Remove(selected);
					else
						((PIProperty)selected.Parent).PIProperties.Remove(selected);
					fillModData();
					ok = true;
			}
			//view the item properties
			else if(index == 7)
			{
				PropertyEditDlg prop = new PropertyEditDlg();
				bool writeable = currentVal.Security.IsWriteable();
				if(writeable)
					writeable = !(this.dbDriver.isSecondaryNode(currentVal.Server, ""));
				prop.setup(null, !writeable);
				prop.EditObject = selected;
				if(DialogResult.OK == prop.ShowDialog(this))
				{
					this.fillModData();
					ok = true;
				}
			}
			// Reset after every menu action so a later click on empty space is not taken as a
			// click on an item.
			wasItemClicked = false; //we have used this- set it to false-- it will get checked on next click
			return ok;
		}
		
		/// <summary>
		/// Sets the menu items.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="isItemSelected">if set to <c>true</c> [is item selected].</param>
		/// <returns></returns>
		internal override bool	setMenuItems(ListViewItem item, bool isItemSelected)
		{
			bool ok = true;
			DropTargetType type= DropTargetType.BadType;
			ListViewItem lItem = item;
			// Without a selection the drop target is the module itself, not a property.
			if(!isItemSelected || SelectedIndices.Count <= 0)
			{
				lItem = null;
			}
			type = isValidDropTarget(lItem);

			//the copy buffer must be the correct type for anything to be enabled
			bool writeable = currentVal.Security.IsWriteable();
			if(writeable)
				writeable = !(this.dbDriver.isSecondaryNode(currentVal.Server, ""));
			myMenu.MenuItems[0].Enabled = writeable;
			myMenu.MenuItems[2].Enabled = isItemSelected;
			myMenu.MenuItems[3].Enabled = ((int)type)<=3? (false): (writeable);
			// Paste here does not depend on write rights, unlike the other entries.
			myMenu.MenuItems[4].Enabled = (type == DropTargetType.Valid);
			myMenu.MenuItems[5].Enabled = (!isItemSelected)? (false): (writeable);
			myMenu.MenuItems[7].Enabled = isItemSelected;
			return ok;
		}
		
		/// <summary>
		/// Copies from clip board.
		/// </summary>
		/// <param name="copyAction">The copy action.</param>
		/// <returns></returns>
		public override bool copyFromClipBoard(MDBModifyTypes copyAction)
		{
			bool ok = false;
			PIProperty selected = null;
			if(copyBuffer == null)
				return ok;
			//copy from clipboard
			if(wasItemClicked && SelectedIndices.Count > 0)
			{
				// With a clicked item, pasted properties become sub-properties of it; otherwise
				// they are added at module level.
				selected = (PIProperty)(parentList.GetByIndex(SelectedIndices[0]));//get the current object
			}
			foreach(TvwNode theNode in copyBuffer.Values)
			{	
				if((theNode is Property)||(theNode is CProperties))
				{
					int result = 0;
					SortedList copyList = new SortedList();
					copyList.Add(0, theNode);
					//copy to a top-level property list
					if(null == selected)
					{
						ModuleNode node = new ModuleNode(currentVal, dbDriver.getInstanceData());
						result=node.copyTo(copyList, MDBModifyTypes.MDBACT_COPY, copyAction);
					}
						//add a property to a property
					else
					{
						Property node = new Property(selected, dbDriver.getInstanceData());
						result=node.copyTo(copyList, MDBModifyTypes.MDBACT_COPY, copyAction);
					}
					if( result >= 0)
						ok = true;
				}
			}
			if(ok)
				fillModData();
			return ok;
		}
		
		/// <summary>
		/// Checks to see if the drop target is valid
		/// </summary>
		/// <param name="item">The l item.</param>
		/// <returns></returns>
		public override DropTargetType isValidDropTarget(ListViewItem item)
		{
			TvwNode returnNode = null;
			if(null != item)
			{
				PIProperty prop = (PIProperty)parentList.GetByIndex(item.Index);
				string propName = makePropertyName(prop);
				// Records that an item was hit; menuItemSelected and copyFromClipBoard read this
				// flag.
				wasItemClicked = true;
				returnNode = new Property(prop, dbDriver.getInstanceData());
				// Property paths use "||" after the module path and "|" between nested property
				// names, for example Module||Parent|Child.
				returnNode.setMDBPathForNode(FullParentPath + "||" +
					propName);
			}
			else //the property lists at the stop of lists represent a module
			{
				returnNode = new ModuleNode(currentVal, dbDriver.getInstanceData());
				returnNode.setMDBPathForNode(this.FullParentPath);
			}
			return returnNode.isValidDropTarget(this.copyBuffer);
		}
		
		/// <summary>
		/// Check to see if we can make a node of the current object(s)
		/// </summary>
		/// <returns></returns>
		public override SortedList makeNodeForActiveObject()
		{
			SortedList returnList = new SortedList();
			foreach(int index in SelectedIndices)
			{
				PIProperty prop = (PIProperty)parentList.GetByIndex(index);
				Property propertyNode = new Property(prop, dbDriver.getInstanceData());
				propertyNode.setMDBPathForNode(FullParentPath + "||" +
					makePropertyName(prop));
				returnList.Add(index, propertyNode);
				}
			return returnList;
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
				PIProperty prop = (PIProperty)parentList.GetByIndex(SelectedIndices[0]);
				try
				{
					prop.Name = newName;
					ok =true;
				}
				catch(Exception ex)
				{
					this.fillModData();
				}
			}
			return ok;
		}

		/// <summary>
		/// Fills the mod data.
		/// </summary>
		private void fillModData()
		{
			//first delete any items
			this.Items.Clear();
			// parentList maps row index to property, so it is cleared together with Items to keep
			// the two in step.
			this.parentList.Clear();
			try
			{
				//then add our top level property
				addPropertiesToList(currentVal.PIProperties, 0);
			}
			catch(Exception ex)
			{
				ModuleDB.reportError(this, "Error: " + ex.Message +"From PropertyListView:fillModData");
			}
		}
		
		/// <summary>
		/// Adds the properties to list.
		/// </summary>
		/// <param name="properties">The properties.</param>
		/// <param name="level">The level.</param>
		private void	addPropertiesToList(PIProperties properties, int level)
		{
			//no properties
			ListViewItem lItem = null;
			if(null == properties || properties.Count <1 )
				return;

			//sort the properties
			SortedList parentProperty = new SortedList();
			foreach(PIProperty child in properties)
			{
				// Sorting by name means duplicate names at the same level would throw, which
				// fillModData reports.
				parentProperty.Add(child.Name, child);
			}
			// Nesting depth is shown as dashes; level 2 gives " -- " before the name.
			string modString = new string('-', level);
			//align eventual string
			if(modString.Length > 0)
				modString = " " + modString + " ";
			//make string for each property and add it to list
			foreach(PIProperty prop in parentProperty.Values)
			{
				//get the ste value
				string theVal= "?";
				try
				{
					theVal = (prop.Value).ToString();
				}
				catch(Exception ex)
				{
					string extraInfo;
					if(TvwNode.checkCOMException(ex, prop, false, out extraInfo))
						MessageBox.Show("Property " + prop.Name + " is not available. Please see the error log.",
							"Property Value Not Found");
				}
				//if we get back a COM object name, (as many do) and we care about what the value is
				//we're going to try to make a better guess at the type of object this is, so we
				//can properly determine what it's value is,
				//this was added to the list view because some of the other property types were throwing
				//method not found exceptions, because they were not explictly cast
				if(theVal.Equals("System.__ComObject"))
				{
					if(prop.Value is PITimeServer.PITime)
						theVal = "PITime";
					else if(prop.Value is PITimeServer.PITimeFormat)
						theVal = "PITimeFormat";
					else if(prop.Value is PIModule)
						theVal = "PIModule";
					else if(prop.Value is PIAlias)
						theVal = "PIAlias";
					else if(prop.Value is PIProperty)
						theVal = "PIProperty";
					else if(prop.Value is PIHeading)
						theVal = "PIHeading";
					else if(prop.Value is PIHeadingSet)
						theVal = "PIHeadingSet";
					else if(prop.Value is PIPoint)
						theVal = "PIPoint";
					else if(prop.Value is Server)
						theVal = "Server";
					else if(prop.Value is PIValue)
						theVal = "PIValue";
					else
						theVal = "Object";
				}
				lItem = new ListViewItem(new string[]{modString+prop.Name,theVal});
				this.Items.Add(lItem);
				// Rows are added depth-first, each parent before its children, so the key matches
				// the row index.
				this.parentList.Add(this.Items.Count-1, prop);
				//make a string for the value and add it to the list, recursively calling for the sublist
				addPropertiesToList(prop.PIProperties, level+1); //calls itself if there are sub-properties
			}
			if(Items.Count>0)
				Items[0].Selected=true;

		}
		/// <summary>
		/// Makes the name of the property.
		/// </summary>
		/// <param name="module">The module.</param>
		/// <returns></returns>
		private String	makePropertyName(PIProperty module)
		{
			string retStr;
			retStr = module.Name;
			// Walks up through parent properties until the module is reached, joining names with
			// "|".
			for(object cur = module.Parent; cur is PIProperty; cur = ((PIProperty)cur).Parent) 
			{
				retStr = ((PIProperty)cur).Name + "|" + retStr;
			}
			return retStr;
		}

	}
}
