/*
 * A five-page wizard dialog for creating a collective: it confirms a backup, picks a primary
 * server, picks secondary servers, verifies the selections, then creates the collective and
 * follows replication on the finish page. Pages are kept in order in mPages, and each one is
 * hosted in the right panel of the split container, with its Tag bitmap shown in the left picture
 * box. Every page raises UserCriteriaChanged, which the form marshals to the UI thread to enable
 * or disable Back, Next and Cancel. Moving forward calls PageChanged, which copies the earlier
 * pages' selections into the new page. The text of btnNext also serves as state: Back is only
 * enabled while it reads Next. Closing without OK asks for confirmation and deletes the primary's
 * collective.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using OSIsoft.AF.Asset;
using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using Microsoft.Win32;

namespace OSIsoft.AF.UI.Collective
{
	public partial class AddCollectiveWizard : AFFormBase
	{
		#region Private Members
		// the current page that is open.
		private int mCurrentPageIndex;
		/// <summary>
		/// Colors of the two-line etched separator that OnPaint draws above the buttons.
		/// </summary>
		private Color _darkColor  = SystemColors.ControlDark;
		private Color _lightColor = SystemColors.ControlLightLight;
		// the PISystem represeting the primary server.
		private PISystem mPISystem;
		// holds a reference to all of the pages in this wizard.
		private List<AFWizardPage> mPages = new List<AFWizardPage>();
		// the first page of hte wizard
		private AFSelectPrimary mSelectPrimary;
		// the second page of the wizard.
		private AFSelectSecondaries mSelectSecondaries;
		// the third page of the wizard.
		private AFVerifyCollectiveSelections mVerifySelections;
		// last page of the wizard
		private AFCollectiveFinish mCollectiveFinish;
		#endregion


		// default constructor
		public AddCollectiveWizard()
		{
			InitializeComponent();

			// bmp page
			AFWizardPage page = new AFBackUpCompletedWizardPanel();
			// All pages share one handler. The order of mPages.Add sets the navigation order used
			// by Next and Back, and DisableBack compares positions against the secondaries page.
			page.UserCriteriaChanged += new UserCriteriaChangedEventHandler(page_UserCriteriaChanged);
			page.Text = Properties.Resources.TITLE_VerifyBackup;
			page.Tag = Properties.Resources.imageBackup;
			mPages.Add(page);
			// Only the first page starts visible, because GetCurrentPage finds the current page by
			// its visibility.
			page.Visible = true;

			// primary server page
			mSelectPrimary = new AFSelectPrimary();
			page = mSelectPrimary;
			page.UserCriteriaChanged += new UserCriteriaChangedEventHandler(page_UserCriteriaChanged);
			page.Text = Properties.Resources.TITLE_SelectPrimary;
			page.Tag = Properties.Resources.imagePrimary;
			mPages.Add(page);
			page.Visible = false;

			// secondary servers page
			mSelectSecondaries = new AFSelectSecondaries();
			page = mSelectSecondaries;
			page.UserCriteriaChanged += new UserCriteriaChangedEventHandler(page_UserCriteriaChanged);
			page.Text = Properties.Resources.TITLE_SelectSecondaryServers;
			page.Tag = Properties.Resources.imageSecondary;
			mPages.Add(page);
			page.Visible = false;


			// verify selections
			mVerifySelections = new AFVerifyCollectiveSelections();
			page = mVerifySelections;
			page.UserCriteriaChanged += new UserCriteriaChangedEventHandler(page_UserCriteriaChanged);
			page.Text = Properties.Resources.TITLE_VerifySelections;
			page.Tag = Properties.Resources.imageVerifySelections;
			mPages.Add(page);
			page.Visible = false;


			// finished creating the collective
			mCollectiveFinish = new AFCollectiveFinish();
			page = mCollectiveFinish;
			page.UserCriteriaChanged += new UserCriteriaChangedEventHandler(page_UserCriteriaChanged);
			page.Text = Properties.Resources.TITLE_CollectiveFinishing;
			page.Tag = Properties.Resources.imageCollectiveFinish;
			mPages.Add(page);
			page.Visible = false;

			mCurrentPageIndex = 0;
		}


		/// <summary>
		/// Builds a new list from the keys of the finish page's secondary server map. It returns
		/// null until the finish page has been given secondaries.
		/// </summary>
		public AFNamedCollectionList<PISystem> Secondaries
		{
			get
			{
				if (mCollectiveFinish != null && mCollectiveFinish.SecondaryServers != null)
				{
					return new AFNamedCollectionList<PISystem>(AFIdentity.System, mCollectiveFinish.SecondaryServers.Keys);
				}
				return null;
			}
		}

		public PISystem PISystem
		{
			get { return mPISystem; }
			set { mPISystem = value; }
		}


		/// <summary>
		/// Scans the pages in order and returns the first visible one along with its position. On
		/// an empty list, or when no page is visible, it returns null and index stays -1.
		/// </summary>
		private AFWizardPage GetCurrentPage(out int index)
		{
			index = -1;
			if (mPages == null || mPages.Count <= 0)
			{
				return null;
			}
			else
			{
				for (int ii = 0; ii < mPages.Count; ii++)
				{
					AFWizardPage p = mPages[ii];
					if (p != null && p.Visible)
					{
						index = ii;
						return p;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Back is not blocked while the verify page has no primary or that primary has no
		/// collective. Once the collective exists, Back is blocked on pages at or before the
		/// secondaries page (position 2 with the constructor's order), and also when the page list
		/// is empty.
		/// </summary>
		private bool DisableBack()
		{
			if (mVerifySelections == null || mVerifySelections.PrimaryServer == null || mVerifySelections.PrimaryServer.Collective == null)
			{
				return false;
			}
			else if (mPages == null || mPages.Count <= 0)
			{
				return true;
			}
			else
			{
				int index = -1;
				AFWizardPage p = GetCurrentPage(out index);
				if (p != null)
				{
					int crit = mPages.IndexOf(mSelectSecondaries);
					if (index <= crit)
					{
						return true;
					}
				}
			}

			return false;
		}
		
		private void UpdateTitle(AFWizardPage page)
		{
			if (page != null)
			{
				// The title is the resource format string filled with the page's Text, formatted
				// with the current culture.
				this.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.FMT_CreatingCollectiveTitle, page.Text);
			}
		}

		private delegate void UserCriteriaChangedCallback(object sender);
		/// <summary>
		/// Events raised before the form has a handle are dropped. Calls from other threads re-run
		/// this method synchronously on the UI thread through Invoke.
		/// </summary>
		private void UserCriteriaChanged(object sender)
		{
			if (!this.IsHandleCreated) { return; }
			if (this.InvokeRequired)
			{
				UserCriteriaChangedCallback callback = new UserCriteriaChangedCallback(UserCriteriaChanged);
				this.Invoke(callback, new object[] { sender });
				return;
			}

			// Enable Next button
			bool IsCompleted = ((AFWizardPage)sender).UserCompletedEntry;
			// Next first follows the page's own completion flag; the finish and verify pages can
			// then override it below.
			this.btnNext.Enabled = IsCompleted;
			// This runs before the finish page may change btnNext's text, so a text change only
			// affects Back on the next check.
			CheckBackButtonEnabled();

			if (object.Equals(mCollectiveFinish, sender))
			{
				// Next stays disabled while the collective exists but replication has not begun,
				// and also while replication is running but not yet finished.
				if ((mCollectiveFinish.CollectiveCreated && !mCollectiveFinish.ReplicationStarted) || (mCollectiveFinish.ReplicationStarted && !mCollectiveFinish.ReplicationFinished))
				{
					btnNext.Enabled = false;
				}
				else
				{
					btnNext.Enabled = IsCompleted;
				}

				if (mCollectiveFinish.ReplicationException != null)
				{
					btnCancel.Enabled = true;
				}

				if (mCollectiveFinish.CollectiveCreationCompleted)
				{
					this.btnNext.Text = Properties.Resources.BTN_Finish;
				}
			}

			if (object.Equals(mVerifySelections, sender))
			{
				// A failed creation on the verify page locks both navigation buttons, leaving
				// Cancel as the only way out.
				if (mVerifySelections.FailedToCreateCollective)
				{
					this.btnBack.Enabled = false;
					this.btnNext.Enabled = false;
				}
			}
		}

		void page_UserCriteriaChanged(object sender, EventArgs e)
		{
			UserCriteriaChanged(sender);
		}

		/// <summary>
		/// Out-of-range indexes are ignored. The method does not hide other pages, so callers must
		/// hide the previous page first. Each page is added to Panel2 and docked only once, the
		/// first time it is shown.
		/// </summary>
		private void SetWizardPage(int index)
		{
			if (mPages != null && index >= 0 && index < mPages.Count)
			{
				AFWizardPage page = mPages[index];
				if (page != null)
				{
					this.pictureBox.BackgroundImage = page.Tag as System.Drawing.Bitmap;
					page.Visible = true;
					UpdateTitle(page);
					if (!splitContainer.Panel2.Controls.Contains(page))
					{
						splitContainer.Panel2.Controls.Add(page);
						page.Dock = DockStyle.Fill;
					}
				}
			}
		}

		// Called when the dialog is loaded.
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			SetWizardPage(0);
			// disable the back button at the begining
			// Back and Next buttons are disabled when the BMP is active.
			btnBack.Enabled = false;
			// Next stays disabled until the backup page reports completion through
			// UserCriteriaChanged.
			btnNext.Enabled = false;
		}

		private bool CancelCreation()
		{
			DialogResult result = MessageBox.Show(this, Properties.Resources.Q_DoYouWantToCancel, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			// Any answer other than No returns true, which means the user confirms the cancel.
			return result != DialogResult.No;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// When both Cancel and Next are disabled, for example during creation or replication,
			// closing the form is refused outright.
			if (!this.btnCancel.Enabled && !btnNext.Enabled)
			{
				e.Cancel = true;
				return;
			}
			else
			{
				// Any close that is not OK counts as a cancel: the user must confirm, and then any
				// collective already attached to the chosen primary is deleted. Errors during that
				// deletion are swallowed.
				if (DialogResult != DialogResult.OK)
				{
					if (!CancelCreation())
					{
						e.Cancel = true;
						return;
					}
					else
					{
						try
						{
							this.Cursor = Cursors.WaitCursor;

							// At this point the primary has collective info, even if they don't complete the wizard.
							// We need to remove this collective info from the primary, so they don't hook up a satellite to a collective.
							PISystem pi = mSelectPrimary.PISystem;
							if (pi != null && pi.Collective != null)
							{
								AFOperations.Delete(this, pi.Collective, null, true);
							}
						}
						catch (Exception)
						{
							// do not either warn or stop them. They were cancelling.
						}
						finally
						{
							this.Cursor = Cursors.Default;
						}
					}
				}
				else
				{
					// On the OK path, background work is stopped first, and the user is then told
					// if replication never started or did not finish. Any exception here is
					// swallowed so the form still closes.
					try
					{
						if (mCollectiveFinish != null)
						{
							// If the user closes the form, the wizard, without hitting one of the buttons on the final page, then we need to stop all the collective threads.
							mCollectiveFinish.StopAllThreads();

							if (mCollectiveFinish.ReplicationStarted)
							{
								if (!mCollectiveFinish.PrimaryReplicationCompleted)
								{
									MessageBox.Show(this, Properties.Resources.MSG_PrimaryReplicationIsNotComplete, Text);
								}
								else if (!mCollectiveFinish.SecondaryReplicationsCompleted)
								{
									MessageBox.Show(this, Properties.Resources.MSG_SecondaryReplicationIsNotComplete, Text);
								}
							}
							else
							{
								MessageBox.Show(this, Properties.Resources.MSG_PrimaryReplicationHasNotStarted, Text);
							}
						}
					}
					catch (Exception)
					{ }
				}
			}
			base.OnClosing(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Brush LightBrush = null;
			Brush DarkBrush = null;
			Pen LightPen = null;
			Pen DarkPen = null;
			try
			{
				LightBrush = new SolidBrush(_lightColor);
				DarkBrush = new SolidBrush(_darkColor);
				LightPen = new Pen(LightBrush, 1);
				DarkPen = new Pen(DarkBrush, 1);

				// 4 to clear the focus indicator on the buttons
				int top = btnCancel.Top - 4;
				// A dark line with a light line one pixel below it forms an etched rule across the
				// full client width.
				e.Graphics.DrawLine(DarkPen, 0, top, ClientSize.Width, top);
				e.Graphics.DrawLine(LightPen, 0, top + 1, ClientSize.Width, top + 1);
			}
			finally
			{
				if (LightBrush != null)
				{
					LightBrush.Dispose();
					LightBrush = null;
				}
				if (DarkBrush != null)
				{
					DarkBrush.Dispose();
					DarkBrush = null;
				}
				if (LightPen != null)
				{
					LightPen.Dispose();
					LightPen = null;
				}
				if (DarkPen != null)
				{
					DarkPen.Dispose();
					DarkPen = null;
				}
			}
		}

		protected int CurrentPageIndex
		{
			get
			{
				return mCurrentPageIndex;
			}
			set
			{
				mCurrentPageIndex = value;
			}
		}

		/// <summary>
		/// Runs after a page becomes current and passes data forward. The secondaries page gets the
		/// chosen primary, the primary page gets the preset PISystem if one was assigned, and the
		/// verify page gets both server selections.
		/// </summary>
		private void PageChanged(AFWizardPage page)
		{
			if (page == null) { return; }

			btnNext.Text = Properties.Resources.BTN_Next;

			if (object.Equals(page, mSelectSecondaries))
			{
				mSelectSecondaries.PrimaryServer = mSelectPrimary.PISystem;
			}
			else if (object.Equals(page, mSelectPrimary))
			{
				if (this.PISystem != null)
				{
					mSelectPrimary.PISystem = this.PISystem;
				}
			}
			else if (object.Equals(page, mVerifySelections))
			{
				mVerifySelections.PrimaryServer = mSelectSecondaries.PrimaryServer;
				mVerifySelections.SecondaryServers = mSelectSecondaries.SecondaryServers;
			}
			else if(object.Equals(page, mCollectiveFinish))
			{
				if (string.Equals(btnNext.Text, Properties.Resources.BTN_Exit, StringComparison.CurrentCulture))
				{
					DialogResult = DialogResult.OK;
				}
				else
				{
					// On the first arrival at the finish page, Next turns into a disabled Exit
					// button. The finish page is then given the descriptions and servers, and
					// DoEvents lets the UI repaint before the synchronous CreateCollective call.
					btnNext.Text = Properties.Resources.BTN_Exit;
					btnNext.Enabled = false;
					mCollectiveFinish.PrimaryDescription = mSelectPrimary.PrimaryDescription;
					mCollectiveFinish.CollectiveDescription = mSelectPrimary.CollectiveDescription;
					mCollectiveFinish.SecondaryServers = mVerifySelections.SecondaryServers;
					mCollectiveFinish.PrimaryServer = mVerifySelections.PrimaryServer;
					Application.DoEvents();
					// Create the collective
					string desc = string.Empty;
					string pipointDesc = string.Empty;
					if(mSelectPrimary != null)
					{
						desc = mSelectPrimary.PrimaryDescription;
						pipointDesc = mSelectPrimary.CollectiveDescription;
					}

					// Cancel is disabled only when creation succeeds, the primary now has a
					// collective, and there was no replication exception. A replication exception
					// re-enables Cancel.
					if (mCollectiveFinish.CreateCollective(desc, pipointDesc) && ValidCollective() && mCollectiveFinish.ReplicationException == null)
					{
						this.btnCancel.Enabled = false;
					}

					if (mCollectiveFinish.ReplicationException != null)
					{
						this.btnCancel.Enabled = true;
					}
				}
			}
		}

		private bool ValidCollective()
		{
			return mSelectPrimary != null && mSelectPrimary.PISystem != null && mSelectPrimary.PISystem.Collective != null;
		}

		/// <summary>
		/// Returns true to block moving on. This happens only on the secondaries page, when no
		/// secondaries are selected and the user does not answer Yes to continuing without them.
		/// </summary>
		private bool CheckNoSecondaries(AFWizardPage page)
		{
			if (page == null) { return false; }

			if (object.Equals(page, mSelectSecondaries))
			{
				// verify there are no secondaries selected
				if (mSelectSecondaries.SecondaryServers == null || mSelectSecondaries.SecondaryServers.Count <= 0)
				{
					DialogResult result = MessageBox.Show(Properties.Resources.Q_CreateCollectionWithoutSecondaries, mSelectSecondaries.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					return result != DialogResult.Yes;
				}
			}

			return false;
		}

		private void CheckBackButtonEnabled()
		{
			// Back requires a page past the first, no block from DisableBack, and Next still
			// reading Next. Once Next reads Exit or Finish, Back stays off.
			btnBack.Enabled = CurrentPageIndex > 0 && !DisableBack() && string.Equals(btnNext.Text, Properties.Resources.BTN_Next, StringComparison.CurrentCulture);
		}

		/// <summary>
		/// Next moves forward only when the current page is complete and CheckNoSecondaries does
		/// not block it. With five pages, a click on the last page (index 4) gives pageIndex 5.
		/// That closes the wizard with OK only if Next no longer reads Next.
		/// </summary>
		private void btnNext_Click(object sender, EventArgs e)
		{
			int pageIndex = CurrentPageIndex + 1;
			if (pageIndex >= 0 && pageIndex < mPages.Count)
			{
				AFWizardPage page = mPages[CurrentPageIndex];

				if (page.UserCompletedEntry && !CheckNoSecondaries(page))
				{
					page.Visible = false;
					CurrentPageIndex++;
					page = mPages[CurrentPageIndex];
					page.Visible = true;
					SetWizardPage(CurrentPageIndex);
					btnNext.Enabled = page.UserCompletedEntry;
					PageChanged(page);
				}
			}
			else if (pageIndex >= mPages.Count && !string.Equals(btnNext.Text, Properties.Resources.BTN_Next, StringComparison.CurrentCulture))
			{
				DialogResult = DialogResult.OK;
				return;
			}
			CheckBackButtonEnabled();
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			// Going back resets Next's text so that CheckBackButtonEnabled and the Next handler
			// treat the wizard as being mid-flow again.
			btnNext.Text = Properties.Resources.BTN_Next;
			int pageIndex = CurrentPageIndex - 1;
			if (pageIndex >= 0 && pageIndex < mPages.Count)
			{
				AFWizardPage page = mPages[CurrentPageIndex];
				page.Visible = false; // current page

				CurrentPageIndex--;

				page = mPages[CurrentPageIndex];
				page.Visible = true;

				SetWizardPage(CurrentPageIndex);
				// Next reflects the completion state that the earlier page kept from when it was
				// last shown.
				btnNext.Enabled = page.UserCompletedEntry;
			}
			CheckBackButtonEnabled();
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			if (hevent.Handled)
			{
				return;
			}

			// The wizard's help topic opens only when no base handler has already handled the
			// request.
			AFHelp.ShowHelpTopic("AF.chm", "GUID-8CE2545D-E797-4015-9D93-C3C472E10ECE.html");
			hevent.Handled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					// Releases the designer's component container before the base form disposes
					// its controls.
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
