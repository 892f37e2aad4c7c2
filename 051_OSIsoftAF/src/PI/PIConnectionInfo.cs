using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Represents how to access a PI Server for remote connections
	/// </summary>
	public sealed class PIConnectionInfo
	{
		/// <summary>
		/// Null means no per-server preference has been set, so the static default applies.
		/// </summary>
		private AFConnectionPreference? _connectionPreference;

		// ----------------------------------------------------
        // Constructors and Initialization
        // -----------------------------------------------------

		internal PIConnectionInfo(PIServer server)
		{
			this.PIServer = server;
		}

		// ----------------------------------------------------
        // Member Access
        // -----------------------------------------------------

		/// <summary>
		/// The PIServer for this information object
		/// </summary>
		public PIServer PIServer { get; private set; }

		/// <summary>
		/// Indicates whether the PI Server is connected
		/// </summary>
		public bool IsConnected
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return this.PIServer.IsConnectedToServer; }
		}

		/// <summary>
		/// The host of this PI server connection
		/// </summary>
		public string Host
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return this.PIServer.Host; }
			set
			{
				// Connection settings cannot be edited on a server that is defined by a
				// collective.
				this.PIServer.CheckDefinedByCollective();
				var hasEvents = this.PIServer.EventQueue.InitEventItems();
				try
				{
					// The value is trimmed before comparing; an empty or whitespace-only value
					// then throws.
					value = AFSupport.TrimString(value);

					if (this.Host!= value)
					{
						if (string.IsNullOrEmpty(value))
							throw new ArgumentNullException("Host");

						if (this.IsConnected)
							throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);

						this.PIServer.Host = value;

						// Add a changed event to the queue
						this.PIServer.AddChangedEvent(AFChangeAction.Change);
					}
				}
				finally
				{
					this.PIServer.EventQueue.RaiseEventItems(hasEvents);
				}
			}
		}

		/// <summary>
		/// The TCP port for the connection
		/// </summary>
		public int Port
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return this.PIServer.ConnectionPort; }
			set
			{
				this.PIServer.CheckDefinedByCollective();

				if (this.Port != value)
				{
					var hasEvents = this.PIServer.EventQueue.InitEventItems();
					try
					{
						// Only positive ports or -1 are accepted; 0 and other negatives throw.
						if ((value <= 0) && (value != -1))
							throw new ArgumentOutOfRangeException("Port", value, Properties.Resources.ERR_INVALID_PORTNUMBER);

						if (this.IsConnected)
							throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);

						this.PIServer.ConnectionPort = value;

						// Add a changed event to the queue
						this.PIServer.AddChangedEvent(AFChangeAction.Change);
					}
					finally
					{
						this.PIServer.EventQueue.RaiseEventItems(hasEvents);
					}
				}
			}
		}

		/// <summary>
		/// Gets the connect timeout after connection to PI Server is attempted
		/// </summary>
        public TimeSpan ConnectionTimeOut
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return this.PIServer.ConnectionTimeout; }
			set
			{
				this.PIServer.CheckDefinedByCollective();
				if (this.ConnectionTimeOut!= value)
				{
					// Changed events are queued and raised in the finally block, even if
					// validation throws.
					var hasEvents = this.PIServer.EventQueue.InitEventItems();
					try
					{
						if (this.IsConnected)
							throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);
						this.PIServer.ConnectionTimeout = value;

						// Add a changed event to the queue
						this.PIServer.AddChangedEvent(AFChangeAction.Change);
					}
					finally
					{
						this.PIServer.EventQueue.RaiseEventItems(hasEvents);
					}
				}
			}
		}

		/// <summary>
		/// Gets the operation timeout after requests are sent to the PI Server
		/// </summary>
		public TimeSpan OperationTimeOut
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return this.PIServer.OperationTimeout; }
			set
			{
				this.PIServer.CheckDefinedByCollective();

				if (this.OperationTimeOut!= value)
				{
					var hasEvents = this.PIServer.EventQueue.InitEventItems();
					try
					{
						if (this.IsConnected)
							throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);
						this.PIServer.OperationTimeout = value;

						// Add a changed event to the queue
						this.PIServer.AddChangedEvent(AFChangeAction.Change);
					}
					finally
					{
						this.PIServer.EventQueue.RaiseEventItems(hasEvents);
					}
				}
			}
		}

		/// <summary>
		/// Gets the default connection preference for all PI servers
		/// </summary>
		public static AFConnectionPreference DefaultPreference { get; set; }

		/// <summary>
		/// Gets the connection preference for the PI Server
		/// </summary>
		public AFConnectionPreference Preference
		{
			// A later change to DefaultPreference affects every server that has no preference of
			// its own.
			get { return _connectionPreference ?? DefaultPreference; }
			set { _connectionPreference = value; }
		}

		// ----------------------------------------------------
        // Member Management
        // -----------------------------------------------------

		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			return AFSupport.FormatString(Properties.Resources.FMT_PIConnectionInfo, this.PIServer, this.Host, this.Port, this.ConnectionTimeOut, this.OperationTimeOut);
		}
	}
}
