using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.WPF;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;

namespace OSIsoft.AN
{
  /// <summary>
  /// Helper Class for retrieving the image list for the specific plugins
  /// </summary>
  internal static class AnalysisTypeImageList
  {
        /// <summary>
        /// Inject the Analysis Type Image List 
        /// </summary>
        private static ImageList _imageListAnalysisType20 = InitializeImageList();

    /// <summary>
    /// Analysis Type Image List
    /// NOTE: The ImageIndex is NOT the same as _imageListAnalysisType20.Images.Count.  
    /// This because there are Overlayed images and the Image Index is simply the index of the Windows Form Images + 1
    /// </summary>
    private static Dictionary<string, int> _imageListAnalysisTypeIndex = CreateDictionaryEntries();

        /// <summary>
        /// The blank Analysis Type
        /// </summary>
        private const string Blank = "Blank";

        /// <summary>
        /// The Unkown Analysis Type Name
        /// </summary>
        private const string Unkown = "Unknown";

    /// <summary>
    /// The Default Analysis Type Image Index of the specified analysis type.
    /// </summary>
    private const int DefaultImageIndex = 1;
    
    /// <summary>
    /// Initialize the ImageList for Analysis Type and Check in / Check out status overlays
    /// </summary>
    private static ImageList InitializeImageList()
    {
      // Create image list for checked/in check out aggregated with the analysis icon
      var imageList = new ImageList
      {
        ColorDepth = ColorDepth.Depth8Bit,
        ImageSize = new Size(20, 16),
        TransparentColor = Color.Magenta
      };
      // Each icon is drawn right-aligned in a 20-pixel-wide cell, leaving the left 4 pixels free
      // for state overlays, e.g. a 16-pixel icon is drawn at x = 20 - 16 = 4.
      var UnderlyingCheckedMarkWidth = imageList.ImageSize.Width;
      imageList.Images.Clear();

      // Create image list for only the analysis icons which has an additional field for overlays as
      //  extra width.
      ImageList AnalysisImageList = new ImageList
      {
        ColorDepth = ColorDepth.Depth8Bit,
        ImageSize = new Size(16, 16),
        TransparentColor = Color.Magenta
      };

      // Pull all the icons from resources into vertitcal striptype image
      var analysisTypeIconResourcesImage = Resources.AnalysisTypeImages;
      // AddStrip cuts the resource bitmap into 16x16 images in order; the dictionary below assumes
      // that order.
      AnalysisImageList.Images.AddStrip(analysisTypeIconResourcesImage);

      // Copy the strip images over to the primary image list 
      //  and pad all the right of the images with the CheckMark width.
      Graphics g = null;
      try
      {
        for (int i = 0; i < AnalysisImageList.Images.Count; i++)
        {
          var img = AnalysisImageList.Images[i];
          var newBitmap = new Bitmap(UnderlyingCheckedMarkWidth, img.Height);
          
          // Merge the two images together
          g = Graphics.FromImage(newBitmap);
          g.DrawImage(img, new Point(UnderlyingCheckedMarkWidth - img.Width, 0));
          // Each Graphics object is disposed straight after drawing, and the finally block
          // disposes the one left over if DrawImage throws.
          g.Dispose(); g = null;

          imageList.Images.Add(i.ToString(CultureInfo.InvariantCulture), newBitmap);
        }

        return imageList;
      }
      finally
      {
        if (g != null)
        {
          g.Dispose(); g = null;
        }
        // Only the temporary 16-pixel list is disposed; the padded bitmaps belong to the returned
        // list.
        if (AnalysisImageList != null)
        {
          AnalysisImageList.Dispose();
          AnalysisImageList = null;
        }
      }
    }

    /// <summary>
    /// Create a Mapping of the (non contiguous) indices into the odd shaped image bitmap.  
    /// </summary>
    /// <returns></returns>
    private static Dictionary<string, int> CreateDictionaryEntries()
    {
      var eksms = new Dictionary<string, int>();

      //Known pre packaged ImageIndexes
      int imageIndex = 0;
      eksms.Add(Blank, imageIndex);
      
      imageIndex = 1;
      eksms.Add(Unkown, imageIndex);
      
      // These indices must match the position of each icon in the AnalysisTypeImages strip, so new
      // entries have to be added in strip order.
      eksms.Add("PerformanceEquation", ++imageIndex);
      eksms.Add("Rollup", ++imageIndex);
      eksms.Add("EventFrame", ++imageIndex);
      eksms.Add("AnalysisSQC", ++imageIndex);

      return eksms;
    }
        
    /// <summary>
    /// Get the ImageIndex of a specified Plugin instance
    /// </summary>
    /// <param name="plugin">The analysis type for which you need an image index : use anAnalysisTemplate.AnalysisRule.Plugin</param>
    /// <returns></returns>
    public static int ImageIndex(AFPlugIn plugin)
    {
        try
        {
            // A null plugin or an unknown plugin name both map to the Unknown icon.
            return  (plugin != null) ? _imageListAnalysisTypeIndex[plugin.Name] : _imageListAnalysisTypeIndex[AnalysisTypeImageList.Unkown];
        }
        catch (KeyNotFoundException)
        {
            return _imageListAnalysisTypeIndex[AnalysisTypeImageList.Unkown];
        }            
    }
    
    /// <summary>
    /// Get the Image from the AnalysisTypeImageList (static internal field).
    /// </summary>
    /// <param name="plugin"></param>
    public static Image GetImageFromList(AFPlugIn plugin)
    {
      return _imageListAnalysisType20.Images[ImageIndex(plugin)];
    }


    public static void ScanForPluginImages(AFPlugIns plugins)
    {
      // lastIndex is counted up but never read; every newly found plugin is mapped to
      // DefaultImageIndex.
      int lastIndex = _imageListAnalysisType20.Images.Count - 1;
      if (lastIndex < 0)
      {
        lastIndex = 0;
      }
      foreach (var plugin in plugins)
      {
        var pluginName = plugin.Name;
        // Plugins already in the map keep their own icon, so calling this again adds nothing
        // twice.
        if (!_imageListAnalysisTypeIndex.ContainsKey(pluginName)) {

          lastIndex++;

          _imageListAnalysisTypeIndex.Add(pluginName, DefaultImageIndex);
        }
      }
    }


        /// <summary>
        /// Get State Image Source for a specified AFPlugIn.
        /// </summary>
        /// <param name="plugIn">The AFPlugIn</param>
        /// <param name="obj">The AFAnalysis</param>
        /// <returns></returns>
        public static System.Windows.Media.ImageSource GetStateImageSource(AFPlugIn plugIn, object obj)
        {
          int index = ImageIndex(plugIn);
          // The state key combines the type icon index with the check-in state of obj, so one icon
          // can be shown with different overlays.
          string key = AFImageList.GetStateImageKey(_imageListAnalysisType20, obj, index);
          return AFImageSourceList.GetImageSource(_imageListAnalysisType20, key);
        }
    }
}
