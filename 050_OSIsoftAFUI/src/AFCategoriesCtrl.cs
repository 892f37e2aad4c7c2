using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Displays a Categorize control, a text edit box and a pop-up glyph dialog button.
    /// </summary>
    public class AFCategoriesCtrl : OSIsoft.AF.UI.AFTextButtonCtrl
    {
        #region AFCategoriesCtrl Members
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AFCategoriesCtrl()
        {
            //Accessible properties
            this.btnDialog.AccessibleDescription = this.btnDialog.AccessibleName = AF.UI.Properties.NonTranslatable.AC_CategoriesButton;
            this.textField.AccessibleDescription = this.textField.AccessibleName = AF.UI.Properties.NonTranslatable.AC_CategoriesTextField;
        }

        /// <summary>
        /// Exposes the inner text box to code in the same assembly so it can read or set the
        /// category text directly.
        /// </summary>
        internal TextBox CategoriesItemsTextBox
        {
            get { return this.textField; }
        }

        /// <summary>
        /// Holds the multiple selection. It is null whenever a single object is set through
        /// AFObject, so at most one of the two fields drives the control at a time.
        /// </summary>
        protected Object[] mObjects;

        /// <summary>
        /// A multiple selected object.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public Object[] AFObjects
        {
            get { return mObjects; }
            // A one-element array is treated as a single selection. It is routed through the
            // AFObject setter, which then nulls mObjects, so reading AFObjects back afterwards
            // returns null rather than the array.
            set
            {
                mObjects = value;
                if (mObjects != null && mObjects.Length == 1)
                {
                    AFObject = mObjects[0];
                }
                else
                {
                    // For zero or several objects the single object is dropped, so GetObject and
                    // GetTheObject fall through to the array.
                    mAFObject = null;
                }
            }
        }

        protected Object mAFObject;

        /// <summary>
        /// The single AFObject for which to edit the categories.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public Object AFObject
        {
            get { return mAFObject; }
            set
            {
                // Setting a single object always discards any multiple selection, so the two modes
                // never coexist.
                mAFObject = value;
                mObjects = null;
            }
        }

        protected AFIdentity mCategoryIdentity;

        /// <summary>
        /// The category identity
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public AFIdentity CategoryIdentity
        {
            get { return mCategoryIdentity; }
            set
            {
                mCategoryIdentity = value;
                // Changing the identity also refreshes the glyph, so set this after construction
                // rather than assigning the field directly.
                SetCategoryImage(mCategoryIdentity);
            }
        }

        protected bool mbChildCategory = false;

        /// <summary>
        /// The category is a child category
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public bool ChildCategory
        {
            get { return mbChildCategory; }
            set { mbChildCategory = value; }
        }

        protected bool mbMakeChangesInternal = false;

        /// <summary>
        /// Overrides the validation and commit events and all changes on the AFObject are done entirely in this control.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Overrides the validation and commit events and all changes on the AFObject are done entirely in this control.")]
        [System.ComponentModel.Category("AF")]
        public bool MakeChangesInternal
        {
            get { return mbMakeChangesInternal; }
            set { mbMakeChangesInternal = value; }
        }

        /// <summary>
        /// Reset local data
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // Both category snapshots are cleared together with the base state, so nothing from an
            // earlier object survives into the next intersection or union.
            CategoryItemsIntersection = String.Empty;
            CategoryItemsUnion = String.Empty;
        }

        protected string mCategoryItemsIntersection = String.Empty;

        /// <summary>
        /// Solely for supporting all the tricks we have for checking that a category has not changed while an individual control
        /// is disabled.  We will use this to restore the category string after what was earlier set was erroneously cleared.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public string CategoryItemsIntersection
        {
            get { return mCategoryItemsIntersection; }
            set { mCategoryItemsIntersection = value; }
        }

        protected string mCategoryItemsUnion = String.Empty;

        /// <summary>
        /// Solely for supporting all the tricks we have for checking that a category has not changed while an individual control
        /// is disabled.  We will use this to restore the category string after what was earlier set was erroneously cleared.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public string CategoryItemsUnion
        {
            get { return mCategoryItemsUnion; }
            set { mCategoryItemsUnion = value; }
        }

        /// <summary>
        /// Return the categories for the input collection
        /// </summary>
        /// <param name="database">The input database object.</param>
        /// <param name="text">The edited string.</param>
        /// <param name="collectionIdentity">The category identity.</param>
        /// <returns>The categories that are set</returns>
        internal static IAFList GetCategoriesFromText(AFDatabase database, string text, AFIdentity collectionIdentity)
        {
            // Every early exit returns null rather than an empty list. This covers a missing
            // database, empty text, an invalid identity, no parsed names and an empty collection,
            // so callers must test for null.
            IAFList categories = null;

            if (database == null || String.IsNullOrEmpty(text) || !CategoriesListDlg.ValidCategoryIdentity(collectionIdentity))
            {
                return categories;
            }

            OSIsoft.AF.UI.StringList list = CategoriesListDlg.GetItemsList(text);
            if (list == null || list.Count <= 0)
            {
                return categories;
            }

            IAFList collection = CategoriesListDlg.GetCategoriesCollection(database, collectionIdentity);
            if (collection == null || collection.Count <= 0)
            {
                return categories;
            }

            // The result list takes its item identity from the looked-up collection, so it matches
            // the kind of categories being edited.
            categories = new AFNamedCollectionList<AFCategory>(collection.ItemIdentity, database);

            foreach (string cat in list)
            {
                // Names not found in the collection are skipped silently. For example, text naming
                // A, B and Z against a collection holding A and B yields only A and B.
                AFCategory category = collection[cat] as AFCategory;
                if (category != null)
                {
                    categories.Add(category);
                }
            }

            return categories;
        }

        /// <summary>
        /// Return the categories for the current selection of text
        /// </summary>
        /// <returns>The categories that are set</returns>
        internal IAFList GetCategoriesFromText()
        {
            string text = textField.Text;
            if (String.IsNullOrEmpty(text))
            {
                return null;
            }

            // Text is only resolved against the single object's database. With a multiple
            // selection mAFObject is null, so this returns null.
            if (mAFObject == null)
            {
                return null;
            }

            AFDatabase database = AFHelper.GetDatabase(mAFObject);
            if (database == null)
            {
                return null;
            }
            return GetCategoriesFromText(database, text, this.CategoryIdentity);
        }

        /// <summary>
        /// Get the actual object based on AFObject or the array
        /// </summary>
        /// <returns>The specified object.  For an array, a list of all the items in the array.</returns>
        Object GetTheObject()
        {
            // With a multiple selection this returns the whole array, not its first item. Callers
            // test for IList or Array to tell the cases apart.
            Object obj = null;
            if (this.AFObject != null)
            {
                obj = this.AFObject;
            }
            else if (mObjects != null && mObjects.Length > 0)
            {
                obj = mObjects;
            }
            return obj;
        }

        /// <summary>
        /// Get the actual object based on AFObject or the first in the array
        /// </summary>
        /// <returns>The specified object.  For an array, first item in the array.</returns>
        protected Object GetObject()
        {
            // With a multiple selection this returns only the first item. Database and category
            // lookups therefore assume every selected object shares that item's database.
            Object obj = null;
            if (this.AFObject != null)
            {
                obj = this.AFObject;
            }
            else if (mObjects != null && mObjects.Length > 0)
            {
                obj = mObjects[0];
            }
            return obj;
        }

        /// <summary>
        /// Get the name for single selection or the comma separated names for multiple selection.
        /// </summary>
        /// <returns>The name or the list of names.</returns>
        protected string GetNames()
        {
            string strNames = String.Empty;
            if (this.AFObject != null)
            {
                strNames = this.AFObject.ToString();
            }
            else if (mObjects != null)
            {
                // The separator is written only before the second and later names, so objects A, B
                // and C give "A, B, C" with no leading comma.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < mObjects.Length; i++)
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendFormat(", {0}", mObjects[i].ToString());
                    }
                    else
                    {
                        sb.AppendFormat("{0}", mObjects[i].ToString());
                    }
                }
                strNames = sb.ToString();
            }
            return strNames;
        }

        protected bool mbReinitialize = false;

        /// <summary>
        /// Reinitialize categories because the dialog was not cancelled or something else went wrong.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public bool Reinitialize
        {
            get { return mbReinitialize; }
            set { mbReinitialize = value; }
        }

        #endregion

        #region Internal Control Methods

        /// <summary>
        /// Event called during the validating event of the text box control.  This method overrides the default handlers
        /// if MakeChangesInternal is true.  External events will exist for this event.   Do not call base's control_Validating.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">A CancelEventArgs that contains the event data.</param>
        protected override void control_Validating(object sender, CancelEventArgs e)
        {
            // When changes are made here, the base handler is skipped entirely. Nothing is
            // validated unless the user is editing.
            if (!MakeChangesInternal)
            {
                base.control_Validating(sender, e);
            }
            else
            {
                if (Editing)
                {
                    if (!UpdateCategoriesInternally())
                    {
                        // Cancelling the validation keeps focus in the text box until the
                        // categories can be applied.
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Event called during the commit event of the parent control or form.   This method overrides the default handlers
        /// if MakeChangesInternal is true.  External events will exist for this event.   Do not call base's control_Commit.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">A CommitEventArgs that contains the event data.</param>
        protected override void control_Commit(object sender, CommitEventArgs e)
        {
            if (!MakeChangesInternal)
            {
                base.control_Commit(sender, e);
            }
            else
            {
                if (Editing)
                {
                    if (!UpdateCategoriesInternally())
                    {
                        // Reports failure to the parent so the commit of the form is treated as
                        // unsuccessful.
                        e.CommitSuccessful = false;
                    }
                }
            }
        }

        /// <summary>
        /// Event called on cancel edit.  This method overrides the default handlers if MakeChangesInternal is true.   Do not call base's control_CancelEdit.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void control_CancelEdit(object sender, EventArgs e)
        {
            if (!MakeChangesInternal)
            {
                base.control_CancelEdit(sender, e);
            }
            else
            {
                // Cancelling restores the text from the objects' current categories instead of the
                // base behaviour.
                ReinitializeCategories();
            }
        }
        #endregion

        #region Categorize Support
        /// <summary>
        /// Clear all categories.
        /// </summary>
        protected void ClearCategories()
        {
            try
            {
                // The initializing state is saved so the text changes below are not taken as user
                // edits. It is always restored in finally, even though exceptions are swallowed.
                SaveInitializingState(true);

                // Reset clears the intersection, so it has to run before the database list is
                // assigned below.
                Reset();

                if (GetObject() != null)
                {
                    // For an existing object the intersection is seeded with every category the
                    // database defines, not with the object's own categories.
                    CategoryItemsIntersection = CategoriesListDlg.GetCategoryItems(GetDatabaseCategories());
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Adds categories found in the object to text field.
        /// </summary>
        /// <param name="afObject">AF Object that contains categories</param>
        protected void SetCategoryField(Object afObject)
        {
            // The union always grows by each object's categories, whether or not this is the first
            // object.
            string strList = CategoriesListDlg.GetCategoriesString(afObject);
            CategoryItemsUnion = CategoriesListDlg.MergeItems(CategoryItemsUnion, strList);

            // The first object seeds the intersection. Each later object can only narrow it, so
            // objects with {A,B} and {B,C} leave the intersection as {B} and the union as {A,B,C}.
            if (Uninitialized)
            {
                ClearCategories();
                CategoryItemsUnion = CategoriesListDlg.MergeItems(CategoryItemsUnion, strList);
                EditedObjectString = strList;
                CategoryItemsIntersection = strList;
            }
            else
            {
                CategoryItemsIntersection = CategoriesListDlg.ItemIntersection(CategoryItemsIntersection, strList);
                // Only categories shared by every object processed so far are shown in the text
                // box.
                this.Text = CategoryItemsIntersection;
            }
        }

        /// <summary>
        /// Collects the categories from all selected AFObjects and shows
        /// the categories they have in common in the text ctrl.
        /// </summary>
        protected void ReinitializeCategories()
        {
            try
            {
                SaveInitializingState(true);
                // This must be set before the first SetCategoryField call, so the first object
                // seeds the intersection instead of intersecting with stale text.
                Uninitialized = true;

                object afObject = this.AFObject;
                if (afObject != null)
                {
                    SetCategoryField(afObject);
                }
                else if (mObjects != null)
                {
                    for (int i = 0; i < mObjects.Length; i++)
                    {
                        afObject = mObjects[i];
                        // Objects that fail the validity check are skipped and do not clear
                        // Uninitialized. The first valid object therefore still seeds the
                        // intersection.
                        if (AFBaseUserControl.AFValid(afObject))
                        {
                            SetCategoryField(afObject);
                            if (Uninitialized)
                            {
                                // Cleared after the first valid object so that every later object
                                // narrows the shared list.
                                Uninitialized = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Get AFCategories for the AFObject or the selected Mutiple Selection.
        /// </summary>
        /// <returns>AFCategories for the object or from the Multiple Selection Array.</returns>
        protected AFCategories GetDatabaseCategories()
        {
            AFCategories categories = null;

            Object obj = GetObject();

            // A database uses CategoryIdentity to choose which kind of categories to list. For any
            // other object the kind follows from the object itself.
            if (obj is AFDatabase)
            {
                categories = AFHelper.GetDatabaseCategories(obj as AFDatabase, this.CategoryIdentity);
            }
            else
            {
                categories = AFHelper.GetDatabaseCategories(obj);
            }
            return categories;
        }

        /// <summary>
        /// Return a list of categories that need to be added which do not exist in the AFCategories.
        /// </summary>
        /// <param name="categoryList">A list of categories typed by the user.</param>
        /// <param name="categories">AFCategories for an AFObject being edited.</param>
        /// <returns>A list of the categories that do not exist in the AFCategories object.</returns>
        StringList AddedCategories(StringList categoryList, AFCategories categories)
        {
            // Although it is named removed, this collects typed names that the database does not
            // define, which are the ones that would have to be added.
            StringList removed = null;

            if (categoryList == null || categoryList.Count <= 0)
            {
                // Returns null, not an empty list, when there is no input or no known categories.
                // Callers check for both null and a zero count.
                return removed;
            }

            if (categories == null || categories.Count <= 0)
            {
                return removed;
            }

            foreach (string item in categoryList)
            {
                // Blank entries are ignored, so an empty typed name is never treated as a new
                // category.
                if (!String.IsNullOrEmpty(item))
                {
                    if (!categories.Contains(item))
                    {
                        if (removed == null)
                        {
                            removed = new StringList();
                        }
                        removed.Add(item);
                    }
                }
            }

            return removed;
        }

        /// <summary>
        /// Remove any categories that need to be added which do not exist in the AFCategories.
        /// </summary>
        internal void UpdateCategoriesAfterUndoCheckout()
        {
            Object obj = GetObject();
            AFDatabase database = obj as AFDatabase;
            // This applies only when a database itself is being edited. For other objects there is
            // no database category list to prune against.
            if (database == null)
            {
                return;
            }

            OSIsoft.AF.UI.StringList categoryList = CategoriesListDlg.GetItemsList(EditedObjectString);

            AFCategories categories = GetDatabaseCategories();
            if (categories == null)
            {
                return;
            }

            OSIsoft.AF.UI.StringList removed = AddedCategories(categoryList, categories);

            if (removed != null && removed.Count > 0)
            {
                foreach (string item in removed)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        // Names the database does not define are dropped from the typed list
                        // before the text is rewritten, so the box shows only categories that
                        // still exist.
                        categoryList.Remove(item);
                    }
                }
                textField.Text = CategoriesListDlg.GetCategoryItems(categoryList);
            }
        }

        /// <summary>
        /// Update the categories separately from the Database validation and commit event.
        /// </summary>
        /// <returns>True if the updates were done internally.</returns>
        protected bool UpdateCategoriesInternally()
        {
            Object obj = GetObject();
            if (obj == null)
            {
                // With nothing selected there is nothing to apply, so this reports success and
                // validation or commit can proceed.
                return true;
            }

            AFDatabase database = obj as AFDatabase;

            bool bInternallyUpdated = false;

            OSIsoft.AF.UI.StringList categoryList = CategoriesListDlg.GetItemsList(EditedObjectString);

            AFCategories categories = GetDatabaseCategories();
            if (categories == null)
            {
                // Without a category list the changes cannot be applied. Returning false cancels
                // validation or fails the commit.
                return false;
            }

            string newCategoryList = CategoriesListDlg.GetCategoryItems(categories);

            if (database == null)
            {
                // Categories that were in the edited string but are absent from the current list
                // are passed as removals, so they are taken off every selected object.
                OSIsoft.AF.UI.StringList deletedCategories = CategoriesListDlg.DeletedItems(EditedObjectString, newCategoryList);

                bInternallyUpdated = UpdateCategories(categoryList, deletedCategories, categoryList, true);

                if (bInternallyUpdated)
                {
                    // The text is rebuilt from the objects after a successful update, so it
                    // reflects what was actually stored.
                    ReinitializeCategories();
                }
            }
            else
            {
                // With an invalid identity nothing is attempted and the method returns false.
                if (CategoriesListDlg.ValidCategoryIdentity(CategoryIdentity))
                {
                    OSIsoft.AF.UI.StringList removed = AddedCategories(categoryList, categories);

                    bool bWarnBeforeAdding, bInternallyUpdatedInternal;

                    bInternallyUpdatedInternal = CategoriesListDlg.UpdateCategories(categories, (AFCategories)null, categoryList, (StringList)null, removed, true,
                       true, false, out bWarnBeforeAdding);
                    // The update did nothing and no warning was shown, so the unknown names are
                    // stripped from the text to match what was kept.
                    if (!bInternallyUpdatedInternal && !bWarnBeforeAdding)
                    {
                        if (removed != null && removed.Count > 0)
                        {
                            OSIsoft.AF.UI.StringList resetList = CategoriesListDlg.RemoveFromList(categoryList, removed);
                            textField.Text = CategoriesListDlg.GetCategoryItems(resetList);
                        }
                    }
                    // This also counts as handled when no warning was raised, even if nothing was
                    // updated, so the user is not blocked when nothing needed adding.
                    bInternallyUpdated = (bInternallyUpdatedInternal || !bWarnBeforeAdding);
                }
            }
            return bInternallyUpdated;
        }

        /// <summary>
        /// The edited categories string.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public override string EditedObjectString
        {
            get
            {
                return base.EditedObjectString;
            }
            set
            {
                // While changes are disallowed the assignment is ignored, so the intersection
                // snapshot is left unchanged as well.
                if (DoNotAllowChanges)
                {
                    return;
                }

                base.EditedObjectString = value;
                // This keeps the intersection equal to the edited string so that a later
                // reinitialize or dialog starts from the same list.
                CategoryItemsIntersection = value;
            }
        }

        /// <summary>
        /// Update the categories
        /// </summary>
        /// <param name="newCategories">The list of categories selected by the user.</param>
        /// <param name="removed">The list of categories not in the new list that need to be removed (when we are replacing).</param>
        /// <param name="added">The list of all categories being added.</param>
        /// <param name="bWarnBeforeAdding">Whether the user is warned before adding.</param>
        /// <returns>True if the categories were updated.</returns>
        protected bool UpdateCategories(OSIsoft.AF.UI.StringList newCategories, OSIsoft.AF.UI.StringList removed,
            OSIsoft.AF.UI.StringList added, bool bWarnBeforeAdding)
        {
            string strName = null;
            bool bRet = false;
            // A single object is updated directly, and any exception from it goes to the caller.
            if (this.AFObject != null)
            {
                strName = this.AFObject.ToString();
                bRet = OSIsoft.AF.UI.CategoriesListDlg.UpdateCategories(this.AFObject, newCategories, removed, added, true,
                    bWarnBeforeAdding, this.CategoryIdentity, this.ChildCategory);
            }
            else if (mObjects != null)
            {
                // Once the user opts to continue past errors, bShowErrorOption stays true. Further
                // failures are then skipped without another prompt.
                bool bShowErrorOption = false;
                for (int i = 0; i < mObjects.Length; i++)
                {
                    try
                    {
                        if (mObjects[i] != null)
                        {
                            strName = mObjects[i].ToString();
                            // bRet is overwritten on each object, so the result reflects only the
                            // last non-null object processed.
                            bRet = OSIsoft.AF.UI.CategoriesListDlg.UpdateCategories(mObjects[i], newCategories, removed, added, true,
                                bWarnBeforeAdding, this.CategoryIdentity, this.ChildCategory);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!bShowErrorOption && !ContinueErrorMessage(Caption, strName, ex, ref bShowErrorOption))
                        {
                            // If the user declines to continue, the loop stops and the text is not
                            // rebuilt from the objects.
                            Reinitialize = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                // With no selection the update counts as done, because there is nothing to change.
                bRet = true;
            }
            return bRet;
        }

        #endregion

        #region OnDialogButtonClick
        /// <summary>
        /// Override the OnDialogButtonClick and launch the CategoriesDlg.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnDialogButtonClick(DialogClickEventArgs e)
        {
            OSIsoft.AF.UI.CategoriesListDlg dlg = null;
            string strName = null;
            // This is set before anything can fail, so the finally block rebuilds the text unless
            // a cancel, override or error clears it.
            Reinitialize = true;
            bool bInternallyUpdated = false;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                Object obj = GetTheObject();

                if (obj != null)
                {
                    //Have to check before they select the Cancel
                    AFCategories cats = null;
                    try
                    {
                        cats = AFHelper.GetCategoriesProperty(obj);
                        if (cats != null)
                        {
                            // For a single object the add/remove pass uses true for the fourth
                            // argument. Items in a list or array use false.
                            AFPropertyPage.AddRemoveCategories(this, cats, true, true, obj);
                        }
                        else if (obj is System.Collections.IList)
                        {
                            System.Collections.IList objAttrs = obj as System.Collections.IList;
                            foreach (Object o in objAttrs)
                            {
                                try
                                {
                                    // Null entries in the selection are skipped, and a failure on
                                    // one item does not stop the others.
                                    if (o == null)
                                    {
                                        continue;
                                    }

                                    cats = AFHelper.GetCategoriesProperty(o);
                                    if (cats != null)
                                    {
                                        AFPropertyPage.AddRemoveCategories(this, cats, true, false, o);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else if (obj is Array)
                        {
                            Array objAttrs = obj as Array;
                            foreach (Object o in objAttrs)
                            {
                                try
                                {
                                    if (o == null)
                                    {
                                        continue;
                                    }

                                    cats = AFHelper.GetCategoriesProperty(o);
                                    if (cats != null)
                                    {
                                        AFPropertyPage.AddRemoveCategories(this, cats, true, false, o);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                base.OnDialogButtonClick(e);
                // A cancelling or overriding handler takes over, so no dialog is shown and the
                // text is not rebuilt.
                if (e.Cancel || e.Override)
                {
                    Reinitialize = false;
                    return;
                }

                dlg = new OSIsoft.AF.UI.CategoriesListDlg();

                dlg.SetObject(obj, this.CategoryIdentity, this.ChildCategory, true);

                dlg.InitialList = textField.Text;
                // A single object shows the current text as its shared list. A selection merges in
                // the last intersection, so categories common to the selection are kept even if
                // the text was changed.
                if (!(obj is System.Collections.IList || obj is Array))
                {
                    dlg.CategoryItemsIntersection = textField.Text;
                }
                else
                {
                    dlg.CategoryItemsIntersection = CategoriesListDlg.MergeItems(CategoryItemsIntersection, textField.Text);
                }
                // The union is merged with the text, so names the user typed are offered in the
                // dialog as well.
                dlg.CategoryItemsUnion = CategoriesListDlg.MergeItems(CategoryItemsUnion, textField.Text);
                dlg.CategorizeOperation = true;
                DialogResult result = dlg.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    e.InternallyUpdated = bInternallyUpdated;
                }
            }
            catch (Exception exc)
            {
                // After an error the categories are not reinitialized, which leaves the user's
                // text as it was.
                Reinitialize = false;
                string strCaption = GetCaption(strName);
                DisplayErrorMessage(strCaption, exc);
            }
            finally
            {
                // This runs after the dialog closes or an error occurs, so the text is rebuilt
                // from the objects' categories as they now stand.
                if (Reinitialize)
                {
                    ReinitializeCategories();
                }

                this.Cursor = Cursors.Default;
                if (dlg != null)
                {
                    // The dialog is disposed on every path, including errors and early returns.
                    dlg.Dispose();
                    dlg = null;
                }
            }

            if (!bInternallyUpdated)
            {
                Reinitialize = false;
            }
        }
        #endregion

        #region InitializeObject
        /// <summary>
        /// Standard Initialize object.  Sets the category items from the input categories, or from the categories of the input object.
        /// </summary>
        /// <param name="inObj">Object object to InitializeObject.</param>
        public override void InitializeObject(Object inObj)
        {
            // While changes are disallowed, neither snapshot is touched.
            if (DoNotAllowChanges)
            {
                return;
            }

            // Accepts either a category collection or an object that carries categories.
            AFCategories categories = inObj as OSIsoft.AF.AFCategories;
            if (categories != null)
            {
                CategoryItemsIntersection = CategoriesListDlg.GetCategoryItems(categories);
            }
            else
            {
                CategoryItemsIntersection = CategoriesListDlg.GetCategoriesString(inObj);
            }
            // With a single source the union and the intersection start out the same. Only
            // SetCategoryField later lets them diverge.
            CategoryItemsUnion = CategoryItemsIntersection;
        }
        #endregion

        #region EditedObject
        /// <summary>
        /// Standard Edited object.  Gets or sets the AFObject being edited.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public override object EditedObject
        {
            // Returns only the single object. With a multiple selection this is null.
            get { return AFObject; }
            set
            {
                if (DoNotAllowChanges)
                {
                    return;
                }

                // Setting the edited object goes through AFObject, so any multiple selection is
                // discarded.
                AFObject = value;
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFCategoriesCtrl));
            this.SuspendLayout();
            // 
            // AFCategoriesCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AFCategoriesCtrl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
