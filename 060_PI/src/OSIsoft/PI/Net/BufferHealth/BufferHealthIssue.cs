/*
 * Reads one issue record from a native variant table in a single native call and stores its id,
 * severity, first-occurrence time and message as immutable properties.
 */
using System;

namespace OSIsoft.PI.Net.BufferHealth
{
    public class BufferHealthIssue
    {
        internal unsafe BufferHealthIssue(VariantTable variantTable)
        {
            UnsafeNativeMethods.BufferHealth.GetIssue(variantTable.Pointer, out var id, out var severity,
                out var firstOccurred, out var message);
            ID = (BufferHealthIssueID) id;
            Severity = (BufferHealthStatus) severity;
            // The native value is taken as ticks, and the resulting DateTime has its Kind left as
            // Unspecified.
            FirstOccurred = new DateTime(firstOccurred);
            Message = PIString.FromSBytePointer(message);
        }

        public BufferHealthIssueID ID { get; }
        public BufferHealthStatus Severity { get; }
        public DateTime FirstOccurred { get; }
        public string Message { get; }
    }
}
