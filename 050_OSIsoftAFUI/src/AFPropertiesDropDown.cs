using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{

   /// <summary>
   /// Drops down the available configuration properties for an attribute.
   /// </summary>
   public class AFPropertiesDropDown : AFMenuDropDown
   {
      /// <summary>
      /// The current culture's list separator, for example "," or ";", captured per instance.
      /// </summary>
      string SEPARATOR = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

      #region constructors

      /// <summary>
      /// Instantiates a new instance of this class.
      /// </summary>
      public AFPropertiesDropDown()
         : base()
      {
         // A one-character separator gets a trailing space, so "," becomes ", " and labels read
         // "Hi, Lo". Longer separators are used unchanged.
         if(SEPARATOR.Length == 1)
         {
            SEPARATOR += " ";
         }
      }
      #endregion

      /// <summary>
      /// Rebuilds the irregular list of objects.
      /// </summary>
      /// <param name="bRestoreSelectedIndex"></param>
      public override void RebuildDropDown(bool bRestoreSelectedIndex)
      {
         try
         {
            RebuildingDropDown = true;

            if(bRestoreSelectedIndex)
            {
               SaveSelectedObject();
            }

            Items.Clear();

            if(ContextMenuDropDown != null)
            {
               ContextMenuDropDown.ShowImageMargin = true;
               ContextMenuDropDown.RebuildPropertiesDropDown(true);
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
      /// Handles selection of an item from the dropdown.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected override void contextMenuDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
      {
         base.contextMenuDropDown_ItemClicked(sender, e);
      }

      /// <summary>
      /// Handles closing of the dropdown.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected override void contextMenuDropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
      {
         // Clicking an item keeps the menu open, so several items can be toggled in one pass.
         // Other close reasons, such as Escape, close it.
         if(e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
         {
            e.Cancel = true;
         }
         // else pressed Escape was pressed and dropdown will close
      }

      #region overrides

      protected override void OnDropDown(EventArgs e)
      {
         if(!Visible)
         {
            return;
         }
         base.OnDropDown(e);
      }

      #endregion

      /// <summary>
      /// Update the displayed text and keep track of the selected item. Called from right-click Apply internally.
      /// </summary>
      /// <param name="e"></param>
      internal void SetSelected(ToolStripItemClickedEventArgs e = null)
      {
         // Items is replaced by the single summary string, so the box shows exactly the checked
         // names.
         string sel = GetCheckedItemsString(e);
         Items.Clear();
         Items.Add(sel);
         SelectedItem = sel;
      }

      /// <summary>
      /// Create the display label for a mix of configuration settings for an attribute.
      /// </summary>
      /// <returns></returns>
      private string GetCheckedItemsString(ToolStripItemClickedEventArgs e = null)
      {
         StringBuilder sb = new StringBuilder();
         // recursively to find the checked items in the drop down
         foreach(ToolStripItem item in ContextMenuDropDown.Items)
         {
            if(item is ToolStripMenuItem)
            {
               RecursiveGetCheckedItemsString((ToolStripMenuItem)item, e, sb);
            }
         }

         if(sb.Length > 0)
         {
            // Drops the separator after the last name: "Hi, Lo, " becomes "Hi, Lo". If nothing is
            // checked, the None label is shown.
            sb.Remove(sb.Length - SEPARATOR.Length, SEPARATOR.Length);
         }
         else
         {
            sb.Append(Resources.LABEL_NoneEntry);
         }

         return sb.ToString();
      }

      /// <summary>
      /// Recursively find individual items in the context menu dropdown list to build up the label.
      /// We need to handle the case where the Show Configuration was clicked because Checked was false,
      /// but now it is in the middle of changing because we haven't closed and repainted the value yet.
      /// </summary>
      /// <param name="item"></param>
      /// <param name="sb"></param>
      private void RecursiveGetCheckedItemsString(ToolStripMenuItem item, ToolStripItemClickedEventArgs e, StringBuilder sb)
      {
         // Only leaf items contribute names. An item with sub-items only recurses into them.
         // During the click, the clicked item's Checked still holds its old value, so it counts
         // when that value is false. Every other item counts when it is checked. With e null, only
         // checked items count.
         if(item.DropDown.Items.Count > 0)
         {
            foreach(ToolStripItem childItem in item.DropDown.Items)
            {
               if(childItem is ToolStripMenuItem)
               {
                  RecursiveGetCheckedItemsString((ToolStripMenuItem)childItem, e, sb);
               }
            }
         }
         else if((e?.ClickedItem == item && item.Checked == false)
            || (e?.ClickedItem != item && item.Checked))
         {
            sb.Append(item.Name).Append(SEPARATOR);
         }
      }

      /// <summary>
      /// Reset the Checked boolean value in the dropdown items.
      /// We turn off the other selected options and check the one selected.
      /// </summary>
      /// <param name="trait"></param>
      internal void UpdateItems(AFAttributeTrait trait, ToolStripMenuItem item)
      {
         // Walks every top-level menu item. The item being checked keeps the state the click gave
         // it.
         foreach(ToolStripItem childItem in ContextMenuDropDown.Items)
         {
            if(childItem is ToolStripMenuItem)
            {
               RecursiveCheckItems(trait, (ToolStripMenuItem)childItem, item);
            }
         }
      }

      private void RecursiveCheckItems(AFAttributeTrait trait, ToolStripMenuItem item, ToolStripMenuItem checkingItem )
      {
         if(item == checkingItem)
         {
            return;
         }
         else if(item.Tag != null)
         {
            // Items with a Tag are trait leaves. Recursion stops at them, so their own sub-items
            // are never visited.
            AFHelper.AFAttributePropertyValues val = (AFHelper.AFAttributePropertyValues)item.Tag;
            AFAttributeTrait tag = val.GetTrait();
            // can happen in the AFTreeView context menu that this value will be null
            if(tag == null)
            {
               // Checked is left unchanged for such an item.
               return;
            }
            // Only the item whose trait matches ends up checked, and every other tagged leaf is
            // cleared. This makes the choice exclusive.
            if(trait == tag)
            {
               item.Checked = true;
               return;
            }
            else
            {
               item.Checked = false;
            }
         }
         else if(item.DropDown.Items.Count > 0)
         {
            foreach(ToolStripItem childItem in item.DropDown.Items)
            {
               if(childItem is ToolStripMenuItem)
               {
                  RecursiveCheckItems(trait, (ToolStripMenuItem)childItem, checkingItem);
               }
            }
         }
      }

      /// <summary>
      /// Build the content of the dropdown list.
      /// </summary>
      /// <param name="trait"></param>
      /// <param name="attribute"></param>
      /// <param name="assumeMultiples"></param>
      /// <returns></returns>
      internal ToolStripMenuItem GetItemForTrait(AFAttributeTrait trait, IAFAttribute attribute, bool assumeMultiples=false)
      {
         var enabled = false;
         var plural = false;
         // The tooltip and enabled state come from AFOperations. The checks below can only turn
         // enabled off, never on.
         string tip = AFOperations.GetToolTipAndIsEnabled(attribute, trait, out enabled);
         string item = trait.Abbreviation;
         if(trait == AFAttributeTrait.Reason)
         {
            // override in case of translation
            item = Resources.LABEL_Reason;
            // For several attributes at once, Reason is still listed but disabled, with the
            // multi-attribute tooltip.
            if(assumeMultiples && enabled)
            {
               enabled = false;
               plural = true;
            }
         }
         // if they are a mix we can only set certain things
         else if(assumeMultiples && enabled
            && (AFAttributeTrait.AllLimits.Contains(trait)
            || AFAttributeTrait.AllLocations.Contains(trait)
            || AFAttributeTrait.AllHealth.Contains(trait)))
         {
            // The same applies to limit, location and health traits. All other traits keep the
            // enabled state returned above.
            enabled = false;
            plural = true;
         }
         if(plural)
         {
            // The tooltip names the displayed text, so Reason appears under its localized label.
            tip = string.Format(Resources.TT_TraitNotSelectableForMultipleAttributes, item);
         }
         // defect T84347, Naming Conventions for Context Menu in AFEditor, localize these strings to follow same naming as reports
         return new ToolStripMenuItem()
         {
            Name = item,
            Text = item,
            Tag = trait.GetEnum(),
            ToolTipText = tip,
            Checked = attribute.Trait == trait,
            Enabled = enabled,
            CheckOnClick = true
         };
      }
   }
}
