using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Raised when the dialog button of an editing control is clicked.
    /// </summary>
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(AFGridViewCell cell)
        {
            Cell = cell;
        }

        /// <summary>The grid cell whose dialog button was clicked, or null outside a grid.</summary>
        public AFGridViewCell Cell { get; private set; }

        /// <summary>Set by a handler that showed its own dialog, so the control shows none.</summary>
        public bool Override { get; set; }

        /// <summary>Set by a handler when the user cancelled its dialog.</summary>
        public bool Cancel { get; set; }

        /// <summary>Set by a handler that already updated the control's value itself.</summary>
        public bool InternallyUpdated { get; set; }
    }
}
