/*
 * Minimal database identity: name, Guid, configuration-database flag and PI system.
 */
using System;

namespace OSIsoft.AN.UI
{
    internal interface IANDatabaseInfo
    {
        string Name { get; }

        Guid ID { get; }

        bool IsConfigDatabase { get; }

        IANPISystem PISystem { get; }
    }
}
