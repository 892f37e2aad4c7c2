/*
 * Swaps in a new mouse cursor on construction, the wait cursor by default, and puts back the one
 * that was current when Dispose runs, so it suits a using block.
 */
using System;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    internal class CursorHelper : IDisposable
    {
        private Cursor _currentCursor;

        public CursorHelper(Cursor NewCursor)
        {
            _currentCursor = Cursor.Current;
            Cursor.Current = NewCursor;
        }

        public CursorHelper()
        {
            _currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public virtual void Dispose()
        {
            Cursor.Current = _currentCursor;
        }
    }
}
