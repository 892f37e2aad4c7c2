/*
 * Holds the archive settings shown on the summary and edited by the archive settings dialog:
 * default archive size, number of fixed archives, whether historical archives are created
 * automatically, and the name prefix. Setters derive display text, such as the maximum point count
 * for the archive size and the label and value describing how archives will be created.
 * Notifications are raised on the UI thread through the wizard's RunOnUIThread.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SetupDialogs
{
	public class PI3ArchiveSettingsSummaryViewModel : System.ComponentModel.INotifyPropertyChanged
	{
		public PI3ArchiveSettingsSummaryViewModel(WizardViewModel wizard, PI3DataViewModel parent)
		{
			m_Wizard = wizard;
			m_Parent = parent;
			// The prefix for automatic archive names defaults to this computer's name.
			PrefixForAutoArchiveNames = Environment.MachineName;
		}

		public WizardViewModel GetWizard()
		{
			return m_Wizard;
		}

		public PI3DataViewModel GetPI3DataViewModel()
		{
			return m_Parent;
		}

		public int MaximumPointCountForDefaultArchiveSize
		{
			get
			{
				return m_MaximumPointCountForDefaultArchiveSize;
			}
		}

		public string MaximumPointCountForDefaultArchiveSizeFormated 
		{
			get 
			{
				// "N0" groups digits without decimals under the current culture; for example
				// 1234567 shows as "1,234,567" under en-US.
				return m_MaximumPointCountForDefaultArchiveSize.ToString("N0");
			}
		}

		public string MaximumPointCountForLicenseFile
		{
			get
			{
				return SetupDialogs.DataArchive.Licensing.GetLicensePointCountInfoCached().maximumPointCountFormatted;
			}
		}

		public int DefaultSizeOfArchivesInMb 
		{
			get
			{
				return m_DefaultSizeOfArchivesInMb;
			}
			// A change announces only the formatted names, not this property, and recomputes the
			// maximum point count for the new size.
			set
			{
				if (m_DefaultSizeOfArchivesInMb != value)
				{
					m_DefaultSizeOfArchivesInMb = value;
					OnPropertyChanged("DefaultSizeOfArchivesInMbFormatted");
					m_MaximumPointCountForDefaultArchiveSize = SetupDialogs.DataArchive.Archives.GetMaximumPointCountForArchive(m_DefaultSizeOfArchivesInMb);
					OnPropertyChanged("MaximumPointCountForDefaultArchiveSizeFormated");
				}
			}
		}

		public string DefaultSizeOfArchivesInMbFormatted
		{
			get
			{
				return m_DefaultSizeOfArchivesInMb.ToString("N0");
			}
		}

		public int NumberOfFixedArchivesToBeCreated
		{
			get
			{
				return m_NumberOfFixedArchivesToBeCreated;
			}
			set
			{
				if (m_NumberOfFixedArchivesToBeCreated != value)
				{
					m_NumberOfFixedArchivesToBeCreated = value;
					UpdateArchiveCreationDisposition();
				}
			}
		}

		/// <summary>
		/// An unset flag counts as a change, so the first call always refreshes the creation label
		/// and value.
		/// </summary>
		public void SetAutoCreateArchivesForHistoricSet(bool isEnabled)
		{
			if (m_AutoCreateArchivesForHistoricSet == null || m_AutoCreateArchivesForHistoricSet != isEnabled)
			{
				m_AutoCreateArchivesForHistoricSet = isEnabled;
				UpdateArchiveCreationDisposition();
			}
		}

		/// <summary>
		/// Unset reads as enabled, matching UpdateArchiveCreationDisposition.
		/// </summary>
		public bool GetAutoCreateArchivesForHistoricSet()
		{
			if (m_AutoCreateArchivesForHistoricSet == null)
				return true;
			return m_AutoCreateArchivesForHistoricSet.Value;
		}

		/// <summary>
		/// For example, with the flag false and 3 fixed archives, the label reads "Empty historical
		/// archives to be created" and the value "3".
		/// </summary>
		void UpdateArchiveCreationDisposition()
		{
			if (m_AutoCreateArchivesForHistoricSet == null || m_AutoCreateArchivesForHistoricSet == true)
			{
				ArchiveCreationLabel = "Automatic creation for historical archives";
				ArchiveCreationValue = "Enabled";
			}
			else
			{
				ArchiveCreationLabel = "Empty historical archives to be created";
				ArchiveCreationValue = m_NumberOfFixedArchivesToBeCreated.ToString();
			}

			OnPropertyChanged("ArchiveCreationLabel");
			OnPropertyChanged("ArchiveCreationValue");
		}

		/// <summary>
		/// Plain auto-properties whose change notifications come from
		/// UpdateArchiveCreationDisposition; both stay null until it first runs.
		/// </summary>
		public string ArchiveCreationLabel { get; set; }
		public string ArchiveCreationValue { get; set; }

		public Visibility ViewVisibility
		{
			get
			{
				return m_ViewVisibility;
			}
			set
			{
				if (m_ViewVisibility != value)
				{
					m_ViewVisibility = value;
					OnPropertyChanged("ViewVisibility");
				}
			}
		}

		public string PrefixForAutoArchiveNames { get; set; }

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string name)
		{
			var action = new Action(() =>
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(name));
			});

			m_Wizard.RunOnUIThread(action);
		}

		#endregion

		WizardViewModel m_Wizard;
		PI3DataViewModel m_Parent;
		/// <summary>
		/// Three fixed archives unless the settings dialog writes a different number.
		/// </summary>
		int m_NumberOfFixedArchivesToBeCreated = 3;
		int m_MaximumPointCountForDefaultArchiveSize; 
		int m_DefaultSizeOfArchivesInMb;
		Nullable<bool> m_AutoCreateArchivesForHistoricSet;
		Visibility m_ViewVisibility;
	}
}
