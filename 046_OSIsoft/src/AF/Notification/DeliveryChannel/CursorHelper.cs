using System;
using System.Windows.Forms;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    internal static class CursorHelper
    {
        /// <summary>
        /// Shows the wait cursor until the returned scope is disposed, then the cursor shown before.
        /// </summary>
        public static IDisposable WaitCursor()
        {
            return new CursorScope(Cursors.WaitCursor);
        }

        private sealed class CursorScope : IDisposable
        {
            private readonly Cursor _previous = Cursor.Current;

            public CursorScope(Cursor cursor)
            {
                Cursor.Current = cursor;
            }

            public void Dispose()
            {
                Cursor.Current = _previous;
            }
        }
    }
}
