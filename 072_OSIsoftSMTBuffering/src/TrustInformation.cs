using System;
using System.ComponentModel;

namespace OSIsoft.SMT.Buffering
{
	/// <summary>
	/// Class containing trust information (IP, machine, etc.)
	/// </summary>
	public class TrustInformation : INotifyPropertyChanged
	{
		//---------------------------------------------------------------------
		#region	Private Members
		string _ipAddress = null;
		string _machine = null;
        bool _useIPAddress;
        bool _useMachine;
        #endregion
		//---------------------------------------------------------------------
		#region	Construction
		TrustInformation()
		{
			// Both public constructors chain here, so every instance starts with both the IP
			// address and the machine name in use.
			_useIPAddress = true;
			_useMachine = true;
		}

		/// <summary>
		/// Constructor for given trust information.
		/// </summary>
		/// <param name="ipAddress">IP Address</param>
		/// <param name="machine">Machine</param>
		public TrustInformation(string ipAddress, string machine) :
            this()
		{
			IPAddress = ipAddress;
			Machine = machine;
		}

		/// <summary>
		/// Constructor for duplication trust information. 
		/// </summary>
		/// <param name="trustInformation">Trust information to copy the IP address and machine from.</param>
		public TrustInformation(TrustInformation trustInformation) :
            this()
		{
			// Only the address and machine name are copied. The Use flags come from the chained
			// constructor and are always true, whatever the source had. A null source throws
			// NullReferenceException.
			IPAddress = trustInformation.IPAddress;
			Machine = trustInformation.Machine;
		}
		#endregion
		//---------------------------------------------------------------------
		#region	Events
		/// <summary>
		/// Event to notify XAML binding when properties change
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		//---------------------------------------------------------------------
		#region	Properties

        public bool UseIPAddress
        {
            get
            {
                return _useIPAddress;
            }
            set
            {
                _useIPAddress = value;
                // PropertyChanged is raised on every assignment, even when the value is unchanged.
                OnPropertyChanged("UseIPAddress");
            }
        }

		/// <summary>
		/// IP Address
		/// </summary>
		public string IPAddress
		{
			get
			{
				return _ipAddress;
			}
			set
			{
				_ipAddress = value;
				OnPropertyChanged("IPAddress");
			}
		}

        public bool UseMachine
        {
            get
            {
                return _useMachine;
            }
            set
            {
                _useMachine = value;
                OnPropertyChanged("UseMachine");
            }
        }
		/// <summary>
		/// Machine
		/// </summary>
		public string Machine
		{
			get
			{
				return _machine;
			}
			set
			{
				_machine = value;
				OnPropertyChanged("Machine");
			}
		}
		#endregion
		//---------------------------------------------------------------------
		#region	Private Access Functions
		/// <summary>
		/// Notifies XAML binding when a property changes.
		/// </summary>
		/// <param name="name"></param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Windows.PropertyChangedEventArgs.#ctor(System.String)"), Localizable(false)]
		protected void OnPropertyChanged(string name)
		{
			// The handler is read when the action runs, not when it is queued, so the subscribers
			// present at that moment are the ones notified.
			Action action = delegate()
			{
				PropertyChangedEventHandler handler = PropertyChanged;
				if (handler != null)
				{
					handler(this, new PropertyChangedEventArgs(name));
				}
			};

			// The notification is passed to Globals.RunOnUIThread rather than raised directly on
			// the calling thread.
			Globals.RunOnUIThread(action);
		}
		#endregion
	}
}
