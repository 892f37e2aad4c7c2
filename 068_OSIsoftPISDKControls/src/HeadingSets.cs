/*
 * Shows the heading sets of a PIModuleDB as a tree node whose children are HeadingSet nodes, and
 * maps create, paste and refresh actions onto its PIHeadingSets collection. Children load lazily
 * behind a blank placeholder that expand() replaces. Paste takes only heading sets, prefixes their
 * names when the drop type is Parent, and can replace a same-named set by clearing, removing and
 * re-adding it before its headings are copied. updateNodes() brings loaded children in line with
 * the collection.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PISDK;
using PISDKCommon;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// This class is the MDBTree Class that represents the Headings object.
	/// It is a sub-TreeView that displays the HeadingSets in the
	/// PISDK PIDatabase Headings.HeadingSets structure.
	/// </summary>
	internal class HeadingSets : TvwNode
	{
		#region constructors
		
		public HeadingSets(string nodeName, object module, TreeInstanceData instData):
			base(nodeName, MDBNodeTypes.N_HEADINGSETS, MDBNodeImages.IMG_HDSETS,
			module, instData)
		{
			try
			{
				if (module != null)
				{
					// No sets makes a leaf; otherwise an empty-text placeholder child gives the
					// node an expand marker.
					if(1 > MDBObject.PIHeadingSets.Count)
					{
						this.isCollapsed = false; //This stops validation during tree load.
						this.isLeaf = true;
					}
					else
						this.Nodes.Add(new TvwNode("",
							MDBNodeTypes.N_NONE,null, null));
				}
			}
			catch (Exception e)
			{
                this.reportError(e, "HeadingSets", "Constructor");
			}
		}
		#endregion //contructors

		#region Properties

		private PIModuleDB MDBObject
		{
			get
			{
				try
				{
					return (PIModuleDB) this.sdkModule;
				}
				catch(Exception){}
				return null;
			}
		}

		public override Server MyServer
		{
			get
			{
				try
				{
					return this.MDBObject.Server ;
				}
				catch(Exception){}
				return null;
			}
		}

		#endregion //Properties

		#region Managing MDB Object

		public override void expand()
		{
			try
			{
				base.expand();
				if((Nodes != null)&&(Nodes.Count == 0)&&(!this.isLeaf))
				{
					foreach(PIHeadingSet temp in this.MDBObject.PIHeadingSets)
						Nodes.Add(new HeadingSet(temp.Name, temp, this.treeInstance));
				}
			}
			catch(Exception e)
			{
                this.reportError(e, "HeadingSets", "Expand");
			}
		}
		#endregion //Managing MDB Object
		
		#region Tree Management

		public override ITvwNode makeNewNode(MDBNodeTypes newType)
		{
			// Each new set gets the fixed name New_Set and an empty description, then is wrapped
			// in a HeadingSet node and appended.
			PIHeadingSet newHdNode = this.MDBObject.PIHeadingSets.Add("New_Set", "");
			TvwNode retTVW = new HeadingSet("New_Set",newHdNode, this.treeInstance);
			Nodes.Add(retTVW);
			return retTVW;
		}
		
		#endregion //Tree Management

		#region Context Menu
		public override ContextMenu setMenuItems(ContextMenu nodeMenu, 
			SortedList copyBuffer)
		{
			if ( this.MenuIsDisabled )
				return null ;

			bool isViewOnly = true, isReadOnly = false;
			DropTargetType tempDTT = DropTargetType.Invalid ;
			this.treeInstance.getDBDriver().getViewModes(out isViewOnly,out isReadOnly);
			// View-only if the driver says so or the collection's Security is not writeable; the
			// secondary-server test runs only when neither holds.
			isViewOnly |= !this.isWriteable() ; 
			if(!isViewOnly)
			{
				isViewOnly = this.treeInstance.getDBDriver().isSecondaryNode(this.MyServer, "");
			}
			tempDTT = isValidDropTarget(copyBuffer);
			nodeMenu.MenuItems[0].Enabled = nodeMenu.MenuItems[2].Enabled = !isViewOnly; //edit or delete on node
			nodeMenu.MenuItems[6].Enabled = !isViewOnly;  //edit multiple
			// Paste also needs a drop type above zero when cast to int.
			nodeMenu.MenuItems[4].Enabled = !isViewOnly && ( (int) tempDTT > 0 ) ;  //Paste on
	
			return nodeMenu;
		}
		#endregion //ContextMenu

		#region Other methods

		public override bool isWriteable()
		{
			// Writeability comes from the collection's Security, not from any single set.
			return this.MDBObject.PIHeadingSets.Security.IsWriteable();
		}

		public override bool getNameAndPersistenceStrings(ref string names, ref string paths, ref string persists)
		{
			// A first child with non-empty text means real HeadingSet nodes are loaded, so each
			// adds its own strings; the blank placeholder sends control to the database branch.
			if ( this.Nodes.Count > 0 && this.FirstNode.Text.Length > 0 )
			{
				foreach ( TvwNode star in Nodes )
				{
					star.getNameAndPersistenceStrings( ref names, ref paths, ref persists ) ;
				}
			}
			else
			{
				string sep = "" ;
				// The separator starts as a new line only when names already holds text, so
				// entries from earlier calls stay one per line and an empty start gets no leading
				// blank line.
				if ( names.Length > 0 )
					sep = Environment.NewLine ;
				string zParentFP = this.FullPathName ;
				foreach ( PIHeadingSet temp in  this.MDBObject.PIHeadingSets )
				{
					names = names + sep + temp.Name ;
					// The path is FullPathName with "\\" and the name appended, as in copyTo.
					paths = paths + sep + zParentFP + "\\" + temp.Name ;
					persists = persists + sep + ((IPIPersist)temp).Persist() ;
					sep = Environment.NewLine ;
				}
			}
			return true ;
		}
		#endregion //Other methods

		#region Copy-Cut-Paste

		public override int copyTo(SortedList source, MDBModifyTypes sourceAction,
			MDBModifyTypes copyAction)
		{
			int errCode = 0;
			overWriteFlag = -1;
			headingReplaceFlag = -1;
			PIHeadingSet thePIHeadSet = null;

			// When isValidDropTarget reports Parent, each pasted name gains a Copy of prefix;
			// example: set A is added as Copy of A.
			bool isParent = this.isValidDropTarget(source) == DropTargetType.Parent;

			foreach(ITvwNode temp in source.Values)
			{
				string tempName = temp.getName() ;
				if( isParent )
					tempName = "Copy of " + tempName ;
				if(temp.getNodeType() == MDBNodeTypes.N_HEADINGSET)
				{
					try
					{
						thePIHeadSet = this.MDBObject.PIHeadingSets.Add(tempName, ((PIHeadingSet)temp.MDBObject).Description);
					}
					catch(System.Runtime.InteropServices.COMException ce)
					{
						// When Add throws a COMException, checkOverWriteState decides; only a
						// non-negative code with overWriteFlag above zero replaces the existing
						// set.
						if( 0 <= ( errCode = checkOverWriteState(ce, this.FullPathName + "\\" + tempName, "PIHeadingSet", temp.MDBObject) ) 
							&& overWriteFlag > 0 )
						{
							thePIHeadSet = this.MDBObject.PIHeadingSets[tempName];

							int i ;
							// The old set's headings are removed from index Count down to 1 and
							// its loaded tree node is torn down before the set is removed and
							// added again under the same name.
							for( i = thePIHeadSet.PIHeadings.Count ; i > 0 ; i-- )
							{
								thePIHeadSet.PIHeadings.Remove(i) ;
							}
							// Nodes are registered under getUID, the UniqueID joined with the
							// server's ServerID; a set whose node is not loaded has no entry.
							KeyItem ki = this.treeInstance.getUIDMap().getItem((string)thePIHeadSet.UniqueID + "_" + this.MyServer.ServerID);
							if ( ki != null && ki.NodeList.Count > 0 )
							{
								((ITvwNode)ki.NodeList[0]).deleteTree();
							}
							this.MDBObject.PIHeadingSets.Remove(thePIHeadSet);
							thePIHeadSet = this.MDBObject.PIHeadingSets.Add(tempName, ((PIHeadingSet)temp.MDBObject).Description);
						}
					}
					// The source's headings are copied into the new set, addressed by this node's
					// path plus the set name.
					if(errCode >= 0)
					{
						errCode = copyHeadings(thePIHeadSet.PIHeadings, 
							((PIHeadingSet)temp.MDBObject).PIHeadings, this.FullPathName + "\\" + 
							thePIHeadSet.Name);
					}
					// A negative code ends the paste before the cut step, so that source stays in
					// place.
					if(errCode < 0)
						break;

					// For a cut, KeyItem.deleteMe deletes the source from the database and, when
					// that returns 0, from every tree that shows it.
					if(sourceAction == MDBModifyTypes.MDBACT_CUT)
					{
						//remove from sourceTv items[n] children or self as appropriate
						KeyItem ki = this.treeInstance.getUIDMap().getItem(temp.getUID(false));
						ki.deleteMe(MDBModifyTypes.MDBACT_DEL);
					}
				}
			}
			return errCode;
		}

		public override DropTargetType isValidDropTarget(SortedList copyBuffer)
		{
			DropTargetType drtyp = DropTargetType.Invalid ;
			
			bool isValid = this.isWriteable();
			if(isValid)
				isValid = !this.treeInstance.getDBDriver().isSecondaryNode(this.MyServer, "");
			
			// A null or empty buffer, or a collection that is not writeable or sits on a secondary
			// server, gives Invalid.
			if((null != copyBuffer) &&( copyBuffer.Values.Count > 0 ))
			{
				if(isValid)
				{
					drtyp = DropTargetType.Invalid ;
					foreach ( ITvwNode sourcenode in copyBuffer.Values )
					{
						DropTargetType dtyp ;
						// Anything but a heading set returns BadType at once.
						if ( MDBNodeTypes.N_HEADINGSET != sourcenode.getNodeType() )
						{
							return DropTargetType.BadType ;
						}
						else
						{
							dtyp = this.isThisValidCopyNode((TvwNode)sourcenode, this) ;
							// The first valid item fixes the result; a later one scoring below
							// Parent, or any Invalid or MySelf score, rejects the whole buffer.
							if(dtyp <= DropTargetType.Invalid || dtyp == DropTargetType.MySelf)
							{
								return DropTargetType.Invalid ;
							}
							else if(drtyp == DropTargetType.Invalid)
							{
								drtyp = dtyp ;
							}
							else if(dtyp < DropTargetType.Parent)
							{
								return DropTargetType.Invalid ;
							}
						}
					}//foreach
				}
			}
			return drtyp ;
		}
		#endregion // Copy-Cut-Paste
	
		#region forceUpdate
		/**
		 * Node will account for current PIModiuleDB state and update accordingly...
		 * This works on a node by node basis.
		 */
		public override void updateNodes()
		{
			try
			{
				// Zero sets makes a leaf; sets but no children adds the placeholder and collapses;
				// only an expanded node is reconciled.
				if( 0 == this.MDBObject.PIHeadingSets.Count)
				{
					this.isCollapsed = false;
					this.isLeaf = true;
				}
				else if(0 == this.Nodes.Count)
				{
					Nodes.Add(new TvwNode("",MDBNodeTypes.N_NONE,null, null));
					this.isLeaf = false;
					Collapse();
				}
				else if(!this.isCollapsed)
				{
					//Remove bad kids
			
					int counter = 0;
					int i;
					// Backwards walk because deleteTree drops children; indexing PIHeadingSets by
					// a set that no longer exists throws, and its node is deleted.
					for(i = Nodes.Count - 1; i >= 0 ; i--)
					{
						PIHeadingSet star = (PIHeadingSet)(((ITvwNode)Nodes[i]).MDBObject);
						try
						{
							star = this.MDBObject.PIHeadingSets[star];
							counter++;
						}
						catch(Exception)
						{
							((ITvwNode)Nodes[i]).deleteTree();
						}
					}

					//Add any new kids
					if(counter != this.MDBObject.PIHeadingSets.Count)
					{
						// Runs only when the kept count differs from the set count; example: 2
						// kept of 3 sets adds a HeadingSet node for the one set whose UniqueID
						// matches no child.
						foreach(PIHeadingSet temp in this.MDBObject.PIHeadingSets)
						{
							bool isPresent = false;

							foreach(TvwNode node in this.Nodes)
							{
								if((string)temp.UniqueID == node.UniqueID)
								{
									isPresent = true;
									break;
								}
							}
							if(!isPresent)
							{
								Nodes.Add(new HeadingSet(temp.Name,
									temp, this.treeInstance ));
							}
						}
					}//there are new kids
				}//isCollapsed
			}
			catch(Exception e)
			{
                this.reportError(e, "HeadingSets", "updateNodes");
			}

		}
		#endregion //forceUpdate
	}
}
