/*
 * Carries the fields of one automatic recalculation request: an analysis, a time range, a set of
 * context ids, audit text and the requesting user.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Analysis.Calculation
{
    internal class AutoRecalculationRequest
    {
        public string Name { get; set; }
        public Guid AnalysisId { get; set; }
        public AFTimeRange TimeRange { get; set; }
        public HashSet<Guid> RecalculationContext { get; set; }
        public string[] AuditDetail { get; set; }
        public ANSecurityIdentity RequestingUser { get; set; }
    }
}
