/*
 * Wraps a native variant array behind a read-only list of objects. Instances either build a new
 * native array they own or wrap a pointer given by the caller, and only owned arrays are destroyed
 * on Dispose or finalization. Add routes each .NET value to the typed native append call and
 * invalidates the cached count. Reads fetch a value pointer and type code per index and convert
 * them through PIVariant. Both enumerators dispose the wrapper once they run to the end, unless a
 * debugger is attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Private helper class.
    /// </summary>
    internal sealed class VariantArray : IReadOnlyList<object>, IDisposable
    {
        /// <summary>
        /// Cached native length; zero means not yet read, so an empty array queries the native side
        /// on every Count.
        /// </summary>
        private int _count;
        /// <summary>
        /// True only when this wrapper created or was handed the native array to destroy; wrappers
        /// of borrowed pointers never free it.
        /// </summary>
        private readonly bool _owner;

        public VariantArray()
        {
            Pointer = PIvariantarray.Construct();
            _count = 0;
            _owner = true;
        }
        
        public static VariantArray FromDateTimeArrayForSummaryQuery(IReadOnlyList<DateTime> timestamps)
        {
            // Timestamps are converted to tick values first and passed with their count; the
            // resulting native array is owned by the new wrapper.
            var p = PIvariantarray.ConstructFromDateTimeArray(timestamps.ToValidPITicksForEventQuery(), timestamps.Count);
            return new VariantArray(p, true);
        }

        private VariantArray(IntPtr pointer, bool takeOwnership)
        {
            _owner = takeOwnership;
            Pointer = pointer;
            _count = 0;
        }

        /// <summary>
        /// Borrowing constructor: the caller keeps ownership, so Dispose and the finalizer leave
        /// the native array alone.
        /// </summary>
        public VariantArray(IntPtr pointer) : this(pointer, false)
        {
            // nothing
        }

        public IEnumerator<object> GetEnumerator()
        {
            // The count is read once before iterating, so the loop length is fixed when it starts.
            int count = Count;
            for (var i = 0; i < count; i++)
            {
                yield return this[i];
            }

            // Reaching the end of iteration disposes the wrapper; for an owned array this destroys
            // the native data and zeroes Pointer, so a second enumeration yields nothing. An
            // enumeration abandoned early never reaches this point.
            if (!Debugger.IsAttached)
            {
                Dispose();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(object value)
        {
            int status;

            // Type patterns pick the native append call, and each numeric type keeps its own width
            // and signedness; for example, a ushort goes to AddUInt16, not AddInt32.
            switch (value)
            {
                case sbyte x:
                    status = PIvariantarray.AddInt8(Pointer, x);
                    break;
                case short x:
                    status = PIvariantarray.AddInt16(Pointer, x);
                    break;
                case int x:
                    status = PIvariantarray.AddInt32(Pointer, x);
                    break;
                case long l:
                    status = PIvariantarray.AddInt64(Pointer, l);
                    break;
                case byte x:
                    status = PIvariantarray.AddUInt8(Pointer, x);
                    break;
                case ushort x:
                    status = PIvariantarray.AddUInt16(Pointer, x);
                    break;
                case uint x:
                    status = PIvariantarray.AddUInt32(Pointer, x);
                    break;
                case ulong l:
                    status = PIvariantarray.AddUInt64(Pointer, l);
                    break;
                case float x:
                    status = PIvariantarray.AddSingle(Pointer, x);
                    break;
                case double x:
                    status = PIvariantarray.AddDouble(Pointer, x);
                    break;
                case DateTime x:
                {
                    // Local and Unspecified times are converted with ToUniversalTime, which treats
                    // Unspecified as local, so the native side always receives UTC ticks.
                    if (x.Kind != DateTimeKind.Utc)
                    {
                        x = x.ToUniversalTime();
                    }

                    status = PIvariantarray.AddTimeTicks(Pointer, x.Ticks);
                    break;
                }
                case string s:
                {
                    // Strings are sent as the byte buffer produced by the ToByteArray extension,
                    // together with its length.
                    var b = s.ToByteArray();
                    status = PIvariantarray.AddString(Pointer, b, b.Length);
                    break;
                }
                case byte[] x:
                    status = PIvariantarray.AddBytes(Pointer, x, x.Length);
                    break;
                // Nested sequences and tables are wrapped in a temporary PIVariant and appended as
                // a single element; that wrapper is disposed as soon as the call returns.
                case IEnumerable<object> e:
                {
                    using (var v = new PIVariant(e))
                    {
                        status = PIvariantarray.AddVariant(Pointer, v.Pointer);
                    }

                    break;
                }
                case VariantTable variantTable:
                {
                    using (var v = new PIVariant(variantTable))
                    {
                        status = PIvariantarray.AddVariant(Pointer, v.Pointer);
                    }

                    break;
                }
                default:
                    throw new ArgumentException($"{value.GetType().Name} is not supported", nameof(value));
            }


            // A bad status throws before the count cache is touched.
            PIStatus.ThrowIfBad(status);
            // Resetting the cache forces the next Count to re-read the native length, which now
            // includes the new element.
            _count = 0;
        }

        public int Count
        {
            get
            {
                // A disposed owned array has a zero pointer and reports as empty.
                if (Pointer == IntPtr.Zero)
                {
                    return 0;
                }

                if (_count == 0)
                {
                    _count = Convert.ToInt32(PIvariantarray.GetLength(Pointer));
                }

                return _count;
            }
        }


        //Returns value pointer and type, this is used for marshalling
        public IntPtr GetValuePointerByIndex(int index, out PIVariantType valueType)
        {
            // Convert.ToUInt32 throws OverflowException for a negative index. The native type code
            // comes back as an int and is narrowed to a byte before becoming a PIVariantType.
            PIvariantarray.GetValue(Pointer, Convert.ToUInt32(index), out var p, out int i);
            valueType = (PIVariantType)(byte)i;
            return p;
        }

        public object this[int index]
        {
            get
            {
                // Each access converts the native value into a new managed object.
                var p = GetValuePointerByIndex(index, out var t);
                return PIVariant.AsObject(p, t);
            }
        }

        /// <summary>
        /// Hands each raw pointer and type code to the caller's factory instead of converting to
        /// object. When iteration finishes it disposes the wrapper, just as GetEnumerator does.
        /// </summary>
        public IEnumerable<T> AsEnumerable<T>(Func<IntPtr, PIVariantType, T> factory)
        {
            //returns an IEnumerable without marshalling each value
            for (var i = 0; i < Count; i++)
            {
                var p = GetValuePointerByIndex(i, out var t);
                yield return factory(p, t);
            }

            if (!Debugger.IsAttached)
            {
                Dispose();
            }
        }

        public IntPtr Pointer { get; private set; }

        public void Dispose()
        {
            ReleaseUnmanagedResource();
            GC.SuppressFinalize(this);
        }

        private void ReleaseUnmanagedResource()
        {
            // Zeroing the pointer after Destruct makes repeated Dispose calls and the later
            // finalizer no-ops.
            if (_owner && Pointer != IntPtr.Zero)
            {
                PIvariantarray.Destruct(Pointer);
                Pointer = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The finalizer frees an owned native array that was never disposed.
        /// </summary>
        ~VariantArray()
        {
            ReleaseUnmanagedResource();
        }
    }
}
