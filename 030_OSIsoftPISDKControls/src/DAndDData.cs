/*
 * Wraps the Windows Forms DataObject so that the two drag and drop formats named in DAndDFormats
 * are registered with Windows through RegisterClipboardFormat before any get, presence test or set
 * on them; other formats pass straight to the base class.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// Data object that registers the drag and drop clipboard formats on use.
    /// </summary>
    
    [ComVisible(false)]
    public class DAndDData : DataObject
    {
        [DllImport("user32.dll",EntryPoint="RegisterClipboardFormat")]
        public static extern int RegisterClipboardFormat(string lpString);

        /// <summary>
        /// Registered format ids, cached per instance; zero means not yet registered, and since the
        /// Windows call returns zero on failure, a failed registration is tried again on the next
        /// use.
        /// </summary>
        private int pathNameID = 0;
        private int persistenceID = 0;

        public override System.Object GetData(System.String format)
        {
            registerFormat(format);
            return base.GetData(format);
        }

        public override bool GetDataPresent(System.String format)
        {
            registerFormat(format);
            return base.GetDataPresent(format);
        }

        public override void SetData(System.String format, System.Object data)
        {
            registerFormat(format);
            base.SetData (format, data);
        }

        private void registerFormat(String format)
        {

            if( DAndDFormats.PATHNAMES == format)
            {
                if (pathNameID == 0)
                {
                    pathNameID = RegisterClipboardFormat(DAndDFormats.PATHNAMES);                    
                }
            }
            else if (DAndDFormats.PERSISTENCE == format)
            {
                if (persistenceID == 0)
                {
                    persistenceID = RegisterClipboardFormat(DAndDFormats.PERSISTENCE);
                }
            }
        }
    }
}
