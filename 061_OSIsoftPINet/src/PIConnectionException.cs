namespace OSIsoft.PI.Net
{
	using System;
	using System.Security.Permissions;
	using OSIsoft.PI.Resources;
	using OSIsoft.PI.Configuration;

	/// <summary>
	/// A PIConnectionException is raised whenever an operation is attempted
	/// on a PIServer but the server is not connected.
	/// </summary>
	[Serializable]
	public class PIConnectionException : PIException
	{
        String _configName;
        RoleEntity _currentRole;
		
		/// <summary>
		/// Name of the configuration that had the issue
		/// </summary>
		public String ConfigurationName 
		{
			get
			{
				return _configName;
			}
			internal set
			{
                _configName = value;
			}
		}
		
		/// <summary>
		/// Information about the state of the configuration when the connection failed.
		/// </summary>
		public RoleEntity CurrentRole 
		{
			get
			{
				return _currentRole;
			}
			internal set
			{
                _currentRole = value;
			}
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// Only base state is serialized. ConfigurationName and CurrentRole are not written, so
			// a deserialized instance has both null.
			base.GetObjectData(info, context);
		}

		#region Constructors
		/// <summary>
		/// Protected constructor, used for serialization
		/// </summary>
		protected PIConnectionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context){}

		/// <summary>
		/// Constructor, ensures configuration and role are null
		/// </summary>
		/// <param name="innerEx"></param>
		internal PIConnectionException(String message, Exception innerEx) : base(message, innerEx)
		{
			// Both start null; the internal setters fill them in after construction.
			_configName = null;
			_currentRole = null;
		}

		/// <summary>
		/// Constructor, ensures configuration and role are null
		/// </summary>
		internal PIConnectionException(String message) : base(message)
		{
			_configName = null;
			_currentRole = null;
		}
		#endregion
	}
}
