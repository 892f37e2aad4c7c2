using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.UI.PropertyPage
{
	public class AFGeneralSystemPage : AFPropertyPage
	{	
		/// <remarks>
		/// Used to store the original width of the textbox so that when the window is wide enough
		/// the program can restore the port width to its original size.
		/// </remarks>
		private int mTxtPortWidth;

		private string mListToolTip;

		/// <remarks>
		/// calculated from the path margins and initial location of the edit
		/// box margin
		/// </remarks>
		private int mRightMargin;

		/// <summary>
		/// Set to true once OnLoad has run.
		/// </summary>
		/// <remarks>
		/// Used to detect when we are actually loaded or just resizing.
		/// </remarks>
		private bool mOnLoadCompleted;

		private bool mUpdateColumnWidth;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.TextBox txtDescription;

		private System.Windows.Forms.TextBox txtName;

		private System.Windows.Forms.Label labelDescription;

		private System.Windows.Forms.Label labelName;

		private System.Windows.Forms.Label labelVersion;

		private System.Windows.Forms.TextBox txtVersion;

		private System.Windows.Forms.Label labelHost;

		private System.Windows.Forms.TextBox txtHost;

		private System.Windows.Forms.Label labelPort;

		private System.Windows.Forms.TextBox txtPort;

		private System.Windows.Forms.Label labelTimeout;

		private System.Windows.Forms.TextBox txtTimeOut;

		private System.Windows.Forms.Label label8;

		private System.Windows.Forms.ToolTip toolTip1;

		private System.Windows.Forms.Label labelAccount;

		private System.Windows.Forms.TextBox txtAccount;

		private System.Windows.Forms.LinkLabel linkExtendedProperties;

		protected AFButton btnDelete;

		protected AFButton btnNew;

		private System.Windows.Forms.ListView listAliases;

		private System.Windows.Forms.ColumnHeader columnHeaderBaseClass;

		private System.Windows.Forms.Label labelAlias;

		private AFButton btnConnect;

		private System.Windows.Forms.Label labelID;

		private System.Windows.Forms.TextBox txtID;

		private System.Windows.Forms.TextBox txtServerTimeZone;

		private AFLabel labelServerTimeZone;

		private System.Windows.Forms.LinkLabel linkConfigureActiveDirectory;

		private AFButton btnRename;

		private System.Windows.Forms.LinkLabel linkSecurity;

		private System.Windows.Forms.Label labelDefaultDataServer;

		private AFComboBox comboDefaultDataServer;

		#region Construction
		public AFGeneralSystemPage()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// The right gap is measured from the designer layout, before any resizing, and every
			// later width calculation keeps it.
			mRightMargin = ClientSize.Width - btnRename.Right;

			// Set up the image lists
			this.btnNew.ImageList = AFImageList.ImageListSmallButton;
			this.btnNew.ImageIndex = (int)AFImageList.SmallButtonIndex.New;
			this.btnDelete.ImageList = AFImageList.ImageListSmallButton;
			this.btnDelete.ImageIndex = (int)AFImageList.SmallButtonIndex.Delete;

			listAliases.ListViewItemSorter = new SimpleSorter();

			HelpFile = "AF.chm";
			HelpTopic = "GUID-623D19BA-36BB-4441-BA84-E85D005A4E43.html";
			ListToolTip = this.toolTip1.GetToolTip(this.listAliases);
			this.toolTip1.SetToolTip(this.labelAlias, ListToolTip);

			// We record the size of the texbox that holds the port number so that
			// the localization routine can restore it to its original size
			// if the window is ever resized out and back to its original size
			this.txtPort.SizeChanged += new EventHandler(txtPort_SizeChanged);
			mTxtPortWidth = this.txtPort.Width;

			Control[] excludedControls = {
				this.labelHost,
				this.txtHost,
				this.labelPort,
				this.txtPort,
				this.labelAccount,
				this.labelTimeout,
				this.txtTimeOut,
				this.label8,
				this.btnConnect
				};
			this.AddExcludedFromLayoutAdjustmentControl(excludedControls);
		}

		private void txtPort_SizeChanged(object sender, EventArgs e)
		{
			// Only growth is recorded, so the stored width is the largest the port box has ever
			// reached.
			if (this.txtPort.Width > this.mTxtPortWidth)
				this.mTxtPortWidth = this.txtPort.Width;

		}

		/// <summary>
		/// Called when the window is being resized
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			// Resizes caused by the page's own layout pass are ignored, so they do not trigger
			// another pass.
			if (Initializing) return;
			this.GeneralWorkRequired = true;
		}

		/// <summary>
		/// Handles changes to the GeneralWorkRequired flag
		/// </summary>
		protected override void DoGeneralWork()
		{
			// always call our base class or else the window
			// won't get centered
			base.DoGeneralWork();

			// With automatic child layout off, no localization pass is requested.
			if (!AutoLayoutChildren)
			{
				return;
			}

			// If we are doing localization, call the localization routines.
			AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// Called when the object is disposing.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (btnNew != null)
				{
					this.btnNew.ImageList = null;
				}

				if (btnDelete != null)
				{
					this.btnDelete.ImageList = null;
				}

				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#endregion Construction

		#region Support Methods
		/// <summary>
		/// Default tooltip of the alias list
		/// </summary>
		protected string ListToolTip
		{
			get
			{
				return mListToolTip;
			}
			set
			{
				mListToolTip = value;
			}
		}

		/// <summary>
		/// Perform localization.  This is done here so that the controls can be properly
		/// initialized first.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Finally let the world know that we're loaded
			mOnLoadCompleted = true;

			// Localize (this will cause a flicker, but can't be helped)
			AdjustControlsForLocalization = true;

			SetLinksEnabled();
		}

		/// <summary>
		/// A method to return the required width of a control, M.
		/// The control is part of a row of contiguous controls with margins.
		/// Required width is: Left margin, M, Right margin.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		private int ControlWidthRequirement(Control control)
		{
			if (control == null)
				return 0;
			// e.g. a control 100 wide with left and right margins of 3 needs 106.
			return control.Width + control.Margin.Left + control.Margin.Right;
		}

		/// <summary>
		/// Move the given control (rc) flush up against the left hand control (lc).
		/// </summary>
		/// <param name="leftControl">left control</param>
		/// <param name="rightControl">control to be moved to the right</param>
		private void AdjustToRight(Control leftControl, Control rightControl)
		{
			if (leftControl == null || rightControl == null)
				return;

			rightControl.Left = leftControl.Right + leftControl.Margin.Left + rightControl.Margin.Right;
		}

		/// <summary>
		/// Sets the width of all controls of the list to the same width as target
		/// </summary>
		/// <param name="target">target control to get base width from</param>
		/// <param name="controls">control list to modified to target width</param>
		private void SetToWidth(Control target, Control[] controls)
		{
			if (target == null)
				return;
			if (controls == null)
				return;

			foreach (Control control in controls)
			{
				if (control == null)
					continue;
				control.Width = target.Width;
			}
		}

		/// <summary>
		/// finds the remaining width from target's right edge given the list of
		/// controls (counting from left to right)
		/// </summary>
		/// <param name="target">target control</param>
		/// <param name="controls">the controls that following on the right side
		/// of the target</param>
		/// <returns></returns>
		private int DetermineRemainingWidth(Control target, Control[] controls)
		{
			if (target == null)
				return 0;
			if (controls == null)
				return 0;

			// The space starts at the target's left edge and excludes its right margin and the
			// page's right gap. Each following control then takes away its width plus margins. The
			// result can be negative on a narrow page.
			int retVal = this.ClientSize.Width - target.Margin.Right - target.Left - mRightMargin;
			foreach (Control control in controls)
			{
				if (control == null)
					continue;
				retVal -= ControlWidthRequirement(control);
			}

			return retVal;
		}

		/// <summary>
		///  adjust all controls for localization reasons 
		/// </summary>
		/// <remarks>
		/// Called from OnLoad and also whenever we change tabs.
		/// </remarks>
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization ();

			if (!AutoLayoutChildren) return;

			// do not do this until onload has been called
			if (!mOnLoadCompleted)
			{
				AdjustControlsForLocalization = true;
				return;
			}

			try
			{
				// Initializing is raised so that size and text events fired by this pass do not
				// queue more layout work or act as user edits.
				this.Initializing = true;
				SuspendLayout();

				// restore the port's size to its original state, in case the window
				// is ever enlarged from its previous enlarged state without the OnLoad
				// check ever being called
				this.txtPort.Width = mTxtPortWidth;

				Control[] targetControls = new Control[]
				{
					this.txtName,
					this.txtDescription,
					this.txtHost,
					this.txtAccount,
					this.txtID,
					this.txtServerTimeZone,
					this.txtVersion,
					this.comboDefaultDataServer,
					this.listAliases,
				};
				AlignRightMost(targetControls);

				Control[] controls = new Control[]
				{
					this.labelPort,
					this.txtPort,
				};
				int portWidth = DetermineRemainingWidth(this.txtHost, controls);

				controls = new Control[]
				{
					this.labelTimeout,
					this.txtTimeOut,
					this.label8
				};
				// The host and account boxes share one width: the smaller of the space left beside
				// the port pair and beside the timeout trio. That keeps both rows inside the right
				// margin.
				int timeoutWidth = DetermineRemainingWidth(this.txtAccount, controls);

				if (timeoutWidth < portWidth)
				{
					portWidth = timeoutWidth;
				}

				this.txtHost.Width = portWidth;
				this.txtID.Width = this.txtDescription.Width;

				AdjustToRight(this.txtHost, this.labelPort);
				AdjustToRight(this.labelPort, this.txtPort);

				AdjustToRight(this.txtAccount, this.labelTimeout);
				AdjustToRight(this.labelTimeout, this.txtTimeOut);
				AdjustToRight(this.txtTimeOut, this.label8);

				// adjust the position of the links below the alias list
				int diff = this.linkConfigureActiveDirectory.Top - this.linkExtendedProperties.Top;
				this.linkExtendedProperties.Left = this.listAliases.Left;
				this.linkExtendedProperties.Top = this.listAliases.Bottom + 2;
				this.linkSecurity.Top = this.linkExtendedProperties.Top;
				this.linkSecurity.Left = this.linkExtendedProperties.Right + this.linkExtendedProperties.Margin.Right + this.linkSecurity.Margin.Left;

				this.linkConfigureActiveDirectory.Left = this.linkExtendedProperties.Left;
				this.linkConfigureActiveDirectory.Top = this.linkExtendedProperties.Top + diff;

				// adjust the length of the user name box to the host box
				this.txtAccount.Width = this.txtHost.Width;

				//---------------------
				// adjust the Timeout/port/second combination for localization
				//---------------------

				// set the labels to the same left position
				this.labelTimeout.Left = this.labelPort.Left;

				// align these two to the same position
				controls = new Control[]
				{
					this.labelPort,
					this.labelTimeout
				};

				// The port and timeout boxes start just after whichever of their two labels is
				// wider, so both boxes line up under one left edge.
				int right = GetFurthestRight(controls);
				this.txtPort.Left = this.txtPort.Margin.Left + right + this.labelPort.Margin.Right;
				this.txtPort.Width = this.txtDescription.Right - this.txtPort.Left;

				this.txtTimeOut.Left = this.txtTimeOut.Margin.Left + right + this.labelPort.Margin.Right;
				this.label8.Left = this.label8.Margin.Left + this.txtTimeOut.Right + this.txtTimeOut.Margin.Right;

				this.txtName.Width = this.btnRename.Left - this.btnRename.Margin.Left - this.txtName.Margin.Right - this.txtName.Left;
				// If a long localized account label overlaps its box, the box shifts right by the
				// overlap and shrinks by the same amount, so its right edge stays put.
				if (this.txtAccount.Left < this.labelAccount.Right)
				{
					int diffs = this.labelAccount.Right - this.txtAccount.Left;
					this.txtAccount.Left += diffs;
					this.txtAccount.Width -= diffs;
				}

				// handle the right side of the name, description, & server timezone boxes now
				if (this.txtDescription.Right > this.Right)
				{
					int diffs = this.txtDescription.Right - this.Right;
					this.txtDescription.Width -= (diffs + this.txtDescription.Margin.Right);
				}

				if (this.txtServerTimeZone.Right > this.Right)
				{
					int diffs = this.txtServerTimeZone.Right - this.Right;
					this.txtServerTimeZone.Width -= (diffs + this.txtServerTimeZone.Margin.Right);
				}

				if (this.txtVersion.Right > this.Right)
				{
					int diffs = this.txtVersion.Right - this.Right;
					this.txtVersion.Width -= (diffs + this.txtVersion.Margin.Right);
				}

				if (this.comboDefaultDataServer.Right > this.Right)
				{
					int diffs = this.comboDefaultDataServer.Right - this.Right;
					this.comboDefaultDataServer.Width -= (diffs + this.comboDefaultDataServer.Margin.Right);
				}

				if (this.listAliases.Right > this.btnNew.Left)
				{
					int diffs = this.listAliases.Right - this.btnNew.Left;
					this.listAliases.Width -= (diffs + this.btnNew.Margin.Left);
				}

				DrawingHelper.AlignLabelToControl(this.labelName, this.txtName);
				DrawingHelper.AlignLabelToControl(this.labelDescription, this.txtDescription);
				DrawingHelper.AlignLabelToControl(this.labelHost, this.txtHost);
				DrawingHelper.AlignLabelToControl(this.labelPort, this.txtPort);
				DrawingHelper.AlignLabelToControl(this.labelAccount, this.txtAccount);
				DrawingHelper.AlignLabelToControl(this.labelTimeout, this.txtTimeOut);
				DrawingHelper.AlignLabelToControl(this.labelID, this.txtID);
				DrawingHelper.AlignLabelToControl(this.labelServerTimeZone, this.txtServerTimeZone);
				DrawingHelper.AlignLabelToControl(this.labelVersion, this.txtVersion);
				DrawingHelper.AlignLabelToControl(this.labelDefaultDataServer, this.comboDefaultDataServer);
				this.labelAlias.Top = this.listAliases.Top + (this.labelDefaultDataServer.Top - this.comboDefaultDataServer.Top);
			}
			catch (System.Exception)
			{
			}
			finally
			{
				ResumeLayout();
				this.Initializing = false;
			}
		}

		/// <summary>
		/// Returns the rightmost edge of the given controls
		/// </summary>
		/// <param name="controls">list of controls to check</param>
		/// <returns></returns>
		private static int GetFurthestRight(Control[] controls)
		{
			if (controls == null)
				return 0;
			// Returns 0 for a null or empty array or when every entry is null.
			int max = 0;
			foreach (Control control in controls)
			{
				if (control == null)
					continue;
				if (control.Right > max)
					max = control.Right;
			}
			return max;
		}

		/// <summary>
		/// Aligns the array of controls to the most right most value for the group
		/// </summary>
		/// <param name="controls">list of controls to check</param>
		private static void AlignRightMost(Control[] controls)
		{
			// All controls move to the largest Left in the group. The array must hold at least one
			// non-null control, or the second loop throws.
			Control rightMost = null;
			// find the right most control if any
			foreach (Control control in controls)
			{
				if (control == null)
					continue;

				if (rightMost == null)
				{
					rightMost = control;
					continue;
				}

				if (control.Left > rightMost.Left)
					rightMost = control;
			}

			// align all the controls
			foreach (Control control in controls)
			{
				if (control == null)
					continue;
				control.Left = rightMost.Left;
			}
		}

		/// <summary>
		///  Calls the base class and, unless updates are immediate,
		///  marks the page as dirty.
		/// </summary>
		/// <param name="sender">The sender object</param>
		protected override void CallTheCheckOut(System.Object sender)
		{
			base.CallTheCheckOut(sender);
			// With immediate updates the base class handles the change itself, so only deferred
			// pages are marked dirty here.
			if (!UpdateImmediately)
				this.PageDirtyFlag = true;
		}

		protected override void ClearFields()
		{
			this.txtName.Text = string.Empty;
			this.txtDescription.Text = string.Empty;
			this.txtHost.Text = string.Empty;
			this.txtPort.Text  = string.Empty;
			this.txtAccount.Text = string.Empty;
			this.txtTimeOut.Text = string.Empty;
			this.txtServerTimeZone.Text = string.Empty;
			this.txtID.Text = string.Empty;
			this.txtVersion.Text = string.Empty;
			// The list tooltip goes back to the add-alias hint, because an empty list has no items
			// to show.
			this.IntializeComboBox(this.comboDefaultDataServer, true);
			this.listAliases.Items.Clear();

			this.toolTip1.SetToolTip(this.listAliases, this.ListToolTip);

			this.btnDelete.Enabled = false;
			this.btnConnect.Enabled = false;
			FieldCleared = true;
		}

		protected override void FillInFields()
		{
			// Re-entry is blocked while the page is already filling or laying out.
			if (Initializing) return;
			try
			{
				SaveInitializingState(true);

				PISystem system = AFObject as PISystem;
				if (system == null)
				{
					this.ClearFields();
					return;
				}

				// Don't fill in the Name field if AFFilter == false AND AFContext == MenuCommand.NewPISystem
				// When would this happen? When we ask the user for
				// the information to create a new PISystem. When we do that, we don't have a name to display,
				// so we display nothing, for now, and we update the name later, once a new object has been created.
				bool fillInGraph = !((this.AFFilter is bool) && ((bool)this.AFFilter == false)) || !((this.AFContext is AFMenu.MenuCommand) && ((AFMenu.MenuCommand)this.AFContext == AFMenu.MenuCommand.NewPISystem));


				if (fillInGraph)
				{
					this.txtName.Text = system.Name;
				}

				this.txtDescription.Text = system.Description;

				if (fillInGraph)
				{
					this.txtID.Text = system.UniqueID;
				}


				AFConnectionInfo info = system.ConnectionInfo;
				// With no connection info, only the name, description and ID are filled. Connect,
				// aliases and the extended-properties link are then left as they were.
				if (info != null)
				{
					// The Description TextBox is only enabled while connected to the system.
					this.txtDescription.Enabled = info.IsConnected;

					if (fillInGraph)
					{
						this.txtHost.Text = info.Host;
					}
					// A host change in code would normally rename via txtHost_TextChanged, but
					// SaveInitializingState(true) above suppresses that while filling.
					this.txtPort.Text = info.Port.ToString(CultureInfo.InvariantCulture);
					this.txtAccount.Text = info.AccountName;
					this.txtTimeOut.Text = info.TimeOut.TotalSeconds.ToString(CultureInfo.CurrentCulture);
					if (info.IsConnected)
					{
						this.txtVersion.Text = string.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							Properties.Resources.FMT_ServerVersion,
							system.ServerVersion,
							system.DatabaseVersion);
						this.txtServerTimeZone.Text = system.ServerTimeZone.ToString();
						// Set clock drift tooltip
						TimeSpan drift = system.ServerTime.UtcTime - DateTime.UtcNow;
						if (drift.TotalSeconds < 1 && drift.TotalSeconds > -1)
						{
							this.toolTip1.SetToolTip(txtServerTimeZone, Properties.Resources.MSG_ServerDriftWithinOneSecond);
						}
						else if (drift.TotalSeconds > 0)
						{
							this.toolTip1.SetToolTip(
								this.txtServerTimeZone,
								string.Format(
									Properties.Resources.MSG_ServerDriftFuture,
									(int)Math.Round(drift.TotalSeconds, MidpointRounding.AwayFromZero)));
						}
						else
						{
							this.toolTip1.SetToolTip(
								this.txtServerTimeZone,
								string.Format(
									Properties.Resources.MSG_ServerDriftPast,
									(int)Math.Round(Math.Abs(drift.TotalSeconds), MidpointRounding.AwayFromZero)));
						}

						this.comboDefaultDataServer.Items.Clear();
						this.comboDefaultDataServer.Enabled = true;
						this.comboDefaultDataServer.Items.Add(Properties.Resources.LABEL_InheritLocalDefaultEntry);

						foreach (PI.PIServer piServer in new PI.PIServers())
						{
							this.comboDefaultDataServer.Items.Add(piServer);
						}
						// The stored default server name is matched exactly against the combo
						// text. If there is no name or no match, the inherit-local-default entry
						// is selected instead. If that is not found either, the selection is left
						// unchanged.
						int selection = -1;
						if (!string.IsNullOrEmpty(system.DefaultPIServerName))
						{
							selection = this.comboDefaultDataServer.FindStringExact(system.DefaultPIServerName);
						}

						if (selection < 0)
						{
							selection = this.comboDefaultDataServer.FindStringExact(Properties.Resources.LABEL_InheritLocalDefaultEntry);
						}

						if (selection >= 0)
						{
							this.comboDefaultDataServer.SelectedIndex = selection;
						}
					}
					else
					{
						this.toolTip1.SetToolTip(txtServerTimeZone, string.Empty);
						this.comboDefaultDataServer.Enabled = false;
					}
					// Connect is offered only while disconnected and with a non-empty host, which
					// is the same rule txtHost_TextChanged applies.
					this.btnConnect.Enabled = (!system.ConnectionInfo.IsConnected) && (!String.IsNullOrEmpty(this.txtHost.Text));

					AddAliasNames();

					this.SetExtendedProperties(system);
				}
			}
			catch (System.Exception)
			{
			}
			finally
			{
				// Read-only state and the delete button are refreshed even when filling fails
				// partway.
				ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);
				RestoreInitializingState();

				this.btnDelete.Enabled = !IsSecurityReadOnly && (listAliases.SelectedIndices.Count > 0);
				FieldCleared = true;
			}
		}

		/// <summary>
		/// Assign the text to the LinkLabel for the number of extended properties of the PISystem.
		/// </summary>
		/// <param name="system">The PISystem that was just loaded or null if one does not exist.</param>
		/// <remarks>
		/// <para>If there is a failure, the link is unmodified.</para>
		/// </remarks>
		private void SetExtendedProperties(PISystem system)
		{
			// The extended-property count is only read while connected. On failure the link text
			// stays as it was.
			if (system == null || !system.ConnectionInfo.IsConnected)
			{
				return;
			}
			try
			{
				this.linkExtendedProperties.Text = string.Format(
					Properties.Resources.LABEL_ExtendedProperties,
					system.ExtendedProperties.Count);
				this.GeneralWorkRequired = true;
			}
			catch(System.Exception)
			{ }
		}

		protected void AddAliasNames()
		{
			if (this.PISystem != null)
			{
				this.listAliases.Items.Clear();
				foreach (string alias in this.PISystem.AliasNames)
				{
					this.listAliases.Items.Add(alias);
				}

				// Sort list
				this.listAliases.Sort();

				// If we have one or more aliases then show the aliases in the tooltip
				// otherwise revert the tooltip to the hint to the user that they can
				// add an alias.
				if (this.listAliases.Items.Count > 0)
				{
					this.toolTip1.SetToolTip(this.listAliases, string.Empty);
					this.listAliases.ShowItemToolTips = true;
				}
				else
				{
					this.listAliases.ShowItemToolTips = false;
					this.toolTip1.SetToolTip(this.listAliases, this.ListToolTip);
				}
			}
		}

		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			base.ReadOnlyUpdated (bReadOnly);

			SetLinksEnabled();

			// txtName is always read-only to prevent from renaming PI System.
			this.txtName.ReadOnly = true;

			// check for collective before connect
			bool bCollective = AFHelper.IsCollective(this.PISystem);
			// False when there is no PISystem or it has no connection info.
			bool bConnected = this.IsConnected;

			this.txtDescription.ReadOnly = bReadOnly;

			// Collective connection fields are never editable. While disconnected they are always
			// editable, whatever the read-only state, so the user can fix the address and connect.
			if (bCollective)
			{
				this.txtHost.ReadOnly = true;
				this.txtPort.ReadOnly = true;
				this.txtAccount.ReadOnly = true;
				this.txtTimeOut.ReadOnly = true;
			}
			else if (!bConnected)
			{
				this.txtHost.ReadOnly = false;
				this.txtPort.ReadOnly = false;
				this.txtAccount.ReadOnly = false;
				this.txtTimeOut.ReadOnly = false;
				this.listAliases.Enabled = true;
			}
			else
			{
				bool securityReadOnly = false;

				this.txtHost.ReadOnly = bReadOnly;
				this.txtPort.ReadOnly = bReadOnly || securityReadOnly;
				this.txtAccount.ReadOnly = bReadOnly || securityReadOnly;
				this.txtTimeOut.ReadOnly = bReadOnly;
			}

			this.btnRename.Enabled = ((!bReadOnly) && bConnected);
			// Aliases can still be added while disconnected, even on a read-only page.
			this.btnNew.Enabled = !bReadOnly || !bConnected;
			this.btnDelete.Enabled = this.btnNew.Enabled && (listAliases.SelectedIndices.Count > 0);
		}

		private void SetLinksEnabled()
		{
			if (this.PISystem != null && this.PISystem.ConnectionInfo.IsConnected)
			{
				this.linkSecurity.Enabled = true;
				this.linkConfigureActiveDirectory.Enabled = true;
				this.linkExtendedProperties.Enabled = true;
			}
			else
			{
				this.linkSecurity.Enabled = false;
				this.linkConfigureActiveDirectory.Enabled = false;
				this.linkExtendedProperties.Enabled = false;
			}
		}

		/// <summary>
		/// Read-only text boxes other than the name box never count as changed.
		/// </summary>
		/// <param name="text">The text that has new value of the text box</param>
		/// <param name="textBox">TextBox control that the Changed() methods compares.</param>
		/// <returns></returns>
		protected override bool Changed(string text, TextBox textBox)
		{
			// The name box is always compared even though it is read-only, so a name set through
			// Rename is still saved. Any other read-only box never reports a change.
			return textBox == this.txtName || (textBox != null && !textBox.ReadOnly) ? base.Changed(text, textBox) : false;
		}

		public override bool Save()
		{
			// A page with no changes skips validation and writing entirely.
			if (!IsDirty)
				return base.Save();

			try
			{
				SaveInitializingState(true);

				if (!Validate(true))
				{
					return false;
				}

				PISystem system = PISystem;

				if (AFValid(system))
				{
					// mSetFocusControl tracks the field being saved, so that if a setter throws,
					// ResetControlFocus can return focus to that field. It is cleared once every
					// field has been written.
					mSetFocusControl = txtName;

					if (Changed(system.Name, txtName))
					{
						system.Name = txtName.Text;
						AFOperations.SetLastOperationToNow();
					}
					mSetFocusControl = txtDescription;

					AFConnectionInfo info = system.ConnectionInfo;
					if ( info.IsConnected && Changed(system.Description, txtDescription) )
					{
						system.Description = txtDescription.Text;
					}

					bool disconnect = false;

					mSetFocusControl = txtHost;

					if (Changed(info.Host, txtHost))
					{
						// Changing any connection field disconnects at most once, because the
						// disconnect flag stops the later checks. The system reconnects at the end
						// of Save only if it was disconnected here, so the new host, port, account
						// and timeout are used together.
						if (!disconnect && info.IsConnected)
						{
							disconnect = true;
							system.Disconnect();
						}

						info.Host = txtHost.Text;
					}
					mSetFocusControl = txtPort;

					if (Changed(info.Port.ToString(CultureInfo.InvariantCulture), txtPort))
					{
						if (!disconnect && info.IsConnected)
						{
							disconnect = true;
							system.Disconnect();
						}

						// Port text is parsed with the invariant culture, the same culture used to
						// format it in FillInFields. A non-numeric or out-of-range value throws,
						// and the exception is rethrown to the caller.
						info.Port = Convert.ToInt32(txtPort.Text, CultureInfo.InvariantCulture);
					}

					mSetFocusControl = txtAccount;

					if (Changed(info.AccountName, txtAccount))
					{
						if (!disconnect && info.IsConnected)
						{
							disconnect = true;
							system.Disconnect();
						}

						info.AccountName = txtAccount.Text;
					}

					mSetFocusControl = txtTimeOut;

					if (Changed(info.TimeOut.TotalSeconds.ToString(CultureInfo.CurrentCulture), txtTimeOut))
					{
						if (!disconnect && info.IsConnected)
						{
							disconnect = true;
							system.Disconnect();
						}

						// No checks need be performed here as the lower lays do the checks and
						// the upper layers check for bounding of the timeout between
						// 1 second and 60000 seconds.
						info.TimeOut = new TimeSpan((long)(Convert.ToDouble(txtTimeOut.Text, CultureInfo.CurrentCulture) * TimeSpan.TicksPerSecond));
		 			}

					// The default data server can only be written while connected, because the
					// combo is only filled and enabled in that state.
					if (info.IsConnected)
					{
						mSetFocusControl = comboDefaultDataServer;
						// The inherit entry is a string, not a PIServer, so choosing it clears
						// DefaultPIServerName to null.
						PI.PIServer defaultDS = this.comboDefaultDataServer.AFSelection as PI.PIServer;
						if (defaultDS != null)
						{
							// The name is only written when it differs, ignoring case under the
							// current culture.
							if (!string.Equals(system.DefaultPIServerName, defaultDS.Name, StringComparison.CurrentCultureIgnoreCase))
							{
								system.DefaultPIServerName = defaultDS.Name;
							}
						}
						else
						{
							system.DefaultPIServerName = null;
						}
					}
					mSetFocusControl = null;					// done successfully, no one gets it

					if( disconnect )
						AFOperations.Connect(this, system, true);
				}
			}
			catch( System.Exception )
			{
				throw;
			}
			finally
			{
				ResetControlFocus();
				RestoreInitializingState();
			}

			return base.Save();
		}
		#endregion Protected Methods

        #region Properties
        /// <summary>
        /// Override to make sure the property is hidden from the designer
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false), Bindable(false)]
        public override object AFObject
        {
			get
			{
				return mAFObject;
			}
			set
			{
				// Anything that is not a PISystem is ignored, so the current object is kept.
				PISystem system = value as PISystem;
				if( system != null )
				{
					this.PISystem = system;
				}
			}
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false), Bindable(false)]
        public PISystem PISystem
        {
            get
            {
                return this.AFObject as PISystem ;
            }
            // Events are detached from the old object before the swap and attached to the new one
            // after filling. IgnoreBaseUpdateLoad keeps the base class from loading the page a
            // second time.
            set
            {
				RemoveAllAFEvents();
				IgnoreBaseUpdateLoad = true;

				base.AFObject = value;

				FillInFields();
				AddObjectEvent(mAFObject);
				IgnoreBaseUpdateLoad = false;
			}
        }

        private bool IsConnected
        {
            get
            {
				PISystem system = PISystem;
				if (system == null)
				{
					return false;
				}

				// Returns false when there is no system or it has no connection info.
				return system.ConnectionInfo != null && system.ConnectionInfo.IsConnected;
			}
        }
        #endregion Properties

		#region Helpers
		/// <summary>
		/// Remove square brackets from hostname
		/// </summary>
		/// <param name="name">Host</param>
		/// <returns>Host without square brackets</returns>
		internal static string StripSquareBrackets(string name)
		{
			// Remove http or https from the beginning
			if (name.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
				name = name.Substring("http://".Length);
			else if (name.StartsWith("http:", StringComparison.OrdinalIgnoreCase))
				name = name.Substring("http:".Length);
			else if (name.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				name = name.Substring("https://".Length);
			else if (name.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
				name = name.Substring("https:".Length);

			if (string.IsNullOrEmpty(name))
				return name;

			string szName = name.Trim();
			if (string.IsNullOrEmpty(szName))
				return name;

			if (szName.Length < 2)
				return name;

			if (szName[0] != '[' || szName[szName.Length - 1] != ']')
				return name;

			// Only a trimmed value that both starts with '[' and ends with ']' is unwrapped, e.g.
			// " [fe80::1] " gives "fe80::1". Anything else comes back untrimmed, after any http or
			// https prefix has been removed.
			return szName.Substring(1, szName.Length - 2);
		}

		#endregion // Helpers

		#region Event Handlers

		/// <param name="sender">The sender object</param>
		/// <param name="e">event argument</param>
		private void txtHost_TextChanged(object sender, EventArgs e)
		{
			if (Initializing) return;

			if (!IsConnected)
			{
				// While disconnected, the name follows the host as it is typed, minus the scheme
				// and any enclosing brackets.
				this.txtName.Text = AFGeneralSystemPage.StripSquareBrackets(this.txtHost.Text);
			}

			this.btnConnect.Enabled = (!this.IsConnected) && (!String.IsNullOrEmpty(this.txtHost.Text));
		}

		private void linkExtendedProperties_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.PISystem != null)
			{
				AFOperations.EditExtendedProperties(this, this.PISystem, this.ReadOnlyState);
			}
		}

		/// <param name="sender">The sender object.</param>
		/// <param name="e">event argument</param>
		private void listAliases_SelectedIndexChanged(object sender, EventArgs e)
		{
			// btnDelete depends on the selection
			this.btnDelete.Enabled = !IsSecurityReadOnly && (listAliases.SelectedIndices.Count > 0);
		}

		private void btnNew_Click(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);

				using (GetNameDialog getNameDialog = new GetNameDialog())
				{
					getNameDialog.HelpTopic = "GUID-AFE47E16-7FDD-4731-B8B3-889060729693.html";
					getNameDialog.Text = Properties.Resources.TITLE_NewAlias;

					// Display the dialog and check return value
					if (getNameDialog.ShowDialog(this) == DialogResult.OK)
					{
						string name = getNameDialog.NewName;
						// A cancelled dialog or an empty name adds nothing. The list is rebuilt
						// from the system so that it stays sorted.
						if (!String.IsNullOrEmpty(name))
						{
							this.PISystem.AliasNames.Add(name);
							AddAliasNames();
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				this.DisplayErrorMessage(null, ex);
			}
			finally
			{
				RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
		}

		/// <param name="sender">The sender object.</param>
		/// <param name="e">event argument</param>
		private void btnDelete_Click(object sender, EventArgs e)
		{
			if (this.PISystem == null)
				return;

			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);

				// One selected item gets a named confirmation, and several get a counted one.
				if (this.listAliases.SelectedItems.Count == 1)
				{
					ListViewItem lvItem = this.listAliases.SelectedItems[0];
					if (lvItem != null)
					{
						string name = lvItem.Text;
						if (name != null)
						{
							StringBuilder message = new StringBuilder();
							message.AppendFormat(Properties.Resources.Q_DeleteAlias, name, this.PISystem.Name);
							DialogResult deleteConfirm;
							using (AFMessageBox messageBox = new AFMessageBox())
							{
								messageBox.ShowHelp = false;
								messageBox.Message = message.ToString();
								messageBox.Text = Properties.Resources.TITLE_Delete;
								messageBox.SetStandardIcon(MessageBoxIcon.Question);
								messageBox.YesNo = true;
								messageBox.HelpButton = false;
								deleteConfirm = messageBox.ShowDialog(this);
							}
							if (deleteConfirm == DialogResult.Yes)
							{
								this.PISystem.AliasNames.Remove(name);
								AddAliasNames();		// sorts
							}
						}
					}
				}
				else if (listAliases.SelectedItems.Count > 0)
				{
					StringBuilder message = new StringBuilder();
					message.AppendFormat(Properties.Resources.Q_DeleteAliases,
								this.listAliases.SelectedItems.Count,
								this.PISystem.Name);
					DialogResult deleteConfirm;
					using (AFMessageBox messageBox = new AFMessageBox())
					{
						messageBox.ShowHelp = false;
						messageBox.Message = message.ToString();
						messageBox.Text = Properties.Resources.TITLE_Delete;
						messageBox.SetStandardIcon(MessageBoxIcon.Question);
						messageBox.YesNo = true;
						messageBox.HelpButton = false;
						deleteConfirm = messageBox.ShowDialog(this);
					}
					if (deleteConfirm == DialogResult.Yes)
					{
						bool continueOnAllErrors = false;
						// The selection is copied first because AddAliasNames and Remove change
						// the list during the loop.
						System.Collections.ArrayList aliasItems = new System.Collections.ArrayList(this.listAliases.SelectedItems);
						string context = string.Empty;
						for (int i = 0; i < aliasItems.Count; ++i)
						{
							try
							{
								ListViewItem item = aliasItems[i] as ListViewItem;
								if (item == null)
									continue;
								
								string value = item.Text;
								if (value != null)
								{
									this.PISystem.AliasNames.Remove(value);
								}
							}
							catch (Exception ex)
							{
								// Each failed removal asks whether to go on. Answering continue
								// for all stops any further prompts.
								if (!continueOnAllErrors && !ContinueErrorMessage(null, context, ex, ref continueOnAllErrors))
									break;
							}
						}
						AddAliasNames();
					}
				}
			}
			catch (System.Exception ex)
			{
				this.DisplayErrorMessage(null, ex);
			}
			finally
			{
				RestoreInitializingState();
				this.btnDelete.Enabled = !IsSecurityReadOnly && (listAliases.SelectedIndices.Count > 0);
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Inform the parent AFUserControl that we need to refresh our contents.
		/// </summary>
		private void ReloadAFSetObject()
		{
			try
			{
				AFViewControl afViewControl = FindParent(typeof(AFViewControl)) as AFViewControl;
				if (afViewControl != null)
				{
					afViewControl.ReloadAFSetObject();
				}
			}
			catch (Exception) { }
		}

		/// <param name="sender">The sender object.</param>
		/// <param name="e">event argument</param>
		private void btnConnect_Click(object sender, EventArgs e)
		{
			if (this.PISystem == null)
				return;

			try
			{
				this.Cursor = Cursors.WaitCursor;

				if (!this.IsConnected)
				{
					if (this.PageDirtyFlag)
					{
						// A new system being created is saved without asking. Declining the prompt
						// cancels the connect.
						if (!object.Equals(this.AFContext, AFMenu.MenuCommand.NewPISystem))
						{
							DialogResult result = MessageBox.Show(this, Properties.Resources.Q_BeforeConnectingSave, this.PISystem.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
							if (result != DialogResult.Yes)
							{
								return;
							}
						}
						this.Save();
					}
					AFOperations.Connect(this, this.PISystem, true);
					// The parent view reloads after connecting, so the pages pick up server-side
					// details.
					ReloadAFSetObject();
				}
			}
			catch (Exception ex)
			{
				this.DisplayErrorMessage(ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			SetLinksEnabled();
		}

		protected bool UpdateColumnWidth
		{
			get
			{
				return mUpdateColumnWidth;
			}
			set
			{
				mUpdateColumnWidth = value;
				if(value)
				{
					SetPostProcessEvent();
				}

			}
		}

		protected override void HandlePostProcessEvent ()
		{
			base.HandlePostProcessEvent ();

			if (UpdateColumnWidth)
			{
				// The flag is cleared first, because setting it true queues another post-process
				// event.
				UpdateColumnWidth = false;

				// set the width of the column to the width of the list view, less a small margin
				if(listAliases.Columns.Count > 0)
				{
					// The single header-less column fills the list, less 2 pixels so no horizontal
					// scroll bar appears.
					listAliases.Columns[0].Width = listAliases.ClientSize.Width - 2;
				}
			}
		}

		/// <param name="sender">The sender object</param>
		/// <param name="e">event argument</param>
		private void listAliases_ClientSizeChanged(object sender, System.EventArgs e)
		{
			this.UpdateColumnWidth = true;
		}

		/// <param name="sender">The sender object.</param>
		/// <param name="e">event argument</param>
		private void linkConfigureActiveDirectory_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ActiveDirectoryDialog activeDirectoryDialog = null;

			try
			{
				bool isConnecting = false;
				if (!this.IsConnected)
				{
					if (this.PageDirtyFlag)
					{
						DialogResult result = MessageBox.Show(this, Properties.Resources.Q_BeforeActiveDirectorySave, this.PISystem.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (result != DialogResult.Yes)
						{
							return;
						}

						this.Save();
					}

					// The dialog may connect by itself. The parent view is reloaded only when this
					// page was disconnected before the dialog and is connected after it.
					isConnecting = true;
				}

				activeDirectoryDialog = new ActiveDirectoryDialog(this.PISystem);
				activeDirectoryDialog.IsSecurityReadOnly = this.PISystem == null || this.IsSecurityReadOnly || this.ReadOnly || AFHelper.IsSecurityReadOnly(this.PISystem);

				activeDirectoryDialog.ShowDialog();

				if (isConnecting && this.IsConnected)
				{
					ReloadAFSetObject();
				}
			}
			catch (Exception ex)
			{
				this.DisplayErrorMessage(ex);
			}
			finally
			{
				if (activeDirectoryDialog != null)
				{
					activeDirectoryDialog.Dispose();
				}
			}
		}

		/// <param name="sender">The sender object.</param>
		/// <param name="e">event argument</param>
		private void linkSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AFOperations.EditSecurity(this, this.AFObject, this.ReadOnlyState);
		}

		/// <param name="sender">The sender object.</param>
		/// <param name="e">event argument</param>
		private void btnRename_Click(object sender, EventArgs e)
		{
			// Get the new name from the user
			GetNameDialog getNameDialog = null;

			try
			{
				Cursor = Cursors.WaitCursor;

				getNameDialog = new GetNameDialog();

				getNameDialog.NewName = this.txtName.Text;
				getNameDialog.Text = Properties.Resources.TITLE_NewAFServerName;
				getNameDialog.HelpTopic = "GUID-B18966DE-7D01-4FE4-92E5-1E3F174B5D5D.html";

				// Display the dialog and check return value
				if (getNameDialog.ShowDialog(this) == DialogResult.OK)
				{
					string newName = getNameDialog.NewName;
					// The rename only updates the text box. The new name is written to the system
					// on Save.
					if ( !string.IsNullOrEmpty(newName) && !string.Equals( this.txtName.Text, newName, StringComparison.CurrentCulture ) )
					{
						this.txtName.Text = newName;
					}
				}
			}
			catch (Exception ex)
			{
				this.DisplayErrorMessage(null, ex);
			}
			finally
			{
				if (getNameDialog != null)
				{
					getNameDialog.Dispose();
					getNameDialog = null;
				}
				Cursor = Cursors.Default;
			}
		}
		#endregion // Event Handlers

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralSystemPage));
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.txtVersion = new System.Windows.Forms.TextBox();
			this.labelHost = new System.Windows.Forms.Label();
			this.txtHost = new System.Windows.Forms.TextBox();
			this.labelPort = new System.Windows.Forms.Label();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.labelTimeout = new System.Windows.Forms.Label();
			this.txtTimeOut = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.txtAccount = new System.Windows.Forms.TextBox();
			this.btnDelete = new AFButton();
			this.btnNew = new AFButton();
			this.listAliases = new System.Windows.Forms.ListView();
			this.columnHeaderBaseClass = new System.Windows.Forms.ColumnHeader();
			this.btnConnect = new AFButton();
			this.txtID = new System.Windows.Forms.TextBox();
			this.linkConfigureActiveDirectory = new System.Windows.Forms.LinkLabel();
			this.btnRename = new AFButton();
			this.labelAccount = new System.Windows.Forms.Label();
			this.linkExtendedProperties = new System.Windows.Forms.LinkLabel();
			this.labelAlias = new System.Windows.Forms.Label();
			this.labelID = new System.Windows.Forms.Label();
			this.txtServerTimeZone = new System.Windows.Forms.TextBox();
			this.labelServerTimeZone = new OSIsoft.AF.UI.AFLabel();
			this.linkSecurity = new System.Windows.Forms.LinkLabel();
			this.labelDefaultDataServer = new System.Windows.Forms.Label();
			this.comboDefaultDataServer = new OSIsoft.AF.UI.AFComboBox();
			this.SuspendLayout();
			// 
			// txtDescription
			// 
			resources.ApplyResources(this.txtDescription, "txtDescription");
			this.txtDescription.Name = "txtDescription";
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			this.txtName.ReadOnly = true;
			this.toolTip1.SetToolTip(this.txtName, resources.GetString("txtName.ToolTip"));
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			// 
			// labelName
			// 
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			// 
			// labelVersion
			// 
			resources.ApplyResources(this.labelVersion, "labelVersion");
			this.labelVersion.Name = "labelVersion";
			// 
			// txtVersion
			// 
			resources.ApplyResources(this.txtVersion, "txtVersion");
			this.txtVersion.Name = "txtVersion";
			this.txtVersion.ReadOnly = true;
			this.toolTip1.SetToolTip(this.txtVersion, resources.GetString("txtVersion.ToolTip"));
			// 
			// labelHost
			// 
			resources.ApplyResources(this.labelHost, "labelHost");
			this.labelHost.Name = "labelHost";
			// 
			// txtHost
			// 
			resources.ApplyResources(this.txtHost, "txtHost");
			this.txtHost.Name = "txtHost";
			this.toolTip1.SetToolTip(this.txtHost, resources.GetString("txtHost.ToolTip"));
			this.txtHost.TextChanged += new System.EventHandler(this.txtHost_TextChanged);
			// 
			// labelPort
			// 
			resources.ApplyResources(this.labelPort, "labelPort");
			this.labelPort.Name = "labelPort";
			// 
			// txtPort
			// 
			resources.ApplyResources(this.txtPort, "txtPort");
			this.txtPort.Name = "txtPort";
			this.toolTip1.SetToolTip(this.txtPort, resources.GetString("txtPort.ToolTip"));
			// 
			// labelTimeout
			// 
			resources.ApplyResources(this.labelTimeout, "labelTimeout");
			this.labelTimeout.Name = "labelTimeout";
			// 
			// txtTimeOut
			// 
			resources.ApplyResources(this.txtTimeOut, "txtTimeOut");
			this.txtTimeOut.Name = "txtTimeOut";
			this.toolTip1.SetToolTip(this.txtTimeOut, resources.GetString("txtTimeOut.ToolTip"));
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 10000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			// 
			// txtAccount
			// 
			resources.ApplyResources(this.txtAccount, "txtAccount");
			this.txtAccount.Name = "txtAccount";
			this.toolTip1.SetToolTip(this.txtAccount, resources.GetString("txtAccount.ToolTip"));
			// 
			// btnDelete
			// 
			resources.ApplyResources(this.btnDelete, "btnDelete");
			this.btnDelete.Name = "btnDelete";
			this.toolTip1.SetToolTip(this.btnDelete, resources.GetString("btnDelete.ToolTip"));
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnNew
			// 
			resources.ApplyResources(this.btnNew, "btnNew");
			this.btnNew.Name = "btnNew";
			this.toolTip1.SetToolTip(this.btnNew, resources.GetString("btnNew.ToolTip"));
			this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
			// 
			// listAliases
			// 
			resources.ApplyResources(this.listAliases, "listAliases");
			this.listAliases.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderBaseClass});
			this.listAliases.FullRowSelect = true;
			this.listAliases.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listAliases.Name = "listAliases";
			this.listAliases.ShowItemToolTips = true;
			this.toolTip1.SetToolTip(this.listAliases, resources.GetString("listAliases.ToolTip"));
			this.listAliases.UseCompatibleStateImageBehavior = false;
			this.listAliases.View = System.Windows.Forms.View.Details;
			this.listAliases.SelectedIndexChanged += new System.EventHandler(this.listAliases_SelectedIndexChanged);
			this.listAliases.ClientSizeChanged += new System.EventHandler(this.listAliases_ClientSizeChanged);
			// 
			// columnHeaderBaseClass
			// 
			resources.ApplyResources(this.columnHeaderBaseClass, "columnHeaderBaseClass");
			// 
			// btnConnect
			// 
			resources.ApplyResources(this.btnConnect, "btnConnect");
			this.btnConnect.Name = "btnConnect";
			this.toolTip1.SetToolTip(this.btnConnect, resources.GetString("btnConnect.ToolTip"));
			this.btnConnect.UseVisualStyleBackColor = true;
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// txtID
			// 
			resources.ApplyResources(this.txtID, "txtID");
			this.txtID.Name = "txtID";
			this.txtID.ReadOnly = true;
			this.toolTip1.SetToolTip(this.txtID, resources.GetString("txtID.ToolTip"));
			// 
			// linkConfigureActiveDirectory
			// 
			resources.ApplyResources(this.linkConfigureActiveDirectory, "linkConfigureActiveDirectory");
			this.linkConfigureActiveDirectory.Name = "linkConfigureActiveDirectory";
			this.linkConfigureActiveDirectory.TabStop = true;
			this.toolTip1.SetToolTip(this.linkConfigureActiveDirectory, resources.GetString("linkConfigureActiveDirectory.ToolTip"));
			this.linkConfigureActiveDirectory.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkConfigureActiveDirectory_LinkClicked);
			// 
			// btnRename
			// 
			resources.ApplyResources(this.btnRename, "btnRename");
			this.btnRename.Name = "btnRename";
			this.toolTip1.SetToolTip(this.btnRename, resources.GetString("btnRename.ToolTip"));
			this.btnRename.UseVisualStyleBackColor = true;
			this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
			// 
			// labelAccount
			// 
			resources.ApplyResources(this.labelAccount, "labelAccount");
			this.labelAccount.Name = "labelAccount";
			// 
			// linkExtendedProperties
			// 
			resources.ApplyResources(this.linkExtendedProperties, "linkExtendedProperties");
			this.linkExtendedProperties.Name = "linkExtendedProperties";
			this.linkExtendedProperties.TabStop = true;
			this.linkExtendedProperties.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkExtendedProperties_LinkClicked);
			// 
			// labelAlias
			// 
			resources.ApplyResources(this.labelAlias, "labelAlias");
			this.labelAlias.Name = "labelAlias";
			// 
			// labelID
			// 
			resources.ApplyResources(this.labelID, "labelID");
			this.labelID.Name = "labelID";
			// 
			// txtServerTimeZone
			// 
			resources.ApplyResources(this.txtServerTimeZone, "txtServerTimeZone");
			this.txtServerTimeZone.Name = "txtServerTimeZone";
			this.txtServerTimeZone.ReadOnly = true;
			// 
			// labelServerTimeZone
			// 
			resources.ApplyResources(this.labelServerTimeZone, "labelServerTimeZone");
			this.labelServerTimeZone.BackColor = System.Drawing.Color.Transparent;
			this.labelServerTimeZone.Name = "labelServerTimeZone";
			// 
			// linkSecurity
			// 
			resources.ApplyResources(this.linkSecurity, "linkSecurity");
			this.linkSecurity.Name = "linkSecurity";
			this.linkSecurity.TabStop = true;
			this.linkSecurity.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSecurity_LinkClicked);
			// 
			// labelDefaultDataServer
			// 
			resources.ApplyResources(this.labelDefaultDataServer, "labelDefaultDataServer");
			this.labelDefaultDataServer.Name = "labelDefaultDataServer";
			// 
			// comboDefaultDataServer
			// 
			resources.ApplyResources(this.comboDefaultDataServer, "comboDefaultDataServer");
			this.comboDefaultDataServer.FormattingEnabled = true;
			this.comboDefaultDataServer.Name = "comboDefaultDataServer";
			// 
			// AFGeneralSystemPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.labelDefaultDataServer);
			this.Controls.Add(this.comboDefaultDataServer);
			this.Controls.Add(this.linkSecurity);
			this.Controls.Add(this.btnRename);
			this.Controls.Add(this.txtServerTimeZone);
			this.Controls.Add(this.labelServerTimeZone);
			this.Controls.Add(this.linkConfigureActiveDirectory);
			this.Controls.Add(this.txtID);
			this.Controls.Add(this.labelID);
			this.Controls.Add(this.btnConnect);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnNew);
			this.Controls.Add(this.listAliases);
			this.Controls.Add(this.linkExtendedProperties);
			this.Controls.Add(this.txtAccount);
			this.Controls.Add(this.txtPort);
			this.Controls.Add(this.txtTimeOut);
			this.Controls.Add(this.txtHost);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.labelTimeout);
			this.Controls.Add(this.labelPort);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.labelHost);
			this.Controls.Add(this.labelAccount);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.txtVersion);
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.labelAlias);
			this.Controls.Add(this.labelVersion);
			this.Name = "AFGeneralSystemPage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
    }
}
