namespace OSIsoft.AF.Diagnostics
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The layouts in which event tracing hands over a raw event (the EVENT_HEADER of an EVENT_RECORD), which
    /// <see cref="AFETWArrivedEventArgs"/> reads.
    /// </summary>
    internal sealed class AFETWTraceWatcher
    {
        [StructLayout(LayoutKind.Sequential)]
        internal struct EventDescriptor
        {
            public ushort Id;
            public byte Version;
            public byte Channel;
            public byte Level;
            public byte Opcode;
            public ushort Task;
            public ulong Keyword;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct EventHeader
        {
            public ushort Size;
            public ushort HeaderType;
            public ushort Flags;
            public ushort EventProperty;
            public uint ThreadId;
            public uint ProcessId;
            /// <summary>A Windows file time.</summary>
            public long TimeStamp;
            public Guid ProviderId;
            public EventDescriptor EventDescriptor;
            public ulong ProcessorTime;
            public Guid ActivityId;
        }
    }
}
