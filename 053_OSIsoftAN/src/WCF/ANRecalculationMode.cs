namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// The different modes for queueing recalculations
    /// </summary>
    internal enum ANRecalculationMode
    {
        /// <summary>
        /// Signifies that the user wants the recalculation to skip archive data for the calculated tag
        /// </summary>
        NoArchiveData = 0,

        /// <summary>
        /// Signifies that the user wants the recalculation to delete archive data for the calculated tag first
        /// </summary>
        DeleteArchiveData = 1,

        /// <summary>
        /// Signifies that the user wants the recalculation to replace archive data for the calculated tag
        /// </summary>
        ReplaceArchiveData = 2,

        /// <summary>
        /// Signifies that the user wants the recalculation to fill gaps for the calculated tag
        /// </summary>
        FillGapsForSingleOutput = 3,

        /// <summary>
        /// Signifies that the user wants the recalculation to fill gaps for the output tag
        /// </summary>
        FillGapsForSingleScalarOutput = 4,
        /// <summary>
        /// Signifies that the service picks the mode (the client could not learn its version)
        /// </summary>
        Auto = 5,
    }
}
