/*
 * Read-only view of an analysis. It combines naming, selection, error formatting, equality and
 * change notification with the analysis's ID, database, target, rule and time-rule plug-ins,
 * status, template link, display strings and runtime information.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.UI
{
    internal interface IANAnalysisViewable : IANObject, IAFNamedObject, IEquatable<IANAnalysisViewable>, IANErrorProvider, IANSelectable, INotifyPropertyChanged
    {
        string Description { get; }

        string OutputTimeOverride { get; }

        Guid ID { get; }

        IANDatabase Database { get; }

        IANTargetViewModel Target { get; }

        AFObject TargetAsAFObject { get; }

        AFAnalysisRule AnalysisRule { get; }

        AFPlugIn AnalysisRulePlugIn { get; }

        AFTimeRule TimeRule { get; }

        AFPlugIn TimeRulePlugIn { get; }

        string ConfigurationString { get; }

        string AnalysisTypeText { get; }

        bool SupportsStatus { get; }

        AFStatus Status { get; }

        bool IsFromTemplate { get; }

        /// <summary>
        /// Template is itself an IANAnalysisViewable, so a template is viewed through the same
        /// contract as the analyses made from it.
        /// </summary>
        IANAnalysisViewable Template { get; }

        string ScheduleString { get; }

        string OutputString { get; }

        ImageSource AnalysisIcon { get; }

        string CategoriesString { get; }

        bool HasNeverBeenCheckedIn { get; }

        ANAnalysisVerifier AnalysisVerifier { get; }

        IANAnalysisRuntimeInformation RuntimeInformation { get; }

        /// <summary>
        /// Takes a property name and is public on the contract, so code outside an implementation
        /// can ask it to raise change notifications.
        /// </summary>
        void RaisePropertyChanges(string propertyName);
    }
}
