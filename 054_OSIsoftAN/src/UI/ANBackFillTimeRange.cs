namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Define backfilling properties
    /// </summary>
    internal static class ANBackFillTimeRange
    {
        /// <summary>
        /// The start and end backfilling times for the UI.  Bindable properties can not
        /// be static, and all UI controls sharing the same are given their own view model instance.
        /// </summary>
        private static string _persistedInitialStartTime = "*-1d";
        private static string _persistedInitialEndTime = "*";
        private static string _persistedStartTime = _persistedInitialStartTime;
        private static string _persistedEndTime = _persistedInitialEndTime;

        /// <summary>
        /// Gets or sets the start of the persisted backfill time range.
        /// </summary>
        public static string PersistedStartTime
        {
            get { return _persistedStartTime; }
            set
            {
                // Null or empty input is ignored, so the stored value is never blank and an empty
                // field cannot wipe it.
                if (value != null && value.Length != 0)
                {
                    _persistedStartTime = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the end of the persisted backfill time range.
        /// </summary>
        public static string PersistedEndTime
        {
            get { return _persistedEndTime; }
            set
            {
                if (value != null && value.Length != 0)
                {
                    _persistedEndTime = value;
                }
            }
        }

        /// <summary>
        /// The default start time that is held if a user cancels or ESCs out of the multi-backfill dialog. 
        /// In the old melee, the default initial value used to just be blank so this continues as is.
        /// </summary>
        public static string MultiBackFill_Prior2015_InitialTime
        {
            // Unlike the persisted values, this default is always blank.
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the initial start time.
        /// </summary>
        public static string InitialStartTime
        {
            get { return _persistedInitialStartTime; }
        }

        /// <summary>
        /// Gets the initial end time.
        /// </summary>
        public static string InitialEndTime
        {
            get { return _persistedInitialEndTime; }
        }
    }
}
