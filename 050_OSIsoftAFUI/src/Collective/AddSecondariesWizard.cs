using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Collective;
using OSIsoft.AF.UI;


namespace OSIsoft.AF.UI.Collective
{
	public partial class AddSecondariesWizard : AFFormBase
	{
		#region Ctor

		public AddSecondariesWizard()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			
			#region Create Wizard Pages

			// Create the pages.
			mSelectSecondaries = new AFSelectSecondaries();
			AFWizardPage page = mSelectSecondaries;
			mSelectSecondaries.SecondariesChanged += mSelectSecondaries_SecondariesChanged;
			page.Text = OSIsoft.AF.UI.Properties.Resources.TITLE_SelectSecondaryServers;
			page.Tag = Properties.Resources.imageSecondary;
			mPages.Add(page);
			// Pages start hidden; visibility is what marks the current page, and OnLoad shows page
			// 0.
			page.Visible = false;
			
			// Verify Collective Selections
			mVerifySelections = new AFVerifyCollectiveSelections();
			
			page = mVerifySelections;
			page.UserCriteriaChanged += page_UserCriteriaChanged;
			page.Text = Properties.Resources.TITLE_VerifySelections;
			page.Tag = Properties.Resources.imageVerifySelections;
			mPages.Add(page);
			page.Visible = false;

            			// Collective Finishing Page (always LAST)
			mCollectiveFinish = new AFCollectiveFinish();
			// Restricts the finishing page to adding secondaries rather than creating a new
			// collective.
			mCollectiveFinish.SecondaryAdditionsOnly = true;
			page = mCollectiveFinish;
			page.UserCriteriaChanged += page_UserCriteriaChanged;
			page.Text = Properties.Resources.TITLE_CollectiveFinishing;
			page.Tag = Properties.Resources.imageCollectiveFinish;
			mPages.Add(page);
			page.Visible = false;
			
			#endregion
			
			mCurrentPageIndex = 0;
		}
		#endregion
		
		void mSelectSecondaries_SecondariesChanged(object sender, EventArgs e)
		{
			if (mSelectSecondaries == null) {
				return;
			}
			
			// Update the Next button.			
			btnNext.Enabled = (mSelectSecondaries.SecondaryServers.Count > 0);
		}
		
		#region Public Properties


		/// <summary>
		/// Returns null when the finish page has no server map. Otherwise it returns a list,
		/// possibly empty, holding only servers whose Collective equals this.Collective.
		/// </summary>
		public AFNamedCollectionList<PISystem> Secondaries
		{
			get 
			{
				if (mCollectiveFinish != null && mCollectiveFinish.SecondaryServers != null) {
					AFNamedCollectionList<PISystem> addServers = new AFNamedCollectionList<PISystem>(AFIdentity.System);
					ICollection<PISystem> serverCollection  = mCollectiveFinish.SecondaryServers.Keys;
					
					if (serverCollection != null && serverCollection.Count > 0) {
						foreach (PISystem piSystem in serverCollection) {
							// Within the wizard:
							// Verify that the PISystem has a collective.  
							// Additions have already been added.  We don't want to include those AF servers
							// in the return of the AFNamedCollection.  We only want to return the added AF Servers.
							// Additions have a PISystem.Collective = null.  Therefore, check to verify this Collective OBJECT
							// is the same as the PISystem.Collective.  
							// Check the nullity of this.Collective (could be in the context of a collective or not).
							if (piSystem != null && piSystem.Collective != null && object.Equals(piSystem.Collective, this.Collective)) {
								addServers.Add(piSystem);
							}
						}
					}
					return addServers;
				}
				return null;
			}
		}

        public AFCollective Collective
		{
			get
			{
				return mCollective;
			}
			set
			{
				mCollective = value;
			}
		}
		
		public PISystem InitialSecondary
		{
			get
			{
				return mInitialSecondary;
			}
			set
			{
				mInitialSecondary = value;
			}
		}


		#endregion
		
		#region Navigation Logic
		/// <summary>
		/// Will retrieve the Current Page and return it to the caller.
		/// If no current page found, null is returned.
		/// </summary> 
		private AFWizardPage GetCurrentPage(out int index)
		{
			index = -1;
			if (mPages == null || mPages.Count <= 0) {
				return null;
			}

			for (int i = 0; i < mPages.Count; i++) {
				AFWizardPage page = mPages[i];
				if (page != null && page.Visible) {
					index = i;
					return page;
				}
			}
			return null;
		}
				
