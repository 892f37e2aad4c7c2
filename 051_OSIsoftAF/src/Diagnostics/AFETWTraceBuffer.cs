/*
 * Builds a multi-line trace message in a StringBuilder, tracking the length of the current line so
 * indentation is written only at the start of each line. The Flush methods hand the text to
 * AFETWTrace or AFETWTraceProvider and then reset the text, indent and line length, so one buffer
 * can be reused for several messages.
 */
using OSIsoft.AF.Properties;
using System;
using System.Text;

namespace OSIsoft.AF.Diagnostics
{
    internal class AFETWTraceBuffer
    {
        public AFETWTraceBuffer()
        {
        }

        internal int LineLength
        {
            get
            {
                return _lineLen;
            }
        }

        internal void Indent()
        {
            // Each level adds four spaces, and Unindent never goes below zero.
            _indent += 4;
        }

        internal void Unindent()
        {
            _indent -= 4;
            if (_indent < 0)
            {
                _indent = 0;    
            }
        }

        /// <summary>
        /// With force false, a line break is added only when the current line already has text.
        /// </summary>
        internal void NewLine(bool force = true)
        {
            if (force || _lineLen > 0)
            {
                _msg.AppendLine();
                _lineLen = 0;
            }
        }

        internal void AppendFormat(string format, params object[] args)
        {
            Append(AFETWTrace.FormatArgs(format, args));
        }

        internal void Append(string value)
        {   
            if (value != null)
            {
                StartLine();
                _msg.Append(value);
                _lineLen += value.Length;
            }
        }

        internal void Append(object value)
        {   
            if (value != null)
            {
                Append(AFETWTrace.FormatArg(value));
            }
        }

        /// <summary>
        /// Writes the exception message, then inner messages on their own lines, stopping at the
        /// first inner message already contained in the text just written. For example, an outer
        /// "Load failed: timeout" with an inner "timeout" writes only the outer line.
        /// </summary>
        internal void AppendError(Exception ex)
        {
            StartLine();
            string txt = ex.Message;
            _msg.AppendLine(txt);
            ex = ex.InnerException;
            while (ex != null && !txt.Contains(ex.Message))
            {
                txt = ex.Message;
                _msg.AppendLine(txt);
                ex = ex.InnerException;
            }

            _lineLen = 0;
        }

        internal void AppendLine(string format, params object[] args)
        {
            StartLine();
            _msg.AppendLine(AFETWTrace.FormatArgs(format, args));
            _lineLen = 0;
        }

        internal void Flush()
        {
            AFETWTrace.Write(_msg.ToString());
            AfterFlush();
        }

        internal void FlushStart(long callID)
        {
            AFETWTraceProvider.EventWriteRelatedMessageStart(callID, _msg.ToString());
            AfterFlush();
        }

        internal void FlushWarning()
        {
            AFETWTrace.WriteWarning(_msg.ToString());
            AfterFlush();
        }

        internal void FlushError()
        {
            AFETWTrace.WriteError(_msg.ToString());
            AfterFlush();
        }

        private void AfterFlush()
        {
            _msg.Clear();
            _indent = 0;
            _lineLen = 0;
        }

        public override string ToString()
        {
            return _msg.ToString();
        }

        private void StartLine()
        {
            // Indent spaces count toward LineLength, so a later Append on the same line is not
            // indented again.
            if (_indent > 0 && _lineLen == 0)
            {
                _msg.Append(new string(' ', _indent));
                _lineLen += _indent;
            }
        }

        private StringBuilder _msg = new StringBuilder();
        private int _indent = 0;
        private int _lineLen = 0;
    }
}
