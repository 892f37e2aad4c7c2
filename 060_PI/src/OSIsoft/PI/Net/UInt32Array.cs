/*
 * Wraps a native PI array of unsigned 32-bit values as a read-only list that can still be appended
 * to and written by index. The native array is either built here or adopted from a given pointer,
 * and is destroyed exactly once through Dispose or the finalizer. A managed count cache saves
 * native calls and is cleared by each add.
 */
using OSIsoft.PI.Net.UnsafeNativeMethods;
using System;
using System.Collections.Generic;
using System.Collections;

namespace OSIsoft.PI.Net
{
	internal sealed class UInt32Array :
		IReadOnlyList<UInt32>,
		IDisposable
	{
		public UInt32Array()
		{
			Pointer = PIuint32array.Construct();
		}

		public UInt32Array(IntPtr pointer)
		{
			Pointer = pointer;
		}

		public IntPtr Pointer { get; private set; }

        public void Dispose()
        {
            ReleaseUnmanagedResource();

            // The native array is already released, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        public IEnumerator<UInt32> GetEnumerator()
        {
            // The loop bound is re-read through Count on each pass, using the cached value after
            // the first query.
            for(var iter = 0; iter < Count; iter++)
            {
                yield return this[iter];
            }
        }

        public void Add(UInt32 item)
		{
			PIStatus.ThrowIfBad(PIuint32array.AddValue(Pointer, item), PIObjectType.Unknown);
			_count = 0;
		}

		public void AddRange(IEnumerable<UInt32> items)
		{
			foreach (UInt32 item in items)
			{
				PIStatus.ThrowIfBad(PIuint32array.AddValue(Pointer, item), PIObjectType.Unknown);
			}
			// The cache is cleared once after all items are appended, e.g. adding three values to
			// five gives eight on the next Count read.
			_count = 0;
		}

		private void ReleaseUnmanagedResource()
		{
			// Zeroing the pointer after Destruct makes a repeated call a no-op, so the native
			// array is never destroyed twice.
			if (Pointer == IntPtr.Zero) { return; } // already dead. nothing to do

			PIuint32array.Destruct(Pointer);
			Pointer = IntPtr.Zero;
		}

		~UInt32Array()
		{
			ReleaseUnmanagedResource();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

        #region Implementation of IReadOnlyCollection<out UInt32>

        public Int32 Count
		{
			get
			{
				if (_count == 0)
				{
					_count = Convert.ToInt32(PIuint32array.GetCount(Pointer));
				}
                return _count;
            }
		}

        #endregion Implementation of IReadOnlyCollection<out UInt32>

        #region Implementation of IReadOnlyList<uint>

        public UInt32 this[int index]
        {
            get
            {
                return PIuint32array.GetValue(Pointer, index);
            }
            set
            {
                PIStatus.ThrowIfBad(PIuint32array.SetValueAt(Pointer, index, value), PIObjectType.Unknown);
            }
        }

        #endregion Implementation of IReadOnlyList<uint>

        private int _count;
	}
}
