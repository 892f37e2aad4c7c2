/*
 * Lets the user add elements of a case's model that the case does not yet contain. On load the
 * case name is shown and the list view is filled with those missing elements. OK adds the selected
 * elements and closes the dialog. Apply adds them and rebuilds the list, so elements just added
 * drop out of it. Apply is enabled only while at least one row is selected.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
   internal partial class AddElementsToCaseDialog : AFDialogForm
   {
       /// <summary>
       /// The case being edited, set by the constructor; when it is null, loading and adding do
       /// nothing.
       /// </summary>
       AFCase targetCase;

       /// <summary>
       /// Initializes a new instance of the AddElementsToCaseDialog class
       /// </summary>
       /// <param name="theCase">The case to which elements are added</param>
       public AddElementsToCaseDialog(AFCase theCase)
       {
           try
           {
               InitializeComponent();
               targetCase = theCase;

               SetDefaultRegistryKey();
           }
           catch (Exception)
           {
           }
       }

       private void AddElementsToCaseDialog_Load(object sender, EventArgs e)
       {
           try
           {
               if (targetCase != null)
               {
                   caseNameTextBox.Text = targetCase.ToString();
                   // The list is built only after the case name is shown, and only for a non-null
                   // case.
                   PopulateAvailableElementsList();
               }
           }
           catch (Exception)
           {

           }
       }

       private void PopulateAvailableElementsList()
       {
           if (targetCase != null)
           {
               SetWaitCursor(this, true);

               AFModel targetCaseModel = targetCase.Model;
               
               if (targetCaseModel != null)
               {
                   AFNamedCollectionList<AFBaseElement> availableElements = new AFNamedCollectionList<AFBaseElement>();
                   foreach (AFElement element in targetCaseModel.Elements)
                   {
                       // An element counts as available only when looking up its ID in the case's
                       // Elements returns null; for example, a model with A, B and C and a case
                       // holding B lists A and C.
                       if (targetCase.Elements[element.ID] == null)
                       {
                           availableElements.Add(element);
                       }
                   }

                   // Clear out the ListView
                   availableElementsListView.SetAFCollection(null, targetCaseModel, string.Empty, null);

                   // Now populate the ListView with new items...
                   if (availableElements.Count > 0)
                   {
                       // With no available elements the list stays empty after the clearing call
                       // above.
                       availableElementsListView.SetAFCollection(availableElements, targetCaseModel, string.Empty, null);
                   }
               }

               SetWaitCursor(this, false);
           }
       }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic("AF.chm", "GUID-E7EC2CE3-7C19-4CAE-B74A-867661FCF15D.html");
            hevent.Handled = true;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            try
            {
                addElements();
                // The OK result comes only after every selected element has been added.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // None replaces the OK result the button carries, so the dialog stays open after
                // the error is shown.
                DialogResult = DialogResult.None;
                DisplayErrorMessage(ex);
            }
        }

        private void applyButton_Click(object sender, EventArgs e)
        {
            try
            {
                addElements();
                // Rebuilding after adding keeps elements already in the case out of the list.
                PopulateAvailableElementsList();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        private void addElements()
        {
            if (targetCase != null)
            {
                foreach (ListViewItem selectedElementListItem in availableElementsListView.SelectedItems)
                {
                    // Rows whose Tag is not an AFBaseElement are skipped.
                    AFBaseElement element = selectedElementListItem.Tag as AFBaseElement;
                    if (element != null)
                    {
                        targetCase.Elements.Add(element);
                    }
                }
            }
        }

        private void availableElementsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Apply follows the selection: it is enabled only while a row is selected.
                if (availableElementsListView.SelectedIndices.Count > 0)
                {
                    applyButton.Enabled = true;
                }
                else
                {
                    applyButton.Enabled = false;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
