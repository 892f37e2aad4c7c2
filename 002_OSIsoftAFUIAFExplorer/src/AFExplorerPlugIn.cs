using OSIsoft.AF;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

#pragma warning disable 1591
#pragma warning disable CA2213 // Disposable fields should be disposed
#pragma warning disable CA1724 // Type names should not match namespaces
#pragma warning disable CA1305 // Specify IFormatProvider
#pragma warning disable CA1715
#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable CA2227 // Collection properties should be read only

namespace OSIsoft.AF.UI.AFExplorer
{
  /// <summary>
  /// Base class that finds controls on the host form by their names and forwards database, commit
  /// and close events to the navigator plug-ins it hosts.
  /// </summary>
  public abstract class AFExplorerPlugIn
  {
    private StringCollection hiddenTypes;
    private Form parentForm;
    private Panel panelBrowser;
    private Panel panelViewer;
    private Panel panelPalette;
    private Label labelError;
    private ToolStrip headerViewer;
    private ToolStrip stripNavigator;
    private ToolStripItemCollection paletteItems;
    private StatusStrip stripStatus;
    private MenuStrip standardMenu;
    private ToolStrip standardToolStrip;
    private AFDatabase database;
    private NavigatorParent mNavigatorParent;

    private TimeSpan initializationTime;
    private TimeSpan databaseLoadTime;
    private List<ToolStripItem> mPreviousButtons;

    private const string singleAmpersand = "&";
    private const string doubleAmpersand = "&&";

    protected AFExplorerPlugIn() { }    

    /// <summary>
    /// Gets/Sets the list of object types that the AF Explorer Application will hide from view. This
    /// allows the host of the AF Explorer to turn off portions of the object model. SetupDisplay is called by 
    /// the viewer prior to objects being displayed so that the AFExplorerPlugin can either hide or disable part of the UI
    /// based on an object's type.
    /// </summary>
    public StringCollection HiddenTypes
    {
      get { return this.hiddenTypes; }
      set { this.hiddenTypes = value; }
    }

    /// <summary>
    /// Gets the AF Navigator container Form.
    /// </summary>
    public Form ParentForm
    {
      get { return this.parentForm; }
    }

    /// <summary>
    /// Gets the AF Navigator Left-Hand Panel (containing the Navigator plugin tool strip and the
    /// search panel.)
    /// </summary>
    public Panel BrowserPanel
    {
      get { return this.panelBrowser; }
    }

    /// <summary>
    /// Gets the AF Navigator viewer panel (populated by the currently selected navigator)
    /// </summary>
    public Panel ViewerPanel
    {
      get { return this.panelViewer; }
    }

    /// <summary>
    /// Gets the AF Navigator palette panel (populated by the currently selected navigator)
    /// </summary>
    public Panel PalettePanel
    {
      get { return this.panelPalette; }
    }

    public Label ErrorLabel
    {
      get { return this.labelError; }
    }

    /// <summary>
    /// Gets the Tool strip that hosts the Navigator PlugIn toolbar items. 
    /// </summary>
    public ToolStrip NavigatorStrip
    {
      get { return this.stripNavigator; }
    }

    /// <summary>
    /// Gets the NavigatorParent control.
    /// </summary>
    public NavigatorParent NavigatorParent
    {
      get { return mNavigatorParent; }
    }

    public ToolStripItemCollection PaletteItems
    {
      get { return paletteItems; }
    }

    public MenuStrip StandardMenu
    {
      get { return standardMenu; }
    }

    public ToolStripMenuItem StandardViewMenuItem
    {
      get
      {
        MenuStrip menu = this.StandardMenu;
        if (menu != null)
        {
          foreach (ToolStripItem item in menu.Items)
          {
            ToolStripMenuItem toolMenu = item as ToolStripMenuItem;
            // The View menu is found by its MergeIndex, not by its text, so localized menu
            // captions still match.
            if (item.MergeIndex == (int)AFMergeMenus.View && toolMenu != null)
            {
              return toolMenu;
            }
          }
        }
        return null;
      }
    }

