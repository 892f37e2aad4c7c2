using System;
using System.Collections.Generic;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net.BackupReport
{
    /// <summary>
    /// Object that contains the information about the Backup state on the PI Server
    /// </summary>
    public class State
    {
        /// <summary>
        /// Indicates whether a backup is in progress
        /// </summary>
        public bool IsInProgress { get; private set; }

        /// <summary>
        /// Contains the last recorded backup event on the server.
        /// </summary>
        public BackupEvent LastBackupEvent { get; private set; }

        /// <summary>
        /// Indicates that the last recorded event is in progress. For example last event = Prepare, and IsLastBackupEventChangeInProgress = true => Preparing should be written in the GUI.
        /// </summary>
        public bool IsLastBackupEventChangeInProgress { get; private set; }

        /// <summary>
        /// Indicates whether the version of PI Server currently connected supports VSS
        /// </summary>
        public bool IsVssSupported { get; private set; }

        /// <summary>
        /// Contains the progress of the current file being backed up, and the overall backup process
        /// </summary>
        public Progress BackupProgress { get; private set; }

        /// <summary>
        /// Parses the state property table returned by the Backup SVC, and saves the backup state properties on the server.
        /// </summary>
        /// <param name="state">The Backup.State object to be populated.</param>
        /// <param name="variantTable">The state property table returned by the Backup SVC.</param>
        private static void ParseVariantTable(State state, IVariantTable variantTable)
        {
            // Only the "Backup State" key is read; any other top-level key falls through the
            // switch and is ignored without a warning.
            foreach (KeyValuePair<string, object> pair in variantTable)
            {
                switch (pair.Key)
                {
                    case "Backup State":
                        bool isBackupProgressSet = false;
                        // When "Backup State" is missing or is not a VariantTable, every property
                        // keeps its previous value, so a Refresh can leave stale data in place.
                        if (pair.Value is VariantTable backupTable)
                        {
                            string currentFile = null;
                            float fileProgress = 0;
                            float overallProgress = 0;

                            foreach (KeyValuePair<string, object> backupEntry in backupTable)
                            {
                                switch (backupEntry.Key)
                                {
                                    case "Backup in Progress":
                                        // Any value other than the exact "FALSE" counts as true,
                                        // including "false", an empty string or a non-string
                                        // value. A null value throws NullReferenceException.
                                        state.IsInProgress = !(backupEntry.Value.Equals("FALSE"));
                                        break;

                                    case "Last Backup Event":
                                        string candidate = backupEntry.Value.ToString();
                                        // In some cases (PiPatch, PiUpdate, backup state change) LastBackupEvent is followed by "in progress" as a string
                                        state.IsLastBackupEventChangeInProgress = candidate.Contains(" ");
                                        // Only the first word is parsed, so multi-word event names
                                        // must never be added to BackupEvent.
                                        candidate = candidate.Split(' ')[0];
                                        // Parsing ignores case, and a number such as "3" also
                                        // parses to the matching value. Unrecognised words map to
                                        // Unknown rather than throwing.
                                        if (Enum.TryParse(candidate, true, out BackupEvent lastBackupEvent))
                                        {
                                            state.LastBackupEvent = lastBackupEvent;
                                        }
                                        else
                                        {
                                            state.LastBackupEvent = BackupEvent.Unknown;
                                        }

                                        break;

                                    case "VSS Supported":
                                        state.IsVssSupported = !(backupEntry.Value.Equals("FALSE"));
                                        break;

                                    case "Current File":
                                        isBackupProgressSet = true;
                                        currentFile = backupEntry.Value.ToString();
                                        break;

                                    case "Current File Percent Complete":
                                        isBackupProgressSet = true;
                                        // Convert.ToSingle uses the current culture for strings,
                                        // so "12,5" and "12.5" can parse differently on different
                                        // machines. Bad text throws FormatException.
                                        fileProgress = Convert.ToSingle(backupEntry.Value);
                                        break;

                                    case "Overall Percent Complete":
                                        isBackupProgressSet = true;
                                        overallProgress = Convert.ToSingle(backupEntry.Value);
                                        break;

                                    default:
                                        // Unknown keys are logged and skipped, so new server
                                        // properties do not break parsing.
                                        ExecutionTrace.TraceWarning(
                                            "BackupReport.State.ParseVariantTable",
                                            "Unknown state property returned: " + backupEntry.Key);
                                        break;
                                }
                            }

                            // Progress is null when none of the three file keys were sent. When
                            // any one arrives, the missing ones default to null, 0 and 0.
                            state.BackupProgress = isBackupProgressSet ?
                                new Progress(
                                    currentFile,
                                    fileProgress,
                                    overallProgress) : null;
                        }

                        break;
                }
            }
        }
        private ClientChannel _channel;

        private State()
        {
        }

        /// <summary>
        /// Freshly collects the state of Backup.
        /// </summary>
        /// <param name="channel">The channel to the server.</param>
        /// <returns>State class object</returns>
        internal static State Get(ClientChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            // The constructor is private so every State is built here with a channel; Refresh
            // relies on _channel being set.
            var state = new State
            {
                _channel = channel,
            };

            // The first query runs right away, so Get throws on a server error instead of handing
            // back an empty State.
            state.Refresh();
            return state;
        }

        /// <summary>
        /// Refreshes the object with latest information about the backup state on the server.
        /// </summary>
        public void Refresh()
        {
            // This runs before any request is built, so an unsupported server fails before the
            // operation handle is opened.
            Backup.MinimumServerVersionCheck(_channel);

            IVariantTable stateVT;
            using (VariantTable cfgVT = new VariantTable())
            using (OperationHandle operationHandle = new OperationHandle(_channel, PIObjectType.User, true))
            {
                // "query" asks only for the current state; this call starts no backup.
                cfgVT.Add("mode", "query");

                ServiceOperationFactory.Operations.BackupCommand(operationHandle, cfgVT, out stateVT);

                // On error the returned table is disposed before throwing, because it would
                // otherwise never reach ParseVariantTable.
                if (operationHandle.Error != null)
                {
                    stateVT.Dispose();
                    throw operationHandle.Error;
                }
            }

            // Parsing happens after the handle and request table are disposed, and stateVT itself
            // is disposed once parsing ends.
            try
            {
                ParseVariantTable(this, stateVT);
            }
            finally
            {
                stateVT.Dispose();
            }
        }
    }
}
