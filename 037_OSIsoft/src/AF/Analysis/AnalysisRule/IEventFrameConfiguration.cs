/*
 * Declares the event frame settings an analysis rule exposes: database, template, root cause
 * category, name and time value, generation mode, whether to save the trigger name and expression,
 * and flags about triggers and output.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AN;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal interface IEventFrameConfiguration
    {
        AFDatabase Database { get; }
        AFElementTemplate EventFrameTemplate { get; set; }
        AFCategory RootCauseCategory { get; set; }
        string RootCauseName { get; set; }
        double RootCauseTimeValue { get; set; }
        EventFrameGenerationMode GenerationMode { get; }
        bool SaveTriggerName { get; set; }
        bool SaveTriggerExpression { get; set; }
        bool TriggersExplicitlyNamed { get; }
        bool HasEventFrameOutput { get; }
        bool IsExplicitTrigger { get; }
    }
}
