/*
 * Exposes an analysis's name, optional id, event frame output flag and template, a settable
 * time-rule plug-in, and a change event.
 */
using System;
using OSIsoft.AF;

namespace OSIsoft.PINotifications.UI
{
    public interface IAnalysisViewModel
    {
        event EventHandler AnalysisPropertyChanged;
        string Name { get; }
        bool? IsEventFrameOutput { get; }
        EventFrameViewModel EventFrameTemplate { get; }
        Guid? Id { get; }
        AFPlugIn TimeRulePlugIn { get; set; }

        bool IsAnalysisOrTemplateEditable { get; }
    }
}
