/*
 * Wraps one AF category for editing, with a selection state and a validation message for its name.
 * Setting Name forwards the value to the AF object and catches any exception, storing its message
 * in CategoryNameError; after a rejected blank name, Name reads back as empty rather than as the
 * old name. Change notices for the category reach ReceiveWeakEvent, which re-raises Name and
 * Description.
 */
using System;
using System.Windows;
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    internal class ANCategoryViewModel: AFNamedObjectWrapper<AFCategory>, IANCategory, IWeakEventListener
    {
        private AFCategory _category;
        private bool _isSelected;
        private string _error;
        /// <summary>
        /// Set when a blank name is rejected, so the getter shows an empty box that matches what
        /// the user typed.
        /// </summary>
        bool _blankFlag;

        public ANCategoryViewModel(AFCategory category):
            base(category)
        {
            _category = category;
            _error = null;
            _blankFlag = false;
            // Registering here is what routes the category's change notices to ReceiveWeakEvent
            // below.
            WeakEventManagerForAFChanges.AddListener(category, this);
        }

        #region Overrides of AFNamedObjectWrapper<AFCategory>

        public override string Name
        {
            get
            {
                return _blankFlag ? string.Empty : AFObject.Name;
            }

            set
            {
                // Example: if AF throws for "", the AF name stays as it was, the message is
                // stored, the blank flag is set, and Name then reads "" while CategoryNameError
                // holds the message.
                try
                {
                    AFObject.Name = value;
                    _error = null;
                    _blankFlag = false;
                    OnPropertyChanged(nameof(Name));
                }
                catch (Exception ex)
                {
                    _error = ex.Message;
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        _blankFlag = true;
                    }
                }
                // Raised on both success and failure, so the message shows up or clears.
                OnPropertyChanged(nameof(CategoryNameError));
            }
        }

        #endregion

        #region Public

        public string Description
        {
            get
            {
                // A deleted category shows an empty description instead of its last value.
                return _category.IsDeleted == true ? string.Empty : _category.Description; 
            }
            set
            {
                _category.Description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public string CategoryNameError
        {
            get { return _error; }
        }

        #endregion

        #region IWeakEventListener implementation

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if((e as AFChangedEventArgs) != null)
            {
                // Any AFChangedEventArgs refreshes both Name and Description; other event args are
                // ignored, yet true is still returned.
                this.OnPropertyChanged(nameof(Name));
                this.OnPropertyChanged(nameof(Description));
            }

            return true;
        }

        #endregion
    }
}
