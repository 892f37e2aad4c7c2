using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Support
{
	/// <summary>
	/// This is a customized version of the .NET ConfigurationManager
	/// It uses a file the the \Users\ProfilePath\AppData\Roaming\OSIsoft\AF directory
	/// Settings are not per executable.  They are per user.  This means that two executables running in the same
	/// Windows account will have the same settings file
	///
	/// AFConfigSettings.SyncObject is locked before calling Read(), Store() and Clear()
	/// </summary>
	internal static class AFConfigSettings
	{
		#region Constants

		private const string ConfigFileName = "AFSDK.config";
		private const string ObjectManagerKeyName = "ObjectManager";
		private const string CacheSettingsKeyName = "Cache";
		private const string GlobalSettingsKeyName = "GlobalSettings";
		private const string DefaultPISystemKeyName = "DefaultPISystem";
		private const string PISystemsKeyName = "PISystems";
		private const string PISystemKeyName = "PISystem";
		private const string AliasKeyName = "Alias";
		private const string CollectiveKeyName = "Collective";
		private const string CollectiveMemberKeyName = "CollectiveMember";
		private const string DbgSwitchKeyName = "DbgSwitch";
		private const string DbgSwitchExKeyName = "DbgSwitchEx";
		private const string GlobalPISettingsKeyName = "PIGlobalConnectionSettings";
		private const string PIServersKeyName = "PIDataArchives";
		private const uint HRFileLocked = 2147942432u;
		private const uint HRPortionOfFileLocked = 2147942433u;

		#endregion

		#region Static Methods

		public static void Read(PISystemsGlobal systems, bool inLoad)
		{
			// Read takes SyncObject itself; the lock can be entered again, so callers that already
			// hold it do not deadlock.
			lock (SyncObject)
			{
				// create if the file if it doesn't exist
				string configFile = ConfigFileFullPath;
				bool justCreated = CreateIfNotExist(configFile);

				// On first load a new file holds only defaults and no systems, so parsing it is
				// skipped.
				if (inLoad && justCreated)
				{
					return;
				}

				PISystem currentServer = null;
				AFCollective currentCollective = null;
				Dictionary<string, DBNull> systemNameList = new Dictionary<string, DBNull>(StringComparer.OrdinalIgnoreCase);
				Dictionary<string, DBNull> aliasNameList = new Dictionary<string, DBNull>(StringComparer.OrdinalIgnoreCase);
				Dictionary<Guid, DBNull> collectiveMemberIDs = new Dictionary<Guid, DBNull>();

				using (Stream stream = GetStream(configFile, true))
				{
					using (XmlReader reader = XmlReader.Create(stream))
					{
						reader.MoveToContent();

						// Parse the file and read each of the sections.
						while (reader.Read())
						{
							if (reader.IsStartElement(ObjectManagerKeyName))
							{
								ReadObjectManager(reader);
							}
							else if (reader.IsStartElement(CacheSettingsKeyName))
							{
								ReadCacheSettings(reader);
							}
							else if (reader.IsStartElement(GlobalSettingsKeyName))
							{
								ReadGlobalSettings(reader);
							}
							else if (reader.IsStartElement(DefaultPISystemKeyName))
							{
								ReadDefaultPISystem(reader, systems);
							}
							else if (reader.IsStartElement(PISystemsKeyName))
							{
								ReadPISystems(reader);
							}
							else if (reader.IsStartElement(PISystemKeyName))
							{
								if (systems != null)
								{
									// Aliases and collective members of the previous system are
									// settled before the next one starts; the last system is
									// settled after the loop.
									FinishRefreshAliases(currentServer, aliasNameList);
									FinishRefreshCollective(currentCollective, collectiveMemberIDs);
									currentServer = null;
									currentCollective = null;
									aliasNameList.Clear();
									collectiveMemberIDs.Clear();
									try
									{
										ReadPISystem(reader, out string name, out Guid id, out string host,
										out AFConnectionProtocol protocol, out int port,
										out string accountName, out TimeSpan timeout);

										// Add the server to the connection list
										systemNameList.Add(name, DBNull.Value);

										// Find this server in the existing list or create a new one
										PISystem existingServer = systems.GetByNameOnly(name);

										if (existingServer is null)
										{
											existingServer = new PISystem(systems, id, name, true);
											existingServer.Initialize(host, protocol, port, accountName, timeout);
											systems.InsertItem(systems.Count, existingServer, true, true);
										}
										else
										{
											// Add the configuration info if needed.
											// Later, AFChangeInfoAction.Updated will be saved to the config
											bool changed = false;

											// check ID
											if (existingServer.ID != id)
											{
												changed = true;
												existingServer.ChangeItemUniqueID(existingServer.ID, id, false, false);
											}

											string storedHost = existingServer.ConnectionInfo.Host;

											// check connection info
											if (!existingServer.ConnectionInfo.SetHost(host))
											{
												// we can use the stored host because it is an alias
												if (existingServer.ConnectionInfo.Protocol != protocol)
												{
													changed = true;
													existingServer.ConnectionProtocol = protocol;
												}

												if (existingServer.ConnectionInfo.Port != port)
												{
													changed = true;
													existingServer.ConnectionPort = port;
												}

												if (!AFSupport.StringCompare(existingServer.ConnectionInfo.AccountName, accountName, true))
												{
													changed = true;
													existingServer.ConnectionAccountName = accountName;
												}
											}

											if (!AFSupport.StringCompare(storedHost, existingServer.ConnectionInfo.Host, true))
											{
												changed = true;
											}

											if (existingServer.ConnectionInfo.TimeOut != timeout)
											{
												changed = true;
												existingServer.ConnectionTimeout = timeout;
											}

											if (changed)
											{
												existingServer.AddChangedEvent(AFChangeAction.Change);
											}
										}

										// DefaultPISystemID was set by ReadDefaultPISystem, so the
										// DefaultPISystem element must come before the systems in
										// the file for this match to work.
										if (id == systems.DefaultPISystemID)
										{
											systems.LoadDefaultPISystem(existingServer);
										}

										currentServer = existingServer;
									}
									catch (Exception ex)
									{
										if (AFETWTrace.IsErrorEnabled)
										{
											AFETWTrace.WriteError(ex);
										}
									}
								}
							}
							else if (reader.IsStartElement(AliasKeyName))
							{
								if (systems != null && currentServer != null)
								{
									try
									{
										string aliasName = reader.ReadElementContentAsString();
										aliasNameList.Add(aliasName, DBNull.Value);
										currentServer.AliasNameList.AddItem(aliasName, true);
									}
									catch (Exception ex)
									{
										if (AFETWTrace.IsErrorEnabled)
										{
											AFETWTrace.WriteError(ex);
										}
									}
								}
							}
							else if (reader.IsStartElement(CollectiveKeyName))
							{
								if (systems != null && currentServer != null)
								{
									try
									{
										AFCollective collective = currentServer.Collective;
										if (collective is null)
										{
											collective = new AFCollective(currentServer, false);
											currentServer.Collective = collective;
										}
										currentCollective = collective;
									}
									catch (Exception ex)
									{
										if (AFETWTrace.IsErrorEnabled)
										{
											AFETWTrace.WriteError(ex);
										}
									}
								}
							}
							else if (reader.IsStartElement(CollectiveMemberKeyName))
							{
								if (systems != null && currentCollective != null)
								{
									try
									{
										ReadCollectiveMember(reader, out string name, out Guid id, out string host,
										out AFConnectionProtocol protocol, out int port,
										out string accountName, out TimeSpan timeout, out int priority, out AFServerRole serverRole, out bool isAvailable);

										collectiveMemberIDs.Add(id, DBNull.Value);
										AFCollectiveMember member = currentCollective.Members[id];

										if (member is null)
										{
											member = new AFCollectiveMember(currentCollective.Members, id, name, host,
												protocol, port, accountName, timeout, priority, serverRole, isAvailable);

											// InLoad | Loaded add the member as already loaded
											// from storage, not as a new user change.
											AFCollectionMode mode = AFCollectionMode.InLoad | AFCollectionMode.Loaded;
											currentCollective.Members.AddItemInternal(member, mode);
										}
										else
										{
											if (!AFSupport.StringCompare(member.Name, name, true))
											{
												member.Name = name;
											}

											if (!AFSupport.StringCompare(member.Host, host, true))
											{
												member.Host = host;
											}

											if (member.Protocol != protocol)
											{
												member.Protocol = protocol;
											}

											if (member.Port != port)
											{
												member.Port = port;
											}

											if (!AFSupport.StringCompare(member.AccountName, accountName, true))
											{
												member.AccountName = accountName;
											}

											if (member.TimeOut != timeout)
											{
												member.TimeOut = timeout;
											}

											// A negative priority from the file only changes the
											// priority; IsAvailable is updated only when priority
											// is zero or more.
											if (priority >= 0)
											{
												if (member.Priority != priority) member.Priority = priority;
												if (member.IsAvailable != isAvailable) member.IsAvailable = isAvailable;
											}
											else
											{
												if (member.Priority != priority) member.Priority = priority;
											}
										}
									}
									catch (Exception ex)
									{
										if (AFETWTrace.IsErrorEnabled)
										{
											AFETWTrace.WriteError(ex);
										}
									}
								}
							}
						}
					}
				}

				FinishRefreshAliases(currentServer, aliasNameList);
				FinishRefreshCollective(currentCollective, collectiveMemberIDs);

				if (!inLoad)
				{
					PISystem[] servers = new PISystem[systems.Count];
					systems.CopyTo(servers, 0);

					for (int i = 0; i < servers.Length; i++)
					{
						PISystem system = servers[i];
						DBNull snull;
						// In a refresh, a system in memory that is no longer in the file is
						// removed, unless it is connected now; the array copy lets RemoveItem run
						// safely during the loop.
						if (!systemNameList.TryGetValue(system.Name, out snull))
						{
							int servIndex = systems.IndexOf(system);
							if (servIndex >= 0)
							{
								// only remove the server from the configuration if it is NOT connected
								// we could have connected from a command line using an event handler, in which case, we
								// don't want to delete the server
								if (!system.IsConnectedToRemoteServer)
								{
									systems.RemoveItem(servIndex, true, true);
								}
							}
						}
					}
				}
			}
		}


		public static void Clear()
		{
			// For deleting defaultPIServer and the server list
			lock (SyncObject)
			{
				string configFile = ConfigFileFullPath;

				// create if the file if it doesn't exist
				CreateIfNotExist(configFile);

				using (Stream stream = GetStream(configFile))
				{
					XmlDocument xmlDoc = new XmlDocument();

					// read stream based to the XML object
					xmlDoc.Load(stream);

					XmlElement rootNode = xmlDoc.DocumentElement;

					XmlElement systemsNode = rootNode[PISystemsKeyName];
					if (systemsNode != null)
					{
						// save the PIServers property
						string dirOption = systemsNode.GetAttribute("directoryOptions");
						// RemoveAll also strips attributes, so the four option attributes are
						// saved and put back; missing ones come back as empty strings.
						string serversOption = systemsNode.GetAttribute("piServerDirectoryOptions");
						string minTimeout = systemsNode.GetAttribute("minCheckIPTimeout");
						string maxTimeout = systemsNode.GetAttribute("maxCheckIPTimeout");

						// Remove all the server nodes
						systemsNode.RemoveAll();

						// restore the AFServers
						systemsNode.SetAttribute("directoryOptions", dirOption);
						systemsNode.SetAttribute("piServerDirectoryOptions", serversOption);
						systemsNode.SetAttribute("minCheckIPTimeout", minTimeout);
						systemsNode.SetAttribute("maxCheckIPTimeout", maxTimeout);
					}

					// remove the defaultPISystem info
					XmlElement defaultNode = rootNode[DefaultPISystemKeyName];
					if (defaultNode != null)
					{
						// The default node is blanked rather than removed, so later saves keep the
						// same element and its place in the file.
						defaultNode.SetAttribute("name", string.Empty);
						defaultNode.SetAttribute("id", string.Empty);
					}

					SaveConfigFile(stream, xmlDoc);
				}
			}
		}


		public static void SaveDefaultPISystem(PISystem system)
		{
			lock (SyncObject)
			{
				// create if the file if it doesn't exist
				string configFile = ConfigFileFullPath;
				CreateIfNotExist(configFile);

				using (Stream stream = GetStream(configFile))
				{
					XmlDocument xmlDoc = new XmlDocument();

					// read stream based to the XML object
					xmlDoc.Load(stream);

					XmlNode rootNode = xmlDoc.DocumentElement;

					SetDefaultPISystemNode(xmlDoc, rootNode, system);
					SaveConfigFile(stream, xmlDoc);
				}
			}
		}


		public static void Save(PISystem system,
			AFChangeInfoAction action = AFChangeInfoAction.Updated, bool setDefaultPISystem = false,
			bool useId = true, Guid? oldId = null, string oldName = null)
		{

			if (system is null)
			{
				return;
			}

			lock (SyncObject)
			{
				// create if the file if it doesn't exist
				string configFile = ConfigFileFullPath;
				CreateIfNotExist(configFile);

				using (Stream stream = GetStream(configFile))
				{
					XmlDocument xmlDoc = new XmlDocument();

					// read stream based to the XML object
					xmlDoc.Load(stream);

					XmlNode rootNode = xmlDoc.DocumentElement;

					// Look for an existing server to change
					XmlElement foundNode = FindNode(xmlDoc, system, useId, oldId, oldName);

					// an element (a PISystem) can be added, removed, or changed.  Only a removal involves removing the node

					// When we ADD?
					if (action == AFChangeInfoAction.Added && foundNode is null)
					{
						XmlNode serverListNode = rootNode[PISystemsKeyName];

						if (serverListNode != null)
						{
							foundNode = xmlDoc.CreateElement(PISystemKeyName);

							serverListNode.AppendChild(foundNode);
						}
					}
					else if (action == AFChangeInfoAction.Removed)
					{
						if (foundNode != null)
						{
							XmlNode parentNode = foundNode.ParentNode;

							if (parentNode != null)
							{
								parentNode.RemoveChild(foundNode);
							}

							// Clearing foundNode keeps SaveNode from writing into the node that
							// was just removed.
							foundNode = null;
						}
					}

					// save server changes
					if (foundNode != null)
					{
						SaveNode(xmlDoc, foundNode, system);
					}

					// Update the default server
					if (setDefaultPISystem)
					{
						SetDefaultPISystemNode(xmlDoc, rootNode, system);
					}

					SaveConfigFile(stream, xmlDoc);
				}
			}
		}

		private static void Create(Stream stream)
		{
			// Write a new config file
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;

			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				// root node
				writer.WriteStartElement("Configuration");

				// object manager node
				writer.WriteStartElement(ObjectManagerKeyName);
				writer.WriteAttributeString("cleanup", XmlConvert.ToString(AFGlobalSettings.DefaultCleanUpTimeout.TotalSeconds));
				writer.WriteEndElement(); // end of ObjectManagerKeyName node

				// cache settings node
				writer.WriteStartElement(CacheSettingsKeyName);
				writer.WriteAttributeString("maxObjects", XmlConvert.ToString(10000));
				writer.WriteAttributeString("time", XmlConvert.ToString(120));
				writer.WriteEndElement(); // end of CacheSettingsKey node

				string dataChangeBufferOptions = OSIsoft.AF.Properties.NonTranslatable.FMT_BufferOptionHeader;

				foreach (string bufferOptionName in Enum.GetNames(typeof(OSIsoft.AF.Data.AFBufferOption)))
				{
					dataChangeBufferOptions += bufferOptionName + OSIsoft.AF.Properties.NonTranslatable.FMT_CommaSeparator;
				}

				writer.WriteComment(dataChangeBufferOptions);

				// global settings node
				writer.WriteStartElement(GlobalSettingsKeyName);
				writer.WriteAttributeString("proxyPoolSize", XmlConvert.ToString(10));
				writer.WriteAttributeString("proxyMaxParallelCalls", XmlConvert.ToString(10));
				writer.WriteAttributeString("maxApplyChanges", XmlConvert.ToString(200));
				writer.WriteAttributeString("nextBlockIDSize", XmlConvert.ToString(100));
				writer.WriteAttributeString("collectionPageSize", XmlConvert.ToString(1000));
				writer.WriteAttributeString("disconnectTimeout", AFGlobalSettings.DefaultProxyDisconnectTimeout.TotalSeconds.ToString(CultureInfo.InvariantCulture));
				writer.WriteAttributeString("checkPIVersion", "True");
				writer.WriteAttributeString("checkConnectAsDifferentUser", "True");
				writer.WriteAttributeString("bufferOption", OSIsoft.AF.Data.AFBufferOption.BufferIfPossible.ToString());
				writer.WriteAttributeString("piPointCacheUpdatePeriod", AFGlobalSettings.DefaultPIPointCacheUpdatePeriod.TotalSeconds.ToString(CultureInfo.InvariantCulture));
				writer.WriteEndElement();

				string optionsHeader = OSIsoft.AF.Properties.NonTranslatable.FMT_DirOptionsHeader;

				foreach (string optionName in Enum.GetNames(typeof(PISystems.AFDirectoryOptions)))
				{
					optionsHeader += optionName + OSIsoft.AF.Properties.NonTranslatable.FMT_CommaSeparator;
				}

				writer.WriteComment(optionsHeader);

				// write the AF options
				writer.WriteStartElement(PISystemsKeyName);

				writer.WriteAttributeString("directoryOptions", PISystems.AFDirectoryOptions.Default.ToString());
				writer.WriteAttributeString("piServerDirectoryOptions", PISystems.AFDirectoryOptions.Default.ToString());
				writer.WriteAttributeString("minCheckIPTimeout", AFGlobalSettings.DefaultMinCheckIPTimeout.TotalSeconds.ToString(CultureInfo.InvariantCulture));
				writer.WriteAttributeString("maxCheckIPTimeout", AFGlobalSettings.DefaultMaxCheckIPTimeout.TotalSeconds.ToString(CultureInfo.InvariantCulture));

				writer.WriteEndElement();

				writer.WriteEndElement(); // end of Configuration node
			}
		}

		private static XmlElement FindNode(XmlDocument xmlDoc, PISystem system, bool useId, Guid? oldId, string oldName)
		{
			// see if this server already exists
			XmlNode rootNode = xmlDoc.DocumentElement;

			if (rootNode?[PISystemsKeyName] != null)
			{
				// if this existing one looks like it was renamed/ id changed, we have to search for either.
				if (useId)
				{
					// With useId an old id overrides the current one, so a system whose ID changed
					// can still be found under its stored id; otherwise the old name is used,
					// again ignoring case.
					string targetId = XmlConvert.ToString(oldId is null ? system.ID : oldId.Value);
					foreach (XmlNode systemNode in rootNode[PISystemsKeyName].GetElementsByTagName(PISystemKeyName))
					{
						if (string.Equals(systemNode.Name, PISystemKeyName, StringComparison.OrdinalIgnoreCase) &&
							string.Equals(systemNode.Attributes["id"]?.Value, targetId, StringComparison.OrdinalIgnoreCase))
						{
							return systemNode as XmlElement;
						}
					}
				}
				else
				{
					string targetName = string.IsNullOrEmpty(oldName) ? system.Name : oldName;
					foreach (XmlNode systemNode in rootNode[PISystemsKeyName].GetElementsByTagName(PISystemKeyName))
					{
						if (string.Equals(systemNode.Name, PISystemKeyName, StringComparison.OrdinalIgnoreCase) &&
							string.Equals(systemNode.Attributes["name"]?.Value, targetName, StringComparison.OrdinalIgnoreCase))
						{
							return systemNode as XmlElement;
						}
					}
				}
			}

			return null;
		}

		private static void SetDefaultPISystemNode(XmlDocument xmlDoc, XmlNode rootNode, PISystem system)
		{
			// set the default node.
			string name;
			string id;
			if (system != null)
			{
				name = system.Name;
				id = XmlConvert.ToString(system.ID);
			}
			else
			{
				name = string.Empty;
				id = string.Empty;
			}

			XmlElement defaultNode = rootNode[DefaultPISystemKeyName];
			if (defaultNode is null)
			{
				defaultNode = xmlDoc.CreateElement(DefaultPISystemKeyName);
				XmlElement globalSettingsNode = rootNode[GlobalSettingsKeyName];
				// A new default node goes right after GlobalSettings. If GlobalSettings is
				// missing, InsertAfter with a null reference puts it first under the root.
				rootNode.InsertAfter(defaultNode, globalSettingsNode);
			}

			defaultNode.SetAttribute("name", name);
			defaultNode.SetAttribute("id", id);
		}

		private static void SaveNode(XmlDocument xmlDoc, XmlElement node, PISystem system)
		{
			if (node != null)
			{
				// A system with no host is never written; the exception stops Save before any
				// attribute changes, so the file keeps its old content.
				if (string.IsNullOrEmpty(system.ConnectionInfo.Host))
				{
					throw new InvalidProgramException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SAVING_NULL_HOST, system.Name));
				}

				node.SetAttribute("name", system.Name);
				node.SetAttribute("id", XmlConvert.ToString(system.ID));
				node.SetAttribute("host", system.ConnectionInfo.Host);
				node.SetAttribute("protocol", system.ConnectionInfo.Protocol.ToString());
				node.SetAttribute("port", XmlConvert.ToString(system.ConnectionInfo.Port));
				node.SetAttribute("accountName", system.ConnectionInfo.AccountName);
				node.SetAttribute("timeout", XmlConvert.ToString(system.ConnectionInfo.TimeOut.TotalSeconds));

				// removes all the alias names
				List<XmlNode> removeNodes = new List<XmlNode>();
				// The matching nodes are collected in a list first because GetElementsByTagName
				// returns a live list that would shift while RemoveChild runs.
				foreach (XmlNode aliasNames in node.GetElementsByTagName(AliasKeyName))
				{
					removeNodes.Add(aliasNames);
				}

				// clear all the existing AliasName nodes
				foreach (XmlNode removeNode in removeNodes)
				{
					node.RemoveChild(removeNode);
				}

				// add all the server aliases to the config file
				foreach (string alias in system.AliasNames)
				{
					XmlElement aliasNode = xmlDoc.CreateElement(AliasKeyName);
					aliasNode.InnerText = alias;
					node.AppendChild(aliasNode);
				}

				XmlElement collectiveNode = node[CollectiveKeyName];
				AFCollective collective = system.Collective;
				if (collective is null)
				{
					// The collective has been removed so remove it from config
					if (collectiveNode != null)
					{
						node.RemoveChild(collectiveNode);
					}
				}
				else
				{
					// Build a dictionary of all the current collective members
					Dictionary<Guid, XmlElement> oldMembers = null;
					if (collectiveNode is null)
					{
						// There is not a collective node so add it
						collectiveNode = xmlDoc.CreateElement(CollectiveKeyName);
						node.AppendChild(collectiveNode);
					}
					else
					{
						// There is an existing collective node to update so get all the old members

						// Increase the capacity of the dictionary to the number of nodes
						XmlNodeList memberNodes = collectiveNode.GetElementsByTagName(CollectiveMemberKeyName);
						if (memberNodes.Count > 0)
						{
							oldMembers = new Dictionary<Guid, XmlElement>(memberNodes.Count);
							foreach (XmlNode memberNode in memberNodes)
							{
								XmlElement memberElement = memberNode as XmlElement;
								string id = memberElement?.Attributes["id"]?.Value ?? "";
								// A member node with a missing id becomes "" here, and
								// XmlConvert.ToGuid throws on it, so the whole Save fails rather
								// than skipping that node.
								Guid guid = XmlConvert.ToGuid(id);

								// We should never get a invalid but let's check for it anyway
								if (guid != Guid.Empty)
								{
									// We shouldn't have more then one with the same id but let's check anyway
									if (!oldMembers.ContainsKey(guid))
									{
										oldMembers.Add(guid, memberElement);
									}
								}
							}
						}
					}

					// Save all the current members
					foreach (AFCollectiveMember member in collective.Members)
					{
						XmlElement memberNode = null;
						// Update the element if it already exists or create a new one
						if (oldMembers?.TryGetValue(member.ID, out memberNode) != true)
						{
							memberNode = xmlDoc.CreateElement(CollectiveMemberKeyName);
							collectiveNode.AppendChild(memberNode);
						}

						// Save all the properties but only set them if they are missing or marked as be modified
						member.Name = SetNodeAttribute(ref memberNode, "name", member, member.Name);
						memberNode.SetAttribute("id", XmlConvert.ToString(member.ID));
						member.Host = SetNodeAttribute(ref memberNode, "host", member, member.Host);
						member.Protocol = AFConnectionInfo.GetConnectionProtocol(SetNodeAttribute(ref memberNode, "protocol", member, member.Protocol.ToString()));
						member.Port = int.Parse(SetNodeAttribute(ref memberNode, "port", member, XmlConvert.ToString(member.Port)), CultureInfo.InvariantCulture);
						member.AccountName = SetNodeAttribute(ref memberNode, "accountName", member, member.AccountName);
						member.TimeOut = TimeSpan.FromSeconds(double.Parse(SetNodeAttribute(ref memberNode, "timeout", member, XmlConvert.ToString(member.TimeOut.TotalSeconds)), CultureInfo.InvariantCulture));
						// Priority is written as invariant text and read back with int.Parse using
						// the invariant culture, so the round trip does not depend on the current
						// culture.
						member.SetPriority(int.Parse(SetNodeAttribute(ref memberNode, "priority", member, member.Priority.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture));
						memberNode.SetAttribute("serverRole", member.ServerRole.ToString());
						// bool.ToString() gives "True"/"False", so the text is lowered before
						// XmlConvert.ToBoolean, which accepts only lowercase.
						member.IsAvailable = XmlConvert.ToBoolean(SetNodeAttribute(ref memberNode, "isAvailable", member, member.IsAvailable.ToString()).ToLowerInvariant());

						// Modification flags are cleared only after every attribute is written, so
						// the next Save keeps values from the file unless the member changes
						// again.
						member.ClearModifiedProperties();
					}

					// Remove old members
					if (oldMembers != null)
					{
						foreach (KeyValuePair<Guid, XmlElement> oldMember in oldMembers)
						{
							if (!collective.Members.Contains(oldMember.Key))
							{
								// The member has been removed so remove it from config
								collectiveNode.RemoveChild(oldMember.Value);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the value of the attribute and if the attribute is not currently set or marked as modified
		/// sets it to the new value.
		/// </summary>
		/// <param name="memberNode">The node.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="member">The member.</param>
		/// <param name="newValue">The new value.</param>
		/// <returns>Returns the old value is set or the new value.</returns>
		private static string SetNodeAttribute(ref XmlElement memberNode, string attributeName, AFCollectiveMember member, string newValue)
		{
			string oldValue = memberNode.Attributes[attributeName]?.Value;
			// The file value wins unless the member marks this property as modified; the value
			// returned is written back into the member, so an unmodified member takes the value
			// stored in the file.
			if (oldValue is null || member.IsPropertyModified(attributeName))
			{
				oldValue = newValue;
				memberNode.SetAttribute(attributeName, oldValue);
			}

			return oldValue;
		}

		private static void ReadObjectManager(XmlReader reader)
		{
			string cleanup = reader.GetAttribute("cleanup");
			if (!string.IsNullOrEmpty(cleanup))
			{
				// A malformed value throws out of this method and out of Read(), because this
				// method, unlike ReadCacheSettings and ReadPISystems, has no try/catch.
				AFGlobalSettings.ConfiguredCacheObjectCleanUpTimeout = TimeSpan.FromSeconds(XmlConvert.ToDouble(cleanup));
			}
		}

		private static void ReadCacheSettings(XmlReader reader)
		{
			try
			{
				// Read Maximum Objects if the "maxObjects" attribute is present.
				string maximumObjects = reader.GetAttribute("maxObjects");

				if (!string.IsNullOrEmpty(maximumObjects))
				{
					AFCache.MaxObjectsFromConfigFile = XmlConvert.ToInt32(maximumObjects);
				}

				string cacheTime = reader.GetAttribute("time");

				if (!string.IsNullOrEmpty(cacheTime))
				{
					AFCache.CacheTimeFromConfigFile = XmlConvert.ToInt32(cacheTime);
				}
			}
			catch
			{ }
		}

		private static void ReadGlobalSettings(XmlReader reader)
		{
			string proxyPoolSize = reader.GetAttribute("proxyPoolSize");

			if (!string.IsNullOrEmpty(proxyPoolSize))
			{
				AFGlobalSettings.ConfiguredPISystemProxyPoolSize = XmlConvert.ToInt32(proxyPoolSize);
			}

			string maxParallelCalls = reader.GetAttribute("proxyMaxParallelCalls");

			if (!string.IsNullOrEmpty(maxParallelCalls))
			{
				AFGlobalSettings.ConfiguredPISystemProxyMaxParallelCalls = XmlConvert.ToInt32(maxParallelCalls);
			}

			string maxApplyChanges = reader.GetAttribute("maxApplyChanges");

			if (!string.IsNullOrEmpty(maxApplyChanges))
			{
				AFGlobalSettings.ConfiguredMaxSaveChangedItems = XmlConvert.ToInt32(maxApplyChanges);
			}

			// This reads "nextIDBlockSize", while Create() writes "nextBlockIDSize", so the value
			// from a freshly created default file is not picked up here.
			string nextBlockIDSize = reader.GetAttribute("nextIDBlockSize");

			if (!string.IsNullOrEmpty(nextBlockIDSize))
			{
				AFGlobalSettings.ConfiguredNextIDBlockSize = XmlConvert.ToInt32(nextBlockIDSize);
			}

			string collectionPageSize = reader.GetAttribute("collectionPageSize");

			if (!string.IsNullOrEmpty(collectionPageSize))
			{
				AFGlobalSettings.ConfiguredCollectionPageSize = XmlConvert.ToInt32(collectionPageSize);
			}

			string disconnectTimeout = reader.GetAttribute("disconnectTimeout");

			if (!string.IsNullOrEmpty(disconnectTimeout))
			{
				AFGlobalSettings.ConfiguredPISystemProxyDisconnectTimeout = TimeSpan.FromSeconds(XmlConvert.ToDouble(disconnectTimeout));
			}

			string checkPIVersion = reader.GetAttribute("checkPIVersion");

			if (!string.IsNullOrEmpty(checkPIVersion))
			{
				AFGlobalSettings.ConfiguredCheckPIVersion = XmlConvert.ToBoolean(checkPIVersion.ToLowerInvariant());
			}

			string checkConnectAsDifferentUser = reader.GetAttribute("checkConnectAsDifferentUser");

			if (!string.IsNullOrEmpty(checkConnectAsDifferentUser))
			{
				AFGlobalSettings.ConfiguredCheckConnectAsDifferentUser = XmlConvert.ToBoolean(checkConnectAsDifferentUser.ToLowerInvariant());
			}

			string bufferOption = reader.GetAttribute("bufferOption");

			// Enum.TryParse returns false on a null or unknown value, so a missing or unrecognised
			// bufferOption leaves the setting unchanged.
			if (Enum.TryParse(bufferOption, true, out AFBufferOption option))
			{
				AFGlobalSettings.ConfiguredDataBufferOption = option;
			}

			string piPointCacheUpdatePeriod = reader.GetAttribute("piPointCacheUpdatePeriod");

			if (!string.IsNullOrEmpty(piPointCacheUpdatePeriod))
			{
				AFGlobalSettings.ConfiguredPIPointCacheUpdatePeriod = TimeSpan.FromSeconds(XmlConvert.ToDouble(piPointCacheUpdatePeriod));
			}
		}

		private static void ReadDefaultPISystem(XmlReader reader, PISystemsGlobal systems)
		{
			if (reader is null || systems is null)
			{
				return;
			}

			string id = reader.GetAttribute("id");

			if (!string.IsNullOrEmpty(id))
			{
				// try to restore default server
				try
				{
					// A malformed default id is ignored and the previous DefaultPISystemID stays
					// as it is; other exception types are not caught here.
					systems.DefaultPISystemID = XmlConvert.ToGuid(id);
				}
				catch (FormatException)
				{ }
			}
		}

		private static void ReadPISystems(XmlReader reader)
		{
			if (reader is null)
			{
				return;
			}

			try
			{
				string dirOption = reader.GetAttribute("directoryOptions");
				if (!string.IsNullOrEmpty(dirOption))
				{
					if (AFSupport.EnumTryParse(dirOption, out PISystems.AFDirectoryOptions options))
					{
						AFGlobalSettings.ConfiguredPISystemsDirectoryOptions = options;
					}
				}

				string serversOption = reader.GetAttribute("piServerDirectoryOptions");
				if (!string.IsNullOrEmpty(serversOption))
				{
					if (AFSupport.EnumTryParse(serversOption, out PISystems.AFDirectoryOptions options))
					{
						AFGlobalSettings.ConfiguredPIServersDirectoryOptions = options;
					}
				}

				string minTimeout = reader.GetAttribute("minCheckIPTimeout");

				if (!string.IsNullOrEmpty(minTimeout))
				{
					AFGlobalSettings.ConfiguredMinCheckIPTimeout = TimeSpan.FromSeconds(XmlConvert.ToDouble(minTimeout));
				}

				string maxTimeout = reader.GetAttribute("maxCheckIPTimeout");

				if (!string.IsNullOrEmpty(maxTimeout))
				{
					AFGlobalSettings.ConfiguredMaxCheckIPTimeout = TimeSpan.FromSeconds(XmlConvert.ToDouble(maxTimeout));
				}
			}
			catch (Exception ex)
			{
				if (AFETWTrace.IsErrorEnabled)
				{
					AFETWTrace.WriteError(ex);
				}
			}
		}

		private static void ReadPISystem(XmlReader reader, out string name, out Guid id, out string host, out AFConnectionProtocol protocol, out int port, out string accountName, out TimeSpan timeout)
		{
			name = reader.GetAttribute("name");

			string idString = reader.GetAttribute("id");
			// A system without an id gets a fresh Guid on each read, so it never matches
			// DefaultPISystemID and can change ID on every refresh until it is saved.
			id = string.IsNullOrEmpty(idString) ? Guid.NewGuid() : XmlConvert.ToGuid(idString);

			ReadConnectionInfo(reader, out host, out protocol, out port, out accountName, out timeout);
		}

		private static void ReadCollectiveMember(XmlReader reader, out string name, out Guid id, out string host, out AFConnectionProtocol protocol, out int port, out string accountName, out TimeSpan timeout, out int priority, out AFServerRole serverRole, out bool isAvailable)
		{
			name = reader.GetAttribute("name");

			string idString = reader.GetAttribute("id");
			id = string.IsNullOrEmpty(idString) ? Guid.NewGuid() : XmlConvert.ToGuid(idString);

			string priorityString = reader.GetAttribute("priority");
			// A missing priority defaults to 1. A bad value, a bad id or an unknown serverRole
			// throws, and the caller logs it and skips that member.
			priority = string.IsNullOrEmpty(priorityString) ? 1 : XmlConvert.ToInt32(priorityString);

			string availableString = reader.GetAttribute("isAvailable");
			// A missing isAvailable counts as true; a present value is lowered first because
			// XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", so "True" would
			// throw.
			isAvailable = string.IsNullOrEmpty(availableString) || XmlConvert.ToBoolean(availableString.ToLowerInvariant());

			string role = reader.GetAttribute("serverRole");
			if (string.IsNullOrEmpty(role))
			{
				serverRole = AFServerRole.None;
			}
			else
			{
				serverRole = (AFServerRole)Enum.Parse(typeof(AFServerRole), role, true);
			}

			ReadConnectionInfo(reader, out host, out protocol, out port, out accountName, out timeout);
		}

		private static void ReadConnectionInfo(XmlReader reader, out string host, out AFConnectionProtocol protocol, out int port, out string accountName, out TimeSpan timeout)
		{
			host = reader.GetAttribute("host");

			protocol = AFConnectionInfo.GetConnectionProtocol(reader.GetAttribute("protocol"));
			port = AFConnectionInfo.GetConnectionPort(reader.GetAttribute("port"), protocol);

			accountName = reader.GetAttribute("accountName");

			string timeoutString = reader.GetAttribute("timeout");

			// A missing or empty timeout falls back to PISystem.DefaultConnectionTimeout;
			// otherwise the value is read as seconds, e.g. "30" gives 30 s.
			if (string.IsNullOrEmpty(timeoutString))
			{
				timeout = PISystem.DefaultConnectionTimeout;
			}
			else
			{
				timeout = TimeSpan.FromSeconds(XmlConvert.ToDouble(timeoutString));
			}
		}

		private static void FinishRefreshAliases(PISystem system, Dictionary<string, DBNull> aliasNames)
		{
			// Remove any aliases that were not added:
			if (system != null && system.AliasNames.Count > 0)
			{
				// Aliases are copied to an array first because RemoveItem changes the live list
				// during the loop. Matching ignores case, because the dictionary was built with
				// OrdinalIgnoreCase.
				string[] aliases = new string[system.AliasNames.Count];
				system.AliasNames.CopyTo(aliases, 0);

				// done "adding" aliases.  see if we need to remove any aliases
				for (int i = 0; i < aliases.Length; i++)
				{
					string alias = aliases[i];
					DBNull dnull;
					if (!aliasNames.TryGetValue(alias, out dnull))
					{
						// the currently loaded alias is missing from the file
						system.AliasNameList.RemoveItem(alias);
					}
				}
			}
		}

		private static void FinishRefreshCollective(AFCollective collective, Dictionary<Guid, DBNull> collectiveMemberIDs)
		{
			// Remove any collective members that were not added:
			if (collective != null)
			{
				AFCollectiveMember[] members = new AFCollectiveMember[collective.Members.Count];
				collective.Members.CopyTo(members, 0);

				// done "adding" members.  see if we need to remove any members
				for (int i = 0; i < members.Length; i++)
				{
					AFCollectiveMember member = members[i];
					DBNull dnull;
					// A member that is in memory but was not read from the file is removed, so
					// after Read() the members match the file. The array copy keeps Remove() from
					// changing the collection while it is being walked.
					if (!collectiveMemberIDs.TryGetValue(member.ID, out dnull))
					{
						// the currently loaded member is missing from the file
						collective.Members.Remove(member.ID);
					}
				}
			}
		}

		#endregion

		#region Properties
		/// <summary>
		/// Returns the fully qualified path to the .config file.
		/// The user-specific/roaming application data directory is used
		/// if the file exists there; otherwise the common application
		/// data directory is used.
		/// </summary>
		private static string ConfigFileFullPath
		{
			get
			{
				// check the user's roaming application data location
				string attemptLocation = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OSIsoft"), "AF"), ConfigFileName);

				if (File.Exists(attemptLocation))
				{
					return attemptLocation;
				}

				// Fall back to the common application data folder
				return Path.Combine(PISystem.CommonApplicationDataPath, ConfigFileName);
			}
		}

		#endregion
		#region Private Methods

		private static bool CreateIfNotExist(string fullPath)
		{
			bool newFile = false;
			if (!File.Exists(fullPath))
			{
				// The installer makes the folder on Windows; where none ran (Linux/Mono), it is made here.
				string folder = Path.GetDirectoryName(fullPath);
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}
				// FileMode.CreateNew throws if another process created the file after the Exists
				// check, so two processes never both write defaults into the same file.
				using (Stream newFileStream = new FileStream(fullPath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
				{
					Create(newFileStream);
					newFile = true;
				}
			}

			return newFile;
		}

		private static Stream GetStream(string configFile, bool readOnly = false)
		{
			FileMode mode = FileMode.Open;
			FileAccess access;
			FileShare share;
			// Read() opens with FileShare.Read so several readers can work at once, while writers
			// ask for FileShare.None and wait in the retry loop below until readers close the
			// file.
			if (readOnly)
			{
				access = FileAccess.Read;
				share = FileShare.Read;
			}
			else
			{
				access = FileAccess.ReadWrite;
				share = FileShare.None;
			}

			DateTime start = DateTime.UtcNow;
			Stream stream;
			while (true)
			{
				try
				{
					stream = new FileStream(configFile, mode, access, share);
				}
				catch (IOException ex)
				{
					// If another application has exclusive access, it can take a minute or two for
					// another application to get to the AFSDK.config file
					if (DateTime.UtcNow - start > _maxWaitTime || !IsFileLockedException(ex))
					{
						throw;
					}

					Thread.Sleep(TimeSpan.FromMilliseconds(10));
					continue;
				}
				break;
			}

			return stream;
		}

		private static bool IsFileLockedException(IOException ex)
		{
			// The HRESULT is compared as unsigned because the two constants are above int.MaxValue
			// and would be negative as int.
			uint hr = (uint)Marshal.GetHRForException(ex);
			return hr == HRFileLocked || hr == HRPortionOfFileLocked;
		}

		private static void SaveConfigFile(Stream stream, XmlDocument xmlDoc)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;

			// Rewind to the start because Load() left the position at the end of the file; the
			// same stream opened with FileShare.None is written back so no other process can slip
			// in between read and write.
			stream.Position = 0;
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				// save the config file to disk
				xmlDoc.Save(writer);
			}

			// Make sure nothing is after the end
			stream.SetLength(stream.Position);
		}



		private static TimeSpan _maxWaitTime = TimeSpan.FromMinutes(2.0);
		#endregion

		public static object SyncObject = new object();
	}
}
