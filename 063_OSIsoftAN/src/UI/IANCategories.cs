/*
 * A category collection that also exposes its AF categories and a string form, and creates or
 * deletes categories.
 */
using System.Collections.Generic;
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    internal interface IANCategories : ICollection<IANCategory>
    {
        string CategoriesString { get; }

        AFCategories AFCategories { get; }

        IANCategory CreateCategory();

        void DeleteCategory(IANCategory category);
    }
}
