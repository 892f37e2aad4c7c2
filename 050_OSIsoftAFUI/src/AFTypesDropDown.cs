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
    /// Chooses a value type (AFType): basic types, arrays, the enumeration sets of a database and
    /// object types, as a cascading menu. Initialize it with the database whose enumeration sets
    /// are offered. A grid places it over a value type cell as the cell's editor.
    /// </summary>
    public class AFTypesDropDown : AFMenuDropDown, IGridControl
    {
        public AFTypesDropDown() : base()
        {
        }

        #region Choices

        /// <summary>Offers "none" (no type).</summary>
        [DefaultValue(false), Category("AF"), Description("Includes a none entry.")]
        public bool IncludeNull
        {
            get { return ContextMenuDropDown != null && ContextMenuDropDown.IncludeNull; }
            set { if (ContextMenuDropDown != null) ContextMenuDropDown.IncludeNull = value; }
        }

        /// <summary>Offers the object type ("anything").</summary>
        [DefaultValue(false), Category("AF"), Description("Includes the object type.")]
        public bool IncludeObject
        {
            get { return ContextMenuDropDown != null && ContextMenuDropDown.IncludeObject; }
            set { if (ContextMenuDropDown != null) ContextMenuDropDown.IncludeObject = value; }
        }

        /// <summary>The object type is shown as "Anything".</summary>
        [DefaultValue(false), Category("AF"), Description("Shows the object type as anything.")]
        public bool UseAnythingForObject
        {
            get { return ContextMenuDropDown != null && ContextMenuDropDown.UseAnythingForObject; }
            set { if (ContextMenuDropDown != null) ContextMenuDropDown.UseAnythingForObject = value; }
        }

        /// <summary>The "none" entry stands for anything (the object type is then shown plainly).</summary>
        [DefaultValue(true), Category("AF"), Description("Uses the none entry as anything.")]
        public bool UseNullAsTheAnything
        {
            get { return ContextMenuDropDown != null && ContextMenuDropDown.UseNullAsTheAnything; }
            set { if (ContextMenuDropDown != null) ContextMenuDropDown.UseNullAsTheAnything = value; }
        }

        /// <summary>Only the basic types and their arrays (no enumeration sets, no object types).</summary>
        [DefaultValue(false), Category("AF"), Description("Shows the basic and array types only.")]
        public bool ShowBasicAndArrayTypesOnly
        {
            get { return ContextMenuDropDown != null && ContextMenuDropDown.ShowBasicAndArrayTypesOnly; }
            set { if (ContextMenuDropDown != null) ContextMenuDropDown.ShowBasicAndArrayTypesOnly = value; }
        }

        /// <summary>Only the basic types.</summary>
        [DefaultValue(false), Category("AF"), Description("Shows the basic types only.")]
        public bool ShowBasicTypesOnly
        {
            get { return ContextMenuDropDown != null && ContextMenuDropDown.ShowBasicTypesOnly; }
            set { if (ContextMenuDropDown != null) ContextMenuDropDown.ShowBasicTypesOnly = value; }
        }

        /// <summary>Only the enumeration sets of the database.</summary>
        [DefaultValue(false), Category("AF"), Description("Shows the enumeration sets only.")]
        public bool ShowEnumerationSetsOnly
        {
            get { return ContextMenuDropDown != null && ContextMenuDropDown.ShowEnumerationSetsOnly; }
            set { if (ContextMenuDropDown != null) ContextMenuDropDown.ShowEnumerationSetsOnly = value; }
        }

        #endregion

        /// <summary>
        /// Initializes the control with the database whose enumeration sets are offered (null for
        /// none); the menu is built again.
        /// </summary>
        public override void InitializeObject(object inObj)
        {
            if (DoNotAllowChanges)
            {
                return;
            }
            AFDatabase database = inObj as AFDatabase;
            if (database == null && inObj is AFEnumerationSet)
            {
                database = ((AFEnumerationSet)inObj).Database;
            }
            if (ContextMenuDropDown != null)
            {
                ContextMenuDropDown.AFDatabase = database;
            }
            AddEventHandler(database);
            mInitializeObject = database;
            RebuildDropDown(true);
        }

        /// <summary>Builds the menu of types again, keeping the chosen type when asked.</summary>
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
                    if (ContextMenuDropDown != null)
                    {
                        ContextMenuDropDown.RebuildTypesDropDown(true);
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

        /// <summary>
        /// Shows a type the menu does not offer (the type of a value that is stored anyway), so it
        /// can be the selection.
        /// </summary>
        public void AddTemporaryType(AFType type)
        {
            if (type == null)
            {
                return;
            }
            foreach (object item in Items)
            {
                if (object.Equals(item, type))
                {
                    return;
                }
            }
            bool initializing = Initializing;
            Initializing = true;
            try
            {
                Items.Add(type);
            }
            finally
            {
                Initializing = initializing;
            }
        }

        /// <summary>Selects the object type ("anything").</summary>
        public void SetToObjectType()
        {
            foreach (object item in Items)
            {
                AFType type = item as AFType;
                if (type != null && type.IsAnObjectType)
                {
                    AFSelection = type;
                    return;
                }
            }
            AFType objectType = new AFType((object)typeof(object));
            objectType.UseAnythingForObject = UseAnythingForObject;
            AddTemporaryType(objectType);
            AFSelection = objectType;
        }

        /// <summary>Enumeration sets added, removed or renamed in the database change the choices.</summary>
        protected override void object_Changed(object sender, AFChangedEventArgs e)
        {
            if (e != null && e.IsSubObjectEvent && e.Identity == AFIdentity.EnumerationSet && !ShowBasicTypesOnly && !ShowBasicAndArrayTypesOnly)
            {
                RebuildDropDown(true);
            }
        }
    }
}
