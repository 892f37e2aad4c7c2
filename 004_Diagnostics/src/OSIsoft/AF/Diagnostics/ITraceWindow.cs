namespace OSIsoft.AF.Diagnostics
{
    using System;

    /// <summary>
    /// What the trace session uses of its window (MainWindow). The session holds the window by this interface, so
    /// the console mode (/NoGUI) also runs where the window's libraries cannot be loaded.
    /// </summary>
    internal interface ITraceWindow
    {
        /// <summary>Shows the trace as stopped.</summary>
        void ShowStopped();

        bool? Popup(string message, string trueOption = "", string falseOption = "", string nullOption = "");

        void WriteLine(ConsoleColor? color, string message);
    }

    public partial class MainWindow : ITraceWindow
    {
        void ITraceWindow.ShowStopped()
        {
            State = TraceState.STOPPED;
        }
    }
}
