namespace OSIsoft.PISDK.Controls
{
    using PITimeServer;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A class for holding archive event data.
    /// </summary>
    [ComVisible(false)]
    public class PIArchEventData    
    {
        /// <summary>
        /// Event Value
        /// </summary>
        public object eventValue;

        /// <summary>
        /// Event Time
        /// </summary>
        public PITime eventTime;

        /// <summary>
        /// Is this event substituted?
        /// </summary>
        public bool substituted; 

        /// <summary>
        /// Is this event questionable
        /// </summary>
        public bool questionable;

        /// <summary>
        /// Annotation for this event
        /// </summary>
        public object annotation;

        /// <summary>
        /// An default constructor.
        /// </summary>
        public PIArchEventData() 
        {            
        }

        /// <summary>
        /// A secondary constructor.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="ts"></param>
        /// <param name="substituted"></param>
        /// <param name="questionable"></param>
        /// <param name="annotation"></param>
        public PIArchEventData(object data, PITime ts, bool substituted, bool questionable, object annotation) 
        {
            // Arguments are stored as given, with no checks, so a null value, time or annotation
            // stays null. The assignment order here differs from the parameter order (value, time,
            // substituted, questionable, annotation), which has no effect.
            this.annotation = annotation; 
            eventTime = ts; 
            eventValue = data; 
            this.questionable = questionable; 
            this.substituted = substituted;            
        }
    }
}
