using OSIsoft.AF.Support;

namespace OSIsoft.AF
{
    /// <summary>
    /// This is the base EventArgs class for all event args classes in the AF SDK. All fields and properties 
    /// pertaining the specific Event Args are defined in the derived classes.
    /// </summary>
    [System.Serializable]
    public abstract class AFEventArgs : System.EventArgs
    {
        /// <summary>
        /// Identifies the object the event refers to; Compare uses it to decide whether two pending
        /// events can be merged.
        /// </summary>
        public abstract System.Guid ID { get; }

        /// <summary>
        /// Decides whether this event supersedes, replaces or must be posted alongside another
        /// pending event.
        /// </summary>
        internal abstract AFEventItemCompareAction Compare(AFEventArgs other);
    }
}
