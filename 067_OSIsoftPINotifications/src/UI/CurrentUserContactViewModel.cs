/*
 * Tree node for the current user's AF contact, adding nothing to its base class.
 */
using OSIsoft.AF;
using System.Windows;

namespace OSIsoft.PINotifications.UI
{
    public class CurrentUserContactViewModel : AFContactItemViewModelBase
    {
        public CurrentUserContactViewModel(AFContact afContact) : base(afContact)
        { }
    }
}
