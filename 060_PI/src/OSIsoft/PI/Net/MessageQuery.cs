using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Specifies what message are to be queried by the Message Subsystem.
    /// </summary>
    /// <remarks>
    /// <b> System Requirements:</b><br />
    ///    Pre PI Message Subsystem 3.3.0.50 does not support all the properties here, exception PIVersionNotSupportedException is raised. <br />
    ///    PI Message Subsystem 3.3.0.50 and post support all but MessageMode.Event <br />
    ///    PI Message Subsystem 3.4.430.9 and post support all properties here. <br />
    /// </remarks>
    public class MessageQuery
    {
        #region . Ctor .

        /// <summary>
        /// Private so that callers must use a constructor that sets StartTime and also either
        /// EndTime or Count. Every query therefore starts with a bounded range or a bounded count.
        /// </summary>
        private MessageQuery()
        {
        }

        /// <summary>
        /// Builds a message query with start time and end time.
        /// </summary>
        /// <param name="startTime">Start of desired time range</param>
        /// <param name="endTime">End of desired time range</param>
        public MessageQuery(DateTime startTime, DateTime endTime)
        {
            // Count stays null here unless it is set later. Setting both EndTime and Count is
            // allowed, and both are sent.
            StartTime = startTime;
            EndTime = endTime;
        }

        /// <summary>
        /// Builds a message query with start time and max count.
        /// </summary>
        /// <param name="startTime">DateTime query started from.</param>
        /// <param name="count">The maximum number of messages to return.</param>
        public MessageQuery(DateTime startTime, int count)
        {
            // EndTime stays null here unless it is set later.
            StartTime = startTime;
            Count = count;
        }

        #endregion

        /// <summary>
        /// Time at which the query should start.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Time at which the query should stop.
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// The maximum number of messages to return.
        /// </summary>
        public int? Count { get; set; }

        /// <summary>
        /// Supports matching at Informational, Warning, Error and Severe levels.
        /// </summary>
        public MessageSeverity? Severity { get; set; }

        /// <summary>
        /// Supports matching Unique ID for each different PI Message.
        /// </summary>
        public int? ID { get; set; }

        /// <summary>
        /// PI Message substring match. It is matches original text of messages
        /// before substitution of arguments (it contains '%' substrings).Matching is case insensitive.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Name of sending process - utility name (e.g., pibasess, etc.).
        /// </summary>
        public string Program { get; set; }

        /// <summary>
        /// Search string to be matched against any of the sources.
        /// Source fields are searched in space-separated, substrings order.Space separated
        /// words are searched left to right (i.e., "foo bar foo" will match "foo bar foo brr", but not "foo brr"),
        /// </summary>
        public string SourceAny { get; set; }

        /// <summary>
        /// Search string to be matched against the first source. 
        /// </summary>
        /// <remarks>
        /// Space separated words are searched
        /// left to right (i.e. "foo bar foo" will match "foo bar foo brr", but not
        /// "foo brr"). The search string has leading spaces removed. If the query string
        /// starts with a space, then the string is left justified, and the Source1 is
        /// searched for a perfect match.
        /// </remarks>
        public string Source1 { get; set; }

        /// <summary>
        /// Search string to be matched against the second source. 
        /// </summary>
        /// <remarks>
        /// Space separated words are searched
        /// left to right(i.e. "foo bar foo" will match "foo bar foo brr", but not
        /// "foo brr"). The search string has leading spaces removed. If the query string
        /// starts with a space, then the string is left justified, and the Source2 is
        /// searched for a perfect match.
        /// </remarks>
        public string Source2 { get; set; }

        /// <summary>
        /// Search string to be matched against the third source. 
        /// </summary>
        /// <remarks>
        /// Space separated words are searched
        /// left to right(i.e. "foo bar foo" will match "foo bar foo brr", but not
        /// "foo brr"). The search string has leading spaces removed. If the query string
        /// starts with a space, then the string is left justified, and the Source3 is
        /// searched for a perfect match.
        /// </remarks>
        public string Source3 { get; set; }

        /// <summary>
        /// Exact match of host of originating process (host name).
        /// </summary>
        public string ProcessHost { get; set; }

        /// <summary>
        /// Exact match of PID of sending process.
        /// </summary>
        public uint? ProcessID { get; set; }

        /// <summary>
        /// Exact match to user of process (e.g., pibasess, etc.).
        /// </summary>
        /// <example>
        /// ProcessOSUser = "root"
        /// </example>
        public string ProcessOSUser { get; set; }

        /// <summary>
        /// Exact match to process PI identity (e.g., pidemo, etc.); "anonymous" returned for Unix.
        /// </summary>
        public string ProcessPIUser { get; set; }

        /// <summary>
        /// Exact match to computer host name that sent the message; returns computer host name for Unix.
        /// When running through a gateway, this is the gateway's machine.
        /// </summary>
        public string OriginatingHost { get; set; }

        /// <summary>
        /// Exact match to user of client that initiated PI activity, e.g., OS Login user such as pidemo .
        /// </summary>
        public string OriginatingOSUser { get; set; }

        /// <summary>
        /// Exact match to the PI identity of the lient that initiated the PI activity(e.g. piadmin or piadmins).
        /// </summary>
        public string OriginatingPIUser { get; set; }

        /// <summary>
        /// Supports matching of Notification classes. Supports Unix and Windows.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Supports matching exactly Priority levels 0-9. Supports Windows only.
        /// </summary>
        /// <remarks>
        /// 0 = not sent, 1 = paged and E-mailed; 9 highest, one level above all else.This is typically used 
        /// for distribution of the message. Higher priorities mark events users 
        /// want to know about immediately.
        /// </remarks>
        public int? Priority { get; set; }

        /// <summary>
        /// Mode of the messages to query. Only sent to message subsystems that support modern messages.
        /// </summary>
        public MessageMode MessageMode { get; set; } = MessageMode.Message;

        /// <summary>
        /// Converts message query to varianttable.
        /// </summary>
        /// <param name="piMsgSsVersion">PI Message Subsystem version number to to decide what properties are supported</param>
        /// <returns>VariantTable object</returns>
        internal VariantTable ToVariantTable(Version piMsgSsVersion)
        {
            // SupportModernMessage decides which filters this subsystem accepts. minVersion is
            // used only to build the exception below, so callers learn which version they would
            // need.
            bool isModern = piMsgSsVersion.SupportModernMessage(out Version minVersion);
            if (!isModern)
            {
                // check if user set any of the "modern" query flags and but pi message subsystem not modern enough, throw exception
                if (Category != null ||
                    ID != null ||
                    MessageMode != MessageMode.Message ||
                    OriginatingHost != null ||
                    OriginatingOSUser != null ||
                    OriginatingPIUser != null ||
                    Priority != null ||
                    ProcessHost != null || ProcessID != null || ProcessOSUser != null || ProcessPIUser != null ||
                    Severity != null ||
                    Source1 != null || Source2 != null || Source3 != null || SourceAny != null)
                {
                    // A version that reports IsDefault never throws here. Its modern filters are
                    // still added to the table below, and only MessageMode is left out, because
                    // that is gated by isModern.
                    if (!piMsgSsVersion.IsDefault())
                        throw new PIVersionNotSupportedException(string.Format(Resources.Localizable.OldMessageSS, piMsgSsVersion), minVersion);
                }
            }
            // Each native Add call is checked right away. The first bad status throws, and none of
            // the later filters are added.
            var vt = new VariantTable();
            // StartTime is not nullable, so it is always the first entry in the table. It goes
            // through ToValidPITicks before being passed to native code.
            int status = UnsafeNativeMethods.Message.AddStartTime(vt.Pointer, this.StartTime.ToValidPITicks());
            PIStatus.ThrowIfBad(status, PIObjectType.Unknown);

            if (this.EndTime.HasValue)
            {
                status = UnsafeNativeMethods.Message.AddEndTime(vt.Pointer, this.EndTime.Value.ToValidPITicks());
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            // Count is passed unchanged. Zero or negative values are not rejected here and reach
            // the native call as they are.
            if (this.Count.HasValue)
            {
                status = UnsafeNativeMethods.Message.AddMaxCount(vt.Pointer, this.Count.Value);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            // Category, Message, Program and the other string filters are sent only when non-null.
            // An empty string is still sent as a filter of length zero.
            if (this.Category != null)
            {
                status = UnsafeNativeMethods.Message.AddCategory(vt.Pointer, this.Category.ToByteArray(), this.Category.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.ID != null)
            {
                status = UnsafeNativeMethods.Message.AddMessageID(vt.Pointer, this.ID.Value);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            // Message and Program are not in the version check above. Together with StartTime,
            // EndTime and Count, they are sent to every subsystem version.
            if (this.Message != null)
            {
                status = UnsafeNativeMethods.Message.AddMessageSearchString(vt.Pointer, this.Message.ToByteArray(), this.Message.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.OriginatingHost != null)
            {
                status = UnsafeNativeMethods.Message.AddOriginatingHost(vt.Pointer, this.OriginatingHost.ToByteArray(), this.OriginatingHost.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.OriginatingOSUser != null)
            {
                status = UnsafeNativeMethods.Message.AddOriginatingOSUser(vt.Pointer, this.OriginatingOSUser.ToByteArray(), this.OriginatingOSUser.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.OriginatingPIUser != null)
            {
                status = UnsafeNativeMethods.Message.AddOriginatingPIUser(vt.Pointer, this.OriginatingPIUser.ToByteArray(), this.OriginatingPIUser.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            // Priority is not range-checked here, even though the property describes levels 0-9.
            // Whatever value it holds goes to native code.
            if (this.Priority != null)
            {
                status = UnsafeNativeMethods.Message.AddPriority(vt.Pointer, this.Priority.Value);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.ProcessHost != null)
            {
                status = UnsafeNativeMethods.Message.AddProcessHost(vt.Pointer, this.ProcessHost.ToByteArray(), this.ProcessHost.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            // ProcessID is unsigned, so AddPID never receives a negative PID from this call.
            if (this.ProcessID != null)
            {
                status = UnsafeNativeMethods.Message.AddPID(vt.Pointer,this.ProcessID.Value);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.ProcessOSUser != null)
            {
                status = UnsafeNativeMethods.Message.AddProcessOSUser(vt.Pointer, this.ProcessOSUser.ToByteArray(), this.ProcessOSUser.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.Program != null)
            {
                status = UnsafeNativeMethods.Message.AddProcessName(vt.Pointer, this.Program.ToByteArray(), this.Program.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.Severity != null)
            {
                // The native call receives the enum's underlying integer. Renumbering
                // MessageSeverity would change which severity the subsystem matches.
                status = UnsafeNativeMethods.Message.AddMessageSeverity(vt.Pointer, (int)this.Severity.Value);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.Source1 != null)
            {
                status = UnsafeNativeMethods.Message.AddSource1(vt.Pointer, this.Source1.ToByteArray(), this.Source1.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.Source2 != null)
            {
                status = UnsafeNativeMethods.Message.AddSource2(vt.Pointer, this.Source2.ToByteArray(), this.Source2.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            if (this.Source3 != null)
            {
                status = UnsafeNativeMethods.Message.AddSource3(vt.Pointer, this.Source3.ToByteArray(), this.Source3.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            // SourceAny is added after Source1 to Source3. All four may be set together, and each
            // is passed as its own entry.
            if (this.SourceAny != null)
            {
                status = UnsafeNativeMethods.Message.AddSourceAny(vt.Pointer, this.SourceAny.ToByteArray(), this.SourceAny.Length);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            // MessageMode is the only filter sent according to version rather than to whether it
            // was set. Modern subsystems always receive it, including the default Message value.
            // Older ones never do. On an old subsystem a non-Message mode has already thrown
            // unless the version is default, in which case the mode is silently dropped.
            if (isModern)
            {
                // The enum's underlying integer is sent here too, so MessageMode values must keep
                // their numbers.
                status = UnsafeNativeMethods.Message.AddMessageMode(vt.Pointer, (int)this.MessageMode);
                PIStatus.ThrowIfBad(status, PIObjectType.Unknown);
            }
            // The caller owns the returned table and its native pointer.
            return vt;
        }
    }
}
