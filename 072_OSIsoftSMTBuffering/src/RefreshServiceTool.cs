/*
 * Backs a WPF editor for buffering settings, presented as a tree of setting nodes.
 * GlobalSettingsView and ServerSettingsView are the tree nodes. Each holds two observable lists of
 * ServerSetting rows and can show or hide that node's advanced rows. Selecting a node stores it in
 * the BufferSettings object the nodes share. ServerSetting holds one editable value and raises
 * change notifications; for the buffering on/off row it also updates the shared BufferSettings.
 * ServerSettingRule checks typed numeric text against a holder's minimum and maximum. The value
 * converters turn node types into tree icons and turn setting defaults into combo box item lists
 * and indexes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.ServiceProcess;

namespace OSIsoft.SMT.Buffering
{
	public partial class CollectiveConfigurationControl : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// InitializeComponent builds the control's child elements from its XAML markup, so it must
		/// run before anything touches those elements.
		/// </summary>
		public CollectiveConfigurationControl()
		{
			this.InitializeComponent();
		}
	}

	/// <summary>
	/// Tree node for the global settings. Unlike ServerSettingsView, its name comes from a
	/// localized resource, its node type is fixed to Global and its ID cannot be set.
	/// </summary>
	public class GlobalSettingsView : System.ComponentModel.INotifyPropertyChanged, OSIsoft.SMT.Buffering.IBufferSettingsBasic
	{
		private bool _isSelected;

		private bool _showAdvancedConfiguration;

		private bool _showAdvancedDefaultServerConfiguration;

		/// <summary>
		/// Rows for the default server settings. The list starts empty, and replacing it through
		/// the property setter raises no change notification.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting> _defaultServerDisplaySettings = new System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting>();

		private System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting> _displaySettings = new System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting>();

		private string _id = string.Empty;

		/// <summary>
		/// Global node starts expanded, while ServerSettingsView nodes start collapsed because
		/// their auto-property defaults to false.
		/// </summary>
		private bool _isExpanded = true;

		/// <summary>
		/// The shared settings object must not be null, because IsSelected writes this node into
		/// its SelectedItem when the node is selected.
		/// </summary>
		public GlobalSettingsView(OSIsoft.SMT.Buffering.BufferSettings bufferSettings)
		{
			TopLevel = bufferSettings;
		}

		/// <summary>
		/// Builds a new command on each get. It shows or hides every row in DisplaySettings except
		/// AlwaysShow rows and HiddenField rows, which keep their visibility. CanExecute always
		/// returns true. Example: with the flag false, the eligible rows become visible and the
		/// flag turns true; the next run hides them again and sets the flag back to false.
		/// </summary>
		public System.Windows.Input.ICommand ToggleAdvancedConfiguration
		{
			get
			{
				return new OSIsoft.SMT.Buffering.DelegateCommand(new System.Action<object>((object x) =>
				{
					// The loop reads the old flag value, so the rows must be updated before the
					// flag is flipped below; reversing the order would set every row to the wrong
					// state.
					foreach (OSIsoft.SMT.Buffering.ServerSetting serverSetting in DisplaySettings)
					{
						if (serverSetting.AlwaysShow || serverSetting.DisplayTemplate == OSIsoft.SMT.Buffering.ServerSettingDisplayTemplate.HiddenField)
						{
							continue;
						}
						serverSetting.IsVisible = !_showAdvancedConfiguration;
					}
					// Flipping through the property rather than the field raises the
					// ShowAdvancedConfiguration change notification for bound controls.
					ShowAdvancedConfiguration = !_showAdvancedConfiguration;
				}), new System.Predicate<object>((object y) =>
				{
					return true;
				}));
			}
		}

		/// <summary>
		/// Same toggle as ToggleAdvancedConfiguration, but applied to the default server rows and
		/// their own independent flag.
		/// </summary>
		public System.Windows.Input.ICommand ToggleAdvancedDefaultServerConfiguration
		{
			get
			{
				return new OSIsoft.SMT.Buffering.DelegateCommand(new System.Action<object>((object x) =>
				{
					foreach (OSIsoft.SMT.Buffering.ServerSetting serverSetting in DefaultServerDisplaySettings)
					{
						if (serverSetting.AlwaysShow || serverSetting.DisplayTemplate == OSIsoft.SMT.Buffering.ServerSettingDisplayTemplate.HiddenField)
						{
							continue;
						}
						serverSetting.IsVisible = !_showAdvancedDefaultServerConfiguration;
					}
					ShowAdvancedDefaultServerConfiguration = !_showAdvancedDefaultServerConfiguration;
				}), new System.Predicate<object>((object y) =>
				{
					return true;
				}));
			}
		}

		/// <summary>
		/// Notifies only on a real change, so setting the current value again raises nothing.
		/// </summary>
		public bool ShowAdvancedDefaultServerConfiguration
		{
			get
			{
				return _showAdvancedDefaultServerConfiguration;
			}
			set
			{
				if (_showAdvancedDefaultServerConfiguration != value)
				{
					_showAdvancedDefaultServerConfiguration = value;
					OnPropertyChanged("ShowAdvancedDefaultServerConfiguration");
				}
			}
		}

		/// <summary>
		/// The setter raises no notification, so controls bound to the old collection keep showing
		/// it until they re-read the property.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting> DisplaySettings
		{
			get
			{
				return _displaySettings;
			}
			set
			{
				_displaySettings = value;
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting> DefaultServerDisplaySettings
		{
			get
			{
				return _defaultServerDisplaySettings;
			}
			set
			{
				_defaultServerDisplaySettings = value;
			}
		}

		public OSIsoft.SMT.Buffering.BufferSettings TopLevel { get; private set; }

		public System.Collections.Generic.Dictionary<OSIsoft.SMT.Buffering.ServerSettingType, object> HiddenFields { get; set; }

		/// <summary>
		/// The getter always returns true and the setter discards its value, so the global node
		/// always reports buffering as enabled, whatever is assigned.
		/// </summary>
		public bool IsBufferingEnabledForThisNode
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool ShowAdvancedConfiguration
		{
			get
			{
				return _showAdvancedConfiguration;
			}
			set
			{
				if (_showAdvancedConfiguration != value)
				{
					_showAdvancedConfiguration = value;
					OnPropertyChanged("ShowAdvancedConfiguration");
				}
			}
		}

		/// <summary>
		/// Selecting the node registers it as the shared SelectedItem. Deselecting leaves
		/// SelectedItem unchanged, so another node has to take the selection over.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					OnPropertyChanged("IsSelected");
					if (_isSelected)
					{
						TopLevel.SelectedItem = this;
					}
				}
			}
		}

		public string Name
		{
			get
			{
				// Display name comes from the resources, so it follows the UI culture rather than
				// any stored value.
				return OSIsoft.SMT.Buffering.Properties.Resources.Global;
			}
		}

		/// <summary>
		/// Nothing in this class assigns _id, so ID stays the empty string it was initialised with.
		/// </summary>
		public string ID
		{
			get
			{
				return _id;
			}
		}

		public OSIsoft.SMT.Buffering.SettingsNodeType NodeType
		{
			get
			{
				return OSIsoft.SMT.Buffering.SettingsNodeType.Global;
			}
		}

		public object Settings { get; set; }

		public System.Collections.Generic.List<OSIsoft.SMT.Buffering.IBufferSettingsBasic> Members { get; set; }

		/// <summary>
		/// Plain setter without notification, so a change made in code is not pushed to a bound
		/// tree item.
		/// </summary>
		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				_isExpanded = value;
			}
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The string argument is a property name, so it is marked as not for translation.
		/// </summary>
		[System.ComponentModel.Localizable(false)]
		protected void OnPropertyChanged(string name)
		{
			// Copying the event into a local before the null check means that a handler removed on
			// another thread between the check and the call cannot cause a NullReferenceException.
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
			}
		}
	}

	/// <summary>
	/// One editable settings row. It carries its value together with the initial value, default,
	/// bounds, display metadata and the owner window used for dialogs.
	/// </summary>
	public class ServerSetting : System.ComponentModel.INotifyPropertyChanged
	{
		private bool _isVisible;

		private OSIsoft.SMT.Buffering.ServerSettingType _type;

		private bool _isBufferingEnabledForThisNode = true;

		private bool _isEnabled = true;

		private object _value = string.Empty;

		/// <summary>
		/// When isBufferingEnabledForThisNode is null, the row falls back to isEnabled; for
		/// example, passing (null, false) leaves both flags false. alwaysShow forces the row
		/// visible whatever isVisible says.
		/// </summary>
		public ServerSetting(System.Windows.Window owner, OSIsoft.SMT.Buffering.BufferSettings bufferSettings, bool? isBufferingEnabledForThisNode, bool isEnabled, OSIsoft.SMT.Buffering.ServerSettingType type, OSIsoft.SMT.Buffering.ServerSettingUnitType unitType, string name, object value, object defaultValue, object minimum, object maximum, string description, string units, OSIsoft.SMT.Buffering.ServerSettingDisplayTemplate displayTemplate, bool isVisible, bool alwaysShow, bool reverseAuthentication)
		{
			Owner = owner;
			BufferSettings = bufferSettings;
			if (isBufferingEnabledForThisNode.HasValue)
			{
				_isBufferingEnabledForThisNode = isBufferingEnabledForThisNode.Value;
			}
			else
			{
				_isBufferingEnabledForThisNode = isEnabled;
			}
			IsEnabled = isEnabled;
			Type = type;
			UnitType = unitType;
			Name = name;
			// Writing the field instead of Value means construction raises no notification and
			// skips the BufferingOnOff update to BufferSettings. OriginalValue then records this
			// initial value.
			_value = value;
			OriginalValue = _value;
			DefaultValue = defaultValue;
			Minimum = minimum;
			Maximum = maximum;
			Description = description;
			Units = units;
			DisplayTemplate = displayTemplate;
			if (alwaysShow)
			{
				_isVisible = true;
			}
			else
			{
				_isVisible = isVisible;
			}
			AlwaysShow = alwaysShow;
			ReverseAuthentication = reverseAuthentication;
		}

		public object Minimum { get; set; }

		public object Maximum { get; set; }

		/// <summary>
		/// Set once from the constructor's value; later changes to Value do not update it, so it
		/// keeps the value the row was loaded with.
		/// </summary>
		public object OriginalValue { get; set; }

		public OSIsoft.SMT.Buffering.BufferSettings BufferSettings { get; set; }

		public bool ReverseAuthentication { get; set; }

		public OSIsoft.SMT.Buffering.ServerSettingUnitType UnitType { get; set; }

		public OSIsoft.SMT.Buffering.ServerSettingType Type
		{
			get
			{
				return _type;
			}
			set
			{
				if (_type != value)
				{
					_type = value;
					OnPropertyChanged("Type");
				}
			}
		}

		/// <summary>
		/// Inverts the value only when it currently holds a boxed bool; any other value is left
		/// unchanged. It assigns through Value, so notification and the BufferingOnOff side effect
		/// still run.
		/// </summary>
		public System.Windows.Input.ICommand ToggleValueCommand
		{
			get
			{
				return new OSIsoft.SMT.Buffering.DelegateCommand(new System.Action<object>((object x) =>
				{
					if (_value is bool)
					{
						Value = !(bool)_value;
					}
				}), new System.Predicate<object>((object y) =>
				{
					return true;
				}));
			}
		}

		public System.Windows.Window Owner { get; set; }

		/// <summary>
		/// Opens a folder picker that starts at the current value's text and is owned by the row's
		/// WPF window, passed as the dialog owner after conversion by Win32Window.GetIWin32Window.
		/// Only an OK result with a non-empty path replaces Value; cancelling keeps the old value.
		/// </summary>
		public System.Windows.Input.ICommand ShowFolderBrowserCommand
		{
			get
			{
				return new OSIsoft.SMT.Buffering.DelegateCommand(new System.Action<object>((object x) =>
				{
					var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
					folderBrowserDialog.ShowNewFolderButton = true;
					folderBrowserDialog.Description = OSIsoft.SMT.Buffering.Properties.Resources.Select_the_folder_to_use_for_the_PI_Buffering_queue_location_;
					// A null value leaves the dialog's starting path at its default instead of
					// calling ToString on null.
					if (_value != null)
					{
						folderBrowserDialog.SelectedPath = _value.ToString();
					}
					var result = folderBrowserDialog.ShowDialog(OSIsoft.SMT.Buffering.Win32Window.GetIWin32Window(Owner));
					if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
					{
						Value = folderBrowserDialog.SelectedPath;
					}
				}), new System.Predicate<object>((object y) =>
				{
					return true;
				}));
			}
		}

		public bool IsBufferingEnabledForThisNode
		{
			get
			{
				return _isBufferingEnabledForThisNode;
			}
			set
			{
				if (value != _isBufferingEnabledForThisNode)
				{
					_isBufferingEnabledForThisNode = value;
					OnPropertyChanged("IsBufferingEnabledForThisNode");
				}
			}
		}

		public bool IsEnabled
		{
			get
			{
				return _isEnabled;
			}
			set
			{
				if (value != _isEnabled)
				{
					_isEnabled = value;
					OnPropertyChanged("IsEnabled");
				}
			}
		}

		public bool AlwaysShow { get; set; }

		public OSIsoft.SMT.Buffering.ServerSettingDisplayTemplate DisplayTemplate { get; private set; }

		public string Name { get; private set; }

		public string Description { get; private set; }

		public string Units { get; private set; }

		/// <summary>
		/// Raises IsVisible only on a real change, which lets the advanced toggles set every row
		/// without raising redundant notifications.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				if (_isVisible != value)
				{
					_isVisible = value;
					OnPropertyChanged("IsVisible");
				}
			}
		}

		public object DefaultValue { get; set; }

		/// <summary>
		/// Both sides are object, so != compares references. Two separately boxed equal numbers, or
		/// two distinct equal strings, count as a change and raise the notification again.
		/// </summary>
		public object Value
		{
			get
			{
				return _value;
			}
			set
			{
				if (_value != value)
				{
					_value = value;
					OnPropertyChanged("Value");
					// Only the buffering on/off row feeds the shared IsBufferingEnabled flag. The
					// condition reduces to onOff != Off: for example Off gives false, while On and
					// Default both give true. A value that is not an OnOff at all, including null,
					// enables buffering.
					if (DisplayTemplate == OSIsoft.SMT.Buffering.ServerSettingDisplayTemplate.BufferingOnOff)
					{
						if (_value is OSIsoft.SMT.Buffering.BufferSettings.OnOff)
						{
							OSIsoft.SMT.Buffering.BufferSettings.OnOff onOff = (OSIsoft.SMT.Buffering.BufferSettings.OnOff)_value;
							BufferSettings.IsBufferingEnabled = (OSIsoft.SMT.Buffering.BufferSettings.OnOff.Default == onOff || OSIsoft.SMT.Buffering.BufferSettings.OnOff.Off != onOff);
						}
						else
						{
							BufferSettings.IsBufferingEnabled = true;
						}
					}
				}
			}
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		[System.ComponentModel.Localizable(false)]
		protected void OnPropertyChanged(string name)
		{
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
			}
		}
	}

	/// <summary>
	/// WPF validation for text typed into numeric setting fields. SettingValueHolder must be set
	/// before Validate runs, because the setting type, minimum and maximum all come from it.
	/// </summary>
	public class ServerSettingRule : System.Windows.Controls.ValidationRule
	{
		public OSIsoft.SMT.Buffering.ValueHolder SettingValueHolder { get; set; }

		public override System.Windows.Controls.ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			OSIsoft.SMT.Buffering.ServerSettingType type = this.SettingValueHolder.SettingType;
			switch (type)
            {
                // The error period is checked like the other numeric settings, except that Maximum
                // is divided by 3600 before the upper-bound test and the message shows that
                // divided figure; Minimum is compared undivided. Example: a Maximum of 86400
                // allows at most 24.
                case OSIsoft.SMT.Buffering.ServerSettingType.GlobalQueueCapacityErrorPeriod:
						// Null or empty input is accepted as valid, so clearing the field never
						// shows an error.
						if (value != null && value.ToString() != string.Empty)
						{
							string valueString = value.ToString();
							// Rejecting any non-digit character catches signs, spaces and decimal
							// points before parsing. char.IsDigit also accepts decimal digits from
							// other scripts, which uint.TryParse then rejects, so those inputs get
							// the out-of-range message instead.
							if (valueString.ToCharArray().Where(x => !char.IsDigit(x)).Any())
							{
								return new System.Windows.Controls.ValidationResult(false, OSIsoft.SMT.Buffering.Properties.Resources.Illegal_characters_specified__value_must_be_numeric_);
							}
							uint valueUint;
							// Once every character is a digit, parsing fails only for such
							// non-ASCII digits or for numbers above uint.MaxValue (4294967295).
							bool success = uint.TryParse(valueString, out valueUint);
							if (!success)
							{
								return new System.Windows.Controls.ValidationResult(false, OSIsoft.SMT.Buffering.Properties.Resources.Illegal_value_specified__value_is_outside_of_allowable_range_);
							}
							// Each bound is applied only when it is stored as a boxed uint. A
							// bound held as int, as another type or as null skips that check
							// entirely.
							if (SettingValueHolder.Minimum is uint)
							{
								if (valueUint < (uint)SettingValueHolder.Minimum)
									return new System.Windows.Controls.ValidationResult(false, string.Format(OSIsoft.SMT.Buffering.Properties.Resources.Illegal_value_specified__value_is_less_than_minimum_allowed___0___, SettingValueHolder.Minimum));
							}
							if (SettingValueHolder.Maximum is uint)
							{
								// Integer division truncates, so a Maximum of 3599 becomes 0 and
								// then only 0 passes.
								if (valueUint > (uint)SettingValueHolder.Maximum / 3600)
									return new System.Windows.Controls.ValidationResult(false, string.Format(OSIsoft.SMT.Buffering.Properties.Resources.Illegal_value_specified__value_is_greater_than_maximum_allowed___0___, (uint)SettingValueHolder.Maximum / 3600));
							}
							return new System.Windows.Controls.ValidationResult(true, null);
						}
						else
						{
							return new System.Windows.Controls.ValidationResult(true, null);
						}
                // Shared numeric check for these settings: digits only, parseable as uint, and
                // within Minimum and Maximum as stored. Example: with Minimum 1 and Maximum 60,
                // "0" fails as below minimum, "61" fails as above maximum, "abc" fails as
                // non-numeric, and "" passes.
                case OSIsoft.SMT.Buffering.ServerSettingType.GlobalRegCheckInterval:
                case OSIsoft.SMT.Buffering.ServerSettingType.GlobalFlushCycle:
                case OSIsoft.SMT.Buffering.ServerSettingType.GlobalPauseRate:
                case OSIsoft.SMT.Buffering.ServerSettingType.GlobalQueueCapacitySamplePeriod:
                case OSIsoft.SMT.Buffering.ServerSettingType.GlobalQueueCapacityWarningPeriod:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerQueueSize:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerQueuePageSize:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerConnectionTimeout:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerPostTimeout:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerRegistrationTimeout:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerMaxPostRate:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerRetryRate:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerSendRate:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerOptimizationTriggerEvents:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerOptimizationTriggerQueueNotEmpty:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerPostRateSmoothTime:
						if (value != null && value.ToString() != string.Empty)
						{
							string valueString = value.ToString();
							if (valueString.ToCharArray().Where(x => !char.IsDigit(x)).Any())
							{
								return new System.Windows.Controls.ValidationResult(false, OSIsoft.SMT.Buffering.Properties.Resources.Illegal_characters_specified__value_must_be_numeric_);
							}
							uint valueUint;
							bool success = uint.TryParse(valueString, out valueUint);
							if (!success)
							{
								return new System.Windows.Controls.ValidationResult(false, OSIsoft.SMT.Buffering.Properties.Resources.Illegal_value_specified__value_is_outside_of_allowable_range_);
							}
							if (SettingValueHolder.Minimum is uint)
							{
								if (valueUint < (uint)SettingValueHolder.Minimum)
									return new System.Windows.Controls.ValidationResult(false, string.Format(OSIsoft.SMT.Buffering.Properties.Resources.Illegal_value_specified__value_is_less_than_minimum_allowed___0___, SettingValueHolder.Minimum));
							}
							if (SettingValueHolder.Maximum is uint)
							{
								if (valueUint > (uint)SettingValueHolder.Maximum)
									return new System.Windows.Controls.ValidationResult(false, string.Format(OSIsoft.SMT.Buffering.Properties.Resources.Illegal_value_specified__value_is_greater_than_maximum_allowed___0___, SettingValueHolder.Maximum));
							}
							return new System.Windows.Controls.ValidationResult(true, null);
						}
						else
						{
							return new System.Windows.Controls.ValidationResult(true, null);
						}
                // These two types, like every type not listed, are accepted without any check.
                case OSIsoft.SMT.Buffering.ServerSettingType.GlobalBuffering:
                case OSIsoft.SMT.Buffering.ServerSettingType.ServerPointErrorsToIgnore:
						return new System.Windows.Controls.ValidationResult(true, null);						
                default:
						return new System.Windows.Controls.ValidationResult(true, null);
			}
		}
	}

	/// <summary>
	/// Tree node for a collective or a member server. Unlike the global node, its name, ID and node
	/// type are settable, and it keeps real buffering flags.
	/// </summary>
	public class ServerSettingsView : System.ComponentModel.INotifyPropertyChanged, OSIsoft.SMT.Buffering.IBufferSettingsBasic
	{
		private string _id;
		private bool _isSelected;
		private string _name;
		private bool _showAdvancedConfiguration;
		private bool _showAdvancedDefaultServerConfiguration;
		private System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting> _defaultServerDisplaySettings = new System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting>();
		private System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting> _displaySettings = new System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting>();
		/// <summary>
		/// Both buffering flags start true and notify only when they actually change.
		/// </summary>
		private bool _isBufferingEnabledForThisNode = true;
		private bool _isBufferingEnabledInINI = true;
		/// <summary>
		/// TopLevel must be non-null, because selecting this node writes it into the shared
		/// SelectedItem.
		/// </summary>
		public ServerSettingsView(OSIsoft.SMT.Buffering.BufferSettings bufferSettings)
		{
			TopLevel = bufferSettings;
		}

		public bool IsBufferingEnabledInINI
		{
			get
			{
				return _isBufferingEnabledInINI;
			}
			set
			{
				if (value != _isBufferingEnabledInINI)
				{
					_isBufferingEnabledInINI = value;
					OnPropertyChanged("IsBufferingEnabledInINI");
				}
			}
		}

		/// <summary>
		/// Same advanced-row toggle as in GlobalSettingsView: rows are updated from the old flag
		/// before the flag flips, and AlwaysShow and HiddenField rows are skipped.
		/// </summary>
		public System.Windows.Input.ICommand ToggleAdvancedConfiguration
		{
			get
			{
				return new OSIsoft.SMT.Buffering.DelegateCommand(new System.Action<object>((object x) =>
				{
					foreach (OSIsoft.SMT.Buffering.ServerSetting serverSetting in DisplaySettings)
					{
						if (serverSetting.AlwaysShow || serverSetting.DisplayTemplate == OSIsoft.SMT.Buffering.ServerSettingDisplayTemplate.HiddenField)
						{
							continue;
						}
						serverSetting.IsVisible = !_showAdvancedConfiguration;
					}
					ShowAdvancedConfiguration = !_showAdvancedConfiguration;
				}), new System.Predicate<object>((object y) =>
				{
					return true;
				}));
			}
		}

		/// <summary>
		/// Toggles the default server rows using a flag separate from the one used for
		/// DisplaySettings.
		/// </summary>
		public System.Windows.Input.ICommand ToggleAdvancedDefaultServerConfiguration
		{
			get
			{
				return new OSIsoft.SMT.Buffering.DelegateCommand(new System.Action<object>((object x) =>
				{
					foreach (OSIsoft.SMT.Buffering.ServerSetting serverSetting in DefaultServerDisplaySettings)
					{
						if (serverSetting.AlwaysShow || serverSetting.DisplayTemplate == OSIsoft.SMT.Buffering.ServerSettingDisplayTemplate.HiddenField)
						{
							continue;
						}
						serverSetting.IsVisible = !_showAdvancedDefaultServerConfiguration;
					}
					ShowAdvancedDefaultServerConfiguration = !_showAdvancedDefaultServerConfiguration;
				}), new System.Predicate<object>((object y) =>
				{
					return true;
				}));
			}
		}

		public System.Collections.Generic.Dictionary<OSIsoft.SMT.Buffering.ServerSettingType, object> HiddenFields { get; set; }

		public System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting> DisplaySettings
		{
			get
			{
				return _displaySettings;
			}
			set
			{
				_displaySettings = value;
			}
		}

		public bool IsBufferingEnabledForThisNode
		{
			get
			{
				return _isBufferingEnabledForThisNode;
			}
			set
			{
				if (value != _isBufferingEnabledForThisNode)
				{
					_isBufferingEnabledForThisNode = value;
					OnPropertyChanged("IsBufferingEnabledForThisNode");
				}
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public string ID
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public bool ShowAdvancedConfiguration
		{
			get
			{
				return _showAdvancedConfiguration;
			}
			set
			{
				if (_showAdvancedConfiguration != value)
				{
					_showAdvancedConfiguration = value;
					OnPropertyChanged("ShowAdvancedConfiguration");
				}
			}
		}

		public bool ShowAdvancedDefaultServerConfiguration
		{
			get
			{
				return _showAdvancedDefaultServerConfiguration;
			}
			set
			{
				if (_showAdvancedDefaultServerConfiguration != value)
				{
					_showAdvancedDefaultServerConfiguration = value;
					OnPropertyChanged("ShowAdvancedDefaultServerConfiguration");
				}
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<OSIsoft.SMT.Buffering.ServerSetting> DefaultServerDisplaySettings
		{
			get
			{
				return _defaultServerDisplaySettings;
			}
			set
			{
				_defaultServerDisplaySettings = value;
			}
		}

		/// <summary>
		/// Settable, unlike the global node's fixed Global type; the icon converters below read
		/// this value.
		/// </summary>
		public OSIsoft.SMT.Buffering.SettingsNodeType NodeType { get; set; }

		public object Settings { get; set; }

		public System.Collections.Generic.List<OSIsoft.SMT.Buffering.IBufferSettingsBasic> Members { get; set; }

		public OSIsoft.SMT.Buffering.BufferSettings TopLevel { get; private set; }

		/// <summary>
		/// On becoming selected, the node makes itself the shared SelectedItem; deselection does
		/// not clear it.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					OnPropertyChanged("IsSelected");
					if (_isSelected)
					{
						TopLevel.SelectedItem = this;
					}
				}
			}
		}

		/// <summary>
		/// Auto-property without notification; it defaults to false, so server nodes start
		/// collapsed.
		/// </summary>
		public bool IsExpanded { get; set; }

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		[System.ComponentModel.Localizable(false)]
		protected void OnPropertyChanged(string name)
		{
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
			}
		}
	}

	/// <summary>
	/// Picks a tree icon for a node type. A value that is not a SettingsNodeType yields null, and
	/// Member or any unlisted type gets the server image.
	/// </summary>
	class NodeTypeToImageValueConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(value is OSIsoft.SMT.Buffering.SettingsNodeType))
				return null;
			switch ((OSIsoft.SMT.Buffering.SettingsNodeType)value)
			{
				case OSIsoft.SMT.Buffering.SettingsNodeType.Global:
					return Globals.ImageGlobalSettings16;
				case OSIsoft.SMT.Buffering.SettingsNodeType.Collective:
					return Globals.ImageCollective;
				case OSIsoft.SMT.Buffering.SettingsNodeType.Member:
				default:
					return Globals.ImageServer;
			}
		}

		/// <summary>
		/// One-way only; binding a value back throws NotSupportedException.
		/// </summary>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}

		#endregion
	}

	/// <summary>
	/// Expects the node type at index 0 and two flags at indexes 1 and 2. Only when both flags are
	/// true bools does the node get its plain icon; a false or non-bool in either slot gives the
	/// icon with a down arrow laid over it. A non-node-type first value yields null before indexes
	/// 1 and 2 are read.
	/// </summary>
	class NodeTypeAndEnabledToImageValueConverter : System.Windows.Data.IMultiValueConverter
	{
		#region IMultiValueConverter Members

		public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(values[0] is OSIsoft.SMT.Buffering.SettingsNodeType))
				return null;
			if (values[1] is bool &&
				(bool)values[1] &&
				values[2] is bool &&
				(bool)values[2])
			{
				switch ((OSIsoft.SMT.Buffering.SettingsNodeType)values[0])
				{
					case OSIsoft.SMT.Buffering.SettingsNodeType.Global:
						return Globals.ImageGlobalSettings16;
					case OSIsoft.SMT.Buffering.SettingsNodeType.Collective:
						return Globals.ImageCollective;
					case OSIsoft.SMT.Buffering.SettingsNodeType.Member:
					default:
						return Globals.ImageServer;
				}
			}
			else
			{
				// Children of a DrawingGroup are drawn in the order they are added. The node icon
				// goes in first and the arrow last, in the same 16x16 rectangle, so the arrow sits
				// on top.
				System.Windows.Media.DrawingGroup drawingGroup = new System.Windows.Media.DrawingGroup();
				switch ((OSIsoft.SMT.Buffering.SettingsNodeType)values[0])
				{
					case OSIsoft.SMT.Buffering.SettingsNodeType.Global:
						drawingGroup.Children.Add(new System.Windows.Media.ImageDrawing(Globals.ImageGlobalSettings16, new System.Windows.Rect(0, 0, 16, 16)));
						break;
					case OSIsoft.SMT.Buffering.SettingsNodeType.Collective:
						drawingGroup.Children.Add(new System.Windows.Media.ImageDrawing(Globals.ImageCollective, new System.Windows.Rect(0, 0, 16, 16)));
						break;
					case OSIsoft.SMT.Buffering.SettingsNodeType.Member:
					default:
						drawingGroup.Children.Add(new System.Windows.Media.ImageDrawing(Globals.ImageServer, new System.Windows.Rect(0, 0, 16, 16)));
						break;
				}
				drawingGroup.Children.Add(new System.Windows.Media.ImageDrawing(Globals.ImageDownArrow, new System.Windows.Rect(0, 0, 16, 16)));
				return new System.Windows.Media.DrawingImage(drawingGroup);
			}
		}

		public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}

		#endregion
	}

	/// <summary>
	/// Builds the authentication combo items. Item 0 is the default option's "(default)" label and
	/// is followed by three fixed entries, so indexes 1 to 3 match the mapping in
	/// AuthenticationOptionsToComboBoxValueConverter.
	/// </summary>
	class AuthenticationOptionsItemsSourceValueConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			OSIsoft.SMT.Buffering.ServerSetting serverSetting = value as OSIsoft.SMT.Buffering.ServerSetting;
			if (serverSetting == null)
				return null;
			List<string> items = new List<string>(4);
			// The unboxing cast throws if DefaultValue is null. A default of
			// AuthenticationOptions.Default has no case of its own and falls through to the "Any
			// (default)" label.
			switch ((OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions)serverSetting.DefaultValue)
			{
				case OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.WindowsAuthentication:
					items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Windows_authentication__default_);
					break;
				case OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.PITrust:
					items.Add(OSIsoft.SMT.Buffering.Properties.Resources.PI_trust__default_);
					break;
				case OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.Any:
				default:
					items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Any__default_);
					break;
			}
			items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Windows_authentication);
			items.Add(OSIsoft.SMT.Buffering.Properties.Resources.PI_trust);
			items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Any);
			return items;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
		#endregion
	}

	/// <summary>
	/// Maps authentication options to combo indexes and back. Default, null and non-enum input map
	/// to index 0; an index that is not an int, or is outside 1 to 3, maps back to Default.
	/// Example: WindowsAuthentication goes to 1 and 1 comes back as WindowsAuthentication.
	/// </summary>
	class AuthenticationOptionsToComboBoxValueConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return 0;

			if (value is OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions)
			{
				switch ((OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions)value)
				{
					case OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.WindowsAuthentication:
						return 1;
					case OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.PITrust:
						return 2;
					case OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.Any:
						return 3;
					case OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.Default:
					default:
						return 0;
				}
			}

			return 0;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is int)
			{
				switch ((int)value)
				{
					case 1:
						return OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.WindowsAuthentication;
					case 2:
						return OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.PITrust;
					case 3:
						return OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.Any;
					case 0:
					default:
						return OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.Default;
				}
			}

			return OSIsoft.SMT.Buffering.BufferSettings.AuthenticationOptions.Default;
		}
		#endregion
	}

	/// <summary>
	/// OnOff rows get just On and Off. Other rows also get a leading default entry, labelled On
	/// unless the default is Off. Example: a DefaultValue of Off gives "Off (default)", "On",
	/// "Off". DefaultValue is unboxed only in that second branch, and the cast throws if it is
	/// null.
	/// </summary>
	class OnOffDefaultItemsSourceValueConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			OSIsoft.SMT.Buffering.ServerSetting serverSetting = value as OSIsoft.SMT.Buffering.ServerSetting;
			if (serverSetting == null)
				return null;
			List<string> items;
			if (serverSetting.UnitType == OSIsoft.SMT.Buffering.ServerSettingUnitType.OnOff)
			{
				items = new List<string>(2);
			}
			else
			{
				items = new List<string>(3);
				OSIsoft.SMT.Buffering.BufferSettings.OnOff onOffDefault = (OSIsoft.SMT.Buffering.BufferSettings.OnOff)serverSetting.DefaultValue;
				if (onOffDefault == OSIsoft.SMT.Buffering.BufferSettings.OnOff.Default ||
				   onOffDefault != OSIsoft.SMT.Buffering.BufferSettings.OnOff.Off)
				{
					items.Add(OSIsoft.SMT.Buffering.Properties.Resources.On__default_);
				}
				else
				{
					items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Off__default_);
				}
			}
			items.Add(OSIsoft.SMT.Buffering.Properties.Resources.On);
			items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Off);
			return items;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}

		#endregion
	}

	/// <summary>
	/// Same layout as OnOffDefaultItemsSourceValueConverter with Allowed/Disallowed labels. The
	/// default is still read as an OnOff value, and anything other than Off counts as allowed.
	/// </summary>
	class AllowDisallowDefaultItemsSourceValueConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			OSIsoft.SMT.Buffering.ServerSetting serverSetting = value as OSIsoft.SMT.Buffering.ServerSetting;
			if (serverSetting == null)
				return null;
			List<string> items;
			if (serverSetting.UnitType == OSIsoft.SMT.Buffering.ServerSettingUnitType.OnOff)
			{
				items = new List<string>(2);
			}
			else
			{
				items = new List<string>(3);
				OSIsoft.SMT.Buffering.BufferSettings.OnOff onOffDefault = (OSIsoft.SMT.Buffering.BufferSettings.OnOff)serverSetting.DefaultValue;
				if (onOffDefault == OSIsoft.SMT.Buffering.BufferSettings.OnOff.Default ||
					onOffDefault != OSIsoft.SMT.Buffering.BufferSettings.OnOff.Off)
				{
					items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Allowed__default_);
				}
				else
				{
					items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Disallowed__default_);
				}
			}
			items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Allowed);
			items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Disallowed);
			return items;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
		#endregion
	}

	class AFSDKBufferStateItemsSourceValueConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members
		/// <summary>
		/// The argument only has to be a ServerSetting, otherwise the result is null. The three
		/// buffer-state items are the same for every row.
		/// </summary>
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			OSIsoft.SMT.Buffering.ServerSetting serverSetting = value as OSIsoft.SMT.Buffering.ServerSetting;
			if (serverSetting == null)
				return null;
			List<string> items = new List<string>(3);
			items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Buffer_if_possible__default_);
			items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Always_buffer);
			items.Add(OSIsoft.SMT.Buffering.Properties.Resources.Do_not_buffer);
			return items;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
		#endregion
	}
}
