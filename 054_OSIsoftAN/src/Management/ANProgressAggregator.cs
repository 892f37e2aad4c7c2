/*
 * Merges progress from local System.Progress instances and from pollers into one UpdateReceived
 * stream, one report per event, and passes poller response lists through as ResponsesReceived. Add
 * methods subscribe and record a source, Remove methods undo both, and Clear detaches every
 * recorded source. Each event is raised with the aggregator as sender.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.AN.Management
{
    internal class ANProgressAggregator : IANProgressAggregator
    {
        /// <summary>
        /// Lists allow duplicates; adding a source twice subscribes twice and doubles its events,
        /// and one Remove undoes one Add.
        /// </summary>
        private List<IANProgressPoller> _pollers = new List<IANProgressPoller>();
        private List<System.Progress<ANProgressReport>> _progresses = new List<System.Progress<ANProgressReport>>();

        public event EventHandler<ANProgressReport> UpdateReceived;
        public event EventHandler<IEnumerable<Guid>> ResponsesReceived;

        public void AddProgress(System.Progress<ANProgressReport> progress)
        {
            progress.ProgressChanged += LocalProgress_UpdateReceived;
            _progresses.Add(progress);
        }

        public void RemoveProgress(System.Progress<ANProgressReport> progress)
        {
            progress.ProgressChanged -= LocalProgress_UpdateReceived;
            _progresses.Remove(progress);
        }

        public void AddPoller(IANProgressPoller poller)
        {
            poller.UpdatesReceived += Poller_UpdatesReceived;
            poller.ResponsesReceived += OnResponsesReceived;
            _pollers.Add(poller);
        }

        public void RemovePoller(IANProgressPoller poller)
        {
            poller.UpdatesReceived -= Poller_UpdatesReceived;
            poller.ResponsesReceived -= OnResponsesReceived;
            _pollers.Remove(poller);
        }

        /// <summary>
        /// A System.Progress raises ProgressChanged on the context captured when it is built, so
        /// building it here ties reports to the caller's thread.
        /// </summary>
        public System.Progress<ANProgressReport> CreateProgress()
        {
            var progress = new System.Progress<ANProgressReport>();
            AddProgress(progress);
            return progress;
        }

        public void Clear()
        {
            // Copies the list first, since RemovePoller edits _pollers and the loop would
            // otherwise change what it enumerates.
            foreach (var poller in new List<IANProgressPoller>(_pollers))
            {
                RemovePoller(poller);
            }

            foreach (var progress in new List<System.Progress<ANProgressReport>>(_progresses))
            {
                RemoveProgress(progress);
            }
        }

        private void LocalProgress_UpdateReceived(object sender, ANProgressReport report)
        {
            OnUpdateReceived(report);
        }

        private void Poller_UpdatesReceived(object sender, IEnumerable<ANProgressReport> e)
        {
            // Splits a poller batch into single reports so listeners handle local and polled
            // updates the same way.
            foreach (ANProgressReport result in e)
            {
                OnUpdateReceived(result);
            }
        }

        private void OnResponsesReceived(object sender, IEnumerable<Guid> response)
        {
            ResponsesReceived?.Invoke(this, response);
        }

        private void OnUpdateReceived(ANProgressReport report)
        {
            UpdateReceived?.Invoke(this, report);
        }
    }
}