		/// <summary>
		/// Determine if we should disable the back button if:
		/// (1) VerifySelections already has a collective 
		/// OR (2) Is set on page SelectSecondaries
		/// </summary>
		/// <returns></returns>
		private bool DisableBack()
		{
			// Primary Server and Collective should not be null
			if (mVerifySelections == null || mVerifySelections.PrimaryServer == null || mVerifySelections.PrimaryServer.Collective == null) {
				// Without a primary collective there is nothing to protect, so this check never
				// disables Back.
				return false;
			}
			
			// If pages is null, disable.
			if (mPages == null || mPages.Count <= 0) {
				return true;
			}

			// determine index of current page
			int index = -1;
			// Relies on exactly one page being visible at a time; the first visible page is taken
			// as current.
			if (GetCurrentPage(out index) != null) {
				// Get Index of SelectSecondaries
				// If current page is < SelectSec index, return true (disable back). 
				// The back button it automatically enabled after the SelectSec has
				// changed.
				int indexOfSelectSecondaries = mPages.IndexOf(mSelectSecondaries);
				// Pages at or before the select-secondaries page cannot go back when the primary
				// already belongs to a collective.
				return (index <= indexOfSelectSecondaries);
			}
			
			return false;
		}
		
		void UpdateTitle(AFWizardPage page)
		{
			if (page != null) {
				Text = String.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_AddingSecondariesTitle, page.Text);
			}
		}
		
		private delegate void UserCriteriaChangedCallback(object sender);
		
		void UserCriteriaChanged(object sender)
		{
			// Without a handle, Invoke cannot marshal, so events raised before the form is shown
			// are dropped.
			if (!this.IsHandleCreated) {
				return;
			}
			// Page events may arrive on worker threads; the call is re-posted to the UI thread
			// before any button is touched.
			if (this.InvokeRequired) {
				UserCriteriaChangedCallback d = UserCriteriaChanged;
				this.Invoke (d, new object[] { sender });
			} else {				
				// Update ONLY the next button.  The backbutton 
				// will be disabled based on the current status of the first few pages.
				bool userCompletedEntry = ((AFWizardPage)sender).UserCompletedEntry;

				btnNext.Enabled = userCompletedEntry;
				CheckBackButtonEnabled();
				if (object.Equals(mCollectiveFinish, sender)) {
					// Next stays disabled between collective creation and the start of
					// replication, and for as long as replication runs, whatever the page reports
					// as complete.
					if ((mCollectiveFinish.CollectiveCreated && !mCollectiveFinish.ReplicationStarted) || (mCollectiveFinish.ReplicationStarted && !mCollectiveFinish.ReplicationFinished)) {
						btnNext.Enabled = false;
					} else {
						btnNext.Enabled = userCompletedEntry;
					}

					// A replication failure re-enables Cancel so the user is not trapped by the
					// close guard while Next is disabled.
					if (mCollectiveFinish.ReplicationException != null) {
						// Enable the cancel button
						btnCancel.Enabled = true;
					}

					if (mCollectiveFinish.CollectiveCreationCompleted) {
						// Once creation completes, Next becomes Finish, and the next click past
						// the last page closes with OK.
						btnNext.Text = OSIsoft.AF.UI.Properties.Resources.BTN_Finish;
					}
				}
			}
		}

		private void page_UserCriteriaChanged(Object sender, EventArgs e)
		{
			UserCriteriaChanged(sender);
		}
		
		void SetWizardPage(int index)
		{			
			// Set page at index to visible
			if (mPages != null && index >= 0 && index < mPages.Count) {
				AFWizardPage page = mPages[index];
				if (page != null) {
					// A Tag that is not a Bitmap gives null, which clears the side image.
					pictureBox.BackgroundImage = page.Tag as Bitmap;
					page.Visible = true;
					
					// Update Text
					UpdateTitle(page);

					// Control not already in control collection, add and set Dock.
					if (!splitContainer.Panel2.Controls.Contains(page)) {
						// Pages are added to the panel on first display only, so returning to a
						// page does not add it twice.
						splitContainer.Panel2.Controls.Add (page);
						page.Dock = DockStyle.Fill;
					}
				}
			}
		}

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			// Set values on the first page..when doing add secondaries - we need a collective..
			if (this.Collective != null && mSelectSecondaries != null) {
				// Set before base.OnLoad so Load event subscribers already see the primary server.
				mSelectSecondaries.PrimaryServer = this.Collective.PISystem;
			}
			base.OnLoad(e);
			
			// All other data will be set initially in Load event handler.
			if (this.Collective == null) {
				MessageBox.Show(this, OSIsoft.AF.UI.Properties.Resources.ERR_CollectiveCannotBeNull, Text,MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Setting DialogResult during load closes the dialog when it is shown modally.
				DialogResult = DialogResult.Abort;
				return;
			}
			
			// Start
			SetWizardPage(0);
			btnBack.Enabled = false;
			btnNext.Enabled = false;

			// The initial secondary is passed on only when it differs from the collective's own
			// server.
			if (mSelectSecondaries != null && this.Collective != null && this.Collective.PISystem != InitialSecondary) {
				mSelectSecondaries.InitialSecondary = InitialSecondary;
			}
		}
				
		bool CancelCreation()
		{
			return (MessageBox.Show(this, Properties.Resources.Q_DoYouWantToCancel, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.No);
		}
		
		protected override void OnClosing(CancelEventArgs e)
		{
			// With both Cancel and Next disabled, the wizard is mid-creation or mid-replication,
			// so every close request is refused, including the title-bar close.
			if (!btnCancel.Enabled && !btnNext.Enabled) {
				e.Cancel = true;
				return;
			}
			// Any close other than OK asks for confirmation; only an explicit "No" keeps the
			// dialog open.
			if (DialogResult != DialogResult.OK) {
				// Confirm "Cancel"
				if (!CancelCreation()) {
					// Cancel closing event
					e.Cancel = true;
					return;
				}
			} else {
				// Try to safely kill other threads
				try {
					// On OK, worker threads are stopped before telling the user which replication
					// stage was left unfinished. Exceptions are swallowed so the close still goes
					// through.
					if (mCollectiveFinish != null) {
						mCollectiveFinish.StopAllThreads();

						// Show a "wait" UI
						if (mCollectiveFinish.ReplicationStarted) {
							if (!mCollectiveFinish.PrimaryReplicationCompleted) {
								MessageBox.Show(this, OSIsoft.AF.UI.Properties.Resources.MSG_PrimaryReplicationIsNotComplete, Text);
							} else if (!mCollectiveFinish.SecondaryReplicationsCompleted) {
								MessageBox.Show(this, OSIsoft.AF.UI.Properties.Resources.MSG_SecondaryReplicationIsNotComplete, Text);
							}
						} else {
							MessageBox.Show(this, OSIsoft.AF.UI.Properties.Resources.MSG_PrimaryReplicationHasNotStarted, Text);
						}
					}
				} catch (Exception) {}
			}
			base.OnClosing(e);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Brush brushL = null, brushD = null;
			Pen penL = null, penD = null;
			try {
				brushL = new SolidBrush(_lightColor);
				brushD = new SolidBrush(_darkColor);
				penL = new Pen(brushL);
				penD = new Pen(brushD);
				// Two one-pixel lines, dark over light, draw an etched separator 4 px above the
				// Cancel button.
				int y = btnCancel.Top - 4;
				e.Graphics.DrawLine(penD, 0, y, ClientSize.Width, y);
				e.Graphics.DrawLine(penL, 0, y + 1, ClientSize.Width, y + 1);
			} finally {
				if (brushL != null) {
					brushL.Dispose();
					brushL = null;
				}
				if (brushD != null) {
					brushD.Dispose();
					brushD = null;
				}
				if (penL != null) {
					penL.Dispose();
					penL = null;
				}
				if (penD != null) {
					penD.Dispose();
					penD = null;
				}
			}
		}
		
		#region Instance Fields
		private readonly Color _darkColor = SystemColors.ControlDark;
		private readonly Color _lightColor = System.Drawing.SystemColors.ControlLightLight;
		private int mCurrentPageIndex;
		private PISystem mInitialSecondary;
        private AFCollective mCollective;
		private List<AFWizardPage> mPages = new List<AFWizardPage>();
		protected int CurrentPageIndex
		{
			get { 
				return mCurrentPageIndex;
			}
			set {
				mCurrentPageIndex = value;
			}
		}
		private AFSelectSecondaries mSelectSecondaries;
		private AFVerifyCollectiveSelections mVerifySelections;
		private AFCollectiveFinish mCollectiveFinish;
		#endregion

		/// <summary>
		/// Custom code...PageChanged is called when navigation has been clicked... Use this
		/// call to perform one-time creativeness.
		/// </summary>
		/// <param name="page"></param>
		private void PageChanged(AFWizardPage page)
		{
			if (page == null) {
				return;
			}
			
			// Reset the next button text
			btnNext.Text = Properties.Resources.BTN_Next;
			
			// Secondaries
			if (object.Equals(page, mSelectSecondaries)) {
				mSelectSecondaries.PrimaryServer = mCollective.PISystem;
			}
			
			// Verify Selections		
			if (object.Equals(page, mVerifySelections)) {
				mVerifySelections.PrimaryServer = mSelectSecondaries.PrimaryServer;
				mVerifySelections.SecondaryServers = mSelectSecondaries.SecondaryServers;
			}
			
			// Collective Finishing
			if (object.Equals(page, mCollectiveFinish)) {
                // An exit should disappear the dialog...
                if (!String.Equals(btnNext.Text, OSIsoft.AF.UI.Properties.Resources.BTN_Exit, StringComparison.CurrentCulture)) {
                    // AFCollective should only be created on if not already created
                    btnNext.Text = OSIsoft.AF.UI.Properties.Resources.BTN_Exit;
                    btnNext.Enabled = false;
                    mCollectiveFinish.SecondaryServers = mVerifySelections.SecondaryServers;
                    mCollectiveFinish.PrimaryServer = mVerifySelections.PrimaryServer;

                    // Paint to flush UI
                    Application.DoEvents();

                    String username = String.Empty;
                    String password = String.Empty;

                    // Create the item
                    if (mCollectiveFinish.CreateCollective(username, password) && mCollectiveFinish.ReplicationException == null) {
                        btnCancel.Enabled = false;
                    }

                    if (mCollectiveFinish.ReplicationException != null) {
                        // Enable the cancel button
                        btnCancel.Enabled = true;
                        return;
                    }
                } else {
                    DialogResult = DialogResult.OK;
                }
			}
		}
				
		private bool CheckNoSecondaries(AFWizardPage page)
		{
			if (page == null) {
				return false;
			}
			
			// Secondaries
			if (object.Equals(page, mSelectSecondaries)) {
				if (mSelectSecondaries.SecondaryServers == null || mSelectSecondaries.SecondaryServers.Count <= 0) {
					// Returning true blocks navigation; any answer but Yes keeps the user on the
					// selection page.
					if (MessageBox.Show(Properties.Resources.Q_CreateCollectionWithoutSecondaries, mSelectSecondaries.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
						return true;
					}
				}
			}
			return false;
		}
		
		private void CheckBackButtonEnabled()
		{
			// Back is allowed only while Next still reads BTN_Next, so once it shows Exit or
			// Finish the user cannot go back.
			btnBack.Enabled = (CurrentPageIndex > 0) && !DisableBack() && (String.Equals(btnNext.Text, Properties.Resources.BTN_Next, StringComparison.CurrentCulture));
		}
		private void btnNext_Click(object sender, EventArgs e)
		{
			// Is the current page valid?
		   int nextPageIndex = CurrentPageIndex + 1;
			if (nextPageIndex >= 0 && nextPageIndex < mPages.Count) {
				AFWizardPage currentPage = mPages[CurrentPageIndex];
				if (currentPage.UserCompletedEntry && !CheckNoSecondaries(currentPage)) {
					currentPage.Visible = false;
					CurrentPageIndex++;
					currentPage = mPages[CurrentPageIndex];
					currentPage.Visible = true;
					SetWizardPage(CurrentPageIndex);
					btnNext.Enabled = currentPage.UserCompletedEntry;
					PageChanged(currentPage);
				}
			} else if (nextPageIndex >= mPages.Count && !String.Equals(btnNext.Text, Properties.Resources.BTN_Next, StringComparison.CurrentCulture)) {
				DialogResult = DialogResult.OK;
                return;
			}
			
			CheckBackButtonEnabled();
		}

		void btnBack_Click(object sender, EventArgs e)
		{
            // Leaving the finishing page restores the Next caption so the Back check passes again.
            btnNext.Text = Properties.Resources.BTN_Next;
			int prevPageIndex = CurrentPageIndex - 1;
			if (prevPageIndex >= 0 && prevPageIndex < mPages.Count) {
				AFWizardPage currentPage = mPages[CurrentPageIndex];
				currentPage.Visible = false;
				CurrentPageIndex--;
				currentPage = mPages[CurrentPageIndex];
				currentPage.Visible = true;
				SetWizardPage(CurrentPageIndex);
				btnNext.Enabled = currentPage.UserCompletedEntry;
			}

			CheckBackButtonEnabled();
		}
		
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested (hevent);
			if (hevent.Handled) {
				// Exit
				return;
			}
			AFHelp.ShowHelpTopic("AF.chm", "GUID-8CE2545D-E797-4015-9D93-C3C472E10ECE.html");
			hevent.Handled = true;
		}
		
		#region Cleanup
		protected override void  Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
