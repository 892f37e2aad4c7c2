/*
 * Lets the user pick one or more AF objects of the kind named by AFIdentity from a view control,
 * with a combo box that names the kind or, for categories and templates, offers sub-kinds to
 * filter by. The caller sets AFIdentity, Database, Context and the display flags before showing;
 * InitializeShowDialog then calls LoadCollection, which picks the collection into mAFList, fills
 * the combo box and loads the view. Changing the combo choice rebuilds mAFList and reloads the
 * view, and each selection in the view enables or disables OK. On close EndShowDialog stores the
 * result that Selections and SelectionList expose, and the Initializing flag keeps the combo
 * handler from reacting to combo changes the code makes itself.
 */
#region

using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Properties;
using System.Collections.Generic;
using System.Collections;
#endregion

namespace OSIsoft.AF.UI.Dialog
{
  internal class ListPickerDialog : AFFormBase
  {
    #region Construction

    public ListPickerDialog()
    {
      // Selection events are raised at once so the OK button follows every click; OK stays
      // disabled until something is selected.
      InitializeComponent();
      afViewControl.VisibleChanged += afViewControl_VisibleChanged;
      afViewControl.ItemSelected += afViewControl_ItemSelected;
      afViewControl.IssueOnItemSelectedImmediately = true;
      btnOK.Enabled = false;
      afComboBox.SelectedIndexChanged += afComboBox_SelectedIndexChanged;
      SetDefaultRegistryKey();
    }

    private void afComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // SetComboBox raises Initializing while it fills or selects, so programmatic changes do not
      // reload the view here.
      if (Initializing) return;

      // Get the selected item
      object selectedObject = null;
      if (afComboBox.SelectedIndex >= 0 && afComboBox.SelectedIndex < afComboBox.Items.Count)
        selectedObject = afComboBox.Items[afComboBox.SelectedIndex];

      // Items added by SetList are ComboResourceItem wrappers; their Tag is taken as the choice
      // and tested below as an AFIdentity or the all-entry label.
      ComboResourceItem cri = selectedObject as ComboResourceItem;
      if (cri != null)
        selectedObject = cri.Tag;

      // Undefined counts as both a template and a category identity; since the template test comes
      // first, an Undefined tag goes to GetTemplateList, where Undefined applies no single-type
      // filter.
      if (selectedObject is AFIdentity && IsTemplateIdentity((AFIdentity)selectedObject))
      {
        mAFList = GetTemplateList(selectedObject);
      }
      else if (selectedObject is AFIdentity && IsCategoryIdentity((AFIdentity)selectedObject))
      {
        mAFList = GetCategoryList(selectedObject);
      }
      else if (selectedObject is string && System.String.Equals(Properties.Resources.LABEL_AllEntry, (string)selectedObject))
      {
        if (AFIdentity == AFIdentity.ElementTemplate || AFIdentity == AFHelper.UITemplates)
          mAFList = GetTemplateList(Context);
        else if (AFIdentity == AFHelper.UICategories)
          mAFList = GetCategoryList(Context);
      }
      // If no branch matched, mAFList keeps its earlier value and the view is reloaded with it.
      if (mAFList != null)
        afViewControl.AFSetObject(mAFList, null, null, null);
    }

    private void afViewControl_ItemSelected(object sender, SelectionChangeEventArgs e)
    {
      // A selection may be a single AF object or a list; a list only counts when it holds at least
      // one item.
      object selection = afViewControl.AFSelection;
      System.Collections.IList sel = selection as System.Collections.IList;

      // CC65223
      // Some collections are non-mutable. No need for multi select in this case.
      if (this.AFIdentity == AFIdentity.EnumerationSet || this.AFIdentity == AFIdentity.NotificationContactTemplate)
      {
        // For these kinds any non-null selection enables OK, an empty list included.
        btnOK.Enabled = (selection != null);
      }
      else
      {
        btnOK.Enabled = ((selection != null
            && (sel == null)) // selected an AF object, not a list
            || (sel != null && sel.Count > 0)); // selected at least 1 item in a list
      }
    }

