/*
 * Editable view of an analysis. It extends the viewable contract with setters for name,
 * description, status and output time override. It also adds a target override, rule editors,
 * commands for check-in, check-out, undo and conversion to a template, ValidationResult gates,
 * recalculation settings, and Delete and Save.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.WPF;

namespace OSIsoft.AN.UI
{
    internal interface IANAnalysisConfigurable : IANAnalysisViewable, IANWritable, IANTransactableObject, INotificationLink
    {
        /// <summary>
        /// The new modifier hides the read-only member of the same name in the base interfaces and
        /// adds a setter. An implementation must satisfy both, and a caller holding a
        /// base-interface reference reaches only the getter; the same holds for Description, Status
        /// and OutputTimeOverride.
        /// </summary>
        new string Name { get; set; }

        new string Description { get; set; }

        new AFStatus Status { get; set; }

        new string OutputTimeOverride { get; set; }

        bool CreateStarted { get; set; }

        bool CanDelete { get; }

        string CannotDeleteReason { get; }

        bool CanConfigureCreateStarted { get; }

        bool IsAnalysisRuleReadOnly { get; }

        bool IsReadOnly { get; }

        string ReadOnlyReason { get; }

        bool IsTargetingBaseElement { get; }

        bool IsAnalysisRulePlugInSupported { get; }

        object CompatibleTargetRoot { get; }

        AFElement TargetOverride { get; set; }

        string TargetOverridePath { get; }

        ICommand ChangeAnalysisRuleCommand { get; }

        ICommand ChangeTimeRuleCommand { get; }

        ICommand ConvertToTemplateCommand { get; }

        ICommand CheckInCommand { get; }

        ICommand CheckOutCommand { get; }

        ICommand UndoCheckOutCommand { get; }

        IANRunAnalysisCommands RunAnalysisCommands { get; }

        AFAnalysisRuleEditor AnalysisRuleEditor { get; }

        UIElement TimeRuleEditor { get; }

        /// <summary>
        /// These are WPF ValidationResult values, each carrying an IsValid flag and an ErrorContent
        /// object.
        /// </summary>
        ValidationResult CanConvertToTemplate { get; }

        ValidationResult CanShowAudit { get; }

        ValidationResult CanCheckIn { get; }

        ValidationResult CanCheckOut { get; }

        ValidationResult CanUndoCheckOut { get; }

        ANOutputTimeOverrideViewModel OutputTimeConfiguration { get; }

        ANRecalculationOptionViewModel RecalculationOption { get; }

        bool IsAutoRecalculationEnabled { get; set; }

        void Delete();

        void Save();
    }
}
