/*
 * Holds one logged message: its origin, id, text, severity, clear-state flags, optional details,
 * creation time and history state. The constructors fill the fields through one of two Initialize
 * helpers, which stamp the current time and mark the entry Added. The copy constructor instead
 * keeps the source's time and history state. ContentMatch compares everything except the time,
 * while == and Equals also require equal timestamps. The Log class uses ContentMatch to detect
 * repeated errors and the copy constructor to build its history entries.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace OSIsoft.PISymbols.LogManager
{
    public class LogEntry
    {
        private string assemblyName="";
        private string errorSourceName = "";
        private string errorId = "";
        private string description="";
        private Dictionary<string, object> detailsInfo;
        private ErrorSeverity severity;
        /// <summary>
        /// Bit flags from ClearEntryStates, combined with |. Log selects entries by testing this
        /// value with &amp; against a clear state.
        /// </summary>
        private int entryState;
        /// <summary>
        /// Set to DateTime.Now by Initialize, and otherwise only by copying, since the property has
        /// no setter. Log's retention checks measure an entry's age from this value.
        /// </summary>
        private DateTime timestamp;
        private LogHistoryState logHistoryState;

        public LogEntry(string assemblyName, string source, string description, 
            ErrorSeverity severity, string errorId, Dictionary<string, object> detailsInfo, int errorState)
        {
            Initialize(assemblyName, source, description, severity, errorId, detailsInfo, errorState);
        }

        /// <summary>
        /// Takes no assembly name from the caller; the second Initialize finds one from the call
        /// stack.
        /// </summary>
        public LogEntry(string source, string description, ErrorSeverity severity, 
            string errorId, Dictionary<string, object> detailsInfo, int errorState)
        {
            Initialize(source, description, severity, errorId, detailsInfo, errorState);
        }

        /// <summary>
        /// Copies every field of the source, then restores its timestamp and history state, which
        /// Initialize had reset. A null source leaves the field initializers in place. The details
        /// dictionary is shared with the source, not copied.
        /// </summary>
        public LogEntry(LogEntry logEntrySource)
        {
            if (logEntrySource != null)
            {
                Initialize(logEntrySource.AssemblyName, logEntrySource.EntrySourceName, logEntrySource.description,
                    logEntrySource.severity, logEntrySource.errorId, logEntrySource.detailsInfo, logEntrySource.entryState);
                logHistoryState = logEntrySource.logHistoryState;
                timestamp = logEntrySource.timestamp;
            }
        }

        private void Initialize(string assemblyname, string source, string Descr,
            ErrorSeverity Severity, string ErrorId, Dictionary<string, object> DetailsInfo, int ErrorState)
        {
            EntrySourceName = source;
            assemblyName = assemblyname;
            description = Descr;
            severity = Severity;
            // Stores the caller's dictionary by reference, so later changes to it also change this
            // entry and its ContentMatch results.
            detailsInfo = DetailsInfo;
            entryState = ErrorState;
            errorId = ErrorId;
            timestamp = DateTime.Now;
            logHistoryState = LogHistoryState.Added;
        }

        /// <summary>
        /// Uses the assembly that Log.GetResourceAssembly finds on the call stack, which looks for
        /// the first frame outside this library. Writes Unknown: if no assembly comes back.
        /// </summary>
        private void Initialize(string source, string Descr, ErrorSeverity Severity, 
            string ErrorId, Dictionary<string, object> DetailsInfo, int ErrorState)
        {
            EntrySourceName = source;
            Assembly assembly = Log.GetResourceAssembly();
            assemblyName = ((assembly == null) ? ("Unknown:") : (assembly.ToString()));
            description = Descr;
            severity = Severity;
            detailsInfo = DetailsInfo;
            entryState = ErrorState;
            errorId = ErrorId;
            timestamp = DateTime.Now;
            logHistoryState = LogHistoryState.Added;
        }

        #region Public Properties

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public ErrorSeverity Severity
        {
            get { return severity; }
            set { severity = value; }
        }

        public int EntryState 
        {
            get { return entryState; }
            set { entryState = value; }
        }

        public Dictionary<string, object> DetailsInfo
        {
            get { return detailsInfo; }
        }

        public DateTime Timestamp
        {
            get { return timestamp; }
        }

        public string AssemblyName
        {
            get { return assemblyName; }
        }

        public string EntrySourceName
        {
            get { return errorSourceName; }
            set { errorSourceName = value; }
        }

        public string ErrorId
        {
            get { return errorId; }
            set { errorId = value; }
        }

        public LogHistoryState LogHistoryState
        {
            get { return logHistoryState; }
            set { logHistoryState = value; }
        }

        #endregion

        #region Object Overriding

        /// <summary>
        /// Equal Operator of two objects
        /// </summary>
        /// <param name="first">First instance</param>
        /// <param name="second">Second instance</param>
        /// <returns>True if the passed in objects are equals, otherwise false</returns>
        public static bool operator ==(LogEntry first, LogEntry second)
        {
            // Two nulls are equal, and null never equals an entry. Otherwise the content must
            // match and the timestamps must be identical. So entries logged separately with the
            // same content differ whenever their creation times differ, while a copy made by the
            // copy constructor equals its source.
            if (object.ReferenceEquals(first, null))
            {
                return object.ReferenceEquals(second, null);
            }

            if (LogEntry.ContentMatch(first, second))
            {
                if (first.Timestamp.Equals(second.Timestamp))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool ContentMatch(LogEntry first, LogEntry second)
        {
            if (object.ReferenceEquals(first, null))
            {
                return object.ReferenceEquals(second, null);
            }

            // Entries of different runtime types, such as a subclass and a plain LogEntry, never
            // match.
            if (object.ReferenceEquals(second, null) || first.GetType() != second.GetType())
            {
                return false;
            }

            // Assembly, description and source compare ordinally ignoring case, so "Src" matches
            // "SRC". ErrorId uses string == and is case-sensitive, and the timestamp is not
            // compared. A history copy marked Cleared never matches its Added original.
            if (String.Compare(first.AssemblyName, second.AssemblyName, StringComparison.OrdinalIgnoreCase)==0 &&
                String.Compare(first.Description, second.Description, StringComparison.OrdinalIgnoreCase)==0 &&
                String.Compare(first.EntrySourceName, second.EntrySourceName, StringComparison.OrdinalIgnoreCase)==0 &&
                first.EntryState == second.EntryState &&
                first.ErrorId == second.ErrorId &&
                first.Severity == second.Severity &&
                first.LogHistoryState == second.LogHistoryState)
            {
                // A null details dictionary matches only another null; an empty dictionary does
                // not match null.
                if (object.ReferenceEquals(first.DetailsInfo, null))
                {
                    return object.ReferenceEquals(second.DetailsInfo, null);
                }
                else if (object.ReferenceEquals(second.DetailsInfo, null))
                {
                    return false;
                }

                // Equal counts, plus every key of the first being found in the second, mean the
                // key sets are the same. Values then compare with Equals, and a null matches only
                // a null. For example, {a:1} matches {a:1} but not {b:1} or {a:null}.
                if (first.DetailsInfo.Count == second.DetailsInfo.Count)
                {
                    foreach (KeyValuePair<string, object> item in first.DetailsInfo)
                    {
                        object value;
                        if (second.DetailsInfo.TryGetValue(item.Key, out value))
                        {
                            if (object.ReferenceEquals(value, null))
                            {
                                if (object.ReferenceEquals(item.Value, null))
                                {
                                    continue;
                                }
                                return false;
                            }
                            else if (value.Equals(item.Value))
                            {
                                continue;
                            }
                            return false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// unequal operator of two objects
        /// </summary>
        /// <param name="first">First instance</param>
        /// <param name="second">Second instance</param>
        /// <returns>True if the passed in objects are not equal otherwise false</returns>
        public static bool operator !=(LogEntry first, LogEntry second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Determines if the passed in object is equal to this
        /// </summary>
        /// <param name="obj">Second instance</param>
        /// <returns>True if the passed in objects are equal</returns>
        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type before deferring to ==, so timestamps matter
            // here as well.
            if (object.ReferenceEquals(obj, null) || GetType() != obj.GetType())
            {
                return false;
            }

            return this == (LogEntry)obj;
        }

        /// <summary>
        /// To be overriden when ever the operator == is implemented.
        /// </summary>
        /// <returns>Hash code of object instance</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the full name of the assembly that defines the value's runtime type, and throws
        /// ArgumentNullException on null.
        /// </summary>
        public static string GetAssemblyName(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            Assembly asm = value.GetType().Assembly;

            return asm.FullName;
        }

        /// <summary>
        /// Same as above, but for a Type that is already known.
        /// </summary>
        public static string GetAssemblyName(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            Assembly asm = type.Assembly;

            return asm.FullName;
        }
        #endregion
    }
}
