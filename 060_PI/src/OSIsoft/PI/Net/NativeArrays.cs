using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The base of the wrappers of the native containers the operation packages fill or read.
    /// The wrapper owns its native object: Dispose or the finalizer destructs it, unless the
    /// pointer was handed on with <see cref="MovePointer"/>.
    /// </summary>
    internal abstract class NativeHandle : IDisposable
    {
        protected NativeHandle(IntPtr pointer)
        {
            Pointer = pointer;
        }

        public IntPtr Pointer { get; protected set; }

        /// <summary>
        /// Hands the native object on: this wrapper no longer frees it.
        /// </summary>
        public IntPtr MovePointer()
        {
            var pointer = Pointer;
            Pointer = IntPtr.Zero;
            return pointer;
        }

        protected abstract void Destruct(IntPtr pointer);

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        ~NativeHandle()
        {
            Release();
        }

        private void Release()
        {
            var pointer = MovePointer();
            if (pointer != IntPtr.Zero)
            {
                Destruct(pointer);
            }
        }
    }

    /// <summary>
    /// A native array of 32-bit integers. The native side keeps it as an unsigned array; the values
    /// travel as the same bits.
    /// </summary>
    internal sealed class Int32Array : NativeHandle, IReadOnlyList<int>
    {
        public Int32Array()
            : base(PIuint32array.Construct())
        {
        }

        public Int32Array(IntPtr pointer)
            : base(pointer)
        {
        }

        public Int32Array(IEnumerable<int> values)
            : this()
        {
            AddRange(values);
        }

        public int Count => Convert.ToInt32(PIuint32array.GetCount(Pointer));

        /// <summary>
        /// A new wrapper that owns the native array from now on; this one lets go of it.
        /// </summary>
        public Int32Array TransferOwnership() => new Int32Array(MovePointer());

        public int this[int index]
        {
            get { return unchecked((int)PIuint32array.GetValue(Pointer, index)); }
            set { PIStatus.ThrowIfBad(PIuint32array.SetValueAt(Pointer, index, unchecked((uint)value))); }
        }

        public void Add(int value)
        {
            PIStatus.ThrowIfBad(PIuint32array.AddValue(Pointer, unchecked((uint)value)));
        }

        public void AddRange(IEnumerable<int> values)
        {
            foreach (int value in values)
            {
                Add(value);
            }
        }

        /// <summary>
        /// Removes the first occurrence of the value; the native array is rebuilt without it.
        /// </summary>
        public bool Remove(int value)
        {
            var values = this.ToList();
            if (!values.Remove(value))
            {
                return false;
            }
            var old = MovePointer();
            Pointer = PIuint32array.Construct();
            PIuint32array.Destruct(old);
            AddRange(values);
            return true;
        }

        public IEnumerator<int> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        protected override void Destruct(IntPtr pointer) => PIuint32array.Destruct(pointer);
    }

    /// <summary>
    /// A native array of strings.
    /// </summary>
    internal sealed class PIstringArray : NativeHandle, IReadOnlyList<string>
    {
        public PIstringArray()
            : base(PIstringarray.Construct())
        {
        }

        public PIstringArray(IEnumerable<string> values)
            : this()
        {
            foreach (var value in values)
            {
                Add(value);
            }
        }

        public int Count => Convert.ToInt32(PIstringarray.GetCount(Pointer));

        public unsafe string this[int index] => PIString.FromSBytePointer(PIstringarray.GetValue(Pointer, index));

        public void Add(string value)
        {
            var bytes = (value ?? string.Empty).ToByteArray();
            PIStatus.ThrowIfBad(PIstringarray.AddValue(Pointer, bytes, bytes.Length));
        }

        public string[] ToStringArray() => this.ToArray();

        public IEnumerator<string> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        protected override void Destruct(IntPtr pointer) => PIstringarray.Destruct(pointer);
    }

    /// <summary>
    /// A native array of timestamps (UTC ticks).
    /// </summary>
    internal sealed class TimestampArray : NativeHandle, IReadOnlyList<DateTime>
    {
        public TimestampArray()
            : base(PItimestamp.ConstructArray())
        {
        }

        public int Count => Convert.ToInt32(PItimestamp.GetArraySize(Pointer));

        public DateTime this[int index] => new DateTime(PItimestamp.GetTicksFromArray(Pointer, index), DateTimeKind.Utc);

        public void Add(DateTime time)
        {
            PIStatus.ThrowIfBad(PItimestamp.AddOneToArray(Pointer, time.ToValidPITicks()));
        }

        public void AddRange(IEnumerable<DateTime> times)
        {
            var ticks = times.Select(t => t.ToValidPITicks()).ToArray();
            PIStatus.ThrowIfBad(PItimestamp.AddManyToArray(Pointer, ticks, ticks.Length));
        }

        public IEnumerator<DateTime> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        protected override void Destruct(IntPtr pointer) => PItimestamp.DestructArray(pointer);
    }

    /// <summary>
    /// A native array of blobs, as update sign-ups return their initial events.
    /// </summary>
    internal sealed class BlobArray : NativeHandle
    {
        public BlobArray()
            : base(PIBlob.ConstructArray())
        {
        }

        public BlobArray(IntPtr pointer)
            : base(pointer)
        {
        }

        public int Count => Convert.ToInt32(PIBlob.GetArraySize(Pointer));

        protected override void Destruct(IntPtr pointer) => PIBlob.DestructArray(pointer);
    }

    /// <summary>
    /// A native blob, such as the key a registered PI-API process gets.
    /// </summary>
    public sealed class Blob : IDisposable
    {
        public Blob()
        {
            Pointer = PIBlob.Construct();
        }

        internal IntPtr Pointer { get; private set; }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        ~Blob()
        {
            Release();
        }

        private void Release()
        {
            var pointer = Pointer;
            Pointer = IntPtr.Zero;
            if (pointer != IntPtr.Zero)
            {
                PIBlob.Delete(pointer);
            }
        }
    }

    /// <summary>
    /// The table older subsystems answer queries with; it is read through a variant table.
    /// </summary>
    internal sealed class ValueTable : NativeHandle
    {
        public ValueTable()
            : base(PIvaluetable.Construct())
        {
        }

        /// <summary>
        /// A new variant table with the entries of this table; the caller owns it.
        /// </summary>
        public VariantTable ToVariantTable()
        {
            PIStatus.ThrowIfBad(PIvaluetable.ToVariantTable(Pointer, out IntPtr table));
            return new VariantTable(table, true);
        }

        protected override void Destruct(IntPtr pointer) => PIvaluetable.Delete(pointer);
    }
}

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Where a paged read (points, messages) continues; the server moves it with every block.
    /// </summary>
    internal sealed class Bookmark : NativeHandle
    {
        public Bookmark()
            : base(PIbookmark.Construct())
        {
        }

        /// <summary>
        /// True while the server has more blocks to send.
        /// </summary>
        public bool Continue => PIbookmark.Continue(Pointer);

        /// <summary>
        /// Starts the read over.
        /// </summary>
        public void Reset() => PIbookmark.Reset(Pointer);

        protected override void Destruct(IntPtr pointer) => PIbookmark.Delete(pointer);
    }
}
