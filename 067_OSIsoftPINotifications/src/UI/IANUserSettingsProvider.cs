/*
 * Generic contract to read and persist one settings object of type T.
 */
using Microsoft.Win32;

namespace OSIsoft.PINotifications.UI
{
    interface IANUserSettingsProvider<T>
    {
        T GetUserSettings();
        void SaveUserSettings(T data);
    }
}