    private void afViewControl_VisibleChanged(object sender, EventArgs e)
    {
      // Each time the view becomes visible its context menu is removed and its selection cleared.
      if (afViewControl.Visible)
      {
        afViewControl.ContextMenuStrip = null;
        afViewControl.AFSelection = null;
      }
    }
    #endregion Construction

    #region Properties

    public AFIdentity AFIdentity
    {
      get { return mAFIdentity; }
      set { mAFIdentity = value; }
    }

    #region Misc

    [DefaultValue(null),
        Bindable(false),
        Browsable(false),
        Category("AF"),
        Description("Name to use for storing search information in the registry. If the collection is an AF SDK type then string is not needed unless an override is desired.")]
    public string SearchRegistryName
    {
      get { return mSearchRegistryName; }
      set
      {
        mSearchRegistryName = value;
        // Forwarded so the view control stores its search settings under the same name.
        afViewControl.SearchRegistryName = value;
      }
    }
    #endregion Misc

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
    public object Context
    {
      get { return mContext; }
      set { mContext = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
    public AFDatabase Database
    {
      get { return mDatabase; }
      set { mDatabase = value; }
    }

    [DefaultValue(true)]
    public bool MultiSelect
    {
      get { return mMultiSelect; }
      set { mMultiSelect = value; }
    }

    [DefaultValue(false)]
    internal bool PreferListView
    {
      get { return mPreferListView; }
      set { mPreferListView = value; }
    }

    [DefaultValue(false)]
    internal bool PreferShowPaths
    {
      get { return mPreferShowPaths; }
      set { mPreferShowPaths = value; }
    }

    public IAFList Selections
    {
      // Null when the stored result is not an IAFList, for example the one-item List of object
      // built by GetSelections.
      get { return mSelections as IAFList; }
    }

    /// <summary>
    /// In certain cases, the select will be a single object, so we need to convert it to a list since that 
    /// is what clients of this class expect. Both our flat and hierarchy tree controls work on a per selected item
    /// so passing this property down to them will always return a single selection. However, when returning the selection 
    /// back to our client, we need convert it to a list.
    /// </summary>
    internal System.Collections.IList SelectionList
    {
      // For PIIdentity and PIIdentityMapping the result is copied into a typed list, dropping
      // items of any other type; other kinds return the stored list unchanged, null included.
      get
      {
        if (mSelections != null)
        {
          if (this.AFIdentity == AFIdentity.PIIdentity)
          {
            List<PIIdentity> il = new List<PIIdentity>();
            if (il != null)
            {
              foreach(Object o in mSelections)
              {
                PIIdentity p = o as PIIdentity;
                if (p != null)
                  il.Add(p);
              }
            }

            return il;
          }
          else if (this.AFIdentity == AFIdentity.PIIdentityMapping)
          {
            List<PIIdentityMapping> il = new List<PIIdentityMapping>();
            if (il != null)
            {
              foreach(Object o in mSelections)
              {
                PIIdentityMapping p = o as PIIdentityMapping;
                if (p != null)
                  il.Add(p);
              }
            }

            return il;
          }
        }

        return mSelections;
      }
    }

    #region Methods

    /// <summary>
    /// Fallback order: cancel gives null; no selection gives the whole loaded collection; an
    /// IAFList or IList selection is returned as is; a single object is wrapped in a named
    /// collection of the dialog's kind, and if that yields null it goes into a one-item List of
    /// object.
    /// </summary>
    private IList GetSelections(DialogResult dr)
    {
      if (dr != DialogResult.OK)
        return null;

      // Note, if we are multiselect, the AFTree will return only the last selection we made.
      // So, we will always return what the user has checked.
      object last_selection = afViewControl.AFSelection;
      if (last_selection == null)
        return mAFList;

      IAFList selection_list = last_selection as IAFList;
      if (selection_list != null)
        return selection_list;

      // CC51196 - special case for lists.
      IList selection_list2 = last_selection as IList;
      if (selection_list2 != null)
        return selection_list2;

      selection_list = GetAFList(last_selection);
      if (selection_list != null)
        return selection_list;

      // CC51196 - return selection in list.
      selection_list2 = new List<Object>();
      selection_list2.Add(last_selection);

      return selection_list2;
    }

    /// <summary>
    /// Builds a named collection of the dialog's kind from the database and adds the selection to
    /// it. Any exception is swallowed and whatever was obtained so far is returned, which is null
    /// if the collection could not be created; a selection that is neither an AFObject nor an IList
    /// leaves the collection empty.
    /// </summary>
    private IAFList GetAFList(object selection)
    {
      IAFList list = null;
      try
      {
        list = AFHelper.GetNamedCollection(AFIdentity, Database) as IAFList;
        if (selection is AFObject)
        {
          ((IList)list).Add(selection);
        }
        else if (selection is IList)
        {
          foreach (object obj in ((IList)selection))
          {
            ((IList)list).Add(obj);
          }
        }
      }
      catch (Exception)
      { }
      return list;
    }

    protected override void InitializeShowDialog()
    {
      base.InitializeShowDialog();

      // The collection is loaded before the title is chosen.
      LoadCollection();

      // set title
      string title;
      if (AFIdentity == AFHelper.UICategories)
        title = Properties.Resources.TITLE_Category;
      else if (AFIdentity == AFHelper.UITemplates)
        title = Properties.Resources.TITLE_Template;
      else if (AFIdentity == AFIdentity.NotificationContactTemplate)
        title = Properties.Resources.TITLE_NotificationEndpoint;
      else if (AFIdentity == AFIdentity.EnumerationSet && Context is PIServer)
        title = Properties.Resources.TITLE_StateSetSelection;
      else
        title = AFHelper.GetIdentityString(AFIdentity);

      // The chosen kind name is inserted into the title format from the resources.
      Text = String.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_ListPickerTitle, title);
    }

