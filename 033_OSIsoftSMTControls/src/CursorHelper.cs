using System;
using System.Windows.Forms;

namespace OSIsoft.SMT.Controls
{
	/// <summary>
	/// Changes the Mouse Cursor an then returns to the earlier state.
	/// </summary>
	public class CursorHelper : IDisposable
	{
		/// <summary>
		/// Keeps the Mouse cursor so it can be returned to that.
		/// </summary>
		private System.Windows.Forms.Cursor _currentCursor;

		/// <summary>
		/// Constructs a new Cursor Helper
		/// </summary>
        /// <param name="NewCursor">The new cursor to display</param>
        public CursorHelper(System.Windows.Forms.Cursor NewCursor)
        {
            // The current cursor is captured before it is replaced, so Dispose can put it back.
            // Used in a using block, this restores the cursor even when an exception is thrown.
            _currentCursor = Cursor.Current;
            Cursor.Current = NewCursor;
        }

        /// <summary>
        /// Constructs a new Cursor Helper using the wait cursor
        /// </summary>
        public CursorHelper()
        {
            _currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

		/// <summary>
		/// Restores original cursor.
		/// </summary>
		#region IDisposable Members

		public virtual void Dispose()
        {
            // Restores the cursor that was current at construction, which is not necessarily the
            // default arrow.
            Cursor.Current = _currentCursor;
        }

		#endregion
	}
}
