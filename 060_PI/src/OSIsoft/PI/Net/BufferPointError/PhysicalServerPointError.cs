/*
 * Builds one physical server's point errors from a native variant table. It reads the server ID
 * and, when the native side supplies a dictionary, builds a PointErrorCollection for each entry of
 * that child table.
 */
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BufferPointError
{
    public class PhysicalServerPointError
    {
        private readonly Dictionary<string, PointErrorCollection> _pointErrors;

        internal unsafe PhysicalServerPointError(string name, IVariantTable variantTable)
        {
            Name = name;
            var variantPtr = variantTable.Pointer;
            UnsafeNativeMethods.BufferPointError.GetPhysicalServer(variantPtr, out var serverName, out var dictionaryPtr);
            ServerID = PIString.FromSBytePointer(serverName);

            // With no dictionary pointer, PointErrors stays null, so callers must null-check it.
            if (dictionaryPtr == System.IntPtr.Zero)
            {
                _pointErrors = null;
                return;
            }

            // The child table is disposed once every PointErrorCollection has been built from it.
            using (var table = new VariantTable(dictionaryPtr))
            {
                _pointErrors = table.ToDictionary(value => new PointErrorCollection((VariantTable) value));
            }
        }

        public string ServerID { get; }

        public string Name { get; }

        public IReadOnlyDictionary<string, PointErrorCollection> PointErrors => _pointErrors;
        
    }
}
