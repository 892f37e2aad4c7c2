/*
 * Returns the current AFContact through a single method call.
 */
using OSIsoft.AF;

namespace OSIsoft.PINotifications.UI
{
    public interface ICurrentAFContactInfo
    {
        AFContact GetCurrentContact();
    }
}
