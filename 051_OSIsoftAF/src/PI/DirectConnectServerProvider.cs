namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Provides a specialized IPIServerProvider for use when connecting to a PI server using PIDataClient
	/// </summary>
	internal class DirectConnectServerProvider : IPIServerProvider
	{
		/// <summary>
		/// Private so that Instance is the only object. The class holds no state, so one shared
		/// copy serves every caller.
		/// </summary>
		private DirectConnectServerProvider()
		{ }

		/// <summary>
		/// Singleton access for DirectConnectServerProvider
		/// </summary>
		public static DirectConnectServerProvider Instance { get; } = new DirectConnectServerProvider();

		#region IPIServerProvider
		/// <summary>
		/// For the DirectConnectServerProvider, this always returns null
		/// </summary>
		/// <param name="name">The name</param>
		/// <returns>PIServer</returns>
		public PIServer this[string name]
		{
			get
			{
				// Any name gives null, including null or empty, so lookups through this provider
				// must treat null as no server found.
				return null;
			}
		}

		/// <summary>
		/// For the DirectConnectServerProvider, this always returns null
		/// </summary>
		/// <param name="id">The id</param>
		/// <returns>PIServer</returns>
		public PIServer this[System.Guid id]
		{
			get
			{
				// Every Guid gives null, Guid.Empty included, because no server is ever registered
				// here.
				return null;
			}
		}

		/// <summary>
		/// For the DirectConnectServerProvider, this is always false
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// For the DirectConnectServerProvider, this is always false
		/// </summary>
		public bool IsShared
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// For the DirectConnectServerProvider, this is always null
		/// </summary>
		public PIServer DefaultPIServer
		{
			get
			{
				// Code that falls back to the provider's default server gets null here and must
				// supply its own server.
				return null;
			}
		}

		/// <summary>
		/// For the DirectConnectServerProvider, this does nothing
		/// </summary>
		/// <param name="piServer">The piServer to disconnect</param>
		public void OnDisconnect(PIServer piServer)
		{
		}

		/// <summary>
		/// For the DirectConnectServerProvider, this does nothing
		/// </summary>
		/// <param name="piServer">The piServer to validate the caller for</param>
		public void ValidateCaller(PIServer piServer)
		{ }
		#endregion IPIServerProvider
	}
}
