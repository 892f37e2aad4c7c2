/*
 * Carries a function name and the trace action method that produced the event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    internal interface IPEFunctionEventArgs
    {
        String Function { get; }
        PETraceActionMethod TraceActionMethod { get; }
    }
}
