using System;
using System.Windows.Forms;
using OSIsoft.AF.UnitsOfMeasure;
using System.Collections.Specialized;
using OSIsoft.AF.Asset;
using System.ComponentModel;

namespace OSIsoft.AF.UI
{
   internal partial class AddBaseUOMDialog : AFFormBase
   {
      /// <summary>
      /// Initializes a new instance of the AddBaseUOMDialog class
      /// </summary>
      public AddBaseUOMDialog()
      {
         InitializeComponent();
         // The designer sets a minimum of 1. These lines widen the range to the full short range
         // (-32768 to 32767), so Convert.ToInt16 in Power cannot overflow, and zero or negative
         // powers can be entered.
         numericBasePower.Maximum = (decimal) short.MaxValue;
         numericBasePower.Minimum = (decimal) short.MinValue;
         SetDefaultRegistryKey();
      }

      /// <summary>
      /// Put your code here that needs to run before the dialog is shown.
      /// </summary>
      protected override void InitializeShowDialog()
      {
	 // Cleared on every showing so that reopening the same dialog does not list classes twice.
	 cmbBaseUOMClasses.Items.Clear();

	 // With no UOMClass set, the combo stays empty and nothing is selected.
	 if (mUOMClass != null)
	 {
	    // Read from the registry the previous selected UOMClass
	    string previousSelectedClassName = UserSettings.GetRegistryString(RegistryKey, ksUOMClassName, String.Empty);
	    // BaseClassUOMs builds a new dictionary on each get, so it is read once before the loop.
	    HybridDictionary baseClass = BaseClassUOMs;

	    int classIndex = -1;
	    // Only base classes are offered. A class already used as a base of mUOMClass is skipped,
	    // and so is mUOMClass itself.
	    cmbBaseUOMClasses.PrepareSort(mUOMClass.Database.UOMClasses);
	    foreach (OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass in mUOMClass.Database.UOMClasses)
	    {
	       if (uomClass != null && uomClass.IsBaseClass)
	       {
		  if (baseClass == null || (!baseClass.Contains(uomClass)))
		  {
		     if (uomClass != mUOMClass)
		     {
			int index = cmbBaseUOMClasses.Items.Add(uomClass);
			if (uomClass.Name == previousSelectedClassName)
			{
			   classIndex = index;
			}
		     }
		  }
	       }
	    }

	    // The saved name is restored only if that class is still offered. Otherwise the first
	    // entry is selected. An empty list leaves no selection.
	    if (classIndex >= 0)
	    {
	       cmbBaseUOMClasses.SelectedIndex = classIndex;
               return;
	    }
	    else
	    {
	       if (cmbBaseUOMClasses.Items.Count > 0)
	       {
		  cmbBaseUOMClasses.SelectedIndex = 0;
	       }
	    }
	 }
      }

      /// <summary>
      /// Put your code here that needs to run after the dialog is closed.
      /// </summary>
      protected override void EndShowDialog(DialogResult dr)
      {
	 // Persist the current UOMClass in the registry.

	 if (dr == DialogResult.OK)
	 {
	    // The name is saved only on OK, so Cancel keeps the previously saved choice.
	    var cbSelectItem = cmbBaseUOMClasses.SelectedItem;
	    if (cbSelectItem != null)
	    {
	       UOMClass uomClass = cbSelectItem as UOMClass;
	       if (uomClass != null)
	       {
		  UserSettings.SaveRegistryString(RegistryKey, ksUOMClassName, uomClass.Name);
	       }
	    }
	 }
      }

      protected HybridDictionary BaseClassUOMs
      {
	 get
	 {
	    // Keyed by UOMClass, with the power as the value. A class listed twice keeps the last
	    // power. The result is never null: it is empty when there is no UOMClass or no base
	    // classes.
	    HybridDictionary ret = new HybridDictionary();

	    if (UOMClass != null)
	    {
	       UOMBaseClasses uomBaseClasses = UOMClass.BaseClasses;
	       if (uomBaseClasses != null)
	       {
		  foreach (UOMBaseClass baseClass in uomBaseClasses)
		  {
		     if (baseClass != null)
		     {
			if (baseClass.Class != null)
			{
			   ret[baseClass.Class] = baseClass.Power;
			}
		     }
		  }
	       }
	    }
	    return ret;
	 }
      }

      /// <summary>
      /// Get or set the UOMClass to which a base class is added
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Bindable(false)]
      [Browsable(false)]
      public UOMClass UOMClass
      {
	 get
	 {
	    return mUOMClass;
	 }

	 set
	 {
	    mUOMClass = value;
	 }
      }

      /// <summary>
      /// Get the selected UOMClass
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Bindable(false)]
      [Browsable(false)]
      public UOMClass SelectedUOMClass
      {
	 get
	 {
	    return cmbBaseUOMClasses.AFSelection as UOMClass;
	 }
      }

      /// <summary>
      /// Get the selected power
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Bindable(false)]
      [Browsable(false)]
      public short Power
      {
	 get
	 {
	    short power = 1;
	    if (numericBasePower != null)
	    {
	       power = Convert.ToInt16(numericBasePower.Value);
	    }
	    return power;
	 }
      }

      protected override void OnHelpRequested(HelpEventArgs hevent)
      {
	 base.OnHelpRequested(hevent);
	 // If an earlier handler marked the event handled, this help topic is not shown.
	 if (hevent.Handled)
	 {
	    return;
	 }

	 // Invoke Help here

	 AFHelp.ShowHelpTopic("AF.chm", "GUID-B6ABBFA8-22EE-42E3-84F3-BBAA638EFE58.html");
	 hevent.Handled = true;
      }

      protected const string ksUOMClassName = "UOMClass";
      protected UOMBaseClasses mCurrentUOMClasses;
      protected UOMBaseClasses mUOMBaseClasses;
      protected UOMClass mUOMClass;
    }
}
