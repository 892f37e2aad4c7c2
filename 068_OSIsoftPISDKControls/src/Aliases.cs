using System;
using System.Windows.Forms;
using System.Collections;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for Aliases.
	/// </summary>
	internal class Aliases : TvwNode
	{
		public Aliases(string nodeName, Object module, TreeInstanceData instData) : base(nodeName, MDBNodeTypes.N_ALIASES, MDBNodeImages.IMG_ALIASES, module, true, instData)
		{
			if (module != null)
			{
				if(treeInstance.getDBDriver().autoExpandAP())
				{	
					this.expand();
					// Children are loaded first and then the WinForms node is expanded, so no
					// dummy node is ever added.
					this.Expand();
				}
				else
					this.Nodes.Add(new TvwNode("",  MDBNodeTypes.N_NONE, null, null)); //imposter - force expand on demand
			}
		}

		/// <summary>
		/// The leading space in " Aliases" belongs to the node text, and therefore to its UID key.
		/// </summary>
		public Aliases(Object module, TreeInstanceData instData) : base(" Aliases", MDBNodeTypes.N_ALIASES, module, instData)
		{}
		/// <summary>
		/// Return the underlying object
		/// </summary>
		/// <returns>Object that is represented by this node</returns>
		public override Object getMDBObject()
		{
			try
			{
				return ((PIModule)sdkModule).PIAliases;
			}
			catch (Exception)
			{
			}							
			return null;
		}
		/// <summary>
		///  Get the underlying object
		/// </summary>
		private PIAliases MDBObject
		{ get { try { return (PIAliases)base.MDBObject; } catch(Exception) {} return null; } }

		/// <summary>
		/// Get the Server for the object
		/// </summary>
		public override Server MyServer
		{ get { try { return ((PIModule)sdkModule).Server; } catch (Exception) {} return null; } }

		/// <summary>
		/// Return the unique identification key for this object
		/// </summary>
		/// <returns>The string representation of the uniqueid key</returns>
		public override string getUID(bool getFromObject)
		{
			// Parent UID + '_Attributes'
			if (null == myUID && null != sdkModule)
				myUID = this.Text + "_" + ((PIModule)sdkModule).UniqueID + "_" + MyServer.ServerID;
			if (getFromObject)
				return this.Text + "_" + ((PIModule)sdkModule).UniqueID;
			return myUID;
		}
		/// <summary>
		/// Expand the node and possible leaf nodes
		/// </summary>
		public override void expand()
		{
			try
			{
				base.expand();

				if (this.Nodes != null && this.Nodes.Count == 0)
				{
					foreach (PIAlias a in MDBObject)
					{
						this.Nodes.Add(new Alias(a.Name, a, treeInstance));
					}
					isLeaf = 0 >= this.Nodes.Count;
				}
			}
			catch (Exception e)
			{
				reportError(e, "Aliases", "Expand");
			}
		}
		/// <summary>
		/// Setup the menu items for this node and return the context menu
		/// </summary>
		/// <param name="abNodeMenu"></param>
		/// <param name="copyBuffer"></param>
		/// <returns></returns>
		public override ContextMenu setMenuItems(ContextMenu nodeMenu, SortedList copyBuffer)
		{
			if (MenuIsDisabled)
				return null;

			bool readOnly = true, keepExpanded = false;
			bool copyable = false;
			// Any result better than Invalid counts as pasteable, and after that only alias and
			// aliases nodes are allowed.
			if (null != copyBuffer && 0 < copyBuffer.Count)
				copyable = DropTargetType.Invalid < isValidDropTarget(copyBuffer);
			if (copyable)
			{
				foreach(ITvwNode node in copyBuffer.Values)
				{
					MDBNodeTypes nodeType = node.getNodeType();
					if (nodeType != MDBNodeTypes.N_ALIAS && nodeType != MDBNodeTypes.N_ALIASES)
					{
						copyable = false;
						break;
					}
				}
			}
			treeInstance.getDBDriver().getViewModes(out readOnly, out keepExpanded);
			readOnly |= !isWriteable();
			if (!readOnly)
				readOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_PASTE].Enabled = copyable && !readOnly;
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_ADD_NEW].Enabled = !readOnly;
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_CUT].Enabled = 
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_DELETE].Enabled = !readOnly;
			return nodeMenu;
		}
		/// <summary>
		/// Perform a check to see if this object is writable
		/// </summary>
		/// <returns>True for writable, False for read only</returns>
		public override bool isWriteable()
		{
			IPISecurity iPI = (PIModule)sdkModule;
			return iPI.IsWriteable();
		}
		/// <summary>
		/// Copy the current node and place it at the location of the destination chosen
		/// </summary>
		/// <param name="source">the node to copy</param>
		/// <param name="destNode">the destionation of the copy</param>
		/// <param name="destAction">The type of destination action to take, a copy or cut</param>
		/// <param name="copyAction">The type of copy to take when pasting</param>
		/// <returns>0 for success, -1 for failue or invalid state.</returns>
		public override int copyTo(SortedList source, MDBModifyTypes sourceAction, MDBModifyTypes copyAction)
		{
			int error = 0;
			// reset the dialog box responses
			overWriteFlag	 = -1;
			tagReplaceFlag	 = -1;
            // Computed once for the whole buffer; Parent means every item is being pasted back
            // onto its own parent.
            bool toModules = (isValidDropTarget(source) == DropTargetType.Parent);
			foreach(ITvwNode srcNode in source.Values)
			{
				bool	nodeHandled = false;
				PIModule target = (PIModule)sdkModule;

				if (srcNode.getNodeType() == MDBNodeTypes.N_ALIAS)
				{
					error = copyAnAlias(target, (PIAlias)srcNode.MDBObject, FullPathName, toModules);
					nodeHandled = true;
				}
				if(nodeHandled)
				{
					if(0 > error)
						break;
					else if (0 == error && sourceAction == MDBModifyTypes.MDBACT_CUT)
					{
						KeyItem cutMap = treeInstance.getUIDMap().getItem(srcNode.getUID(false));
						if (null != cutMap)
							cutMap.deleteMe(MDBModifyTypes.MDBACT_DEL);
					}
				}
			}
			return error;
		}
		/// <summary>
		/// Return the type of validity of the drop target
		/// </summary>
		/// <param name="copyBuffer"></param>
		/// <returns></returns>
		public override DropTargetType isValidDropTarget(SortedList copyBuffer)
		{
			// As in the modules node, true here means writable and not on a secondary server.
			bool readOnly = isWriteable();
			if (readOnly)
				readOnly = !treeInstance.getDBDriver().isSecondaryNode(MyServer, "");
			
			// An empty or null buffer, or a target that cannot be written, gives BadType.
			if (null == copyBuffer || 0 == copyBuffer.Values.Count || !readOnly)
				return DropTargetType.BadType;
			// represents the most valid of all items dropped
			DropTargetType curValid = DropTargetType.Invalid;
			foreach(ITvwNode node in copyBuffer.Values)
			{
				if (node.getNodeType() != MDBNodeTypes.N_ALIAS)
				{
					return DropTargetType.BadType;
				}
				DropTargetType tempValid = isThisValidCopyNode((TvwNode)node, this);
				// Dropping an alias on its own collection is refused. Parent may not be mixed with
				// other results; the first valid item sets the result.
				if (DropTargetType.Invalid >= tempValid || DropTargetType.MySelf == tempValid)
				{
					return DropTargetType.Invalid;
				}
				else if (curValid == DropTargetType.Invalid)
					curValid = tempValid;
				else if ((tempValid == DropTargetType.Parent) != (curValid == DropTargetType.Parent))
				{
					return DropTargetType.Invalid;
				}
			}
			return curValid;
		}
		/// <summary>
		/// Make a new node in the correct location and return a pointer to it
		/// </summary>
		/// <param name="newType">The type of new object to create</param>
		/// <returns>A pointer to the this node if it's a valid, otherwise null</returns>
		public override ITvwNode makeNewNode(MDBNodeTypes newType)
		{
			ITvwNode returnNode = null;
			AliasEditDlg editDlg = new AliasEditDlg();
			bool readOnly= true, keepExpanded;
			treeInstance.getDBDriver().getViewModes(out readOnly, out keepExpanded);
			// Unlike other write checks, the module security is not checked here.
			if (!readOnly)
				readOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");
			editDlg.setup(MDBObject, readOnly);
			editDlg.ServerNames = treeInstance.getDBDriver().getMDBTreeReference().serverList;
			editDlg.DBDriver = treeInstance.getDBDriver();
			if (DialogResult.OK == editDlg.ShowDialog())
			{
				if (null != editDlg.EditObject && !readOnly)
				{
					returnNode = this;
				}
			}
			return returnNode;
		}
		/// <summary>
		/// This is a special function that allows the cut operation to delete itself and a copy on the MDB, but only
		/// when the cut/paste does not stay within the MDB
		/// </summary>
		/// <param name="deleteAction">The type of action to take after deletion</param>
		/// <returns>0 for success, -1 for failure or Invalid action</returns>
		public override int deleteFromMDB(MDBModifyTypes deleteAction)
		{
			// The loop counts down from Count to 1, so removing items never shifts the positions
			// still to be removed.
			for (int i = MDBObject.Count; 0 < i; i--)
			{
				MDBObject.Remove(i);
			}
			return 0;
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
				// first, check for server disconnect (if it's the current server)
				// -- check for deleted tags
				if (0 == MDBObject.Count)
				{
					this.deleteTree();
				}
				else if (!isCollapsed)
				{
					// check for existance of tags in collection
					int count = 0;
					// Going backwards lets stale nodes be deleted while looping. The indexer
					// throws for aliases that are gone, which marks them for removal.
					for (int i = this.Nodes.Count - 1; 0 <= i; i--)
					{
						PIAlias checkTag = (PIAlias)((ITvwNode)(this.Nodes[i])).MDBObject;
						// try to get at item in collection, keep track of valid tags
						try
						{
							PIAlias testTag = MDBObject[checkTag];
							++count;
						}
						catch (Exception) // invalid item - to delete
						{
							((ITvwNode)(this.Nodes[i])).deleteTree();
						}
					}
					// -- check for new tags
					if (count != MDBObject.Count)
					{
						foreach(PIAlias tag in MDBObject)
						{
							bool foundTag = false;
							foreach (TvwNode node in this.Nodes)
							{
								if (tag.Name == node.getName())
								{
									foundTag = true;
									break;
								}
							}
							if (!foundTag)
							{
								this.Nodes.Add(new Alias(tag.Name, tag, treeInstance));
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				reportError(e, "AliasesNode", "UpdateNodes");
			}
		}

		/// <summary>
		/// Get the Full path name and the persist string of the node
		/// </summary>
		/// <param name="returns">True on success</param>
		public override bool getNameAndPersistenceStrings(ref string names, ref string paths, ref string persists)
		{
			// only get a valid names.
			// Group and Aliases adds 'label dummy node, therefor, exclude them only in this case
			if(0 < Nodes.Count && FirstNode.Text.Length > 0)
				foreach (TvwNode child in Nodes)
				{
					child.getNameAndPersistenceStrings(ref names, ref paths, ref persists);
				}
			else // Leaf
			{
				string onNewLine = "";
				if (0 != names.Length) onNewLine = System.Environment.NewLine;
				string parentPath = FullPathName;
				foreach (PIAlias pa in MDBObject)
				{
					names += (onNewLine + pa.Name);
					// Alias paths use "|" after the parent path instead of "\\", for example
					// "Mod|A1".
					paths += (onNewLine + parentPath + @"|" + pa.Name);
					persists += (onNewLine + ((PISDKCommon.IPIPersist)pa).Persist());
					onNewLine = System.Environment.NewLine;
				}
			}
			return true;
		}
	}
}
