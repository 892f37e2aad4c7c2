/*
 * Runs a modal dialog where the user builds an ordered list of attribute names. Names come from an
 * element template's attribute templates, from the attributes of a chosen element, event frame or
 * base element, from an attribute search, or from typed text. Callers set AttributeNames,
 * ElementTemplates, BaseElements, InstanceTypes, InitialElementTemplate or InitialElement before
 * showing it. OnLoad then finds the database, fills the pickers, turns the incoming names into
 * SearchColumn entries and picks the starting source radio button. Names the user adds go through
 * AddAttribute into the shared mAllAttributes list, which LoadListViewAttributes draws into the
 * right-hand list view in OrderIndex order. On OK, EndShowDialog reads that list top to bottom to
 * publish AttributeNames and ElementAttributes, while the inherited Initializing flag keeps
 * handlers quiet during programmatic changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Support;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;
namespace OSIsoft.AF.UI.Dialog
{
	internal class SelectAttributeTemplatesDialog : AFFormBase
	{
		protected const string ksAFTextSearchOption = "AFUITextSearchOption";

		//***************************
		// AFUI Field: mAttributeNames
		// A string list of the attribute names selected/
		//***************************
		private StringList mAttributeNames=null;

		//***************************
		// AFUI Field: mDatabase
		// An element template's child attribute templates and selection of elements will be done from the database.
		//***************************
		private AFDatabase mDatabase=null;

		//***************************
		// AFUI Field: mInitialElementTemplate
		// Most of the time, AddAttributeTemplate will be clicked from the Element Template Page so the element template will be non-null
		//***************************
		private AFElementTemplate mInitialElementTemplate=null;

		//***************************
		// AFUI Field: mInitialElement
		// Sometimes AddAttributeTemplate will be clicked from an Element so mInitialElementTemplate will be null so we need to track the
		// the initial element in case we do not add from a template.
		//***************************
		private AFBaseElement mInitialElement=null;

		//***************************
		// AFUI Field: mElementTemplates
		// These are the possible templates to add attributes from
		//***************************
		private IAFList mElementTemplates=null;

		//***************************
		// AFUI Field: mBaseElements
		// These are the possible Base Elements to add attributes from
		//***************************
		private IAFList mBaseElements=null;

		/// <summary>
		/// Optional filter of instance types; null or empty means no filtering. It also decides
		/// which source control SelectElementControl shows and whether the element radio button is
		/// hidden.
		/// </summary>
		private List<Type> mInstanceTypes;

		//***************************
		// AFUI Field: mElementAttributes
		// This is the list of element attributes that may already exist as element attributes 
		// in the Element so we should make sure that they are added to the list when creating
		// the element template.
		//***************************
		private PropertyPage.ElementAttributeColumnList mElementAttributes = null;

		//***************************
		// AFUI Field: mAttributePathDelimiter
		// The delimiter between the child attribute names.
		//***************************
		private static string mAttributePathDelimiter=null;

		//***************************
		// AFUI Field: mEscapedAttributePathDelimiter
		// Escaped version of the AF Attribute Path delimiter
		//***************************
		private static string mEscapedAttributePathDelimiter=null;

		/// <summary>
		/// Regex fragment for any run of whitespace, including none at all.
		/// </summary>
		private const string kSpaces = @"\s*";
		/// <summary>
		/// Places the second argument between two copies of the first, so with kSpaces and the
		/// escaped delimiter the pattern matches a delimiter together with the whitespace on both
		/// sides.
		/// </summary>
		private const string kExpressionFormat = "{0}{1}{0}";

		//***************************
		// AFUI Field: mTheAttributePathDelimiters
		// Cached regular expression matching the attribute path delimiter with surrounding whitespace.
		//***************************
		private static Regex mTheAttributePathDelimiters = null;

		//***************************
		// AFUI Field: mAllAttributes
		// This is the set of attributes that may be added which may be a combination of element, element template, event frame
		// and/or event frame template attributes.
		//***************************
		private PropertyPage.ElementAttributeColumnList mAllAttributes=null;

		//***************************
		// AFUI Field: mIncludeLeadingAttributePipe
		// Whether generated attribute names start with the attribute path delimiter.
		//***************************
		private static bool mIncludeLeadingAttributePipe;

		//***************************
		// AFUI Field: mImageKey
		// This is the state image key used in the attributes list view so that we can add selected attributes from the grid via buttons.
		//***************************
		private string mImageKey=null;

		//***************************
		// AFUI Field: mSearchColumnList
		// This is a cached copy of the attribute list view column definition.  It is used to initialize the SearchColumnList for the grid view.
		//***************************
		private SearchColumnList mSearchColumnList=null;

		#region Windows Designer Generated Controls and Objects

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Free text of extra names; its Commit event and the add-others button both parse it into
		/// list entries and then clear it.
		/// </summary>
		private AFTextBoxCtrl txtNames;
		private System.Windows.Forms.Label labelAttributes;
		/// <summary>
		/// The ordered result list; every item that the code builds carries its SearchColumn in
		/// Tag, and EndShowDialog reads the items in display order.
		/// </summary>
		private AFListView afListViewAttributes;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private AFButton btnSelectAttributes;
		private AFButton btnMoveDown;
		private AFButton btnMoveUp;
		/// <summary>
		/// Read-only grid that shows the attribute templates or attributes of whichever source is
		/// selected; the add buttons copy from it.
		/// </summary>
		private PropertyPage.AFGridPage afGridPage;
		private OSIsoft.AF.UI.AFButton btnMoveAll;
		private OSIsoft.AF.UI.AFButton btnMoveSelected;
		private System.Windows.Forms.Panel panelGridView;
		private System.Windows.Forms.Label labelGrid;
		/// <summary>
		/// Source choice for the grid; the template and element radio buttons each reload the grid
		/// in their CheckedChanged handlers unless Initializing is set.
		/// </summary>
		private System.Windows.Forms.RadioButton radioAddFromTemplate;
		private System.Windows.Forms.RadioButton radioAddFromElement;
		private AFBasePicker afBasePickerTemplates;
		private AFBasePicker afBasePickerBaseElements;
		/// <summary>
		/// Only one of the element find control, the event frame find control and the base-element
		/// picker is shown, chosen by SelectElementControl.
		/// </summary>
		private OSIsoft.AF.UI.AFElementFindCtrl afElementFindCtrl;
		private OSIsoft.AF.UI.AFEventFrameFindCtrl afEventFrameFindCtrl;
		private OSIsoft.AF.UI.AFButton btnDelete;
		private System.Windows.Forms.ToolTip toolTip;
		private AFButton btnAddOthers;
		private System.Windows.Forms.Label labelOthers;
		private AFButton btnDeleteAll;

		#endregion

		#region Constructors

		/// <summary>
		/// 	<para>
		/// 	This is the default constructor that initializes a new instance of the SelectAttributeTemplatesDialog class.
		/// 	</para>
		/// </summary>
		public SelectAttributeTemplatesDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			afListViewAttributes.DrawHighContrastBackground = true;
			afListViewAttributes.OwnerDraw = true;
			afListViewAttributes.DisallowEmptyListLinks = true;

			btnSelectAttributes.SmallButtonImageIndex = 24;
			btnMoveDown.SmallButtonImageIndex = 14;
			btnMoveUp.SmallButtonImageIndex = 15;
			btnMoveAll.SmallButtonImageIndex = 21;
			btnMoveSelected.SmallButtonImageIndex = 19;
            btnDelete.SmallButtonImageIndex = 7;
            btnDeleteAll.SmallButtonImageIndex = 23;
            // Shows a hint in the empty names box.
            this.txtNames.TextCue = OSIsoft.AF.UI.Properties.Resources.LABEL_OtherElementAttributeTextCue;
			this.txtNames.CommitOnEnterKeyOnlyOnEditing = true;

			afElementFindCtrl.LetParentValidate = true;
			afEventFrameFindCtrl.LetParentValidate = true;

			// ItemSelected runs afGridPage_ItemSelected, which turns the add-selected button on or
			// off.
			afGridPage.IssueOnItemSelectedImmediately = true;
			afGridPage.ItemSelected += new ItemSelectedEventHandler(this.afGridPage_ItemSelected);
			btnMoveAll.Click += new EventHandler(this.btnMoveAll_Click);
			btnMoveSelected.Click += new EventHandler(this.btnMoveSelected_Click);

			// Both find controls report changes through the same two handlers, because each
			// handler only reads whichever control is visible.
			afElementFindCtrl.AFElementUpdated += new AFElementFindCtrl.AFElementUpdatedEventHandler(FindCtrl_AFElementUpdated);
			afElementFindCtrl.Validated += new EventHandler(FindCtrl_Validated);

			afEventFrameFindCtrl.AFEventFrameUpdated += new AFEventFrameFindCtrl.AFEventFrameUpdatedEventHandler(FindCtrl_AFElementUpdated);
			afEventFrameFindCtrl.Validated += new EventHandler(FindCtrl_Validated);

			afEventFrameFindCtrl.ShowFindButton = true;

			this.txtNames.Commit += new CommitEventHandler(this.txtNames_Commit);

			// Limits the grid to name, description and category columns and hides the attribute
			// value drop-down columns.
			List<GridViewColumnNameIDs> validColumns = new List<GridViewColumnNameIDs>();
			validColumns.Add(GridViewColumnNameIDs.Name);
			validColumns.Add(GridViewColumnNameIDs.Description);
			validColumns.Add(GridViewColumnNameIDs.Category);
			afGridPage.ValidColumnsToDisplay = validColumns;
			afGridPage.ShowDropDownAttributeValueColumns = false;
			afGridPage.DisallowEmptyListLinks = true;

			// Keys the grid's stored settings to this dialog's full type name;
			// btnSelectAttributes_Click passes the same string to the attribute search.
			afGridPage.RegistryLocation = this.GetType().ToString();

			// These four controls on the names row are moved by AdjustTheControlsForLocalization
			// itself rather than by the base class adjustment.
			Control[] controlArray = {
                     labelOthers, txtNames, btnSelectAttributes, btnAddOthers
                     };
			AddExcludedFromLayoutAdjustmentControl(controlArray);

			// Gives all three source controls the element find control's left edge and width
			// before the first layout pass.
			this.AlignAndSize(this.afElementFindCtrl);
		}

		/// <summary>
		/// Add others to afListViewAttributes.
		/// </summary>
		private void AddOther()
		{
            // Empty text adds nothing, so committing an empty box leaves the list alone.
            if (String.IsNullOrEmpty(this.txtNames.Text))
            {
                return;
            }

			// CategoriesListDlg.GetItemsList splits the typed text into separate names; the
			// separator rule lives there.
			StringList namesList = CategoriesListDlg.GetItemsList(this.txtNames.Text);

			// New names are numbered after the items already shown; for example with 3 items the
			// first new name gets OrderIndex 3 and the next 4.
			int orderIndex = this.afListViewAttributes.Items.Count;
			if (namesList != null && namesList.Count > 0)
			{
				AddAttributes(namesList, ref orderIndex);
			}
		}

		private void txtNames_Commit(object sender, CommitEventArgs e)
		{
			// Reason: AddOther will add items in txtNames as Other attributes to other list view via commit of txtNames.Commit event.
			AddOther();
			
			// Reason: A commit method (here "txtNames.Commit") must fill the value from txtNames into Other attributes list even if
			//         the commit method fails.
			txtNames.Text = string.Empty;
		}

		/// <summary>
		/// Runs when the element or event frame in a find control changes, moving the dialog to the
		/// element source if needed.
		/// </summary>
		private void FindCtrl_AFElementUpdated(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// True when the visible source control holds an element, event frame or base element.
			bool valid = ValidFindObject();

			// If validated radio button is not selected, select it and set the grid attributes if valid.
			if (radioAddFromElement.Checked == false)
			{
				// Reason: When the object is not valid, Initializing suppresses radioAddFromElement_CheckedChanged
				//         so that the grid attributes are not set.
				try
				{
					// With a valid object the handler is allowed to run and loads the grid; with
					// an invalid one the radio button still moves but the grid keeps what it
					// showed.
					Initializing = (valid==false);
					radioAddFromElement.Checked = true;
				}
				finally { Initializing = false; }
			}
			else if (valid)
			{
				// Already on the element source, so only a valid object reloads the grid; an
				// invalid one leaves it unchanged.
				SetGridAttributes();
			}
		}

		/// <summary>
		/// Unlike the update handler this reloads on every validation, so an empty find control
		/// clears the grid when the element source is selected.
		/// </summary>
		private void FindCtrl_Validated(object sender, EventArgs e)
		{
			SetGridAttributes();
		}

		/// <summary>
		/// Checks the controls in the same order as SetGridAttributes: element find, event frame
		/// find, then base-element picker; only the first visible one counts.
		/// </summary>
		private bool ValidFindObject()
		{
			AFBaseElement element = null;

			if (afElementFindCtrl.Visible)
			{
				element = afElementFindCtrl.AFElement;
			}
			else if (afEventFrameFindCtrl.Visible)
			{
				element = afEventFrameFindCtrl.AFEventFrame;
			}
			else if (afBasePickerBaseElements.Visible)
			{
				element = afBasePickerBaseElements.AFSelection as AFBaseElement;
			}

			return (element != null);
		}

		/// <summary>
		/// Does nothing unless the element radio button is checked, so it can be called from any
		/// event without disturbing a template-based grid.
		/// </summary>
		private void SetGridAttributes()
		{
			if (radioAddFromElement.Checked)
			{
				AFBaseElement element = null;

				if (afElementFindCtrl.Visible)
				{
					element = afElementFindCtrl.AFElement;
				}
				else if (afEventFrameFindCtrl.Visible)
				{
					element = afEventFrameFindCtrl.AFEventFrame;
				}
				else if (afBasePickerBaseElements.Visible)
				{
					element = afBasePickerBaseElements.AFSelection as AFBaseElement;
				}

				if (element != null)
				{
					// SetGridCollection skips reloading when the collection object is the same
					// one, which keeps the grid's current selection.
					this.SetGridCollection(element.Attributes);
				}
				else
				{
					// No items
					afGridPage.SetAFCollection(null, null, null, null);
				}
			}
		}

		/// <summary>
		/// Adds each non-empty name and redraws the list view once at the end, and only if at least
		/// one name was new or newly included.
		/// </summary>
		private void AddAttributes(StringList list, ref int orderIndex)
		{
			if (list == null || list.Count <= 0)
			{
				return;
			}
			
			bool changed = false;
			foreach (string s in list)
			{
				if (!String.IsNullOrEmpty(s))
				{
					// AddAttribute is called before the || so that every name is added even after
					// changed has become true.
					changed = AddAttribute(s, ref orderIndex) || changed;
				}
			}
			
			if (changed)
			{
				// Redraws from mAllAttributes, which now holds the earlier entries plus the added
				// ones, ignoring the visibility flags.
				LoadListViewAttributes(mAllAttributes, false);
			}
		}

		/// <summary>
		/// Does nothing while the grid is hidden or has no selection; a multi-row selection arrives
		/// as an IList and a single row as the object itself.
		/// </summary>
		private void AddSelected()
		{
			if (afGridPage.Visible)
			{
				Object selection = afGridPage.AFSelection;
				if (selection != null)
				{
					StringList attributeNamesToAdd = new StringList();
					// Items of types other than attribute templates or attributes yield an empty
					// name and are skipped.
					IList list = selection as IList;
					if (list != null)
					{
						foreach (Object eachSelection in list)
						{
							// In the grid, each selected item is the actual collection item (here is AFAttributeTemplate).
							string name = GetTheAttributeName(eachSelection);
							if (!String.IsNullOrEmpty(name))
							{
								attributeNamesToAdd.Add(name);
							}
						}
					}
					else
					{
						// In the grid, each selected item is the actual collection item (here is AFAttributeTemplate).
						string name = GetTheAttributeName(selection);
						if (!String.IsNullOrEmpty(name))
						{
							attributeNamesToAdd.Add(name);
						}
					}
					
					if (attributeNamesToAdd.Count > 0)
					{
						// Numbering continues after the current list view items.
						int orderIndex = this.afListViewAttributes.Items.Count;
						this.AddAttributes(attributeNamesToAdd, ref orderIndex);
					}
				}
			}
		}

		private void btnMoveSelected_Click(object sender, System.EventArgs e)
		{
			AddSelected();
		}

		/// <summary>
		/// Depth first: each attribute's path name is added before its children's, so a parent gets
		/// a lower OrderIndex than its children. Lists whose identity is not Attributes return
		/// false without adding anything.
		/// </summary>
		private bool AddChildrenAttributes(IAFList attributes, ref int orderIndex)
		{
			if (attributes == null || attributes.Count <= 0 || (attributes.ItemIdentity != AFIdentity.Attributes))
			{
				return false;
			}
			bool changed = false;
			foreach (AFAttribute attribute in attributes)
			{
				string name = GetTheAttributeName(attribute);
				if (!String.IsNullOrEmpty(name))
				{
					changed = AddAttribute(name, ref orderIndex) || changed;
				}
				
				if (attribute.HasChildren)
				{
					// Recurses with the same ref counter, so numbering runs on across all levels;
					// for example a parent at 3 with two children gives 4 and 5.
					changed = AddChildrenAttributes(attribute.Attributes, ref orderIndex) || changed;
				}
			}
			return changed;
		}

		/// <summary>
		/// Same walk as AddChildrenAttributes but over attribute templates; lists whose identity is
		/// not AttributeTemplates return false.
		/// </summary>
		private bool AddChildrenAttributeTemplates(IAFList templates, ref int orderIndex)
		{
			if (templates == null || templates.Count <= 0 || (templates.ItemIdentity != AFIdentity.AttributeTemplates))
			{
				return false;
			}
			bool changed = false;
			foreach (AFAttributeTemplate template in templates)
			{
				string name = GetTheAttributeName(template);
				if (!String.IsNullOrEmpty(name))
				{
					changed = AddAttribute(name, ref orderIndex) || changed;
				}
				if (template.HasChildren)
				{
					changed = AddChildrenAttributeTemplates(template.AttributeTemplates, ref orderIndex) || changed;
				}
			}
			return changed;
		}

		/// <summary>
		/// Uses the grid's rows in the order they are displayed, so added names follow the grid's
		/// current sort.
		/// </summary>
		private void btnMoveAll_Click(object sender, System.EventArgs e)
		{
			IAFList attributes = afGridPage.GetRowOrderedList();
			if (attributes == null) { return; }
			bool changed = false;

			int orderIndex = this.afListViewAttributes.Items.Count;
			// The grid holds attribute templates on the template source and attributes on the
			// element source; any other identity adds nothing.
			if (attributes.ItemIdentity == AFIdentity.AttributeTemplates)
			{
				changed = AddChildrenAttributeTemplates(attributes, ref orderIndex);
			}
			else if (attributes.ItemIdentity == AFIdentity.Attributes)
			{
				changed = AddChildrenAttributes(attributes, ref orderIndex);
			}

			if (changed)
			{
				LoadListViewAttributes(mAllAttributes, false);
			}
		}

		/// <summary>
		/// Selecting the grid's own collection object, rather than one of its rows, leaves the
		/// add-selected button off.
		/// </summary>
		private void afGridPage_ItemSelected(object sender, SelectionChangeEventArgs e)
		{
			bool addAttribute = ((e.SelectedObject != null) && (!Object.Equals(e.SelectedObject, afGridPage.AFObject)));
			btnMoveSelected.Enabled = addAttribute;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases the container of components such as the tooltip, then lets the base form
			// clean up.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Class Fields, Instance Properties and Methods

		#region AttributeNames
		/// <summary>
		/// <para>
		/// Gets or sets the <see cref="StringList"/>.  Defaults to <see langword="null"/>.
		/// </para>
		/// </summary>
		public StringList AttributeNames
		{
			get { return mAttributeNames; }
			set { mAttributeNames = value; }
		}
		#endregion

		#region Database
		/// <summary>
		/// <para>
		/// Gets or sets the <see cref="AFDatabase"/>.  Defaults to <see langword="null"/>.
		/// </para>
		/// </summary>
		public AFDatabase Database
		{
			get { return mDatabase; }
			set { mDatabase = value; }
		}
		#endregion

		#region InitialElementTemplate
		/// <summary>
		/// <para>
		/// Gets or sets the <see cref="AFElementTemplate"/>.  Defaults to <see langword="null"/>.
		/// </para>
		/// </summary>
		public AFElementTemplate InitialElementTemplate
		{
			get { return mInitialElementTemplate; }
			set { mInitialElementTemplate = value; }
		}
		#endregion

		#region InitialElement
		/// <summary>
		/// <para>
		/// Gets or sets the <see cref="AFBaseElement"/>.  Defaults to <see langword="null"/>.
		/// </para>
		/// </summary>
		public AFBaseElement InitialElement
		{
			get { return mInitialElement; }
			set { mInitialElement = value; }
		}
		#endregion

		#region ElementTemplates
		/// <summary>
		/// <para>
		/// Gets or sets the <see cref="IAFList"/>.  Defaults to <see langword="null"/>.
		/// </para>
		/// </summary>
		public IAFList ElementTemplates
		{
			get { return mElementTemplates; }
			set
			{
				// The list is checked by AFGridViewBase.CheckIfValidElementTemplateList before it
				// is stored.
				AFGridViewBase.CheckIfValidElementTemplateList(value, true);
				mElementTemplates = value;
			}
		}
		#endregion

		#region BaseElements
		/// <summary>
		/// <para>
		/// Gets or sets the <see cref="IAFList"/>.  Defaults to <see langword="null"/>.
		/// </para>
		/// </summary>
		public IAFList BaseElements
		{
			get { return mBaseElements; }
			set
			{
				// The list is checked by AFGridViewBase.CheckIfValidElementList before it is
				// stored.
				AFGridViewBase.CheckIfValidElementList(value, true);
				mBaseElements = value;
			}
		}
		#endregion

		#region InstanceTypes
		/// <summary>
		/// <para>
		/// Gets or sets the <see cref="List{T}"/>.  Defaults to <see langword="null"/>.
		/// </para>
		/// </summary>
		public List<Type> InstanceTypes
		{
			get { return mInstanceTypes; }
			set { mInstanceTypes = value; }
		}
		#endregion

		/// <summary>
		/// An invalid template fails; with no InstanceTypes every valid template passes, otherwise
		/// its InstanceType must be in the list.
		/// </summary>
		private bool ValidInstanceType(AFElementTemplate template)
		{
			if (!AFValid(template)) { return false; }
			if (InstanceTypes == null || InstanceTypes.Count <= 0) { return true; }
			return InstanceTypes.Contains(template.InstanceType);
		}

		/// <summary>
		/// First step of OnLoad, because it may set Database, which the later load steps need.
		/// </summary>
		private void PrepareTheTemplates()
		{
			if (Database == null && ElementTemplates != null)
			{
				IAFList templates = ElementTemplates;
				// Takes the database from the supplied template list when none was given.
				Database = templates.Database;
			}

			if (Database == null)
			{
				return;
			}

			// Use database templates if no ElementTemplates given.
			if (mElementTemplates == null || mElementTemplates.Count <= 0)
			{
				// Falls back to every element template of the database.
				mElementTemplates = new AFNamedCollectionList<AFElementTemplate>(Database.ElementTemplates);
			}

			// A database with no templates leaves the template picker empty.
			if (mElementTemplates.Count <= 0)
			{
				return;
			}

			// If InstanceTypes are given then clear out those that do not match.
			if (this.InstanceTypes != null && this.InstanceTypes.Count > 0)
			{
				// Builds a new list instead of removing from the caller's list, so the caller's
				// collection is not changed.
				AFNamedCollectionList<AFElementTemplate> templates = new AFNamedCollectionList<AFElementTemplate>();
				foreach (AFElementTemplate template in mElementTemplates)
				{
					if (ValidInstanceType(template))
					{
						templates.Add(template);
					}
				}
				mElementTemplates = templates;
			}

			// The picker offers only the templates that passed the filter.
			this.afBasePickerTemplates.SetAFCollection(mElementTemplates);
		}

		/// <summary>
		/// Unlike ValidInstanceType, an absent filter gives false here, so SelectElementControl
		/// falls through to the element find control.
		/// </summary>
		private bool InstanceTypesContain(Type type)
		{
			if (type == null || this.InstanceTypes == null || this.InstanceTypes.Count <= 0)
			{
				return false;
			}
			
			return InstanceTypes.Contains(type);
		}

		/// <summary>
		/// Stacks the base-element picker and event frame find control on the element find
		/// control's place and then shows only one of them.
		/// </summary>
		private void SelectElementControl()
		{
			radioAddFromElement.Visible = true;

			afBasePickerBaseElements.Location = this.afElementFindCtrl.Location;
			afBasePickerBaseElements.Width = this.afElementFindCtrl.Width;
			afBasePickerBaseElements.TabIndex = this.afElementFindCtrl.TabIndex;
			
			afEventFrameFindCtrl.Location = this.afElementFindCtrl.Location;
			afEventFrameFindCtrl.Width = this.afElementFindCtrl.Width;
			afEventFrameFindCtrl.TabIndex = this.afElementFindCtrl.TabIndex;

			if (this.mBaseElements != null)
			{
				afBasePickerBaseElements.Visible = true;
				this.afElementFindCtrl.Visible = false;
				// Moves the hidden element find control to the end of the tab order.
				this.afElementFindCtrl.TabIndex = int.MaxValue;
				afEventFrameFindCtrl.Visible = false;

				// The radio text follows the base-element list's identity; other identities keep
				// the text from resources.
				if (mBaseElements.ItemIdentity == AFIdentity.EventFrames) { radioAddFromElement.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_AddFromEventFrame; }
				else if (mBaseElements.ItemIdentity == AFIdentity.Transfers) { radioAddFromElement.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_AddFromTransfer; }
				else if (mBaseElements.ItemIdentity == AFIdentity.Model) { radioAddFromElement.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_AddFromModel; }

				// A base-element list decides the control alone; InstanceTypes are not consulted.
				return;
			}

			// Checks run in the order event frame, transfer, model; a filter holding both
			// AFEventFrame and AFTransfer takes the event frame branch.
			if (InstanceTypesContain(typeof(AFEventFrame)))
			{
				afBasePickerBaseElements.Visible = false;
				this.afElementFindCtrl.Visible = false;
				this.afElementFindCtrl.TabIndex = int.MaxValue;
				afEventFrameFindCtrl.Visible = true;
				radioAddFromElement.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_AddFromEventFrame;
			}
			else if (InstanceTypesContain(typeof(AFTransfer)))
			{
				afBasePickerBaseElements.Visible = false;
				this.afElementFindCtrl.Visible = false;
				this.afElementFindCtrl.TabIndex = int.MaxValue;
				afEventFrameFindCtrl.Visible = false;

				// Transfers don't support attributes, so no need to show this option
				radioAddFromElement.Visible = false;
				radioAddFromElement.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_AddFromTransfer;
			}
			else if (InstanceTypesContain(typeof(AFModel)) && !InstanceTypesContain(typeof(AFElement)))
			{
				afBasePickerBaseElements.Visible = false;
				this.afElementFindCtrl.Visible = false;
				this.afElementFindCtrl.TabIndex = int.MaxValue;
				afEventFrameFindCtrl.Visible = false;

				radioAddFromElement.Visible = false;
				radioAddFromElement.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_AddFromModel;
			}
			else
			{
				// Default when no filter matches: the element find control alone.
				afBasePickerBaseElements.Visible = false;
				this.afElementFindCtrl.Visible = true;
				afEventFrameFindCtrl.Visible = false;
			}
		}

		/// <summary>
		/// Runs after PrepareTheTemplates, so a Database found from the templates wins over the
		/// base elements' own database.
		/// </summary>
		private void PrepareTheElements()
		{
			if (this.mBaseElements == null || this.mBaseElements.Count <= 0)
			{
				return;
			}

			if (this.Database == null)
			{
				this.Database = this.mBaseElements.Database;
			}

			if (this.Database == null)
			{
				return;
			}

			// Places the base-element picker over the element find control's spot.
			this.afBasePickerBaseElements.SetAFCollection(mBaseElements);
			this.afBasePickerBaseElements.Location = this.afElementFindCtrl.Location;
			this.afBasePickerBaseElements.Width = this.afElementFindCtrl.Width;
		}

		/// <summary>
		/// Runs in OnLoad before the starting radio button is chosen, so the radio checks here see
		/// the checked state the form started with.
		/// </summary>
		private void InitializeTheControls()
		{
			// Both find controls search the same database as the rest of the dialog.
			afElementFindCtrl.Database = this.Database;
			afEventFrameFindCtrl.Database = this.Database;

			if (this.InitialElementTemplate != null)
			{
				this.afBasePickerTemplates.AFSelection = this.InitialElementTemplate;
				if (this.radioAddFromTemplate.Checked)
				{
					this.SetGridTemplate();
				}
			}

			if (this.InitialElement != null)
			{
				AFElement element = this.InitialElement as AFElement;
				// The initial object is put into whichever control matches its type; the
				// base-element picker gets it in any case.
				if (element != null) { this.afElementFindCtrl.AFElement = element; }

				AFEventFrame eventFrame = this.InitialElement as AFEventFrame;
				if (eventFrame != null) { this.afEventFrameFindCtrl.AFEventFrame = eventFrame; }

				this.afBasePickerBaseElements.AFSelection = this.InitialElement;

				if (this.radioAddFromElement.Checked)
				{
					this.SetGridAttributes();
				}
			}

			// Called last so the visible source control matches BaseElements and InstanceTypes.
			this.SelectElementControl();
		}

		/// <summary>
		/// Sets AdjustControlsForLocalization after each resize so the layout pass in
		/// AdjustTheControlsForLocalization is requested again.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// Skips while Initializing so its own control moves do not reenter it; it raises the flag
		/// itself, suspends layout and swallows any layout error.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();
			if (Initializing) { return; }
			
			if (!AutoLayoutChildren) { return; }

			try
			{
				Initializing = true;
				SuspendLayout();
				AlignAndSize(afElementFindCtrl);

				Control[] controlArray = { 
											 this.labelOthers, this.txtNames, this.btnSelectAttributes, btnAddOthers, 
										 };
				if (DrawingHelper.OverlappingHorizontalControlsExist(controlArray))
				{
					// If the names row overlaps, the search button is placed 2 pixels left of the
					// add button and the text box 1 pixel left of that; for example add button
					// Left 400, button width 24 and box width 200 give Left 376 and 175.
					btnSelectAttributes.Left = btnAddOthers.Left - btnSelectAttributes.Width - 2;
					txtNames.Left = btnSelectAttributes.Left - txtNames.Width - 1;
					
					controlArray = new Control[] { 
												 this.labelOthers, this.txtNames, 
											 };
					if (DrawingHelper.OverlappingHorizontalControlsExist(controlArray))
					{
						// If the label still overlaps the text box, DrawingHelper lays the two out
						// within the span from the label's left edge to the text box's right edge.
						DrawingHelper.LayoutControlsHorizontal(controlArray, this.txtNames, -1, false, this.txtNames.Right - this.labelOthers.Left);
					}
				}

				// The visible source control is the one aligned; the element find control is the
				// default.
				Control findCtrlActive = this.afElementFindCtrl;
				if (afEventFrameFindCtrl.Visible)
				{
					findCtrlActive = this.afEventFrameFindCtrl;
				}
				else if (afBasePickerBaseElements.Visible)
				{
					findCtrlActive = this.afBasePickerBaseElements;
				}
				controlArray = new Control[] { 
											 this.radioAddFromElement, 
											 findCtrlActive, 
										 };
				if (DrawingHelper.OverlappingHorizontalControlsExist(controlArray))
				{
					// The source control is only resized to match the template picker when
					// DrawingHelper reports that it moved the controls.
					if (DrawingHelper.LayoutControlsHorizontal(controlArray, findCtrlActive, -1, false, this.ClientSize.Width))
					{
						DrawingHelper.AdjustWidth(findCtrlActive, this.afBasePickerTemplates);
						AlignAndSize(findCtrlActive);
					}
				}

				controlArray = new Control[] { 
											 this.afBasePickerTemplates, 
											 findCtrlActive, 
											 this.txtNames, 
									 };
				// Template picker, source control and names box share one left edge.
				DrawingHelper.AlignLefts(controlArray);

				// Keeps the list view no farther right than the add-all button's right edge plus
				// its right margin and the list view's left margin.
				if (this.afListViewAttributes.Left > this.btnMoveAll.Location.X + this.btnMoveAll.Width + this.btnMoveAll.Margin.Right + this.afListViewAttributes.Margin.Left)
				{
					this.afListViewAttributes.Left = this.btnMoveAll.Location.X + this.btnMoveAll.Width + this.btnMoveAll.Margin.Right + this.afListViewAttributes.Margin.Left;
				}

				if (this.labelAttributes.Left != this.afListViewAttributes.Location.X)
				{
					this.labelAttributes.Left = this.afListViewAttributes.Location.X;
				}

				controlArray = new Control[] { 
											 this.labelAttributes, 
											 this.afListViewAttributes, 
									 };
				DrawingHelper.AlignLefts(controlArray);

				// Rearranging the Find Control may have changed its height.
				AlignAndSize(findCtrlActive);
			}
			catch (Exception) { }
			finally
			{
				ResumeLayout();
				Initializing = false;
			}
		}

		/// <summary>
		/// Copies left and width to all three source controls so whichever one is shown takes the
		/// same place.
		/// </summary>
		private void AlignAndSize(Control alignmentControl)
		{
			if (alignmentControl == null) { return; }
			this.afElementFindCtrl.Left = alignmentControl.Left;
			this.afEventFrameFindCtrl.Left = alignmentControl.Left;
			afBasePickerBaseElements.Left = alignmentControl.Left;
			this.afElementFindCtrl.Width = alignmentControl.Width;
			this.afEventFrameFindCtrl.Width = alignmentControl.Width;
			afBasePickerBaseElements.Width = alignmentControl.Width;
		}

		/// <summary>
		/// Order matters: database and template lists, then incoming names, then the list view,
		/// then button state, controls, and last the starting radio button.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.PrepareTheTemplates();
			this.PrepareTheElements();
			this.LoadAttributeNames();
			this.LoadAttributes();

			this.InitializeMoveButtons();

			this.InitializeTheControls();

			// An element or model start picks the element source; otherwise templates if any
			// exist; otherwise the element source.
			if (this.InitialElement is AFElement || this.InitialElement is AFModel)
			{
				CheckRadioButton(this.radioAddFromElement);
			}
			else if (mElementTemplates != null && mElementTemplates.Count > 0)
			{
				CheckRadioButton(this.radioAddFromTemplate);
			}
			else
			{
				CheckRadioButton(this.radioAddFromElement);
			}

            // Enable DeleteAll button if there are attributes in the list.
			this.btnDeleteAll.Enabled = (this.afListViewAttributes.Items.Count > 0);

			// Requests a layout pass now that the visible source control is known.
			AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// Clearing with Initializing raised and then setting again makes the second change raise
		/// CheckedChanged with Initializing false, so the grid loads even when the button was
		/// already checked.
		/// </summary>
		private void CheckRadioButton(RadioButton btn)
		{
			if (btn != null)
			{
				// When radio button checked is set while Initializing is false, it will automatically set the gridview/afsearchview.
				// This may cause an error if this happens first; we want it set in the Page Load before this error for ease of
				// use for the user.
				try
				{
					Initializing = true;
					btn.Checked = false;
				}
				finally { Initializing = false; }
				
				btn.Checked = true;
			}
		}

		/// <summary>
		/// Only OK rebuilds the outputs; Cancel leaves AttributeNames and ElementAttributes as they
		/// were.
		/// </summary>
		protected override void EndShowDialog(System.Windows.Forms.DialogResult dr)
		{
			// Collect the attribute names in list order.
			if (dr == DialogResult.OK)
			{
				int ordinal = 0;
				StringList attributeList = new StringList();
				PropertyPage.ElementAttributeColumnList list = new OSIsoft.AF.UI.PropertyPage.ElementAttributeColumnList();
				foreach (ListViewItem item in afListViewAttributes.Items)
				{
					if (item != null)
					{
						// An item without a SearchColumn tag gets a new one built from its text.
						SearchColumn text = item.Tag as SearchColumn;
						if (text == null)
						{
							text = new SearchColumn(item.Text, true, true);
						}
						text.Checked = true;
						text.IncludeAttribute = true;
						attributeList.Add(text.Name);
						// Numbering restarts at zero so the published OrderIndex equals the list
						// position; for example the third row gets 2.
						text.OrderIndex = ordinal;
						ordinal++;
						list.Add(text);
					}
				}
				AttributeNames = attributeList;
				this.ElementAttributes = list;
			}

			base.EndShowDialog(dr);
		}

		/// <summary>
		/// Makes entries visible again when they are templated, not included and carry
		/// AttributeAssociations.
		/// </summary>
		private void ReloadAttributes()
		{
			if (mAllAttributes == null || mAllAttributes.Count <= 0)
			{
				return;
			}

			foreach (SearchColumn search in mAllAttributes)
			{
				if (search != null && !search.IsNonTemplated && !search.IncludeAttribute)
				{	// Should be found as a child attribute template and found in this manner.
					if (search.Tag is SelectAttributeTemplatesDialog.AttributeAssociations)
					{
						search.Visible = true;
					}
				}
			}
		}

		/// <summary>
		/// Needs a database and a non-empty mAllAttributes; any error while redrawing is swallowed.
		/// </summary>
		private void LoadAllAttributes(bool useSearchColumnVisibility)
		{
			if (Database == null || mAllAttributes == null || mAllAttributes.Count <= 0)
			{
				return;
			}
			try
			{
				this.LoadListViewAttributes(mAllAttributes, useSearchColumnVisibility);
			}
			catch (Exception) { }
		}

		#region ElementAttributes

		/// <summary>
		/// <para>
		/// Gets or sets the <see cref="PropertyPage.ElementAttributeColumnList"/>.  Defaults to <see langword="null"/>.
		/// </para>
		/// </summary>
		internal PropertyPage.ElementAttributeColumnList ElementAttributes
		{
			get { return mElementAttributes; }
			set { mElementAttributes = value; }
		}
		#endregion

		#region AttributePathDelimiter
		/// <summary>
		/// Formats AF's delimiter character with a non-translatable format string; the result is
		/// computed once and shared.
		/// </summary>
		internal static string AttributePathDelimiter
		{
			get
			{
				if (mAttributePathDelimiter == null)
				{
					mAttributePathDelimiter = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.NonTranslatable.FMT_AttributeDelimiter, AFHelper.AttributePathDelimiter);
				}
				return mAttributePathDelimiter;
			}
		}
		#endregion

		#region EscapedAttributePathDelimiter
		/// <summary>
		/// Escaped so that a delimiter that is a regex metacharacter matches literally.
		/// </summary>
		private static string EscapedAttributePathDelimiter
		{
			get
			{
				if (mEscapedAttributePathDelimiter == null)
				{
					mEscapedAttributePathDelimiter = Regex.Escape(AFHelper.AttributePathDelimiter.ToString());
				}
				return mEscapedAttributePathDelimiter;
			}
		}
		#endregion

		#region TheAttributePathDelimiters
		/// <summary>
		/// Regex for any string containing AttributePathDelimiter with one or more
		/// spaces before or after the delimiter
		/// </summary>
		private static Regex TheAttributePathDelimiters
		{
			get
			{
				if (mTheAttributePathDelimiters==null)
				{
					// The pattern is whitespace, delimiter, whitespace; for example if the
					// delimiter were '|' it would match '|', ' | ' and '  |'.
					mTheAttributePathDelimiters = new Regex(string.Format(kExpressionFormat, kSpaces, EscapedAttributePathDelimiter), RegexOptions.Compiled | RegexOptions.Singleline);
				}
				return mTheAttributePathDelimiters;
			}
		}
		#endregion

		/// <summary>
		/// Normalizes with CorrectPipeSymbol first, then collapses each delimiter and its
		/// surrounding whitespace to the bare delimiter; for example '|A |  B' becomes 'A | B' and
		/// then 'A|B'. Null or empty input is returned unchanged.
		/// </summary>
		internal static string StripPipeSpacing(string name)
		{
			if (String.IsNullOrEmpty(name))
			{
				return name;
			}

			name = CorrectPipeSymbol(name);

			// Strip each space right before and after the delimiters.
			string replaceString = string.Format("{0}", AFHelper.AttributePathDelimiter);
			name = TheAttributePathDelimiters.Replace(name, replaceString);
			return name;
		}

		// Adjust all pipes to have one space before and one space after, except at the beginning of the attribute path.
		internal static string CorrectPipeSymbol(string name)
		{
			// Null or empty input is returned unchanged.
			if (String.IsNullOrEmpty(name))
			{
				return name;
			}
			// Remove leading delimiters and spaces.
			name = name.TrimStart(new char[] { AFHelper.AttributePathDelimiter, ' ' });

			// Add trailing and leading spaces to each pipe.
			string replacementString = string.Format(" {0} ", AFHelper.AttributePathDelimiter);
			// A trailing delimiter leaves a trailing space, for example 'A|' becomes 'A | ', which
			// LoadAttributeNames removes with Trim.
			name = TheAttributePathDelimiters.Replace(name, replacementString);
			return name;
		}

		/// <summary>
		/// Appends to any existing ElementAttributes; the counter advances only for kept names, so
		/// skipped blanks leave no gaps in OrderIndex.
		/// </summary>
		private void LoadAttributeNames()
		{
			if (AttributeNames != null && AttributeNames.Count > 0)
			{
				if (ElementAttributes == null)
				{
					// Creating the list through the property also sets mElementAttributes, which
					// the loop below adds to.
					ElementAttributes = new PropertyPage.ElementAttributeColumnList();
				}

				int counter = 0;
				foreach (string name in AttributeNames)
				{
					string text;

					text = CorrectPipeSymbol(name);
					
					text = text.Trim();

					if (String.IsNullOrEmpty(text))
					{
						continue;
					}

					SearchColumn searchColumn = new SearchColumn(text, true, true);
					searchColumn.OrderIndex = counter;
					counter++;
					mElementAttributes.Add(searchColumn);
				}
			}
		}

		/// <summary>
		/// Null columns are ignored; the shared list is created on first use.
		/// </summary>
		private void UpdateAllAttributes(SearchColumn searchColumn)
		{
			if (searchColumn == null)
			{
				return;
			}
			if (mAllAttributes == null)
			{
				mAllAttributes = new PropertyPage.ElementAttributeColumnList();
			}
			mAllAttributes.Update(searchColumn, true, true);
		}

		/// <param name="orderIndex">Will automatically be increased if added as a new attribute.</param>
		/// <returns>True if the search list of all attribute names has changed and should be updated.</returns>
		private bool AddAttribute(string name, ref int orderIndex)
		{
			if (String.IsNullOrEmpty(name))
			{
				return false;
			}

			bool changed = false;
			if (mAllAttributes == null)
			{
				mAllAttributes = new PropertyPage.ElementAttributeColumnList();
			}
    
			// A new name gets the current orderIndex, which then advances; for example with
			// orderIndex 5 the new entry gets 5 and the caller's counter becomes 6.
			SearchColumn search = mAllAttributes.Find(name);
			if (search == null)
			{
				search = new SearchColumn(name, true, true);
				search.OrderIndex = orderIndex;
				orderIndex++;
				changed = true;
			}

            // An existing entry that was not yet included counts as a change but keeps its old
            // OrderIndex; one already included is no change, so a duplicate does not cause a
            // redraw.
            if (!changed && !search.IncludeAttribute)
            {
                changed = true;
            }

            search.IncludeAttribute = true;
			mAllAttributes.Update(search, true, true);

			return changed;
		}

		/// <summary>
		/// True only when the named entry's associations include this element template.
		/// </summary>
		private bool AllAttributesContain(string name, AFElementTemplate elementTemplate)
		{
			if (mAllAttributes == null || mAllAttributes.Count <= 0 || !AFValid(elementTemplate))
			{
				return false;
			}
    
			SearchColumn search = mAllAttributes.Find(name);
			if (search == null)
			{
				return false;
			}

			AttributeAssociations associations = search.Tag as AttributeAssociations;
			if (associations != null && associations.Contains(elementTemplate))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True only when the named entry's associations include this category's name.
		/// </summary>
		private bool AllAttributesContain(string name, AFCategory category)
		{
			if (mAllAttributes == null || mAllAttributes.Count <= 0 || !AFValid(category))
			{
				return false;
			}

			SearchColumn search = mAllAttributes.Find(name);
			if (search == null)
			{
				return false;
			}

			AttributeAssociations associations = search.Tag as AttributeAssociations;
			if (associations != null && associations.ContainsCategory(category.Name))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Records which element templates and category names an attribute name was found under;
		/// both sets are created on first add, so a fresh instance contains nothing.
		/// </summary>
		internal class AttributeAssociations
		{
            private HashSet<AFElementTemplate> mTemplates;

            private HashSet<string> mCategories;

            /// <summary>
            /// Initializes a new instance of AttributeAssociations.
            /// </summary>
            public AttributeAssociations()
			{
			}

			public void Add(AFAttributeTemplate attribute)
			{
				if (attribute == null) { return; }
				// The association is by the attribute template's owning element template; a
				// template without a valid one is ignored, categories included.
				AFElementTemplate elmTemp = attribute.ElementTemplate;
				if (!AFValid(elmTemp)) { return; }
				if (mTemplates == null) { mTemplates = new HashSet<AFElementTemplate>(); }
				if (!mTemplates.Contains(elmTemp))
				{
					mTemplates.Add(elmTemp);
				}
				
				// Splits the attribute template's category string into names and adds each
				// non-empty one once.
				StringList nameList = CategoriesListDlg.GetItemsList(attribute.CategoriesString);
				if (nameList != null && nameList.Count > 0)
				{	// Add only unused name for available category.
					foreach (string name in nameList)
					{
						if (String.IsNullOrEmpty(name)) { continue; }
						if (mCategories == null) { mCategories = new HashSet<string>(); }
						if (!mCategories.Contains(name))
						{
							mCategories.Add(name);
						}
					}
				}
			}

			/// <summary>
			/// Categories are stored by name, so two category objects with the same name count
			/// once.
			/// </summary>
			public void Add(AFCategory category)
			{
				if (!AFValid(category)) { return; }
				if (mCategories == null) { mCategories = new HashSet<string>(); }
				if (!mCategories.Contains(category.Name))
				{
					mCategories.Add(category.Name);
				}
			}

            public bool Contains(AFElementTemplate template)
            {
                if (!AFValid(template)) { return false; }
                return (mTemplates != null) && mTemplates.Contains(template);
            }

            public bool ContainsCategory(string name)
            {
                if (String.IsNullOrEmpty(name))
                {
                    return false;
                }
                return (mCategories != null) && mCategories.Contains(name);
            }

            /// <summary>
            /// True when any one of the given templates is associated; null or empty sets give
            /// false.
            /// </summary>
            public bool Contains(HashSet<AFElementTemplate> templates)
            {
                if (templates == null || templates.Count <= 0)
                {
                    return false;
                }
                foreach (AFElementTemplate template in templates)
                {
                    if (Contains(template))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// True when any one of the given category names is associated; null or empty sets give
            /// false.
            /// </summary>
            public bool ContainsCategory(HashSet<string> categories)
            {
                if (categories == null || categories.Count <= 0)
                {
                    return false;
                }
                foreach (string name in categories)
                {
                    if (ContainsCategory(name))
                    {
                        return true;
                    }
                }
                return false;
            }

        }

		/// <summary>
		/// Recurses into child templates, so nested templates appear under their full path name. A
		/// name shared by several element templates gets one entry whose associations gather all of
		/// them.
		/// </summary>
		private void AddAttributes(AFAttributeTemplates attributes, ref PropertyPage.ElementAttributeColumnList allAttributes)
		{
			if (attributes == null || attributes.Count <= 0)
			{
				return;
			}

			if (allAttributes == null)
			{
				allAttributes = new PropertyPage.ElementAttributeColumnList();
			}

			foreach (AFAttributeTemplate attributeTemplate in attributes)
			{
				string attributeName = GetAttributeName(attributeTemplate);
				SearchColumn searchColumn = allAttributes.Find(attributeName);

				AttributeAssociations associations = null;
				if (searchColumn != null)
				{
					associations = searchColumn.Tag as AttributeAssociations;
				}
				else
				{
					// New entries here are built with both flags false, unlike those made by
					// AddAttribute.
					searchColumn = new SearchColumn(attributeName, false, false);
				}
				if (associations == null)
				{
					associations = new AttributeAssociations();
				}
				// Skips an element template already recorded, so its categories are not added
				// again.
				if (!associations.Contains(attributeTemplate.ElementTemplate))
				{
					associations.Add(attributeTemplate);
				}

				searchColumn.Tag = associations;
				allAttributes.Update(searchColumn, true, true);
				AddAttributes(attributeTemplate.AttributeTemplates, ref allAttributes);
			}
		}

		private static string GetAttributeName(AFAttributeTemplate attributeTemplate)
		{
			return GetAttributeName(attributeTemplate, mIncludeLeadingAttributePipe);
		}

		/// <summary>
		/// Walks Parent links up to the root, inserting each ancestor's name and the delimiter in
		/// front; for example child B under root A gives A, delimiter, B, and a leading delimiter
		/// only when asked. Null gives an empty string.
		/// </summary>
		internal static string GetAttributeName(AFAttributeTemplate attributeTemplate, bool includeLeadingAttributePipe)
		{
			if (attributeTemplate == null)
			{
				return string.Empty;
			}
			StringBuilder builder = new StringBuilder(attributeTemplate.Name);
			attributeTemplate = attributeTemplate.Parent;
			while (attributeTemplate != null)
			{
				builder.Insert(0, AttributePathDelimiter);
				builder.Insert(0, attributeTemplate.Name);
				attributeTemplate = attributeTemplate.Parent;
			}
			if (includeLeadingAttributePipe)
			{
				builder.Insert(0, AttributePathDelimiter);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Same walk as the template overload, over attribute parents.
		/// </summary>
		internal static string GetAttributeName(AFAttribute attribute, bool includeLeadingAttributePipe)
		{
			if (attribute == null)
			{
				return string.Empty;
			}
			StringBuilder builder = new StringBuilder();
			builder.Insert(0, attribute.Name);
			attribute = attribute.Parent;
			while (attribute != null)
			{
				builder.Insert(0, AttributePathDelimiter);
				builder.Insert(0, attribute.Name);
				attribute = attribute.Parent;
			}
			if (includeLeadingAttributePipe)
			{
				builder.Insert(0, AttributePathDelimiter);
			}
			return builder.ToString();
		}

		internal static string GetAttributeName(AFAttribute attribute)
		{
			return GetAttributeName(attribute, mIncludeLeadingAttributePipe);
		}

		/// <summary>
		/// Anything that is neither an attribute template nor an attribute gives an empty string,
		/// which callers treat as a skip.
		/// </summary>
		private string GetTheAttributeName(object afobject)
		{
			AFAttributeTemplate attributeTemplate = afobject as AFAttributeTemplate;
			if (attributeTemplate != null)
			{
				return GetAttributeName(attributeTemplate);
			}
			else
			{
				AFAttribute attribute = afobject as AFAttribute;
				if (attribute != null)
				{
					return GetAttributeName(attribute);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Fills mAllAttributes with the attribute templates of every listed element template;
		/// needs a database and a non-empty ElementTemplates.
		/// </summary>
		private void PrepareTemplates()
		{
			if (Database == null ||
				ElementTemplates == null || ElementTemplates.Count <= 0)
			{
				return;
			}

			if (mAllAttributes == null)
			{
				mAllAttributes = new PropertyPage.ElementAttributeColumnList();
			}

			foreach (AFElementTemplate template in ElementTemplates)
			{
				AddAttributes(template.AttributeTemplates, ref mAllAttributes);
			}
		}

		/// <summary>
		/// Copies entries into mAllAttributes; with useSearchColumnVisibility set, hidden entries
		/// are skipped.
		/// </summary>
		private void AddToAllAttributes(PropertyPage.ElementAttributeColumnList attributes, bool useSearchColumnVisibility)
		{
			if (attributes == null || attributes.Count <= 0)
			{
				return;
			}

			foreach(SearchColumn col in attributes)
			{
				if (col == null || (useSearchColumnVisibility && !col.Visible))
				{
					continue;
				}

				UpdateAllAttributes(col);
			}
		}

		private string ImageKey
		{
			get
			{
				if (mImageKey==null)
				{
					mImageKey = afListViewAttributes.GetTheStateImageKey(AFIdentity.Attributes);
				}
				return mImageKey;
			}
		}
		/// <summary>
		/// Clears the list view first, so empty input leaves it empty. Initializing is restored to
		/// its earlier value rather than false, so this can run inside other guarded code; any
		/// error while adding items is swallowed.
		/// </summary>
		private void LoadListViewAttributes(PropertyPage.ElementAttributeColumnList attributes, bool useSearchColumnVisibility)
		{
			afListViewAttributes.Items.Clear();
			if (attributes == null || attributes.Count <= 0)
			{
				return;
			}

			bool initiallyInitializing = Initializing;
			try
			{                
				Initializing = true;
				this.Cursor = Cursors.WaitCursor;
				afListViewAttributes.Cursor = Cursors.WaitCursor;
				afListViewAttributes.SuspendLayout();

				// Sorts by OrderIndex; LINQ orderby is stable, so entries with the same index keep
				// their list order.
				var sortedColumns = from s in attributes orderby s.OrderIndex select s;
				string imageKey = this.ImageKey;
				foreach (SearchColumn col in sortedColumns)
				{
					if (col == null || (useSearchColumnVisibility && !col.Visible))
					{
						continue;
					}
					// Every drawn entry is marked visible.
					col.Visible = true;

					ListViewItem item = new ListViewItem(col.Name);
					item.Tag = col;
					// The check box shows whether the entry is included.
					item.Checked = col.IncludeAttribute;
					item.ImageKey = imageKey;

					afListViewAttributes.Items.Add(item);
				}
			}
			catch (Exception) { }
			finally
			{
				afListViewAttributes.ResumeLayout();
                // The delete-all button follows the item count after every redraw, even after an
                // error.
                this.btnDeleteAll.Enabled = (this.afListViewAttributes.Items.Count > 0);
                afListViewAttributes.Cursor = Cursors.Default;
				this.Cursor = Cursors.Default;
				Initializing = initiallyInitializing;
			}
		}

		/// <summary>
		/// Clears the names box, then merges the incoming ElementAttributes into mAllAttributes and
		/// draws them; errors are swallowed.
		/// </summary>
		private void LoadAttributes()
		{
			this.txtNames.Text = string.Empty;
			if (Database == null)
			{
				return;
			}

			try
			{
				if (mElementAttributes != null && mElementAttributes.Count > 0)
				{
					AddToAllAttributes(mElementAttributes, false);
					List<string> namesList = mElementAttributes.GetNames(false, true);
					string nameString = AFHelper.GetDelimitedString(namesList);
					this.LoadListViewAttributes(mElementAttributes, false);
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Copies the names typed in txtNames into list before any search results, numbering from
		/// orderIndex.
		/// </summary>
		private void AddOthers(PropertyPage.ElementAttributeColumnList list, ref int orderIndex)
		{
            if (list == null)
            {
                return;
            }

            string categoryName = this.txtNames.Text;
			if (String.IsNullOrEmpty(categoryName))
			{
				return;
			}

			StringList namesList = CategoriesListDlg.GetItemsList(categoryName);
			if (namesList == null || namesList.Count <= 0)
			{
				return;
			}

			foreach (string s in namesList)
			{
				if (!String.IsNullOrEmpty(s))
				{
					SearchColumn searchColumn = new SearchColumn(s, true, true);
					searchColumn.OrderIndex = orderIndex;
					orderIndex++;
					list.Update(searchColumn, true, true);
				}
			}
		}

        /// <summary>
        /// Does not add to the list view directly: it merges the names already typed with the
        /// search results and writes them back into txtNames in editing mode, where a commit or the
        /// add-others button adds them.
        /// </summary>
        private void btnSelectAttributes_Click(object sender, EventArgs e)
		{
			AFNamedCollectionList<AFAttribute> foundAttributes = new AFNamedCollectionList<AFAttribute>();
			try
			{
				// The entries are only used when the search dialog returns OK with at least one
				// attribute.
				if (AFOperations.FindAttributes(this, Database, out foundAttributes, true, true, this.GetType().ToString()) == DialogResult.OK && foundAttributes != null && foundAttributes.Count>0)
				{
					int orderIndex = this.afListViewAttributes.Items.Count;
					PropertyPage.ElementAttributeColumnList list = new OSIsoft.AF.UI.PropertyPage.ElementAttributeColumnList();
					AddOthers(list, ref orderIndex);
					foreach (AFAttribute attribute in foundAttributes)
					{
						if (!AFValid(attribute))
						{
							continue;
						}
						// Search results without a usable path name are skipped.
						string attributeName = GetAttributeName(attribute);
						if (String.IsNullOrEmpty(attributeName))
						{
							continue;
						}

						SearchColumn searchColumn = new SearchColumn(attributeName, true, true);
						searchColumn.OrderIndex = orderIndex;
						orderIndex++;
						list.Update(searchColumn, true, true);
					}

                    if (list.Count > 0)
                    {
                        // Get list of string via OrderIndex
                        StringList names = new StringList();
						// Typed names come first, then search results in the order found.
						var sortedColumns = from s in list orderby s.OrderIndex select s;
						foreach (SearchColumn s in sortedColumns) { names.Add(s.Name); }

						if (names != null && names.Count > 0)
						{
							// GetCategoryItems joins the names into one string that GetItemsList
							// can split again.
							txtNames.Text = CategoriesListDlg.GetCategoryItems(names);
							txtNames.SetEditing(true);
						}
                    }
                }
			}
			catch (Exception ex)
			{
				// Search errors are shown to the user instead of closing the dialog.
				this.DisplayErrorMessage(ex);
			}
		}
        
        /// <summary>
        /// Places clones because a ListViewItem cannot be in a list twice; the moved item then
        /// stays focused, selected and scrolled into view. The swap uses afListViewAttributes, and
        /// the listView argument is only checked for null.
        /// </summary>
        private void ExhangeIndexes(AFListView listView, int selectedIndex, int exchangeIndex)
        {
            if (listView == null)
            {
                return;
            }

            try
            {
                ListViewItem exchangeItem = afListViewAttributes.Items[exchangeIndex].Clone() as ListViewItem;
                ListViewItem selectedItem = afListViewAttributes.Items[selectedIndex].Clone() as ListViewItem;
                afListViewAttributes.Items[exchangeIndex] = selectedItem;
                afListViewAttributes.Items[selectedIndex] = exchangeItem;
               
                afListViewAttributes.SelectedItems.Clear();
                selectedItem.Focused = true;
                selectedItem.EnsureVisible();
                selectedItem.Selected = true;
            }
            catch (Exception) { }
        }

		/// <summary>
		/// Ignored while Initializing; needs one selected item that is not first, for example
		/// selected index 2 swaps with 1.
		/// </summary>
		private void MoveAttributeUp()
		{
			if (Initializing) { return; }

			int selectedIndex = this.GetSingleSelectedIndex();
			if (selectedIndex < 1)
			{
				return;
			}

			try
			{
				Initializing = true;
				this.Cursor = Cursors.WaitCursor;
				afListViewAttributes.Cursor = Cursors.WaitCursor;
				afListViewAttributes.SuspendLayout();

				int exchangeIndex = selectedIndex - 1;
                this.ExhangeIndexes(afListViewAttributes, selectedIndex, exchangeIndex);
			}
			catch (Exception) { }
			finally
			{
				afListViewAttributes.ResumeLayout();
				afListViewAttributes.Cursor = Cursors.Default;
				this.Cursor = Cursors.Default;
				Initializing = false;
			}
		}

		private void btnMoveUp_Click(object sender, System.EventArgs e)
        {
			this.MoveAttributeUp();
			// Focus returns to the button so it can be clicked again.
			this.btnMoveUp.Focus();
		}

		private void MoveAttributeDown()
		{
			if (Initializing) { return; }

			// Swaps the selected item with the one after it; for example selected index 1 in a
			// list of 4 swaps with 2.
			int selectedIndex = this.GetSingleSelectedIndex();
			if (selectedIndex > afListViewAttributes.Items.Count - 1)
			{
				return;
			}

			try
			{
				Initializing = true;
				this.Cursor = Cursors.WaitCursor;
				afListViewAttributes.Cursor = Cursors.WaitCursor;
				afListViewAttributes.SuspendLayout();

				int exchangeIndex = selectedIndex + 1;
                this.ExhangeIndexes(afListViewAttributes, selectedIndex, exchangeIndex);
			}
			catch (Exception) { }
			finally
			{
				afListViewAttributes.ResumeLayout();
				afListViewAttributes.Cursor = Cursors.Default;
				this.Cursor = Cursors.Default;
				Initializing = false;
			}
		}

		private void btnMoveDown_Click(object sender, System.EventArgs e)
        {
			this.MoveAttributeDown();
			this.btnMoveDown.Focus();
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Ctrl+Up and Ctrl+Down move the selected entry, but not with Shift held. A plain
			// Delete key, with no modifiers and outside the names text box, deletes the selection
			// and is consumed here.
			if (ControlOn && !ShiftOn)
			{
				// Modifiers are removed so that Ctrl+Up and Ctrl+Down match the plain Up and Down
				// cases.
				keyData = AFBaseUserControl.StripModifierKeys(keyData);
				switch (keyData)
				{
					case Keys.Up:
					{
						MoveAttributeUp();
						return true;
					}

					case Keys.Down:
					{
						MoveAttributeDown();
						return true;
					}
				}
			}
			else
			{
				if (keyData == Keys.Delete && !txtNames.ContainsFocus)
				{
					DeleteSelected();
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Every change of selection resets the move and delete buttons.
		/// </summary>
		private void afListViewAttributes_SelectedIndexChanged(object sender, EventArgs e)
		{
			InitializeMoveButtons();
		}

		/// <summary>
		/// Returns -1 unless exactly one item is selected and the list holds at least two, since a
		/// lone item cannot move.
		/// </summary>
		private int GetSingleSelectedIndex()
		{
			int numSelected = this.afListViewAttributes.SelectedIndices.Count;
			int numItems = this.afListViewAttributes.Items.Count;
			
			if (numSelected != 1 || numItems <= 1)
			{
				return -1;
			}

			int selectedIndex = this.afListViewAttributes.SelectedIndices[0];
			if (selectedIndex < 0 || selectedIndex >= numItems)
			{
				return -1;
			}
			return selectedIndex;
		}

		/// <summary>
		/// For example with 3 items, index 0 turns up off and down on, and index 2 turns up on and
		/// down off; any multi-selection turns both off but leaves delete on.
		/// </summary>
		private void InitializeMoveButtons()
		{
			btnDelete.Enabled = (afListViewAttributes.SelectedIndices.Count > 0);

			int selectedIndex = GetSingleSelectedIndex();
			btnMoveUp.Enabled = (selectedIndex >= 0);
			btnMoveDown.Enabled = (selectedIndex >= 0);
			
			if (selectedIndex < 0)
			{
				return;
			}

			btnMoveUp.Enabled = (selectedIndex > 0);
			btnMoveDown.Enabled = (selectedIndex < afListViewAttributes.Items.Count - 1);
		}

		/// <summary>
		/// The list view's column definition is fetched once and cached.
		/// </summary>
		private SearchColumnList SearchColumnList
		{
			get
			{
				if (mSearchColumnList == null)
				{
					mSearchColumnList = afListViewAttributes.GetSearchColumns();
				}
				return mSearchColumnList;
			}
		}

		private void SetGridCollection(IAFList aflist)
		{
            // Reason: Only set as collection if needed, else the previous selection will be lost.
            if (!Object.Equals(aflist, afGridPage.AFObject))
            {
                afGridPage.SetAFCollection(aflist, null, null, null);
            }
			// Add-all is offered only when the collection has rows.
			btnMoveAll.Enabled = (aflist != null && aflist.Count > 0);
			afGridPage.Invalidate(true);
			// Add-selected follows whether the grid still has a selection, which the
			// same-collection check above can keep.
			btnMoveSelected.Enabled = afGridPage.ListHasSelectedItems;
		}

		private void SetGridTemplate()
		{
			if (this.radioAddFromTemplate.Checked)
			{
				AFElementTemplate template = afBasePickerTemplates.AFSelection as AFElementTemplate;
				if (template != null)
				{
					IAFList attribs = template.GetAllAttributeTemplates();

					// When GetAllAttributeTemplates returns a list with an unassigned database, create a similar
					// collection owned by the Element Template so that the grid offers the attribute template columns
					// as well as the attribute value columns.
					if (attribs != null && attribs.Database == null)
					{
						AFNamedCollectionList<AFAttributeTemplate> clonedAttributes = new AFNamedCollectionList<AFAttributeTemplate>(template);
						clonedAttributes.AddRange(attribs as IEnumerable<AFAttributeTemplate>);
						attribs = clonedAttributes;
					}

					this.SetGridCollection(attribs);
				}
			}
		}

		/// <summary>
		/// Runs for both the button being cleared and the one being checked; SetGridTemplate does
		/// nothing for the cleared one.
		/// </summary>
		private void radioAddFromTemplate_CheckedChanged(object sender, System.EventArgs e)
		{
			if (Initializing) { return; }

			this.SetGridTemplate();

			if (this.radioAddFromTemplate.Checked)
			{
				HandleRadioCheckChange();
			}
		}

		/// <summary>
		/// Same pattern as the template handler, with SetGridAttributes doing nothing unless the
		/// element button is checked.
		/// </summary>
		private void radioAddFromElement_CheckedChanged(object sender, System.EventArgs e)
		{
			if (Initializing) { return; }

			this.SetGridAttributes();

			if (this.radioAddFromElement.Checked)
			{
				HandleRadioCheckChange();
			}
		}

		/// <summary>
		/// Shows the grid panel and labels it for templates or attributes depending on the source.
		/// </summary>
		private void HandleRadioCheckChange()
		{
			if (this.radioAddFromTemplate.Checked)
			{
				panelGridView.Visible = true;
				btnMoveSelected.Enabled = (this.afGridPage.AFSelection != null);
				this.labelGrid.Text = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.NonTranslatable.FMT_LabelColon, OSIsoft.AF.UI.Properties.Resources.IDENTITY_AttributeTemplates);
			}
			else if (this.radioAddFromElement.Checked)
			{
				panelGridView.Visible = true;
				btnMoveSelected.Enabled = (this.afGridPage.AFSelection != null);
				this.labelGrid.Text = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.NonTranslatable.FMT_LabelColon, OSIsoft.AF.UI.Properties.Resources.IDENTITY_Attributes);
			}
		}

		/// <summary>
		/// Checking the radio button runs its handler, which loads the grid; if it is already
		/// checked the grid is loaded directly.
		/// </summary>
		private void afBasePickerTemplates_SelectionCommitted(object sender, SelectionChangeEventArgs e)
		{
			if (!this.radioAddFromTemplate.Checked)
			{
				this.radioAddFromTemplate.Checked = true;
			}
			else
			{
				this.SetGridTemplate();
			}
		}

		/// <summary>
		/// Same pattern as the template picker, for the base-element picker.
		/// </summary>
		private void afBasePickerBaseElements_SelectionCommitted(object sender, SelectionChangeEventArgs e)
		{
			if (!this.radioAddFromElement.Checked)
			{
				this.radioAddFromElement.Checked = true;
			}
			else
			{
				this.SetGridAttributes();
			}
		}

		/// <summary>
		/// Asks for confirmation only when more than one item is selected; errors are shown and the
		/// delete-all button is updated in any case.
		/// </summary>
		private void DeleteSelected()
		{
			if (afListViewAttributes.SelectedIndices.Count > 0)
			{
				try
				{
                    if (afListViewAttributes.SelectedIndices.Count > 1)
                    {
                        string displayMessage = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.Q_DeleteAll, afListViewAttributes.SelectedIndices.Count, AFHelper.GetIdentityString(AFIdentity.AttributeTemplate));
                        if (MessageBox.Show(this, displayMessage, OSIsoft.AF.UI.Properties.Resources.TITLE_Delete, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            return;
                        }
                    }
                    
                    int indexToSelect = int.MaxValue;
                    List<int> listOfGoodSelectedIndicies = new List<int>();
					foreach (int index in afListViewAttributes.SelectedIndices)
					{
						indexToSelect = Math.Min(indexToSelect, index);
						// Deleting from the highest index down keeps the lower indexes pointing at
						// the same items.
						listOfGoodSelectedIndicies.Insert(0, index); // Put these in reverse order so we can start with the highest index.
					}

					foreach (int index in listOfGoodSelectedIndicies)
					{
						SearchColumn searchColumn = afListViewAttributes.Items[index].Tag as SearchColumn;
						if (searchColumn != null)
						{
							// Removing the name from mAllAttributes lets a later add treat it as
							// new.
							if (mAllAttributes != null && mAllAttributes.Contains(searchColumn.Name))
							{
								mAllAttributes.Remove(searchColumn.Name);
							}
							// An item without a SearchColumn tag stays in the list.
							afListViewAttributes.Items.RemoveAt(index);
						}
					}
                    if (afListViewAttributes.Items.Count > 0)
                    {
                        // Selects the item now at the lowest deleted position, or the last item;
                        // for example deleting indexes 3 and 4 of 5 leaves 3 items and selects
                        // index 2.
                        indexToSelect = Math.Min(indexToSelect, (afListViewAttributes.Items.Count - 1));
                        afListViewAttributes.SelectedIndices.Add(indexToSelect);                        
                    }
				}
				catch (Exception ex)
				{
					DisplayErrorMessage(ex);
				}
				finally 
				{ 
					this.btnDeleteAll.Enabled = (this.afListViewAttributes.Items.Count > 0);
				}
			}
		}

		/// <summary>
		/// Asks for confirmation, then removes every tagged name from mAllAttributes before
		/// clearing the list view.
		/// </summary>
		private void DeleteAll()
		{
			if (afListViewAttributes.Items.Count > 0)
			{
				string displayMessage = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.Q_DeleteAll, afListViewAttributes.Items.Count, AFHelper.GetIdentityString(AFIdentity.AttributeTemplate));
				if (MessageBox.Show(this, displayMessage, OSIsoft.AF.UI.Properties.Resources.TITLE_Delete, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					return;
				}

				foreach (ListViewItem item in afListViewAttributes.Items)
				{
					if (item != null)
					{
						SearchColumn searchColumn = item.Tag as SearchColumn;
						if (searchColumn != null)
						{
							if (mAllAttributes != null && mAllAttributes.Contains(searchColumn.Name))
							{
								mAllAttributes.Remove(searchColumn.Name);
							}
						}
					}
				}
				// Clears every item, tagged or not.
				afListViewAttributes.Items.Clear();
                
                this.btnDeleteAll.Enabled = (this.afListViewAttributes.Items.Count > 0);
			}
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			DeleteSelected();
		}

		private void btnAddOthers_Click(object sender, EventArgs e)
		{
			this.AddOther();
			
			// Reason: A Click method (here "btnAddOthers") must clear the value of the txt box that applied items from the list even if the Click method fails.
			this.txtNames.Text = string.Empty;
		}

		private void btnDeleteAll_Click(object sender, EventArgs e)
		{
			DeleteAll();
		}
		#endregion instance members

		#endregion

		#region Windows Designer Generated Code

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectAttributeTemplatesDialog));
			this.txtNames = new AFTextBoxCtrl();
			this.labelAttributes = new System.Windows.Forms.Label();
			this.afListViewAttributes = new AFListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnSelectAttributes = new AFButton();
			this.btnMoveDown = new AFButton();
			this.btnMoveUp = new AFButton();
			this.afGridPage = new PropertyPage.AFGridPage();
			this.btnMoveAll = new AFButton();
			this.btnMoveSelected = new AFButton();
			this.panelGridView = new System.Windows.Forms.Panel();
			this.labelGrid = new System.Windows.Forms.Label();
			this.radioAddFromTemplate = new System.Windows.Forms.RadioButton();
			this.radioAddFromElement = new System.Windows.Forms.RadioButton();
			this.afBasePickerTemplates = new AFBasePicker();
			this.afBasePickerBaseElements = new AFBasePicker();
			this.afElementFindCtrl = new AFElementFindCtrl();
			this.afEventFrameFindCtrl = new AFEventFrameFindCtrl();
			this.btnDelete = new AFButton();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.btnAddOthers = new AFButton();
			this.btnDeleteAll = new AFButton();
			this.labelOthers = new System.Windows.Forms.Label();
			this.panelGridView.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtNames
			// 
			resources.ApplyResources(this.txtNames, "txtNames");
			this.txtNames.Name = "txtNames";
			// 
			// labelAttributes
			// 
			resources.ApplyResources(this.labelAttributes, "labelAttributes");
			this.labelAttributes.Name = "labelAttributes";
			// 
			// afListViewAttributes
			// 
			resources.ApplyResources(this.afListViewAttributes, "afListViewAttributes");
			this.afListViewAttributes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName});
			this.afListViewAttributes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.afListViewAttributes.HideSelection = false;
			this.afListViewAttributes.LabelEdit = false;
			this.afListViewAttributes.Name = "afListViewAttributes";
			this.afListViewAttributes.ShowItemToolTips = true;
			this.afListViewAttributes.UseCompatibleStateImageBehavior = false;
			this.afListViewAttributes.View = System.Windows.Forms.View.Details;
			this.afListViewAttributes.SelectedIndexChanged += new System.EventHandler(this.afListViewAttributes_SelectedIndexChanged);
			// 
			// columnHeaderName
			// 
			resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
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
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnSelectAttributes
			// 
			resources.ApplyResources(this.btnSelectAttributes, "btnSelectAttributes");
			this.btnSelectAttributes.Name = "btnSelectAttributes";
			this.toolTip.SetToolTip(this.btnSelectAttributes, resources.GetString("btnSelectAttributes.ToolTip"));
			this.btnSelectAttributes.UseVisualStyleBackColor = true;
			this.btnSelectAttributes.Click += new System.EventHandler(this.btnSelectAttributes_Click);
			// 
			// btnMoveDown
			// 
			resources.ApplyResources(this.btnMoveDown, "btnMoveDown");
			this.btnMoveDown.Name = "btnMoveDown";
			this.toolTip.SetToolTip(this.btnMoveDown, resources.GetString("btnMoveDown.ToolTip"));
			this.btnMoveDown.UseVisualStyleBackColor = true;
			this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
			// 
			// btnMoveUp
			// 
			resources.ApplyResources(this.btnMoveUp, "btnMoveUp");
			this.btnMoveUp.Name = "btnMoveUp";
			this.toolTip.SetToolTip(this.btnMoveUp, resources.GetString("btnMoveUp.ToolTip"));
			this.btnMoveUp.UseVisualStyleBackColor = true;
			this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
			// 
			// afGridPage
			// 
			resources.ApplyResources(this.afGridPage, "afGridPage");
			this.afGridPage.BackColor = System.Drawing.Color.Transparent;
			this.afGridPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.afGridPage.CollapsePropertiesWindow = false;
			this.afGridPage.HelpContext = ((long)(0));
			this.afGridPage.Name = "afGridPage";
			this.afGridPage.ReadOnly = true;
			this.afGridPage.SearchRegistryName = null;
			this.afGridPage.ShowPropertiesSubwindow = false;
			this.afGridPage.ShowReadOnlyBackground = false;
			this.afGridPage.ShowSearchControl = true;
			// 
			// btnMoveAll
			// 
			resources.ApplyResources(this.btnMoveAll, "btnMoveAll");
			this.btnMoveAll.Name = "btnMoveAll";
			this.toolTip.SetToolTip(this.btnMoveAll, resources.GetString("btnMoveAll.ToolTip"));
			this.btnMoveAll.UseVisualStyleBackColor = true;
			// 
			// btnMoveSelected
			// 
			resources.ApplyResources(this.btnMoveSelected, "btnMoveSelected");
			this.btnMoveSelected.Name = "btnMoveSelected";
			this.toolTip.SetToolTip(this.btnMoveSelected, resources.GetString("btnMoveSelected.ToolTip"));
			this.btnMoveSelected.UseVisualStyleBackColor = true;
			// 
			// panelGridView
			// 
			resources.ApplyResources(this.panelGridView, "panelGridView");
			this.panelGridView.Controls.Add(this.labelGrid);
			this.panelGridView.Controls.Add(this.afGridPage);
			this.panelGridView.Name = "panelGridView";
			// 
			// labelGrid
			// 
			resources.ApplyResources(this.labelGrid, "labelGrid");
			this.labelGrid.Name = "labelGrid";
			// 
			// radioAddFromTemplate
			// 
			resources.ApplyResources(this.radioAddFromTemplate, "radioAddFromTemplate");
			this.radioAddFromTemplate.Checked = true;
			this.radioAddFromTemplate.Name = "radioAddFromTemplate";
			this.radioAddFromTemplate.TabStop = true;
			this.radioAddFromTemplate.UseVisualStyleBackColor = true;
			this.radioAddFromTemplate.CheckedChanged += new System.EventHandler(this.radioAddFromTemplate_CheckedChanged);
			// 
			// radioAddFromElement
			// 
			resources.ApplyResources(this.radioAddFromElement, "radioAddFromElement");
			this.radioAddFromElement.Name = "radioAddFromElement";
			this.radioAddFromElement.UseVisualStyleBackColor = true;
			this.radioAddFromElement.CheckedChanged += new System.EventHandler(this.radioAddFromElement_CheckedChanged);
			// 
			// afBasePickerTemplates
			// 
			resources.ApplyResources(this.afBasePickerTemplates, "afBasePickerTemplates");
			this.afBasePickerTemplates.EnableNavigation = false;
			this.afBasePickerTemplates.Name = "afBasePickerTemplates";
			this.afBasePickerTemplates.ShowBegin = false;
			this.afBasePickerTemplates.ShowDelete = false;
			this.afBasePickerTemplates.ShowEnd = false;
			this.afBasePickerTemplates.ShowFind = false;
			this.afBasePickerTemplates.ShowList = false;
			this.afBasePickerTemplates.ShowNavigation = false;
			this.afBasePickerTemplates.ShowNew = false;
			this.afBasePickerTemplates.ShowNext = false;
			this.afBasePickerTemplates.ShowNoEntries = false;
			this.afBasePickerTemplates.ShowPrevious = false;
			this.afBasePickerTemplates.ShowProperties = false;
			this.afBasePickerTemplates.SelectionCommitted += new SelectionCommittedEventHandler(this.afBasePickerTemplates_SelectionCommitted);
			// 
			// afBasePickerBaseElements
			// 
			resources.ApplyResources(this.afBasePickerBaseElements, "afBasePickerBaseElements");
			this.afBasePickerBaseElements.EnableNavigation = false;
			this.afBasePickerBaseElements.Name = "afBasePickerBaseElements";
			this.afBasePickerBaseElements.ShowBegin = false;
			this.afBasePickerBaseElements.ShowDelete = false;
			this.afBasePickerBaseElements.ShowEnd = false;
			this.afBasePickerBaseElements.ShowFind = false;
			this.afBasePickerBaseElements.ShowList = false;
			this.afBasePickerBaseElements.ShowNavigation = false;
			this.afBasePickerBaseElements.ShowNew = false;
			this.afBasePickerBaseElements.ShowNext = false;
			this.afBasePickerBaseElements.ShowNoEntries = false;
			this.afBasePickerBaseElements.ShowPrevious = false;
			this.afBasePickerBaseElements.ShowProperties = false;
			this.afBasePickerBaseElements.SelectionCommitted += new SelectionCommittedEventHandler(this.afBasePickerBaseElements_SelectionCommitted);
			// 
			// afElementFindCtrl
			// 
			resources.ApplyResources(this.afElementFindCtrl, "afElementFindCtrl");
			this.afElementFindCtrl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afElementFindCtrl.Name = "afElementFindCtrl";
			this.afElementFindCtrl.ShowFindButton = true;
			// 
			// afEventFrameFindCtrl
			// 
			resources.ApplyResources(this.afEventFrameFindCtrl, "afEventFrameFindCtrl");
			this.afEventFrameFindCtrl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afEventFrameFindCtrl.Name = "afEventFrameFindCtrl";
			// 
			// btnDelete
			// 
			resources.ApplyResources(this.btnDelete, "btnDelete");
			this.btnDelete.Name = "btnDelete";
			this.toolTip.SetToolTip(this.btnDelete, resources.GetString("btnDelete.ToolTip"));
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnAddOthers
			// 
			resources.ApplyResources(this.btnAddOthers, "btnAddOthers");
			this.btnAddOthers.Name = "btnAddOthers";
			this.toolTip.SetToolTip(this.btnAddOthers, resources.GetString("btnAddOthers.ToolTip"));
			this.btnAddOthers.UseVisualStyleBackColor = true;
			this.btnAddOthers.Click += new System.EventHandler(this.btnAddOthers_Click);
			// 
			// btnDeleteAll
			// 
			resources.ApplyResources(this.btnDeleteAll, "btnDeleteAll");
			this.btnDeleteAll.Name = "btnDeleteAll";
			this.toolTip.SetToolTip(this.btnDeleteAll, resources.GetString("btnDeleteAll.ToolTip"));
			this.btnDeleteAll.UseVisualStyleBackColor = true;
			this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
			// 
			// labelOthers
			// 
			resources.ApplyResources(this.labelOthers, "labelOthers");
			this.labelOthers.Name = "labelOthers";
			// 
			// SelectAttributeTemplatesDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnDeleteAll);
			this.Controls.Add(this.labelOthers);
			this.Controls.Add(this.btnAddOthers);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.afEventFrameFindCtrl);
			this.Controls.Add(this.afBasePickerBaseElements);
			this.Controls.Add(this.afBasePickerTemplates);
			this.Controls.Add(this.radioAddFromElement);
			this.Controls.Add(this.radioAddFromTemplate);
			this.Controls.Add(this.panelGridView);
			this.Controls.Add(this.btnMoveSelected);
			this.Controls.Add(this.btnMoveAll);
			this.Controls.Add(this.btnMoveDown);
			this.Controls.Add(this.btnMoveUp);
			this.Controls.Add(this.btnSelectAttributes);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.afListViewAttributes);
			this.Controls.Add(this.labelAttributes);
			this.Controls.Add(this.txtNames);
			this.Controls.Add(this.afElementFindCtrl);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectAttributeTemplatesDialog";
			this.ShowIcon = false;
			this.panelGridView.ResumeLayout(false);
			this.panelGridView.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
