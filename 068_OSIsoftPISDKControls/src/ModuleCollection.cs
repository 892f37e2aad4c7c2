using System ;
using System.Collections ;
using PISDK;
using PISDKCommon ;
using OSIsoft.PISDK.Controls ;
using PITimeServer;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// This class encapsulates the HashTable to make it easier to work
	/// with instances of the IPIInfomation (readCache).
	/// It exposes a minimal collection methodology... This allows us to avoid creating
	/// multiple instances of the IPIInformation class to represent clones of the same object.
	/// It is also usefull so that refreshes of the MDBTreeView will be faster by not having to 
	/// create any new custom tree nodes, we just refresh the existing ones...
	/// </summary>
	internal class ModuleCollection
	{

		#region Attributes
		/// <summary>
		/// The key is a node's UID. One KeyItem holds every tree node showing the same SDK object,
		/// so all views share one reference.
		/// </summary>
		private SortedList itemList ;

		#endregion //attributes

		#region constructor

		public ModuleCollection()
		{
			this.itemList = new SortedList() ;
		}

		#endregion //constructor

		#region Public Methods

		public void freeResources()
		{
			if(this.itemList.Count > 0)
			{
				foreach(KeyItem timbo in this.itemList.Values)
				{
					timbo.freeResources();
				}
				this.itemList.Clear();
			}
		}

		/** 
		 * Used only when the --new node-- is chosen from context menu of modules list
		 * node or properties node.
		**/
		public object add(object mdbReference, ITvwNode node, bool allowDuplicate)
		{
			object retval = null ;
			// When the UID is already present, the existing SDK reference is returned and
			// mdbReference is ignored. Without allowDuplicate nothing is added and the result is
			// null.
			KeyItem item = this.getItem(node.getUID(false));
			if(item == null)
			{
				retval = mdbReference;
				this.itemList.Add(node.getUID(false), 
					new KeyItem(mdbReference, node, this));
			}
			else
			{
				if(allowDuplicate)
					retval = item.addReference(node);
			}
			return retval ;
		}


		/** 
		 * Used only for alerts and aliases
		**/
		public object add(string uid, object node)
		{
			object retVal = null;
			try
			{
				// SortedList.Add throws on a duplicate uid, and that is swallowed to give null, so
				// a second add of the same uid never replaces the first.
				this.itemList.Add(uid, new KeyItem(node));
				retVal = node;
			}
			catch(Exception){}
			return retVal;
		}

		public KeyItem getItem(string uid)
		{
			if(0 < this.itemList.Count)
			{
				int i = this.itemList.IndexOfKey(uid);
				if(0 <= i)
				{
					return (KeyItem)this.itemList.GetByIndex(i);
				}
			}
			return null;
		}

		public void removeItem(ITvwNode node)
		{
			string UID = node.getUID(false) ;
			KeyItem temp = this.getItem(UID);
			if(temp != null)
			{
				// The map entry is dropped only when the KeyItem reports that it has no nodes
				// left.
				if(temp.removeItem(node))
				{
					this.itemList.Remove(UID);
				}
			}
		}

		#endregion //Public Methods

	}//ModuleCollection

	/// <summary>
	/// The KeyItem class encapsulates a record in the hashtable to 
	/// make it easier to work with.
	/// </summary>
	internal class KeyItem
	{

		#region attributes

		/// <summary>
		/// After this many updates have been marshalled from a pool thread, the worker sleeps so
		/// the UI thread can repaint.
		/// </summary>
		const int NODESFORSLEEP = 30;
		private object mdbRef;
		private ArrayList treeNodes;
		private ModuleCollection parent;
		private MDBNodeTypes myNodeType;
        private static int NodesRefreshed = 0;

		#endregion //attributes

		#region constructors
		
		public KeyItem(object mdbReference, ITvwNode treeNode, ModuleCollection parent)
		{
			this.mdbRef = mdbReference;
			this.treeNodes = new ArrayList();
			this.treeNodes.Add(treeNode);
			this.parent = parent;
			this.myNodeType = treeNode.getNodeType();
		}


		/// <summary>
		/// Entries made this way have no node list, which removeItem treats as meaning the node
		/// holds the only reference.
		/// </summary>
		public KeyItem(object mdbReference)
		{
			this.mdbRef = mdbReference;
		}

		#endregion //constructors

		#region Public Functions


		internal void freeResources()
		{
			mdbRef = null;
			if(null != this.treeNodes)
				this.treeNodes.RemoveRange(0, this.treeNodes.Count);
			this.treeNodes = null;
			this.parent = null;
		}

		/** Add another TreeView reference to the BaseNode.**/
		internal object addReference(ITvwNode newNode)
		{
			this.treeNodes.Add(newNode);
			return this.mdbRef;
		}

		/// <summary>
		/// This function removes a tree node reference from a
		/// collection that contains a treeNode of a type that has a reference
		/// count on the IPIInformation object as well.  In the case of modules
		/// there is a ref count on the IPIInfo object held by PISDK.
		/// </summary>
		/// <param name="tvwNode">the node that no longer wants this object.</param>
		/// <returns>Is this module no longer referenced be the MDBTree.</returns>
		internal bool removeItem(ITvwNode tvwNode)
		{
			/*
			 * This does not work if an object is brought into the 
			 * system with 0 references...  an example is getAllAlerts()
			 * where the autorelease is as in this part of the code.
			 **/
			if(this.treeNodes == null)
			{
				//tvwNode may be holding the only remaining reference...
				try
				{
					if(null != this.mdbRef)
						if (System.Runtime.InteropServices.Marshal.IsComObject(this.mdbRef)) System.Runtime.InteropServices.Marshal.ReleaseComObject(this.mdbRef);
				}
				catch(Exception){}
				this.mdbRef = null;
				return true ;
			}

			bool retVal = false;
			// With one node left, it is removed whichever node was passed in.
			if(this.treeNodes.Count == 1)
			{
				this.treeNodes.RemoveAt(0);
			}
			else
			{
				// A node counts as matching when neither it nor the list entry has a readable
				// FullPath, or when both do and the paths are equal. The first match is removed.
				bool isRoot = false;
				try
				{
					if(((System.Windows.Forms.TreeNode)tvwNode).FullPath != null)
						isRoot = true;
				}
				catch(Exception){}

				for(int i = 0; i < this.treeNodes.Count ; i++)
				{
					bool listRoot = false;
					try
					{
						if(((System.Windows.Forms.TreeNode)this.treeNodes[i]).FullPath != null)
							listRoot = true;
					}
					catch(Exception){}

					if((!listRoot && !isRoot)||((listRoot && isRoot && isRoot != false &&
						((System.Windows.Forms.TreeNode)this.treeNodes[i]).FullPath == ((System.Windows.Forms.TreeNode)tvwNode).FullPath)))
					{
						this.treeNodes.RemoveAt(i);
						break;
					}
				}//for...
			}

			if(this.treeNodes.Count == 0)
			{
				if(this.myNodeType == MDBNodeTypes.N_MODULE 
					|| this.myNodeType == MDBNodeTypes.N_PIUNIT)
				{
					//The IPI information object was created with a +1 ref count by the PISDK.
					//Therefore, must explicitly at this point release this object by setting
					//its count back to 0...
					try
					{
						// Module and unit objects carry an extra SDK reference, so the COM
						// reference count is released until it reaches zero.
						while (System.Runtime.InteropServices.Marshal.IsComObject(this.mdbRef) && 0 < System.Runtime.InteropServices.Marshal.ReleaseComObject(this.mdbRef)){}
					}
					catch(Exception){}
				}
				this.mdbRef = null;
				this.treeNodes = null;
				retVal = true ;
			}
			return retVal;
		}
	
		/** 
		 * Brings this item up to date with the current state of the data in the MDb.
		 * <param name="queryDate">Query date for this (module) object - null if not supported.</param>
		 ***/
		internal bool refresh(object queryDate)
		{
			// Alias and property nodes have no data of their own to refresh and always report
			// success.
			if(this.myNodeType == MDBNodeTypes.N_ALIASES 
				|| this.myNodeType == MDBNodeTypes.N_PROPERTIES)
				return true;

			PITime qDt = null;
			bool isSupported = true;
			// Only a PITime or null is a supported query date. Any other object, such as the -1.0
			// passed by copyTo, skips SetQueryDate but still refreshes.
			if(queryDate is PITime)
				qDt = ((PITime)queryDate);
			else if(queryDate != null)
				isSupported = false;

			if(isSupported)
			{
				if(this.myNodeType == MDBNodeTypes.N_MODULE 
					|| this.myNodeType == MDBNodeTypes.N_PIUNIT)
				{
					((PIModule)this.mdbRef).SetQueryDate(qDt);
				}
			}

			if(this.mdbRef is IRefresh)
			{
				((IRefresh)this.mdbRef).Refresh();
				return true;
			}
			return false;
		}
		#endregion //public functions

		#region Properties

		public object MDBReference
		{
			get
			{
				return this.mdbRef;
			}
		}

		public int NodeCount
		{
		       get
		       {
			       return this.treeNodes.Count;
		       }
		}

		public ArrayList NodeList
		{
			get
			{
				return this.treeNodes;
			}
		}
		#endregion //Properties

		/** Used with non-heirarchical queries to reset the reference **/
		internal void updateReference(object mdbRef)
		{
			this.mdbRef = mdbRef;
		}

		private delegate void refreshDelegate();

		public void updateNodes(bool updateChildren, string parentPath, object queryDate, 
			bool doRefresh)
		{
			bool hasBeenRefreshed = false ;

			//Many objects touched herein must stay in this scope...
			TvwNode star = null ;
			System.Windows.Forms.Cursor cStore = null ;
			try
			{
				if(this.treeNodes.Count > 0)
				{
					star = (TvwNode) treeNodes[0];
					// The wait cursor is set only when the tree shows the default cursor, so an
					// outer busy state is not overwritten and then restored too early.
					if ( star.TreeView.Cursor == System.Windows.Forms.Cursors.Default )
					{
						cStore = star.TreeView.Cursor ;
						if(System.Threading.Thread.CurrentThread.IsThreadPoolThread)
							star.setWaitCursor(System.Windows.Forms.Cursors.AppStarting);
						else
							star.setWaitCursor(System.Windows.Forms.Cursors.WaitCursor);
					}
				}
				// The loop walks backwards because updating a node can take it out of treeNodes.
				for(int i = this.treeNodes.Count - 1 ; i >= 0 ; i--)
				{
					TvwNode htn = (TvwNode)this.treeNodes[i];

					if(htn.IsCollapsed== true)
					{
						//Node not expanded right now. Its collapsed.
						//Lets mark it for future update, if needed.
						if(doRefresh == true)  //if we're going to do a full refresh flush the valid flag...
							htn.RefreshPending = true ;
					}

					string theFullPath = htn.FullPath ;
					if(null == parentPath)  //we are not doing heirarchical loading, refresh everything at once.
					{
						;//do nothing - just process below..
					}
					//Is any child (at any depth) 
					//If So and visible updateChildren or, do nothing...:
					//If not, don't update this item...  
					else
					{
						// With a parentPath, only direct children of that path are updated. For
						// example, with parentPath "A\\B", the path "A\\B\\C" passes, while
						// "A\\B\\C\\D" fails because its last "\\" comes after position 3.
						if(theFullPath.IndexOf(parentPath) != 0 ||
							parentPath.Length != theFullPath.LastIndexOf("\\"))
						{
							//This item not visible right now!
							continue ;
						}
					}

					//refresh this item (parentPath == null for all modules)...
					if( doRefresh && !hasBeenRefreshed)  //matching modules all get query cache so fix module
					{
						if( htn.RefreshPending && htn.IsCollapsed == false)
						{
							//Already done this update... all references are pointers
						}
						else
						{
							this.refresh(queryDate) ; //does nothing for nonmodules!
							hasBeenRefreshed = true ;
						}
					}

					//Thread based GUI semantics require we push updates through TreeView...
					if(System.Threading.Thread.CurrentThread.IsThreadPoolThread)
					{
						refreshDelegate rd = new refreshDelegate( htn.updateNodes ) ;
						// A WinForms control must be updated on its UI thread, so a worker thread
						// marshals the update there and waits until it completes.
						System.IAsyncResult ar = htn.TreeView.BeginInvoke(rd) ;
						ar.AsyncWaitHandle.WaitOne() ;
						
						//Allow this to throttle itself by measuring rate of calls,
						//to maintain screen update viability...
						if((NodesRefreshed = NodesRefreshed+1) > NODESFORSLEEP)
						{
							// The pause grows at 111 ms for each running thread. For example, 3
							// threads give a 333 ms sleep once every 31 updates.
							System.Threading.Thread.Sleep(111 * htn.TreeInstData.RunningThreads); //111ms per current # of threads...
							NodesRefreshed = 0;
						}
					}
					else
					{
						htn.updateNodes();
					}
					
					if(htn.IsCollapsed == false)
					{
						for(int j = htn.Nodes.Count - 1 ; j >= 0 ; j--)
						{
							TvwNode child = (TvwNode)htn.Nodes[j];
							//check for kid of type module
							if(child.getNodeType() != MDBNodeTypes.N_NONE)
							{
								KeyItem hni = this.parent.getItem(child.getUID(false));

								//check refresh the datasource if wanted!
								if (hni != null )
								{
									// Child module nodes are visited only when updateChildren is
									// set, while other child types are always brought into step.
									if(updateChildren || 
										!(child is ModuleNode))
									{
										hni.updateNodes(updateChildren,htn.FullPath, queryDate, doRefresh);
									}
								}
							}//end if node is module
						}//for jth node
					}//isCollapsed...
				}//for ith item in references list
				if ( cStore != null && star != null )
				{
					star.restoreTreeCursor() ;
				}
			}
			catch(Exception e)
			{
				if ( cStore != null && star != null )
				{
					star.TreeView.Cursor = cStore ;
				}
				else
				{
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default ;
				}
				// Rethrowing with throw e resets the stack trace to this point.
				throw e ;
			}
		}

		public int deleteMe(MDBModifyTypes deleteAction)
		{
			int errCode = 0;
			//This must take action...
			if(this.treeNodes.Count > 0)
			{
				TvwNode htn = (TvwNode) this.treeNodes[0];
				//Delete the object in the database.
				//delete all nodes in all trees!
				errCode = htn.deleteMe(deleteAction);
				if(errCode == 0 && null != this.treeNodes)
				{
					for(int i = this.treeNodes.Count - 1; i >= 0; i--)
					{
						htn = (TvwNode) this.treeNodes[i];
						htn.deleteTree();
					}
				}
			}
			return errCode;  
		}


		public ITvwNode makeNewNode(ITvwNode parentNode, MDBNodeTypes newType)
		{
			ITvwNode result = parentNode.makeNewNode(newType);

			//sync up the trees!
			if(result != null)
			{
				// After a successful add, every view of the parent is updated. Collapsed ones are
				// marked so they reload when they are next expanded.
				foreach(TvwNode star in this.treeNodes)
				{
					star.updateNodes();
					if(star.IsCollapsed == true)
					{
						//Node not expanded right now. Its collapsed.
						//Lets mark it for future update, if needed.
						star.RefreshPending = true ;
					}
				}
			}
			return result ;
		}


		public int copyTo(ITvwNode parentNode, SortedList source, 
			MDBModifyTypes sourceAction, MDBModifyTypes copyAction)
		{
			int errCode = parentNode.copyTo(source, sourceAction, copyAction);
			//sync up the trees!
			this.updateNodes(false, null, -1.0, false);
			if(parentNode.IsCollapsed == true)
			{
				//Node not expanded right now. Its collapsed.
				//Lets mark it for future update, if needed.
				parentNode.RefreshPending = true ;
			}
			return errCode;
		}

	}//KeyItem
}
