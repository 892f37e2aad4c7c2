using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using PISDKCommon;
using PISDK;
using PISDKDlg;
using PITimeServer;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for ValueListView.
	/// </summary>
	class ValueListView : ListViewBase
	{
		private PIModule				baseValue;
		private ArrayList				modVersions;
		private ModuleNode				theValue;

		/// <summary>
		/// Sets the base value.
		/// </summary>
		/// <param name="theValue">The new base value.</param>
		public void	setBaseValue(ModuleNode theValue)
		{
			Exception e = null;
			oldSelected = -1;
			this.theValue = theValue;
			this.baseValue = (PIModule)theValue.ModuleRef;
			// Start at the highest value for the time and work down the list 
			PITime used = new PITimeClass();
			// The largest 32-bit signed second count, so Version.Value returns the latest version
			// and the list is filled from newest to oldest.
			used.UTCSeconds = 2147483647.0;
			try
			{
				// A failure here is held until the list has been refilled and the COM time
				// released, then rethrown, so the view is cleared even when no version exists.
				this.setCurrentValue((PIModule)this.baseValue.Version.Value(used));
			}
			catch (Exception ex)
			{
				e = ex;
			}
			// Released explicitly so the COM time object does not wait for garbage collection.
			if (Marshal.IsComObject(used)) Marshal.ReleaseComObject(used);
			// fill the information
			fillVersionInfo();
			
			//if we couldn't set the value, we need to throw an exception
			if(e != null)
				throw(e);
		}

		/// <summary>
		/// Handles the selected item change event
		/// </summary>
		/// <returns></returns>
		public override object selectItemChanged()
		{
			if(SelectedIndices.Count > 0)
			{
				// modVersions is filled in the same order as Items, so a list index maps straight
				// to its module version.
				currentVal = (PIModule)modVersions[SelectedIndices[0]];
				//highlight the item
				Items[SelectedIndices[0]].BackColor = SystemColors.Highlight;
				Items[SelectedIndices[0]].ForeColor = SystemColors.HighlightText;
				//unhighlight the old item
				if(-1<this.oldSelected)
				{
					Items[oldSelected].BackColor = Color.FromKnownColor(KnownColor.White);
					Items[oldSelected].ForeColor = SystemColors.WindowText;
				}
				oldSelected = SelectedIndices[0];
				return currentVal; 
			}
			return null;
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
			//find out if the clipboard contains a module or not-- 
			//if it does, we know that we're dropping into this node if a single object is this node is selected--
			//if multiple objects are selected, we drop ON this node
			DropTargetType type = theValue.isValidDropTarget(copyBuffer);

			bool writeable = this.currentVal.Security.IsWriteable();
			if(writeable)
				writeable = !dbDriver.isSecondaryNode(currentVal.Server, "");
			bool canDeleteEffectiveDates = writeable;
				
			//see if there are multiple values (if so we cannot reset to the earliest value)
			if(writeable)
			{
				try
				{
					//if there are no previous values then we cannot create variations&& somtimes security doesn't work
					currentVal.Version.PrevValue();
				}catch(Exception)
				{
					//see if we earlier values...
					try
					{
						currentVal.Version.NextValue();
					}
					catch(Exception ex3)
					{
						canDeleteEffectiveDates = false;
					}
				}//end try
			}//end if
			myMenu.MenuItems[0].Enabled = writeable;
			myMenu.MenuItems[1].Enabled =  (!isItemSelected)?
				(false): (writeable);
			myMenu.MenuItems[3].Enabled = isItemSelected;
			// Drop types numbered 3 or lower block paste; only higher values allow it.
			myMenu.MenuItems[4].Enabled = ((int)type)<=3? (false): (writeable);
			myMenu.MenuItems[5].Enabled =  (type == DropTargetType.Valid)? (writeable): (false);
			myMenu.MenuItems[7].Enabled = (!isItemSelected)? (false): canDeleteEffectiveDates;
			myMenu.MenuItems[9].Enabled = isItemSelected;
			return ok;
		}
		
		/// <summary>
		/// Menus the item selected.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		public override bool menuItemSelected(MenuItem item)
		{
			bool ok = false;
			int index = findMenuItem(item); //index of item in menu
			//if new variation, or copy variation
			if(index == 0 || index ==1)
			{
				DateTimeSelect dateQuery = new DateTimeSelect();
				dateQuery.Text = "Select Effective Date";
				PITimeServer._PITime newTime = new PITimeClass();

				if(DialogResult.OK == dateQuery.ShowDialog(this))
				{
					// The dialog date is read as local time; PITime converts it for storage.
					newTime.LocalDate = dateQuery.queryDate;
					//if new variation, get create new object based on the object at the current location
					if(index == 0)
					{
						// Create the new version.
						currentVal.Version.AddValue(newTime);
						// Reset the entire ListBox
						//we need to reset our values here, because we've created a new current value
						setBaseValue(this.theValue);
						// setBaseValue runs first so that currentVal is the newest version before
						// link images are updated.
						this.theValue.updateLinkImages(this.currentVal, false);
					}
					else
					{
						currentVal.Version.Copy((newTime));
						//we need to reset our values here, because we've created a new current value
						setBaseValue(this.theValue);
					}
					ok = true;
					updateNodeImage();
				}
			}
			else if(index == 7) //delete this version
			{
				ModuleNode modNode = new ModuleNode(currentVal, this.dbDriver.getInstanceData());
				modNode.deleteMe(MDBModifyTypes.MDBACT_DEL_MODVAL);
				// Cleared before refilling so a stale reference to the deleted version is not used
				// if setBaseValue fails.
				this.currentVal=null;
				try
				{
					this.setBaseValue(this.theValue);
				}
				catch(Exception)
				{
					//do nothing, because this essentially means that we 
					//deleted the only version--
					//we cannot print this message at this point with out 
					//bad UI design
				}
				// currentVal may still be null here when the last version was deleted.
				this.theValue.updateLinkImages(currentVal, false);
				ok = true;
				updateNodeImage();
			}
			else if(index == 9) //edit properties
			{
				ModuleEditDlg modEdit = new ModuleEditDlg();
				bool writeable = currentVal.Security.IsWriteable();
				if(writeable)
					writeable = !(this.dbDriver.isSecondaryNode(currentVal.Server, ""));
				modEdit.NewNode = currentVal;
				// Opens the dialog read-only when the server is secondary or the module cannot be
				// written.
				modEdit.setParentNode(null, currentVal.Server.PIModuleDB.PIHeadingSets, !writeable, false);
				if(DialogResult.OK == modEdit.ShowDialog(this))
				{
					this.setBaseValue(this.theValue);
					ok = true;
				}
			}
			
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
			if(copyBuffer == null)
				return ok;
			if(copyAction == MDBModifyTypes.MDBACT_PASTE || copyAction == MDBModifyTypes.MDBACT_PASTE_ALL)
			{
				try
				{
					//paste the object that is the parent of the clipboard currently...
					//we already know that the objects in the clipboard are ModuleNodes
					foreach(TvwNode theNode in copyBuffer.Values)
					{	
						if(theNode is ModuleNode)
						{
							PIModule myValue = (PIModule)theNode.ModuleRef;
							PITime effDate = myValue.Version.EffectiveDate;
							PIModule newVal = null;
							try
							{
								newVal = (PIModule)currentVal.Version.AddValue(effDate);
							}catch(System.Runtime.InteropServices.COMException ce)
							{
								// This COM error code is treated as an existing effective date:
								// the user can overwrite the current version or skip this
								// clipboard entry.
								if(ce.ErrorCode == unchecked((int)0x80040580))
								{
									DialogResult what = MessageBox.Show(this, 
										"Effective date already exists" +
										Environment.NewLine +
										"Do You want to overwrite the current Value?" ,
										"Value already exists",
										MessageBoxButtons.YesNo);
									if(DialogResult.Yes == what)
									{
										PIModuleVersionList curValue = 
											(PIModuleVersionList)currentVal.Version.Values(effDate, effDate, BoundaryTypeConstants.btInside);
										if(curValue != null && curValue.Count > 0)
										{
											// PI SDK collections are 1-based, so index 1 is the
											// first version found at that date.
											PIModule currentVers = curValue[1];
											ModuleNode oldVerNode = 
												new ModuleNode(currentVers, dbDriver.getInstanceData());
											oldVerNode.deleteMe(MDBModifyTypes.MDBACT_DEL_MODVAL);
										}
										newVal = (PIModule)currentVal.Version.AddValue(effDate);
									}
									else
									{
										// Declining the overwrite skips only this entry; the other
										// clipboard entries are still pasted.
										continue;
									}
								}
								else
								{
									// Any other COM error ends the whole paste and is reported by
									// the outer handler.
									throw ce;
								}
							}
							PIModuleList sortedKids = new PIModuleListClass();
							// Children are gathered in a sorted list first, so they are copied in
							// alphabetical order.
							foreach(PIModule childMod in (PIModules)myValue.Version.ChildCollection())
							{
								sortedKids.Insert(childMod); //sorted kids are organized in alphabetical order
							}
							//copytModuleData will copy every module to the end- so we don't have to worry about duplicate modules
							theValue.copyModuleData(newVal, myValue, sortedKids, copyAction, theValue.FullPathName);
							//we need to reset our values here, because we've created a new current value
							setBaseValue(this.theValue);
						}
					}
				}
				catch(Exception ex)
				{
					ModuleDB.reportError(this, 
						"MDBTreeNet Error " + ex.Message +" from ValueDialog:copyFromCB");
				}
			}
			// Always returns false, even after a successful paste.
			return ok;
		}
		
		/// <summary>
		/// Checks to see if the drop target is valid
		/// </summary>
		/// <param name="item">The l item.</param>
		/// <returns></returns>
		public override DropTargetType isValidDropTarget(ListViewItem item)
		{

			return theValue.isValidDropTarget(copyBuffer);
		}

		/// <summary>
		/// Check to see if we can make a node of the current object(s)
		/// </summary>
		/// <returns></returns>
		public override SortedList makeNodeForActiveObject()
		{
			ModuleNode node = new ModuleNode(currentVal, dbDriver.getInstanceData());
			node.setMDBPathForNode(this.FullParentPath);
			SortedList returnList= new SortedList();
			// The version node takes the parent path itself, because a version has no path segment
			// of its own.
			returnList.Add(0, node);
			return returnList;
		}
		
		/// <summary>
		/// Fills the version info.
		/// </summary>
		private void		fillVersionInfo()
		{
			this.Items.Clear();
			//use server time
			if(ModuleDB.useServerTime())
				piTimeFmt.TimeZoneInfo  = this.currentVal.Server.PITimeZoneInfo;
			PIModule curMod = currentVal;
			this.modVersions = new ArrayList();
			while(true)
			{
				COMException nextLoopEx = null;
				try
				{
					piTimeFmt.UTCSeconds = ((PITime)(curMod.Version.EffectiveDate)).UTCSeconds;
					//add PITime to the list
					Items.Add(piTimeFmt.OutputString);
					modVersions.Add(curMod);
					// Walks back through older versions until the COM call reports that there are
					// none.
					curMod = (PIModule)curMod.Version.PrevValue();
				}
				catch(COMException ce){nextLoopEx = ce;}
				// This error code ends the walk normally; any other COM error is reported and also
				// ends the walk.
				if(nextLoopEx != null&&nextLoopEx.ErrorCode==-2147220102)
					break;
				else if(nextLoopEx != null)
				{
					ModuleDB.reportError(this, "Error: " + nextLoopEx.Message +"From ValueDialog:getAllVersions");
					break;
				}
			}
			if(Items.Count>0)
				Items[0].Selected=true;
			return;
		}

		/// <summary>
		/// Updates the node image.
		/// </summary>
		private void updateNodeImage()
		{
			theValue.ImageIndex= theValue.SelectedImageIndex = theValue.getImageForThisNode();
		}

		/// <summary>
		/// The old location of a selection
		/// </summary>
		int oldSelected = -1;
	}
}
