using System;
using System.ComponentModel;
using System.Diagnostics;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Event arguments used with <see cref="AFAnalysis"/> object actions.
	/// </summary>
	/// <remarks>
	/// This type is used for generic controlling of an <see cref="AFAnalysis"/> object's cancellation
	/// of versioning events such as Delete, Checkin, and Undo Checkout.
	/// <para><see cref="AFCaseAction"/> describes the action to be cancelled.</para>
	/// </remarks>
	/// <seealso cref="OSIsoft.AF.Analysis.AFAnalysis.CheckingIn"/>
	/// <seealso cref="AFAnalysis.Deleting"/>
	/// <seealso cref="AFAnalysisTemplate.CheckingIn"/>
	/// <seealso cref="AFAnalysisTemplate.Deleting"/>
	/// <seealso cref="AFTransferCancelEventArgs.Transaction"/>
	/// <seealso cref="AFCaseAction"/>
	/// <event cref="OSIsoft.AF.Analysis.AFAnalysis.CheckingIn">Invoked before an AFAnalysis object is checked in allowing for one shot event cancellation</event>
	/// <event cref="AFAnalysis.Deleting">Invoked before an AFAnalysis object is deleted allowing for one shot event cancellation</event>
	/// <event cref="AFAnalysisTemplate.CheckingIn">Invoked before an AFAnalysisTemplate object is checked in allowing for one shot event cancellation</event>
	/// <event cref="AFAnalysisTemplate.Deleting">Invoked before an AFAnalysisTemplate object is deleted allowing for one shot event cancellation</event>
	/// <event cref="AFTransferCancelEventArgs.Transaction">Invoked before an AFAnalysis transaction is committed/discarded allowing for one shot event cancellation</event>
	/// <rank>9</rank>
	public sealed class AFCaseCancelEventArgs : CancelEventArgs, IEquatable<AFCaseCancelEventArgs>
	{
		/// <summary>
		/// Cancel starts as false from CancelEventArgs; handlers set it to stop the action.
		/// </summary>
		public AFCaseCancelEventArgs(AFCaseAction action)
		{
			this.Action = action;
		}

		/// <summary>
		/// The action to be cancelled.
		/// </summary>
		/// <remarks>
		/// This property returns the action to be cancelled.
		/// If not cancelled, the property returns the action that is succeeding.
		/// </remarks>
		/// <value>An <see cref="AFCaseAction"/> enumeration.</value>
		/// <rank>1</rank>
		public AFCaseAction Action { get; private set; }

		/// <summary>
		/// Compares this instance to a specified <paramref name="obj"/> for equality.
		/// </summary>
		/// <param name="obj">An <seealso cref="AFCaseCancelEventArgs"/> object to compare to this instance.</param>
		/// <returns>True if <paramref name="obj"/> equals this instance.</returns>
		/// <rank>2</rank>
		public bool Equals(AFCaseCancelEventArgs obj)
		{
			// Equality uses Action only; the Cancel flag is not compared.
			try {
				if ((object)obj == null) // are they both null?
					return false;

				if ((object)this == (object)obj) // are they the same object?
					return true;

				return (this.Action == obj.Action);
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Compares two <seealso cref="AFCaseCancelEventArgs"/> objects for equality.
		/// </summary>
		/// <param name="lhs">The first object to compare.</param>
		/// <param name="rhs">The second object to compare.</param>
		/// <returns>True if the objects are equal.</returns>
		/// <rank>2</rank>
		public static bool operator ==(AFCaseCancelEventArgs lhs, AFCaseCancelEventArgs rhs)
		{
			// Casting to object avoids calling this operator again, which would recurse forever.
			if ((object)lhs == null) return ((object)rhs == null); // don't do a recursive compare to check if null
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Compares two <seealso cref="AFCaseCancelEventArgs"/> objects for inequality.
		/// </summary>
		/// <param name="lhs">The first object to compare.</param>
		/// <param name="rhs">The second object to compare.</param>
		/// <returns>True if the objects are not equal.</returns>
		/// <rank>1</rank>
		public static bool operator !=(AFCaseCancelEventArgs lhs, AFCaseCancelEventArgs rhs)
		{
			if ((object)lhs == null) return ((object)rhs != null); // don't do a recursive compare to check if null
			return !lhs.Equals(rhs);
		}

		/// <summary>
		/// Compares this instance to a specified <paramref name="obj"/> for equality.
		/// </summary>
		/// <param name="obj">An <seealso cref="AFCaseCancelEventArgs"/> object to compare to this instance.</param>
		/// <returns>True if <paramref name="obj"/> equals this instance.</returns>
		/// <rank>2</rank>
		[DebuggerStepThrough]
		public override bool Equals(Object obj)
		{
			return this.Equals(obj as AFCaseCancelEventArgs);
		}

		/// <summary>
		/// Returns this object's human readable string representation.
		/// </summary>
		/// <remarks>This method is intended as a debugger aid only, and is not intended to be human-readable.
		/// The strings returned by this method may change across versions of the .Net library.</remarks>
		/// <returns>Human readable string representation.</returns>
		/// <rank>3</rank>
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
			// Hash mixes in the type of event, so two instances equal by Action share a hash code.
			return AFSupport.CombineHashCodes(GetType().GetHashCode(), this.Action.GetHashCode());
		}
	}
}
