/*
 * Property nodes mirror a tree of PIProperty objects under a PI module, and CProperties is the
 * group node for a module's whole property collection. A property's label is its name, plus its
 * value when the driver asks for data values; arrays and COM objects are summarized by
 * getTypeForComObject. Children are created either at construction, when the driver auto-expands,
 * or on first expansion behind a blank placeholder. Copy and paste first classify the copy buffer
 * with checkIfSourceValid, then copyTo hands each property to copyAProperty and deletes cut
 * sources. Renames and edits are pushed to every tree node sharing the same UID through the UID
 * map's KeyItem.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using OSIsoft.PISDK;
using PISDKCommon;
using PITimeServer;

using PISDK;

namespace OSIsoft.PISDK.Controls
{
	// Property handles an Property in the database
	internal class Property : TvwNode
	{
        /// <summary>
        /// Holds the showDataValues setting that was in effect when the label was last built.
        /// </summary>
        private bool oldShowValues = false;

		// Constructor for tree display
		public Property(string nodeName, object module, TreeInstanceData instData) : 
			base(nodeName, MDBNodeTypes.N_PROPERTY, MDBNodeImages.IMG_PROPERTY, module, true, instData)
		{
			if (module != null)
			{
				dbModName = nodeName;
				// The assignment records the current show-values setting and tests it in the same
				// step.
				if(oldShowValues = treeInstance.getDBDriver().showDataValues())
				{
					string val = "?";
					try
					{
						// Any exception while reading or formatting the value leaves the label
						// value as "?".
						val = MDBObject.Value.ToString();
						// A value whose ToString gives only the COM wrapper type name, or any
						// array, is described by getTypeForComObject instead.
						if(MDBObject.Value == null || MDBObject.Value is DBNull)
							val = "Null";
						else if(val.Equals("System.__ComObject") || MDBObject.Value is System.Array)
							val = getTypeForComObject(MDBObject.Value);
					}
					catch{}
					this.Text = nodeName + " = " + val;
				}
				// A property with no child properties becomes a leaf and gets neither a
				// placeholder nor an expansion.
				if(1 > ((PIProperty)module).PIProperties.Count)
				{
					this.isCollapsed = false;
					this.isLeaf = true;
					return;
				}
				// With auto-expansion the children are created immediately; otherwise a blank
				// placeholder stands in until the user expands.
				if(treeInstance.getDBDriver().autoExpandAP())
				{
					expand();
					Expand();
				}
				else
                    Nodes.Add(new TvwNode("", MDBNodeTypes.N_NONE, null, null));

			}
		}
		// Constructor for Properties node
		public Property(string nodeName, MDBNodeTypes type, MDBNodeImages imgIndex, object module,
			TreeInstanceData instData) : base(nodeName, type, imgIndex, module, true, instData)
		{
		}
		public Property(object tempObject, TreeInstanceData instData):base(
			((PIProperty)tempObject).Name, MDBNodeTypes.N_PROPERTY, tempObject, instData){}
		public Property(string name, MDBNodeTypes type, object tempObject, 
			TreeInstanceData instData):base(name, type, tempObject, instData){}

		private PIProperty MDBObject
		{
			get
			{
				try
				{
					return (PIProperty)sdkModule;
				}
				catch(Exception e)
				{
                    Debug.Fail(e.ToString());
				}
				return null;
			}
		}
		public override global::PISDK.Server MyServer
		{
			get
			{
				try
				{
					return (global::PISDK.Server)MDBObject.Server;
				}
				catch(Exception e)
				{
                    Debug.Fail(e.ToString());
				}
				return null;
			}
		}
		public override string getUID(bool getFromObject)
		{
			if(myUID == null && MDBObject != null)
			{
				myUID = getUIDForProperty(Text, MDBObject);
			}

			return myUID;
		}

		/// <summary>
		/// Walks up through parent properties and ends at the owning module; property "B" under
		/// property "A" under module U on server S yields "B_A_U_S".
		/// </summary>
		public static string getUIDForProperty(string myName, PIProperty me)
		{
			string UID = myName;
			object parentObj = me.Parent;
			while(parentObj is PIProperty)
			{
				UID += "_" + ((PIProperty)parentObj).Name;
				parentObj = ((PIProperty)parentObj).Parent;
			}
			UID = UID + "_" + ((PIModule)parentObj).UniqueID + "_" + 
				((PIModule)parentObj).Server.ServerID;

			return UID;
		}

		public override void expand()
		{
			nodeExpand(MDBObject.PIProperties);
		}

		protected void nodeExpand(PIProperties properties)
		{
			try
			{
				base.expand();

				if(Nodes != null && Nodes.Count == 0)
				{
					foreach(PIProperty property in properties)
					{
                        Nodes.Add(new Property(property.Name, property, treeInstance));
					}

					// A property whose child collection turned out empty is marked as a leaf.
					this.isLeaf = 0 >= Nodes.Count;
				}
			}
			catch(Exception e)
			{
				reportError(e, "Property", "nodeExpand");
			}
		}

		public override ContextMenu setMenuItems(ContextMenu nodeMenu, SortedList copyBuffer)
		{
			if(MenuIsDisabled)
				return null;

			bool viewOnly = true, userIsDBO = false;
			// Paste is refused when the buffer holds this node's child or grandchild, while Paste
			// All only needs a positive drop type.
			DropTargetType childType = checkIfSourceValid(copyBuffer);
			bool copyOK = (childType != DropTargetType.Child) && (childType != DropTargetType.GrandChild);
			treeInstance.getDBDriver().getViewModes(out viewOnly, out userIsDBO);

			viewOnly |= !isWriteable();
			if(!viewOnly)
				viewOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");

			// Edit
			nodeMenu.MenuItems[0].Enabled = !viewOnly;

			// Copy
			nodeMenu.MenuItems[2].Enabled = !viewOnly;

			// Paste
			nodeMenu.MenuItems[4].Enabled = !viewOnly && copyOK && ((int)childType > 0);

			// Paste All
			nodeMenu.MenuItems[5].Enabled = !viewOnly && ((int)childType > 0);

			// Delete, Cut
			nodeMenu.MenuItems[7].Enabled = nodeMenu.MenuItems[8].Enabled = !viewOnly;

			return nodeMenu;
		}

		public override bool isWriteable()
		{
			IPISecurity sec = (IPISecurity)getParentModule(MDBObject);
			return sec.IsWriteable();
		}
		/// <summary>
		/// Here viewOnly ends up true only when the property is writeable and the server is not
		/// secondary; only then is the copy buffer checked.
		/// </summary>
		public override DropTargetType isValidDropTarget(SortedList copyBuffer)
		{
			bool viewOnly = isWriteable();
			if(viewOnly)
				viewOnly = !treeInstance.getDBDriver().isSecondaryNode(MyServer, "");

			if(!viewOnly)
				return DropTargetType.Invalid;

			return checkIfSourceValid(copyBuffer);
		}

		protected DropTargetType checkIfSourceValid(SortedList copyBuffer)
		{ 
			// Every buffered node must be a property with a positive copy relation to this node,
			// and the buffer may not mix Parent with other relations: two Parent nodes give
			// Parent, while one Parent and one Child give Invalid.
			if(copyBuffer == null || copyBuffer.Values.Count == 0)
				return DropTargetType.Invalid;
			DropTargetType result = DropTargetType.Invalid;
			foreach(ITvwNode node in copyBuffer.Values)
			{
				if(MDBNodeTypes.N_PROPERTY != node.getNodeType())
					return DropTargetType.BadType;
				
				DropTargetType temp = isThisValidCopyNode((TvwNode)node, this);
				if(0 >= (int) temp)
					return DropTargetType.Invalid;

				if(DropTargetType.Invalid == result)
					result = temp;
				else if((temp == DropTargetType.Parent) != (result == DropTargetType.Parent))
					return DropTargetType.Invalid;
			}

			return result;
		}

		/// <summary>
		/// The dialog is set up with the base node object as the new property's owner; on OK with
		/// edit rights it returns this node, otherwise null.
		/// </summary>
		public override ITvwNode makeNewNode(MDBNodeTypes newType)
		{
			ITvwNode newNode = null;
			PropertyEditDlg dlg = new PropertyEditDlg();
			bool viewOnly = true, userIsDBO = false;
			treeInstance.getDBDriver().getViewModes(out viewOnly, out userIsDBO);

			if(!viewOnly)
				viewOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");

			dlg.setup(base.MDBObject, viewOnly);
			if(DialogResult.OK == dlg.ShowDialog())
			{
				if(!viewOnly && dlg.EditObject != null)
				{
					newNode = this;
				}
			}

			return newNode;
		}

        public override bool moduleEdit(MDBModifyTypes editAction)
		{
			bool rc = false;

			if( MDBModifyTypes.MDBACT_RENAME == editAction)
			{
				MDBObject.Name = Text;
				rc = true;
			}
			else
			{
				PropertyEditDlg dlg = new PropertyEditDlg();
				dlg.EditObject = MDBObject;
				bool viewOnly = true, userIsDBO = false;
				treeInstance.getDBDriver().getViewModes(out viewOnly, out userIsDBO);
				viewOnly |= !isWriteable();
				if(!viewOnly)
					viewOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");

				dlg.setup(null, viewOnly);
				if(DialogResult.OK == dlg.ShowDialog())
				{
					rc = true;
				}
			}
			// After a rename or a confirmed edit, every tree node with this UID gets the new name
			// and the shared item refreshes them all.
			if(rc)
			{
				KeyItem item = treeInstance.getUIDMap().getItem(getUID(false));
				if(item != null)
				{
					foreach(Property node in item.NodeList)
					{
						node.dbModName = MDBObject.Name;
					}
					item.updateNodes(false, null, -1.0, false);
				}
			}

			return rc;
		}

		/// <summary>
		/// Removing a module's only property also removes its Properties group node, looked up by
		/// UID, and returns 1; nested properties, properties of a module that has more, or nodes
		/// without a tree parent are deleted normally.
		/// </summary>
		public override int deleteMe(MDBModifyTypes deleteAction)
		{
			// See if this is the last Property of ParentNode
			// If it is then delete the parent as well

			if(this is CProperties)
				return base.deleteMe(deleteAction);

            int propCountLeft = 1;
			if(MDBObject.Parent is PIModule)
				propCountLeft = ((PIModule)MDBObject.Parent).PIProperties.Count;
			ITvwNode parent = (ITvwNode)Parent;
			if(propCountLeft > 1 || parent == null 
				|| parent.getNodeType() == MDBNodeTypes.N_PROPERTY)
			{
				return base.deleteMe(deleteAction);
			}
			// this is the ONLY property
			// delete the PROPERTIES node

			KeyItem parentItem = treeInstance.getUIDMap().getItem(parent.getUID(false));
			if(parentItem != null)
				parentItem.deleteMe(deleteAction);
			return 1;
		}

		// Remove Property from the MDB
		public override int deleteFromMDB(MDBModifyTypes deleteAction)
		{
			// The PI SDK collections are indexed from 1; counting down from Count keeps the
			// indices still to visit valid as items are removed, and each child's own children go
			// first.
			for(int i = MDBObject.PIProperties.Count; i > 0; i--)
			{
				deleteChildProperties(MDBObject.PIProperties[i]);
				MDBObject.PIProperties.Remove(i);
			}

			// Finally the property removes itself from whichever collection owns it, the module's
			// or a parent property's.
			if(MDBObject.Parent is PIModule)
				((PIModule)MDBObject.Parent).PIProperties.Remove(MDBObject);
			else
                ((PIProperty)MDBObject.Parent).PIProperties.Remove(MDBObject);

			return 0;
		}

		/// <summary>
		/// Clears a property's subtree depth-first, always removing from the highest index down; it
		/// always returns 0.
		/// </summary>
		protected int deleteChildProperties(PIProperty property)
		{
			if(property.PIProperties != null)
			{
				for(int i = property.PIProperties.Count; i > 0; i--)
				{
					deleteChildProperties(property.PIProperties[i]);
					property.PIProperties.Remove(i);
				}
			}

			return 0;
		}

		public override int copyTo(SortedList source, MDBModifyTypes sourceAction, MDBModifyTypes copyAction)
		{
			int rc = 0;
			// overWriteFlag is reset to -1 once per paste, before any property is copied.
			overWriteFlag = -1;
			// Whether the paste lands as siblings is decided once for the whole buffer.
			bool copyingAsSibling = (DropTargetType.Parent == isValidDropTarget(source));
            PIProperties targetChildProperties = null;
			foreach(ITvwNode node in source.Values)
			{
				if(MDBNodeTypes.N_PROPERTY == node.getNodeType())
				{
					targetChildProperties = null;
					// A CProperties node pastes into the module's collection, a plain property
					// into its own children.
					if(this is CProperties)
						targetChildProperties = (PIProperties)base.MDBObject;
					else
						targetChildProperties = MDBObject.PIProperties;

					rc = copyAProperty(targetChildProperties, (PIProperty)node.MDBObject,
						MDBModifyTypes.MDBACT_PASTE_ALL == copyAction, FullPathName, copyingAsSibling);
					// A negative result stops the loop, and the last copy's result is what copyTo
					// returns.
					if(rc < 0)
						break;		// user pressed Cancel
					
					// If we get here and the source was a cut, then
					// we need to delete the source item.
					if(0 == rc && MDBModifyTypes.MDBACT_CUT == sourceAction)
					{
						KeyItem item = treeInstance.getUIDMap().getItem(node.getUID(false));
						if(item != null)
							item.deleteMe(MDBModifyTypes.MDBACT_DEL);
					}
				}
			}

			return rc;
		}

		public override void updateNodes()
		{
			bool rc = treeInstance.getDBDriver().showDataValues();
			oldShowValues = rc;

			// The label always starts from dbModName, so a rename stored there shows up here.
			string newText = dbModName;

			if(rc)
			{
				string val = "?";
				try
				{
					val = MDBObject.Value.ToString();
					if(MDBObject.Value == null || MDBObject.Value is DBNull)
						val = "Null";
					else if(val.Equals("System.__ComObject") || MDBObject.Value is System.Array)
						val = getTypeForComObject(MDBObject.Value);
				}
				catch{}
				newText = newText + " = " + val;
			}

			if(newText != Text)
				Text = newText;

			if(!isCollapsed)
			{
				try
				{
					// Remove children no longer in the database
					int nodeCount = 0;
					// Runs backwards so a deleteTree that removes a node cannot shift nodes not
					// yet visited; the lookup by object throws for properties gone from the
					// database.
					for(int i = Nodes.Count-1; i >= 0; i--)
					{
						PIProperty property = (PIProperty)((ITvwNode)Nodes[i]).MDBObject;
						try
						{
							PIProperty test = MDBObject.PIProperties[property];
							nodeCount++;
						}
						catch(Exception)
						{
							((ITvwNode)Nodes[i]).deleteTree();
						}
					}

					// Only when surviving nodes and database children disagree in number are
					// database properties matched by name and missing ones added.
					if(nodeCount != MDBObject.PIProperties.Count)
					{
						foreach(PIProperty mdbProperty in MDBObject.PIProperties)
						{
							TvwNode unfoundProperty = null;
							foreach(TvwNode property in Nodes)
							{
								if(mdbProperty.Name == property.getName())
								{
									unfoundProperty = property;
									break;
								}
							}

							if(unfoundProperty == null)
							{
								Nodes.Add(new Property(mdbProperty.Name, mdbProperty, treeInstance));
							}
						}
					}
				}
				catch(Exception e)
				{
					ModuleDB.reportError(this, "Property:updateNodes failed, error=" + e.Message);
				}
			}
		}

		/// <summary>
		/// Arrays of Int16, Int32, Single, Double or Byte are shown by their first five elements at
		/// most, read from the array's lower bound, so seven Int32 values 1 to 7 give "[1, 2, 3, 4,
		/// 5...]"; other arrays give "Array", listed PI SDK types give their type name and anything
		/// else gives "Object".
		/// </summary>
		private string getTypeForComObject(object comObject)
		{
			string[] simpleArrays = {
									  "System.Int16[]", 
									  "System.Int32[]", 
									  "System.Single[]", 
									  "System.Double[]", 
									  "System.Byte[]"
								  };
			string rc = "Object";
			if(comObject is System.Array)
			{
				string testType = comObject.GetType().FullName;
				// A single-dimension array with a non-zero lower bound has a type name ending in
				// "[*]", which is rewritten to "[]" so it matches the list, for example
				// "System.Int32[*]" becomes "System.Int32[]".
				int arrayPos = testType.IndexOf("[*]", testType.Length-4);
				if( 0 < arrayPos)
					testType = testType.Substring(0, arrayPos) + "[]";

				rc = "Array";
				for(int i=0; i<simpleArrays.Length; i++)
				{
					if(testType == simpleArrays[i])
					{
						System.Array arrayObject = (System.Array)comObject;
						int lBound = arrayObject.GetLowerBound(0);
						int sz = 5;
						if(arrayObject.Length < sz)
							sz = arrayObject.Length;
						string type = "[";
						for(int j=0; j<sz; j++)
						{
							if(j > 0)
								type += ", ";
							type += arrayObject.GetValue(j + lBound).ToString();
						}
						if(sz < arrayObject.Length)
							type += "...";
						rc = type + "]";
						break;
					}
				}
			}
			else if(comObject is PITime)
				rc = "PITime";
			else if(comObject is PITimeFormat)
				rc = "PITimeFormat";
			else if(comObject is PIModule)
				rc = "PIModule";
			else if(comObject is PIAlias)
				rc = "PIAlias";
			else if(comObject is PIProperty)
				rc = "PIProperty";
			else if(comObject is PIHeading)
				rc = "PIHeading";
			else if(comObject is PIHeadingSet)
				rc = "PIHeadingSet";
			else if(comObject is PIPoint)
				rc = "PIPoint";
			else if(comObject is global::PISDK.Server)
				rc = "Server";
			else if(comObject is PIValue)
				rc = "PIValue";

			return rc;

		}
		/// <summary>
		/// Climbs the parent chain, casting each step to PIProperty, until it reaches the owning
		/// module.
		/// </summary>
		private PIModule getParentModule(PIProperty me)
		{
			object parent = me.Parent;
			while(!((object)parent is PIModule))
			{
				parent = ((PIProperty)parent).Parent;
			}

			return (PIModule)parent;
		}
	}

	/// <summary>
	/// sdkModule here is the owning PIModule, while the node's database object is that module's
	/// PIProperties collection.
	/// </summary>
	internal class CProperties : Property
	{
		// Constructor for tree display
		public CProperties(string nodeName, object module, 
			TreeInstanceData instData) : base(nodeName, MDBNodeTypes.N_PROPERTIES, MDBNodeImages.IMG_PROPERTIES, module, instData)
		{
			if(module != null)
			{
				if(treeInstance.getDBDriver().autoExpandAP())
				{
					expand();
					Expand();
				}
				else
                    Nodes.Add(new TvwNode("", MDBNodeTypes.N_NONE, null, null));
			}
		}
		/// <summary>
		/// The leading space in " Properties" becomes part of the node text and so of its UID.
		/// </summary>
		public CProperties(object tempObject, 
			TreeInstanceData instData):base(" Properties", MDBNodeTypes.N_PROPERTIES, tempObject, instData){}
		public override object getMDBObject()
		{
			try
			{
				return ((PIModule)sdkModule).PIProperties;
			}
			catch(Exception e)
			{
				Debug.Fail(e.ToString());
			}

			return null;
		}
		private PIProperties MDBObject
		{
			get
			{
				try
				{
					return (PIProperties)base.MDBObject;
				}
				catch(Exception e)
				{
					Debug.Fail(e.ToString());
				}
				return null;
			}
		}
		public override global::PISDK.Server MyServer
		{
			get
			{
				try
				{
					return (global::PISDK.Server)((PIModule)sdkModule).Server;
				}
				catch(Exception e)
				{
					Debug.Fail(e.ToString());
				}
				return null;
			}
		}
		/// <summary>
		/// The cached UID includes the server ID; getFromObject returns the same text without it
		/// and does not cache it.
		/// </summary>
		public override string getUID(bool getFromObject)
		{
			if(myUID == null && sdkModule != null)
			{
				myUID = Text + "_" + ((PIModule)sdkModule).UniqueID + "_" + 
					MyServer.ServerID;
			}
			if(getFromObject)
				return Text + "_" + ((PIModule)sdkModule).UniqueID;

			return myUID;
		}

		public override void expand()
		{
			nodeExpand(MDBObject);
		}

		public override ContextMenu setMenuItems(ContextMenu nodeMenu, SortedList copyBuffer)
		{
			// The buffer is classified before the disabled check, so the classification runs even
			// when no menu is returned.
			DropTargetType pasteOK = checkIfSourceValid(copyBuffer);
			if(MenuIsDisabled)
				return null;

			bool viewOnly = true, userIsDBO = false;
			treeInstance.getDBDriver().getViewModes(out viewOnly, out userIsDBO);
			viewOnly |= !isWriteable();
			if(!viewOnly)
				viewOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");

			// Edit
			nodeMenu.MenuItems[0].Enabled = !viewOnly;

			// Paste
			nodeMenu.MenuItems[4].Enabled = !viewOnly && ((int)pasteOK > 0);

			// Copy, Delete
			nodeMenu.MenuItems[2].Enabled = nodeMenu.MenuItems[6].Enabled = !viewOnly;

			return nodeMenu;
		}

		public override bool isWriteable()
		{
			IPISecurity sec = (IPISecurity)((PIModule)sdkModule);
			return sec.IsWriteable();
		}

		// Remove PROPERTIES from the MDB
		public override int deleteFromMDB(MDBModifyTypes deleteAction)
		{
			// Uses the same from-the-top, 1-based removal as Property.deleteFromMDB, emptying the
			// module's whole collection.
			for(int i = MDBObject.Count; i > 0; i--)
			{
				deleteChildProperties(MDBObject[i]);
				MDBObject.Remove(i);
			}

			return 0;
		}

		public override void updateNodes()
		{
			try
			{
				// Once the module has no properties left, the group node removes itself from the
				// tree.
				if((MDBObject.Count == 0))
				{
					deleteTree();
				}
				else if(!isCollapsed)
				{
					// Remove children no longer in the database
					int nodeCount = 0;
					for(int i = Nodes.Count-1; i >= 0; i--)
					{
						PIProperty property = (PIProperty)((ITvwNode)Nodes[i]).MDBObject;
						try
						{
							// Children still present in the database are refreshed recursively as
							// they are confirmed.
							PIProperty test = MDBObject[property];
							((Property)Nodes[i]).updateNodes();
							nodeCount++;
						}
						catch(Exception)
						{
							((ITvwNode)Nodes[i]).deleteTree();
						}
					}

					// Make sure we have all the nodes defined in the database
					if(nodeCount != MDBObject.Count)
					{
						for(int i=1; i <= MDBObject.Count; i++)
						{
							bool found = false;
							string test = MDBObject[i].Name;
							for(int j=0; j<Nodes.Count; j++)
							{
								string name = ((ITvwNode)Nodes[j]).getName();
								if(test == name)
								{
									found = true;
									break;
								}
							}

							if(!found)
							{
								Nodes.Add(new Property(MDBObject[i].Name, MDBObject[i], treeInstance));
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				reportError(e, "Properties", "updateNodes");
			}
		}

		/// <summary>
		/// Loaded children, recognized by a non-blank first child, report themselves; otherwise the
		/// module's properties are written directly as newline-separated names, paths ending in
		/// "||" plus the name, and persistence strings.
		/// </summary>
		public override bool getNameAndPersistenceStrings(ref string names, ref string paths, 
			ref string persists)
		{
			if(Nodes.Count > 0 && FirstNode.Text.Length != 0)
			{
				foreach(TvwNode child in Nodes)
				{
					child.getNameAndPersistenceStrings(ref names, ref paths, ref persists);
				}
			}
			else
			{
				string writeSeparator = "";
				if(names.Length != 0)
					writeSeparator = Environment.NewLine;
			
				string basePath = FullPathName;
				foreach(PIProperty property in MDBObject)
				{
					names += writeSeparator + property.Name;
					paths += writeSeparator + basePath + "||" + property.Name;
					persists += writeSeparator + ((IPIPersist)property).Persist();
					writeSeparator = Environment.NewLine;
				}
			}
			return true;
		}
	}
}
