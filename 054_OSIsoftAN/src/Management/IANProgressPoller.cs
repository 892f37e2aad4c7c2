/*
 * A progress source that raises events with batches of ANProgressReport and batches of response
 * Guids.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.AN.Management
{
    internal interface IANProgressPoller
    {
        event EventHandler<IEnumerable<ANProgressReport>> UpdatesReceived;

        event EventHandler<IEnumerable<Guid>> ResponsesReceived;
    }
}
