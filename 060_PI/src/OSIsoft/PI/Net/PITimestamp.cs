using System;
using OSIsoft.PI.Net.UnsafeNativeMethods;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A native timestamp handed to the operation packages. Times travel as UTC ticks.
    /// </summary>
    internal sealed class PITimestamp : NativeHandle
    {
        /// <summary>
        /// The earliest time the server stores (UTC).
        /// </summary>
        public static DateTime MinValue => new DateTime(PItimestamp.GetMinTimestampInTicks(), DateTimeKind.Utc);

        /// <summary>
        /// The latest time the server stores (UTC).
        /// </summary>
        public static DateTime MaxValue => new DateTime(PItimestamp.GetMaxTimestampInTicks(), DateTimeKind.Utc);

        public PITimestamp()
            : base(PItimestamp.Construct())
        {
        }

        public PITimestamp(long ticks)
            : base(PItimestamp.ConstructFromTicks(ticks))
        {
        }

        /// <summary>
        /// The time the native timestamp holds (UTC).
        /// </summary>
        public DateTime Value => new DateTime(PItimestamp.GetTicks(Pointer), DateTimeKind.Utc);

        /// <summary>
        /// A time given as seconds since 1970 (UTC), as the buffer subsystem reports it.
        /// </summary>
        public static DateTime FromDouble(double seconds)
        {
            return new DateTime(PItimestamp.GetTicksFromDouble(seconds), DateTimeKind.Utc);
        }

        public override unsafe string ToString()
        {
            using (var text = new PIString(PItimestamp.GetPITimeString(Pointer)))
            {
                return text.ToString();
            }
        }

        protected override void Destruct(IntPtr pointer) => PItimestamp.Destruct(pointer);
    }
}
