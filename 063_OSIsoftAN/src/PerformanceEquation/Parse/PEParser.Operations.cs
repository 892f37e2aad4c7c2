namespace OSIsoft.AN.PerformanceEquation.Parse
{
    internal sealed partial class PEParser
    {
        /// <summary>
        /// Codes of the time-in-state functions, by the comparison they make (PEFindAndTime).
        /// </summary>
        internal const int GREATER_THAN_OR_EQUAL = PELexClass.TokenTimeGE;
        internal const int GREATER_THAN = PELexClass.TokenTimeGT;
        internal const int LESS_THAN_OR_EQUAL = PELexClass.TokenTimeLE;
        internal const int LESS_THAN = PELexClass.TokenTimeLT;
    }
}
