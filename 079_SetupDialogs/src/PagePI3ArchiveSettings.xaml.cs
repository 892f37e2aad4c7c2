/*
 * Drives the dialog that edits historical archive settings: whether archives are created
 * automatically, the prefix for automatic archive names, how many fixed archives to create, and
 * the default archive size. The constructor copies the current values from the parent
 * PI3ArchiveSettingsSummaryViewModel, then computes the free space and the resulting maximum
 * archive count. Later edits update derived display values through the property setters. OK writes
 * the values back to the parent only when the size, fixed-count and prefix rules all pass, then
 * refreshes the data view model's MSI variables and closes the view. Every change notification
 * goes through the wizard's RunOnUIThread.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;

namespace SetupDialogs
{
	public class PI3ArchiveSettingsViewModel : System.ComponentModel.INotifyPropertyChanged
	{
		public enum AutoArchivingEnabledEnum
		{
			Yes,
			No
		}

		/// <summary>
		/// Order matters here. m_ParentViewModel must be set before any setter raises a
		/// notification, and the free-space validation result must exist before
		/// SetMaximumNumberOfArchives reads its IsValid. Setting DefaultArchiveSizeInMB from the
		/// parent recomputes the maximum again from the parsed string.
		/// </summary>
		public PI3ArchiveSettingsViewModel(PI3ArchiveSettingsSummaryViewModel parent, PI3ArchiveSettingsView view)
		{
			m_ParentViewModel = parent;
			m_View = view;
			MinimumNumberOfFixedArchives = 2;
			// m_AutoArchivingEnabled starts null, so this assignment always runs the setter body
			// and sets both visibilities.
			AutoArchivingEnabled = parent.GetAutoCreateArchivesForHistoricSet() ? AutoArchivingEnabledEnum.Yes : AutoArchivingEnabledEnum.No;
			ValidationResultForCalculatingFreeSpaceForHistoricalArchives = SetAvailableMBForHistoricalArchives();
			if (ValidationResultForCalculatingFreeSpaceForHistoricalArchives.IsValid == false)
				Logger.LogMessage("Error, unable to set available MB for historical archives. Validation result: {0}", ValidationResultForCalculatingFreeSpaceForHistoricalArchives.ErrorContent);
			SetMaximumNumberOfArchives(parent.DefaultSizeOfArchivesInMb);
			PrefixForAutoArchiveNames = parent.PrefixForAutoArchiveNames;
			NumberOfFixedArchives = parent.NumberOfFixedArchivesToBeCreated.ToString();
			DefaultArchiveSizeInMB = parent.DefaultSizeOfArchivesInMb.ToString();
			SetGBAvailableText();
		}

		public PI3ArchiveSettingsSummaryViewModel GetParentViewModel()
		{
			return m_ParentViewModel;
		}


		/// <summary>
		/// Resets the available space to 0 first, so any failed check below leaves it at 0. The
		/// space is only read once all three path view models exist and each path names a valid
		/// drive.
		/// </summary>
		System.Windows.Controls.ValidationResult SetAvailableMBForHistoricalArchives()
		{
			AvailableMBForHistoricalArchives = 0;

			PI3DataViewModel parentViewModel = m_ParentViewModel.GetPI3DataViewModel();

			MSIVariableViewModel historicalArchivePath = parentViewModel.GetHistoricalArchivePathVariableViewModel();
			MSIVariableViewModel futureArchivePath = parentViewModel.GetFutureArchivePathVariableViewModel();
			MSIVariableViewModel queuePath = parentViewModel.GetQueuePathVariableViewModel();
			
			if (historicalArchivePath == null)
				return new System.Windows.Controls.ValidationResult(false, "The historical archive path view model is null");
			if (futureArchivePath == null)
				return new System.Windows.Controls.ValidationResult(false, "The future archive path view model is null");
			if (queuePath == null)
				return new System.Windows.Controls.ValidationResult(false, "The queue path view model is null");

			if (PathHelper.DoesPathContainValidDrive(historicalArchivePath.Value) == false)
				return new System.Windows.Controls.ValidationResult(false, string.Format("The historical archive path {0} does not correspond to a valid drive", historicalArchivePath.Value));
			if (PathHelper.DoesPathContainValidDrive(futureArchivePath.Value) == false)
				return new System.Windows.Controls.ValidationResult(false, string.Format("The future archive path {0} does not correspond to a valid drive", futureArchivePath.Value));
			if (PathHelper.DoesPathContainValidDrive(queuePath.Value) == false)
				return new System.Windows.Controls.ValidationResult(false, string.Format("The queue path {0} does not correspond to a valid drive", queuePath.Value));

			AvailableMBForHistoricalArchives = m_ParentViewModel.GetWizard().PublicViews.pi3DataViewModel.GetMbAvailableForHistoricalArchives();
			
			return new System.Windows.Controls.ValidationResult(true, null);
		}

		public int MinimumNumberOfFixedArchives { get; set; }

		public System.Windows.Controls.ValidationResult ValidationResultForCalculatingFreeSpaceForHistoricalArchives { get; set; }
		public int AvailableMBForHistoricalArchives { get; set; }

		MaximumNumberOfHistoricalArchivesRule m_MaximumNumberOfHistoricalArchivesRule = new MaximumNumberOfHistoricalArchivesRule();
		NumberOfFixedArchivesRule m_NumberOfFixedArchivesRule = new NumberOfFixedArchivesRule();

		/// <summary>
		/// An unset value reads as Yes, and changing it also re-announces NumberOfFixedArchives.
		/// With Yes the automatic section is visible and the fixed section collapsed. With No the
		/// automatic section is Hidden, which keeps its layout space, and the fixed section is
		/// shown.
		/// </summary>
		public AutoArchivingEnabledEnum AutoArchivingEnabled
		{
			get
			{
				if (m_AutoArchivingEnabled == null)
					return AutoArchivingEnabledEnum.Yes;
				return m_AutoArchivingEnabled.Value;
			}
			set
			{
				if (m_AutoArchivingEnabled == null || m_AutoArchivingEnabled != value)
				{
					m_AutoArchivingEnabled = value;
					OnPropertyChanged("AutoArchivingEnabled");
					OnPropertyChanged("NumberOfFixedArchives");

					if (m_AutoArchivingEnabled == AutoArchivingEnabledEnum.Yes)
					{
						AutoArchiveVisibility = Visibility.Visible;
						FixedArchiveVisibility = Visibility.Collapsed;
					}
					else
					{
						AutoArchiveVisibility = Visibility.Hidden;
						FixedArchiveVisibility = Visibility.Visible;
					}
				}
			}
		}

		public Visibility AutoArchiveVisibility
		{
			get
			{
				return m_AutoArchiveVisibility;
			}
			set
			{
				if (m_AutoArchiveVisibility != value)
				{
					m_AutoArchiveVisibility = value;
					OnPropertyChanged("AutoArchiveVisibility");
				}
			}
		}

		public Visibility FixedArchiveVisibility
		{
			get
			{
				return m_FixedArchiveVisibility;
			}
			set
			{
				if (m_FixedArchiveVisibility != value)
				{
					m_FixedArchiveVisibility = value;
					OnPropertyChanged("FixedArchiveVisibility");
				}
			}
		}

		PrefixForAutoArchiveNamesRule m_PrefixForAutoArchiveNamesRule = new PrefixForAutoArchiveNamesRule();

		public string PrefixForAutoArchiveNames
		{
			get
			{
				return m_PrefixForAutoArchiveNames;
			}
			set
			{
				if (m_PrefixForAutoArchiveNames != value)
				{
					m_PrefixForAutoArchiveNames = value;
					OnPropertyChanged("PrefixForAutoArchiveNames");

					// The rule is given the whole view model, not the new text. A passing prefix
					// produces a sample archive name built into a 256-character buffer.
					if (m_PrefixForAutoArchiveNamesRule.Validate(this, null).IsValid == true)
					{
						int bufferSize = 256;
						StringBuilder builder = new StringBuilder(bufferSize);
						SetupDialogs.DataArchive.Archives.GetAutoArchiveName(m_PrefixForAutoArchiveNames, builder, bufferSize);
						AutoArchivePathExample = builder.ToString();
					}
					else
					{
						AutoArchivePathExample = "<Invalid Prefix>";
					}
				}
			}
		}

		public string AutoArchivePathExample
		{
			get
			{
				return m_AutoArchivePathExample;
			}
			set
			{
				if (m_AutoArchivePathExample != value)
				{
					m_AutoArchivePathExample = value;
					OnPropertyChanged("AutoArchivePathExample");
				}
			}
		}
	

		public string NumberOfFixedArchives
		{
			get
			{
				return m_NumberOfFixedArchives;
			}
			set
			{
				if (m_NumberOfFixedArchives != value)
				{
					m_NumberOfFixedArchives = value;
					OnPropertyChanged("NumberOfFixedArchives");
				}
			}
		}


		/// <summary>
		/// Falls back to MinimumNumberOfFixedArchives, which the constructor sets to 2, when the
		/// text does not convert; for example "abc" gives 2.
		/// </summary>
		int GetNumberOfFixedArchivesForOKButtonPressed()
		{
			try
			{
				return Convert.ToInt32(NumberOfFixedArchives);
			}
			catch (Exception)
			{
				return MinimumNumberOfFixedArchives;
			}
		}

		public string DefaultArchiveSizeInMB
		{
			get
			{
				return m_DefaultArchiveSizeInMB;
			}
			set
			{
				if (m_DefaultArchiveSizeInMB != value)
				{
					m_DefaultArchiveSizeInMB = value;

					// When the text does not parse, the size stays 0, which sets the maximum
					// archive count to 0 instead of failing the edit.
					int defaultArchiveSizeInMB = 0;

					try
					{
						defaultArchiveSizeInMB = GetDefaultArchiveSizeInMBAsInteger();
					}
					catch (Exception)
					{ }

					SetMaximumNumberOfArchives(defaultArchiveSizeInMB);

					OnPropertyChanged("DefaultArchiveSizeInMB");
					OnPropertyChanged("NumberOfFixedArchives"); //We need to update th ecalculation in the other view.
				}
			}
		}

		/// <summary>
		/// Besides digits, only the current culture's thousands separators are allowed. Under en-US
		/// "1,024" parses to 1024, while a sign or surrounding spaces throw.
		/// </summary>
		public int GetDefaultArchiveSizeInMBAsInteger()
		{
			return int.Parse(m_DefaultArchiveSizeInMB, System.Globalization.NumberStyles.AllowThousands);
		}

		DefaultArchiveSizeInMBRule m_DefaultArchiveSizeInMBRule = new DefaultArchiveSizeInMBRule();

		/// <summary>
		/// Divides free space by the archive size using integer division; for example 10,000 MB
		/// free and 256 MB archives give 39. Yields 0 when the free-space check failed or the size
		/// is 0, which also avoids dividing by zero. Notifies only when the value changes, and the
		/// first call always does because the field starts null.
		/// </summary>
		void SetMaximumNumberOfArchives(int defaultArchiveSizeInMB)
		{
			var oldValue = m_MaximumNumberOfHistoricalArchives;
			if (ValidationResultForCalculatingFreeSpaceForHistoricalArchives.IsValid == false || defaultArchiveSizeInMB == 0)
                        {
				m_MaximumNumberOfHistoricalArchives = 0;
                        }
			else
                        {
				m_MaximumNumberOfHistoricalArchives = AvailableMBForHistoricalArchives / defaultArchiveSizeInMB;
                        }
			if (oldValue != m_MaximumNumberOfHistoricalArchives)
				OnPropertyChanged("MaximumNumberOfHistoricalArchives");
		}
		public int MaximumNumberOfHistoricalArchives
		{
			get
			{
				return m_MaximumNumberOfHistoricalArchives.Value;
			}
		}

		/// <summary>
		/// Shows whole gigabytes free to the caller on the root of the historical archive path,
		/// truncating; for example 54,000,000,000 bytes show as 50 GB. An absent or invalid path
		/// gives an empty text.
		/// </summary>
		void SetGBAvailableText()
		{
			MSIVariableViewModel historicalArchivesPath = m_ParentViewModel.GetPI3DataViewModel().GetHistoricalArchivePathVariableViewModel();
			if (historicalArchivesPath == null || PathHelper.DoesPathContainValidDrive(historicalArchivesPath.Value) == false)
			{
				m_GBAvailableText = string.Empty;
			}
			else
			{
				ulong freeBytesAvailableToCaller;
				ulong totalNumberOfBytes;
				ulong totalNumberOfFreeBytes;
				PathHelper.GetDiskFreeSpaceEx(PathHelper.GetRootDirectoryPath(historicalArchivesPath.Value), out freeBytesAvailableToCaller, out totalNumberOfBytes, out totalNumberOfFreeBytes);
				ulong GBytesAvailable = freeBytesAvailableToCaller / (1024 * 1024 * 1024);
				m_GBAvailableText = String.Format("({0} GB free on {1})", GBytesAvailable, PathHelper.GetRootDirectoryPath(historicalArchivesPath.Value));
			}

			OnPropertyChanged("GBAvailableText");
		}

		public string GBAvailableText
		{
			get
			{
				return m_GBAvailableText;
			}
		}


		/// <summary>
		/// Created once on first access, with OKButtonEnabled as the command's can-execute check.
		/// </summary>
		public System.Windows.Input.ICommand OKButtonCommand
		{
			get
			{
				if (m_OKButtonCommand == null)
					m_OKButtonCommand = new RelayCommand(() => this.OKButtonPressed(), () => this.OKButtonEnabled);

				return m_OKButtonCommand;
			}
		}

		/// <summary>
		/// Rechecks the rules, so a call that bypasses the can-execute test changes nothing, and
		/// GetDefaultArchiveSizeInMBAsInteger is only reached when the size rule passes. The parent
		/// is updated before its data view model refreshes MSI variable validity, and the view
		/// closes last.
		/// </summary>
		void OKButtonPressed()
		{
			if (OKButtonEnabled == true)
			{
				m_ParentViewModel.SetAutoCreateArchivesForHistoricSet(AutoArchivingEnabled == AutoArchivingEnabledEnum.Yes ? true : false);
				m_ParentViewModel.PrefixForAutoArchiveNames = PrefixForAutoArchiveNames;
				m_ParentViewModel.DefaultSizeOfArchivesInMb = GetDefaultArchiveSizeInMBAsInteger();
				m_ParentViewModel.NumberOfFixedArchivesToBeCreated = GetNumberOfFixedArchivesForOKButtonPressed();
				m_ParentViewModel.GetPI3DataViewModel().RefreshIsValidForMSIVariables();
				m_View.Close();
			}
		}

		/// <summary>
		/// Enabled only when all three rules pass; each rule receives this view model as its value.
		/// </summary>
		bool OKButtonEnabled
		{
			get
			{
				if (m_DefaultArchiveSizeInMBRule.Validate(this, null).IsValid == false ||
					m_NumberOfFixedArchivesRule.Validate(this, null).IsValid == false ||
					m_PrefixForAutoArchiveNamesRule.Validate(this, null).IsValid == false)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Passes the given value straight to the size rule, unlike OKButtonEnabled, which
		/// validates against the view model.
		/// </summary>
		public System.Windows.Controls.ValidationResult EvaluateDefaultArchiveSizeInMBRule(object val, System.Globalization.CultureInfo culture)
		{
			return m_DefaultArchiveSizeInMBRule.Validate(val, culture);
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Handlers run through the wizard's RunOnUIThread, reached via the parent view model.
		/// </summary>
		public void OnPropertyChanged(string name)
		{
			var action = new Action(() =>
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(name));
			});

			m_ParentViewModel.GetWizard().RunOnUIThread(action);
		}

		#endregion

		PI3ArchiveSettingsSummaryViewModel m_ParentViewModel;
		PI3ArchiveSettingsView m_View;

		Nullable<AutoArchivingEnabledEnum> m_AutoArchivingEnabled;
		Visibility m_AutoArchiveVisibility;
		Visibility m_FixedArchiveVisibility;

		String m_PrefixForAutoArchiveNames;
		String m_AutoArchivePathExample;

		string m_NumberOfFixedArchives;
		string m_DefaultArchiveSizeInMB;

		/// <summary>
		/// Null only until the constructor's first call to SetMaximumNumberOfArchives, which the
		/// MaximumNumberOfHistoricalArchives getter relies on.
		/// </summary>
		int? m_MaximumNumberOfHistoricalArchives;
		string m_GBAvailableText;

        RelayCommand m_OKButtonCommand;
	}
}
