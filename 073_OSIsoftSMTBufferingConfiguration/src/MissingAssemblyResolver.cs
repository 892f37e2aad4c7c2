using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

using Microsoft.Win32;
using System.Security.Policy;
using System.Linq;
using System.Xml.XPath;
using OSIsoft.SMT.Buffering;

namespace OSIsoft.SMT.Buffering.Configuration
{
	public partial class BufferingConfiguration
	{
        /// <summary>
        /// Gets the PI Buffer Subsystem configuration file name
        /// </summary>
        /// <returns></returns>
		public static string GetFileName()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				@"OSIsoft", @"Buffering", "pibufcfg.xml");
		}

        /// <summary>
        /// Determines is the PI Buffer Subsystem configuration file exists locally
        /// </summary>
        /// <returns></returns>
		public static bool IfConfigurationFileExists()
		{
			return File.Exists(GetFileName());
		}
        
		public static bool WritePIClientIniSetting(string pipcPath, string section, string property, string value)
		{
			string path = Path.Combine(pipcPath, "dat", "piclient.ini");
			var temp = new System.Text.StringBuilder(255);
			// Writes to dat\piclient.ini under the given PIPC folder. The section and file are
			// created if they are missing.
			return NativeMethods.WritePrivateProfileString(section, property, value, path);
		}

        /// <summary>
        /// Reads PI Buffer Subsystem configuration file and creates BufferingConfiguration object
        /// </summary>
        /// <returns></returns>
		public static BufferingConfiguration Read()
		{
            // Per coding standard, avoiding vulnerability where less than ideal 
            // XmlReaderSettings could be used to parse pibufcfg.xml and provide
            // settings that are either too permissive, or too proscriptive, to
            // properly handle the content.
            //
            // In this way, we can prevent any possible attacks due to less than
            // ideal configuration of parser.
            XmlReaderSettings secureSettings = new XmlReaderSettings();
            // DTDs are parsed, but with no resolver no external entities or DTDs are fetched. The
            // character limit caps how much text entity expansion can produce.
            secureSettings.DtdProcessing = DtdProcessing.Parse;
            secureSettings.MaxCharactersFromEntities = 1024;
            secureSettings.XmlResolver = null;

            // This throws if the file does not exist. Callers check IfConfigurationFileExists
            // first.
            var xmlReader = XmlReader.Create(GetFileName(), secureSettings);

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(BufferingConfiguration));
                return (BufferingConfiguration)xmlSerializer.Deserialize(xmlReader);
            }
            finally
            {
                xmlReader.Close();
            }
		}

        /// <summary>
        /// Writes PI Buffer Subsystem configuration file to disk
        /// </summary>
        /// <param name="bufferingConfiguration"></param>
		public static void Write(BufferingConfiguration bufferingConfiguration)
		{
			string fname = GetFileName();
			string directory = System.IO.Path.GetDirectoryName(fname);
			// The OSIsoft\Buffering folder under ProgramData may not exist on a first write.
			if (!System.IO.Directory.Exists(directory))
			{
				System.IO.Directory.CreateDirectory(directory);
			}

			// The path is opened again here, so the file is truncated and rewritten. A failure
			// part-way through leaves an incomplete file.
			var xmlTextWriter = new XmlTextWriter(GetFileName(), System.Text.Encoding.UTF8);
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(BufferingConfiguration));
			    xmlTextWriter.Formatting = Formatting.Indented;
			    xmlSerializer.Serialize(xmlTextWriter, bufferingConfiguration);
            }
            finally
            {
                xmlTextWriter.Close();
            }
		}

        /// <summary>
        /// Gets PI Buffer Subsystem configuration file's Version
        /// </summary>
        /// <returns></returns>
        public static int GetPIBufssXmlVersion()
        {
            const string NODE_NAME = "BufferingConfiguration";
            const string CHILD_NODE_NAME = "Version";
            try
            {
                // Any failure, including a missing file or malformed XML, gives -1. Only the first
                // child element of the root is checked. If Version is not the first child, the
                // result is -1 as well.
                var buffXML = new System.Xml.XPath.XPathDocument(GetFileName());

                var nav = buffXML.CreateNavigator();

                //move to the base node
                bool rv = nav.MoveToChild(System.Xml.XPath.XPathNodeType.Element);

                if (rv)
                {
                    if (nav.Name == NODE_NAME)
                    {
                        //get the child node value
                        rv = nav.MoveToFirstChild();

                        if (rv)
                        {
                            if (nav.Name == CHILD_NODE_NAME)
                            {
                                int result;
                                if (int.TryParse(nav.Value, out result))
                                    return result;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return -1;
            }

            //if we were not able to read version number, return -1
            return -1; //invalid
        }

        public static bool IsPISDKBufferEnabled()
        {
            // The 32-bit registry view is read explicitly, so a 64-bit process sees the same
            // PI-SDK key as the 32-bit SDK.
            RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
			baseKey = baseKey.OpenSubKey(@"SOFTWARE\PISYSTEM\PI-SDK\1.0");

            if (baseKey != null)
            {
                // if NOPISDKBUFFERING is not available, the default should be 1
                const int c_defautlValue = 1;
                // If the value is missing, the default of 1 is used, which means buffering is off.
                // A value stored as something other than a DWORD, such as a string "0", also
                // counts as off.
                object val = baseKey.GetValue("NOPISDKBUFFERING", c_defautlValue);
                const int c_doBuffer = 0;

                // NOPISDKBUFFERING = 0 -> PI SDK buffering enabled
                return val is int && (int)val == c_doBuffer;
            }

            // A missing PI-SDK key is reported as buffering disabled.
            return false;
        }

        public static string GetAFSdkConfigFileName()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"OSIsoft", @"AF", "AFSDK.config");
        }

		private enum AFSdkConfigNode
		{
			Unknown,
			Configuration,
			GlobalSettings
		}

        /// <summary>
        /// AF SDK config file bufferOption Attribute values
        /// </summary>
        public enum AFSdkBufferState
        {
            /// <summary>
            /// Buffer all outgoing calls. Requests pile up in buffer until flushed but not persisted. If consuming application shuts down undeliverable buffer queues are deleted.
            /// </summary>
            /// <remarks>
            /// The application should use BufferOption.Buffer if it wants every call to a data archive or AF Server to be buffered.
            /// In poor network conditions, this can cause a degradation in application performance as the application waits for
            /// the buffer to flush. BufferOptions.Buffer can also result in a large memory footprint if the number of requests
            /// queued in the buffer is large. This can happen if the buffer is not flushed in a timely manner.
            /// </remarks>
            Buffer,
            /// <summary>
            /// Use buffering if the data archive or AF Server is stopped or connection fails; otherwise calls to data archive or AF Server are direct.
            /// </summary>
            /// <remarks>
            /// The BufferIfPossible setting can use a persisted queue if PI Buffer Subsystem is deployed and configured.
            /// </remarks>
            BufferIfPossible,
            /// <summary>
            /// Do not buffer
            /// </summary>
            DoNotBuffer
        }

        public static AFSdkBufferState GetAFSdkBufferState()
        {
            string configFilePath = GetAFSdkConfigFileName();
            // With no AF SDK config file, BufferIfPossible is reported as the effective default.
            if (!File.Exists(configFilePath))
            {
                //default 
                return AFSdkBufferState.BufferIfPossible;
            }

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(configFilePath);

            // Only GlobalSettings elements directly under a top-level element are searched. The
            // name of that top-level element is not checked here. Values are compared ignoring
            // case, and any unrecognised bufferOption value keeps the search going and ends at the
            // default.
            foreach (System.Xml.XmlNode config in doc.ChildNodes)
            {
                foreach (System.Xml.XmlNode node in config.ChildNodes)
                {
                    if (String.Equals(node.Name, "GlobalSettings", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (node.Attributes != null)
                        {
                            foreach (System.Xml.XmlAttribute att in node.Attributes)
                            {
                                if (String.Equals(att.Name, "bufferOption", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    switch (att.Value.ToLower())
                                    {
                                        case "bufferifpossible":
                                            return AFSdkBufferState.BufferIfPossible;
                                        case "buffer":
                                            return AFSdkBufferState.Buffer;
                                        case "donotbuffer":
                                            return AFSdkBufferState.DoNotBuffer;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //default
            return AFSdkBufferState.BufferIfPossible;
        }

        public static void SetAFSdkBufferState(AFSdkBufferState state)
        {
            string configFilePath = GetAFSdkConfigFileName();
            // Nothing is created when the AF SDK config file is absent, so the setting is only
            // applied where the file already exists.
            if (!File.Exists(configFilePath))
            { return; }

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(configFilePath);

			System.Xml.XmlNode targetNode = null;
			System.Xml.XmlNode configurationNode = null;
			bool foundConfigAndUpdated = false;

            foreach (System.Xml.XmlNode definedNode in doc.ChildNodes)
            {
				// The first bufferOption attribute found on a Configuration/GlobalSettings element
				// is updated. If none exists, the last Configuration and GlobalSettings seen are
				// the ones reused when the attribute is added below.
				if (String.Equals(definedNode.Name, "Configuration", StringComparison.InvariantCultureIgnoreCase))
				{
					configurationNode = definedNode;
                    foreach (System.Xml.XmlNode node in definedNode.ChildNodes)
                    {
                        if (String.Equals(node.Name, "GlobalSettings", StringComparison.InvariantCultureIgnoreCase))
                        {
							targetNode = node;
                            if (node.Attributes != null)
                            {
                                foreach (System.Xml.XmlAttribute att in node.Attributes)
                                {
                                    if (String.Equals(att.Name, "bufferOption", StringComparison.InvariantCultureIgnoreCase))
                                    {
										foundConfigAndUpdated = true;

                                        switch (state)
                                        {
                                            case AFSdkBufferState.Buffer:
												att.Value = "Buffer";
                                                break;
                                            case AFSdkBufferState.BufferIfPossible:
												att.Value = "BufferIfPossible";
                                                break;
                                            case AFSdkBufferState.DoNotBuffer:
												att.Value = "DoNotBuffer";
                                                break;
                                            default:
                                                att.Value = "BufferIfPossible";
                                                break;
                                        }
                                        break;
                                    }
                                }
								if (foundConfigAndUpdated)
								{ break; }
                            }
                        }
                    }
                }
            }

			if (!foundConfigAndUpdated)
			{
				if (configurationNode == null)
				{
					// A second root element cannot be added to a document that already has one.
					// This path only works when the document has no root element.
					configurationNode = doc.CreateNode(System.Xml.XmlNodeType.Element, "Configuration", null);
					doc.AppendChild(configurationNode);
				}

				if (targetNode == null)
				{
					targetNode = doc.CreateNode(System.Xml.XmlNodeType.Element, "GlobalSettings", null);
					configurationNode.AppendChild(targetNode);
				}

			    System.Xml.XmlAttribute bufferOption = doc.CreateAttribute("bufferOption");
			    switch (state)
			    {
				    default:
				    case AFSdkBufferState.BufferIfPossible:
					    bufferOption.Value = "BufferIfPossible";
					    break;

				    case AFSdkBufferState.Buffer:
					    bufferOption.Value = "Buffer";
					    break;

				    case AFSdkBufferState.DoNotBuffer:
					    bufferOption.Value = "DoNotBuffer";
					    break;
			    }
			    // The attribute is written with its canonical casing, for example "DoNotBuffer".
			    targetNode.Attributes.Append(bufferOption);
			}

			// The whole document is saved back, so other settings in the file are kept.
			doc.Save(configFilePath);
        }

        /// <summary>
        /// Writes NOPISDKBUFFERING as a DWORD. 0 turns PI SDK buffering on and any other value
        /// turns it off. Nothing is written if the key does not exist or cannot be opened for
        /// writing.
        /// </summary>
        public static void UpdatePISdkBufferState(int value)
        {
            RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            baseKey = baseKey.OpenSubKey(@"SOFTWARE\PISYSTEM\PI-SDK\1.0", true);
            if (baseKey != null)
            {
                baseKey.SetValue("NOPISDKBUFFERING", value, RegistryValueKind.DWord);
            }
        }

		public static bool IsPIClientIniApiBufferEnabled(string path)
		{
            //32 bit client
            uint size = (uint)255;
            const int c_defaultValue = 0;
			System.Text.StringBuilder buffer = new System.Text.StringBuilder((int)size);
			// A missing key reads as "0". Any non-zero integer counts as enabled, so "2" or "-1"
			// is enabled and "yes" is not.
			uint result = NativeMethods.GetPrivateProfileString("APIBUFFER", "BUFFERING", c_defaultValue.ToString(), buffer, size, path);

            int bufferVal;
            string valStr = buffer.ToString().Trim();
            if (valStr != string.Empty &&
                int.TryParse(valStr, out bufferVal) &&
                bufferVal != c_defaultValue)
            {
                return true;
            }

            return false;
		}
		
        private static bool IsPreUpgradePIClientIniBufssEnabled(string path)
        {
            //32 bit client
            uint size = (uint)255;
            // The default here is 1, so a missing PIBUFSS BUFFERING key counts as enabled in this
            // check.
            const int c_defaultValue = 1;
            System.Text.StringBuilder buffer = new System.Text.StringBuilder((int)size);
            uint result = NativeMethods.GetPrivateProfileString("PIBUFSS", "BUFFERING", c_defaultValue.ToString(), buffer, size, path);

            int bufferVal;
            string valStr = buffer.ToString().Trim();
            if (valStr != string.Empty &&
                int.TryParse(valStr, out bufferVal) &&
                bufferVal != 0)
            {
                return true;
            }

            return false;
        }

        private static bool IsPIClientIniBufssEnabled(string path)
        {
            //32 bit client
            uint size = (uint)255;
            // Here a missing key counts as disabled, unlike the pre-upgrade check above.
            const int c_defaultValue = 0;
            System.Text.StringBuilder buffer = new System.Text.StringBuilder((int)size);
            uint result = NativeMethods.GetPrivateProfileString("PIBUFSS", "BUFFERING", c_defaultValue.ToString(), buffer, size, path);

            int bufferVal;
            string valStr = buffer.ToString().Trim();
            if (valStr != string.Empty &&
                int.TryParse(valStr, out bufferVal) &&
                bufferVal != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if PI Buffer Subsystem is enabled in PIClient.ini
        /// </summary>
        /// <returns></returns>
        public static bool IsPIClientIniBufssEnabled()
        {
            // Returns true if either the 32-bit or the 64-bit piclient.ini enables buffering.
            string path = Get32BitPIClientIni();
            if (path != null && IsPIClientIniBufssEnabled(path))
            { return true; }

            if (Environment.Is64BitOperatingSystem)
            {
                path = Get64BitPIClientIni();
                if (path != null && IsPIClientIniBufssEnabled(path))
                { return true; }
            }

            return false;
        }

        /// <summary>
        /// Determines if PI Buffer Subsystem was enabled in PIClient.ini prior to 2.7 upgrade.
        /// </summary>
        /// <returns></returns>
        public static bool IsPreUpgradePIClientIniBufssEnabled()
        {
            string path = Get32BitPIClientIni();
            if (path != null && IsPreUpgradePIClientIniBufssEnabled(path))
            { return true; }

            return false;
        }

        /// <summary>
        /// Determines if PI Buffer Subsystem setting BUFFERING is specified in PIClient.ini
        /// </summary>
        /// <returns></returns>
        public static bool IsPreUpgradePIClientIniBufssSpecified()
        {
            return IsPIClientIniKeySpecified("PIBUFSS", "BUFFERING");
        }

        public static bool IsPIClientIniBufssDisabled()
        {
            // Returns true if either file has it disabled, so this is not simply the negation of
            // IsPIClientIniBufssEnabled.
            string path = Get32BitPIClientIni();
            if (path != null && !IsPIClientIniBufssEnabled(path))
            { return true; }

            if (System.Environment.Is64BitOperatingSystem)
            {
                path = Get64BitPIClientIni();
                if (path != null && !IsPIClientIniBufssEnabled(path))
                { return true; }
            }

            return false;
        }

        /// <summary>
        /// Sets the PI Buffer Subsystem setting in the piclient.ini file for 32 and 64 bit systems
        /// </summary>
        /// <returns></returns>
        /// <remarks>Value of 0 indicates success</remarks>
        public static int UpdatePIClientIniBufssToEnabled()
        {
            // Writes only to files where buffering is not already on. The 32-bit file is handled
            // first, and a failure there returns at once without touching the 64-bit file. The
            // return value is the Win32 error code, or 0 on success.
            string path = Get32BitPIClientIni();
            if (path != null && !IsPIClientIniBufssEnabled(path))
            {
                bool result = NativeMethods.WritePrivateProfileString("PIBUFSS", "BUFFERING", "1", path);

				if (!result)
				{
					var last = NativeMethods.GetLastError();
                    return last;
				}
			}

            if (System.Environment.Is64BitOperatingSystem)
            {
                path = Get64BitPIClientIni();
                if (path != null && !IsPIClientIniBufssEnabled(path))
                {
                    bool result = NativeMethods.WritePrivateProfileString("PIBUFSS", "BUFFERING", "1", path);

					if (!result)
					{
						var last = NativeMethods.GetLastError();
                        return last;
                    }
				}
            }

            return 0;
        }

        /// <summary>
        /// Same order and error handling as UpdatePIClientIniBufssToEnabled, but for the APIBUFFER
        /// section.
        /// </summary>
        public static int UpdatePIClientIniApiBufferToEnabled()
        {
            string path = Get32BitPIClientIni();
            if (path != null && !IsPIClientIniApiBufferEnabled(path))
            {
                bool result = NativeMethods.WritePrivateProfileString("APIBUFFER", "BUFFERING", "1", path);

                if (!result)
                {
                    var last = NativeMethods.GetLastError();
                    return last;
                }
            }

            if (System.Environment.Is64BitOperatingSystem)
            {
                path = Get64BitPIClientIni();
                if (path != null && !IsPIClientIniApiBufferEnabled(path))
                {
                    bool result = NativeMethods.WritePrivateProfileString("APIBUFFER", "BUFFERING", "1", path);

                    if (!result)
                    {
                        var last = NativeMethods.GetLastError();
                        return last;
                    }
                }
            }

            return 0;
        }

		public static bool IsPIClientIniApiBufferEnabled()
        {
            string path = Get32BitPIClientIni();
            if (path != null && IsPIClientIniApiBufferEnabled(path))
            { return true; }

            if (System.Environment.Is64BitOperatingSystem)
            {
                path = Get64BitPIClientIni();
                if (path != null && IsPIClientIniApiBufferEnabled(path))
                { return true; }
            }
            return false;
        }

        public static bool IsPIClientIniApiBufferDisabled()
        {
            string path = Get32BitPIClientIni();
            if (path != null && !IsPIClientIniApiBufferEnabled(path))
            { return true; }

            if (System.Environment.Is64BitOperatingSystem)
            {
                path = Get64BitPIClientIni();
                if (path != null && !IsPIClientIniApiBufferEnabled(path))
                { return true; }
            }

            return false;
        }

        /// <summary>
        /// Get full path of the PI Client INI File.
        /// Targeting the known location of the upgrade.
        /// </summary>
        /// <returns>32bit piclient.ini file.</returns>
        /// <remarks>Currently not ensuring the default file</remarks>
        public static string Get32BitPIClientIni()
        {
			string pipcDirectory = Get32BitPipcDirectory();
            if (pipcDirectory == null)
            { return null; }

			return Path.Combine(pipcDirectory, "dat", "piclient.ini");
        }

		public static string Get64BitPIClientIni()
		{
			string pipcDirectory = Get64BitPipcDirectory();
            if (pipcDirectory == null) { return null; }

            return Path.Combine(pipcDirectory, "dat", "piclient.ini");
		}

		/// <summary>
		/// Reads the legacy PI Buffer Subsystem settings from PIClient.ini and 
		/// returns a BufferingConfiguration object with all the settings (if any 
		/// where set as legacy). This method will only read global settings.
		/// </summary>
		/// <returns>A BufConfiguration object representing legacy settings</returns>
		public static BufferingConfiguration ReadLegacySettings()
        {
			//old settings can exist in the new pibufcfg.xml file
			BufferingConfiguration bc = null;
			// Only a version 1 file is taken as the starting point, so values already in it win
			// over the INI values merged below, because SetGlobalConfigValue fills only empty
			// properties. Any other version, a missing file or an unreadable one (version -1)
			// starts from a fresh object instead.
			if (IfConfigurationFileExists() && GetPIBufssXmlVersion() == 1)
			{
				bc = Read();
			}
			else
			{
                //otherwise create a new BufConfiguration object
                bc = new BufferingConfiguration();
			}

			string clientIni = Get32BitPIClientIni();

			//[APIBUFFER]
            SetGlobalConfigValue(bc, typeof(physicalSrvConfigType), "retryRate", "APIBUFFER", "RETRYRATE", "120", clientIni, true);
            SetGlobalConfigValue(bc, typeof(physicalSrvConfigType), "sendRate", "APIBUFFER", "SENDRATE", "100", clientIni, true);

			//[PIBUFSS]
            SetGlobalConfigValue(bc, typeof(pibufssConfigType), "pauseRateMS", "PIBUFSS", "PAUSERATEMS", "10", clientIni, true);
            SetGlobalConfigValue(bc, typeof(physicalSrvConfigType), "postTimeout", "PIBUFSS", "POSTTIMEOUT", "60", clientIni, true);
            SetGlobalConfigValue(bc, typeof(physicalSrvConfigType), "regTimeout", "PIBUFSS", "REGTIMEOUT", "120", clientIni, true);
            SetGlobalConfigValue(bc, typeof(pibufssConfigType), "flushCycle", "PIBUFSS", "FLUSHCYCLE", "1800", clientIni, true);
            SetGlobalConfigValue(bc, typeof(pibufssConfigType), "bufRegCheckInterval", "PIBUFSS", "BUFREGCHECKINTERVAL", "900", clientIni, true);
            SetGlobalConfigValue(bc, typeof(physicalSrvConfigType), "queueSize", "PIBUFSS", "QUEUESIZE", "32", clientIni, true);
            SetGlobalConfigValue(bc, typeof(physicalSrvConfigType), "queuePath", "PIBUFSS", "QUEUEPATH", String.Empty, clientIni, false);
            
            uint defaultVal;
            uint queryVal;
            uint size = (uint)255;

            //AUTHENTICATIONOPTIONS
            System.Text.StringBuilder temp = new System.Text.StringBuilder((int)size);
            // This sentinel lets a missing key be told apart from a key that is present but empty.
            // A missing key falls back to the PI SDK registry value. An empty key is left alone,
            // and so is the registry.
            string defaultAuthenticationOption = "ValueSoWeCanDifferentiateBetweenEmptyAndNotThere";
            NativeMethods.GetPrivateProfileString("PIBUFSS", "AUTHENTICATIONOPTIONS", defaultAuthenticationOption, temp, (uint)size, clientIni);

			// GetPrivateProfileString copies the default back only when the key is absent, so an
			// exact match here means AUTHENTICATIONOPTIONS is not in the file.
			if (temp.ToString() == defaultAuthenticationOption)
            {
                RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                baseKey = baseKey.OpenSubKey(@"SOFTWARE\PISYSTEM\PI-SDK\1.0", false);
                if (baseKey != null)
                {
                    object val = baseKey.GetValue("AUTHENTICATIONOPTIONS");
                    if (val != null && val is string)
                    {
                        //initialize for comparison
                        string[] opts = ((string)val).Split(';');
                        // SSPITRUST is only a starting value. It is never stored unless at least
                        // one of trust or sspi was seen.
                        authOptionType AuthOptions = authOptionType.SSPITRUST;
                        bool authOptionsSet = false;

                        // The result depends on order. "trust;sspi" gives TRUSTSSPI and
                        // "sspi;trust" gives SSPITRUST. A lone "trust" gives TRUST and a lone
                        // "sspi" gives SSPI. Unknown tokens and empty tokens (for example from a
                        // trailing ';') are skipped. Matching ignores case but not surrounding
                        // spaces.
                        for (int i = 0; i < opts.Count(); i++)
                        {
                            switch (opts[i].ToLower())
                            {
                                case "defaultuser":
                                    //ignored as is the native implementation.
                                    // Imperative to ignore, NOT to make it a fatal error 
                                    // as SDK will behave accordingly 
                                    continue;
                                case "trust":
                                    if (!authOptionsSet)
                                    {
                                        AuthOptions = authOptionType.TRUST;
                                        authOptionsSet = true;
                                        continue;
                                    }
                                    AuthOptions = authOptionType.SSPITRUST;
                                    continue;
                                case "sspi":
                                    if (authOptionsSet)
                                    {
                                        AuthOptions = authOptionType.TRUSTSSPI;
                                        continue;
                                    }
                                    AuthOptions = authOptionType.SSPI;
                                    authOptionsSet = true;
                                    continue;
                                default: //undefined case occurs on new combinations.
                                    continue;
                            }
                        }

                        //if previously set continue
                        if (authOptionsSet)
                        {
                            if (bc.globalConfig == null)
                            {
                                bc.globalConfig = new BufferingConfigurationGlobalConfig();
                            }

                            if (bc.globalConfig.defaultPhysicalSrvConfig == null)
                            {
                                bc.globalConfig.defaultPhysicalSrvConfig = new physicalSrvConfigType();
                            }

                            bc.globalConfig.defaultPhysicalSrvConfig.authenticationOptions = AuthOptions;
                            bc.globalConfig.defaultPhysicalSrvConfig.authenticationOptionsSpecified = true;
                        }
                    }
                }
            }
            else if (temp.ToString().Trim() != string.Empty)
            {
                if (bc.globalConfig == null)
                {
                    bc.globalConfig = new BufferingConfigurationGlobalConfig();
                }

                if (bc.globalConfig.defaultPhysicalSrvConfig == null)
                {
                    bc.globalConfig.defaultPhysicalSrvConfig = new physicalSrvConfigType();
                }

                //Verify it is the correct value
                string authOpt = temp.ToString().Trim().Replace(";", "");
                authOptionType result;
                if (Enum.TryParse(authOpt, true, out result))
                {
                    bc.globalConfig.defaultPhysicalSrvConfig.authenticationOptions = result;
                    bc.globalConfig.defaultPhysicalSrvConfig.authenticationOptionsSpecified = true;
                }
			}

            //CONTIMEOUT
            defaultVal = 60; queryVal = defaultVal;
            temp = new System.Text.StringBuilder((int)size);
            NativeMethods.GetPrivateProfileString("PIBUFSS", "CONTIMEOUT", defaultVal.ToString(), temp, (uint)size, clientIni);
            if (!uint.TryParse(temp.ToString().Trim(), out queryVal))
            {
                queryVal = defaultVal;
            }

            if (queryVal > 60)
            {
                if (bc.globalConfig == null)
                {
                    bc.globalConfig = new BufferingConfigurationGlobalConfig();
                }

                if (bc.globalConfig.defaultPhysicalSrvConfig == null)
                {
                    bc.globalConfig.defaultPhysicalSrvConfig = new physicalSrvConfigType();
                }

                bc.globalConfig.defaultPhysicalSrvConfig.conTimeout = queryVal.ToString();
            }

			return bc;
		}


        private static bool IsPIClientIniKeySpecified(string appName, string keyName)
        {
            uint size = (uint)255;
            string defaultValue = String.Empty;
            System.Text.StringBuilder temp = new System.Text.StringBuilder((int)size);
            uint result = NativeMethods.GetPrivateProfileString(appName, keyName, defaultValue, temp, (uint)size, Get32BitPIClientIni());
            // A key that is present but empty counts as not specified, because the default is also
            // empty.
            if (temp == null || temp.Length == 0)
            { return false; }

            return true;
        }

        /// <summary>
        /// Determines if PI Buffer Subsystem MAXTRANSFEROBJS setting is specified in [APIBUFFER] PIClient.ini section
        /// </summary>
        /// <returns></returns>
        public static bool IsPIClientIniMaxTransferObjsSpecified()
        {
            return IsPIClientIniKeySpecified("APIBUFFER", "MAXTRANSFEROBJS");
        }

        /// <summary>
        /// Determines if PI Buffer Subsystem SENDRATE setting is specified in [APIBUFFER] PIClient.ini section
        /// </summary>
        /// <returns></returns>
        public static bool IsPIClientIniSendRateSpecified()
        {
            return IsPIClientIniKeySpecified("APIBUFFER", "SENDRATE");
        }

        /// <summary>
        /// Determines if PI Buffer Subsystem MAXPOSTRATE setting is specified in [PIBUFSS] PIClient.ini section
        /// </summary>
        /// <returns></returns>
        public static bool IsPIClientIniMaxPostRateSpecified()
        {
            return IsPIClientIniKeySpecified("PIBUFSS", "MAXPOSTRATE");
        }

        /// <summary>
        /// Determines if PI Buffer Subsystem AUTHENTICATIONOPTIONS setting is specified in [PIBUFSS] PIClient.ini
        /// </summary>
        /// <returns></returns>
        public static bool IsPIClientIniAuthenticationOptionsSpecified()
        {
            return IsPIClientIniKeySpecified("PIBUFSS", "AUTHENTICATIONOPTIONS");
        }

		/// <summary>
		/// Removes old PI Buffer Subsystem configuration keys from PIClient.ini and copies
		/// the file. The copy gets renamed using the following format:
		/// PIClient_PIBufss_Cleanup_[int].ini 
		/// The int assures a unique file name if a PI Buffer Subsystem
		/// configuration file already exists.
		/// 
		/// Uses the 32-bit and, on 64-bit systems, the 64-bit PI Client locations.
		/// </summary>
		public static void CleanPIClientIni()
        {
            string pipcDirectory = Get32BitPipcDirectory();
            if (!string.IsNullOrEmpty(pipcDirectory))
            {
                CleanPIClientIni(pipcDirectory);
            }

            if (System.Environment.Is64BitOperatingSystem)
            {
                pipcDirectory = Get64BitPipcDirectory();
                if (!string.IsNullOrEmpty(pipcDirectory))
                {
                    CleanPIClientIni(pipcDirectory);
                }
            }
        }

        /// <summary>
        /// Renames the file at GetFileName() to the same file path with "_bad"
        /// appended to the file name for the purpose of not refactoring the UI app.
		/// If an "_bad" file already exists at that location, then a unique number
		/// will be appended to the existing file name as the new file name
        /// </summary>
        public static void RenamePIBufferingConfigurationXml()
        {
            // Renames the buffering XML file out of the way. Afterwards GetFileName() points at no
            // file, so IfConfigurationFileExists returns false.
            string file = GetFileName();
            string directory = Path.GetDirectoryName(file);
            string extension = Path.GetExtension(file);
            string fNoEx = Path.GetFileNameWithoutExtension(file);

            //first insert "_bad" in the standard location
            string newFile = Path.Combine(directory, string.Format("{0}_bad{1}", fNoEx, extension));
            //if a "_bad" file already exists then start appending numbers for a unique name
            if (System.IO.File.Exists(newFile))
            {
                int i = 0;
                do
                {
                    i++;
                    newFile = Path.Combine(directory, string.Format("{0}_bad_{1}{2}", fNoEx, i, extension));
                } while (System.IO.File.Exists(newFile) == true);
            }

            //move the file
            System.IO.File.Move(file, newFile);
        }

        /// <summary>
        /// pipc is the PIPC root folder. Only its dat\PIClient.ini is touched, and nothing happens
        /// if that file does not exist.
        /// </summary>
        private static void CleanPIClientIni(string pipc)
		{
			string d = Path.Combine(pipc, "dat");
			string targetFile = Path.Combine(d, "PIClient.ini");
			if (File.Exists(targetFile))
			{
				// A name that is already taken is never overwritten. The first free name is used,
				// for example PIClient_PIBufss_Cleanup.ini, then _1.ini, then _2.ini.
				string cleanupFile = Path.Combine(d, "PIClient_PIBufss_Cleanup.ini");
				if (File.Exists(cleanupFile))
				{
					int i = 0;
					do
					{
						i++;
						cleanupFile = Path.Combine(d, string.Format("PIClient_PIBufss_Cleanup_{0}.ini", i));
					} while (File.Exists(cleanupFile) == true);
				}

				try
				{
					// The original is moved aside first and then rewritten line by line from the
					// copy. If the rewrite fails, PIClient.ini may be missing or partial while the
					// full content stays in the cleanup copy.
					File.Move(targetFile, cleanupFile);
					using (var reader = new StreamReader(cleanupFile))
					using (var writer = new StreamWriter(targetFile))
					{
						// Every line is written back, whether changed or not, so the line order
						// and all other sections are kept.
						while (reader.Peek() >= 0)
						{
							string line = reader.ReadLine();
							if (line != null)
							{
								//we use StartsWith instead of parsing the KV since a line could
								//have white space for different cases
								if (line.StartsWith("PAUSERATEMS", StringComparison.OrdinalIgnoreCase) 
									|| line.StartsWith("MAXPOSTRATE", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("MAXTRANSFEROBJS", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("RETRYRATE", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("SENDRATE", StringComparison.OrdinalIgnoreCase)
									

									|| line.StartsWith("AUTOCONFIG", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("CONTIMEOUT", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("POSTTIMEOUT", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("REGTIMEOUT", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("RUNONSERVER", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("AUTOREMOVESESS", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("FLUSHCYCLE", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("BUFREGCHECKINTERVAL", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("QUEUEPAGESIZE", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("QUEUESIZE", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("QUEUEPATH", StringComparison.OrdinalIgnoreCase)
									|| line.StartsWith("AUTHENTICATIONOPTIONS", StringComparison.OrdinalIgnoreCase)

									|| line.StartsWith("BUFSERV", StringComparison.OrdinalIgnoreCase) || line.StartsWith("RUNSONSERVER", StringComparison.OrdinalIgnoreCase) || line.StartsWith("REPSERV", StringComparison.OrdinalIgnoreCase)
									)
								{
									line = ";" + line;
								}
							}

							writer.WriteLine(line);
						}
					}
				}
				catch (Exception)
				{
					throw;
				}
			}
		}

        /// <summary>
        /// Provides path containing 32bit PI Client INI file.
        /// </summary>
        /// <returns>Path to 32bit pipc.ini folder.</returns>
        /// <remarks>Creates the directory if it does not exist.</remarks>
        public static string Get32BitPipcDirectory()
        {
            uint defaultSize = (uint)255;
            System.Text.StringBuilder temp = new System.Text.StringBuilder(Convert.ToInt32(defaultSize));
            // The PIHOME value is looked up in PIPC.INI by file name only, so Windows resolves it
            // in the Windows directory. If the key is missing, it falls back to the 32-bit Program
            // Files\PIPC.
            NativeMethods.GetPrivateProfileString("PIPC", "PIHOME", Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.ProgramFilesX86), @"PIPC"), temp, (uint)defaultSize, "PIPC.INI");

            string result = temp.ToString().Trim();
            // Callers get a folder that exists, because it is created here if needed. That means
            // this method can write to disk even when it is only being used to read.
            if (!Directory.Exists(result))
            {
                Directory.CreateDirectory(result);
            }

            return result;
        }

		public static string Get64BitPipcDirectory()
		{
            // Lookup order: the PIHOME64 process environment variable, then the machine
            // environment in the registry, then ProgramW6432\PIPC (only when running as a 32-bit
            // process).
            string pipcDir = Environment.GetEnvironmentVariable("PIHOME64");

            if (pipcDir == null)
            {
                pipcDir = Registry.GetValue("HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Environment",
                    "PIHOME64", null) as string;
            }

            if (pipcDir == null && !Environment.Is64BitProcess)
                {
                var programFilesX64 = Environment.GetEnvironmentVariable("ProgramW6432");
                if (programFilesX64 != null)
                    {
                    pipcDir = Path.Combine(programFilesX64, "PIPC");
                }
            }

            // A path that does not exist falls back to Program Files\PIPC. Inside a 32-bit
            // process, that resolves to the x86 Program Files folder.
            if (pipcDir == null || !Directory.Exists(pipcDir))
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "PIPC");
            }

            return pipcDir.ToString();
		}

		/// <summary>
		/// Copies one global setting from the 32-bit piclient.ini into either pibufssConfig or
		/// defaultPhysicalSrvConfig. Which one depends on type. Any other type is ignored after
		/// globalConfig has been created.
		/// </summary>
		private static void SetGlobalConfigValue(BufferingConfiguration bc, Type type, string propertyName, 
			string appName, string keyName, string defaultValue, string piclient32, bool enforceNumeric)
		{
			uint size = (uint)255;
			uint result = 0;
			uint value = 0;
			System.Text.StringBuilder temp = new System.Text.StringBuilder((int)size);
            result = NativeMethods.GetPrivateProfileString(appName, keyName, defaultValue, temp, (uint)size, piclient32);

            //don't set the value if it equals the default
			if (temp.ToString().Trim() != string.Empty && temp.ToString().Trim() != defaultValue)
			{
				// With enforceNumeric, the value must parse as a uint. "-5" and "abc" are skipped,
				// and the globalConfig containers are not created for them.
				if (enforceNumeric && !uint.TryParse(temp.ToString().Trim(), out value)) return;

				if (bc.globalConfig == null)
				{
					bc.globalConfig = new BufferingConfigurationGlobalConfig();
				}

				if (type == typeof(pibufssConfigType))
				{
					if (bc.globalConfig.pibufssConfig == null)
					{
						bc.globalConfig.pibufssConfig = new pibufssConfigType();
					}

					// The property is looked up by name through reflection, so propertyName must
					// match a public property of the target type exactly. The value is stored as
					// the trimmed INI text.
					var p = bc.globalConfig.pibufssConfig.GetType().GetProperty(propertyName);
					object val = p.GetValue(bc.globalConfig.pibufssConfig, null);
					// A value already present, for example one read from an existing version 1 XML
					// file, is never overwritten.
					if (val == null || val.ToString() == string.Empty)
					{
						p.SetValue(bc.globalConfig.pibufssConfig, temp.ToString().Trim(), null);
					}
				}
				else if (type == typeof(physicalSrvConfigType))
				{
					if (bc.globalConfig.defaultPhysicalSrvConfig == null)
					{
						bc.globalConfig.defaultPhysicalSrvConfig = new physicalSrvConfigType();
					}

					var p = bc.globalConfig.defaultPhysicalSrvConfig.GetType().GetProperty(propertyName);
					object val = p.GetValue(bc.globalConfig.defaultPhysicalSrvConfig, null);
					if (val == null || val.ToString() == string.Empty)
					{
						p.SetValue(bc.globalConfig.defaultPhysicalSrvConfig, temp.ToString().Trim(), null);
					}
				}
			}
		}

        /// <summary>
        /// Returns the PI Servers configured in PIClient.ini that support PI Buffer Subsystem
        /// </summary>
        /// <returns></returns>
        public static PIClientINIServers GetPIClientIniServerInformation()
        {
            // This resolves the same file as Get32BitPIClientIni. Get32BitPipcDirectory may create
            // the PIPC folder as a side effect.
            string path = Path.Combine(Get32BitPipcDirectory(), "dat", "piclient.ini");

            uint size = (uint)255;
            string defaultValue = "BUFFEREDSERVERLIST";

            System.Text.StringBuilder temp = new System.Text.StringBuilder((int)size);
            int counter = 1;
            List<string> servers = new List<string>();

            //BUFSERVn value order in this INI file takes precedence.
            NativeMethods.GetPrivateProfileString(defaultValue, "BUFSERV" + counter, String.Empty, temp, (uint)size, path);
            while (temp.ToString().Trim() != String.Empty)
            {
                servers.Add(temp.ToString().Trim());
                counter++;
                NativeMethods.GetPrivateProfileString(defaultValue, "BUFSERV" + counter, String.Empty, temp, (uint)size, path);
            }

            //if this value is false the only servers registered will be the ones read from PIClient.ini
            //else PI Buffer Subsystem will automatically discover servers in its runtime
            System.Text.StringBuilder autoConfig = new System.Text.StringBuilder((int)size);
            const int c_autoConfigDefault = 1;
            NativeMethods.GetPrivateProfileString("PIBUFSS", "AUTOCONFIG", c_autoConfigDefault.ToString(), autoConfig, size, path);

            bool isAutoConfig = false;
            // Only an exact "0" turns automatic configuration off. A missing key, or any other
            // text such as "false" or " 00", leaves it on.
            if (autoConfig.ToString().Trim() == "0")
            {
                isAutoConfig = false; //disabled
            }
            else
            {
                isAutoConfig = true;
            }

            //there is no SDK property to get this value
            int piServerPort = 5450;
            System.Text.StringBuilder port = new System.Text.StringBuilder((int)size);
            NativeMethods.GetPrivateProfileString("TCP/IP", "PORT", piServerPort.ToString(), port, (uint)size, path);
            // A PORT value that does not parse as an int falls back to 5450.
            if (!Int32.TryParse(port.ToString().Trim(), out piServerPort))
            {
                piServerPort = 5450;
            }

            // The 32-bit file is read first, so its servers keep their order and come first.
            // Entries from the 64-bit file are added only when their text matches no earlier entry
            // exactly (case-sensitive). Port and AUTOCONFIG come only from the 32-bit file.
            if (Environment.Is64BitOperatingSystem)
            {
                path = Path.Combine(Get64BitPipcDirectory(), "dat", "piclient.ini");

                counter = 1;
                NativeMethods.GetPrivateProfileString(defaultValue, "BUFSERV" + counter, String.Empty, temp, (uint)size, path);
                while (temp.ToString().Trim() != String.Empty)
                {
                    string s = temp.ToString().Trim();
                    if (!servers.Contains(s)) { servers.Add(s); }
                    counter++;
                    NativeMethods.GetPrivateProfileString(defaultValue, "BUFSERV" + counter, String.Empty, temp, (uint)size, path);
                }
            }

            return new PIClientINIServers(servers, piServerPort, isAutoConfig);
        }

        /// <summary>
        /// Reads the FILEBUFPATH setting from the [APIBUFFER] section of the given PIClient.ini
        /// </summary>
        /// <param name="piclientINI">Path of the PIClient.ini file</param>
        /// <param name="defaultValue">Value returned if the setting is not present</param>
        /// <returns></returns>
        public static string GetPIClientIniApiBufferFilePath(string piclientINI, string defaultValue)
        {
            uint size = (uint)255;
            System.Text.StringBuilder temp = new System.Text.StringBuilder((int)size);
            NativeMethods.GetPrivateProfileString("APIBUFFER", "FILEBUFPATH", defaultValue, temp, (uint)size, piclientINI);
            return temp.ToString();
        }
	}

    /// <summary>
    /// Contains the servers, port, and autoconfiguration settings from the PIClient.ini file
    /// </summary>
    public class PIClientINIServers
    {
        /// <summary>
        /// Servers configured in PIClient.ini
        /// </summary>
        public List<string> Servers;
        /// <summary>
        /// Port from PIClient.ini
        /// </summary>
        public int Port = Const.RPC_PORT;  
        /// <summary>
        /// Whether the PIClient.ini was configured to use automatic PI Server configuration.
        /// If enabled that PI Buffer Subsystem will automatically discover servers in its runtime.
        /// </summary>
        public bool AutoConfig = false;

        /// <summary>
        /// Constructor taking on each parameter
        /// </summary>
        /// <param name="servers">Servers configured in PIClient.ini</param>
        /// <param name="port">Port from PIClient.ini</param>
        /// <param name="autoConfig">Whether PIClient.ini was configured to use automatic configuration mode</param>
        public PIClientINIServers(List<string> servers, int port, bool autoConfig)
        {
            // The list is stored as given, not copied, so later changes by the caller show through
            // here.
            this.Servers = servers;
            this.Port = port;
            this.AutoConfig = autoConfig;
        }

	}
}
