/*
 * Shows one PI heading set as a tree node whose children are Heading nodes, and carries the node's
 * edit, delete, copy and paste actions into the set's PIHeadings collection. The set is held in
 * sdkModule and read through MDBObject. Children load lazily: a blank placeholder stands in until
 * expand() adds real Heading nodes. The context menu, drop check and edit dialog share one
 * view-only test, built from the driver's view modes, the set's own Security and the
 * secondary-server check.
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
	/// This class is the MDBTree Class that represents the Heading Set object.
	/// It is a sub-TreeView that displays the Heading Sets and their Headings in the
	/// PISDK PIDatabase Module.Headings structure.
	/// </summary>
	internal class HeadingSet : TvwNode
	{
		#region constructors
		
		public HeadingSet(string nodeName, object module, TreeInstanceData instData):
			base(nodeName, MDBNodeTypes.N_HEADINGSET, MDBNodeImages.IMG_HDSET,
			module, instData)
		{
			try
			{
				if (module != null)
				{
					// With no headings the node is a leaf; otherwise an empty-text N_NONE
					// placeholder child gives the tree an expand marker before any heading is
					// read.
					if (1 > MDBObject.PIHeadings.Count)
					{
						this.isLeaf = true;
						this.isCollapsed = false; //This stops validation during tree load.
					}
					else
						this.Nodes.Add(new TvwNode("",MDBNodeTypes.N_NONE,null,null));
				}
			}
			catch (Exception e)
			{
                this.reportError(e, "HeadingSet", "Constructor");
			}
		}
		
		/// <summary>
		/// This constructor is for dynamically discovering children when node is expanded.
		/// </summary>
		/// <param name="module">The HeadingSet object to contain.</param>
		/// <param name="instData">The tree instance data.</param>
		public HeadingSet(object module, TreeInstanceData instData):
			base(((PIHeadingSet)module).Name, MDBNodeTypes.N_HEADINGSET, module, instData)
		{
			//Do not set the parent TreeView in this constructor.  Use the Add override!
		}
		#endregion //contructors

		#region Properties

		/// <summary>
		/// A failed cast is swallowed and yields null.
		/// </summary>
		private PIHeadingSet MDBObject
		{
			get
			{
				try
				{
					return (PIHeadingSet) this.sdkModule;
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

		public override string getUID(bool getFromObject)
		{
			// The UID is built once and cached as UniqueID, an underscore, then the server's
			// ServerID; updateNodes rebuilds heading UIDs in this same form to compare them.
			if(myUID == null && MDBObject != null)
				this.myUID = MDBObject.UniqueID + "_" + this.MyServer.ServerID;
			
			return this.myUID;
		}

		public override void expand()
		{
			try
			{
				base.expand();
				// Headings are read only when base.expand() leaves no children, so an already
				// filled node is not filled twice.
				if((Nodes != null)&&(Nodes.Count == 0)&&(!this.isLeaf))
				{
					foreach(PIHeading temp in this.MDBObject.PIHeadings)
						Nodes.Add(new Heading(temp.Name, temp, this.treeInstance));
				}
			}
			catch(Exception e)
			{
                this.reportError(e, "HeadingSet", "Expand");
			}
		}
		#endregion //Managing MDB Object

		#region Context Menu
		/** 
		 * Used for dynamic enabling and disabling of the Copy/Cut
		 * and a few ViewMode specific items.
		**/
		public override ContextMenu setMenuItems(ContextMenu nodeMenu, 
			SortedList copyBuffer)
		{
			if(this.MenuIsDisabled)
				return null;

			bool isViewOnly = true, isReadOnly = false;
			DropTargetType tempDTT = isValidDropTarget(copyBuffer);
			this.treeInstance.getDBDriver().getViewModes(out isViewOnly, out isReadOnly);
			// The node is view-only if the driver says so or the set is not writeable; the
			// secondary-server test runs only when neither holds.
			isViewOnly |= !this.isWriteable() ; 
			if(!isViewOnly)
			{
				isViewOnly = this.treeInstance.getDBDriver().isSecondaryNode(this.MyServer, "");
			}
			nodeMenu.MenuItems[0].Enabled = nodeMenu.MenuItems[2].Enabled = !isViewOnly; //edit or delete on node
			nodeMenu.MenuItems[6].Enabled = !isViewOnly;  //edit multiple
			// Paste also needs the drop type from isValidDropTarget to be above zero when cast to
			// int.
			nodeMenu.MenuItems[4].Enabled = (!isViewOnly) && ((int) tempDTT > 0);  //Paste on
			return nodeMenu;
		}

		#endregion //Context Menu  

		#region Tree Management

		public override bool isWriteable()
		{
			return this.MDBObject.Security.IsWriteable();
		}

		public override ITvwNode makeNewNode(MDBNodeTypes newType)
		{
			HeadingEditDlg wzrd = new HeadingEditDlg() ;
			wzrd.EditParent = (PIHeadingSet) this.MDBObject ;
			// Returning this on OK lets KeyItem.makeNewNode refresh every tree node of this set;
			// null on cancel means nothing was added.
			if( DialogResult.OK == wzrd.ShowDialog() )
				return this ;
			return null ;
		}


		public override bool moduleEdit(MDBModifyTypes editAction)
		{
			bool isEdited = false;
			// A rename copies the node's edited Text into the set's Name.
			if(MDBModifyTypes.MDBACT_RENAME == editAction)
			{
				this.MDBObject.Name = this.Text;
				isEdited = true;
			}
			else if(MDBModifyTypes.MDBACT_EDIT == editAction)
			{
				HeadingSetEditor editDlg = new HeadingSetEditor();
				bool isViewOnly = true, isReadOnly = false;
				this.treeInstance.getDBDriver().getViewModes(out isViewOnly,out isReadOnly);
				// Same view-only test as setMenuItems; when it holds, the dialog opens in
				// view-only mode.
				isViewOnly |= !this.isWriteable() ; 
				if(!isViewOnly)
				{
					isViewOnly = this.treeInstance.getDBDriver().isSecondaryNode(this.MyServer, "");
				}
				editDlg.ViewOnlyMode = isViewOnly;
				editDlg.HeadingSet = (PIHeadingSet) this.MDBObject;
				editDlg.setInstanceData(this.treeInstance);
				
				DialogResult wasOK = editDlg.ShowDialog();

				if(wasOK == DialogResult.OK)
				{
					isEdited = true;
				}
			}

			return isEdited;

		}
	
		public override int deleteFromMDB(MDBModifyTypes deleteAction)
		{
			//remove kids from collection
			int i = this.MDBObject.PIHeadings.Count;
			// Headings are removed by index from Count down to 1, so each removal leaves the
			// indexes still to come in place.
			for(;i > 0 ; i--)
			{
				this.MDBObject.PIHeadings.Remove(i);
			}

			//Remove self (myNode)
			PIHeadingSets parentCollection = ((PIModuleDB)((ITvwNode)this.Parent).MDBObject).PIHeadingSets;
			parentCollection.Remove(this.MDBObject);
			return 0;
		}


		public override int copyTo(SortedList source, MDBModifyTypes sourceAction,
			MDBModifyTypes copyAction)
		{
			int errCode = 0;
			overWriteFlag = -1;
			headingReplaceFlag = -1;

			foreach(ITvwNode temp in source.Values)
			{
				if(temp.getNodeType() == MDBNodeTypes.N_HEADINGSET)
				{
					// Dropping a whole set copies each of its headings into this set, not the set
					// itself.
					errCode = copyHeadings(this.MDBObject.PIHeadings, 
						((PIHeadingSet)temp.MDBObject).PIHeadings, this.FullPathName);
				}
				else if(temp.getNodeType() == MDBNodeTypes.N_HEADING)
				{
					// val is true when this set is the Parent drop target for the buffer; it goes
					// to copyAHeading together with the Level values of the headings already here.
					bool val = this.isValidDropTarget(source) == DropTargetType.Parent;
					
					//Make a collection of all existing Heading.Level Values.
					SortedList levels = new SortedList();
					foreach(PIHeading ph in this.MDBObject.PIHeadings)
					{
						levels.Add(ph.Level, ph.Level);
					}
					errCode = copyAHeading(this.MDBObject.PIHeadings, 
						(PIHeading)temp.MDBObject, levels, this.FullPathName, val);
				}
				// A negative code stops the paste before the cut step, so a source whose copy
				// failed is not deleted.
				if(errCode < 0)
					break ;

				// For a cut, KeyItem.deleteMe deletes the source from the database and, when that
				// returns 0, from every tree that shows it.
				if( MDBModifyTypes.MDBACT_CUT == sourceAction )
				{
					//remove from sourceTv items[n] children or self as appropriate
					KeyItem ki = this.treeInstance.getUIDMap().getItem(temp.getUID(false));
					ki.deleteMe(MDBModifyTypes.MDBACT_DEL);
				}

			}//for temp
			return errCode; 
		}

		public override DropTargetType isValidDropTarget(SortedList copyBuffer)
		{
			DropTargetType drtyp = DropTargetType.Invalid;
			
			bool isValid = this.isWriteable();
			if(isValid)
				isValid = !this.treeInstance.getDBDriver().isSecondaryNode(this.MyServer, "");
			
			// A null or empty buffer, or a set that is not writeable or sits on a secondary
			// server, yields Invalid.
			if((null != copyBuffer) &&( copyBuffer.Values.Count > 0 ))
			{
				if(isValid)
				{
					drtyp = DropTargetType.Invalid ;
					foreach ( ITvwNode sourcenode in copyBuffer.Values )
					{
						DropTargetType dtyp;
						// One item that is neither a heading nor a heading set makes the whole
						// buffer Invalid.
						if ( MDBNodeTypes.N_HEADING != sourcenode.getNodeType() &&
							 MDBNodeTypes.N_HEADINGSET != sourcenode.getNodeType() )
						{
							return DropTargetType.Invalid ;
						}
						else
						{
							dtyp = this.isThisValidCopyNode((TvwNode)sourcenode, this) ;
							// The first valid item fixes the result; a later item scoring below
							// Parent rejects the buffer. Example: first item Parent, second item
							// below Parent gives Invalid.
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


		public override void updateNodes()
		{
			try
			{
				if(this.Text != this.MDBObject.Name)
				{
					this.Text = this.MDBObject.Name;
				}

				// No headings makes a leaf; headings but no children adds the placeholder and
				// collapses; only an expanded node is reconciled child by child.
				if(0 == this.MDBObject.PIHeadings.Count)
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
					// Walks backwards because deleteTree removes a child; indexing PIHeadings by a
					// heading that is gone throws, and that child's tree is deleted.
					for(i = Nodes.Count - 1; i >= 0 ; i--)
					{
						PIHeading star = (PIHeading)(((ITvwNode)Nodes[i]).MDBObject);
						try
						{
							star = this.MDBObject.PIHeadings[star];
							counter++;
						}
						catch(Exception)
						{
							((ITvwNode)Nodes[i]).deleteTree();
						}
					}

					//Add any new kids
					if(counter != this.MDBObject.PIHeadings.Count)
					{
						// counter holds the children kept. Example: two kept and three headings in
						// the set gives 2 != 3, so each heading whose rebuilt UID matches no
						// child's getUID gets a new Heading node.
						foreach(PIHeading temp in this.MDBObject.PIHeadings)
						{
							bool isPresent = false;

							foreach(TvwNode node in Nodes)
							{
								String tempUID = temp.UniqueID + "_" + 
									temp.Server.ServerID;
								if(tempUID == node.getUID(false))
								{
									isPresent = true;
								}
							}
							if(!isPresent)
							{
								Nodes.Add(new Heading(
									temp.Name, temp, this.treeInstance ));
							}
						}
					}//there are new kids
				}//isCollapsed
			}
			catch(Exception e)
			{
                this.reportError(e, "HeadingSet", "updateNodes");
			}

		}
		#endregion //Tree Managment
	}
}
