/*
 * Data contract for one notification's runtime state, with value equality over its ID, its status
 * text and both error-reason lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using OSIsoft.AF.Data;


namespace OSIsoft.PINotifications.WCF
{
	[DataContract]
	class RuntimeStatus : IEquatable<RuntimeStatus>
	{
		public bool Equals(RuntimeStatus other)
		{
			// When this.Status is null, the ?. yields null rather than false, so a null Status on
			// this side matches any Status on the other.
			if (other == null || 
				this.Id != other.Id || 
				this.Status?.Equals(other.Status) == false ||
				!AreErrorReasonsEqual(this.ErrorReason, other.ErrorReason) ||
				!AreErrorReasonsEqual(this.ErrorReasonEnglish, other.ErrorReasonEnglish)
				)
			{ 
				return false;
			}
			return true;
		}

		private static bool AreErrorReasonsEqual(IList<string> thisErrorReasons, IList<string> other)
		{
			if (thisErrorReasons == null)
			{
				return other == null;
			}
			if (other == null)
			{
				return false;
			}
			if (thisErrorReasons.Count != other.Count)
			{
				return false;
			}
			for (int index = 0; index < thisErrorReasons.Count; index++)
			{
				// The same ?. rule applies to each item: a null entry here matches any entry at
				// that index, so [null] equals ["x"].
				if(thisErrorReasons[index]?.Equals(other[index]) == false)
				{
					return false;
				}
			}
			return true;
		}

		[DataMember]
		public Guid Id
		{
			internal set;
			get;
		}

		[DataMember]
		public string Status
		{
			internal set;
			get;
		}

		[DataMember]
		public IList<string> ErrorReason
		{
			internal set;
			get;
		}

		[DataMember]
		public IList<string> ErrorReasonEnglish
		{
			internal set;
			get;
		}
	}
}
