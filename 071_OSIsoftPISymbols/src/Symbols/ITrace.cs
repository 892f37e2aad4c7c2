using OSIsoft.PIDataServices.DataAccess;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// What the point builder (PointListData) needs from a trace: the value an event has along
    /// each scale, where a value lies on each scale (in pixels of the plot area) and back, and
    /// events made for points it adds itself.
    /// </summary>
    public interface ITrace
    {
        /// <summary>The event's value along the x scale (its time on a time scale).</summary>
        double XScaledValue(IEventData data);

        /// <summary>The event's value along the y scale.</summary>
        double YScaledValue(IEventData data);

        double XScalePosition(double value);

        double YScalePosition(double value);

        double GetDataValueFromXScalePosition(double position);

        double GetDataValueFromYScalePosition(double position);

        /// <summary>A good event of the given value.</summary>
        EventData GetNewEventData(double value);

        /// <summary>A copy of the event at another time.</summary>
        EventData GetEventDataCopyWithNewTime(EventData eventData, double time);
    }
}
