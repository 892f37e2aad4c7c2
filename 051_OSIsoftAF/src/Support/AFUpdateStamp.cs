/*
 * Holds a 64-bit stamp value per object, where 0 means reset and 1 means reload. Set draws a fresh
 * value from a process-wide counter that starts at 2 and grows by one on each allocation.
 * IsGreater compares two stamps to decide which state is newer, and the Write methods emit ETW
 * trace lines describing a reset, a set or a comparison.
 */
using System;
using System.Globalization;
using System.Linq;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Support
{
	/// <summary>
	/// AFUpdateStamp - Used to ensure that an object's state is correct before reading or writing through a proxy.
	/// SQL folks would call this a rowversion.
	/// It is a 64-bit number that always increases unless it is reset.
	/// </summary>
	[Serializable]
	internal class AFUpdateStamp
	{
		private const UInt64 ResetStampValue = 0;
		private const UInt64 ReloadStampValue = 1;
		/// <summary>
		/// Shared by every instance; only AllocateNextStamp changes it, under _nextStampLock.
		/// </summary>
		private static UInt64 _nextStampValue = 2;
		private static readonly object _nextStampLock = new object();

		public AFUpdateStamp() { }

		public AFUpdateStamp(UInt64 currentValue) : this()
		{
			Current = currentValue;
		}

		/// <summary>
		/// Reads the next value without allocating it, so two readers can see the same number and a
		/// concurrent Set may take it first.
		/// </summary>
		public static UInt64 NextStamp
		{
			get { return(_nextStampValue); }
		}

		public static UInt64 AllocateNextStamp()
		{
			lock (_nextStampLock)
			{
				UInt64 retValue = _nextStampValue;
				_nextStampValue++;
				return(retValue);
			}
		}

		public UInt64 Current { get; private set; }

		public bool IsReset
		{
			get { return(Current == ResetStampValue); }
		}

		public void Reset()
		{
			this.Current = ResetStampValue;
		}

		/// <summary>
		/// True for both reset (0) and reload (1), since both are at or below 1.
		/// </summary>
		public bool IsReload
		{
			get { return(Current <= ReloadStampValue); }
		}

		public void Reload()
		{
			Current = ReloadStampValue;
		}

		public void Set()
		{
			this.Current = AllocateNextStamp();
		}

		public void Set(UInt64 newValue)
		{
			this.Current = newValue;
		}

		/// <summary>
		/// A null stamp counts as older, so this returns true; otherwise 5 against 5 is false and 6
		/// against 5 is true.
		/// </summary>
		public bool IsGreater(AFUpdateStamp otherStamp)
		{
			if (otherStamp == null) { return(true); }
			return(this.Current > otherStamp.Current);
		}

		/// <summary>
		/// Turns 0 into "Reset" and 1 into "Reload" so trace lines show those states by name.
		/// </summary>
		public override string ToString()
		{
			if (IsReset) { return("Reset"); }
			if (IsReload) { return("Reload"); }
			return (Current.ToString(CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Writes a trace line only when the stamp is 0. With header "Load", no owner, an unknown
		/// collection identity and stampName "stamp", the line is "Load: stamp=Reset".
		/// </summary>
		internal void WriteIfIsReset(string header, AFObject owner, AFIdentity collIdentity, string stampName)
		{
			if (this.IsReset)
			{
				AFETWTraceBuffer tb = new AFETWTraceBuffer();

				if (owner != null)
				{
					tb.AppendFormat("{0}({1} {2}", header, owner.Identity, owner.GetMyName());

					if (AFIdentity.Unknown != collIdentity)
					{
						tb.AppendFormat(".{0}): ", collIdentity);
					}
					else
					{
						tb.Append("): ");
					}
				}
				else
				{
					tb.AppendFormat("{0}", header);

					if (AFIdentity.Unknown != collIdentity)
					{
						tb.AppendFormat("({0}): ", collIdentity);
					}
					else
					{
						tb.Append(": ");
					}
				}

				if (!string.IsNullOrEmpty(stampName))
				{
					tb.AppendFormat("{0}=", stampName);
				}

				tb.AppendFormat("{0}", this);
				tb.Flush();
			}
		}

		/// <summary>
		/// Diagnostic code for tracing why an AFObject or AFChildrenCollection reloads.
		/// Intended for use when this.IsGreater(other) returns true and we had to reload
		/// </summary>
		/// <param name="owner">Owner for which this is the updatestamp for</param>
		/// <param name="otherStamp">Stamp that was compared against.  null value is allowed.</param>
		internal void WriteIsGreater(string header, AFObject owner, string stampName, string otherStampName, AFUpdateStamp otherStamp)
		{
			AFETWTraceBuffer tb = new AFETWTraceBuffer();

			if (owner != null)
			{
				tb.AppendFormat("{0}({1} {2}): ", header, owner.Identity, owner.GetMyName());
			}
			else
			{
				tb.AppendFormat("{0}: ", header);
			}

			if (!string.IsNullOrEmpty(stampName))
			{
				tb.AppendFormat("{0}=", stampName);
			}

			tb.Append(this.ToString());
			tb.Append(" > ");

			if (!string.IsNullOrEmpty(otherStampName))
			{
				tb.AppendFormat("{0}=", otherStampName);
			}

			tb.Append(otherStamp);
			tb.Flush();
		}

		internal void WriteReset(AFObject owner, AFIdentity collIdentity, string stampName)
		{
			WriteSet( owner, collIdentity, stampName, ResetStampValue );
		}

		internal void WriteSet(AFObject owner, string stampName)
		{
			// Logs NextStamp as the value a following Set would take if no other allocation
			// happens in between.
			WriteSet(owner, stampName, NextStamp);
		}

		internal void WriteSet(AFObject owner, string stampName, UInt64 newValue)
		{
			WriteSet(owner, AFIdentity.Unknown, stampName, newValue);
		}

		internal void WriteSet(AFObject owner, AFIdentity collIdentity, string stampName, UInt64 newValue)
		{
			// Nothing is traced when the stamp already equals the new value. With no owner, an
			// unknown collection identity, stampName "stamp", Current 5 and newValue 7, the line
			// is "Set STAMP: 5 --> 7".
			if (Current != newValue)
			{
				AFETWTraceBuffer tb = new AFETWTraceBuffer();

				if (newValue == ResetStampValue)
				{
					tb.Append("Reset ");
				}
				else
				{
					tb.Append("Set ");
				}

				tb.Append(stampName.ToUpperInvariant());

				if (owner != null)
				{
					tb.AppendFormat("({0} {1}", owner.Identity, owner.GetMyName());

					if (AFIdentity.Unknown != collIdentity)
					{
						tb.AppendFormat(".{0}): ", collIdentity);
					}
					else
					{
						tb.Append("): ");
					}
				}
				else if (AFIdentity.Unknown != collIdentity)
				{
					tb.AppendFormat("({0}): ", collIdentity);
				}
				else
				{
					tb.Append(": ");
				}

				tb.AppendFormat("{0} --> {1}", this.ToString(), (newValue != ResetStampValue ?
					newValue.ToString(CultureInfo.InvariantCulture) : "Reset"));

				tb.Flush();
			}
		}
	}
}
