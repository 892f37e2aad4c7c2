/*
 * Wraps a native PI array of unsigned 16-bit values behind IReadOnlyList, either building a new
 * one or adopting an existing pointer, and destroys it on Dispose or finalization. Reads and
 * writes go straight to the native array by index. Count is cached in managed memory, and the
 * adding calls reset that cache so the next read asks the native side again.
 */
using OSIsoft.PI.Net.UnsafeNativeMethods;
using System;
using System.Collections.Generic;
using System.Collections;

namespace OSIsoft.PI.Net
{
	internal sealed class UInt16Array :
		IReadOnlyList<UInt16>,
		IDisposable
	{
		public UInt16Array()
		{
			Pointer = PIuint16array.Construct();
		}

		/// <summary>
		/// An adopted pointer is destroyed by Dispose or the finalizer just like one built by the
		/// other constructor.
		/// </summary>
		public UInt16Array(IntPtr pointer)
		{
			Pointer = pointer;
		}

		public IntPtr Pointer { get; private set; }

        public void Dispose()
        {
            ReleaseUnmanagedResource();

            GC.SuppressFinalize(this);
        }

        public IEnumerator<ushort> GetEnumerator()
        {
            for(var iter = 0; iter < Count; iter++)
            {
                yield return this[iter];
            }
        }

        public void Add(UInt16 item)
		{
			PIStatus.ThrowIfBad(PIuint16array.AddValue(Pointer, item), PIObjectType.Unknown);
			// Zero marks the cached count stale, so the next Count read re-queries the native
			// array.
			_count = 0;
		}

		public void AddRange(IEnumerable<UInt16> items)
        {
			foreach (UInt16 item in items)
			{
				PIStatus.ThrowIfBad(PIuint16array.AddValue(Pointer, item), PIObjectType.Unknown);
			}
			_count = 0;
		}

		private void ReleaseUnmanagedResource()
		{
			if (Pointer == IntPtr.Zero)
			{
				return; // already dead. nothing to do
			}

			PIuint16array.Destruct(Pointer);
			Pointer = IntPtr.Zero;
		}

		~UInt16Array()
		{
			ReleaseUnmanagedResource();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#region Implementation of IReadOnlyCollection<out UInt16>

		public Int32 Count
		{
			get
			{
				// An empty array caches zero, so its count is fetched from the native side on
				// every read.
				if (_count == 0)
				{
					_count = Convert.ToInt32(PIuint16array.GetCount(Pointer));
				}
				return _count;
            }
		}

        #endregion Implementation of IReadOnlyCollection<out UInt16>

        #region Implementation of IReadOnlyList<UInt16>

        public ushort this[int index]
        {
            get
            {
                return PIuint16array.GetValue(Pointer, index);
            }

            set
            {
                // Only the setter checks the native status and throws on a bad one; the getter
                // returns whatever the native call gives.
                PIStatus.ThrowIfBad(PIuint16array.SetValueAt(Pointer, index, value), PIObjectType.Unknown);
            }
        }

        #endregion Implementation of IReadOnlyList<UInt16>

        private int _count;
	}
}