    public ToolStripMenuItem StandardGoMenuItem
    {
      get
      {
        MenuStrip menu = this.StandardMenu;
        if (menu != null)
        {
          foreach (ToolStripItem item in menu.Items)
          {
            ToolStripMenuItem toolMenu = item as ToolStripMenuItem;
            if (item.MergeIndex == (int)AFMergeMenus.Go && toolMenu != null)
            {
              return toolMenu;
            }
          }
        }
        return null;
      }
    }

    public ToolStrip StandardToolStrip
    {
      get { return standardToolStrip; }
    }

    /// <summary>
    /// Includes tool strip buttons contributed by <paramref name="viewControl"/>
    /// in the standard toolstrip of the container.
    /// </summary>
    /// <param name="viewControl">The view control which contributed <see cref="ToolStripButton"/>s.</param>
    public void IncludePageAdditionToolBarButtons(AFViewControl viewControl)
    {
      var toolStrip = StandardToolStrip;
      if (toolStrip == null)
      {
        return;
      }
      try
      {
        // Buttons added for the previous view are removed first, so that each view's buttons
        // replace the last set instead of piling up.
        if (mPreviousButtons != null && mPreviousButtons.Count > 0)
        {
          foreach (ToolStripItem previousButton in mPreviousButtons)
          {
            if (previousButton != null && toolStrip.Items.Contains(previousButton))
            {
              toolStrip.Items.Remove(previousButton);
            }
          }
          mPreviousButtons.Clear();
        }
      }
      catch (Exception)
      { }
      // A null view control only clears the earlier buttons.
      if (viewControl == null)
      {
        return;
      }
      try
      {
        var pageAdditionItems = viewControl.PageAdditionToolStripItems;
        if (pageAdditionItems == null || pageAdditionItems.Count <= 0)
        {
          return;
        }
        foreach (ToolStripItem item in pageAdditionItems)
        {
          if (item != null)
          {
            if (mPreviousButtons == null)
            {
              mPreviousButtons = new List<ToolStripItem>();
            }
            // Each added item is remembered so the next call can remove it.
            mPreviousButtons.Add(item);
            toolStrip.Items.Add(item);
          }
        }
      }
      catch (Exception)
      { }
    }

    public string ViewerHeaderText
    {
      get
      {
        if (headerViewer != null && headerViewer.Items.Count > 0)
          return headerViewer.Items[0].Text.Replace(doubleAmpersand, singleAmpersand);

        return string.Empty;
      }
      set
      {
        // Escaping "a&b" gives "a&&b". The compare is done against the escaped stored text, so a
        // value that holds '&' is always written again.
        if (headerViewer != null && headerViewer.Items.Count > 0 && headerViewer.Items[0].Text != value && value != null)
          headerViewer.Items[0].Text = value.Replace(singleAmpersand, doubleAmpersand);

        if (headerViewer != null)
          headerViewer.Text = value;
      }
    }

    public StatusStrip StatusStrip
    {
      get { return stripStatus; }
    }

    public string StatusStripText
    {
      get
      {
        if (StatusStrip != null && StatusStrip.Items.Count > 0)
          return StatusStrip.Items[0].Text.Replace(doubleAmpersand, singleAmpersand);

        return string.Empty;
      }
      set
      {
        if (StatusStrip != null && StatusStrip.Items.Count > 0 && StatusStrip.Items[0].Text != value && value != null)
          StatusStrip.Items[0].Text = value.Replace(singleAmpersand, doubleAmpersand);

        if (StatusStrip != null)
          StatusStrip.Text = value;
      }
    }

    public string StatusStripID
    {
      get
      {
        if (StatusStrip != null && StatusStrip.Items.Count > 0)
          return StatusStrip.Items["statusID"].Text;
        else
          return "";
      }
      set
      {
        if (StatusStrip != null && StatusStrip.Items.Count > 0)
          StatusStrip.Items["statusID"].Text = value;
      }
    }

    public Color HeaderColor
    {
      get
      {
        if (headerViewer != null && headerViewer.Items.Count > 0)
          return headerViewer.BackColor;

        return Color.Gray;
      }
      set
      {
        if (headerViewer != null)
          headerViewer.BackColor = value;

        if (panelBrowser != null)
        {
          ToolStrip headerBrowser = panelBrowser.Parent.Controls["stripHeader"] as ToolStrip;
          if (headerBrowser != null)
            headerBrowser.BackColor = value;
        }
      }
    }

