/*
 * Builds one logical server's point-error view from a native variant table. The result is a
 * collective ID plus a case-insensitive dictionary of per-physical-server errors, where each entry
 * is built from a child table and named with that child table's key.
 */
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net.BufferPointError
{
    public class LogicalServerPointError
    {
        private readonly Dictionary<string, PhysicalServerPointError> _physicalServersPointErrors;

        internal unsafe LogicalServerPointError(string name, VariantTable variantTable)
        {
            Name = name;
            var variantPtr = variantTable.Pointer;
            UnsafeNativeMethods.BufferPointError.GetLogicalServer(variantPtr, out var collectiveIdPtr, out var dictionaryPtr);

            CollectiveID = PIString.FromSBytePointer(collectiveIdPtr);

            // A null dictionary pointer leaves PhysicalServersPointErrors null rather than empty.
            if (dictionaryPtr == System.IntPtr.Zero)
            {
                _physicalServersPointErrors = null;
                return;
            }

            using (var table = new VariantTable(dictionaryPtr))
            {
                // Keys are compared ignoring case. The wrapping table is disposed once the
                // dictionary is built, and no child keeps a reference to it.
                _physicalServersPointErrors = table.ToDictionary(item => item.Key, item => new PhysicalServerPointError(item.Key, (VariantTable)item.Value), System.StringComparer.InvariantCultureIgnoreCase);
            }
        }

        public string CollectiveID { get; }

        public string Name { get; }

        public IReadOnlyDictionary<string, PhysicalServerPointError> PhysicalServersPointErrors => _physicalServersPointErrors;
    }
}
