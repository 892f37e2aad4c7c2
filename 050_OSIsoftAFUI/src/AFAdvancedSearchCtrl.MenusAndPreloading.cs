using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
	public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
	{
		#region Public Members
		
		/// <summary>
		/// Get the list of possible identity supported types.
		/// </summary>
		public List<AFIdentity> SupportedAFIdentities
		{
			get
			{
				// Builds the identity list on first read only, so callers always get a populated
				// list and later reads return that same instance.
				UpdateSupportedAFIdentities();
				return mSupportedAFIdentities;
			}
		}
		
		/// <summary>
		/// Gets or sets the border style of the tree view control.
		/// </summary>
		[System.ComponentModel.DefaultValue(System.Windows.Forms.BorderStyle.FixedSingle), 
		System.ComponentModel.Bindable(true), System.ComponentModel.Browsable(true), System.ComponentModel.Description("Gets or sets the border style of the tree view control.")]
		public new System.Windows.Forms.BorderStyle BorderStyle
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return base.BorderStyle; }
			set { base.BorderStyle = value; }
		}

		#endregion // Public Members
		
		#region Protected Properties And Methods
		
		/// <summary>
		/// ValidExpanisonMode
		/// </summary>
		protected bool ValidExpanisonMode
		{
			get
			{
				// Expanded mode counts only when it is switched on and an identity has been
				// chosen; either alone is not enough.
				if((DisplayExpandedMode == true) && 
				   (ExpandedModeAFIdentity != AFIdentity.None))
					return true;
					
				return false;
			}
		}

		/// <summary>
		/// Used to control the AF identity used for the expanded mode.
		/// </summary>
		[System.ComponentModel.DefaultValue(AFIdentity.None), 
		System.ComponentModel.Category("AF"), 
		System.ComponentModel.Bindable(false), System.ComponentModel.Browsable(false), System.ComponentModel.Description("The AF identity to use for the expanded mode.")]
		public AFIdentity ExpandedModeAFIdentity
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mExpandedModeAFIdentity; }
			// The value is stored in its singular form (the form every reader compares with), so
			// setting the singular and the plural of one identity compares equal and does nothing
			// the second time.
			set 
			{
				// Set the correct value
				AFIdentity intValue = AFHelper.GetSingularIdentity(value);
				
				// Check if the value has changed
				if(intValue != mExpandedModeAFIdentity)
				{
					// Need to clear out the current mask since it could cause problems
					SetSimpleSearchText(LastFullSearchString);
					
					// The text is reset from LastFullSearchString before the identity changes,
					// because the menus are rebuilt for the new identity next and commands left in
					// the text could clash with them.
					mExpandedModeAFIdentity = intValue;
					// ClearMenus runs before UpdateSearchType: the old identity's menus are disposed
					// and detached first, and UpdateSearchType then builds the new identity's menu
					// and assigns it to the button.
					ClearMenus();
					UpdateSearchType();
				}
			}
		}
		
		/// <summary>
		/// Used to control the display of the AF identity expanded mode.
		/// </summary>
		[System.ComponentModel.DefaultValue(false), 
		System.ComponentModel.Category("AF"), 
		System.ComponentModel.Bindable(false), System.ComponentModel.Browsable(false), System.ComponentModel.Description("Indicates the control will display an expanded mode for AF types.")]
		public bool DisplayExpandedMode
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mDisplayExpandedMode; }
			set { mDisplayExpandedMode = value; }
		}

		/// <summary>
		/// Gets or sets the AF UI text search option type.
		/// </summary>   
		[System.ComponentModel.DefaultValue(AFUITextSearchOption.StartsWith),
		 System.ComponentModel.Category("AF"),
		System.ComponentModel.Bindable(true),
		System.ComponentModel.Browsable(true),
		System.ComponentModel.Description("Gets or sets the AF UI text search option type.")]
		public AFUITextSearchOption AFUITextSearchOption 
		{
			get { return afSimpleSearchInputCtrl.AFUITextSearchOption; }
			set { afSimpleSearchInputCtrl.AFUITextSearchOption = value; }
		}

		/// <summary>
		/// Add the specified search columns to the list of available search columns.
		/// </summary>
		/// <param name="searchColumns">Search columns to add to the list of available search columns.</param>
		public void AddSearchColumns(SearchColumnList searchColumns)
		{
			afSimpleSearchInputCtrl.AddSearchColumns(searchColumns);
		}

		/// <summary>
		/// Retrieves the checked search columns that should be used during a search.
		/// </summary>
		/// <param name="preserveListOrder">Used to indicate if the search column list order should be preserved - if not the search columns will be ordered as checked.</param>
		/// <returns>A list of the checked search columns.</returns>
		public SearchColumnList GetCheckedSearchColumns(bool preserveListOrder)
		{
			return afSimpleSearchInputCtrl.GetCheckedSearchColumns(preserveListOrder);
		}
		
		/// <summary>
		/// Used to control if the Include Children Menu item is added.
		/// </summary>
		[System.ComponentModel.DefaultValue(false), 
		System.ComponentModel.Category("AF"), 
		System.ComponentModel.Bindable(true), System.ComponentModel.Browsable(true), System.ComponentModel.Description("Indicates if the Include Children is to be displayed in the menu.")]
		public bool AddIncludeChildrenToMenu
		{
			get { return afSimpleSearchInputCtrl.AddIncludeChildrenToMenu; }
			set { afSimpleSearchInputCtrl.AddIncludeChildrenToMenu = value; }
		}
		
		/// <summary>
		/// Used to control the check state of the Include Children menu item.
		/// </summary>
		[System.ComponentModel.DefaultValue(false), 
		System.ComponentModel.Category("AF"), 
		System.ComponentModel.Bindable(true), System.ComponentModel.Browsable(true), System.ComponentModel.Description("Used to control the check state of the Include Children menu item.")]
		public bool IncludeChildrenChecked
		{
		    get { return afSimpleSearchInputCtrl.IncludeChildrenChecked; }
		    set { afSimpleSearchInputCtrl.IncludeChildrenChecked = value; }
		}
		
		/// <summary>
		/// Used to track the changed search column only occurs under limited circumstances (only within an internal class).
		/// </summary>
		internal SearchColumn ChangedSearchColumn
		{
			get { return afSimpleSearchInputCtrl.ChangedSearchColumn; }
			set { afSimpleSearchInputCtrl.ChangedSearchColumn = value; }
		}
		
		/// <summary>
		/// Ignore the visible search columns check.
		/// </summary>
		internal bool IgnoreAtLeastOneVisibleColumnCheck 
		{
			get { return afSimpleSearchInputCtrl.IgnoreAtLeastOneVisibleColumnCheck; }
			set { afSimpleSearchInputCtrl.IgnoreAtLeastOneVisibleColumnCheck = value; }			
		}

		/// <summary>
		/// SetIncludeChildrenText
		/// </summary>
		/// <param name="text"></param>
		internal void SetIncludeChildrenText(string text)
		{
			if(string.IsNullOrEmpty(text))
				return;
				
			afSimpleSearchInputCtrl.SetIncludeChildrenText(text);
		}
		
		/// <summary>
		/// Used to clear one of the search menus
		/// </summary>
		/// <param name="menu">The desired menu to clear.</param>
		private void ClearMenu(ref ContextMenuStrip menu)
		{
			// Passed by ref so the caller's field is nulled, and the lazy menu getters then build
			// a fresh strip on their next read.
			if(menu != null)
			{
				menu.Dispose();
				menu = null;
			}
		}

		/// <summary>
		/// Used to clear the available search menus
		/// </summary>
		private void ClearMenus()
		{
			// Menu is getting re-initialized so clear this out
			btnAddSearchCriteria.DropDownContextMenuStrip = null;
			
			// The menus share the same tool strip menu item instances, and disposing a strip may
			// take its items with it. The button's reference was cleared first so it never points
			// at a disposed strip.
			ClearMenu(ref mContextMenuStripElementTemplates);
			ClearMenu(ref mContextMenuStripElementsByAttribute);
			ClearMenu(ref mContextMenuStripElements);
			ClearMenu(ref mContextMenuStripPIPoints);
			ClearMenu(ref mContextMenuStripEventFrames);
		}

		/// <summary>
		/// Get the search menu including all of the default settings.
		/// </summary>
		/// <param name="name">The menu name.</param>
		/// <returns>The search menu including all of the default settings.</returns>
		protected ContextMenuStrip GetNewContextMenuStrip(string name)
		{
			// A null or empty name yields null, so every getter checks for null before adding
			// items.
			if(string.IsNullOrEmpty(name))
				return null;
				
			ContextMenuStrip contextMenuStrip = new ContextMenuStrip();

			// Setup the base settings    
			contextMenuStrip.Name = name;
			contextMenuStrip.Size = new System.Drawing.Size(153, 48);
			// Every search menu shares one set of open, opening and closing handlers, so they
			// behave the same whichever identity is active.
			contextMenuStrip.Opened += new System.EventHandler(this.contextMenuStrip_Opened);
			contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
			contextMenuStrip.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.contextMenuStrip_Closing);

			return contextMenuStrip;
		}

		/// <summary>
		/// Get/build the element template menu.
		/// </summary>
		protected ContextMenuStrip ElementTemplatesContextMenuStrip
		{
			get
			{
				if(mContextMenuStripElementTemplates == null)
				{
					mContextMenuStripElementTemplates = GetNewContextMenuStrip("contextMenuStripElementTemplates");
				
					if(mContextMenuStripElementTemplates != null)
					{
						// Add the standard items
						mContextMenuStripElementTemplates.Items.Add(toolStripMenuItemAFSearchField);
						
						// Need to check for invalid combinationss 
						if(ExpandedModeAFIdentity != AFIdentity.PIPointSearch)
							AddBasicSearchItems(mContextMenuStripElementTemplates);
					}
				}
				return mContextMenuStripElementTemplates;
			}
		}
		
		/// <summary>
		/// Get/build the elements menu using an attribute for the search.
		/// </summary>
		protected ContextMenuStrip ElementsContextMenuStripByAttribute
		{
			get
			{
				// bFirstTime is set only when the menu is built, so the value search item is
				// disabled only on first build. A cached menu keeps whatever Enabled state it had.
				bool bFirstTime = false;
				
				if(mContextMenuStripElementsByAttribute == null)
				{
					bFirstTime = true;
					
					mContextMenuStripElementsByAttribute = GetNewContextMenuStrip("mContextMenuStripElementsByAttribute");
				
					if(mContextMenuStripElementsByAttribute != null)
					{
						// Add the standard items
						mContextMenuStripElementsByAttribute.Items.Add(toolStripMenuItemElementTemplate);
						mContextMenuStripElementsByAttribute.Items.Add(toolStripMenuItemValueSearch);
						mContextMenuStripElementsByAttribute.Items.Add(toolStripMenuItemElementSearchRoot);
						// The Description item is added only when doDescriptionSearch is set, so
						// its position in this menu shifts depending on that flag.
						if(doDescriptionSearch)		// Need to check for explicit allow and deny of Description search
							mContextMenuStripElementsByAttribute.Items.Add(toolStripMenuItemDescriptionSearch);
						mContextMenuStripElementsByAttribute.Items.Add(toolStripMenuItemAllDescendants);
						
						// Add the rest of the items
						AddBasicSearchItems(mContextMenuStripElementsByAttribute);		
						
						// Special logic for first time initialization
						if(bFirstTime == true)
						{
							// Explicitly turn off the value search since it is not loaded yet for this control
							toolStripMenuItemValueSearch.Enabled = false;
						}
					}
				}
				return mContextMenuStripElementsByAttribute;
			}
		}
		
		/// <summary>
		/// Get/build the elements menu.
		/// </summary>
		protected ContextMenuStrip ElementsContextMenuStrip
		{
			get
			{
				if(mContextMenuStripElements == null)
				{
					mContextMenuStripElements = GetNewContextMenuStrip("mContextMenuStripElements");
				
					if(mContextMenuStripElements != null)
					{
						// Add the standard items
						mContextMenuStripElements.Items.Add(toolStripMenuItemTagMask);
						mContextMenuStripElements.Items.Add(toolStripMenuItemElementCategory);
						mContextMenuStripElements.Items.Add(toolStripMenuItemElementTemplate);
						mContextMenuStripElements.Items.Add(toolStripMenuItemValueSearch);
                        if (doDescriptionSearch)		// Need to check for explicit allow and deny of Description search
                            mContextMenuStripElements.Items.Add(toolStripMenuItemDescriptionSearch);

                        mContextMenuStripElements.Items.Add(toolStripMenuItemElementType);
						mContextMenuStripElements.Items.Add(toolStripMenuItemElementSearchRoot);
						mContextMenuStripElements.Items.Add(toolStripMenuItemAllDescendants);
						mContextMenuStripElements.Items.Add(toolStripMenuItemIsAnnotated);
						mContextMenuStripElements.Items.Add(toolStripMenuItemCreationDate);
						mContextMenuStripElements.Items.Add(toolStripMenuItemModifyDate);

						// Add the rest of the items
						AddBasicSearchItems(mContextMenuStripElements);		
					}
				}
				return mContextMenuStripElements;
			}
		}
		
		/// <summary>
		/// Get/build the PI Points menu.
		/// </summary>
		protected ContextMenuStrip PIPointsContextMenuStrip
		{
			get
			{
				if(mContextMenuStripPIPoints == null)
				{
					// NOTE: This should have already been called but we need to make very sure it has
					// been called before adding these menu items
					AddPIPointInitializeValues();
					
					mContextMenuStripPIPoints = GetNewContextMenuStrip("mContextMenuStripPIPoints");
				
					if(mContextMenuStripPIPoints != null)
					{
						// Add the standard items
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemTagMask);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemPointType);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemPointClass);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemPointSource);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemEngineeringUnits);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemDescriptor);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemValue);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemTimeStamp);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemIsGood);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemAnnotated);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemSubstituted);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemQuestionable);
						mContextMenuStripPIPoints.Items.Add(toolStripMenuItemIncludeDescription);
					}
				}
				return mContextMenuStripPIPoints;
			}
		}
		
		/// <summary>
		/// Used to control if the search mode has been previously defined.
		/// </summary>
		internal bool SearchModeHandledExternally
		{
			get { return mSearchModeHandledExternally; }
			set
			{
				mSearchModeHandledExternally = value;
			}
		}

		/// <summary>
		/// Get/build the event frames menu.
		/// </summary>
		protected ContextMenuStrip EventFramesContextMenuStrip
		{
			get
			{
				if(mContextMenuStripEventFrames == null)
				{
					mContextMenuStripEventFrames = GetNewContextMenuStrip("contextMenuStripEventFrames");
				
					if(mContextMenuStripEventFrames != null)
					{
						// Add the standard items
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemTagMask);
						// When the search mode comes from outside, the start time, end time,
						// search mode and all descendants items are left out so they cannot be set
						// twice. This is read only when the menu is first built, so changing the
						// flag later does not affect a menu already built.
						if(!SearchModeHandledExternally)
						{
							mContextMenuStripEventFrames.Items.Add(toolStripMenuItemStartTime);
							mContextMenuStripEventFrames.Items.Add(toolStripMenuItemEndTime);
							mContextMenuStripEventFrames.Items.Add(toolStripMenuItemAFSearchMode);
						}
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemElementCategory);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemEventFrameTemplate);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemAnalysisNameFilter);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemReferencedElementNameFilter);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemValueSearch);
						if(!SearchModeHandledExternally)
							mContextMenuStripEventFrames.Items.Add(toolStripMenuItemAllDescendants);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemDurationQuery);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemEventFrameSearchRoot);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemCanbeAcknowledged);
                        mContextMenuStripEventFrames.Items.Add(toolStripMenuItemIsAcknowledged);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemIsAnnotated);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemSeverity);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemCreationDate);
						mContextMenuStripEventFrames.Items.Add(toolStripMenuItemModifyDate);
						
						// Add the rest of the items
						AddBasicSearchItems(mContextMenuStripEventFrames);		
					}
				}
				return mContextMenuStripEventFrames;
			}
		}
		
		/// <summary>
		/// Attempt to close the specified context menu strip.
		/// </summary>
		/// <param name="contextMenuStrip">Context menu strip to close.</param>
		private void CloseMenuStrip(ContextMenuStrip contextMenuStrip)
		{
			if(contextMenuStrip != null)
			{
				// Closes only a menu that is showing, so an assignment never leaves an old menu
				// open next to the new one.
				if(contextMenuStrip.Visible == true)
					contextMenuStrip.Close();
			}
		}
		
		/// <summary>
		/// UpdateSupportedAFIdentities
		/// </summary>
		protected void  UpdateSupportedAFIdentities()
		{
			if(mSupportedAFIdentities == null)
			{
				mSupportedAFIdentities = new List<AFIdentity>();
				mSupportedAFIdentities.Add(AFIdentity.Element);
				mSupportedAFIdentities.Add(AFIdentity.ElementTemplate);
				mSupportedAFIdentities.Add(AFIdentity.EventFrame);
				mSupportedAFIdentities.Add(AFIdentity.PIPointSearch);
			}
		}

		/// <summary>
		/// Used to update the search type based on the value of the AF identity.
		/// </summary>
		protected void UpdateSearchType()
		{
			// Build the identity list - if not populated
			UpdateSupportedAFIdentities();
			
			try
			{
				// Check for first time
				bool firstTime = false;
				// If the button has no menu yet, this is the first pass, and only then are the
				// criteria buttons cleared after the menu is assigned.
				if(btnAddSearchCriteria.DropDownContextMenuStrip == null)
					firstTime = true;
				
				switch (ExpandedModeAFIdentity)
				{
					case AFIdentity.Element:
						if(SearchByAttribute == false)
						{
							// The getter on the right builds the menu if needed, so this
							// comparison can create the strip as a side effect.
							if((firstTime == true) || 
							   (btnAddSearchCriteria.DropDownContextMenuStrip != ElementsContextMenuStrip))
							{
								// The open menu is closed before it is replaced so no stale strip
								// stays on screen.
								CloseMenuStrip(btnAddSearchCriteria.DropDownContextMenuStrip);
								btnAddSearchCriteria.DropDownContextMenuStrip = ElementsContextMenuStrip;
								if(firstTime == true)
									ClearButtons();			// Clear the search criteria buttons
							}
						}
						else
						{
							// Dynamic mode for search by attribute 
							if((firstTime == true) ||
   							(btnAddSearchCriteria.DropDownContextMenuStrip != ElementsContextMenuStripByAttribute))
							{
								CloseMenuStrip(btnAddSearchCriteria.DropDownContextMenuStrip);
								btnAddSearchCriteria.DropDownContextMenuStrip = ElementsContextMenuStripByAttribute;
								if(firstTime == true)
									ClearButtons();			// Clear the search criteria buttons
							}
						}
						// Identities outside these four cases change nothing, and errors are
						// swallowed so that a menu which fails to build leaves the current menu in
						// place.
						break;
					case AFIdentity.ElementTemplate:
						if((firstTime == true) || 
						   (btnAddSearchCriteria.DropDownContextMenuStrip != ElementTemplatesContextMenuStrip))
						{
							CloseMenuStrip(btnAddSearchCriteria.DropDownContextMenuStrip);
							btnAddSearchCriteria.DropDownContextMenuStrip = ElementTemplatesContextMenuStrip;
							if(firstTime == true)
								ClearButtons();			// Clear the search criteria buttons
						}
						break;
					case AFIdentity.EventFrame:
						if((firstTime == true) || 
						   (btnAddSearchCriteria.DropDownContextMenuStrip != EventFramesContextMenuStrip))
						{
							CloseMenuStrip(btnAddSearchCriteria.DropDownContextMenuStrip);
							btnAddSearchCriteria.DropDownContextMenuStrip = EventFramesContextMenuStrip;
							if(firstTime == true)
								ClearButtons();			// Clear the search criteria buttons
						}
						break;
					case AFIdentity.PIPointSearch:
						if((firstTime == true) || 
						   (btnAddSearchCriteria.DropDownContextMenuStrip != PIPointsContextMenuStrip))
						{
							CloseMenuStrip(btnAddSearchCriteria.DropDownContextMenuStrip);
							btnAddSearchCriteria.DropDownContextMenuStrip = PIPointsContextMenuStrip;
							if(firstTime == true)
								ClearButtons();			// Clear the search criteria buttons
						}
						break;
				}
			}
			catch(Exception)
			{
			}

		}
		
		/// <summary>
		/// CheckTemplateNeedsClearing is called before the buttons are cleared out and the previous
		/// template is updated.  It will clear it out unless it can discern that the template has not
		/// changed.
		/// </summary>
		private void CheckTemplateNeedsClearing()
		{
			// Templates are found by name in the criteria database; AFElementCriteria supplies
			// Template and event frame criteria supply TemplateName. If there is no database, no
			// name, or a different template object, the cached element and attribute template
			// selections are dropped.
			AFBaseSearchCriteria criteria = GetCriteria();
			bool bClear = true;	// Default to clear

			if ((criteria != null) && (criteria.Database != null))
			{
				string eventFrameTemplateName = string.Empty;
				if (criteria is AFEventFrameCriteria)
				    eventFrameTemplateName = (criteria as AFEventFrameCriteria).TemplateName;
				else if (criteria is AFElementCriteria)
					eventFrameTemplateName = (criteria as AFElementCriteria).Template;

				if (!string.IsNullOrEmpty(eventFrameTemplateName))
				{
					// Check if this is the same template
					AFNamedCollection<AFElementTemplate> elementTemplates = criteria.Database.ElementTemplates;
					AFElementTemplate newTemplate = elementTemplates[eventFrameTemplateName];
					// Object.Equals copes with either side being null. A name that is not found
					// gives no match, so the cache is cleared.
					if (System.Object.Equals(LastElementTemplateSelected, newTemplate))
					{
						// We can keep the current list of LastElementTemplateSelected
						bClear = false;
					}
				}
			}

			if (bClear == true)
			{
				// This is the first time to search or the template has changed so we need to
				// clear out the attribute name list.
				LastElementTemplateSelected = null;
				LastAttributeTemplateSelected = null;
			}
		}

		/// <summary>
		/// Used to clear the search criteria buttons.
		/// </summary>
		protected void ClearButtons()
		{
			// This must run before the buttons are cleared, while GetCriteria still reflects the
			// old buttons.
			CheckTemplateNeedsClearing();

			// Select the database in preparation for searching
			if (mAFDropDownButtons != null)
			{
			    foreach (AFDropDownButtonCtrl button in mAFDropDownButtons)
			    {
			        // The search identity button is kept, and every other criteria button is
			        // cleared.
			        if ((button != null) && (SearchIdentityDropDownButton != button))
			        {
			            ClearDropDownButton(button);
			        }
			    }
			
			    RelayOutControls = true;
			} 
		}

		/// <summary>
		/// LastFullSize
		/// </summary>
		protected Size LastFullSize
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mLastFullSize; }
			// This only stores the size and does not resize. Resizing here would loop back through
			// UpdateSize.
			set { mLastFullSize =  value; }	// Don't call UpdateSize b/c this will cause a loop from UpdateSize
		}

		/// <summary>
		/// Used to indicate if the controls needs to be initialized.
		/// </summary>
		protected bool Initialize
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mInitialize; }
			set { mInitialize = value; }
		}
		
		/// <summary>
		/// Used to collapse the Advanced Search Control (when false it will be expanded).
		/// </summary>
		protected bool CollapseExpansion
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mCollapseExpansion; }
			set 
			{ 
				// The field is set before UpdateExpansion, which reads CollapseExpansion.
				mCollapseExpansion = value;
				UpdateExpansion();
			}
		}

		/// <summary>
		/// When not browse only IsAdmin and IsReadOnly should be turned off.
		/// </summary>
		/// <param name="inObj">Parameter is unused.</param>
		/// <returns>False so that the enture object will not turn off.</returns>
		protected override bool IsTheSecurityReadOnly(object inObj)
		{	
			// Never return true so we won't be considered a browse only control
			return false;
		}
		
		/// <summary>
		/// Update the ReadOnly status on objects not handled by the base class.
		/// </summary>
		/// <param name="bReadOnly">Tell the behaviors what the ReadOnly state is.</param>
		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			base.ReadOnlyUpdated(bReadOnly);

			// Input control doesn't get handled by the base class since it has a member r/o state.
			afSimpleSearchInputCtrl.ReadOnly = this.ReadOnly;
		}
		
		/// <summary>
		/// CheckForTransientRootAddition
		/// </summary>
		private void CheckForTransientRootAddition()
		{
			// Update the databae if needed
			switch(this.ExpandedModeAFIdentity)
			{
				case AFIdentity.Element:
					{
						var elementCrit = this.GetElementCriteria();
						// Only element and event frame criteria carry a transient root. Other
						// identities leave the text as it is.
						if(elementCrit.IsTransientRoot == true)
							CheckForTransientRootAddition(elementCrit.TransientRoot, Properties.Resources.AS_ElementSearchRoot);
					}
					break;
				case AFIdentity.EventFrame:
					{
						var eventFrameCrit = this.GetEventFrameCriteria();
						if(eventFrameCrit.IsTransientRoot == true)
							CheckForTransientRootAddition(eventFrameCrit.TransientRoot, Properties.Resources.AS_EventFrameSearchRoot);
					}
					break;
			}
		}
		
		/// <summary>
		/// CheckForTransientRootAddition
		/// </summary>
		/// <param name="transientRoot"></param>
		/// <param name="commandResource"></param>
		private void CheckForTransientRootAddition(string transientRoot, string commandResource)
		{
			if(string.IsNullOrEmpty(commandResource))
				return;
				
			string transCommand = GetSearchCommandFromResource(commandResource);
			// The search looks for the command name plus the action separator, so another command
			// whose name merely starts the same way is not matched.
			string existingCommand = FindCommand(this.afSimpleSearchInputCtrl.Text, transCommand + AFCommandAction.CommandActionSeparator);
			if(transientRoot == null)
				transientRoot = string.Empty;
			// An empty or null root means the command is removed. A non-empty root means it is
			// replaced, or appended when absent.
			bool transInclude = !(string.IsNullOrEmpty(transientRoot));
			
			// Perform the necessary updates
			string newMask = afSimpleSearchInputCtrl.Text;
			if(!string.IsNullOrEmpty(existingCommand))
			{
				string transText = string.Empty;
				if(transInclude == true)
					transText = GetCommandText(transCommand, transientRoot);
				// Replace swaps every occurrence of the existing command text, not only the first.
				newMask = newMask.Replace(existingCommand, transText);
			}
			else if(transInclude == true)
			{
				string root = GetCommandText(transCommand, transientRoot);
				// An appended root is joined with CommandsSeparator, so a mask like "a" becomes
				// "a" + separator + root. With empty text the root stands alone.
				if(string.IsNullOrEmpty(newMask) == false)
					newMask = newMask + AFCommandAction.CommandsSeparator + root;
				else
					newMask = root;
			}
			
			SetSimpleSearchText(newMask);
		}
		
		/// <summary>
		/// OnLoad
		/// </summary>
		/// <param name="e">The OnLoad EventArgs.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// First-load setup runs once, even if OnLoad is raised again.
			if(Initialize == false)
			{
			    Initialize = true;

			    // The full size is captured before collapsing, so the expanded height can be
			    // restored later.
			    LastFullSize = this.Size;		// Initialize the space
			    CollapseExpansion = true;		// Initialize as collapsed
			    UpdateSize();					// Update the control to reflect the initialize state

			    // Single default menu at load time
			    btnAddSearchCriteria.DropDownContextMenuStrip = ElementTemplatesContextMenuStrip;

			    // If we already we opened we are already visible - no need to pull the trigger again
			    btnAddSearchCriteria.Visible = PanelOpened;
            }
			
			// Criteria are preloaded only when a visible list has been set. PreloadCriteria checks
			// again and runs at most once.
			if(mVisibleCriteria != null)
				PreloadCriteria();

            // Check the tabstops - to make sure not to have too many
            CheckTabStops();

			// This is set last, after preload and the tab stop checks, so anything reading it sees
			// a fully loaded control.
			mOnLoadCompleted = true;
		}

		/// <summary>
		/// OnSizeChanged
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Resizes made during initialization, such as from UpdateSize, are ignored so the
			// stored full size is not overwritten.
			if(Initializing)
				return;
				
			// While the panel is open only the width is taken, so the stored expanded height
			// survives a user resize.
			if(PanelOpened == false)
				LastFullSize = this.Size;
			else
				LastFullSize = new Size(this.Width, LastFullSize.Height);		// Store the width changes - user has selected something

			RelayOutControls = true;
			afSimpleSearchInputCtrl.Left = 0;
			afSimpleSearchInputCtrl.Width = this.ClientSize.Width - 0;

			Control parentControl = (this.CriteriaPanel as Control) ?? this;
			// The button is capped at its preferred width and at the parent width minus twice its
			// horizontal margin. For example, a 300 wide parent with a margin width of 6 gives at
			// most 288.
			btnAddSearchCriteria.Width = Math.Min(btnAddSearchCriteria.CombinedPreferredSize.Width, parentControl.Width - (parentControl.Margin.Size.Width * 2));
		}

		/// <summary>
		/// UpdateExpansion
		/// </summary>
		protected void UpdateExpansion()
		{
			// Update the panel if the panel hasn't been defined
			if(this.CriteriaPanel == null)
			{
				// Update the control visible state and border
				if(CollapseExpansion == true)
				{
				    // Reset the tabstops
				    SetTabStopPanelControls(false);

				    // Update height
				    int newHeight = Math.Max(InitialMinimumSize.Height, afSimpleSearchInputCtrl.MinimumSize.Height);
				    // The minimum height never falls below what the input control needs, even
				    // though the height is set to the initial minimum.
				    this.MinimumSize = new Size(InitialMinimumSize.Width, newHeight);
				    this.Size = new Size(this.Size.Width, InitialMinimumSize.Height);
				    LastFullSize = this.Size;			// Store the value as we are about to close off the extra UI
				}
				else
				{
				    // Update the search type
				    UpdateSearchType();

				    // Attemp to disbale some of the search criteria
				    AttemptDisableCriteria(null);

				    // Reset the tabstops
				    SetTabStopPanelControls(true);

				    // Perform resizing and disabling
				    Size newSize = new Size(LastFullSize.Width, DetermineMinimumExpansionHeight());
				
				    // Make sure a change has occurred
				    if((newSize.Height != this.Size.Height) ||
					   (newSize.Width != this.Size.Width))
				    {
					    // The size is assigned only when it actually changes, so an unchanged size
					    // does not raise OnSizeChanged again.
					    this.Size = newSize;
				    }
				}
			}
			else
			{
				// Don't update when we are initializing
				if(Initializing == false)
					PanelOpened = CollapseExpansion;
			}
		}
		
		/// <summary>
		/// Update the size variables and externals when needed.
		/// </summary>
		private void UpdateSize()
		{
			try
			{
				// Events are suppressed while the state is updated, and the finally block restores
				// them even if an error is swallowed.
				SaveInitializingState(true);	// Don't handle the events duing this time
				
				bool panelOpened = PanelOpened;
				// The collapsed state is the inverse of PanelOpened. Setting it already calls
				// UpdateExpansion, so the call below runs it a second time.
				CollapseExpansion = (panelOpened == false);
				UpdateExpansion();
				
				// Update the search criteria based on the last value	
				AdjustSearchCriteriaPosition();
			}
			catch(Exception)
			{
			}
			finally
			{
				RestoreInitializingState();
			}
		}
		
		/// <summary>
		/// Used to indicate if the filter has been preloaded into the control.
		/// </summary>
		protected bool PreloadComplete
		{
			get { return mPreloadComplete; }
			set { mPreloadComplete = value; }
		}

		/// <summary>
		/// Used to indicate if the filter has been preloaded into the control.
		/// </summary>
		protected bool PreloadingCriteria
		{
			get { return mPreloadingCriteria; }
			set { mPreloadingCriteria = value; }
		}

		/// <summary>
		/// Used to set the list of visible criteria.
		/// </summary>
		/// <param name="visibleCriteria">List of strings that are the visible criteria.</param>
		internal void SetVisibleCriteria(StringList visibleCriteria)
		{
			mVisibleCriteria = visibleCriteria;
		}

		/// <summary>
		/// Check if the specified string is in the list of visible criteria or if the search criteria should be visible at all.
		/// </summary>
		/// <param name="name">Name of the search criteria to filter.</param>
		/// <returns>True if the specified search criteria should be visible.</returns>
		private bool VisibleCriteria(string name)
		{
			if (string.IsNullOrEmpty(name))
				return false;

			if (mVisibleCriteria == null)
				return true;

			// A null list means no restriction and every criterion shows. Names are matched
			// case-sensitively under the current culture.
			return mVisibleCriteria.Contains(name, StringComparison.CurrentCulture);
		}
		
		/// <summary>
		/// Used to delay the preload of criteria until forced.
		/// </summary>
		internal bool DelayPreloadUntilForced
 	    {
 	    	get { return mDelayPreloadUntilForced; }
			set { mDelayPreloadUntilForced = value; }
 	    }

		/// <summary>
		/// Used to force the database to be loaded
		/// </summary>
		internal void ForcePreload()
		{
			// The delay flag is cleared first, or PreloadCriteria would return at once. It still
			// does nothing if the preload has already completed or no visible list is set.
			DelayPreloadUntilForced = false;

			// Force the database to load			
			PreloadCriteria();

            // Update the search type as it may change
            UpdateSearchType();

            // Update element type in case it changes
            AttemptDisableCriteria(null);
        }

		/// <summary>
		/// Used to preload the criteria into the control.
		/// This needs to be called after the PointSource has already been set.
		/// </summary>
		private void PreloadCriteria()
		{
            // Check if we need to delay criteria or if it has already been preloaded
            if ((DelayPreloadUntilForced == true) || 
				(PreloadComplete == true) ||
				(mVisibleCriteria == null))
				return;
				
			// The finally block marks preload complete even when a preload throws, so a failed
			// preload is never retried.
			try
			{
				PreloadingCriteria = true;
			    // Do logic based on the desired mode

			    switch (mExpandedModeAFIdentity)
			    {
			        // Attribute, PIPoint and None have no preload and only run the checks in the
			        // finally block.
			        case AFIdentity.Attribute:
				        break;
			        case AFIdentity.Element:
				        PreloadElements();
				        break;
			        case AFIdentity.ElementTemplate:
				        PreloadElementTemplates();
				        break;
			        case AFIdentity.EventFrame:
				        PreloadEventFrames();
				        break;
			        case AFIdentity.PIPoint:
				        break;
			        case AFIdentity.PIPointSearch:
				        PreloadPIPointSearch();
				        break;
			        case AFIdentity.None:
				        break;
			        default:
				        break;
			    }
			}
			finally
			{
				PreloadComplete = true;
				PreloadingCriteria = false;
                // These run only after PreloadingCriteria is cleared, so they see the buttons
                // added as ordinary criteria.
                CheckForTransientRootAddition();
                CheckAttributeValueButtonEnabled();
            }
		}
		
		private void CheckAttributeValueButtonEnabled()
		{
			try
			{
				List<AFDropDownButtonCtrl> button = FindDropDownButtons(Properties.Resources.AS_AttributeValueSearch);
				if (button != null && button.Count > 0)
				{
					foreach(AFDropDownButtonCtrl b in button)
					{
						if(b != null)
						{
							// Value search buttons are enabled on a server at or above 2.10, or on
							// older ones only once an element template has been chosen.
							bool enableValue = AFHelper.PISystemVersionIsMinimum(
								this.mPISystem, new Version(2, 10)) || this.LastElementTemplateSelected != null;
							b.Enabled = enableValue;
							Control ctrl = b.AttachedControl;
							if (ctrl != null)
							{
								ctrl.Enabled = enableValue;
							}
						}
					}
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// GetPreloadEventFrameCriteria
		/// </summary>
		/// <returns>The list of criteria used to preload event frame controls.</returns>
		internal StringList GetPreloadEventFrameCriteria()
		{
			// Logical order is important
			return new StringList()
			{
				Properties.Resources.AS_TagMask,
				Properties.Resources.AS_ElementTemplate,
				Properties.Resources.AS_AnalysisNameFilter,
				Properties.Resources.AS_ReferencedElementNameFilter,
				Properties.Resources.AS_ElementCategory
			};
		}

		/// <summary>
		/// GetPreloadElementCriteria
		/// </summary>
		/// <returns>The list of criteria used to preload element controls.</returns>
		internal StringList GetPreloadElementCriteria()
		{
			// Logical order is important
			return new StringList()
			{
				Properties.Resources.AS_TagMask,
				Properties.Resources.AS_ElementSearchRoot,
				Properties.Resources.AS_AllDescendants,
				Properties.Resources.AS_ElementTemplate,
				Properties.Resources.AS_ElementCategory
			};
		}

		/// <summary>
		/// Add the default TagMask.
		/// </summary>
		private AFDropDownButtonCtrl AddTagMask()
		{
			try
			{
				// If we are attempting to preload only only available controls we need not add this one
				if((this.PreloadingCriteria == true) &&
				   (this.VisibleCriteria(Properties.Resources.AS_TagMask) == false))
					return null;
					
				return AddStandardDropDownButton(Properties.Resources.AS_TagMask, AdvancedSearchControlType.Text, 
					GetInitialValue(Properties.Resources.AS_TagMask, null), toolStripMenuItemTagMask);
			}
			catch(Exception)
			{
				return null;
			}
		}
		
		/// <summary>
		/// Add the default EngineeringUnits.
		/// </summary>
		private AFDropDownButtonCtrl AddEngineeringUnits()
		{
			try
			{
				// If we are attempting to preload only only available controls we need not add this one
				if((this.PreloadingCriteria == true) &&
				   (this.VisibleCriteria(Properties.Resources.AS_EngineeringUnits) == false))
					return null;
					
				return AddStandardDropDownButton(Properties.Resources.AS_EngineeringUnits, AdvancedSearchControlType.Text,
					GetInitialValue(Properties.Resources.AS_EngineeringUnits, null), toolStripMenuItemEngineeringUnits);
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Add the default Descriptor.
		/// </summary>
		private AFDropDownButtonCtrl AddDescriptor()
		{
			try
			{
				// If we are attempting to preload only only available controls we need not add this one
				if((this.PreloadingCriteria == true) &&
				   (this.VisibleCriteria(Properties.Resources.AS_Descriptor) == false))
					return null;
					
				return AddStandardDropDownButton(Properties.Resources.AS_Descriptor, AdvancedSearchControlType.Text,
					GetInitialValue(Properties.Resources.AS_Descriptor, null), toolStripMenuItemDescriptor);
			}
			catch(Exception)
			{
				return null;
			}
		}
		
		#endregion // Protected Properties And Methods
	}
}
