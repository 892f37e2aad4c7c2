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
    /// Receives the trace messages an AFTraceListener picks up, for example to show the log of a case run.
    /// </summary>
    public interface IAFTraceSource
    {
        void WriteLine(TraceEventType eventType, string text);
        void WriteLine(string text);
    }
}
