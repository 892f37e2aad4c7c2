using System.Windows.Forms;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The save dialog of this library's IDrawingHelper (the shared ANDrawingHelper of 066 holds the
    /// message boxes): asks where to save a file, e.g. the service statistics text.
    /// </summary>
    internal partial class ANDrawingHelper
    {
        public static DialogResult ShowSaveDialog(string defaultFileName, string defaultExtension, string filter, out string fileName)
        {
            return Instance.ShowSaveDialog(defaultFileName, defaultExtension, filter, out fileName);
        }

        DialogResult IDrawingHelper.ShowSaveDialog(string defaultFileName, string defaultExtension, string filter, out string fullPath)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.FileName = defaultFileName;
                dialog.DefaultExt = defaultExtension;
                dialog.Filter = filter;

                var result = dialog.ShowDialog();
                fullPath = dialog.FileName;
                return result;
            }
        }
    }
}
