using System;
using System.Text;

#pragma warning disable 1591

namespace OSIsoft.AF.UI.AFExplorer
{
  /// <summary>
  /// A navigation history entry: the plug-in plus the object, context, path, filter and selection
  /// it showed. Any of these may be null.
  /// </summary>
  public class AFHistoryItem
  {
    public AFNavigatorPlugIn PlugIn;    
    /// <summary>
    /// Loads the AFObject itself.
    /// </summary>
    public object Object;   
    public object Context;

    public string Path;
    public object Filter;
    public object Selection;

    /// <summary>
    /// Initializes a new instance of the AFHistoryItem class.
    /// </summary>
    /// <param name="plugin">The AFNavigatorPlugIn to store for the history item.</param>
    /// <param name="afobject">The AFObject to store for the history item.</param>
    /// <param name="afcontext">The context to store for the history item.</param>
    /// <param name="afpath">The AF Explorer Application path to store for the history item.</param>
    /// <param name="affilter">The AFObject filter to store for the history item.</param>
    /// <param name="afselection">The AFObject selection to store for the history item.</param>
    public AFHistoryItem(AFNavigatorPlugIn plugin, object afobject, object afcontext, string afpath, object affilter, object afselection)
    {
      this.PlugIn = plugin;
      this.Object = afobject;
      this.Context = afcontext;
      this.Filter = affilter;
      this.Path = afpath;
      this.Selection = afselection;
    }

    /// <summary>
    /// Initializes a new instance of the AFHistoryItem class.
    /// </summary>
    /// <param name="plugin">The AFNavigatorPlugIn to store for the history item.</param>
    /// <param name="afobject">The AFObject to store for the history item.</param>
    /// <param name="afcontext">The context to store for the history item.</param>
    /// <param name="afpath">The AF Explorer Application path to store for the history item.</param>
    /// <param name="afselection">The AFObject selection to store for the history item.</param>
    public AFHistoryItem(AFNavigatorPlugIn plugin, object afobject, object afcontext, string afpath, object afselection)
    {
      this.PlugIn = plugin;
      this.Object = afobject;
      this.Context = afcontext;
      this.Path = afpath;
      this.Selection = afselection;
    }

    /// <summary>
    /// Initializes a new instance of the AFHistoryItem class.
    /// </summary>
    /// <param name="plugin">The AFNavigatorPlugIn to store for the history item.</param>
    /// <param name="afobject">The AFObject to store for the history item.</param>
    public AFHistoryItem(AFNavigatorPlugIn plugin, object afobject)
    {
      this.PlugIn = plugin;
      this.Object = afobject;
    }

    public AFHistoryItem()
    {
    }

    /// <summary>Returns a string that represents the current AFHistoryItem AFExplorerPlugIn, displaying the path (if not null) or object (if not null).</summary>
    /// <returns>A <see cref="System.String" /> that represents the current AFHistoryItem..</returns>
    public override string ToString()
    {
      StringBuilder builder = new StringBuilder();

      if (PlugIn != null)
      {
        builder.Append(PlugIn.Name);
      }
      else
      {
        builder.Append("<null>");
      }

      builder.Append(": ");

      // A non-empty Path is shown instead of the object, context and filter; for example
      // "Elements: \\sys\db\Pump".
      if (!String.IsNullOrEmpty(Path))
      {
        builder.Append(this.Path);
      }
      else if (Object != null)
      {
        builder.Append(Object.ToString());
        if (Context != null)
        {
          builder.Append(": " + Context.ToString());
        }

        if (Filter != null)
        {
          builder.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, " ({0})", Filter.ToString());
        }
      }

      return builder.ToString();
    }

    /// <summary>
    /// Indicates whether two AFHistoryItems share the same PlugIn, perform a insensitive comparison of object, context and filter.
    /// This allows you to examine whether two history items are "equal" for the sake of messaging the PlugIn to user.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool PrettyMuchEqual(AFHistoryItem item)
    {
      if (item == null)
      {
        return false;
      }

      if (PlugIn == item.PlugIn)
      {
        if (object.Equals(Object, item.Object) && object.Equals(Context, item.Context) && object.Equals(Filter, item.Filter))
        {
          return true;
        }
      }
      return false;
    }

  }
}
