using System.Collections.Generic;
using System.Runtime.Serialization;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Searching
{
    /// <summary>
    /// A category filter token. In the stored value, an empty string means no category, and the UI
    /// shows it as the localized "none" choice.
    /// </summary>
    [DataContract]
    internal class CategorySearchToken : ANSearchToken
    {
        /// <summary>
        /// initializes a new instance of the <see cref="CategorySearchToken"/> class from the AF SDK token.
        /// </summary>
        /// <param name="searchToken">the AF search token</param>
        public CategorySearchToken(AFSearchFilterToken searchToken, ANSearchItemType itemType,
            AFDatabase database)
            : base(searchToken, itemType, database)
        {
            // An empty or null AF value becomes the "none" choice, which the setter then stores as
            // an empty string.
            if (string.IsNullOrEmpty(searchToken.Value)) {
                SelectedCategory = LocalizedResources.Search_None;
            } else {
                SelectedCategory = searchToken.Value;
            }
        }

        /// <summary>
        /// Gets the name of the search filter
        /// </summary>
        public override string Name
        {
            get
            {
                return LocalizedResources.Search_CategoryTokenName;
            }
        }

        /// <summary>
        /// Gets a list of valid choices for the match target
        /// </summary>
        public IList<string> Categories
        {
            // A new list is built and the database queried on every get, with "none" always first.
            // Item types other than analysis and notification get only "none".
            get
            {
                IList<string> categories = new List<string> {LocalizedResources.Search_None};
                // Populate the categories
                if (ItemType == ANSearchItemType.Analysis)
                {
                    foreach (var c in ANDatabase.GetCategories<AFAnalysis>(Database))
                    {
                        categories.Add(c.Name);
                    }
                }
                else if (ItemType == ANSearchItemType.Notification)
                {
                    foreach (var c in ANDatabase.GetCategories<AF.Notification.AFNotificationRule>(Database))
                    {
                        categories.Add(c.Name);
                    }
                }
                return categories;
            }
        }

        /// <summary>
        /// Gets or sets the category sub-filter
        /// </summary>
        public string SelectedCategory
        {
            get
            {
                return ConvertFromAFToken(Value);
            }
            set
            {
                // The new display choice is compared with the stored raw value, not with the
                // converted one. So choosing "none" while the value is already empty still assigns
                // and raises a change.
                if (this.Value != value)
                {
                    Value = ConvertToCategoryToken(value);
                    OnPropertyChanged("SelectedCategory");
                }
            }
        }

        /// <summary>
        /// Returns the string representation of this type. 
        /// </summary>
        /// <returns>the string representation of this instance</returns>
        public override string ToString()
        {
            return Name + ":" + string.Format("\"{0}\"", ConvertFromAFToken(this.Value));
        }

        /// <summary>
        /// Convert the category choices to valid values for ANSearchToken.
        /// The "none" choice becomes ""
        /// </summary>
        /// <param name="name">the raw category</param>
        /// <returns>the converted category value for ANSearchToken.</returns>
        static string ConvertToCategoryToken(string name)
        {
            // The localized "none" choice maps to an empty string, so a category whose name equals
            // that localized text cannot be told apart from no category.
            if (name == LocalizedResources.Search_None)
            {
                return string.Empty;
            }
            return name;
        }

        /// <summary>
        /// Convert the category value from ANSearchToken to a category choice.
        /// "" becomes the "none" choice
        /// </summary>
        /// <param name="name">the raw category value from AFSearchToken</param>
        /// <returns>the converted choice</returns>
        static string ConvertFromAFToken(string name)
        {
            switch (name)
            {
                case "":
                    return LocalizedResources.Search_None;
                default:
                    return name;
            }
        }
    }
}
