/*
 * Holds the identity of a buffer subsystem client: process name and id, domain identity, target
 * server and mode, either passed in directly or read from a native pointer. The pointer
 * constructor first traces the pointer's contents, then fills every property from one native call.
 */
using System.Diagnostics;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    /// <summary>
    ///     Information about a PI buffer subsystem client
    /// </summary>
    public class BufferClientInfo
    {
        internal BufferClientInfo(string procName, int procId, string domainIdentity,
            string targetServer, BufferMode mode)
        {
            ProcessName = procName;
            ProcessId = procId;
            DomainIdentity = domainIdentity;
            TargetServer = targetServer;
            Mode = mode;
        }

        internal unsafe BufferClientInfo(System.IntPtr pointer)
        {
            // The table is created only to write its contents to the trace and is disposed before
            // the native read.
            using (var tbl = new VariantTable(pointer))
            {
                Trace.WriteLine(string.Format("{0}", tbl));
            }
            sbyte* procsename, domain, targetName, mode;
            int procId;

            UnsafeNativeMethods.Buffer.GetClient(pointer, out procsename, out procId, out domain, out targetName,
                out mode);

            ProcessName = PIString.FromSBytePointer(procsename);
            ProcessId = procId;
            DomainIdentity = PIString.FromSBytePointer(domain);
            TargetServer = PIString.FromSBytePointer(targetName);
            // The native mode text is parsed case-sensitively, so a string that names no
            // BufferMode member throws ArgumentException.
            Mode = (BufferMode) System.Enum.Parse(typeof (BufferMode), PIString.FromSBytePointer(mode), false);
        }

        public string ProcessName { get; }

        public int ProcessId { get; }

        public string DomainIdentity { get; }

        public string TargetServer { get; }

        public BufferMode Mode { get; }

        public override string ToString()
        {
            return string.Format("{0}. Client Process: {1}({2})", GetType(), ProcessName, ProcessId);
        }
    }
}
