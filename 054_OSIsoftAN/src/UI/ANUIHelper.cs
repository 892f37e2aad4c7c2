using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.WPF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Event handling class for common UI functions shared between applications.
    /// </summary>
    internal static class ANUIHelper
    {
        /// <summary>
        /// Load an image from the AFImageList enum
        /// (See also AFImageSourceList.GetImageSource in the AF.UI.WPF namespace)
        /// </summary>
        /// <param name="index">
        /// Index number of the image.
        /// </param>
        /// <returns>A copy of the current image for the specified provider and resource pairID</returns>
        public static ImageSource LoadImageFromAFMenuImageList(int index)
        {
            // The index selects an entry in the AF menu image list; an index outside that range
            // depends on the AF UI library.
            return AFImageSourceList.GetImageSource(AFImageList.AFImageMenu, index);
        }

        /// <summary>
        /// Loads an image based on a path to a file
        /// 
        /// (Consumer Note: This is already part of the ANBitmapToBitmapImageConverter. In WPF we typically use URIs
        /// for static resources and that would be a more proper manner of loading images.)
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <param name="uriPath">The URI path.</param>
        /// <returns>
        /// The image of the specified path.
        /// </returns>
        public static ImageSource LoadImage(string assemblyName, string uriPath)
        {
            try
            {
                BitmapImage img = new BitmapImage();
                img.BeginInit();
                img.UriSource = new System.Uri(@"pack://application:,,,/" + assemblyName + @";component/" + uriPath, System.UriKind.Absolute);
                img.EndInit();
                // A frozen image can be shared across threads and dispatchers.
                img.Freeze();
                return img;
            }
            catch (IOException e)
            {
                ANTrace.TraceWarning(e, @"Error loading image '{0}'", uriPath);
                return null;
            }
        }

        /// <summary>
        /// Loads an image based on a path to a file.
        /// </summary>
        /// <param name="uriPath">The URI path.</param>
        /// <returns>
        /// The image of the specified path.
        /// </returns>
        public static ImageSource LoadImageFromCurrentAssembly(string uriPath)
        {
            // Names the assembly that contains ANUIHelper, not the assembly that calls this
            // method.
            string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            return LoadImage(assemblyName, uriPath);
        }

        /// <summary>
        /// Gets type T visual children in the parent
        /// </summary>
        /// <typeparam name="T">
        /// constrained to type dependency objects
        /// </typeparam>
        /// <param name="parent">
        /// Parent dependency object to search
        /// </param>
        /// <returns>
        /// Returns enumerator of type T with visual children in the parent
        /// </returns>
        public static IEnumerable<T> GetVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            // Depth-first and lazy: each matching node is yielded before its descendants, and the
            // search continues below a match.
            int visualChildrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < visualChildrenCount; ++i)
            {
                var visualChild = VisualTreeHelper.GetChild(parent, i);
                if (visualChild is T)
                {
                    yield return (T)visualChild;
                }

                // Recursion depth equals the depth of the visual tree.
                foreach (T childOfChright in GetVisualChildren<T>(visualChild))
                {
                    yield return childOfChright;
                }
            }
        }

        /// <summary>
        /// Gets the Visual parent.
        /// </summary>
        /// <typeparam name="T">
        /// constrained to type dependency objects
        /// </typeparam>
        /// <param name="item">
        /// Parent dependency object to search.
        /// </param>
        /// <returns>
        /// the visual parent object of type T.
        /// returns null if object is not of type T.
        /// </returns>
        public static T GetVisualParent<T>(DependencyObject item) where T : DependencyObject
        {
            while (item != null)
            {
                // Steps up before testing, so the starting item itself is never returned even when
                // it is of type T.
                item = VisualTreeHelper.GetParent(item);
                if (item is T)
                {
                    return item as T;
                }
            }
            // Null is returned when no ancestor of type T is found, including when item is null.
            return default(T);
        }

        /// <summary>
        /// Try to Get the dataContext of type T from the given framework Element 
        /// </summary>
        /// <typeparam name="T">type of data context</typeparam>
        /// <param name="frameworkElement">Framework elelemnt to get data context from.</param>
        /// <param name="dataContext">the data context of type T if found. null if not found</param>
        /// <returns>
        /// True if the object is FrameworkElement and DataContext is type T.
        /// False otherwise.
        /// </returns>
        public static bool TryGetDataContext<T>(object frameworkElement, out T dataContext)
        {
            var convertedFrameworkElement = frameworkElement as FrameworkElement;
            // A null DataContext fails the is-check, so it returns false even when T is a
            // reference type.
            if (convertedFrameworkElement != null && convertedFrameworkElement.DataContext is T)
            {
                dataContext = (T)convertedFrameworkElement.DataContext;
                return true;
            }

            dataContext = default(T);
            return false;
        }
    }
}
