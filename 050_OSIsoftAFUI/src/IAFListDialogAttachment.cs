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
    /// An object attached to a list dialog that follows the selection of the dialog.
    /// </summary>
    public interface IAFListDialogAttachment
    {
        void SelectionChanged(AFListDlg dialog, object selection);
    }
}
