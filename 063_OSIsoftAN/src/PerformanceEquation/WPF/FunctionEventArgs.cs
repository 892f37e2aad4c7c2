/*
 * Event data naming a function; its PETraceActionMethod is private and reachable only through the
 * explicit IPEFunctionEventArgs implementation, so callers must cast to that interface to read it.
 */
using System;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    public class FunctionEventArgs : EventArgs, IPEFunctionEventArgs
    {
        private PETraceActionMethod _traceActionMethod;

        internal FunctionEventArgs(string function, PETraceActionMethod actionMethod)
        {
            Function = function;
            _traceActionMethod = actionMethod;
        }

        public string Function { get; private set; }

        PETraceActionMethod IPEFunctionEventArgs.TraceActionMethod { get { return _traceActionMethod; } }
    }
}