    protected override void EndShowDialog(DialogResult dr)
    {
      base.EndShowDialog(dr);
      // Stored after the base handling; null unless the dialog ended with OK.
      mSelections = GetSelections(dr);
    }

    /// <summary>
    /// Maps a template identity to the instance type its templates create; every other identity,
    /// Undefined included, maps to Object, never null.
    /// </summary>
    static private Type GetType(AFIdentity identity)
    {
      if (identity == AFIdentity.Case)
        return typeof(AFCase);
      else if (identity == AFIdentity.ElementAndElementTemplate)
        return typeof(AFElement);
      else if (identity == AFIdentity.EventFrame)
        return typeof(AFEventFrame);
      else if (identity == AFIdentity.Model)
        return typeof(AFModel);
      else if (identity == AFIdentity.Transfer)
        return typeof(AFTransfer);
      else
        return typeof(Object);
    }

    static private void AddCategories(ref AFNamedCollectionList<AFCategory> list, AFCategories categories)
    {
      // A null list, null categories or an empty category collection adds nothing.
      if (list == null || categories == null || categories.Count <= 0)
        return;

      foreach (AFCategory cat in categories)
      {
        list.Add(cat);
      }
    }

    #region Choose Methods
    /// <summary>
    /// Choose method that accepts possibly multiple categories or just one.
    /// </summary>
    IAFList GetCategoryList(object choice)
    {
      // return nothing if Database if null
      if (Database == null)
        return null;

      // Default return object is an empty category list.
      IAFList listAFinterface = new AFNamedCollectionList<AFCategory>(AFIdentity.CategoryElement, Database);

      // The choice is one identity or a list of them; anything else, such as a PIServer, leaves
      // identities null and an empty category list is returned.
      List<AFIdentity> identities = null;
      if (choice is AFIdentity)
      {
        identities = new List<AFIdentity>();
        identities.Add((AFIdentity)choice);
      }
      else if (choice is List<AFIdentity>)
      {
        identities = choice as List<AFIdentity>;
      }

      // A single identity also selects its combo entry, or fills a one-entry read-only combo when
      // there are no choices.
      if (identities != null && identities.Count == 1)
        SetComboBox(identities[0]);

      if (identities != null)
      {
        // Type-safe "IAFList" generic collection.
        var list = new AFNamedCollectionList<AFCategory>(AFIdentity.CategoryElement, Database);

        foreach (AFIdentity identity in identities)
        {
          // Each identity appends its database category collection in list order; identities with
          // no case here, Undefined included, add nothing. Notification rule categories are only
          // added when the PI System supports that feature.
          switch (identity)
          {
            case AFIdentity.CategoryAttribute:
              // We wish to search for all attribute template categories.
              AddCategories(ref list, Database.AttributeCategories);
              break;
            case AFIdentity.CategoryAnalysis:
              AddCategories(ref list, Database.AnalysisCategories);
              break;
            case AFIdentity.CategoryElement:
              AddCategories(ref list, Database.ElementCategories);
              break;
            case AFIdentity.CategoryNotificationRule:
              if (Database.PISystem.Supports(PISystemFeatures.NotificationRule))
                AddCategories(ref list, Database.NotificationRuleCategories);
              break;
            case AFIdentity.CategoryReferenceType:
              AddCategories(ref list, Database.ReferenceTypeCategories);
              break;
            case AFIdentity.CategoryTable:
              AddCategories(ref list, Database.TableCategories);
              break;
            case AFIdentity.TransferCategory:
            case AFIdentity.EventFrameCategory:
            case AFIdentity.ModelCategory:
            case AFIdentity.DNETypeCategory:
              break;
          }
        }

        // Set the value of list which will eventually be returned.
        listAFinterface = list;
      }

      return listAFinterface;
    }

