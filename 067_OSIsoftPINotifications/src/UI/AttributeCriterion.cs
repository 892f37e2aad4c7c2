using OSIsoft.AF.Search;

namespace OSIsoft.PINotifications.UI
{
    public class AttributeCriterion
    {
        /// <summary>
        /// Stores the attribute name. If not available, empty string
        /// </summary>
        public string AttributeName
        {
            // Drops only the first character, assuming the leading '|'; a path without it loses
            // its first real character, e.g. "Temp" gives "emp".
            get
            {
                // Note that the attribute path has a '|' character at the beginning that needs to be removed, if present
                if (!string.IsNullOrEmpty(AttributePath))
                {
                    return AttributePath.Substring(1, AttributePath.Length - 1);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Stores attribute path for UI-friendly presentation and storage of common attribute paths
        /// </summary>
        public string AttributePath { get; set; }

        /// <summary>
        /// Searches for attributes with values
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Defaults to true so a newly built criterion is not flagged invalid before it is checked.
        /// </summary>
        public bool IsAttributeValid { get; set; } = true;

        public AFSearchOperator Operator { get; set; }
    }
}
