namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The events of one column of a trace set as <see cref="EventData"/>, with the trace set's
    /// attributes.
    /// </summary>
    public class EventDataSet : EventDataSetCopy<EventData>
    {
        public override EventData CreateEventData(double value, string stringValue, double time, EventAttributes eventAttributes)
        {
            return new EventData(value, stringValue, time, eventAttributes);
        }
    }
}
