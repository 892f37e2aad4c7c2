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
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.Search
{
    /// <summary>
    /// Time ranges offered ready-made in the search dialogs; NoneNoCustomMapping marks a range that matches none of them.
    /// </summary>
    public enum PreCannedTime
    {
        NoneNoCustomMapping,
        CurrentSettings,
        Anytime,
        Today,
        Yesterday,
        PastEightHours,
        PastDay,
        PastWeek,
        PastMonth,
        PastYear,
    }
}
