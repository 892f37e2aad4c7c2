/*
 * Holds the user's import options, each with a default constant, a backing field and a property
 * whose setter raises IsDirty only when the value really changes outside loading. Load reads every
 * option through UserSettings under the given key, with loading set so that restored values do not
 * mark the settings dirty. Save writes the options back under PersistRegKeyName and then calls the
 * base Save. AppendToWorksheetCurrentOperation and OverwriteWorksheetCurrentOperation are seeded
 * from AppendToWorksheet at construction and after each load, and can then be changed for one
 * operation without touching the stored choice.
 */
namespace PIAFBuilder
{
    using System;
    using System.Windows.Forms;
    using OSIsoft.AF.UI;

    /// <summary>
    /// The user's configuration settings the affect the import operation.
    /// </summary>
    internal class ImportSettings : BuilderSettings
    {
        #region Default values.
        /// <summary>
        /// These constants seed the fields and also serve as Load's fallbacks, so a fresh object
        /// and a key with no stored values start out alike.
        /// </summary>
        private const bool kbShowValuesInRowsDefault = false;
        private const bool kbShowValuesInColumnsDefault = false;
        private const bool kbAppendToWorksheetDefault = false;
        private const bool kbAppendUOMsToValuesDefault = false;
        private const bool kbAutoExpandColumnsDefault = true;
        private const bool kbShowSimplifiedConfigStringsDefault = true;
        private const bool kbPromptForColumnsWhenOverwritingDefault = true;
        private const bool kbPromptForOverwriteOrAppendDefault = true;
        private const bool kbShadeNonApplicableCellsDefault = false;
        private const bool kbUseMilliseconds = false;
        /// <summary>
        /// Stored as its integer value by Save and cast back by Load.
        /// </summary>
        private const WorksheetOverwriteOptions kwOverwriteOptionDefault = WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary;
        private const TimeZoneOptions kwPiTagTimeZoneOptionDefault = TimeZoneOptions.Local;
        #endregion

        /// <summary>
        /// True only inside Load; while it is set, setters store values without touching IsDirty.
        /// </summary>
        private bool loading = false;

        private bool showValuesInRows = kbShowValuesInRowsDefault;
        private bool showValuesInColumns = kbShowValuesInColumnsDefault;
        private bool appendToWorksheet = kbAppendToWorksheetDefault;
        private bool appendUOMsToValues = kbAppendUOMsToValuesDefault;
        private bool autoExpandColumns = kbAutoExpandColumnsDefault;
        private bool showSimplifiedConfigStrings = kbShowSimplifiedConfigStringsDefault;
        private bool promptForColumnSelections = kbPromptForColumnsWhenOverwritingDefault;
        private bool promptForOverwriteOrAppend = kbPromptForOverwriteOrAppendDefault;
        private bool shadeNonApplicableCells = kbShadeNonApplicableCellsDefault;
        private bool useMilliseconds = kbUseMilliseconds;
        /// <summary>
        /// Starts from the localized resource label, whereas Load falls back to "*" when a key is
        /// given but holds no value.
        /// </summary>
        private string importDataTimeContext = Properties.Resources.LABEL_TimeNowAbbreviation;
        private WorksheetOverwriteOptions overwriteOption = kwOverwriteOptionDefault;
        /// <summary>
        /// Starts as Local, the same value as kwPiTagTimeZoneOptionDefault, which Load uses as its
        /// fallback.
        /// </summary>
        private TimeZoneOptions timeZoneOption = TimeZoneOptions.Local;

        /// <summary>
        /// Chains to the key-named constructor with an empty name, then seeds the per-operation
        /// flags from AppendToWorksheet.
        /// </summary>
        internal ImportSettings()
            : this(String.Empty)
        {
            // With AppendToWorksheet at its default of false, this sets append to false and
            // overwrite to true.
            this.AppendToWorksheetCurrentOperation = this.AppendToWorksheet;
            this.OverwriteWorksheetCurrentOperation = !this.AppendToWorksheetCurrentOperation;
        }

        /// <summary>
        /// Passes the key name to BuilderSettings, then sets the per-operation flags from whatever
        /// AppendToWorksheet holds at that point.
        /// </summary>
        internal ImportSettings(string regKeyName)
            : base(regKeyName)
        {
            // The two per-operation flags are opposites after this seeding; setting either one
            // later does not update the other.
            this.AppendToWorksheetCurrentOperation = this.AppendToWorksheet;
            this.OverwriteWorksheetCurrentOperation = !this.AppendToWorksheetCurrentOperation;
        }

        internal bool ShowValuesInRows // LABEL_ImportReferencedDataRegValue
        {
            get { return showValuesInRows; }
            set 
            {
                // The same pattern holds in every persisted-option setter below: IsDirty only ever
                // goes to true, and only for a real change outside Load. For example, setting
                // false when the field is already false leaves IsDirty as it was, and no setter
                // here clears it.
                if (!loading && value != showValuesInRows)
                {
                    IsDirty = true;
                }
                showValuesInRows = value;
            }
        }

