using System;
using System.Windows.Forms;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
	/// <summary>
	/// Utility to help change the cursor. Use the Dispose pattern:
	/// using(ANCursorHelper helper = new ANCursorHelper(Cursors.WaitCursor)) {DoSomethingSlow();}
	/// </summary>
	public class ANCursorHelper : IDisposable
	{
		private Cursor _savedCursor;

		public ANCursorHelper(Cursor newCursor)
		{
			_savedCursor = Cursor.Current;
			Cursor.Current = newCursor;
		}

		#region IDisposable implementation

		/// <summary>
		/// Reverts the cursor back to what it was prior to constructing this instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Restores the cursor saved at construction rather than the default, so nested helpers
			// unwind correctly when disposed in reverse order.
			Cursor.Current = _savedCursor;
		}
		#endregion
	}
}
