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
    /// A panel of search criteria that the advanced search control lays out and opens.
    /// </summary>
    public interface ICriteriaPanel
    {
        bool AddControl(Control control);
        void RemoveControl(Control control);
        Size PanelInitialMinimumSize { get; set; }
        Point PanelLocation { get; }
        bool PanelOpened { get; set; }
        Size PanelSize { get; set; }
        void SetParentMinimumHeight(int height);
    }
}
