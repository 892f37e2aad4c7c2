using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
	public delegate void PageChangeEventHandler(object sender, PageChangeEventArgs e);

	/// <summary>
	/// The view host of the AF user interface. Given an object (<see cref="AFSetObject"/>), it shows
	/// a collection, list or search in a list page (<see cref="AFListPage"/>) or a grid page
	/// (<see cref="AFGridPage"/>), and a single object in tabs holding the property pages of its
	/// kind. It passes the hosted page's selection, double-click and menu events on, keeps the
	/// path label above the pages, and holds the shared context menu of the view.
	/// </summary>
	public class AFViewControl : AFPropertyPage
	{
		#region plug-in assemblies

		/// <summary>Examines a loaded plug-in assembly for the plug-in types it holds.</summary>
		public delegate void ExamineAssemblyDelegate(Assembly assembly, DateTime startTime, bool verbose);

		/// <summary>Checks a plug-in assembly without a strong-name signature; throws when it is not trusted.</summary>
		public delegate void CheckLegacyPlugInsDelegate(string fileName);

		/// <summary>
		/// Loads each plug-in file that passes the signature check and hands it to
		/// <paramref name="examineAssembly"/>. A file without a strong-name signature is given to
		/// <paramref name="checkLegacyPlugIns"/> first, which throws for an untrusted file; such a
		/// file, and any file that fails to load, is skipped (and traced when verbose).
		/// </summary>
		public static void VerifyAssemblies(bool verbose, List<string> files, ExamineAssemblyDelegate examineAssembly, CheckLegacyPlugInsDelegate checkLegacyPlugIns)
		{
			if (files == null || examineAssembly == null)
				return;

			foreach (string file in files)
			{
				DateTime startTime = DateTime.UtcNow;
				try
				{
					if (verbose)
						Trace.WriteLine("Verifying plug-in assembly " + file);

					if (!AFSecurity.VerifySignature(file, AFVerifySignatureLevel.RequireSigned, null))
					{
						if (checkLegacyPlugIns == null)
							throw new FileLoadException(Properties.Resources.ERR_InvalidSignedAssemblyOrExecutable, file);
						checkLegacyPlugIns(file);
					}

					Assembly assembly = Assembly.LoadFrom(file);
					examineAssembly(assembly, startTime, verbose);
				}
				catch (Exception ex)
				{
					if (verbose)
						Trace.WriteLine("Plug-in assembly " + file + " skipped: " + ex.Message);
				}
			}
		}

		#endregion

		#region fields

		private readonly Label lblPath;
		private readonly AFTabControl tabControl;
		private readonly AFMenu afmenu;
		private readonly List<AFPropertyPage> mTabPages = new List<AFPropertyPage>();
		private AFListPage mListPage;
		private AFGridPage mGridPage;
		/// <summary>The list or grid page shown for a collection; null while tabs are shown.</summary>
		private AFPropertyPage mCollectionPage;
		private readonly List<ToolStripItem> mPageAdditionItems = new List<ToolStripItem>();

		private bool mDisplayPathLabel = true;
		private bool mMultiSelect = true;
		private bool mPreferListView;
		private bool mShowPath;
		private bool mIsParentList;
		private bool mInSearchDialog;
		private bool mAllowEmptyListLinks;
		private bool mDisallowEmptyListLinks;
		private bool mDoNotApplyGridPaging;
		private bool mEnsureLastItemSelected;
		private bool mHideSearchControl;
		private bool mShowReadOnlyBackground = true;
		private bool mIssueOnItemSelectedImmediately = true;
		private bool mListTreatDoubleClickAsShowProperties;
		private bool mAllowSorting = true;
		private bool mAllowColumnSorting = true;
		private bool mDelayApplyingSort;
		private bool mShowGroups = true;
		private bool mShowColumnVisibilityDropDown;
		private bool mGetPointDataValues;
		private bool mPropertiesDisplay;
		private string mGridRegistryLocation = string.Empty;
		private string mSearchRegistryName = string.Empty;
		private ElementAttributeColumnList mPassedAttributeColumnList;
		private AFIdentity mInitialTab = AFIdentity.Unknown;

		#endregion

		#region events

		/// <summary>An item of the hosted list, grid or page was selected.</summary>
		public event ItemSelectedEventHandler ItemSelected;

		/// <summary>The selection of the hosted list or grid changed.</summary>
		public event EventHandler<EventArgs> SelectionChanged;

		/// <summary>An item of the view's context menu was clicked (before the page handles it).</summary>
		public event MenuItemClickedEventHandler MenuItemClicked;

		/// <summary>The view was given another object.</summary>
		public event PageChangeEventHandler PageChange;

		/// <summary>The view finished showing its object.</summary>
		public event EventHandler<EventArgs> ViewerLoaded;

		/// <summary>The view's context menu is being opened or one of its items was clicked.</summary>
		public event EventHandler<MenuEventEventArgs> ViewerMenuActive;

		/// <summary>Live status of the hosted list (server buffer status of PI servers).</summary>
		internal event EventHandler<AFListView.StatusArgs> UpdateStatus;

		#endregion

		public AFViewControl()
		{
			SuspendLayout();

			lblPath = new Label();
			lblPath.AutoEllipsis = true;
			lblPath.Dock = DockStyle.Top;
			lblPath.Height = 20;
			lblPath.Name = "lblPath";
			lblPath.TextAlign = ContentAlignment.MiddleLeft;

			tabControl = new AFTabControl();
			tabControl.Dock = DockStyle.Fill;
			tabControl.Name = "tabControl";
			tabControl.ViewControlParent = this;
			tabControl.Visible = false;
			tabControl.SelectedIndexChanged += new EventHandler(tabControl_SelectedIndexChanged);

			afmenu = new AFMenu();
			afmenu.BeforeOpening += new CancelEventHandler(afmenu_BeforeOpening);
			afmenu.Opening += new CancelEventHandler(afmenu_Opening);
			afmenu.MenuItemClicked += new MenuItemClickedEventHandler(afmenu_MenuItemClicked);

			Controls.Add(tabControl);
			Controls.Add(lblPath);
			// The list page is a (hidden) child from the start, so its list can be reached by name
			// ("afListPage") before a collection is shown.
			AFListPage listPage = ListPage;
			listPage.Visible = false;
			listPage.Dock = DockStyle.Fill;
			Controls.Add(listPage);
			Name = "AFViewControl";
			Size = new Size(400, 300);
			ContextMenuStrip = afmenu;
			NoLayoutAdjustmentRequired = true;

			ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ClearPages();
				afmenu.Dispose();
			}
			base.Dispose(disposing);
		}

		#region showing an object

		/// <summary>Shows the object: a collection, list or search in a list or grid page, anything else in tabs of property pages.</summary>
		public override void AFSetObject(object afobject, object afcontext, string afpath, object affilter)
		{
			Cursor cursor = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				SuspendLayout();

				mAFContext = afcontext;
				mAFPath = afpath;
				mAFFilter = affilter;
				mAFObject = afobject;
				mObjects = afobject as object[];
				PageDirtyFlag = false;

				if (IsCollectionObject(afobject))
					ShowCollection(afobject, afcontext, afpath, affilter);
				else
					ShowPages(afobject, afcontext, afpath, affilter);

				UpdatePathLabel();
			}
			finally
			{
				ResumeLayout(true);
				Cursor.Current = cursor;
			}

			OnPageChange(new PageChangeEventArgs(afobject));
			OnViewerLoaded(EventArgs.Empty);
		}

		/// <summary>Shows the object without context, path or filter (null empties the view).</summary>
		public void AFSetObject(object afobject)
		{
			AFSetObject(afobject, null, null, null);
		}

		/// <summary>Shows the object reached in the context, with no path or filter.</summary>
		public void AFSetObject(object afobject, object afcontext)
		{
			AFSetObject(afobject, afcontext, null, null);
		}

		/// <summary>Shows the object reached in the context along the path, with no filter.</summary>
		public void AFSetObject(object afobject, object afcontext, string afpath)
		{
			AFSetObject(afobject, afcontext, afpath, null);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object AFObject
		{
			get { return mAFObject; }
			set { AFSetObject(value, mAFContext, mAFPath, mAFFilter); }
		}

		/// <summary>The object shown by the active page: the shown collection or object, or the object of the selected tab.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object AFCurrentObject
		{
			get
			{
				AFPropertyPage page = CurrentPage;
				return (page != null && page.AFObject != null) ? page.AFObject : mAFObject;
			}
		}

		/// <summary>Shows the current object again, for example after it was reloaded.</summary>
		public void ReloadAFSetObject()
		{
			AFSetObject(mAFObject, mAFContext, mAFPath, mAFFilter);
		}

		/// <summary>Reloads the shown collection from its source.</summary>
		internal void RefreshTheCollection()
		{
			if (mCollectionPage == mGridPage && mGridPage != null)
				mGridPage.RefreshTheCollection();
			else if (mCollectionPage == mListPage && mListPage != null)
				mListPage.RefreshTheCollection();
		}

		/// <summary>Whether the object is shown as a collection; an enumeration set (a list of its values) has its own page.</summary>
		private static bool IsCollectionObject(object afobject)
		{
			return (afobject is IList && !(afobject is object[] && ((object[])afobject).Length == 1) && !(afobject is AFEnumerationSet))
				|| afobject is AFSearchBase;
		}

		/// <summary>Whether a collection goes to the list page rather than the grid page.</summary>
		private bool UseListPage(object afobject)
		{
			if (PreferListView || IsParentList)
				return true;
			if (afobject is AFSearchBase)
				return false;
			if (afobject is PISystems || afobject is PIServers || afobject is AFDatabases)
				return true;
			// The grid has no display for units of measure and enumeration sets: their collections are listed.
			if (afobject is AFEnumerationSets)
				return true;
			IAFList list = afobject as IAFList;
			if (list != null && (list.ItemIdentity == AFIdentity.UOMClass || list.ItemIdentity == AFIdentity.UOM))
				return true;
			return list == null;
		}

		private void ShowCollection(object afobject, object afcontext, string afpath, object affilter)
		{
			ClearTabs();

			if (UseListPage(afobject))
			{
				AFListPage page = ListPage;
				ActivateCollectionPage(page);
				if (afobject is AFSearchBase)
					page.SetAFSearchBase((AFSearchBase)afobject, afcontext, afpath, affilter);
				else if (afobject is AFTransferSearch)
					page.AFListView.SetAFTransferSearch((AFTransferSearch)afobject, afcontext, afpath, affilter);
				else if (afobject is AFEventFrameSearch)
					page.AFListView.SetAFEventFrameSearch((AFEventFrameSearch)afobject, afcontext, afpath, affilter);
				else
					page.SetAFCollection(afobject as IList, afcontext, afpath, affilter);
			}
			else
			{
				AFGridPage page = GridPage;
				ActivateCollectionPage(page);
				if (afobject is AFSearchBase)
					page.SetAFSearchBase((AFSearchBase)afobject, afcontext, afpath, affilter);
				else
					page.SetAFCollection((IAFList)afobject, afcontext, afpath, affilter);
			}
		}

		private void ActivateCollectionPage(AFPropertyPage page)
		{
			if (mCollectionPage != null && mCollectionPage != page)
			{
				mCollectionPage.Visible = false;
				Controls.Remove(mCollectionPage);
			}
			tabControl.Visible = false;
			mCollectionPage = page;
			page.ReadOnly = ReadOnly;
			page.MultiSelect = MultiSelect;
			page.HelpFile = HelpFile;
			page.HelpTopic = HelpTopic;
			page.DisplayPathLabel = false;
			page.Dock = DockStyle.Fill;
			page.ContextMenuStrip = afmenu;
			if (!Controls.Contains(page))
			{
				Controls.Add(page);
				page.BringToFront();
			}
			page.Visible = true;
			ActiveControl = page;
		}

		private AFListPage ListPage
		{
			get
			{
				if (mListPage == null)
				{
					mListPage = new AFListPage();
					mListPage.Name = "afListPage";
					mListPage.HideSearchControl = HideSearchControl;
					mListPage.ItemSelected += new ItemSelectedEventHandler(page_ItemSelected);
					mListPage.ItemDoubleClick += new ItemDoubleClickEventHandler(page_ItemDoubleClick);
					mListPage.DirtyChange += new DirtyChangeEventHandler(page_DirtyChange);
					mListPage.SelectionChanged += new EventHandler<EventArgs>(page_SelectionChanged);
					mListPage.UpdateStatus += new EventHandler<AFListView.StatusArgs>(listPage_UpdateStatus);
				}
				ApplyListSettings(mListPage);
				return mListPage;
			}
		}

		private void ApplyListSettings(AFListPage page)
		{
			AFListView listView = page.AFListView;
			listView.AllowSorting = AllowSorting;
			listView.AllowColumnSorting = AllowColumnSorting;
			listView.DelayApplyingSort = DelayApplyingSort;
			listView.ShowGroups = ShowGroups;
			listView.ShowColumnVisibilityDropDown = ShowColumnVisibilityDropDown;
			listView.GetPointDataValues = GetPointDataValues;
			listView.TreatDoubleClickAsShowProperties = ListTreatDoubleClickAsShowProperties;
			listView.ShowPath = ShowPath;
			listView.DisallowEmptyListLinks = DisallowEmptyListLinks;
			page.EnsureLastItemSelected = EnsureLastItemSelected;
			page.IssueOnItemSelectedImmediately = IssueOnItemSelectedImmediately;
			page.HideSearchControl = HideSearchControl;
		}

		private AFGridPage GridPage
		{
			get
			{
				if (mGridPage == null)
				{
					mGridPage = new AFGridPage();
					mGridPage.Name = "afGridPage";
					mGridPage.ItemSelected += new ItemSelectedEventHandler(page_ItemSelected);
					mGridPage.ItemDoubleClick += new ItemDoubleClickEventHandler(page_ItemDoubleClick);
					mGridPage.DirtyChange += new DirtyChangeEventHandler(page_DirtyChange);
					mGridPage.SelectionChange += new AFGridPage.SelectionChangeEventHandler(page_SelectionChanged);
				}
				mGridPage.InSearchDialog = InSearchDialog;
				mGridPage.AllowEmptyListLinks = AllowEmptyListLinks;
				mGridPage.DisallowEmptyListLinks = DisallowEmptyListLinks;
				mGridPage.DoNotApplyGridPaging = DoNotApplyGridPaging;
				mGridPage.ShowReadOnlyBackground = ShowReadOnlyBackground;
				mGridPage.HideSearchControl = HideSearchControl;
				mGridPage.IssueOnItemSelectedImmediately = IssueOnItemSelectedImmediately;
				mGridPage.ShowPath = ShowPath;
				if (mPassedAttributeColumnList != null)
					mGridPage.PassedAttributeColumnList = mPassedAttributeColumnList;
				if (!string.IsNullOrEmpty(mGridRegistryLocation))
					mGridPage.RegistryLocation = mGridRegistryLocation;
				if (!string.IsNullOrEmpty(mSearchRegistryName))
					mGridPage.SearchRegistryName = mSearchRegistryName;
				if (!string.IsNullOrEmpty(RegistryID))
					mGridPage.RegistryID = RegistryID;
				return mGridPage;
			}
		}

		/// <summary>One property page of an object's kind, with the identity its tab stands for.</summary>
		private struct PageInfo
		{
			public readonly Type PageType;
			public readonly AFIdentity Identity;

			public PageInfo(Type pageType, AFIdentity identity)
			{
				PageType = pageType;
				Identity = identity;
			}
		}

		/// <summary>The property pages shown for an object, in tab order.</summary>
		private static List<PageInfo> GetPageInfos(object afobject)
		{
			List<PageInfo> pages = new List<PageInfo>();
			if (afobject is PISystem)
				pages.Add(new PageInfo(typeof(AFGeneralSystemPage), AFIdentity.System));
			else if (afobject is PIServer)
			{
				pages.Add(new PageInfo(typeof(PIGeneralServerPage), AFIdentity.PIServer));
				if (AFHelper.IsCollective((PIServer)afobject))
					pages.Add(new PageInfo(typeof(PIServerCollectivePage), AFIdentity.PIServer));
			}
			else if (afobject is PIPoint)
				pages.Add(new PageInfo(typeof(GeneralPIPointPage), AFIdentity.PIPoint));
			else if (afobject is AFData)
			{
				// The time-series data of an attribute: each page reads the attribute's values its own way.
				pages.Add(new PageInfo(typeof(AFRecordedValuesDataPage), AFIdentity.Attribute));
				pages.Add(new PageInfo(typeof(AFInterpolatedValuesDataPage), AFIdentity.Attribute));
				pages.Add(new PageInfo(typeof(AFPlotValuesDataPage), AFIdentity.Attribute));
				pages.Add(new PageInfo(typeof(AFSummaryValuesDataPage), AFIdentity.Attribute));
			}
			else if (afobject is AFAttribute)
				pages.Add(new PageInfo(typeof(AFAttributesPage), AFIdentity.Attribute));
			else if (afobject is AFDatabase)
				pages.Add(new PageInfo(typeof(AFGeneralDatabasePage), AFIdentity.Database));
			else if (afobject is AFCase)
			{
				pages.Add(new PageInfo(typeof(AFGeneralCasePage), AFIdentity.Case));
				pages.Add(new PageInfo(typeof(AFCaseLayersPage), AFIdentity.Layers));
			}
			else if (afobject is AFTransfer)
			{
				pages.Add(new PageInfo(typeof(AFGeneralTransferPage), AFIdentity.Transfer));
				pages.Add(new PageInfo(typeof(AFAttributesPage), AFIdentity.Attribute));
			}
			else if (afobject is AFEventFrame)
			{
				pages.Add(new PageInfo(typeof(AFGeneralEventFramePage), AFIdentity.EventFrame));
				pages.Add(new PageInfo(typeof(AFGridPage), AFIdentity.Attributes));
				pages.Add(new PageInfo(typeof(AFAnnotationsPage), AFIdentity.Annotation));
			}
			else if (afobject is AFElement)
			{
				pages.Add(new PageInfo(typeof(AFGeneralElementPage), AFIdentity.Element));
				pages.Add(new PageInfo(typeof(AFGridPage), AFIdentity.Attributes));
			}
			else if (afobject is AFElementTemplate)
			{
				AFElementTemplate template = (AFElementTemplate)afobject;
				if (template.InstanceType == typeof(AFEventFrame))
					pages.Add(new PageInfo(typeof(AFGeneralEventFrameTemplatePage), AFIdentity.ElementTemplate));
				else
					pages.Add(new PageInfo(typeof(AFGeneralElementTemplatePage), AFIdentity.ElementTemplate));
				pages.Add(new PageInfo(typeof(AFGridPage), AFIdentity.AttributeTemplates));
			}
			else if (afobject is AFAttributeTemplate)
				pages.Add(new PageInfo(typeof(AFAttributeTemplatesPage), AFIdentity.AttributeTemplate));
			else if (afobject is AFEnumerationSet)
				pages.Add(new PageInfo(typeof(AFGeneralEnumerationSetPage), AFIdentity.EnumerationSet));
			else if (afobject is AFEnumerationValue)
				pages.Add(new PageInfo(typeof(AFGeneralEnumerationValuePage), AFIdentity.EnumerationValue));
			else if (afobject is AFReferenceType)
				pages.Add(new PageInfo(typeof(AFGeneralReferenceTypePage), AFIdentity.ReferenceType));
			else if (afobject is AFTable)
			{
				pages.Add(new PageInfo(typeof(AFGeneralTablePage), AFIdentity.Table));
				pages.Add(new PageInfo(typeof(AFTableGridPage), AFIdentity.Table));
			}
			else if (afobject is UOM)
				pages.Add(new PageInfo(typeof(AFGeneralUOMPage), AFIdentity.UOM));
			else if (afobject is UOMClass)
				pages.Add(new PageInfo(typeof(AFGeneralUOMClassPage), AFIdentity.UOMClass));
			else if (afobject is UOMGroup)
				pages.Add(new PageInfo(typeof(AFGeneralUOMGroupPage), AFIdentity.UOMGroup));
			else if (afobject is AFSecurityIdentity)
			{
				pages.Add(new PageInfo(typeof(AFGeneralSecurityIdentityPage), AFIdentity.SecurityIdentity));
				pages.Add(new PageInfo(typeof(AFSecurityIdentityMappingsPage), AFIdentity.SecurityMapping));
			}
			else if (afobject is AFSecurityMapping)
				pages.Add(new PageInfo(typeof(AFGeneralSecurityMappingPage), AFIdentity.SecurityMapping));
			else if (afobject is AFLibrary)
				pages.Add(new PageInfo(typeof(AFGeneralLibraryPage), AFIdentity.Library));
			else if (afobject is AFPort)
				pages.Add(new PageInfo(typeof(AFGeneralPortPage), AFIdentity.Port));
			else if (afobject is AFCategory)
				pages.Add(new PageInfo(typeof(AFGeneralCategoryPage), ((AFCategory)afobject).Identity));
			return pages;
		}

		private void ShowPages(object afobject, object afcontext, string afpath, object affilter)
		{
			if (mCollectionPage != null)
			{
				mCollectionPage.Visible = false;
				Controls.Remove(mCollectionPage);
				mCollectionPage = null;
			}

			List<PageInfo> infos = (afobject == null) ? new List<PageInfo>() : GetPageInfos(afobject);
			List<AFPropertyPage> additions = GetPageAdditions(afobject);

			// The pages of the same kind are kept and given the new object; other kinds are rebuilt.
			bool samePages = infos.Count == mTabPages.Count - CountAdditions();
			for (int i = 0; samePages && i < infos.Count; i++)
				samePages = mTabPages[i].GetType() == infos[i].PageType;
			if (!samePages || additions.Count > 0 || CountAdditions() > 0)
			{
				ClearTabs();
				foreach (PageInfo info in infos)
				{
					AFPropertyPage page = CreatePage(info.PageType);
					if (page == null)
						continue;
					page.UIPageIdentity = info.Identity;
					AddTab(page);
				}
				foreach (AFPropertyPage page in additions)
					AddTab(page);
			}

			ViewControlFilter filter = affilter as ViewControlFilter;
			for (int i = 0; i < mTabPages.Count; i++)
			{
				AFPropertyPage page = mTabPages[i];
				page.ReadOnly = ReadOnly;
				page.HelpFile = string.IsNullOrEmpty(page.HelpFile) ? HelpFile : page.HelpFile;
				object pageObject = (afobject is AFData) ? (object)((AFData)afobject).Attribute : afobject;
				// An element's attributes tab is a grid page of its attribute list, an element template's of its attribute templates.
				if (page is AFGridPage && pageObject is AFBaseElement)
					((AFGridPage)page).SetAFCollection(((AFBaseElement)pageObject).Attributes, afcontext, afpath, (filter != null) ? null : affilter);
				else if (page is AFGridPage && pageObject is AFElementTemplate)
					((AFGridPage)page).SetAFCollection(((AFElementTemplate)pageObject).AttributeTemplates, afcontext, afpath, (filter != null) ? null : affilter);
				else
					page.AFSetObject(pageObject, afcontext, afpath, (filter != null) ? null : affilter);
				page.Parent.Text = string.IsNullOrEmpty(page.Title) ? AFHelper.GetIdentityString(page.UIPageIdentity) : page.Title;
			}

			if (filter != null && filter.OnlyInitialTabVisible)
			{
				for (int i = tabControl.TabPages.Count - 1; i >= 0; i--)
					if (i != filter.InitialTabIndex)
						tabControl.TabPages.RemoveAt(i);
			}

			tabControl.Visible = mTabPages.Count > 0;
			if (filter != null && !filter.OnlyInitialTabVisible && filter.InitialTabIndex >= 0 && filter.InitialTabIndex < tabControl.TabCount)
				tabControl.SelectedIndex = filter.InitialTabIndex;
			else if (mInitialTab != AFIdentity.Unknown)
				SetInitialTab(mInitialTab);
			UpdatePageAdditionItems();
		}

		private static AFPropertyPage CreatePage(Type pageType)
		{
			try
			{
				return (AFPropertyPage)Activator.CreateInstance(pageType, true);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Property page " + pageType.Name + " could not be created: " + ex.Message);
				return null;
			}
		}

		private void AddTab(AFPropertyPage page)
		{
			TabPage tab = new TabPage();
			tab.UseVisualStyleBackColor = true;
			page.Dock = DockStyle.Fill;
			page.DisplayPathLabel = false;
			page.ContextMenuStrip = afmenu;
			page.ItemSelected += new ItemSelectedEventHandler(page_ItemSelected);
			page.ItemDoubleClick += new ItemDoubleClickEventHandler(page_ItemDoubleClick);
			page.DirtyChange += new DirtyChangeEventHandler(page_DirtyChange);
			page.DisplayPalette += new DisplayPaletteEventHandler(page_DisplayPalette);
			tab.Controls.Add(page);
			tabControl.TabPages.Add(tab);
			mTabPages.Add(page);
		}

		private int CountAdditions()
		{
			int count = 0;
			foreach (AFPropertyPage page in mTabPages)
				if (page.AdditionIdentity != AFIdentity.Unknown)
					count++;
			return count;
		}

		/// <summary>
		/// The pages that loaded plug-ins add to the view of an object: public property pages of the
		/// assemblies in the application domain that name an addition identity and take the object's
		/// kind (and, for elements, its template's instance type). Only when page additions are allowed.
		/// </summary>
		private static List<AFPropertyPage> GetPageAdditions(object afobject)
		{
			List<AFPropertyPage> additions = new List<AFPropertyPage>();
			if (!AFOperations.AllowViewPageAdditions || afobject == null)
				return additions;

			AFIdentity identity = AFHelper.GetIdentity(afobject);
			Assembly thisAssembly = typeof(AFPropertyPage).Assembly;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly == thisAssembly || assembly.IsDynamic)
					continue;
				Type[] types;
				try { types = assembly.GetExportedTypes(); }
				catch (Exception) { continue; }
				foreach (Type type in types)
				{
					if (type.IsAbstract || !type.IsSubclassOf(typeof(AFPropertyPage)) || type.GetConstructor(Type.EmptyTypes) == null)
						continue;
					AFPropertyPage page = CreatePage(type);
					if (page == null)
						continue;
					if (page.AdditionIdentity != AFIdentity.Unknown && page.UIPageIdentity == identity && page.SupportsAdditionFor(afobject))
						additions.Add(page);
					else
						page.Dispose();
				}
			}
			return additions;
		}

		private void ClearTabs()
		{
			foreach (AFPropertyPage page in mTabPages)
			{
				page.ItemSelected -= new ItemSelectedEventHandler(page_ItemSelected);
				page.ItemDoubleClick -= new ItemDoubleClickEventHandler(page_ItemDoubleClick);
				page.DirtyChange -= new DirtyChangeEventHandler(page_DirtyChange);
				page.DisplayPalette -= new DisplayPaletteEventHandler(page_DisplayPalette);
				page.Dispose();
			}
			mTabPages.Clear();
			tabControl.TabPages.Clear();
			tabControl.Visible = false;
			mPageAdditionItems.Clear();
		}

		private void ClearPages()
		{
			ClearTabs();
			if (mListPage != null)
				mListPage.Dispose();
			if (mGridPage != null)
				mGridPage.Dispose();
			mListPage = null;
			mGridPage = null;
			mCollectionPage = null;
		}

		/// <summary>The page the user works in: the list or grid page, or the page of the selected tab.</summary>
		private AFPropertyPage CurrentPage
		{
			get
			{
				if (mCollectionPage != null)
					return mCollectionPage;
				int index = tabControl.SelectedIndex;
				if (index >= 0 && index < tabControl.TabPages.Count)
				{
					foreach (Control control in tabControl.TabPages[index].Controls)
						if (control is AFPropertyPage)
							return (AFPropertyPage)control;
				}
				return null;
			}
		}

		private IEnumerable<AFPropertyPage> HostedPages
		{
			get
			{
				if (mCollectionPage != null)
					yield return mCollectionPage;
				foreach (AFPropertyPage page in mTabPages)
					yield return page;
			}
		}

		private void UpdatePathLabel()
		{
			string path = null;
			if (ShowPath || DisplayPathLabel)
			{
				AFObject afobject = mAFObject as AFObject;
				if (afobject != null)
					path = afobject.GetPath();
				else if (!string.IsNullOrEmpty(mAFPath))
					path = mAFPath;
				else if (mAFObject != null)
					path = AFHelper.GetName(mAFObject);
			}
			lblPath.Text = path ?? string.Empty;
			lblPath.Visible = DisplayPathLabel && !string.IsNullOrEmpty(lblPath.Text);
		}

		#endregion

		#region tabs

		/// <summary>Selects the tab whose page stands for the identity (for example the attributes of an element).</summary>
		public void SetInitialTab(AFIdentity identity)
		{
			mInitialTab = identity;
			for (int i = 0; i < tabControl.TabPages.Count; i++)
			{
				foreach (Control control in tabControl.TabPages[i].Controls)
				{
					AFPropertyPage page = control as AFPropertyPage;
					if (page != null && (page.UIPageIdentity == identity || page.AdditionIdentity == identity))
					{
						tabControl.SelectedIndex = i;
						mInitialTab = AFIdentity.Unknown;
						return;
					}
				}
			}
		}

		/// <summary>Moves the focus into the page of the selected tab.</summary>
		public void SelectActivePage()
		{
			AFPropertyPage page = CurrentPage;
			if (page != null)
			{
				page.Focus();
				page.ResetControlFocus();
			}
		}

		/// <summary>The tool strip buttons that open the pages added by plug-ins to the current view.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<ToolStripItem> PageAdditionToolStripItems
		{
			get { return new List<ToolStripItem>(mPageAdditionItems); }
		}

		private void UpdatePageAdditionItems()
		{
			mPageAdditionItems.Clear();
			for (int i = 0; i < tabControl.TabPages.Count; i++)
			{
				TabPage tab = tabControl.TabPages[i];
				foreach (Control control in tab.Controls)
				{
					AFPropertyPage page = control as AFPropertyPage;
					if (page == null || page.AdditionIdentity == AFIdentity.Unknown)
						continue;
					ToolStripButton button = new ToolStripButton(page.AdditionTitle);
					button.Tag = tab;
					button.Click += delegate (object sender, EventArgs e) { tabControl.SelectedTab = (TabPage)((ToolStripItem)sender).Tag; };
					mPageAdditionItems.Add(button);
				}
			}
		}

		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			AFPropertyPage page = CurrentPage;
			OnSelectionChanged(EventArgs.Empty);
			if (page != null)
				OnPageChange(new PageChangeEventArgs(page.AFObject));
		}

		#endregion

		#region page events

		private void page_ItemSelected(object sender, SelectionChangeEventArgs e)
		{
			mAFSelection = e.SelectedObject;
			OnItemSelected(e);
		}

		private void page_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
		{
			mAFSelection = e.SelectedObject;
			OnItemDoubleClick(e);
		}

		private void page_DirtyChange(object sender, EventArgs e)
		{
			OnDirtyChange(e);
		}

		private void page_SelectionChanged(object sender, EventArgs e)
		{
			OnSelectionChanged(e);
		}

		private void page_DisplayPalette(object sender, DisplayPaletteEventArgs e)
		{
			OnDisplayPalette(e);
		}

		private void listPage_UpdateStatus(object sender, AFListView.StatusArgs e)
		{
			EventHandler<AFListView.StatusArgs> handler = UpdateStatus;
			if (handler != null)
				handler(this, e);
		}

		protected override void OnItemSelected(SelectionChangeEventArgs e)
		{
			ItemSelectedEventHandler handler = ItemSelected;
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnSelectionChanged(EventArgs e)
		{
			EventHandler<EventArgs> handler = SelectionChanged;
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnPageChange(PageChangeEventArgs e)
		{
			PageChangeEventHandler handler = PageChange;
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnViewerLoaded(EventArgs e)
		{
			EventHandler<EventArgs> handler = ViewerLoaded;
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnViewerMenuActive(MenuEventEventArgs e)
		{
			EventHandler<MenuEventEventArgs> handler = ViewerMenuActive;
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region menu

		private void afmenu_BeforeOpening(object sender, CancelEventArgs e)
		{
			AFPropertyPage page = CurrentPage;
			if (page == null)
			{
				e.Cancel = true;
				return;
			}
			// The menu acts on the page's selection, or on the page's object when nothing is selected.
			afmenu.AFObject = (page.AFSelection != null) ? page.AFSelection : page.AFObject;
			afmenu.AFContext = mAFContext;
			afmenu.AFPath = mAFPath;
			afmenu.AFFilter = mAFFilter;
			afmenu.ReadOnly = ReadOnly;
			page.OnMenuBeforeOpening(sender, e);
			if (!e.Cancel)
			{
				MenuEventEventArgs args = new MenuEventEventArgs(afmenu, MenuEventEventArgs.MenuActionEventType.BeforeOpening, e);
				OnViewerMenuActive(args);
			}
		}

		private void afmenu_Opening(object sender, CancelEventArgs e)
		{
			AFPropertyPage page = CurrentPage;
			if (page != null)
				page.OnMenuOpening(sender, e);
			if (!e.Cancel)
				OnViewerMenuActive(new MenuEventEventArgs(afmenu, MenuEventEventArgs.MenuActionEventType.Opening, e));
		}

		private void afmenu_MenuItemClicked(object sender, MenuItemClickedEventArgs e)
		{
			MenuItemClickedEventHandler handler = MenuItemClicked;
			if (handler != null)
				handler(this, e);
			if (e.Handled)
				return;

			MenuEventEventArgs args = new MenuEventEventArgs(afmenu, MenuEventEventArgs.MenuActionEventType.MenuItemClicked, e);
			OnViewerMenuActive(args);
			if (args.Handled)
				return;

			AFPropertyPage page = CurrentPage;
			if (page != null)
			{
				page.OnMenuItemClicked(sender, e);
				page.OnAfterMenuItemClicked(sender, e);
			}
		}

		/// <summary>Sets the menu up for the current selection, so its items say which commands apply.</summary>
		internal void MenuNeedsSetting()
		{
			CancelEventArgs e = new CancelEventArgs();
			afmenu_BeforeOpening(afmenu, e);
			afmenu.MenuNeedsSetting();
		}

		/// <summary>Runs a command of the view's menu on the current selection.</summary>
		public void MenuSelect(AFMenu.MenuCommand command)
		{
			MenuNeedsSetting();
			afmenu.PerformClick(FindForm() ?? (IWin32Window)this, command);
		}

		/// <summary>Whether the command of the view's menu applies to the current selection.</summary>
		public bool IsMenuCommandEnabled(AFMenu.MenuCommand command)
		{
			if (mCollectionPage == mGridPage && mGridPage != null)
				return mGridPage.IsMenuCommandEnabled(command);
			MenuNeedsSetting();
			return afmenu.IsMenuCommandEnabled(command);
		}

		/// <summary>A tool strip item that runs the command of the view's menu.</summary>
		public ToolStripItem GetMenuItem(AFMenu.MenuCommand command)
		{
			ToolStripMenuItem menuItem = afmenu.GetMenuItem(command);
			ToolStripButton button = new ToolStripButton();
			if (menuItem != null)
			{
				button.Text = menuItem.Text.Replace("&", string.Empty);
				button.Image = menuItem.Image;
				button.ToolTipText = button.Text;
			}
			button.DisplayStyle = (button.Image != null) ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
			button.MergeIndex = (int)command;
			button.Tag = command;
			button.Click += delegate (object sender, EventArgs e) { MenuSelect(command); };
			return button;
		}

		#endregion

		#region saving

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool IsDirty
		{
			get
			{
				foreach (AFPropertyPage page in HostedPages)
					if (page.IsDirty)
						return true;
				return false;
			}
		}

		/// <summary>Writes the edits of every hosted page; false when one of them fails.</summary>
		public override bool Save()
		{
			foreach (AFPropertyPage page in HostedPages)
			{
				if (!page.IsDirty)
					continue;
				page.SavingChanges = true;
				try
				{
					if (!page.Save())
						return false;
				}
				finally
				{
					page.SavingChanges = false;
				}
			}
			PageDirtyFlag = false;
			return true;
		}

		/// <summary>Writes the edits and applies them to the server objects (check-in is left to the caller).</summary>
		public bool SaveAndApply()
		{
			if (!Save())
				return false;
			object afobject = AFCurrentObject;
			if (afobject != null)
				AFOperations.ApplyChanges(afobject);
			return true;
		}

		/// <summary>Drops the edits waiting to be validated in the pages, so the user may leave them.</summary>
		public void CancelValidation()
		{
			foreach (AFPropertyPage page in HostedPages)
				page.DiscardPendingEdits();
			PageDirtyFlag = false;
		}

		#endregion

		#region passed on to the hosted page

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object AFSelection
		{
			get
			{
				AFPropertyPage page = CurrentPage;
				return (page != null) ? page.AFSelection : mAFSelection;
			}
			set
			{
				mAFSelection = value;
				AFPropertyPage page = CurrentPage;
				if (page != null)
					page.AFSelection = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string AFSelectedPath
		{
			get
			{
				AFPropertyPage page = CurrentPage;
				return (page != null) ? page.AFSelectedPath : mAFPath;
			}
		}

		[DefaultValue(true)]
		public override bool MultiSelect
		{
			get { return mMultiSelect; }
			set
			{
				mMultiSelect = value;
				foreach (AFPropertyPage page in HostedPages)
					page.MultiSelect = value;
			}
		}

		[DefaultValue(true)]
		public override bool DisplayPathLabel
		{
			get { return mDisplayPathLabel; }
			set
			{
				mDisplayPathLabel = value;
				UpdatePathLabel();
			}
		}

		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			foreach (AFPropertyPage page in HostedPages)
				page.ReadOnly = bReadOnly;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool ListHasSelectedItems
		{
			get
			{
				AFPropertyPage page = CurrentPage;
				return page != null && page.ListHasSelectedItems;
			}
		}

		public override void ClearAllHighlightedRows()
		{
			foreach (AFPropertyPage page in HostedPages)
				page.ClearAllHighlightedRows();
		}

		public override Size GetMinimumSize()
		{
			AFPropertyPage page = CurrentPage;
			Size size = (page != null) ? page.GetMinimumSize() : MinimumSize;
			if (lblPath.Visible)
				size.Height += lblPath.Height;
			if (tabControl.Visible)
				size.Height += tabControl.ItemSize.Height + tabControl.Padding.Y * 2;
			return size;
		}

		/// <summary>Used by property dialogs that show every page of the object.</summary>
		internal bool PropertiesDisplay
		{
			get { return mPropertiesDisplay; }
			set { mPropertiesDisplay = value; }
		}

		/// <summary>Collections are shown in a list view rather than a grid.</summary>
		[DefaultValue(false)]
		public bool PreferListView
		{
			get { return mPreferListView; }
			set { mPreferListView = value; }
		}

		/// <summary>The shown list is the path of parents of an object.</summary>
		[DefaultValue(false)]
		public bool IsParentList
		{
			get { return mIsParentList; }
			set { mIsParentList = value; }
		}

		/// <summary>Shows the paths of the listed objects (and of the shown object in the path label).</summary>
		[DefaultValue(false)]
		public bool ShowPath
		{
			get { return mShowPath; }
			set
			{
				mShowPath = value;
				if (mGridPage != null)
					mGridPage.ShowPath = value;
				if (mListPage != null)
					mListPage.AFListView.ShowPath = value;
				UpdatePathLabel();
			}
		}

		[DefaultValue(false)]
		public bool HideSearchControl
		{
			get { return mHideSearchControl; }
			set
			{
				mHideSearchControl = value;
				if (mGridPage != null)
					mGridPage.HideSearchControl = value;
				if (mListPage != null)
					mListPage.HideSearchControl = value;
			}
		}

		[DefaultValue(true)]
		public bool ShowReadOnlyBackground
		{
			get { return mShowReadOnlyBackground; }
			set
			{
				mShowReadOnlyBackground = value;
				if (mGridPage != null)
					mGridPage.ShowReadOnlyBackground = value;
			}
		}

		internal bool InSearchDialog
		{
			get { return mInSearchDialog; }
			set
			{
				mInSearchDialog = value;
				if (mGridPage != null)
					mGridPage.InSearchDialog = value;
			}
		}

		public bool AllowEmptyListLinks
		{
			get { return mAllowEmptyListLinks; }
			set
			{
				mAllowEmptyListLinks = value;
				if (mGridPage != null)
					mGridPage.AllowEmptyListLinks = value;
			}
		}

		internal bool DisallowEmptyListLinks
		{
			get { return mDisallowEmptyListLinks; }
			set
			{
				mDisallowEmptyListLinks = value;
				if (mGridPage != null)
					mGridPage.DisallowEmptyListLinks = value;
				if (mListPage != null)
					mListPage.AFListView.DisallowEmptyListLinks = value;
			}
		}

		internal bool DoNotApplyGridPaging
		{
			get { return mDoNotApplyGridPaging; }
			set
			{
				mDoNotApplyGridPaging = value;
				if (mGridPage != null)
					mGridPage.DoNotApplyGridPaging = value;
			}
		}

		/// <summary>After a refill of the list the last item stays selected.</summary>
		internal bool EnsureLastItemSelected
		{
			get { return mEnsureLastItemSelected; }
			set
			{
				mEnsureLastItemSelected = value;
				if (mListPage != null)
					mListPage.EnsureLastItemSelected = value;
			}
		}

		/// <summary>ItemSelected is raised at once rather than after the selection settles.</summary>
		internal bool IssueOnItemSelectedImmediately
		{
			get { return mIssueOnItemSelectedImmediately; }
			set
			{
				mIssueOnItemSelectedImmediately = value;
				if (mGridPage != null)
					mGridPage.IssueOnItemSelectedImmediately = value;
				if (mListPage != null)
					mListPage.IssueOnItemSelectedImmediately = value;
			}
		}

		internal bool ListTreatDoubleClickAsShowProperties
		{
			get { return mListTreatDoubleClickAsShowProperties; }
			set
			{
				mListTreatDoubleClickAsShowProperties = value;
				if (mListPage != null)
					mListPage.AFListView.TreatDoubleClickAsShowProperties = value;
			}
		}

		public ElementAttributeColumnList PassedAttributeColumnList
		{
			get { return (mGridPage != null) ? mGridPage.PassedAttributeColumnList : mPassedAttributeColumnList; }
			set
			{
				mPassedAttributeColumnList = value;
				if (mGridPage != null)
					mGridPage.PassedAttributeColumnList = value;
			}
		}

		/// <summary>The registry location where the grid keeps its layout.</summary>
		public string GridRegistryLocation
		{
			get { return mGridRegistryLocation; }
			set
			{
				mGridRegistryLocation = value ?? string.Empty;
				if (mGridPage != null)
					mGridPage.RegistryLocation = mGridRegistryLocation;
			}
		}

		public string SearchRegistryName
		{
			get { return mSearchRegistryName; }
			set
			{
				mSearchRegistryName = value ?? string.Empty;
				if (mGridPage != null)
					mGridPage.SearchRegistryName = mSearchRegistryName;
			}
		}

		public override string RegistryID
		{
			get { return base.RegistryID; }
			set
			{
				base.RegistryID = value;
				if (mGridPage != null)
					mGridPage.RegistryID = value;
			}
		}

		internal bool AllowSorting
		{
			get { return mAllowSorting; }
			set
			{
				mAllowSorting = value;
				if (mListPage != null)
					mListPage.AFListView.AllowSorting = value;
			}
		}

		internal bool AllowColumnSorting
		{
			get { return mAllowColumnSorting; }
			set
			{
				mAllowColumnSorting = value;
				if (mListPage != null)
					mListPage.AFListView.AllowColumnSorting = value;
			}
		}

		internal bool DelayApplyingSort
		{
			get { return mDelayApplyingSort; }
			set
			{
				mDelayApplyingSort = value;
				if (mListPage != null)
					mListPage.AFListView.DelayApplyingSort = value;
			}
		}

		internal bool ShowGroups
		{
			get { return mShowGroups; }
			set
			{
				mShowGroups = value;
				if (mListPage != null)
					mListPage.AFListView.ShowGroups = value;
			}
		}

		internal bool ShowColumnVisibilityDropDown
		{
			get { return mShowColumnVisibilityDropDown; }
			set
			{
				mShowColumnVisibilityDropDown = value;
				if (mListPage != null)
					mListPage.AFListView.ShowColumnVisibilityDropDown = value;
			}
		}

		/// <summary>The listed PI points show their current values.</summary>
		internal bool GetPointDataValues
		{
			get { return mGetPointDataValues; }
			set
			{
				mGetPointDataValues = value;
				if (mListPage != null)
					mListPage.AFListView.GetPointDataValues = value;
			}
		}

		/// <summary>The hosted list page reports the live status of its items (PI server buffering).</summary>
		internal bool AFListPageUpdateStatusEnabled
		{
			get { return mCollectionPage == mListPage && mListPage != null && mListPage.AFObject is PIServers; }
		}

		/// <summary>Adds the items to the shown list.</summary>
		internal void AppendToList(IList list)
		{
			if (mListPage != null)
				mListPage.AFListView.AppendToList(list);
		}

		/// <summary>The list the list page shows.</summary>
		internal object GetListObject()
		{
			return (mListPage != null) ? mListPage.AFListView.GetListObject() : null;
		}

		/// <summary>Whether the screen point lies on the column headers of the shown list.</summary>
		internal bool InListViewHeader(Point location)
		{
			return mListPage != null && mCollectionPage == mListPage && mListPage.AFListView.InListViewHeader(location);
		}

		internal void RestoreDefaultColumns()
		{
			if (mListPage != null)
				mListPage.AFListView.RestoreDefaultColumns();
		}

		#endregion
	}
}
