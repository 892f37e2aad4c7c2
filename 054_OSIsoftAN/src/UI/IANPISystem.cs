/*
 * A PI system's name, ID and server version, with analysis-rule, time-rule and delivery-channel
 * plug-ins, each held in a read-only dictionary keyed by Guid.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.AN.UI
{
    internal interface IANPISystem
    {
        string Name { get; }

        Guid ID { get; }

        ANVersion ServerVersion { get; }

        IReadOnlyDictionary<Guid, ANPlugIn> AnalysisRulePlugIns { get; }

        IReadOnlyDictionary<Guid, ANPlugIn> TimeRulePlugIns { get; }

        IReadOnlyDictionary<Guid, ANPlugIn> DeliveryChannelPlugIns { get; }
    }
}
