using System;

namespace OSIsoft.PINotifications.Internal
{
    /// <summary>
    /// The GUID values themselves are the identity; the field names only label them and must never
    /// be changed.
    /// </summary>
    internal static class AnalysisRuleIDs
    {
        /// <summary>
        /// The ID corresponding to value "737DAFE3-788F-401f-9E2A-67E03932B521".
        /// </summary>
        public static readonly Guid ConditionGroup = new Guid("737DAFE3-788F-401f-9E2A-67E03932B521");

        /// <summary>
        /// The ID corresponding to value "C33AE4CC-114C-4101-B537-E6C4A96E1C44".
        /// </summary>
        public static readonly Guid PerformanceEquation = new Guid("C33AE4CC-114C-4101-B537-E6C4A96E1C44");

        /// <summary>
        /// The ID corresponding to value "33FC13B3-B7C9-43E9-BFB9-C13230E830DE".
        /// </summary>
        public static readonly Guid SQC = new Guid("33FC13B3-B7C9-43E9-BFB9-C13230E830DE");

        /// <summary>
        /// The ID corresponding to value "9A2A6C05-6F61-467a-854A-16DBFB9D8C03".
        /// </summary>
        public static readonly Guid Comparison = new Guid("9A2A6C05-6F61-467a-854A-16DBFB9D8C03");

        /// <summary>
        /// The ID corresponding to value "C12343B1-B7D3-4bdf-A125-C4FBE24C7B53".
        /// </summary>
        public static readonly Guid Sequential = new Guid("C12343B1-B7D3-4bdf-A125-C4FBE24C7B53");

        /// <summary>
        /// The ID corresponding to value "80A7A0B4-B5AA-4e3f-BF26-76ACD31A2EF7".
        /// </summary>
        public static readonly Guid StateAndPriority = new Guid("80A7A0B4-B5AA-4e3f-BF26-76ACD31A2EF7");

        /// <summary>
        /// The ID corresponding to value "2D3060D8-ACDB-4fc4-84F2-FBD149489AFD".
        /// </summary>
        public static readonly Guid TimeTrue = new Guid("2D3060D8-ACDB-4fc4-84F2-FBD149489AFD");

        /// <summary>
        /// The ID corresponding to value "AC188DA2-1032-4049-B14E-A0B210DD0A24".
        /// </summary>
        public static readonly Guid AndConditions = new Guid("AC188DA2-1032-4049-B14E-A0B210DD0A24");

        /// <summary>
        /// The ID corresponding to value "BA00CC16-0374-4abe-8556-B323CF6C2D11".
        /// </summary>
        public static readonly Guid OrConditions = new Guid("BA00CC16-0374-4abe-8556-B323CF6C2D11");

        /// <summary>
        /// The ID corresponding to value "50E99B97-680C-4763-AE8F-9ABD93C6B36F".
        /// </summary>
        public static readonly Guid EventFrame = new Guid("50E99B97-680C-4763-AE8F-9ABD93C6B36F");

        /// <summary>
        /// The ID corresponding to value "8842D7CD-DDD6-4D4E-9AE1-885B911950A1".
        /// </summary>
        public static readonly Guid Rollup = new Guid("8842D7CD-DDD6-4D4E-9AE1-885B911950A1");

        /// <summary>
        /// The ID corresponding to value "7C80146A-B54E-4BE4-8071-988DE99AF14C".
        /// </summary>
        public static readonly Guid AnalysisSQC = new Guid("7C80146A-B54E-4BE4-8071-988DE99AF14C");
    }
}
