/*
 * Builds, fills and removes a small demo model on an AF server and a PI Data Archive. Every
 * command checks that MySystem and MyServer are set before doing anything. DB caches the model's
 * database between commands: Create Model or FindModel sets it, and Remove Model clears it. Names
 * tie the parts together. Element MixerNN reads PI point ChocMilk.MixerNN.Volume through the
 * template's %Element% config string, so Run Model finds each mixer's point from its element name.
 * Event frame generation runs on a background thread that reports through ReportProgress and is
 * asked to stop when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace ChocMilkDemo
{
    /// <summary>
    /// The demo's window. Create Model puts the chocolate milk plant on the AF system and the PI Data
    /// Archive: the database, a Mixer template whose Volume reads a PI point, the mixers and their points.
    /// Run Model writes the mixers' simulated volumes of the last days to their points, Generate Event
    /// Frames starts the downtime generator, and Remove Model takes all of it away again. Main calls the
    /// same handlers for the command-line switches. Progress goes to the trace, which the window shows.
    /// </summary>
    public partial class frmChocMilk : Form
    {
        internal const string DatabaseName = "Chocolate Milk Tutorial";
        private const string MixerTemplateName = "Mixer";
        private const string VolumeAttributeName = "Volume";
        private const string PointPrefix = "ChocMilk.";
        private const int MixerCount = 2;
        private const double MixerCapacity = 1000.0;

        /// <summary>How far back Run Model writes values, the same span the event frames cover.</summary>
        private static readonly TimeSpan RunSpan = TimeSpan.FromDays(3);
        private static readonly TimeSpan RunStep = TimeSpan.FromMinutes(5);

        /// <summary>Turns message boxes off (command-line runs); messages then only go to the trace.</summary>
        public static bool bSuppressMessages;

        public PISystem MySystem;
        public PIServer MyServer;
        public AFDatabase DB;

        /// <summary>
        /// Kept so OnFormClosing can ask a running generator to stop; null until Generate Event
        /// Frames is clicked.
        /// </summary>
        private EventFrameGenerator eventSim;
        private TextBoxTraceListener listener;

        public frmChocMilk()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lblSystem.Text = "AF System: " + (MySystem == null ? "<none>" : MySystem.Name);
            lblServer.Text = "PI Data Archive: " + (MyServer == null ? "<none>" : MyServer.Name);
            // Attached on load and detached in OnFormClosing, so trace output reaches the status
            // box only while the window is open.
            listener = new TextBoxTraceListener(txtStatus);
            Trace.Listeners.Add(listener);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (eventSim != null)
                eventSim.RequestStop();
            Trace.Listeners.Remove(listener);
            base.OnFormClosing(e);
        }

        /// <summary>Shows one line of progress; the event frame generator reports through it.</summary>
        internal bool ReportProgress(string message)
        {
            Trace.WriteLine(message);
            return true;
        }

        private void ShowError(string message)
        {
            Trace.WriteLine("Error: " + message);
            if (!bSuppressMessages)
                MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>The system and the server that every command needs.</summary>
        private bool CheckConnections()
        {
            // Reports only the first missing connection; the result is true only when both are
            // set.
            if (MySystem == null)
                ShowError("No AF System is selected.");
            else if (MyServer == null)
                ShowError("No PI Data Archive is selected.");
            return MySystem != null && MyServer != null;
        }

        /// <summary>The model's database, when it exists.</summary>
        private AFDatabase FindModel()
        {
            // Looks the database up once and caches it in DB; Remove Model clears DB so the next
            // lookup starts again.
            if (DB == null)
                DB = MySystem.Databases[DatabaseName];
            if (DB == null)
                ShowError(String.Format("The database '{0}' does not exist: create the model first.", DatabaseName));
            return DB;
        }

        private static string MixerName(int number)
        {
            // Two-digit number, so 1 gives Mixer01.
            return MixerTemplateName + number.ToString("00");
        }

        private static string PointName(string mixer)
        {
            // Mixer01 gives ChocMilk.Mixer01.Volume; the template passes %Element% here so each
            // element resolves its own point.
            return PointPrefix + mixer + "." + VolumeAttributeName;
        }

        internal void cmdCreateModel_Click(object sender, EventArgs e)
        {
            if (!CheckConnections())
                return;
            try
            {
                ReportProgress(String.Format("Creating the model in {0} on {1}.", DatabaseName, MySystem.Name));
                // Each part is created only when it is missing, so running Create Model again adds
                // only what is absent; an existing Mixer template is kept as it is.
                DB = MySystem.Databases[DatabaseName] ?? MySystem.Databases.Add(DatabaseName);

                AFElementTemplate mixerTemplate = DB.ElementTemplates[MixerTemplateName];
                if (mixerTemplate == null)
                {
                    mixerTemplate = DB.ElementTemplates.Add(MixerTemplateName);
                    AFAttributeTemplate volume = mixerTemplate.AttributeTemplates.Add(VolumeAttributeName);
                    volume.Type = typeof(double);
                    volume.DefaultUOM = MySystem.UOMDatabase.UOMs["US gal"];
                    volume.DataReferencePlugIn = MySystem.DataReferencePlugIns["PI Point"];
                    // AF replaces %Element% with the element's name, so Mixer02's Volume reads
                    // \\server\ChocMilk.Mixer02.Volume.
                    volume.ConfigString = @"\\" + MyServer.Name + @"\" + PointName("%Element%");
                }

                for (int i = 1; i <= MixerCount; i++)
                {
                    string name = MixerName(i);
                    PIPoint point;
                    if (!PIPoint.TryFindPIPoint(MyServer, PointName(name), out point))
                    {
                        MyServer.CreatePIPoint(PointName(name), new Dictionary<string, object> { { PICommonPointAttributes.PointType, PIPointType.Float64 } });
                        ReportProgress(String.Format("     Created PI point {0}.", PointName(name)));
                    }
                    if (DB.Elements[name] == null)
                    {
                        DB.Elements.Add(name, mixerTemplate);
                        ReportProgress(String.Format("     Created element {0}.", name));
                    }
                }
                // Commits the new database content to the AF server; without it the additions stay
                // pending in this session.
                DB.CheckIn();
                ReportProgress("Model created.");
            }
            catch (Exception ex)
            {
                ShowError(ex.ToString());
            }
        }

        /// <summary>
        /// Each mixer runs one batch an hour: it fills to capacity in 45 minutes and empties in the last
        /// 15; each mixer starts 20 minutes after the one before.
        /// </summary>
        private static double SimulatedVolume(DateTime time, int mixer)
        {
            // A tick count divided into minutes, taken modulo 60, gives the minute of the hour,
            // shifted 20 per mixer. At 10:30, mixer 1 gets 50, so the volume is 1000*10/15 =
            // 666.7; mixer 2 gets 10, so the volume is 1000*10/45 = 222.2.
            long minute = (time.Ticks / TimeSpan.TicksPerMinute + 20 * mixer) % 60;
            // The volume is 0 at minute 0 and peaks at 1000 at minute 45.
            return minute < 45 ? MixerCapacity * minute / 45 : MixerCapacity * (60 - minute) / 15;
        }

        internal void cmdRunModel_Click(object sender, EventArgs e)
        {
            // FindModel also loads DB, which the loop below reads.
            if (!CheckConnections() || FindModel() == null)
                return;
            try
            {
                DateTime end = DateTime.UtcNow;
                // Rounds the start down to a whole five-minute mark: an end of 12:07:30 gives a
                // start of 12:05 three days earlier. The loop then writes 865 values per mixer
                // whether or not end falls on a mark.
                DateTime start = new DateTime((end - RunSpan).Ticks / RunStep.Ticks * RunStep.Ticks, DateTimeKind.Utc);
                for (int i = 1; i <= MixerCount; i++)
                {
                    AFElement mixer = DB.Elements[MixerName(i)];
                    PIPoint point = PIPoint.FindPIPoint(MyServer, PointName(mixer.Name));
                    AFValues values = new AFValues();
                    for (DateTime time = start; time <= end; time += RunStep)
                        values.Add(new AFValue(SimulatedVolume(time, i), new AFTime(time)));
                    // Replace overwrites values at the same timestamps, so a second run does not
                    // add duplicates.
                    point.UpdateValues(values, AFUpdateOption.Replace);
                    ReportProgress(String.Format("     {0}: {1} values written to {2}.", mixer.Name, values.Count, point.Name));
                }
                ReportProgress("Model run.");
            }
            catch (Exception ex)
            {
                ShowError(ex.ToString());
            }
        }

        private void cmdGenerateEventFrames_Click(object sender, EventArgs e)
        {
            if (!CheckConnections() || FindModel() == null)
                return;
            // The button stays disabled afterwards, so one generator runs per window; the field
            // keeps it for RequestStop.
            eventSim = new EventFrameGenerator();
            cmdGenerateEventFrames.Enabled = false;
            // A background thread does not keep the process running after the window closes.
            Thread simulator = new Thread(eventSim.Simulate) { IsBackground = true };
            simulator.Start(new MyContext { sys = MySystem, db = DB, action = ReportProgress });
        }

        internal void cmdRemoveModel_Click(object sender, EventArgs e)
        {
            if (!CheckConnections())
                return;
            try
            {
                // Falls back to a lookup by name, so the model can be removed even when this
                // session never loaded it.
                AFDatabase db = DB ?? MySystem.Databases[DatabaseName];
                if (db != null)
                {
                    MySystem.Databases.Remove(db.Name);
                    ReportProgress(String.Format("     Removed database {0}.", db.Name));
                }
                // Cleared so later commands look the database up again instead of using the
                // removed one.
                DB = null;

                // Every point whose name starts with ChocMilk. is deleted, whether or not Create
                // Model made it; the names are collected into a list first.
                List<string> points = PIPoint.FindPIPoints(MyServer, PointPrefix + "*").Select(p => p.Name).ToList();
                if (points.Count > 0)
                {
                    MyServer.DeletePIPoints(points);
                    ReportProgress(String.Format("     Removed {0} PI points.", points.Count));
                }
                ReportProgress("Model removed.");
            }
            catch (Exception ex)
            {
                ShowError(ex.ToString());
            }
        }
    }
}