    private List<Type> GetTypes(List<AFIdentity> identities)
    {
      List<Type> types = new List<Type>();
      if (identities == null || identities.Count <= 0)
        return types;

      foreach (AFIdentity identity in identities)
      {
        Type type = ListPickerDialog.GetType(identity);
        if (type != null)
          types.Add(type);
      }

      return types;
    }
    IAFList GetTemplateList(object choice)
    {
      // return nothing if Database if null
      if (Database == null)
        return null;

      // Templates always come from the database's element templates, filtered by the template's
      // instance type.
      AFElementTemplates naElementTemplates = Database.ElementTemplates;

      // One identity keeps only templates of exactly its instance type, while Undefined keeps all.
      // A list keeps templates whose type is in the mapped set; for example Case and EventFrame
      // keep AFCase and AFEventFrame templates, and Undefined in the list adds Object to that set.
      AFIdentity identity = AFIdentity.Undefined;
      List<Type> types = null;
      if (choice is AFIdentity)
      {
        identity = (AFIdentity)choice;
      }
      else if (choice is List<AFIdentity>)
      {
        List<AFIdentity> ids = choice as List<AFIdentity>;
        types = GetTypes(ids);
      }

      // set type to use to filter results
      Type type = GetType(identity);

      // Type-safe "IAFList" generic collection.
      AFNamedCollectionList<AFElementTemplate> listAFinterface = new AFNamedCollectionList<AFElementTemplate>();
      foreach (AFElementTemplate at in naElementTemplates)
      {
        if (at == null)
          continue;
        Type t = at.InstanceType;
        if (identity != AFIdentity.Undefined && t != type)
          continue;
        if (types != null && types.Count > 0 && !types.Contains(t))
          continue;

        listAFinterface.Add(at);
      }

      return listAFinterface;
    }

    IAFList GetPiStateSetList(object context)
    {
      // The context is used as a PIServer, and its state sets are wrapped as a named collection
      // list.
      PIServer server = context as PIServer;
      return new AFNamedCollectionList<AFEnumerationSet>(server.StateSets);
    }
    #endregion

    /// <summary>
    /// Undefined is accepted so the all entry passes the combo check.
    /// </summary>
    private static bool IsCategoryIdentity(AFIdentity identity)
    {
      bool isCategory = false;
      switch (identity)
      {
        case AFIdentity.Undefined:
        case AFIdentity.CategoryAnalysis:
        case AFIdentity.CategoryAttribute:
        case AFIdentity.CategoryElement:
        case AFIdentity.CategoryReferenceType:
        case AFIdentity.CategoryTable:
        case AFIdentity.CategoryNotificationRule:
          isCategory = true;
          break;
        default:
          isCategory = false;
          break;
      }

      return isCategory;
    }

