/*
 * Builds context menus for picking AF value types, units of measure grouped by class, or
 * enumeration values, then assigns keyboard accelerators and arms the container's events through
 * EventArming. Each rebuild either runs at once or is deferred: setting a
 * RebuildXxxDropDownContents flag calls SetPostProcessEvent, which marks post-processing as
 * pending and invalidates the strip. The next OnPaint runs HandlePostProcessEvent, which performs
 * the pending rebuilds while the strip is visible. A shared update timer from
 * AFOperations.AFControlEventManager also invalidates the strip, marshalling to the UI thread with
 * Invoke. Long lists scroll by mouse wheel or by hovering over the scroll arrow controls, and
 * SelectMenuItem walks the item tree to open and select the entry matching a given object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// A context menu for choosing value types, units of measure and enumeration values.
	/// </summary>
	internal class AFContextMenuStrip : ContextMenuStrip
	{
		#region Construction

		/// <summary>
		/// Create a new context menu strip for the AF collections.
		/// </summary>
		public AFContextMenuStrip()
		{
			InitializeComponent();

			// Registers this strip with the shared event manager and subscribes to its update
			// timer. The handler only invalidates, and Dispose removes the subscription again.
			AFOperations.AFControlEventManager.SetSynchronizingObject(this);
			AFOperations.AFControlEventManager.UpdateTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdateTimer_Elapsed);
		}

		/// <summary>
		/// Both hover timers belong to components, so Dispose releases them. The delay timer uses
		/// mHoverDelay (200 ms unless changed), so the pointer must rest on an arrow that long
		/// before continuous scrolling begins.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.timerHoverScroll = new System.Windows.Forms.Timer(components);
			this.timerHoverScroll.Tick += new System.EventHandler(this.timerHoverScroll_Tick);
			this.timerHoverDelay = new System.Windows.Forms.Timer(components);
			this.timerHoverDelay.Tick += new System.EventHandler(this.timerHoverDelay_Tick);

			this.timerHoverDelay.Interval = mHoverDelay;

			this.SuspendLayout();
			this.ResumeLayout(false);
		}

		void timerHoverDelay_Tick(object sender, EventArgs e)
		{
			// Acts as a one-shot timer. It starts the repeating scroll timer only if the pointer
			// is still over an arrow, because arrow_MouseLeave clears mStartHoverTime. Calling
			// Stop before Start restarts the scroll interval from zero.
			timerHoverDelay.Stop();

			if (mStartHoverTime)
			{
				timerHoverScroll.Stop();
				timerHoverScroll.Start();
			}
		}

		void timerHoverScroll_Tick(object sender, EventArgs e)
		{
			// Marks user interaction so OnMouseMove resumes normal mouse following, then scrolls
			// one step in the hovered direction.
			mMouseClicked = true;
			ScrollList(mHoverIsUp);
		}

		void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// The Elapsed event can be raised off the UI thread. InvalidateAll marshals the call,
			// and the paint that follows lets HandlePostProcessEvent run any pending rebuilds.
			InvalidateAll();
		}

		/// <summary>
		/// Used by InvalidateAll to re-enter itself on the UI thread through Invoke.
		/// </summary>
		private delegate void InvalidateAllDelegate();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();

				// The event manager is shared and outlives this strip, so the handler has to be
				// removed here. Exceptions are swallowed so that base.Dispose still runs.
				try
				{
					// Unsubscribe from the update event.                    
					AFOperations.AFControlEventManager.UpdateTimer.Elapsed -= new System.Timers.ElapsedEventHandler(UpdateTimer_Elapsed);
				}
				catch (Exception)
				{
					// Problem removing event!                    
				}
			}
			base.Dispose(disposing);
		}

		#endregion Construction

		#region Events

		/// <summary>
		/// Occurs when menu items are added.
		/// </summary>
		[Description("Event raised when a menu item is added.")]
		[Category("AF")]
		public event MenuItemsAddedHandler MenuItemsAdded;
		/// <summary>
		/// Raises the <see cref="MenuItemsAdded"/> event.
		/// </summary>
		/// <param name="e">An <see cref="MenuItemsAddedArgs"/> that contains the event data.</param>
		protected virtual void OnMenuItemsAdded(MenuItemsAddedArgs e)
		{
			// The argument carries the objects that were just placed in item tags, such as the
			// AFType list for one submenu or every UOM listed in a rebuilt UOM menu.
			if (MenuItemsAdded != null)
			{
				MenuItemsAdded(this, e);
			}
		}

		#endregion Events

		#region Public

		/// <summary>
		/// Gets or sets the context menu container.
		/// </summary>
		/// <value>The context menu container.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public IContextMenuContainer ContextMenuContainer
		{
			get
			{
				return mContextMenuContainer;
			}
			set
			{
				mContextMenuContainer = value;
			}
		}
		/// <summary>
		/// Every rebuild returns without doing anything while this is null, and each rebuild calls
		/// EventArming on it once the items are built.
		/// </summary>
		protected IContextMenuContainer mContextMenuContainer = null;

		/// <summary>
		/// Gets or sets the include null.
		/// </summary>
		/// <value>The include null.</value>
		[DefaultValue(false)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("Includes null selection in the menu selections.")]
		[Category("AF")]
		public bool IncludeNull
		{
			get { return mbIncludeNull; }
			set { mbIncludeNull = value; }
		}

		/// <summary>
		/// Gets or sets the include object.
		/// </summary>
		[DefaultValue(false)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("Includes object selection in the menu selections.")]
		[Category("AF")]
		public bool IncludeObject
		{
			get { return mbIncludeObject; }
			set { mbIncludeObject = value; }
		}

		/// <summary>Gets or sets the value of a flag specifying whether the anything type string should be used.</summary>
		[DefaultValue(true)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("If an object type is displayed then the anything string is used instead of object.")]
		[Category("AF")]
		public bool UseAnythingForObject
		{
			get { return mbUseAnythingForObject; }
			set { mbUseAnythingForObject = value; }
		}

		/// <summary>Gets or sets the value of a flag specifying whether the null is the anything type string is used.</summary>
		[DefaultValue(true)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("If an object type is displayed then the anything string is used instead of object.")]
		[Category("AF")]
		public bool UseNullAsTheAnything
		{
			get { return mUseNullAsTheAnything; }
			set { mUseNullAsTheAnything = value; }
		}

		/// <summary>
		/// Gets or sets the show basic and array type only.
		/// </summary>
		[DefaultValue(false)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("If set only shows the basic types and excludes the complex objects.")]
		[Category("AF")]
		public bool ShowBasicAndArrayTypesOnly
		{
			get { return mbShowBasicAndArrayTypesOnly; }
			set { mbShowBasicAndArrayTypesOnly = value; }
		}

		/// <summary>
		/// Gets or sets the show basic type only.
		/// </summary>
		[DefaultValue(false)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("If set only shows the basic types and excludes the complex objects.")]
		[Category("AF")]
		public bool ShowBasicTypesOnly
		{
			get { return mbShowBasicTypesOnly; }
			set { mbShowBasicTypesOnly = value; }
		}

		/// <summary>
		/// When true, RebuildTypesDropDown lists only the database's enumeration sets and skips
		/// basic, array and object types.
		/// </summary>
		internal bool ShowEnumerationSetsOnly
		{
			get { return mbShowEnumerationSetsOnly; }
			set { mbShowEnumerationSetsOnly = value; }
		}

		/// <summary>
		/// Gets or sets the uom classes.
		/// </summary>
		/// <value>The uom classes.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public UOMClasses UOMClasses
		{
			get { return mUOMClasses; }
			set 
			{ 
				// UOMClasses and UOMClass are mutually exclusive. Assigning a non-null value to
				// one clears the other, while assigning null leaves the other untouched. Clearing
				// the other with null does not recurse, because each setter only acts on non-null
				// values.
				mUOMClasses = value;
				if (value != null)
				{
					this.UOMClass = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the uom class.
		/// </summary>
		/// <value>The uom class.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public UOMClass UOMClass
		{
			get { return mUOMClass; }
			set 
			{ 
				mUOMClass = value;
				if (value != null)
				{
					this.UOMClasses = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the AF database.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFDatabase AFDatabase 
		{ 
			get {return mDatabase;}
			set {mDatabase = value;}
		}

		/// <summary>
		/// Gets or sets the AF enumeration set.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFEnumerationSet AFEnumerationSet 
		{ 
			get {return mEnumSet;}
			set {mEnumSet = value;}
		}

		/// <summary>
		/// Gets or sets the AF enumeration excluded value.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFEnumerationValue AFEnumerationValueExcluded 
		{ 
			get {return mEnumExclude;}
			set {mEnumExclude = value;}
		}

		/// <summary>
		/// Resets the menu to minimum.
		/// </summary>
		public void ResetMenuToMinimum()
		{
			// The stopwatch is started but never read.
			Stopwatch stopWatch = new Stopwatch();
			stopWatch.Start();

			// Removes padding, images and alignment offsets from top-level items and their direct
			// dropdown children to make the menu compact. Deeper submenu levels are left as they
			// are. Layout stays suspended on the strip and on each child dropdown while the items
			// change.
			Padding p = new Padding(0,0,0,0);
			ContextMenuStrip context = null;

			try
			{
				this.SuspendLayout();
				foreach (ToolStripItem stripItem in Items)
				{
					ToolStripMenuItem toolItem = stripItem as ToolStripMenuItem;
					if (toolItem == null)
						continue;

					try
					{
						context = toolItem.DropDown as ContextMenuStrip;
						if (context != null)
							context.SuspendLayout();

						toolItem.Padding = p;
						toolItem.TextAlign = System.Drawing.ContentAlignment.TopLeft;
						toolItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
						toolItem.TextImageRelation = TextImageRelation.TextBeforeImage;

						foreach (ToolStripMenuItem childItem in toolItem.DropDownItems)
						{
							childItem.Padding = p;
							childItem.TextAlign = System.Drawing.ContentAlignment.TopLeft;
							childItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
							childItem.TextImageRelation = TextImageRelation.TextBeforeImage;
						}
					}
					finally
					{
						if (context != null)
							context.ResumeLayout(false);
					}
				}
			}
			finally
			{
				this.ResumeLayout(false);
			}
		}
		#endregion Public

		#region Protected

		/// <summary>
		/// Rebuilds the uoms drop down.
		/// </summary>
		/// <param name="bForceImmediately">if set to <c>true</c> [force immediately].</param>
		public void RebuildUOMsDropDown(bool bForceImmediately)
		{
			// With no container nothing happens. Otherwise the menu is rebuilt now, or the rebuild
			// is deferred by setting the pending flag.
			if (ContextMenuContainer == null)
				return;

			if (bForceImmediately)
			{
				RebuildUOMsDropDown();
			}
			else
			{
				RebuildUOMsDropDownContents = true;
			}
		}

		internal bool RebuildUOMsDropDownContents
		{
			get
			{
				return mbRebuildUOMsDropDownContents;                
			}
			set
			{
				// Setting true schedules post-processing. Setting false, as
				// ExecutePostProcessEvent does before it rebuilds, only clears the flag.
				mbRebuildUOMsDropDownContents = value;
				if (value == true)
				{
					SetPostProcessEvent();
				}
			}
		}

		protected string AddAmpersand(string name, ref HybridDictionary alreadyUsedLetters)
		{
			// The dictionary is created when null and passed by ref, so the caller keeps the
			// letters that were claimed. Keys are lower-case characters.
			if (alreadyUsedLetters == null)
				alreadyUsedLetters = new HybridDictionary();

			// clear out any ampersands
			if (string.IsNullOrEmpty(name))
				return String.Empty;

			// Existing ampersands are stripped first, so the only accelerator left is the one
			// added below.
			name = name.Replace("&", String.Empty);


			string rval = name;
			int nIndex = -1;
			string s1 = String.Empty;
			// Picks the first character whose lower-case form is neither whitespace nor already
			// used, records it, and puts "&" before it. For example, "Basic Types" with 'b'
			// already used: 'B' is copied, 'a' is free, so the result is "B&asic Types" and 'a' is
			// recorded.
			for (int i = 0; i < name.Length; i++)
			{
				char c1 = char.ToLowerInvariant(name[i]);
				if (alreadyUsedLetters.Contains(c1) || Char.IsWhiteSpace(c1))
				{
					s1 = s1 + name[i].ToString();
				}
				else
				{
					alreadyUsedLetters[c1] = null;
					s1 += "&";
					nIndex = i;
					break;
				}
			}

			// If every character is taken or is whitespace, nIndex stays -1 and the name is
			// returned without any ampersand.
			if (nIndex >= 0)
				rval = s1 + name.Substring(nIndex);

			return rval;

		}
		protected void AddAcceleratorsCharacters(ToolStripItemCollection items, ref HybridDictionary alreadyUsedLetters)
		{
			if (alreadyUsedLetters == null)
				alreadyUsedLetters = new HybridDictionary();

			// Lists with more than 100 items get no accelerators.
			if (items == null || items.Count > 100)
				return;

			for (int i = 0; i < items.Count; ++i)
			{
				ToolStripMenuItem item = items[i] as ToolStripMenuItem;

				if (item != null)
				{
					// Reads an accelerator that is already present. "&None" yields 'N', which is
					// recorded as used. A missing "&", or a trailing one such as "Abc&", yields
					// '\0', and AddAmpersand then assigns a letter. Items are processed in order,
					// so earlier items claim letters first.
					int ampIndex = item.Text.IndexOf("&");
					if (ampIndex >= 0)
					{
						ampIndex++;
					}
					char accel = (ampIndex >= 0 && ampIndex < item.Text.Length) ? item.Text[ampIndex] : '\0';
					if (accel == '\0')
					{
						item.Text = AddAmpersand(item.Text, ref alreadyUsedLetters);
					}
					else
					{
						alreadyUsedLetters[accel] = null;
					}


					// Each submenu starts a fresh dictionary, so letters only have to be unique
					// within one menu level.
					HybridDictionary lettersDropDown = null;
					if (item.DropDownItems != null
						&& item.DropDownItems.Count > 0)
					{
						AddAcceleratorsCharacters(item.DropDownItems, ref lettersDropDown);
					}
				}
			}
		}

		/// <summary>
		/// Unlike AddAcceleratorsCharacters, this rewrites every menu item through AddAmpersand,
		/// which replaces any existing accelerator, and it has no 100-item limit.
		/// </summary>
		protected void FindAccelerators(ToolStripItemCollection items, ref HybridDictionary alreadyUsedLetters)
		{
			if (alreadyUsedLetters == null)
				alreadyUsedLetters = new HybridDictionary();

			if (items == null)
				return;

			for (int i = 0; i < items.Count; ++i)
			{
				ToolStripMenuItem item = items[i] as ToolStripMenuItem;

				if (item != null)
				{
					item.Text = AddAmpersand(item.Text, ref alreadyUsedLetters);


					HybridDictionary lettersDropDown = null;

					// now for child items
					if (item.DropDownItems != null
						&& item.DropDownItems.Count > 0)
					{
						FindAccelerators(item.DropDownItems, ref lettersDropDown);
					}
				}
			}
		}

		protected HybridDictionary FindAccelerators()
		{
			HybridDictionary returnValues = new HybridDictionary();

			// Returns the letters used at the top level only, because nested levels use their own
			// dictionaries.
			FindAccelerators(this.Items, ref returnValues);
			return returnValues;
		}

		internal void AddAcceleratorsCharacters()
		{
			HybridDictionary letters = null;

			AddAcceleratorsCharacters(this.Items, ref letters);
		}

		/// <summary>
		/// Rebuilds the uoms drop down.
		/// </summary>
		protected void RebuildUOMsDropDown()
		{
			if (ContextMenuContainer == null)
				return;

			// Times the rebuild with debug output turned off.
			AFPerformance.MyPerformance perf = new AFPerformance.MyPerformance();
			perf.DisplayDebugText = false;
			perf.MarkStart("RebuildUOMsDropDown");

			// Items are cleared before the sources are checked. If neither UOMClasses nor UOMClass
			// is set, the menu ends up empty and no MenuItemsAdded event is raised.
			Items.Clear();
			if (UOMClasses != null)
			{
				try
				{
					this.SuspendLayout();
					ClearContextMenus();

					// In the many-classes form, a "none" entry comes first and is followed by one
					// submenu per valid class.
					ToolStripMenuItem tMenu = new ToolStripMenuItem(Properties.Resources.LABEL_NoneEntry);
					tMenu.DisplayStyle = ToolStripItemDisplayStyle.Text;
					Items.Add(tMenu);

					// Paged collections are not sorted in place.
					if (!AFHelper.PagedCollection(UOMClasses))
						UOMClasses.Sort();

					ArrayList tempUOMs = new ArrayList();
					foreach (UOMClass uomClass in UOMClasses)
					{
						if (AFValid(uomClass))
						{
							tMenu = new ToolStripMenuItem(uomClass.Name);
							tMenu.Tag = uomClass;
							tMenu.DisplayStyle = ToolStripItemDisplayStyle.Text;

							ContextMenuStrip context = new ContextMenuStrip();
							try
							{
								context.SuspendLayout();
								UOMs colUOMs = uomClass.UOMs;

								if (!AFHelper.PagedCollection(colUOMs))
									colUOMs.Sort();

								for (int i = 0; i < colUOMs.Count; i++)
								{
									UOM uom = colUOMs[i];
									if (AFValid(uom))
									{
										// The entry text comes from AFHelper.NameWithAbbr, and the
										// UOM itself goes in the Tag for selection and matching.
										ToolStripMenuItem menuUOM = new ToolStripMenuItem(AFHelper.NameWithAbbr(uom));
										menuUOM.DisplayStyle = ToolStripItemDisplayStyle.Text;
										menuUOM.Tag = uom;
										menuUOM.ShowShortcutKeys = false;
										menuUOM.Visible = true;
										tempUOMs.Add(uom);
										context.Items.Add(menuUOM);
									}
								}
							}
							finally
							{
								context.ResumeLayout(false);
							}
							
							context.ShowCheckMargin = false;
							context.ShowImageMargin = false;

							tMenu.DropDown = context;
							tMenu.Visible = true;
							Items.Add(tMenu);
						}
					}
					// Reports every UOM listed across all classes, then re-arms the container's
					// events. Any exception jumps to the catch and leaves a partly built menu.
					OnMenuItemsAdded(new MenuItemsAddedArgs(tempUOMs));
					ContextMenuContainer.EventArming(this, true, false);

				}
				catch(Exception)
				{
					// Problem loading values    
				}
				finally
				{
					// Passing true makes the strip lay out at once, now that all items are in
					// place.
					this.ResumeLayout(true);
				}
			}
			else if (UOMClass != null)
			{
				try
				{
					this.SuspendLayout();
					ClearContextMenus();

					ToolStripMenuItem tMenu;

					ArrayList tempUOMs = new ArrayList();
					UOMClass uomClass = UOMClass;
					// An invalid class throws into the catch below. Since Items was already
					// cleared, the menu stays empty.
					if (!AFValid(uomClass))
						throw new Exception(Properties.Resources.ERR_InvalidReferenceUOM);

					tMenu = new ToolStripMenuItem(uomClass.Name);
					tMenu.Tag = uomClass;
					tMenu.DisplayStyle = ToolStripItemDisplayStyle.Text;

					ContextMenuStrip context = new ContextMenuStrip();
					try
					{
						context.SuspendLayout();
						UOMs colUOMs = uomClass.UOMs;

						if (!AFHelper.PagedCollection(colUOMs))
							colUOMs.Sort();

						for (int i = 0; i < colUOMs.Count; i++)
						{
							UOM uom = colUOMs[i];
							if (AFValid(uom))
							{
								// Builds "name (abbreviation)" only when the abbreviation is
								// non-empty and differs from the name. For example, "meter" with
								// "m" gives "meter (m)", while a UOM whose abbreviation equals its
								// name keeps just the name.
								string s1 = uom.Name;
								if (!String.IsNullOrEmpty(uom.Abbreviation) && !s1.Equals(uom.Abbreviation, StringComparison.CurrentCulture))
								{
									s1 = s1 + " (" + uom.Abbreviation + ")";
								}

								ToolStripMenuItem menuUOM = new ToolStripMenuItem(s1);
								menuUOM.DisplayStyle = ToolStripItemDisplayStyle.Text;
								menuUOM.Tag = uom;
								menuUOM.ShowShortcutKeys = false;
								menuUOM.Visible = true;
								tempUOMs.Add(uom);
								context.Items.Add(menuUOM);
							}
						}
					}
					finally
					{
						context.ResumeLayout(false);
					}

					context.ShowCheckMargin = false;
					context.ShowImageMargin = false;

					tMenu.DropDown = context;
					tMenu.Visible = true;
					Items.Add(tMenu);
					OnMenuItemsAdded(new MenuItemsAddedArgs(tempUOMs));
					ContextMenuContainer.EventArming(this, true, false);
				}
				catch(Exception)
				{
					// Problem loading values    
				}
				finally
				{
					this.ResumeLayout(true);
				}
			}

			perf.MarkEnd();
		}
		#endregion Protected


		#region Public

		/// <summary>
		/// Rebuilds the types drop down.
		/// </summary>
		public void RebuildTypesDropDown(bool bForceImmediately)
		{
			// With no container nothing happens. Otherwise the menu is rebuilt now, or the rebuild
			// is deferred until the next visible paint.
			if (ContextMenuContainer == null)
				return;

			if (bForceImmediately)
			{
				RebuildTypesDropDown();
			}
			else
			{
				RebuildTypesDropDownContents = true;
			}
		}
		internal bool RebuildTypesDropDownContents
		{
			get
			{
				return mbRebuildTypesDropDownContents;
			}
			set
			{
				// Setting true schedules post-processing. Setting false only clears the flag.
				mbRebuildTypesDropDownContents = value;
				if (value == true)
				{
					SetPostProcessEvent();
				}
			}
		}
		#endregion Public

		#region Protected

		/// <summary>
		/// Rebuilds the types drop down.
		/// </summary>
		protected void RebuildTypesDropDown()
		{
			if (ContextMenuContainer == null)
				return;

			// Container events are disarmed before the items are replaced and re-armed at the end.
			ClearContextMenus();
			Items.Clear();

			// Order of the submenus: basic types; then array types unless ShowBasicTypesOnly; then
			// enumeration sets unless either restriction is set; then object types. Object types
			// form a submenu when unrestricted and flat object or null entries when restricted.
			if (ShowEnumerationSetsOnly)
			{
				if (AFValid(AFDatabase))
				{
					AddEnumerationTypes(AFDatabase);
				}
			}
			else
			{
				AddBasicTypes();
				if (!ShowBasicTypesOnly)
				{
					AddArrayTypes();

					if (!ShowBasicAndArrayTypesOnly)
					{
						if (AFValid(AFDatabase))
						{
							AddEnumerationTypes(AFDatabase);
						}
					}
				}

				AddObjectTypes(ShowBasicAndArrayTypesOnly || ShowBasicTypesOnly);
			}

			AddAcceleratorsCharacters();

			ContextMenuContainer.EventArming(this, true, false);
		}
		#endregion Protected
		#region Public

		/// <summary>
		/// Rebuilds the non complex types drop down.
		/// </summary>
		/// <param name="bIncludeNull">if set to <c>true</c> [b include null].</param>
		public void RebuildNonComplexTypesDropDown(bool bIncludeNull)
		{
			// Unlike RebuildTypesDropDown, this neither clears Items nor adds accelerators. It
			// appends the basic and array submenus, then the null entry if bIncludeNull is set.
			if (ContextMenuContainer == null)
				return;

			ClearContextMenus();

			AddBasicTypes();
			AddArrayTypes();

			if (bIncludeNull)
			{
				AddNullChoice();
			}

			ContextMenuContainer.EventArming(this, true, false);
		}

		/// <summary>
		/// Rebuilds the enums drop down.
		/// </summary>
		/// <param name="bForceImmediately">if set to <c>true</c> [force immediately].</param>
		public void RebuildEnumsDropDown(bool bForceImmediately)
		{
			// With no container nothing happens. Otherwise the menu is rebuilt now, or the rebuild
			// is deferred until the next visible paint.
			if (ContextMenuContainer == null)
				return;

			if (bForceImmediately)
			{
				RebuildEnumsDropDown();
			}
			else
			{
				RebuildEnumsDropDownContents = true;
			}
		}

		internal bool RebuildEnumsDropDownContents
		{
			get
			{
				return mbRebuildEnumsDropDownContents;
			}
			set
			{
				// Setting true schedules post-processing. Setting false only clears the flag.
				mbRebuildEnumsDropDownContents = value;
				if (value == true)
				{
					SetPostProcessEvent();
				}
			}
		}
		#endregion

		#region Protected
		/// <summary>
		/// Rebuilds the enums drop down.
		/// </summary>
		protected void RebuildEnumsDropDown()
		{
			if (ContextMenuContainer == null)
				return;

			ClearContextMenus();

			// Layout: an optional "none" entry, the enumeration value tree, a separator, and a
			// "Sort by" submenu. The check marks in that submenu reflect the shared AFOperations
			// sort setting.
			if (IncludeNull)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(Properties.Resources.LABEL_NoneEntry);
				item.DisplayStyle = ToolStripItemDisplayStyle.Text;
				Items.Add(item);

			}
			AddEnumValues();

			var sortByMenuItem = new ToolStripMenuItem(Properties.Resources.MENU_ENUM_SortBy) { DisplayStyle = ToolStripItemDisplayStyle.Text };
			var sortByNameItem = new ToolStripMenuItem(Properties.Resources.MENU_ENUM_SortByName) { DisplayStyle = ToolStripItemDisplayStyle.Text, Checked = !AFOperations.SortEnumerationValuesByValue };
			var sortByValueItem = new ToolStripMenuItem(Properties.Resources.MENU_ENUM_SortByValue) { DisplayStyle = ToolStripItemDisplayStyle.Text, Checked = AFOperations.SortEnumerationValuesByValue };
			sortByNameItem.Click += enumSortByName_Click;
			sortByValueItem.Click += enumSortByValue_Click;
			sortByMenuItem.DropDownItems.Add(sortByNameItem);
			sortByMenuItem.DropDownItems.Add(sortByValueItem);
			// In Windows Forms, the text "-" makes the strip create a separator rather than a menu
			// item.
			Items.Add("-");
			Items.Add(sortByMenuItem);

			AddAcceleratorsCharacters();

			ContextMenuContainer.EventArming(this, true, false);
		}

		private void enumSortByValue_Click(object sender, EventArgs e)
		{
			// The sort choice is stored in AFOperations, so it is shared beyond this strip, and
			// the list is rebuilt at once in the new order.
			AFOperations.SortEnumerationValuesByValue = true;
			RebuildEnumsDropDown();
		}

		private void enumSortByName_Click(object sender, EventArgs e)
		{
			// Switches back to sorting by name and rebuilds at once.
			AFOperations.SortEnumerationValuesByValue = false;
			RebuildEnumsDropDown();
		}

		#endregion Protected

		#region Public
		/// <summary>
		/// Rebuilds the properties drop down.
		/// </summary>
		/// <param name="bForceImmediately">if set to <c>true</c> [force immediately].</param>
		public void RebuildPropertiesDropDown(bool bForceImmediately)
		{
			// With no container nothing happens. Otherwise the menu is rebuilt now, or the rebuild
			// is deferred.
			if (ContextMenuContainer == null)
				return;

			if (bForceImmediately)
			{
				RebuildPropertiesDropDown();
			}
			else
			{
				RebuildPropertiesDropDownContents = true;
			}
		}
		internal bool RebuildPropertiesDropDownContents
		{
			get
			{
				return mbRebuildPropertiesDropDownContents;                
			}
			set
			{
				// Setting true schedules post-processing, which ExecutePostProcessEvent handles
				// for the enum, type and UOM flags.
				mbRebuildPropertiesDropDownContents = value;
				if (value == true)
				{
					SetPostProcessEvent();
				}
			}
		}
		#endregion Public

		#region Protected

		/// <summary>
		/// Rebuilds the properties drop down.
		/// </summary>
		protected void RebuildPropertiesDropDown()
		{
			if (ContextMenuContainer == null)
				return;

			// Builds no items itself. It disarms the container's events, assigns accelerators to
			// whatever items are present, and re-arms the events.
			ClearContextMenus();

			AddAcceleratorsCharacters();

			ContextMenuContainer.EventArming(this, true, false);


		}

		/// <summary>
		/// Executes the post process event.
		/// </summary>
		protected virtual void ExecutePostProcessEvent()
		{
			// Each flag is cleared before its own rebuild, so a rebuild that sets a flag again
			// stays pending for a later pass. If an earlier rebuild throws, the later flags are
			// never reached and remain set. The order is enums, then types, then UOMs.
			try
			{
				if (RebuildEnumsDropDownContents)
				{
					RebuildEnumsDropDownContents = false;
					RebuildEnumsDropDown();
				}

				if (RebuildTypesDropDownContents)
				{
					RebuildTypesDropDownContents = false;
					RebuildTypesDropDown();
				}

				if (RebuildUOMsDropDownContents)
				{
					RebuildUOMsDropDownContents = false;
					RebuildUOMsDropDown();
				}
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Invalidates all.
		/// </summary>
		protected virtual void InvalidateAll()
		{
			try
			{
				// Off the UI thread, Invoke runs this same method synchronously on the UI thread.
				// On the UI thread, Invalidate leads to OnPaint, which handles pending rebuilds.
				// Exceptions are swallowed.
				if (this.InvokeRequired)
				{
					InvalidateAllDelegate aDelegate = new InvalidateAllDelegate(InvalidateAll);
					this.Invoke(aDelegate);
				}
				else
				{
					this.Invalidate();
				}
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Gets or sets the post process event.
		/// </summary>
		protected bool PostProcessEventSet
		{
			get { return mbPostProcessEventSet;}
			set { mbPostProcessEventSet = value;}
		}
		protected virtual void SetPostProcessEvent()
		{
			// From another thread, this only restarts the shared timer, whose Elapsed handler
			// invalidates later. On the UI thread, it invalidates directly, but only when the
			// handle exists, the strip is visible and no post-processing is under way.
			if (InvokeRequired)
			{
				AFOperations.AFControlEventManager.RestartTimer();
			}

			// Once pending, further requests add nothing until HandlePostProcessEvent clears the
			// flag.
			if (!PostProcessEventSet)
			{
				PostProcessEventSet = true;

				if (IsHandleCreated && Visible && !AlreadyPostProcessing && !InvokeRequired)
				{
					InvalidateAll();
				}
			}
		}

		/// <summary>
		/// Gets or sets the already post processing.
		/// </summary>
		/// <value>The already post processing.</value>
		protected bool AlreadyPostProcessing
		{
			get { return mAlreadyPostProcessing;}
			set { mAlreadyPostProcessing = value;}
		}

		/// <summary>
		/// Handles the post process event.
		/// </summary>
		protected virtual void HandlePostProcessEvent()
		{
			// Guards against re-entry, since rebuilding can trigger another paint.
			if (AlreadyPostProcessing)
				return;

			try
			{
				AlreadyPostProcessing = true;

				// Don't do anything if not visible yet
				if (PostProcessEventSet && this.IsHandleCreated && Visible)
				{
					PostProcessEventSet = false;

					ExecutePostProcessEvent();

					// Runs at most two passes. A request raised during the first pass is handled
					// at once, and anything raised after that waits for the next paint.
					if (PostProcessEventSet)
					{
						PostProcessEventSet = false;

						ExecutePostProcessEvent();
					}
				}
				return;
			}
			catch (Exception)
			{
			}
			finally
			{
				AlreadyPostProcessing = false;
			}
		}




		#endregion Protected

		private System.Windows.Forms.Timer timerHoverDelay;
		private System.Windows.Forms.Timer timerHoverScroll;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// mStartHoverTime is true while the pointer rests on a scroll arrow. mHoverIsUp holds the
		/// direction, and mHoverDelay is the wait in milliseconds.
		/// </summary>
		private bool mStartHoverTime = false;
		private bool mHoverIsUp = false;
		private int mHoverDelay = 200;

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			// A positive delta, from the wheel rotated away from the user, scrolls up. Each wheel
			// event scrolls one step, whatever its size.
			bool isUp = e.Delta > 0;
			HideAnyChildDropDowns();
			ScrollList(isUp);
		}

		private void CheckInitiallySelectedItemVisibility(ToolStripItem initiallySelectedItem)
		{
			try
			{
				// Scrolls until the item is visible, with the direction and a step limit taken
				// from its index relative to the top item. Only items in this strip's own Items
				// list are found; for submenu items the index is -1 and nothing scrolls.
				if (IsItemVisible(initiallySelectedItem))
					return;

				ToolStripItem topItem = GetTopItem();

				if (topItem != null)
				{
					int selectedIndex = Items.IndexOf(initiallySelectedItem);
					if (selectedIndex < 0)
						return;

					int topIndex = Items.IndexOf(topItem);
					if (topIndex < 0)
						return;

					int scrollCount = -1;
					bool scrollUp = true;

					if (selectedIndex > topIndex)
					{
						// The downward limit is at least Items.Count. For example, with top index
						// 2, selected index 10 and 30 items, it is max(30, 9) = 30 steps. Upward,
						// with top 10 and selected 2, it is 8 + 1 = 9 steps.
						scrollCount = Math.Max(Items.Count, selectedIndex - topIndex + 1);
						scrollUp = false;
					}
					else
					{
						scrollCount = Math.Max(0, (topIndex - selectedIndex)) + 1;
						scrollUp = true;
					}

					for (int i = 0; i < scrollCount; ++i)
					{
						// Once the item is visible, the list scrolls one more step in the same
						// direction and then stops.
						if (IsItemVisible(initiallySelectedItem))
						{
							ScrollList(scrollUp);
							break;
						}

						ScrollList(scrollUp);
					}



				}

			}
			catch (Exception)
			{
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// Hiding resets interaction, so the next showing starts with mouse following withheld
			// again. Showing hooks the arrow controls once they exist.
			if (Visible == false)
			{
				mMouseClicked = false;
			}
			else
				AddArrowEvents();
		}

		private Point GetCenter(Control control)
		{
			// Midpoint of the control's bounds in its parent's coordinates, or (0, 0) for null.
			// For example, Left 10, Right 30, Top 0, Bottom 20 gives (20, 10).
			if (control == null)
				return new Point(0, 0);

			return new Point((control.Left + control.Right) / 2, (control.Top + control.Bottom) / 2);
		}

		protected override void OnMouseDown(MouseEventArgs mea)
		{
			base.OnMouseDown(mea);
			// Any click counts as user interaction for OnMouseMove.
			mMouseClicked = true;
		}
		/// <summary>
		/// When set, mouse moves are ignored, so the item chosen by SelectMenuItem stays selected.
		/// This lasts until a click, a key press or a hover scroll.
		/// </summary>
		private bool mWithholdMouseFollowing = false;
		internal bool WithholdMouseFollowing
		{
			get { return mWithholdMouseFollowing; }
			set { mWithholdMouseFollowing = value; }
		}
		protected override void OnMouseMove(MouseEventArgs mea)
		{
			// When the initial selection came from a string, the first mouse move already counts
			// as interaction.
			if (mMouseClicked == false && mStringObjectInitallySelected)
				mMouseClicked = true;

			if (!WithholdMouseFollowing || mMouseClicked == true)
				base.OnMouseMove(mea);
		}

		Control mUpArrow = null;
		Control mDownArrow = null;

		void AddArrowEvents()
		{
			// Treats Controls[0] as the up arrow and Controls[1] as the down arrow. Each is hooked
			// once, because the fields are set only while null. With fewer than two controls,
			// nothing happens and a later call retries.
			if (Controls == null || Controls.Count < 2)
				return;

			if (mUpArrow == null)
			{
				mUpArrow = Controls[0];
				mUpArrow.MouseHover += new EventHandler(arrow_MouseHover);
				mUpArrow.MouseLeave += new EventHandler(arrow_MouseLeave);
			}
			if (mDownArrow == null)
			{
				mDownArrow = Controls[1];
				mDownArrow.MouseHover += new EventHandler(arrow_MouseHover);
				mDownArrow.MouseLeave += new EventHandler(arrow_MouseLeave);
			}
		}

		void arrow_MouseLeave(object sender, EventArgs e)
		{
			// Stopping both timers and clearing the flag stops scrolling at once and keeps a
			// pending delay tick from starting it.
			timerHoverDelay.Stop();
			timerHoverScroll.Stop();

			mStartHoverTime = false;
		}

		private bool IsUpArrow(Control control)
		{
			// Only the up arrow gives true. The down arrow, any other control and null all give
			// false, which means scrolling down.
			if (control == null)
				return false;

			bool isDown = object.Equals(control, mDownArrow);
			bool isUp = object.Equals(control, mUpArrow);

			if (!isDown && !isUp)
				return false;

			return isUp;
		}

		void arrow_MouseHover(object sender, EventArgs e)
		{
			// Records the direction and restarts the delay. timerHoverDelay_Tick then starts
			// repeated scrolling.
			Control control = sender as Control;
			mHoverIsUp = IsUpArrow(control);

			mStartHoverTime = true;
			timerHoverDelay.Stop();
			timerHoverDelay.Start();
		}

		private bool IsLastItemFullyVisible()
		{
			if (Items.Count < 0)
				return false;

			// Without a visible down arrow, the whole list fits.
			if (mDownArrow == null || !mDownArrow.Visible)
				return true;

			bool bVisible = false;
			try
			{
				// Probes x 0 at half an arrow height above the down arrow's top. For example, Top
				// 300 and Height 16 probe y 292. No item there means the list has run out; an item
				// there, or an exception, gives false.
				if (this.GetItemAt(new Point(0, mDownArrow.Top - mDownArrow.Height/2)) == null)
					return true;
			}
			catch (Exception)
			{
			}

			return bVisible;
		}

		private void ScrollList(bool up)
		{
			try
			{
				// Downward scrolling stops once the last item is fully visible. Upward scrolling
				// is always attempted.
				if (!up && IsLastItemFullyVisible())
					return;

				// first try to scroll the list
				HideAnyChildDropDowns();

				Type thisType = GetType();
				Type[] types = new Type[] { typeof(bool) };

				// Looks up an instance or static method named ScrollInternal that takes one bool,
				// including non-public members of the runtime type. If none is found, nothing
				// happens. Exceptions are swallowed.
				System.Reflection.MethodInfo info = thisType.GetMethod("ScrollInternal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance |
					System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public, null, types, null);

				if (info != null)
					info.Invoke(this, new object[] { up });
			}
			catch
			{

			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			// Any key press counts as user interaction for OnMouseMove.
			mMouseClicked = true;
		}

		protected override void OnPaint(PaintEventArgs pea)
		{
			// Pending rebuilds run before the base paint, so this frame already draws the rebuilt
			// items.
			HandlePostProcessEvent();

			base.OnPaint(pea);
		}

		/// <summary>
		/// Adds the null choice.
		/// </summary>
		protected void AddNullChoice()
		{
			// MenuItemsAdded is raised before the item is inserted into Items.
			AFType afType = new AFType((object)null);
			if (afType != null)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(afType.ToString());
				item.DisplayStyle = ToolStripItemDisplayStyle.Text;
				item.Tag = afType;
				ArrayList arTypes = new ArrayList();
				arTypes.Add(afType);

				OnMenuItemsAdded(new MenuItemsAddedArgs(arTypes));

				Items.Add(item);
			}
		}

		/// <summary>
		/// Adds the types.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="types">The types.</param>
		protected void AddTypes(ToolStripMenuItem item, ArrayList types)
		{
			// A null list adds nothing at all. Otherwise, item gets a submenu of the AFType
			// entries, labelled with AFType.GetMenuItemString. It is added to this strip and
			// disabled when the submenu ended up empty.
			if (types != null)
			{
				ContextMenuStrip context = new ContextMenuStrip();
				ToolStripMenuItem[] newItems = new ToolStripMenuItem[types.Count];

				try
				{
					context.SuspendLayout();
					for (int i = 0; i < types.Count; i++)
					{
						AFType afType = types[i] as AFType;
						if (afType != null)
						{
							ToolStripMenuItem tm = new ToolStripMenuItem(AFType.GetMenuItemString(afType));
							tm.DisplayStyle = ToolStripItemDisplayStyle.Text;
							tm.Tag = afType;
							newItems[i] = tm;
						}
					}

					// add as range because it's faster
					context.Items.AddRange(newItems);
				}
				finally
				{
					context.ResumeLayout(false);
				}

				// Reports the whole types list as passed in.
				OnMenuItemsAdded(new MenuItemsAddedArgs(types));

				context.ShowCheckMargin = false;
				context.ShowImageMargin = false;
				item.DropDown = context;
				item.Enabled = item.HasDropDownItems;
				Items.Add(item);
			}
		}

		/// <summary>
		/// Adds the basic types.
		/// </summary>
		protected void AddBasicTypes()
		{
			ToolStripMenuItem item = new ToolStripMenuItem(Properties.Resources.MENU_BasicTypes);
			item.DisplayStyle = ToolStripItemDisplayStyle.Text;

			// Computed on first use and cached in a static field, so all strips share one list of
			// basic types.
			if (mBasicTypes == null)
				mBasicTypes = AFType.BasicTypes(false);

			if (mBasicTypes != null)
				AddTypes(item, mBasicTypes);

		}
		/// <summary>
		/// Static, so these are filled once by the first strip that needs them and reused by every
		/// later instance.
		/// </summary>
		static protected ArrayList mBasicTypes = null;
		static protected ArrayList mBasicArrayTypes = null;

		/// <summary>
		/// Adds the array types.
		/// </summary>
		protected void AddArrayTypes()
		{
			ToolStripMenuItem item = new ToolStripMenuItem(Properties.Resources.MENU_ArrayTypes);
			item.DisplayStyle = ToolStripItemDisplayStyle.Text;

			// Cached in a static field like the basic types.
			if (mBasicArrayTypes == null)
				mBasicArrayTypes = AFType.ArrayTypes();

			if (mBasicArrayTypes != null)
				AddTypes(item, mBasicArrayTypes);

		}

		/// <summary>
		/// Adds the enumeration types.
		/// </summary>
		/// <param name="database">The database.</param>
		protected void AddEnumerationTypes(AFDatabase database)
		{
			if (!AFValid(database))
				return;

			ToolStripMenuItem item = new ToolStripMenuItem(Properties.Resources.MENU_EnumerationSets);
			item.DisplayStyle = ToolStripItemDisplayStyle.Text;

			// Queried from the database on every call; unlike basic and array types, this list is
			// not cached.
			ArrayList types = AFType.EnumerationSets(database);

			if (types != null)
				AddTypes(item, types);

		}

		/// <summary>
		/// Adds the type.
		/// </summary>
		/// <param name="afType">Type of the af.</param>
		protected void AddType(AFType afType)
		{
			if (afType == null)
				return;

			ToolStripMenuItem item = new ToolStripMenuItem(afType.ToString());
			item.DisplayStyle = ToolStripItemDisplayStyle.Text;
			item.Tag = afType;
			ArrayList arTypes = new ArrayList();
			arTypes.Add(afType);

			OnMenuItemsAdded(new MenuItemsAddedArgs(arTypes));

			Items.Add(item);
		}


		/// <summary>
		/// Adds the object types.
		/// </summary>
		/// <param name="bSimpleObjectOnly">if set to <c>true</c> [b simple object only].</param>
		protected void AddObjectTypes(bool bSimpleObjectOnly)
		{
			// Unrestricted: an "Objects" submenu built from AFType.ObjectTypes with the include
			// flags. Restricted: flat entries for object and null, added only when IncludeObject
			// or IncludeNull is set.
			if (!bSimpleObjectOnly)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(Properties.Resources.MENU_Objects);
				item.DisplayStyle = ToolStripItemDisplayStyle.Text;

				ArrayList types = AFType.ObjectTypes(IncludeNull, IncludeObject, UseAnythingForObject);

				if (types != null)
					AddTypes(item, types);
			}
			else
			{
				if (IncludeObject)
				{
					AFType afTypeObject = new AFType((object)typeof(object));
					if (afTypeObject != null)
					{
						// The object entry uses the "anything" label only when
						// UseAnythingForObject is set and UseNullAsTheAnything is not. With both
						// defaults true, the null entry carries that label and the object entry
						// does not.
						afTypeObject.UseAnythingForObject = UseAnythingForObject && !UseNullAsTheAnything;
						AddType(afTypeObject);
					}
				}

				if (IncludeNull)
				{
					AFType afTypeNull = new AFType((object)null);
					if (afTypeNull != null)
					{
						afTypeNull.UseAnythingForObject = this.UseNullAsTheAnything;
						AddType(afTypeNull);
					}
				}

			}

		}

		private IEnumerable<AFEnumerationValue> SortedEnumerationValues
		{
			get
			{
				// Sorts the whole set on each access, by value or by string, following the shared
				// AFOperations setting.
				return AFOperations.SortEnumerationValuesByValue ? AFEnumerationSet.OrderBy(v => v, new AFHelper.EnumerationValueValueComparer()) : AFEnumerationSet.OrderBy(v => v, new AFHelper.EnumerationValueStringComparer());
			}
		}

		/// <summary>
		/// Adds the enum values.
		/// </summary>
		protected void AddEnumValues()
		{
			ArrayList returnValues = new ArrayList();
			List<ToolStripMenuItem> allItems = new List<ToolStripMenuItem>();

			// Drops invalid values and the excluded value. Top-level items are made only for
			// values without a parent; their children come from AddEnumChildren.
			var enumSorted = SortedEnumerationValues.Where(v => AFValid(v) && v != AFEnumerationValueExcluded).ToList();

			foreach (AFEnumerationValue enumValue in enumSorted)
			{
				if (enumValue.Parent == null)
				{
					ToolStripMenuItem item = new ToolStripMenuItem(enumValue.Name);
					item.DisplayStyle = ToolStripItemDisplayStyle.Text;
					item.Tag = enumValue;
					returnValues.Add(enumValue);

					// Parents come before their descendants in the reported list, depth-first.
					returnValues.AddRange(AddEnumChildren(item, enumValue.Values, enumSorted));

					// do not add yet, need to add in array first
					allItems.Add(item);
				}
			}

			// add as range because it's faster
			Items.AddRange(allItems.ToArray());

			OnMenuItemsAdded(new MenuItemsAddedArgs(returnValues));
		}
		/// <summary>
		/// Adds the enum children.
		/// </summary>
		protected List<AFEnumerationValue> AddEnumChildren(ToolStripMenuItem item, AFEnumerationValues enums, List<AFEnumerationValue> sorted)
		{
			// Returns an empty list and leaves item without a dropdown when there are no children.
			// Children are listed in the order of each value's Values collection, with ShortName
			// as text.
			List<AFEnumerationValue> returnValues = new List<AFEnumerationValue>();
			if (enums == null || enums.Count == 0)
				return returnValues;

			ContextMenuStrip context = new ContextMenuStrip();
			context.ShowCheckMargin = false;
			context.ShowImageMargin = false;
			List<ToolStripMenuItem> newItems = new List<ToolStripMenuItem>();
			try
			{
				context.SuspendLayout();
				foreach (AFEnumerationValue enumValue in enums)
				{
					ToolStripMenuItem tm = new ToolStripMenuItem(enumValue.ShortName);
					tm.DisplayStyle = ToolStripItemDisplayStyle.Text;
					tm.Tag = enumValue;
					returnValues.Add(enumValue);

					// Recursion builds nested submenus and collects values depth-first.
					returnValues.AddRange(AddEnumChildren(tm, enumValue.Values, sorted));

					newItems.Add(tm);
				}

				// add as range because it's faster
				context.Items.AddRange(newItems.ToArray());
			}
			finally
			{
				context.ResumeLayout(false);
			}


			item.DropDown = context;
			return returnValues;
		}

		/// <summary>
		/// Clears the context menus.
		/// </summary>
		public virtual void ClearContextMenus()
		{
			if (ContextMenuContainer == null)
				return;

			// Calls EventArming with false and true. The rebuilds call it with true and false once
			// they have built their items.
			ContextMenuContainer.EventArming(this, false, true);
		}

		/// <summary>
		/// Gets or sets the select object.
		/// </summary>
		/// <value>The select object.</value>
		protected object SelectObject
		{
			// Holds the target that SelectMenuItem's recursive search compares against.
			get { return mSelectObject; }
			set { mSelectObject = value; }
		}
		protected object mSelectObject = null;

		/// <summary>
		/// Gets the selected item.
		/// </summary>
		/// <returns></returns>
		protected ToolStripMenuItem GetSelectedItem()
		{
			// Returns the first top-level menu item that is selected or has a selected descendant,
			// or null if there is none.
			foreach (object o in Items)
			{
				if (o is ToolStripMenuItem)
				{
					ToolStripMenuItem item = (ToolStripMenuItem)o;
					if (IsSelected(item))
						return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Determines whether the specified item is selected.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		///     <c>true</c> if the specified item is selected; otherwise, <c>false</c>.
		/// </returns>
		protected bool IsSelected(ToolStripMenuItem item)
		{
			// Searches the submenu tree recursively, looking only at menu items and skipping
			// separators.
			if (item == null)
				return false;

			if (item.Selected)
				return true;

			if (item.DropDown != null && item.HasDropDownItems)
			{
				for (int i = 0; i < item.DropDown.Items.Count; ++i)
				{
					ToolStripMenuItem childItem = item.DropDown.Items[i] as ToolStripMenuItem;
					if (childItem != null)
					{
						if (childItem.Selected)
							return true;

						if (IsSelected(childItem))
							return true;
					}
				}

			}

			return false;
		}

		private ToolStripItem  GetTopItem()
		{
			// Probes a point at the left padding, below the top padding, offset by the up arrow's
			// height plus the first item's height when the arrow is visible. For example,
			// Padding.Top 2, arrow 16 and item 22 probe y 40.
			int arrowOffset = 0;
			int itemHeight = 0;
			if (Items != null && Items.Count > 0)
				itemHeight = Items[0].Height;

			if (mUpArrow != null && mUpArrow.Visible)
				arrowOffset = mUpArrow.Height + itemHeight;

			ToolStripItem  item = GetItemAt(new Point(Padding.Left, Padding.Top + arrowOffset));

			// If the probe lands on a non-menu item such as a separator, it probes again at the
			// top padding plus that item's height plus the first item's height.
			if (item != null && !(item is ToolStripMenuItem))
				item = GetItemAt(new Point(Padding.Left, Padding.Top + item.Height + itemHeight ));

			return item;
		}

		/// <summary>
		/// Sentinel meaning the position could not be determined.
		/// </summary>
		const int kBadItemLocation = Int32.MinValue;

		private int GetItemVerticalLocation(ToolStripItem  inItem)
		{
			if (inItem == null || !inItem.Visible)
				return kBadItemLocation;

			int inItemIndex = Items.IndexOf(inItem);
			// Items that are not in this strip give -1, which callers treat as not visible.
			if (inItemIndex < 0)
				return -1;

			ToolStripItem  topItem = GetTopItem();

			if (topItem != null)
			{
				// Estimates the y position relative to the top visible item, which sits at the up
				// arrow's height, or 0 without an arrow. Hidden items are skipped.
				int nSpacing = ItemSpacing;

				int topItemIndex = Items.IndexOf(topItem);

				int arrowOffset = (mUpArrow != null && mUpArrow.Visible) ? mUpArrow.Height : 0;
				int location = arrowOffset;

				if (topItemIndex == inItemIndex)
					return arrowOffset;

				if (topItemIndex < 0)
					return kBadItemLocation;

				// Downward, each visible item before the target adds height plus vertical margin
				// plus ItemSpacing. For example, arrow 16, top index 3, target 5, items 22 high
				// with margin 2 give 16 + 26 + 26 = 68.
				if (inItemIndex > topItemIndex)
				{
					// default will be bottomItemIndex
					for (int i = topItemIndex; i < Items.Count; ++i)
					{
						ToolStripItem  item = Items[i];
						if (item != null && item.Visible)
						{
							if (object.Equals(item, inItem))
							{
								return location;
							}

							int nMargin = item.Margin.Vertical + nSpacing;

							location += item.Height + nMargin;
						}
					}
				}
				else
				{
					// default will be topItemIndex
					for (int i = topItemIndex - 1; i >= 0; --i)
					{
						ToolStripItem  item = Items[i];
						if (item != null && item.Visible)
						{
							// calculate more complicated because we are seeing position relative to a boundbox that will always increase
							// y position per item
							int nMargin = item.Margin.Vertical + nSpacing;

							location -=  (item.Height + nMargin);

							if (object.Equals(item, inItem))
							{
								return location;
							}

						}
					}

				}
			}
			return kBadItemLocation;
		}

		private int  ItemSpacing { get { return 2; } }

		private void ShowItemLocations()
		{
		}

		/// <summary>
		/// Determines whether [is item visible] [the specified item].
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		///     <c>true</c> if [is item visible] [the specified item]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsItemVisible(ToolStripItem  item)
		{
			// An item is visible if it is the top item, or if its estimated y lies in view and no
			// arrow covers it. An item whose bottom exactly equals Height counts as not visible,
			// because the final check is strict.
			if (item == null || !item.Visible)
				return false;

			int selectedIndex = Items.IndexOf(item);
			if (selectedIndex < 0)
				return false;

			ToolStripItem  topItem = GetTopItem();

			if (topItem != null)
			{
				int topIndex = Items.IndexOf(topItem);

				if (topIndex == selectedIndex)
					return true;

				if (topIndex < 0)
					return false;

				int y = GetItemVerticalLocation(item);

				if (y == kBadItemLocation)
					return false;

				if ((y + item.Height) > this.Height)
					return false;

				if (y < 0)
					return false;

				if (IsUnderScrollButton(item, y))
					return false;

				if (y >= 0 && (y + item.Height) < this.Height)
					return true;
			}

			return false;
		}

		private bool IsUnderScrollButton(ToolStripItem  item)
		{
			// Hooks the arrows if needed, then computes the item's location itself.
			AddArrowEvents();
			if (mUpArrow == null && mDownArrow == null)
				return false;

			int itemY = GetItemVerticalLocation(item);

			return IsUnderScrollButton(item, itemY);

		}

		private bool IsUnderScrollButton(ToolStripItem  item, int y)
		{
			// Coordinates are relative to the strip. The item is covered if its top is above the
			// up arrow's bottom or its bottom is below the down arrow's top. For example, up arrow
			// Top 0 Height 16 and item y 10 means covered. An unknown location gives false.
			AddArrowEvents();
			if (mUpArrow == null && mDownArrow == null)
				return false;

			if (y == kBadItemLocation)
				return false;

			Rectangle rectItem = new Rectangle(0, y, item.Width, item.Height);

			if (mUpArrow != null && mUpArrow.Visible)
			{
				Rectangle rectUpArrow = new Rectangle(new Point(0, mUpArrow.Top), mUpArrow.Size);
				if (rectItem.Top < rectUpArrow.Bottom)
					return true;
			}
			if (mDownArrow != null && mDownArrow.Visible)
			{
				Rectangle rectDownArrow = new Rectangle(new Point(0, mDownArrow.Top), mDownArrow.Size);
				if (rectItem.Bottom > rectDownArrow.Top)
					return true;
			}

			return false;
		}

		private void HideAnyChildDropDowns()
		{
			try
			{
				// Closes open submenus whose parent item has scrolled out of view or sits under an
				// arrow. Exceptions are swallowed.
				foreach (object o in Items)
				{
					if (o is ToolStripMenuItem)
					{
						ToolStripMenuItem item = (ToolStripMenuItem)o;
						if (item.HasDropDownItems && item.DropDownItems != null)
						{
							if (!IsItemVisible(item) || IsUnderScrollButton(item))
								item.HideDropDown();
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Selects the menu item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="items">The items.</param>
		/// <returns></returns>
		protected List<ToolStripMenuItem>  SelectMenuItem(ToolStripMenuItem item, List<ToolStripMenuItem>  items = null)
		{
			// Depth-first search. Returns the match at index 0 followed by its ancestors outward,
			// or the list unchanged when nothing matches.
			if (items == null)
				items = new List<ToolStripMenuItem>();

			if (item != null)
			{
				// An item with children and a non-matching Tag is matched only through its
				// descendants. Its own Text is never compared.
				if (!object.Equals(item.Tag, SelectObject) && item.DropDown != null && item.HasDropDownItems )
				{
					for (int i = 0; i < item.DropDown.Items.Count; ++i)
					{
						ToolStripMenuItem thisItem = item.DropDown.Items[i] as ToolStripMenuItem;
						if (thisItem != null)
						{
							if (SelectMenuItem(thisItem, items).Count > 0)
							{
								// after a success, add to list
								items.Add(item);
								return items;
							}
						}
					}

				}
				else if (object.Equals(item.Tag, SelectObject) ||
					( item.Tag != null && SelectObject != null && ( String.Equals(SelectObject.ToString(), item.Text) || String.Equals(SelectObject.ToString(), item.Tag.ToString()))))
				{
					// after a success, add to list
					items.Add(item);
					return items;
				}
			}

			return items;
		}

		bool mStringObjectInitallySelected = false;
		/// <summary>
		/// Selects the menu item.
		/// </summary>
		/// <param name="selectObject">The select object.</param>
		/// <returns></returns>
		public bool SelectMenuItem(object selectObject)
		{
			// Remembered for OnMouseMove, so the first mouse move counts as interaction when the
			// target is a string.
			mStringObjectInitallySelected = selectObject is string;

			bool bRVal = false;
			try
			{
				SelectObject = selectObject;
				if (SelectObject != null)
				{
					// Every top-level item is searched, with no early exit, so each matching
					// subtree is opened. The method returns true if any item matched. A null
					// target or an exception gives false.
					for (int i = 0; i < Items.Count; i++)
					{
						ToolStripMenuItem item = Items[i] as ToolStripMenuItem;
						if (item != null)
						{
							List<ToolStripMenuItem>  items = SelectMenuItem(item);
							if (items.Count > 0)
							{
								item.ShowDropDown();
								item.Select();

								// Walks the path from the outermost ancestor inward, scrolling
								// each into view, opening its dropdown and selecting it. For the
								// path [uom, class], the class is opened first and the UOM is
								// selected last.
								for (int j = items.Count - 1; j > 0; --j)
								{
									CheckInitiallySelectedItemVisibility(items[j]);
									items[j].ShowDropDown();
									items[j].Select();
								}

								CheckInitiallySelectedItemVisibility(items[0]);
								items[0].Select();

								bRVal = true;
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return bRVal;
		}
		/// <summary>
		/// Valids the specified in obj.
		/// </summary>
		/// <param name="inObj">The in obj.</param>
		/// <returns></returns>
		protected bool AFValid(object inObj)
		{
			// Delegates to AFHelper.AFValid, which every build step uses to skip entries.
			return AFHelper.AFValid(inObj);
		}

		/// <summary>
		/// Gets or sets a value indicating whether [use anything for object].
		/// </summary>
		/// <value>
		///     <c>true</c> if [use anything for object]; otherwise, <c>false</c>.
		/// </value>
		protected bool mbUseAnythingForObject = true;
		/// <summary>
		/// Gets or sets a value indicating whether [use null as the anything].
		/// </summary>
		/// <value>
		///     <c>true</c> if [use null as the anything]; otherwise, <c>false</c>.
		/// </value>
		protected bool mUseNullAsTheAnything = true;
		/// <summary>
		/// The m b include null
		/// </summary>
		protected bool mbIncludeNull = false;
		/// <summary>
		/// The m b include object
		/// </summary>
		protected bool mbIncludeObject = false;
		/// <summary>
		/// The m b show basic types only
		/// </summary>
		protected bool mbShowBasicTypesOnly = false;
		/// <summary>
		/// The m b show basic and array types only
		/// </summary>
		protected bool mbShowBasicAndArrayTypesOnly = false;
		/// <summary>
		/// The m b show enumeration sets only
		/// </summary>
		protected bool mbShowEnumerationSetsOnly = false;

		/// <summary>
		/// Sources the rebuilds read from; they are set through the public properties above.
		/// </summary>
		protected AFDatabase mDatabase = null;
		protected AFEnumerationSet mEnumSet = null;
		protected AFEnumerationValue mEnumExclude = null;
		protected UOMClasses mUOMClasses = null;
		protected UOMClass mUOMClass = null;

		/// <summary>
		/// Pending-rebuild flags, set through the RebuildXxxDropDownContents properties.
		/// </summary>
		protected bool mbRebuildEnumsDropDownContents = false;
		protected bool mbRebuildTypesDropDownContents = false;
		protected bool mbRebuildUOMsDropDownContents = false;
		protected bool mbRebuildPropertiesDropDownContents = false;

		/// <summary>
		/// Shared by SetPostProcessEvent and HandlePostProcessEvent: one marks work as pending, the
		/// other guards against re-entry.
		/// </summary>
		protected bool mbPostProcessEventSet = false;
		protected bool mAlreadyPostProcessing = false;

		/// <summary>
		/// Set by a click, a key press or a hover scroll, and reset when the strip hides.
		/// OnMouseMove checks it when WithholdMouseFollowing is set.
		/// </summary>
		bool mMouseClicked = false;

	}
}
