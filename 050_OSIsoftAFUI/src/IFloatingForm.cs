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
    /// A small window that floats over a grid, such as the preview of a cell value.
    /// </summary>
    public interface IFloatingForm
    {
        bool IsVisible { get; }
        void HideFloatingForm();
        void SetToolTip(string text);
        /// <summary>Shows the window near (or in) the rectangle, owned by the window (the grid).</summary>
        void Show(IWin32Window owner, Rectangle floatingFormRectangle);
    }
}
