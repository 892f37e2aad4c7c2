using System;
using System.Diagnostics;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Event arguments used with OSIsoft.AF.Analysis.AFAnalysis object actions.
	/// </summary>
	/// <remarks>
	/// This type is used for generic notification of OSIsoft.AF.Analysis.AFAnalysis object action events (OSIsoft.AF.Analysis.AFAnalysis.CheckedIn, OSIsoft.AF.Analysis.AFAnalysis.Deleted, Undone)
	/// such as Delete, Checkin, and Undo Checkout.
	/// <para>AFCaseCancelEventArgs describes the event being invoked and allows for cancellation of the event.	/// </para>
	/// </remarks>
	/// <seealso cref="AFCaseCancelEventArgs"/>
	/// <seealso cref="OSIsoft.AF.Analysis.AFAnalysis.CheckedIn"/>
	/// <seealso cref="AFAnalysis.Deleted"/>
	/// <seealso cref="AFAnalysisTemplate.CheckedIn"/>
	/// <seealso cref="AFAnalysisTemplate.Deleted"/>
	/// <seealso cref="AFTransferEventArgs.Transaction"/>
	/// <seealso cref="AFCaseAction"/>
	/// <event cref="OSIsoft.AF.Analysis.AFAnalysis.CheckedIn">Invoked after an AFAnalysis object is checked in</event>
	/// <event cref="OSIsoft.AF.Analysis.AFAnalysis.Deleted">Invoked after an AFAnalysis object is deleted</event>
	/// <event cref="OSIsoft.AF.Analysis.AFAnalysisTemplate.CheckedIn">Invoked after an AFAnalysisTemplate object is checked in</event>
	/// <event cref="OSIsoft.AF.Analysis.AFAnalysisTemplate.Deleted">Invoked after an AFAnalysisTemplate object is deleted</event>
	/// <event cref="OSIsoft.AF.Analysis.AFTransferEventArgs.Transaction">Invoked before an OSIsoft.AF.Analysis.AFAnalysis transaction is committed/discarded allowing for one shot event cancellation</event>
	/// <rank>10</rank>
	public sealed class AFCaseEventArgs : AFEventArgs, IEquatable<AFCaseEventArgs>
	{
		/// <summary>
		/// ID is fixed at Guid.Empty, so Action is the only data these arguments carry.
		/// </summary>
		public AFCaseEventArgs(AFCaseAction action)
		{
			this.Action = action;
		}

		/// <summary>
		/// The OSIsoft.AF.Analysis.AFAnalysis object ID that was involved with the event.
		/// </summary>
		/// <value>A System.Guid.</value>
		/// <rank>1</rank>
		public override Guid ID
		{
			// Always empty; Compare therefore treats any two AFCaseEventArgs as matching on ID.
			get { return Guid.Empty; }
		}

		/// <summary>
		/// The action just completed.
		/// </summary>
		/// <value>An <see cref="AFCaseAction"/> enumeration.</value>
		/// <rank>1</rank>
		public AFCaseAction Action { get; private set; }

		/// <summary>
		/// Compares this instance to a specified <paramref name="obj"/> for equality.
		/// </summary>
		/// <param name="obj">Other <seealso cref="AFCaseEventArgs"/> object to compare to this instance</param>
		/// <returns>True if Other equals this instance</returns>
		/// <rank>2</rank>
		public bool Equals(AFCaseEventArgs obj)
		{
			try {
				if ((object)obj == null) // are they both null?
					return false;

				if ((object)this == (object)obj) // are they the same object?
					return true;

				// Two arguments are equal when their actions match, regardless of which object
				// raised them.
				return (this.Action == obj.Action);
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Compares two <seealso cref="AFCaseEventArgs"/> objects for equality.
		/// </summary>
		/// <param name="lhs">The first object to compare.</param>
		/// <param name="rhs">The second object to compare.</param>
		/// <returns>True if the objects are equal</returns>
		/// <rank>2</rank>
		public static bool operator ==(AFCaseEventArgs lhs, AFCaseEventArgs rhs)
		{
			// Comparing through object prevents a recursive call to this operator when checking
			// for null.
			if ((object)lhs == null) return ((object)rhs == null); // don't do a recursive compare to check if null
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Compares two <seealso cref="AFCaseEventArgs"/> objects for inequality.
		/// </summary>
		/// <param name="lhs">The first object to compare.</param>
		/// <param name="rhs">The second object to compare.</param>
		/// <returns>True if the objects are not equal</returns>
		/// <rank>1</rank>
		public static bool operator !=(AFCaseEventArgs lhs, AFCaseEventArgs rhs)
		{
			if ((object)lhs == null) return ((object)rhs != null); // don't do a recursive compare to check if null
			return !lhs.Equals(rhs);
		}

		/// <summary>
		/// Compares this instance to a specified <paramref name="obj"/> for equality.
		/// </summary>
		/// <param name="obj">Other <seealso cref="AFCaseEventArgs"/> object to compare to this instance</param>
		/// <returns>True if Other equals this instance</returns>
		/// <rank>2</rank>
		[DebuggerStepThrough]
		public override bool Equals(Object obj)
		{
			return this.Equals(obj as AFCaseEventArgs);
		}

		/// <summary>
		/// Returns this object's human readable string representation.
		/// </summary>
		/// <returns>Human readable string representation</returns>
		/// <rank>12</rank>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return AFSupport.FormatString(Properties.Resources.FMT_ChangeEvent, this.Action);
		}

		/// <summary>
		/// Returns an integer hash code for this instance.
		/// </summary>
		/// <returns>Integer representing a hash code.</returns>
		/// <rank>51</rank>
		[DebuggerStepThrough]
		public override int GetHashCode()
		{
			// Mixes in the type of event, so equal instances share a hash code.
			return AFSupport.CombineHashCodes(GetType().GetHashCode(), this.Action.GetHashCode());
		}

		/// <summary>
		/// Used when queuing events: returns Equal only for another AFCaseEventArgs with the same
		/// ID and Action.
		/// </summary>
		internal override AFEventItemCompareAction Compare(AFEventArgs other)
		{
			if (other == null)
				return AFEventItemCompareAction.NotEqual;

			// Other argument types with a non-empty ID are rejected here before the type check.
			if (!this.ID.Equals(other.ID))
				return AFEventItemCompareAction.NotEqual;

			var otherArgs = other as AFCaseEventArgs;
			// Calls the overloaded ==, which treats null correctly because of the object cast in
			// the operator.
			if (otherArgs == default(AFCaseEventArgs))
				return AFEventItemCompareAction.NotEqual;

			return this.Action.Equals(otherArgs.Action) ? AFEventItemCompareAction.Equal : AFEventItemCompareAction.NotEqual;
		}
	}
}
