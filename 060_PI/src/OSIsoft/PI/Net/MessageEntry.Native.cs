/*
 * Builds a managed message-log entry from a native message table: one native call reads every
 * field, then each is converted into the entry's own fields.
 */
using System;
using System.Linq;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The entry of a message read from the server's message log.
    /// </summary>
    public partial class MessageEntry
    {
        /// <summary>
        /// unsafe is needed because the text fields arrive as raw sbyte pointers; each one is
        /// copied into a managed string at once, so no pointer is kept past the constructor.
        /// </summary>
        internal unsafe MessageEntry(VariantTable table)
        {
            UnsafeNativeMethods.Message.Get(table.Pointer, out int id, out long timestamp, out int severity, out int priority, out uint pid,
                out sbyte* message, out sbyte* category, out sbyte* programName, out sbyte* processHost, out sbyte* processOSUser,
                out sbyte* processPIUser, out sbyte* originatingHost, out sbyte* originatingOSUser, out sbyte* originatingPIUser,
                out sbyte* source1, out sbyte* source2, out sbyte* source3, out IntPtr messageParameters);
            _id = id;
            // The native time is taken as .NET ticks and marked UTC, with no time-zone conversion.
            _time = new DateTime(timestamp, DateTimeKind.Utc);
            // The severity code is cast without a range check, so an unknown code becomes an
            // unnamed MessageSeverity value.
            _severity = (MessageSeverity)severity;
            _priority = priority;
            _pid = pid;
            _message = PIString.FromSBytePointer(message);
            _category = PIString.FromSBytePointer(category);
            _progName = PIString.FromSBytePointer(programName);
            _processHost = PIString.FromSBytePointer(processHost);
            _processOSUser = PIString.FromSBytePointer(processOSUser);
            _processPIUser = PIString.FromSBytePointer(processPIUser);
            _originatingHost = PIString.FromSBytePointer(originatingHost);
            _originatingOSUser = PIString.FromSBytePointer(originatingOSUser);
            _originatingPIUser = PIString.FromSBytePointer(originatingPIUser);
            _source1 = PIString.FromSBytePointer(source1);
            _source2 = PIString.FromSBytePointer(source2);
            _source3 = PIString.FromSBytePointer(source3);
            // A zero pointer means the message has no parameters, and _parameters is then left at
            // its default; otherwise the items are copied into a list before the array wrapper is
            // disposed.
            if (messageParameters != IntPtr.Zero)
            {
                using (var parameters = new VariantArray(messageParameters))
                {
                    _parameters = parameters.ToList();
                }
            }
        }
    }
}
