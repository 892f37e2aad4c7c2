using System.Threading;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Hands out identifiers for operations, queries and consumers: 1, 2, ... 65535, then round again.
    /// Safe to call from several threads.
    /// </summary>
    internal sealed class IdentifierGenerator
    {
        private int _last;

        public ushort GetNextIdentifier()
        {
            return unchecked((ushort)Interlocked.Increment(ref _last));
        }
    }
}
