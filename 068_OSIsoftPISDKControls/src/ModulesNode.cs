using System;
using System.Windows.Forms;
using PISDK;
using System.Collections;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for ModulesNode.
	/// </summary>
	internal class ModulesNode : ModuleNode
	{
		/// <summary>
		/// Assigned only when a module is passed in, and never read within this class.
		/// </summary>
		private string serverName;	//# Not Used

		/// <summary>
		/// Initializes a new instance of the ModulesNode class.
		/// </summary>
		/// <param name="nodeName"></param>
		/// <param name="module"></param>
		/// <param name="serverName"></param>
		/// <param name="instData"></param>
		public ModulesNode(string nodeName, Object module, string serverName, TreeInstanceData instData) : base(nodeName, MDBNodeTypes.N_MODULES, MDBNodeImages.IMG_MODULES, module, serverName + "_" + nodeName, instData)
		{
			// A null module leaves the node with no children and no dummy node, so it cannot be
			// expanded.
			if (module != null)
			{
				try
				{
					this.serverName = serverName;

					// An empty collection marks the node as a leaf at once, so no dummy child is
					// added and no expand arrow is shown.
					if (1 > MDBObject.Count)
					{
						isLeaf = true;
						isCollapsed = false;
					}
					else
					{
						// Always true here because of the outer null check; the placeholder child
						// is what makes the tree show an expand arrow before any modules are
						// loaded.
						if (module != null)
						{
							// dummy node
							this.Nodes.Add(new TvwNode("",  MDBNodeTypes.N_NONE, null, null));
						}
					}
				}
				catch (Exception e)
				{
					reportError(e, "ModulesNode", "Constructor");
				}
			}
		}
		/// <summary>
		/// Return the underlying object
		/// </summary>
		/// <returns>Object that is represented by this node</returns>
		public override Object getMDBObject()
		{
			try
			{
				// Any failure in the cast or the property read falls through and returns null
				// instead of throwing.
				return ((PIModuleDB)sdkModule).PIModules;
			}
			catch (Exception)
			{
			}							
            return null;
		}
		private PIModules MDBObject
		{ get { try { return (PIModules)base.MDBObject; } catch(Exception) {} return null; } }

		/// <summary>
		/// Get the Server for the object
		/// </summary>
		public override Server MyServer
		{ get { return ((PIModuleDB)sdkModule).Server; } }

		/// <summary>
		/// Return the unique identification key for this object
		/// </summary>
		/// <returns>The string representation of the uniqueid key</returns>
		public override string getUID(bool getFromObject)
		{
			// Modules don't have a unique ID so we use their path (ie: servername_Modules)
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

				// Children are built only once; a node that already has children, for example
				// after a later expand, keeps its existing list.
				if (this.Nodes != null && this.Nodes.Count == 0)
				{
                    bool osiDisabled = treeInstance.getDBDriver().isOSIDisabled();
					foreach (PIModule a in MDBObject)
					{
                        // When the driver reports OSI as disabled, the module named OSI_NODENAME
                        // is left out of the list; all other modules are always added.
                        if (!osiDisabled || a.Name != OSI_NODENAME)
						    this.Nodes.Add(new ModuleNode(a.Name, a, treeInstance));
					}
					// If every module was filtered out, or the collection was empty, the node
					// becomes a leaf.
					isLeaf = 0 >= this.Nodes.Count;
				}
			}
			catch (Exception e)
			{
				reportError(e, "ModulesNode", "Expand");
			}
		}

		/// <summary>
		/// This node is not a deletable object
		/// </summary>
		/// <param name="returns">-1</param>
		public override int deleteMe(MDBModifyTypes deleteAction)
		{
			// These can not be deleted
			return -1;
		}
		/// <summary>
		/// Setup the menu items for this node and return the context menu
		/// </summary>
		/// <param name="nodeMenu"></param>
		/// <param name="copyBuffer"></param>
		/// <returns></returns>
		public override ContextMenu setMenuItems(ContextMenu nodeMenu, SortedList copyBuffer)
		{
			if (MenuIsDisabled)
				return null;
			// The drop check runs first, so an empty copy buffer gives Invalid and leaves cut,
			// copy and paste disabled.
			DropTargetType valid = isValidDropTarget(copyBuffer);
			bool readOnly = true;
			bool keepExpanded = false;
			bool copyable = false;
			copyable = (null != this.MDBObject);
			// The view mode may already force read-only; the security check and the secondary-node
			// check can only make it stricter.
			treeInstance.getDBDriver().getViewModes(out readOnly, out keepExpanded);
			// Any buffered node from a different server turns off hiding, which compares servers
			// by name.
			foreach (ITvwNode node in copyBuffer.Values)
			{
				if (node.MyServer.Name != this.MyServer.Name)
				{
					copyable = false;
					break;
				}
			}
			readOnly |= !isWriteable();
			if (!readOnly)
				readOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_ADD_NEW].Enabled = !readOnly;
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_CUT].Enabled = DropTargetType.Invalid < valid && !readOnly;
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_COPY].Enabled = DropTargetType.Invalid < valid && !readOnly;
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_PASTE].Enabled = DropTargetType.Invalid < valid && !readOnly;
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_PASTE_SPECIAL].Enabled = DropTargetType.Invalid < valid && !readOnly;
			// Hiding is enabled only for a drop check of Valid or better on a writable node, and
			// only if copyable survived the server check.
			nodeMenu.MenuItems[(int)MDBTreeContext.TREE_HIDE_ITEMS].Enabled = valid < DropTargetType.Valid || readOnly? false : copyable;
			return nodeMenu;
		}
		/// <summary>
		/// Return the type of validity of the drop target
		/// </summary>
		/// <param name="copyBuffer"></param>
		/// <returns></returns>
		public override DropTargetType isValidDropTarget(SortedList copyBuffer)
		{
			// Despite its name, readOnly holds true when the node is writable and not on a
			// secondary server; false means pasting is refused.
			bool readOnly = isWriteable();
			if (readOnly)
				readOnly = !treeInstance.getDBDriver().isSecondaryNode(MyServer, "");
			if (0 == copyBuffer.Values.Count || !readOnly)
				return DropTargetType.Invalid;
			DropTargetType curValid = DropTargetType.Valid;
			foreach(ITvwNode node in copyBuffer.Values)
			{
				if(node.getNodeType() != MDBNodeTypes.N_MODULE && node.getNodeType() != MDBNodeTypes.N_PIUNIT && node.getNodeType() != MDBNodeTypes.N_MODULES)
				{
					return DropTargetType.BadType;
				}
				else
				{
					// A whole modules collection may be pasted only on its own; mixing it with
					// other items gives BadType.
					if (node.getNodeType() == MDBNodeTypes.N_MODULES && copyBuffer.Count > 1)
					{
						return DropTargetType.BadType;
					}
				}
                // The result is the least valid of all items, so for example one Parent and one
                // Valid item together give Parent.
                DropTargetType tempValid = isThisValidCopyNode((TvwNode)node, this);

				if(tempValid <= DropTargetType.Invalid)
				{
					return DropTargetType.Invalid;
				}
				if(tempValid < curValid)
				{
					curValid = tempValid;
				}

			}
			return curValid;
		}
		/// <summary>
		/// Perform a check to see if this object is writable
		/// </summary>
		/// <returns>True for writable, False for read only</returns>
		public override bool isWriteable()
		{
			IPISecurity iPI = ((PIModuleDB)sdkModule);
			return MDBObject.Security.IsWriteable();
		}
		/// <summary>
		/// If the copy action requires the setting of a global value, the driver will pop up a dialog
		/// to allow the user to input the correct type
		/// </summary>
		/// <param name="copyAction">The type of copy that will take place</param>
		/// <returns>-1 for failure or abort, 0 for success</returns>
		public override int copyTo(SortedList source, MDBModifyTypes sourceAction, MDBModifyTypes copyAction)
		{
			int error = 0;
			// reset the dialog box responses
			overWriteFlag = -1;
			tagReplaceFlag = -1;
			headingReplaceFlag = -1;

            // This is worked out before the loop because the drop check depends on the whole
            // buffer.
            bool toModules = (isValidDropTarget(source) == DropTargetType.Parent);
			foreach(ITvwNode srcNode in source.Values)
			{
				// The link map is created again for every source node, so links are only tracked
				// within one source item. It is freed just once, after the loop.
				ModuleNode.linkedMap = new ModuleCollection();	// a comprehensive list of all links
				// The copy target is the parent node's object and not this collection.
				Object target = ((ITvwNode)Parent).MDBObject;
				if (srcNode.getNodeType() == MDBNodeTypes.N_PIUNIT || srcNode.getNodeType() == MDBNodeTypes.N_MODULE)
				{
					// copy a module than all it's components (recursively)
					error = copyToModuleList(srcNode, target, sourceAction, copyAction, toModules);
					// A negative result stops copying any further source nodes, and that error is
					// what gets returned.
					if (error < 0)
						break;
				}
				else if (srcNode.getNodeType() == MDBNodeTypes.N_MODULES)
				{
					// copy all it's modules
					foreach (PIModule m in ((PIModules)srcNode.MDBObject))
					{
						ModuleNode mNode = new ModuleNode(m, treeInstance);

						error = copyToModuleList(mNode, target, sourceAction, copyAction, toModules);
						mNode = null;
						if (error < 0)
							break;
					}
				}
			}
			// This assumes the loop ran at least once. With an empty source the map from the
			// previous paste is freed.
			ModuleNode.linkedMap.freeResources();

			return error;
		}

		/// <summary>
		/// this expicit checking and updating for server nodes is necessary because
		/// the fat client doesn't provide notifications.
		/// </summary>
		/// <returns></returns>
		public override void updateNodes()
		{
			try
			{
				updateModules(MDBObject);
			}
			catch (Exception e)
			{
				reportError(e, "ModulesNode", "updateNodes");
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
			if (0 < Nodes.Count && FirstNode.Text.Length > 0)
				foreach (TvwNode child in Nodes)
				{
					child.getNameAndPersistenceStrings(ref names, ref paths, ref persists);
				}
			else // Leaf
			{
				string onNewLine = "";
				// A separator is added only when earlier entries exist, so the first name never
				// starts with a blank line.
				if (0 != names.Length) onNewLine = System.Environment.NewLine;
				string parentPath = FullPathName + "\\";
				string childName = null;
				bool osiDisabled = treeInstance.getDBDriver().isOSIDisabled();
				foreach (PIModule pm in MDBObject)
				{
                    childName = pm.Name;
					// The same OSI filter used on expand, so the strings match what is shown in
					// the tree.
					if (childName != OSI_NODENAME || !osiDisabled)
					{
						names += (onNewLine + childName);
						paths += (onNewLine + parentPath + childName);
						persists += (onNewLine + ((PISDKCommon.IPIPersist)pm).Persist());
						onNewLine = System.Environment.NewLine;
					}
				}
			}
			return true;
		}

	}
}
