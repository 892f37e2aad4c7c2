using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Represents a PI Server Message log entry
	/// </summary>
    public partial class MessageEntry
    {
		/// <summary>
		/// Creates a MessageEntry purely from a message
		/// </summary>
		/// <param name="message">The message to log</param>
		/// <remarks>If you create a MessageEntry in this way, it can only be used to log a message.  The ID is set to 0</remarks>
		public MessageEntry(String message)
		{
			// This constructor leaves Parameters null and sets ID to 0.
			if (message == null)
			{
				throw new ArgumentNullException(nameof(message));
			}

			_message = message;
			_id = 0;
		}

		/// <summary>
		/// Creates a message from an ID and a collections of parameters to the message
		/// </summary>
		/// <param name="id">The ID of the message.  If you are creating a message for logging purposes use 0</param>
		/// <param name="parameters">The parameters to the message(0 may be used for logging purposes on the PI Message subsystem)</param>
		public MessageEntry(int id, IList<object> parameters)
		{
			// This constructor leaves Message null; message may be null only on this path.
			if (parameters == null)
			{
				throw new ArgumentNullException(nameof(parameters));
			}

			_id = id;
			// The list is kept by reference, so later changes by the caller show through
			// Parameters.
			_parameters = parameters;
		}

		private MessageEntry()
		{ }

		/// <summary>
		/// Gets the parameters to the message
		/// </summary>
		public IList<object> Parameters
		{
			get
			{
				return _parameters;
			}
		}

		/// <summary>
		/// Gets or sets the id of the message you are logging
		/// </summary>
		public int? ID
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

		/// <summary>
		/// Gets or sets the time, in UTC time, when the message was originally logged
		/// </summary>
		public DateTime? TimeStamp
		{
			get
			{
				return _time;
			}

			set
			{
				_time = value;
			}
		}

		/// <summary>
		/// Gets or sets the message logged
		/// </summary>
		public String Message
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the program that logged the message
		/// </summary>
		public String ProgramName
		{
			get
			{
				return _progName;
			}
			set
			{
				_progName = value;
			}
		}

		/// <summary>
		/// Gets or sets the category of the message
		/// </summary>
		public String Category
		{
			get
			{
				return _category;
			}

			set
			{
				_category = value;
			}
		}

		/// <summary>
		/// Gets or sets the severity of the message
		/// </summary>
		public MessageSeverity? Severity
		{
			get
			{
				return _severity;
			}
			set
			{
				_severity = value;
			}
		}

		///<summary>
		/// Gets or sets the originating host of the message
		///</summary>
		public String OriginatingHost
		{
			get
			{
				return _originatingHost;
			}

			set
			{
				_originatingHost = value;
			}
		}

		/// <summary>
		/// Gets or sets the operating system user associated with the originating message
		/// </summary>
		public String OriginatingOSUser
		{
			get
			{
				return _originatingOSUser;
			}

			set
			{
				_originatingOSUser = value;
			}
		}

		/// <summary>
		/// Gets or sets the PI user id associated with the originating message
		/// </summary>
		public String OriginatingPIUser
		{
			get
			{
				return _originatingPIUser;
			}

			set
			{
				_originatingPIUser = value;
			}
		}

		/// <summary>
		/// Gets or sets the process id that logged the message
		/// </summary>
		public Nullable<UInt32> ProcessID
		{
			get
			{
				return _pid;
			}
			set
			{
				_pid = value;
			}
		}

		/// <summary>
		/// Gets or sets the priority of the message
		/// </summary>
		/// <remarks>This is the internal priority used by the PI Server(not the severity)</remarks>
		public int? Priority
		{
			get
			{
				return _priority;
			}
			set
			{
				_priority = value;
			}
		}

		/// <summary>
		/// Gets or sets the host of the process that logged the message
		/// </summary>
		public String ProcessHost
		{
			get
			{
				return _processHost;
			}
			set
			{
				_processHost = value;
			}
		}

		/// <summary>
		/// Gets or sets the operating system user id associated with the process that logged the message
		/// </summary>
		public String ProcessOSUser
		{
			get
			{
				return _processOSUser;
			}
			set
			{
				_processOSUser = value;
			}
		}

		/// <summary>
		/// Gets or sets the PI user id associated with the process that logged the message
		/// </summary>
		public String ProcessPIUser
		{
			get
			{
				return _processPIUser;
			}
			set
			{
				_processPIUser = value;
			}
		}

		/// <summary>
		/// Gets or sets the first source associated with the message
		/// </summary>
		public String Source1
		{
			get
			{
				return _source1;
			}
			set
			{
				_source1 = value;
			}
		}

		/// <summary>
		/// Gets or sets the second source associated with the message
		/// </summary>
		public String Source2
		{
			get
			{
				return _source2;
			}
			set
			{
				_source2 = value;
			}
		}

		/// <summary>
		/// Gets or sets the third source associated with the message
		/// </summary>
		public String Source3
		{
			get
			{
				return _source3;
			}
			set
			{
				_source3 = value;
			}
		}

		/// <summary>
		/// Copies every field; Parameters is the same list instance in both entries, not a copy.
		/// </summary>
		private MessageEntry _clone()
		{
			MessageEntry toReturn = new MessageEntry();

			toReturn._id = _id;
			toReturn._time = _time;
			toReturn._message = _message;
			toReturn._progName = _progName;
			toReturn._category = _category;
			toReturn._severity = _severity;
			toReturn._originatingHost = _originatingHost;
			toReturn._originatingOSUser = _originatingOSUser;
			toReturn._originatingPIUser = _originatingPIUser;
			toReturn._pid = _pid;
			toReturn._priority = _priority;
			toReturn._processHost = _processHost;
			toReturn._processOSUser = _processOSUser;
			toReturn._processPIUser = _processPIUser;
			toReturn._source1 = _source1;
			toReturn._source2 = _source2;
			toReturn._source3 = _source3;
			toReturn._parameters = this._parameters;

			return toReturn;
		}

		/// <summary>
		/// ID is nullable although both public constructors set it; only the private constructor
		/// leaves it null.
		/// </summary>
		private Int32? _id;
		private DateTime? _time;
		private String _message;
		private String _progName;
		private String _category;
		private MessageSeverity? _severity;
		private String _originatingHost;
		private String _originatingOSUser;
		private String _originatingPIUser;
		private UInt32? _pid;
		private Int32? _priority;
		private String _processHost;
		private String _processOSUser;
		private String _processPIUser;
		private String _source1;
		private String _source2;
		private String _source3;
		private IList<Object> _parameters;

    }
}
