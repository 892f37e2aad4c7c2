/*
 * Formats diagnostic text and sends it to AFETWTraceProvider, mostly as single messages or as
 * multi-line blocks built in an AFETWTraceBuffer. Enable checks on the provider are wrapped so
 * that a provider exception is absorbed rather than propagated; the Is...Enabled properties and
 * IsEnabled also set the shared _notSupported flag when that happens, after which they report
 * false without querying the provider again. Writers pass their arguments through FormatArgs and
 * FormatArg so Guids, times, collections and one search operator print in a fixed form, then flush
 * the buffer once the block is complete. Object dumps use reflection: AddObject writes an optional
 * line of property names, then AddObjectValue writes scalar values on one line and afterwards
 * recurses into nested objects, collections and arrays. CheckWriteDetail suppresses the large
 * child lists of system and units-of-measure objects unless detail tracing is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
namespace OSIsoft.AF.Diagnostics
{
	internal static class AFETWTrace
	{
		/// <summary>
		/// Instance members, public and non-public, declared on the type itself; DeclaredOnly
		/// leaves out inherited properties, which is why GetProperties walks base types one at a
		/// time with this same combination of flags.
		/// </summary>
		private const System.Reflection.BindingFlags getPropBinding = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.NonPublic;

		// Use ISO 8601
		private const string _dateTimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss'.'fffffff";

		/// <summary>
		/// Set to true the first time a provider query inside one of the Is...Enabled properties or
		/// IsEnabled throws; nothing in this class sets it back to false, so from then on those
		/// checks return false and the region and call helpers return their NotTraced values.
		/// </summary>
		private static bool _notSupported = false;
		/// <summary>
		/// Each Is...Enabled property follows the same pattern: return false once _notSupported is
		/// set, otherwise ask the provider, and turn any exception from the provider into a latched
		/// false instead of letting it reach the caller.
		/// </summary>
		internal static bool IsErrorEnabled { get { if (!_notSupported) { try { return AFETWTraceProvider.IsErrorEnabled; } catch { _notSupported = true; } } return false; } }
		internal static bool IsWarningEnabled { get { if (!_notSupported) { try { return AFETWTraceProvider.IsWarningEnabled; } catch { _notSupported = true; } } return false; } }

		internal static bool IsVerboseEnabled { get { if (!_notSupported) { try { return AFETWTraceProvider.IsVerboseEnabled; } catch { _notSupported = true; } } return false; } }
		/// <summary>
		/// Private because its only use here is CheckWriteDetail, which lets detail tracing include
		/// child lists that are normally skipped.
		/// </summary>
		private static bool IsDetailEnabled { get { if (!_notSupported) { try { return AFETWTraceProvider.IsDetailEnabled; } catch { _notSupported = true; } } return false; } }

		internal static bool IsServerEnabled { get { if (!_notSupported) { try { return AFETWTraceProvider.IsServerEnabled; } catch { _notSupported = true; } } return false; } }
		/// <summary>
		/// Gates the per-item listings in the array, list and collection writers; without it those
		/// writers emit only a count line.
		/// </summary>
		private static bool IsServerVerboseEnabled { get { if (!_notSupported) { try { return AFETWTraceProvider.IsServerVerboseEnabled; } catch { _notSupported = true; } } return false; } }

		internal static bool IsConnectionEnabled { get { if (!_notSupported) { try { return AFETWTraceProvider.IsConnectionEnabled; } catch { _notSupported = true; } } return false; } }
		internal static bool IsConnectionVerboseEnabled { get { if (!_notSupported) { try { return AFETWTraceProvider.IsConnectionVerboseEnabled; } catch { _notSupported = true; } } return false; } }

		internal static bool IsCacheEnabled	{ get { if (!_notSupported) { try { return AFETWTraceProvider.IsCacheEnabled; } catch { _notSupported = true; } } return false; } }
		internal static bool IsCacheVerboseEnabled	{ get { if (!_notSupported) { try { return AFETWTraceProvider.IsCacheVerboseEnabled; } catch { _notSupported = true; } } return false; } }
		internal static bool IsCacheDetailEnabled	{ get { if (!_notSupported) { try { return AFETWTraceProvider.IsCacheDetailEnabled; } catch { _notSupported = true; } } return false; } }

		internal static bool IsDataEnabled	{ get { if (!_notSupported) { try { return AFETWTraceProvider.IsDataEnabled; } catch { _notSupported = true; } } return false; } }
		internal static bool IsDataVerboseEnabled	{ get { if (!_notSupported) { try { return AFETWTraceProvider.IsDataVerboseEnabled; } catch { _notSupported = true; } } return false; } }

		internal static bool IsEventsEnabled	{ get { if (!_notSupported) { try { return AFETWTraceProvider.IsEventsEnabled; } catch { _notSupported = true; } } return false; } }
		internal static bool IsEventsVerboseEnabled	{ get { if (!_notSupported) { try { return AFETWTraceProvider.IsEventsVerboseEnabled; } catch { _notSupported = true; } } return false; } }

		internal static bool IsTraceEnabled { get { if (!_notSupported) { try { return AFETWTraceProvider.IsTraceEnabled; } catch { _notSupported = true; } } return false; } }
		internal static bool IsTraceVerboseEnabled { get { if (!_notSupported) { try { return AFETWTraceProvider.IsTraceVerboseEnabled; } catch { _notSupported = true; } } return false; } }

		/// <summary>
		/// Maps a level to the matching provider property; this class has no separate properties
		/// for Informational and Critical, so those levels are reachable only through here.
		/// </summary>
		internal static bool IsEnabled(AFETWTraceLevel level)
		{
			if (!_notSupported)
			{
				try
				{
					bool result = false;
					switch (level)
					{
						case AFETWTraceLevel.Verbose:
							result = AFETWTraceProvider.IsVerboseEnabled;
							break;
						case AFETWTraceLevel.Detail:
							result = AFETWTraceProvider.IsDetailEnabled;
							break;
						case AFETWTraceLevel.Informational:
							result = AFETWTraceProvider.IsInformationalEnabled;
							break;
						case AFETWTraceLevel.Warning:
							result = AFETWTraceProvider.IsWarningEnabled;
							break;
						case AFETWTraceLevel.Error:
							result = AFETWTraceProvider.IsErrorEnabled;
							break;
						case AFETWTraceLevel.Critical:
							result = AFETWTraceProvider.IsCriticalEnabled;
							break;
						// A level value outside the listed cases reports false instead of
						// throwing.
						default:
							result = false;
							break;
					}
					return result;
				}
				catch { _notSupported = true; }
			}
			// Reached when _notSupported was already set or the provider threw just now.
			return false;
		}

		/// <summary>
		/// Each non-null argument is replaced by its FormatArg string inside the args array itself,
		/// so an array the caller passes explicitly is changed as well. Null arguments are left for
		/// AFSupport.FormatString. Only an explicitly null args array skips formatting: the format
		/// string is then returned through FormatArg, which turns a null format into an empty
		/// string. A call with no extra arguments gets an empty array, not null, and still goes
		/// through FormatString.
		/// </summary>
		internal static string FormatArgs(string format, params object[] args)
		{
			if (args != null)
			{
				for (int i = 0; i < args.Length; ++i)
				{
					if (args[i] != null)
					{
						args[i] = AFETWTrace.FormatArg(args[i]);
					}
				}
				return AFSupport.FormatString(format, args);
			}
			return AFETWTrace.FormatArg(format);
		}

		/// <summary>
		/// Checks run in a fixed order and the first match wins. Arrays implement ICollection, so a
		/// Guid[] of 3 items prints as "Collection of 3 items" rather than listing its Guids.
		/// </summary>
		internal static string FormatArg(object arg)
		{
			if (arg == null)
			{
				return string.Empty;
			}
			else if (arg is Guid)
			{
				return AFETWTrace.Format((Guid)arg);
			}
			else if (arg is DateTime)
			{
				return AFETWTrace.Format((DateTime)arg);
			}
			else if (arg is OSIsoft.AF.Time.AFTime)
			{
				return AFETWTrace.Format((OSIsoft.AF.Time.AFTime)arg);
			}
			else if (arg is ICollection)
			{
				return AFETWTrace.Format((ICollection)arg);
			}
			else if (arg is OSIsoft.AF.Search.AFSearchOperator && ((byte)(OSIsoft.AF.Search.AFSearchOperator)arg) == 6) // Need to strip away the "Not" portion of the enum.
			{
				return OSIsoft.AF.Service.dcSearchOperator.Like.ToString();
			}
			// Everything else, including enums and numbers, uses its own ToString.
			return arg.ToString();
		}

		/// <summary>
		/// No enable check is made here; the formatted text is written at the informational level
		/// whenever it is non-empty.
		/// </summary>
		internal static void Write(string format, params object[] args)
		{
			AFETWTrace.Write(AFETWTrace.FormatArgs(format, args));
		}
		/// <summary>
		/// Null or empty messages write nothing. Messages of 16384 characters or more go out as
		/// consecutive events of at most 16384 characters each; a 40000-character message becomes
		/// pieces of 16384, 16384 and 7232 characters.
		/// </summary>
		private static void Write(string message)
		{
			if (!string.IsNullOrEmpty(message))
			{
				if (message.Length < 16384)
				{
					AFETWTraceProvider.EventWriteInformational(message);
					return;
				}
				else
				{
					for (int i = 0; i < message.Length; i += 16384)
					{
						// The last piece takes whatever remains; a message of exactly 16384
						// characters takes the loop path and is still written as one piece.
						int sz = i + 16384 <= message.Length ? 16384 : message.Length - i;
						AFETWTraceProvider.EventWriteInformational(message.Substring(i, sz));
					}
				}
			}
		}

		/// <summary>
		/// Uses the outer message as the header and skips it in the chain, so the listing starts
		/// with the first inner exception. A null exception writes nothing.
		/// </summary>
		internal static void WriteError(System.Exception ex)
		{
			if (ex != null)
			{
				AFETWTrace.WriteError(ex, true, ex.Message);
			}
		}
		/// <summary>
		/// The header comes from format and args. With skipFirstExMessage the outer message is
		/// taken to be in the header already, so only its stack trace is added (verbose only) and
		/// the walk starts at its inner exception; otherwise the walk starts at ex itself with an
		/// empty previous message.
		/// </summary>
		internal static void WriteError(System.Exception ex, bool skipFirstExMessage, string format, params object[] args)
		{
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			buffer.AppendLine(format, args);
			if (ex != null)
			{
				string exMsg;
				if (skipFirstExMessage)
				{
					if (AFETWTrace.IsVerboseEnabled)
					{
						buffer.AppendLine(ex.StackTrace); // Add the stack trace for the first exception since we aren't logging the message.
					}
					exMsg = ex.Message;
					ex = ex.InnerException;
				}
				else
				{
					exMsg = string.Empty;
				}
				buffer.Indent();
				// The walk stops at the first exception whose message is contained in the previous
				// message, and everything nested below it is dropped. With an outer message of
				// "Load failed: timeout" and an inner message of "timeout", nothing is listed
				// after the header.
				while (ex != null && !exMsg.Contains(ex.Message)) // For composite exceptions, only log the new info.
				{
					buffer.AppendLine(">> " + ex.Message); // Nested exception so add the marker.
					if (AFETWTrace.IsVerboseEnabled)
					{
						buffer.AppendLine(ex.StackTrace);
					}
					exMsg = ex.Message;
					ex = ex.InnerException;
				}
				buffer.Unindent();
			}
			// FlushError is used here instead of Flush, which the other writers in this class
			// call.
			buffer.FlushError();
		}

		/// <summary>
		/// Unlike WriteError, this keeps every message in the chain, repeated or not, adds no stack
		/// traces and writes nothing. ex must not be null, because its InnerException is read
		/// first. An exception with one inner exception gives two lines, the second starting with
		/// "&gt;&gt; ".
		/// </summary>
		internal static string Format(System.Exception ex)
		{
			if (ex.InnerException != null)
			{
				System.Text.StringBuilder buffer = new System.Text.StringBuilder();
				buffer.Append(ex.Message);
				System.Exception inEx = ex.InnerException;
				while (inEx != null)
				{
					buffer.AppendLine();
					buffer.Append(">> ");	// For hierarchal marking.
					buffer.Append(inEx.Message);
					inEx = inEx.InnerException;
				}
				return buffer.ToString();
			}
			return ex.Message;
		}

		/// <summary>
		/// No enable check here; an empty formatted message writes nothing.
		/// </summary>
		internal static void WriteError(string format, params object[] args)
		{
			string msg = AFETWTrace.FormatArgs(format, args);
			if (!string.IsNullOrEmpty(msg))
			{
				AFETWTraceProvider.EventWriteError(msg);
			}
		}
		/// <summary>
		/// Same as WriteError(string, ...) but at the warning level.
		/// </summary>
		internal static void WriteWarning(string format, params object[] args)
		{
			string msg = AFETWTrace.FormatArgs(format, args);
			if (!string.IsNullOrEmpty(msg))
			{
				AFETWTraceProvider.EventWriteWarning(msg);
			}
		}

		/// <summary>
		/// The mode word "ADDED" or "REMOVED" is only a label passed into the header line.
		/// </summary>
		internal static void WriteAddEventHandler(string eventName, AFObject owner, Delegate handler, Delegate addedHandler)
		{
			AFETWTrace.WriteUpdatedEventHandler("ADDED", eventName, owner, handler, addedHandler);
		}
		internal static void WriteRemoveEventHandler(string eventName, AFObject owner, Delegate handler, Delegate removedHandler)
		{
			AFETWTrace.WriteUpdatedEventHandler("REMOVED", eventName, owner, handler, removedHandler);
		}

		/// <summary>
		/// Nothing is written when owner is null. The invocation list of handler is listed with one
		/// target per indented line, and updatedHandler contributes only its Target to the header.
		/// The header resource receives, in positional order, the mode, event name, updated target,
		/// owner description and invocation count, which is 0 when handler is null.
		/// </summary>
		private static void WriteUpdatedEventHandler(string mode, string eventName, AFObject owner, Delegate handler, Delegate updatedHandler)
		{
			if (owner != null)
			{
				string ownerInfo = AFSupport.FormatString("{0} '{1}', ID={2}", owner.Identity, owner.GetMyName(), owner.ID);
				if (owner.AFVersion != null)
				{
					ownerInfo += ", VersionID=" + owner.AFVersion.VersionID;
				}
				if (owner.IsDeleted)
				{
					ownerInfo += ", DELETED";
				}

				AFETWTraceBuffer buffer = new AFETWTraceBuffer();

				Delegate[] list = null;
				if (handler != null)
				{
					list = handler.GetInvocationList();
				}
				buffer.AppendLine(OSIsoft.AF.Properties.NonTranslatable.ETW_UPDATED_EVENT_HEADER, mode, eventName, (updatedHandler != null) ? updatedHandler.Target : null, ownerInfo, (list != null) ? list.Length : 0);
				if (list != null)
				{
					buffer.Indent();
					for (int i = 0; i < list.Length; ++i)
					{
						buffer.AppendLine(OSIsoft.AF.Properties.NonTranslatable.ETW_UPDATED_EVENT_ITEM, i, list[i].Target);
					}
					buffer.Unindent();
				}
				buffer.Flush();
			}
		}

		/// <summary>
		/// Appends into the caller's buffer and does not flush it, so the caller controls when
		/// these lines go out together with its own.
		/// </summary>
		internal static void WriteEvents(AFETWTraceBuffer buffer, string eventName, Delegate[] eventList)
		{
			buffer.AppendLine("SENDING {0} EVENT: Count={1}", eventName, (eventList != null) ? eventList.Length : 0);
			if (eventList != null)
			{
				buffer.Indent();
				for (int i = 0; i < eventList.Length; ++i)
				{
					buffer.AppendLine("[{0}] Target='{1}'", i, eventList[i].Target);
				}
				buffer.Unindent();
			}
		}

		/// <summary>
		/// versionItem must not be null because its Versions list is read directly. Each version is
		/// shown by Format(AFVersion), prefixed with its index.
		/// </summary>
		internal static void WriteVersions(AFVersionItem versionItem, string format, params object[] args)
		{
			string title = AFETWTrace.FormatArgs(format, args);
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			buffer.AppendLine(title);
			buffer.Indent();
			for (int i = 0; i < versionItem.Versions.Count; ++i)
			{
				buffer.AppendLine("[{0}] {1}", (i), AFETWTrace.Format(versionItem.Versions[i]));
			}
			buffer.Unindent();
			buffer.NewLine(true);
			buffer.Flush();
		}

		/// <summary>
		/// pool is read only when withCount is true, so a null pool is acceptable when only the
		/// header is written.
		/// </summary>
		internal static void WriteProxy<T>(AFProxyPool<T> pool, bool withCount, string header) where T : AFProxy
		{
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			if (!withCount)
			{
				buffer.AppendLine(header);
			}
			else
			{
				buffer.AppendLine("{0}: {1} Pool Count={2}, MaxCount={3}", header, pool.PoolType, pool.Count, pool.MaxCount);
			}
			buffer.Flush();
		}

		/// <summary>
		/// When assembly is null only the "was NOT loaded" line is written. If some types cannot be
		/// loaded, ReflectionTypeLoadException still carries the types that did load in ex.Types,
		/// so the loader messages are listed two indent levels deep and the partial list is used
		/// for the type listing that follows.
		/// </summary>
		internal static void WritePlugIns(System.Reflection.Assembly assembly, string assemblyFileName, string version)
		{
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			if (assembly == null)
			{
				buffer.AppendLine(assemblyFileName + " was NOT loaded.");
			}
			else
			{
				buffer.AppendLine("{0}, PlugIn Version='{1}', Assembly Version='{2}'", assembly.FullName, version, AFSupport.GetVersionString(assembly, null));

				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (System.Reflection.ReflectionTypeLoadException ex)
				{
					buffer.Indent();
					buffer.AppendLine("EXCEPTION: " + ex.Message);
					buffer.Indent();
					foreach (var le in ex.LoaderExceptions)
					{
						buffer.AppendLine("ERRMSG==> " + le.Message);
					}
					buffer.Unindent();
					buffer.Unindent();
					types = ex.Types;
				}

				buffer.Indent();
				foreach (Type type in types)
				{
					// The partial Types array from a load failure holds null for each type that
					// failed, so those entries are skipped.
					if (type != null)
					{
						buffer.AppendLine("==> " + type.FullName);
					}
				}
				buffer.Unindent();
			}
			buffer.Flush();
		}

		/// <summary>
		/// The message is formatted only when the level and keyword pair is enabled, so a disabled
		/// trace costs only the check. Unlike the Is...Enabled properties and IsEnabled, an
		/// exception here returns NotTraced without setting _notSupported.
		/// </summary>
		internal static AFETWTraceRegion TraceRegion(AFETWTraceLevel level, AFETWTraceKeywords keywords, string format, params object[] args)
		{
			if (!_notSupported)
			{
				try
				{
					if (AFETWTraceProvider.IsEnabled(level, keywords))
					{
						return new AFETWTraceRegion(AFETWTrace.FormatArgs(format, args));
					}
				}
				catch
				{
					return AFETWTraceRegion.NotTraced;
				}
			}
			return AFETWTraceRegion.NotTraced;
		}

		/// <summary>
		/// Same guard as TraceRegion; the name is handed to CallProgress.Trace unformatted.
		/// </summary>
		internal static CallProgress TraceCall(AFETWTraceLevel level, AFETWTraceKeywords keywords, string stringName)
		{
			if (!_notSupported)
			{
				try
				{
					if (AFETWTraceProvider.IsEnabled(level, keywords))
					{
						return CallProgress.Trace(stringName);
					}
				}
				catch
				{
					return CallProgress.NotTraced;
				}
			}
			return CallProgress.NotTraced;
		}
		/// <summary>
		/// The generic argument is passed through to CallProgress.Trace, so no formatting work is
		/// done here when tracing is off.
		/// </summary>
		internal static CallProgress TraceCall<TArg1>(AFETWTraceLevel level, AFETWTraceKeywords keywords, string stringNameFormat, TArg1 arg1)
		{
			if (!_notSupported)
			{
				try
				{
					if (AFETWTraceProvider.IsEnabled(level, keywords))
					{
						return CallProgress.Trace(stringNameFormat, arg1);
					}
				}
				catch
				{
					return CallProgress.NotTraced;
				}
			}
			return CallProgress.NotTraced;
		}

		/// <summary>
		/// No message is built here; the region is created with the parameterless constructor when
		/// the level and keyword pair is enabled.
		/// </summary>
		internal static AFETWTraceRegion TraceRegionWithDelayStart(AFETWTraceLevel level, AFETWTraceKeywords keywords)
		{
			if (!_notSupported)
			{
				try
				{
					if (AFETWTraceProvider.IsEnabled(level, keywords))
					{
						return new AFETWTraceRegion();
					}
				}
				catch
				{
					return AFETWTraceRegion.NotTraced;
				}
			}
			return AFETWTraceRegion.NotTraced;
		}

		/// <summary>
		/// Writes the command text, then one indented line per parameter in the form
		/// 'name'='value'. A null command writes nothing.
		/// </summary>
		internal static void WriteSQLCommand(SqlCommand cmd)
		{
			if (cmd != null)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				buffer.AppendLine("SQLCOMMAND:='{0}'", cmd.CommandText);
				buffer.Indent();
				foreach (SqlParameter p in cmd.Parameters)
				{
					buffer.AppendLine("'{0}'='{1}'", p.ParameterName, p.Value);
				}
				buffer.Flush();
			}
		}

		/// <summary>
		/// A null object writes nothing at all, while the overload below still writes the separator
		/// line and the title with "&lt;null&gt;".
		/// </summary>
		internal static void WriteObject(object obj, bool addHeaderLine, bool addMethodNames, bool expandArrays, string format, params object[] args)
		{
			if (obj != null)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				AFETWTrace.AddObject(buffer, obj, addHeaderLine, addMethodNames, expandArrays, AFETWTrace.FormatArgs(format, args));
				buffer.Flush();
			}
		}

		/// <summary>
		/// Delegates to AddObject(buffer, obj, title), which adds a line of asterisks and a title
		/// line before the property dump.
		/// </summary>
		internal static void WriteObject(object obj, string format, params object[] args)
		{
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			AFETWTrace.AddObject(buffer, obj, AFETWTrace.FormatArgs(format, args));
			buffer.Flush();
		}

		internal static void WriteGuidArray(Guid[] array, string format, params object[] args)
		{
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			AFETWTrace.AddGuidArray(buffer, array, AFETWTrace.FormatArgs(format, args));
			buffer.Flush();
		}
		/// <summary>
		/// A count line is always written when rights is not null; the per-entry listing needs
		/// server verbose tracing. securityIds is indexed in step with rights, so it must be at
		/// least as long. Each int is cast to dcSecurityRights so the enum's own ToString is
		/// printed. With null rights and an empty title the buffer is flushed with nothing
		/// appended.
		/// </summary>
		internal static void WriteSecurityRightsArray(int[] rights, long[] securityIds, string format, params object[] args)
		{
			string title = AFETWTrace.FormatArgs(format, args);
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			if (rights != null)
			{
				if (!string.IsNullOrEmpty(title))
				{
					buffer.AppendFormat("{0} ", title);
				}
				buffer.AppendFormat("SecurityRights: Count={0}", rights.Length);
				if (securityIds != null)
				{
					buffer.AppendFormat(", SecurityIds: Count={0}", securityIds.Length);
				}
				buffer.NewLine(true);
				if (AFETWTrace.IsServerVerboseEnabled)
				{
					buffer.Indent();
					for (int i = 0; i < rights.Length; i++)
					{
						OSIsoft.AF.Service.dcSecurityRights sr = (OSIsoft.AF.Service.dcSecurityRights)rights[i];
						if (securityIds == null)
						{
							buffer.AppendLine("[{0}] {1}", i, sr);
						}
						else
						{
							buffer.AppendLine("[{0}] {1}: {2}", i, securityIds[i], sr);
						}
					}
					buffer.Unindent();
				}
			}
			else if (!string.IsNullOrEmpty(title))
			{
				buffer.AppendLine("{0} SecurityRights: <null>", title);
			}
			buffer.Flush();
		}

		internal static void WriteArray<T>(IList<T> array, string format, params object[] args)
		{
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			AFETWTrace.AddArray<T>(buffer, array, AFETWTrace.FormatArgs(format, args));
			buffer.Flush();
		}

		/// <summary>
		/// Same as the overload below with expandArrays false.
		/// </summary>
		internal static void WriteObjectArray(object[] array, string format, params object[] args)
		{
			AFETWTrace.WriteObjectArray(array, false, format, args);
		}
		internal static void WriteObjectArray(object[] array, bool expandArrays, string format, params object[] args)
		{
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			AFETWTrace.AddObjectArray(buffer, array, expandArrays, AFETWTrace.FormatArgs(format, args));
			buffer.Flush();
		}

		/// <summary>
		/// Skipped only when the formatted title and both arrays are all null.
		/// </summary>
		internal static void WriteObjectArrays(object[] array, OSIsoft.AF.Service.dcObjectIdentity[] delArray, string format, params object[] args)
		{
			string title = AFETWTrace.FormatArgs(format, args);
			if (title != null || array != null || delArray != null)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				AFETWTrace.AddObjectArrays(buffer, array, delArray, title);
				buffer.Flush();
			}
		}

		internal static void WriteObjectCollection(ICollection coll, string title)
		{
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			AFETWTrace.AddObjectCollection(buffer, coll, title);
			buffer.Flush();
		}

		/// <summary>
		/// Each item is cast to AFObject, which the T : AFObject constraint guarantees, and shown
		/// by Format(AFObject). A null list writes "title: &lt;null&gt;" only when a title is
		/// given.
		/// </summary>
		internal static void WriteObjectList<T>(IList<T> list, string title) where T : AFObject
		{
			if (list != null)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				if (!string.IsNullOrEmpty(title))
				{
					buffer.AppendLine("{0}: Count={1}", title, list.Count);
				}
				else
				{
					buffer.AppendLine("Count={0}", list.Count);
				}
				if (AFETWTrace.IsServerVerboseEnabled)
				{
					buffer.Indent();
					int i = 0;
					foreach (var it in list)
					{
						AFObject item = (AFObject)it;
						buffer.AppendLine("[{0}] {1}", i, AFETWTrace.Format(item));
						++i;
					}
					buffer.Unindent();
				}
				buffer.Flush();
			}
			else
			{
				if (!string.IsNullOrEmpty(title))
				{
					AFETWTrace.Write("{0}: <null>", title);
				}
			}
		}

		/// <summary>
		/// The dump is framed by a line of 60 '&gt;' characters and a line of 60 '&lt;' characters;
		/// only tables with at least one row are written, and a null dataSet leaves just the frame
		/// and the title.
		/// </summary>
		internal static void WriteDataSet(DataSet dataSet, string title)
		{
			AFETWTraceBuffer buffer = new AFETWTraceBuffer();
			buffer.AppendLine(new string('>', 60));
			if (!string.IsNullOrEmpty(title))
			{
				buffer.AppendLine(title);
			}

			if (dataSet != null)
			{
				if (dataSet.HasErrors)
				{
					buffer.AppendLine("*** DATASET HAS ERRORS ***");
				}

				foreach (DataTable table in dataSet.Tables)
				{
					if (table.Rows.Count > 0)
					{
						AFETWTrace.AddDataTable(buffer, table);
					}
				}
			}

			buffer.AppendLine(new string('<', 60));
			buffer.Flush();
		}

		/// <summary>
		/// Adds the collective member's name when one is set, for example "Srv
		/// CollectiveMember=Node2".
		/// </summary>
		internal static string PISystemName(PISystem system)
		{
			if (system == null)
			{
				return "<null>";
			}
			if (system.CollectiveMember != null)
			{
				return system.Name + " CollectiveMember=" + system.CollectiveMember.Name;
			}
			return system.Name;
		}

		/// <summary>
		/// The "B" format wraps the Guid in braces; Guid.Empty is printed as "{Empty}" instead of
		/// all zeros.
		/// </summary>
		internal static string Format(Guid id)
		{
			if (id != Guid.Empty)
			{
				return id.ToString("B");
			}
			return "{Empty}";
		}

		/// <summary>
		/// Type is cast to dcTopObjects so the enum name rather than a number is printed; the other
		/// fields go through FormatArgs like any argument.
		/// </summary>
		internal static string Format(OSIsoft.AF.Service.dcObjectIdentity objIdentity)
		{
			if (objIdentity == null)
			{
				return "ObjectIdentity(<null>)";
			}
			return AFETWTrace.FormatArgs("ObjectIdentity(Type={0},Name='{1}',UniqueID={2},VersionID={3},DatabaseID={4})", (OSIsoft.AF.Service.dcTopObjects)objIdentity.Type, objIdentity.Name, objIdentity.ID, objIdentity.VersionID, objIdentity.DatabaseID);
		}

		/// <summary>
		/// DateTime equality compares ticks only and ignores Kind. A UTC time is checked against
		/// the DateTime and AF limits and named when it matches one; any other Kind is checked only
		/// against DateTime.MinValue and MaxValue. Otherwise the time is printed with
		/// _dateTimeFormat followed by its Kind in parentheses, such as "(Utc)" or "(Local)".
		/// </summary>
		private static string Format(DateTime time)
		{
			if (time.Kind == DateTimeKind.Utc)	// times should always be normalized to UTC by the underlying classes but log it accurately if not.
			{
				if (time == DateTime.MinValue.ToUniversalTime())	// This also needs to be checked.
				{
					return "MinValue";
				}
				else if (time == DateTime.MaxValue.ToUniversalTime())
				{
					return "MaxValue";
				}
				else if (time == (DateTime)OSIsoft.AF.Time.AFTime.MinValue)
				{
					return "AFMinValue";
				}
				else if (time == (DateTime)OSIsoft.AF.Time.AFTime.MaxValue)
				{
					return "AFMaxValue";
				}
				return time.ToString(_dateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + " (" + time.Kind.ToString() + ")";
			}
			else
			{
				if (time == DateTime.MinValue)
				{
					return "MinValue";
				}
				else if (time == DateTime.MaxValue)
				{
					return "MaxValue";
				}
			}
			return time.ToString(_dateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + " (" + time.Kind.ToString() + ")";
		}

		/// <summary>
		/// Uses &lt;= and &gt;= so any value at or beyond the AF limits prints as a name; other
		/// values print their UTC time without a Kind suffix.
		/// </summary>
		private static string Format(OSIsoft.AF.Time.AFTime time)
		{
			if (time <= OSIsoft.AF.Time.AFTime.MinValue)
			{
				return "AFMinValue";
			}
			else if (time >= OSIsoft.AF.Time.AFTime.MaxValue)
			{
				return "AFMaxValue";
			}
			return time.UtcTime.ToString(_dateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The three dates go through FormatArgs, so they get the same time formatting as any other
		/// argument.
		/// </summary>
		internal static string Format(AFVersion version)
		{
			if (version == null)
			{
				return "<null>";
			}
			return AFETWTrace.FormatArgs("VersionID={0}, QD={1}, ED={2}, OD={3}", version.VersionID, version.QueryDate, version.EffectiveDate, version.ObsoleteDate);
		}

		/// <summary>
		/// Builds "Identity 'name' ID={guid}" and then appends, when present, the version, the
		/// revision and check-out state, a dirty marker and a deleted marker. A database without a
		/// version shows its query date instead.
		/// </summary>
		internal static string Format(AFObject item)
		{
			if (item == null)
			{
				 return OSIsoft.AF.Properties.Resources.MSG_NULL;
			}
			System.Text.StringBuilder buffer = new System.Text.StringBuilder();
			buffer.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} '{1}' ID={2}", item.Identity, item.GetMyName(), Format(item.ID));
			if (item.AFVersion != null)
			{
				buffer.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ", {0}", Format(item.AFVersion));
			}
			else if (item is AFDatabase)
			{
				buffer.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ", QD={0}", Format(item.MyDatabase.QueryDate));
			}
			
			if (item.AFTransactable != null)
			{
				 buffer.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ", Rev={0}", item.AFTransactable.RevisionNumber);					// A lot of our processing is driven by the revision number.
				AFCheckOutInfo ol = item.AFTransactable.GetCheckOutInfo(true);
				if (ol != null)
				{
					buffer.Append(", ");
					buffer.Append(AFETWTrace.Format(ol));
				}
				if (item.AFTransactable.IsDirty)
				{
					buffer.Append(", ISDIRTY");
				}
			}
			if (item.IsDeleted)
			{
				buffer.Append(", DELETED");
			}

			return buffer.ToString();
		}

		/// <summary>
		/// The flags are concatenated in a fixed order; an item checked out to the current user in
		/// this session prints as "CHECKEDOUT_ToMe_ThisSession".
		/// </summary>
		internal static string Format(AFCheckOutInfo checkOutInfo)
		{
			System.Text.StringBuilder buffer = new System.Text.StringBuilder();
			if (checkOutInfo != null)
			{
				buffer.Append("CHECKEDOUT");
				if (checkOutInfo.IsCheckedOutToMe)
				{
					buffer.Append("_ToMe");
				}
				if (checkOutInfo.IsCheckedOutThisSession)
				{
					buffer.Append("_ThisSession");
				}
				if (checkOutInfo.IsCheckedOutThisThread)
				{
					buffer.Append("_ThisThread");
				}
				if (checkOutInfo.CheckedOutClientOnly)
				{
					buffer.Append("_ClientOnly");
				}
			}
			else
			{
				buffer.Append("<null>");
			}
			
			return buffer.ToString();
		}

		/// <summary>
		/// Only the count is shown, never the items; a three-element list gives "Collection of 3
		/// items".
		/// </summary>
		private static string Format(ICollection col)
		{
			return "Collection of " + col.Count.ToString(System.Globalization.CultureInfo.CurrentCulture) + " items";
		}

		/// <summary>
		/// Writes the names of the properties that AddObjectValue writes inline, in the same sorted
		/// order and with the same separator scheme, so the value line can be matched column by
		/// column. After every fifth separator a "|n|" marker is added; six properties A to F give
		/// "A, B, C, D, E, |5| F".
		/// </summary>
		private static void AddObjectHeader(AFETWTraceBuffer buffer, Type objType, bool expandArrays)
		{
			bool isFirst = true;
			int colCount = 0;
			List<System.Reflection.PropertyInfo> props = AFETWTrace.GetProperties(objType); // Ordering the properties seems to make them show up on one line.
			props.Sort(propertyInfoComparer);
			foreach (System.Reflection.PropertyInfo prop in props)
			{
				// Properties that implement an interface member also have virtual getters in
				// metadata, so they are left out along with virtual and overriding ones.
				if (!prop.GetGetMethod(true).IsVirtual)	// This seems to be the way to detect if a property is not inherited.
				{
					Type type = prop.PropertyType;
					bool isValid = type.IsValueType || type == typeof(String) || type.IsArray;
					// Byte arrays stay inline even when expanding; other arrays are then shown on
					// their own lines by AddObjectValue and so are left out of the header.
					if (isValid && expandArrays && type.IsArray && type.GetElementType() != typeof(byte))
					{
						isValid = false;
					}
					if (isValid)
					{
						if (!isFirst)
						{
							buffer.Append(", ");
							++colCount;
							if (colCount % 5 == 0)
							{
								buffer.AppendFormat("|{0}| ", colCount);
							}
						}
						isFirst = false;
						buffer.Append(prop.Name);
					}
				}
			}
			buffer.NewLine(false);
		}

		/// <summary>
		/// firstItem and colCount are shared by ref with the caller so the separators and the
		/// every-fifth-column marker continue across calls. lineTitle is printed only before the
		/// first item; clearing it here changes only the local copy, and it is firstItem that
		/// prevents the title from repeating.
		/// </summary>
		private static void AddItemHeader(AFETWTraceBuffer buffer, bool addMethodNames, string lineTitle, string itemName, ref bool firstItem, ref int colCount)
		{
			if (!firstItem)
			{
				buffer.Append(", ");
				++colCount;
				if (colCount % 5 == 0)
				{
					buffer.AppendFormat("|{0}| ", colCount);
				}
			}
			else if (!string.IsNullOrEmpty(lineTitle))
			{
				buffer.Append(lineTitle + ": ");
				lineTitle = string.Empty;
			}
			if (addMethodNames)
			{
				buffer.AppendFormat("{0}=", itemName);
			}
			firstItem = false;
		}

		/// <summary>
		/// A string never gets a header line, because it has no properties worth naming.
		/// </summary>
		private static void AddObject(AFETWTraceBuffer buffer, object obj, bool addHeaderLine=true, bool addMethodNames=true, bool expandArrays=true, string lineTitle=null)
		{
			if (obj != null)
			{
				if (addHeaderLine && !(obj is string))
				{
					AFETWTrace.AddObjectHeader(buffer, obj.GetType(), expandArrays);
				}
				AFETWTrace.AddObjectValue(buffer, obj, addMethodNames, expandArrays, lineTitle);	// We can combine the lines by adding this at the end.
			}
		}

		#region Sorting for debug display ...
		/// <summary>
		/// Orders "Name" first, then "ID", then everything else case-insensitively by name, with
		/// null entries first. {Value, ID, Name, Alpha} sorts as Name, ID, Alpha, Value. Names that
		/// differ only in case compare equal.
		/// </summary>
		private class PropertyInfoComparer : IComparer<System.Reflection.PropertyInfo>
		{
			public int Compare(System.Reflection.PropertyInfo x, System.Reflection.PropertyInfo y)
			{
				if (x == null)
				{
					if (y == null)
					{
						return 0;
					}
					return -1;
				}

				if (y == null)
				{
					return 1;
				}

				int r = string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
				if (r == 0) // They are equal.
					return r;

				// First of all, the "Name" is always the first value if available.
				if (string.Equals(x.Name, "Name", StringComparison.OrdinalIgnoreCase))
				{
					return -1;
				}
				else if (string.Equals(y.Name, "Name", StringComparison.OrdinalIgnoreCase))
				{
					return 1;
				}

				// Next, the "ID" is always the next value if available.
				if (string.Equals(x.Name, "ID", StringComparison.OrdinalIgnoreCase))
				{
					return -1;
				}
				else if (string.Equals(y.Name, "ID", StringComparison.OrdinalIgnoreCase))
				{
					return 1;
				}

				// Alphabetically.
				return r;
			}
		}
		/// <summary>
		/// The comparer holds no state, so one shared instance serves every sort.
		/// </summary>
		private static PropertyInfoComparer propertyInfoComparer = new PropertyInfoComparer();
		#endregion

		/// <summary>
		/// Strings, AFValue and AFAttributeValueQuery are written as single items. Any other object
		/// is reflected: scalar, string and non-expanded array properties are written inline
		/// through AddItemHeader, while nested objects, collections and expanded arrays are
		/// gathered into dictionaries and written only after the inline line ends, each one indent
		/// level deeper. That order keeps the scalar values of one object from being interleaved
		/// with nested output.
		/// </summary>
		private static void AddObjectValue(AFETWTraceBuffer buffer, object obj, bool addMethodNames, bool expandArrays, string lineTitle)
		{
			bool isFirst = true;
			int colCount = 0;
			if (obj is string)	// must check for string before checking for IList<string>
			{
				AFETWTrace.AddItemHeader(buffer, addMethodNames, lineTitle, "string", ref isFirst, ref colCount);
				buffer.AppendLine(obj.ToString()); // We won't wrap single items.
			}
			else if (obj is AFValue)    // We won't name the array this time.
            {
                AFValue val = (AFValue)obj;
                AFETWTrace.AddItemHeader(buffer, addMethodNames, lineTitle, "AFValue", ref isFirst, ref colCount);
                // An AFValue is written as "[value, UOM=..., Timestamp=..., Status=...]" with the
                // timestamp in the AFTime format.
                buffer.AppendLine("[{0}, UOM={1}, Timestamp={2}, Status={3}]", val.ToString(), val.UOM == null ? "<null>" : val.UOM.ToString(), AFETWTrace.Format(val.Timestamp), val.Status);
            }
            else if (obj is AFAttributeValueQuery)	// We won't name the array this time.
			{
				AFETWTrace.AddItemHeader(buffer, addMethodNames, lineTitle, "AFAttributeValueQuery", ref isFirst, ref colCount);
				buffer.AppendLine(obj.ToString());
			}
			else // Log the properties using reflection ...
			{
				List<string> colValues = null;
				Dictionary<string, object> objValues = null;
				Dictionary<string, ICollection> collValues = null;
				Dictionary<string, Array> arrayValues = null;
				Type objType = obj.GetType();
				List<System.Reflection.PropertyInfo> props = AFETWTrace.GetProperties(objType);
				props.Sort(propertyInfoComparer);	// Order the properties to improve readability.
				foreach (System.Reflection.PropertyInfo prop in props)
				{
					if (!prop.GetGetMethod(true).IsVirtual)	// This seems to be the way to detect if a property is not inherited.
					{
						try
						{
							Type type = prop.PropertyType;
							// A getter that throws is caught below, and the exception message is
							// written in place of that property's value.
							var val = prop.GetValue(obj, null);
							if (type.IsValueType || type == typeof(String) || type.IsArray)
							{
								bool isDone = false;
								// This branch handles every non-byte array when expanding and
								// always marks the property done, so such arrays never reach the
								// inline code.
								if (expandArrays && type.IsArray && (type.GetElementType() != typeof(byte)))
								{
									Array arr = val as Array;
									if (arr != null && arr.Length > 0)
									{
										// Jagged arrays are split into one entry per inner array:
										// a property Rows of type int[][] with two entries gives
										// the keys "Rows[0]" and "Rows[1]".
										if (type.HasElementType && type.GetElementType().IsArray)
										{
											if (arrayValues == null)
											{
												arrayValues = new Dictionary<string, Array>();
											}
											for (int ii = 0; ii < arr.Length; ++ii)
											{
												arrayValues.Add(FormatArgs("{0}[{1}]", prop.Name, ii), arr.GetValue(ii) as Array);
											}
										}
										else if (AFETWTrace.IsVerboseEnabled && arr.Length > 0 && AFETWTrace.CheckWriteDetail(objType, arr))
										{
											if (arrayValues == null)
											{
												arrayValues = new Dictionary<string, Array>();
											}
											arrayValues.Add(prop.Name, arr);
										}
										else
										{
											if (colValues == null)
											{
												colValues = new List<string>();
											}
											colValues.Add(FormatArgs("{0}[{1}]", prop.Name, arr.Length));
										}
									}
									else
									{
										// An empty array is summarised the same way as a null one,
										// as "Name=<null>".
										if (colValues == null)
										{
											colValues = new List<string>();
										}
										colValues.Add(FormatArgs("{0}=<null>", prop.Name));
									}
									isDone = true;
								}
								// Reached by scalars, strings, byte arrays, and any array when
								// expandArrays is false.
								if (!isDone)
								{
									if (val == null)
									{
										AFETWTrace.AddItemHeader(buffer, addMethodNames, lineTitle, prop.Name, ref isFirst, ref colCount);
										buffer.Append("<null>");
									}
									else if (AFSupport.StringCompare(prop.Name, "Security", true)) // Special handling.
									{
										AFETWTrace.AddItemHeader(buffer, addMethodNames, lineTitle, prop.Name, ref isFirst, ref colCount);
										buffer.AppendFormat("'{0}'", (AFSecurityRights)val);
									}
									else if (AFSupport.StringCompare(prop.Name, "FieldType", true)) // Special handling.
									{
										AFETWTrace.AddItemHeader(buffer, addMethodNames, lineTitle, prop.Name, ref isFirst, ref colCount);
										buffer.AppendFormat("'{0}'", (OSIsoft.AF.Service.dcActualType)val);
									}
									else if (type == typeof(String) || val is Enum)
									{
										AFETWTrace.AddItemHeader(buffer, addMethodNames, lineTitle, prop.Name, ref isFirst, ref colCount);
										buffer.AppendFormat("'{0}'", val);
									}
									else if (type.IsValueType)
									{
										AFETWTrace.AddItemHeader(buffer, addMethodNames, lineTitle, prop.Name, ref isFirst, ref colCount);
										buffer.Append(val);
									}
									else if (type.IsArray)
									{
										// The name prefix is forced on for arrays while expanding.
										// Verbose tracing prints arrays of one to four elements
										// inline, for example "[1,2,3]"; any other length prints
										// as "Length=n".
										AFETWTrace.AddItemHeader(buffer, addMethodNames || expandArrays, lineTitle, prop.Name, ref isFirst, ref colCount);
										Array arr = val as Array;
										if (AFETWTrace.IsVerboseEnabled && arr.Length > 0 && arr.Length < 5)
										{
											buffer.Append("[");
											buffer.Append(arr.GetValue(0));
											for (int ii = 1; ii < arr.Length; ++ii)
											{
												buffer.Append(",");
												buffer.Append(arr.GetValue(ii));
											}
											buffer.Append("]");
										}
										else
										{
											buffer.AppendFormat("Length={0}", arr.Length);
										}
									}
								}
							}
							else if (val is ICollection)
							{
								if (collValues == null)
								{
									collValues = new Dictionary<string, ICollection>();
								}
								collValues.Add(prop.Name, val as ICollection);
							}
							else if (val != null)
							{
								// For dcTypedElementReference the ElementReference property is not
								// expanded.
								if (objType != typeof(OSIsoft.AF.Service.dcTypedElementReference) || !AFSupport.StringCompare(prop.Name, "ElementReference", true)) // Special handling, don't include.
								{
									if (objValues == null)
									{
										objValues = new Dictionary<string, object>();
									}
									objValues.Add(prop.Name, val);
								}
							}
						}
						catch (System.Exception ex)
						{
							AFETWTrace.AddItemHeader(buffer, addMethodNames, lineTitle, prop.Name, ref isFirst, ref colCount);
							buffer.Append(ex.Message);
						}
					}
				}
				// The inline line is ended only if something was written to it. An object with no
				// inline properties still gets a "title: ToString()" line so that it shows up.
				if (buffer.LineLength > 0)
				{
					buffer.NewLine(true);
				}
                else if (isFirst && !string.IsNullOrEmpty(lineTitle))
                {
                    buffer.AppendLine(lineTitle + ": " + obj.ToString());
                }

				if (objValues != null)
				{
					buffer.Indent();
					foreach (var v in objValues)
					{
						// Nested objects get no header line and no array expansion, and the
						// dictionary key becomes their line title.
						AFETWTrace.AddObject(buffer, v.Value, false, true, false, v.Key);	// We need the '{name}={value}' names on these.
					}
					buffer.Unindent();
				}
				if (colValues != null)
				{
					// Despite its name, isFirstCol turns true after the first entry, so the comma
					// is put before every entry except the first, giving output such as
					// "Values[12], Tags=<null>".
					bool isFirstCol = false;
					buffer.Indent();
					foreach (string col in colValues)
					{
						if (isFirstCol)
						{
							buffer.Append(", ");
						}
						else
						{
							isFirstCol = true;
						}
						buffer.Append(col);
					}
					buffer.Unindent();
					buffer.NewLine(false);
				}
				if (collValues != null)
				{
					buffer.Indent();
					foreach (var v in collValues)
					{
						if (v.Value != null)
						{
							if (v.Value.Count > 0)
							{
								// isFirst is reset so that only the first element of each
								// collection writes a header line.
								isFirst = true;
								buffer.AppendLine("{0}: Count={1}", v.Key, v.Value.Count);

								var t = v.Value.GetType();
								if (t.IsGenericType)
								{
									var types = t.GetGenericArguments();
									if (types != null)
									{
										// For generic collections whose type arguments include an
										// AFObject subclass, only the count line is kept; a
										// Dictionary<string, AFElement> is not expanded.
										if (types.Any(type => type.IsSubclassOf(typeof(AFObject))))
										{
											continue; // Skip the Object types for collections.  These should have already been captured.
										}
									}
								}
								if (AFETWTrace.CheckWriteDetail(objType, v.Value))
								{
									buffer.Indent();
									var dic = v.Value as System.Collections.IDictionary;
									if (dic != null)
									{
										foreach (System.Collections.DictionaryEntry entry in dic)
										{
											// Dictionary entries are titled with their key in
											// brackets; a null key gives "[]".
											AFETWTrace.AddObject(buffer, entry.Value, isFirst, false, expandArrays, "[" + (entry.Key == null ? (string)null : entry.Key.ToString()) + "]");
											isFirst = false;
										}
									}
									else
									{
										foreach (var item in v.Value)
										{
											AFETWTrace.AddObject(buffer, item, isFirst, false, expandArrays, null);
											isFirst = false;
										}
									}
									buffer.Unindent();
								}
							}
						}
					}
					buffer.Unindent();
				}
				if (arrayValues != null)
				{
					buffer.Indent();
					foreach (var v in arrayValues)
					{
						if (v.Value != null)
						{
							if (v.Value.Length > 0)
							{
								isFirst = true;
								// The array's runtime type is printed, so an int array shows as
								// System.Int32[].
								buffer.AppendLine("{0}: Type={1}, Length={2}", v.Key, v.Value.GetType(), v.Value.Length);
								if (AFETWTrace.CheckWriteDetail(objType, v.Value))
								{
									buffer.Indent();
									for (int iii = 0; iii < v.Value.Length; ++iii)
									{
										AFETWTrace.AddObject(buffer, v.Value.GetValue(iii), isFirst, false, expandArrays, "[" + iii.ToString(System.Globalization.CultureInfo.CurrentCulture) + "]");
										isFirst = false;
									}
									buffer.Unindent();
								}
							}
						}
					}
					buffer.Unindent();
				}
			}
		}

		/// <summary>
		/// Adds a line of 60 asterisks and a title line using the object's ToString, then dumps the
		/// object without a header, with names and array expansion switched on.
		/// </summary>
		internal static void AddObject(AFETWTraceBuffer buffer, object obj, string title)
		{
			buffer.NewLine(true);
			buffer.AppendLine(new string('*', 60));
			if (!string.IsNullOrEmpty(title))
			{
				buffer.AppendLine("{0}: {1}", title, ((obj != null) ? obj : "<null>"));
			}
			if (obj != null)
			{
				AFETWTrace.AddObject(buffer, obj, false);
			}
		}

		/// <summary>
		/// Guids are written five per line, each followed by ", "; seven Guids give one line of
		/// five and one of two.
		/// </summary>
		internal static void AddGuidArray(AFETWTraceBuffer buffer, Guid[] array, string title)
		{
			if (array != null)
			{
				if (!string.IsNullOrEmpty(title))
				{
					buffer.AppendLine("{0}: Count={1}", title, array.Length);
				}
				else
				{
					buffer.AppendLine("Count={0}", array.Length);
				}

				if (AFETWTrace.IsServerVerboseEnabled)
				{
					buffer.Indent();
					for (int ii = 0; ii < array.Length; ++ii)
					{
						buffer.Append(AFETWTrace.Format(array[ii]) + ", ");
						if ((ii + 1) % 5 == 0)
						{
							buffer.NewLine(true);
						}
					}
					buffer.NewLine(false);
					buffer.Unindent();
				}
			}
			else if (!string.IsNullOrEmpty(title))
			{
				buffer.AppendLine("{0}: <null>", title);
			}
		}

		/// <summary>
		/// Elements are turned into text by string concatenation, so a null element shows only as
		/// its trailing ", ". The wrapping matches AddGuidArray.
		/// </summary>
		internal static void AddArray<T>(AFETWTraceBuffer buffer, IList<T> array, string title)
		{
			if (array != null)
			{
				if (!string.IsNullOrEmpty(title))
				{
					buffer.AppendLine("{0}: Count={1}", title, array.Count);
				}
				else
				{
					buffer.AppendLine("Count={0}", array.Count);
				}

                if (AFETWTrace.IsServerVerboseEnabled)
                {
                    buffer.Indent();
				    for (int ii = 0; ii < array.Count; ++ii)
				    {
					    buffer.Append(array[ii] + ", ");
					    if ((ii + 1) % 5 == 0)
					    {
						    buffer.NewLine(true);
					    }
				    }
				    buffer.NewLine(false);
				    buffer.Unindent();
                }
			}
			else if (!string.IsNullOrEmpty(title))
			{
				buffer.AppendLine("{0}: <null>", title);
			}
		}

		/// <summary>
		/// Each query is written on its own line using its ToString, prefixed with its index.
		/// </summary>
		internal static void AddArray(AFETWTraceBuffer buffer, AFAttributeValueQuery[] array, string title)
		{
			if (array != null)
			{
				if (!string.IsNullOrEmpty(title))
				{
					buffer.AppendLine("{0} AFAttributeValueQuery: Count={1}", title, array.Length);
				}
				else
				{
					buffer.AppendLine("AFAttributeValueQuery: Count={0}", array.Length);
				}
				
				if (AFETWTrace.IsServerVerboseEnabled)
				{
					buffer.Indent();
					for (int ii = 0; ii < array.Length; ++ii)
					{
						buffer.AppendLine("[{0}] {1}", ii, array[ii]);
					}
					buffer.Unindent();
				}
			}
			else if (!string.IsNullOrEmpty(title))
			{
				buffer.AppendLine("{0} AFAttributeValueQuery: <null>", title);
			}
		}

		/// <summary>
		/// Same as the overload below with expandArrays false.
		/// </summary>
		internal static void AddObjectArray(AFETWTraceBuffer buffer, object[] array, string title)
		{
			AFETWTrace.AddObjectArray(buffer, array, false, title);
		}
		/// <summary>
		/// Only the first element writes the property-name header, so that header reflects the
		/// first element's type. If the first element is null no header appears, because AddObject
		/// skips null.
		/// </summary>
		internal static void AddObjectArray(AFETWTraceBuffer buffer, object[] array, bool expandArrays, string title)
		{
			if (array != null)
			{
				if (!string.IsNullOrEmpty(title))
				{
					buffer.AppendLine("{0}: Count={1}", title, array.Length);
				}
				else
				{
					buffer.AppendLine("Count={0}", array.Length);
				}

				if (AFETWTrace.IsServerVerboseEnabled)
				{
					buffer.Indent();
					for (int ii = 0; ii < array.Length; ++ii)
					{
						AFETWTrace.AddObject(buffer, array[ii], (ii == 0), false, expandArrays, "[" + ii.ToString(System.Globalization.CultureInfo.CurrentCulture) + "]");
					}
					buffer.Unindent();
				}
			}
			else if (!string.IsNullOrEmpty(title))
			{
				buffer.AppendLine("{0}: <null>", title);
			}
		}

		/// <summary>
		/// Deleted identities are listed before changed objects, titled "Del[i]" and "[i]", with
		/// names and array expansion on and no header line.
		/// </summary>
		internal static void AddObjectArrays(AFETWTraceBuffer buffer, object[] array, OSIsoft.AF.Service.dcObjectIdentity[] delArray, string title)
		{
			if (!string.IsNullOrEmpty(title))
			{
				buffer.AppendLine("{0}: Deleted={1}, Changed={2}", title, (delArray != null) ? delArray.Length : 0, (array != null) ? array.Length : 0);
			}
			else
			{
				buffer.AppendLine("Deleted={0}, Changed={1}", (delArray != null) ? delArray.Length : 0, (array != null) ? array.Length : 0);
			}

			if (AFETWTrace.IsServerVerboseEnabled)
			{
				buffer.Indent();
				if (delArray != null)
				{
					for (int ii = 0; ii < delArray.Length; ++ii)
					{
						AFETWTrace.AddObject(buffer, delArray[ii], false, true, true, "Del[" + ii.ToString(System.Globalization.CultureInfo.CurrentCulture) + "]");
					}
				}
				if (array != null)
				{
					for (int ii = 0; ii < array.Length; ++ii)
					{
						AFETWTrace.AddObject(buffer, array[ii], false, true, true, "[" + ii.ToString(System.Globalization.CultureInfo.CurrentCulture) + "]");
					}
				}
				buffer.Unindent();
			}
		}

		/// <summary>
		/// Same layout as AddObjectArray, but nested arrays are not expanded and the index is
		/// counted while enumerating.
		/// </summary>
		internal static void AddObjectCollection(AFETWTraceBuffer buffer, ICollection coll, string title)
		{
			if (coll != null)
			{
				if (!string.IsNullOrEmpty(title))
				{
					buffer.AppendLine("{0}: Count={1}", title, coll.Count);
				}
				else
				{
					buffer.AppendLine("Count={0}", coll.Count);
				}

				if (AFETWTrace.IsServerVerboseEnabled)
				{
					buffer.Indent();
					int i = 0;
					foreach (object obj in coll)
					{
						AFETWTrace.AddObject(buffer, obj, (i == 0), false, false, "[" + i.ToString(System.Globalization.CultureInfo.CurrentCulture) + "]");
						++i;
					}
					buffer.Unindent();
				}
			}
			else if (!string.IsNullOrEmpty(title))
			{
				buffer.AppendLine("{0}: <null>", title);
			}
		}

		/// <summary>
		/// Starts with the properties declared on objType, then adds those of each base type while
		/// that base type is in the OSIsoft.AF.Service namespace, stopping at a base whose name
		/// ends in "DatabaseTable". Derived properties come first, and callers sort the list
		/// afterwards.
		/// </summary>
		private static List<System.Reflection.PropertyInfo> GetProperties(Type objType)
		{
			List<System.Reflection.PropertyInfo> props = new List<System.Reflection.PropertyInfo>(objType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.NonPublic));
			Type baseType = objType.BaseType;
			while (baseType != null)
			{
				if (!AFSupport.StringCompare(baseType.Namespace, "OSIsoft.AF.Service", true))
				{
					break;
				}
				else if (baseType.Name.EndsWith("DatabaseTable", StringComparison.OrdinalIgnoreCase))
				{
					break;
				}
				props.AddRange(baseType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.NonPublic));
				baseType = baseType.BaseType;
			}
			return props;
		}

		/// <summary>
		/// With detail tracing on, everything is written. Otherwise the child lists of system
		/// objects and of units-of-measure databases are skipped and only their counts appear.
		/// </summary>
		private static bool CheckWriteDetail(Type parentType, object itemValue)
		{
			if (!AFETWTrace.IsDetailEnabled)
			{
				if (AFETWTrace.IsSystemSubObjectType(parentType, itemValue))
				{
					return false;
				}
				if (AFETWTrace.IsUOMDBSubObjectType(parentType, itemValue))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// For an array this returns the element type. For a generic type it returns the first type
		/// argument that derives from AFObject or belongs to the OSIsoft.AF.Service namespace, or
		/// the last argument if none does: Dictionary&lt;Guid, AFDatabase&gt; gives AFDatabase and
		/// List&lt;string&gt; gives string. Any other object returns its own type.
		/// </summary>
		private static Type GetElementType(object itemValue)
		{
			Type itemType = itemValue.GetType();
			if (itemType.HasElementType)
			{
				itemType = itemType.GetElementType();
			}
			else if (itemType.IsGenericType)
			{
				var types = itemType.GetGenericArguments();
				if (types != null)
				{
					foreach (var type in types)
					{
						itemType = type;
						if (type.IsSubclassOf(typeof(AFObject)))
						{
							return type;
						}
						else if (AFSupport.StringCompare(type.Namespace, "OSIsoft.AF.Service", true))
						{
							return type;
						}
					}
				}
			}
			return itemType;
		}

		/// <summary>
		/// True only when a PISystem or dcSystem holds a list of one of its own top-level child
		/// kinds; the client and service parent types are checked against separate lists of child
		/// types.
		/// </summary>
		private static bool IsSystemSubObjectType(Type parentType, object itemValue)
		{
			if (itemValue == null)
				return false;

			if (parentType == typeof(PISystem) || parentType == typeof(OSIsoft.AF.Service.dcSystem))
			{
				Type itemType = AFETWTrace.GetElementType(itemValue);
				if (parentType == typeof(PISystem))
				{
					if (itemType == typeof(AFDatabase) || itemType == typeof(OSIsoft.AF.Notification.AFNotificationContactTemplate) || itemType == typeof(AFLibrary) || itemType == typeof(AFPlugIn) || itemType == typeof(OSIsoft.AF.Asset.AFExtendedProperty))	// Really should have a AFExtendedPropertyDefinition class.
					{
						return true;
					}
				}
				else
				{
					if (itemType == typeof(OSIsoft.AF.Service.dcDatabase) || itemType == typeof(OSIsoft.AF.Service.dcNotificationContactTemplate) || itemType == typeof(OSIsoft.AF.Service.dcLibrary) || itemType == typeof(OSIsoft.AF.Service.dcPlugIn) || itemType == typeof(OSIsoft.AF.Service.dcExtendedProperty) || itemType == typeof(OSIsoft.AF.Service.dcAssemblyHeader) || itemType == typeof(OSIsoft.AF.Service.dcSecurityRightsListItem))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True when a units-of-measure database, client or service form, holds a list of units,
		/// classes, groups, mappings or databases.
		/// </summary>
		private static bool IsUOMDBSubObjectType(Type parentType, object itemValue)
		{
			if (itemValue == null)
				return false;

			if (parentType == typeof(OSIsoft.AF.UnitsOfMeasure.UOMDatabase) || parentType == typeof(OSIsoft.AF.Service.dcUOMDatabase))
			{
				Type itemType = AFETWTrace.GetElementType(itemValue);
				if (itemType == typeof(OSIsoft.AF.UnitsOfMeasure.UOMDatabase) || itemType == typeof(OSIsoft.AF.UnitsOfMeasure.UOM) || itemType == typeof(OSIsoft.AF.UnitsOfMeasure.UOMClass) || itemType == typeof(OSIsoft.AF.UnitsOfMeasure.UOMBaseClass) || itemType == typeof(OSIsoft.AF.UnitsOfMeasure.UOMGroup) || itemType == typeof(OSIsoft.AF.Service.dcUOM) || itemType == typeof(OSIsoft.AF.Service.dcUOMClass) || itemType == typeof(OSIsoft.AF.Service.dcUOMBaseClass) || itemType == typeof(OSIsoft.AF.Service.dcUOMGroup) || itemType == typeof(OSIsoft.AF.Service.dcUOMGroupMapping))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes a caption row starting with "RowState", then one row per data row. A "|n|" marker
		/// comes before every fifth column, counted from one, so six columns give "RowState A B C D
		/// |5| E F".
		/// </summary>
		private static void AddDataTable(AFETWTraceBuffer buffer, DataTable table)
		{
			if (table != null)
			{
				buffer.Indent();
				int colCnt = table.Columns.Count;
				buffer.AppendLine("Table '{0}':  {1} columns, {2} rows {3}", table.TableName, colCnt, table.Rows.Count, (table.HasErrors) ? "*** TABLE HAS ERRORS ***" : string.Empty);
				if (colCnt > 0)
				{
					buffer.Indent();
					buffer.Append("RowState ");
					for (int ii = 0; ii < colCnt; ii++)
					{
						if ((ii + 1) % 5 == 0)
						{
							buffer.AppendFormat("|{0}| ", (ii + 1));
						}
						buffer.Append(table.Columns[ii].Caption);
						buffer.Append(" ");
					}
					buffer.NewLine(true);
					foreach (DataRow row in table.Rows)
					{
						if (row.HasErrors)
						{
							buffer.AppendLine("*** ERROR: {0} ***", row.RowError);
						}
						buffer.AppendFormat("'{0}' ", row.RowState);
						for (int ii = 0; ii < colCnt; ii++)
						{
							// A deleted row's current values cannot be read, so its original
							// version is printed instead; invariant culture keeps numbers and
							// dates stable across machines.
							string val = (row.RowState != DataRowState.Deleted) ? Convert.ToString(row[ii], System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(row[ii, DataRowVersion.Original], System.Globalization.CultureInfo.InvariantCulture);
							if ((ii + 1) % 5 == 0)
							{
								buffer.AppendFormat("|{0}| ", (ii + 1));
							}
							buffer.AppendFormat("'{0}' ", val);
						}
						buffer.NewLine(true);
					}
					buffer.Unindent();
				}
				buffer.Unindent();
				buffer.NewLine(true);
			}
		}

		/// <summary>
		/// Shows only the count, with "AFValues" as the default label: "Reading".Append(values)
		/// with three values gives "Reading. AFValues Count: 3", and a null collection gives
		/// "Reading. AFValues: null".
		/// </summary>
		internal static string Append(this string msg, AFValues obj, string objName = null)
		{
			if (string.IsNullOrEmpty(objName))
			{
				objName = "AFValues";
			}
			return msg.Append<AFValue>((IList<AFValue>)obj, objName);
		}
		
		/// <summary>
		/// The default label is built from the element type, such as "IList&lt;AFValue&gt;". "
		/// Count" is added only for a non-null list, and the count then goes through the generic
		/// Append as a nullable int.
		/// </summary>
		internal static string Append<T>(this string msg, IList<T> obj, string objName = null)
		{
			if (string.IsNullOrEmpty(objName))
			{
				objName = AFETWTrace.FormatArgs("IList<{0}>", typeof(T).Name);
			}
			if (obj != null)
			{
				objName += " Count";
			}
			return msg.Append(obj != null ? (int?)obj.Count : null, objName);
		}

		/// <summary>
		/// Without a label, the runtime type name is used, or the declared type name when obj is
		/// null. The result is "msg. label: value", with msg used as part of the format string.
		/// </summary>
		internal static string Append<T>(this string msg, T obj, string objName = null)
		{
			if (string.IsNullOrEmpty(objName))
			{
				if (obj == null)
				{
					objName = typeof(T).Name;
				}
				else
				{
					objName = obj.GetType().Name;
				}
			}
			if (obj == null)
			{
				return AFETWTrace.FormatArgs(msg + ". {0}: null", objName);
			}
			else
			{
				return AFETWTrace.FormatArgs(msg + ". {0}: {1}", objName, obj.ToString());
			}
		}
	}
}
