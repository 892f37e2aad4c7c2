using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The editing helpers the general and template pages share: when an edit is written, the name
    /// box, the state of the check-out, and re-reading the fields after the object changed.
    /// </summary>
    public partial class AFPropertyPage
    {
        /// <summary>An edit marks the page dirty even when edits are written at once.</summary>
        protected bool mbTreatEditAsDirty;

        private Control mNameTextBox;
        private bool mFillInTheFields;

        #region selection

        /// <summary>The page shows a single object (not a selection of several).</summary>
        protected bool OnlyOneAttribute
        {
            get { return mObjects == null || mObjects.Length <= 1; }
        }

        /// <summary>
        /// Whether two shown objects (or selections) are the same: equal objects, or arrays of equal
        /// objects in the same order.
        /// </summary>
        protected static bool ObjectsMatch(object oldObject, object newObject)
        {
            if (object.Equals(oldObject, newObject))
                return true;
            object[] oldObjects = oldObject as object[];
            object[] newObjects = newObject as object[];
            if (oldObjects == null || newObjects == null || oldObjects.Length != newObjects.Length)
                return false;
            for (int i = 0; i < oldObjects.Length; i++)
                if (!object.Equals(oldObjects[i], newObjects[i]))
                    return false;
            return true;
        }

        /// <summary>The nearest control above this page of the given type (for example the view control hosting it).</summary>
        protected Control FindParent(Type type)
        {
            for (Control parent = Parent; parent != null; parent = parent.Parent)
                if (type == null || type.IsInstanceOfType(parent))
                    return parent;
            return null;
        }

        #endregion

        #region writing edits

        /// <summary>
        /// Whether the committed edit is written to the object now; otherwise the page is marked dirty
        /// and the edit waits for <see cref="Save"/>.
        /// </summary>
        protected virtual bool ImmediateUpdate(CommitEventArgs e)
        {
            if (UpdateImmediately)
                return true;
            PageDirtyFlag = true;
            return false;
        }

        /// <summary>The same as <see cref="ImmediateUpdate(CommitEventArgs)"/> for an edit ended by leaving the control.</summary>
        protected virtual bool ImmediateUpdate(CancelEventArgs e)
        {
            if (UpdateImmediately)
                return true;
            PageDirtyFlag = true;
            return false;
        }

        /// <summary>Set by the host while it saves the page, so edits are written although the page is initializing.</summary>
        protected internal bool SavingChanges { get; internal set; }

        /// <summary>Set while the shown object is being checked out for an edit.</summary>
        protected bool CurrentlyCheckingOut { get; set; }

        /// <summary>Set when the check-out for the last edit failed (the edit was undone).</summary>
        protected bool CheckoutFailed { get; set; }

        /// <summary>
        /// Reports an error of an edit; when the edit had just checked the object out, the error is
        /// the check-out's and the page reloads the object. True when the check-out failed.
        /// </summary>
        protected bool DisplayCheckoutError(Exception ex, bool issuedCheckOut)
        {
            if (ex == null)
                return false;
            DisplayErrorMessage(GetCaption(AFObjectName), ex);
            if (issuedCheckOut)
                ReintializeAllInvoke();
            return issuedCheckOut;
        }

        /// <summary>Writes the value of an attribute template straight to it (without the data reference's own check).</summary>
        protected static void SetTheValue(AFAttributeTemplate template, object newValue)
        {
            if (template != null)
                template.SetValue(newValue, null);
        }

        /// <summary>Gives the value editor the type of the value and shows the value in it; with <paramref name="setEditing"/> it counts as edited.</summary>
        protected static void UpdateControlType(AFValueTypedCell control, object value, bool setEditing)
        {
            if (control == null)
                return;
            control.AFType = new AFType(value);
            control.InitializeObject(value);
            control.SetEditing(setEditing);
        }

        /// <summary>Runs the validation of the controls, so an edit still in a control is written before the page is saved.</summary>
        protected void ForcedValidation()
        {
            ValidateChildren(ValidationConstraints.Enabled | ValidationConstraints.Visible);
        }

        /// <summary>Checks the user's rights on the object again (after it or its template changed).</summary>
        protected void ForceSecurityCheck(object afobject)
        {
            DoTheSecurityCheck(afobject);
        }

        /// <summary>Whether the text of the box differs from the object's value; pages refine which boxes count.</summary>
        protected virtual bool Changed(string value, TextBox textBox)
        {
            return Changed(value, (Control)textBox);
        }

        /// <summary>Whether the time in the picker differs from the object's time.</summary>
        protected bool Changed(OSIsoft.AF.Time.AFTime value, DateTime dateTime)
        {
            return value.LocalTime != dateTime;
        }

        #endregion

        #region the name box

        /// <summary>Registers the box that edits the object's name.</summary>
        protected void SetNameTextBox(Control nameTextBox)
        {
            mNameTextBox = nameTextBox;
        }

        /// <summary>The name box is no longer taken as edited.</summary>
        protected void ResetNameTextBoxEditedFlag()
        {
            IGridControl control = mNameTextBox as IGridControl;
            if (control != null)
                control.SetEditing(false);
        }

        /// <summary>Shows the object's name in the name box again, unedited (pages that show several names refine it).</summary>
        protected virtual void UpdateNameTextBox()
        {
            ResetNameTextBoxEditedFlag();
            IGridControl control = mNameTextBox as IGridControl;
            if (control != null)
                control.InitializeObject(AFHelper.GetName(mAFObject));
        }

        #endregion

        #region categories

        /// <summary>
        /// Makes the object's categories follow the names typed in the control: named categories are
        /// taken from the database's categories of the kind, the others are removed. An unknown name
        /// is reported (the control gets the focus back) and false returned.
        /// </summary>
        protected bool UpdateTheCategories(AFCategoriesCtrl afCategories, AFCategories databaseCategories, AFCategories categories)
        {
            if (afCategories == null || categories == null)
                return false;
            try
            {
                HashSet<string> names = new HashSet<string>(
                    afCategories.Text.Split(new[] { AFHelper.ksListDelimiter[0] }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(n => n.Trim()).Where(n => n.Length > 0), StringComparer.OrdinalIgnoreCase);
                List<AFCategory> add = new List<AFCategory>();
                foreach (string name in names)
                {
                    if (categories.Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)))
                        continue;
                    AFCategory category = databaseCategories == null ? null : databaseCategories[name];
                    if (category == null)
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}: {1}", Properties.Resources.ERR_CategoryIsNotValidForDatabase, name));
                    add.Add(category);
                }
                foreach (AFCategory category in categories.ToList())
                    if (!names.Contains(category.Name))
                        categories.Remove(category);
                foreach (AFCategory category in add)
                    categories.Add(category);
                return true;
            }
            catch (Exception ex)
            {
                DisplayRetryCancel(afCategories, GetCaption(AFObjectName), ex);
                return false;
            }
        }

        #endregion

        #region refilling

        /// <summary>Set to fill the fields in again at the next post processing.</summary>
        protected bool FillInTheFields
        {
            get { return mFillInTheFields; }
            set
            {
                mFillInTheFields = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            if (mFillInTheFields)
            {
                mFillInTheFields = false;
                FillInFields();
            }
        }

        #endregion
    }
}
