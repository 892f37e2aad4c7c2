using System;
using System.ComponentModel;
using System.Globalization;

using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
	/// <summary>
	/// Represents information about the AF object being checked out to the user.
	/// </summary>
	[Serializable]
	public sealed class AFCheckOutInfo
	{
		/// <summary>
		/// May stay null; UserName converts null through AFObject.NonNullString so callers never
		/// see the raw field.
		/// </summary>
		private string _checkOutUserName;
		private string _checkOutMachineName;
		/// <summary>
		/// Returns whether AF CheckOut/AutoCheckOut feature is enabled.
		/// When TRUE, CheckedOutByUser and other properties may be null when an object is not checked out.
		/// When FALSE, properties are not available at all.  This improves performance during remote Load.
		/// Set to FALSE to disable AF CheckOut if this functionality is not needed by the application.
		/// </summary>
		public static bool EnableAutoCheckOut
		{
			get { return _enableAutoCheckOut; }
			set { _enableAutoCheckOut = value; }
		}
		/// <summary>
		/// Process-wide static with no locking; a change affects every connection in the AppDomain.
		/// </summary>
		private static bool _enableAutoCheckOut = true;

		internal AFCheckOutInfo() { }

		internal AFCheckOutInfo(AFCheckOutInfo info, bool clearCheckedOutToMe = false)
		{
			// Reads through the public getters, so a null name on the source is stored here
			// already converted by NonNullString.
			UserName = info.UserName;
			MachineName = info.MachineName;
			CheckOutTime = info.CheckOutTime;
			CheckedOutClientOnly = info.CheckedOutClientOnly;
			// Passing clearCheckedOutToMe drops the three fields that tie the checkout to this
			// caller, leaving them false and 0, while the user, machine, time and client-only flag
			// are still copied.
			if (!clearCheckedOutToMe)
			{
				IsCheckedOutToMe = info.IsCheckedOutToMe;
				IsCheckedOutThisSession = info.IsCheckedOutThisSession;
				CheckedOutThreadId = info.CheckedOutThreadId;
			}
		}

		/// <summary>
		/// Returns the name of the user that has the AF object checked out.
		/// </summary>
        public string UserName
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return AFObject.NonNullString(_checkOutUserName); }
            internal set { _checkOutUserName = value; }
        }

		/// <summary>
		/// Returns the name of the machine where the AF object is checked out.
		/// </summary>
        public string MachineName
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return AFObject.NonNullString(_checkOutMachineName); }
            internal set { _checkOutMachineName = value; }
        }

		/// <summary>
		/// Returns the time (according to the Server) that the object was checked out.
		/// </summary>
		public AFTime CheckOutTime { get; internal set; }

		/// <summary>
		/// Returns TRUE if the object is being checked out by the current user and machine.
		/// </summary>
		public bool IsCheckedOutToMe { get; internal set; }

		/// <summary>
		/// Returns TRUE is the object is checked out by the current application instance and thread.
		/// It returns FALSE if it is checked out on another machine, to another user, or via another thread or database connection.
		/// </summary>
		public bool IsCheckedOutThisSession { get; internal set; }

		/// <summary>
		/// Returns TRUE is the object is checked out by the current application thread.
		/// Note that the server and local cache are not aware of threads per se, but this property checks 
		/// if it is the same machine, user, and thread, so it may be used to determine if the object is checked out to the current thread.
		/// </summary>
		public bool IsCheckedOutThisThread
		{
			get
			{
				// ManagedThreadId is compared, not an OS thread ID, so the stored value must come
				// from the same property when the checkout is taken.
				int thisThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
				// A copy made with clearCheckedOutToMe keeps CheckedOutThreadId at 0, so this is
				// false for any thread with a non-zero managed ID.
				return (CheckedOutThreadId == thisThreadId);
			}
		}

		/// <summary>
		/// Returns a description of the locked object.
		/// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public override string ToString()
		{
			// Argument order is user, time, machine and must match the placeholders in
			// FMT_CheckOutInfo.
			return AFSupport.FormatString(OSIsoft.AF.Properties.Resources.FMT_CheckOutInfo, UserName, CheckOutTime, MachineName);
		}

		/// <summary>
		/// Gets the thread id of the ID of the thread which is holding the lock.
		/// </summary>
		internal int CheckedOutThreadId { get; set; }

		/// <summary>
		/// Gets whether the object is checked out as a client cache copy of an object (vs. all users in a database)?
		/// </summary>
		internal bool CheckedOutClientOnly { get; set; }

	} //AFCheckOutInfo class

	/// <summary>
	/// This class was the locked object returned from connections through AF3.x and is being maintained for backwards compatibilty
	/// with old applications.
	/// </summary>
	[Serializable]
	[Browsable(false)]
	[Obsolete("This class has been replaced by the AFCheckOutInfo class.", false)]
	public class PICheckOutInfo
	{
		private Guid _clientID;
		private string _userName;
		private string _userMachine;
		private DateTime _checkOutTime;

		/// <summary> 
		/// Constructs a PICheckOutInfo object.
		/// </summary>
		/// <param name="clientID">The ID of the client this item is locked by</param>
		/// <param name="userName">The name of the user the item is locked by</param>
		/// <param name="userMachine">The name of the machine the item is locked on</param>
		/// <param name="checkOutTime">The time the item was locked at</param>
		public PICheckOutInfo(Guid clientID, string userName, string userMachine, DateTime checkOutTime)
		{
			_clientID = clientID;
			_userName = userName;
			_userMachine = userMachine;
			_checkOutTime = checkOutTime;
		}

		/// <summary>
		/// Gets the ID of the client this item is checked out by.
		/// </summary>
        public Guid ClientIDGuid { [System.Diagnostics.DebuggerStepThrough()] get { return _clientID; } }

		/// <summary>
		/// Gets the ID of the client this item is checked out by.
		/// </summary>
        public string ClientID { [System.Diagnostics.DebuggerStepThrough()] get { return _clientID.ToString("D"); } }

		/// <summary>
		/// Gets the name of the user the item is checked out by.
		/// </summary>
        public string UserName { [System.Diagnostics.DebuggerStepThrough()] get { return _userName; } }

		/// <summary>
		/// Gets the name of the machine the item is checked out on.
		/// </summary>
        public string UserMachine { [System.Diagnostics.DebuggerStepThrough()] get { return _userMachine; } }

		/// <summary>
		/// Gets the time the item was checked out at.
		/// </summary>
        public DateTime CheckOutTime { [System.Diagnostics.DebuggerStepThrough()] get { return _checkOutTime; } }

		/// <summary>
		/// Returns a description of the checked out object.
		/// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public override string ToString()
		{
			// The literal text is not localized; only the date format follows the current culture,
			// unlike AFCheckOutInfo, which uses a resource string.
			return string.Format(CultureInfo.CurrentCulture, "{0} checked out on {1} at {2}", UserName, UserMachine, CheckOutTime);
		}

		/// <summary>
		/// Provides implicit conversion from AFCheckOutInfo.
		/// For backwards compatibility with 2.2.1 applications.
		/// </summary>
		public static implicit operator PICheckOutInfo(AFCheckOutInfo item)
		{
			// A null source still yields an object, never null: empty client ID, null names and
			// DateTime.MinValue, so old callers can read properties without a null check. The
			// client ID is always Guid.Empty because AFCheckOutInfo carries no client ID.
			if (item != null)
				return new PICheckOutInfo(Guid.Empty, item.UserName, item.MachineName, (DateTime)item.CheckOutTime);
			else
				return new PICheckOutInfo(Guid.Empty, null, null, DateTime.MinValue);
		}

	} //PICheckOutInfo class
}
