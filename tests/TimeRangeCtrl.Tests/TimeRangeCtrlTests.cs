using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.PB.TimeRangeCtrl;
using Xunit;

namespace TimeRangeCtrl.Tests
{
    /// <summary>The time range control as a host uses it (under Xvfb), with the COM client stand-in in a directory of its own.</summary>
    public class TimeRangeCtrlTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "timerange-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<Tuple<double, double>> _changes = new List<Tuple<double, double>>();
        private readonly WheelTimeRangeCtrl _ctrl;

        /// <summary>The control as a host would scroll it with the mouse wheel.</summary>
        private class WheelTimeRangeCtrl : OSIsoft.PB.TimeRangeCtrl.TimeRangeCtrl
        {
            public void Wheel(int delta)
            {
                OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 200, 10, delta));
            }
        }

        private static double Utc(int year, int month, int day, int hour)
        {
            return TimeRangeBase.ConvertDateTimeToUTC(new DateTime(year, month, day, hour, 0, 0, DateTimeKind.Utc));
        }

        public TimeRangeCtrlTests()
        {
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", Path.Combine(_root, "pisdk"));
            _ctrl = new WheelTimeRangeCtrl();
            _ctrl.TimeRangeChanged = (start, end, synching) => _changes.Add(Tuple.Create(start, end));
        }

        public void Dispose()
        {
            _ctrl.Dispose();
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", null);
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        [Fact]
        public void ScrollingTheWheelWidensAndNarrowsTheDisplayRange()
        {
            double start = Utc(2024, 5, 1, 0), end = Utc(2024, 5, 1, 8);
            _ctrl.UpdateDisplaySettings(string.Empty, false, start, end, "01-May-24 00:00:00", "01-May-24 08:00:00", true);
            Assert.Equal(Utc(2024, 4, 29, 16), _ctrl.PPTime.GetStartTimeUTC(), 3);
            Assert.Empty(_changes);

            _ctrl.Wheel(120);
            Assert.Single(_changes);
            // The range sits at the right end of the scroll range, so only its start moves back.
            Assert.True(_changes[0].Item1 < start);
            Assert.Equal(end, _changes[0].Item2, 3);

            // Narrowing takes a pixel off both ends.
            _ctrl.Wheel(-120);
            Assert.Equal(2, _changes.Count);
            Assert.True(_changes[1].Item1 > _changes[0].Item1);
            Assert.True(_changes[1].Item2 < end);
        }

        [Fact]
        public void ScrollRangeNeverStartsBefore1970()
        {
            // Five display ranges back from 1970-01-01 02:00 would start in 1969.
            _ctrl.UpdateDisplaySettings(string.Empty, false, 0, 7200, "01-Jan-70 00:00:00", "01-Jan-70 02:00:00", true);
            Assert.Equal(1, _ctrl.PPTime.GetStartTimeUTC(), 3);
            Assert.Equal(7200, _ctrl.PPTime.GetEndTimeUTC(), 3);
        }

        [Fact]
        public void StepBackNear1970StopsAtTheFirstSecond()
        {
            double moved = 0;
            _ctrl.TimeScrollChanged = (seconds, synching) => moved = seconds;
            _ctrl.UpdateDisplaySettings(string.Empty, false, 100, 3700, "", "", true);

            _ctrl.moveDROneTimePeriod(true);

            Assert.Equal(-99, moved, 3);
            Assert.Equal(1, _ctrl.DRTime.GetStartTimeUTC(), 3);
            Assert.Equal(3601, _ctrl.DRTime.GetEndTimeUTC(), 3);
            Assert.Equal(1, _ctrl.PPTime.GetStartTimeUTC(), 3);
        }

        [Fact]
        public void StepForwardWithoutAScrollListenerMovesTheRange()
        {
            _ctrl.UpdateDisplaySettings(string.Empty, false, Utc(2024, 5, 1, 0), Utc(2024, 5, 1, 8), "", "", true);

            _ctrl.moveDROneTimePeriod(false);

            Assert.Equal(Utc(2024, 5, 1, 8), _ctrl.DRTime.GetStartTimeUTC(), 3);
            Assert.Equal(Utc(2024, 5, 1, 16), _ctrl.DRTime.GetEndTimeUTC(), 3);
        }

        [Fact]
        public void EndHeldInPlaceAfterAnIntervalWrapKeepsTheRange()
        {
            _ctrl.UpdateDisplaySettings(string.Empty, false, Utc(2024, 5, 1, 0), Utc(2024, 5, 1, 8), "", "", true);
            // The range ends where the scroll range ends, so one step wraps it to the start.
            Assert.True(_ctrl.DRIntervalTick(1));
            double end = _ctrl.DRTime.GetEndTimeUTC();

            _ctrl.DRTime.MoveEndTimeTo(_ctrl.DRTime.PosLeft + _ctrl.DRTime.RangeWidth);

            Assert.Equal(end, _ctrl.DRTime.GetEndTimeUTC(), 0);
        }

        private static void UseZone(string zone)
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }

        // The dialog shows the range in the server's time zone, so taking it back unchanged keeps
        // the range although this machine is in another zone.
        [Fact]
        public void ConfirmingTheRangeDialogInTheServerTimeZoneKeepsTheRange()
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            EventHandler confirm = (o, e) =>
            {
                ChangeDRDlg dialog = Application.OpenForms.OfType<ChangeDRDlg>().FirstOrDefault();
                if (dialog != null)
                    dialog.AcceptButton.PerformClick();
            };
            try
            {
                // The server's zone (UTC-5) is taken when the control is made; this machine then
                // runs in UTC+9.
                UseZone("Etc/GMT+5");
                using (var ctrl = new OSIsoft.PB.TimeRangeCtrl.TimeRangeCtrl())
                {
                    ctrl.UpdateDisplaySettings(Utc(2024, 5, 1, 0), Utc(2024, 5, 1, 8), true);
                    ctrl.UsePIServerTimeZone = true;
                    ctrl.Updating = false;
                    ctrl.GetDisplayTimes = (out string s, out string e) => { s = e = "*"; return null; };
                    UseZone("Etc/GMT-9");
                    Application.Idle += confirm;

                    ctrl.ShowChangeDRDialog();

                    Assert.Equal(Utc(2024, 5, 1, 0), ctrl.DRTime.GetStartTimeUTC(), 3);
                    Assert.Equal(Utc(2024, 5, 1, 8), ctrl.DRTime.GetEndTimeUTC(), 3);
                }
            }
            finally
            {
                Application.Idle -= confirm;
                UseZone(zone);
            }
        }
    }
}
