using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.UI.AFExplorer
{
	/// <summary>Base class for components that hook into the AFExplorer window.</summary>
	/// <remarks>
	/// This class cannot be used by itself. You must use it as your base class for a plugin
	/// in order for your plugin to load properly.
	/// Uses the <see cref="System.IDisposable"/> interface.
	/// This is the recommended <b>Dispose Pattern</b>.
	/// <code>
	/// private bool disposed = false;
	///
	/// // The finalizer that will run at garbage collection.
	/// ~AFNavigatorPlugIn()
	/// 	{
	/// 		Dispose(false);
	/// 		// If this is a finalizer then do not call GC.SuppressFinalize().
	/// 	}
	///
	/// // The method called by the consumers of this object to deterministically free the resources of this object.
	/// public void Dispose()
	/// 	{
	/// 		// Calls Dispose with disposing = true.
	/// 		Dispose(true);
	/// 		GC.SuppressFinalize(this);
	/// 	}
	///
	/// // Code to free resources.
	/// protected virtual void Dispose(bool disposing)
	/// 	{
	/// 	// If you need thread safety, use a lock around these so that only
	/// 		// one thread can access this.
	/// 		if (!this.disposed)
	/// 		{
	/// 			// If disposing equals true, dispose all managed and non-managed resources.
	/// 			if (disposing)
	/// 			{
	/// 				// Dispose managed resources.
	/// 			}
	/// 		}
	/// 		// End of lock
	/// 		this.disposed = true;
	/// 	}
	/// </code>
	/// </remarks>
	public abstract class AFNavigatorPlugIn : IDisposable
	{
		/// <summary>
		/// These values order the sidebar buttons and the Go menu entries in ascending order. The
		/// gaps leave room for a plug-in to sit between two built-in ones. The constructor's switch
		/// gives a Ctrl+digit shortcut only to the values it lists, so a plug-in using any other
		/// value, Models included, gets no shortcut.
		/// </summary>
		public const int NavigationMergeIndexElements       = 100;
		public const int NavigationMergeIndexModels         = 150;
		public const int NavigationMergeIndexTransfers      = 200;
		public const int NavigationMergeIndexLibrary        = 300;
		public const int NavigationMergeIndexUOMs           = 400;
		public const int NavigationMergeIndexMyPIANO        = 500;
		public const int NavigationMergeIndexNotification   = 600;
		public const int NavigationMergeIndexContacts       = 700;
		public const int NavigationMergeIndexAnalysis       = 800;
		public const int NavigationMergeIndexEventFrames    = 900;
        public const int NavigationMergeIndexAnalysisManagement = 1000;

		/// <summary>
		/// These values are compared against the MergeIndex of top-level and nested menu items when
		/// merging. A plug-in's own menu item lands beside the host item that has the same value,
		/// or between host items whose values bracket it.
		/// </summary>
		public const int MenuMergeIndexFile          = 100;
		public const int MenuMergeIndexFileInsert    = 150;
		public const int MenuMergeIndexSearch        = 200;
		public const int MenuMergeIndexSearchInsert  = 250;
		public const int MenuMergeIndexView          = 300;
		public const int MenuMergeIndexViewPalette   = 315;
		public const int MenuMergeIndexViewInsert    = 350;
		public const int MenuMergeIndexGo            = 400;
		public const int MenuMergeIndexTools         = 500;
		public const int MenuMergeIndexToolsInsert   = 550;
		public const int MenuMergeIndexHelp          = 900;
		public const int MenuMergeIndexHelpInsert    = 950;

		private AFExplorerPlugIn hostPlugIn;
		private ToolStripButton navigationButton;
		private Control browserControl;
		private Control viewerControl;
		private Color headerColor = Color.Gray;
        private bool disposed = false;

		/// <summary>
		/// Constructor used by derived classes.
		/// </summary>
		/// <remarks>
		/// Caller must provide a host plug-in object that is not null.
        /// 
        /// This constructor will throw an exception if the plug-in is hidden. Make sure
        /// to set the plug-in to visible before constructing it or pass in a null host
        /// plug-in in order to allow it to be constructed.
		/// </remarks>
		///  <param name="hostPlugIn">Object exposing AFExplorer's browser and viewer panels, as well as the Standard MenuStrip and ToolStrip.</param>
		/// <param name="name">Non-localized string name (AFNavigationPlugIn.Name).</param>
		/// <param name="text">Localized string to display (AFNavigatorPlugIn.Text).</param>
		/// <param name="image">Image to display adjacent to AFNavigationPlugIn.Text.</param>
		/// <param name="mergeIndex">Value used to order the plug-in visually relative to sibling plug-ins.</param>
		protected AFNavigatorPlugIn(AFExplorerPlugIn hostPlugIn, string name, string text, Image image, int mergeIndex)
		{
            // With a null host nothing is wired up and navigationButton stays null. Name, Text,
            // IsActive and Activate then dereference null, so such an instance is only good for
            // inspecting its type.
            if (hostPlugIn != null)
            {
                // This check comes before any UI is built, so a refused type leaves no button or
                // Go entry behind.
                if (hostPlugIn.IsTypeHidden(this.GetType()))
                {
                    throw new ArgumentException("This plugin type is hidden.");
                }

                this.hostPlugIn = hostPlugIn;

                // Construct a button suitable for use in a tool strip
                navigationButton = new ToolStripButton(text);
                navigationButton.Name = name;
                navigationButton.ImageAlign = ContentAlignment.MiddleLeft;
                navigationButton.ImageTransparentColor = Color.Magenta;
                navigationButton.Image = image;
                navigationButton.Image = navigationButton.Image;
                navigationButton.Margin = new Padding(0);
                navigationButton.Padding = new Padding(2);
                navigationButton.MergeIndex = mergeIndex;
                // The button carries its plug-in in Tag, and the Go item carries the button in Tag
                // (see GoItemClicked).
                navigationButton.Tag = this;

                // Insert the new button among the others in the button column
                NavigatorParent navigatorParent = hostPlugIn.NavigatorParent;

                if (navigatorParent != null)
                {
                    bool inserted = false;

                    for (int index = 0; index < navigatorParent.ToolStripItems.Count; ++index)
                    {
                        // The new button goes before the first button with a strictly larger
                        // MergeIndex, so buttons with equal values keep their registration order.
                        // For example, with existing values 100 and 300, a new 200 is inserted at
                        // position 1.
                        if (mergeIndex < navigatorParent.ToolStripItems[index].MergeIndex)
                        {
                            navigatorParent.Insert(index, navigationButton);
                            inserted = true;
                            break;
                        }
                    }

                    // This also covers an empty column and an index larger than every existing
                    // one.
                    if (inserted == false)
                    {
                        navigatorParent.Add(navigationButton);
                    }
                }

                // Construct a menu item corresponding to the navigation button for use in the Go -> menu
                ToolStripMenuItem goMenuItem = hostPlugIn.StandardGoMenuItem;

                if (goMenuItem != null)
                {
                    var goItem = new ToolStripMenuItem(text);
                    goItem.Name = name;
                    goItem.Image = image;
                    goItem.MergeIndex = mergeIndex;
                    // GoItemClicked casts this Tag back to ToolStripButton. Any other value makes
                    // the menu item do nothing when clicked.
                    goItem.Tag = navigationButton;

                    // The sole purpose of this event handler is to let us forward the click event to the navigation item
                    goItem.Click += new EventHandler(GoItemClicked);

                    // Set the merge index hot keys
                    switch (mergeIndex)
                    {
                        // Navigation Items
                        case NavigationMergeIndexElements:
                            goItem.ShortcutKeys = Keys.Control | Keys.D1; // Ctrl + 1
                            break;
                        case NavigationMergeIndexTransfers:
                            goItem.ShortcutKeys = Keys.Control | Keys.D2; // Ctrl + 2
                            break;
                        case NavigationMergeIndexLibrary:
                            goItem.ShortcutKeys = Keys.Control | Keys.D3; // Ctrl + 3
                            break;
                        case NavigationMergeIndexUOMs:
                            goItem.ShortcutKeys = Keys.Control | Keys.D4; // Ctrl + 4
                            break;
                        case NavigationMergeIndexMyPIANO:
                            goItem.ShortcutKeys = Keys.Control | Keys.D5; // Ctrl + 5
                            break;
                        case NavigationMergeIndexNotification:
                            goItem.ShortcutKeys = Keys.Control | Keys.D6; // Ctrl + 6
                            break;
                        case NavigationMergeIndexContacts:
                            goItem.ShortcutKeys = Keys.Control | Keys.D7; // Ctrl + 7
                            break;
                        case NavigationMergeIndexAnalysis:
                            goItem.ShortcutKeys = Keys.Control | Keys.D8; // Ctrl + 8
                            break;
                        case NavigationMergeIndexEventFrames:
                            goItem.ShortcutKeys = Keys.Control | Keys.D9; // Ctrl + 9
                            break;
                        case NavigationMergeIndexAnalysisManagement:
                            goItem.ShortcutKeys = Keys.Control | Keys.D0; // Ctrl + 0
                            break;
                    }

                    // Insert the new menu item among the others in the dropdown
                    bool foundIndex = false;

					for (int index = 0; index < goMenuItem.DropDownItems.Count; ++index)
					{
						// Equal values always come before the insertion point, so every one of
						// them is seen here. A later plug-in registering an index already taken
						// loses its shortcut, and the first one keeps the Ctrl+digit.
						if (mergeIndex == goMenuItem.DropDownItems[index].MergeIndex)
						{
							goItem.ShortcutKeys = Keys.None;
						}

                        if (mergeIndex < goMenuItem.DropDownItems[index].MergeIndex)
                        {
                            goMenuItem.DropDownItems.Insert(index, goItem);
                            foundIndex = true;
                            break;
                        }
                    }

                    if (foundIndex == false)
                    {
                        goMenuItem.DropDownItems.Add(goItem);
                    }
                }

                // Only these two indices get a non-default color. A derived constructor runs after
                // this one, so it can still override HeaderColor.
                if (mergeIndex == NavigationMergeIndexAnalysisManagement) // slightly lighter than NavigationMergeIndexNotification
                {
                    HeaderColor = Color.FromArgb(255, 255, 218, 181);
                }
                else if (mergeIndex == NavigationMergeIndexNotification) // Topic pages color
                {
                    HeaderColor = Color.FromArgb(255, 246, 210, 86);
                }
            }
		}

		/// <summary>
		/// This constructor exists for the purpose of binary backwards compatibility. 
		/// It takes a mandatory name parameter since many plugins use the same string for the Name and Text.
		/// </summary>
		/// <param name="hostPlugIn">Object exposing AFExplorer's browser and viewer panels, as well as the Standard MenuStrip and ToolStrip.</param>
		/// <param name="name">Non-localized string name (AFNavigationPlugIn.Name).</param>
		/// <param name="image">Image to display adjacent to AFNavigationPlugIn.Text.</param>
		/// <param name="mergeIndex">Value used to order the plug-in visually relative to sibling plug-ins.</param>
		[Obsolete("Replace with calling the constructor which takes both non-localized name, as well as a localized title.")]
		protected AFNavigatorPlugIn(AFExplorerPlugIn hostPlugIn, string name, Image image, int mergeIndex)
			: this(hostPlugIn, name, /* text */ name, image, mergeIndex)
		{
		}

		/// <summary>
		/// Navigation plug-ins should implement this method to create a tree view node browser.
		/// </summary>
		public abstract Control GetBrowserControl();

		/// <summary>
		/// Navigation plug-ins should implement this method to create a rich viewer control.
		/// </summary>
		public abstract Control GetViewerControl();

		/// <summary>
		/// Finalizer for the <see cref="AFNavigatorPlugIn"/> class.
		/// </summary>
		~AFNavigatorPlugIn()
		{
			// The finalizer passes false, so controls are never touched from the finalizer thread
			// and only the disposed flag is set.
			Dispose(false);
		}

		/// <summary>
		/// Dispose of all related resources via Dispose Pattern
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Non-localized name of the plug-in.
		/// </summary>
		public string Name
		{
			get
			{
				return this.NavigationButton.Name;
			}
		}

		/// <summary>
		/// Localized name of the plug-in.
		/// </summary>
		public string Text
		{
			get
			{
				return this.NavigationButton.Text;
			}
		}

		/// <summary>
		/// Determines if the plug-in is the currently selected plug-in.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return this.NavigationButton.Checked;
			}
		}

		/// <summary>
		/// Activates the plug-in.
		/// </summary>
		public void Activate()
		{
			this.NavigationButton.PerformClick();
		}

		/// <summary>
		/// Object exposing AFExplorer's browser and viewer panels, as well as the Standard MenuStrip and ToolStrip.
		/// </summary>
		public AFExplorerPlugIn HostPlugIn
		{
			get
			{
				return this.hostPlugIn;
			}
		}

		/// <summary>
		/// Navigation button for use in a tool strip.
		/// </summary>
		public ToolStripButton NavigationButton
		{
			get
			{
				return this.navigationButton;
			}
		}

		/// <summary>
		/// List of objects currently being displayed in the browser tree.
		/// </summary>
		/// <remarks>Will return null if the browser is not it list mode or is not loaded.</remarks>
		public virtual List<object> CurrentBrowserRoots
		{
			get
			{
				try
				{
					List<object> rootList = new List<object>();
					// Reading BrowserControl builds the browser on demand, so even a read of this
					// property can create the browser and add it, hidden, to the panel.
					AFTreeView afTV = this.BrowserControl as AFTreeView;

					// This returns null rather than an empty list when the browser is not an
					// AFTreeView or has no nodes. Nodes that are not AFTreeNode, or that have no
					// AFObject, are skipped, so the list can be empty while nodes exist. Any
					// exception also yields null.
					if (afTV != null && afTV.Nodes != null && afTV.Nodes.Count > 0)
					{
						foreach (TreeNode node in afTV.Nodes)
						{
							AFTreeNode afTN = node as AFTreeNode;
							if (afTN != null && afTN.AFObject != null)
							{
								rootList.Add(afTN.AFObject);
							}
						}
						return rootList;
					}
				}
				catch (Exception)
				{
				}
				return null;
			}
			set
			{
				try
				{
					AFTreeView afTV = this.BrowserControl as AFTreeView;

					if (afTV != null)
					{
						// The whole list is handed to AFSelect with no context or path. Failures
						// are swallowed.
						afTV.AFSelect(value, null, null);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Currently selected object in the browser.
		/// </summary>
		/// <remarks>Will return null if the browser is not loaded.</remarks>
		public virtual object CurrentBrowserSelection
		{
			get
			{
				try
				{
					AFTreeView afTV = this.BrowserControl as AFTreeView;

					if (afTV != null)
					{
						return afTV.AFSelection;
					}
				}
				catch (Exception)
				{
				}
				return null;
			}
			set
			{
				try
				{
					// A null value is ignored, so the selection cannot be cleared through this
					// property.
					if (value == null)
					{
						return;
					}

                    string path = null;
                    AFTreeView afTV = this.BrowserControl as AFTreeView;

                    if (afTV != null)
                    {
                        afTV.AFSelect(value, null, path);
                    }
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Currently selected object in the Viewer.
		/// </summary>
		/// <remarks>
		/// Will return null if there is no selection or if the plug-in's Viewer is not using AFViewControl.
		/// </remarks>
		public virtual object CurrentViewerSelection
		{
			get
			{
				try
				{
					AFViewControl afVC = this.ViewerControl as AFViewControl;

					if (afVC != null)
					{
						return afVC.AFSelection;
					}
				}
				catch (Exception)
				{
				}
				return null;
			}
			set
			{
				try
				{
					AFViewControl afVC = this.ViewerControl as AFViewControl;

					if (afVC != null)
					{
						afVC.AFSelection = value;
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Gets the header color.
		/// </summary>
		/// <value>The color of the header.</value>
		public Color HeaderColor
		{
			get
			{
				return this.headerColor;
			}
			set
			{
				this.headerColor = value;
			}
		}

		/// <summary>
		/// Navigation plug-ins can call this property to access their own browser control.
		/// </summary>
		protected Control BrowserControl
		{
			get
			{
				// Construct view on demand

				if (this.browserControl == null)
				{
					// When GetBrowserControl returns null nothing is cached, so it is called again
					// on every access.
					this.browserControl = GetBrowserControl();

					if (this.browserControl != null)
					{
						// The browser is hidden before it is added so it does not show over the
						// active plug-in's browser. Visibility is switched in OnSelected and
						// OnDeselected.
						this.browserControl.Visible = false;
						this.hostPlugIn.BrowserPanel.Controls.Add(this.browserControl);
						this.browserControl.Dock = DockStyle.Fill;
					}
				}

				return this.browserControl;
			}
		}

		/// <summary>
		/// Navigation plug-ins can call this property to access their own viewer control.
		/// </summary>
		protected Control ViewerControl
		{
			get
			{
				// Construct view on demand

				if (this.viewerControl == null)
				{
					this.viewerControl = GetViewerControl();

					if (this.viewerControl != null)
					{
						this.viewerControl.Visible = false;
						this.hostPlugIn.ViewerPanel.Controls.Add(this.viewerControl);
						// Index 0 puts the viewer at the front of the z-order. Docking is laid out
						// from the highest index down, so the front control fills whatever space
						// the panel's other docked controls leave.
						this.hostPlugIn.ViewerPanel.Controls.SetChildIndex(this.viewerControl, 0);
						this.viewerControl.Dock = DockStyle.Fill;
						this.viewerControl.Location = this.hostPlugIn.ErrorLabel.Location;
					}
				}

				return this.viewerControl;
			}
		}

		/// <summary>
		/// Called when the plug-in becomes the active navigation plug-in.
		/// </summary>
		/// <remarks>
		/// If derived type overrides this method, it must call this base class
		/// call first to ensure it is merged properly.
		/// </remarks>
		protected virtual void MergeMenuStrip()
		{
			MenuStrip mergeMenu = GetMergeMenu();
			MenuStrip menuStrip = this.HostPlugIn.StandardMenu;

			if (mergeMenu != null && menuStrip != null)
			{
				menuStrip.SuspendLayout();

				foreach (ToolStripMenuItem menuItem in mergeMenu.Items)
				{
					// MyMergeMenu pairs menus only by equal MergeIndex. Forcing Tools to
					// MenuMergeIndexTools makes its children merge into the host's Tools menu
					// instead of adding a second Tools entry. Only the first matching item is
					// adjusted.
					if (menuItem != null && string.Equals("msiTools", menuItem.Name, StringComparison.Ordinal) && menuItem.MergeIndex != AFNavigatorPlugIn.MenuMergeIndexTools)
					{
						// Reset the merge index so that the tools menu will be placed in the expected place when merging.
						menuItem.MergeIndex = AFNavigatorPlugIn.MenuMergeIndexTools;
						break;
					}
				}

				// Merge all mergable menu items into AFExplorer main menu.
				MyMergeMenu(menuStrip.Items, mergeMenu.Items);

				menuStrip.ResumeLayout();
			}
		}

		/// <summary>
		/// Called when the plug-in is no longer the active navigation plug-in.
		/// </summary>
		/// <remarks>
		/// If derived type overrides this method, must call this base class
		/// call last to ensure it is reverted properly.
		/// </remarks>
		protected virtual void RevertMergeMenuStrip()
		{
			MenuStrip mergeMenu = GetMergeMenu();
			MenuStrip menuStrip = this.HostPlugIn.StandardMenu;

			if (mergeMenu != null && menuStrip != null)
			{
				menuStrip.SuspendLayout();

				// Revert all mergable menu items in AFExplorer main menu.
				MyRevertMergeMenu(menuStrip.Items, mergeMenu.Items);

				menuStrip.ResumeLayout();
			}
		}

		/// <summary>
		/// Merges all mergable menu items from one menu strip to another
		/// </summary>
		/// <param name="hostItems">destination menu strip</param>
		/// <param name="mergeItems">source menu strip</param>
		private void MyMergeMenu(ToolStripItemCollection hostItems, ToolStripItemCollection mergeItems)
		{
			// This is a two-pointer walk that assumes both collections are sorted ascending by
			// MergeIndex. Adding or inserting a ToolStripItem into another collection removes it
			// from its current owner, so after a move the next merge item slides into the same
			// mergeIndex slot. That is why mergeIndex is not advanced there. For example, host
			// [100, 300, 900] and merge [200, 500] become host [100, 200, 300, 500, 900].
			int hostIndex = 0;
			int mergeIndex = 0;
			// Check merge items that need to be merged into AFExplorer main menu
			while (mergeIndex < mergeItems.Count)
			{
				ToolStripItem mergeItem = mergeItems[mergeIndex];

				if (hostIndex >= hostItems.Count)
				{
					// merge all remaining merge items into AFExplorer main menu
					mergeItem.Tag = this;
					// Tag = this marks the items this plug-in moved, and MyRevertMergeMenu relies
					// on that mark to find them again.
					// Adding an item to another collection takes it from its owner on .NET, not on Mono: take it out first (a Remove after the Add leaves it without an owner, unpainted).
					if (mergeItems.Contains(mergeItem)) mergeItems.Remove(mergeItem);
					hostItems.Add(mergeItem);
					++hostIndex;
				}
				else
				{
					ToolStripItem hostItem = hostItems[hostIndex];

					// On equal indices, both sides must be non-empty submenus and the host item
					// must be untagged, meaning it belongs to the host and was not moved in by a
					// merge. Only then are their children merged. Otherwise only the host pointer
					// advances, so the merge item ends up after all host items with that value.
					if (hostItem.MergeIndex == mergeItem.MergeIndex)
					{
						ToolStripMenuItem hostcheckItem = hostItem as ToolStripMenuItem;
						ToolStripMenuItem mergecheckItem = mergeItem as ToolStripMenuItem;
						// Check whether the hostItem and mergeItem are the same submenu. 
						if (hostcheckItem != null && 
							hostcheckItem.DropDownItems.Count > 0 &&
							hostcheckItem.Tag == null && 
							mergecheckItem != null && 
							mergecheckItem.DropDownItems.Count > 0)
						{
							// If the hostItem and mergeItem are the same submenu. Merge their sub-menu items.
							MyMergeMenu(hostcheckItem.DropDownItems, mergecheckItem.DropDownItems);
							// The merge submenu itself stays in the source; only its children
							// moved.
							hostIndex++;
							mergeIndex++;
						}
						else
						{
							++hostIndex;
						}
					}
					else if (mergeItem.MergeIndex < hostItem.MergeIndex)
					{
						// Insert merge item
						mergeItem.Tag = this;
						if (mergeItems.Contains(mergeItem)) mergeItems.Remove(mergeItem);
						hostItems.Insert(hostIndex, mergeItem);
						++hostIndex;
					}
					else
					{
						// check the next host item.
						++hostIndex;
					}
				}
			}
		}

		/// <summary>
		/// Unmerges all mergable menu items from one menu strip.
		/// </summary>
		/// <param name="hostItems">destination menu strip</param>
		/// <param name="mergeItems">source menu strip</param>
		private void MyRevertMergeMenu(ToolStripItemCollection hostItems, ToolStripItemCollection mergeItems)
		{
			// This walks the host collection and moves every item tagged by this plug-in back into
			// the source at the spot that keeps ascending MergeIndex order. A moved item leaves
			// hostItems, so hostIndex is not advanced after a move.
			int hostIndex = 0;
			int mergeIndex = 0;
			while (hostIndex < hostItems.Count)
			{
				ToolStripItem hostItem = hostItems[hostIndex];
				if (hostItem.Tag == this)
				{
					// Revert merged items
					if (mergeIndex >= mergeItems.Count)
					{
						// remaining merged items should all be added back.
						if (hostItems.Contains(hostItem)) hostItems.Remove(hostItem);
						mergeItems.Add(hostItem);
						++mergeIndex;
					}
					else
					{
						ToolStripItem mergeItem = mergeItems[mergeIndex];
						// Put merged items back in its original order
						if (hostItem.MergeIndex < mergeItem.MergeIndex)
						{
							if (hostItems.Contains(hostItem)) hostItems.Remove(hostItem);
							mergeItems.Insert(mergeIndex, hostItem);
							++mergeIndex;
						}
						else
						{
							// The host item is larger, so it stays put while the source pointer
							// moves on. The same host item is examined again on the next pass.
							++mergeIndex;
						}
					}
				}
				else
				{
					// unmerged items
					if (mergeIndex >= mergeItems.Count)
					{
						// check the next host item.
						++hostIndex;
					}
					else
					{
						ToolStripItem mergeItem = mergeItems[mergeIndex];

						// The source submenu may be empty by now, because its children are still
						// in the host. So unlike the merge side, no Count check is made on
						// mergecheckItem.
						if (hostItem.MergeIndex == mergeItem.MergeIndex)
						{
							ToolStripMenuItem hostcheckItem = hostItem as ToolStripMenuItem;
							ToolStripMenuItem mergecheckItem = mergeItem as ToolStripMenuItem;
							// Check whether the hostItem and mergeItem are the same submenu. 
							if (hostcheckItem != null && hostcheckItem.DropDownItems.Count > 0
								&& hostcheckItem.Tag == null && mergecheckItem != null)
							{
								// If the hostItem and mergeItem are the same submenu. Revert their sub-menu items.
								MyRevertMergeMenu(hostcheckItem.DropDownItems, mergecheckItem.DropDownItems);
								++hostIndex;
								++mergeIndex;
							}
							else
							{
								++mergeIndex;
							}
						}
						else
						{
							// Each pass either advances one pointer or removes a host item, so the
							// loop ends.
							++hostIndex; // check the next host item.
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when the plug-in becomes the active navigation plug-in.
		/// </summary>
		protected void MergeToolStrip()
		{
			ToolStrip mergeToolStrip = GetMergeToolStrip();
			ToolStrip toolStrip = this.HostPlugIn.StandardToolStrip;

			if (mergeToolStrip != null && toolStrip != null)
			{
				int index = 0;
				toolStrip.SuspendLayout();

				// Host items whose MergeIndex is negative (the default is -1) form a leading
				// block. The plug-in's items go right after that block.
				foreach (ToolStripItem hostItem in toolStrip.Items)
				{
					if (hostItem.MergeIndex >= 0)
					{
						break;
					}
					++index;
				}

				// Inserting at a fixed index while walking backwards keeps the original order.
				// Each insert also removes the item from mergeToolStrip, and the backward walk
				// keeps the remaining indices valid. For example, [A, B, C] inserted at 2 as C,
				// then B, then A ends up as A, B, C.
				for (int item = mergeToolStrip.Items.Count - 1; item >= 0; --item)
				{
					ToolStripItem mergeItem = mergeToolStrip.Items[item];
					mergeItem.Tag = this;
					toolStrip.Items.Insert(index, mergeItem);
				}

				toolStrip.ResumeLayout();
			}
		}

		/// <summary>
		/// Called when the plug-in is no longer the active navigation plug-in.
		/// </summary>
		protected void RevertMergeToolStrip()
		{
			ToolStrip mergeToolStrip = GetMergeToolStrip();
			ToolStrip toolStrip = this.HostPlugIn.StandardToolStrip;

			if (mergeToolStrip != null && toolStrip != null)
			{
				toolStrip.SuspendLayout();

				// The backward walk means removing an item never skips the next one, and Insert(0)
				// in reverse restores the original order.
				for (int item = toolStrip.Items.Count - 1; item >= 0; --item)
				{
					ToolStripItem hostItem = toolStrip.Items[item];

					if (hostItem.Tag == this)
					{
						mergeToolStrip.Items.Insert(0, hostItem);
					}
				}

				toolStrip.ResumeLayout();
			}
		}

		/// <summary>
		/// Dismisses the last error message and turns off the red error bar.
		/// </summary>
		protected void ResetError()
		{
			// Only the active plug-in clears the bar, so an inactive plug-in cannot hide another
			// plug-in's error.
			if (this.IsActive)
			{
				this.HostPlugIn.ErrorLabel.Visible = false;
			}
		}

		/// <summary>
		/// Dispose of all related resources
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Only controls that were actually created are disposed, together with the button. The
			// flag is set even on the finalizer path.
			if (!this.disposed)
			{
				// If disposing equals true, dispose all managed resources.
				if (disposing)
				{
					// Dispose managed resources.
					if (viewerControl != null)
					{
						viewerControl.Dispose();
					}

					if (browserControl != null)
					{
						browserControl.Dispose();
					}

					if (navigationButton != null)
					{
						navigationButton.Dispose();
					}
				}
			}

			this.disposed = true;
		}

		/// <summary>
		/// Control exposes the currently connected AFDatabase.
		/// </summary>
		public virtual AFDatabase Database
		{
			get
			{
				return this.hostPlugIn.Database;
			}

			set
			{
				// The assigned value is discarded. The database always comes from the host unless
				// a derived class overrides this.
				return;
			}
		}

		/// <summary>
		/// Navigation plug-ins should implement this method if they have their own merge menu.
		/// </summary>
		public virtual MenuStrip GetMergeMenu()
		{
			return null;
		}

		/// <summary>
		/// Navigation plug-ins should implement this method if they have their own merge tool strip.
		/// </summary>
		public virtual ToolStrip GetMergeToolStrip()
		{
			return null;
		}

		/// <summary>
		/// Current state of the navigation plug-in that can be serialized and undone/redone in AFExplorer's history collection.
		/// </summary>
		public virtual AFHistoryItem AFCurrentState
		{
			get
			{
				// The base state holds no data. RaiseHistoryAdded sets PlugIn, so overrides need
				// not set it.
				return new AFHistoryItem(this, null);
			}
			set
			{
				// Restoring a history item in the base class only clears the error bar.
				ResetError();
			}
		}

		/// <summary>
		/// Called when the user clicks Apply or Ok after changing a property;
		/// </summary>
		public virtual void OnApplyChanges(object sender, CancelEventArgs e)
		{
			return;
		}

		/// <summary>
		/// Called after OnApplyChanges;
		/// </summary>
		public virtual void OnCancelChanges(object sender, EventArgs e)
		{
			return;
		}

		/// <summary>
		/// Called when the user switches away from this navigation plug-in.
		/// </summary>
		/// <remarks>Navigation plug-ins can override this method.</remarks>
		public virtual void OnDeselected(object sender, EventArgs e)
		{
			// If the controls have not been created yet, reading these properties creates them
			// here, hidden.
			if (this.BrowserControl != null)
			{
				this.BrowserControl.Visible = false;
			}

			if (this.ViewerControl != null)
			{
				this.ViewerControl.Visible = false;
			}

			RevertMergeMenuStrip();
			RevertMergeToolStrip();
		}

		/// <summary>
		/// Called when the user switches to this navigation plug-in.
		/// </summary>
		public virtual void OnSelected(object sender, EventArgs e)
		{
			try
			{
				// Both controls are made visible before any focus call, because a hidden control
				// cannot take focus.
				if (this.BrowserControl != null)
				{
					this.BrowserControl.Visible = true;
				}

				if (this.ViewerControl != null)
				{
					this.ViewerControl.Visible = true;
				}

				// The browser takes focus unless the browser or the viewer already holds it. The
				// viewer is focused only when there is no browser.
				if (this.BrowserControl != null && !this.BrowserControl.ContainsFocus)
				{
					if (this.ViewerControl == null || !this.ViewerControl.ContainsFocus)
					{
						this.BrowserControl.Focus();
					}
				}
				else if (this.BrowserControl == null && this.ViewerControl != null && !this.ViewerControl.ContainsFocus)
				{
					this.ViewerControl.Focus();
				}

				this.HostPlugIn.StatusStripText = this.Name;
				this.HostPlugIn.ViewerHeaderText = this.Name;
				this.HostPlugIn.StatusStripID = string.Empty;
				this.HostPlugIn.HeaderColor = this.HeaderColor;

				// Menus and tool strip are merged after the host header is updated. OnDeselected
				// reverts them when another plug-in is chosen.
				MergeMenuStrip();
				MergeToolStrip();
				ResetError();

				// History is recorded last, so the captured state is the one now on screen. An
				// exception earlier in this block skips this step and is only traced.
				RaiseHistoryAdded();
			}
			catch (Exception E)
			{
				Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Unexpected error selecting navigation plugin: {0}", E.Message));
			}

		}

		/// <summary>
		/// Called when the user modifies a screen location or application resource.
		/// </summary>
		public virtual void OnCommit(object sender, CancelEventArgs e)
		{
		}

		/// <summary>
		/// Called when the navigation plug-in is closed.
		/// </summary>
		/// <remarks>Navigation plug-ins can override this method.</remarks>
		public virtual void OnClosed(object sender, EventArgs e)
		{
			try
			{
				if (browserControl != null)
				{
					// Disposing removes the controls from the host panels. Nulling the fields
					// makes the next access rebuild them through GetBrowserControl and
					// GetViewerControl. The button and the Go entry remain.
					browserControl.Dispose();
				}

				if (viewerControl != null)
				{
					viewerControl.Dispose();
				}

				this.browserControl = null;
				this.viewerControl = null;
			}
			catch (Exception E)
			{
				Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Unexpected error closing navigation plugin: {0}", E.Message));
			}
		}

		/// <summary>
		/// Called by AFExplorer to show the properties window
		/// </summary>
		/// <param name="afobject">The AFObjectto be edited</param>
		/// <param name="afcontext">The context of the selected object</param>
		/// <param name="afpath">The selection path</param>
		/// <param name="afselection">The actual selected object</param>
		/// <param name="readOnly">Show properties in read-only mode.</param>
		public virtual void ShowProperties(object afobject, object afcontext, string afpath, object afselection, bool readOnly)
		{
		}

		/// <summary>
		/// Wrapper API for secondary object to notify its parent that its afTreeView selection has been changed.
		/// </summary>
		public virtual void BrowserAfterSelectCalled(object selection)
		{
			// The selection argument is not forwarded; handlers receive EventArgs.Empty.
			OnBrowserAfterSelectCalled(System.EventArgs.Empty);
		}

		/// <summary>
		/// Search identity for plugin to check whether it is to be executed when search toolbox wants to do so.
		/// Do not set this normally; just read it.  Default implementation should work for inherited classes.
		/// </summary>
		public AFIdentity SearchIdentity
		{
			get { return this.mSearchIdentity; }
			protected set { this.mSearchIdentity = value; }
		}

		/// <summary>
		/// Identifire for search identity
		/// </summary>
		private AFIdentity mSearchIdentity;

		/// <summary>
		/// Called when user change browsing object in the AFTreeView of the parent object
		/// </summary>
		/// <remarks>
		/// Derived class can override this events the parent AFTreeView browser afterCheckchanged event.
		/// </remarks>
		public event EventHandler<EventArgs> BrowserAfterSelect;

		/// <summary>
		/// BrowserAfterSelect API
		/// </summary>
		private void OnBrowserAfterSelectCalled(EventArgs e)
		{
			try
			{
				// Exceptions from handlers are swallowed, and a throwing handler stops the
				// handlers after it in the invocation list.
				if (BrowserAfterSelect != null)
				{
					BrowserAfterSelect(this, e);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Called when a key is released.
		/// </summary>
		/// <param name="e">KeyEventArgs</param>
		public virtual void WantsKeyUp(KeyEventArgs e)
		{
			return;
		}

		/// <summary>
		/// Called when the viewer menu is activeated
		/// </summary>
		/// <remarks>
		/// Derived class should override the ViewerMenuActiveEventHandler events. 
		/// </remarks>
		protected event EventHandler<MenuEventEventArgs> ViewerMenuActiveEventHandler;

		/// <summary>
		/// Wrapper for ViewerMenuActiveEventHandler
		/// </summary>
		protected virtual void OnViewerMenuActive(MenuEventEventArgs e)
		{
			try
			{
				// Copy to a temporary variable to be thread-safe.
				EventHandler<MenuEventEventArgs> handler = ViewerMenuActiveEventHandler;

				if (handler != null)
				{
					handler(this, e);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Called when the viewer menu is activeated
		/// </summary>
		/// <remarks>
		/// Derived class can override this events to detect click event of all default viewer menu item.
		/// </remarks>
		public event EventHandler<MenuEventEventArgs> ViewerMenuActive
		{
			add
			{
				// Subscribing builds the viewer on demand. If the viewer is not an AFViewControl,
				// the subscription is silently dropped.
				AFViewControl viewControl = this.ViewerControl as AFViewControl;
				if (viewControl == null)
				{
					// do nothing
					return;
				}
				viewControl.ViewerMenuActive -= new EventHandler<MenuEventEventArgs>(afViewControl_ViewerMenuActive);
				viewControl.ViewerMenuActive += new EventHandler<MenuEventEventArgs>(afViewControl_ViewerMenuActive);
				ViewerMenuActiveEventHandler += (EventHandler<MenuEventEventArgs>)value;
			}

			remove
			{
				AFViewControl viewControl = this.ViewerControl as AFViewControl;
				if (viewControl == null)
				{
					// do nothing
					return;
				}
				// Delegates compare by target and method, so a new delegate here removes the one
				// added earlier.
				ViewerMenuActiveEventHandler -= (EventHandler<MenuEventEventArgs>)value;
				if (ViewerMenuActiveEventHandler == null)
				{
					viewControl.ViewerMenuActive -= new EventHandler<MenuEventEventArgs>(afViewControl_ViewerMenuActive);
				}
			}
		}

		/// <summary>
		/// Event handler for afViewControl_ViewerMenuActive
		/// </summary>
		private void afViewControl_ViewerMenuActive(object sender, MenuEventEventArgs e)
		{
			OnViewerMenuActive(e);
		}

		/// <summary>
		/// Called when the viewer is loaded
		/// </summary>
		/// <remarks>
		/// Derived class should override the ViewerLoadedEventHandler events. 
		/// </remarks>
		protected event EventHandler<EventArgs> ViewerLoadedEventHandler;

		/// <summary>
		/// Wrapper for ViewerLoadedEventHandler
		/// </summary>
		protected virtual void OnViewerLoaded(EventArgs e)
		{
			try
			{
				// Copy to a temporary variable to be thread-safe.
				EventHandler<EventArgs> handler = ViewerLoadedEventHandler;

				if (handler != null)
				{
					handler(this, e);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Called when the current Viewer has loaded.
		/// </summary>
		/// <remarks>
		/// Derived class can override this events to perform any post load actions on their viewers, if any.
		/// </remarks>
		public event EventHandler<EventArgs> ViewerLoaded
		{
			add
			{
				// Subscribing builds the viewer on demand. If the viewer is not an AFViewControl,
				// the subscription is silently dropped.
				AFViewControl viewControl = this.ViewerControl as AFViewControl;
				if (viewControl == null)
				{
					// do nothing
					return;
				}
				viewControl.ViewerLoaded -= new EventHandler<EventArgs>(afViewControl_ViewerLoaded);
				viewControl.ViewerLoaded += new EventHandler<EventArgs>(afViewControl_ViewerLoaded);
				ViewerLoadedEventHandler += (EventHandler<EventArgs>)value;
			}

			remove
			{
				AFViewControl viewControl = this.ViewerControl as AFViewControl;
				if (viewControl == null)
				{
					// do nothing
					return;
				}
				ViewerLoadedEventHandler -= (EventHandler<EventArgs>)value;
				if (ViewerLoadedEventHandler == null)
				{
					viewControl.ViewerLoaded -= new EventHandler<EventArgs>(afViewControl_ViewerLoaded);
				}
			}
		}

		/// <summary>
		/// Event handle for afViewControl_ViewerLoaded event
		/// </summary>
		private void afViewControl_ViewerLoaded(object sender, EventArgs e)
		{
			OnViewerLoaded(e);
		}

		/// <summary>
		/// Called when the broweser treeview menu is activeated
		/// </summary>
		/// <remarks>
		/// Derived class should override the BrowserLoadedEventHandler events. 
		/// </remarks>
		protected event EventHandler<MenuEventEventArgs> BrowserMenuActiveEventHandler;

		/// <summary>
		/// Wrapper for BrowserMenuActiveEventHandler
		/// </summary>
		protected virtual void OnBrowserMenuActive(MenuEventEventArgs e)
		{
			try
			{
				// Copy to a temporary variable to be thread-safe.
				EventHandler<MenuEventEventArgs> handler = BrowserMenuActiveEventHandler;

				if (handler != null)
				{
					handler(this, e);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Called when the broweser treeview menu is activeated
		/// </summary>
		/// <remarks>
		/// Derived class can override this events to detect click event of all default browser menu item.
		/// </remarks>
		public event EventHandler<MenuEventEventArgs> BrowserMenuActive
		{
			add
			{
				// Subscribing builds the browser on demand. If the browser is not an AFTreeView,
				// the subscription is silently dropped.
				AFTreeView afTV = this.BrowserControl as AFTreeView;
				if (afTV == null)
				{
					// do nothing
					return;
				}
				afTV.BrowserMenuActive -= new EventHandler<MenuEventEventArgs>(afViewControl_BrowserMenuActive);
				afTV.BrowserMenuActive += new EventHandler<MenuEventEventArgs>(afViewControl_BrowserMenuActive);
				BrowserMenuActiveEventHandler += (EventHandler<MenuEventEventArgs>)value;
			}

			remove
			{
				AFTreeView afTV = this.BrowserControl as AFTreeView;
				if (afTV == null)
				{
					// do nothing
					return;
				}
				BrowserMenuActiveEventHandler -= (EventHandler<MenuEventEventArgs>)value;
				if (BrowserMenuActiveEventHandler == null)
				{
					afTV.BrowserMenuActive -= new EventHandler<MenuEventEventArgs>(afViewControl_BrowserMenuActive);
				}
			}
		}

		/// <summary>
		/// Event handler for afViewControl_BrowserMenuActive
		/// </summary>
		private void afViewControl_BrowserMenuActive(object sender, MenuEventEventArgs e)
		{
			OnBrowserMenuActive(e);
		}

		/// <summary>
		/// Calls HostPlugIn's RaiseHistoryAdded method (with this.AFCurrentState) to add current state to the AFExplorer history dropdown.
		/// </summary>
		public void RaiseHistoryAdded()
		{
			AFHistoryItem item = this.AFCurrentState;
			// PlugIn is set here so that an override of AFCurrentState does not have to set it.
			item.PlugIn = this;
			this.HostPlugIn.RaiseHistoryAdded(item);
		}

		/// <summary>
		/// Forwards a Go menu item click event to the corresponding button click event.
		/// </summary>
		private void GoItemClicked(object sender, System.EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if (menuItem != null)
			{
				ToolStripButton toolStripButton = menuItem.Tag as ToolStripButton;
				if (toolStripButton != null)
				{
					// A Go item click goes through the same button click as the sidebar, so both
					// paths select the plug-in the same way.
					toolStripButton.PerformClick();
				}
			}
		}

		/// <summary>
		/// Shows the help topic associated with this plugin.
		/// </summary>
		/// <remarks>
		/// Derived types should override this method and provide an appropriate implementation.
		/// </remarks>
		/// <returns>True if the help URL was successfully launched, false otherwise.</returns>
		public virtual bool ShowHelp()
		{
			return false;
		}
	}
}
