/*
 * Two wrappers that own native memory for summary calculations. Summary holds up to six native
 * variant arrays (start and end times, results, percent good, and two time arrays) alongside a
 * stream id, type and count. Summaries holds the native request inputs: stream id, timestamps,
 * intervals, scalar flags, optional expression-sampling arrays, and a VariantTableTable that
 * carries the results. Both expose native addresses as ints and release each block with the size
 * used to allocate it. Summaries.Count reads the result count lazily from the table and throws
 * once the table has been released.
 */
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;
using Microsoft.Win32;

namespace OSIsoft.PI.Net.Core
{
	internal class Summary : IDisposable
	{
		public int StreamId
		{
			get
			{
				return this._streamId;
			}
		}

		public SummariesType Type
		{
			get
			{
				return this._type;
			}
		}

		public int Count
		{
			get
			{
				return this._count;
			}
		}

		void Cleanup()
		{
			this.ReleaseNative();
		}

		/// <summary>
		/// _startTimes guards a group: end times, percent good and results are released only when
		/// _startTimes is non-null. _times1 and _times2 are checked and released on their own.
		/// </summary>
		unsafe void ReleaseNative()
		{
			PIvariantarray_t* array = this._startTimes;
			if (array != null)
			{
				PIvariantarray_t* t = array;
				global::Module1.DestroyVariantArray(t);
				global::Module1.delete((void*)t, 36u);
				array = this._endTimes;
				if (null != array)
				{
					global::Module1.DestroyVariantArray(array);
					global::Module1.delete((void*)array, 36u);
				}
				array = this._percentGood;
				if (null != array)
				{
					global::Module1.DestroyVariantArray(array);
					global::Module1.delete((void*)array, 36u);
				}
				array = this._results;
				if (null != array)
				{
					global::Module1.DestroyVariantArray(array);
					global::Module1.delete((void*)array, 36u);
				}
				this._startTimes = null;
				this._endTimes = null;
				this._percentGood = null;
				this._results = null;
			}
			PIvariantarray_t* times = this._times1;
			if (null != times)
			{
				global::Module1.DestroyVariantArray(times);
				global::Module1.delete((void*)times, 36u);
				this._times1 = null;
			}
			times = this._times2;
			if (null != times)
			{
				global::Module1.DestroyVariantArray(times);
				global::Module1.delete((void*)times, 36u);
				this._times2 = null;
			}
		}

		/// <summary>
		/// Both branches call ReleaseNative directly, so release behaves the same whether it comes
		/// from Dispose() or from another caller.
		/// </summary>
		[HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseNative();
			}
			else
			{
				this.ReleaseNative();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private int _streamId;

		private SummariesType _type;

		private unsafe PIvariantarray_t* _startTimes;

		private unsafe PIvariantarray_t* _endTimes;

		private unsafe PIvariantarray_t* _results;

		private unsafe PIvariantarray_t* _percentGood;

		private unsafe PIvariantarray_t* _times1;

		private unsafe PIvariantarray_t* _times2;

		private int _count;

		private static readonly Dictionary<long, SummariesType> _summariesTypes;
	}

	internal class Summaries : IDisposable
	{
		private void Cleanup()
		{
			this.ReleaseNative();
		}

