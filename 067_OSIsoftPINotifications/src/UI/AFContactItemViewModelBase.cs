using System;
using System.Windows.Media;
using OSIsoft.AF;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A contact (AFContact) shown as a node of the contacts tree.
    /// </summary>
    public abstract class AFContactItemViewModelBase : ViewModelBase, ITreeNodeViewModel
    {
        protected AFContactItemViewModelBase(AFContact afContact)
        {
            if (afContact == null)
            {
                throw new ArgumentNullException(nameof(afContact));
            }
            AFContact = afContact;
        }

        /// <summary>
        /// The contact this node shows.
        /// </summary>
        public AFContact AFContact { get; private set; }

        public string Name
        {
            get { return AFContact.Name; }
        }

        public ImageSource Icon
        {
            get { return ImageHelper.GetIndividualIcon(Guid.Empty); }
        }

        /// <summary>
        /// Called when one of the contact's notification contact templates changed: the bindings read the contact again.
        /// </summary>
        public virtual void Refresh()
        {
            OnPropertyChanged(string.Empty);
        }
    }
}
