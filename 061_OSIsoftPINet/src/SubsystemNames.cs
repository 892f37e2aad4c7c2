/*
 * Maps each listed Subsystem value to a name string taken from resources. The table is built once
 * in the static constructor and is only read afterwards, through GetName.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
	internal class SubsystemNames
	{
		/// <summary>
		/// The runtime runs this before the first use of the class, so the table is full before any
		/// lookup.
		/// </summary>
		static SubsystemNames()
		{
			_names = new Dictionary<Subsystem, String>();

			// Dictionary.Add throws on a duplicate key, so each Subsystem value may be added only
			// once.
			_names.Add(Subsystem.Base, OSIsoft.PI.Resources.PISubsystem.PIbasess);
			_names.Add(Subsystem.Archive, OSIsoft.PI.Resources.PISubsystem.PIarchss);
			_names.Add(Subsystem.Snapshot, OSIsoft.PI.Resources.PISubsystem.PIsnapss);
			_names.Add(Subsystem.Network, OSIsoft.PI.Resources.PISubsystem.PInetmgr);
			_names.Add(Subsystem.Update, OSIsoft.PI.Resources.PISubsystem.PIupdmgr);
			_names.Add(Subsystem.Message, OSIsoft.PI.Resources.PISubsystem.PImsgss);
			_names.Add(Subsystem.Backup, OSIsoft.PI.Resources.PISubsystem.PIbackup);
			_names.Add(Subsystem.SQL, OSIsoft.PI.Resources.PISubsystem.PIsqlss);
			_names.Add(Subsystem.Batch, OSIsoft.PI.Resources.PISubsystem.PIbatch);
			_names.Add(Subsystem.Recalculator, OSIsoft.PI.Resources.PISubsystem.PIrecalc);
			_names.Add(Subsystem.Totalizer, OSIsoft.PI.Resources.PISubsystem.PItotal);
			_names.Add(Subsystem.Buffer, OSIsoft.PI.Resources.PISubsystem.PIbufss);
			_names.Add(Subsystem.License, OSIsoft.PI.Resources.PISubsystem.PIlicmgr);
			_names.Add(Subsystem.AFLink, OSIsoft.PI.Resources.PISubsystem.PIaflink);
		}

		public static String GetName(Subsystem subsystem)
		{
			// A Subsystem value not added above makes the indexer throw KeyNotFoundException
			// rather than return null.
			return _names[subsystem];
		}

		private static Dictionary<Subsystem, String> _names;
	}
}
