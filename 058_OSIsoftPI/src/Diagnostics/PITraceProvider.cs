/*
 * Writes trace events for the PI client libraries through a single shared event provider. Static
 * EventDescriptor fields fix each event's id, level, opcode and keyword mask. The public methods
 * come in two families. The EventWrite* wrappers return true without writing when the provider is
 * not enabled; otherwise they forward caller-supplied values, including the thread id, to the
 * matching Template* payload method. The Trace* methods stamp the current managed thread id
 * themselves and sometimes pick a descriptor from an IStatus severity or an ITraceContext
 * operation type. They then report a failed write through TraceIfFailed. Apart from the provider
 * and the descriptors, the class holds no state.
 */
namespace OSIsoft.PI.Diagnostics{

	// PITraceManifest.cs

	using System;
	using System.Diagnostics;
	using System.Diagnostics.Eventing;
	using System.Threading;
	using System.Security.Principal;

	/// <summary>
	/// Tracing provider for the PI client libraries.
	/// </summary>
	internal static class PITraceProvider
	{
		/// <summary>
		/// The one provider instance that every event in this class is written through. It is
		/// created during type initialization with a fixed provider GUID, and trace sessions enable
		/// the provider by that GUID. Because the field is internal and static, other code in the
		/// assembly can also reach it. The EventWrite* wrappers, and several Trace* methods, check
		/// IsEnabled on it before building any payload.
		/// </summary>
		internal static EventProviderVersionTwo m_provider = new EventProviderVersionTwo (new Guid("261eb928-a922-433d-b5f6-6be0bc21315c"));

