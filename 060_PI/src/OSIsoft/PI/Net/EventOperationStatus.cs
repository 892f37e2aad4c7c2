using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents the status of the current operation in a server including warnings.
    /// </summary>
    /// <seealso cref="OSIsoft.PI.Net.PIStatus" />
    public class EventOperationStatus : PIStatus
    {
        /// <summary>
        /// Gets the warnings.
        /// </summary>
        /// <value>
        /// The warnings.
        /// </value>
        public IReadOnlyList<PIStatus> Warnings { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventOperationStatus"/> class.
        /// </summary>
        /// <param name="handle">The operation handle.</param>
        /// <param name="warnings">The warnings.</param>
        internal EventOperationStatus(OperationHandle handle, IReadOnlyList<PIStatus> warnings)
            : this(handle.Status, warnings)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventOperationStatus"/> class.
        /// </summary>
        /// <param name="rpcStatus">Status from response.</param>
        /// <param name="warnings">The warnings.</param>
        internal EventOperationStatus(PIStatus rpcStatus, IReadOnlyList<PIStatus> warnings)
            : base(rpcStatus.Code)
        {
            // If the status is error, don't store the warnings
            if (Type == PIStatusType.Error)
            {
                // An error status keeps no warnings, so callers see null here rather than an empty
                // list.
                Warnings = null;
            }
            else
            {
                // All is true for an empty list, so an empty warnings list also takes this branch
                // and resets the status to Normal. A null list throws here.
                if (warnings.All(warning => warning.Code == PIStatus.Normal))
                {
                    // reset the status so no list is assigned.
                    Code = PIStatus.Normal;
                    Warnings = null;
                }
                else
                {
                    // The caller's list is kept as given, and later changes to it show through
                    // Warnings.
                    Warnings = warnings;
                }
            }
        }
    }
}
