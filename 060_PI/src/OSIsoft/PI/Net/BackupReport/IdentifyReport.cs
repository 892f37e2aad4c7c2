/*
 * Asks the server, over a ClientChannel, to run its backup command in "identify" mode and turns
 * the returned variant table into three read-only lists: files, components and external
 * components. Get builds the option table and runs the command under an OperationHandle. If the
 * handle reports an error, Get throws it; otherwise it passes the result to the private
 * constructor, which dispatches on each top-level key. A list whose key is absent stays null, and
 * the equality helpers treat null lists explicitly.
 */
using OSIsoft.PI.Net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ExecutionTrace = OSIsoft.PI.Diagnostics.ExecutionTrace;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net.BackupReport
{
    public class IdentifyReport : IEquatable<IdentifyReport>
    {
        /// <summary>
        /// Private, so instances are only produced by Get from a server reply.
        /// </summary>
        private IdentifyReport(IVariantTable identifyReport)
        {
            // Unknown keys do not fail parsing; they only produce a trace warning. A repeated key
            // replaces the list parsed earlier.
            foreach (KeyValuePair<string, object> attribute in identifyReport)
            {
                switch (attribute.Key)
                {
                    // Each cast throws InvalidCastException if the value under a known key is not
                    // a VariantTable.
                    case "FileList":
                        Files = IdentifyFile.Parse((VariantTable)attribute.Value);
                        break;
                    case "ComponentList":
                        Components = IdentifyComponent.Parse((VariantTable)attribute.Value);
                        break;
                    case "ExternalComponentList":
                        ExternalComponents = IdentifyComponent.Parse((VariantTable)attribute.Value);
                        break;
                    default:
                        ExecutionTrace.TraceWarning("IdentifyReport Constructor", "Unknown IdentifyReport attribute found: " + attribute.Key);
                        break;
                }
            }
        }

        #region Properties

        public IReadOnlyList<IdentifyFile> Files { get; }

        public IReadOnlyList<IdentifyComponent> Components { get; }

        public IReadOnlyList<IdentifyComponent> ExternalComponents { get; }

        #endregion

        public bool Equals(IdentifyReport other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return ListsEqual(this.Files, other.Files) &&
                ListsEqual(this.Components, other.Components) &&
                    ListsEqual(this.ExternalComponents, other.ExternalComponents);
        }

        /// <summary>
        /// Two null lists are equal and one null list is unequal. Otherwise the elements are
        /// compared pairwise in order with their own Equals, so the same items in a different order
        /// do not match.
        /// </summary>
        private static bool ListsEqual<T>(IReadOnlyList<T> first, IReadOnlyList<T> second)
        {
            if (first == null || second == null)
            {
                return first == null && second == null;
            }

            return first.SequenceEqual(second);
        }

        public static IdentifyReport Get(ClientChannel clientChannel)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }

            // The handle and option table are both disposed when Get leaves, including when the
            // handle's error is thrown.
            using (OperationHandle handle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                using (VariantTable backupOptions = new VariantTable())
                {
                    backupOptions.Add("mode", "identify");
                    backupOptions.Add("-verbose", null);

                    // The invariant culture fixes the month abbreviation as English whatever the
                    // machine's locale; for example, 5 March 2001 is formatted as "05-Mar-2001".
                    backupOptions.Add("-cutoff", PIConstants.BeginningOfPiTime.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture));

                    backupOptions.Add("-numarch", -1);

                    IVariantTable backupReport;

                    ServiceOperationFactory.Operations.BackupCommand(handle, backupOptions, out backupReport);

                    // The reply table is disposed on both paths. On success, disposal comes only
                    // after the constructor has finished reading it.
                    if (handle.Error != null)
                    {
                        backupReport.Dispose();

                        throw handle.Error;
                    }
                    else
                    {
                        IdentifyReport identifyReport = new IdentifyReport(backupReport);

                        backupReport.Dispose();

                        return identifyReport;
                    }
                }
            }
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as IdentifyReport);
        }

        public override int GetHashCode()
        {
            // Only list counts are hashed, which stays consistent with Equals, since equal lists
            // have equal counts. XOR lets counts cancel: 3 files, 3 components and no external
            // components hash to 0.
            return (this.Files?.Count ?? 0) ^
                (this.Components?.Count ?? 0) ^
                    (this.ExternalComponents?.Count ?? 0);
        }
    }
}
