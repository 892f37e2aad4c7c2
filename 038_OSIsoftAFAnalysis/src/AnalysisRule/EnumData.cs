/*
 * Represents one enumeration value in the trigger selection list by its display name. It carries a
 * validity flag whose inverse is IsWarning, plus a shared tooltip text. Equality compares display
 * names only.
 */
using OSIsoft.AN;
using System;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    internal class EnumData : ANNotifyPropertyChanged, IEquatable<EnumData>
    {
        public EnumData(string displayName, bool isInValidForSelection = false)
        {
            this.DisplayName = displayName;
            // The parameter is stored inverted, so by default the value is valid.
            this.IsValidForSelection = !isInValidForSelection;
        }

        public static string ToolTip
        {
            get
            {
                return UIResources.N_EnumDoesNotExist;
            }
        }

        public string DisplayName { get; private set; }

        public bool IsValidForSelection { get; set; }

        public bool IsWarning
        {
            get
            {
                return !this.IsValidForSelection;
            }
        }

        public bool Equals(EnumData other)
        {
            return this.DisplayName.Equals(other?.DisplayName);
        }
    }
}
