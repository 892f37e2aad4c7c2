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
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Chooses a unit of measure: a menu of the UOM classes, each with its units (or the units of
    /// one class). A unit can also be typed by name or abbreviation.
    /// </summary>
    public class AFUOMDropDown : AFMenuDropDown
    {
        public AFUOMDropDown() : base()
        {
        }

        /// <summary>
        /// The UOM classes (or the one class) the control was initialized with.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Collection
        {
            get { return mInitializeObject; }
        }

        /// <summary>
        /// Initializes the control with the units to offer: the UOM classes of a UOM database, one
        /// UOM class, or the UOM database itself.
        /// </summary>
        public override void InitializeObject(object inObj)
        {
            if (DoNotAllowChanges)
            {
                return;
            }
            UOMDatabase database = inObj as UOMDatabase;
            if (database != null)
            {
                inObj = database.UOMClasses;
            }

            UOMClasses classes = inObj as UOMClasses;
            UOMClass uomClass = inObj as UOMClass;
            if (ContextMenuDropDown != null)
            {
                ContextMenuDropDown.UOMClasses = classes;
                ContextMenuDropDown.UOMClass = uomClass;
            }
            mInitializeObject = (object)classes ?? uomClass;
            AddEventHandler(mInitializeObject as IAFChangedEvent);
            RebuildDropDown(true);
        }

        /// <summary>Builds the menu of units again, keeping the chosen unit when asked.</summary>
        public override void RebuildDropDown(bool bRestoreSelectedIndex)
        {
            try
            {
                RebuildingDropDown = true;
                if (bRestoreSelectedIndex)
                {
                    SaveSelectedObject();
                }
                bool initializing = Initializing;
                Initializing = true;
                try
                {
                    Items.Clear();
                    // The none entry comes first, as in the menu.
                    Items.Add(Properties.Resources.LABEL_NoneEntry);
                    if (ContextMenuDropDown != null)
                    {
                        ContextMenuDropDown.RebuildUOMsDropDown(true);
                    }
                }
                finally
                {
                    Initializing = initializing;
                }
                if (bRestoreSelectedIndex)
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

        /// <summary>The chosen unit; null for none.</summary>
        public override object AFSelection
        {
            get
            {
                object selection = base.AFSelection;
                return selection is string ? null : selection;
            }
            set
            {
                if (value == null && Items.Count > 0 && Items[0] is string)
                {
                    base.AFSelection = Items[0];
                    return;
                }
                base.AFSelection = value;
            }
        }

        /// <summary>
        /// The unit with the name or abbreviation (case is ignored): first among the offered units,
        /// then in the UOM database.
        /// </summary>
        public UOM FindUOM(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            text = text.Trim();

            foreach (object item in Items)
            {
                UOM uom = item as UOM;
                if (uom != null && Matches(uom, text))
                {
                    return uom;
                }
            }

            UOMDatabase database = null;
            UOMClasses classes = mInitializeObject as UOMClasses;
            UOMClass uomClass = mInitializeObject as UOMClass;
            try
            {
                if (uomClass != null)
                {
                    foreach (UOM uom in uomClass.UOMs)
                    {
                        if (uom != null && Matches(uom, text))
                        {
                            return uom;
                        }
                    }
                    database = uomClass.Database;
                }
                else if (classes != null)
                {
                    database = classes.Database;
                }
                if (database != null)
                {
                    foreach (UOM uom in database.UOMs)
                    {
                        if (uom != null && Matches(uom, text) && (uomClass == null || object.Equals(uom.Class, uomClass)))
                        {
                            return uom;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        private static bool Matches(UOM uom, string text)
        {
            return string.Equals(uom.Name, text, StringComparison.CurrentCultureIgnoreCase)
                || string.Equals(uom.Abbreviation, text, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Whether the shown text is a unit (or empty / none, which gives null).
        /// </summary>
        public bool TextIsValidUOM(out UOM uom)
        {
            uom = null;
            string text = Text;
            if (string.IsNullOrEmpty(text) || string.Equals(text.Trim(), Properties.Resources.LABEL_NoneEntry, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            UOM selected = base.AFSelection as UOM;
            if (selected != null && Matches(selected, text.Trim()))
            {
                uom = selected;
                return true;
            }
            uom = FindUOM(text);
            return uom != null;
        }

        /// <summary>Units or classes added, removed or renamed change the choices.</summary>
        protected override void object_Changed(object sender, AFChangedEventArgs e)
        {
            if (e != null && e.IsSubObjectEvent)
            {
                RebuildDropDown(true);
            }
        }
    }
}
