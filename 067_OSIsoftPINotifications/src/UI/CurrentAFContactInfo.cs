/*
 * Looks up the AF contact of the current user on the PI system given at construction, which must
 * not be null.
 */
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using System;

namespace OSIsoft.PINotifications.UI
{
    public class CurrentAFContactInfo : ICurrentAFContactInfo
    {
        private PISystem _system;
        public CurrentAFContactInfo(PISystem system)
        {
            if (system == null)
                throw new ArgumentNullException("system");

            _system = system;
        }

        public AFContact GetCurrentContact()
        {
            return AFContact.GetCurrentUser(_system);
        }
    }
}
