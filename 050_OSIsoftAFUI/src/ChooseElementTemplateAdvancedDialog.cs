/*
 * Shows a dialog where the user picks a reference type and then an element template for a new
 * element, transfer, event frame, model, analysis or case. The constructor stores the database, an
 * optional category filter, the instance type, a preset reference type and template, and either a
 * parent (mParentOrName) or a child (mChild). mChild is used only when an event frame is added for
 * an element, which makes the new object that element's parent. OnLoad builds the reference-type
 * list from that parent or child, picks a selection, and fills the template list to match it.
 * Later reference-type changes set a flag that rebuilds the template list in the post-process
 * step, and the last reference type is stored in user settings when the dialog ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI;

using AFAnalysis = OSIsoft.AF.Analysis.AFAnalysis;
using AFCase = OSIsoft.AF.Analysis.AFCase;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.UI
{
  internal class ChooseElementTemplateAdvancedDialog : AFFormBase
  {
    /// <summary>
    /// Initializes a new instance of the ElementTemplateDialog class.
    /// Must specify database, transferTemplate, transferTemplateIdentityString.
    /// </summary>
    /// <param name="database">The AFDatabase to operate on with the dialog.</param>
    /// <param name="template">The ElementTemplate you wish to select. Can be null.</param>
    /// <param name="referenceType">The AFReferenceType to pre-select. Can be null.</param>
    /// <param name="instanceType">The instance type of the template. Can be null.</param>
    /// <param name="category">The AFCategory to filter the list of templates by. Can be null (does nothing).</param>
    /// <param name="parentOrName">The parent object or name used to prioritize the referencetypes being filled in. Can be null.</param>
    /// <exception cref="ArgumentNullException">The database parameter is null.</exception>
    public ChooseElementTemplateAdvancedDialog(AFDatabase database, AFElementTemplate template, Type instanceType, AFReferenceType referenceType, AFCategory category,
      object parentOrName)
      : base()
    {
      // The database is the only required argument; every other argument may be null.
      if (!AFValid(database))
        throw new ArgumentNullException("database");
      // Update data
      mDatabase = database;

      if (AFValid(category))
        mCategory = category;

      mInstanceType = instanceType;

      if (AFValid(referenceType))
        mReferenceType = referenceType;

      if (AFValid(template)) mTemplate = template;

      // An element passed with an event-frame instance type becomes the child, so the event frame
      // being added is its parent. Any other value, including a name string, is kept as the parent
      // or name. Exactly one of mChild and mParentOrName is set, and both stay null when
      // parentOrName is null.
      if (parentOrName is AFElement && instanceType == typeof(AFEventFrame))
      {
        mChild = parentOrName;
      }
      else
      {
        mParentOrName = parentOrName;
      }

      // The controls only exist after this call, so the label and image-list assignments below
      // must come after it.
      this.InitializeComponent();
      listTemplates.SmallImageList = AFImageList.ImageListAFObject16;

      // This runs before OnLoad, which reads the last used reference type under RegistryKey.
      SetDefaultRegistryKey();

      if (instanceType == typeof(AFTransfer))
      {
        label2.Text = Properties.Resources.LABEL_TransferTemplate;
      }
      else if (instanceType == typeof(AFEventFrame))
      {
        this.labelReferenceType.Text = Properties.Resources.LABEL_AddEventFrameWithReferenceType;
        label2.Text = Properties.Resources.LABEL_EventFrameTemplate;
        // Event frames turn off composition reference types, so GetReferenceTypes drops them for
        // this dialog.
        mAllowCompostion = false;
      }
      else if (instanceType == typeof(AFModel))
      {
        this.labelReferenceType.Text = Properties.Resources.LABEL_AddModelWithReferenceType;
        label2.Text = Properties.Resources.LABEL_ModelTemplate;
      }
      else if (instanceType == typeof(AFAnalysis))
      {
        label2.Text = Properties.Resources.LABEL_AnalysisTemplate;
      }
      else if (instanceType == typeof(AFCase))
      {
        label2.Text = Properties.Resources.LABEL_CaseTemplate;
      }

      SetTitle(this, instanceType);
    }

    /// <summary>
    /// Only transfer, event frame and model change the title; other types, or a null form or type,
    /// leave the current text unchanged.
    /// </summary>
    internal static void SetTitle(Form form, Type instanceType)
    {
      if (form == null || instanceType == null)
        return;

      if (instanceType == typeof(AFTransfer))
      {
        form.Text = Properties.Resources.TITLE_ChooseTransferTemplate;
      }
      else if (instanceType == typeof(AFEventFrame))
      {
        form.Text = Properties.Resources.TITLE_ChooseEventFrameTemplate;
      }
      else if (instanceType == typeof(AFModel))
      {
        form.Text = Properties.Resources.TITLE_ChooseModelTemplate;
      }
    }

    /// <summary>
    /// Returns an empty string for null and for any type without an identity resource, such as
    /// AFAnalysis or AFElement.
    /// </summary>
    internal static string GetTemplateIdentityString(Type instanceType)
    {
      if (instanceType == null)
        return string.Empty;

      if (instanceType == typeof(AFTransfer))
      {
        return OSIsoft.AF.UI.Properties.Resources.IDENTITY_TransferTemplate;
      }
      if (instanceType == typeof(AFEventFrame))
      {
        return OSIsoft.AF.UI.Properties.Resources.IDENTITY_EventFrameTemplate;
      }
      if (instanceType == typeof(AFModel))
      {
        return OSIsoft.AF.UI.Properties.Resources.IDENTITY_ModelTemplate;
      }
      if (instanceType == typeof(AFCase))
      {
        return Properties.Resources.IDENTITY_CaseTemplate;
      }
      
      return string.Empty;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Detaches the shared static image list that the constructor assigned, so the list view no
        // longer refers to it once it is disposed.
        if (listTemplates != null)
          listTemplates.SmallImageList = null;
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Public Properties

    /// <summary>
    /// Null when the "None" entry or nothing is selected, because
    /// listTemplates_SelectedIndexChanged stores the selected item's Tag, and the None item has no
    /// Tag.
    /// </summary>
    public AFElementTemplate ElementTemplate
    {
      get { return mTemplate; }
    }

    public Type InstanceType
    {
      get { return mInstanceType; }
    }

    public AFReferenceType ReferenceType
    {
      get { return mReferenceType; }
    }

    #endregion Public Properties

    /// <summary>
    /// Builds the reference types offered for an element on one side of the relation. A templated
    /// element takes its template's child types when it is the parent and its parent types when it
    /// is the child. An untemplated element takes the database's types instead. With no element at
    /// all, the list holds only the standard parent-child type. Weak types are always dropped, and
    /// composition types are kept only while mAllowCompostion is true.
    /// </summary>
    private AFNamedCollectionList<AFReferenceType> GetReferenceTypes(AFBaseElement element, bool elementIsParent)
    {
      AFNamedCollectionList<AFReferenceType> referenceTypes = new AFNamedCollectionList<AFReferenceType>();
      if (element != null)
      {
        if (element.Template != null)
        {
          if (elementIsParent)
          {
            foreach (AFReferenceType referenceType in element.Template.ChildReferenceTypes)
            {
              if (AFValid(referenceType))
              {
                // skip weak references
                if (referenceType.Strength != AFReferenceStrength.Weak)
                {
                  // don't add compositions unless they are allowed
                  if (referenceType.Strength != AFReferenceStrength.Composition || mAllowCompostion)
                    referenceTypes.Add(referenceType);
                }
              }
            }
          }
          else
          {
            foreach (AFReferenceType referenceType in element.Template.ParentReferenceTypes)
            {
              if (AFValid(referenceType))
              {
                // skip weak references
                if (referenceType.Strength != AFReferenceStrength.Weak)
                {
                  // don't add compositions unless they are allowed
                  if (referenceType.Strength != AFReferenceStrength.Composition || mAllowCompostion)
                    referenceTypes.Add(referenceType);
                }
              }
            }
          }
        }
        else
        {
          // With no template, a type that restricts the template on the element's own side cannot
          // match it. So when the element is the parent, only types whose
          // AllowedParentElementTemplate is null are kept.
          foreach (AFReferenceType referenceType in element.Database.ReferenceTypes)
          {
            if (AFValid(referenceType))
            {
              // skip weak references
              if (referenceType.Strength != AFReferenceStrength.Weak)
              {
                // don't add compositions unless they are allowed
                if (referenceType.Strength != AFReferenceStrength.Composition || mAllowCompostion)
                {
                  if (elementIsParent && referenceType.AllowedParentElementTemplate == null)
                    referenceTypes.Add(referenceType);
                  else if (!elementIsParent && referenceType.AllowedChildElementTemplate == null)
                    referenceTypes.Add(referenceType);
                }
              }
            }
          }
        }
      }
      else if (mDatabase != null)
      {
        referenceTypes.Add(AFHelper.StandardParentChild(mDatabase));
      }

      return referenceTypes;
    }

    /// <summary>
    /// Returns the first type in the list whose allowed template equals the parent's template, or
    /// equals the child's template when a child was given. It returns null when nothing matches or
    /// the relevant element has no template.
    /// </summary>
    private AFReferenceType GetBestReferenceType(AFNamedCollectionList<AFReferenceType> referenceTypes)
    {
      AFReferenceType referenceType = null;

      // if found, then the add element is the child
      AFBaseElement element = mParentOrName as AFBaseElement;
      if (element != null && element.Template != null)
      {
        AFElementTemplate template = element.Template;
        foreach (AFReferenceType refType in referenceTypes)
        {
          if (AFValid(refType) && object.Equals(refType.AllowedParentElementTemplate, template))
          {
            referenceType = refType;
            break;
          }
        }
      }
      else
      {
        // if mChild is not null then the element we are adding is the parent
        AFBaseElement child = mChild as AFBaseElement;
        if (child != null && child.Template != null)
        {
          var template = child.Template;
          foreach (AFReferenceType refType in referenceTypes)
          {
            if (AFValid(refType) && object.Equals(refType.AllowedChildElementTemplate, template))
            {
              referenceType = refType;
              break;
            }
          }
        }
      }

      return referenceType;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      try
      {
        // Display parent name
        if (mParentOrName != null)
        {
          string parentName = AFHelper.GetName(mParentOrName);
          txtParent.Text = parentName;
        }
        else
        {
          labelParent.Visible = false;
          txtParent.Visible = false;
        }

        // Transfers skip reference types entirely: the list is hidden and every database template
        // is shown, with a possible None entry.
        if (mInstanceType == typeof(AFTransfer))
        {
          listReferenceTypes.Visible = false;
          FillTemplatesListView(GetElementTemplates(null), true);
        }
        else
        {
          // selecting the parent or child determines which reference type to spin.
          bool elementIsParent = mParentOrName != null || mChild == null;

          AFNamedCollectionList<AFReferenceType> referenceTypes = null;
          if (elementIsParent)
            referenceTypes = GetReferenceTypes(mParentOrName as AFBaseElement, elementIsParent);
          else
            referenceTypes = GetReferenceTypes(mChild as AFBaseElement, elementIsParent);

          // Paged collections are left in server order; others are sorted before display.
          if (!AFHelper.PagedCollection(referenceTypes))
            referenceTypes.Sort();
          try
          {
            listReferenceTypes.BeginUpdate();
            listReferenceTypes.SetAFCollection(referenceTypes);

            // A reference type passed to the constructor wins; otherwise the one saved by
            // SaveLastReferenceType for this database is used, if any.
            if (mReferenceType == null)
            {
              // read from registry
              mReferenceType = GetLastReferenceType();
            }

            if (mReferenceType != null)
            {
              // && binds tighter than ||. A preset type that places no restriction on the
              // element's side is replaced by a template-specific match from GetBestReferenceType
              // when one exists.
              if (elementIsParent && mReferenceType.AllowedParentElementTemplate == null || !elementIsParent && mReferenceType.AllowedChildElementTemplate == null)
              {
                AFReferenceType bestReferenceType = GetBestReferenceType(referenceTypes);
                // if found, select it instead
                if (bestReferenceType != null)
                  mReferenceType = bestReferenceType;
              }
              listReferenceTypes.AFSelection = mReferenceType;
            }

            // The preset was not in the list, or there was none. This falls back to the best
            // match, then the standard parent-child type, then the first list item, stopping at
            // the first that can be selected.
            if (listReferenceTypes.AFSelection == null)
            {
              // spin through the list looking for the best reference type to use in list
              {
                mReferenceType = null;
                AFReferenceType bestReferenceType = GetBestReferenceType(referenceTypes);
                // if found, select it instead
                if (bestReferenceType != null)
                  mReferenceType = bestReferenceType;
              }
              // When there is no best match, mReferenceType is null here, so the standard
              // parent-child type is tried next.
              if (!AFValid(mReferenceType))
              {
                mReferenceType = AFHelper.StandardParentChild(mDatabase); // fall back to the standard reference type for backward support
              }
              if (mReferenceType != null)
              {
                listReferenceTypes.AFSelection = mReferenceType;
              }

              if (listReferenceTypes.AFSelection == null)
              {
                if (listReferenceTypes.Items.Count > 0)
                {
                  // The first item's Tag becomes mReferenceType, so the template list below is
                  // built for what is actually shown as selected.
                  mReferenceType = listReferenceTypes.Items[0].Tag as AFReferenceType;
                  listReferenceTypes.SelectedIndices.Add(0);
                }
              }
            }
          }
          catch (Exception)
          {
          }
          finally
          {
            listReferenceTypes.EndUpdate();
            // This runs in finally, so the template list is filled from CurrentReferenceType even
            // if selecting a reference type threw.
            FillTemplatesListView();
          }
        }

        // The reference-type label is hidden together with the list for transfers.
        labelReferenceType.Visible = listReferenceTypes.Visible;
      }
      catch (Exception)
      {

      }
    }

    /// <summary>
    /// Do not allow any controls to have a fixed size since all the labels may change size.
    /// </summary>
    protected override void AdjustTheControlsForLocalization()
    {
      base.AdjustTheControlsForLocalization();

      if (!this.AutoLayoutChildren) return;

      try
      {
        Initializing = true;
        this.SuspendLayout();
        // Positions the OK and Cancel buttons from the right edge while Initializing is set and
        // layout is suspended.
        DrawingHelper.LayoutFromHorizontalRight(btnOK, btnCancel);
      }
      catch (Exception)
      {

      }
      finally
      {
        this.ResumeLayout();
        Initializing = false;
      }
    }

    /// <summary>
    /// Returns a new list copied from all database templates; the reference type does not affect
    /// the result.
    /// </summary>
    protected AFNamedCollectionList<AFElementTemplate> GetElementTemplates(AFReferenceType referenceType)
    {
      return new AFNamedCollectionList<AFElementTemplate>(mDatabase.ElementTemplates);
    }

    /// <summary>
    /// Chooses which templates fit CurrentReferenceType, then passes them to the other overload.
    /// With no current reference type, the list is empty apart from a possible None entry.
    /// </summary>
    private void FillTemplatesListView()
    {
      bool includeNone = true;

      AFBaseElement element = mParentOrName as AFBaseElement;

      AFNamedCollectionList<AFElementTemplate> templates = new AFNamedCollectionList<AFElementTemplate>();

      AFReferenceType referenceType = CurrentReferenceType;
      if (referenceType != null)
      {

        // Same test as elementIsParent in OnLoad: the new object is the child unless only mChild
        // was given.
        if (mParentOrName != null || mChild == null)
        {// if it's mchild then the element we are adding is the parent
          // A type that fixes the child template offers only that template and its derived
          // templates, and drops the None entry because a template is then mandatory.
          if (referenceType.AllowedChildElementTemplate != null)
          {
            includeNone = false;
            var allowedTemplate = referenceType.AllowedChildElementTemplate;
            templates = allowedTemplate.FindDerivedTemplates(true, AFSortField.Name, AFSortOrder.Ascending, Int32.MaxValue);
            // The allowed template is appended last; the sort in the other overload puts it in
            // name order unless the list is paged.
            templates.Add(allowedTemplate);
          }
          else
          {
            // When the parent's template appears as a parent in a specific reference type,
            // templates for which AFHelper.TemplateAppearsAsChildInSpecificReferenceType is true
            // are left out.
            if (this.mDatabase != null && element != null && element.Template != null && AFHelper.TemplateAppearsAsParentInSpecificReferenceType(element.Template))
            {
              foreach (AFElementTemplate t in mDatabase.ElementTemplates)
              {
                if (!AFHelper.TemplateAppearsAsChildInSpecificReferenceType(t))
                  templates.Add(t);
              }
            }
            else
              templates = new AFNamedCollectionList<AFElementTemplate>(mDatabase.ElementTemplates);
          }
        }
        else
        {
          // The new object is the parent here, so the allowed parent template limits the choices,
          // mirroring the child case above.
          if (referenceType.AllowedParentElementTemplate != null)
          {
            includeNone = false;
            var allowedTemplate = referenceType.AllowedParentElementTemplate;
            templates = allowedTemplate.FindDerivedTemplates(true, AFSortField.Name, AFSortOrder.Ascending, Int32.MaxValue);
            templates.Add(allowedTemplate);
          }
          else
            templates = new AFNamedCollectionList<AFElementTemplate>(mDatabase.ElementTemplates);
        }

      }
      FillTemplatesListView(templates, includeNone);

    }

    /// <summary>
    /// Rebuilds listTemplates from the given templates. It applies category, instance-type,
    /// base-template and security filters, re-selects ElementTemplate if it survives the filters,
    /// and otherwise selects the first item. OK is enabled only when exactly one item ends up
    /// selected.
    /// </summary>
    private void FillTemplatesListView(IAFList templates, bool includeNoneEntry)
    {
      ListViewItem noneItem = null;

      try
      {
        if (!AFHelper.PagedCollection(templates))
          templates.Sort();

        listTemplates.BeginUpdate();
        // The designer creates the list with scrolling off; it is turned on once there is content.
        // Nothing here turns it off again.
        if (templates.Count > 0)
          listTemplates.Scrollable = true;
        listTemplates.Items.Clear();

        ListViewItem noneTemplate = null;
        // check to see if we are adding transfer templates
        bool adding_transfers = mInstanceType == typeof(AFTransfer);
        bool adding_eventFrame = mInstanceType == typeof(AFEventFrame);
        if (includeNoneEntry)
        {
          // For transfers and event frames, the None entry appears only when the database security
          // for that item type allows writing data. Other types always get it when
          // includeNoneEntry is true.
          if (mDatabase != null && adding_transfers)
          {
            AFSecurity security = mDatabase.GetSecurity(AFSecurityItem.Transfer);
            if (security != null && security.CanWriteData)
            {
              listTemplates.Items.Add(Properties.Resources.LABEL_NoneEntry, 0);
            }
          }
          else if (mDatabase != null && adding_eventFrame)
          {
            AFSecurity security = mDatabase.GetSecurity(AFSecurityItem.EventFrame);
            if (security != null && security.CanWriteData)
            {
              listTemplates.Items.Add(Properties.Resources.LABEL_NoneEntry, 0);
            }
          }
          else
          {
            listTemplates.Items.Add(Properties.Resources.LABEL_NoneEntry, 0);
          }
        }

        if (!AFValid(ElementTemplate))
        {
          noneItem = noneTemplate;
        }

        foreach (AFElementTemplate template in templates)
        {
          if (AFValid(template))
          {
            // Filter by category, ignore nulls for the sake of backwards support.
            if (mCategory == null || template.Categories[mCategory.Name] != null)
            {
              // A null instance type accepts every template. Otherwise the template's instance
              // type must match exactly, or be a subclass of it, except for event frames, which
              // require an exact match.
              if (mInstanceType == null || mInstanceType == template.InstanceType || (!adding_eventFrame && template.InstanceType.IsSubclassOf(mInstanceType)))
              {
                // do not include base templates
                if (!template.BaseTemplateOnly)
                {
                  // filter by security to avoid using the templates users can't create off of
                  // only required for Transfers and Event Frames, for asset templates they already get filtered out
                  if (adding_transfers || adding_eventFrame)
                  {
                    // Templates the user cannot write to are skipped for transfers and event
                    // frames, because creating from them would not be allowed.
                    IAFSecurable securableTemplate = template;
                    if (securableTemplate == null || securableTemplate.Security == null || !securableTemplate.Security.CanWriteData)
                      continue;
                  }
                  string templateName = template.Name;
                  // Each template row carries the template in Tag, which
                  // listTemplates_SelectedIndexChanged reads back into mTemplate.
                  ListViewItem listViewItem = listTemplates.Items.Add(templateName, AFImageList.GetStatelessImageKey(AFImageList.ImageListAFObject16, template));
                  listViewItem.Tag = template;

                  // Track this item if it's the same as the selected template.
                  if (template == ElementTemplate)
                    noneItem = listViewItem;
                }
              }
            }
          }
        }

        if (listTemplates.Columns.Count > 0)
          listTemplates.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);

        listTemplates.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);


        // If nothing is selected then select the first item in the list.
        if (listTemplates.SelectedItems.Count == 0)
        {
          // With a None entry, index 0 is that entry, so the default selection is None rather than
          // a template.
          if (listTemplates.Items.Count > 0)
            listTemplates.SelectedIndices.Add(0);
        }
      }
      finally
      {
        // The header is hidden again in finally, so the auto-resize calls above do not leave it
        // showing.
        listTemplates.HeaderStyle = ColumnHeaderStyle.None;

        listTemplates.EndUpdate();

        // Move the selected item to be within the view area.
        if (noneItem != null)
        {
          // Both selection collections are cleared first, so the single-select list ends with only
          // the tracked template selected.
          listTemplates.SelectedItems.Clear(); // must deselect first
          listTemplates.SelectedIndices.Clear();

          noneItem.Focused = true;
          noneItem.Selected = true;
          noneItem.EnsureVisible();
        }
      }

      // Exactly one selection is required; an empty filtered list leaves OK disabled.
      btnOK.Enabled = listTemplates.SelectedItems.Count == 1;
    }

    private void listTemplates_Resize(object sender, EventArgs e)
    {
      // Keeps the single name column as wide as the visible area when the list is resized.
      columnName.Width = listTemplates.ClientSize.Width;
    }

    private void listTemplates_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (listTemplates.SelectedItems.Count == 1)
        mTemplate = listTemplates.SelectedItems[0].Tag as AFElementTemplate;
      else
        mTemplate = null;
    }

    private void listTemplates_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // Setting DialogResult on a dialog form closes it, so a double-click acts like pressing OK.
      if (listTemplates.SelectedItems.Count > 0)
        DialogResult = System.Windows.Forms.DialogResult.OK;
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      base.OnHelpRequested(hevent);
      if (hevent.Handled)
        return;

      // The default topic is used for instance types not listed below, including null, AFAnalysis
      // and AFCase.
      string uri = "GUID-2027095F-B60D-4642-9908-63A8A4EEA5E5.html";

      if (InstanceType == typeof(AFElement))
        uri = "GUID-B947F61D-12F9-4D73-9042-D6684B607660.html";
      else if (InstanceType == typeof(AFEventFrame))
        uri = "GUID-116DD1C8-1744-4F4F-A0C3-A1311AF39E03.html";
      else if (InstanceType == typeof(AFTransfer))
        uri = "GUID-B6C9A634-77DD-463F-8F39-D48A092A1998.html";
      else if (InstanceType == typeof(AFModel))
        uri = "GUID-7CBA21DC-817C-4B9C-80CE-8E316A04012F.html";

      AFHelp.ShowHelpTopic("AF.chm", uri); 

      // Marking the event handled stops further help processing once the topic has been shown.
      hevent.Handled = true;
    }

    #region Display template based on reference type selected

    /// <summary>
    /// The live selection in the reference-type list, which can differ from mReferenceType while a
    /// refill is pending.
    /// </summary>
    AFReferenceType CurrentReferenceType
    {
      get
      {
        return listReferenceTypes.AFSelection as AFReferenceType;
      }
    }

    /// <summary>
    /// Setting this to true asks the base form to run ExecutePostProcessEvent, which performs the
    /// actual refill. Setting it to false only clears the flag.
    /// </summary>
    protected bool UpdateTemplatesList
    {
      get { return mUpdateTemplatesList; }
      set
      {
        mUpdateTemplatesList = value;
        if (value)
          SetPostProcessEvent();
      }
    }

    private void listReferenceTypes_SelectedIndexChanged(object sender, EventArgs e)
    {
      AFReferenceType referenceType = listReferenceTypes.AFSelection as AFReferenceType;
      // A null selection, such as a deselect, is ignored, so mReferenceType keeps the last real
      // choice. Reselecting the same type also does not schedule a refill.
      if (referenceType != null)
      {
        if (!object.Equals(mReferenceType, referenceType))
        {
          mReferenceType = referenceType;
          UpdateTemplatesList = true;
        }
      }
    }

    protected override void ExecutePostProcessEvent()
    {
      base.ExecutePostProcessEvent();
      if (UpdateTemplatesList)
      {
        // The flag is cleared before refilling, so one post-process pass rebuilds the list once
        // however many times the flag was set.
        UpdateTemplatesList = false;
        FillTemplatesListView();
      }
    }
    #endregion

    #region Remember last used AFReferenceType

    // For simplicity call it ReferenceType in the registry, even though it's really an AFReferenceType
    private const string kReferenceType = "ReferenceType";


    private AFReferenceType GetLastReferenceType()
    {
      if (mDatabase == null)
        return null;

      // The stored value is resolved against mDatabase. Anything that does not come back as an
      // AFReferenceType yields null, and OnLoad then uses its fallbacks.
      return (UserSettings.RestoreAFObject(RegistryKey, kReferenceType, mDatabase)) as AFReferenceType;
    }

    private void SaveLastReferenceType(AFReferenceType referenceType)
    {
      // A null selection is not saved, so the previous stored value remains.
      if (referenceType != null)
        UserSettings.PersistAFObject(RegistryKey, kReferenceType, referenceType);
    }

    protected override void EndShowDialog(DialogResult dr)
    {
      // The current reference type is saved whatever the dialog result, including Cancel.
      SaveLastReferenceType(this.CurrentReferenceType);
      base.EndShowDialog(dr);
    }


    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ChooseElementTemplateAdvancedDialog));
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.listTemplates = new System.Windows.Forms.ListView();
      this.columnName = new System.Windows.Forms.ColumnHeader();
      this.label2 = new System.Windows.Forms.Label();
      this.txtParent = new System.Windows.Forms.TextBox();
      this.labelParent = new System.Windows.Forms.Label();
      this.labelReferenceType = new System.Windows.Forms.Label();
      this.listReferenceTypes = new AFListView();
      this.SuspendLayout();
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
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
      // listTemplates
      // 
      resources.ApplyResources(this.listTemplates, "listTemplates");
      this.listTemplates.Columns.AddRange(new System.Windows.Forms.ColumnHeader[1] {
            this.columnName});
      this.listTemplates.FullRowSelect = true;
      this.listTemplates.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.listTemplates.HideSelection = false;
      this.listTemplates.MultiSelect = false;
      this.listTemplates.Name = "listTemplates";
      this.listTemplates.Scrollable = false;
      this.listTemplates.ShowGroups = false;
      this.listTemplates.UseCompatibleStateImageBehavior = false;
      this.listTemplates.View = System.Windows.Forms.View.Details;
      this.listTemplates.SelectedIndexChanged += new System.EventHandler(this.listTemplates_SelectedIndexChanged);
      this.listTemplates.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listTemplates_MouseDoubleClick);
      this.listTemplates.Resize += new System.EventHandler(this.listTemplates_Resize);
      // 
      // columnName
      // 
      this.columnName.Name = "columnName";
      resources.ApplyResources(this.columnName, "columnName");
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // txtParent
      // 
      resources.ApplyResources(this.txtParent, "txtParent");
      this.txtParent.Name = "txtParent";
      this.txtParent.ReadOnly = true;
      // 
      // labelParent
      // 
      resources.ApplyResources(this.labelParent, "labelParent");
      this.labelParent.Name = "labelParent";
      // 
      // labelReferenceType
      // 
      resources.ApplyResources(this.labelReferenceType, "labelReferenceType");
      this.labelReferenceType.Name = "labelReferenceType";
      // 
      // listReferenceTypes
      // 
      resources.ApplyResources(this.listReferenceTypes, "listReferenceTypes");
      this.listReferenceTypes.FullRowSelect = false;
      this.listReferenceTypes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.listReferenceTypes.HideSelection = false;
      this.listReferenceTypes.Name = "listReferenceTypes";
      this.listReferenceTypes.ShowItemToolTips = true;
      this.listReferenceTypes.ShowNameOnly = true;
      this.listReferenceTypes.UseCompatibleStateImageBehavior = false;
      this.listReferenceTypes.View = System.Windows.Forms.View.Details;
      this.listReferenceTypes.SelectedIndexChanged += new System.EventHandler(listReferenceTypes_SelectedIndexChanged);
      // 
      // ChooseElementTemplateAdvancedDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AcceptButton = this.btnOK;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.Controls.Add(this.listReferenceTypes);
      this.Controls.Add(this.txtParent);
      this.Controls.Add(this.labelParent);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.listTemplates);
      this.Controls.Add(this.labelReferenceType);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ChooseElementTemplateAdvancedDialog";
      this.ShowIcon = false;
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
    #region Class Variables

    private IContainer components = null;
    private Button btnOK;
    private Button btnCancel;
    private ListView listTemplates;
    private AFDatabase mDatabase;
    private Type mInstanceType;
    private AFCategory mCategory;
    private AFReferenceType mReferenceType;
    private AFElementTemplate mTemplate;
    private Label label2;
    private ColumnHeader columnName;
    /// <summary>
    /// Either the parent object or a name; AFHelper.GetName supplies the text shown in txtParent.
    /// </summary>
    private object mParentOrName;
    /// <summary>
    /// Set only for an element passed with an event-frame instance type; in that case mParentOrName
    /// stays null.
    /// </summary>
    private object mChild;
    private TextBox txtParent;
    private Label labelParent;
    private bool mUpdateTemplatesList;
    private Label labelReferenceType;
    private AFListView listReferenceTypes;
    /// <summary>
    /// True by default; only the event-frame case turns it off, before OnLoad builds the
    /// reference-type list.
    /// </summary>
    private bool mAllowCompostion = true;

    #endregion
  }
}
