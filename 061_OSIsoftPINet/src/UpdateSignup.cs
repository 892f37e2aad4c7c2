using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    /// <exclude/>
    /// <summary>
    /// Defined the interface an update signup implements
    /// </summary>
    internal class UpdateSignup : IUpdateSignup, IDisposable
    {
        /// <exclude/>
        /// <summary>
        /// Constructor with specific arguments
        /// </summary>
        /// <param name="context">DataUpdateContext that signup will live under</param>
        /// <param name="returnInitialEvents">Should the signup return the initial set of events</param>
        public UpdateSignup(DataUpdateContext context, bool returnInitialEvents)
        {
            _returnInitialEvents = returnInitialEvents;
            _initialEvents = null;
            // ProcessResults adds its ids to the set this property returns.
            _streamIDs = context.RegisteredStreamIDs;
        }

        private void dispose()
        {
            if (null != _initialEvents)
            {
                foreach (var re in _initialEvents)
                   re?.Dispose();
                // Clearing the field makes a repeated Dispose a no-op instead of disposing the
                // same events twice.
                _initialEvents = null;
            }
        }

        /// <exclude/>
        /// <summary>
        /// The method called when the signup's requested events are updated
        /// </summary>
        /// <param name="streamIDs">Array of unique ids matched up given the positions</param>
        /// <param name="positions">Array of stream positions in the data collection</param>
        /// <param name="errors">Array of PIE_ERROR_CODEs matched up given the positions</param>
        public virtual IReadOnlyList<PIStatus> ProcessResults(IntPtr streamIDs, IReadOnlyList<int> positions, IntPtr errors)
            => streamIDs.ToList<int>(positions, errors, _streamIDs.Add);

        /// <summary>
        /// The set of event objects that should be returned when a signup is applied
        /// If the signup was created without returning initial events, this method will return null
        /// </summary>
        public IReadOnlyCollection<ReadEvents> InitialEvents
        {
            get
            {
                // Reading this property hands the events over once. A second read returns null,
                // and Dispose no longer releases the handed-over events, so the caller must
                // dispose them.
                var evts = _initialEvents;
                _initialEvents = null;
                return evts;
            }
        }

        /// <exclude/>
        /// <summary>
        /// Check the unsignup state of the current signup node
        /// </summary>
        public virtual bool IsUnsignup { get { return false; } }

        protected virtual void Dispose(bool disposing)
        {
            // Events are released only on the explicit Dispose path.
            if (disposing)
                dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _returnInitialEvents;
        private List<ReadEvents> _initialEvents;
        private HashSet<int> _streamIDs;
    }
}
