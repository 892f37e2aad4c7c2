/*
 * Builds one logical server's buffer sessions from a native variant table. It reads the collective
 * ID and fills a case-insensitive dictionary with a PhysicalServerSessionCollection for each entry
 * of a child table.
 */
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BufferSession
{
    public class LogicalServerSession
    {
        private readonly Dictionary<string, PhysicalServerSessionCollection> _physicalServersSession;

        internal unsafe LogicalServerSession(string name, VariantTable variantTable)
        {
            Name = name;
            var sessionPtr = variantTable.Pointer;
            UnsafeNativeMethods.BufferSession.GetLogicalServer(sessionPtr, out var collectiveIdPtr,
                out var dictionaryPtr);
            CollectiveID = PIString.FromSBytePointer(collectiveIdPtr);

            using (var table = new VariantTable(dictionaryPtr))
            {
                // The dictionary is created on the first entry, so a child table with no entries
                // leaves PhysicalServersSessions null.
                foreach (var item in table)
                {
                    if (_physicalServersSession == null)
                    {
                        _physicalServersSession = new Dictionary<string, PhysicalServerSessionCollection>(System.StringComparer.InvariantCultureIgnoreCase);
                    }
                    // The comparer ignores case, so Dictionary.Add throws ArgumentException if two
                    // keys differ only in case.
                    _physicalServersSession.Add(item.Key, new PhysicalServerSessionCollection((VariantTable)item.Value));
                }
            }
        }

 
        public string CollectiveID { get; }

        public string Name { get; }
   
        public IReadOnlyDictionary<string, PhysicalServerSessionCollection> PhysicalServersSessions =>
            _physicalServersSession;
    }
}