    private static bool IsTemplateIdentity(AFIdentity identity)
    {
      bool isTemplate = false;
      switch (identity)
      {
        case AFIdentity.Undefined:
        case AFIdentity.Case:
        case AFIdentity.ElementAndElementTemplate:
        case AFIdentity.EventFrame:
        case AFIdentity.Model:
        case AFIdentity.Transfer:
          isTemplate = true;
          break;
        default:
          isTemplate = false;
          break;
      }

      return isTemplate;
    }

    /// <summary>
    /// Only template and category dialogs accept combo choices, and then every identity must fit
    /// that kind; an empty or null list is rejected.
    /// </summary>
    private bool ValidComboChoices(List<AFIdentity> identities)
    {
      if (identities == null || identities.Count <= 0)
        return false;

      // make sure the identities match kind of dialog
      if (AFIdentity == AFHelper.UITemplates)
      {
        foreach (AFIdentity identity in identities)
        {
          if (!IsTemplateIdentity(identity))
            return false;
        }
        return true;
      }
      else if (AFIdentity == AFHelper.UICategories)
      {
        foreach (AFIdentity identity in identities)
        {
          if (!IsCategoryIdentity(identity))
            return false;
        }
        return true;
      }

      return false;
    }

    private void SetList(object context)
    {
      // A valid identity list becomes one combo item per identity, with Undefined shown as the all
      // entry; anything else, such as a PIServer or a PIIdentity list, gives a single entry naming
      // the dialog's kind.
      List<AFIdentity> identities = context as List<AFIdentity>;

      // make sure that the identities are valid for the dialog type
      if (identities != null && ValidComboChoices(identities))
      {
        // create items for the ComboBox
        List<object> items = new List<object>();
        foreach (AFIdentity identity in identities)
        {
          if (identity != AFIdentity.Undefined)
            items.Add(new ComboResourceItem(identity));
          else
            items.Add(new ComboResourceItem(Properties.Resources.LABEL_AllEntry));
        }
        SetComboBox(items);
      }
      else // else is one item
      {
        SetComboBox(AFIdentity == AFIdentity.NotificationContactTemplate ? Properties.Resources.TITLE_NotificationEndpoint : AFHelper.GetIdentityString(AFIdentity));
      }
    }

    #region Custom Membership

    /// <summary>
    /// Strings and boxed AFIdentity values bind to this overload, and lists to the IList one. Null
    /// is ignored.
    /// </summary>
    private void SetComboBox(object inobj)
    {
      if (inobj == null)
        return;

      try
      {
        Initializing = true;

        // With no more than one item the combo is replaced by the object's text and locked
        // read-only; with several it selects the matching existing item and stays editable.
        if (afComboBox.Items.Count <= 1)
        {
          string selectionString = inobj != null ? inobj.ToString() : String.Empty;
          afComboBox.ClearList();
          afComboBox.Items.Add(selectionString);
          afComboBox.SelectedIndex = 0;
          afComboBox.ReadOnly = true;
          return;
        }
        else
        {
          afComboBox.AFSelection = inobj;
          afComboBox.ReadOnly = false;
        }
      }
      finally
      {
        Initializing = false;
      }
    }

    private void SetComboBox(IList list)
    {
      try
      {
        Initializing = true;

        // Cleared and made editable first, so an empty or null list leaves an empty editable
        // combo; null entries are skipped and errors while filling are swallowed.
        afComboBox.ClearList();
        afComboBox.ReadOnly = false;

        if (list == null || list.Count <= 0)
          return;
        for (int i = 0; i < list.Count; i++)
        {
          object raw_object = list[i];
          if (raw_object == null)
            continue;
          afComboBox.Items.Add(raw_object);
        }
      }
      catch (Exception)
      {
        // Default so nothing really happens
      }
      finally
      {
        Initializing = false;
      }

      // Selecting the first item happens after Initializing is cleared, so the selection-changed
      // handler is not suppressed for it and can load the first choice.
      if (afComboBox.Items.Count > 0)
        afComboBox.SelectedIndex = 0;
    }

