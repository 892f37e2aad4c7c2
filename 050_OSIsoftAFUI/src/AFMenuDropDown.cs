using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Raised by an <see cref="AFContextMenuStrip"/> after it added menu items for objects, so the
    /// control showing the menu can offer the same objects.
    /// </summary>
    internal delegate void MenuItemsAddedHandler(object sender, MenuItemsAddedArgs e);

    /// <summary>
    /// A combo box whose choices open as a (cascading) AF context menu instead of a flat list:
    /// value types grouped into basic, array, enumeration and object types, units of measure by
    /// class, enumeration values as a tree, attribute properties. The menu is built by an
    /// <see cref="AFContextMenuStrip"/>; every object it offers is also put in the combo's items, so
    /// the chosen one shows as the combo's text and selection.
    /// </summary>
    public class AFMenuDropDown : AFComboBox, IContextMenuContainer
    {
        /// <summary>The object chosen in the menu (or set through AFSelection).</summary>
        protected object mSelectedObject;

        /// <summary>The object the control was initialized with (the database, the UOM classes...).</summary>
        protected object mInitializeObject;

        private AFContextMenuStrip mContextMenuDropDown;
        private bool mRebuildingDropDown;
        private bool mDoNotAllowChanges;
        private object mSavedSelectedObject;
        private bool mSavedSelection;
        private IAFChangedEvent mEventObject;
        private EventHandler<AFChangedEventArgs> mEventHandler;

        public AFMenuDropDown() : base()
        {
            // The choices come from the menu: the list part stays closed.
            DropDownHeight = 1;
            IntegralHeight = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveEventHandler();
                if (mContextMenuDropDown != null)
                {
                    EventArming(mContextMenuDropDown, false, false);
                    mContextMenuDropDown.MenuItemsAdded -= new MenuItemsAddedHandler(ContextMenuDropDown_MenuItemsAdded);
                    mContextMenuDropDown.Dispose();
                    mContextMenuDropDown = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Menu

        /// <summary>The menu the choices are shown in (made on first use).</summary>
        internal AFContextMenuStrip ContextMenuDropDown
        {
            get
            {
                if (mContextMenuDropDown == null && !IsDisposed)
                {
                    mContextMenuDropDown = new AFContextMenuStrip();
                    mContextMenuDropDown.Name = "contextMenuDropDown";
                    mContextMenuDropDown.ShowImageMargin = false;
                    mContextMenuDropDown.CausesValidation = false;
                    mContextMenuDropDown.RightToLeft = RightToLeft;
                    mContextMenuDropDown.ContextMenuContainer = this;
                    mContextMenuDropDown.MenuItemsAdded += new MenuItemsAddedHandler(ContextMenuDropDown_MenuItemsAdded);
                }
                return mContextMenuDropDown;
            }
        }

        /// <summary>
        /// Makes a menu of the objects of a list (one item per object, with check marks when asked),
        /// for controls that show their choices as a menu (the multi-select and text drop-downs).
        /// </summary>
        internal static AFContextMenuStrip CreateContextMenuStrip(string name, IList list, bool includeChecks, Control owner)
        {
            AFContextMenuStrip strip = new AFContextMenuStrip();
            strip.SuspendLayout();
            try
            {
                strip.Name = name;
                strip.ShowImageMargin = false;
                strip.ShowCheckMargin = includeChecks;
                strip.CausesValidation = false;
                if (owner != null)
                {
                    strip.RightToLeft = owner.RightToLeft;
                    strip.Font = owner.Font;
                }
                if (list != null)
                {
                    foreach (object item in list)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        string text = item as string ?? AFHelper.GetName(item);
                        if (string.IsNullOrEmpty(text))
                        {
                            text = item.ToString();
                        }
                        ToolStripMenuItem menuItem = new ToolStripMenuItem(text);
                        menuItem.Tag = item;
                        menuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
                        menuItem.CheckOnClick = includeChecks;
                        strip.Items.Add(menuItem);
                    }
                }
                if (includeChecks)
                {
                    // Checking several items keeps the menu open.
                    strip.Closing += delegate (object sender, ToolStripDropDownClosingEventArgs e)
                    {
                        if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
                        {
                            e.Cancel = true;
                        }
                    };
                }
            }
            finally
            {
                strip.ResumeLayout(false);
            }
            return strip;
        }

        /// <summary>
        /// Attaches (or detaches, emptying the menu when asked) the click and close handlers of the
        /// menu and all its submenus.
        /// </summary>
        public void EventArming(ContextMenuStrip strip, bool bArmEvents, bool bClearItems)
        {
            if (strip == null)
            {
                return;
            }
            for (int index = 0; index < strip.Items.Count; index++)
            {
                ToolStripMenuItem item = strip.Items[index] as ToolStripMenuItem;
                if (item != null && item.HasDropDownItems)
                {
                    EventArming(item.DropDown as ContextMenuStrip, bArmEvents, bClearItems);
                }
            }

            // Detached first, so arming twice does not attach twice.
            strip.ItemClicked -= new ToolStripItemClickedEventHandler(contextMenuDropDown_ItemClicked);
            strip.Closing -= new ToolStripDropDownClosingEventHandler(contextMenuDropDown_Closing);
            strip.Closed -= new ToolStripDropDownClosedEventHandler(contextMenuDropDown_Closed);
            if (bArmEvents)
            {
                strip.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuDropDown_ItemClicked);
                strip.Closing += new ToolStripDropDownClosingEventHandler(contextMenuDropDown_Closing);
                strip.Closed += new ToolStripDropDownClosedEventHandler(contextMenuDropDown_Closed);
            }
            else if (bClearItems)
            {
                strip.Items.Clear();
            }
        }

        private void ContextMenuDropDown_MenuItemsAdded(object sender, MenuItemsAddedArgs e)
        {
            if (e == null || e.AddedObjects == null)
            {
                return;
            }
            foreach (object added in e.AddedObjects)
            {
                MenuObjectAdded(added);
            }
        }

        /// <summary>
        /// An object the menu offers; it is added to the combo's items (once) so it can be shown as
        /// the selection.
        /// </summary>
        protected virtual void MenuObjectAdded(object inObj)
        {
            if (inObj != null && !Items.Contains(inObj))
            {
                Items.Add(inObj);
            }
        }

        /// <summary>
        /// A menu item was chosen: its object becomes the selection, as a user edit.
        /// </summary>
        protected virtual void contextMenuDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem item = e.ClickedItem as ToolStripMenuItem;
            if (item == null || item.HasDropDownItems)
            {
                // A submenu header only opens its submenu.
                return;
            }
            if (DoNotAllowChanges || ReadOnly)
            {
                return;
            }

            object selected = item.Tag;
            mSelectedObject = selected;
            bool initializing = Initializing;
            try
            {
                Initializing = true;
                if (selected == null)
                {
                    // The "none" entry.
                    SelectedIndex = Items.Count > 0 && IsNoneEntry(Items[0]) ? 0 : -1;
                }
                else
                {
                    MenuObjectAdded(selected);
                    SelectedItem = selected;
                }
            }
            finally
            {
                Initializing = initializing;
            }
            OnSelectionChangeCommitted(EventArgs.Empty);
        }

        /// <summary>Lets the menu close; controls with check marks keep it open after a click.</summary>
        protected virtual void contextMenuDropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
        }

        /// <summary>The menu closed: the focus comes back to the combo.</summary>
        protected virtual void contextMenuDropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (sender == mContextMenuDropDown && !IsDisposed && CanFocus && !Focused)
            {
                Focus();
            }
        }

        private static bool IsNoneEntry(object item)
        {
            return item is string && string.Equals((string)item, Properties.Resources.LABEL_NoneEntry, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Opening the combo shows the menu below it, on the current selection.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            if (ReadOnly || !VisibleChoice || !IsHandleCreated)
            {
                return;
            }
            AFContextMenuStrip menu = ContextMenuDropDown;
            if (menu == null)
            {
                return;
            }
            if (menu.Items.Count == 0 && mInitializeObject != null)
            {
                RebuildDropDown(true);
            }
            if (menu.Items.Count == 0)
            {
                return;
            }
            BeginInvoke(new MethodInvoker(delegate
            {
                if (IsDisposed)
                {
                    return;
                }
                DroppedDown = false;
                menu.Show(this, new Point(0, Height));
                object selection = AFSelection;
                if (selection != null)
                {
                    menu.SelectMenuItem(selection);
                }
            }));
        }

        #endregion

        #region Content

        /// <summary>True while the menu and the items are rebuilt (changes of the selection then are not edits).</summary>
        protected bool RebuildingDropDown
        {
            get { return mRebuildingDropDown; }
            set { mRebuildingDropDown = value; }
        }

        /// <summary>While set, the object and the selection of the control are not changed.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DoNotAllowChanges
        {
            get { return mDoNotAllowChanges; }
            set { mDoNotAllowChanges = value; }
        }

        /// <summary>
        /// Rebuilds the choices from the initialized object; the derived controls build the menu
        /// and then call this to finish (the items are arranged and the text shown again).
        /// </summary>
        public virtual void RebuildDropDown(bool bRestoreSelectedIndex)
        {
            Uninitialized = false;
            if (ContextMenuDropDown != null)
            {
                ContextMenuDropDown.RightToLeft = RightToLeft;
            }
            Invalidate();
        }

        /// <summary>Remembers the selection before the items are rebuilt.</summary>
        protected void SaveSelectedObject()
        {
            mSavedSelectedObject = AFSelection;
            mSavedSelection = true;
        }

        /// <summary>Selects again what <see cref="SaveSelectedObject"/> remembered.</summary>
        protected void RestoreSelectedObject()
        {
            if (!mSavedSelection)
            {
                return;
            }
            mSavedSelection = false;
            object saved = mSavedSelectedObject;
            mSavedSelectedObject = null;
            if (saved != null && !Items.Contains(saved))
            {
                bool found = false;
                foreach (object item in Items)
                {
                    if (object.Equals(item, saved))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    MenuObjectAdded(saved);
                }
            }
            AFSelection = saved;
        }

        /// <summary>
        /// Initializes the control with the object its choices come from; the derived controls
        /// take what they need from it.
        /// </summary>
        public virtual void InitializeObject(object inObj)
        {
            if (DoNotAllowChanges)
            {
                return;
            }
            IList list = inObj as IList;
            if (list != null && !(inObj is IAFChangedEvent))
            {
                InitializeObject(list);
                mInitializeObject = inObj;
                return;
            }
            AddEventHandler(inObj as IAFChangedEvent);
            mInitializeObject = inObj;
            RebuildDropDown(true);
        }

        /// <summary>The chosen object; setting it selects it (adding it to the items when needed).</summary>
        public override object AFSelection
        {
            get { return base.AFSelection; }
            set
            {
                if (DoNotAllowChanges)
                {
                    return;
                }
                mSelectedObject = value;
                base.AFSelection = value;
            }
        }

        #endregion

        #region Events of the initialized object

        /// <summary>Follows the changes of the object the choices come from.</summary>
        protected void AddEventHandler(IAFChangedEvent changedEvent)
        {
            if (object.ReferenceEquals(changedEvent, mEventObject))
            {
                return;
            }
            RemoveEventHandler();
            if (changedEvent == null)
            {
                return;
            }
            try
            {
                mEventHandler = new EventHandler<AFChangedEventArgs>(object_ChangedEvent);
                changedEvent.Changed += mEventHandler;
                mEventObject = changedEvent;
            }
            catch (Exception)
            {
                mEventObject = null;
                mEventHandler = null;
            }
        }

        private void RemoveEventHandler()
        {
            if (mEventObject != null && mEventHandler != null)
            {
                try
                {
                    mEventObject.Changed -= mEventHandler;
                }
                catch (Exception)
                {
                }
            }
            mEventObject = null;
            mEventHandler = null;
        }

        private void object_ChangedEvent(object sender, AFChangedEventArgs e)
        {
            try
            {
                if (IsDisposed)
                {
                    return;
                }
                if (InvokeRequired)
                {
                    if (IsHandleCreated)
                    {
                        BeginInvoke(new EventHandler<AFChangedEventArgs>(object_ChangedEvent), new object[] { sender, e });
                    }
                    return;
                }
                object_Changed(sender, e);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A change of the followed object: by default the choices are built again, keeping the
        /// selection.
        /// </summary>
        protected virtual void object_Changed(object sender, AFChangedEventArgs e)
        {
            if (e != null && e.IsSubObjectEvent)
            {
                RebuildDropDown(true);
            }
        }

        #endregion
    }
}
