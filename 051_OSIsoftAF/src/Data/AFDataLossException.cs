using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Security;

using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
	/// <summary>
	/// Exception that indicates data loss may have occurred during the data collection.
	/// It only indicates data loss. It doesn't indicate whether the data loss resulted
	/// in under- or over-estimation of any calculation that relies on the missing data.
	/// </summary>
	[Serializable]
	public class AFDataLossException : Exception, ISerializable
	{
		/// <summary>
		/// Creates a new instance of the AFDataLossException.
		/// </summary>
		public AFDataLossException(AFTime startTime, AFTime endTime, Boolean isDataOverflow, string message) : base(message)
		{
			// Both times are stored as given; nothing checks that start precedes end.
			DataLossEndTime = endTime;
			DataLossStartTime = startTime;
			DataOverflow = isDataOverflow;
		}

		internal AFDataLossException(AFTime startTime, AFTime endTime, Boolean isDataOverflow, string message, Exception innerException) : base(message, innerException)
		{
			DataLossEndTime = endTime;
			DataLossStartTime = startTime;
			DataOverflow = isDataOverflow;
		}

		/// <summary>
		/// Gets whether the data loss was caused by data count limit reached.
		///	The true case means this exception was caused by requesting more data
		/// than the data limit set for the underlying data reference.
		/// The false case means the data loss was caused by event time out (some PI points
		/// wouldn't return values when the calculation engine tries to gather all the inputs
		/// at an event time that is already outside a calculation or event timer).
		/// </summary>
		public Boolean DataOverflow { get; private set; }

		/// <summary>
		/// Gets the start time of the possible data loss period.
		/// </summary>
		public AFTime DataLossStartTime { get; private set; }

		/// <summary>
		/// Gets the end time of the possible data loss period.
		/// </summary>
		public AFTime DataLossEndTime { get; private set; }
		

		#region ISerializable Members
		/// <summary>
		/// When overridden in a derived class, sets the SerializationInfo with information about the exception.
		/// </summary>
		/// <param name="info">
		/// The SerializationInfo that holds the serialized object data about the exception being thrown.
		/// </param>
		/// <param name="context">
		/// The StreamingContext that contains contextual information about the source or destination.
		/// </param>
		[System.Security.SecurityCritical]
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base writes the standard exception fields before the three extra entries are
			// added.
			base.GetObjectData(info, context);
			if(info != null)
			{
				// AFTime values are stored as DateTime. The key names must match the ones the
				// deserialization constructor reads back.
				info.AddValue("StartTime", (DateTime)DataLossStartTime);
				info.AddValue("EndTime", (DateTime)DataLossEndTime);
				info.AddValue("DataOverflow", DataOverflow);
			}
		}
		#endregion

		#region Private Deserialization Implementation

		// used during deserialization
		/// <summary>
		/// The special constructor is used to deserialize values.
		/// </summary>
		protected AFDataLossException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// pick up member values
			DataLossStartTime = (AFTime)info.GetDateTime("StartTime");
			// If any of the three keys is missing from the stream, the SerializationInfo getters
			// throw SerializationException.
			DataLossEndTime = (AFTime)info.GetDateTime("EndTime");
			DataOverflow = info.GetBoolean("DataOverflow");
		}
		#endregion

	}
}
