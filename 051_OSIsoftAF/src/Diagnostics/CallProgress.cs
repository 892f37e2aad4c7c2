/*
 * Collects timing for one call as text and writes it to AFETWTrace when the instance is disposed.
 * The text is a title, one line per named split with the Stopwatch ticks it took, and a closing
 * total. NotTraced carries no StringBuilder, so its splits and Dispose do nothing.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace OSIsoft.AF.Diagnostics
{
    internal class CallProgress : IDisposable
    {
        public static CallProgress Trace(string callName)
        {
            return new CallProgress(new StringBuilder(callName));
        }

        public static CallProgress Trace<TArg1>(string callNameFormat, TArg1 arg1)
        {
            StringBuilder message = new StringBuilder();
            message.AppendFormat(CultureInfo.InvariantCulture, callNameFormat, arg1);

            return new CallProgress(message);
        }

        public static CallProgress NotTraced { get; } = new CallProgress(null);

        public IDisposable Split(string splitName)
        {
            if (IsNotTraced)
            {
                return NotTracedSplit;
            }

            // The split's name and colon are written now, and its tick count is appended when the
            // returned object is disposed. Each split must therefore be disposed before the next
            // Split or the final Dispose, or its number lands after a later label.
            this._message
                .AppendLine()
                .Append("    ")
                .Append(splitName)
                .Append(": ");

            return new CallProgressSplit(this, this._stopwatch.ElapsedTicks);
        }

        public IDisposable Split<TArg1>(string splitNameFormat, TArg1 arg1)
        {
            if (IsNotTraced)
            {
                return NotTracedSplit;
            }

            this._message
                .AppendLine()
                .Append("    ")
                .AppendFormat(CultureInfo.InvariantCulture, splitNameFormat, arg1)
                .Append(": ");

            return new CallProgressSplit(this, this._stopwatch.ElapsedTicks);
        }

        public void Dispose()
        {
            if (IsNotTraced)
            {
                return;
            }

            // Values are Stopwatch ticks, not milliseconds, formatted with group separators, so
            // 1234567 becomes "1,234,567".
            this._message
                .AppendLine()
                .Append(">>> Completed in ")
                .Append(_stopwatch.ElapsedTicks.ToString("N0", CultureInfo.InvariantCulture));

            AFETWTrace.Write(_message.ToString());
        }

        private readonly StringBuilder _message;

        private readonly Stopwatch _stopwatch;

        private CallProgress(StringBuilder stringBuilder)
        {
            this._message = stringBuilder;

            if (this._message != null)
            {
                this._stopwatch = Stopwatch.StartNew();
            }
        }

        private bool IsNotTraced => this._message == null;

        private void SplitCompleted(long startTicks)
        {
            if (IsNotTraced)
            {
                return;
            }

            this._message.Append((_stopwatch.ElapsedTicks - startTicks).ToString("N0", CultureInfo.InvariantCulture));
        }

        private class CallProgressSplit : IDisposable
        {
            private readonly CallProgress _callProgress;

            private readonly long _startTicks;

            public CallProgressSplit(CallProgress callProgress, long startTicks)
            {
                this._callProgress = callProgress;
                this._startTicks = startTicks;
            }

            public void Dispose()
            {
                this._callProgress?.SplitCompleted(_startTicks);
            }
        }

        /// <summary>
        /// A null owner makes Dispose of this shared split a no-op.
        /// </summary>
        private static readonly CallProgressSplit NotTracedSplit = new CallProgressSplit(null, -1);
    }
}
