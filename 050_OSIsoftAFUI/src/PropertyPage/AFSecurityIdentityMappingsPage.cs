using OSIsoft.AF;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// This is the page that shows the security mappings of an AFSecurityIdentity
    /// </summary>
    public partial class AFSecurityIdentityMappingsPage : AFPropertyPage
    {
        /// <summary>
        /// Create an AFSecurityIdentityMappingsPage object
        /// </summary>
        public AFSecurityIdentityMappingsPage()
        {
            InitializeComponent();

            HelpFile = "AF.chm";
            HelpTopic = "GUID-46EAF0F2-CDA6-4308-B92B-248F78AA133B.html";

            // Disable delete button.
            removeBtn.Enabled = false;
            // Remove starts disabled until a selection exists and read-only state is known.
            SetUpdateImmediately();
        }

        #region Public Properties

        /// <summary>
        /// Contained AFObject
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override object AFObject
        {
            get { return AFSecurityMappings; }
            set
            {
                AFSecurityMappings = value as AFSecurityMappings;
            }
        }
        #endregion

        #region Private Methods

        #region ClearFields, FillInFields, ReadOnlyUpdated Methods

        /// <summary>
        /// Clear fields
        /// </summary>
        protected override void ClearFields()
        {
            mappingsListView.Clear();
        }

        /// <summary>
        /// Fill in the fields
        /// </summary>
        protected override void FillInFields()
        {
            // Guards against re-entry, since FillInFields is called from the AFSecurityMappings
            // setter and SetAFCollection may trigger further updates while filling.
            if (Initializing)
            {
                return;
            }

            try
            {
                SaveInitializingState(true);

                // If we have null AFSecurityMappings, clear the fields
                if (AFSecurityMappings == null)
                {
                    ClearFields();
                    return;
                }

                // Fill in the list view
                mappingsListView.SetAFCollection(AFSecurityMappings, AFContext, AFPath, AFFilter);
            }
            catch (Exception ex)
            {
                // Any failure while binding the list is reported to the user; the finally block
                // still reapplies read-only state, so the page stays consistent.
                DisplayErrorMessage(ex);
                return;
            }
            finally
            {
                // reset read-only
                ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);
                // Restored after ReadOnlyUpdated so the read-only pass still runs while the page
                // counts as initializing, even after an early return or a caught exception.
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Update the user control with the read-only status
        /// </summary>
        /// <param name="bReadOnly">Readonly status</param>
        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            // Make it read-only if there is no valid security mappings collection
            if (!AFBaseUserControl.AFValid(AFSecurityMappings))
            {
                // A missing or invalid collection forces read-only regardless of the caller's
                // flag, so Add and Remove cannot act on nothing.
                bReadOnly = true;
            }

            mappingsListView.ReadOnly = bReadOnly;

            // Enable/Disable buttons
            EnableDisableButtons(bReadOnly);
        }
        #endregion

        /// <summary>
        /// Internal Security identity
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFSecurityIdentity AFSecurityIdentity
        {
            get { return AFContext as AFSecurityIdentity; }
            set { AFContext = value; }
        }

        /// <summary>
        /// Internal AF collection of security mappings
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFSecurityMappings AFSecurityMappings
        {
            get { return AFList as AFSecurityMappings; }
            set
            {
                // Events from the previous collection are dropped before assigning the new one;
                // only the new collection's PISystem is then subscribed.
                RemoveAllAFEvents();

                // Held true only around the swap of AFList and the refill, and reset at the end,
                // so base-class reload logic does not run while the collection is being replaced.
                IgnoreBaseUpdateLoad = true;

                AFList = value;

                FillInFields();

                AFSecurityMappings tmpAFSecurityMappings = AFList as AFSecurityMappings;

                if (tmpAFSecurityMappings != null)
                {
                    AddObjectEvent(tmpAFSecurityMappings.PISystem);
                }

                IgnoreBaseUpdateLoad = false;
            }
        }

        /// <summary>
        /// Enable/disable the Add/Remove button
        /// </summary>
        protected void EnableDisableButtons(bool readOnly)
        {
            addBtn.Enabled = !readOnly;

            // Remove needs at least one selected mapping; with an empty or null selection it stays
            // disabled even on an editable page.
            removeBtn.Enabled = !readOnly && mappingsListView.SelectedIndices != null && mappingsListView.SelectedIndices.Count > 0;
        }

        #endregion

        #region UI Element Event Handlers

        /// <summary>
        /// Mapping selection changed
        /// </summary>
        private void mappingsListView_SelectionChanged(object sender, EventArgs e)
        {
            // Uses the same read-only combination as FillInFields so selection changes cannot
            // re-enable buttons on a read-only page.
            EnableDisableButtons(ReadOnly || IsSecurityReadOnly);
        }

        /// <summary>
        /// Add button clicked
        /// </summary>
        private void addBtn_Click(object sender, EventArgs e)
        {
            AFSecurityIdentity mainObject = this.AFSecurityIdentity;
            if (mainObject != null && mainObject.PISystem != null)
            {
                // New mappings go into the PISystem-wide SecurityMappings collection, tied to this
                // identity; a null result means the user cancelled or creation failed, so the page
                // is not marked dirty.
                if (AFOperations.NewSecurityMapping(this, mainObject.PISystem.SecurityMappings, mainObject, null, true) != null)
                {
                    PageDirtyFlag = true;
                }
            }
        }

        /// <summary>
        /// Remove button clicked
        /// </summary>
        private void removeBtn_Click(object sender, EventArgs e)
        {
            AFSecurityIdentity mainObject = this.AFSecurityIdentity;
            if (mainObject != null && mainObject.PISystem != null && mappingsListView.ListHasSelectedItems)
            {
                // Deletes only the mappings selected in the list; the page becomes dirty only when
                // the delete reports success.
                if (AFOperations.Delete(this, mappingsListView.AFSelection, mainObject.PISystem, true))
                {
                    PageDirtyFlag = true;
                }
            }
        }
        #endregion
    }
}