        internal bool ShowValuesInColumns // LABEL_ImportTransposedDataRegValue
        {
            get { return showValuesInColumns; }
            set
            { 
                if (!loading && value != showValuesInColumns)
                {
                    IsDirty = true;
                }
                showValuesInColumns = value;
            }
        }

        internal bool AppendUOMsToValues  // LABEL_AppendUOMsRegValue
        {
            get { return appendUOMsToValues; }
            set
            { 
                if (!loading && value != appendUOMsToValues)
                {
                    IsDirty = true;
                }
                appendUOMsToValues = value;
            }
        }

        internal bool AutoExpandColumns  // LABEL_AutoExpandColumnsRegValue
        {
            get { return autoExpandColumns; }
            set
            { 
                if (!loading && value != autoExpandColumns)
                {
                    IsDirty = true;
                }
                autoExpandColumns = value;
            }
        }

        internal bool ShowSimplifiedConfigStrings  // LABEL_ShowSimplifiedConfigStringsRegValue
        {
            get { return showSimplifiedConfigStrings; }
            set
            { 
                if (!loading && value != showSimplifiedConfigStrings)
                {
                    IsDirty = true;
                }
                showSimplifiedConfigStrings = value;
            }
        }

        internal bool PromptForColumnsWhenOverwriting  // LABEL_AlwaysPromptForColumnSelectionsRegValue
        {
            get { return promptForColumnSelections; }
            set
            { 
                if (!loading && value != promptForColumnSelections)
                {
                    IsDirty = true;
                }
                promptForColumnSelections = value;
            }
        }

        internal bool PromptForOverwriteOrAppend  // LABEL_PromptForOverwriteRegValue
        {
            get { return promptForOverwriteOrAppend; }
            set
            { 
                if (!loading && value != promptForOverwriteOrAppend)
                {
                    IsDirty = true;
                }
                promptForOverwriteOrAppend = value;
            }
        }

        /// <summary>
        /// Per-operation flag with no IsDirty tracking; it starts equal to AppendToWorksheet.
        /// </summary>
        internal bool AppendToWorksheetCurrentOperation { 
            get;
            set; 
        }

        /// <summary>
        /// Seeded as the opposite of AppendToWorksheetCurrentOperation, but setting one does not
        /// change the other.
        /// </summary>
        internal bool OverwriteWorksheetCurrentOperation { 
            get;
            set; 
        }

        /// <summary>
        /// Persisted choice; changing it does not update the per-operation flags until the next
        /// Load re-seeds them.
        /// </summary>
        internal bool AppendToWorksheet  // LABEL_AppendToWorksheetRegValue
        {
            get { return appendToWorksheet; }
            set
            { 
                if (!loading && value != appendToWorksheet)
                {
                    IsDirty = true;
                }
                appendToWorksheet = value;
            }
        }

        internal bool ShadeNonApplicableCells  // LABEL_ShadeNonApplicableCellsRegValue
        {
            get { return shadeNonApplicableCells; }
            set
            { 
                if (!loading && value != shadeNonApplicableCells)
                {
                    IsDirty = true;
                }
                shadeNonApplicableCells = value;
            }
        }

        internal bool UseMilliseconds
        {
            get { return useMilliseconds; }
            set
            {
                if (!loading && value != useMilliseconds)
                {
                    IsDirty = true;
                }
                useMilliseconds = value;
            }
        }

        internal string ImportDataTimeContext  // LABEL_ImportDataTimeContextValue
        {
            get { return importDataTimeContext; }
            set
            { 
                // Static String.Equals compares ordinally and accepts null on either side, so
                // assigning null over a set value counts as a change.
                if (!loading && !String.Equals(value, importDataTimeContext))
                {
                    IsDirty = true;
                }
                importDataTimeContext = value;
            }
        }

        internal WorksheetOverwriteOptions OverwriteOption  // LABEL_OverwriteOptionRegValue
        {
            get { return overwriteOption; }
            set
            { 
                if (!loading && value != overwriteOption)
                {
                    IsDirty = true;
                }
                overwriteOption = value;
            }
        }

        internal TimeZoneOptions TimeZoneOption  // LABEL_TimeZoneOption
        {
            get { return timeZoneOption; }
            set
            { 
                if (!loading && value != timeZoneOption)
                {
                    IsDirty = true;
                }
                timeZoneOption = value;
            }
        }

