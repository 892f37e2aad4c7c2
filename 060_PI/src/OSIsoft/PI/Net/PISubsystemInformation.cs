using System;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Information container for subsystems.
    /// </summary>
    /// <remarks>The underlying structure is represented either in Subsystem objects or VariantTable objects.</remarks>
    public class PISubsystemInformation
    {
        internal PISubsystemInformation(Subsystem subsystem, IVariantTable variantTable)
        {
            PISubsystem = subsystem;

            // Each key sets at most one property; keys that repeat overwrite earlier values.
            foreach (var item in variantTable)
            {
                switch (item.Key)
                {
                    #region Subsystem Attributes
                    // Known attributes that this type does not expose are skipped, so they avoid
                    // the unknown-attribute warning.
                    case "PISubsysName": continue; // not used
                    case "Name": continue;
                    case "RegAppName": continue;
                    case "RegAppType": continue;
                    case "RegAppID": continue;
                    case "ProtocolVersion": continue;
                    case "PIPath": continue;
                    case "ServerID": continue;
                    case "BytesSent": continue;
                    case "BytesRecv": continue;
                    case "MsgSent": continue;
                    case "MsgRecv": continue;
                    case "RecvErrors": continue;
                    case "SendErrors": continue;
                    case "APICount": continue;
                    case "SDKCount": continue;
                    case "NumConnections": continue;
                    case "IsTCPListenerOpen": continue;
                    case "IsStandalone": continue;
                    // Both spellings are accepted because servers report either one.
                    case "IsStandAlone": continue;
                    //
                    // PI Server Subsystem Information attribute names, some there is a current name and a deprecated name to retain compatibility
                    // with versions of PI Server prior to PI Server 2015.
                    //
                    case "PIVersion":
                    {
                        Version version;
                        // An unparsable version leaves PISubsystemVersion null instead of
                        // throwing.
                        if (!PIVersionParser.TryParsePIVersion(item.Value.ToString(), out version))
                        {
                            continue;
                        }
                            
                        PISubsystemVersion = version;
                        continue;
                    }
                    case "PIStartupTime":
                    // Both keys feed StartupTime, so whichever comes later in the table wins.
                    case "ConTime":
                    {
                        // Convert the parsed time to UTC
                        // The PI Server returns local time, but there is no way for the SDK to determine which time zone that 
                        // it it is in, so choose to convert to UTC.
                        var dateTimeValue = item.Value as DateTime?;
                        // A typed DateTime is kept with the kind it arrived with; only the parsed
                        // text path below is marked as UTC.
                        if (dateTimeValue != null)
                        {
                            var dateTime = dateTimeValue.Value;
                            // The start-of-time sentinel means there is no startup time, so
                            // StartupTime stays null.
                            if (dateTime == PIConstants.BeginningOfPiTime)
                            {
                                continue; // no start time, e.g. when the PI Server is stopped.
                            }

                            StartupTime = dateTime;
                        }
                        else
                        {
                            DateTime dateTime;
                            if (DateTime.TryParse(item.Value.ToString(), out dateTime))
                            {
                                if (dateTime == PIConstants.BeginningOfPiTime)
                                {
                                    continue; // no start time, e.g. when the PI Server is stopped.
                                }

                                // The parsed clock value is labelled UTC without being shifted by
                                // any offset.
                                StartupTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                            }
                            else
                            {
                                // Bad values are traced and skipped so that one field cannot fail
                                // the whole query.
                                ExecutionTrace.TraceWarning("PISubsystemInformation Parse", String.Format("Unable to parse PISubsystemInformation attribute {0}: {1}", item.Key, item.Value));
                            }
                        }
                        continue;
                    }
                    #endregion // PI Server Subsystem Attributes
                    #region Operating Sustem Attributes (N/A if this PI Server is > 2017)
                    case "OSSysName":
                        OperatingSystemName = item.Value.ToString(); continue;
                    case "OSVersion":
                    {
                        Version version;
                        if (!Version.TryParse(item.Value.ToString(), out version))
                        {
                            continue;
                        }
                            
                        OperatingSystemVersion = version;
                        continue;
                    }
                    case "OSBuild":
                        OperatingSystemBuild = item.Value.ToString(); continue;
                    #endregion

                    // Unknown keys are traced but not kept, unlike PIThreadInfo, which stores
                    // them.
                    default:
                        ExecutionTrace.TraceWarning("PISubsystemInformation Parse", "Unknown PISubsystemInformation attribute found: " + item.Key);
                        break;
                }
            }
        }

        /// <summary>
        /// The subsystem that this subsystem information pertains to.
        /// </summary>
        public Subsystem PISubsystem { get; private set; }

        /// <summary>
        /// The PI Server version of the PI server.
        /// </summary>
        public Version PISubsystemVersion { get; private set; }

        /// <summary>
        /// The startup time of this subsystem.
        /// </summary>
        public DateTime? StartupTime { get; private set; }

        /// <summary>
        /// The operating system version where the PI Server is running.
        /// </summary>
        /// <remarks>Deprecated as of PI Server 2018, removed from PI Server 2019 - values provided only for backwards compatibility with &lt; PI Server 2016</remarks>
        public Version OperatingSystemVersion { get; private set; }

        /// <summary>
        /// The name of the operating system where the PI Server is running.
        /// </summary>
        /// <remarks>Deprecated as of PI Server 2018, removed from PI Server 2019 - values provided only for backwards compatibility with &lt; PI Server 2016</remarks>
        public string OperatingSystemName { get; private set; }

        /// <summary>
        /// The build version of the operating system where the PI Server is running.
        /// </summary>
        /// <remarks>Deprecated as of PI Server 2018, removed from PI Server 2019 - values provided only for backwards compatibility with &lt; PI Server 2016</remarks>
        public string OperatingSystemBuild { get; private set; }

        /// <summary>
        /// Request the subsystem information from the PI Server.
        /// </summary>
        /// <param name="clientChannel">
        /// The connection to be used.
        /// </param>
        /// <param name="subsystem">
        /// Subsystem information to retrieve.
        /// </param>
        /// <returns>
        /// The current subsystem information for the specified subsystem.
        /// </returns>
        public static PISubsystemInformation Get(ClientChannel clientChannel, Subsystem subsystem)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            using (var handle = new OperationHandle(clientChannel, PIObjectType.User))
            {
                IVariantTable outTable;

                // The network subsystem answers through its statistics call rather than the
                // generic subsystem query.
                if (subsystem == OSIsoft.PI.Net.Subsystem.Network)
                {
                    ServiceOperations.ServiceOperationFactory.Operations.GetNetManagerStatistics(handle, out outTable);
                }
                else
                {
                    ServiceOperations.ServiceOperationFactory.Operations.SubsystemQuery(handle, subsystem, out outTable);
                }

                try
                {
                    // The error is checked inside the try so that the output table is still
                    // disposed on failure.
                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }

                    return new PISubsystemInformation(subsystem, outTable);
                }
                finally
                {
                    if (outTable != null)
                    {
                        // Null-checked because a failed call may leave no table.
                        outTable.Dispose();
                    }
                }
            }
        }
    }
}
