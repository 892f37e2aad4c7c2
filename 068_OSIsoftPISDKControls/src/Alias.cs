using System;
using System.Windows.Forms;
using System.Collections;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for Alias.
	/// </summary>
	internal class Alias : TvwNode
	{
		bool oldShowValues;

		public Alias(string nodeName, Object module, TreeInstanceData instData) : base(nodeName, MDBNodeTypes.N_ALIAS, MDBNodeImages.IMG_ALIAS, module, true, instData)
		{
			if (module != null)
			{
				this.dbModName = nodeName;
				// This assignment saves the current show-values setting so updateNodes can compare
				// with it later.
				if (oldShowValues = treeInstance.getDBDriver().showDataValues())
				{
					try 
					{ 
						// If the data source cannot be read, the plain alias name stays as the
						// text.
						this.Text = nodeName + " = " + MDBObject.DataSource.Name;
					}
					catch {  }
				}
				this.isCollapsed = false;
				this.isLeaf = true;
			}
		}
		/// <summary>
		/// This constructor uses the overload without an image and skips reading the data source
		/// and setting the leaf state.
		/// </summary>
		public Alias(Object tempObject, TreeInstanceData instData) : base(((PIAlias)tempObject).Name, MDBNodeTypes.N_ALIAS, tempObject, instData)
		{}
		/// <summary>
		/// Get the underlying objects
		/// </summary>
		private PIAlias MDBObject
		{ get { try { return (PIAlias)sdkModule; } catch(Exception) {} return null; } }

		/// <summary>
		/// Return the unique identification key for this object
		/// </summary>
		/// <returns>The string representation of the uniqueid key</returns>
		public override string getUID(bool getFromObject)
		{
			if (null == myUID && null != MDBObject)
				myUID = this.Text + "_|_" + ((PIModule)MDBObject.Parent).UniqueID + "_" + MyServer.ServerID;
			if (getFromObject)
				return this.Text + "_" + ((PIModule)MDBObject.Parent).UniqueID; // Make an fake uid for something not currently in the uid map
			return myUID;
		}

		/// <summary>
		/// Get the Server for the object
		/// </summary>
		[System.ComponentModel.Description ("Get the Server for the object")]
		public override Server MyServer
		{ get { try { return MDBObject.Server; } catch (Exception) {} return null; } }

		/// <summary>
		/// Overridden method that deletes a portion of the TvwNode this object, part 1, this node type overrides the 
		/// default method to allow deleting the artificial aliases node if this node was the last.
		/// </summary>
		/// <param name="deleteAction"></param>
		/// <returns>-1 on failure, 0 on success, 1 if our parents are deleted due to last alias removal</returns>
		public override int deleteMe(MDBModifyTypes deleteAction)
		{
			// if count is 1 or less; delete artificial top node
			// we don't delete real nodes because the tree nodes
			// are artificial (expand on demand)
			int countAlias = ((PIModule)MDBObject.Parent).PIAliases.Count;
			ITvwNode aliasesNode = (ITvwNode)Parent;
			// Removing the last alias deletes the parent Aliases node through the UID map, and 1
			// tells the caller that the parent is gone.
			if (countAlias > 1)
			{	
				return base.deleteMe(deleteAction);
			}
			else
			{
				// delete all the tree nodes also.
				KeyItem	uidMap = treeInstance.getUIDMap().getItem(aliasesNode.getUID(false)); // 1-to-1 of alias and aliases, conversion okay
				if(uidMap != null)
				{
					uidMap.deleteMe(deleteAction);
				}
				return 1;
			}
		}
		/// <summary>
		/// Overridden method to remove the Database object, part 2.
		/// </summary>
		/// <param name="deleteAction">the type of action that parents will take after deletion</param>
		/// <returns>0</returns>
		public override int deleteFromMDB(MDBModifyTypes deleteAction)
		{
			((PIModule)MDBObject.Parent).PIAliases.Remove(MDBObject);
			return 0;
		}
		public override bool moduleEdit(MDBModifyTypes editAction)
		{
			bool retValue = false;
			if (MDBModifyTypes.MDBACT_RENAME == editAction)
			{
				// For a rename the node text, already edited in place, is written back to the
				// alias.
				MDBObject.Name = this.Text;
				retValue = true;
			}
			else
			{
				AliasEditDlg editDlg = new AliasEditDlg();
				editDlg.EditObject = MDBObject;
				bool readOnly= true, keepExpanded;
				treeInstance.getDBDriver().getViewModes(out readOnly, out keepExpanded);
				// Write access comes from the parent module, because aliases have no security of
				// their own.
				readOnly |= !((PIModule)MDBObject.Parent).Security.IsWriteable();
				if (!readOnly)
					readOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");
				editDlg.setup(null, readOnly);
				editDlg.DBDriver = treeInstance.getDBDriver();
				editDlg.ServerNames = treeInstance.getDBDriver().getMDBTreeReference().serverList;
				if (DialogResult.OK == editDlg.ShowDialog())
				{
					retValue = true;
				}
				editDlg = null;
			}
			if (retValue)
			{
				KeyItem uidMap = treeInstance.getUIDMap().getItem(this.getUID(false));
				if (null != uidMap)
				{
					// Every tree node showing this alias gets the new name before the refresh, so
					// none of them keeps the old text.
					foreach (Alias lnk in uidMap.NodeList)
					{
						lnk.dbModName = MDBObject.Name;
					}
					// this makes sure all the aliases names in this tree refresh
					uidMap.updateNodes(false, null, -1.0, false);
				}
			}
			return retValue;
		}
		/// <summary>
		/// Setup the the menu items for this node and return the context menu
		/// </summary>
		/// <param name="nodeMenu"></param>
		/// <param name="copyBuffer"></param>
		/// <returns></returns>
		public override ContextMenu setMenuItems(ContextMenu nodeMenu, SortedList copyBuffer)
		{
			if (MenuIsDisabled)
				return null;
			bool readOnly = true, keepExpanded;
			treeInstance.getDBDriver().getViewModes(out readOnly, out keepExpanded);
			readOnly |= !isWriteable();
			if (!readOnly)
				readOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_EDIT].Enabled = 
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_PROPERTIES].Enabled =
            nodeMenu.MenuItems[(int)MDBTreeContext.TREE_DELETE].Enabled = !readOnly;
			return nodeMenu;
		}
		
		/// <summary>
		/// Perform a check to see if this object is writable
		/// </summary>
		/// <returns>True for writable, False for read only</returns>
		public override bool isWriteable()
		{
			IPISecurity iPI = (PIModule)MDBObject.Parent;
			return iPI.IsWriteable();
		}
		/// <summary>
		/// this explicit checking and updating for server nodes is necessary because
		/// the fat client doesn't provide notifications.
		/// </summary>
		/// <returns></returns>
		public override void updateNodes()
		{
			try
			{
				bool newValues = treeInstance.getDBDriver().showDataValues();
				// The stored setting is kept up to date, but the text below is rebuilt either way.
				if (newValues != oldShowValues)
				{
					oldShowValues = newValues;
				}
				string newText = null;
				if (newValues)
				{
					newText = dbModName + " = " + MDBObject.DataSource.Name;
				}
				else
				{
					newText = dbModName;
				}
				if (newText != this.Text)
				{
					this.Text = newText;
				}
			}
			catch(Exception e)
			{
				reportError(e, "AliasNode", "updateNodes");
			}
		}
	}
}
