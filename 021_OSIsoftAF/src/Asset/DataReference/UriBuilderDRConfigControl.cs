/*
 * Loads a UriBuilderConfigurationForUI into the scheme, host, port, path, query and fragment
 * controls, then writes each edit back into that same object as the user changes or leaves a
 * control. The constructor must run before any handler, because it fills the controls and builds
 * the expression menus for the path box and the query-value editor. Query rows live only in
 * lvQuery; whenever a row is edited or removed, _config.Query is replaced with a sequence read
 * from the list. EnsureLastQueryRowEditable is what adds rows to the list.
 */
namespace OSIsoft.AF.Asset.DataReference
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Windows.Forms;
  using ListViewEx;
  using OSIsoft.AF;
  using OSIsoft.AF.Asset;
  using OSIsoft.AF.Data;
  using OSIsoft.AF.UI;

  /// <summary>
  /// UI that is used to configure a UriBuilderDR.
  /// </summary>
  /// <seealso cref="UriBuilderDR"/>
  public partial class UriBuilderDRConfigControl : UserControl
  {
    /// <summary>
    /// Supplies the context attribute or template for attribute searches and the source for the
    /// expression-menu entries.
    /// </summary>
    private AFDataReference _dataReference = null;
    /// <summary>
    /// Every handler writes straight into this object, so it always carries the latest value of
    /// each edited field.
    /// </summary>
    private UriBuilderConfigurationForUI _config = null;

    /// <summary>
    /// Initialize a new instance of the UriBuilderDR config user control. Users typically don't need to call this constructor as the PI System Explorer UI will handle
    /// constructing this control in the right places.
    /// </summary>
    /// <param name="dataReference">UriBuilderDR data reference to configure with this UI</param>
    /// <param name="config">The encapsulation of the UriBuilderDR's configuration</param>
    internal UriBuilderDRConfigControl(UriBuilderDR dataReference, UriBuilderConfigurationForUI config)
    {
      _dataReference = dataReference;
      _config = config;

      InitializeComponent();

      // The UI elements that accept expressions have an Expression Menu that allow the user to insert into the 
      // expression an attribute, a search, or a substitution parameter.
      // CompletionAidHelper makes it easier to organize these additions to the Expression Menu.
      ContextMenu helpMenu = this.txtPath.HelpMenu;
      // Both editors get the same three submenus and differ only in the click handler: path
      // inserts update _config.Path at once, while query-value inserts only change the editor
      // text.
      CompletionAidHelper.CreateAttributesSubMenu(helpMenu, this.txtPathMenu_Click, dataReference, "'{0}'");
      CompletionAidHelper.CreateRelatedAttributesSubMenu(helpMenu, this.txtPathMenu_Click, this.menuSearch_Click, dataReference, "'{0}'");
      CompletionAidHelper.CreateSubstitutionParametersSubMenu(helpMenu, this.txtPathMenu_Click, dataReference, "{0}", true);

      helpMenu = this.txtQueryValueEditor.HelpMenu;
      CompletionAidHelper.CreateAttributesSubMenu(helpMenu, this.txtQueryValueMenu_Click, dataReference, "'{0}'");
      CompletionAidHelper.CreateRelatedAttributesSubMenu(helpMenu, this.txtQueryValueMenu_Click, this.menuSearch_Click, dataReference, "'{0}'");
      CompletionAidHelper.CreateSubstitutionParametersSubMenu(helpMenu, this.txtQueryValueMenu_Click, dataReference, "{0}", true);

      // The resolved scheme also picks the fallback port below, so an empty scheme and an empty
      // port together give the default scheme's port.
      string scheme = String.IsNullOrEmpty(config.Scheme) ? 
        UriBuilderDR.GetDefaultScheme() :
        config.Scheme;
      foreach (var s in UriBuilderDR.GetValidSchemes())
        this.cboScheme.Items.Add(s);
      this.cboScheme.Text = scheme;

      this.txtHost.Text = config.Host;

      int port;
      // An empty port falls back to the scheme's default. An unparsable or too large port becomes -1, and any
      // negative port disables the port box.
      if (String.IsNullOrEmpty(config.Port))
      {
        port = UriBuilderDR.GetPortForScheme(scheme);
      }
      else
      {
        // For example, "443" gives 443, while "abc" or "70000" (above 65535) give -1, and a parsed
        // "-5" stays negative; each of the last three disables the box.
        if (!Int32.TryParse(config.Port, out port) || port > this.numPort.Maximum)
          port = -1;
      }
      if (port < 0)
      {
        this.numPort.Enabled = false;
      }
      else
      {
        // Handlers are already wired by InitializeComponent, so a value other than the designer's
        // 80 raises numPort_ValueChanged and writes the port back into _config.
        this.numPort.Value = port;

      }
      
      this.txtPath.Text = config.Path;

      // A null Query leaves the list empty; no blank trailing row is added here.
      if (config.Query != null)
      {
        try
        {
          this.lvQuery.BeginUpdate();   // Turn off repainting for speed while we add items
          foreach (var pair in config.Query)
            this.lvQuery.Items.Add(new ListViewItem(new string[] { pair.Key, pair.Value }));
        }
        finally
        {
          this.lvQuery.EndUpdate();     // Turn repainting back on
        }
      }

      this.txtFragment.Text = config.Fragment;

      this.btnRemoveQuery.Enabled = (this.lvQuery.SelectedItems.Count > 0);

      txtPath.SelectAll();
    }

    /// <summary>
    /// One shared editor control is placed over whichever cell was clicked; any failure is shown as
    /// an error box instead of leaving the handler.
    /// </summary>
    private void lvQuery_SubitemClicked(object sender, global::ListViewEx.SubitemClickEventArgs e)
    {
      try
      {
        // StartEditing will show the editor control positioned above the ListView.Subitem
        this.lvQuery.StartEditing(this.txtQueryValueEditor, e.Item, e.Subitem);
      }
      catch (Exception ex)
      {
        ShowErrorMessageBox(ex.Message);
      }
    }

    private void lvQuery_SubitemChanged(object sender, global::ListViewEx.SubitemClickEventArgs e)
    {
      // GetQueryParameters is a deferred iterator, so it reads lvQuery when it is enumerated, not
      // when it is assigned.
      _config.Query = GetQueryParameters();
      EnsureLastQueryRowEditable();
    }

    private DialogResult ShowErrorMessageBox(string message)
    {
      // Right-to-left controls get the matching reading-order and alignment flags; otherwise no
      // options are passed.
      return MessageBox.Show(this, message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK,
                                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                                        (this.RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0);
    }

    private void cboScheme_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Selection changes catch picks from the list, and Validated catches text typed by hand;
      // both store the same Text.
      _config.Scheme = this.cboScheme.Text?.ToString();
    }

    private void cboScheme_Validated(object sender, EventArgs e)
    {
      _config.Scheme = this.cboScheme.Text?.ToString();
    }

    private void txtHost_Validated(object sender, EventArgs e)
    {
      _config.Host = this.txtHost.Text;
    }

    private void txtPath_Validated(object sender, EventArgs e)
    {
      _config.Path = this.txtPath.Text;
    }

    private void numPort_ValueChanged(object sender, EventArgs e)
    {
      // Stores the integer in invariant culture, e.g. 8080 becomes "8080"; Validated below stores
      // the control's displayed Text instead.
      _config.Port = ((int)numPort.Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    private void numPort_Validated(object sender, EventArgs e)
    {
      _config.Port = numPort.Text;
    }

    private void txtFragment_Validated(object sender, EventArgs e)
    {
      _config.Fragment = this.txtFragment.Text;
    }

    private void txtPathMenu_Click(object sender, EventArgs e)
    {
      // The clicked menu item's caption is the text inserted. It is saved at once, because txtPath
      // otherwise only updates _config when it loses focus.
      string stringToInsert = ((MenuItem)sender).Text;
      this.txtPath.InsertText(stringToInsert);
      _config.Path = this.txtPath.Text;
    }

    private void menuSearch_Click(object sender, EventArgs e)
    {
      AFAttribute selectedAttr = CompletionAidHelper.DoAttributeSearch(this, _dataReference);

      if (selectedAttr != null)
      {
        AFAttribute contextAtt = _dataReference.Attribute;
        string currentPath = string.Empty;
        // Paths are built in order of preference: a leading '|' path relative to the context
        // element, then relative to the context attribute, then to the template, then the full
        // path.
        if (contextAtt != null && selectedAttr.Element == contextAtt.Element)
        {
          // Rule: Leading '|' means that the target element is the same as the context element.
          currentPath = @"|" + selectedAttr.GetPath(contextAtt.Element);
        }
        else if (contextAtt != null)
        {
          currentPath = selectedAttr.GetPath(contextAtt);
        }
        else if (_dataReference.Template != null)
        {
          currentPath = selectedAttr.GetPath(_dataReference.Template);
        }
        else
        {
          currentPath = selectedAttr.GetPath();
        }

        if (!string.IsNullOrEmpty(currentPath))
        {
          // Single quotes match the '{0}' format the attribute menus use for inserted names.
          currentPath = "'" + currentPath + "'";
          this.txtPath.InsertText(currentPath);
          _config.Path = this.txtPath.Text;
        }
      }
    }

    private void txtQueryValueMenu_Click(object sender, EventArgs e)
    {
      string stringToInsert = ((MenuItem)sender).Text;
      // Nothing is stored here; the value reaches _config only once the list view raises
      // SubitemChanged.
      this.txtQueryValueEditor.InsertText(stringToInsert);
    }

    private void btnAddQuery_Click(object sender, EventArgs e)
    {
      // Reuses a blank last row or appends one and fills it with placeholders; the second call
      // then appends a new blank row, because the filled row is no longer empty.
      ListViewItem newItem = EnsureLastQueryRowEditable();
      newItem.SubItems[0].Text = Properties.Resources.DATA_QueryKeyPlaceholder;
      newItem.SubItems[1].Text = Properties.Resources.DATA_QueryValuePlaceholder;

      EnsureLastQueryRowEditable();
    }

    private void btnRemoveQuery_Click(object sender, EventArgs e)
    {
      // Only the first selected row is removed.
      if (this.lvQuery.SelectedItems.Count > 0)
        this.lvQuery.Items.Remove(this.lvQuery.SelectedItems[0]);

      EnsureLastQueryRowEditable();
      _config.Query = GetQueryParameters();
    }

    private IEnumerable<KeyValuePair<string, string>> GetQueryParameters()
    {
      foreach (ListViewItem item in this.lvQuery.Items)
      {
        var key = item.Text;
        // The key is the first column's text. A blank trailing row is also yielded, as a pair of
        // empty strings.
        var value = item.SubItems[1].Text;
        yield return new KeyValuePair<string, string>(key, value);
      }
    }

    private ListViewItem EnsureLastQueryRowEditable()
    {
      // A row is appended when the list is empty or the last row has a key or value. For example,
      // [("a","1")] gains a blank row, while [("a","1"),("","")] returns the existing blank row.
      if (this.lvQuery.Items.Count == 0 || !string.IsNullOrEmpty(this.lvQuery.Items[this.lvQuery.Items.Count - 1].Text)
        || (this.lvQuery.Items[this.lvQuery.Items.Count - 1].SubItems.Count > 1
            && !string.IsNullOrEmpty(this.lvQuery.Items[this.lvQuery.Items.Count - 1].SubItems[1].Text)))
      {
        return this.lvQuery.Items.Add(new ListViewItem(new string[] { string.Empty, string.Empty }));
      }
      return this.lvQuery.Items[this.lvQuery.Items.Count - 1];
    }

    private void lvQuery_Resize(object sender, EventArgs e)
    {
      // The value column fills the width left after the key column and a scrollbar, with a floor
      // of 50 pixels. For example, 300 - 100 - 17 gives 183.
      int width = this.lvQuery.Width - this.lvQuery.Columns[0].Width - SystemInformation.VerticalScrollBarWidth;
      this.lvQuery.Columns[1].Width = Math.Max(50, width);
    }

    private void lvQuery_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Remove is only usable while a row is selected, matching the check in btnRemoveQuery_Click.
      this.btnRemoveQuery.Enabled = this.lvQuery.SelectedItems.Count > 0;
    }
  }
}
