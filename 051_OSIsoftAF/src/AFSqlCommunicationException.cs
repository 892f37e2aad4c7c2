using System;
using System.Collections;
using System.Runtime.Serialization;

namespace OSIsoft.AF
{
	/// <summary>
	/// <see cref="AFSqlCommunicationException"/> is an internal replacement for <see cref="System.ServiceModel.CommunicationException"/> to be used by the AF SQL client infrastructure code.
	/// It should not be converted to a CommunicationException until right before it is handed out to the callers using AF SQL infrastructure.
	/// </summary>
	/// <remarks>
	/// Only <see cref="System.ServiceModel.CommunicationException"/> has been given an internal replacement.
	/// </remarks>
	[Serializable]
	internal sealed class AFSqlCommunicationException : Exception
	{
		internal AFSqlCommunicationException (string message)
			: base (message)
		{
		}

		/// <summary>
		/// Needed so the [Serializable] exception can be rebuilt during deserialization; without
		/// it, deserialization fails.
		/// </summary>
		private AFSqlCommunicationException (SerializationInfo info, StreamingContext context)
			: base (info, context)
		{
		}

		/// <summary>
		/// Converts an internal <see cref="AFSqlCommunicationException"/> to a user-facing <see cref="System.ServiceModel.CommunicationException"/>.
		/// </summary>
		/// <returns>
		/// A converted user-facing <see cref="System.ServiceModel.CommunicationException"/> with its <see cref="Exception.Source"/> and <see cref="Exception.Data"/> values reset to match the internal <see cref="AFSqlCommunicationException"/>.
		/// </returns>
		internal System.ServiceModel.CommunicationException ConvertToCommunicationException ( )
		{
			// Only Message, Source and Data carry over; the inner exception and stack trace of
			// this exception are not passed on.
			System.ServiceModel.CommunicationException replacementException = new System.ServiceModel.CommunicationException (Message);
			replacementException.Source = Source;

			if (this.Data != null)
			{
				foreach (DictionaryEntry kv in this.Data)
				{
					// Data.Add throws on a duplicate key, but the new exception starts with empty
					// Data and the source keys are unique, so this cannot collide.
					replacementException.Data.Add (kv.Key, kv.Value);
				}
			}

			return replacementException;
		}
	}
}