    /// <summary>
    /// Loads the collection that applies to the identity into the view control
    /// and sets up the combo box accordingly.
    /// </summary>
    private void LoadCollection()
    {
      // State from a previous showing is reset: the collection, the combo and the view, which gets
      // the current display flags.
      mAFList = null;

      // make sure combo box gets cleared
      SetComboBox(string.Empty);

      // reset to the defaults (will get an update a little later)
      afViewControl.ReadOnly = true;
      afViewControl.MultiSelect = MultiSelect;
      afViewControl.PreferListView = PreferListView;
      afViewControl.ShowPath = PreferShowPaths;

      // clear it
      afViewControl.AFSetObject(null, null, null, null);

      // make sure we have a database
      if (Database == null &&
          (AFIdentity != AFIdentity.PIIdentity && AFIdentity != AFIdentity.PIIdentityMapping))
      {
        if (Context is PIServer && AFIdentity == AFIdentity.EnumerationSet)
        {
          // we have a server and want the statesets which are not db specific
        }
        else
          return;
      }

      //----------------------------------------------------------------
      // If the user has selected Categories or Templates, then I want to give
      // the user all of the options.
      //
      if (AFIdentity == AFHelper.UICategories)
      {
        // The full list from Context is loaded first; SetList then fills the combo, and selecting
        // its first entry can reload the view through the combo handler.
        mAFList = GetCategoryList(Context);
        SetList(Context);
        if (afComboBox.Items.Count > 1)
          afComboBox.SelectedIndex = 0;
      }
      else if (AFIdentity == AFHelper.UITemplates)
      {
        mAFList = GetTemplateList(Context);
        SetList(Context);
        if (afComboBox.Items.Count > 1)
          afComboBox.SelectedIndex = 0;
      }
      else if (AFIdentity == AFIdentity.EnumerationSet && Context is PIServer)
      {
        // State sets come from the server, not the database.
        mAFList = GetPiStateSetList(Context);
        if (afComboBox.Items.Count > 1)
          afComboBox.SelectedIndex = 0;
      }
      else if (AFIdentity == AFIdentity.PIIdentity)
      {
        SetList(Context);
        // These views are loaded straight from Context, and mAFList stays null, so the load at the
        // end is skipped and GetSelections returns null when nothing is selected.
        afViewControl.AFSetObject(Context as IList<PIIdentity>, null, null, null);
      }
      else if (AFIdentity == AFIdentity.PIIdentityMapping)
      {
        SetList(Context);
        afViewControl.AFSetObject(Context as IList<PIIdentityMapping>, null, null, null);
      }
      else
      {
        // The notification contact template kind shows its own resource title; other kinds show
        // the identity's display string.
        string str = AFIdentity == AFIdentity.NotificationContactTemplate ? Properties.Resources.TITLE_NotificationEndpoint : AFHelper.GetIdentityString(AFIdentity);
        SetComboBox(str);

        // call the appropriate collection property
        switch (AFIdentity)
        {
          case AFIdentity.AnalysisTemplate:
            mAFList = Database.AnalysisTemplates;
            break;
          case AFIdentity.CaseTemplate:
            // Template kinds share the element template collection, filtered to the instance type
            // each kind creates.
            mAFList = AFSDKExtension.FilterBy(Database.ElementTemplates, typeof(AFCase));
            break;
          case AFIdentity.CategoryAnalysis:
            mAFList = Database.AnalysisCategories;
            break;
          case AFIdentity.CategoryAttribute:
            mAFList = Database.AttributeCategories;
            break;
          case AFIdentity.CategoryElement:
            mAFList = Database.ElementCategories;
            break;
          case AFIdentity.CategoryReferenceType:
            mAFList = Database.ReferenceTypeCategories;
            break;
          case AFIdentity.CategoryNotificationRule:
            mAFList = Database.NotificationRuleCategories;
            break;
          case AFIdentity.CategoryTable:
            mAFList = Database.TableCategories;
            break;
          case AFIdentity.ElementTemplate:
            mAFList = AFSDKExtension.FilterBy(Database.ElementTemplates, typeof(AFElement));
            break;
          case AFIdentity.EnumerationSet:
            mAFList = Database.EnumerationSets;
            break;
          case AFIdentity.EventFrameTemplate:
            mAFList = AFSDKExtension.FilterBy(Database.ElementTemplates, typeof(AFEventFrame));
            break;
          case AFIdentity.Model:
            // Models are searched by name and sorted ascending, capped at the user's maximum query
            // count.
            mAFList = AFModel.FindModels(Database, null, null, AFSearchField.Name, true, AFSortField.Name, AFSortOrder.Ascending, UserSettings.MaximumQueryCount);
            break;
          case AFIdentity.ModelTemplate:
            mAFList = AFSDKExtension.FilterBy(Database.ElementTemplates, typeof(AFModel));
            break;
          case AFIdentity.NotificationContactTemplate:
            mAFList = Database.PISystem.NotificationContactTemplates;
            break;
          case AFIdentity.ReferenceType:
            mAFList = Database.ReferenceTypes;
            break;
          case AFIdentity.SecurityIdentity:
            mAFList = Database.PISystem.SecurityIdentities;
            break;
          case AFIdentity.SecurityMapping:
            mAFList = Database.PISystem.SecurityMappings;
            break;
          case AFIdentity.Table:
            mAFList = Database.Tables;
            break;
          case AFIdentity.TableConnection:
            mAFList = Database.TableConnections;
            break;
          case AFIdentity.TransferTemplate:
            mAFList = AFSDKExtension.FilterBy(Database.ElementTemplates, typeof(AFTransfer));
            break;
          case AFIdentity.UOM:
            mAFList = Database.PISystem.UOMDatabase.UOMs;
            break;
          case AFIdentity.UOMClass:
            mAFList = Database.PISystem.UOMDatabase.UOMClasses;
            break;
        }
      }

      // Load the list
      if (mAFList != null)
        afViewControl.AFSetObject(mAFList, null, null, null);
    }

