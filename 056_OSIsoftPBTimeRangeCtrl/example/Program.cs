// Example: opens the time range control with a display range given on the command line and prints
// each range change the control reports, as a host would receive it.
//   mono TimeRangeCtrlExample.exe <start> <end> [seconds open]     (UTC, e.g. 2024-05-01T00:00:00Z)
using System;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.PB.TimeRangeCtrl;

static class Program
{
    /// <summary>
    /// Turns a control time value back into a DateTime and prints it in a fixed invariant format,
    /// so the output is the same under any culture.
    /// </summary>
    static string Show(double utc)
    {
        return TimeRangeBase.ConvertUTCTimeToDateTime(utc).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: TimeRangeCtrlExample <start> <end> [seconds open]");
            // Exit code 2 marks a usage error; a normal run returns 0 once the form closes.
            return 2;
        }
        // A time that carries a zone is converted to UTC, so 02:00+02:00 becomes 00:00. A time
        // without a zone is kept as written.
        DateTime start = DateTime.Parse(args[0], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        DateTime end = DateTime.Parse(args[1], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        // With no third argument, or with 0, no timer is started and the form stays open until the
        // user closes it.
        int seconds = args.Length > 2 ? int.Parse(args[2], CultureInfo.InvariantCulture) : 0;

        Form form = new Form();
        form.Text = "Time range";
        form.ClientSize = new System.Drawing.Size(420, 42);
        TimeRangeCtrl ctrl = new TimeRangeCtrl();
        ctrl.Location = new System.Drawing.Point(10, 10);
        form.Controls.Add(ctrl);
        // The handlers are set before UpdateDisplaySettings runs, and each one ignores the
        // synching flag.
        ctrl.TimeRangeChanged = (s, e, synching) => Console.WriteLine("range changed: " + Show(s) + " - " + Show(e));
        ctrl.TimeRangeChangedString = (s, e, synching) => Console.WriteLine("range typed: " + s + " - " + e);
        // The control always gets back the command-line strings and a null result.
        ctrl.GetDisplayTimes = (out string s, out string e) => { s = args[0]; e = args[1]; return null; };
        ctrl.TimeScrollChanged = (d, synching) => Console.WriteLine("range moved by " + d + " s");
        ctrl.UpdateDisplaySettings(string.Empty, false, TimeRangeBase.ConvertDateTimeToUTC(start),
            TimeRangeBase.ConvertDateTimeToUTC(end), args[0], args[1], true);
        // These lines are printed after UpdateDisplaySettings, so they show the scroll and display
        // ranges the control set from the given start and end.
        Console.WriteLine("scroll range: " + Show(ctrl.PPTime.GetStartTimeUTC()) + " - " + Show(ctrl.PPTime.GetEndTimeUTC()));
        Console.WriteLine("display range: " + Show(ctrl.DRTime.GetStartTimeUTC()) + " - " + Show(ctrl.DRTime.GetEndTimeUTC()));
        form.Shown += (o, e) => ctrl.Focus();
        if (seconds > 0)
        {
            Timer close = new Timer();
            // The WinForms timer ticks on the UI thread, so its handler can close the form
            // directly. For example, 5 seconds gives an interval of 5000 ms.
            close.Interval = seconds * 1000;
            close.Tick += (o, e) => form.Close();
            close.Start();
        }
        Application.Run(form);
        return 0;
    }
}
