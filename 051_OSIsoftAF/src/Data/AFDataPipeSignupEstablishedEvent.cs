using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Creates an event when a signup request has been completed.
    /// </summary>
    public class AFDataPipeSignupEstablishedEvent : AFDataPipeEvent
    {
        /// <summary>
        /// Overloaded constructor to set event action and value.
        /// </summary>
        /// <param name="action">An AFDataPipeAction that specifies the type of event. </param>
        /// <param name="value">An AFValue to represent the event value. </param>
        public AFDataPipeSignupEstablishedEvent(AFDataPipeAction action, AFValue value)
            : base(action, value)
        {
            
        }

        /// <summary>
        /// Create a clone of this instance.
        /// </summary>
        /// <param name="action">An AFDataPipeAction that specifies the type of event. </param>
        /// <param name="value">An AFValue to represent the event value. </param>
        /// <returns>Returns a new instance of the AFDataPipeEvent class.</returns>
        protected override AFDataPipeEvent CreateClone(AFDataPipeAction action, AFValue value)
        {
            // Building this type rather than the base keeps the copy a signup-established event,
            // so code that checks the event's type still sees a completed signup after the action
            // or value is replaced.
            return new AFDataPipeSignupEstablishedEvent(action, value);
        }
    }
}
