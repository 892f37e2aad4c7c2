/*
 * A collection of categories that also exposes them as AFCategories and as a single string, and
 * creates or deletes entries.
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
