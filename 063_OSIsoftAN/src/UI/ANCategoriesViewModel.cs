/*
 * Presents an AF category collection as a collection of category view models, and the base
 * pass-through class maps each AFCategory to an ANCategoryViewModel. Add, Remove and Clear write
 * to the underlying AFCategories and take the AF object out of each view model. When the monitored
 * object reports that categories were added or removed, Refresh raises a change for
 * CategoriesString so the bound text is recomputed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using OSIsoft.AF;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
    internal class ANCategoriesViewModel: PassThroughToAFNamedCollection<AFCategory, IANCategory>, IANCategories
    {
        private AFCategories _categories;

        /// <summary>
        /// The null check runs only after the base constructor has already received categories.
        /// </summary>
        public ANCategoriesViewModel(AFCategories categories, IAFChangedEvent objectToMonitor)
            :base(categories, 
                 item => new ANCategoryViewModel(item), 
                 objectToMonitor)
        {
            if (categories == null)
            {
                throw new ArgumentNullException(nameof(categories));
            }
            _categories = categories;
        }

        /// <summary>
        /// The owner supplies both the categories and, if it implements IAFChangedEvent, the object
        /// to monitor; otherwise null is passed.
        /// </summary>
        public ANCategoriesViewModel(IAFCategories objectWithCategories)
            : this(objectWithCategories.Categories, objectWithCategories as IAFChangedEvent)
        {
        }

        protected override void OnCollectionChanged(AFChangedEventArgs change)
        {
            if (change != null)
            {
                // Other kinds of change are ignored here.
                if (change.Identity == AFIdentity.CategoriesAdded
                  || change.Identity == AFIdentity.CategoriesRemoved)
                {
                    Refresh();
                }
            }
        }

        #region Public

        #region ICollection<IANCategory> Members

        public override void Add(IANCategory item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // The item must implement IANObject, or the cast throws; its AFObject is converted
            // with "as", so a wrapper around a non-category passes null to the collection.
            _categories.Add(((IANObject)item).AFObject as AFCategory);
        }

        public override bool Remove(IANCategory item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            return _categories.Remove(((IANObject)item).AFObject as AFCategory);
        }

        public override void Clear()
        {
            _categories.Clear();
        }

        #endregion

        #region IANCategories Members

        public IANCategory CreateCategory()
        {
            // Adds a category created from the fixed name "Category1*" and returns it in a new
            // view model.
            return new ANCategoryViewModel(_categories.Add("Category1*"));
        }

        public void DeleteCategory(IANCategory category)
        {
            // The result of the removal is discarded, so the caller cannot tell whether the
            // category was present.
            _categories.Remove(((IANObject)category).AFObject as AFCategory);
        }

        public string CategoriesString
        {
            get
            {
                // Built on each read by CategoriesListDlg from the current collection.
                return CategoriesListDlg.GetCategoryItems(_categories);
            }
        }

        public AFCategories AFCategories => _categories;

        #endregion

        #region Public Methods

        public void Refresh()
        {
            // Only CategoriesString is notified.
            OnPropertyChanged(nameof(CategoriesString));
        }

        #endregion

        #endregion


    }
}
