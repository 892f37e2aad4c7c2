namespace OSIsoft.AF.UI
{
    /// <summary>Fixed numbers the user interface rounds times with.</summary>
    internal static class Constants
    {
        /// <summary>Seconds in a minute (new event frames start on a whole minute).</summary>
        internal const double SECONDS_IN_MINUTE = 60.0;
    }
}
