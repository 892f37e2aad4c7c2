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
    /// A grid cell that draws a check box in a state of its own.
    /// </summary>
    public interface ICheckBoxState
    {
        System.Windows.Forms.VisualStyles.CheckBoxState CheckBoxState { get; }
    }
}
