using System;
using System.Collections.Generic;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Contains the threadinfo structures of the respective PI Server subsystems.
    /// To retrieve each subsystem's Thread structure, use <see cref="OSIsoft.PI.Net.PIThreadInfo.Get(ClientChannel, Subsystem)"/>,
    /// </summary>
    public class PIThreadInfo
    {
        /// <summary>
        /// The subsystem that this thread belongs to.
        /// </summary>
        public Subsystem PISubsystem { get; }

        /// <summary>
        /// Int which identifies the thread. Returned regardless of whether the thread is busy or idle.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// string indicating what type of thread this is. For example "STANDARD", or "BACKUP".
        /// </summary>
        public string ThreadType { get; private set; }

        /// <summary>
        /// Subsystem information associated with the call. If the thread is idle, this property describes the kind of work that the thread performed last. If the thread is busy, this property describes the work it is doing now.
        /// </summary>
        public Dictionary<PIThreadDetail, object> Details { get; private set; }

        /// <summary>
        /// Indicates any non-standard properties for this PIThread are available in the UnknownEntries field.
        /// </summary>
        public bool HasUnknowns
        {
            // False both before parsing, when the dictionary is null, and when no unknown keys
            // were seen.
            get { return UnknownEntries != null && UnknownEntries.Count > 0; }
        }

        /// <summary>
        /// A dictionary that contains details that are not understood by the current SDK or PIInterop version.
        /// 
        /// If the HasUnknowns property is set to true, this dictionary will contain details about the properties that are not recognized in the current release of the SDK.
        /// </summary>
        public Dictionary<string, object> UnknownEntries { get; private set; }

        /// <summary>
        /// Get the PIThread Detail
        /// </summary>
        /// <param name="clientChannel">Client Channel to use</param>
        /// <param name="subsystem">
        /// Subsystem to get the information on.
        /// 
        /// Cannot be be Subsystem.Network
        /// </param>
        /// <returns>PIThreadInfo structures describing the actions of each PI Server thread for the specified <see cref="Subsystem"/>. </returns>
        /// <exception cref="System.ArgumentException">
        /// If <paramref name="subsystem"/> is <see cref="Subsystem.Network"/>
        /// </exception>
        /// <exception cref="PIException">
        /// Failure to execute the operation; see inner exception for details.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// if <paramref name="clientChannel"/> is null.
        /// </exception>
        public static IEnumerable<PIThreadInfo> Get(ClientChannel clientChannel, Subsystem subsystem)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            // Performs the RPC call to get the appropriate detail for the thread.
            return GetInternal(clientChannel, subsystem, ThreadControlAction.Info);
        }

        /// <summary>
        /// Returns historical performance information on the RPC threads of each subsystem in a collective. 
        /// </summary>
        /// <param name="clientChannel">Client Channel to use</param>
        /// <returns>
        /// List of Historical Thread Information for subsystem specified. 
        /// 
        /// This information is only available on a Primary or Replica PI Data Archive.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="subsystem"/> is <see cref="Subsystem.Network"/>, does not have the required performance information.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// if <paramref name="clientChannel"/> is null.
        /// </exception>
        /// <exception cref="PIException">
        /// Failure to execute the Operation; see inner exception for details.
        /// </exception>
        /// <exception cref="PIVersionNotSupportedException">
        /// <see cref="OSIsoft.PI.Net.VersionExtensions.SupportThreadHistory"/>
        /// </exception>
        public static IEnumerable<PIThreadInfo> GetHistory(ClientChannel clientChannel, Subsystem subsystem)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }
            Version minimumRequiredVersion;
            // The version check runs eagerly, but the thread query itself waits for enumeration.
            if (!clientChannel.ServerVersion.SupportThreadHistory(out minimumRequiredVersion))
            {
                throw new PIVersionNotSupportedException(
                    String.Format(OSIsoft.PI.Resources.Localizable.ThreadHistoryUnsupported, minimumRequiredVersion),
                    minimumRequiredVersion);
            }

            // Performs the RPC call to get the appropriate detail for the thread.
            return GetInternal(clientChannel, subsystem, ThreadControlAction.History);
        }

        /// <summary>
        /// Process a list of threads in a <see cref="PIThreadInfo"/>
        /// </summary>
        /// <param name="clientChannel">
        /// Client connection to use.
        /// </param>
        /// <param name="subsystem">
        /// Subsystem to target.
        /// </param>
        /// <param name="action">
        /// Thread Control Action to use.
        /// </param>
        /// <returns>
        /// List of PIThreadInfo structs describing the actions of each thread on the target <see cref="Subsystem"/>
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// If <paramref name="subsystem"/> is <see cref="Subsystem.Network"/>.
        /// </exception>
        /// <exception cref="PIException">
        /// Failure to execute the operation; see inner exception for details.
        /// </exception>
        static IEnumerable<PIThreadInfo> GetInternal(ClientChannel clientChannel, Subsystem subsystem, ThreadControlAction action)
        {
            // Because of the iterator, this argument check only throws once the sequence is
            // enumerated.
            if (subsystem == OSIsoft.PI.Net.Subsystem.Network)
            {
                throw new System.ArgumentException(OSIsoft.PI.Resources.Localizable.PIThreadInfo_Get_Thread_Info_for_PI_Network_Manager_not_supported, "subsystem");
            }

            using (var handle = new OperationHandle(clientChannel, PIObjectType.User))
            {
                IVariantTable result;
                ServiceOperations.ServiceOperationFactory.Operations.GetSubsystemThreadInfo(handle, subsystem, action, out result);

                // The handle is disposed when the using block exits, while the returned iterator
                // goes on reading the result after that.
                if (handle.Error != null)
                {
                    throw handle.Error;
                }

                Version minimumRequiredVersion;
                // Servers that support future data send header rows that give each thread its
                // type; older ones send a flat list.
                if (clientChannel.ServerVersion.SupportFutureData(out minimumRequiredVersion))
                {
                    return Parse(subsystem, result);
                }
                else
                {
                    return ParsePre395(subsystem, result);
                }
            }
        }

        void ParseDetails(IVariantTable results)
        {
            // Rebuilt for each thread so that entries from different threads never mix.
            Details = new Dictionary<PIThreadDetail, object>();
            UnknownEntries = new Dictionary<string, object>();

            // Iterate through the  table received back from the server
            // and update our information.
            foreach (var entry in results)
            {
                switch (entry.Key)
                {
                    case "ID":
                    case "TID":
                        // Convert.ToInt32 throws on text that is not numeric.
                        ID = Convert.ToInt32(entry.Value); // Might be "NULL THREAD", in which case it will be -1
                        break;

                    // this may be different between 395+ blocks
                    case "PoolName":
                    case "Name":
                        // Can overwrite the thread type taken from a header; a non-string value
                        // makes it null.
                        ThreadType = entry.Value as string;
                        break;

                    #region Thread Details
                    case "Priority":
                        // Add throws on a repeated key, so a table with the same detail twice
                        // fails parsing.
                        Details.Add(PIThreadDetail.Priority, entry.Value);
                        break;
                    case "TimeInQueue":
                        Details.Add(PIThreadDetail.TimeInQueue, entry.Value);
                        break;
                    case "State":
                        Details.Add(PIThreadDetail.State, entry.Value);
                        break;
                    case "StartTime":
                        Details.Add(PIThreadDetail.StartTime, entry.Value);
                        break;
                    case "RPCName":
                    case "TaskName":
                        Details.Add(PIThreadDetail.TaskName, entry.Value);
                        break;
                    case "RPC Extras":
                        Details.Add(PIThreadDetail.RPCExtras, entry.Value);
                        break;
                    case "PointID":
                        Details.Add(PIThreadDetail.PointID, entry.Value);
                        break;
                    case "LastTime":
                        Details.Add(PIThreadDetail.LastTime, entry.Value);
                        break;
                    case "Duration":
                        Details.Add(PIThreadDetail.Duration, entry.Value);
                        break;
                    case "CurTime":
                        Details.Add(PIThreadDetail.CurrentTime, entry.Value);
                        break;
                    case "ConnectionID":
                    // Both spellings map to the same detail, so a table holding both would throw
                    // on the second Add.
                    case "ConnectId": // likely bug in PI Server R3.4 - known to be fixed in 2018 SP2
                        Details.Add(PIThreadDetail.ConnectionID, entry.Value);
                        break;
                    case "Calls":
                        Details.Add(PIThreadDetail.Calls, entry.Value);
                        break;
                    // PI 395+
                    case "Handle": // OpenChannel (experimental thread)
                        Details.Add(PIThreadDetail.Handle, entry.Value);
                        break;
                    case "HandleHighBits": // OpenChannel (experimental thread)
                        Details.Add(PIThreadDetail.HandleHighBits, entry.Value);
                        break;
                    case "Archiving": // Archiver
                        Details.Add(PIThreadDetail.Archiving, entry.Value);
                        break;
                    case "ThrottleLevel": // Archiver
                        Details.Add(PIThreadDetail.ThrottleLevel, entry.Value);
                        break;
                    case "Reading": // Archiver
                        Details.Add(PIThreadDetail.Reading, entry.Value);
                        break;
                    #endregion
                    default:
                        // Added to the UnknownEntries dictionary.
                        UnknownEntries.Add(entry.Key, entry.Value);
                        break;
                }
            }
        }

        private PIThreadInfo(Subsystem subsystem, IVariantTable results)
        {
            PISubsystem = subsystem;
            ParseDetails(results);
        }

        private PIThreadInfo(Subsystem subsystem, string threadType, IVariantTable results)
        {
            if (string.IsNullOrWhiteSpace(threadType))
            {
                throw new ArgumentException("PI Server returned an invalid name for thread type");
            }

            PISubsystem = subsystem;
            ThreadType = threadType;
            ParseDetails(results);
        }

        private static IEnumerable<PIThreadInfo> ParsePre395(Subsystem subsystem, IVariantTable result)
        {
            foreach (var entry in result)
            {
                // A value that is not a table passes null to ParseDetails, which throws when it
                // iterates.
                yield return new PIThreadInfo(subsystem, entry.Value as IVariantTable);
            }
            // Runs only if the sequence is enumerated to the end; stopping early skips disposal.
            result.Dispose();
        }


        private static IEnumerable<PIThreadInfo> Parse(Subsystem subsystem, IVariantTable result)
        {
            // Rows that appear before any header get an empty type, which the constructor rejects.
            string threadType = String.Empty;
            foreach (var entry in result)
            {
                if (entry.Key.StartsWith("Header"))
                {
                    // 7 is the length of "Header" plus one separator character; the type runs from
                    // there to the next "|".
                    int indexOfDelim = entry.Key.IndexOf("|", 7, StringComparison.Ordinal);
                    if (indexOfDelim == -1)
                    {
                        // With no "|", the last character of the key is dropped; for
                        // "Header:STANDARD!" the type is "STANDARD".
                        indexOfDelim = entry.Key.Length - 1;
                    }
                    threadType = entry.Key.Substring(7, indexOfDelim - 7);
                }
                else
                {
                    yield return new PIThreadInfo(subsystem, threadType, entry.Value as IVariantTable);
                }
            }
            // Runs only when enumeration completes, as in ParsePre395.
            result.Dispose();
        }
    }
}
