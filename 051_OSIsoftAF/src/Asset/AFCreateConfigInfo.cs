/*
 * Carries the shared state of a recursive pass that creates attribute configurations: the
 * operation, error, update and skip counters, a cancel flag, the set of IDs already visited, and
 * an optional progress handler and import context. Callers check AlreadySeen before recursing, and
 * the Display methods turn successes, element status and errors into AFProgressEventArgs. Without
 * import info, events go to the handler and most reports advance OperationsCount. With import
 * info, status and success reports are suppressed and errors are sent to the import object
 * instead. Any event whose Cancel flag ends up set latches Canceled to true.
 */
using System;
using System.Collections.Generic;

using OSIsoft.AF.Support;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// This class is used to store information about Recursive Creation of Attribute 
    /// Configurations and is passed down the stack
    /// </summary>
    internal class AFCreateConfigInfo
    {
        /// <summary>
        /// A null importInfo selects normal reporting. A null eventHandler makes HasEventHandler
        /// false, which silences every report except errors sent through importInfo.
        /// </summary>
        public AFCreateConfigInfo(EventHandler<AFProgressEventArgs> eventHandler, AFImportInfo importInfo = null)
        {
            _eventHandler = eventHandler;
            _importInfo = importInfo;
        }

        public bool Canceled { get; set; }
        public int OperationsCount { get; set; }
        public int ErrorCount { get; set; }
        public int UpdatedCount { get; set; }
        public int SkippedCount { get; set; }

        public bool HasEventHandler { get { return _eventHandler != null; } }

        /// <summary>
        /// The map is created on the first call. The first call with an ID records it and returns
        /// false, and every later call with that ID returns true. For example, checking A and then
        /// A again gives false, then true, so a caller that skips on true visits each ID once.
        /// </summary>
        public bool AlreadySeen(Guid id)
        {
            if (_alreadySeen == null)
                _alreadySeen = new Dictionary<Guid, Guid>();

            if (_alreadySeen.ContainsKey(id))
                return true;
            else
            {
                _alreadySeen.Add(id, id);
                return false;
            }
        }

        public void DisplayStatusSucceededMessage(AFAttribute attribute)
        {
            if (HasEventHandler && attribute != null)
            {
                // The attribute path is built relative to the attribute's own Element, using
                // friendly-name encoding.
                string attrName = attribute.FullPathName(AFEncodeType.FriendlyName, (AFObject)attribute.Element, false, false);
                string message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_CREATE_CONFIG_SUCCEEDED, attrName);
                RaiseProgressEvent(attribute, message);
            }
        }

        public void DisplayStatusElement(AFBaseElement element, string basePath)
        {
            // Element status is reported only outside import mode, even when a handler exists.
            if (HasEventHandler && element != null && _importInfo == null)
            {
                string elementFriendlyPath;
                // A null or empty basePath yields just the element name. Otherwise the pieces are
                // joined with a backslash, so "Plant" and "Pump1" give "Plant\Pump1".
                if (string.IsNullOrEmpty(basePath))
                    elementFriendlyPath = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.FMT_FRIENDLY_NAME, element.IdentityString, element.Name);
                else
                    elementFriendlyPath = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.FMT_FRIENDLY_NAME, element.IdentityString, basePath + @"\" + element.Name);

                string message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_CREATE_CONFIG_STATUS, elementFriendlyPath);
                var eventArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.Attribute, element.ID, message);
                // OperationsCount is reported without being incremented, so an element status
                // report does not count as an operation.
                eventArgs.OperationsCompleted = OperationsCount;
                RaiseProgressEvent(element, eventArgs);
            }
        }

        public void DisplayErrorMessage(AFAttribute attribute, Exception ex)
        {
            // Errors are reported when either a handler or import info is present, unlike the
            // other Display methods.
            if (HasEventHandler || _importInfo != null)
            {
                string friendlyName = (attribute != null) ? attribute.FriendlyName(true, false) : string.Empty;

                string errorMessage = string.Empty;

                if (ex != null)
                {
                    var aggregateEx = ex as AggregateException;
                    if (aggregateEx != null)
                    {
                        //The way the .NET framework seems to generate aggregate exceptions, the top-level exception message is
                        //generally useless and the true exception message(s) generally are in InnerExceptions
                        errorMessage = aggregateEx.Message;
                        // Flatten unwraps nested aggregate exceptions, so each leaf message is
                        // appended on its own line after the top-level message.
                        foreach (Exception e in aggregateEx.Flatten().InnerExceptions)
                        {
                            errorMessage += "\r\n" + e.Message;
                        }
                    }
                    else
                    {
                        errorMessage = ex.Message;
                    }
                }
                else
                {
                    errorMessage = string.Empty;
                }

                string message = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_CREATE_CONFIG_FAILED, friendlyName, errorMessage);

                // In import mode the error goes to the import object together with its reader
                // position and with cancel set to true. ErrorCount is not incremented on this
                // path.
                if (_importInfo != null)
                {
                    Exception importException = new Exception(message, ex);
                    _importInfo.RaiseProgressEvent(attribute, importException, _importInfo.ReaderAlternateLineNumber, _importInfo.ReaderAlternatePosition, true);
                }
                else
                {
                    // In normal mode the error is counted and raised with cancel false so the pass
                    // can continue. That call also increments OperationsCount.
                    ErrorCount++;
                    RaiseProgressEvent(attribute, new Exception(message, ex), false);
                }
            }
        }

        internal void RaiseProgressEvent(object sender, Exception ex, bool cancel = true)
        {
            // Cancellation exceptions are rethrown instead of being turned into progress events.
            if (ex is OperationCanceledException)
                throw ex;

            AFProgressEventArgs eventArgs = null;
            AFAttribute attribute = sender as AFAttribute;
            if (attribute != null)
            {
                eventArgs = new AFProgressEventArgs(AFProgressStatus.HasError, AFIdentity.Attribute, attribute.ID, ex.Message);
            }
            else
            {
                eventArgs = new AFProgressEventArgs(AFProgressStatus.HasError, AFIdentity.Unknown, Guid.Empty, ex.Message);
            }

            eventArgs.Cancel = cancel;
            // A cancelling error reports the count unchanged. A non-cancelling error counts as a
            // completed operation, so the count is pre-incremented.
            if (cancel)
                eventArgs.OperationsCompleted = this.OperationsCount;
            else
                eventArgs.OperationsCompleted = ++OperationsCount;

            RaiseProgressEvent(sender, eventArgs);
        }

        private void RaiseProgressEvent(AFAttribute attribute, string message)
        {
            var id = (attribute != null) ? attribute.ID : Guid.Empty;

            //Only report updates if we are not in import mode
            if (_importInfo == null)
            {
                // Each success report counts as one operation. Note that the sender passed on is
                // this object, not the attribute.
                var eventArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.Attribute, id, message);
                eventArgs.OperationsCompleted = ++OperationsCount;

                RaiseProgressEvent(this, eventArgs);
            }
        }

        public void RaiseProgressEvent(object sender, AFProgressEventArgs args)
        {
            // Only report updates if we are not in import mode.  
            // Let top level catch exceptions and report them into import stream.
            if (HasEventHandler && _importInfo == null)
                _eventHandler(sender, args);

            // Canceled is set from args.Cancel even when no handler was invoked, so a handler that
            // sets Cancel stops the pass. Nothing here resets Canceled to false.
            if (args.Cancel)
                Canceled = true;
        }

        private EventHandler<AFProgressEventArgs> _eventHandler;
        private Dictionary<Guid, Guid> _alreadySeen;
        AFImportInfo _importInfo;
    }
}
