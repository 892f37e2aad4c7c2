/*
 * Tells whether a history copy records an entry being added or cleared.
 */
namespace OSIsoft.PISymbols.LogManager
{
    public enum LogHistoryState
    {
        Added = 0,
        Cleared = 1
    }
}
