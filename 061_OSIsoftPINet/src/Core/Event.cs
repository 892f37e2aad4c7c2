using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace OSIsoft.PI.Net.Core
{
	/// <summary>
	/// A wrapper class for a PI Base SDK event
	/// </summary>
	/// <remarks>
	/// The Event class will not dispose of the underlying resources unless also it explicitly
	/// created it.
	/// </remarks>
	internal partial class Event : IDisposable
	{
		unsafe private PIevent* _event;
		unsafe private bool _owner;
		
		#region Constructors

		/// <summary>
		/// Constructs a new event that wraps an existing event pointer
		/// </summary>
		/// <param name="e">The pointer to the event</param>
		/// <remarks>
		/// The wrapper does not take ownership of the pointer and will not release it.
		/// </remarks>
		unsafe public Event(PIevent* e)
		{
			_event = (e);
			// Borrowed pointer: Release will clear the field but never free the native event.
			_owner = (false);
		}
		
		/// <summary>
		/// Constructs a new event by copying an existing event
		/// </summary>
		/// <param name="e">The event to copy</param>
		unsafe public Event(ref PIevent e)
		{
			PIevent* created;
			// The native buffer is sized to one PIevent; if allocation fails the wrapper holds a
			// null pointer rather than throwing, so later calls see a null event.
			PIevent* copy = (PIevent*)(PInvoke.@new(unchecked((uint)sizeof(PIevent))));
			if(copy != null)
			{
				fixed (PIevent* source = &e)
				{
					// The copy is built inside the allocated buffer from the caller's event; the
					// fixed block pins the source only for the duration of the copy.
					created = (PInvoke.acvy(copy, PInvoke.abyc(source)));
				}
			}
			else
			{
				created = null;
			}
			_event = (created);
			// Ownership is set even when allocation failed; Release checks for null before
			// freeing, so a failed copy is never freed.
			_owner = (true);
		}
		
		#endregion

		#region Methods

		private void Destroy()
		{
			Release();
		}

		/// <summary>
		/// Only an owning wrapper tears down and frees the event; in every case the field is
		/// cleared, so a second call does nothing.
		/// </summary>
		unsafe private void Release()
		{
			if(_owner)
			{
				PIevent* pointer;
				PIevent* current = ((pointer = this._event));
				if(current != null)
				{
					// The event's contents are torn down before its memory is freed, and the size
					// passed must match the size used at allocation.
					PInvoke.abyf((pointer));
					PInvoke.delete((void*)(pointer), unchecked((uint)sizeof(PIevent)));
				}
			}
			// Cleared for owned and borrowed events alike, so any later access sees null instead
			// of a freed pointer.
			_event = null;
		}
		#endregion
		#region Properties

		/// <summary>
		/// Gets the data type of the underlying event
		/// </summary>
		unsafe public PointType DataType
		{
			get
			{
				return GetDataType(_event);
			}
		}
		
		/// <summary>
		/// Gets the pointer to the underlying event
		/// </summary>
		unsafe public PIevent* Value
		{
			get
			{
				return _event;
			}
		}

		#endregion

		#region Unpack

		/// <summary>
		/// Unpacks the fields of the event
		/// </summary>
		/// <param name="timestamp">Returns the event timestamp</param>
		/// <param name="state">Returns the state bits</param>
		/// <param name="annotationHandle">Returns the annotation handle</param>
		/// <param name="annotation">Returns the event annotation</param>
		/// <param name="value">Returns the event value</param>
		unsafe public void Unpack(out DateTime timestamp, out EventState state, out DateTime value, out uint annotationHandle, out object annotation)
		{
			// Timestamp, state and annotation are read first; the value is then read by treating
			// the event pointer as a PIvalue pointer.
			Unpack(_event, out timestamp, out state, out annotationHandle, out annotation);
			DateTime converted;
			DateTime result = (((converted = PInvoke.aaib((PIvalue*)_event))));
			value = result;
		}

		/// <summary>
		/// Unpacks the fields of the event
		/// </summary>
		/// <param name="timestamp">Returns the event timestamp</param>
		/// <param name="state">Returns the state bits</param>
		/// <param name="annotationHandle">Returns the annotation handle</param>
		/// <param name="annotation">Returns the event annotation</param>
		/// <param name="value">Returns the event value</param>
		unsafe public void Unpack(out DateTime timestamp, out EventState state, out string value, out uint annotationHandle, out object annotation)
		{
			Unpack(_event, out timestamp, out state, out annotationHandle, out annotation);
			string converted;
			string result = (((converted = PInvoke.aaia((PIvalue*)_event))));
			value = result;
		}

		/// <summary>
		/// Unpacks the fields of the event
		/// </summary>
		/// <param name="timestamp">Returns the event timestamp</param>
		/// <param name="state">Returns the state bits</param>
		/// <param name="annotationHandle">Returns the annotation handle</param>
		/// <param name="annotation">Returns the event annotation</param>
		/// <param name="value">Returns the event value</param>
		unsafe public void Unpack(out DateTime timestamp, out EventState state, out int value, out uint annotationHandle, out object annotation)
		{
			Unpack(_event, out timestamp, out state, out annotationHandle, out annotation);
			int converted;
			PIvalue* eventValue = ((PIvalue*)_event);
			// The value is read as a double and truncated toward zero, so 3.9 becomes 3; a value
			// outside the int range gives no exception.
			int result = (((converted = (int)PInvoke.acds(eventValue))));
			value = result;
		}

		/// <summary>
		/// Unpacks the fields of the event
		/// </summary>
		/// <param name="timestamp">Returns the event timestamp</param>
		/// <param name="state">Returns the state bits</param>
		/// <param name="annotationHandle">Returns the annotation handle</param>
		/// <param name="annotation">Returns the event annotation</param>
		/// <param name="value">Returns the event value</param>
		unsafe public void Unpack(out DateTime timestamp, out EventState state, out short value, out uint annotationHandle, out object annotation)
		{
			Unpack(_event, out timestamp, out state, out annotationHandle, out annotation);
			short converted;
			PIvalue* eventValue = ((PIvalue*)_event);
			// Goes through int first, then keeps the low 16 bits, so 70000.0 becomes 4464.
			short result = (((converted = (short)(int)PInvoke.acds(eventValue))));
			value = result;
		}

		/// <summary>
		/// Unpacks the fields of the event
		/// </summary>
		/// <param name="timestamp">Returns the event timestamp</param>
		/// <param name="state">Returns the state bits</param>
		/// <param name="annotationHandle">Returns the annotation handle</param>
		/// <param name="annotation">Returns the event annotation</param>
		/// <param name="value">Returns the event value</param>
		unsafe public void Unpack(out DateTime timestamp, out EventState state, out double value, out uint annotationHandle, out object annotation)
		{
			Unpack(_event, out timestamp, out state, out annotationHandle, out annotation);
			double converted;
			PIvalue* eventValue = ((PIvalue*)_event);
			double result = (((converted = PInvoke.acds(eventValue))));
			value = result;
		}

		/// <summary>
		/// Unpacks the fields of the event
		/// </summary>
		/// <param name="timestamp">Returns the event timestamp</param>
		/// <param name="state">Returns the state bits</param>
		/// <param name="annotationHandle">Returns the annotation handle</param>
		/// <param name="annotation">Returns the event annotation</param>
		/// <param name="value">Returns the event value</param>
		unsafe public void Unpack(out DateTime timestamp, out EventState state, out float value, out uint annotationHandle, out object annotation)
		{
			Unpack(_event, out timestamp, out state, out annotationHandle, out annotation);
			float converted;
			PIvalue* eventValue = ((PIvalue*)_event);
			// Narrowing to float can lose precision; a double beyond the float range becomes
			// infinity.
			float result = (((converted = (float)PInvoke.acds(eventValue))));
			value = result;
		}

		/// <summary>
		/// Unpacks the fields of the event, without its value
		/// </summary>
		/// <param name="timestamp">Returns the event timestamp</param>
		/// <param name="state">Returns the state bits</param>
		/// <param name="annotationHandle">Returns the annotation handle</param>
		/// <param name="annotation">Returns the event annotation</param>
		unsafe public void Unpack(out DateTime timestamp, out EventState state, out uint annotationHandle, out object annotation)
		{
			Unpack(_event, out timestamp, out state, out annotationHandle, out annotation);
		}

		/// <summary>
		/// Unpacks the fields of the event
		/// </summary>
		/// <param name="timestamp">Returns the event timestamp</param>
		/// <param name="state">Returns the state bits</param>
		/// <param name="annotationHandle">Returns the annotation handle</param>
		/// <param name="annotation">Returns the event annotation</param>
		/// <param name="value">Returns the event value</param>
		unsafe public void Unpack(out DateTime timestamp, out EventState state, out byte[] value, out uint annotationHandle, out object annotation)
		{
			Unpack(_event, out timestamp, out state, out annotationHandle, out annotation);
			byte[] converted;
			byte[] result = (((converted = PInvoke.aaid((PIvalue*)_event))));
			value = result;
		}

		/// <summary>
		/// Returns the start and end times of a time range event
		/// </summary>
		unsafe public void UnpackAsTimeRange(out DateTime startTime, out DateTime endTime)
		{
			UnpackAsTimeRange(_event, out startTime, out endTime);
		}
	
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Both branches release, so a finalizer-driven call frees an owned event just as an
		/// explicit Dispose does.
		/// </summary>
		[HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				Release();
			}
			else
			{
				Release();
			}
		}
		
		public void Dispose()
		{
			Dispose(true);
			// Release is already done, so finalization is no longer needed.
			GC.SuppressFinalize(this);
		}
		
		#endregion
	}
}
