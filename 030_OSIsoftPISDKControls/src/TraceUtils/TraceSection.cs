using System;
using System.Diagnostics;
using System.Threading;

namespace TraceUtils
{
    /// <summary>
    /// Used to trace method entry and exit calls.
    /// Writes trace methods for entry and exit.
    /// Tracks the amount of time spent in this method.
    /// </summary>
    internal class TraceSection : IDisposable
    {
        /// <summary>
        /// The _starttime
        /// </summary>
        private Int64 _starttime;

        /// <summary>
        /// The _location
        /// </summary>
        private String _location;

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceSection"/> class.
        /// </summary>
        /// <param name="MethodOrSection">The method or section.</param>
        /// <param name="tracelevel">The tracelevel.</param>
        public TraceSection(String MethodOrSection, int tracelevel)
        {
            this._starttime = DateTime.UtcNow.Ticks;
            // This gives a prefix such as "(7)[STA] Level(005) Name". The level is zero-padded to
            // three digits.
            this._location = String.Format("({0})[{1}] Level({2:D3}) {3}",
                                           Thread.CurrentThread.ManagedThreadId,
                                           Thread.CurrentThread.GetApartmentState().ToString(),
                                           tracelevel,
                                           MethodOrSection);

            WriteMsg(
                "VERB:ENTRY",
                this._location,
                String.Empty);
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="TraceSection"/> is reclaimed by garbage collection.
        /// </summary>
        ~TraceSection()
        {
            // The finalizer passes false, so no exit message is written. Only an explicit Dispose
            // logs the exit and duration.
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or
        /// resetting unmanaged resources.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            Dispose(true);
            // The exit has already been logged, so the finalizer would add nothing.
            GC.SuppressFinalize(this); // We do some clean-up in this dispose.
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // 5000 ticks is half a millisecond, so this rounds to the nearest millisecond. For
                // example, 14,999 ticks gives 1 ms and 15,000 gives 2 ms. Wall-clock changes
                // during the section affect the result.
                long endtime = (DateTime.UtcNow.Ticks - this._starttime + 5000) / TimeSpan.TicksPerMillisecond;				
                // The trailing space makes the prefix the same ten-character width as
                // "VERB:ENTRY".
                WriteMsg("VERB:EXIT ", this._location, endtime.ToString());
            }
        }

        /// <summary>
        /// Writes the MSG.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="strmsg">The STRMSG.</param>
        /// <param name="suffix">The suffix.</param>
        public static void WriteMsg(string prefix, string strmsg, string suffix)
        {
            // This resets the shared Trace indent on every write, overriding any indent set
            // elsewhere.
            Trace.IndentLevel = 1;
            // A null argument throws here. An empty prefix or message writes a "Missing args" line
            // instead, and an empty suffix is left out.
            if ((prefix.Length > 0) && (strmsg.Length > 0))
            {
                if (suffix.Length > 0)
                    Trace.Write(String.Format("{0} {1} {2}", prefix, strmsg, suffix));
                else
                    Trace.Write(String.Format("{0} {1}", prefix, strmsg));
            }
            else
                Trace.Write(String.Format("Missing args [{0}] [{1}]", prefix, strmsg));
        }
    }
}
