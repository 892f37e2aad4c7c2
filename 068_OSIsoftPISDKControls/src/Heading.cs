/*
 * The Heading node shows a PIHeading in the tree; expanding it adds two leaf children for the
 * heading's Description and Level, and updateNodes later rewrites their text in place. The context
 * menu and the edit dialog both compute a view-only flag the same way: from the driver's view
 * modes, the heading's write security and whether the server is a secondary node. Deleting removes
 * the heading from its owning heading set.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using OSIsoft.PISDK;
using PISDKCommon;

using PISDK;

namespace OSIsoft.PISDK.Controls
{
	// Heading handles an Heading in the database

	// Properties of an Heading:
	//	Name
	//	Description
	//	Level
	internal class Heading : TvwNode
	{
		public Heading(string nodeName, object module, TreeInstanceData instData) : 
			base(nodeName, MDBNodeTypes.N_HEADING, MDBNodeImages.IMG_HEADING, module, instData)
		{
			// A named heading gets one blank placeholder child so the tree shows an expand marker
			// before Description and Level exist.
			if(nodeName.Length != 0)
			{
                Nodes.Add(new TvwNode("", MDBNodeTypes.N_NONE, null, null));
			}
		}
		public Heading(object module, TreeInstanceData instData):base(
			((PIHeading)module).Name, MDBNodeTypes.N_HEADING, module, instData){}

		/// <summary>
		/// A failed cast of sdkModule is reported through Debug.Fail and yields null rather than
		/// throwing.
		/// </summary>
		private PIHeading MDBObject
		{
			get
			{
				try
				{
					return (PIHeading)sdkModule;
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
					return MDBObject.Server;
				}
				catch(Exception e)
				{
					Debug.Fail(e.ToString());
				}
				return null;
			}
		}

		/// <summary>
		/// The UID is built once and cached in myUID as the heading's UniqueID, an underscore and
		/// the server's ServerID; getFromObject is not consulted.
		/// </summary>
		public override string getUID(bool getFromObject)
		{
			if(myUID == null && MDBObject != null)
			{
				myUID = MDBObject.UniqueID + "_" + 
					MyServer.ServerID;
			}

			return myUID;
		}

		public override void expand()
		{
			try
			{
				base.expand();

				// Children are built only when none remain after base.expand, so expanding again
				// does not add Description and Level twice.
				if(Nodes != null && Nodes.Count == 0)
				{
					string desc = "Description";
					// An empty description leaves the bare label "Description"; otherwise it reads
					// like "Description = Area 1".
					if(MDBObject.Description != null && MDBObject.Description.Length != 0)
						desc += " = " + MDBObject.Description;
					Nodes.Add(new TvwNode(desc, MDBNodeTypes.N_MODDATA, MDBNodeImages.IMG_PROPERTY, 
						sdkModule, false, myUID + "_Description", treeInstance));

					Nodes.Add(new TvwNode("Level = " + MDBObject.Level.ToString(), MDBNodeTypes.N_MODDATA, MDBNodeImages.IMG_PROPERTY, 
						sdkModule, false, myUID + "_Level", treeInstance));
				}
			}
			catch(Exception e)
			{
				reportError(e, "Heading", "Expand");
			}
		}

		public override ContextMenu setMenuItems(ContextMenu nodeMenu, SortedList copyBuffer)
		{
			if(MenuIsDisabled)
				return null;

			bool viewOnly = true, userIsDBO = false;
			treeInstance.getDBDriver().getViewModes(out viewOnly, out userIsDBO);
			viewOnly |= !isWriteable();
			// The secondary-node check runs only while the node still counts as editable, so it
			// can only switch editing off.
			if(!viewOnly)
				viewOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");

			// Edit
			nodeMenu.MenuItems[0].Enabled = !viewOnly;

			// Cut, Delete, and Rename
			nodeMenu.MenuItems[3].Enabled = nodeMenu.MenuItems[4].Enabled = !viewOnly;

			return nodeMenu;
		}

		public override bool isWriteable()
		{
			return MDBObject.Security.IsWriteable();
		}

		public override bool moduleEdit(MDBModifyTypes editAction)
		{
			// Rename copies the node's edited Text into the heading name; every action reports
			// false to the caller.
			if( MDBModifyTypes.MDBACT_RENAME == editAction)
				MDBObject.Name = Text;
			else
			{
				bool viewOnly = true, userIsDBO = false;
				treeInstance.getDBDriver().getViewModes(out viewOnly, out userIsDBO);
				viewOnly |= !isWriteable();

				if(!viewOnly)
					viewOnly = treeInstance.getDBDriver().isSecondaryNode(MyServer, "");

				HeadingEditDlg dlg = new HeadingEditDlg();
				dlg.EditHeading = MDBObject;
				dlg.ViewOnly = viewOnly;
				if(DialogResult.OK == dlg.ShowDialog())
				{
					updateNodes();
				}
			}

			return false;
		}
		
		// Remove Heading from the MDB
		public override int deleteFromMDB(MDBModifyTypes deleteAction)
		{
			MDBObject.PIHeadingSet.PIHeadings.Remove(sdkModule);

			return 0;
		}

		public override void updateNodes()
		{
			try
			{
				if(Text != MDBObject.Name)
					Text = MDBObject.Name;
				// Nodes[0] and Nodes[1] must be the Description and Level children in the order
				// expand creates them.
				if(!IsCollapsed)
				{
					string desc = "Description";
					if(MDBObject.Description != null && MDBObject.Description.Length != 0)
						desc += " = " + MDBObject.Description;
					Nodes[0].Text = desc;

					Nodes[1].Text = "Level = " + MDBObject.Level.ToString();
				}
			}
			catch(Exception e)
			{
				reportError(e, "Heading", "updateNodes");
			}
		}
	}
}
