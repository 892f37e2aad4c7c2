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
    /// An add-in loaded by the tree view from the plug-in folder; it is initialized with the tree and closed with it.
    /// </summary>
    public interface IAFTreeViewAddIn
    {
        void Initialize(AFTreeView treeView);
        void Close(AFTreeView treeView);
    }
}
