using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
   internal partial class AddElementTemplateReferenceDialog : AFFormBase
   {
      /// <summary>
      /// editReferenceTypeVisible shows the check box. excludeTemplate drops theTemplate itself
      /// from the list. theTemplate supplies both the database and the instance type used for
      /// filtering.
      /// </summary>
      public AddElementTemplateReferenceDialog(bool editReferenceTypeVisible, bool excludeTemplate, AFElementTemplate theTemplate)
      {
	 InitializeComponent();

	 editReferenceTypeCheckBox.Visible = editReferenceTypeVisible;
	 // OK stays disabled until the user commits a combo selection, because no entry is
	 // preselected.
	 okButton.Enabled = false;

	 SetDefaultRegistryKey();

	 // InstanceType must be set before FillInTemplateCombo, which filters on it. A null template
	 // leaves it null.
	 if (theTemplate != null)
	 {
	    InstanceType = theTemplate.InstanceType;
	 }

	 FillInTemplateCombo(excludeTemplate, theTemplate);
      }

      protected override void OnHelpRequested(HelpEventArgs hevent)
      {
	 base.OnHelpRequested(hevent);
	 if (hevent.Handled)
	 {
	    return;
	 }

	 // Invoke Help here

	 AFHelp.ShowHelpTopic("AF.chm", "GUID-AD314797-A957-4E5F-88BC-9E64DF3C691C.html");
	 hevent.Handled = true;
      }

      /// <summary>
      /// Get and Set if the Edit Reference Type checkbox should be selected
      /// </summary>
      internal bool EditReferenceType
      {
	 get
	 {
	    return editReferenceTypeCheckBox.Checked;
	 }

	 set
	 {
	    editReferenceTypeCheckBox.Checked = value;
	 }
      }

      /// <summary>
      /// Get the AFElementTemplate that has been selected in the Selection Combo Box
      /// </summary>
      internal AFElementTemplate SelectedChildTemplate
      {
	 get
	 {
	    return potentialChildTemplatesCombo.AFSelection as AFElementTemplate;
	 }
      }

      /// <summary>
      /// Get and Set the AFElementTemplate's Type
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Bindable(false)]
      [Browsable(false)]
      System.Type InstanceType
      {
	 get
	 {
	    return mInstanceType;
	 }

	 set
	 {
	    mInstanceType = value;
	 }
      }

      /// <summary>
      /// Set the allowed types of templates based off of the type of template this one references.
      /// </summary>
      /// <param name="excludeTemplate">A boolean value that determines whether or not to add
      /// all of the valid templates to the selection in the dropdown box or not.</param>
      /// <param name="theTemplate">AFElementTemplate object that is attempting to establish the parent reference in
      /// the reference dialog</param>
      protected void FillInTemplateCombo(bool excludeTemplate, AFElementTemplate theTemplate)
      {
	 potentialChildTemplatesCombo.Items.Clear();

	 if (AFValid(theTemplate))
	 {
	    AFElementTemplates eTemplates = theTemplate.Database.ElementTemplates;
	    if (AFValid(eTemplates))
	    {
	       for (int i = 0; i < eTemplates.Count; i++)
	       {
		  AFElementTemplate currentTemplate = eTemplates[i];
		  if (AFValid(currentTemplate))
		  {
		     // Compared by ID, so another object for the same template is still excluded.
		     if (excludeTemplate == false || (currentTemplate.ID != theTemplate.ID))
                    {
                        if (ValidInstanceType(currentTemplate.InstanceType)) {
                            potentialChildTemplatesCombo.Items.Add(currentTemplate);
                        }
		     }
		  }
	       }
	    }
	 }
      }

      /// <summary>
      /// A null type on either side matches anything. Otherwise the types must be exactly equal, so
      /// a derived type does not match.
      /// </summary>
      private bool ValidInstanceType(System.Type instanceType)
      {
	 if (instanceType == null || InstanceType == null)
	    return true;

	 return InstanceType == instanceType;
      }

      /// <summary>
      /// SelectionChangeCommitted fires only on user action, so setting a selection from code does
      /// not enable OK.
      /// </summary>
      private void potentialChildTemplatesCombo_SelectionChangeCommitted(object sender, EventArgs e)
      {
	 AFComboBox cb = sender as AFComboBox;
	 if (cb != null && cb.AFSelection != null)
	 {
	    okButton.Enabled = true;
	 }
	 else
	 {
	    okButton.Enabled = false;
	 }
      }

      protected override void OnLoad(EventArgs e)
      {
	 base.OnLoad(e);

	 string dialogCaption = null;
	 string referenceCaption = null;

	 // For any other instance type, the captions stay as the designer set them.
	 if (InstanceType == typeof(AFTransfer))
	 {
	    dialogCaption = Properties.Resources.LABEL_AddTransferTemplateReference;
	    referenceCaption = Properties.Resources.LABEL_ChildTransferReferenceTemplate;
	 }
	 else if (InstanceType == typeof(AFEventFrame))
	 {
	    dialogCaption = Properties.Resources.LABEL_AddEventFrameTemplateReference;
	    referenceCaption = Properties.Resources.LABEL_ChildEventFrameReferenceTemplate;
	 }
	 else if (InstanceType == typeof(OSIsoft.AF.Modeling.AFModel))
	 {
	    dialogCaption = Properties.Resources.LABEL_AddModelTemplateReference;
	    referenceCaption = Properties.Resources.LABEL_ChildModelReferenceTemplate;
	 }
	 else if (InstanceType == typeof(OSIsoft.AF.Analysis.AFAnalysis))
	 {
	    dialogCaption = Properties.Resources.LABEL_AddAnalysisTemplateReference;
	    referenceCaption = Properties.Resources.LABEL_ChildAnalysisReferenceTemplate;
	 }
	 else if (InstanceType == typeof(OSIsoft.AF.Analysis.AFCase))
	 {
	    dialogCaption = Properties.Resources.LABEL_AddCaseTemplateReference;
	    referenceCaption = Properties.Resources.LABEL_ChildCaseReferenceTemplate;
	 }

	 // A null or empty resource string also leaves the designer text in place.
	 if (!String.IsNullOrEmpty(dialogCaption))
	 {
	    Text = dialogCaption;
	 }
	 if (!String.IsNullOrEmpty(referenceCaption))
	 {
	    label1.Text = referenceCaption;
	 }
      }

      System.Type mInstanceType;
   }
}