		/// <summary>
		/// Event Descriptors
		/// </summary>
		static EventDescriptor ConnectionRequest = new EventDescriptor(3, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000001));
		/// <summary>
		/// Like ConnectionRequest above, each descriptor passes arguments in EventDescriptor
		/// constructor order: id, version, channel, level, opcode, task, keywords. The fields are
		/// not readonly because every write passes them with ref, and C# rejects ref to a static
		/// readonly field outside a static constructor. Every id in this block is distinct, so a
		/// new event needs an id not already used here.
		/// </summary>
		static EventDescriptor ReadEventsRequest = new EventDescriptor(1, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000082));
		/// <summary>
		/// AssertFail uses level 0x01. The two exception descriptors (ids 102 and 103) use 0x02.
		/// Both are lower than the 0x04 carried by the request and response descriptors around
		/// them.
		/// </summary>
		static EventDescriptor AssertFail = new EventDescriptor(101, (Byte)0x0, (Byte)0x10, (Byte)0x01, (Byte)0x00, (int)0x0, unchecked((long)0x80008000000001f7));
		static EventDescriptor DirectoryProviderException = new EventDescriptor(103, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0x00, (int)0x0, unchecked((long)0x8000800000000001));
		static EventDescriptor PISDKRegExecutionRequest = new EventDescriptor(7, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x8000800000000001));
		static EventDescriptor PINetException = new EventDescriptor(102, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0x00, (int)0x0, unchecked((long)0x80000000000001f7));
		/// <summary>
		/// Request descriptors carry opcode 0x09 and response descriptors 0xf0. Otherwise a pair
		/// matches in level and keywords: ConnectionRequest (id 3) and ConnectionResponse (id 4)
		/// differ only in id and opcode.
		/// </summary>
		static EventDescriptor ConnectionResponse = new EventDescriptor(4, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
		static EventDescriptor WriteEventsRequest = new EventDescriptor(5, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000086));
		static EventDescriptor PISDKRegExecutionResponse = new EventDescriptor(8, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000800000000001));
		static EventDescriptor ReadEventsResponse = new EventDescriptor(2, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000082));
		static EventDescriptor WriteEventsResponse = new EventDescriptor(6, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000084));
		static EventDescriptor GetUpdateRequest = new EventDescriptor(9, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000090));
		static EventDescriptor PointCRUDRequest = new EventDescriptor(10, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x80000000000000a0));
		static EventDescriptor MetadataCRUDRequest = new EventDescriptor(11, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x80000000000000c0));
		static EventDescriptor DisconnectionRequest = new EventDescriptor(12, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000001));
		static EventDescriptor DisconnectionResponse = new EventDescriptor(13, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
		static EventDescriptor BufferRegistrationRequest = new EventDescriptor(14, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000180));
		static EventDescriptor BufferRegistrationResponse = new EventDescriptor(15, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000180));
		static EventDescriptor UpdateRegistrationRequest = new EventDescriptor(16, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000090));
		static EventDescriptor UpdateRegistrationResponse = new EventDescriptor(17, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000090));
		static EventDescriptor BufferUnregistrationRequest = new EventDescriptor(18, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000180));
		static EventDescriptor BufferUnregistrationResponse = new EventDescriptor(19, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000180));
		static EventDescriptor UpdateUnregistrationRequest = new EventDescriptor(20, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000090));
		static EventDescriptor UpdateUnregistrationResponse = new EventDescriptor(21, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000090));
		static EventDescriptor GetUpdateResponse = new EventDescriptor(22, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000090));
		static EventDescriptor PointCRUDResponse = new EventDescriptor(24, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x80000000000000a0));
		static EventDescriptor MetadataCRUDResponse = new EventDescriptor(23, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x80000000000000c0));
		/// <summary>
		/// ConnectionDetails (id 25) has level 0x05 and opcode 0x00. It is written by
		/// EventWriteConnectionDetails and TraceConnectionDetails through
		/// TemplateConnectionDetails.
		/// </summary>
		static EventDescriptor ConnectionDetails = new EventDescriptor(25, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
		static EventDescriptor PINetWarning = new EventDescriptor(201, (Byte)0x0, (Byte)0x10, (Byte)0x03, (Byte)0x00, (int)0x0, unchecked((long)0x80008000000001f7));
		/// <summary>
		/// Shared by EventWriteVerbose and Trace. Its keyword mask equals the masks of AssertFail
		/// and PINetWarning, while PINetException's mask differs from them by one bit.
		/// </summary>
		static EventDescriptor Verbose = new EventDescriptor(30, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x80008000000001f7));
		/// <summary>
		/// The InError descriptors (ids 110 to 121) copy the keyword mask and the 0xf0 opcode of
		/// their success counterparts and use level 0x02. For example, ReadEventsResponse (id 2)
		/// and ReadEventsResponseInError (id 111) both carry the mask ending in 0x82.
		/// </summary>
		static EventDescriptor PISDKRegExecutionResponseInError = new EventDescriptor(110, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x8000800000000001));
		static EventDescriptor ReadEventsResponseInError = new EventDescriptor(111, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000082));
		static EventDescriptor WriteEventsResponseInError = new EventDescriptor(112, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000084));
		static EventDescriptor GetUpdateResponseInError = new EventDescriptor(113, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000090));
		static EventDescriptor PointCRUDResponseInError = new EventDescriptor(114, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x80000000000000a0));
		static EventDescriptor MetadataCRUDResponseInError = new EventDescriptor(115, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x80000000000000c0));
		static EventDescriptor BufferRegistrationInError = new EventDescriptor(116, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000180));
		static EventDescriptor UpdateRegistrationInError = new EventDescriptor(117, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000090));
		static EventDescriptor BufferUnregistrationInError = new EventDescriptor(118, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000180));
		static EventDescriptor UpdateUnregistrationInError = new EventDescriptor(119, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000090));
		static EventDescriptor ConnectionInError = new EventDescriptor(120, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
		static EventDescriptor DisconnectionInError = new EventDescriptor(121, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
		/// <summary>
		/// The InWarning descriptors (ids 210 to 216) follow the same scheme as the InError ones
		/// with level 0x03. Only seven operations have a warning form; there is none for buffer
		/// registration, buffer unregistration, update unregistration, connection or disconnection.
		/// </summary>
		static EventDescriptor PISDKRegExecutionResponseInWarning = new EventDescriptor(210, (Byte)0x0, (Byte)0x10, (Byte)0x03, (Byte)0xf0, (int)0x0, unchecked((long)0x8000800000000001));
		static EventDescriptor ReadEventsResponseInWarning = new EventDescriptor(211, (Byte)0x0, (Byte)0x10, (Byte)0x03, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000082));
		static EventDescriptor WriteEventsResponseInWarning = new EventDescriptor(212, (Byte)0x0, (Byte)0x10, (Byte)0x03, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000084));
		static EventDescriptor GetUpdateResponseInWarning = new EventDescriptor(213, (Byte)0x0, (Byte)0x10, (Byte)0x03, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000090));
		static EventDescriptor PointCRUDResponseInWarning = new EventDescriptor(214, (Byte)0x0, (Byte)0x10, (Byte)0x03, (Byte)0xf0, (int)0x0, unchecked((long)0x80000000000000a0));
		static EventDescriptor MetadataCRUDResponseInWarning = new EventDescriptor(215, (Byte)0x0, (Byte)0x10, (Byte)0x03, (Byte)0xf0, (int)0x0, unchecked((long)0x80000000000000c0));
		static EventDescriptor UpdateRegistrationInWarning = new EventDescriptor(216, (Byte)0x0, (Byte)0x10, (Byte)0x03, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000090));
		/// <summary>
		/// EnterLock and ExitLock differ from the rest in two ways: channel 0x00 and a keyword mask
		/// of 0x10000 without the high bit set on the other descriptors. A session therefore
		/// reaches them through a different keyword than the operation events.
		/// </summary>
		static EventDescriptor EnterLock = new EventDescriptor(31, (Byte)0x0, (Byte)0x00, (Byte)0x05, (Byte)0x00, (int)0x0, (long)0x0000000000010000);
		static EventDescriptor ExitLock = new EventDescriptor(32, (Byte)0x0, (Byte)0x00, (Byte)0x05, (Byte)0x00, (int)0x0, (long)0x0000000000010000);
        /// <summary>
        /// Ids 2001 to 2010 form request and response pairs for native session calls, with requests
        /// at odd ids and responses at the next even id. They use the same 0x09/0xf0 opcode split
        /// as the managed request and response descriptors.
        /// </summary>
        static EventDescriptor NativeCreateSessionRequest = new EventDescriptor(2001, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor NativeCreateSessionResponse = new EventDescriptor(2002, (Byte)0x0, (Byte)0x00, (Byte)0x05, (Byte)0xf0, (int)0x0, (long)0x0000000000000001);
        static EventDescriptor NativeGetSessionRequest = new EventDescriptor(2003, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor NativeGetSessionResponse = new EventDescriptor(2004, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor NativeDatabaseQueryRequest = new EventDescriptor(2005, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor NativeDatabaseQueryResponse = new EventDescriptor(2006, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor NativeCloseSessionRequest = new EventDescriptor(2007, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor NativeCloseSessionResponse = new EventDescriptor(2008, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor NativePINetMgrBuildRequest = new EventDescriptor(2009, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x09, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor NativePINetMgrBuildResponse = new EventDescriptor(2010, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
        /// <summary>
        /// Session manager lifecycle events (ids 2011 to 2017). Start, Good, destructor and
        /// shutdown events have level 0x05. NotConnected uses 0x03 and Bad uses 0x02, so only the
        /// failure outcomes show at the lower level settings.
        /// </summary>
        static EventDescriptor SessionManagerSingletonConstructorStart = new EventDescriptor(2011, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor SessionManagerSingletonConstructorGood = new EventDescriptor(2012, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor SessionManagerSingletonConstructorNotConnected = new EventDescriptor(2013, (Byte)0x0, (Byte)0x10, (Byte)0x03, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor SessionManagerSingletonConstructorBad = new EventDescriptor(2014, (Byte)0x0, (Byte)0x10, (Byte)0x02, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor SessionManagerSingletonDestructor = new EventDescriptor(2015, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor SessionShutdownBroadcast = new EventDescriptor(2016, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor SessionShutdownResponse = new EventDescriptor(2017, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
        /// <summary>
        /// Buffer manager events (ids 2021 to 2030) all share the keyword mask ending in 0x100.
        /// That separates them from the session events, which end in 0x01.
        /// </summary>
        static EventDescriptor BufferManagerConstructorStart = new EventDescriptor(2021, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000100));
        static EventDescriptor BufferManagerConstructorGood = new EventDescriptor(2022, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000100));
        static EventDescriptor BufferManagerDestructor = new EventDescriptor(2023, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000100));
        static EventDescriptor BufferManagerHeartbeat = new EventDescriptor(2024, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000100));
        static EventDescriptor BufferManagerKeyExistedInRegister = new EventDescriptor(2025, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000100));
        static EventDescriptor BufferManagerHeartbeatStart = new EventDescriptor(2026, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000100));
        static EventDescriptor BufferManagerHeartbeatStop = new EventDescriptor(2027, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000100));
        static EventDescriptor BufferManagerBufferKeyCountInRegister = new EventDescriptor(2028, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000100));
        static EventDescriptor BufferManagerBufferKeyCountInUnregister = new EventDescriptor(2029, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000100));
        static EventDescriptor BufferManagerKeyExistedInUnregister = new EventDescriptor(2030, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000100));
        static EventDescriptor SessionBroadcast = new EventDescriptor(2031, (Byte)0x0, (Byte)0x10, (Byte)0x05, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
        /// <summary>
        /// Broadcast handler events (ids 501 to 506) come in Start/Finish pairs on consecutive ids.
        /// Start descriptors carry opcode 0xf0 and Finish descriptors 0x00; all six use level 0x04.
        /// </summary>
        static EventDescriptor SessionPreshutdownBroadcastStartEventHandler = new EventDescriptor(501, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor SessionPreshutdownBroadcastFinishEventHandler = new EventDescriptor(502, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor CollectiveAvailabilityBroadcastStartEventHandler = new EventDescriptor(503, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor CollectiveAvailabilityBroadcastFinishEventHandler = new EventDescriptor(504, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor CollectiveStructureBroadcastStartEventHandler = new EventDescriptor(505, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0xf0, (int)0x0, unchecked((long)0x8000000000000001));
        static EventDescriptor CollectiveStructureBroadcastFinishEventHandler = new EventDescriptor(506, (Byte)0x0, (Byte)0x10, (Byte)0x04, (Byte)0x00, (int)0x0, unchecked((long)0x8000000000000001));

        #region Methods
		/// <summary>
		/// The EventWrite* wrappers, from here through the broadcast handlers, share one pattern.
		/// When the provider is disabled they return true without building a payload, so callers
		/// never see a failure from disabled tracing. Otherwise they return whatever the Template*
		/// method reports. They never call TraceIfFailed, so a failed write shows only as a false
		/// return, and the caller supplies the thread id.
		/// </summary>
		public static bool EventWriteConnectionRequest(string HostName, Int32 Port, string UserName, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				// TemplateConnection takes host, port, user, message and thread id, in that order.
				// The same template serves the connection, disconnection and connection-error
				// descriptors; only the ref descriptor changes.
				return m_provider.TemplateConnection(ref ConnectionRequest,HostName, Port, UserName, Message, ManagedThreadId);
            }
        }

        /// <summary>
        /// Remote-call wrappers pass six values to TemplateRemoteCall in this order: method, user,
        /// message, thread id, server, operation handle. The ReadEvents, WriteEvents, PointCRUD,
        /// MetadataCRUD and PISDKReg variants differ only in the descriptor.
        /// </summary>
        public static bool EventWriteReadEventsRequest(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref ReadEventsRequest, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        /// <summary>
        /// TemplateAssert puts the message before the thread id and the method name last, which is
        /// not the order TemplateGeneric uses for method and message.
        /// </summary>
        public static bool EventWriteAssertFail(string Message, Int32 ManagedThreadId, string MethodName)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateAssert(ref AssertFail, Message, ManagedThreadId, MethodName);
            }
        }

        /// <summary>
        /// TemplateError takes the thread id first, then the message and the exception type name.
        /// TracePINetException and TraceDirectoryProviderException fill the last two from an
        /// Exception instead of leaving them to the caller.
        /// </summary>
        public static bool EventWriteDirectoryProviderException(Int32 ManagedThreadId, string Message, string ExceptionType)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateError(ref DirectoryProviderException, ManagedThreadId, Message, ExceptionType);
            }
        }

        public static bool EventWritePISDKRegExecutionRequest(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref PISDKRegExecutionRequest, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        /// <summary>
        /// Same payload as EventWriteDirectoryProviderException; only the descriptor differs (id
        /// 102 rather than 103).
        /// </summary>
        public static bool EventWritePINetException(Int32 ManagedThreadId, string Message, string ExceptionType)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateError(ref PINetException, ManagedThreadId, Message, ExceptionType);
            }
        }

        /// <summary>
        /// Shares every parameter with EventWriteConnectionRequest. A trace tells the two apart by
        /// event id and opcode, not by payload.
        /// </summary>
        public static bool EventWriteConnectionResponse(string HostName, Int32 Port, string UserName, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateConnection(ref ConnectionResponse,HostName, Port, UserName, Message, ManagedThreadId);
            }
        }

        public static bool EventWriteWriteEventsRequest(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref WriteEventsRequest, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWritePISDKRegExecutionResponse(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref PISDKRegExecutionResponse, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteReadEventsResponse(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref ReadEventsResponse, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteWriteEventsResponse(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref WriteEventsResponse, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

		/// <summary>
		/// Update wrappers forward eight values to TemplateUpdate: producer, consumer ID, message,
		/// thread id, RPC name, server, user and operation handle. One shape serves GetUpdate,
		/// UpdateRegistration and UpdateUnregistration in their request, response, warning and
		/// error forms.
		/// </summary>
		public static bool EventWriteGetUpdateRequest(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref GetUpdateRequest, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

        public static bool EventWritePointCRUDRequest(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref PointCRUDRequest, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteMetadataCRUDRequest(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref MetadataCRUDRequest, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteDisconnectionRequest(string HostName, Int32 Port, string UserName, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateConnection(ref DisconnectionRequest,HostName, Port, UserName, Message, ManagedThreadId);
            }
        }

        public static bool EventWriteDisconnectionResponse(string HostName, Int32 Port, string UserName, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateConnection(ref DisconnectionResponse,HostName, Port, UserName, Message, ManagedThreadId);
            }
        }

        /// <summary>
        /// Buffer wrappers carry only a buffer ID, a message and the thread id through
        /// TemplateBuffer. Registration and unregistration differ only by descriptor.
        /// </summary>
        public static bool EventWriteBufferRegistrationRequest(string BufferID, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateBuffer(ref BufferRegistrationRequest,BufferID, Message, ManagedThreadId);
            }
        }

        public static bool EventWriteBufferRegistrationResponse(string BufferID, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateBuffer(ref BufferRegistrationResponse,BufferID, Message, ManagedThreadId);
            }
        }

		/// <summary>
		/// Same payload as EventWriteGetUpdateRequest; the UpdateRegistrationRequest descriptor (id
		/// 16) shares its keyword mask ending in 0x90.
		/// </summary>
		public static bool EventWriteUpdateRegistrationRequest(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref UpdateRegistrationRequest, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

		public static bool EventWriteUpdateRegistrationResponse(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref UpdateRegistrationResponse, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

        public static bool EventWriteBufferUnregistrationRequest(string BufferID, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateBuffer(ref BufferUnregistrationRequest,BufferID, Message, ManagedThreadId);
            }
        }

        public static bool EventWriteBufferUnregistrationResponse(string BufferID, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateBuffer(ref BufferUnregistrationResponse,BufferID, Message, ManagedThreadId);
            }
        }

		public static bool EventWriteUpdateUnregistrationRequest(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref UpdateUnregistrationRequest, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

		public static bool EventWriteUpdateUnregistrationResponse(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref UpdateUnregistrationResponse, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

		public static bool EventWriteGetUpdateResponse(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref GetUpdateResponse, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

        public static bool EventWritePointCRUDResponse(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref PointCRUDResponse, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteMetadataCRUDResponse(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref MetadataCRUDResponse, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        /// <summary>
        /// TemplateConnectionDetails orders its payload as session id, context id, thread id,
        /// method name, message. EventWriteNativeCloseSessionRequest and
        /// EventWriteNativeCloseSessionResponse reuse it with their own descriptors.
        /// </summary>
        public static bool EventWriteConnectionDetails(Int32 SessionID, Int32 ContextID, Int32 ManagedThreadId, string MethodName, string Message)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateConnectionDetails(ref ConnectionDetails, SessionID, ContextID, ManagedThreadId, MethodName, Message);
            }
        }

        /// <summary>
        /// TemplateWarning takes method, message and thread id. It is used only by the PINetWarning
        /// descriptor.
        /// </summary>
        public static bool EventWritePINetWarning(string MethodName, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateWarning(ref PINetWarning, MethodName, Message, ManagedThreadId);
            }
        }

        /// <summary>
        /// TemplateGeneric takes thread id, method, message and category. EventWriteEnterLock and
        /// EventWriteExitLock call it with the lock descriptors, so the three events share a
        /// payload shape and differ in id, channel and keywords.
        /// </summary>
        public static bool EventWriteVerbose(Int32 ManagedThreadId, string MethodName, string Message, string Category)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateGeneric(ref Verbose, ManagedThreadId, MethodName, Message, Category);
            }
        }

        /// <summary>
        /// The InError and InWarning wrappers take exactly the same arguments as the plain response
        /// wrappers. Here the caller chooses which one to call, whereas TraceOperationResponse and
        /// the other IStatus-based methods below choose from the status severity.
        /// </summary>
        public static bool EventWritePISDKRegExecutionResponseInError(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref PISDKRegExecutionResponseInError, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteReadEventsResponseInError(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref ReadEventsResponseInError, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteWriteEventsResponseInError(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref WriteEventsResponseInError, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

		public static bool EventWriteGetUpdateResponseInError(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref GetUpdateResponseInError, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

        public static bool EventWritePointCRUDResponseInError(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref PointCRUDResponseInError, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteMetadataCRUDResponseInError(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref MetadataCRUDResponseInError, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        /// <summary>
        /// The buffer error wrappers use TemplateBuffer like the success forms.
        /// BufferRegistrationInError and BufferUnregistrationInError are the only failure
        /// descriptors for buffers, as no warning descriptor exists for them.
        /// </summary>
        public static bool EventWriteBufferRegistrationInError(string BufferID, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateBuffer(ref BufferRegistrationInError,BufferID, Message, ManagedThreadId);
            }
        }

		public static bool EventWriteUpdateRegistrationInError(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref UpdateRegistrationInError, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

        public static bool EventWriteBufferUnregistrationInError(string BufferID, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateBuffer(ref BufferUnregistrationInError,BufferID, Message, ManagedThreadId);
            }
        }

		public static bool EventWriteUpdateUnregistrationInError(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref UpdateUnregistrationInError, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

        public static bool EventWriteConnectionInError(string HostName, Int32 Port, string UserName, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateConnection(ref ConnectionInError,HostName, Port, UserName, Message, ManagedThreadId);
            }
        }

        public static bool EventWriteDisconnectionInError(string HostName, Int32 Port, string UserName, string Message, Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateConnection(ref DisconnectionInError,HostName, Port, UserName, Message, ManagedThreadId);
            }
        }

        public static bool EventWritePISDKRegExecutionResponseInWarning(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref PISDKRegExecutionResponseInWarning, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteReadEventsResponseInWarning(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref ReadEventsResponseInWarning, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteWriteEventsResponseInWarning(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref WriteEventsResponseInWarning, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

		public static bool EventWriteGetUpdateResponseInWarning(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref GetUpdateResponseInWarning, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

        public static bool EventWritePointCRUDResponseInWarning(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref PointCRUDResponseInWarning, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

        public static bool EventWriteMetadataCRUDResponseInWarning(string MethodName, string UserName, string Message, Int32 ManagedThreadId, string ServerName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateRemoteCall(ref MetadataCRUDResponseInWarning, MethodName, UserName, Message, ManagedThreadId, ServerName, OperationHandle);
            }
        }

		public static bool EventWriteUpdateRegistrationInWarning(string Producer, UInt32 ID, string Message, Int32 ManagedThreadId, string RPCName, string ServerName, string UserName, UInt16 OperationHandle)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateUpdate(ref UpdateRegistrationInWarning, Producer, ID, Message, ManagedThreadId, RPCName, ServerName, UserName, OperationHandle);
            }
        }

        /// <summary>
        /// EnterLock and ExitLock wrappers share TemplateGeneric with EventWriteVerbose. A trace
        /// matches an enter to its exit by thread id and the method and message values, since no
        /// other correlation field is written.
        /// </summary>
        public static bool EventWriteEnterLock(Int32 ManagedThreadId, string MethodName, string Message, string Category)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateGeneric(ref EnterLock, ManagedThreadId, MethodName, Message, Category);
            }
        }

        public static bool EventWriteExitLock(Int32 ManagedThreadId, string MethodName, string Message, string Category)
        {
            if (!m_provider.IsEnabled())
                return true;
            else {
				return m_provider.TemplateGeneric(ref ExitLock, ManagedThreadId, MethodName, Message, Category);
            }
        }
        /// <summary>
        /// Wrappers taking only a thread id write through TemplateNativeGeneric. The session
        /// manager and buffer manager lifecycle and heartbeat events below use the same template.
        /// </summary>
        public static bool EventWriteNativeCreateSessionRequest(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref NativeCreateSessionRequest, ManagedThreadId);
            }
        }

        /// <summary>
        /// TemplateNativeCreateSession carries a thread id, a session id and a response string. The
        /// get-session, database-query, PINetMgr-build and session broadcast and shutdown wrappers
        /// below also call it, each with its own descriptor.
        /// </summary>
        public static bool EventWriteNativeCreateSessionResponse(Int32 managedThreadId, Int32 sessionId, string response)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeCreateSession(ref NativeCreateSessionResponse, managedThreadId, sessionId, response);
            }
        }

        public static bool EventWriteNativeGetSessionRequest(Int32 managedThreadId, Int32 sessionId, string response)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeCreateSession(ref NativeGetSessionRequest, managedThreadId, sessionId, response);
            }
        }

        public static bool EventWriteNativeGetSessionResponse(Int32 managedThreadId, Int32 sessionId, string response)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeCreateSession(ref NativeGetSessionResponse, managedThreadId, sessionId, response);
            }
        }

        public static bool EventWriteNativeDatabaseQueryRequest(Int32 managedThreadId, Int32 sessionId, string response)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeCreateSession(ref NativeDatabaseQueryRequest, managedThreadId, sessionId, response);
            }
        }

        public static bool EventWriteNativeDatabaseQueryResponse(Int32 managedThreadId, Int32 sessionId, string response)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeCreateSession(ref NativeDatabaseQueryResponse, managedThreadId, sessionId, response);
            }
        }

        /// <summary>
        /// Unlike the other native session wrappers, the close-session pair uses
        /// TemplateConnectionDetails and therefore also records a context id, a method name and a
        /// message.
        /// </summary>
        public static bool EventWriteNativeCloseSessionRequest(int SessionID, int ContextID, int ManagedThreadId, string MethodName, string Message)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateConnectionDetails(ref NativeCloseSessionRequest, SessionID, ContextID, ManagedThreadId, MethodName, Message);
            }
        }

        public static bool EventWriteNativeCloseSessionResponse(int SessionID, int ContextID, int ManagedThreadId, string MethodName, string Message)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateConnectionDetails(ref NativeCloseSessionResponse, SessionID, ContextID, ManagedThreadId, MethodName, Message);
            }
        }

        public static bool EventWriteNativePINetMgrBuildRequest(Int32 managedThreadId, Int32 sessionId, string response)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeCreateSession(ref NativePINetMgrBuildRequest, managedThreadId, sessionId, response);
            }
        }

        public static bool EventWriteNativePINetMgrBuildResponse(Int32 managedThreadId, Int32 sessionId, string response)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeCreateSession(ref NativePINetMgrBuildResponse, managedThreadId, sessionId, response);
            }
        }

        public static bool EventWriteSessionManagerSingletonConstructorStart(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref SessionManagerSingletonConstructorStart, ManagedThreadId);
            }
        }

        public static bool EventWriteSessionManagerSingletonConstructorGood(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref SessionManagerSingletonConstructorGood, ManagedThreadId);
            }
        }

        public static bool EventWriteSessionManagerSingletonConstructorNotConnected(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref SessionManagerSingletonConstructorNotConnected, ManagedThreadId);
            }
        }

        public static bool EventWriteSessionManagerSingletonConstructorBad(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref SessionManagerSingletonConstructorBad, ManagedThreadId);
            }
        }

        public static bool EventWriteSessionManagerSingletonDestructor(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref SessionManagerSingletonDestructor, ManagedThreadId);
            }
        }

        public static bool EventWriteSessionShutdownBroadcast(Int32 managedThreadId, Int32 sessionId, string response)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeCreateSession(ref SessionShutdownBroadcast, managedThreadId, sessionId, response);
            }
        }

        public static bool EventWriteSessionShutdownResponse(Int32 managedThreadId, Int32 sessionId, string response)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeCreateSession(ref SessionShutdownResponse, managedThreadId, sessionId, response);
            }
        }

        public static bool EventWriteBufferManagerConstructorStart(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref BufferManagerConstructorStart, ManagedThreadId);
            }
        }

        public static bool EventWriteBufferManagerConstructorGood(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref BufferManagerConstructorGood, ManagedThreadId);
            }
        }

        public static bool EventWriteBufferManagerDestructor(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref BufferManagerDestructor, ManagedThreadId);
            }
        }

        public static bool EventWriteBufferManagerHeartbeat(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref BufferManagerHeartbeat, ManagedThreadId);
            }
        }

        /// <summary>
        /// TemplateBufferKey records a buffer key with its reference count. This register variant
        /// and the unregister variant further down differ only in descriptor id (2025 versus 2030).
        /// </summary>
        public static bool EventWriteBufferManagerKeyExistedInRegister(Int32 ManagedThreadId, string BufferKey, Int32 ReferenceCount)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateBufferKey(ref BufferManagerKeyExistedInRegister, ManagedThreadId, BufferKey, ReferenceCount);
            }
        }

        public static bool EventWriteBufferManagerHeartbeatStart(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref BufferManagerHeartbeatStart, ManagedThreadId);
            }
        }

        public static bool EventWriteBufferManagerHeartbeatStop(Int32 ManagedThreadId)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeGeneric(ref BufferManagerHeartbeatStop, ManagedThreadId);
            }
        }

        /// <summary>
        /// TemplateBufferKeyCount carries an unsigned count with the thread id. The register and
        /// unregister count events use ids 2028 and 2029.
        /// </summary>
        public static bool EventWriteBufferManagerBufferKeyCountInRegister(Int32 ManagedThreadId, UInt32 Count)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateBufferKeyCount(ref BufferManagerBufferKeyCountInRegister, ManagedThreadId, Count);
            }
        }

        public static bool EventWriteBufferManagerBufferKeyCountInUnregister(Int32 ManagedThreadId, UInt32 Count)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateBufferKeyCount(ref BufferManagerBufferKeyCountInUnregister, ManagedThreadId, Count);
            }
        }

        public static bool EventWriteBufferManagerKeyExistedInUnregister(Int32 ManagedThreadId, string BufferKey, Int32 ReferenceCount)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateBufferKey(ref BufferManagerKeyExistedInUnregister, ManagedThreadId, BufferKey, ReferenceCount);
            }
        }

        public static bool EventWriteSessionBroadcast(Int32 managedThreadId, Int32 sessionId, string response)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateNativeCreateSession(ref SessionBroadcast, managedThreadId, sessionId, response);
            }
        }

        /// <summary>
        /// TemplateBroadcast takes only a session id and an application domain name. It is the only
        /// template called here without a thread id.
        /// </summary>
        public static bool EventWriteSessionPreshutdownBroadcastStartEventHandler(Int32 SessionID, string AppDomainName)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateBroadcast(ref SessionPreshutdownBroadcastStartEventHandler, SessionID, AppDomainName);
            }
        }

        public static bool EventWriteSessionPreshutdownBroadcastFinishEventHandler(Int32 SessionID, string AppDomainName)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateBroadcast(ref SessionPreshutdownBroadcastFinishEventHandler, SessionID, AppDomainName);
            }
        }

        public static bool EventWriteCollectiveAvailabilityBroadcastStartEventHandler(Int32 SessionID, string AppDomainName)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateBroadcast(ref CollectiveAvailabilityBroadcastStartEventHandler, SessionID, AppDomainName);
            }
        }

        public static bool EventWriteCollectiveAvailabilityBroadcastFinishEventHandler(Int32 SessionID, string AppDomainName)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateBroadcast(ref CollectiveAvailabilityBroadcastFinishEventHandler, SessionID, AppDomainName);
            }
        }

        public static bool EventWriteCollectiveStructureBroadcastStartEventHandler(Int32 SessionID, string AppDomainName)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateBroadcast(ref CollectiveStructureBroadcastStartEventHandler, SessionID, AppDomainName);
            }
        }

        public static bool EventWriteCollectiveStructureBroadcastFinishEventHandler(Int32 SessionID, string AppDomainName)
        {
            if (!m_provider.IsEnabled())
                return true;
            else
            {
                return m_provider.TemplateBroadcast(ref CollectiveStructureBroadcastFinishEventHandler, SessionID, AppDomainName);
            }
        }

        /// <summary>
        /// Reports a failed event write through System.Diagnostics.Trace, a channel separate from
        /// the event provider. On success it returns at once. On failure it asks EventProvider for
        /// the error code of the last write, so it has to run straight after the failing write,
        /// before any other write can replace that code. Every Trace* method reaches it either
        /// directly or through TraceRemoteCall; the EventWrite* wrappers do not.
        /// </summary>
        private static void TraceIfFailed(bool success)
        {
            if (success)
                return;

            EventProvider.WriteEventErrorCode errorCode = EventProvider.GetLastWriteEventError();
            // The {0} placeholder formats the WriteEventErrorCode value by enum name. For example,
            // an oversized payload produces "Cannot trace event: EventTooBig" on the configured
            // trace listeners.
            System.Diagnostics.Trace.TraceError("Cannot trace event: {0}", errorCode);
        }

		/// <summary>
		/// Shared writer for the remote-call Trace* helpers. It takes the server before the user
		/// and stamps the calling thread's managed id. It has no IsEnabled check of its own:
		/// TraceOperationRequest and TraceOperationResponse check before reaching it, while the
		/// PISDKReg methods call it directly.
		/// </summary>
		private static bool TraceRemoteCall (ref EventDescriptor descriptor,
										     string methodName, 
											 string serverName, 
											 string userName, 
											 string message,
											 System.UInt16 handle)
		{
			// The argument order here differs from this method's parameter order, because
			// TemplateRemoteCall wants method, user, message, thread, server, handle. Swapping
			// userName and serverName in an edit would still compile, as both are strings.
			bool success = m_provider.TemplateRemoteCall(ref descriptor,
														 methodName,
														 userName,
														 message,
														 Thread.CurrentThread.ManagedThreadId,
														 serverName,
														 handle);

			// Runs before returning, so the error code it reads belongs to the write just made.
			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Maps an IStatus severity to one of three caller-supplied descriptors and writes the
		/// status text as the message. Error picks errorDescriptor, Warning picks warningDescriptor
		/// and Information picks infoDescriptor. Any other severity throws
		/// ArgumentOutOfRangeException before anything is written. status must be non-null, since
		/// Severity is read first.
		/// </summary>
		private static bool TraceRPCResponse (string methodName, 
											  string serverName,
											  string userName,
											  IStatus status,
											  UInt16 handle,
											  ref EventDescriptor infoDescriptor,
											  ref EventDescriptor warningDescriptor,
											  ref EventDescriptor errorDescriptor)
		{
			// Example: a ReadEvents status with Warning severity, passed in from
			// TraceOperationResponse, is written with ReadEventsResponseInWarning (id 211) through
			// TraceRemoteCall, which then runs TraceIfFailed.
			switch (status.Severity)
			{
				case TraceSeverity.Error:
					// status.ToString() becomes the message field, so what the event shows depends
					// on how the IStatus implementation formats itself.
					return TraceRemoteCall (ref errorDescriptor, methodName, serverName, userName, status.ToString(), handle);
				case TraceSeverity.Warning:
					return TraceRemoteCall (ref warningDescriptor, methodName, serverName, userName, status.ToString(), handle);
				case TraceSeverity.Information:
					return TraceRemoteCall (ref infoDescriptor, methodName, serverName, userName, status.ToString(), handle);
				default:
					// The string argument only names the offending value in the exception; the
					// status itself is not included.
					throw new ArgumentOutOfRangeException ("status.Severity");
			}
		}

		/// <summary>
		/// Writes an update request with an empty message. TemplateUpdate's RPC name slot receives
		/// methodName, which TraceOperationRequest fills from context.Key. The method stamps the
		/// current thread id and logs a failed write through TraceIfFailed; it has no IsEnabled
		/// check of its own.
		/// </summary>
		private static bool TraceUpdateRequest (string methodName, 
											    string serverName, 
												string userName, 
												string producer,
												System.UInt32 id,
												System.UInt16 handle,
											    ref EventDescriptor descriptor)
		{
			// producer and id fill the first two payload slots. TraceOperationRequest supplies
			// them from the context's Producer and ConsumerId.
			bool success = m_provider.TemplateUpdate (ref descriptor,
													  producer,
													  id,
													  String.Empty,
													  Thread.CurrentThread.ManagedThreadId,
													  methodName,
													  serverName,
													  userName,
													  handle);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Uses the same severity dispatch as TraceRPCResponse but writes through TemplateUpdate,
		/// adding producer and consumer id; the three switch arms differ only in descriptor. It
		/// collects the result in success and runs TraceIfFailed once after the switch. An
		/// unmatched severity throws before that point, so nothing is written or logged.
		/// </summary>
		private static bool TraceUpdateResponse (string methodName, 
											     string serverName, 
												 string userName, 
												 string producer,
												 System.UInt32 id,
												 IStatus status,
												 System.UInt16 handle,
											     ref EventDescriptor infoDescriptor,
											     ref EventDescriptor warningDescriptor,
											     ref EventDescriptor errorDescriptor)
		{
			// Every arm that does not throw overwrites this value, so the initial false never
			// reaches the return statement.
			bool success = false;

			switch (status.Severity)
			{
				case TraceSeverity.Error:
					success = m_provider.TemplateUpdate (ref errorDescriptor,
														 producer,
														 id,
														 status.ToString(),
														 Thread.CurrentThread.ManagedThreadId,
														 methodName,
														 serverName,
														 userName,
														 handle);
					break;
				case TraceSeverity.Warning:
					success = m_provider.TemplateUpdate (ref warningDescriptor,
														 producer,
														 id,
														 status.ToString(),
														 Thread.CurrentThread.ManagedThreadId,
														 methodName,
														 serverName,
														 userName,
														 handle);
					break;
				case TraceSeverity.Information:
					success = m_provider.TemplateUpdate (ref infoDescriptor,
														 producer,
														 id,
														 status.ToString(),
														 Thread.CurrentThread.ManagedThreadId,
														 methodName,
														 serverName,
														 userName,
														 handle);
					break;
				default:
					throw new ArgumentOutOfRangeException ("status.Severity");
			}

			// Runs once for whichever arm wrote, instead of once inside each case.
			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Writes ConnectionRequest for the calling thread without an IsEnabled gate of its own,
		/// then reports a failed write through TraceIfFailed.
		/// </summary>
		public static bool TraceConnectionRequest (string hostName, Int32 port, string protocol, string message)
		{
			bool success = m_provider.TemplateConnection(ref ConnectionRequest,
														 hostName, 
														 port, 
														 protocol, 
														 message, 
														 Thread.CurrentThread.ManagedThreadId);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// When tracing is enabled, an Information status is written as ConnectionResponse (id 4)
		/// and an Error status as ConnectionInError (id 120). The status text becomes the message
		/// and principal fills the user slot. Only those two severities are accepted; a Warning
		/// status throws ArgumentOutOfRangeException. When tracing is disabled, status is never
		/// read and true is returned, so a null status only fails while tracing is on.
		/// </summary>
		public static bool TraceConnectionResponse(string hostName, Int32 port, string principal, IStatus status)
		{
			if (m_provider.IsEnabled())
			{
				bool success = false;
				switch (status.Severity)
				{
					case TraceSeverity.Information:
						success = m_provider.TemplateConnection(ref ConnectionResponse,
															    hostName, 
																port,
																principal,
																status.ToString(),
																Thread.CurrentThread.ManagedThreadId);
						break;

					case TraceSeverity.Error:
						success = m_provider.TemplateConnection(ref ConnectionInError,
															    hostName, 
																port,
																principal,
																status.ToString(),
																Thread.CurrentThread.ManagedThreadId);
						break;

					default:
						throw new System.ArgumentOutOfRangeException("status.Severity");
				}

				TraceIfFailed(success);

				return success;
			}

			return true;
		}

		/// <summary>
		/// Chooses the request descriptor from context.Type. The four remote-call types go through
		/// TraceRemoteCall with context.Key as the method name and an empty message. The three
		/// update types go through TraceUpdateRequest. An unlisted type returns false without
		/// writing or logging, while a disabled provider returns true, so false here means an
		/// unknown type or a failed write.
		/// </summary>
		public static bool TraceOperationRequest(ITraceContext context, string serverName, string userName, System.UInt16 handle)
		{
			if (m_provider.IsEnabled())
			{
				switch (context.Type)
				{
					case OperationType.EventsRead:
						return TraceRemoteCall (ref ReadEventsRequest, context.Key, serverName, userName, String.Empty, handle);

					case OperationType.EventsWrite:
						return TraceRemoteCall (ref WriteEventsRequest, context.Key, serverName, userName, String.Empty, handle);

					case OperationType.Metadata:
						return TraceRemoteCall (ref MetadataCRUDRequest, context.Key, serverName, userName, String.Empty, handle);

					case OperationType.Point:
						return TraceRemoteCall (ref PointCRUDRequest, context.Key, serverName, userName, String.Empty, handle);

                    // For the update types, context has to be an UpdateTraceContext. The as cast
                    // yields null for any other type, and reading Producer from null throws
                    // NullReferenceException. The cast is evaluated once for each property read.
                    case OperationType.UpdateRegistration: {
							return TraceUpdateRequest (context.Key, 
													   serverName, 
													   userName, 
													   (context as UpdateTraceContext).Producer, 
													   (context as UpdateTraceContext).ConsumerId, 
													   handle, 
													   ref UpdateRegistrationRequest);
						}

                    case OperationType.UpdateUnregistration: {
							return TraceUpdateRequest (context.Key, 
													   serverName, 
													   userName, 
													   (context as UpdateTraceContext).Producer, 
													   (context as UpdateTraceContext).ConsumerId,
													   handle,
													   ref UpdateUnregistrationRequest);
						}

                    case OperationType.GetUpdate: {
							return TraceUpdateRequest (context.Key,
													   serverName,
													   userName,
													   (context as UpdateTraceContext).Producer, 
													   (context as UpdateTraceContext).ConsumerId,
													   handle, 
													   ref GetUpdateRequest);
						}

					// Reached for any operation type not listed above. Nothing is written and
					// TraceIfFailed is not called.
					default:
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Mirrors TraceOperationRequest for responses. For each operation type it hands that
		/// family's info, warning and error descriptors to TraceRPCResponse or TraceUpdateResponse,
		/// which pick one by severity. For example, OperationType.Point with an Error status ends
		/// as PointCRUDResponseInError (id 114). Unknown types return false, and a disabled
		/// provider returns true without reading context or status.
		/// </summary>
		public static bool TraceOperationResponse(ITraceContext context, string serverName, string userName, IStatus status, System.UInt16 handle)
		{
			if (m_provider.IsEnabled())
			{
				EventDescriptor emptyDescriptor = new EventDescriptor();

				switch (context.Type)
				{
					case OperationType.EventsRead:
						return TraceRPCResponse (context.Key, serverName, userName, status, handle, ref ReadEventsResponse, ref ReadEventsResponseInWarning, ref ReadEventsResponseInError);
						
					case OperationType.EventsWrite:
						return TraceRPCResponse (context.Key, serverName, userName, status, handle, ref WriteEventsResponse, ref WriteEventsResponseInWarning, ref WriteEventsResponseInError);

					case OperationType.Metadata:
						return TraceRPCResponse (context.Key, serverName, userName, status, handle, ref MetadataCRUDResponse, ref MetadataCRUDResponseInWarning, ref MetadataCRUDResponseInError);

					case OperationType.Point:
						return TraceRPCResponse (context.Key, serverName, userName, status, handle, ref PointCRUDResponse, ref PointCRUDResponseInWarning, ref PointCRUDResponseInError);

                    // Carries the same UpdateTraceContext requirement as the update cases in
                    // TraceOperationRequest; the response descriptors come from the
                    // UpdateRegistration family.
                    case OperationType.UpdateRegistration: {
							return TraceUpdateResponse (context.Key,
														serverName,
														userName,
														(context as UpdateTraceContext).Producer,
														(context as UpdateTraceContext).ConsumerId,
														status,
														handle,
													    ref UpdateRegistrationResponse,
													    ref UpdateRegistrationInWarning,
													    ref UpdateRegistrationInError);
						}
                    case OperationType.UpdateUnregistration: {
							return TraceUpdateResponse (context.Key,
														serverName,
														userName,
														(context as UpdateTraceContext).Producer,
														(context as UpdateTraceContext).ConsumerId,
														status,
														handle,
													    ref UpdateUnregistrationResponse,
													    ref emptyDescriptor,
													    ref UpdateUnregistrationInError);
						}

                    // GetUpdate responses choose among GetUpdateResponse (22),
                    // GetUpdateResponseInWarning (213) and GetUpdateResponseInError (113)
                    // according to the status severity.
                    case OperationType.GetUpdate: {
							return TraceUpdateResponse (context.Key,
														serverName,
														userName,
														(context as UpdateTraceContext).Producer,
														(context as UpdateTraceContext).ConsumerId,
														status,
														handle,
													    ref GetUpdateResponse,
													    ref GetUpdateResponseInWarning,
													    ref GetUpdateResponseInError);
						}

					default:
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Writes BufferRegistrationRequest with the caller's message and the current thread id.
		/// There is no IsEnabled gate here; TraceIfFailed reports a failed write.
		/// </summary>
		public static bool TraceBufferRegistrationRequest(string bufferID, string message)
		{
			bool success = m_provider.TemplateBuffer(ref BufferRegistrationRequest,
													 bufferID,
													 message,
													 Thread.CurrentThread.ManagedThreadId);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Information is written as BufferRegistrationResponse (id 15). Every other severity,
		/// Warning and Error alike, falls to the default arm and is written as
		/// BufferRegistrationInError (id 116), so this method never throws on severity.
		/// </summary>
		public static bool TraceBufferRegistrationResponse(string bufferID, IStatus status)
		{
			bool success = false;

			if (m_provider.IsEnabled())
			{
				switch (status.Severity)
				{
					case TraceSeverity.Information:
						success = m_provider.TemplateBuffer(ref BufferRegistrationResponse, 
														    bufferID, 
														    status.ToString(), 
														    Thread.CurrentThread.ManagedThreadId);
						break;

					default:
						success = m_provider.TemplateBuffer(ref BufferRegistrationInError,
															bufferID,
															status.ToString(),
															Thread.CurrentThread.ManagedThreadId);
						break;
				}

				TraceIfFailed(success);
			}

			return success;
		}

		/// <summary>
		/// Counterpart of TraceBufferRegistrationRequest that uses BufferUnregistrationRequest (id
		/// 18) with the same buffer ID, message and thread id payload.
		/// </summary>
		public static bool TraceBufferUnregistrationRequest(string bufferID, string message)
		{
			bool success = m_provider.TemplateBuffer(ref BufferUnregistrationRequest,
													 bufferID,
													 message,
													 Thread.CurrentThread.ManagedThreadId);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Information writes BufferUnregistrationResponse (id 19). Error and Warning both write
		/// BufferUnregistrationInError (id 118), since no warning descriptor exists for buffer
		/// unregistration. Any other severity throws ArgumentOutOfRangeException. A disabled
		/// provider returns true without reading status.
		/// </summary>
		public static bool TraceBufferUnregistrationResponse(string bufferID, IStatus status)
		{
			if (m_provider.IsEnabled())
			{
				bool success = false;
				switch (status.Severity)
				{
					case TraceSeverity.Information:
						success = m_provider.TemplateBuffer(ref BufferUnregistrationResponse, 
															bufferID, 
															status.ToString(), 
															Thread.CurrentThread.ManagedThreadId);
						break;

					case TraceSeverity.Error:
						success = m_provider.TemplateBuffer(ref BufferUnregistrationInError,
															bufferID, 
															status.ToString(), 
															Thread.CurrentThread.ManagedThreadId);
						break;

					case TraceSeverity.Warning:
						success = m_provider.TemplateBuffer(ref BufferUnregistrationInError,
															bufferID, 
															status.ToString(), 
															Thread.CurrentThread.ManagedThreadId);
						break;

					default:
						throw new System.ArgumentOutOfRangeException("status.Severity");
				}

				TraceIfFailed(success);

				return success;
			}

			return true;
		}

		/// <summary>
		/// Writes AssertFail (id 101). The message is passed before the method name to match
		/// TemplateAssert's order, which is the reverse of this method's parameter order.
		/// </summary>
		public static bool TraceAssert(string methodName, string message)
		{
			bool success = m_provider.TemplateAssert(ref AssertFail,
													 message,
													 Thread.CurrentThread.ManagedThreadId,
													 methodName);

			TraceIfFailed(success);

			return success;
		}
		
		/// <summary>
		/// ex.ToString() puts the type, message and stack trace into the message field, and
		/// GetType().Name gives the short type name without its namespace, for example IOException.
		/// A null ex throws NullReferenceException before any write is attempted.
		/// </summary>
		public static bool TracePINetException (Exception ex)
		{
			bool success = m_provider.TemplateError (ref PINetException,
													 Thread.CurrentThread.ManagedThreadId,
													 ex.ToString(),
													 ex.GetType().Name);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Same payload as TracePINetException but with DirectoryProviderException (id 103), so a
		/// consumer tells the two sources apart by event id.
		/// </summary>
		public static bool TraceDirectoryProviderException (Exception ex)
		{
			bool success = m_provider.TemplateError (ref DirectoryProviderException,
													 Thread.CurrentThread.ManagedThreadId,
													 ex.ToString(),
													 ex.GetType().Name);

			TraceIfFailed(success);

			return success;
		}

		public static bool TracePISDKRegExecutionRequest(string methodName, string message)
		{
			return TraceRemoteCall (ref PISDKRegExecutionRequest,
									methodName,
									"PISDKReg.dll",
									WindowsIdentity.GetCurrent().Name,
									message,
									0);
		}

		/// <summary>
		/// Same fixed server, current Windows identity and handle 0 as the request form, written
		/// with PISDKRegExecutionResponse (id 8).
		/// </summary>
		public static bool TracePISDKRegExecutionResponse(string methodName, string message)
		{
			return TraceRemoteCall (ref PISDKRegExecutionResponse,
									methodName,
									"PISDKReg.dll",
									WindowsIdentity.GetCurrent().Name,
									message,
									0);
		}
		
		/// <summary>
		/// Records a session id and a context id with the method and message, stamping the current
		/// thread id. TemplateConnectionDetails wants the ids before the thread id and the strings
		/// last.
		/// </summary>
		public static bool TraceConnectionDetails(string methodName, string message, int sessionID, int contextID)
		{
			bool success = m_provider.TemplateConnectionDetails (ref ConnectionDetails,
															     sessionID,
																 contextID,
																 Thread.CurrentThread.ManagedThreadId,
																 methodName,
																 message);
			TraceIfFailed(success);

			return success;
		}
		
		/// <summary>
		/// Writes PINetWarning (id 201) through TemplateWarning, which takes the method, the
		/// message and then the thread id.
		/// </summary>
		public static bool TracePINetWarning(string methodName, string message)
		{
			bool success = m_provider.TemplateWarning(ref PINetWarning,
													  methodName,
													  message,
													  Thread.CurrentThread.ManagedThreadId);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Writes DisconnectionRequest (id 12) for the calling thread, with userName in the user
		/// slot; there is no IsEnabled gate, and TraceIfFailed reports a failed write.
		/// </summary>
		public static bool TraceDisconnectionRequest(string hostName, Int32 port, string userName, string message)
		{
			bool success = m_provider.TemplateConnection(ref DisconnectionRequest,
														 hostName, 
														 port, 
														 userName, 
														 message, 
														 Thread.CurrentThread.ManagedThreadId);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Chooses the descriptor first and writes once. Information maps to DisconnectionResponse
		/// (13) and Error to DisconnectionInError (121); any other severity throws before a write.
		/// EventDescriptor is a struct, so the switch copies the chosen static into a local, and
		/// the ref passed to TemplateConnection points at that copy rather than at the static
		/// field.
		/// </summary>
		public static bool TraceDisconnectionResponse(string hostName, Int32 port, string userName, IStatus status)
		{
			if (m_provider.IsEnabled())
			{
                EventDescriptor descriptor;

                switch (status.Severity)
                {
                    case TraceSeverity.Information:
                        descriptor = DisconnectionResponse;
                        break;

                    case TraceSeverity.Error:
                        descriptor = DisconnectionInError;
                        break;

                    default:
                        throw new System.ArgumentOutOfRangeException("status.Severity");
                }

				bool success = m_provider.TemplateConnection(ref descriptor,
                                                             hostName,
                                                             port,
                                                             userName,
                                                             status.ToString(),
                                                             Thread.CurrentThread.ManagedThreadId);

				TraceIfFailed(success);

				return success;
			}

			return true;
		}

		/// <summary>
		/// General-purpose verbose event written with the Verbose descriptor (id 30). category
		/// comes first in this method's parameters but last in TemplateGeneric's argument list.
		/// </summary>
		public static bool Trace (string category, string methodName, string message)
		{
			bool success = m_provider.TemplateGeneric(ref Verbose,
													  Thread.CurrentThread.ManagedThreadId,
													  methodName,
													  message,
													  category);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Always uses PISDKRegExecutionResponseInError (id 110) and records ex.Message rather than
		/// ex.ToString(), so no stack trace is kept. It calls TemplateRemoteCall directly in the
		/// template's own order (method, user, message, thread, server, handle) instead of going
		/// through TraceRemoteCall.
		/// </summary>
		public static bool TracePISDKRegOperationResponse(string methodName, Exception ex)
		{
			bool success = m_provider.TemplateRemoteCall(ref PISDKRegExecutionResponseInError,
														 methodName, 
														 WindowsIdentity.GetCurrent().Name, 
														 ex.Message, 
														 Thread.CurrentThread.ManagedThreadId,
														 "PISDKReg.dll", 
														 0);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// lockName fills the message slot of TemplateGeneric. A trace pairs this event with
		/// TraceExitLock by thread id, method name and lock name.
		/// </summary>
		public static bool TraceEnterLock(string category, string methodName, string lockName)
		{
			bool success = m_provider.TemplateGeneric(ref EnterLock,
													  Thread.CurrentThread.ManagedThreadId,
													  methodName,
													  lockName,
													  category);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Same payload as TraceEnterLock with the ExitLock descriptor (id 32). Both lock
		/// descriptors carry keyword 0x10000 and channel 0x00.
		/// </summary>
		public static bool TraceExitLock(string category, string methodName, string lockName)
		{
			bool success = m_provider.TemplateGeneric(ref ExitLock,
													  Thread.CurrentThread.ManagedThreadId,
													  methodName,
													  lockName,
													  category);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Broadcast events record only a session id and an application domain name, with no thread
		/// id. Each broadcast method writes without an IsEnabled gate and then runs TraceIfFailed.
		/// </summary>
		public static bool TraceSessionPreshutdownBroadcastStartEventHandler(int sessionID, string appDomainName)
		{
			bool success = m_provider.TemplateBroadcast(ref SessionPreshutdownBroadcastStartEventHandler,
														sessionID, 
														appDomainName);

			TraceIfFailed(success);

			return success;
		}

		public static bool TraceSessionPreshutdownBroadcastFinishEventHandler(int sessionID, string appDomainName)
		{
			bool success = m_provider.TemplateBroadcast(ref SessionPreshutdownBroadcastFinishEventHandler,
														sessionID, 
														appDomainName);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Start of the collective availability pair (ids 503 and 504). A trace matches Start to
		/// Finish by session id and application domain name.
		/// </summary>
		public static bool TraceCollectiveAvailabilityBroadcastStartEventHandler(int sessionID, string appDomainName)
		{
			bool success = m_provider.TemplateBroadcast(ref CollectiveAvailabilityBroadcastStartEventHandler,
														sessionID, 
														appDomainName);

			TraceIfFailed(success);

			return success;
		}

		public static bool TraceCollectiveAvailabilityBroadcastFinishEventHandler(int sessionID, string appDomainName)
		{
			bool success = m_provider.TemplateBroadcast(ref CollectiveAvailabilityBroadcastFinishEventHandler,
														sessionID, 
														appDomainName);

			TraceIfFailed(success);

			return success;
		}

		public static bool TraceCollectiveStructureBroadcastStartEventHandler(int sessionID, string appDomainName)
		{
			bool success = m_provider.TemplateBroadcast(ref CollectiveStructureBroadcastStartEventHandler,
														sessionID, 
														appDomainName);

			TraceIfFailed(success);

			return success;
		}

		/// <summary>
		/// Last of the six broadcast writers. It closes the collective structure pair opened by
		/// TraceCollectiveStructureBroadcastStartEventHandler, using the next id (506 after 505).
		/// </summary>
		public static bool TraceCollectiveStructureBroadcastFinishEventHandler(int sessionID, string appDomainName)
		{
			bool success = m_provider.TemplateBroadcast(ref CollectiveStructureBroadcastFinishEventHandler,
														sessionID, 
														appDomainName);

			TraceIfFailed(success);

			return success;
		}
		#endregion	// Methods
    }	

}
