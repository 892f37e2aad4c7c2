using System;
using System.Collections.Concurrent;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A native request package built by <see cref="OperationPackageFactory"/>, with the context it is
    /// traced and counted under. The package is destructed when this object is disposed.
    /// </summary>
    internal sealed class OperationPackage : IDisposable
    {
        /// <summary>
        /// One shared context per operation type for the packages that carry no specific context, so
        /// their statistics add up under one entry each.
        /// </summary>
        private static readonly ConcurrentDictionary<OperationType, OperationContext> _typeContexts =
            new ConcurrentDictionary<OperationType, OperationContext>();

        public OperationPackage(IntPtr package, OperationContext context, bool isPrimaryOperation = false)
        {
            Package = package;
            Context = context;
            IsPrimaryOperation = isPrimaryOperation;
        }

        public OperationPackage(IntPtr package, OperationType type, bool isPrimaryOperation = false)
            : this(package, _typeContexts.GetOrAdd(type, t => new OperationContext(string.Empty, t.ToString(), t)), isPrimaryOperation)
        {
        }

        /// <summary>
        /// The native package handed to the session manager.
        /// </summary>
        public IntPtr Package { get; private set; }

        public OperationContext Context { get; }

        /// <summary>
        /// True when the operation changes server data and so must run on a collective's primary.
        /// </summary>
        public bool IsPrimaryOperation { get; }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        ~OperationPackage()
        {
            Release();
        }

        private void Release()
        {
            var package = Package;
            Package = IntPtr.Zero;
            if (package != IntPtr.Zero)
            {
                UnsafeNativeMethods.OperationPackage.Destruct(package);
            }
        }
    }
}
