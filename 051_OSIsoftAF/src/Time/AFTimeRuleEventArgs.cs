namespace OSIsoft.AF.Time
{
    using System;
    using OSIsoft.AF;
    using OSIsoft.AF.UnitsOfMeasure;

    /// <summary>
    /// Event data for an <see cref="AFTimeRuleEvent"/> object.
    /// </summary>
    [Serializable]
    public sealed class AFTimeRuleEventArgs : EventArgs
    {
        private AFTimeRuleEvents timeRuleEvents;

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeRuleEventArgs"/> class.
        /// </summary>
        /// <param name="timeRuleEvents">The trigger events.</param>
        public AFTimeRuleEventArgs(AFTimeRuleEvents timeRuleEvents)
        {
            // The collection is kept by reference, not copied. A null argument is stored as it is
            // and returned by TimeRuleEvents.
            this.timeRuleEvents = timeRuleEvents;
        }

        /// <summary>
        /// Gets time rule events.
        /// </summary>
        public AFTimeRuleEvents TimeRuleEvents
        {
            get { return this.timeRuleEvents; }
        }
    }
}
