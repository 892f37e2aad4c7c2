using System;
using System.Collections;
using System.Windows.Forms;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for DBNode.
	/// </summary>
	internal class DBNode : TvwNode
	{
		protected bool menuIsDisabled;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="nodeName"></param>
		/// <param name="module"></param>
		public DBNode(string nodeName, Object module, TreeInstanceData instData) : base(nodeName, MDBNodeTypes.N_DATABASE, MDBNodeImages.IMG_SERVER, module, instData)
		{
			// An empty name builds a bare node with no dummy child and no UID entry; this is how
			// placeholder nodes are made.
			if (nodeName.Length > 0)
			{
				try
				{
					// A server that is not yet open is registered under a null object. On expand
					// this entry is replaced with the real module database.
					if(module == null)
						treeInstance.getUIDMap().add(null, this, false);
					// Add A dummy node for expansion on this Pi++ Server
					this.Nodes.Add(new TvwNode("", MDBNodeTypes.N_NONE, null, null));
				}
				catch (Exception e)
				{
					reportError(e, "DBNode", "Constructor");
				}
			}
		}
		private PIModuleDB MDBObject
		{ get { try { return (PIModuleDB)sdkModule; } catch(Exception) {} return null; } }
		/// <summary>
		/// Get the Server for the object
		/// </summary>
		public override Server MyServer
		{ get { try { return MDBObject.Server; } catch (Exception) {} return null; } }

		/// <summary>
		/// Expand the node
		/// </summary>
		public override void expand()
		{
			try
			{
				// The first expand opens the server lazily. Until then sdkModule holds nothing.
				if (sdkModule == null)
				{
					// (try) to open the server if not previously open
					sdkModule = treeInstance.getDBDriver().openServerByName(getName());
					// is server opened?
					if (sdkModule == null)
					{
						// If the server cannot be opened, the off icon is shown and the dummy
						// child is removed, so the node no longer offers to expand.
						this.ImageIndex =  this.SelectedImageIndex = (int)MDBNodeImages.IMG_SERVERDISC;
						this.Nodes.Clear();
						return;

					}
					// sdkModule holds the Server only briefly and is swapped for its module
					// database before anything else uses it.
					sdkModule = ((Server)sdkModule).PIModuleDB;
					this.ImageIndex =  this.SelectedImageIndex = (int)MDBNodeImages.IMG_SERVER;
					//refresh the UID structure with new mdbobject
					treeInstance.getUIDMap().removeItem(this);
					treeInstance.getUIDMap().add(sdkModule, this, false);
				}
				base.expand();

				if (this.Nodes != null && this.Nodes.Count == 0)
				{
					this.Nodes.Add(new ModulesNode("Modules", MDBObject, MyServer.ServerID, treeInstance));
					if (!treeInstance.getDBDriver().isHeaderDisabled())
						this.Nodes.Add(new HeadingSets("HeadingSets", MDBObject, treeInstance));
				}
			}
			catch (Exception e)
			{
				reportError(e, "DBNode", "Expand");
			}
		}

		/// <summary>
		/// this expicit checking and updating for server nodes is necessary because
		/// the fat client doesn't provide notifications.
		/// </summary>
		/// <returns></returns>
		public override void updateNodes()
		{
			bool foundHeading = false;
			try
			{
				updateServerIcon();
				if (MyServer != null && MyServer.Connected)
				{
					// Walking backwards lets HeadingSets be deleted during the loop without
					// skipping any nodes.
					for (int i = this.Nodes.Count - 1; 0 <= i; i--)
					{
						TvwNode iNode = (TvwNode)(this.Nodes[i]);
						
						if (iNode is HeadingSets)
							foundHeading = true;
						if (iNode is HeadingSets && treeInstance.getDBDriver().isHeaderDisabled())
							iNode.deleteTree();
					}
					// Headings are added again only on an expanded node, so a collapsed node does
					// not fill in children early.
					if(this.IsExpanded && !foundHeading && !treeInstance.getDBDriver().isHeaderDisabled())
						this.Nodes.Add(new HeadingSets("HeadingSets", MDBObject, treeInstance));
				}
			}
			catch (Exception e)
			{
				// Errors are reported with the label "Constructor" even though this is
				// updateNodes.
				reportError(e, "DBNode", "Constructor");
			}
		}
		/// <summary>
		/// Return the unique identification key for this object
		/// </summary>
		/// <returns>The string representation of the uniqueid key</returns>
		public override string getUID(bool getFromObject)
		{
			// Servers don't have uniqueIDs we use the node name
			// DB node names are unique on the same machine in Pme6.0
			if (null == myUID)
				myUID = this.Text;
			return myUID;
		}

		/// <summary>
		/// Setup the menu items for this node and check for changes
		/// </summary>
		/// <param name="abNodeMenu">Pop-up menu</param>
		public override ContextMenu setMenuItems(ContextMenu nodeMenu, SortedList copyBuffer)
		{
			if (MenuIsDisabled)
				return null;

			return nodeMenu;
		}
		/// <summary>
		/// This function performs a check for changes in server connectivity
		/// for PI Servers.  It changes the node icon as necessary.  Under PME 6.0,
		/// this method will not get called unless there is a node expansion attempt
		/// causing it to open connections unnecessarily.
		/// </summary>
		public void updateServerIcon()
		{
			// A server that has never been opened is skipped, so checking the icon does not open a
			// connection.
			if (this.sdkModule != null)
			{
				try
				{
					if (MyServer.Connected)
					{
						if (this.ImageIndex != (int)MDBNodeImages.IMG_SERVER)
							this.ImageIndex = this.SelectedImageIndex = (int)MDBNodeImages.IMG_SERVER;
					}
					else
					{
						if (this.ImageIndex != (int)MDBNodeImages.IMG_SERVERDISC)
							this.ImageIndex = this.SelectedImageIndex = (int)MDBNodeImages.IMG_SERVERDISC;
					}
				}
				catch(Exception)
				{
				}
			}
		}
	}
}
