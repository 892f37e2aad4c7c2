/*
 * Presents an AF category collection as a collection of IANCategory items. Enumeration wraps each
 * AFCategory in a new ANCategoryViewModel. Add, Remove, Contains and DeleteCategory go the other
 * way: they unwrap an item through IANObject.AFObject back to its AFCategory and call the AF
 * collection. Nothing is cached here, so Count and the contents always reflect the AF collection
 * at the moment of the call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.UI;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// The notification rule categories of a database (IANDatabase.NotificationRuleCategories): the AF categories
    /// seen as IANCategory items; adding, removing and creating go to the AF collection.
    /// </summary>
    internal class ANCategoriesViewModel : IANCategories
    {
        /// <summary>
        /// All reads and writes go straight to this AF collection; it is never null, because the
        /// constructor throws on null.
        /// </summary>
        private readonly AFCategories _categories;
        private readonly AFObject _owner;

        public ANCategoriesViewModel(AFCategories categories, AFObject owner)
        {
            if (categories == null)
            {
                throw new ArgumentNullException(nameof(categories));
            }
            _categories = categories;
            _owner = owner;
        }

        public string CategoriesString
        {
            get { return CategoriesListDlg.GetCategoryItems(_categories); }
        }

        public AFCategories AFCategories => _categories;

        public IANCategory CreateCategory()
        {
            // "Category1*" is passed to AF as the name pattern for the new category.
            return new ANCategoryViewModel(_categories.Add("Category1*"));
        }

        public void DeleteCategory(IANCategory category)
        {
            // The item is cast to IANObject, so it must be a wrapper that exposes its AF object;
            // if that object is not an AFCategory, the `as` cast passes null on to AF.
            _categories.Remove(((IANObject)category).AFObject as AFCategory);
        }

        public int Count => _categories.Count;

        /// <summary>
        /// Always false: the collection accepts edits, which are made on the AF collection itself.
        /// </summary>
        public bool IsReadOnly => false;

        public void Add(IANCategory item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            _categories.Add(((IANObject)item).AFObject as AFCategory);
        }

        public bool Remove(IANCategory item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            return _categories.Remove(((IANObject)item).AFObject as AFCategory);
        }

        public void Clear()
        {
            _categories.Clear();
        }

        public bool Contains(IANCategory item)
        {
            // A null item gives false here, whereas Add and Remove throw on null.
            return item != null && _categories.Contains(((IANObject)item).AFObject as AFCategory);
        }

        public void CopyTo(IANCategory[] array, int arrayIndex)
        {
            // The copy is built by enumerating, so the array receives freshly made wrappers, not
            // objects held from earlier.
            this.ToList().CopyTo(array, arrayIndex);
        }

        public IEnumerator<IANCategory> GetEnumerator()
        {
            // Each enumeration makes new wrappers, so enumerating twice gives different instances
            // for the same category; compare items by their AFObject, not by reference.
            return _categories.Select(c => (IANCategory)new ANCategoryViewModel(c)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Wraps one AFCategory; Description reads and writes the category directly and raises
        /// PropertyChanged after each write.
        /// </summary>
        private class ANCategoryViewModel : AFNamedObjectWrapper<AFCategory>, IANCategory
        {
            public ANCategoryViewModel(AFCategory category)
                : base(category)
            {
            }

            public string Description
            {
                get { return AFObject.Description; }
                set { AFObject.Description = value; OnPropertyChanged(); }
            }
        }
    }
}
