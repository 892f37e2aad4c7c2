/*
 * Search token that filters by enabled or disabled state, translating between the localized labels
 * shown in the UI and the AFStatus names stored in the token's Value. EnabledDisabledSelection
 * reads through ConvertFromAFStatus and writes through ConvertToAFStatus, raising a change
 * notification only when the stored Value differs. ToString renders the same label inside quotes
 * after the token name.
 */
using OSIsoft.AF.Analysis;
using System.Collections.Generic;
using System.Runtime.Serialization;
using OSIsoft.AF.Search;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Searching
{
    /// <summary>
    /// DataContract lets this token be saved and restored along with the other ANSearchToken types.
    /// </summary>
    [DataContract]
    internal class EnabledDisabledSearchToken : ANSearchToken
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnabledDisabledSearchToken" /> class.
        /// </summary>
        public EnabledDisabledSearchToken(AFSearchFilterToken searchToken, ANSearchItemType itemType)
            : base(searchToken, itemType)
        {
            // An empty incoming value defaults the selection to the Enabled label.
            if (string.IsNullOrEmpty(searchToken.Value)) {
                EnabledDisabledSelection = LocalizedResources.Search_Enabled;
            } else {
                EnabledDisabledSelection = searchToken.Value;
            }
        }

        /// <summary>
        /// A single static list shared by every instance, offering the two labels a user can pick.
        /// </summary>
        public static IList<string> EnabledDisabledChoices
        {
            get
            {
                return _EnabledDisabledChoices;
            }
        }

        /// <summary>Gets the name of the current search token</summary>
        public override string Name
        {
            get
            {
                return LocalizedResources.Search_Enabled_DisabledTokenName;
            }
        }

        public string EnabledDisabledSelection
        {
            get
            {
                return ConvertFromAFStatus(Value);
            }
            set
            {
                if (this.Value != value)
                {
                    Value = ConvertToAFStatus(value);
                    OnPropertyChanged("EnabledDisabledSelection");
                }
            }
        }

        /// <summary>
        /// Returns the string representation of this type. 
        /// </summary>
        /// <returns>the string representation of this instance</returns>
        public override string ToString()
        {
            return Name + ":" + string.Format("\"{0}\"", ConvertFromAFStatus(this.Value));
        }

        /// <summary>
        /// Turns a label into the value stored in the token; for example, the Search_Disabled label
        /// becomes "Disabled", and any other text becomes an empty string.
        /// </summary>
        private static string ConvertToAFStatus(string status)
        {
            if (status == LocalizedResources.Search_Enabled)
            {
                return AFStatus.Enabled.ToString();
            }
            if (status == LocalizedResources.Search_Disabled)
            {
                return AFStatus.Disabled.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// The reverse mapping: only the two AFStatus names produce a label, so any other stored
        /// value displays as an empty string, and ToString then shows empty quotes.
        /// </summary>
        private static string ConvertFromAFStatus(string status)
        {
            if (status == AFStatus.Enabled.ToString())
            {
                return LocalizedResources.Search_Enabled;
            }
            if (status == AFStatus.Disabled.ToString())
            {
                return LocalizedResources.Search_Disabled;
            }
            return string.Empty;
        }

        private static readonly IList<string> _EnabledDisabledChoices = new List<string>
        {
            LocalizedResources.Search_Enabled,
            LocalizedResources.Search_Disabled,
        };
    }
}
