/*
 * Starts a Windows Forms demo that either shows the main form or, when given command-line
 * switches, calls that form's button handlers without showing it, in the order the switches
 * appear. The form's AF system and PI Data Archive start as the defaults and can be replaced by
 * later switches. A static flag on the form turns off message boxes in switch mode; the lookup
 * helpers and the error handler both read it. A trace listener sends trace text into a text box on
 * that box's own thread.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.UI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;

namespace ChocMilkDemo
{
    internal static class ChocMilkDemo
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                frmChocMilk F = new frmChocMilk();
                EventFrameGenerator eventSim = null;

                F.MySystem = GetPISystem(null);
                F.MyServer = GetPIServer(null);


                // With no arguments the form runs normally; otherwise it is never shown and each
                // handler gets a null sender and null event args.
                if (args.Length == 0)
                {
                    Application.Run(F);
                }
                else
                {
                    // The default lookups just above ran before this flag was set, so a missing
                    // default can still show a message box in switch mode.
                    frmChocMilk.bSuppressMessages = true;

                    foreach (string arg in args)
                    {
                        if (arg.StartsWith("-") || arg.StartsWith("/"))
                        {
                            // A switch is matched by its first two letters, in any case, after "-"
                            // or "/": "/runModel" becomes "RUNMODEL" and matches "RU".
                            string cmd = arg.Substring(1).ToUpper();

                            if (cmd.StartsWith("CR"))
                                F.cmdCreateModel_Click(null, null);

                            else if  (cmd.StartsWith("RU"))
                                F.cmdRunModel_Click(null, null);    

                            else if (cmd.StartsWith("RE"))          // remove all plant model stuff
                                F.cmdRemoveModel_Click(null, null);

                            else if (cmd.StartsWith("SY"))          // System:{name}
                            {
                                // The name after the colon is upper-cased along with the rest, so
                                // "-System:plant" looks up "PLANT". A switch without a colon
                                // leaves the current system as it is.
                                int n = cmd.IndexOf(':');
                                if (n > 0)
                                    F.MySystem = GetPISystem(cmd.Substring(n + 1));
                            }
                            else if (cmd.StartsWith("PI"))          // Server:{name}
                            {
                                int n = cmd.IndexOf(':');
                                if (n > 0)
                                    F.MyServer = GetPIServer(cmd.Substring(n + 1));
                            }
                            else if (cmd.StartsWith("GE"))          // generate event frames like a batch
                            {
                                eventSim = new EventFrameGenerator();
                                // The tutorial database is looked up by name only when the form
                                // does not already have one.
                                if (F.DB == null)
                                    F.DB = F.MySystem.Databases["Chocolate Milk Tutorial"];
                                eventSim.Simulate(new MyContext { sys = F.MySystem, db = F.DB, action = F.ReportProgress });
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole run, including any switches not yet processed.
                if (!frmChocMilk.bSuppressMessages)
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Application.Exit();
            }
        }

        internal static PISystem GetPISystem(string name)
        {
            PISystem system;
            PISystems systems = new PISystems();

            // A null or empty name selects the default. Either lookup may give null, which is
            // returned to the caller after the optional message.
            if (String.IsNullOrEmpty(name))
                system = systems.DefaultPISystem;
            else
                system = systems[name];

            if ((system == null) && (!frmChocMilk.bSuppressMessages))
            {
                MessageBox.Show(String.Format("AF System '{0}' was not found.", String.IsNullOrEmpty(name) ? "<Default>" : name),
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return system;
        }

        /// <summary>
        /// Looks up a PI Data Archive the same way GetPISystem looks up an AF system, with the same
        /// null handling.
        /// </summary>
        internal static PIServer GetPIServer(string name)
        {
            PIServer server;
            PIServers servers = new PIServers();

            if (String.IsNullOrEmpty(name))
                server = servers.DefaultPIServer;
            else
                server = servers[name];

            if ((server == null) && (!frmChocMilk.bSuppressMessages))
            {
                MessageBox.Show(String.Format("PI Data Archive '{0}' was not found.", String.IsNullOrEmpty(name) ? "<Default>" : name),
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return server;
        }



    }

    /// <summary>
    /// Carries the system, the database and a progress callback into EventFrameGenerator.Simulate.
    /// </summary>
    public class MyContext
    {
        public PISystem sys;
        public AFDatabase db;
        public Func<string, bool> action;
    }


    /// <summary>
    /// Holds Write fragments until a line is complete, then appends the finished line on the text
    /// box's UI thread.
    /// </summary>
    class TextBoxTraceListener : TraceListener
    {
        readonly TextBox txtBox;
        StringSendDelegate sendDelegate;

        StringBuilder partialString;

        delegate void StringSendDelegate(string message);


        public TextBoxTraceListener(TextBox target)
        {
            txtBox = target;
            sendDelegate = new StringSendDelegate(SendString);
        }

        /// <summary>
        /// Nothing is shown until a WriteLine or a Flush call.
        /// </summary>
        public override void Write(string message)
        {
            if (partialString == null)
                partialString = new StringBuilder(message);
            else
                partialString.Append(message);
        }

        public override void WriteLine(string message)
        {
            if ((partialString != null) && (partialString.Length > 0))
            {
                // Puts buffered fragments in front of the message, then sets Length to zero so the
                // buffer can be reused.
                message = partialString.Append(message).ToString();
                partialString.Length = 0;
            }

            message = StripStackInfo(message);

            // Invoke waits until the UI thread has appended the text, so traces from worker
            // threads come out in order.
            txtBox.Invoke(sendDelegate, message + Environment.NewLine);
        }

        public override void Flush()
        {
            if ((partialString != null) && (partialString.Length > 0))
            {
                WriteLine(partialString.ToString());
                partialString.Length = 0;
            }
            base.Flush();
        }

        private void SendString(string message)
        {
            txtBox.AppendText(message);
            // DoEvents lets the text box repaint while long work runs on the UI thread.
            Application.DoEvents();
        }

        // Strip the file name and line number info from message, when present.
        private string StripStackInfo(string message)
        {
            // For example, "Info]: Model created" finds "]:" at index 4, so the text from index 6
            // gives "Model created". A message ending in "]:" becomes empty.
            int n = message.IndexOf("]:", StringComparison.Ordinal);
            if (n >= 0)
            {
                n += 2;
                int len = message.Length - n;
                if (len <= 0)
                    message = string.Empty;
                else
                    message = message.Substring(n, len);
            }
            return message.Trim();
        }

    }



}
