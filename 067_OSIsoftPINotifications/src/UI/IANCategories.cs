using System.Collections.Generic;
// ReSharper disable once RedundantUsingDirective

namespace OSIsoft.PINotifications.UI
{
    using OSIsoft.AF;

    /// <summary>
    /// UI Category interface
    /// </summary>
    public interface IANCategories : ICollection<IANCategory>
    {
        /// <summary>
        /// Category string
        /// </summary>
        string CategoriesString { get; }

        /// <summary>
        /// AF Categories
        /// </summary>
        AFCategories AFCategories { get; }

        /// <summary>
        /// Create Category
        /// </summary>
        /// <returns>IANCategory</returns>
        IANCategory CreateCategory();

        /// <summary>
        /// Delete Category
        /// </summary>
        /// <param name="category">IANCategory</param>
        void DeleteCategory(IANCategory category);
    }
}
