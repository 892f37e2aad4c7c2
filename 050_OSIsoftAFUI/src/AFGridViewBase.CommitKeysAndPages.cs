namespace OSIsoft.AF.UI
{
	using OSIsoft.AF.Analysis;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Data;
	using OSIsoft.AF.EventFrame;
	using OSIsoft.AF.PI;
	using OSIsoft.AF.UI.Properties;
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Globalization;
	using System.Reflection;
	using System.Windows.Automation.Peers;
	using System.Windows.Automation.Provider;
	using System.Windows.Forms;

	/// <summary>
	/// This class implements the base class for all of the AFSDK custom UI grid views.
	/// </summary>
	public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
	{


		/// <summary>
		/// Marshals CommitChanges onto the UI thread for UI Automation callers, which may run on
		/// another thread. Returns false if the handle does not exist yet or if the invoke throws,
		/// so a failed commit and a control that cannot be reached look the same to the caller.
		/// </summary>
		internal bool AutomationCommitChanges()
		{
			bool committed = false;
			try
			{
				if (!this.IsHandleCreated)
				{
					return false;
				}

				// Invoke blocks until the delegate has run, so the closure has already written
				// committed when the method returns.
				this.Invoke((MethodInvoker)(() => { committed = this.CommitChanges(); }));
			}
			catch (Exception)
			{ }

			return committed;
		}

		#region CommitChanges

		/// <summary>
		/// This method is called to commit the changes made to the item and to all children.
		/// </summary>
		/// <returns>A <see cref="bool"/> value that indicates whether the current changes to the grid and all it's children were committed successfully or not.</returns>
		protected bool CommitChanges()
		{
			// While the grid is clearing its control, a commit counts as successful so that
			// navigation keys are not blocked.
			if (IgnoreClearOfControl)
			{
				return true;
			}

			bool committed = true;
			try
			{
				// CommittingChanges stays set for the whole dispatch, and the finally block clears
				// it even on an early return or an exception.
				CommittingChanges = true;
				if (CellControlPresent && CellControlVisible && CurrentSelection != null)
				{
					// This is recorded before the read-only check, so a visible edit control on a
					// read-only selection is still noted as present.
					CellControlWasPresent = true;

					//only report errors on invalid changes if the object is editable
					if (CurrentSelection.ReadOnly)
					{
						// Changes on a read-only selection are never validated or written back,
						// and they report success so the caller can continue navigating.
						return true;
					}

					if (AFValid(AFList))
					{
						AFIdentity theId = AFList.Identity;
						// A generic collection has no editing rules of its own, so the commit is
						// routed by the type of its items.
						if (theId == AFIdentity.NamedCollectionList)
						{
							theId = AFList.ItemIdentity;
						}

						// Identities not listed here leave committed as true, so the edit is
						// treated as accepted with nothing written.
						switch (theId)
						{
							case AFIdentity.AnalysisTemplate:
							case AFIdentity.Analysis:
								committed = CommitAnalysisTemplateChange();
								break;

							case AFIdentity.Attribute:
							case AFIdentity.Attributes:
							case AFIdentity.QualityLagimsProfilesStateSet:
							case AFIdentity.CreateConfig:
							case AFIdentity.PISystemBrowserFavorite:
								committed = CommitAttributeChange();
								break;

							case AFIdentity.AttributeTemplate:
							case AFIdentity.ConfigMismatch:
								committed = CommitAttributeTemplateChange();
								break;

							case AFIdentity.Ports:
							case AFIdentity.TCPPort:
								committed = CommitPortChange();
								break;

							case AFIdentity.BaseElement:
							case AFIdentity.BaseElementHierarchy:
							case AFIdentity.Element:
							case AFIdentity.ElementHierarchy:
							case AFIdentity.ElementLink:
							case AFIdentity.ElementTemplate:
								committed = CommitElementChange();
								break;

							case AFIdentity.EventFrame:
							case AFIdentity.EventFrameHierarchy:
							case AFIdentity.BaseEventFrameTemplate:
								committed = CommitEventFrameChange();
								break;

							case AFIdentity.ProcessedEventSource:
							case AFIdentity.RawEventSource:
								committed = CommitReferenceTypeChange();
								break;

							case AFIdentity.CheckedInCoreElement:
							case AFIdentity.CheckedOutCoreElement:
							case AFIdentity.AllCoreElement:
								committed = CommitElementTemplateChange();
								break;

							case AFIdentity.NotificationRule:
							case AFIdentity.NotificationRuleSubscriber:
								committed = CommitResultChange();
								break;

							case AFIdentity.ConnectionString:
							case AFIdentity.UnitOfWork:
								committed = CommitTableChange();
								break;

							case AFIdentity.TableConnection:
							case AFIdentity.TableConnectionColumn:
								committed = CommitTableConnectionChange();
								break;

							case AFIdentity.TransferConfig:
							case AFIdentity.XferFileNameFormat:
							case AFIdentity.DayMapEntry:
								committed = CommitTransferChange();
								break;
						}
					}
					else if (DisplayingExtendedProperties)
					{
						committed = CommitExtendedPropertiesChange();
					}
					else if (DisplayingAnnotations)
					{
						committed = CommitAnnotationsChange();
					}
					else if (DisplayingTraits)
					{
						committed = CommitTraitsChange(false);
					}
					else if (AFTable != null)
					{
						committed = CommitDefineTableChange();
					}
				}
			}
			finally
			{
				CommittingChanges = false;
			}

			// The grid is repainted only after a successful commit, so a rejected edit leaves the
			// cell drawn as it is.
			if (committed)
			{
				MyInvalidate();
			}
			return committed;
		}
		#endregion CommitChanges

		#region Properties

		/// <summary>
		/// Gets a value noting whether or not the AFGridView may allow the deletion of links.
		/// </summary>
		protected bool AllowDeleteLink
		{
			// Deleting a link, as opposed to the object, applies only to elements, element links
			// and event frames.
			get
			{
				return (ItemIdentity == AFIdentity.Element || ItemIdentity == AFIdentity.ElementLink || ItemIdentity == AFIdentity.EventFrame);
			}
		}

		#endregion Properties

		#region DeleteObject

		/// <summary>
		/// This method deletes the current selected object.
		/// </summary>
		protected bool DeleteSelectedObjects()
		{
			object tag = this.AFSelection;
			object context = this.AFContext;

			bool deleted = false;
			try
			{
				// The link is removed only if the helper allows DeleteLink against this
				// CollectionParent; otherwise control falls through to the ordinary Delete check.
				if ((this.ItemIdentity == AFIdentity.Element || this.ItemIdentity == AFIdentity.ElementLink) && AFHelper.CanDelete(tag, AFMenu.MenuCommand.DeleteLink, this.CollectionParent))
				{
					//since the parent is an element we delete the link
					DeleteElementLinks(true);
				}
				else if (this.ItemIdentity == AFIdentity.EventFrame && AFHelper.CanDelete(tag, AFMenu.MenuCommand.DeleteLink, this.CollectionParent))
				{
					DeleteEventFrameLinks(true);
				}
				else if (this.IsMenuCommandEnabled(AFMenu.MenuCommand.Delete) && AFHelper.CanDelete(tag, AFMenu.MenuCommand.Delete, this.CollectionParent))
				{
					object result = AFOperations.PerformCommand(this, AFMenu.MenuCommand.Delete, tag, context, null, true);
					// A non-bool result from PerformCommand is counted as a deletion, including
					// null.
					if (result is bool)
					{
						deleted = (bool)result;
					}
					else
					{
						deleted = true;
					}
				}
			}
			catch (Exception e)
			{
				DisplayErrorMessage(e);
			}

			return deleted;
		}
		#endregion DeleteObject

		#region Paste

		/// <summary>
		/// This method pastes the contents of the clipboard into the AFGridViewBase.
		/// </summary>
		protected void PasteClipboard()
		{
			if (!AFValid(AFDatabase))
			{
				return;
			}

			// Paste the contents of the clipboard onto this object.

			try
			{
				if (ClipboardHelper.IsAFObjectOnClipboard)
				{
					AFIdentity dropTargetType = AFIdentity.None;
					AFElementType parentElementType;
					// ValidDropTarget fills dropTargetType, which picks what the pasted object
					// becomes under this grid.
					if (ValidDropTarget(null, out dropTargetType, out parentElementType))
					{
						ClipboardExportHeader header = null;
						object obj = ClipboardHelper.GetClipboardObject(out header);
						if (obj != null && header != null)
						{
							bool doLink = ClipboardHelper.LinkModifierIsOn();
							bool doMove = ClipboardHelper.MoveModifierIsOn();

							// Link and move modifiers are combined into one flag, so pasting does
							// not distinguish between them.
							PasteClipboardContents(obj, dropTargetType, (doLink || doMove));
						}
					}
					else if (AFHelper.CanCheckOut(AFList.Parent) == false)
					{
						IAFTransactable theTransact = AFList.Parent as IAFTransactable;
						if (theTransact == null)
						{
							// Falls back to the helper for a parent that does not implement
							// IAFTransactable itself.
							theTransact = AFHelper.GetTransactableObject(AFList.Parent);
						}
						DisplayErrorMessage(null, string.Format(CultureInfo.CurrentCulture, Resources.ERR_CannotCheckoutForEdit, theTransact.CheckOutInfo.UserName, theTransact.CheckOutInfo.CheckOutTime.LocalTime, theTransact.CheckOutInfo.MachineName));
					}
				}
			}
			catch (Exception e)
			{
				DisplayErrorMessage(null, e);
			}
		}

		#endregion Paste
		#region ProcessedKey
		/// <summary>
		/// This method checks for the editing keys.
		/// </summary>
		/// <returns>True on success, False otherwise.</returns>
		protected bool EditingKeys(Keys keyData)
		{
			// Handles only the highlight-all key while Control is held. Every other key returns
			// false so ProcessedKey can deal with it.
			bool processed = true;

			try
			{
				if (ControlOn && ClipboardHelper.IsHighlightAllKey(keyData))
				{
					SetToWaitCursor();
					HighlightAll = true;
				}
				else
				{
					processed = false;
				}
			}
			catch (Exception)
			{ }
			finally
			{
				// The cursor is reset in finally, so a failure while highlighting cannot leave the
				// wait cursor showing.
				ResetToDefaultCursor();
			}

			return processed;
		}

		/// <summary>
		/// This method detects if the specified key is a page Home key.
		/// </summary>
		/// <param name="keyData">The key to examine.</param>
		/// <param name="stripModifier">Bool indicating whether to strip the modifier keys before making the comparison.</param>
		/// <returns>True if the key is a page Home key.</returns>
		internal static bool IsPagingHomeKey(Keys keyData, bool stripModifier)
		{
			Keys theKey = Keys.Home;

			if (!stripModifier)
			{
				theKey |= Keys.Alt;
			}

			if (stripModifier)
			{
				keyData = AFBaseUserControl.StripModifierKeys(keyData, true);
			}

			return (keyData == theKey);
		}

		/// <summary>
		/// This method detects if the specified key is a Page End key.
		/// </summary>
		/// <param name="keyData">The key to examine.</param>
		/// <param name="stripModifier">Bool indicating whether to strip the modifier keys before making the comparison.</param>
		/// <returns>True if the key is a Page End key.</returns>
		internal static bool IsPagingEndKey(Keys keyData, bool stripModifier)
		{
			Keys theKey = Keys.End;
			if (!stripModifier)
			{
				theKey |= Keys.Alt;
			}

			if (stripModifier)
			{
				keyData = AFBaseUserControl.StripModifierKeys(keyData, true);
			}

			return (keyData == theKey);
		}

		/// <summary>
		/// This method detects if the specified key is a page up key.
		/// </summary>
		/// <param name="keyData">The key to examine.</param>
		/// <param name="stripModifier">Bool indicating whether to strip the modifier keys before making the comparison.</param>
		/// <returns>True if the key is a page up key.</returns>
		internal static bool IsPagingPageUpKey(Keys keyData, bool stripModifier)
		{
			Keys theKey = Keys.Prior;
			if (!stripModifier)
			{
				theKey |= Keys.Control;
			}

			if (stripModifier)
			{
				keyData = AFBaseUserControl.StripModifierKeys(keyData, true);
			}

			return (keyData == theKey);
		}

		/// <summary>
		/// This method detects if the specified key is a page down key.
		/// </summary>
		/// <param name="keyData">The key to examine.</param>
		/// <param name="stripModifier">Bool indicating whether to strip the modifier keys before making the comparison.</param>
		/// <returns>True if the key is a page down key.</returns>
		internal static bool IsPagingDownKey(Keys keyData, bool stripModifier)
		{
			Keys theKey = Keys.Next;
			if (!stripModifier)
			{
				theKey |= Keys.Control;
			}

			if (stripModifier)
			{
				keyData = AFBaseUserControl.StripModifierKeys(keyData, true);
			}

			return (keyData == theKey);
		}

		/// <summary>
		/// This method detects if the specified key is valid to field the select a page dialog.
		/// </summary>
		/// <param name="keyData">The key to examine.</param>
		/// <param name="stripModifier">Bool indicating whether to strip the modifier keys before making the comparison.</param>
		/// <returns>True if the key is a page select page dialog key.</returns>
		internal static bool IsPagingSelectPageNumberDialogKey(Keys keyData, bool stripModifier)
		{
			Keys theKey = Keys.Return;
			if (!stripModifier)
			{
				theKey |= Keys.Control;
			}

			if (stripModifier)
			{
				keyData = AFBaseUserControl.StripModifierKeys(keyData, true);
			}

			return (keyData == theKey);
		}

		/// <summary>
		/// This method handles the special keys. If handled, true is returned.
		/// </summary>
		/// <param name="keyData">The key to process.</param>
		/// <returns>True if the key was processed by this override.</returns>
		protected bool ProcessedKey(Keys keyData)
		{
			if (ControlEditing(CellControl))
			{
				return false;
			}

			bool processed = true;

			if (EditingKeys(keyData))
			{
				return true;
			}

			// By default the modifiers are stripped with false, so plain arrow and paging keys are
			// compared without their modifiers.
			Keys keyStrippedData = AFBaseUserControl.StripModifierKeys(keyData, false);

			// With exactly one row highlighted, Alt+Home or Alt+End is stripped again with true,
			// so it reaches the Home and End cases below.
			if (HighlightedCount == 1)
			{
				if (IsPagingHomeKey(keyData, false) || IsPagingEndKey(keyData, false))
				{
					keyStrippedData = AFBaseUserControl.StripModifierKeys(keyData, true);
				}
			}

			switch (keyStrippedData)
			{
				case Keys.Left:
					LastOperationWasCopy = false;
					// Every navigation key commits first. If the commit fails, the cursor stays on
					// the invalid cell and the key is still reported as processed.
					if (CommitChanges())
					{
						// When the attribute value column dropdown has focus, the key is used up
						// after the commit and the grid does not move.
						if (afDropDownAttributeValueColumns.Focused == true)
						{
							return true;
						}
						// Ctrl+Shift+Left opens the current row with false, which discards the
						// edit instead of moving the cell.
						if (ControlOn && ShiftOn)
						{
							CancelTheEdit(false);
							OpenCurrentRow(false);
						}
						else
						{
							MoveCellLeft();
						}
					}
					break;

				case Keys.Right:
					LastOperationWasCopy = false;
					if (CommitChanges())
					{
						if (afDropDownAttributeValueColumns.Focused == true)
						{
							return true;
						}
						if (ControlOn && ShiftOn)
						{
							CancelTheEdit(false);
							OpenCurrentRow(true);
						}
						else
						{
							MoveCellRight();
						}
					}
					break;

				case Keys.Up:
					LastOperationWasCopy = false;
					if (CommitChanges())
					{
						if (afDropDownAttributeValueColumns.Focused == true)
						{
							return true;
						}
						if (ControlOn && ShiftOn)
						{
							CancelTheEdit(false);
							OpenCurrentRow(false);
						}
						else if ((DataTable == null) || ((ShiftOn || (!ControlOn))))
						{
							MoveCellUp();
						}
						else if (DataTable != null)
						{
							MoveDataTableRowUp();
						}
					}
					break;

				case Keys.Down:
					LastOperationWasCopy = false;
					if (CommitChanges())
					{
						if (afDropDownAttributeValueColumns.Focused == true)
						{
							return true;
						}
						if (ControlOn && ShiftOn)
						{
							CancelTheEdit(false);
							OpenCurrentRow(true);
						}
						else if ((DataTable == null) || (ShiftOn || (!ControlOn)))
						{
							MoveCellDown();
						}
						else if (DataTable != null)
						{
							MoveDataTableRowDown();
						}
					}
					break;

				case Keys.Home:
					LastOperationWasCopy = false;
					if (CommitChanges())
					{
						if (afDropDownAttributeValueColumns.Focused == true)
						{
							return true;
						}
						MoveCellHome();
					}
					break;

				case Keys.End:
					LastOperationWasCopy = false;
					if (CommitChanges())
					{
						if (afDropDownAttributeValueColumns.Focused == true)
						{
							return true;
						}
						MoveCellEnd();
					}
					break;

				case Keys.Prior:
					LastOperationWasCopy = false;
					if (CommitChanges())
					{
						if (afDropDownAttributeValueColumns.Focused == true)
						{
							return true;
						}
						PageUp();
					}
					break;

				case Keys.Next:
					LastOperationWasCopy = false;
					if (CommitChanges())
					{
						if (afDropDownAttributeValueColumns.Focused == true)
						{
							return true;
						}
						PageDown();
					}
					break;

				// With no cell control, Escape is not processed so the container can handle it.
				case Keys.Escape:
					if (CellControlPresent)
					{
						CancelTheEdit(false);
					}
					else
					{
						if (afDropDownAttributeValueColumns.Focused == true)
						{
							return true;
						}
						processed = false;
					}
					break;

				case Keys.F2:
					if (CommitChanges())
					{
						if (afDropDownAttributeValueColumns.Focused == true)
						{
							return true;
						}
						UpdateGridControl(CurrentSelection as AFGridViewCell, true, true, true);
					}

					// This runs whether or not the commit succeeded. It opens the description of
					// an annotation in a read-only text viewer.
					if ((AFSelection is AFAnnotation) && (FindColumnIndex(GridViewColumnNameIDs.Description) == CurrentColumnIndex))
					{
						using (TextVisualizerDialog dlg = new TextVisualizerDialog())
						{
							dlg.ReadOnly = true;
							dlg.EditText = CurrentSelection.ToString();
							dlg.ShowDialog(this);
						}
					}
					break;

				case Keys.Insert:
					if (this.CommitChanges())
					{
						if (this.DataTable != null)
						{
							this.InsertDataTableRow();
						}
						else
						{
							if (afDropDownAttributeValueColumns.Focused == true)
							{
								return true;
							}
							processed = false;
						}
					}
					break;

				// Return is processed only for a single selected cell, and then only when the
				// paging dialog handles it.
				case Keys.Return:
					processed = false;
					if (this.CurrentSelection != null && this.HighlightedCount == 1)
					{
						if (this.CommitChanges())
						{
							if (afDropDownAttributeValueColumns.Focused == true)
							{
								return true;
							}
							processed = IsPageKey(AFGridViewPageRow.PagingDialog);
						}
					}
					break;

				default:
					processed = false;
					break;
			}
			return processed;
		}
		#endregion ProcessedKey

		/// <summary>
		/// Gets a value whether the selected page Row reference is valid.
		/// </summary>
		private bool ValidSelectedPageRow
		{
			// Only the value 1 counts as a selected page row. ClearSelectedPageRow stores 0.
			get { return (mSelectedPageRow == 1); }
		}

		/// <summary>
		/// Gets/Sets the value that specifies which page row was selected.
		/// </summary>
		private int SelectedPageRow
		{
			get { return mSelectedPageRow; }
			set
			{
				mSelectedPageRow = value;
				// Setting a valid page row schedules post-processing.
				if (ValidSelectedPageRow)
				{
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Gets/Sets the selected page row's tag.
		/// </summary>
		private object SelectedPageRowTag
		{
			get { return mSelectedPageRowTag; }
			set { mSelectedPageRowTag = value; }
		}

		/// <summary>
		/// Gets/Sets the boolean value to inform internal operation that paging is in effect.
		/// </summary>
		private bool Paging
		{
			get { return mPaging; }
			set { mPaging = value; }
		}

		/// <summary>
		/// Show the page of the specified row.
		/// </summary>
		/// <param name="pageRow">The page row whose page is to be shown.</param>
		/// <param name="activeLink">The active link of the row.</param>
		protected bool ShowPage(AFGridViewPageRow pageRow, string activeLink)
		{
			if (pageRow == null || string.IsNullOrEmpty(activeLink))
			{
				return false;
			}

			try
			{
				var groupRow = pageRow.ParentRow as AFGridViewGroupRow;

				// We are treating this as a paged collection if either the AFSearchBase or the
				// BaseSearchCriteria is defined.
				bool treatAsPagedCollection = pageRow.BaseSearchCriteria != null || pageRow.AFSearchBase != null;

				// Group rows that carry search criteria are rebuilt as a whole page instead of
				// being indexed.
				if (groupRow != null && groupRow.BaseSearchCriteria != null)
				{
					RebuildThePage(groupRow, activeLink);
					return true;
				}
				else if (!TreatAsPagedCollection || this.AFSearchBase == null || !treatAsPagedCollection)
				{
					int startingIndex = pageRow.GetStartingIndex(activeLink);
					if (startingIndex >= 0 && AFList != null)
					{
						// For an event frame search, a starting index past the end of the list
						// means the search returned nothing.
						if (treatAsPagedCollection && AFList.ItemIdentity == AFIdentity.EventFrame && startingIndex >= AFList.Count)
						{
							// check for when the search returned no results
							this.ShowToolTip(Properties.Resources.TT_NoItemsReturnedFromTheSearch);
							return false;
						}

						ShowThePage(pageRow, startingIndex);
						return true;
					}
				}
				else
				{
					int currentIndex = 0;
					// The search object supplies both the page list and its actual starting index.
					IAFList pageList = this.AFSearchBase.UpdatePage(this, activeLink, out currentIndex);

					if (pageList != null)
					{
						// check for when the search returned no results
						if (UpdateNoItemsToolTip(pageRow, pageList))
						{
							return false;
						}

						// check if we are already on the requested page
						if (pageRow.StartingIndex == currentIndex)
						{
							if (!pageRow.PageCountsUpdated)
							{
								return false;
							}
						}

						// update the entire page
						this.UpdatePageRow(pageRow, currentIndex, pageList);
						return true;
					}
				}
			}
			finally
			{
				pageRow = this.FindTopPageRow(-1);
				if (pageRow != null)
				{
					this.LastPageNumber = pageRow.GetPageNumber(pageRow.StartingIndex);
				}
				else
				{
					this.LastPageNumber = -1;
				}
			}

			return false;
		}


		/// <summary>
		/// Returns true, after showing the no-items tooltip, only for an empty event frame list
		/// that has search criteria. The criteria of the search object are preferred over those of
		/// the row.
		/// </summary>
		private bool UpdateNoItemsToolTip(AFGridViewPageRow pageRow, IAFList list)
		{
			// No page row, bail out.
			if (pageRow == null)
			{
				return false;
			}

			if (list != null)
			{
				if (list.ItemIdentity == AFIdentity.EventFrame)
				{
					if (list.Count <= 0)
					{
						AFEventFrameCriteria eventFrameCriteria = null;

						if (this.AFSearchBase != null)
						{
							eventFrameCriteria = this.AFSearchBase.BaseSearchCriteria as AFEventFrameCriteria;
						}

						if (eventFrameCriteria == null)
						{
							eventFrameCriteria = pageRow.BaseSearchCriteria as AFEventFrameCriteria;
						}

						if (eventFrameCriteria == null)
						{
							return false;
						}

						if (eventFrameCriteria != null)
						{
							// The total count of the criteria is copied to the matching root page
							// row so that its header repaints correctly.
							pageRow.TotalItemCount = eventFrameCriteria.TotalCount;
						}

						AFGridViewPageRow rootPageRow = FindMatchingPageRow(pageRow);
						if (rootPageRow != null)
						{
							rootPageRow.StartingIndex = pageRow.StartingIndex;
							rootPageRow.TotalItemCount = pageRow.TotalItemCount;
							InvalidateRow(rootPageRow.RowIndex);
						}

						// If we were able to work out a total item count from the criteria then we can show a tool tip
						// that indicates no items were found
						ShowToolTip(Properties.Resources.TT_NoItemsReturnedFromTheSearch);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Show a tool tip message.
		/// </summary>
		protected void ShowToolTip(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			// save the autopopdelay so we can return it after our message is shown
			int autoPopDelay = toolTip.AutoPopDelay;

			try
			{
				DisplayingMessageTooltip = true;
				string message = text;
				Point mousePoint = PointToClient(Control.MousePosition);
				if (!string.IsNullOrEmpty(message))
				{
					mStartOfToolTip = DateTime.UtcNow;
					// The tooltip is offset from the mouse by kiImageIndexTreeClosed pixels in
					// each direction.
					toolTip.Show(message, this, mousePoint.X + kiImageIndexTreeClosed, mousePoint.Y + kiImageIndexTreeClosed, kMessageToolTipDuration);
				}
			}
			catch (Exception)
			{ }
			finally
			{
				toolTip.AutoPopDelay = autoPopDelay;
			}
		}

		/// <summary>
		/// Update the AFCollectionRow.
		/// </summary>
		/// <param name="pageRow">The page row whose contents are to be shown.</param>
		/// <param name="startingIndex">The starting index of the page row.</param>
		/// <param name="list">The list of the page row.</param>
		private void UpdatePageRow(AFGridViewPageRow pageRow, int startingIndex, IAFList list)
		{
			if (pageRow == null || startingIndex < 0 || list == null)
			{
				return;
			}

			try
			{
				// enter into paging state
				this.Paging = true;

				// set a wait cursor
				this.ForceWaitCursor();

				// set the selected page row
				this.SetSelectedPageRow(pageRow);

				// add the pages rows
				AddStartingIndex(list, startingIndex);

				// set the AFCollection
				this.SetAFCollection(list);
			}
			finally
			{
				// force the control update to occur in the event no selection has changed
				this.UpdateScrollbars = true;

				// restore the forced cursor
				this.RestoreForcedCursor();

				// exit off of paging state
				this.Paging = false;
			}
		}

		/// <summary>
		/// Adds the rows of the specified list starting at the specified index.
		/// </summary>
		/// <param name="list">The list whose rows are added.</param>
		/// <param name="startingIndex">The starting index.</param>
		/// <param name="parentRow">The parent row of the added rows.</param>
		/// <param name="checkParents">Whether to check the parents.</param>
		/// <param name="rebuildTopLevelRows">Whether to rebuild the top level rows.</param>
		protected AFGridViewRow AddRows(IAFList list, int startingIndex, AFGridViewRow parentRow, bool checkParents, bool rebuildTopLevelRows)
		{
			if (!AFValid(list))
			{
				return null;
			}

			AFGridViewRow resultingRow = null;

			// Get the identity of the list
			AFIdentity identity = AFHelper.GetIdentity(list);

			// If the list is a generic collection, work out the identity from its ItemIdentity property.
			if (identity == AFIdentity.NamedCollectionList || identity == AFIdentity.Unknown)
			{
				if (list.ItemIdentity == AFIdentity.EventFrame)
				{
					identity = AFIdentity.EventFrameHierarchy;
				}
				else if (list.ItemIdentity == AFIdentity.Element)
				{
					identity = AFIdentity.ElementHierarchy;
				}
				else if (list.ItemIdentity == AFIdentity.BaseElement)
				{
					identity = AFIdentity.BaseElementHierarchy;
				}
			}

			switch (identity)
			{
				case AFIdentity.BaseElementHierarchy:
					resultingRow = AddBaseElementRows(list, startingIndex, true);
					break;

				case AFIdentity.ElementHierarchy:
					resultingRow = AddElementRows(list, startingIndex, parentRow, false, true);
					break;

				case AFIdentity.EventFrameHierarchy:
					resultingRow = AddEventFrameRows(list, startingIndex, parentRow, false, true);
					break;
			}

			return resultingRow;
		}

		/// <summary>
		/// Clear all selected page rows.
		/// </summary>
		protected void ClearSelectedPageRow()
		{
			this.SelectedPageRowTag = null;
			this.SelectedPageRow = 0;
		}

		/// <summary>
		/// Sets the specified row as the selected page row.
		/// </summary>
		/// <param name="pageRow">The specified row.</param>
		protected void SetSelectedPageRow(AFGridViewPageRow pageRow)
		{
			if (pageRow == null)
			{
				return;
			}

			// Clearing PageCountsUpdated lets ShowThePage skip a repeated request for the same
			// index.
			pageRow.PageCountsUpdated = false;

			this.SelectedPageRowTag = pageRow.Tag;
			this.SelectedPageRow = 1;
		}

		/// <summary>
		/// Rebuild the complete page containing the specified group row.
		/// </summary>
		/// <param name="groupRow">The group row.</param>
		/// <param name="activeLink">The active link.</param>
		protected void RebuildThePage(AFGridViewGroupRow groupRow, string activeLink)
		{
			if (groupRow == null || string.IsNullOrEmpty(activeLink))
			{
				return;
			}

			try
			{
				this.ForceWaitCursor();

				// Only element and event frame searches can rebuild a group. Other types leave the
				// rows untouched.
				AFIdentity identity = OSIsoft.AF.UI.Search.AFBaseSearchCriteria.GetSearchAFIdentity(groupRow.BaseSearchCriteria);
				
				bool addRows = true;
				switch (identity)
				{
					case AFIdentity.Element:
						AddElementRows(groupRow, false, false, activeLink);
						break;
					case AFIdentity.EventFrame:
						AddEventFrameRows(groupRow, false, false, activeLink);
						break;
					default:
						addRows = false;
						break;
				}

				if (addRows)
				{
					// Get the first page row in the group row and set it as selected.
					AFGridViewPageRow pageRow = (groupRow.RowCount > 0) ? groupRow.Rows[0] as AFGridViewPageRow : null;
					if (pageRow != null)
					{
						SetSelectedPageRow(pageRow);
					}

					// Rebuild the top level rows.
					this.RebuildTopLevelRows();
				}
			}
			catch (Exception)
			{ }
			finally
			{
				this.UpdateScrollbars = true;
				this.RestoreForcedCursor();
			}
		}

		/// <summary>
		/// Show a page containing the specified starting point.
		/// </summary>
		/// <param name="pageRow">The page row.</param>
		/// <param name="startingIndex">The starting index.</param>
		protected void ShowThePage(AFGridViewPageRow pageRow, int startingIndex)
		{
			if (pageRow == null)
			{
				return;
			}

			// don't try show the same page while we are in the middle of a UI update
			if (pageRow.StartingIndex == startingIndex)
			{
				if (!pageRow.PageCountsUpdated)
				{
					return;
				}
			}

			try
			{
				// Set a wait cursor
				this.ForceWaitCursor();

				// Set the selected page row
				SetSelectedPageRow(pageRow);

				// Variables to identify the parent list and row
				IAFList parentList = AFList;
				AFGridViewRow parentRow = null;

				// Check if the page row has a parent, and if so rebuild the rows from the parent's list.
				if (pageRow.ParentRow != null)
				{
					// Check if the parent is an element, and rebuild its elements if it is.
					AFElement element = pageRow.ParentRow.Tag as AFElement;
					if (parentRow == null && element != null)
					{
						parentRow = pageRow.ParentRow;
						parentList = element.Elements;
					}

					// Check if the parent is an event frame, and rebuild its event frames if it is.
					AFEventFrame eventFrame = pageRow.ParentRow.Tag as AFEventFrame;
					if (parentRow == null && eventFrame != null)
					{
						parentRow = pageRow.ParentRow;
						parentList = eventFrame.EventFrames;
					}

					// If the parent has not been identified yet because it was not an event frame or element, set it as the page row's parent.
					if (parentRow == null)
					{
						parentRow = pageRow.ParentRow;
						parentList = pageRow.AFList;
					}
				}
				// If the page row has no parent, set the list to the list bound to the grid view.
				else
				{
					parentList = AFList;
				}

				// Rebuild all the rows.
				if (AFValid(parentList))
				{
					AddRows(parentList, startingIndex, parentRow, false, true);
				}
			}
			catch (Exception)
			{ }
			finally
			{
				// force the control update to occur in the event no selection has changed
				this.UpdateScrollbars = true;

				// restore the forced cursor
				this.RestoreForcedCursor();
			}
		}

		#region StartingText
		/// <summary>
		/// Gets/Sets the starting text.
		/// </summary>
		protected string StartingText
		{
			get { return mStartingText; }
			set
			{
				mStartingText = value;
				// Only non-empty starting text schedules post-processing, which applies the typed
				// text to the editor.
				if (!string.IsNullOrEmpty(value))
				{
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Checks the cell control and sets the focus.
		/// </summary>
		protected void SetCellControlFocus()
		{
			if (this.CellControl == null)
			{
				return;
			}

			// A hidden editor is shown and brought to the front before it takes focus.
			if (!this.CellControl.Visible)
			{
				this.CellControl.Visible = true;
				this.CellControl.BringToFront();
			}

			// An editor holding the focus keeps it: focusing it again moves the focus out of its
			// inner box, which validates (commits) the cell and ends the edit.
			if (!this.CellControl.ContainsFocus)
				this.CellControl.Focus();
		}

		/// <summary>
		/// Adds the starting text key to the cell control.
		/// </summary>
		/// <param name="startingCharacter">The starting character of the starting text.</param>
		protected void AddKeyPress(string startingCharacter)
		{
			if (string.IsNullOrEmpty(startingCharacter))
			{
				return;
			}

			if (this.CellControlPresent)
			{
				this.SetCellControlFocus();

				// The text box branch reads afValueCell regardless of which of the two control
				// types matched.
				if ((this.CellControl as AFTextBoxCtrl) != null || (this.CellControl as AFValueCell) != null)
				{
					if (!this.afValueCell.TextReadOnly)
					{
						// The caret goes after the single seeded character so that further typing
						// appends to it.
						afValueCell.Text = startingCharacter.ToString();
						afValueCell.SelectionStart = 1;
						afValueCell.SelectionLength = 0;
						this.PageDirtyFlag = true;
					}
				}
				else if (this.CellControl as AFValueTypedCell != null)
				{
					if (!this.afValueTypedCell.TextReadOnly)
					{
						afValueTypedCell.Text = startingCharacter.ToString();
						afValueTypedCell.SelectionStart = 1;
						afValueTypedCell.SelectionLength = 0;
						this.PageDirtyFlag = true;
					}
				}
				else if (this.CellControl as AFCategoriesCtrl != null)
				{
					// The categories editor has no read-only check, so it always accepts the
					// character.
					afCategories.Text = startingCharacter.ToString();
					afCategories.SelectionStart = 1;
					afCategories.SelectionLength = 0;
					this.PageDirtyFlag = true;
				}
				else if (this.CellControl as AFTextButtonCtrl != null)
				{
					if (!this.afTextButtonCtrl.TextReadOnly)
					{
						afTextButtonCtrl.Text = startingCharacter.ToString();
						afTextButtonCtrl.SelectionStart = 1;
						afTextButtonCtrl.SelectionLength = 0;
						this.PageDirtyFlag = true;
						// Text entered into a text-button cell also re-checks the data reference.
						CheckDataReference();
					}
				}
			}
		}
		#endregion StartingText

		/// <summary>
		/// This property returns the identity of the current list being displayed.
		/// It is the same as the Identity of the AFList if the AFList represents a collection of objects.
		/// Otherwise (if the AFList is for just an AFData object), the identity of the parent AFData object is returned.
		/// </summary>
		protected override AFIdentity AFListIdentity
		{
			get
			{
				AFIdentity identity = base.AFListIdentity;

				// check if we have a blank analysis rule or time rule collection
				if (identity == AFIdentity.NamedCollectionList)
				{
					if (AnalysisRuleParent != null)
					{
						identity = AFIdentity.AnalysisRule;
					}
					else if (TimeRuleParent != null)
					{
						identity = AFIdentity.TimeRule;
					}
				}

				return identity;
			}
		}

		/// <summary>
		/// This method processes the key presses.
		/// It does one special thing, and that is if the keypress can be "converted" into a key that will start an
		/// edit (as defined by the CanStartEditForKey method), then that edit is started.
		/// </summary>
		/// <param name="e">The event args.</param>
		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			bool handled = false;

			// If a table check-out fails or reports an error, the key is swallowed and never
			// reaches the grid.
			if (DoATableCheckOutOrError())
			{
				e.Handled = true;
				return;
			}

			// We allow direct keypresses on the control to be used in the edit, but only if the current selection is some sort
			// of text control type.
			if (!char.IsControl(e.KeyChar.ToString(), 0) && CommitChanges())
			{
				AFGridViewCell theCell = CurrentSelection as AFGridViewCell;
				if (theCell != null)
				{
					if (theCell.GridControlType == GridControlType.Text ||
						theCell.GridControlType == GridControlType.ValueTyped ||
						theCell.GridControlType == GridControlType.CategoriesDialogButton ||
						theCell.GridControlType == GridControlType.TextWithDialogButton)
					{
						// get a control to edit into the cell
						UpdateGridControl(CurrentSelection as AFGridViewCell, true, true, true);
						if ((CellControl as AFTextBoxCtrl) != null || (CellControl as AFValueCell) != null)
						{
							if (!afValueCell.TextReadOnly)
							{
								handled = true;
								mStartingText += e.KeyChar.ToString();

								// The very first key press will also set the PageDirty flag
								// Don't do it for keys that do not start an editing control
								// And don't do it if the control is not editable anyway
								if (this.PageDirtyFlag == false)
								{
									if (DoACheckOut(this))
									{
										this.mbPageDirtyFlag = true;
									}
								}
							}
						}
						else if (CellControl as AFValueTypedCell != null)
						{
							if (!afValueTypedCell.TextReadOnly)
							{
								handled = true;
								mStartingText += e.KeyChar.ToString();

								// The very first key press will also set the PageDirty flag
								// Don't do it for keys that do not start an editing control
								// And don't do it if the control is not editable anyway
								if (this.PageDirtyFlag == false)
								{
									if (DoACheckOut(this))
									{
										this.mbPageDirtyFlag = true;
									}
								}
							}
						}
						else if (CellControl as AFCategoriesCtrl != null)
						{
							handled = true;
							mStartingText += e.KeyChar.ToString();

							// The very first key press will also set the PageDirty flag
							// Don't do it for keys that do not start an editing control
							// And don't do it if the control is not editable anyway
							if (this.PageDirtyFlag == false)
							{
								if (DoACheckOut(this))
								{
									this.mbPageDirtyFlag = true;
								}
							}
						}
						else if (CellControl as AFTextButtonCtrl != null)
						{
							if (!this.afTextButtonCtrl.TextReadOnly)
							{
								handled = true;
								mStartingText += e.KeyChar.ToString();

								// The very first key press will also set the PageDirty flag
								// Don't do it for keys that do not start an editing control
								// And don't do it if the control is not editable anyway
								if (this.PageDirtyFlag == false)
								{
									if (DoACheckOut(this))
									{
										this.mbPageDirtyFlag = true;
									}
								}
							}
						}

						HandleCellControlPresent();
						AddKeyPress(mStartingText);
						// The buffer is cleared after it is replayed, so the next key press starts
						// from empty.
						mStartingText = string.Empty;
					}
				}
			}

			if (handled)
			{
				e.Handled = handled;
			}
			else
			{
				// Keys the grid did not use go to the base handler.
				base.OnKeyPress(e);
			}
		}
		#region IGridViewCellParent Members

		#region IsInputChar

		/// <summary>
		/// This IsInputChar will allow the Menu key charactercode (Alt) to be passed along to the control so that
		/// the onscreen accelerator keys appear in the menus.
		/// </summary>
		/// <param name="charCode">A character to test as an input character.</param>
		/// <returns>true if the character is an input character; otherwise, false.</returns>
		protected override bool IsInputChar(char charCode)
		{
			// Unless Alt is held, every character counts as input, so typing reaches the grid
			// instead of being used as a mnemonic.
			return (!AltOn) ? true : base.IsInputChar(charCode);
		}
		#endregion IsInputChar

		#region CellControl
		/// <summary>
		/// This method sets and gets the reference to the current edit control on the grid.
		/// </summary>
		protected Control CellControl
		{
			get { return mControl; }
			set
			{
				// Clearing the editor allows child changes again before the reference is dropped.
				if (value == null)
				{
					PreventChildChanges(false);
				}

				mControl = value;
				if (value != null)
				{
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Gets the relative screen position of the cell control.
		/// </summary>
		/// <returns>A <see cref="Rectangle"/> that represents the relative screen position of the cell control.</returns>
		internal Rectangle GetCellControlRect()
		{
			// A thread-safe wrapper that returns an empty rectangle when there is no handle or the
			// invoke fails.
			Rectangle rect = Rectangle.Empty;
			try
			{
				if (!this.IsHandleCreated)
				{
					return rect;
				}

				this.Invoke((MethodInvoker)(() => { rect = GetTheCellControlRect(); }));
			}
			catch (Exception)
			{ }

			return rect;
		}

		/// <summary>
		/// Gets the relative screen position of the cell control.
		/// </summary>
		/// <returns>A <see cref="Rectangle"/> that represents the relative screen position of the cell control.</returns>
		protected Rectangle GetTheCellControlRect()
		{
			Rectangle rect = Rectangle.Empty;
			// Hidden or unparented editors return an empty rectangle. The bounds are converted to
			// screen coordinates through the parent.
			if (mControl != null && mControl.Visible && mControl.Parent != null)
			{
				rect = mControl.Parent.RectangleToScreen(new Rectangle(mControl.Left, mControl.Top, mControl.Width, mControl.Height));
			}

			return rect;
		}
		#endregion CellControl

		#region IGridControl
		/// <summary>
		/// This method sets and gets the reference to the current edit control on the grid as a GridControl if it is of that type.
		/// Examples are AFEnumSetCtrl.
		/// </summary>
		protected IGridControl GridControl
		{
			get { return mControl as IGridControl; }
		}
		#endregion IGridControl

		#region CellControlPresent
		/// <summary>
		/// This method returns a value whether or not a cell control is present.
		/// </summary>
		protected bool CellControlPresent
		{
			get { return (CellControl != null); }
		}
		#endregion CellControlPresent

		#region CellControlVisible
		/// <summary>
		/// This method returns or sets whether or not the visibility of the cell control is shown or not.
		/// </summary>
		protected bool CellControlVisible
		{
			get { return (CellControl != null && CellControl.Visible); }
			set
			{
				try
				{
					// The initializing state is held while the visibility changes, so the
					// resulting focus events are treated as setup.
					SaveInitializingState(true);

					if (CellControl != null)
					{
						CellControl.Visible = value;
						IGridControl gc = CellControl as IGridControl;
						if (gc != null)
						{
							gc.SetFocus();
						}
						else
						{
							CellControl.Focus();
						}
					}
				}
				catch (Exception)
				{ }
				finally
				{
					RestoreInitializingState();
				}
			}
		}
		#endregion CellControlVisible

		#region FindMatchingRow
		/// <summary>
		/// Finds a row with a tag matching the one passed in.
		/// It uses the ToString method of both the Row's tag object as well as the string
		/// passed in for comparison.
		/// </summary>
		/// <param name="str">The object's tag that you want to match against.</param>
		/// <param name="rows">The rows that you want to search.</param>
		/// <returns>The AFGridViewRow if found, null otherwise</returns>
		protected AFGridViewRow FindMatchingRow(string str, AFGridViewRows rows)
		{
			return FindMatchingRow(str, rows, 0);
		}
		/// <summary>
		/// Finds a row with a tag matching the one passed in.
		/// This method uses the ToString method of both the Row's tag object as well as the string
		/// passed in for comparison.
		/// </summary>
		/// <param name="str">The object's tag that you want to match against.</param>
		/// <param name="rows">The rows that you want to search.</param>
		/// <param name="startingIndex">The index to start searching at.</param>
		/// <returns>The AFGridViewRow if found, null otherwise.</returns>
		protected AFGridViewRow FindMatchingRow(string str, AFGridViewRows rows, int startingIndex)
		{
			// Matching compares each row tag's ToString case-insensitively under the current
			// culture and returns the first match at or after startingIndex. A negative
			// startingIndex is treated as 0.
			if (string.IsNullOrEmpty(str) || rows == null || rows.Count <= 0)
			{
				return null;
			}

			AFGridViewRow matchingRow = null;
			int count = rows.Count;

			if (startingIndex < 0)
			{
				startingIndex = 0;
			}

			for (int innerIndex = startingIndex; innerIndex < count; ++innerIndex)
			{
				AFGridViewRow testRow = rows[innerIndex];
				if (testRow != null)
				{
					if (testRow.Tag != null)
					{
						if (string.Equals(str, testRow.Tag.ToString(), StringComparison.CurrentCultureIgnoreCase))
						{
							matchingRow = testRow;
							break;
						}
					}
				}
			}

			return matchingRow;
		}

		/// <summary>
		/// Finds a row with a tag matching the one passed in.
		/// </summary>
		/// <param name="str">The object's tag that you want to match against.</param>
		/// <returns>The AFGridViewRow if found, null otherwise</returns>
		protected AFGridViewRow FindMatchingRow(string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return null;
			}

			return FindMatchingRow(str, this.Rows);
		}
		#endregion FindMatchingRow

		#region RedrawExtendedProperties
		/// <summary>
		/// This method redraws the extended properties.
		/// </summary>
		protected void RedrawExtendedProperties()
		{
			// Redraw the extended properties
			if (DisplayingExtendedProperties)
			{
				try
				{
					// The sort order and selection are saved before the redraw and restored in
					// finally, so the user keeps their place.
					RedrawTheContents = false;
					RefreshAll = false;
					SaveSelectedState(true);
					SaveSortInformation();
					DrawExtendedProperties(mExtendedProperties);
				}
				finally
				{
					RestoreSortInformation();
					RestoreSelectedState();
				}
			}
		}
		#endregion RedrawExtendedProperties

		#region RedrawAnnotations
		/// <summary>
		/// This method redraws the annotations.
		/// </summary>
		protected void RedrawAnnotations()
		{
			// Redraw the annotations
			if (DisplayingAnnotations)
			{
				try
				{
					RedrawTheContents = false;
					RefreshAll = false;
					SaveSelectedState(true);
					SaveSortInformation();
					DrawAnnotations(mAnnotations);
				}
				finally
				{
					RestoreSortInformation();
					RestoreSelectedState();
				}
			}
		}
		#endregion RedrawAnnotations
		#endregion IGridViewCellParent Members
	}
}
