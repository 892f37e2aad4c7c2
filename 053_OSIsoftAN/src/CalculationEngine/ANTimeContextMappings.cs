using OSIsoft.AF.Data;

namespace OSIsoft.AN.CalculationEngine
{
    internal static class ANTimeContextMappings
    {
        /// <summary>
        /// Null means no update option is chosen.
        /// </summary>
        private static readonly AFUpdateOption? DefaultUpdateOption = null;

        /// <summary>
        /// Returns Replace for future, ambiguous, variable past offset or dynamic output time
        /// contexts, and null otherwise.
        /// </summary>
        public static AFUpdateOption? GetUpdateOption(ANTimeContext outputTimeContext)
        {
            if (ANTimeContextParser.IsFutureAmbiguousOrVariablePastOffset(outputTimeContext) ||
                ANTimeContextParser.IsDynamicTime(outputTimeContext))
            {
                return AFUpdateOption.Replace;
            }
            return DefaultUpdateOption;
        }
    }
}
