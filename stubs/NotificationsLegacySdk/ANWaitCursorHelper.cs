// Stand-in for OSIsoft.AN.UI.ANWaitCursorHelper of the older notifications SDK (OSIsoft.PIAnalytics.SDK
// 1.0.777): shows the wait cursor while it lives.
using System;
using System.Windows.Forms;

namespace OSIsoft.AN.UI
{
    public sealed class ANWaitCursorHelper : IDisposable
    {
        private readonly Cursor _previous = Cursor.Current;

        public ANWaitCursorHelper()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = _previous;
        }
    }
}
