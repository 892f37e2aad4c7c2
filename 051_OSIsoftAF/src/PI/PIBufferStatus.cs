using System;
using System.Diagnostics;

namespace OSIsoft.AF.PI
{
    #region Structures

    /// <summary>
    /// A structure that returns the current status of buffering for a PI Data Archive.
    /// </summary>
    public struct PIBufferStatus : IEquatable<PIBufferStatus> // need this for performance reasons
													 // see: http://msdn.microsoft.com/en-us/library/vstudio/ms173147(v=vs.100).aspx
	{
		#region Public Properties

		/// <summary>
		/// Buffering subsystem health.
		/// </summary>
		public PIBufferHealthStatus Health { get; internal set; }

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Compare this structure to another object
		/// </summary>
		[DebuggerStepThrough]
		public override bool Equals(Object obj)
		{
			// Only a PIBufferStatus is unboxed and compared; null or any other type is unequal.
			return (obj is PIBufferStatus) && this.Equals((PIBufferStatus)obj);
		}

		/// <summary>
		/// Compare this structure to another PIBufferStatus structure
		/// </summary>
		public bool Equals(PIBufferStatus obj)
		{
			// Health is the only field, so equality and the hash code both rest on it alone. A new
			// field must be added to both.
			return (this.Health == obj.Health);
		}

		/// <summary>
		/// Get the hash code
		/// </summary>
		[DebuggerStepThrough]
		public override int GetHashCode()
		{
			return Health.GetHashCode();
		}

		#region Comparators

		/// <summary>
		/// Determine equality by reference or value
		/// </summary>
		[DebuggerStepThrough]
		public static bool operator ==(PIBufferStatus lhs, PIBufferStatus rhs)
		{
			if ((object)lhs == null)
				return (object)rhs == null;
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Determine inequality by reference or value
		/// </summary>
		[DebuggerStepThrough]
		public static bool operator !=(PIBufferStatus lhs, PIBufferStatus rhs)
		{
			if ((object)lhs == null)
				return (object)rhs != null;
			return !lhs.Equals(rhs);
		}

		#endregion Comparators

		#endregion Public Methods
	}
	#endregion Structures
}
