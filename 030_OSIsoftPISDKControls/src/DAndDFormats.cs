using System.Runtime.InteropServices;

namespace OSIsoft.PISDKControls
{
	/// <summary>
	/// Names of the drag and drop clipboard formats.
	/// </summary>
    [ComVisible(false)]
	public class DAndDFormats
	{
		public DAndDFormats()
		{
		}
        /// <summary>
        /// These names are the keys sent to RegisterClipboardFormat; changing them breaks exchange
        /// with anything that uses the old names.
        /// </summary>
        public static string PATHNAMES	=	"PATHNAMESCLIPBOARDFORMAT";
        public static string PERSISTENCE	=	"PERSISTENCECLIPBOARDFORMAT";

	}
}
