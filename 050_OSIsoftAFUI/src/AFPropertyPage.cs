using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Base of the property pages that show and edit one AF object (or a selection of them). A page is
    /// given its object through <see cref="AFObject"/> (or <see cref="AFSetObject"/>), fills its controls
    /// in <see cref="FillInFields"/>, follows the object's changes, and writes the user's edits either at
    /// once (<see cref="UpdateImmediately"/>, as in the explorer) or when <see cref="Save"/> is called (as
    /// in a property sheet with OK and Apply).
    /// </summary>
    public partial class AFPropertyPage : AFBaseEventControl
    {
        protected object mAFObject;
        protected object mAFContext;
        protected string mAFPath;
        protected object mAFFilter;
        protected object mAFSelection;
        /// <summary>The objects of a multiple selection shown by the page.</summary>
        protected object[] mObjects;
        /// <summary>The control that gets the focus back when writing its value failed.</summary>
        protected Control mSetFocusControl;

        private readonly List<Control> mNoCheckOutControls = new List<Control>();
        private bool mUpdateImmediately = true;

        public event ItemDoubleClickEventHandler ItemDoubleClick;

        #region object

        /// <summary>The object the page shows; setting it reloads the page and follows the new object.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object AFObject
        {
            get { return mAFObject; }
            set
            {
                if (IgnoreBaseUpdateLoad)
                {
                    mAFObject = value;
                    mObjects = value as object[];
                    return;
                }
                RemoveAllAFEvents();
                mAFObject = value;
                mObjects = value as object[];
                // Pages refine this in FillInFields (e.g. a template page is invalid for a
                // deleted template's attribute list).
                mIsValidAFObject = AFHelper.AFValid(value);
                PageDirtyFlag = false;
                FillInFields();
                AddObjectEvent(value);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object AFContext
        {
            get { return mAFContext; }
            set { mAFContext = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string AFPath
        {
            get { return mAFPath; }
            set { mAFPath = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object AFFilter
        {
            get { return mAFFilter; }
            set { mAFFilter = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFSelection
        {
            get { return mAFSelection; }
            set { mAFSelection = value; }
        }

        /// <summary>The path of the selection within the page.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string AFSelectedPath
        {
            get { return mAFPath; }
        }

        /// <summary>Gives the page its object with the context, path and filter it was reached by.</summary>
        public virtual void AFSetObject(object afobject, object afcontext, string afpath, object affilter)
        {
            mAFContext = afcontext;
            mAFPath = afpath;
            mAFFilter = affilter;
            AFObject = afobject;
        }

        /// <summary>The name of the shown object, for message captions.</summary>
        protected string AFObjectName
        {
            get { return AFHelper.GetName(mAFObject); }
        }

        /// <summary>Set while a derived page swaps its object itself, so the base neither reloads nor re-follows it.</summary>
        protected bool IgnoreBaseUpdateLoad { get; set; }

        #endregion

        #region writing

        /// <summary>Whether edits are written to the object as soon as a field is left.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected virtual bool UpdateImmediately
        {
            get { return mUpdateImmediately; }
            set { mUpdateImmediately = value; }
        }

        /// <summary>Whether changes are written to the server (checked in) at once, as well as to the object.</summary>
        protected internal bool WriteChangesImmediately { get; set; }

        /// <summary>Keeps a page in immediate mode even inside a property sheet.</summary>
        protected internal bool AlwayUpdateImmediately { get; set; }

        /// <summary>
        /// Decides the writing mode from the window the page is in: in a property sheet (OK/Apply) edits wait
        /// for <see cref="Save"/>, elsewhere they are written at once.
        /// </summary>
        protected void SetUpdateImmediately()
        {
            UpdateImmediately = AlwayUpdateImmediately || !(FindForm() is AFPropertySheet);
            PostUpdateImmediatelyComplete();
        }

        /// <summary>Called after the writing mode was decided, so controls can follow it.</summary>
        protected virtual void PostUpdateImmediatelyComplete()
        {
        }

        /// <summary>Whether the page has edits not written yet.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsDirty
        {
            get { return PageDirtyFlag; }
        }

        /// <summary>Set while the page writes its edits.</summary>
        protected bool CommittingChanges { get; set; }

        /// <summary>Set while the page fills its controls.</summary>
        protected bool FillingInFields { get; set; }

        /// <summary>Set when the user emptied a field that must not be empty.</summary>
        protected bool FieldCleared { get; set; }

        /// <summary>Writes the edits of the page; true when all could be written.</summary>
        public virtual bool Save()
        {
            PageDirtyFlag = false;
            return true;
        }

        /// <summary>Whether the text of the box differs from the object's value.</summary>
        protected bool Changed(string value, Control textBox)
        {
            string text = textBox == null ? null : textBox.Text;
            return !string.Equals(value ?? string.Empty, text ?? string.Empty, StringComparison.Ordinal);
        }

        /// <summary>Puts the focus back on the control whose value could not be written.</summary>
        public virtual void ResetControlFocus()
        {
            Control control = mSetFocusControl;
            mSetFocusControl = null;
            if (control != null && control.CanFocus)
                control.Focus();
        }

        /// <summary>Whether the page shows a value but allows no changes.</summary>
        protected bool ReadOnlyState
        {
            get { return ReadOnly || IsSecurityReadOnly; }
        }

        /// <summary>Controls that stay usable although the object is not checked out.</summary>
        protected void AddNoCheckOutControl(Control control)
        {
            if (control != null && !mNoCheckOutControls.Contains(control))
                mNoCheckOutControls.Add(control);
        }

        /// <summary>Enables or locks the controls of the page for the user's rights on the object.</summary>
        protected virtual void OnUpdateSecurity(Control.ControlCollection controls, bool bLocked)
        {
            foreach (Control control in controls)
            {
                if (mNoCheckOutControls.Contains(control) || control is Label)
                    continue;
                TextBoxBase textBox = control as TextBoxBase;
                if (textBox != null)
                    textBox.ReadOnly = bLocked;
                else if (control is ButtonBase || control is ListControl || control is AFBaseUserControl)
                    control.Enabled = !bLocked;
            }
        }

        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);
            OnUpdateSecurity(Controls, bReadOnly);
        }

        #endregion

        #region filling

        /// <summary>Empties the controls when there is no valid object.</summary>
        protected virtual void ClearFields()
        {
        }

        protected override void LoadUpdate()
        {
            base.LoadUpdate();
            if (mAFObject != null)
                FillInFields();
        }

        #endregion

        #region change events of the object

        /// <summary>A followed object changed: the page is reloaded on the UI thread unless it is writing itself.</summary>
        protected override void object_Changed(object sender, AFChangedEventArgs e)
        {
            if (CommittingChanges || Initializing)
                return;
            base.object_Changed(sender, e);
        }

        #endregion

        #region categories

        /// <summary>Shows the categories in the categories control.</summary>
        protected void UpdateCategoriesText(AFCategoriesCtrl afCategories, AFCategories categories)
        {
            if (afCategories != null)
                afCategories.Text = categories == null ? string.Empty : string.Join(AFHelper.ksListDelimiter, categories.Select(c => c.Name));
        }

        /// <summary>Shows a categories text (names joined with the list delimiter) in the categories control.</summary>
        protected void UpdateCategoriesText(AFCategoriesCtrl afCategories, string categoriesText)
        {
            if (afCategories != null)
                afCategories.Text = categoriesText ?? string.Empty;
        }

        /// <summary>
        /// Writes the categories typed in the control to the object's categories; true when they changed.
        /// Unknown names are reported and the control gets the focus back.
        /// </summary>
        protected bool UpdateCategories(AFCategoriesCtrl afCategories, AFCategories categories, bool showError)
        {
            if (afCategories == null || categories == null)
                return false;
            List<string> names = afCategories.Text.Split(new[] { AFHelper.ksListDelimiter[0] }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => n.Trim()).Where(n => n.Length > 0).ToList();
            List<string> current = categories.Select(c => c.Name).ToList();
            if (names.Count == current.Count && !names.Except(current, StringComparer.OrdinalIgnoreCase).Any())
                return false;
            try
            {
                AddRemoveCategories(afCategories, categories, true, true, mAFObject);
                return true;
            }
            catch (Exception ex)
            {
                if (showError)
                    DisplayRetryCancel(afCategories, GetCaption(AFObjectName), ex);
                return false;
            }
        }

        /// <summary>
        /// Makes the categories of an object follow the names typed in the categories control: with
        /// <paramref name="add"/>, named categories the object lacks are added (from the database's
        /// categories of that name); with <paramref name="remove"/>, categories not named are removed.
        /// A selection of several objects passes remove as false, so each keeps its other categories.
        /// </summary>
        internal static void AddRemoveCategories(AFCategoriesCtrl afCategories, AFCategories categories, bool add, bool remove, object afobject)
        {
            if (afCategories == null || categories == null)
                return;
            HashSet<string> names = new HashSet<string>(
                afCategories.Text.Split(new[] { AFHelper.ksListDelimiter[0] }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(n => n.Trim()).Where(n => n.Length > 0), StringComparer.OrdinalIgnoreCase);
            if (remove)
                foreach (AFCategory category in categories.ToList())
                    if (!names.Contains(category.Name))
                        categories.Remove(category);
            if (!add)
                return;
            foreach (string name in names)
            {
                if (categories.Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)))
                    continue;
                AFCategory category = FindDatabaseCategory(categories, name);
                if (category == null)
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}: {1}", Properties.Resources.ERR_CategoryIsNotValidForDatabase, name));
                categories.Add(category);
            }
        }

        /// <summary>The category of the given name among the database's categories of the collection's kind.</summary>
        private static AFCategory FindDatabaseCategory(AFCategories categories, string name)
        {
            AFDatabase database = categories.Database;
            if (database == null)
                return null;
            AFIdentity kind = categories.Count > 0 ? categories[0].Identity : AFIdentity.None;
            foreach (System.Reflection.PropertyInfo property in typeof(AFDatabase).GetProperties())
            {
                if (property.PropertyType != typeof(AFCategories) || property.GetIndexParameters().Length > 0)
                    continue;
                AFCategories owned = property.GetValue(database, null) as AFCategories;
                AFCategory found = owned == null ? null : owned.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
                if (found != null && (kind == AFIdentity.None || found.Identity == kind))
                    return found;
            }
            return null;
        }

        #endregion

        protected virtual void OnItemDoubleClick(SelectionChangeEventArgs e)
        {
            ItemDoubleClickEventHandler handler = ItemDoubleClick;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>The objects without repeats, in their first order.</summary>
        protected static object[] RemoveDuplicates(object[] objects)
        {
            return objects == null ? null : objects.Distinct().ToArray();
        }

        /// <summary>The help file and topic shown for the page.</summary>
        public string HelpFile { get; set; }

        public string HelpTopic { get; set; }

        /// <summary>Shows the help topic of the page; false when it has none.</summary>
        internal virtual bool ShowHelp()
        {
            if (string.IsNullOrEmpty(HelpTopic))
                return false;
            AFHelp.ShowHelpTopic(string.IsNullOrEmpty(HelpFile) ? "AF.chm" : HelpFile, HelpTopic);
            return true;
        }
    }
}