		/// <summary>
		/// _source guards the timestamps, intervals and the reverse, type and calcBasis scalars, so
		/// they are released only while the table is still held. _expression guards the sample
		/// arrays and the mode scalar. _streamId is released on its own.
		/// </summary>
		unsafe private void ReleaseNative()
		{
			VariantTableTable source = this._source;
			if (null != source)
			{
				source.Dispose();
				this._source = null;
				PIvariantarray_t* piTimes = this._timestamps;
				if (piTimes != null)
				{
					global::Module1.DestroyVariantArray(piTimes);
					global::Module1.delete((void*)piTimes, 36u);
				}
				this._timestamps = null;
				PInumArray_t* piIntervals = this._intervals;
				if (piIntervals != null)
				{
					global::Module1.DestroyNumArray(piIntervals);
					global::Module1.delete((void*)piIntervals, 36u);
				}
				this._intervals = null;
				global::Module1.delete((void*)this._reverse, 1u);
				this._reverse = null;
				global::Module1.delete((void*)this._type, 4u);
				this._type = null;
				global::Module1.delete((void*)this._calcBasis, 4u);
				this._calcBasis = null;
			}
			uint* piStreamId = this._streamId;
			if (piStreamId != null)
			{
				global::Module1.delete((void*)piStreamId, 4u);
				this._streamId = null;
			}
			if (this._expression != null)
			{
				PIvariantarray_t* piSampleTimes = this._sampleTimes;
				if (piSampleTimes != null)
				{
					global::Module1.DestroyVariantArray(piSampleTimes);
					global::Module1.delete((void*)piSampleTimes, 36u);
				}
				this._sampleTimes = null;
				PInumArray_t* piSampleIntervals = this._sampleIntervals;
				if (piSampleIntervals != null)
				{
					global::Module1.DestroyNumArray(piSampleIntervals);
					global::Module1.delete((void*)piSampleIntervals, 36u);
				}
				this._sampleIntervals = null;
				PIstring* piExpression = this._expression;
				if (piExpression != null)
				{
					global::Module1.DestroyString(piExpression);
					global::Module1.delete((void*)piExpression, 8u);
				}
				this._expression = null;
				global::Module1.delete((void*)this._mode, 4u);
				this._mode = null;
			}
		}

		/// <summary>
		/// This property and the ones after it return native addresses cast to int, not the values
		/// stored at them. After release, they return 0.
		/// </summary>
		unsafe public int StreamID
		{
			get
			{
				return (int)this._streamId;
			}
		}

		unsafe public int Reverse
		{
			get
			{
				return (int)this._reverse;
			}
		}

		unsafe public int Type
		{
			get
			{
				return (int)this._type;
			}
		}

		unsafe public int Calculation
		{
			get
			{
				return (int)this._calcBasis;
			}
		}

		unsafe public int Expression
		{
			get
			{
				return (int)this._expression;
			}
		}

		unsafe public int Times
		{
			get
			{
				return (int)this._timestamps;
			}
		}

		unsafe public int Intervals
		{
			get
			{
				return (int)this._intervals;
			}
		}

		unsafe public int SampleTimes
		{
			get
			{
				return (int)this._sampleTimes;
			}
		}

		unsafe public int SampleIntervals
		{
			get
			{
				return (int)this._sampleIntervals;
			}
		}

		unsafe public int Mode
		{
			get
			{
				return (int)this._mode;
			}
		}

		/// <summary>
		/// Delegates to the result table's Pointer. It needs an undisposed instance, because
		/// _source is null after release.
		/// </summary>
		public int Results
		{
			get
			{
				return this._source.Pointer;
			}
		}

		/// <summary>
		/// The value is read once from the table's constant table and cached in _count. Zero
		/// doubles as the "not yet read" marker, so a real count of 0 is read again on every call.
		/// For example, a first read of 42 is served from the cache from then on.
		/// </summary>
		unsafe public int Count
		{
			get
			{
				VariantTableTable source = this._source;
				if (null == source)
				{
					throw new ObjectDisposedException(this.GetType().Name);
				}
				if (this._count == 0)
				{
					this._count = (int)global::Module1.ReadPInt((PInt*)source.ConstantTable);
				}
				return this._count;
			}
		}

		/// <summary>
		/// Both branches release the same way through ReleaseNative.
		/// </summary>
		[HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ReleaseNative();
			}
			else
			{
				this.ReleaseNative();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe uint* _streamId;

		private unsafe PIvariantarray_t* _timestamps;

		private unsafe PInumArray_t* _intervals;

		private unsafe PIvariantarray_t* _sampleTimes;

		private unsafe PInumArray_t* _sampleIntervals;

		private unsafe bool* _reverse;

		private unsafe int* _type;

		private unsafe int* _calcBasis;

		private unsafe PIstring* _expression;

		private unsafe int* _mode;

		private VariantTableTable _source;

		private int _count;
	}
}
