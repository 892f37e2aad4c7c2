namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// Owner of a UI thread that events raised on other threads are queued for: IsValidThread tells
    /// whether the caller may raise them directly, EventList holds the queued ones until fired.
    /// </summary>
    public interface IEventMarshal
    {
        bool IsValidThread();

        EventItemList EventList { get; }
    }
}
