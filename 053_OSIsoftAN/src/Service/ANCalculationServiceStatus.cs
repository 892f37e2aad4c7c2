namespace OSIsoft.AN.Service
{
    /// <summary>
    /// The status of the analysis service 
    /// </summary>
    internal enum ANCalculationServiceStatus
    {
        /// <summary>
        /// Service is not in a known state.
        /// </summary>
        Unknown,

        /// <summary>
        /// Service is uninitialized.
        /// </summary>
        Uninitialized,

        /// <summary>
        /// Service is initialized.
        /// </summary>
        Initialized,

        /// <summary>
        /// Loaded all the analyses which will run on this instance of the app domain.
        /// </summary>
        LoadedAnalyses,

        /// <summary>
        /// Resolved all the inputs and outputs for the loaded analyses.
        /// </summary>
        ResolvedAnalyses,

        /// <summary>
        /// Grouped together all of the analyses.
        /// </summary>
        GroupedAnalyses,

        /// <summary>
        /// Loaded finished loading analyses and is now actively running analyses.
        /// </summary>
        Calculating
    }
}
