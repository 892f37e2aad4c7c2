using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
   /// <summary>
   /// Displays an AF enumeration dropdown with a tree structure representing an Enumeration Set.
   /// </summary>
   public class AFEnumDropDown : AFMenuDropDown
   {
      // used to determine whether it will include a null entry in the approved values list
      protected bool mbIncludeNull;

      // used to store the approved values of the control
      protected AFEnumerationSet mEnumSet;

      // used to exclude an AF enumeration value in the tree
      protected AFEnumerationValue mEnumExclude;

      /// <summary>
      /// The menu item disabled by the last click. It is re-enabled when the context menu next
      /// opens, so that value can be picked again.
      /// </summary>
      ToolStripMenuItem mDisabledItem;

      #region constructors

      /// <summary>
      /// Instantiates a new instance of this class.
      /// </summary>
      public AFEnumDropDown() : base()
      {
      }

      #endregion

      /// <summary>
      /// Determines how to add an object to the dropdown if the Items list is not empty.
      /// </summary>
      /// <param name="inObj"></param>
      protected override void MenuObjectAdded(object inObj)
      {
         // Null is never added, so Items holds only real objects next to the entries
         // RebuildDropDown puts in.
         if(inObj != null)
         {
            Items.Add(inObj);
         }
      }

      /// <summary>
      /// Rebuilds the irregular list of objects.
      /// </summary>
      /// <param name="bRestoreSelectedIndex"></param>
      public override void RebuildDropDown(bool bRestoreSelectedIndex)
      {
         try
         {
            // The flag stays set for the whole rebuild and is cleared in the finally block even if
            // a step throws.
            RebuildingDropDown = true;

            if(bRestoreSelectedIndex)
            {
               // The selection must be saved before Items.Clear drops it. It is restored only
               // after the context menu has been rebuilt.
               SaveSelectedObject();
            }

            Items.Clear();

            // always insert the None entry
            Items.Add(Resources.LABEL_NoneEntry);

            // find the initialized object
            AFEnumerationSet inObj = mInitializeObject as AFEnumerationSet;
            if(ContextMenuDropDown != null)
            {
               // The context menu gets the set, the null option and the excluded value before
               // RebuildEnumsDropDown, so the rebuild uses the current values.
               ContextMenuDropDown.AFEnumerationSet = inObj;
               ContextMenuDropDown.IncludeNull = IncludeNull;
               ContextMenuDropDown.AFEnumerationValueExcluded = EnumerationValueExcluded;

               // over-ride the opening so we can save the selected object
               ContextMenuDropDown.Opening += ContextMenuDropDown_Opening;

               // force rebuilding the drop down for this control
               ContextMenuDropDown.RebuildEnumsDropDown(true);
            }

            if(bRestoreSelectedIndex)
            {
               RestoreSelectedObject();
            }

            SetEditing(false);
            base.RebuildDropDown(bRestoreSelectedIndex);
         }
         finally
         {
            RebuildingDropDown = false;
         }
      }

      /// <summary>
      /// Undoes the disable from the last click, so the previously chosen value is selectable again
      /// after reopening.
      /// </summary>
      void ContextMenuDropDown_Opening(object sender, System.ComponentModel.CancelEventArgs e)
      {
         if(mDisabledItem != null)
         {
            mDisabledItem.Enabled = true;
         }
      }

      /// <summary>
      /// Handles the selection of a value from the dropdown.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected override void contextMenuDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
      {
         base.contextMenuDropDown_ItemClicked(sender, e);

         ToolStripMenuItem item = e.ClickedItem as ToolStripMenuItem;

         // changed per defect 91802, need to disable the context menu selected item so the selected object is saved for restore
         item.Enabled = false;
         // Kept so the Opening handler can re-enable it later.
         mDisabledItem = item;

         // close the dropdown if the selected item has sub items
         if(ContextMenuDropDown != null && item.DropDown != null && item.DropDown.Items.Count > 0)
         {
            ContextMenuDropDown.Hide();
         }
      }

      /// <summary>
      /// Initializes this control with an object derived from AFEnumerationSet.
      /// </summary>
      /// <param name="inObj"></param>
      public override void InitializeObject(object inObj)
      {
         // While changes are not allowed, the bound set and the selection stay as they are.
         if(DoNotAllowChanges)
         {
            return;
         }

         // defect 103053 in which the assets are in the context menu but selected objects come back as enumeration values
         AFEnumerationValue enumVal = inObj as AFEnumerationValue;
         // An enumeration value binds the control to its owning set, and then becomes the
         // selection below.
         if(enumVal != null)
         {
            inObj = enumVal.EnumerationSet;
         }

         // Other inputs skip rebinding but still reach the AFSelection assignment. Passing a set
         // itself, or any non-value, makes the selection null.
         if(inObj is AFEnumerationSet)
         {
            AddEventHandler(inObj as IAFChangedEvent);

            EnumerationSet = inObj as AFEnumerationSet;
            mSelectedObject = inObj;
            mInitializeObject = inObj;

            // false because the selection is assigned right after, so there is nothing to restore.
            RebuildDropDown(false);
         }
         // initialize the selected enumeration value
         AFSelection = enumVal;
      }

      /// <summary>
      /// Responds to an event emanating from the object the control is bound to.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected override void object_Changed(object sender, AFChangedEventArgs e)
      {
         try
         {
            if(IsDisposed)
            { return; }

            // Only sub-object changes to values or sets trigger a rebuild. The rebuild keeps the
            // current selection.
            if(e.IsSubObjectEvent)
            {
               if(e.Identity == AFIdentity.EnumerationValue || e.Identity == AFIdentity.EnumerationSet)
               {
                  // re-synch the control
                  RebuildDropDown(true);
               }
            }
         }
         catch(Exception)
         {
         }
      }

      /// <summary>
      /// Access the individual enumeration set value instance.
      /// </summary>
      protected AFEnumerationSet EnumerationSet
      {
         get
         {
            return mEnumSet;
         }
         set
         {
            mEnumSet = value;
         }
      }

      /// <summary>
      /// Determines if the list should include None.
      /// </summary>
      [DefaultValue(false)]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Includes null selection in the menu selections.")]
      [Category("AF")]
      public bool IncludeNull
      {
         get
         {
            return mbIncludeNull;
         }
         set
         {
            mbIncludeNull = value;

            // The context menu may not exist yet. RebuildDropDown passes the stored field to it
            // again.
            if(ContextMenuDropDown != null)
            {
               ContextMenuDropDown.IncludeNull = value;
            }
         }
      }

      /// <summary>
      /// Access the enumeration value to ignore in the context menu dropdown.
      /// </summary>
      [DefaultValue(false)]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Excludes this enumeration value from the dropdown.")]
      [Category("AF")]
      public AFEnumerationValue EnumerationValueExcluded
      {
         get
         {
            return mEnumExclude;
         }
         set
         {
            mEnumExclude = value;

            if(ContextMenuDropDown != null)
            {
               ContextMenuDropDown.AFEnumerationValueExcluded = value;
            }
         }
      }

      #region overrides

      protected override void OnDropDown(EventArgs e)
      {
         // A hidden control never opens its dropdown.
         if(!Visible)
         {
            return;
         }
         base.OnDropDown(e);
      }

      #endregion
   }
}