    #endregion Custom Membership

    #endregion Methods

    #endregion Properties

    #region Fields

    private AFIdentity mAFIdentity;
    /// <summary>
    /// Defaults to true; copied to the view's MultiSelect on each load.
    /// </summary>
    private bool mMultiSelect = true;
    private string mSearchRegistryName;
    private IAFList mAFList;
    private object mContext;
    private AFDatabase mDatabase;
    private bool mPreferListView;
    private bool mPreferShowPaths;
    /// <summary>
    /// Set only when the dialog closes; Selections and SelectionList read it.
    /// </summary>
    private System.Collections.IList mSelections;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Label label1;
    private System.ComponentModel.IContainer components;
    private AFComboBox afComboBox;
    private AFViewControl afViewControl;
    #endregion Fields

    #region Destructor
    /// <summary>
    /// Cleanup any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion Destructor

    #region Windows Form Designer generated code

    /// <summary>
    /// This method is called by the constructor to initialize the 
    /// design elements on the window.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListPickerDialog));
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.afComboBox = new OSIsoft.AF.UI.AFComboBox();
      this.afViewControl = new OSIsoft.AF.UI.AFViewControl();
      this.SuspendLayout();
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.CausesValidation = false;
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.CausesValidation = false;
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // afComboBox
      // 
      resources.ApplyResources(this.afComboBox, "afComboBox");
      this.afComboBox.DropDownHeight = 1020;
      this.afComboBox.FormattingEnabled = true;
      this.afComboBox.Name = "afComboBox";
      // 
      // afViewControl
      // 
      resources.ApplyResources(this.afViewControl, "afViewControl");
      this.afViewControl.BackColor = System.Drawing.Color.Transparent;
      this.afViewControl.DisplayPathLabel = false;
      this.afViewControl.HelpContext = 0;
      this.afViewControl.Name = "afViewControl";
      // 
      // ListPickerDialog
      // 
      this.AcceptButton = this.btnOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.Controls.Add(this.afViewControl);
      this.Controls.Add(this.afComboBox);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.btnCancel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ListPickerDialog";
      this.ShowIcon = false;
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion Windows Form Designer generated code
  }
}
