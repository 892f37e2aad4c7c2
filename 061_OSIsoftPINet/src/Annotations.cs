/*
 * Owns a pair of native event and status arrays, exposes their addresses as ints and the event
 * count from the native library, and frees both through Dispose, after which both pointers are
 * reset to zero.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net
{
	internal class Annotations : IDisposable
	{
		private unsafe EventArray* _events;

		private unsafe StatusArray* _statuses;

		public unsafe int Events
		{
			get
			{
				return (int)_events;
			}
		}

		public unsafe int Statuses
		{
			get
			{
				return (int)_statuses;
			}
		}

		public unsafe int Count
		{
			get
			{
				return (int)Module1.EventArrayCount(_events);
			}
		}

		private void destroy()
		{
			destroyNoThrow();
		}

		private unsafe void destroyNoThrow()
		{
			EventArray* events = _events;
			// With no event array the method returns at once and leaves the status array
			// untouched; after a first full call both fields are zero, so a repeat call does
			// nothing.
			if (events == null)
			{
				return;
			}
			EventArray* e = events;
			Module1.DestroyEventArray(e);
			Module1.delete((void*)e, 36u);
			StatusArray* statuses = _statuses;
			if (statuses != null)
			{
				StatusArray* s = statuses;
				Module1.DestroyStatusArray(s);
				Module1.delete((void*)s, 36u);
			}
			// Zeroing both fields keeps Events, Statuses and later destroy calls from using freed
			// memory addresses.
			_events = (EventArray*)0;
			_statuses = (StatusArray*)0;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				destroyNoThrow();
			}
			else
			{
				destroyNoThrow();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
