/*
 * Declares P/Invoke entry points into the native PIInterop library for message logging. One group
 * adds filter fields to a native table handle, and Get reads one message's fields back out.
 * Another group creates, configures, sends, flushes and destroys a message-user handle. Every
 * entry point uses the cdecl convention and exact export names, and every string crosses as a byte
 * array with a separate length. Handles are plain IntPtr values with no finalizer, so the caller
 * alone controls when each one is destroyed.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    #region Message class functions

    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the runtime's stack-walk permission check on each call
    /// into these functions, so the internal modifier is what limits who can reach them.
    /// </summary>
    [SuppressUnmanagedCodeSecurity()]
    internal class Message
    {
        /// <summary>
        /// Each Add function takes the table handle first and returns the native status as an int;
        /// numeric values pass by value, with long carrying 64 bits and int 32 bits.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Message_AddStartTime", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddStartTime(IntPtr table, long value);
        [DllImport("PIInterop", EntryPoint = "Message_AddEndTime", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddEndTime(IntPtr table, long value);
        [DllImport("PIInterop", EntryPoint = "Message_AddMaxCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddMaxCount(IntPtr table, int value);
        /// <summary>
        /// The byte array is passed as a pointer to its first element and carries no length of its
        /// own across the boundary, so length tells native code how many bytes to read; for
        /// example, a category that encodes to 5 bytes passes length 5.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Message_AddCategory", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddCategory(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddMessageID", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddMessageID(IntPtr table, int value);
        [DllImport("PIInterop", EntryPoint = "Message_AddMessageSearchString", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddMessageSearchString(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddOriginatingHost", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddOriginatingHost(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddOriginatingOSUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddOriginatingOSUser(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddOriginatingPIUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddOriginatingPIUser(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddPriority", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddPriority(IntPtr table, int value);
        [DllImport("PIInterop", EntryPoint = "Message_AddProcessHost", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddProcessHost(IntPtr table, byte[] value, int length);
        /// <summary>
        /// The process id travels as an unsigned 32-bit value, so ids above int.MaxValue keep their
        /// bit pattern.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Message_AddPID", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddPID(IntPtr table, uint value);
        [DllImport("PIInterop", EntryPoint = "Message_AddProcessOSUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddProcessOSUser(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddProcessPIUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddProcessPIUser(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddProcessName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddProcessName(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddMessageSeverity", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddMessageSeverity(IntPtr table, int value);
        [DllImport("PIInterop", EntryPoint = "Message_AddSource1", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddSource1(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddSource2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddSource2(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddSource3", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddSource3(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddSourceAny", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddSourceAny(IntPtr table, byte[] value, int length);
        [DllImport("PIInterop", EntryPoint = "Message_AddMessageMode", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal extern static int AddMessageMode(IntPtr table, int mode);
        /// <summary>
        /// Fills every field of one message through out parameters. The text fields come back as
        /// raw sbyte pointers into native memory, so callers need an unsafe context to read them,
        /// and nothing here copies or frees them. messageParameters is a further native handle, not
        /// text.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Message_Get", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal unsafe extern static void Get(IntPtr table, out int id, out long timestamp, out int severity, out int priority, out uint pid, 
            out sbyte* message, out sbyte* category, out sbyte* programName, out sbyte* processHost, out sbyte* processOSUser, out sbyte* processPIUser,
            out sbyte* originatingHost, out sbyte* originatingOSUser, out sbyte* originatingPIUser, 
            out sbyte* source1, out sbyte* source2, out sbyte* source3, out IntPtr messageParameters);

        /// <summary>
        /// The three sources are set in one call, each paired with its own byte count, and they are
        /// passed in order source1, source2, source3.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Message_SetSources", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetSources(IntPtr messageUser, byte[] source1, int source1Length, byte[] source2, int source2Length, byte[] source3, int source3Length);

        /// <summary>
        /// The parameters argument is a native handle rather than managed data. Each text argument
        /// is a byte array followed by its length, and the int result is the native status.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Message_Send", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Send(IntPtr messageUser, int messageId, IntPtr parameters, byte[] message, int messageLength,
            long timestamp, byte[] origPIUser, int origPIUserLength, byte[] origOSUser, int origOSUserLength,
            byte[] origHost, int origHostLength, int messageSeverity, byte[] category, int categoryLength, int priority);

        /// <summary>
        /// The rate is an unsigned 32-bit value here and in SetMessageRate, so the value read by
        /// one call can be passed to the other unchanged.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Message_GetMaxMessageRate", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetMaxMessageRate(IntPtr msgUser);

        [DllImport("PIInterop", EntryPoint = "Message_SetMessageRate", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetMessageRate(IntPtr msgUser, uint messageRate);

        [DllImport("PIInterop", EntryPoint = "Message_Flush", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Flush(IntPtr msgUser);

        [DllImport("PIInterop", EntryPoint = "Message_DestructMessageUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructMessageUser(IntPtr msgUser);

        /// <summary>
        /// The int result is the native status. The new handle arrives through messageUser, and
        /// that is the value the other message-user calls and DestructMessageUser take.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Message_ConstructMessageUser", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConstructMessageUser(IntPtr sessionManager, int sessionId, out IntPtr messageUser);
    }

    #endregion

}
