using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Class that provides basic static trace support for all AF components.
    /// Used for troubleshooting the internals of AF.
    /// </summary>
    public static class AFTrace
    {
        /// <summary>
        /// Add your listener to AFTrace.
        /// </summary>
        public static void AddListener(TraceListener listener)
        {
            // After static initialization the source always exists. The check only guards calls
            // made while the configuration is loading.
            if ((_overallTraceSource != null) && (_overallTraceSource.Listeners != null))
            {
                _overallTraceSource.Listeners.Add(listener);
            }
        }

        /// <summary>
        /// Remove your listener from AFTrace.
        /// </summary>
        public static void RemoveListener(TraceListener listener)
        {
            if ((_overallTraceSource != null) && (_overallTraceSource.Listeners != null))
            {
                _overallTraceSource.Listeners.Remove(listener);
            }
        }

        #region Trace Check

        /// <summary>
        /// Checks if AF or ETW Tracing is on for a given trace level.
        /// </summary>
        /// <param name="level">The trace level to be checked.</param>
        /// <returns>True if tracing is on for the given trace level; False otherwise.</returns>
        public static bool IsTraced(AFTraceSwitchLevel level)
        {
            if (IsAFTraceEnabled(level))
            {
                return true;
            }
            // ETW is checked only when the AF level is off. Either path alone makes the level
            // count as traced.
            return IsETWTraceEnabled(level);
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Gets the overall trace level.
        /// </summary>
        public static AFTraceSwitchLevel TraceLevel => _overallTraceLevel;

        /// <summary>
        /// Gets the trace level of the given object. The returned trace level consists AFTrace setting
        /// of the given object and the overall setting.
        /// </summary>
        /// <param name="traceObject">The object whose trace level is being queried.</param>
        /// <returns>The trace level setting of the given object.</returns>
        public static AFTraceSwitchLevel GetTraceLevel(AFObject traceObject)
        {
            if ((traceObject != null) && ObjectSpecificLevels.ContainsKey(traceObject.ID))
            {
                // The object's level is ORed with the overall level. Object Detail with overall
                // Error reports Error|Detail.
                return (ObjectSpecificLevels[traceObject.ID] | TraceLevel);
            }
            return TraceLevel;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the overall trace level to the given trace level.
        /// It overwrites the overall trace level.
        /// </summary>
        /// <param name="level">Trace Level.</param>
        public static void SetTraceLevel(AFTraceSwitchLevel level)
        {
            _overallTraceLevel = level;
        }

        /// <summary>
        /// Initializes the overall trace level to the given strings.
        /// It overwrites the overall trace level.
        /// </summary>
        /// <param name="levels">array of trace level names.</param>
        public static void SetTraceLevel(string[] levels)
        {
            // Null and empty entries are ignored without being reported.
            AFTraceSwitchLevel traceLevel = AFTraceSwitchLevel.None;
            if (levels != null)
            {
                foreach (string level in levels)
                {
                    if (!String.IsNullOrEmpty(level))
                    {
                        try
                        {
                            // Names are matched ignoring case. Each valid entry is ORed into the
                            // result.
                            AFTraceSwitchLevel myLevel = (AFTraceSwitchLevel)Enum.Parse(typeof(AFTraceSwitchLevel), level, true);
                            traceLevel |= myLevel;
                        }
                        catch (Exception)
                        {
                            // This is traced under the level that was in effect before this call,
                            // because the new level is assigned only after the loop.
                            TraceError("Invalid trace string: {0}", level);
                        }
                    }
                }
            }
            // The previous level is replaced, not merged. A null or empty array, or only invalid
            // names, leaves the level at None.
            _overallTraceLevel = traceLevel;
        }

        /// <summary>
        /// Initializes trace level for the given object.
        /// </summary>
        /// <param name="rootObject">the object.</param>
        /// <param name="level">Trace Level.</param>
        public static void SetTraceLevel(AFObject rootObject, AFTraceSwitchLevel level)
        {
            if (rootObject != null)
            {
                if (ObjectSpecificLevelsContainsKey(rootObject.ID))
                {
                    // An existing entry is overwritten, so the last level set for an ID wins.
                    ObjectSpecificLevels[rootObject.ID] = level;
                }
                else
                {
                    ObjectSpecificLevels.Add(rootObject.ID, level);
                }
            }
        }

        public static void SetTraceLevel(AFNotification notification, AFTraceSwitchLevel level)
        {
            try
            {
                if (notification != null)
                {
                    if (ObjectSpecificLevelsContainsKey(notification.ID))
                    {
                        ObjectSpecificLevels[notification.ID] = level;
                    }
                    else
                    {
                        ObjectSpecificLevels.Add(notification.ID, level);
                        if (notification.Analysis != null)
                        {
                            // The notification's name is keyed by its analysis ID, so traces of
                            // that analysis are labelled with the notification name. This happens
                            // only the first time a level is set for the notification. A duplicate
                            // analysis ID makes Add throw, and that is reported by the catch
                            // below.
                            _notificationNames.Add(notification.Analysis.ID, notification.Name);
                        }
                    }
                    // The analysis gets the same level on every call, including when the
                    // notification was already registered.
                    SetTraceLevel(notification.Analysis, level);
                }
            }
            catch (Exception error)
            {
                // Errors from setting the level are traced rather than thrown to the caller.
                TraceEvent(error);
            }
        }

        public static void SetTraceLevel(AFAnalysis analysis, AFTraceSwitchLevel level)
        {
            if (analysis != null)
            {
                if (ObjectSpecificLevelsContainsKey(analysis.ID))
                {
                    ObjectSpecificLevels[analysis.ID] = level;
                }
                else
                {
                    ObjectSpecificLevels.Add(analysis.ID, level);
                }
            }
        }

        /// <summary>
        /// Adds the list of method names to the white list of methods whose name we need to log for tracing purposes.
        /// </summary>
        public static void AddTracingMethodNames(IEnumerable<string> methodNames)
        {
            if (methodNames != null)
            {
                // The write lock keeps the list from changing while GetCallingMethodName reads it.
                _traceEventMethodsLock.EnterWriteLock();
                try
                {
                    foreach (string methodName in methodNames)
                    {
                        // Duplicate names are skipped, so the list holds each name only once.
                        if (!_traceEventMethods.Contains(methodName))
                        {
                            _traceEventMethods.Add(methodName);
                        }
                    }
                }
                finally
                {
                    _traceEventMethodsLock.ExitWriteLock();
                }
            }
        }

        private static List<string> _traceEventMethods = InitializeTraceEventMethods();
        private static ReaderWriterLockSlim _traceEventMethodsLock = new ReaderWriterLockSlim();

        /// <summary>
        /// We need to include the exact name of each method (without argument list) that in the stack we should
        /// skip if we are trying to determine the name of the caller of a tracing method.
        /// </summary>
        private static List<string> InitializeTraceEventMethods()
        {
            return new List<string>() { "TraceEvent", "TraceError", "TraceWarning", "TraceInformation", "TraceSummary", "TraceDetail", "TraceData" };
        }

        #endregion

        #region Trace Event

        /// <summary>
        /// Logs the given exception for all TraceError listeners.
        /// </summary>
        public static void TraceEvent(Exception exception)
        {
            if (exception != null)
            {
                // Write to the AF Trace Listener if it exists.
                if (IsAFTraceEnabled(AFTraceSwitchLevel.Error))
                {
                    string msg = exception.Message;
                    StringBuilder exceptionMsgBuilder = new StringBuilder(msg);
                    Exception innerException = exception.InnerException;

                    // we had experienced where inner exception has lower hierarchy have the same exception message.
                    while (innerException != null && !msg.Contains(innerException.Message))
                    {
                        msg = innerException.Message;
                        exceptionMsgBuilder.AppendLine();
                        exceptionMsgBuilder.Append(msg);
                        innerException = innerException.InnerException;
                    }
                    LogTraceEvent(TraceEventType.Error, exceptionMsgBuilder.ToString());
                }

                // Write to the ETW Trace Listener if it exists.
                if (AFETWTrace.IsErrorEnabled)
                {
                    // ETW receives the whole exception object, not the joined message text.
                    AFETWTrace.WriteError(exception);
                }
            }
        }

        /// <summary>
        /// Logs the given trace switch level and message for all TraceInformation listeners.
        /// </summary>
        /// <param name="level">The trace level.</param>
        /// <param name="message">Message to log.</param>
        public static void TraceEvent(AFTraceSwitchLevel level, string message)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(level))
            {
                LogTraceEvent(AFTraceSwitchLevel2TraceEventType(level), message);
            }

            // Write to the ETW Trace Listener if it exists.
            if (IsETWTraceEnabled(level))
            {
                // Only Error and Warning keep their ETW severity. Every other level, including
                // combined flags, is written as a plain ETW trace.
                switch (level)
                {
                    case AFTraceSwitchLevel.Error:
                        AFETWTrace.WriteError(message);
                        break;
                    case AFTraceSwitchLevel.Warning:
                        AFETWTrace.WriteWarning(message);
                        break;
                    default:
                        AFETWTrace.Write(message);
                        break;
                }
            }
        }

        /// <summary>
        /// Logs the given formatted message at the given trace level.
        /// </summary>
        /// <param name="level">The trace level.</param>
        /// <param name="format">A trace message or a composite format string.</param>
        /// <param name="args">An object array that contains zero or more representation to substitute within the composite format string.</param>
        public static void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(level))
            {
                LogTraceEvent(AFTraceSwitchLevel2TraceEventType(level), format, args);
            }

            // Write to the ETW Trace Listener if it exists.
            if (IsETWTraceEnabled(level))
            {
                switch (level)
                {
                    case AFTraceSwitchLevel.Error:
                        AFETWTrace.WriteError(format, args);
                        break;
                    case AFTraceSwitchLevel.Warning:
                        AFETWTrace.WriteWarning(format, args);
                        break;
                    default:
                        AFETWTrace.Write(format, args);
                        break;
                }
            }
        }

        /// <summary>
        /// Logs the given trace switch level, message and duration for all TraceInformation listeners.
        /// </summary>
        /// <param name="level">The trace level.</param>
        /// <param name="message">Message to log.</param>
        /// <param name="durationInMilliseconds">time taken for the operation to be logged.</param>
        public static void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(level))
            {
                LogTraceEvent(AFTraceSwitchLevel2TraceEventType(level),
                              AFSupport.FormatString(Properties.Resources.FMT_TraceWithDuration, message, durationInMilliseconds));
            }

            // Write to the ETW Trace Listener if it exists.
            if (IsETWTraceEnabled(level))
            {
                switch (level)
                {
                    case AFTraceSwitchLevel.Error:
                        AFETWTrace.WriteError(Properties.Resources.FMT_TraceWithDuration, message, durationInMilliseconds);
                        break;
                    case AFTraceSwitchLevel.Warning:
                        AFETWTrace.WriteWarning(Properties.Resources.FMT_TraceWithDuration, message, durationInMilliseconds);
                        break;
                    default:
                        AFETWTrace.Write(Properties.Resources.FMT_TraceWithDuration, message, durationInMilliseconds);
                        break;
                }
            }
        }

        /// <summary>
        /// Logs the given error for all TraceError listeners.
        /// </summary>
        public static void TraceError(string format, params object[] args)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(AFTraceSwitchLevel.Error))
            {
                LogTraceEvent(TraceEventType.Error, format, args);
            }

            // Write to the ETW Trace Listener if it exists.
            if (AFETWTrace.IsErrorEnabled)
            {
                AFETWTrace.WriteError(format, args);
            }
        }

        /// <summary>
        /// Logs the given warning for all TraceWarning listeners.
        /// </summary>
        public static void TraceWarning(string format, params object[] args)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(AFTraceSwitchLevel.Warning))
            {
                LogTraceEvent(TraceEventType.Warning, format, args);
            }

            // Write to the ETW Trace Listener if it exists.
            if (AFETWTrace.IsWarningEnabled)
            {
                AFETWTrace.WriteWarning(format, args);
            }
        }

        /// <summary>
        /// Logs the given trace information for all TraceInformation listeners.
        /// </summary>
        public static void TraceInformation(string format, params object[] args)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(AFTraceSwitchLevel.Information))
            {
                LogTraceEvent(TraceEventType.Information, format, args);
            }

            // Write to the ETW Trace Listener if it exists.
            if (AFETWTrace.IsTraceEnabled)
            {
                // Information goes to ETW whenever general tracing is on. Summary, Detail and Data
                // instead require ETW verbose tracing.
                AFETWTrace.Write(format, args);
            }
        }

        /// <summary>
        /// Logs the given trace information for all TraceSummary listeners.
        /// </summary>
        public static void TraceSummary(string format, params object[] args)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(AFTraceSwitchLevel.Summary))
            {
                // Summary, Detail and Data all map to Verbose, so listeners cannot tell them apart
                // by event type.
                LogTraceEvent(TraceEventType.Verbose, format, args);
            }

            // Write to the ETW Trace Listener if it exists.
            if (AFETWTrace.IsTraceVerboseEnabled)
            {
                AFETWTrace.Write(format, args);
            }
        }

        /// <summary>
        /// Logs the given trace detail for all TraceDetail listeners.
        /// </summary>
        public static void TraceDetail(string format, params object[] args)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(AFTraceSwitchLevel.Detail))
            {
                LogTraceEvent(TraceEventType.Verbose, format, args);
            }

            // Write to the ETW Trace Listener if it exists.
            if (AFETWTrace.IsTraceVerboseEnabled)
            {
                AFETWTrace.Write(format, args);
            }
        }

        /// <summary>
        /// Logs the given trace data for all TraceData listeners.
        /// </summary>
        public static void TraceData(string format, params object[] args)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(AFTraceSwitchLevel.Data))
            {
                LogTraceEvent(TraceEventType.Verbose, format, args);
            }

            // Write to the ETW Trace Listener if it exists.
            if (AFETWTrace.IsTraceVerboseEnabled)
            {
                AFETWTrace.Write(format, args);
            }
        }

        /// <summary>
        /// Flushes the output buffer for the trace listeners.
        /// </summary>
        public static void Flush()
        {
            if ((_overallTraceSource != null) && (_overallTraceSource.Listeners != null))
            {
                // Every listener is flushed, whichever level it was added for.
                foreach (TraceListener listener in _overallTraceSource.Listeners)
                {
                    listener.Flush();
                }
            }
        }
        #endregion

        #region Internal: Trace Check

        internal static bool IsTraced(AFTraceSwitchLevel level, AFObject rootObject)
        {
            if (IsAFTraceEnabled(level, rootObject))
            {
                return true;
            }
            return IsETWTraceEnabled(level);
        }

        private static bool IsAFTraceEnabled(AFTraceSwitchLevel level, AFObject rootObject)
        {
            // For None or All, and for objects without their own level, the overall level decides.
            if ((rootObject != null) && IsValidTraceLevel(level) && ObjectSpecificLevelsContainsKey(rootObject.ID))
            {
                // An object-specific level overrides the overall level. The overall setting is not
                // combined here, unlike in GetTraceLevel. For example, object Error with overall
                // Detail traces Detail only through the ETW path.
                return ((ObjectSpecificLevels[rootObject.ID] & level) == level);
            }
            return IsAFTraceEnabled(level);
        }

        private static bool IsAFTraceEnabled(AFTraceSwitchLevel level)
        {
            // Every bit of a combined level must be set. Overall Error|Warning enables Warning,
            // but not Warning|Detail.
            return (IsValidTraceLevel(level) && ((_overallTraceLevel & level) == level));
        }

        private static bool IsETWTraceEnabled(AFTraceSwitchLevel level)
        {
            switch (level)
            {
                case AFTraceSwitchLevel.Error:
                    return AFETWTrace.IsErrorEnabled;
                case AFTraceSwitchLevel.Warning:
                    return AFETWTrace.IsWarningEnabled;
                default:
                    return AFETWTrace.IsTraceEnabled;
            }
        }

        #endregion

        #region Internal: Trace Event

        internal static void TraceEvent(AFObject rootObject, AFTraceSwitchLevel level, string format, params object[] args)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(level, rootObject))
            {
                LogTraceEvent(rootObject, AFTraceSwitchLevel2TraceEventType(level), format, args);
            }

            // Write to the ETW Trace Listener if it exists.
            if (IsETWTraceEnabled(level))
            {
                switch (level)
                {
                    case AFTraceSwitchLevel.Error:
                        AFETWTrace.WriteError(format, args);
                        break;
                    case AFTraceSwitchLevel.Warning:
                        AFETWTrace.WriteWarning(format, args);
                        break;
                    default:
                        AFETWTrace.Write(format, args);
                        break;
                }
            }
        }

        /// <summary>
        /// Logs the given trace switch level, message and duration for all TraceInformation listeners.
        /// </summary>
        /// <param name="rootObject">The object being traced.</param>
        /// <param name="level">The trace level.</param>
        /// <param name="message">Message to log.</param>
        /// <param name="durationInMilliseconds">time taken for the operation to be logged.</param>
        internal static void TraceEvent(AFObject rootObject, AFTraceSwitchLevel level, string message, int durationInMilliseconds)
        {
            // Write to the AF Trace Listener if it exists.
            if (IsAFTraceEnabled(level, rootObject))
            {
                LogTraceEvent(rootObject, AFTraceSwitchLevel2TraceEventType(level),
                              AFSupport.FormatString(Properties.Resources.FMT_TraceWithDuration, message, durationInMilliseconds), null);
            }

            // Write to the ETW Trace Listener if it exists.
            if (IsETWTraceEnabled(level))
            {
                switch (level)
                {
                    case AFTraceSwitchLevel.Error:
                        AFETWTrace.WriteError(Properties.Resources.FMT_TraceWithDuration, message, durationInMilliseconds);
                        break;
                    case AFTraceSwitchLevel.Warning:
                        AFETWTrace.WriteWarning(Properties.Resources.FMT_TraceWithDuration, message, durationInMilliseconds);
                        break;
                    default:
                        AFETWTrace.Write(Properties.Resources.FMT_TraceWithDuration, message, durationInMilliseconds);
                        break;
                }
            }
        }

        #endregion

        #region Internal Logging

        private static void LogTraceEvent(AFObject rootObject, TraceEventType traceType, string message, params object[] args)
        {
            string name = String.Empty;
            if (rootObject != null)
            {
                IAFNamedObject namedObject = rootObject as IAFNamedObject;
                // The notification name takes precedence over the analysis's own name.
                if ((rootObject is OSIsoft.AF.Analysis.AFAnalysis) && (_notificationNames != null) && _notificationNames.ContainsKey(rootObject.ID))
                {
                    name = _notificationNames[rootObject.ID];
                }
                else if (namedObject != null)
                {
                    name = namedObject.Name;
                }
            }

            // Objects without a name, or not named objects, are traced through the plain overload
            // with a "[]" prefix instead.
            if (string.IsNullOrEmpty(name))
            {
                // Cannot do prefix because we don't have the name. Just write the message without the prefix.
                LogTraceEvent(traceType, message, args);
                return;
            }

            try
            {
                if ((args != null) && (args.Length > 0))
                {
                    // Formatting happens only when arguments are given, so a plain message
                    // containing braces is written unchanged.
                    message = AFSupport.FormatString(message, args);
                }

                // We will look at the first 15 or to get the first method that 
                // is callable externally
                string methodName = GetCallingMethodName(3);
                if (string.IsNullOrEmpty(methodName))
                {
                    message = "[" + name + "]: " + message;
                }
                else
                {
                    message = methodName + "[" + name + "]: " + message;
                }

                if ((_overallTraceSource != null) && (_overallTraceSource.Listeners != null))
                {
                    // Event id is always 0. Only the event type and the text differ between
                    // messages.
                    _overallTraceSource.TraceEvent(traceType, 0, message);
                }
            }
            catch { }
        }

        private static void LogTraceEvent(TraceEventType traceType, string message, params object[] args)
        {
            try
            {
                if ((args != null) && (args.Length > 0))
                {
                    message = AFSupport.FormatString(message, args);
                }

                // We will look at the first 15 or to get the first method that 
                // is callable externally
                string methodName = GetCallingMethodName(3);
                if (!string.IsNullOrEmpty(methodName))
                {
                    message = methodName + "[]: " + message;
                }

                if ((_overallTraceSource != null) && (_overallTraceSource.Listeners != null))
                {
                    _overallTraceSource.TraceEvent(traceType, 0, message);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the name of the method that is calling a tracing method.
        /// </summary>
        /// <param name="stackFramesToSkip">a non-zero stack frame to skip each time a method was considered as 
        /// a tracing method.</param>
        /// <returns>the name of a method that is callable from external code.</returns>
        private static string GetCallingMethodName(int stackFramesToSkip)
        {
            try
            {
                // A zero or negative skip is raised to 1 so that this method's own frame is never
                // reported.
                if (stackFramesToSkip <= 0)
                {
                    stackFramesToSkip = 1;
                }

                // The read lock keeps AddTracingMethodNames from changing the list while frames
                // are compared.
                _traceEventMethodsLock.EnterReadLock();
                try
                {
                    const int MaxStackTraceDepth = 15;
                    // At most 15 frames are examined. If every examined frame is a listed tracing
                    // method, the message gets no method prefix.
                    for (int i = stackFramesToSkip; i < MaxStackTraceDepth; i++)
                    {
                        StackFrame frame = new StackFrame(i);
                        if (frame == null)
                        {
                            break;
                        }

                        MethodBase method = frame.GetMethod();

                        // Only the bare method name is compared, so a method with a listed name in
                        // any class is treated as a tracing method and skipped.
                        if (!_traceEventMethods.Contains(method.Name))
                        {
                            // Any exception here, including a frame with no reflected type, is
                            // caught below and yields no prefix.
                            return method.ReflectedType.Name + "." + method.Name;
                        }
                    }

                    return string.Empty;
                }
                finally
                {
                    _traceEventMethodsLock.ExitReadLock();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        #endregion

        #region Internal operations


        private static bool AreObjectSpecificLevelsDefined
        {
            get
            {
                return ((_objectSpecificLevels != null) && (_objectSpecificLevels.Count > 0));
            }
        }

        private static Dictionary<Guid, AFTraceSwitchLevel> ObjectSpecificLevels
        {
            get
            {
                // Both dictionaries are created together here on first access. _notificationNames
                // stays null until then, which is why it is null-checked where names are looked
                // up.
                if (_objectSpecificLevels == null)
                {
                    _objectSpecificLevels = new Dictionary<Guid, AFTraceSwitchLevel>();
                    _notificationNames = new Dictionary<Guid, string>();
                }
                return _objectSpecificLevels;
            }
        }

        private static bool ObjectSpecificLevelsContainsKey(Guid id)
        {
            // This checks for definitions first so that a plain lookup does not create the
            // dictionaries.
            return (AreObjectSpecificLevelsDefined && ObjectSpecificLevels.ContainsKey(id));
        }

        private static TraceEventType AFTraceSwitchLevel2TraceEventType(AFTraceSwitchLevel level)
        {
            TraceEventType result;
            // For a combined level the most severe flag wins. Error|Detail maps to Error and
            // Warning|Information maps to Warning.
            if ((level & AFTraceSwitchLevel.Error) != 0)
            {
                result = TraceEventType.Error;
            }
            else if ((level & AFTraceSwitchLevel.Warning) != 0)
            {
                result = TraceEventType.Warning;
            }
            else if ((level & AFTraceSwitchLevel.Information) != 0)
            {
                result = TraceEventType.Information;
            }
            else
            {
                result = TraceEventType.Verbose;
            }
            return result;
        }

        private static bool IsValidTraceLevel(AFTraceSwitchLevel level)
        {
            // None and All are never traceable through the AF listeners. Only single levels or
            // partial combinations pass.
            if ((level == AFTraceSwitchLevel.None) || (level == AFTraceSwitchLevel.All))
            {
                return false;
            }
            return true;
        }

        /// Initializes the overall trace source and the overall trace level.
        private static TraceSource InitializeOverallTraceSource()
        {
            // Initialize with NO listeners!
            TraceSource overallTraceSource = new TraceSource("AFSDK");
            // The source lets every event through. Filtering is done only by the AF levels checked
            // before LogTraceEvent is called.
            overallTraceSource.Switch.Level = SourceLevels.All;
            // The field is assigned before the configuration loads so that any AddListener or
            // Flush call made during loading finds the source instead of a null field.
            _overallTraceSource = overallTraceSource;

            // Configuration file may set the initial trace level.
            AFTraceConfigSettings.Load();

            return overallTraceSource;
        }

        private static AFTraceSwitchLevel _overallTraceLevel;  // Defaults to none!
        private static Dictionary<Guid, AFTraceSwitchLevel> _objectSpecificLevels;
        private static Dictionary<Guid, string> _notificationNames;
        /// <summary>
        /// Field initializers run in textual order, so this source is built after the method-name
        /// list and its lock. _overallTraceLevel has no initializer, so a level set while the
        /// configuration loads is not reset afterwards.
        /// </summary>
        private static TraceSource _overallTraceSource = InitializeOverallTraceSource();

        #endregion
    }
}
