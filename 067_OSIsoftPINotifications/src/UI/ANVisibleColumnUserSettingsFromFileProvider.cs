/*
 * Keeps a column-visibility dictionary in step with an XML file in the user-local data folder. The
 * constructor copies the defaults and calls Initialize, which loads the file if it exists and
 * falls back to the defaults when it is missing or cannot be read. Initialize then subscribes to
 * the dictionary's PropertyChanged, so every reported change is written back to the file at once.
 * Save failures are logged rather than thrown.
 */
using System;
using System.ComponentModel;
using System.IO;
using NLog;

namespace OSIsoft.PINotifications.UI
{
    internal class ANVisibleColumnUserSettingsFromFileProvider : IANUserSettingsProvider<ObservableDictionary<string, bool>>
    {
        #region Constructor(s)

        public ANVisibleColumnUserSettingsFromFileProvider(string fileName, ObservableDictionary<string, bool> defaultSettings)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            _settingsFile = fileName;
            // Stores the result of Copy() rather than the caller's dictionary. When no file is
            // loaded, _settings is this same stored object, so edits to the settings also change
            // the defaults held here.
            _defaultSettings = defaultSettings.Copy();
            Initialize();
        }

        #endregion

        #region IANUserSettingsProvider Implementation

        public void Initialize()
        {
            if (!File.Exists(ANDataIO.GetUserLocalPath(_settingsFile, false)))
            {
                _settings = _defaultSettings;
            }
            else
            {
                _settings = RetrieveUserSettingsFromFile();
            }
            _settings.PropertyChanged += new PropertyChangedEventHandler(SettingsDictionary_PropertyChanged);
        }

        public void SaveUserSettings(ObservableDictionary<string, bool> data)
        {
            ANDataIO.Result result = Serializer.SerializeToFile(data, ANDataIO.Folder.UserLocal, _settingsFile);
            if (!result.IsGood)
            {
                _Logger.Error("Error saving column settings data: {0}", result.ErrorMessage);
            }
        }

        public ObservableDictionary<string, bool> GetUserSettings()
        {
            return _settings;
        }

        private ObservableDictionary<string, bool> RetrieveUserSettingsFromFile()
        {
            // A failed read is logged and answered with the defaults instead of an exception, so
            // an unreadable file falls back to default visibility.
            var result = Serializer.DeserializeFromFile(ANDataIO.Folder.UserLocal, _settingsFile, 1);
            if (result.IsGood)
            {
                return result.Deserialized;
            }

            _Logger.Error("Could not read column settings from file ({0}), using defaults", result.ErrorMessage);
            return _defaultSettings;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Saves the whole dictionary on each notification, not just the entry that changed.
        /// </summary>
        void SettingsDictionary_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SaveUserSettings(_settings);
        }

        #endregion

        #region Private Variables

        static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();
        private static readonly ANDataIO.Serialization<ObservableDictionary<string, bool>> Serializer = ANDataIO.GetSerializer<ObservableDictionary<string, bool>>(ANDataIO.SerializerTypes.IXmlSerializable);
        private ObservableDictionary<string, bool> _defaultSettings;
        private ObservableDictionary<string, bool> _settings;
        private string _settingsFile;

        #endregion
    }
}
