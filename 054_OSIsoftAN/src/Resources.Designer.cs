using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace OSIsoft.AN
{
  /// <summary>
  /// Strongly-typed resource class for looking up images.
  /// </summary>
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  [DebuggerNonUserCode]
  internal class Resources
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal Resources()
    {
    }

    /// <summary>
    /// Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager("OSIsoft.AN.Resources", typeof(Resources).Assembly);
        }
        return resourceMan;
      }
    }

    /// <summary>
    /// Overrides the current thread's CurrentUICulture property for all resource lookups.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get
      {
        return resourceCulture;
      }
      set
      {
        resourceCulture = value;
      }
    }

    /// <summary>
    /// Looks up a localized resource of type Bitmap.
    /// </summary>
    internal static Bitmap AnalysisTypeImages
    {
      get
      {
        return (Bitmap)ResourceManager.GetObject("AnalysisTypeImages", resourceCulture);
      }
    }

    /// <summary>
    /// Looks up a localized resource of type Bitmap.
    /// </summary>
    internal static Bitmap ManagementPlugInImage
    {
      get
      {
        return (Bitmap)ResourceManager.GetObject("ManagementPlugInImage", resourceCulture);
      }
    }
  }
}
