/*
 * Holds the preview start and end time strings in static fields for the whole process, so every
 * preview shares one range. They start as "t" and "*". The setters ignore null or empty input, so
 * a non-empty value is always kept.
 */
using NLog;

namespace OSIsoft.AN.UI
{
    internal static class ANPreviewTimeRange
    {
        private static string _persistedInitialStartTime = "t";
        private static string _persistedInitialEndTime = "*";
        private static string _persistedStartTime = _persistedInitialStartTime;
        private static string _persistedEndTime = _persistedInitialEndTime;

        public static string PersistedStartTime
        {
            get { return _persistedStartTime; }
            set { if (value != null && value.Length > 0) _persistedStartTime = value; }
        }

        public static string PersistedEndTime
        {
            get { return _persistedEndTime; }
            set { if (value != null && value.Length > 0) _persistedEndTime = value; }
        }
    }
}
