using System;
using System.Runtime.InteropServices;

namespace OSISoft.PISDKDiagnostics
{
    /// <summary>
    /// A structure used internally by TaskDialogIndirect to define buttons used in the dialog box
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct TaskDialogButton
    {
        /// <summary>
        /// Initializes a new TaskDialogButton structure
        /// </summary>
        /// <param name="id">the button ID</param>
        /// <param name="text">the button text to use</param>
        public TaskDialogButton(Int32 id, String text)
        {
            buttonId = id;
            buttonText = text;
        }

        private Int32 buttonId;
        /// <summary>
        /// The text is marshalled as a pointer to a wide string, not as inline characters.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        private String buttonText;

        /// <summary>
        /// The ID of the button
        /// </summary>
        public System.Int32 ButtonId
        {
            get { return buttonId; }
            set { buttonId = value; }
        }

        /// <summary>
        /// The text of the button
        /// </summary>
        public String ButtonText
        {
            get { return buttonText; }
            set { buttonText = value; }
        }
    }
}
