namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Validates that the pi data archive and analysis services contain all the necessary
    /// feature required to display the analyses UI
    /// </summary>
    internal interface IANConfigurationValidator
    {
        /// <summary>
        /// Determines if the Analysis Engine Service supports resubmitting analyses for recalculation
        /// </summary>
        /// <param name="database">The database to check the Analysis Engine Service version.</param>
        /// <returns>false if the analysis service doesn't support analysis resubmission. true otherwise.</returns>
        bool AnalysisServiceSupportsAutoRecaculation(IANDatabase database);

        /// <summary>
        /// Determines if the Analysis Engine Service supports OutputTime overrides
        /// </summary>
        /// <param name="database">The database to check the Analysis Engine Service version.</param>
        /// <returns>false if the analysis service doesn't support output time overrides. true otherwise.</returns>
        bool AnalysisServiceSupportsOutputTimeOverride(IANDatabase database);

        /// <summary>
        /// Determines if the Analysis Engine Service supports OutputTime overrides from variables
        /// </summary>
        /// <param name="database">The database to check the Analysis Engine Service version.</param>
        /// <returns>false if the analysis service doesn't support output time overrides from variables. true otherwise.</returns>
        bool AnalysisServiceSupportsOutputTimeOverrideFromVariable(IANDatabase database);

        /// <summary>
        /// Checks the database capable of the UI feature that requires automatic recalculation.  Currently this is
        /// running recalculations for an analysis by setting the recalculate status 
        /// </summary>
        /// <param name="database">The database to validate.</param>
        /// <returns>Returns a result that indicates whether the checks passed</returns>
        ANValidationResult SupportsAutoRecalculation(IANDatabase database);

        /// <summary>
        /// Checks the database capable of the UI features supplied by <see cref="IAnalysisUIResources"/>
        /// </summary>
        /// <param name="database">The database to validate has the correct set of plugins installed.</param>
        /// <param name="resources">Strings used in the validation.</param>
        /// <returns>Returns a result that indicates whether the checks passed</returns>
        ANValidationResult SupportsAnalyses(IANDatabaseInfo database, IAnalysisUIResources resources);

        /// <summary>
        /// Checks the database capable of the output time overrides UI feature
        /// </summary>
        /// <param name="database">The database to validate has the correct set of plugins installed.</param>
        /// <returns>Returns a result that indicates whether the checks passed</returns>
        ANValidationResult SupportsOutputTimeOverride(IANDatabase database);

        /// <summary>
        /// Checks whether the Analysis Engine Service supports the new search protocol
        /// </summary>
        /// <remarks>
        /// This acts as version validation for the new search feature.
        /// The concept of running this new search is that this should perform quickly for very large PI Systems.
        /// </remarks>
        /// <returns>True if the service supports the new search feature, false otherwise</returns>
        bool SupportsNewSearch(IANDatabase database);

        /// <summary>
        /// Checks whether the plug-in versions support getting the delivery channel
        /// status.
        /// </summary>
        /// <param name="piSystem">The PI System to check.</param>
        /// <returns>True if the PI System supports the retrieval of the delivery channel status.</returns>
        bool SupportsNotificationServiceStatusCalls(IANPISystem piSystem);

        /// <summary>
        /// Checks whether the user should perform a database permission check.
        /// </summary>
        /// <param name="piSystem">The PI System to check.</param>
        /// <returns>True if the user should perform a database permission check, false otherwise.</returns>
        bool MustCheckDatabasePermissions(IANPISystem piSystem);
    }
}
