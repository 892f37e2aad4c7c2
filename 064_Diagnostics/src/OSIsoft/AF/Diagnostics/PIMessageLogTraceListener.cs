using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using PISDK;
using PISDKCommon;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Implementation of .NET TraceListener that reports to a PI Message Log.
    /// </summary>
    public class PIMessageLogTraceListener : TraceListener
    {
        private const string AFClientIdentifier = "864274AA-54F8-4241-87B1-488C49117C84";
        private const string AFServerIdentifier = "864274AA-54F8-4241-87B1-488C49117C83";
        private Queue<MessageInfo> queue = new Queue<MessageInfo>();
        private StringBuilder msgLine = new StringBuilder();
        private AutoResetEvent staThreadStartEvent;
        private ManualResetEvent staThreadQueueFlushedEvent;
        private string identifier;
        private bool flush;
        private bool terminate;
        private bool terminating;
        private static MessageInfo EmptyMessageInfo;

        /// <summary>
        /// Initializes a new instance of the PIMessageLogTraceListener class.
        /// </summary>
        public PIMessageLogTraceListener()
            : this("AFClient")
        { }

        /// <summary>
        /// Initializes a new instance of the PIMessageLogTraceListener class
        /// using the specified identifier of the application logging to a PI
        /// Message Log.
        /// </summary>
        /// <param name="identifier">
        /// Identifier of the application logging to a PI Message Log.
        /// </param>
        public PIMessageLogTraceListener(string identifier)
        {
            if (!string.IsNullOrEmpty(identifier))
            {
                switch (identifier.ToUpperInvariant())
                {
                    case "AFCLIENT":
                        this.identifier = AFClientIdentifier;
                        break;
                    case "AFSERVER":
                        this.identifier = AFServerIdentifier;
                        break;
                    default:
                        this.identifier = identifier;
                        break;
                }
            }

            base.Name = "PIMessageLog";

            Thread staThread = new Thread(this.STAThreadMain);
            staThread.SetApartmentState(ApartmentState.STA);
            staThread.IsBackground = true;
            staThread.Name = base.Name;
            this.staThreadStartEvent = new AutoResetEvent(false);
            this.staThreadQueueFlushedEvent = new ManualResetEvent(false);
            staThread.Start();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the PIMessageLogTraceListener.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to
        /// release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Set first so that writes racing with disposal are dropped rather than queued behind
            // the flush.
            this.terminating = true;
            this.DisposeFlush();
            AutoResetEvent staThreadStartEvent = this.staThreadStartEvent;
            if (staThreadStartEvent != null)
            {
                // The terminate flag is raised before Set, so the worker sees it on waking and
                // exits.
                this.terminate = true;
                staThreadStartEvent.Set();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Writes trace information, a formatted array of objects and event
        /// information to the PI Message Log.
        /// </summary>
        /// <param name="eventCache">
        /// A System.Diagnostics.TraceEventCache object that contains the
        /// current process ID, thread ID, and stack trace information.
        /// </param>
        /// <param name="source">
        /// A name used to identify the output, typically the name of the
        /// application that generated the trace event.
        /// </param>
        /// <param name="eventType">
        /// One of the System.Diagnostics.TraceEventType values specifying the
        /// type of event that has caused the trace.
        /// </param>
        /// <param name="id">
        /// A numeric identifier for the event
        /// </param>
        /// <param name="format">
        /// A format string that contains zero or more format items, which
        /// correspond to objects in the args array.
        /// </param>
        /// <param name="args">
        /// An object array containing zero or more objects to format.
        /// </param>
        public override void TraceEvent(
            TraceEventCache eventCache,
            string source,
            TraceEventType eventType,
            int id,
            string format,
            params object[] args)
        {
            this.TraceEvent(
                eventCache,
                source,
                eventType,
                id,
                string.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>
        /// Writes trace information, a message and event information to the PI
        /// Message Log.
        /// </summary>
        /// <param name="eventCache">
        /// A System.Diagnostics.TraceEventCache object that contains the
        /// current process ID, thread ID, and stack trace information.
        /// </param>
        /// <param name="source">
        /// A name used to identify the output, typically the name of the
        /// application that generated the trace event.
        /// </param>
        /// <param name="eventType">
        /// One of the System.Diagnostics.TraceEventType values specifying the
        /// type of event that has caused the trace.
        /// </param>
        /// <param name="id">
        /// A numeric identifier for the event
        /// </param>
        /// <param name="message">
        /// The trace message to write.
        /// </param>
        public override void TraceEvent(
            TraceEventCache eventCache,
            string source,
            TraceEventType eventType,
            int id,
            string message)
        {
            if (this.terminating)
                return;
            // Filter is checked with only the message, so filters that inspect data objects or
            // args see nulls.
            if (null == this.Filter || this.Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null))
            {
                MessageInfo msgInfo = new MessageInfo(
                    eventType,
                    string.Format(CultureInfo.InvariantCulture, "{0} {1}: {2}", source, eventType, message),
                    source);
                Queue<MessageInfo> queue = this.queue;
                // All state shared with the worker, including msgLine and the flush flag, is
                // guarded by locking the queue.
                lock (queue)
                {
                    // A null start event means the worker has stopped, so messages are dropped
                    // instead of piling up.
                    if (this.staThreadStartEvent != null)
                    {
                        this.queue.Enqueue(msgInfo);
                        this.staThreadStartEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Writes a message to the PI Message Log
        /// </summary>
        /// <param name="message">
        /// The message to write to the PI Message Log.
        /// </param>
        public override void WriteLine(string message)
        {
            if (this.terminating)
                return;
            Queue<MessageInfo> queue = this.queue;
            lock (queue)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    this.msgLine.Append(message);
                }
                // An empty or null message still completes any text buffered by Write.
                if (this.msgLine.Length > 0 && this.staThreadStartEvent != null)
                {
                    MessageInfo msgInfo = new MessageInfo(this.msgLine.ToString());
                    this.msgLine.Length = 0;
                    this.queue.Enqueue(msgInfo);
                    this.staThreadStartEvent.Set();
                }
            }
        }

        /// <summary>
        /// Writes a message to the PI Message Log.
        /// </summary>
        /// <param name="message">
        /// The message to write to the PI Message Log.
        /// </param>
        public override void Write(string message)
        {
            if (this.terminating)
                return;
            Queue<MessageInfo> queue = this.queue;
            lock (queue)
            {
                this.msgLine.Append(message);
            }
        }

        /// <summary>
        /// Flushes the output buffer, and causes buffered data to be written to
        /// the PI Message Log.
        /// </summary>
        public override void Flush()
        {
            Queue<MessageInfo> queue = this.queue;
            lock (queue)
            {
                // When the worker has stopped, Flush returns immediately instead of waiting a
                // minute.
                if (this.staThreadStartEvent == null)
                    return;
                if (this.msgLine.Length > 0)
                {
                    MessageInfo msgInfo = new MessageInfo(this.msgLine.ToString());
                    this.msgLine.Length = 0;
                    this.queue.Enqueue(msgInfo);
                }

                // Request a flush even if one is already pending, since the worker sets the flag
                // without resetting the event, then wait for a bit for it to complete.
                this.flush = true;
                this.staThreadQueueFlushedEvent.Reset();
                this.staThreadStartEvent.Set();
            }
            // The wait is outside the lock so the worker can take it to drain; after one minute
            // Flush returns even if sending is unfinished.
            this.staThreadQueueFlushedEvent.WaitOne(TimeSpan.FromMinutes(1.0));
        }

        /// <summary>
        /// Flush the contents queued up on the non-UI STA thread.
        /// </summary>
        private void DisposeFlush()
        {
            try
            {
                this.Flush();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Start an STA thread to log messages to a PI Message Log.  The
        /// PISDK.MessageLog interface is not recommended to be accessed from a
        /// free threaded client (see the PI Message Log topic in the PI SDK
        /// documentation).
        /// </summary>
        private void STAThreadMain()
        {
            try
            {
                PISDK.PISDK pisdk = null;
                PISDK.MessageLog2 messageLog = null;
                PISDK.IMessageSendNames sendNames = null;
                PISDKCommon.NamedValues options = null;
                PISDKCommon.NamedValues sendOptions = null;
                PISDKCommon.NamedValues sendOptionsWithCategory = null;
                PISDKCommon.NamedValue message = null;
                PISDKCommon.NamedValue severityOverride = null;
                PISDKCommon.NamedValue severityOverrideWithCategory = null;
                PISDKCommon.NamedValue eventCategory = null;
                object value;

                bool staThreadDoWhile = false;
                // The loop runs again without waiting while messages remain, and otherwise blocks
                // on the start event; it ends once that event is set to null.
                while (staThreadDoWhile || (this.staThreadStartEvent != null && this.staThreadStartEvent.WaitOne()))
                {
                    if (null == pisdk)
                    {
                        // The SDK objects are created on this STA thread and only used here; they
                        // are rebuilt after any send failure, since the catch below clears pisdk.
                        pisdk = new PISDK.PISDKClass();
                        PISDK.IPIAppIdentity idpiSdk = pisdk as PISDK.IPIAppIdentity;
                        if (null != idpiSdk)
                        {
                            idpiSdk.Identifier = this.identifier;
                        }
                        messageLog = pisdk.MessageLog as PISDK.MessageLog2;
                        sendNames = messageLog.MessageSendNames;
                        options = new PISDKCommon.NamedValuesClass();
                        value = string.Empty;
                        // One named value is reused for every message; only its Value changes per
                        // send, so the sends must stay on this single thread.
                        message = options.Add("1", ref value);
                        sendOptions = new PISDKCommon.NamedValuesClass();
                        sendOptionsWithCategory = new PISDKCommon.NamedValuesClass();
                        value = TraceEventType2PIMessageSeverity(TraceEventType.Information);
                        severityOverride = sendOptions.Add(sendNames.SeverityOverride, ref value);
                        // Two option sets are kept so that a message without a category is sent
                        // with no Category entry at all, rather than an empty one.
                        severityOverrideWithCategory = sendOptionsWithCategory.Add(sendNames.SeverityOverride, ref value);
                        value = string.Empty;
                        eventCategory = sendOptionsWithCategory.Add(sendNames.Category, ref value);
                    }

                    try
                    {
                        // Termination is checked before any queued messages are sent, so Dispose
                        // depends on DisposeFlush having drained the queue first.
                        if (this.terminate)
                        {
                            this.staThreadStartEvent = null;
                            break;
                        }

                        // A flush drains the whole queue under the lock, so writers block until
                        // every queued message has been sent.
                        if (flush)
                        {
                            // Another thread has requested that this work item's log messages be flushed to their destinations.
                            // Process all of the messages on this work item's queue.
                            lock (this.queue)
                            {
                                try
                                {
                                    MessageInfo msgInfo;
                                    while (this.queue.Count > 0)
                                    {
                                        msgInfo = this.queue.Dequeue();
                                        // A default-valued MessageInfo acts as a stop marker: it
                                        // ends the thread and leaves later messages unsent.
                                        if (!msgInfo.Equals(EmptyMessageInfo))
                                        {
                                            value = msgInfo.Message;
                                            message.Value = value;
                                            // Output category only if specified.
                                            if (!string.IsNullOrEmpty(msgInfo.Category))
                                            {
                                                severityOverrideWithCategory.Value = TraceEventType2PIMessageSeverity(msgInfo.EventType);
                                                eventCategory.Value = msgInfo.Category;
                                                messageLog.SendLogMessage(0, options, sendOptionsWithCategory);
                                            }
                                            else
                                            {
                                                severityOverride.Value = TraceEventType2PIMessageSeverity(msgInfo.EventType);
                                                messageLog.SendLogMessage(0, options, sendOptions);
                                            }
                                        }
                                        else
                                        {
                                            this.staThreadStartEvent = null;
                                            return;
                                        }
                                    }
                                }
                                finally
                                {
                                    // Clearing the flag and setting the event in finally releases
                                    // waiters in Flush even when a send throws partway through.
                                    if (this.flush)
                                    {
                                        // We have flushed the queue for this destination work item and can signal any
                                        // thread that may be waiting.
                                        this.flush = false;
                                        this.staThreadQueueFlushedEvent.Set();
                                    }
                                }

                            }
                        }
                        else
                        {
                            MessageInfo msgInfo;

                            lock (this.queue)
                            {
                                // continue goes back to the loop condition, which waits again
                                // because the queue is empty.
                                if (this.queue.Count == 0)
                                    continue;
                                msgInfo = this.queue.Dequeue();
                                // Without AutoFlush, a backlog turns the next pass into a full
                                // drain. For example 30 queued messages, or 5 where the oldest
                                // dequeued is more than 2 seconds old, set flush.
                                if (!Trace.AutoFlush && queue.Count >= 5)
                                {
                                    // If there is a large amount of things to write out, essentially each
                                    // iteration of this loop will write messages 25 messages or every two
                                    // seconds whichever is last. The heuristics below are pulled out of thin
                                    // air and depend a bit on the speed of connection, etc.
                                    if (queue.Count >= 25 || msgInfo.Timestamp.AddSeconds(2) < DateTime.UtcNow)
                                    {
                                        this.flush = true;
                                    }
                                }
                            }

                            if (!msgInfo.Equals(EmptyMessageInfo))
                            {
                                value = msgInfo.Message;
                                message.Value = value;
                                // Output category only if specified.
                                if (!string.IsNullOrEmpty(msgInfo.Category))
                                {
                                    severityOverrideWithCategory.Value = TraceEventType2PIMessageSeverity(msgInfo.EventType);
                                    eventCategory.Value = msgInfo.Category;
                                    messageLog.SendLogMessage(0, options, sendOptionsWithCategory);
                                }
                                else
                                {
                                    severityOverride.Value = TraceEventType2PIMessageSeverity(msgInfo.EventType);
                                    messageLog.SendLogMessage(0, options, sendOptions);
                                }
                            }
                            else
                            {
                                // Setting the start event to null also makes writers stop
                                // enqueueing, since they check it under the same lock.
                                this.staThreadStartEvent = null;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Recreate the PI message log in case something terrible happened,
                        // e.g. a stale remoting reference etc.
                        pisdk = null;
                    }

                    // Immediately try to send the next message if we have anything queued up.
                    lock (this.queue)
                    {
                        // Checked under the lock so a message enqueued after the send is not
                        // missed while its Set was already consumed.
                        staThreadDoWhile = this.queue.Count > 0;
                    }
                }
                // Keep the PI SDK object alive through the wait loop, since it holds
                // remoting proxy objects, e.g. PISDK.MessageLog.
                GC.KeepAlive(pisdk);
            }
            catch (Exception)
            {
                // Any failure outside the per-message catch ends the thread; nulling the event
                // makes later writes and Flush calls return without queueing or waiting.
                this.staThreadStartEvent = null;
            }
        }

        /// <summary>
        /// Translates between the .NET TraceEventType values and the
        /// PISDKCommon.MessageSeverityConstants values.
        /// </summary>
        /// <param name="eventType">
        /// .NET TraceEventType values to map to a
        /// PISDKCommon.MessageSeverityConstants value.
        /// </param>
        /// <returns>
        /// Corresponding PISDKCommon.MessageSeverityConstants value for the
        /// associated .NET TraceEventType value.
        /// </returns>
        private static object TraceEventType2PIMessageSeverity(TraceEventType eventType)
        {
            switch (eventType)
            {
                case TraceEventType.Critical:
                    // Severities run from 1 for Critical to 5; Verbose and every activity type
                    // (Start, Stop and the rest) fall into 5.
                    return 1;
                case TraceEventType.Error:
                    return 2;
                case TraceEventType.Warning:
                    return 3;
                case TraceEventType.Information:
                    return 4;
                default:
                    return 5;
            }
        }

        private struct MessageInfo
        {
            public TraceEventType EventType;
            public string Message;
            public string Category;
            public DateTime Timestamp;

            /// <summary>
            /// Plain Write/WriteLine text has no source, so it carries Information severity and no
            /// category.
            /// </summary>
            public MessageInfo(string message)
                : this(TraceEventType.Information, message, null)
            { }

            public MessageInfo(TraceEventType eventType, string message, string category)
            {
                this.EventType = eventType;
                this.Message = message;
                this.Category = category;
                // The UTC enqueue time drives the two-second backlog check in the worker.
                this.Timestamp = DateTime.UtcNow;
            }
        }
    }
}
