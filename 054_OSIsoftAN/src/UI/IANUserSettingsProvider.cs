/*
 * Loads and saves per-user settings of type T.
 */
namespace OSIsoft.AN.UI
{
    internal interface IANUserSettingsProvider<T>
    {
        T GetUserSettings();

        void SaveUserSettings(T data);
    }
}
