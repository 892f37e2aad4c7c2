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
    /// A control that is made read-only when the user lacks write access to the object it shows.
    /// </summary>
    public interface IAFControlSecurity
    {
        /// <summary>Whether the user's rights on the shown object allow no changes.</summary>
        bool IsSecurityReadOnly { get; set; }
    }
}
