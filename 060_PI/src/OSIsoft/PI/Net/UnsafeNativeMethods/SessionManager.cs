/*
 * Declares native bindings for a session manager that opens and closes server sessions, runs
 * remote and local calls, gathers statistics and registers change callbacks. GetReference returns
 * the session-manager pointer that most methods take first, and ReleaseReference hands it back
 * together with the three callback handles. CreateSession produces the session and context ids
 * used later by CloseSession, CloseContext, ValidateSession, RPCSetupAndExecute and the Finalize
 * methods. Nearly every call carries the current managed thread id across the boundary, and most
 * report an int result rather than throwing.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class SessionManager
    {
        /// <summary>
        /// The identifier crosses as a byte array whose meaningful size is given by length.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "SessionManager_AddApplicationUid", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddApplicationUid(IntPtr sessionManager, Byte[] applicationId, int length);
        /// <summary>
        /// Takes the server name as bytes plus length, and returns everything else through out
        /// parameters: session and context ids, several native pointers, an authentication type and
        /// two flags. The out bools use the default 4-byte BOOL marshalling. The userToken result
        /// is the same kind of pointer that RPCSetupAndExecute consumes and DestructUserToken
        /// accepts.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "SessionManager_CreateSession", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CreateSession(IntPtr sessionManager, Byte[] piServerName, int length, int port, IntPtr credentialNativeSpec, int currentManagedThreadId, int timeoutTotalSeconds, out IntPtr protoResults, out int sessionID, out int contextID, out bool isProtected, out IntPtr userToken, out IntPtr identities, out IntPtr pricipal, out int authenticationType, out IntPtr schema, out bool isPre375);
        [DllImport("PIInterop", EntryPoint = "SessionManager_CloseSession", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CloseSession(IntPtr sessionManager, int sessionId, int currentManagedThreadId);
        [DllImport("PIInterop", EntryPoint = "SessionManager_CloseContext", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CloseContext(IntPtr sessionManager, int sessionId, int contextId, int currentManagedThreadId);
        /// <summary>
        /// The three handle arguments match by name the three Add…Callback registrations; returning
        /// void, it reports no failure.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "SessionManager_ReleaseReference", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseReference(IntPtr sessionManager, int currentManagedThreadId, int shutdownHandle, int collectiveAvailabilityChangeHandle, int collectiveStructureChangeHandle);
        /// <summary>
        /// The remote form needs a session id and user token, while LocalRPCSetupAndExecute takes
        /// only the package and the second buffer pointer.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "SessionManager_RPCSetupAndExecute", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RPCSetupAndExecute(IntPtr sessionManager, int sessionId, IntPtr package, IntPtr iob, IntPtr userToken);
        [DllImport("PIInterop", EntryPoint = "SessionManager_LocalRPCSetupAndExecute", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LocalRPCSetupAndExecute(IntPtr sessionManager, IntPtr package, IntPtr iob);
        [DllImport("PIInterop", EntryPoint = "SessionManager_GetLocalPIMsgSSVersion", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetLocalPIMsgSSVersion(IntPtr sessionManager, out int major, out int minor, out int build, out int revision);
        /// <summary>
        /// Statistics come back as a native pointer through intPtr, valid only when the int result
        /// reports success; the 2 variant has the same signature.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "SessionManager_RequestPNStats2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RequestPNStats2(IntPtr sessionManager, int sessionId, out IntPtr intPtr);
        [DllImport("PIInterop", EntryPoint = "SessionManager_RequestPNStats", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RequestPNStats(IntPtr sessionManager, int sessionId, out IntPtr intPtr);
        [DllImport("PIInterop", EntryPoint = "SessionManager_RequestLocalPNStats2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RequestLocalPNStats2(IntPtr sessionManager, int managedThreadId, out IntPtr intPtr);
        /// <summary>
        /// This binds to the local stats native entry point, which takes the managed thread id
        /// rather than a session id.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "SessionManager_RequestLocalPNStats", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RequestLocalPNStats(IntPtr sessionManager, int managedThreadId, out IntPtr intPtr);
        [DllImport("PIInterop", EntryPoint = "SessionManager_ValidateSession", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ValidateSession(IntPtr sessionManager, int sessionId, int timeoutTotalSeconds, int managedThreadId);
        [DllImport("PIInterop", EntryPoint = "SessionManager_CheckHealth", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckHealth(IntPtr sessionManager);
        [DllImport("PIInterop", EntryPoint = "SessionManager_CreateServerSchemaQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CreateServerSchemaQuery(out IntPtr query);
        /// <summary>
        /// The result uses the default 4-byte BOOL marshalling, so any nonzero native value reads
        /// as true.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "SessionManager_IsConnected", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsConnected(IntPtr sessionManager);
        /// <summary>
        /// Takes no session-manager pointer because it is the call that supplies one, keyed by
        /// thread id and an initial identifier given as bytes plus length.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "SessionManager_GetReference", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetReference(int currentManagedThreadId, byte[] initialId, int initialIdLength);
        /// <summary>
        /// The callback arrives as a raw pointer; if it comes from a managed delegate, that
        /// delegate must stay reachable for as long as the native side may invoke it, or the call
        /// lands on collected memory.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "SessionManager_AddShutdownCallback", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddShutdownCallback(IntPtr sessionManager, IntPtr shutdownPointer, int managedThreadId);
        [DllImport("PIInterop", EntryPoint = "SessionManager_AddCollectiveAvailabilityChangeCallback", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddCollectiveAvailabilityChangeCallback(IntPtr sessionManager, IntPtr collectiveAvailabilityPointer, int managedThreadId);
        [DllImport("PIInterop", EntryPoint = "SessionManager_AddCollectiveStructureChangeCallback", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddCollectiveStructureChangeCallback(IntPtr sessionManager, IntPtr collectiveStructurePointer, int managedThreadId);
        [DllImport("PIInterop", EntryPoint = "SessionManager_DestructUserToken", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DestructUserToken(IntPtr userToken);
        /// <summary>
        /// The Finalize methods take no session-manager pointer, so they can run after the
        /// reference has been released; FinalizeUpdateConsumer2 names a consumer by name and uid
        /// pointers instead of a numeric id.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "SessionManager_FinalizeContext", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FinalizeContext(int sessionId, int contextId, int currentThreadManagedId);
        [DllImport("PIInterop", EntryPoint = "SessionManager_FinalizeUpdateConsumer", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FinalizeUpdateConsumer(int sessionId, int contextId, uint consumerId, int currentThreadManagedId);
        [DllImport("PIInterop", EntryPoint = "SessionManager_FinalizeUpdateConsumer2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FinalizeUpdateConsumer2(int sessionId, int contextId, IntPtr name, IntPtr uid, int currentThreadManagedId);
    }
}
