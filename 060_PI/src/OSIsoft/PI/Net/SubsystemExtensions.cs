/*
 * Maps Subsystem values to their subsystem name strings and back. The fixed _names table is the
 * single source of both directions. The static constructor builds the reverse _subsystems
 * dictionary from it before either method first runs.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    internal static class SubsystemExtensions
    {
        private static readonly Dictionary<Subsystem, string> _names = new Dictionary<Subsystem, string>
        {
            {Subsystem.Base, PISubsystem.PIbasess},
            {Subsystem.Archive, PISubsystem.PIarchss},
            {Subsystem.Snapshot, PISubsystem.PIsnapss},
            {Subsystem.Network, PISubsystem.PInetmgr},
            {Subsystem.Update, PISubsystem.PIupdmgr},
            {Subsystem.Message, PISubsystem.PImsgss},
            {Subsystem.Backup, PISubsystem.PIbackup},
            {Subsystem.SQL, PISubsystem.PIsqlss},
            {Subsystem.Batch, PISubsystem.PIbatch},
            {Subsystem.Recalculator, PISubsystem.PIrecalc},
            {Subsystem.Totalizer, PISubsystem.PItotal},
            {Subsystem.Buffer, PISubsystem.PIbufss},
            {Subsystem.License, PISubsystem.PIlicmgr},
            {Subsystem.AFLink, PISubsystem.PIaflink},
            {Subsystem.Alarm, PISubsystem.PIalarm}
        };

        private static readonly Dictionary<string, Subsystem> _subsystems = new Dictionary<string, Subsystem>();

        static SubsystemExtensions()
        {
            // Dictionary.Add throws if two entries share a name, so the values in _names must stay
            // distinct.
            foreach (var item in _names)
            {
                _subsystems.Add(item.Value, item.Key);
            }
        }

        [CanBeNull]
        public static string GetName(this Subsystem subsystem)
        {
            // The indexer throws KeyNotFoundException for any value missing from _names, such as
            // Subsystem.Unknown.
            return _names[subsystem];
        }

        [NotNull]
        public static Subsystem GetSubsystem([CanBeNull] this string name)
        {
            // Lookup uses the default case-sensitive string comparer. Any name not in the table
            // maps to Subsystem.Unknown.
            return _subsystems.TryGetValue(name, out var subsystem) ? subsystem : Subsystem.Unknown;
        }
    }
}