        /// <summary>
        /// Reads each option under regKeyName, passing the default constant for a value that is
        /// missing. A null or empty key reads nothing and leaves the current values unchanged,
        /// though base.Load still runs.
        /// </summary>
        internal override void Load(string regKeyName)
        {
            try
            {
                // Set before base.Load and reset in finally, so the flag covers the whole load
                // even if a read throws.
                loading = true;
                base.Load(regKeyName);
                if (!String.IsNullOrEmpty(regKeyName))
                {
                    // Each read goes through the property setter, so with loading set the field is
                    // updated but IsDirty is not.
                    this.ShowValuesInRows = UserSettings.GetBool(regKeyName, Properties.NonTranslatable.LABEL_ImportReferencedDataRegValue, kbShowValuesInRowsDefault);
                    this.ShowValuesInColumns = UserSettings.GetBool(regKeyName, Properties.NonTranslatable.LABEL_ImportTransposedDataRegValue, kbShowValuesInColumnsDefault);
                    // The fallback here is "*" rather than the resource label the field starts
                    // with.
                    this.ImportDataTimeContext = UserSettings.GetRegistryString(regKeyName, Properties.NonTranslatable.LABEL_ImportDataTimeContextValue, "*");
                    this.AppendUOMsToValues = UserSettings.GetBool(regKeyName, Properties.NonTranslatable.LABEL_AppendUOMsRegValue, kbAppendUOMsToValuesDefault);
                    this.AutoExpandColumns = UserSettings.GetBool(regKeyName, Properties.NonTranslatable.LABEL_AutoExpandColumnsRegValue, kbAutoExpandColumnsDefault);
                    this.ShowSimplifiedConfigStrings = UserSettings.GetBool(regKeyName, Properties.NonTranslatable.LABEL_ShowSimplifiedConfigStringsRegValue, kbShowSimplifiedConfigStringsDefault );
                    this.PromptForColumnsWhenOverwriting = UserSettings.GetBool(regKeyName, Properties.NonTranslatable.LABEL_AlwaysPromptForColumnSelectionsRegValue, kbPromptForColumnsWhenOverwritingDefault);
                    this.PromptForOverwriteOrAppend = UserSettings.GetBool(regKeyName, Properties.NonTranslatable.LABEL_PromptForOverwriteRegValue, kbPromptForOverwriteOrAppendDefault);
                    this.AppendToWorksheet = UserSettings.GetBool(regKeyName, Properties.NonTranslatable.LABEL_AppendToWorksheetRegValue, kbAppendToWorksheetDefault);
                    // Seeded right after AppendToWorksheet is read, so the per-operation flags
                    // reflect the stored choice.
                    this.AppendToWorksheetCurrentOperation = this.AppendToWorksheet;
                    this.OverwriteWorksheetCurrentOperation = !this.AppendToWorksheetCurrentOperation;
                    this.ShadeNonApplicableCells = UserSettings.GetBool(regKeyName, Properties.NonTranslatable.LABEL_ShadeNonApplicableCellsRegValue, kbShadeNonApplicableCellsDefault);
                    // The stored integer is cast straight to the enum; C# does not check that the
                    // value names a defined member.
                    this.OverwriteOption = (WorksheetOverwriteOptions)UserSettings.GetInt(regKeyName, Properties.NonTranslatable.LABEL_OverwriteOptionRegValue, (int)kwOverwriteOptionDefault);
                    this.UseMilliseconds = UserSettings.GetBool(regKeyName, Properties.NonTranslatable.LABEL_UseMilliseconds, kbUseMilliseconds);
                    this.TimeZoneOption = (TimeZoneOptions)UserSettings.GetInt(regKeyName, Properties.NonTranslatable.LABEL_TimeZoneOption, (int)kwPiTagTimeZoneOptionDefault);
                }
            }
            finally
            {
                // Because this reset is in finally, a read that throws leaves later sets tracked
                // again while some options keep their pre-load values.
                loading = false;
            }
        }

        /// <summary>
        /// Writes every persisted setting only when a key name is set; the per-operation flags are
        /// not written here.
        /// </summary>
        internal override void Save()
        {
            // With no key name nothing is written here, but base.Save still runs below.
            if (!String.IsNullOrEmpty(this.PersistRegKeyName))
            {
                UserSettings.SaveBool(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_ImportReferencedDataRegValue, this.ShowValuesInRows);
                UserSettings.SaveBool(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_ImportTransposedDataRegValue, this.ShowValuesInColumns);
                UserSettings.SaveRegistryString(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_ImportDataTimeContextValue, this.ImportDataTimeContext);
                UserSettings.SaveBool(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_AppendToWorksheetRegValue, this.AppendToWorksheet);
                UserSettings.SaveBool(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_AppendUOMsRegValue, this.AppendUOMsToValues);
                UserSettings.SaveBool(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_AutoExpandColumnsRegValue, this.AutoExpandColumns);
                UserSettings.SaveBool(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_ShowSimplifiedConfigStringsRegValue, this.ShowSimplifiedConfigStrings);
                UserSettings.SaveBool(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_AlwaysPromptForColumnSelectionsRegValue, this.PromptForColumnsWhenOverwriting);
                UserSettings.SaveBool(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_PromptForOverwriteRegValue, this.PromptForOverwriteOrAppend);
                UserSettings.SaveBool(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_ShadeNonApplicableCellsRegValue, this.ShadeNonApplicableCells);
                // Enums are saved as their integer values, matching the casts in Load.
                UserSettings.SaveInt(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_OverwriteOptionRegValue, (int)this.OverwriteOption);
                UserSettings.SaveBool(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_UseMilliseconds, this.UseMilliseconds);
                UserSettings.SaveInt(this.PersistRegKeyName, Properties.NonTranslatable.LABEL_TimeZoneOption, (int)this.TimeZoneOption);
            }
            // Runs whether or not a key name is set, after this class's own values are written.
            base.Save();
        }
    }
}
