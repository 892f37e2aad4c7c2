namespace OSIsoft.AF.UI
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Collections.Specialized;
   using System.ComponentModel;
   using System.Drawing;
   using System.Text;
   using System.Windows.Forms;
   using System.Windows.Forms.VisualStyles;
   using OSIsoft.AF.Analysis;
   using OSIsoft.AF.Asset;
   using OSIsoft.AF.EventFrame;
   using OSIsoft.AF.Modeling;
   using OSIsoft.AF.Notification;
   using OSIsoft.AF.UI.Dialog;

   /// <summary>
   /// General purpose dialog for categories selection.
   /// </summary>
   public class CategoriesListDlg : AFFormBase
   {
      /// <summary>
      /// General purpose dialog for categories selection.
      /// </summary>
      public CategoriesListDlg()
      {
         // Creates listCategories and the other controls, so it has to run before the sorter, the
         // column-width key and the restore call below touch the list.
         InitializeComponent();

         // Event handlers we are overriding
         listCategories.ColumnClick += new ColumnClickEventHandler(listCategories_ColumnClick);

         // Key under which the list view stores its column widths. It is set before
         // RestoreTheColumnWidths so that the restore reads the widths saved for this dialog.
         listCategories.ColumnWidthRegistryKey = kColumnWidthRegistryKey;

         // One sorter object is shared by the list view, InitialSort and
         // listCategories_ColumnClick. Those methods change its SortColumn and Order and then call
         // Sort on the list.
         mLVWColumnSorter = new ListViewColumnSorter();

         // Assign the ListViewItemSorter property to the ListViewItemSorter field
         listCategories.ListViewItemSorter = mLVWColumnSorter;
         listCategories.RestoreTheColumnWidths();

         SetDefaultRegistryKey();
      }

      /// <summary>
      /// Gate used by GetCategoriesCollection. It returns true only for the identities listed here,
      /// which are single objects, their plural forms and the category identities. Every other
      /// identity returns false, including Port, Ports, AnalysisTemplate and Database.
      /// </summary>
      internal static bool ValidCategoryIdentity(AFIdentity identity)
      {
         bool bRval = false;
         switch (identity)
         {
            case AFIdentity.Analysis:
            case AFIdentity.Analyses:

            case AFIdentity.Attribute:
            case AFIdentity.Attributes:
            case AFIdentity.PIPoint:

            case AFIdentity.AttributeTemplate:
            case AFIdentity.AttributeTemplates:

            case AFIdentity.BaseElement:
            case AFIdentity.BaseElements:
            case AFIdentity.Case:

            case AFIdentity.CategoryAnalysis:
            case AFIdentity.CategoriesAnalysis:

            case AFIdentity.CategoryAttribute:
            case AFIdentity.CategoriesAttribute:

            case AFIdentity.CategoryElement:
            case AFIdentity.CategoriesElement:

            case AFIdentity.CategoryReferenceType:
            case AFIdentity.CategoriesReferenceType:

            case AFIdentity.CategoryTable:
            case AFIdentity.CategoriesTable:

            case AFIdentity.Element:
            case AFIdentity.Elements:

            case AFIdentity.ElementTemplate:
            case AFIdentity.ElementTemplates:

            case AFIdentity.Model:
            case AFIdentity.Notification:
            case AFIdentity.Notifications:

            case AFIdentity.NotificationRule:
            case AFIdentity.NotificationRules:
            case AFIdentity.NotificationRuleTemplate:
            case AFIdentity.NotificationRuleTemplates:

            case AFIdentity.ReferenceType:
            case AFIdentity.ReferenceTypes:

            case AFIdentity.Table:
            case AFIdentity.Tables:

            case AFIdentity.Transfer:

            case AFIdentity.EventFrame:
            case AFIdentity.EventFrames:
            case AFIdentity.EventFrameTemplate:

            case AFIdentity.CategoriesNotificationRule:
            case AFIdentity.CategoryNotificationRule:
               bRval = true;
               break;

            default:
               bRval = false;
               break;
         }

         return bRval;
      }

      /// <summary>
      /// Maps an identity straight to one of the database's category collections without looking at
      /// any object. It returns null for a null database or for an identity that
      /// ValidCategoryIdentity rejects. For example, Notification maps to ElementCategories, while
      /// CategoryNotificationRule maps to NotificationRuleCategories. Unlike GetCategories, it does
      /// not check whether the server supports notification templates.
      /// </summary>
      internal static IAFList GetCategoriesCollection(AFDatabase database, AFIdentity identity)
      {
         if (database == null || !ValidCategoryIdentity(identity))
            return null;
         IAFList categories = null;
         switch (identity)
         {
            case AFIdentity.Attribute:
            case AFIdentity.Attributes:
            case AFIdentity.PIPoint:
            case AFIdentity.AttributeTemplate:
            case AFIdentity.AttributeTemplates:
            case AFIdentity.CategoryAttribute:
            case AFIdentity.CategoriesAttribute:
               {
                  categories = database.AttributeCategories;;
               }
               break;

            case AFIdentity.Analysis:
            case AFIdentity.Analyses:
            case AFIdentity.CategoryAnalysis:
            case AFIdentity.CategoriesAnalysis:
               {
                  categories = database.AnalysisCategories;;
               }
               break;

            case AFIdentity.BaseElement:
            case AFIdentity.BaseElements:
            case AFIdentity.Case:
            case AFIdentity.CategoryElement:
            case AFIdentity.CategoriesElement:
            case AFIdentity.Element:
            case AFIdentity.Elements:
            case AFIdentity.ElementTemplate:
            case AFIdentity.ElementTemplates:
            // Models, notifications, notification rules, transfers, cases, event frames and their
            // templates all draw from the database's element categories rather than from
            // collections of their own.
            case AFIdentity.Model:
            case AFIdentity.Notification:
            case AFIdentity.Notifications:
            case AFIdentity.NotificationRule:
            case AFIdentity.NotificationRules:
            case AFIdentity.NotificationRuleTemplate:
            case AFIdentity.NotificationRuleTemplates:
            case AFIdentity.Transfer:
            case AFIdentity.EventFrame:
            case AFIdentity.EventFrames:
            case AFIdentity.EventFrameTemplate:
               {
                  categories = database.ElementCategories;;
               }
               break;

            case AFIdentity.CategoryNotificationRule:
            case AFIdentity.CategoriesNotificationRule:
               {
                  categories = database.NotificationRuleCategories;;
               }
               break;

            case AFIdentity.CategoryReferenceType:
            case AFIdentity.CategoriesReferenceType:
            case AFIdentity.ReferenceType:
            case AFIdentity.ReferenceTypes:
               {
                  categories = database.ReferenceTypeCategories;;
               }
               break;

            case AFIdentity.CategoryTable:
            case AFIdentity.CategoriesTable:
            case AFIdentity.Table:
            case AFIdentity.Tables:
               {
                  categories = database.TableCategories;;
               }
               break;

            default:
               categories = null;
               break;
         }
         return categories;
      }

      /// <summary>
      /// Returns true only for the six singular Category* identities, which is the ItemIdentity a
      /// list of AFCategory objects carries. ChangeCategories uses this to ignore any list that
      /// does not hold categories. The plural Categories* identities return false.
      /// </summary>
      internal static bool IsCategoryItemIdentity(AFIdentity itemIdentity)
      {
         bool bRval = false;
         switch (itemIdentity)
         {
            case AFIdentity.CategoryAnalysis:

            case AFIdentity.CategoryAttribute:

            case AFIdentity.CategoryElement:

            case AFIdentity.CategoryReferenceType:

            case AFIdentity.CategoryTable:

            case AFIdentity.CategoryNotificationRule:
               bRval = true;
               break;

            default:
               bRval = false;
               break;
         }
         return bRval;
      }

      /// <summary>
      /// Gets or sets PI AF database.
      /// </summary>
      public AFDatabase Database
      {
         // When this is still null at SetObject time, SetObject fills it from the object.
         // UpdateCategoriesList and btnNewCategory_Click fall back to GetDatabase when it stays
         // null.
         get { return mDatabase; }
         set { mDatabase = value; }
      }

      /// <summary>
      /// Gets or sets the category identity to display.
      /// </summary>
      public AFIdentity CategoryIdentity
      {
         // Selects which database category collection is used for databases and plural objects.
         // SetObject sets it only while it is still None, so a value assigned before SetObject is
         // kept.
         get { return mCategoryIdentity; }
         set { mCategoryIdentity = value; }
      }

      /// <summary>
      /// Gets or sets ChildCategory.
      /// </summary>
      public bool ChildCategory
      {
         // Passed through to GetCategories and UpdateCategories along with the other selection
         // arguments.
         get { return mbChildCategory; }
         set { mbChildCategory = value; }
      }

      /// <summary>
      /// Sets AF object and related attributes.
      /// </summary>
      /// <param name="inAFObject">The PI AF object.</param>
      /// <param name="categoryIdentity">The identity of the categories being selected.</param>
      /// <param name="bChildCategory">Whether the object is a child category.</param>
      /// <param name="bUpdateObjectOnOK">Whether to update the categories of the object on OK</param>
      /// <returns>Returns true on success. </returns>
      public bool SetObject(object inAFObject, AFIdentity categoryIdentity, bool bChildCategory, bool bUpdateObjectOnOK)
      {
         // Resolves the target and loads both category collections into mDatabaseCategories and
         // mCategories. It returns false for null input, for an array that does not convert to a
         // list, or for an identity the switch below does not handle. It must be called before the
         // dialog is shown, because Load reads the fields it sets.
         bool bRval = (inAFObject != null);
         if (bRval)
         {
            // Arrays are turned into a named collection list through AFHelper. If the result is
            // not an IAFList, the method returns before changing any field.
            if (inAFObject is Array)
            {
               inAFObject = AFHelper.GetNamedCollectionList(inAFObject as Array);
               if (!(inAFObject is IAFList))
                  return false;
            }

            ChildCategory = bChildCategory;
            mbUpdateObjectOnOK = bUpdateObjectOnOK;
            // bPlural is captured from the object's own identity before a list's identity is
            // replaced by its item identity below. This lets the final step put the whole list
            // back into mAFObject.
            AFIdentity identity = AFHelper.GetIdentity(inAFObject);
            bool bPlural = AFHelper.IsPluralIdentity(identity);
            // For a list, the switch runs on the type of its items. In a list of elements the
            // Element case is taken, but the cast to AFElement yields null, so the typed field and
            // mAFObject are null until the plural step restores mAFObject.
            if (identity == AFIdentity.NamedCollectionList || identity == AFIdentity.CollectionList)
               identity = ((IAFList)inAFObject).ItemIdentity;
            AFDatabase database = inAFObject as AFDatabase;
            // For a database, the categoryIdentity argument replaces the identity. It must
            // therefore be one of the object identities handled in the switch below, such as
            // Element, or SetObject returns false.
            if ((inAFObject as AFDatabase) != null)
               identity = categoryIdentity;
            // Neither a database nor a list has a single category collection of its own. For them
            // mCategories stays null, and Load then checks rows from the intersection, union or
            // preload data instead.
            bool bGetObjectCategories = database == null && !(inAFObject is IAFList);
            if (CategoryIdentity == AFIdentity.None)
               CategoryIdentity = categoryIdentity;
            // Only filled when the caller has not assigned a database. GetDatabase-style lookup
            // through AFHelper finds it from the object.
            if (Database == null)
               Database = AFHelper.GetDatabase(inAFObject);

            // Each case casts to its own type, which gives null for lists, records the object and
            // calls GetCategories. GetCategories uses the object's real identity, falling back to
            // categoryIdentity only for databases and plural identities.
            switch (identity)
            {
               // Template types: AFElementTemplate
               case AFIdentity.ElementTemplate:
               case AFIdentity.ElementTemplates:
               case AFIdentity.EventFrameTemplate:
                  {
                     mElementTemplate = inAFObject as AFElementTemplate;
                     mAFObject = mElementTemplate;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.Element:
               case AFIdentity.Elements:
               case AFIdentity.Model:
                  {
                     mElement = inAFObject as AFElement;
                     mAFObject = mElement;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.EventFrame:
               case AFIdentity.EventFrames:
                  {
                     mEventFrame = inAFObject as AFEventFrame;
                     mAFObject = mEventFrame;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.Case:
                  {
                     mCase = inAFObject as AFCase;
                     mAFObject = mCase;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.AttributeTemplate:
               case AFIdentity.AttributeTemplates:
                  {
                     mAttributeTemplate = inAFObject as AFAttributeTemplate;
                     mAFObject = mAttributeTemplate;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.Attribute:
               case AFIdentity.Attributes:
               case AFIdentity.PIPoint:
                  {
                     mAttribute = inAFObject as AFAttribute;
                     mAFObject = mAttribute;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.Notification:
               case AFIdentity.Notifications:
                  {
                     mNotification = inAFObject as AFNotification;
                     mAFObject = mNotification;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.Port:
                  {
                     mPort = inAFObject as AFPort;
                     mAFObject = mPort;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.Table:
               case AFIdentity.Tables:
                  {
                     mTable = inAFObject as AFTable;
                     mAFObject = mTable;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.Transfer:
                  {
                     mTransfer = inAFObject as AFTransfer;
                     mAFObject = mTransfer;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.ReferenceType:
               case AFIdentity.ReferenceTypes:
                  {
                     mReferenceType = inAFObject as AFReferenceType;
                     mAFObject = mReferenceType;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.Analysis:
               case AFIdentity.Analyses:
                  {
                     mAnalysis = inAFObject as AFAnalysis;
                     mAFObject = mAnalysis;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               case AFIdentity.AnalysisTemplate:
               case AFIdentity.AnalysisTemplates:
                  {
                     mAnalysisTemplate = inAFObject as AFAnalysisTemplate;
                     mAFObject = mAnalysisTemplate;
                     bRval = GetCategories(inAFObject, Database, out mDatabaseCategories, out mCategories, categoryIdentity, ChildCategory, bGetObjectCategories);
                  }
                  break;

               // Unhandled identities make SetObject return false and leave the typed fields and
               // both collections untouched.
               default:
                  bRval = false;
                  break;
            }
            // A plural target always ends up stored as the whole list. Load and btnOK_Click test
            // mAFObject for IAFList or IList to choose their multi-object paths.
            if (bPlural)
               mAFObject = inAFObject;
         }
         return bRval;
      }

      /// <summary>
      /// Gets or sets the "Names" TextBox content.
      /// </summary>
      [System.ComponentModel.DefaultValue("")]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Object names to display in Names field.")]
      [Category("AF")]
      [Localizable(true)]
      public string NamesField
      {
         // Shown read-only in txtName by Load. When it is null or empty, CheckForNamesRemoval
         // hides the box and its label and moves the list up.
         get { return mNames; }
         set { mNames = value; }
      }

      /// <summary>
      /// Gets or sets the list of categories, separated by ";"
      /// </summary>
      [System.ComponentModel.DefaultValue("")]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Semicolon separated list of category names.")]
      [Category("AF")]
      [Localizable(true)]
      public string CategoryItems
      {
         // Used as the starting working text only when InitialList is null and
         // CategoryItemsIntersection is empty. In that case Load also enables OK right away.
         get { return mCategoryItems; }
         set { mCategoryItems = value; }
      }

      /// <summary>
      /// Gets or sets the list of intersecting categories, separated by ";"
      /// </summary>
      [System.ComponentModel.DefaultValue("")]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Semicolon separated list of category intersecting names.")]
      [Category("AF")]
      [Localizable(true)]
      public string CategoryItemsIntersection
      {
         // Names treated as checked on every object. In intersection mode a row stays checked when
         // its name is here, even when the object's own categories lack it. StringDictionary keys
         // make the match case-insensitive.
         get { return mCategoryItemsIntersection; }
         set { mCategoryItemsIntersection = value; }
      }

      /// <summary>
      /// Gets or sets the list of categories, separated by ";"
      /// </summary>
      [System.ComponentModel.DefaultValue("")]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Semicolon separated list of category names.")]
      [Category("AF")]
      [Localizable(true)]
      public string CategoryItemsUnion
      {
         // Names present on any of the objects. Load turns intersection mode on only when this
         // parses to at least one name.
         get { return mCategoryItemsUnion; }
         set { mCategoryItemsUnion = value; }
      }

      /// <summary>
      /// Gets or sets the initial list of categories, separated by ";"
      /// </summary>
      [System.ComponentModel.DefaultValue("")]
      [Bindable(true)]
      [Browsable(true)]
      [Description("Initial list contents. Only set if non-null.")]
      [Category("AF")]
      [Localizable(true)]
      public string InitialList
      {
         // Load tests this against null, not against empty. Because the field starts as
         // string.Empty, the InitialList branch is the default one, and the branches for
         // CategoryItemsIntersection or CategoryItems run only after a caller sets this to null.
         get { return mInitialList; }
         set { mInitialList = value; }
      }

      /// <summary>
      /// Determines if the specified category name is in the collection.
      /// </summary>
      /// <param name="afCategories">The categories collection.</param>
      /// <param name="sName">Category name to search.</param>
      /// <returns>Returns true if the specified category name is in the collection, false if not.</returns>
      public static bool InCategoryCollection(AFCategories afCategories, string sName)
      {
         // A null or empty collection yields false without using the indexer. Otherwise, a
         // non-null result from the name indexer counts as present.
         if (afCategories == null || afCategories.Count <= 0)
            return false;
         return (afCategories[sName] != null);
      }

      /// <summary>
      /// Update the PI AF object categories.
      /// </summary>
      /// <param name="inAFObject">The PI AF object you want to update.</param>
      /// <param name="newDatabase">The new categories list.</param>
      /// <param name="deleted">The deleted categories list.</param>
      /// <param name="added">The added categories list.</param>
      /// <param name="bThrowError">Throw PI exception.</param>
      /// <param name="bWarnBeforeAdding">Must have if does not support to update any .NET property.</param>
      /// <param name="categoryIdentity">The category object identity.</param>
      /// <param name="bChildCategory">Indicates if this is a child level of category.</param>
      /// <returns></returns>
      public static bool UpdateCategories(object inAFObject, StringList newDatabase, StringList deleted, StringList added, bool bThrowError, bool bWarnBeforeAdding, AFIdentity categoryIdentity, bool bChildCategory)
      {
         // Resolves both collections from the object itself by passing a null database. For a
         // database, the object collection is not requested. The work is then delegated to the
         // collection-based overload. It returns false when the object is null or GetCategories
         // cannot resolve it.
         if (inAFObject == null)
            return false;
         AFCategories afDatabaseCategories = null;
         AFCategories afCategories = null;
         bool bRval = false;
         bool bGetObjectCategories = inAFObject is AFDatabase ? false : true;
         if (GetCategories(inAFObject, null, out afDatabaseCategories, out afCategories, categoryIdentity, bChildCategory, bGetObjectCategories))
            bRval = UpdateCategories(afDatabaseCategories, afCategories, newDatabase, deleted, added, bThrowError, bWarnBeforeAdding);
         return bRval;
      }

      /// <summary>
      /// Update the PI AF object categories.
      /// </summary>
      /// <param name="inAFObject">The PI AF object you want to update.</param>
      /// <param name="newDatabase">The new categories list.</param>
      /// <param name="deleted">The deleted categories list.</param>
      /// <param name="added">The added categories list.</param>
      /// <param name="bThrowError">Throw PI exception.</param>
      /// <param name="bWarnBeforeAdding">Must have if does not support to update any .NET property.</param>
      /// <param name="bChildCategory">Indicates if this is a child level of category.</param>
      /// <returns></returns>
      public static bool UpdateCategories(object inAFObject, StringList newDatabase, StringList deleted, StringList added, bool bThrowError, bool bWarnBeforeAdding, bool bChildCategory)
      {
         if (inAFObject == null)
            return false;
         AFCategories afDatabaseCategories = null;
         AFCategories afCategories = null;
         bool bRval = false;
         // Passes AFIdentity.None as the category identity. For a database or a plural object,
         // GetCategories therefore reaches its default case and returns false, so this overload
         // only works on single objects.
         if (GetCategories(inAFObject, null, out afDatabaseCategories, out afCategories, AFIdentity.None, bChildCategory, true))
            bRval = UpdateCategories(afDatabaseCategories, afCategories, newDatabase, deleted, added, bThrowError, bWarnBeforeAdding);
         return bRval;
      }

      /// <summary>
      /// Update the PI AF object categories.
      /// </summary>
      /// <param name="afDatabaseCategories">The list of categories that exist in the database.</param>
      /// <param name="afCategories">The PI AF object AFCategories that you want to update.</param>
      /// <param name="newDatabase">The new categories list.</param>
      /// <param name="deleted">The deleted categories list.</param>
      /// <param name="added">The added categories list.</param>
      /// <param name="bThrowError">Throw PI exception.</param>
      /// <param name="bWarnBeforeAdding">Must have if does not support to update any .NET property.</param>
      /// <returns></returns>
      public static bool UpdateCategories(AFCategories afDatabaseCategories, AFCategories afCategories, StringList newDatabase, StringList deleted, StringList added, bool bThrowError, bool bWarnBeforeAdding)
      {
         bool cancelled;
         // Always updates the object collection and discards the cancelled flag, so a Cancel in
         // the add prompt looks like a plain false result to callers of this overload.
         return UpdateCategories(afDatabaseCategories, afCategories, newDatabase, deleted, added, bThrowError, bWarnBeforeAdding, true, out cancelled);
      }

      /// <summary>
      /// Update the PI AF object categories.
      /// </summary>
      /// <param name="afDatabaseCategories">The list of categories that exist in the database.</param>
      /// <param name="afCategories">The PI AF object AFCategories that you want to update.</param>
      /// <param name="newDatabase">The new categories list.</param>
      /// <param name="deleted">The deleted categories list.</param>
      /// <param name="added">The added categories list.</param>
      /// <param name="bThrowError">Throw PI exception.</param>
      /// <param name="bWarnBeforeAdding">Must have if does not support to update any .NET property.</param>
      /// <param name="updateObjectCategories">If updateObjectCategories is false, modifies only the database categories.</param>
      /// <param name="cancelled">Indicates if the user cancelled an operation by returning true.</param>
      /// <returns>Returns true if there were changes made.</returns>
      public static bool UpdateCategories(AFCategories afDatabaseCategories, AFCategories afCategories, StringList newDatabase, StringList deleted, StringList added, bool bThrowError, bool bWarnBeforeAdding, bool updateObjectCategories, out bool cancelled)
      {
         // Works in two phases. First, it creates in the database any names from newDatabase that
         // are missing there, optionally after a Yes/No/Cancel prompt. Second, when
         // updateObjectCategories is set, it removes the deleted names from the object collection,
         // purges invalid entries and attaches the added names that exist in the database
         // collection. It returns true when a database category was created or when the object
         // phase ran, even if that phase changed nothing.
         cancelled = false;
         // The database collection is always required. The object collection is only required when
         // the object itself is to be updated.
         if (afDatabaseCategories == null || (updateObjectCategories && afCategories == null))
            return false;
         bool bRval = false;
         try
         {
            if (afDatabaseCategories != null)
            {
               if (!updateObjectCategories || afCategories != null)
               {
                  // Both lists go through the string form, so names are trimmed, empty names
                  // dropped and duplicates matched case-insensitively. For example, a database
                  // holding Pump;Valve with newDatabase {Valve, Tank} leaves newDatabase as
                  // {Tank}.
                  string masterList = GetCategoryItems(afDatabaseCategories);
                  string items = GetCategoryItems(newDatabase);
                  newDatabase = NonMasterItems(masterList, items);
                  AFCategory category = null;
                  if (newDatabase != null && newDatabase.Count > 0)
                  {
                     bool addMissingCategory = true;
                     if (bWarnBeforeAdding)
                     {
                        StringBuilder sb = new StringBuilder();
                        string sCategories = GetCategoryItems(newDatabase);
                        // The plural or singular prompt text is chosen from the count of missing
                        // names. All missing names are joined into one semicolon list inside the
                        // message.
                        if (newDatabase.Count > 1)
                           sb.AppendFormat(Properties.Resources.Q_AddCategories, sCategories);
                        else
                           sb.AppendFormat(Properties.Resources.Q_AddCategory, sCategories);
                        DialogResult dialogAnswer = MessageBox.Show(sb.ToString(), Properties.Resources.TITLE_AddCategory, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        // No skips creating categories but still runs the object phase. In that
                        // phase, added names that were never created are not found and are
                        // skipped. Cancel returns before anything is changed.
                        if (dialogAnswer == DialogResult.No)
                           addMissingCategory = false;
                        else if (dialogAnswer == DialogResult.Cancel)
                        {
                           cancelled = true;
                           return false;
                        }
                     }
                     if (addMissingCategory)
                     {
                        for (int i = 0; i < newDatabase.Count; i++)
                        {
                           string sName = newDatabase[i];
                           if (!Empty(sName))
                           {
                              // Rechecked by name against the live collection so that a name is
                              // not added twice, for instance when newDatabase held it twice in
                              // different case.
                              if (!InCategoryCollection(afDatabaseCategories, sName))
                              {
                                 category = afDatabaseCategories.Add(sName);
                                 if (category != null)
                                 {
                                    // Each created category is committed on its own as soon as it
                                    // is added, before any object change is made.
                                    category.ApplyChanges();
                                    bRval = true;
                                 }
                              }
                           }
                        }
                     }
                  }

                  if (updateObjectCategories)
                  {
                     // Set before any removal or addition, so the result is true for this phase
                     // whether or not the object collection actually changes.
                     bRval = true;
                     if (deleted != null)
                     {
                        for (int i = 0; i < deleted.Count; i++)
                        {
                           string sName = deleted[i];
                           if (!Empty(sName))
                           {
                              // Removal is by name. A name that the object does not carry is
                              // passed to Remove unchanged.
                              afCategories.Remove(sName);
                           }
                        }
                     }
                     // Runs after the named removals to drop entries that no longer pass AFValid.
                     // This way the added step below compares against valid entries only.
                     RemoveDeletedCategories(afCategories);
                     if (added != null)
                     {
                        for (int i = 0; i < added.Count; i++)
                        {
                           string sName = added[i];
                           if (!Empty(sName))
                           {
                              // Added names are resolved to category objects through the database
                              // collection. Names not found there, or already on the object, are
                              // skipped without error.
                              category = afDatabaseCategories[sName];
                              if (category != null && !InCategoryCollection(afCategories, sName))
                                 afCategories.Add(category);
                           }
                        }
                     }
                  }
               } // if (!updateObjectCategories || afCategories != null)
            } // if (afDatabaseCategories != null)
         }
         catch (Exception ex)
         {
            bRval = false;
            ex.GetType();
            // With bThrowError the original exception is rethrown by a bare throw, which keeps its
            // stack trace. Otherwise the method just reports false.
            if (bThrowError)
               throw;
         }
         return bRval;
      }

      /// <summary>
      /// Remove deleted categories.
      /// </summary>
      /// <param name="afCategories">The categories collection.</param>
      protected static void RemoveDeletedCategories(AFCategories afCategories)
      {
         // Collects the invalid categories first and removes them in a second loop. Removing while
         // the foreach is still enumerating the same collection would break the enumeration. A
         // failure on one entry does not stop the others.
         if (afCategories == null)
            return;
         IList<AFCategory> removeCategories = new List<AFCategory>();
         foreach (AFCategory category in afCategories)
         {
            if (!AFValid(category))
            {
               try
               {
                  removeCategories.Add(category);
               }
               catch (Exception)
               {
               }
            }
         }
         foreach (AFCategory category in removeCategories)
         {
            try
            {
               afCategories.Remove(category);
            }
            catch (Exception)
            {
            }
         }
      }

      /// <summary>
      /// Gets the database categories for inAFObject.
      /// </summary>
      /// <param name="inAFObject">The object to get the database categories for.</param>
      /// <param name="categoryIdentity">Category identity.</param>
      /// <param name="bChildCategory">Child category.</param>
      /// <returns>Returns the database categories on the server or null if failed.</returns>
      public static AFCategories GetDatabaseCategories(object inAFObject, AFIdentity categoryIdentity, bool bChildCategory)
      {
         // A null database makes GetCategories look the database up from the object.
         return GetDatabaseCategories(inAFObject, null, categoryIdentity, bChildCategory);
      }

      /// <summary>
      /// Gets the database categories for inAFObject.
      /// </summary>
      /// <param name="inAFObject">The object to get the database categories for.</param>
      /// <param name="database">Database to get the categories from. Null indicates to get the default database from the inAFObject.</param>
      /// <param name="categoryIdentity">Category identity.</param>
      /// <param name="bChildCategory">Child category.</param>
      /// <returns>Returns the database categories on the server or null if failed.</returns>
      public static AFCategories GetDatabaseCategories(object inAFObject, AFDatabase database, AFIdentity categoryIdentity, bool bChildCategory)
      {
         AFCategories afDatabaseCategories = null;
         AFCategories afCategories = null;
         // Asks only for the database collection. The boolean result is ignored, so a null return
         // can mean an unhandled identity or an object with no database.
         GetCategories(inAFObject, database, out afDatabaseCategories, out afCategories, categoryIdentity, bChildCategory, false);
         return afDatabaseCategories;
      }

      /// <summary>
      /// Gets the categories for an object in the form of a delimited string.
      /// </summary>
      /// <param name="inAFObject">The object that HasCategory.</param>
      /// <returns>Returns a delimited string of categories associated with the given object.</returns>
      public static string GetCategoriesString(object inAFObject)
      {
         // Calls the full overload and drops the delimiter check it reports.
         bool validCategoriesString = true;
         return GetCategoriesString(inAFObject,ref validCategoriesString );
      }

      /// <summary>
      /// Gets the categories for an object in the form of a delimited string.
      /// </summary>
      /// <param name="inAFObject">The object that HasCategory, or a AFPort in which case the allowed element category is returned.</param>
      /// <param name="validCategoriesString">
      /// <para>
      /// CategoriesString property is documented to be properly formatted,
      /// that is, categories are already delimited but not ending in a delimiter.
      /// This output parameter will tell you if the category string is already properly 
      /// delimited or not.
      /// </para>
      /// <para>True if CategoriesString is properly delimited. False if it requires delimitation.</para>
      /// </param>
      /// <returns>Returns a delimited string of categories associated with the given inAFObject, if any.</returns>
      public static string GetCategoriesString(object inAFObject, ref bool validCategoriesString)
      {
         // For an AFPort, the port's allowed element categories are joined with GetCategoryItems,
         // which sorts them. Any other object uses AFHelper's categories string, which is then
         // normalized.
         validCategoriesString = true;
         string categories = string.Empty;
         bool bAFPort = ((AFIdentity.Port == AFHelper.GetIdentity(inAFObject)) ? true : false);
         bool bDelimit = !bAFPort;

         if (!bAFPort)
            categories = AFHelper.GetCategoriesString(inAFObject);
         else
            categories = GetCategoryItems(((AFPort)inAFObject).AllowedElementCategories);

         // validCategoriesString ends up true when the raw string is empty or its last character
         // is ';', and false otherwise. Port strings come from GetCategoryItems and never end in
         // ';', so a non-empty port result always reports false.
         if (!string.IsNullOrEmpty(categories))
         {
            char lastchar = categories[categories.Length-1];
            validCategoriesString = (lastchar == ';');
         }

         // Re-splits and re-joins the string. This trims names and drops empty ones without
         // sorting, so " B ; ;A;" becomes "B;A".
         if (bDelimit)
            categories = GetCategoryItems(GetItemsList(categories));
         return categories;
      }

      /// <summary>
      /// Determines if categoryStrings contains valid Categories for inAFObject.
      /// </summary>
      /// <param name="inAFObject">The object to get the database categories for.</param>
      /// <param name="categoryStrings">List of category strings to validate.</param>
      /// <param name="categoryIdentity">Category identity</param>
      /// <returns>Returns true if categoryStrings contains valid Categories for inAFObject.</returns>
      public static bool ValidCategories(object inAFObject, StringList categoryStrings, AFIdentity categoryIdentity)
      {
         // Permissive check: it returns true when there is nothing to check, no common database or
         // no resolvable database collection. It returns false only when a name is absent from the
         // database collection, compared by the collection's name indexer.
         if (inAFObject == null || categoryStrings == null || categoryStrings.Count <= 0)
            return true;
         AFDatabase database = GetDatabase(inAFObject);
         if (database == null)
            return true;
         AFCategories afDatabaseCategories = GetDatabaseCategories(inAFObject, database, categoryIdentity, false);
         if (afDatabaseCategories != null)
         {
            foreach (string sCategory in categoryStrings)
            {
               if (!InCategoryCollection(afDatabaseCategories, sCategory))
                  return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Determines if categoryStrings contains valid Categories for inAFObject.
      /// </summary>
      /// <param name="inAFObject">The object to get the database categories for.</param>
      /// <param name="database">The database to check against.</param>
      /// <param name="categoryStrings">List of category strings to validate.</param>
      /// <param name="categoryIdentity">Category identity</param>
      /// <returns>Returns true if categoryStrings contains valid Categories for inAFObject.</returns>
      public static bool ValidCategories(object inAFObject, AFDatabase database, StringList categoryStrings, AFIdentity categoryIdentity)
      {
         if (inAFObject == null || categoryStrings == null || categoryStrings.Count <= 0)
            return true;
         // Same test as the overload above, but an explicitly passed database is used first and
         // GetDatabase is only a fallback.
         if (database == null)
            database = GetDatabase(inAFObject);
         if (database == null)
            return true;
         AFCategories afDatabaseCategories = GetDatabaseCategories(inAFObject, database, categoryIdentity, false);
         if (afDatabaseCategories != null)
         {
            foreach (string sCategory in categoryStrings)
            {
               if (!InCategoryCollection(afDatabaseCategories, sCategory))
                  return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Returns AFHelper's database for a single object. For a list, every item must pass AFValid
      /// and resolve to the same database by object.Equals. Any invalid item, item without a
      /// database, or second database makes the result null, so a list spanning two databases has
      /// no database here.
      /// </summary>
      private static AFDatabase GetDatabase(object inAFObject)
      {
         AFDatabase database = AFHelper.GetDatabase(inAFObject);
         if (database == null)
         {
            IList inEnum = inAFObject as IList;
            if (inEnum != null && inEnum.Count > 0)
            {
               foreach (object item in inEnum)
               {
                  if (!AFValid(item))
                     return null;
                  AFDatabase tdatabase = AFHelper.GetDatabase(item);
                  if (tdatabase == null)
                     return null;
                  if (database != null && !object.Equals(database, tdatabase))
                     return null;
                  if (database == null)
                     database = tdatabase;
               }
            }
         }
         return database;
      }

      /// <summary>
      /// Central resolver for both collections. Both outputs start as null. The result is false
      /// only for a null object or an identity that falls to the default case. Plural and category
      /// identities leave the result true while filling only the database collection, which may
      /// still be null when no database was found.
      /// </summary>
      private static bool GetCategories(object inAFObject, AFDatabase database, out AFCategories afDatabaseCategories, out AFCategories afCategories, AFIdentity categoryIdentity, bool bChildCategory, bool bGetObjectCategories)
      {
         afDatabaseCategories = null;
         afCategories = null;
         bool bRVal = (inAFObject != null);
         if (bRVal)
         {
            AFIdentity identity = AFHelper.GetIdentity(inAFObject);
            if (database == null)
               database = GetDatabase(inAFObject);

            // Databases and plural objects carry no collection of their own, so the caller's
            // categoryIdentity picks the case. For example, an AFDatabase with CategoryAttribute
            // yields AttributeCategories, while the same database with None returns false.
            if (identity == AFIdentity.Database ||
                AFHelper.IsPluralIdentity(identity))
               identity = categoryIdentity;

            switch (identity)
            {
               case AFIdentity.CategoryAnalysis:
               case AFIdentity.CategoriesAnalysis:
                  {
                     if (database != null)
                        afDatabaseCategories = database.AnalysisCategories;
                  }
                  break;

               case AFIdentity.CategoryAttribute:
               case AFIdentity.CategoriesAttribute:
                  {
                     if (database != null)
                        afDatabaseCategories = database.AttributeCategories;
                  }
                  break;

               case AFIdentity.CategoryElement:
               case AFIdentity.CategoriesElement:
                  {
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                  }
                  break;

               case AFIdentity.CategoryNotificationRule:
               case AFIdentity.CategoriesNotificationRule:
                  {
                     // Notification rule categories are read only when the server's PISystem
                     // reports support for NotificationTemplates. Otherwise the database
                     // collection stays null but the method still returns true.
                     if (database != null && database.PISystem.Supports(PISystemFeatures.NotificationTemplates))
                        afDatabaseCategories = database.NotificationRuleCategories;
                  }
                  break;

               case AFIdentity.CategoryReferenceType:
               case AFIdentity.CategoriesReferenceType:
                  {
                     if (database != null)
                        afDatabaseCategories = database.ReferenceTypeCategories;
                  }
                  break;

               case AFIdentity.CategoryTable:
               case AFIdentity.CategoriesTable:
                  {
                     if (database != null)
                        afDatabaseCategories = database.TableCategories;
                  }
                  break;

               // Plural cases like this one only set the database collection. The object
               // collection stays null even when bGetObjectCategories is true.
               case AFIdentity.ElementTemplates:
                  {
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                  }
                  break;

               // Template types: AFElementTemplate
               case AFIdentity.ElementTemplate:
               case AFIdentity.EventFrameTemplate:
                  {
                     AFElementTemplate template = inAFObject as AFElementTemplate;
                     // Reading the object's own collection is skipped when bGetObjectCategories is
                     // false. GetDatabaseCategories relies on that to fetch only the database
                     // side. Event frame templates share this case because they are
                     // AFElementTemplate objects.
                     if (bGetObjectCategories)
                        afCategories = template.Categories;
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.Model:
                  {
                     AFModel model = inAFObject as AFModel;
                     if (bGetObjectCategories)
                        afCategories = model.Categories;
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.BaseElements:
               case AFIdentity.Elements:
                  {
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                  }
                  break;

               case AFIdentity.BaseElement:
               case AFIdentity.Element:
                  {
                     AFElement element = inAFObject as AFElement;
                     if (bGetObjectCategories)
                        afCategories = element.Categories;
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.EventFrames:
                  {
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                  }
                  break;

               case AFIdentity.EventFrame:
                  {
                     AFEventFrame eventframe = inAFObject as AFEventFrame;
                     if (bGetObjectCategories)
                        afCategories = eventframe.Categories;
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.AttributeTemplates:
                  {
                     if (database != null)
                        afDatabaseCategories = database.AttributeCategories;
                  }
                  break;

               case AFIdentity.AttributeTemplate:
                  {
                     AFAttributeTemplate attributeTemplate = inAFObject as AFAttributeTemplate;
                     if (bGetObjectCategories)
                        afCategories = attributeTemplate.Categories;
                     if (database != null)
                        afDatabaseCategories = database.AttributeCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.PIPoint:
                  {
                     if (database != null)
                        afDatabaseCategories = database.AttributeCategories;
                  }
                  break;

               case AFIdentity.Attribute:
                  {
                     AFAttribute attribute = inAFObject as AFAttribute;
                     if (bGetObjectCategories)
                        afCategories = attribute.Categories;
                     if (database != null)
                        afDatabaseCategories = database.AttributeCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.Attributes:
                  {
                     if (database != null)
                        afDatabaseCategories = database.AttributeCategories;
                  }
                  break;

               case AFIdentity.Case:
                  {
                     AFCase casestudy = inAFObject as AFCase;
                     if (bGetObjectCategories)
                        afCategories = casestudy.Categories;
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.Notifications:
                  {
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                  }
                  break;

               case AFIdentity.Notification:
                  {
                     AFNotification notification = inAFObject as AFNotification;
                     if (bGetObjectCategories)
                        afCategories = notification.Categories;
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.Ports:
                  {
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                  }
                  break;

               case AFIdentity.Port:
                  {
                     AFPort attributeSetRef = inAFObject as AFPort;
                     // For a port, the allowed element categories play the role of the object's
                     // own categories and are edited against the database's element categories.
                     if (bGetObjectCategories)
                        afCategories = attributeSetRef.AllowedElementCategories;
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.Tables:
                  {
                     if (database != null)
                        afDatabaseCategories = database.TableCategories;
                  }
                  break;

               case AFIdentity.Table:
                  {
                     AFTable table = inAFObject as AFTable;
                     if (bGetObjectCategories)
                        afCategories = table.Categories;
                     if (database != null)
                        afDatabaseCategories = database.TableCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.Transfer:
                  {
                     AFTransfer eventframe = inAFObject as AFTransfer;
                     if (bGetObjectCategories)
                        afCategories = eventframe.Categories;
                     if (database != null)
                        afDatabaseCategories = database.ElementCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.ReferenceTypes:
                  {
                     if (database != null)
                        afDatabaseCategories = database.ReferenceTypeCategories;
                  }
                  break;

               case AFIdentity.ReferenceType:
                  {
                     AFReferenceType changeCategory = inAFObject as AFReferenceType;
                     bRVal = true;
                     // A reference type is edited against element categories when the caller asks
                     // for CategoryElement, and in that case no object collection is returned. Any
                     // other category identity pairs the type's own Categories with
                     // ReferenceTypeCategories.
                     switch (categoryIdentity)
                     {
                        case AFIdentity.CategoryElement:
                           {
                              if (database != null)
                                 afDatabaseCategories = database.ElementCategories;
                           }
                           break;
                        case AFIdentity.CategoryReferenceType:
                           {
                              if (bGetObjectCategories)
                                 afCategories = changeCategory.Categories;
                              if (database != null)
                                 afDatabaseCategories = database.ReferenceTypeCategories;
                           }
                           break;
                        default:
                           {

                              if (bGetObjectCategories)
                                 afCategories = changeCategory.Categories;
                              if (database != null)
                                 afDatabaseCategories = database.ReferenceTypeCategories;
                           }
                           break;
                     }
                  }
                  break;

               case AFIdentity.Analyses:
                  {
                     if (database != null)
                        afDatabaseCategories = database.AnalysisCategories;
                  }
                  break;

               case AFIdentity.Analysis:
                  {
                     AFAnalysis analysis = inAFObject as AFAnalysis;
                     if (bGetObjectCategories)
                        afCategories = analysis.Categories;
                     if (database != null)
                        afDatabaseCategories = database.AnalysisCategories;
                     bRVal = true;
                  }
                  break;

               case AFIdentity.AnalysisTemplates:
                  {
                     if (database != null)
                        afDatabaseCategories = database.AnalysisCategories;
                  }
                  break;

               case AFIdentity.AnalysisTemplate:
                  {
                     AFAnalysisTemplate analysisTemplate = inAFObject as AFAnalysisTemplate;
                     if (bGetObjectCategories)
                        afCategories = analysisTemplate.Categories;
                     if (database != null)
                        afDatabaseCategories = database.AnalysisCategories;
                     bRVal = true;
                  }
                  break;

               default:
                  // Identities not handled here, including Database when the category identity is
                  // also unhandled, end the resolution with false and both outputs null.
                  bRVal = false;
                  break;
            }
         }

         return bRVal;
      }

      /// <summary>
      /// Gets the items in the collection.
      /// </summary>
      /// <param name="afCategories">The categories.</param>
      /// <returns>Returns a delimited list of category names.</returns>
      public static string GetCategoryItems(AFCategories afCategories)
      {
         // Null categories are skipped. Names are sorted numerically in ascending order and then
         // joined with ';'. An exception during enumeration is swallowed and the names gathered so
         // far are still joined. A null or empty collection gives an empty string.
         StringList categoryNames = new StringList();
         try
         {
            if (afCategories == null || afCategories.Count <= 0)
               return string.Empty;
            foreach (AFCategory category in afCategories)
            {
               if (category != null)
               {
                  categoryNames.Add(category.Name);
               }
            }
            categoryNames.SortNumerically(SortOrder.Ascending);
         }
         catch (Exception)
         {
         }
         return GetCategoryItems(categoryNames);
      }

      /// <summary>
      /// Gets the category items, separated by ';', from the collection.
      /// </summary>
      /// <param name="collection">The collection.</param>
      /// <returns>Returns a delimited list of category names.</returns>
      public static string GetCategoryItems(StringList collection)
      {
         // Joins in the list's own order without sorting. Each name is trimmed, and empty or null
         // names are skipped, so {" B", "", "A"} gives "B;A" with no trailing delimiter.
         if (collection == null || collection.Count <= 0)
            return string.Empty;
         StringBuilder sb = new StringBuilder();
         for (int i = 0; i < collection.Count; i++)
         {
            string name = collection[i];
            if (name != null)
               name = name.Trim();
            if (!Empty(name))
            {
               if (sb.Length > 0)
                  sb.Append(';');
               sb.Append(name);
            }
         }
         return sb.ToString();
      }

      /// <summary>
      /// Gets intersected categories of items1 and items2, separated by ';'.
      /// </summary>
      /// <param name="items1">First categories list.</param>
      /// <param name="items2">Second categories list.</param>
      /// <returns>Returns intersected categories of items1 and items2, separated by ';'.</returns>
      public static string ItemIntersection(string items1, string items2)
      {
         // Keeps the names of items2 that also occur in items1. StringDictionary keys match
         // case-insensitively, and the result keeps the spelling from items2. For example,
         // "Pump;Valve" and "valve;Tank" give "valve".
         StringDictionary dictionary1 = GetItemsList(items1).GetStringDictionary();
         StringList collection2 = GetItemsList(items2);
         StringList intersectionList = new StringList();
         for (int i = 0; i < collection2.Count; i++)
         {
            string sCheck = collection2[i];
            if (!Empty(sCheck) && dictionary1.ContainsKey(sCheck))
               intersectionList.Add(sCheck);
         }
         intersectionList.SortNumerically(SortOrder.Ascending);
         return GetCategoryItems(intersectionList);
      }

      /// <summary>
      /// Gets the non intersecting list of categories.
      /// </summary>
      /// <param name="items1">First category list.</param>
      /// <param name="items2">Second category list.</param>
      /// <returns>Returns the non intersecting list of categories.</returns>
      public static StringList NonIntersectingList(string items1, string items2)
      {
         // Parses both strings and delegates to the StringList overload. Its result is not
         // symmetric; see that overload.
         StringList collection1 = GetItemsList(items1);
         StringList collection2 = GetItemsList(items2);
         return NonIntersectingList(collection1, collection2);
      }

      /// <summary>
      /// Returns the nonmaster list of categories.
      /// </summary>
      /// <param name="masterList">The master list of categories.</param>
      /// <param name="items">The candidate categories.</param>
      /// <returns>Returns the nonmaster list of categories.</returns>
      public static StringList NonMasterItems(string masterList, string items)
      {
         // Starts from a copy of the candidates and removes every candidate whose name is already
         // a key in the master dictionary. The remainder is returned sorted, and these are the
         // names that still need to be created.
         StringDictionary dictMaster = GetItemsList(masterList).GetStringDictionary();
         StringList canditates = GetItemsList(items);
         StringList retval = canditates.Clone();
         for (int i = 0; i < canditates.Count; i++)
         {
            string sCheck = canditates[i];
            if (!Empty(sCheck) && dictMaster.ContainsKey(sCheck))
               retval.Remove(sCheck);
         }
         retval.SortNumerically(SortOrder.Ascending);
         return retval;
      }

      /// <summary>
      /// Gets the deleted items list of categories.
      /// </summary>
      /// <param name="items1">First category list.</param>
      /// <param name="items2">Second category list.</param>
      /// <returns>Returns the deleted items list of categories.</returns>
      public static StringList DeletedItems(string items1, string items2)
      {
         // Same result as NonIntersectingList on the two strings, including its choice of which
         // side is reported.
         return NonIntersectingList(items1, items2);
      }

      /// <summary>
      /// Merge items1 with items2.
      /// </summary>
      /// <param name="items1">First lits of items.</param>
      /// <param name="items2">List of items to append to the first list.</param>
      /// <returns>Returns items1 appended with items2.</returns>
      public static string MergeItems(string items1, string items2)
      {
         // When one side is empty, the other string is returned exactly as given, without trimming
         // or sorting. Only a real merge produces a normalized, sorted result.
         if (Empty(items1) && Empty(items2))
            return string.Empty;
         if (Empty(items1))
            return items2;
         if (Empty(items2))
            return items1;
         StringList collection1 = GetItemsList(items1);
         StringList collection2 = GetItemsList(items2);
         return GetCategoryItems(MergeLists(collection1, collection2));
      }

      /// <summary>
      /// Appends to items1Collection in place and returns that same object. When either side is
      /// empty, the other list object itself is returned, so callers may get back a list they
      /// passed in.
      /// </summary>
      private static StringList MergeLists(StringList items1Collection, StringList items2Collection)
      {
         if (items1Collection == null || items1Collection.Count <= 0)
            return items2Collection;
         if (items2Collection == null || items2Collection.Count <= 0)
            return items1Collection;
         StringDictionary dict = items1Collection.GetStringDictionary();
         for (int i = 0; i < items2Collection.Count; i++)
         {
            string item = items2Collection[i];
            if (!Empty(item) && !dict.ContainsKey(item))
               items1Collection.Add(item);
         }
         items1Collection.SortNumerically(SortOrder.Ascending);
         return items1Collection;
      }

      /// <summary>
      /// Gets the StringList object from delimited category names, separated by ';'.
      /// </summary>
      /// <param name="items">The delimited category names.</param>
      /// <returns>Returns the StringList object from delimited category names, separated by ';'.</returns>
      public static StringList GetItemsList(string items)
      {
         // Splits on ';', trims each piece and keeps only non-empty pieces. Order and duplicates
         // are kept, so "A; B;;A" becomes {A, B, A}.
         StringList collection = new StringList();
         if (!Empty(items))
         {
            string[] itemArray = items.Split(new char[] { ';' });
            if (itemArray != null)
            {
               for (int i = 0; i < itemArray.Length; i++)
               {
                  string item = itemArray[i];
                  item = item.Trim();
                  if (!Empty(item))
                     collection.Add(item);
               }
            }
         }
         return collection;
      }
      /// <summary>
      /// Gets the StringList object from delimited category names, separated by ';'.
      /// </summary>
      /// <param name="afCategories">AFCategories is a collection of AFCategory objects that can be assigned to other AF objects.</param>
      /// <returns>Returns the StringList object from delimited category names, separated by ';'.</returns>
      public static StringList GetItemsList(AFCategories afCategories)
      {
         // Takes names through AFHelper.GetName in the collection's own order, trimmed and without
         // empty names. The names are not sorted.
         StringList collection = new StringList();
         if (afCategories != null && afCategories.Count > 0)
         {
            foreach (AFCategory category in afCategories)
            {
               string item = AFHelper.GetName(category);
               item = item.Trim();
               if (!Empty(item))
                  collection.Add(item);
            }
         }
         return collection;
      }

      /// <summary>
      /// Gets the list of added categories.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Bindable(false)]
      [Browsable(false)]
      public StringList Added
      {
         // Filled by btnOK_Click with the names of checked rows, then sorted.
         get { return mAdded; }
      }

      /// <summary>
      /// Gets the list of deleted categories.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Bindable(false)]
      [Browsable(false)]
      public StringList Removed
      {
         // Filled by btnOK_Click with unchecked rows and by listCategories_KeyDown with deleted
         // rows. btnOK_Click does not clear it, so names deleted with the Delete key are still
         // present when OK builds the update.
         get { return mRemoved; }
      }

      /// <summary>
      /// Gets the list of added categories.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Bindable(false)]
      [Browsable(false)]
      public StringList NewCategories
      {
         // Names of rows that have no category object in their Tag. btnOK_Click clears and refills
         // it, and it is passed to UpdateCategories as the names to create.
         get { return mNew; }
      }

      /// <summary>
      /// Get non intersecting list of categories.
      /// </summary>
      /// <param name="items1Collection">First category list.</param>
      /// <param name="items2Collection">Second category list.</param>
      /// <returns>Returns the non intersecting list of categories.</returns>
      protected static StringList NonIntersectingList(StringList items1Collection, StringList items2Collection)
      {
         // Reports the names of the larger list that are absent from the smaller one. On equal
         // counts, it reports items2's names absent from items1. For example, {A, B, C} against
         // {B} gives {A, C}, while {A} against {B} gives {B}. An empty side returns the other list
         // object itself, unsorted.
         if (items1Collection == null || items1Collection.Count <= 0)
            return items2Collection;
         if (items2Collection == null || items2Collection.Count <= 0)
            return items1Collection;
         // The same list object on both sides has nothing that differs, so a fresh empty list is
         // returned instead of scanning.
         if (items1Collection == items2Collection)
            return new StringList();

         StringList nonIntersectingList = new StringList();
         if (items1Collection.Count > items2Collection.Count)
         {
            StringDictionary dict = items2Collection.GetStringDictionary();
            for (int i = 0; i < items1Collection.Count; i++)
            {
               string item = items1Collection[i];
               if (!Empty(item) && !dict.ContainsKey(item))
                  nonIntersectingList.Add(item);
            }
         }
         else
         {
            StringDictionary dict = items1Collection.GetStringDictionary();
            for (int i = 0; i < items2Collection.Count; i++)
            {
               string item = items2Collection[i];
               if (!Empty(item) && !dict.ContainsKey(item))
                  nonIntersectingList.Add(item);
            }
         }
         nonIntersectingList.SortNumerically(SortOrder.Ascending);
         return nonIntersectingList;
      }

      /// <summary>
      /// Texts of all rows, sorted numerically in ascending order, independent of the list view's
      /// current sort.
      /// </summary>
      private StringList GetListViewItems()
      {
         StringList sl = new StringList();
         for (int i = 0; i < listCategories.Items.Count; i++)
         {
            ListViewItem item = listCategories.Items[i];
            if (item != null)
               sl.Add(item.Text);
         }
         sl.SortNumerically(System.Windows.Forms.SortOrder.Ascending);
         return sl;
      }

      /// <summary>
      /// Initial sort.
      /// </summary>
      protected void InitialSort()
      {
         // Sorts by the first column and keeps any sort direction the list already has, using
         // ascending when it has none. Copying the direction into the sorter keeps
         // listCategories_ColumnClick's toggle consistent with what is shown.
         listCategories.InitializeSorting(0);

         mLVWColumnSorter.SortColumn = 0;
         if (listCategories.Sorting == SortOrder.None)
            listCategories.Sorting = System.Windows.Forms.SortOrder.Ascending;
         mLVWColumnSorter.Order = listCategories.Sorting;
         listCategories.Sort();
      }

      /// <summary>
      /// The dictionary is created on first use. A repeated call for the same category overwrites
      /// its state.
      /// </summary>
      internal void AddCheckBoxState(AFCategory category, CheckBoxState state)
      {
         if (category == null)
            return;
         if (mCategoryState == null)
            mCategoryState = new Dictionary<AFCategory, CheckBoxState>();
         mCategoryState[category] = state;
      }

      /// <summary>
      /// The dictionary is dropped once it is empty, so a null dictionary is the only way "no
      /// states recorded" is represented.
      /// </summary>
      internal void RemoveCheckBoxState(AFCategory category)
      {
         if (category == null)
            return;

         if (mCategoryState == null)
            return;

         if (mCategoryState.ContainsKey(category))
            mCategoryState.Remove(category);

         if (mCategoryState.Count <= 0)
            mCategoryState = null;
      }

      /// <summary>
      /// Also clears the list view's indeterminate tags, so a reload does not show mixed boxes from
      /// earlier states.
      /// </summary>
      internal void ClearAllCheckBoxStates()
      {
         if (mCategoryState == null)
            return;
         mCategoryState.Clear();
         mCategoryState = null;
         listCategories.ClearAllIndeterminateTags();
      }

      /// <summary>
      /// A category with no recorded state returns MixedHot, which PreLoadStates reads as "not seen
      /// on any object yet". Hot, pressed and disabled variants are reduced to their Normal forms
      /// so callers only compare three values.
      /// </summary>
      internal CheckBoxState GetCheckBoxState(AFCategory category)
      {
         if (mCategoryState == null || !mCategoryState.ContainsKey(category))
            return CheckBoxState.MixedHot;
         CheckBoxState state = mCategoryState[category];
         switch (state)
         {
            case CheckBoxState.CheckedHot:
            case CheckBoxState.CheckedPressed:
            case CheckBoxState.CheckedDisabled:
               state = CheckBoxState.CheckedNormal;
               break;

            case CheckBoxState.MixedPressed:
            case CheckBoxState.MixedDisabled:
               state = CheckBoxState.MixedNormal;
               break;

            case CheckBoxState.UncheckedHot:
            case CheckBoxState.UncheckedPressed:
            case CheckBoxState.UncheckedDisabled:
               state = CheckBoxState.UncheckedNormal;
               break;
         }
         return state;
      }

      /// <summary>
      /// Computes one tri-state value per database category across all objects in the list. The
      /// first object sets each category to Checked or Unchecked. A later object that disagrees
      /// turns it to Mixed, and Mixed never changes back. For example, with three elements where
      /// only the first carries Valve, Valve becomes Checked on the first pass and Mixed on the
      /// second.
      /// </summary>
      private void PreLoadStates(AFCategories categories, IAFList list)
      {
         if (categories == null || list == null || list.Count <= 0)
            return;
         foreach (AFObject afobject in list)
         {
            int count = 0;
            // Objects without a categories property are skipped, so they never turn any category
            // to Mixed.
            AFCategories objectCategories = AFHelper.GetCategoriesProperty(afobject);
            if (objectCategories != null)
            {
               foreach (AFCategory category in categories)
               {
                  CheckBoxState state = GetCheckBoxState(category);
                  // Mixed is final. Such categories are counted and skipped without looking at
                  // this object.
                  if (state == CheckBoxState.MixedNormal)
                  {
                     count++;
                     if (count < categories.Count)
                        continue;
                     break;
                  }
                  if (objectCategories.Contains(category))
                  {
                     if (state == CheckBoxState.UncheckedNormal)
                        AddCheckBoxState(category, CheckBoxState.MixedNormal);
                     else if (state == CheckBoxState.MixedHot)
                        AddCheckBoxState(category, CheckBoxState.CheckedNormal);
                  }
                  else if (!objectCategories.Contains(category))
                  {
                     if (state == CheckBoxState.CheckedNormal)
                        AddCheckBoxState(category, CheckBoxState.MixedNormal);
                     else if (state == CheckBoxState.MixedHot)
                        AddCheckBoxState(category, CheckBoxState.UncheckedNormal);
                  }
               }
            }
         }
      }

      /// <summary>
      /// When true and the target is a list, Load uses the tri-state preload path instead of the
      /// name strings.
      /// </summary>
      internal bool CategorizeOperation
      {
         get { return mCategorizeOperation; }
         set { mCategorizeOperation = value; }
      }

      /// <summary>
      /// Semicolon-delimited working text of the chosen names. Load sets it, and UpdateEdit and the
      /// Delete key keep it in step with the rows.
      /// </summary>
      protected string CategoryItemsText
      {
         get { return mCategoryItemsText; }
         set { mCategoryItemsText = value; }
      }

      private void CategoriesListDlg_Load(object sender, EventArgs e)
      {
         try
         {
            // Paired with RestoreInitializingState in the finally block, so the saved state is
            // restored even when filling the list throws.
            SaveInitializingState(true);
            bool bIntersection = false;
            bool bThirdState = false;
            IAFList list = mAFObject as IAFList;
            // Owner drawing with indeterminate boxes lets rows tagged as indeterminate show a
            // mixed box in the preload path.
            listCategories.DrawIndeterminateCheckBoxes = true;
            listCategories.OwnerDraw = true;
            ClearAllCheckBoxStates();
            bool bPreload = false;
            // Picks one of four sources for check marks: tri-state preload for a categorize
            // operation over a list, InitialList, CategoryItemsIntersection, or CategoryItems.
            // When none applies, the object's own categories are used.
            if (list != null && this.CategorizeOperation)
            {
               if (mDatabaseCategories != null)
               {
                  bThirdState = true;
                  PreLoadStates(mDatabaseCategories, list);
                  bPreload = true;
               }
            }
            else if (InitialList != null)
            {
               // OK stays disabled until a check change runs UpdateEdit, so accepting without any
               // change is not possible in this mode.
               btnOK.Enabled = false;
               CategoryItemsText = InitialList;
               StringList items = GetItemsList(InitialList);
               // Without an explicit intersection string, the initial list itself acts as the set
               // of names checked on every object.
               if (!Empty(CategoryItemsIntersection))
               {
                  StringList itemsIntersection = GetItemsList(CategoryItemsIntersection);
                  mIntersectionDictionary = itemsIntersection.GetStringDictionary();
               }
               else
               {
                  mIntersectionDictionary = items.GetStringDictionary();
               }
               items = GetItemsList(CategoryItemsUnion);
               mUnionDictionary = items.GetStringDictionary();
               // Intersection mode applies only when the union string parses to at least one name.
               // Otherwise each row is checked from the object's own categories.
               bIntersection = (mUnionDictionary.Count > 0);
            }
            else if (!Empty(CategoryItemsIntersection))
            {
               btnOK.Enabled = false;
               CategoryItemsText = CategoryItemsIntersection;
               StringList itemsIntersection = GetItemsList(CategoryItemsIntersection);
               mIntersectionDictionary = itemsIntersection.GetStringDictionary();
               StringList itemsUnion = GetItemsList(CategoryItemsUnion);
               mUnionDictionary = itemsUnion.GetStringDictionary();
               bIntersection = (mUnionDictionary.Count > 0);
            }
            else if (!Empty(CategoryItems))
            {
               btnOK.Enabled = true;
               CategoryItemsText = CategoryItems;
            }
            else
            {
               // Default text is the object's own categories, sorted and joined. It is empty when
               // mCategories is null.
               CategoryItemsText = GetCategoryItems(mCategories);
            }
            txtName.Text = NamesField;

            if (mDatabaseCategories != null)
            {
               StringList categoriesItemsList = new StringList();
               // The sorter is detached while rows are added so that each Add does not re-sort. It
               // is reattached and applied once through InitialSort after the loop.
               IComparer sorter = listCategories.ListViewItemSorter;
               listCategories.ListViewItemSorter = null;
               listCategories.BeginUpdate();
               foreach (AFCategory category in mDatabaseCategories)
               {
                  if (category != null)
                  {
                     ListViewItem item = new ListViewItem(category.Name);
                     item.Tag = category;

                     string sDescription = string.Empty;
                     try
                     {
                        // Reading the description can throw. The row then shows an empty
                        // description instead of aborting the whole load.
                        sDescription = category.Description;
                     }
                     catch (Exception)
                     {
                        sDescription = string.Empty;
                     }
                     item.SubItems.Add(sDescription);
                     bool bInCategory = InCategoryCollection(mCategories, item.Text);
                     // Rows start checked. In intersection mode a row is unchecked only when its
                     // name is in neither the object's categories nor the intersection set. For
                     // example, intersection "A" with union "A;B" on a list leaves A checked and B
                     // unchecked.
                     item.Checked = true;
                     if (bThirdState)
                     {
                        CheckBoxState state = GetCheckBoxState(category);
                        if (state == CheckBoxState.CheckedNormal)
                        {
                           item.Checked = true;
                        }
                        else if (state == CheckBoxState.UncheckedNormal)
                        {
                           item.Checked = false;
                        }
                        else
                        {
                           // Mixed rows are drawn unchecked but tagged as indeterminate.
                           // btnOK_Click and GetCategories skip tagged rows, so a mixed category
                           // is left as it is on each object unless the user clicks it.
                           item.Checked = false;
                           listCategories.AddIndeterminateTag(category);
                        }
                     }
                     else if (bIntersection)
                     {
                        if (!bInCategory)
                        {
                           if (!mIntersectionDictionary.ContainsKey(item.Text))
                              item.Checked = false;
                        }
                     }
                     else
                     {
                        item.Checked = bInCategory;
                     }
                     // The row instance returned by Add is the one kept for the Checked test
                     // below.
                     item = listCategories.Items.Add(item);
                     if (bPreload && item.Checked)
                     {
                        categoriesItemsList.Add(item.Text);
                     }
                  }
               }
               // In the preload path, the working text becomes the fully checked names, sorted.
               // Mixed names are left out.
               if (bPreload)
               {
                  if (categoriesItemsList != null && categoriesItemsList.Count > 0)
                  {
                     categoriesItemsList.SortNumerically(System.Windows.Forms.SortOrder.Ascending);
                     CategoryItemsText = GetCategoryItems(categoriesItemsList);
                  }
               }
               listCategories.ListViewItemSorter = sorter;
               InitialSort();
            }
         }
         catch (Exception ex)
         {
            ex.GetType();
         }
         finally
         {
            // Runs on every exit, so the list leaves update mode even if loading fails part way.
            listCategories.EndUpdate();
            RestoreInitializingState();
         }
      }

      /// <summary>
      /// Add to the collection.
      /// </summary>
      /// <param name="list">The collection to add to.</param>
      /// <param name="added">The items to add.</param>
      public static StringList AddToList(StringList list, StringList added)
      {
         // Returns a sorted union. A copy of list is sorted, each name from added that binary
         // search cannot find is appended, and the whole copy is sorted again. An empty list
         // returns added, or a new empty list when added is null. An empty added returns list
         // itself, unsorted.
         if (added == null)
            added = new StringList();
         if (list == null || list.Count <= 0)
            return added;
         if (added == null || added.Count <= 0)
            return list;
         StringList sl = new StringList();
         sl.AddRange(list);
         sl.SortNumerically(SortOrder.Ascending);
         for (int i = 0; i < added.Count; i++)
         {
            if (sl.BinarySearchNumerically(added[i], SortOrder.Ascending) < 0)
               sl.Add(added[i]);
         }
         sl.SortNumerically(SortOrder.Ascending);
         return sl;
      }

      /// <summary>
      /// Remove from the collection.
      /// </summary>
      /// <param name="list">The collection to remove items from.</param>
      /// <param name="deleted">The items to remove.</param>
      public static StringList RemoveFromList(StringList list, StringList deleted)
      {
         // Returns a sorted copy of list without the deleted names. Because items are only
         // removed, the copy stays sorted and each binary search works. If list is empty, the
         // deleted list itself is returned. If deleted is empty, list is returned as is.
         if (deleted == null)
            deleted = new StringList();
         if (list == null || list.Count <= 0)
            return deleted;
         if (deleted == null || deleted.Count <= 0)
            return list;
         StringList sl = new StringList();
         sl.AddRange(list);
         sl.SortNumerically(SortOrder.Ascending);
         for (int i = 0; i < deleted.Count; i++)
         {
            if (sl.BinarySearchNumerically(deleted[i], SortOrder.Ascending) >= 0)
            {
               sl.Remove(deleted[i]);
            }
         }
         sl.SortNumerically(SortOrder.Ascending);
         return sl;
      }

      /// <summary>
      /// Update the edit values.
      /// </summary>
      protected void UpdateEdit()
      {
         // Enables OK and rebuilds the working text from the current text plus every checked row
         // minus every unchecked row. For example, a text of "A;C" with A and B checked and C
         // unchecked becomes "A;B".
         btnOK.Enabled = true;
         StringList checkedItems = new StringList();
         StringList deleteItems = new StringList();
         try
         {
            for (int i = 0; i < listCategories.Items.Count; i++)
            {
               ListViewItem item = listCategories.Items[i];
               if (item != null && !Empty(item.Text))
               {
                  if (item.Checked)
                     checkedItems.Add(item.Text);
                  else
                     deleteItems.Add(item.Text);
               }
            }
            string sEdit = GetCategoryItems(RemoveFromList(AddToList(GetItemsList(CategoryItemsText), checkedItems), deleteItems));
            CategoryItemsText = sEdit;
         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Check changes made while mbInitializing is set are ignored. A user click on a mixed row
      /// removes its indeterminate tag, so OK treats the row as a definite check or uncheck.
      /// </summary>
      private void listCategories_ItemChecked(object sender, ItemCheckedEventArgs e)
      {
         if (mbInitializing)
            return;
         if (listCategories.IsIndeterminateTag(e.Item.Tag))
            listCategories.RemoveIndeterminateTag(e.Item.Tag);
         UpdateEdit();
      }

      /// <summary>
      /// Turns the final rows into the Added, Removed and NewCategories lists. If SetObject asked
      /// for it, the changes are written to the target. The dialog result is OK even when writing
      /// fails; the error is shown to the user first.
      /// </summary>
      private void btnOK_Click(object sender, EventArgs e)
      {
         try
         {
            mRemoveFromTemplateMessageShown = false;
            NewCategories.Clear();
            Added.Clear();
            bool bPlural = AFHelper.IsPluralIdentity(AFHelper.GetIdentity(mAFObject));
            for (int i = 0; i < listCategories.Items.Count; i++)
            {
               ListViewItem item = listCategories.Items[i];
               if (item != null)
               {
                  // Rows from Load and from btnNewCategory_Click carry their category in Tag. A
                  // row without a Tag is reported as a new name.
                  bool bNew = (item.Tag == null);
                  bool bChecked = item.Checked;
                  string sText = item.Text.Trim();
                  if (bNew)
                     NewCategories.Add(sText);
                  // For plural targets, mixed rows are left out of both lists, so those categories
                  // stay unchanged on each object.
                  if (bPlural && listCategories.IsIndeterminateTag(item.Tag))
                     continue;

                  if (bChecked)
                     Added.Add(sText);
                  else
                     Removed.Add(sText);
               }
            }
            Added.SortNumerically(SortOrder.Ascending);
            Removed.SortNumerically(SortOrder.Ascending);

            // A name that is both added and removed, for instance deleted with the Delete key and
            // then listed as checked, is dropped from Removed. The indexes are sorted and removed
            // from the highest down so that earlier removals do not shift the positions still to
            // be removed.
            List<int> removedIndexes = new List<int>();
            for (int i = 0; i < Added.Count; i++)
            {
               string sName = Added[i];
               int nIndex = Removed.BinarySearchNumerically(sName, SortOrder.Ascending);
               if (nIndex >= 0)
                  removedIndexes.Add(nIndex);
            }
            removedIndexes.Sort();

            for (int i = removedIndexes.Count - 1; i >= 0; i--)
            {
               Removed.RemoveAt(removedIndexes[i]);
            }

            if (mbUpdateObjectOnOK)
            {
               IList tags = mAFObject as IList;
               if (tags == null)
               {
                  // A single object is updated with errors rethrown to the catch below and with no
                  // prompt before creating new database categories.
                  UpdateCategories(mAFObject, NewCategories, Removed, Added, true, false, CategoryIdentity, ChildCategory);
               }
               else
               {
                  // For a list, the update is built from the rows' check marks rather than from
                  // Added and Removed, and it may ask about templates per object.
                  UpdateCategoriesList(tags, NewCategories, Removed, Added, true, false, CategoryIdentity, false);
               }
            }
         }
         catch (Exception ex)
         {
            DrawingHelper.DisplayErrorMessage(this, Text, null, ex);
         }
         DialogResult = DialogResult.OK;
      }

      /// <summary>
      /// Adds each name the collection does not contain yet. No ApplyChanges is issued here.
      /// </summary>
      private static void AddNewCategories(AFCategories categories, StringList newCategories)
      {
         if (categories == null)
            return;
         if (newCategories == null || newCategories.Count <= 0)
            return;
         foreach (string name in newCategories)
         {
            if (!categories.Contains(name))
               categories.Add(name);
         }
      }

      /// <summary>
      /// Does nothing for identities that AFHelper reports as not categorizable. Otherwise it
      /// resolves the database collection with the identity and adds the names to it.
      /// </summary>
      private static void AddNewCategories(AFDatabase database, AFIdentity identity, StringList newCategories)
      {
         if (!AFHelper.SupportsCategorize(identity))
            return;
         AddNewCategories(GetDatabaseCategories(database, database, identity, false), newCategories);
      }

      /// <summary>
      /// Collects the category objects of rows whose check state equals checkMarked. An untagged
      /// row is looked up by name in the database collection and the result is cached in its Tag.
      /// Mixed rows are skipped. The list takes the database collection's ItemIdentity, which is
      /// what ChangeCategories' item-identity test expects.
      /// </summary>
      private IAFList GetCategories(bool checkMarked, AFCategories afDatabaseCategories)
      {
         AFNamedCollectionList<AFCategory> ancl = new AFNamedCollectionList<AFCategory>(afDatabaseCategories.ItemIdentity);
         foreach (ListViewItem item in listCategories.Items)
         {
            if (item != null && item.Checked == checkMarked)
            {
               AFCategory category = item.Tag as AFCategory;
               if (category == null && afDatabaseCategories != null && !string.IsNullOrEmpty(item.Text))
               {
                  category = afDatabaseCategories[item.Text];
                  item.Tag = category;
               }
               if (category != null && !listCategories.IsIndeterminateTag(category))
                  ancl.Add(category);
            }
         }
         return ancl;
      }

      /// <summary>
      /// Resolves the database from the Database property or from the list, and then the database
      /// collection for categoryIdentity. It adds the new names to that collection and applies the
      /// checked rows as additions and the unchecked rows as removals to every object through
      /// ChangeCategories.
      /// </summary>
      private bool UpdateCategoriesList(IList inAFObject, StringList newDatabase, StringList deleted, StringList added, bool bThrowError, bool bWarnBeforeAdding, AFIdentity categoryIdentity, bool bChildCategory)
      {
         if (inAFObject == null)
            return false;
         AFDatabase database = Database;
         if (database == null)
            database = GetDatabase(inAFObject);
         if (database == null)
            return false;
         AFCategories afDatabaseCategories = GetDatabaseCategories(database, database, categoryIdentity, false);
         if (afDatabaseCategories == null)
            return false;

         if (newDatabase != null && newDatabase.Count > 0)
            AddNewCategories(afDatabaseCategories, newDatabase);
         bool bRval = false;
         IAFList afCategoriesAdd = GetCategories(true, afDatabaseCategories);
         IAFList afCategoriesDelete = GetCategories(false, afDatabaseCategories);
         ChangeCategories(inAFObject as IAFList, afCategoriesAdd, afCategoriesDelete);
         return bRval;
      }

      /// <summary>
      /// Records the answer given for a template, keyed by the template object, so later objects
      /// built from the same template are not asked again.
      /// </summary>
      private void AddUserChoice(object afobject, CategorizeTemplateResponse response)
      {
         if (afobject == null)
            return;
         if (mUserChoices == null)
         {
            mUserChoices = new Dictionary<object, CategorizeTemplateResponse>();
         }
         mUserChoices[afobject] = response;
      }

      /// <summary>
      /// Returns null when no answer has been recorded for the object.
      /// </summary>
      private CategorizeTemplateResponse GetUserChoice(object afobject)
      {
         if (afobject == null)
            return null;
         CategorizeTemplateResponse response = null;
         if (mUserChoices != null && mUserChoices.ContainsKey(afobject))
            response = mUserChoices[afobject];
         return response;
      }

      /// <summary>
      /// True once any answer has been recorded for this template, whatever that answer was.
      /// </summary>
      private bool UserHasChosenForThisObect(object afobject)
      {
        if (afobject == null)
            return false;
        
         if (mUserChoices == null || !mUserChoices.ContainsKey(afobject))
          return false;

         return true;
      }

      private void ClearUserChoices()
      {
         if (mUserChoices != null)
            mUserChoices = null;
      }

      private CategorizeTemplateResponse AskToAddToTemplate(object afobject, AFElementTemplate template)
      {
         return null;
      }

      /// <summary>
      /// An attribute without a template can always be categorized directly. For a templated
      /// attribute, a read-only or invalid template refuses the change. An earlier answer for the
      /// template is reused. Otherwise the user is asked unless "apply to remaining" is in force.
      /// Choosing to add to the template swaps categories for the template's collection, so the
      /// caller adds there instead.
      /// </summary>
      private bool CanAdd(AFAttribute attribute, ref AFCategories categories, ref bool cancelPressed, int tagCount)
      {
         cancelPressed = false;
         bool add = false;
         if (!AFValid(attribute))
            return false;
         AFAttributeTemplate template = attribute.Template;
         if (template == null)
            return true;
         if (!AFValid(template))
            return false;
         if (AFHelper.IsSecurityReadOnly(template))
            return false;
         CategorizeTemplateResponse response = GetUserChoice(template);
         if (response != null)
         {
            add = response.AllowAddToTemplate;
         }
         else
         {
            if (!mApplyLastChoiceToRemaining)
            {
               using (AskWithRadioChoicesDialog dlg = new AskWithRadioChoicesDialog())
               {
                  dlg.ChoiceAText = Properties.Resources.RADIO_AddToAttributeTemplate;
                  dlg.ChoiceBText = Properties.Resources.RADIO_DoNotAddCategory;
                  dlg.SetChoiceVisibility(AskWithRadioChoicesDialog.UserChoice.ChoiceC, false);
                  dlg.DefaultUserChoice = AskWithRadioChoicesDialog.UserChoice.ChoiceB;
                  // The apply-to-all box is offered only when more objects follow this one, as
                  // given by tagCount.
                  if (tagCount > 1)
                  {
                     dlg.ApplyToAllCheckboxVisible = true;
                     dlg.ApplyToAllText = Properties.Resources.CHECK_ApplyToRemainingTemplates;
                  }
                  dlg.UserChoiceSelection = mLastAttributeUserChoice;
                  dlg.Message = string.Format(Properties.Resources.MSG_CreatedFromAttributeTemplate, AFHelper.GetName(attribute));
                  dlg.Title = Properties.Resources.TITLE_Categorize;
                  DialogResult dr = dlg.ShowDialog(this);
                  // Cancel tells ChangeCategories to stop processing the rest of the objects.
                  cancelPressed = (dr == DialogResult.Cancel);
                  // Only OK stores the new choice. Under "apply to remaining", the last stored
                  // choice decides without showing the dialog.
                  if (dr == DialogResult.OK)
                  {
                     mLastAttributeUserChoice = dlg.UserChoiceSelection;
                     if (tagCount > 1)
                        mApplyLastChoiceToRemaining = dlg.ApplyToAllChecked;
                  }
               }
            }
            if (!cancelPressed)
            {
               bool allowAdd = mLastAttributeUserChoice == AskWithRadioChoicesDialog.UserChoice.ChoiceA;
               AddUserChoice(template, new CategorizeTemplateResponse(allowAdd));
               if (allowAdd)
               {
                  categories = template.Categories;
                  add = true;
               }
            }
         }
         return add;
      }

      /// <summary>
      /// Three choices for an element whose template blocks extension. ChoiceA lets elements extend
      /// the template, so categories are added to the element itself. ChoiceB adds the categories
      /// to the template's collection. ChoiceC adds nothing. ChoiceC is the default.
      /// </summary>
      private bool CanAdd(AFBaseElement element, ref AFCategories categories, ref bool cancelPressed, int tagCount)
      {
         cancelPressed = false;
         bool add = false;
         if (!AFValid(element))
            return false;
         AFElementTemplate template = element.Template;
         if (template == null)
            return true;
         if (!AFValid(template))
            return false;
         if (AFHelper.IsSecurityReadOnly(template))
            return false;
         CategorizeTemplateResponse response = GetUserChoice(template);
         if (response != null)
         {
            add = response.AllowAddToTemplate;
         }
         else
         {
            if (!mApplyLastChoiceToRemaining)
            {
               using (AskWithRadioChoicesDialog dlg = new AskWithRadioChoicesDialog())
               {
                  dlg.ChoiceAText = Properties.Resources.RADIO_ModifyTemplateAllowExtensions;
                  dlg.ChoiceBText = Properties.Resources.RADIO_AddToElementTemplate;
                  dlg.ChoiceCText = Properties.Resources.RADIO_DoNotAddCategory;
                  dlg.DefaultUserChoice = AskWithRadioChoicesDialog.UserChoice.ChoiceC;
                  if (tagCount > 1)
                  {
                     dlg.ApplyToAllCheckboxVisible = true;
                     dlg.ApplyToAllText = Properties.Resources.CHECK_ApplyToRemainingTemplates;
                  }
                  dlg.UserChoiceSelection = mLastElementUserChoice;
                  dlg.Message = string.Format(Properties.Resources.MSG_ElementTemplateDoesntAllowExtension, AFHelper.GetName(template), AFHelper.GetName(element));
                  dlg.Title = Properties.Resources.TITLE_Categorize;
                  DialogResult dr = dlg.ShowDialog(this);
                  cancelPressed = (dr == DialogResult.Cancel);
                  if (dr == DialogResult.OK)
                  {
                     mLastElementUserChoice = dlg.UserChoiceSelection;
                     if (tagCount > 1)
                        mApplyLastChoiceToRemaining = dlg.ApplyToAllChecked;
                  }
               }
            }
            if (!cancelPressed)
            {
               bool allowExtensions = mLastElementUserChoice == AskWithRadioChoicesDialog.UserChoice.ChoiceA;
               bool allowAdd = mLastElementUserChoice == AskWithRadioChoicesDialog.UserChoice.ChoiceB;
               // Only whether the template itself receives the categories is recorded.
               // ApplyChangesOnTemplates commits only templates recorded with true.
               AddUserChoice(template, new CategorizeTemplateResponse(allowAdd));
               if (allowExtensions)
               {
                  template.AllowElementToExtend = true;
               }
               else if (allowAdd)
               {
                  categories = template.Categories;
               }
               add = (allowExtensions || allowAdd);
            }
         }
         return add;
      }

      /// <summary>
      /// Decides whether categories can be added to one object and which collection receives them.
      /// Invalid, read-only or category-less objects are refused. Attributes and elements with
      /// templates may need a user answer. Other objects with a categories property are accepted as
      /// they are.
      /// </summary>
      private bool CanAdd(object afobject, out AFCategories categories, ref bool cancelPressed, int tagCount)
      {
         cancelPressed = false;
         categories = null;
         if (!AFValid(afobject))
            return false;
         if (AFHelper.IsSecurityReadOnly(afobject))
            return false;
         categories = AFHelper.GetCategoriesProperty(afobject);
         if (categories == null)
            return false;
         AFAttribute attribute = afobject as AFAttribute;
         if (attribute != null)
         {
            if (attribute.Template == null)
               return true;
            if (CanAdd(attribute, ref categories, ref cancelPressed, tagCount))
               return true;
            return false;
         }
         AFBaseElement element = afobject as AFBaseElement;
         if (element == null)
            return true;
         // Elements can take the categories directly when they have no template, when the template
         // allows extension, or when the server supports template extension and the dialog is not
         // read-only.
         if (element.Template == null ||
             element.Template.AllowElementToExtend ||
             (element.PISystem.Supports(PISystemFeatures.EnableTemplateExtension) && !ReadOnlyState))
            return true;
         else
         {
           // Once a template has been answered for, later elements of it return false without
           // asking again.
           if (UserHasChosenForThisObect(element.Template))
             return false;
           else
             return CanAdd(element, ref categories, ref cancelPressed, tagCount);
         }
      }

      /// <summary>
      /// Commits each distinct element template that an answer allowed to receive categories.
      /// Attribute templates are committed through their owning element template. The HashSet
      /// prevents the same template from being committed twice, and only valid, dirty templates are
      /// applied. Errors are shown rather than thrown.
      /// </summary>
      private void ApplyChangesOnTemplates()
      {
         try
         {
            if (mUserChoices != null && mUserChoices.Count > 0)
            {
               HashSet<AFElementTemplate> templates = new HashSet<AFElementTemplate>();
               foreach (KeyValuePair<object, CategorizeTemplateResponse> pair in mUserChoices)
               {
                  CategorizeTemplateResponse response = pair.Value;
                  if (response != null && !response.AllowAddToTemplate)
                     continue;
                  AFElementTemplate template = pair.Key as AFElementTemplate;
                  if (template == null)
                  {
                     AFAttributeTemplate attributeTemplate = pair.Key as AFAttributeTemplate;
                     if (attributeTemplate != null)
                        template = attributeTemplate.ElementTemplate;
                  }
                  if (template == null)
                     continue;
                  if (templates.Contains(template))
                     continue;
                  templates.Add(template);
                  if (AFValid(template) && AFHelper.IsDirty(template))
                  {
                     AFOperations.ApplyChanges(template);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            DisplayErrorMessage(ex);
         }
      }

      /// <summary>
      /// Applies additions and then removals to each object in turn. The remaining count passed as
      /// tagCount shrinks as the loop advances; for three objects it is 3, 2 and then 1. Cancel
      /// stops early, but the finally block still commits template changes and restores the cursor.
      /// </summary>
      private bool ChangeCategories(IAFList tags, IAFList add, IAFList remove)
      {
         bool bRval = false;
         if (tags != null && tags.Count > 0)
         {
            try
            {
               Cursor = Cursors.WaitCursor;
               // Reset for each run so that an "apply to remaining" choice from an earlier OK does
               // not answer for this one.
               mApplyLastChoiceToRemaining = false;
               bool bContinue = false;
               AFCategories categories = null;
               for (int i = 0; i < tags.Count; i++)
               {
                  string objectName = string.Empty;
                  try
                  {
                     object afobject = tags[i];
                     if (!AFValid(afobject))
                        continue;
                     objectName = AFHelper.GetName(afobject);
                     if (add != null && add.Count > 0)
                     {
                        bool cancelPressed = false;
                        if (CanAdd(afobject, out categories, ref cancelPressed, tags.Count - i))
                        {
                           if (!AFValid(categories))
                              continue;
                           ChangeCategories(add, categories, true);
                        }
                        if (cancelPressed)
                           return bRval;
                     }
                     if (remove != null && remove.Count > 0)
                     {
                        // Removals always act on the object's own collection, even when additions
                        // were redirected to a template.
                        categories = AFHelper.GetCategoriesProperty(afobject);
                        if (!AFValid(categories))
                           continue;
                        ChangeCategories(remove, categories, false);
                     }
                  }
                  catch (Exception ex)
                  {
                     if (!bContinue)
                     {
                        // The first failure asks whether to continue. Once bContinue is set, later
                        // failures are skipped without a prompt, and declining ends the loop.
                        if (!ContinueErrorMessage(null, objectName, ex.Message, ref bContinue))
                           break;
                     }
                  }
               }
            }
            finally
            {
               ApplyChangesOnTemplates();
               Cursor = Cursors.Default;
            }
         }
         return bRval;
      }

      /// <summary>
      /// Ignores empty input and any list that is not made of categories. Additions skip categories
      /// already present. A removal is refused when the owning object's template holds the
      /// category, and the refusal message is shown at most once per OK click.
      /// </summary>
      private void ChangeCategories(IAFList categories, AFCategories collection, bool add)
      {
         if (categories == null || categories.Count <= 0 || collection == null)
            return;
         if (!IsCategoryItemIdentity(categories.ItemIdentity))
            return;

         foreach (AFCategory category in categories)
         {
            if (add)
            {
               if (!collection.Contains(category))
                  collection.Add(category);
            }
            else
            {
               if (collection.Contains(category))
               {
                  IAFList list = collection;
                  if (InTemplate(list.Parent, category))
                  {
                     if (!mRemoveFromTemplateMessageShown)
                     {
                        // The flag is cleared at the start of btnOK_Click, so each OK click shows
                        // this message at most once however many objects refuse a removal.
                        DrawingHelper.ShowErrorMessage(this, Properties.Resources.TITLE_Categorize, null, Properties.Resources.MSG_CannotRemoveCategoryFromTemplate, false);
                        mRemoveFromTemplateMessageShown = true;
                     }
                  }
                  else
                  {
                     collection.Remove(category);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Dispatches on the owner of the category collection. Owners that are neither base elements
      /// nor attributes never count as template-held.
      /// </summary>
      private bool InTemplate(object inObj, AFCategory category)
      {
         AFBaseElement element = inObj as AFBaseElement;
         if (element != null)
            return InTemplate(element, category);
         AFAttribute attribute = inObj as AFAttribute;
         if (attribute != null)
            return InTemplate(attribute, category);
         return false;
      }

      /// <summary>
      /// When the template forbids extension and the server lacks template extension support, every
      /// category counts as template-held, so none can be removed. Otherwise only categories on the
      /// template are held.
      /// </summary>
      private bool InTemplate(AFBaseElement element, AFCategory category)
      {
         if (element == null || category == null)
            return false;
         if (element.Template == null)
            return false;
         if (!element.Template.AllowElementToExtend &&
            !element.PISystem.Supports(PISystemFeatures.EnableTemplateExtension))
            return true;
         return (element.Template.Categories.Contains(category));
      }

      /// <summary>
      /// A templated attribute holds a category only when its template's collection contains it.
      /// </summary>
      private bool InTemplate(AFAttribute attribute, AFCategory category)
      {
         if (attribute == null || category == null)
            return false;
         if (attribute.Template == null)
            return false;
         return (attribute.Template.Categories.Contains(category));
      }

      /// <summary>
      /// Clicking the sorted column flips its direction, and clicking another column sorts it
      /// ascending. Initializing is on during the sort and is switched off in finally on every
      /// exit.
      /// </summary>
      private void listCategories_ColumnClick(object sender, ColumnClickEventArgs e)
      {
         try
         {
            Initializing = true;

            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == mLVWColumnSorter.SortColumn)
            {
               // Reverse the current sort direction for this column.
               if (mLVWColumnSorter.Order == SortOrder.Ascending)
               {
                  mLVWColumnSorter.Order = System.Windows.Forms.SortOrder.Descending;
               }
               else
               {
                  mLVWColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
               }
            }
            else
            {
               // Set the column number that is to be sorted; default to ascending.
               mLVWColumnSorter.SortColumn = e.Column;
               mLVWColumnSorter.Order = System.Windows.Forms.SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            listCategories.Sort();
         }
         catch (Exception ex)
         {
            ex.GetType();
         }
         finally
         {
            Initializing = false;
         }
      }

      /// <summary>
      /// Delete removes the selected rows, adds their names to Removed and drops them from the
      /// working text. Rows are removed from the highest index down so that the remaining indexes
      /// stay valid, and the same is done for the sorted working list. OK is enabled when any row
      /// was deleted.
      /// </summary>
      private void listCategories_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Delete)
         {
            StringList listItems = GetItemsList(CategoryItemsText);
            listItems.SortNumerically(SortOrder.Ascending);
            List<int> removedIndexes = new List<int>();
            List<int> listIndexes = new List<int>();
            for (int i = 0; i < listCategories.SelectedIndices.Count; i++)
            {
               int selectedIndex = listCategories.SelectedIndices[i];
               if (selectedIndex >= 0)
               {
                  string sCategory = listCategories.Items[selectedIndex].Text;
                  removedIndexes.Add(selectedIndex);
                  Removed.Add(sCategory);
                  int nIndex = listItems.BinarySearchNumerically(sCategory, SortOrder.Ascending);
                  if (nIndex >= 0)
                     listIndexes.Add(nIndex);
               }
            }
            btnOK.Enabled = btnOK.Enabled || (removedIndexes.Count > 0);
            removedIndexes.Sort();
            for (int i = removedIndexes.Count - 1; i >= 0; i--)
            {
               listCategories.Items.RemoveAt(removedIndexes[i]);
            }

            listIndexes.Sort();
            for (int i = listIndexes.Count - 1; i >= 0; i--)
            {
               listItems.RemoveAt(listIndexes[i]);
            }
            CategoryItemsText = GetCategoryItems(listItems);
         }
      }

      /// <summary>
      /// Initializes the dialog before it is shown.
      /// </summary>
      protected override void InitializeShowDialog()
      {
         base.InitializeShowDialog();
      }

      /// <summary>
      /// Raises the <see cref="E:System.Windows.Forms.Form.Load"/> event.
      /// </summary>
      /// <param name="e"></param>
      protected override void OnLoad(EventArgs e)
      {
         // base.OnLoad raises Load, so CategoriesListDlg_Load has already filled the list before
         // the names field is hidden and the layout adjusted.
         base.OnLoad(e);
         AdjustControlsForLocalization = true;

         // Hides the NamesField and TextBox if the field supplied to this dialog is null or blank
         this.CheckForNamesRemoval();
      }

      /// <summary>
      /// Moves label2 into label1's place and puts the list just under label2, respecting both
      /// margins. It then stretches the list down to just above OK. For example, with OK at 300,
      /// both margins at 3 and the list top at 40, the height is 254. Math.Max keeps the height
      /// from going negative.
      /// </summary>
      private void CheckForNamesRemoval()
      {
         if (string.IsNullOrEmpty(this.NamesField))
         {
            this.label1.Visible = false;
            this.txtName.Visible = false;
            this.label2.Top = this.label1.Top;

            // Align with the top of the label above
            this.listCategories.Top = this.label2.Bottom + this.label2.Margin.Bottom + this.listCategories.Margin.Top;
            int listCategoriesHeight = Math.Max(this.btnOK.Top - (this.btnOK.Margin.Top + this.listCategories.Margin.Bottom + this.listCategories.Top),0);
            this.listCategories.Size = new Size(this.listCategories.Size.Width, listCategoriesHeight);
         }
      }

      protected override void AdjustTheControlsForLocalizationComplete()
      {
         base.AdjustTheControlsForLocalizationComplete();
         try
         {
            // nDiff is the gap between btnNewCategory's right edge plus margin and OK's left edge
            // minus margin. A negative gap means localized text made the buttons overlap, so the
            // form is widened by that amount; a gap of -12 adds 12 pixels.
            int nDiff = btnOK.Left - btnOK.Margin.Left - (btnNewCategory.Right + btnNewCategory.Margin.Right);
            if (nDiff < 0)
               Width = Width + (-nDiff);
         }
         catch (Exception)
         {
         }
      }

      protected override void OnHelpRequested(HelpEventArgs hevent)
      {
         base.OnHelpRequested(hevent);
         // Other handlers get the first chance. The help topic is opened only when none of them
         // handled the request, and the request is then marked handled.
         if (hevent.Handled) return;
         AFHelp.ShowHelpTopic("AF.chm", "GUID-8ECF085B-6DA5-44F4-8C84-686D9956FCCF.html");
         hevent.Handled = true;
      }

      /// <summary>
      /// Creates a category in the database collection chosen by CategoryIdentity through
      /// AFOperations.NewCategory and adds it as a tagged row. Because the row has a Tag,
      /// btnOK_Click does not list it as new. Failures are swallowed, and Initializing is switched
      /// off on every exit.
      /// </summary>
      private void btnNewCategory_Click(object sender, EventArgs e)
      {
         AFDatabase database = Database;
         if (database == null)
            database = GetDatabase(mAFObject);
         if (database == null)
            return;
         try
         {
            Initializing = true;
            AFCategories categories = GetDatabaseCategories(database, database, CategoryIdentity, false);
            if (categories != null)
            {
               AFCategory category = AFOperations.NewCategory(this, categories, true);
               if (category != null)
               {
                  ListViewItem item = new ListViewItem(category.Name);
                  item.Tag = category;
                  listCategories.Items.Add(item);
                  // Initializing is switched off before the row is checked, so the check is set
                  // while Initializing is off.
                  Initializing = false;
                  item.Checked = true;
               }
            }
         }
         catch (Exception)
         {
         }
         finally
         {
            Initializing = false;
         }
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         // components holds designer-created components. It is disposed only on an explicit
         // dispose, not during finalization.
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Designer-generated layout. It also wires the column click, item checked, key down, OK, new
      /// category and form Load handlers that drive this dialog.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CategoriesListDlg));
         this.label1 = new System.Windows.Forms.Label();
         this.txtName = new System.Windows.Forms.TextBox();
         this.listCategories = new OSIsoft.AF.UI.AFListView();
         this.hdrName = new System.Windows.Forms.ColumnHeader();
         this.hdrDescription = new System.Windows.Forms.ColumnHeader();
         this.btnCancel = new System.Windows.Forms.Button();
         this.btnOK = new System.Windows.Forms.Button();
         this.label2 = new System.Windows.Forms.Label();
         this.btnNewCategory = new OSIsoft.AF.UI.AFButton();
         this.SuspendLayout();
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // txtName
         // 
         resources.ApplyResources(this.txtName, "txtName");
         this.txtName.Name = "txtName";
         this.txtName.ReadOnly = true;
         // 
         // listCategories
         // 
         resources.ApplyResources(this.listCategories, "listCategories");
         this.listCategories.CheckBoxes = true;
         this.listCategories.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrName,
            this.hdrDescription});
         this.listCategories.HideSelection = false;
         this.listCategories.Name = "listCategories";
         this.listCategories.ShowGroups = false;
         this.listCategories.ShowItemToolTips = true;
         this.listCategories.UseCompatibleStateImageBehavior = false;
         this.listCategories.View = System.Windows.Forms.View.Details;
         this.listCategories.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listCategories_ColumnClick);
         this.listCategories.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listCategories_ItemChecked);
         this.listCategories.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listCategories_KeyDown);
         // 
         // hdrName
         // 
         this.hdrName.Name = "hdrName";
         resources.ApplyResources(this.hdrName, "hdrName");
         // 
         // hdrDescription
         // 
         resources.ApplyResources(this.hdrDescription, "hdrDescription");
         // 
         // btnCancel
         // 
         resources.ApplyResources(this.btnCancel, "btnCancel");
         this.btnCancel.CausesValidation = false;
         this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnCancel.Name = "btnCancel";
         this.btnCancel.UseVisualStyleBackColor = true;
         // 
         // btnOK
         // 
         resources.ApplyResources(this.btnOK, "btnOK");
         this.btnOK.Name = "btnOK";
         this.btnOK.UseVisualStyleBackColor = true;
         this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // btnNewCategory
         // 
         resources.ApplyResources(this.btnNewCategory, "btnNewCategory");
         this.btnNewCategory.Name = "btnNewCategory";
         this.btnNewCategory.UseVisualStyleBackColor = true;
         this.btnNewCategory.Click += new System.EventHandler(this.btnNewCategory_Click);
         // 
         // CategoriesListDlg
         // 
         this.AcceptButton = this.btnOK;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.btnCancel;
         this.Controls.Add(this.btnNewCategory);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.btnCancel);
         this.Controls.Add(this.btnOK);
         this.Controls.Add(this.listCategories);
         this.Controls.Add(this.txtName);
         this.Controls.Add(this.label1);
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "CategoriesListDlg";
         this.ShowIcon = false;
         this.Load += new System.EventHandler(this.CategoriesListDlg_Load);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      /// <summary>
      /// Key under which the list view saves and restores its column widths.
      /// </summary>
      private const string kColumnWidthRegistryKey = "CategoriesList";

      /// <summary>
      /// True to update PI AF object on OK; otherwise false.
      /// </summary>
      protected bool mbUpdateObjectOnOK;

      /// <summary>
      /// True to list child categories; otherwise false.
      /// </summary>
      protected bool mbChildCategory;

      /// <summary>
      /// Gets the list of added categories.
      /// </summary>
      protected StringList mAdded = new StringList();

      /// <summary>
      /// Gets the list of removed categories.
      /// </summary>
      protected StringList mRemoved = new StringList();

      /// <summary>
      /// Gets the list of new categories.
      /// </summary>
      protected StringList mNew = new StringList();

      /// <summary>
      /// The AFElementTemplate object being modified; null if not modifying a AFElementTemplate.
      /// </summary>
      protected AFElementTemplate mElementTemplate;

      /// <summary>
      /// The AFElement object being modified; null if not modifying a AFElement.
      /// </summary>
      protected AFElement mElement;

      /// <summary>
      /// The AFEventFrame object being modified; null if not modifying a AFEventFrame.
      /// </summary>
      protected AFEventFrame mEventFrame;

      /// <summary>
      /// The AFModel object being modified; null if not modifying a AFModel.
      /// </summary>
      protected AFModel mModel;

      /// <summary>
      /// The AFCase object being modified; null if not modifying a AFCase.
      /// </summary>
      protected AFCase mCase;

      /// <summary>
      /// The AFAttributeTemplate object being modified; null if not modifying a AFAttributeTemplate.
      /// </summary>
      protected AFAttributeTemplate mAttributeTemplate;

      /// <summary>
      /// The AFAttribute object being modified; null if not modifying a AFAttribute.
      /// </summary>
      protected AFAttribute mAttribute;

      /// <summary>
      /// The AFNotification object being modified; null if not modifying a AFNotification.
      /// </summary>
      protected AFNotification mNotification;

      /// <summary>
      /// The AFTable object being modified; null if not modifying a AFTable.
      /// </summary>
      protected AFTable mTable;

      /// <summary>
      /// The AFTableConnection object being modified; null if not modifying a AFTableConnection.
      /// </summary>
      protected AFTableConnection mTableConnection;

      /// <summary>
      /// The AFTransfer object being modified; null if not modifying a AFTransfer.
      /// </summary>
      protected AFTransfer mTransfer;

      /// <summary>
      /// The AFPort object being modified; null if not modifying a AFPort.
      /// </summary>
      protected AFPort mPort;

      /// <summary>
      /// The AFReferenceType object being modified; null if not modifying a AFReferenceType object.
      /// </summary>
      protected AFReferenceType mReferenceType;

      /// <summary>
      /// The AFAnalysis object being modified; null if not modifying a AFAnalysis object.
      /// </summary>
      protected AFAnalysis mAnalysis;

      /// <summary>
      /// The AFAnalysisTemplate object being modified; null if not modifying a AFAnalysisTemplate object.
      /// </summary>
      protected AFAnalysisTemplate mAnalysisTemplate;

      /// <summary>
      /// Gets the AFCategories of the object being modified.
      /// </summary>
      protected AFCategories mCategories;

      /// <summary>
      /// Gets the AFCategories of the database.
      /// </summary>
      protected AFCategories mDatabaseCategories;

      /// <summary>
      /// Shared with the list view as its item sorter. ColumnClick and InitialSort change its
      /// column and order.
      /// </summary>
      internal ListViewColumnSorter mLVWColumnSorter;

      /// <summary>
      /// Data object. Could be a AFObject or IAFList.
      /// </summary>
      protected object mAFObject;

      /// <summary>
      /// The database AFCategories to get.
      /// </summary>
      protected AFIdentity mCategoryIdentity;

      /// <summary>
      /// Database
      /// </summary>
      private AFDatabase mDatabase;

      /// <summary>
      /// Gets the object names to display in the Names field.
      /// </summary>
      protected string mNames = string.Empty;

      /// <summary>
      /// Gets the list of categories.
      /// </summary>
      protected string mCategoryItems = string.Empty;

      /// <summary>
      /// Gets the intersected categories.
      /// </summary>
      protected string mCategoryItemsIntersection = string.Empty;

      /// <summary>
      /// Gets the union of the categories.
      /// </summary>
      protected string mCategoryItemsUnion = string.Empty;

      /// <summary>
      /// Gets the initial list.
      /// </summary>
      protected string mInitialList = string.Empty;

      /// <summary>
      /// Gets the union string dictionary.
      /// </summary>
      protected StringDictionary mUnionDictionary = new StringDictionary();

      /// <summary>
      /// Gets the intersected string dictionary.
      /// </summary>
      protected StringDictionary mIntersectionDictionary = new StringDictionary();

      private string mCategoryItemsText;
      protected StringList mDataBaseCategorysList = new StringList();
      /// <summary>
      /// Tri-state value per category for a categorize operation over a list. A null dictionary
      /// means no states are recorded.
      /// </summary>
      private Dictionary<AFCategory, CheckBoxState> mCategoryState;
      private bool mCategorizeOperation;
      /// <summary>
      /// Answers per template for the current categorize run, read by CanAdd and
      /// ApplyChangesOnTemplates.
      /// </summary>
      private Dictionary<object, CategorizeTemplateResponse> mUserChoices;
      /// <summary>
      /// Static, so the last answer is shared by every instance of the dialog in the process and is
      /// preselected the next time the question is asked.
      /// </summary>
      private static AskWithRadioChoicesDialog.UserChoice mLastAttributeUserChoice;
      private static AskWithRadioChoicesDialog.UserChoice mLastElementUserChoice;
      /// <summary>
      /// When set, CanAdd reuses the last stored answer for the remaining objects instead of
      /// showing the question dialog.
      /// </summary>
      private bool mApplyLastChoiceToRemaining;
      /// <summary>
      /// Limits the "cannot remove from template" message to one showing per OK click.
      /// </summary>
      private bool mRemoveFromTemplateMessageShown;
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.TextBox txtName;
      private OSIsoft.AF.UI.AFListView listCategories;
      private System.Windows.Forms.ColumnHeader hdrName;
      private System.Windows.Forms.ColumnHeader hdrDescription;
      private System.Windows.Forms.Button btnCancel;
      private System.Windows.Forms.Button btnOK;
      private System.Windows.Forms.Label label2;
      private AFButton btnNewCategory;

      /// <summary>
      /// Records whether the user let a template receive the categories. ApplyChangesOnTemplates
      /// skips templates whose response is false.
      /// </summary>
      internal class CategorizeTemplateResponse
      {
         public CategorizeTemplateResponse(bool allowAddToTemplate)
         {
            AllowAddToTemplate = allowAddToTemplate;
         }

         public bool AllowAddToTemplate
         {
            get { return mAllowAddToTemplate; }
            set { mAllowAddToTemplate = value; }
         }
         private bool mAllowAddToTemplate;
      }
   }
}
