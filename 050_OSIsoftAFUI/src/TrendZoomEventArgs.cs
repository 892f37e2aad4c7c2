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
    /// Raised by a trend when the user zooms to another time range.
    /// </summary>
    public class TrendZoomEventArgs : EventArgs
    {
        public TrendZoomEventArgs(AFTime startTime, AFTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        /// <summary>Start of the time range zoomed to.</summary>
        public AFTime StartTime { get; private set; }

        /// <summary>End of the time range zoomed to.</summary>
        public AFTime EndTime { get; private set; }
    }
}
