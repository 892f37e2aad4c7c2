/*
 * Holds fixed GUIDs identifying analysis rule kinds, and condition and rollup variants. They are
 * static readonly fields rather than constants because C# cannot declare a Guid as const. Each is
 * parsed from its string once, when the class is first used, and after that it is compared by
 * value.
 */
using System;

namespace OSIsoft.AN.Constants
{
    internal static class AnalysisRuleIDs
    {
        /// <summary>
        /// Guid parsing ignores letter case, so the mix of upper- and lower-case hex digits in
        /// these strings has no effect on equality.
        /// </summary>
        public static readonly Guid ConditionGroup = new Guid("737DAFE3-788F-401f-9E2A-67E03932B521");
        public static readonly Guid PerformanceEquation = new Guid("C33AE4CC-114C-4101-B537-E6C4A96E1C44");
        public static readonly Guid SQC = new Guid("33FC13B3-B7C9-43E9-BFB9-C13230E830DE");
        public static readonly Guid Clamping = new Guid("004E093F-9689-42df-B55C-E51CE07B27A3");
        public static readonly Guid Comparison = new Guid("9A2A6C05-6F61-467a-854A-16DBFB9D8C03");
        public static readonly Guid Sequential = new Guid("C12343B1-B7D3-4bdf-A125-C4FBE24C7B53");
        public static readonly Guid StateAndPriority = new Guid("80A7A0B4-B5AA-4e3f-BF26-76ACD31A2EF7");

        public static readonly Guid TimeTrue = new Guid("2D3060D8-ACDB-4fc4-84F2-FBD149489AFD");

        public static readonly Guid AndConditions = new Guid("AC188DA2-1032-4049-B14E-A0B210DD0A24");
        public static readonly Guid OrConditions = new Guid("BA00CC16-0374-4abe-8556-B323CF6C2D11");

        public static readonly Guid EventFrame = new Guid("50E99B97-680C-4763-AE8F-9ABD93C6B36F");
        public static readonly Guid Rollup = new Guid("8842D7CD-DDD6-4D4E-9AE1-885B911950A1");

        public static readonly Guid AnalysisTimeTrue = new Guid("42AE065A-F904-4B27-BE4A-2D8CC289E0CB");
        public static readonly Guid AnalysisSQC = new Guid("7C80146A-B54E-4BE4-8071-988DE99AF14C");
    }
}
