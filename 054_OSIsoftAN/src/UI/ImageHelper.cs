/*
 * Holds shared image sources that are loaded once, when the class is first used, so every caller
 * reuses the same instances. Some come from image files in the current assembly by relative path,
 * and others come from the AF menu image list by index.
 */
using System.Windows.Media;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// This class is used in an internal way only. It holds references to commonly used images
    /// </summary>
    internal static class ImageHelper
    {
        /// <summary>
        /// An exception from any loader here surfaces as a TypeInitializationException on first
        /// access to any member of this class.
        /// </summary>
        public static readonly ImageSource FromTemplateIcon = ANUIHelper.LoadImageFromCurrentAssembly("Images/template.png");
        public static readonly ImageSource ResetToTemplateIcon = ANUIHelper.LoadImageFromCurrentAssembly("Images/reset_to_template.png");

        /// <summary>
        /// These numbers are positions in the AF menu image list; changing one picks a different
        /// icon.
        /// </summary>
        public static readonly ImageSource NewAnalysisIcon = ANUIHelper.LoadImageFromAFMenuImageList(18);
        public static readonly ImageSource NewAnalysisTemplateIcon = ANUIHelper.LoadImageFromAFMenuImageList(61);
        public static readonly ImageSource DeleteIcon = ANUIHelper.LoadImageFromAFMenuImageList(34);
        public static readonly ImageSource CopyIcon = ANUIHelper.LoadImageFromAFMenuImageList(46);
        public static readonly ImageSource PasteIcon = ANUIHelper.LoadImageFromAFMenuImageList(47);
        public static readonly ImageSource SecurityIcon = ANUIHelper.LoadImageFromAFMenuImageList(39);

        /// <summary>
        /// Further assembly images for preview, backfill, recalculation and template commands are
        /// loaded the same way as the path-based icons above.
        /// </summary>
        public static readonly ImageSource PreviewResultsIcon = ANUIHelper.LoadImageFromCurrentAssembly("Images/preview-results.png");
        public static readonly ImageSource BackfillIcon = ANUIHelper.LoadImageFromCurrentAssembly("Images/backfill.png");
        public static readonly ImageSource AutoRecalculationIcon = ANUIHelper.LoadImageFromCurrentAssembly("Images/autorecalculate 12px.png");
        public static readonly ImageSource BackfillStatusIcon = ANUIHelper.LoadImageFromCurrentAssembly("Images/BackfillStatus.png");
        public static readonly ImageSource ConvertToTemplateIcon = ANUIHelper.LoadImageFromCurrentAssembly("Images/ConvertToTemplate.png");
        public static readonly ImageSource GoToTemplateIcon = ANUIHelper.LoadImageFromCurrentAssembly("Images/GoToTemplate.png");

        /// <summary>
        /// The check-in, check-out and undo-check-out icons also come from the AF menu image list.
        /// </summary>
        public static readonly ImageSource CheckInIcon = ANUIHelper.LoadImageFromAFMenuImageList(42);
        public static readonly ImageSource CheckOutIcon = ANUIHelper.LoadImageFromAFMenuImageList(41);
        public static readonly ImageSource UndoCheckOutIcon = ANUIHelper.LoadImageFromAFMenuImageList(43);
    }
}
