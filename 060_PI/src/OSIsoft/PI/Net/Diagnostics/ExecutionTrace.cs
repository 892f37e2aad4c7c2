/*
 * Trace switch whose integer setting is read as a PINetTracingLevel bit mask, plus static helpers
 * that write formatted lines to System.Diagnostics.Trace. Every WriteLine overload first asks
 * HasLevel, which tests the requested level against the shared PINetTrace instance, so that one
 * switch gates all output. A line that passes holds either the caller's formatted text or a
 * fixed-width class::method() prefix after the time of day, and always ends with the managed
 * thread id.
 */
using System;
using System.Text;
using System.Linq;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace OSIsoft.PI.Net.Diagnostics
{
    /// <summary>
    /// Indicates the execution trace LeveL
    /// </summary>
    public class ExecutionTrace : Switch
    {
        /// <summary>
        /// Current execution trace level.
        /// </summary>
        protected PINetTracingLevel _level;

        /// <summary>
        /// Exectuion Trace
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="description"></param>
        public ExecutionTrace(string displayName, string description)
            : base(displayName, description)
        {
            // SwitchSetting is resolved by the Switch base from its display name; copying it
            // through Level makes _level and the base setting equal from the start.
            this.Level = (PINetTracingLevel)this.SwitchSetting;
        }

        /// <summary>
        /// Gets or sets the execution trace level.
        /// </summary>
        public PINetTracingLevel Level
        {
            get
            {
                return this._level;
            }
            set
            {
                // Both _level and SwitchSetting are written here.
                this._level = value;
                this.SwitchSetting = (int)value;
            }
        }

        /// <summary>
        /// HasLevel reads only this shared switch, so raising or lowering its Level turns every
        /// static WriteLine on or off at once.
        /// </summary>
        public static readonly ExecutionTrace PINetTrace = new ExecutionTrace("PINetTrace", "PI Net Data Access Trace");

        /// <summary>
        /// printing line at given level
        /// </summary>
        /// <param name="format"></param>
        /// <param name="arg"></param>
        public static void WriteLine(string format, params object[] arg)
        {
           // This overload prints only when the Additional bit is set, and adds no timestamp or
           // name columns.
           if (HasLevel(PINetTracingLevel.Additional))
           {
              StringBuilder lSB = new StringBuilder();          
              // format and arg follow composite formatting, so each placeholder indexes into arg.
              lSB.AppendFormat(format, arg);
              lSB.AppendFormat(", ThreadId: {0}", Thread.CurrentThread.ManagedThreadId);
              System.Diagnostics.Trace.WriteLine(lSB.ToString());
           }
        }

        /// <summary>
        /// printing line at given level
        /// </summary>
        /// <param name="level"></param>
        /// <param name="className"></param>
        /// <param name="method"></param>
        /// <param name="details"></param>
        public static void WriteLine(PINetTracingLevel level, String className, String method, String details)
        {
            if (HasLevel(level))
            {
                StringBuilder lSB = new StringBuilder();
                lSB.AppendFormat("{0} - ", DateTime.Now.TimeOfDay);
                // Names over 18 characters are cut to 18 plus two dots and shorter ones are padded
                // to 20, so the column is always 20 wide: a 25-character class name prints its
                // first 18 characters and "..", while "Session" gets 13 trailing spaces.
                if (className.Length > 18)
                {
                    lSB.Append(className, 0, 18);
                    lSB.Append("..");
                }
                else
                {
                    lSB.Append(className.PadRight(20));
                }

                lSB.Append("::");

                if (method.Length > 18)
                {
                    lSB.Append(method, 0, 18);
                    lSB.Append("..");
                }
                else
                {
                    lSB.Append(method.PadRight(20));
                }

                lSB.Append("()   ");

                lSB.Append("'"); //  single quote enclosures for details
                lSB.Append(details);
                lSB.Append("'");

                lSB.AppendFormat(", ThreadId: {0}", Thread.CurrentThread.ManagedThreadId);
                System.Diagnostics.Trace.WriteLine(lSB.ToString());
            }
        }

        /// <summary>
        /// printing line at given level
        /// </summary>
        /// <param name="level"></param>
        /// <param name="className"></param>
        /// <param name="method"></param>
        public static void WriteLine(PINetTracingLevel level, String className, String method)
        {
            if (HasLevel(level))
            {
                StringBuilder lSB = new StringBuilder();

                lSB.AppendFormat("{0} - ", DateTime.Now.TimeOfDay);

                // Same column rule with a narrower width: names over 14 characters are cut to 14
                // plus two dots, others padded to 16.
                if (className.Length > 14)
                {
                    lSB.Append(className, 0, 14);
                    lSB.Append("..");
                }
                else
                {
                    lSB.Append(className.PadRight(16));
                }

                lSB.Append("::");

                if (method.Length > 14)
                {
                    lSB.Append(method, 0, 14);
                    lSB.Append("..");
                }
                else
                {
                    lSB.Append(method.PadRight(16));
                }

                lSB.Append("()");
                lSB.AppendFormat(", ThreadId: {0}", Thread.CurrentThread.ManagedThreadId);
                System.Diagnostics.Trace.WriteLine(lSB.ToString());
            }
        }

        public static bool HasLevel(PINetTracingLevel level)
        {
           // Bitwise test that is true when the current and requested levels share any bit, so a
           // combined mask enables several levels and a level of zero enables none; with current
           // 0b101, requested 0b100 passes and requested 0b010 does not.
           return ((PINetTrace.Level & level) == 0) ? false : true;
        }
    }
}
