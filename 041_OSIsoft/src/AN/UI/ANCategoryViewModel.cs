using System;
using System.ComponentModel;

using OSIsoft.AF;

using OSIsoft.AN.UI;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// ViewModel level wrapper for IAFCategory
	/// </summary>
	internal class ANCategoryViewModel : AFNamedObjectWrapper<AFCategory>, IANCategory, System.Windows.IWeakEventListener
	{
		/// <summary>
		/// Initializes an instance of ANCategoryViewModel
		/// </summary>
		/// <param name="category">AFSDK's IAFCategory, the underlying object that gets wrapped in ANCategoryViewModel</param>
		public ANCategoryViewModel(AFCategory category) : base(category)
		{
			// A separate typed reference to the same object as AFObject.
			_category = category;
			_error = null;
			_blankFlag = false;

			// Weak listener so the category does not keep this view model alive.
			WeakEventManagerForAFChanges.AddListener(category, this); // So that modifications in the UI are reflected in the model.
		}

		/// <summary>
		/// The Display Name in the UI. It is bound against the Name in the data model.
		/// </summary>
		public override string Name
		{
			get
			{
				// While blank, shows empty text instead of the unchanged model name so the
				// rejected input stays visible.
				return _blankFlag ? string.Empty : AFObject.Name;
			}
			set
			{
				try
				{
					AFObject.Name = value;
					_error = null;

					// To support showing error messages whenever a user leaves the textbox the error message won't be removed
					// even if the name is blank
					_blankFlag = false;

					OnPropertyChanged("Name");
				}
				catch (Exception ex)
				{
					_error = ex.Message;

					// To support showing error messages whenever a user leaves the textbox the error message won't be removed
					if (string.IsNullOrWhiteSpace(value))
					{
						// Only a blank rejected value hides the model name; other invalid names
						// keep showing the model value.
						_blankFlag = true;
					}
				}

				// Raised on success and failure so validation bindings re-read the error.
				OnPropertyChanged("CategoryNameError");
			}
		}

		/// <summary>
		/// Gets or sets the description of an AF category. Supports implicit property changed notification.
		/// </summary>
		public string Description
		{
			get
			{
				// A deleted category reports empty rather than reading its description.
				return _category.IsDeleted ? string.Empty : _category.Description;
			}

			set
			{
				_category.Description = value;
				OnPropertyChanged("Description");
			}
		}

		/// <summary>
		/// Treeview item selection; false if not selected and true if selected.
		/// </summary>
		public virtual bool IsSelected
		{
			get
			{
				return _isSelected;
			}

			set
			{
				_isSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}

		/// <summary>
		/// Provides an error message to be consumed by xaml for validation, if the name of a category is invalid.
		/// </summary>
		public string CategoryNameError
		{
			get
			{
				return _error;
			}
		}

		bool System.Windows.IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (e as AFChangedEventArgs != null)
			{
				// Any AF change refreshes both bound properties regardless of what changed.
				OnPropertyChanged("Name");
				OnPropertyChanged("Description");
			}
			// Always reports the event as handled.
			return true;
		}

		bool _isSelected;
		string _error;
		bool _blankFlag;
		AFCategory _category;
	}
}
