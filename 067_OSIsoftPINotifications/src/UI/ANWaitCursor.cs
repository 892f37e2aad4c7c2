using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A mouse override cursor that can be nested.
    /// </summary>
    internal class ANWaitCursor : IDisposable
    {
        /// <summary>
        /// Create a new wait cursor with the standard wait cursor.
        /// </summary>
        public ANWaitCursor() : this(Cursors.Wait)
        {
        }

        /// <summary>
        /// Create a new wait cursor with a custom cursor.
        /// </summary>
        /// <param name="changeToCursor">Custom wait cursor.</param>
        public ANWaitCursor(Cursor changeToCursor)
        {
            // The stack is static, so nested instances share it; disposals must happen in reverse
            // order of creation.
            _hiddenCursors.Push(changeToCursor);
            if ((Mouse.OverrideCursor != changeToCursor))
            {
                Mouse.OverrideCursor = changeToCursor;
            }
        }

        void IDisposable.Dispose()
        {
            // Disposing more times than instances were created makes Pop throw on the empty stack.
            _hiddenCursors.Pop();

            // Restore previous cursor
            var prevCursor = _hiddenCursors.Count > 0 ? _hiddenCursors.Peek() : null;
            if (prevCursor != Mouse.OverrideCursor)
            {
                // Clearing to null once the stack empties returns control to the normal element
                // cursors.
                Mouse.OverrideCursor = prevCursor;
            }
        }

        private static Stack<Cursor> _hiddenCursors = new Stack<Cursor>();
    }
}
