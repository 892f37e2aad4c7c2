/*
 * Accepts registration and removal of progress pollers and Progress<ANProgressReport> instances,
 * can create new Progress instances, and raises UpdateReceived with single reports and
 * ResponsesReceived with sequences of Guids.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.AN.Management
{
    internal interface IANProgressAggregator
    {
        event EventHandler<ANProgressReport> UpdateReceived;

        event EventHandler<IEnumerable<Guid>> ResponsesReceived;

        Progress<ANProgressReport> CreateProgress();

        void AddPoller(IANProgressPoller poller);

        void RemovePoller(IANProgressPoller poller);

        void AddProgress(Progress<ANProgressReport> progress);

        void RemoveProgress(Progress<ANProgressReport> progress);
    }
}
