/*
 * Keeps a per-user dictionary of column-visibility flags, loaded from a file in the user's local
 * folder if it exists and otherwise taken from the given defaults. Any property change on the
 * dictionary writes the whole dictionary back to that file. Read and write failures are logged
 * rather than thrown, and a failed read falls back to the defaults.
 */
using System;
using System.IO;
using OSIsoft.PINotifications.UI;

namespace OSIsoft.AN.UI
{
	internal class ANVisibleColumnUserSettingsFromFileProvider : IANUserSettingsProvider<ObservableDictionary<string, bool>>
	{
		private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();
		private static readonly ANDataIO.Serialization<ObservableDictionary<string, bool>> Serializer = ANDataIO.GetSerializer<ObservableDictionary<string, bool>>(ANDataIO.SerializerTypes.IXmlSerializable);

		private ObservableDictionary<string, bool> _defaultSettings;
		private ObservableDictionary<string, bool> _settings;
		private string _settingsFile;

		public ANVisibleColumnUserSettingsFromFileProvider(string fileName, ObservableDictionary<string, bool> defaultSettings)
		{
			// Only the file name is checked here; the defaults are used without a null check.
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException(nameof(fileName));
			}

			_settingsFile = fileName;
			_defaultSettings = defaultSettings.Copy();
			Initialize();
		}

		/// <summary>
		/// Existence is checked through GetUserLocalPath, while the read goes through the
		/// serializer's UserLocal folder. The change handler is attached to whichever dictionary
		/// ends up in _settings.
		/// </summary>
		public void Initialize()
		{
			// use default if no settings file exists
			if (!File.Exists(ANDataIO.GetUserLocalPath(_settingsFile, false)))
			{
				_settings = _defaultSettings;
			}
			else
			{
				_settings = RetrieveUserSettingsFromFile();
			}

			// any settings updates should be saved
			_settings.PropertyChanged += SettingsDictionary_PropertyChanged;
		}

		/// <summary>
		/// Errors are only logged, so a failed save leaves the in-memory settings and the file out
		/// of step.
		/// </summary>
		public void SaveUserSettings(ObservableDictionary<string, bool> data)
		{
			var result = Serializer.SerializeToFile(data, ANDataIO.Folder.UserLocal, _settingsFile);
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
			var result = Serializer.DeserializeFromFile(ANDataIO.Folder.UserLocal, _settingsFile, 0);
			if (result.IsGood)
			{
				return result.Deserialized;
			}

			_Logger.Error("Could not read column settings from file ({0}), using defaults", result.ErrorMessage);
			// default to some settings, which can be saved at the next change
			return _defaultSettings;
		}

		/// <summary>
		/// Saves _settings as a whole rather than the sender.
		/// </summary>
		private void SettingsDictionary_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			SaveUserSettings(_settings);
		}
	}
}