    public AFNavigatorPlugIn GetNavigatorPlugIn(int mergeIndex)
    {
      if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
      {
        foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
        {
          if (item.MergeIndex == mergeIndex)
          {
            return item.Tag as AFNavigatorPlugIn;
          }
        }
      }
      return null;
    }

    public AFNavigatorPlugIn GetNavigatorPlugIn(string name)
    {
      if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
      {
        foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
        {
          // An exact Name match is tried on all items before any Text match, so a Name match
          // always takes precedence.
          if (string.Equals(item.Name, name, StringComparison.CurrentCultureIgnoreCase))
          {
            return item.Tag as AFNavigatorPlugIn;
          }
        }

        //don't return any subclasses of AFNavigatorPlugIn 
        //that may implement the same text
        foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
        {
          if (string.Equals(item.Text, name, StringComparison.CurrentCultureIgnoreCase))
          {
            return item.Tag as AFNavigatorPlugIn;
          }
        }

      }
      return null;
    }

    /// <summary>
    /// Finds the plugin that supports the provided type. If plugin doesn't inherit from 
    /// AFNavigatorPlugIn, checks for any AFDisplaysTypeAttributes.
    /// </summary>
    /// <param name="type">Type to Search For</param>
    /// <returns></returns>
    public AFNavigatorPlugIn GetNavigatorPlugIn(Type type)
    {
      if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null && type != null)
      {
        //these types are subclasses of AFNavigatorPlugin
        if (type.IsSubclassOf(typeof(AFNavigatorPlugIn)))
        {
          foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
          {
            if (item.Tag != null && item.Tag.GetType() == type)
            {
              return item.Tag as AFNavigatorPlugIn;
            }
          }
        }

        //any other types must be have a supported type attribute
        foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
        {
          if (item.Tag != null)
          {
            object[] attributes = item.Tag.GetType().GetCustomAttributes(typeof(AFDisplaysTypeAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
              if (SupportsType(attributes, type))
              {
                return item.Tag as AFNavigatorPlugIn;
              }
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Check to see if plugin supports type.
    /// If the plugin does not inherit from AFNavigatorPlugIn, checks for an AFDisplaysTypeAttribute.
    /// </summary>
    /// <param name="plugIn"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool PlugInSupportsType(AFNavigatorPlugIn plugIn, Type type)
    {
      if (plugIn != null && type != null)
      {

        //any other types must be have a supported type attribute
        if (plugIn != null)
        {
          object[] attributes = plugIn.GetType().GetCustomAttributes(typeof(AFDisplaysTypeAttribute), false);
          if (attributes != null && attributes.Length > 0)
          {
            if (SupportsType(attributes, type))
            {
              return true;
            }
          }
        }
      }

      return false;
    }

    public bool PlugInSupportsObject(AFNavigatorPlugIn plugIn, object inObj)
    {
      if (plugIn != null && inObj != null)
      {
        return PlugInSupportsType(plugIn, inObj.GetType());
      }
      else
        return false;
    }

    /// <summary>
    /// Determines if the types supported by the PlugIn match one of the AFDisplaysTypeAttributes.
    /// </summary>
    /// <param name="attributes"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private bool SupportsType(object[] attributes, Type type)
    {
      if (type != null && attributes != null && attributes.Length > 0)
      {
        object[] supportedTypes = attributes;
        foreach (object supportedType in supportedTypes)
        {
          AFDisplaysTypeAttribute supportedAttribute = supportedType as AFDisplaysTypeAttribute;
          if (supportedAttribute != null)
          {
            // "A;B" splits into "A" and "B". Each part must equal FullName exactly and
            // case-sensitively.
            string[] displayTypes = supportedAttribute.DisplaysType.Split(new char[] { ';' });
            for (int i = 0; i < displayTypes.Length; i++)
            {
              if (displayTypes[i] == type.FullName)
              {
                return true;
              }
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Activates the navigator of the object and shows the object without context, path or selection.
    /// </summary>
    /// <param name="afobject"></param>
    public void ActivateObject(object afobject)
    {
      ActivateObject(afobject, null, null, null);
    }

    /// <summary>
    /// Activates the navigator, creates a history entry based on the supplied parameters, and accepts the history state
    /// as the Navigators current history state.
    /// </summary>
    /// <param name="afobject"></param>
    /// <param name="afcontext"></param>
    /// <param name="afpath"></param>
    /// <param name="afselection"></param>
    public void ActivateObject(object afobject, object afcontext, string afpath, object afselection)
    {
      if (afobject != null)
      {
        AFNavigatorPlugIn plugIn = GetNavigatorPlugIn(afobject.GetType());
        if (plugIn != null)
        {
          plugIn.Activate();
          // Assigning AFCurrentState is what records the history entry for the plug-in; Activate
          // runs first.
          AFHistoryItem historyItem = new AFHistoryItem(plugIn, afobject, afcontext, afpath, afselection);
          plugIn.AFCurrentState = historyItem;
        }
      }
    }

    /// <summary>
    /// Activates the navigator, creates a history entry based on the supplied parameters, and accepts the history state
    /// as the Navigators current history state.
    /// </summary>
    /// <param name="afobject"></param>
    /// <param name="afcontext"></param>
    /// <param name="afpath"></param>
    /// <param name="affilter"></param>
    /// <param name="afselection"></param>
    public void ActivateObject(object afobject, object afcontext, string afpath, object affilter, object afselection)
    {
      if (afobject != null)
      {
        AFNavigatorPlugIn plugIn = GetNavigatorPlugIn(afobject.GetType());
        if (plugIn != null)
        {
          plugIn.Activate();
          AFHistoryItem historyItem = new AFHistoryItem(plugIn, afobject, afcontext, afpath, affilter, afselection);
          plugIn.AFCurrentState = historyItem;
        }
      }
    }

    /// <summary>
    /// Activates the navigator, creates a history entry based on the supplied parameters, and accepts the history state
    /// as the Navigators current history state.
    /// </summary>
    /// <param name="plugin"></param>
    /// <param name="afobject"></param>
    /// <param name="afcontext"></param>
    /// <param name="afpath"></param>
    /// <param name="afselection"></param>
    public void ActivateNavigatorPlugIn(AFNavigatorPlugIn plugin, object afobject, object afcontext, string afpath, object afselection)
    {
      if (plugin != null)
      {
        plugin.Activate();
        AFHistoryItem historyItem = new AFHistoryItem(plugin, afobject, afcontext, afpath, afselection);
        plugin.AFCurrentState = historyItem;
      }
    }

    /// <summary>
    /// Activates the navigator, creates a history entry based on the supplied parameters, and accepts the history state
    /// as the Navigators current history state.
    /// </summary>
    /// <param name="plugin"></param>
    /// <param name="afobject"></param>
    /// <param name="afcontext"></param>
    /// <param name="afpath"></param>
    /// <param name="affilter"></param>
    /// <param name="afselection"></param>
    public void ActivateNavigatorPlugIn(AFNavigatorPlugIn plugin, object afobject, object afcontext, string afpath, object affilter, object afselection)
    {
      if (plugin != null)
      {
        plugin.Activate();
        AFHistoryItem historyItem = new AFHistoryItem(plugin, afobject, afcontext, afpath, affilter, afselection);
        plugin.AFCurrentState = historyItem;
      }
    }

    /// <summary>
    /// Shows the property dialog for the specified object without changing the navigator selection or creating new history items.
    /// </summary>
    /// <param name="afobject"></param>
    /// <param name="afcontext"></param>
    /// <param name="afpath"></param>
    /// <param name="afselection"></param>
    /// <param name="readOnly"></param>
    public void ShowProperties(object afobject, object afcontext, string afpath, object afselection, bool readOnly)
    {
      if (afobject != null)
      {
        AFNavigatorPlugIn plugIn = GetNavigatorPlugIn(afobject.GetType());
        if (plugIn != null)
        {
          plugIn.ShowProperties(afobject, afcontext, afpath, afselection, readOnly);
        }
      }
    }

    /// <summary>
    /// Finds the PalettePlugIn by toolstripitem.MergeIndex. Returns null if not found.
    /// </summary>
    /// <param name="mergeIndex"></param>
    /// <returns></returns>
    public AFPalettePlugIn GetPalettePlugIn(int mergeIndex)
    {
      if (this.PaletteItems != null)
      {
        foreach (ToolStripItem item in this.PaletteItems)
        {
          if (item.MergeIndex == mergeIndex)
          {
            return item.Tag as AFPalettePlugIn;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Finds the PalettePlugIn by toolstripitem.Name. Returns null if not found.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AFPalettePlugIn GetPalettePlugIn(string name)
    {
      if (this.PaletteItems != null)
      {
        foreach (ToolStripItem item in this.PaletteItems)
        {
          if (item.Name == name)
          {
            return item.Tag as AFPalettePlugIn;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Finds the palette plugin that supports the provided type. If PlugIn does not support AFPalettePlugIn,
    /// will check for AFDisplaysTypeAttributes
    /// </summary>
    /// <param name="type">Type to Search For</param>
    /// <returns></returns>
    public AFPalettePlugIn GetPalettePlugIn(Type type)
    {
      if (this.PaletteItems != null && type != null)
      {
        //find plugins that inherit from AFPalettePlugIn
        if (type.IsSubclassOf(typeof(AFPalettePlugIn)))
        {
          foreach (ToolStripItem item in this.PaletteItems)
          {
            if (item.Tag != null && item.Tag.GetType() == type)
            {
              return item.Tag as AFPalettePlugIn;
            }
          }
        }

        //otherwise, look for any attributes
        foreach (ToolStripItem item in this.PaletteItems)
        {
          if (item.Tag != null)
          {
            object[] attributes = item.Tag.GetType().GetCustomAttributes(typeof(AFDisplaysTypeAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
              if (SupportsType(attributes, type))
              {
                return item.Tag as AFPalettePlugIn;
              }
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Checks the HiddenTypes to determine if this type should <b>not</b> be displayed.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsTypeHidden(Type type)
    {
      if (HiddenTypes != null && type != null)
      {
        if (HiddenTypes.Contains(type.FullName))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Simulates a property sheet button click to activate the palette
    /// </summary>
    public void ActivatePalette()
    {
      // Called through reflection so that a host form without a public ActivatePalette method is
      // silently skipped; ParentForm must not be null.
      MethodInfo method = this.ParentForm.GetType().GetMethod("ActivatePalette");
      if (method != null)
        method.Invoke(this.ParentForm, null);
    }

    /// <summary>
    /// Simulates a property sheet button click to show the palette
    /// </summary>
    public void ShowPalette(bool visible)
    {
      MethodInfo method = this.ParentForm.GetType().GetMethod("ShowPalette");
      if (method != null)
        method.Invoke(this.ParentForm, new object[] { visible });
    }

    /// <summary>
    /// Gets/Sets the initialized time.
    /// </summary>
    public TimeSpan InitializationTime
    {
      get
      {
        return this.initializationTime;
      }
      set
      {
        // The value only grows: a smaller TimeSpan is ignored, so it keeps the maximum ever set.
        if (this.initializationTime < value)
          this.initializationTime = value;
      }
    }

    /// <summary>
    /// Gets/Sets the Database Load time, TimeSpan object includes both ticks and milliseconds elapsed when PIAFDataBase is loaded.
    /// </summary>
    public TimeSpan DatabaseLoadTime
    {
      get
      {
        return this.databaseLoadTime;
      }
      set
      {
        // Like InitializationTime, only a larger value replaces the stored one.
        if (this.databaseLoadTime < value)
          this.databaseLoadTime = value;
      }
    }

    /// <summary>
    /// Called by the AF Explorer Application to load the controls on the parent form for the AFExplorerPlugIn.
    /// Plug-in creators should override this function to do post-load initialization of their own plug-ins.
    /// </summary>
    /// <param name="owner"></param>
    public virtual void Initialize(Form owner)
    {
      this.parentForm = owner;

      // All lookups use the host form's control names; if a name is missing, the field stays null
      // and the features that use it do nothing.
      this.standardMenu = owner?.Controls["menuStrip1"] as MenuStrip;

      this.standardToolStrip = owner?.Controls["toolStrip"] as ToolStrip;

      this.stripStatus = owner?.Controls["statusStrip"] as StatusStrip;

      SplitContainer containMain = owner?.Controls["splitContainer1"] as SplitContainer;

      if (containMain != null)
      {
        Panel panelLeft = containMain.Panel1;
        SplitContainer splitControls = containMain.Panel2.Controls["splitContainer2"] as SplitContainer;
        if (splitControls != null)
        {
          this.panelViewer = splitControls?.Panel1;

          Panel panelRight = splitControls?.Panel2;

          // The navigator split container sits inside the first child of the left panel, and its
          // parent is expected to be the NavigatorParent.
          SplitContainer containNavigator = panelLeft?.Controls[0]?.Controls["splitNavigator"] as SplitContainer;

          this.mNavigatorParent = containNavigator?.Parent as NavigatorParent;

          Panel panelNavigator = containNavigator?.Panel1;

          this.panelBrowser = panelNavigator?.Controls["browserPanel"] as Panel;

          Panel panelSearch = containNavigator?.Panel2;

          this.stripNavigator = panelSearch?.Controls["stripNavigator"] as ToolStrip;

          this.headerViewer = this.panelViewer?.Controls["headerViewer"] as ToolStrip;

          this.labelError = this.panelViewer?.Controls["errorLabel"] as Label;

          this.panelPalette = panelRight?.Controls[0]?.Controls["palettePanel"] as Panel;

          var stripPalette = panelRight?.Controls[0]?.Controls["stripPalette"] as ToolStrip;

          //property tab hooks
          var proeprtyTabDropdown = stripPalette?.Items["dropdownPalette"] as ToolStripDropDownButton;
          this.paletteItems = proeprtyTabDropdown?.DropDownItems;
        }
      }
    }

    /// <summary>
    /// Represents the AF database connected to the AF Modeling data source.
    /// </summary>
    public virtual AFDatabase Database
    {
      get { return database; }
      set
      {
        database = value;
        if (this.PaletteItems != null)
        {
          foreach (var item in this.PaletteItems)
          {
            AFPalettePlugIn plugIn = ((ToolStripItem)item).Tag as AFPalettePlugIn;
            // Only plug-ins whose HostPlugIn is this instance are updated, so plug-ins owned by
            // another host keep their own database.
            if (plugIn != null && plugIn.HostPlugIn == this)
              plugIn.Database = database;
          }
        }
        if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
        {
          foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
          {
            AFNavigatorPlugIn plugIn = item.Tag as AFNavigatorPlugIn;
            if (plugIn != null && plugIn.HostPlugIn == this)
              plugIn.Database = database;
          }
        }
      }
    }

    /// <summary>
    /// Allows the AF Explorer AFPlugIn to commit/process changes made to the data model, 
    /// prior to requesting a refresh of the collection/element tree.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public virtual void OnCommit(object sender, CancelEventArgs e)
    {
      // Check AFNavigatorPlugIns
      if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
      {
        foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
        {
          AFNavigatorPlugIn plugIn = item.Tag as AFNavigatorPlugIn;
          if (plugIn != null && plugIn.HostPlugIn == this)
          {
            plugIn.OnCommit(sender, e);
            // Setting Cancel stops the loop, so later plug-ins are not asked to commit.
            if (e != null && e.Cancel)
              return;
          }
        }
      }
    }

    /// <summary>
    /// Called by the AF Explorer Application when the parent form closes.  
    /// Components that need their Close methods can do so at this time.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public virtual void OnClosed(object sender, EventArgs e)
    {
      // Call close event for all AF Viewer
      if (mNavigatorParent != null && mNavigatorParent.ToolStripItems != null)
      {
        foreach (ToolStripItem item in mNavigatorParent.ToolStripItems)
        {
          AFNavigatorPlugIn plugIn = item.Tag as AFNavigatorPlugIn;
          if (plugIn != null && plugIn.HostPlugIn == this)
          {
            plugIn.OnClosed(sender, e);
          }
        }
      }
    }

    /// <summary>
    /// Provides subscribers notification when a history item is added to the <see cref="AFExplorerPlugIn"/>.
    /// </summary>
    public event EventHandler<HistoryEventArgs> HistoryAdded;

    internal void RaiseHistoryAdded(AFHistoryItem item)
    {
      // The delegate is read twice, so removing the last handler between the check and the call
      // would throw.
      if (HistoryAdded != null)
        HistoryAdded(this, new HistoryEventArgs(item));
    }
  }
}
