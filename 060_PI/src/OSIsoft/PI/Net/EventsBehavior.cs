using System.Linq.Expressions;
using OSIsoft.PI.Net.Interop;
using OSIsoft.PI.Net.Base;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents abstract behavioral aspect of archived events call
    /// </summary>
    public abstract class EventsBehavior
    {
        /// <summary>
        /// Gets or sets the number of events to return
        /// </summary>    
        public abstract int Count { get; set; }
        #region Internal Members
        /// <summary>
        /// The base behaviour supplies default start and end times; subclasses that carry real
        /// times may override these.
        /// </summary>
        internal virtual unsafe PItimestamp* GetStartTime(PItimestamp* result)
        {
            TimeHelper.SetDefaultTime(result, false, false);
            return result;
        }

        internal virtual unsafe PItimestamp* GetEndTime(PItimestamp* result)
        {
            TimeHelper.SetDefaultTime(result, false, false);
            return result;
        }

        /// <summary>
        /// Gets the mode of the archive call.
        /// </summary>
        public abstract int CallMode { get;}
        /// <summary>
        /// By default the read carries no timestamps; TimedEventsBehavior overrides this to pass
        /// its list.
        /// </summary>
        internal virtual ReadEvents GetReadEvents()
        {
            return new ReadEvents();
        }

        /// <summary>
        /// Only EventsByCountBehavior and a filter wrapping it report true.
        /// </summary>
        internal virtual bool HasArtificialEvent
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
