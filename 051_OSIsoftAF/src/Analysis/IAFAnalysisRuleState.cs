/*
 * The state of one rule evaluation. It holds the execution time, input and output lists, and a
 * settable object slot for the rule's own data. It also nests child rule states and carries a
 * settable status and evaluation error.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Analysis;

public interface IAFAnalysisRuleState
{
    AFTime ExecutionTime { get; }
    IList<object> Inputs { get; }
    IList<object> Outputs { get; }
    object PrivateData { get; set; }
    IList<IAFAnalysisRuleState> ChildAnalysisRuleState { get; }
    AFAnalysisRuleStatus Status { get; set; }
    Exception EvaluationError { get; set; }
}
