namespace OSIsoft.AF
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.PI;
	using OSIsoft.AF.Support;
	using System.IO;
	using OSIsoft.AF.Diagnostics;

	internal class PISystemsManager
	{
		internal PISystemsManager()
		{
			// The event holds this instance for the life of the AppDomain.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(this.ResolveAssemblyEventHandler);
		}

		public static PISystem DefaultPISystem
		{
			get
			{
				var global = PISystems.Manager.GetPISystems(false);
				// Both static defaults use the shared, non-forced instance for the current user
				// and tenant.
				return global != null ? global.GetDefaultPISystem(true) : null;
			}
		}

		public static PIServer DefaultPIServer
		{
			get
			{
				var global = PIServersGlobal.GetPIServers(PISystems.Manager.GetPISystems(false));
				return global != null ? global.DefaultPIServer : null;
			}
		}

		public PISystemsGlobal GetPISystems(bool forceNewInstance)
		{
			string user = AFSupport.CurrentUserId;
			return this.GetPISystems(forceNewInstance, user);
		}

		public PISystemsGlobal GetPISystems(bool forceNewInstance, string currentUserID)
		{
			PISystemsGlobal piSystems = null;
			// A forced instance is never stored in the shared list, so later callers will not see
			// it.
			if (forceNewInstance)
			{
				piSystems = new PISystemsGlobal(AFSupport.CurrentUserName, currentUserID);
				AFConfigSettings.Read(piSystems, true);
			}
			else
			{
				// The config read runs outside the lock so other users are not blocked while it
				// runs. Two threads may both build an instance; the second lookup below keeps
				// whichever was registered first and drops the other.
				lock (this._piSystemsList)
				{
					if (this._piSystemsList.TryGetValue(currentUserID, out var weak))
					{
						// The entry is a weak reference, so its target may already have been
						// collected. A null result here falls through to building a new instance.
						piSystems = AFWeakReference<PISystemsGlobal>.GetTarget(weak, true);
					}
				}

				if (piSystems == null)
				{
					piSystems = new PISystemsGlobal(AFSupport.CurrentUserName, currentUserID);
					AFConfigSettings.Read(piSystems, true);

					lock (this._piSystemsList)
					{
						PISystemsGlobal existingPISystems = null;
						// Re-check under the lock because another thread may have stored a live
						// instance, or the old one may have been collected, since the first
						// lookup.
						if (this._piSystemsList.TryGetValue(currentUserID, out var weak2))
						{
							existingPISystems = AFWeakReference<PISystemsGlobal>.GetTarget(weak2, true);
						}
						if (existingPISystems == null)
						{
							this._piSystemsList[currentUserID] = new AFWeakReference<PISystemsGlobal>(piSystems, true);
						}
						else
						{
							piSystems = existingPISystems;
						}
					}
				}
			}

			return piSystems;
		}

		public bool RefreshPISystemsConfigSettings(PISystemsGlobal currentSystems)
		{
			IList<AFWeakReference<PISystemsGlobal>> piSystemsList;
			lock (this._piSystemsList)
			{
				// Take a snapshot under the lock so each configuration read runs without holding
				// it.
				piSystemsList = new List<AFWeakReference<PISystemsGlobal>>(this._piSystemsList.Values);
			}

			bool currentRefreshed = false;
			foreach (AFWeakReference<PISystemsGlobal> weak in piSystemsList)
			{
				var piSystems = AFWeakReference<PISystemsGlobal>.GetTarget(weak, true);
				if (piSystems != null)
				{
					if (ReferenceEquals(currentSystems, piSystems))
					{
						currentRefreshed = true;
					}
					AFConfigSettings.Read(piSystems, false);
				}
			}

			// True only when the given instance is still alive in the shared list and was
			// refreshed. A forced instance or a collected one gives false.
			return currentRefreshed;
		}

		public void AddToCache(PISystem system)
		{
			_piSystemCache.Add(system);
		}

		public bool RemoveFromCache(PISystem system)
		{
			return _piSystemCache.Remove(system);
		}

		// Remove all items from cache
		public void Clear()
		{
			_piSystemCache.Clear();
		}

		// Release dead handle
		public void CleanUpCache()
		{
			_piSystemCache.CleanUp();
		}

		/// <summary>
		/// Entries are keyed first by user id and then by AFSupport.CurrentTenant as read at call
		/// time, so the same user gets a separate instance per tenant.
		/// </summary>
		internal class PISystemsList
		{
			private Dictionary<string, Dictionary<string, AFWeakReference<PISystemsGlobal>>> _piSystemsList = new Dictionary<string, Dictionary<string, AFWeakReference<PISystemsGlobal>>>();

			internal bool TryGetValue(string sid, out AFWeakReference<PISystemsGlobal> foundItem)
			{
				foundItem = null;
				lock (this._piSystemsList)
				{
					if (this._piSystemsList.TryGetValue(sid, out var weakDictionary))
					{
						// An unknown user and a known user with no entry for the current tenant
						// both return false with a null item.
						return weakDictionary.TryGetValue(AFSupport.CurrentTenant, out foundItem);
					}
				}

				return false;
			}

			internal AFWeakReference<PISystemsGlobal> this[string key]
			{
				set
				{
					lock (this._piSystemsList)
					{
						if (!this._piSystemsList.ContainsKey(key))
						{
							this._piSystemsList.Add(key, new Dictionary<string, AFWeakReference<PISystemsGlobal>>());
						}
						this._piSystemsList[key][AFSupport.CurrentTenant] = value;
					}
				}
			}

			internal List<AFWeakReference<PISystemsGlobal>> Values
			{
				get
				{
					var piSystems = new List<AFWeakReference<PISystemsGlobal>>();
					lock (this._piSystemsList)
					{
						foreach (string key in this._piSystemsList.Keys)
						{
							piSystems.AddRange(_piSystemsList[key].Values);
						}
					}

					return piSystems;
				}
			}
		}

		internal class PISystemSettings
		{
			public string Host;
			public AFConnectionProtocol ConnectionProtocol;
			public int ConnectionPort;
			public string ConnectionAccountName;
			/// <summary>
			/// Initialize never sets the streamed port or ConnectionPreference, so they keep 5459
			/// and null unless set directly.
			/// </summary>
			public int ConnectionStreamedPort = 5459;
			public TimeSpan ConnectionTimeout;
			public TimeSpan ConnectionIdleTimeout;
			public AFConnectionPreference? ConnectionPreference;

			public PISystemSettings()
			{
			}

			public PISystemSettings(AFConnectionInfo info) : this()
			{
				this.Initialize(info.Host, info.Protocol, info.Port, info.AccountName, info.TimeOut);
			}

			public void Initialize(string host, AFConnectionProtocol protocol, int port, string accountName, TimeSpan timeout)
			{
				if (string.IsNullOrEmpty(host))
				{
					throw new ArgumentNullException("host");
				}
				this.Host = host;
				this.ConnectionProtocol = protocol;
				this.ConnectionPort = port;
				this.ConnectionAccountName = accountName;
				this.ConnectionTimeout = timeout;
				// Each Initialize resets the idle timeout to the default, discarding any earlier
				// value.
				this.ConnectionIdleTimeout = PISystem.DefaultConnectionIdleTimeout;
			}
		}

		private PISystemsList _piSystemsList = new PISystemsList();
		private Dictionary<Guid, PISystemSettings> _piSystemSettings = new Dictionary<Guid, PISystemSettings>();
		private PISystemCache _piSystemCache = new PISystemCache();

		// Stack of resolving file paths to protect against loops while resolving assemblies
		private Stack<string> resolvingFileNames = new Stack<string>();

		public PISystemSettings GetSettings(Guid id)
		{
			PISystemSettings settings;
			lock (_piSystemSettings)
			{
				if (!_piSystemSettings.TryGetValue(id, out settings))
				{
					// A new entry has a null Host and zero timeouts until Initialize is called on
					// it.
					settings = new PISystemSettings();
					_piSystemSettings.Add(id, settings);
				}
			}

			return settings;
		}

		public PISystemSettings ReplaceSettings(Guid oldID, Guid newID, AFConnectionInfo info)
		{
			PISystemSettings settings;
			lock (_piSystemSettings)
			{
				if (!_piSystemSettings.TryGetValue(oldID, out settings))
				{
					// With no entry under the old id, the settings are built from info. Initialize
					// throws if info has no host.
					settings = new PISystemSettings(info);
				}
				else
				{
					_piSystemSettings.Remove(oldID);
				}

				// Remove first so Add cannot throw on a duplicate key. When both ids are equal,
				// the existing settings are kept.
				_piSystemSettings.Remove(newID);
				_piSystemSettings.Add(newID, settings);
			}

			return settings;
		}

		public void RemoveSettings(Guid id)
		{
			// Guid.Empty is never removed, so an entry stored under it stays.
			if (id != Guid.Empty)
			{
				lock (_piSystemSettings)
				{
					_piSystemSettings.Remove(id);
				}
			}
		}

		/// <summary>
		/// Resolve an assembly when failed to find satellite resource DLL against requesting assembly.
		/// </summary>
		/// <param name="sender">Required place holder for event handler signature.</param>
		/// <param name="args">An argument object contains failed resolving assembly name and requesting assembly.</param>
		/// <returns>An opened assembly object if such assembly can be resolved in the system.</returns>
		private Assembly ResolveAssemblyEventHandler(object sender, ResolveEventArgs args)
		{
			try
			{
				if (args == null || string.IsNullOrEmpty(args.Name))
				{
					return null;
				}

				var an = new AssemblyName(args.Name);
				string assemblyFileName = an.Name + ".dll";

				// The lock is re-entrant on one thread, so a nested resolve for the same file name
				// finds it on the stack and returns null instead of looping.
				lock (this.resolvingFileNames)
				{
					if (this.resolvingFileNames.Contains(assemblyFileName))
					{
						// Checking currently resolving directories to prevent possible looping
						// Don't need to do anything, this is expected
						// This includes where the satellite assembly cannot be found for the requesting assembly
					}
					else
					{
						this.resolvingFileNames.Push(assemblyFileName);

						try
						{
							// System.Resources.ResourceManager is requesting a resource (satellite) assembly from current directory or GAC
							// We will need to resolve to assemblies in plugin data directories instead
							if (args.Name.IndexOf(".resources,", StringComparison.OrdinalIgnoreCase) > 0)
							{
								// Ensure that the caller of the resource manager is a plugin assembly
								// The event can be called while in the context of a non-plugin executing assembly,
								// but a plugin requested assembly. We deliberately do not check the call stack here
								// Resource loading latency will never be an issue in non-plugin executables
								if (string.IsNullOrEmpty(args.RequestingAssembly?.Location) || !args.RequestingAssembly.Location.StartsWith(AFPlugIn.GetPlugInAssemblyDir(null), StringComparison.OrdinalIgnoreCase))
								{
									return null;
								}

								// Attempt to resolve the resource assembly path by using the requesting assembly's path
								return ResolvePlugInAssembly(Path.Combine(Path.GetDirectoryName(args.RequestingAssembly.Location), an.CultureName, assemblyFileName));
							}
							else
							{
								// Attempt to resolve assembly by checking various directories including plugin directories
								string assemblyPath = ResolvePlugInAssemblyPath(args, assemblyFileName);
								if (!string.IsNullOrEmpty(assemblyPath))
								{
									return ResolvePlugInAssembly(assemblyPath);
								}
							}
						}
						finally
						{
							// Pop before the lock is released so the stack always matches the
							// resolves still in progress.
							this.resolvingFileNames.Pop();
						}
					}
				}
			}
			catch
			{
				// No need to handle resolving exception. default loading behavior will handle
			}

			return null;
		}

		/// <summary>
		/// Loads an assembly from a given file path after verifying its signature.
		/// </summary>
		/// <param name="assemblyPath">The complete path to the file (e.g. C:\FOO.exe)</param>
		/// <returns>The loaded assembly, or null if a resolve was not possible.</returns>
		private static Assembly ResolvePlugInAssembly(string assemblyPath)
		{
			var verifySignatureLevel = AFVerifySignatureLevel.RequireSigned;

			// Re-check that the assembly exists on disk to prevent being linked to a locked/uninstalled location on disk
			// Verify that the assembly has a valid signature to prevent malicious DLL injection
			if (File.Exists(assemblyPath) && AFSecurity.VerifySignature(assemblyPath, verifySignatureLevel, null))
			{
				return Assembly.LoadFile(assemblyPath);
			}
			else
			{
				// Log the message and return null
				if (AFETWTrace.IsWarningEnabled)
				{
					AFETWTrace.WriteWarning(Properties.NonTranslatable.ETW_PLUGIN_SATELLITE_NOT_FOUND, assemblyPath);
				}
			}
			return null;
		}

		/// <summary>
		/// Given args to AssemblyResolve, resolve a fully qualified path of an assembly given only the file name.
		/// </summary>
		/// <param name="args">Arguments passed to the ResolveAssemblyEventHandler function.</param>
		/// <param name="fileName">The file name of the assembly of interest without its directory name specifed. This should include only the file name and extension (e.g. MyAssembly.dll).</param>
		/// <returns>A path to the assembly if it can be found, null otherwise. This does not guarantee that the assembly is a PI plug-in.</returns>
		private static string ResolvePlugInAssemblyPath(ResolveEventArgs args, string fileName)
		{
			string assemblyPath = null;

			try
			{
				// RegPlugIn act like as a host to load DLLs from PI data directory to non-PI data directory
				if (_registeringPlugIn == 0)
				{
					try
					{
						_registeringPlugIn = IsRegPlugIn();
					}
					catch
					{
						_registeringPlugIn = -1;
					}
				}

				if (_registeringPlugIn > 0)
				{
					// When registering, the current directory is searched first and the requesting
					// assembly's folder second. Neither search needs the requester to be in the
					// plugin folder.
					var assemblyDir = Directory.GetCurrentDirectory();

					if (assemblyPath == null && !string.IsNullOrEmpty(assemblyDir))
					{
						assemblyPath = AFPlugIn.ResolvePlugInAssemblyPathForDirectory(assemblyDir, fileName, AFPlugIn.LoadProperties.x86 | AFPlugIn.LoadProperties.x64 | AFPlugIn.LoadProperties.NET4 | AFPlugIn.LoadProperties.SDK_NET4);
					}

					if (string.IsNullOrEmpty(assemblyPath) && args.RequestingAssembly != null)
					{
						assemblyDir = Path.GetDirectoryName(args.RequestingAssembly.Location);
						assemblyPath = AFPlugIn.ResolvePlugInAssemblyPathForDirectory(assemblyDir, fileName, AFPlugIn.LoadProperties.x86 | AFPlugIn.LoadProperties.x64 | AFPlugIn.LoadProperties.NET4 | AFPlugIn.LoadProperties.SDK_NET4);
					}
				}
				if (!string.IsNullOrEmpty(assemblyPath))
				{
					return assemblyPath;
				}

				// Ensure that the caller assembly is a plugin, otherwise it is not a plugin requesting additional assemblies
				if (string.IsNullOrEmpty(args.RequestingAssembly?.Location) || !args.RequestingAssembly.Location.StartsWith(AFPlugIn.GetPlugInAssemblyDir(null), StringComparison.OrdinalIgnoreCase))
				{
					return null;
				}

				assemblyPath = AFPlugIn.ResolvePlugInAssemblyPath_32vs64(Path.GetDirectoryName(args.RequestingAssembly.Location), fileName, AFPlugIn.LoadProperties.Default);

			}
			catch
			{
				// No need to handle resolving exception. the default loading behavior will handle
			}

			return assemblyPath;
		}

		/// <summary>
		/// Determines if RegPlugIn.exe is the executing assembly.
		/// </summary>
		private static int IsRegPlugIn()
		{
			var assm = Assembly.GetEntryAssembly();
			if (assm == null)
			{
				return -1;
			}
			var asmName = assm.GetName();

			// Fuzzy compare strong name: the public key token of RegPlugIn as this build signs it (077_OSIsoft/RegPlugIn.snk)
			if (asmName != null && asmName.Name.StartsWith("RegPlugIn", StringComparison.OrdinalIgnoreCase) && asmName.FullName.EndsWith("d9657f174ec2aaa8", StringComparison.OrdinalIgnoreCase))
			{
				return 1;
			}

			return -1;
		}

		private static int _registeringPlugIn; // 0: Not initialized; 1: PIPlugIn registration; -1: Not registration or unable to resolve if it's pending registration
	}
}
