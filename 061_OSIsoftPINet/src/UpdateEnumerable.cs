/*
 * A lazy sequence over a native event store. GenericEnumerable pulls items by calling TryGetItem
 * with a running position, and its dispose callback releases the store and both ID arrays. The
 * deserializer receives the position by ref and may move it, so one item can consume several
 * events. Once the position reaches the event count, Complete may produce one final item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.PI.Collections;
using System.Runtime.InteropServices;
using OSIsoft.PI.Native;
namespace OSIsoft.PI.Net
{
	internal class UpdateEnumerable<T> : IEnumerable<T> where T : class
	{
		protected IUpdateDeserializer<T> _deserializer;
		protected EventUpdateStore _data;
		protected UnsafeIntegerArray _primaryIDs;
		protected UnsafeIntegerArray _secondaryIDs;
		private IEnumerable<T> _enumerable;
		/// <summary>
		/// Each field is nulled after disposal, so a second call skips everything.
		/// </summary>
		protected void DisposeInternal([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				IDisposable data = this._data;
				if (data != null)
				{
					data.Dispose();
				}
				this._data = null;
				IDisposable primaryIDs = this._primaryIDs;
				if (primaryIDs != null)
				{
					primaryIDs.Dispose();
				}
				this._primaryIDs = null;
				IDisposable secondaryIDs = this._secondaryIDs;
				if (secondaryIDs != null)
				{
					secondaryIDs.Dispose();
				}
				this._secondaryIDs = null;
			}
		}
		[return: MarshalAs(UnmanagedType.U1)]
		protected unsafe bool TryGetItem(ref int position, out T item)
		{
			if (position == -1)
			{
				position = 0;
			}
			NativeEventUpdateStore* store = this._data.GetReference();
			int count = (int)NativeMethods.GetEventCount(store);
			int startPosition = position;
			if (startPosition < count)
			{
				UnsafeIntegerArray primaryIDs = this._primaryIDs;
				int primaryID = (primaryIDs == null) ? (-1) : *NativeMethods.GetElement(primaryIDs.GetReference(), (ulong)startPosition);
				UnsafeIntegerArray secondaryIDs = this._secondaryIDs;
				int secondaryID = (secondaryIDs == null) ? (-1) : *NativeMethods.GetElement(secondaryIDs.GetReference(), (ulong)position);
				item = this._deserializer.Deserialize(NativeMethods.GetEvent(store, (ulong)position), primaryID, secondaryID, ref position);
				return true;
			}
			if (startPosition == count)
			{
				item = this._deserializer.Complete();
				return item != null;
			}
			item = default(T);
			return false;
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		public UpdateEnumerable(IUpdateDeserializer<T> deserializer, EventUpdateStore data, UnsafeIntegerArray primaryIDs, UnsafeIntegerArray secondaryIDs)
		{
			this._deserializer = deserializer;
			this._data = data;
			this._primaryIDs = primaryIDs;
			this._secondaryIDs = secondaryIDs;
			this._enumerable = new GenericEnumerable<T>(new GetItemHandler<T>(this.TryGetItem), (ResetHandler)null, new DisposeHandler(this.DisposeInternal));
		}
		public virtual IEnumerator<T> GetEnumerator()
		{
			return this._enumerable.GetEnumerator();
		}
	}
}
