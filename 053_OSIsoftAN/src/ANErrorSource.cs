namespace OSIsoft.AN
{
    /// <summary>
    /// Identifies where the analysis error came from.
    /// </summary>
    public enum ANErrorSource
    {
        /// <summary>
        /// The origin of the error is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The error came from the Analysis Service.
        /// </summary>
        AnalysisService,

        /// <summary>
        /// The error came from an analysis rule.
        /// </summary>
        AnalysisRule,

        /// <summary>
        /// The error came from a time rule.
        /// </summary>
        TimeRule,

        /// <summary>
        /// An error raised by a console program; its raw message is kept.
        /// </summary>
        ConsoleApp,

        /// <summary>
        /// Raised in the client itself, e.g. the management UI's preview.
        /// </summary>
        Client
    }
}
