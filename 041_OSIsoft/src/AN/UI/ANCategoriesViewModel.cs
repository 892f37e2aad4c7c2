/*
 * Presents an AF category collection as a collection of category view models, with the base
 * pass-through wrapping each AFCategory in an ANCategoryViewModel. Add, Remove and Clear act
 * directly on the underlying AFCategories, unwrapping each view model through its AFObject.
 * Changes raised by the monitored object reach OnCollectionChanged, which raises a property change
 * for CategoriesString so the comma-separated display text is read again.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using OSIsoft.AF;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.UI
{
	internal class ANCategoriesViewModel : PassThroughToAFNamedCollection<AFCategory, IANCategory>, IANCategories
	{
		public ANCategoriesViewModel(AFCategories categories, IAFChangedEvent objectToMonitor) :
			base(categories, category => new ANCategoryViewModel(category), objectToMonitor)
		{
			if (categories == null)
			{
				throw new ArgumentNullException("categories");
			}

			_categories = categories;
		}

		/// <summary>
		/// Initializes an instance of ANCategoriesViewModel.
		/// </summary>
		/// <param name="objectWithCategories">The configured AFObject that contains categories.</param>
		public ANCategoriesViewModel(IAFCategories objectWithCategories) : this(objectWithCategories.Categories, objectWithCategories as IAFChangedEvent)
		{ }

		/// <summary>
		/// Gets a comma separated string of all the categories, displayed in the UI.
		/// </summary>
		public string CategoriesString
		{
			get
			{
				return OSIsoft.AF.UI.CategoriesListDlg.GetCategoryItems(_categories);
			}
		}

		/// <summary>
		/// Gets the AFSDK category collection. Class internal use.
		/// </summary>
		public AFCategories AFCategories
		{
			get
			{
				return _categories;
			}
		}

		/// <summary>
		/// Unwraps the view model to its AFCategory and adds that to the SDK collection rather than
		/// to a wrapper list.
		/// </summary>
		public override void Add(IANCategory item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			_categories.Add(item.AFObject as AFCategory);
		}

		public override bool Remove(IANCategory item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			return _categories.Remove(item.AFObject as AFCategory);
		}

		public override void Clear()
		{
			_categories.Clear();
		}

		public IANCategory CreateCategory()
		{
			// Adds a category named Category1* to the collection and wraps the object that Add
			// returns.
			return new ANCategoryViewModel(_categories.Add("Category1*"));
		}

		public void DeleteCategory(IANCategory category)
		{
			_categories.Remove(category.AFObject as AFCategory);
		}

		public void Refresh()
		{
			OnPropertyChanged("CategoriesString");
		}

		protected override void OnCollectionChanged(AFChangedEventArgs change)
		{
			if (change != null)
			{
				// Only category and category-attribute changes trigger a refresh; any other
				// identity, or a null argument, is ignored.
				if (change.Identity == AFIdentity.Category || change.Identity == AFIdentity.CategoryAttribute)
				{
					Refresh();
				}
			}
		}

		AFCategories _categories;
	}
}
