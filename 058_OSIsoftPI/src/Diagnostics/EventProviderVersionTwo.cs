/*
 * Writes typed ETW events through the base EventProvider by building the raw payload by hand. Each
 * Template method first checks IsEnabled for the descriptor's level and keywords. If the event is
 * enabled, it stack-allocates one EventData record per payload field and fills in sizes and
 * addresses. Integer fields point at the method's own parameters, and string arguments are pinned
 * with fixed. The record array is then passed to WriteEvent while those pins are held. The methods
 * keep no state between calls; the only shared value is the provider Guid handed to the base
 * constructor.
 */
namespace OSIsoft.PI.Diagnostics
{
    using System;
    using System.Diagnostics.Eventing;
    using System.Runtime.InteropServices;
#pragma warning disable 1591
    /// <summary>
    /// Adds typed writers to an EventProvider registered under the Guid given to the constructor.
    /// Each writer turns its parameters into a payload laid out field by field in a fixed order.
    /// </summary>
    internal class EventProviderVersionTwo : EventProvider
    {
        // Methods
        internal EventProviderVersionTwo(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Matches the native ETW EVENT_DATA_DESCRIPTOR layout of an 8-byte address, a 4-byte size
        /// and 4 reserved bytes, 16 bytes in all. WriteEvent hands an array of these records
        /// straight to native code, so the offsets and the total size must not change.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 0x10)]
        private struct EventData
        {
            /// <summary>
            /// Stored as ulong rather than a pointer type, so the field is 8 bytes in both 32-bit
            /// and 64-bit processes and the record stays 16 bytes.
            /// </summary>
            [FieldOffset(0)]
            internal ulong DataPointer;
            /// <summary>
            /// Byte count that the native side reads starting at DataPointer.
            /// </summary>
            [FieldOffset(8)]
            internal uint Size;
            /// <summary>
            /// The Template methods never write this field.
            /// </summary>
            [FieldOffset(12)]
            internal int Reserved;
        }

        /// <summary>
        /// Payload order is HostName, Port, UserName, Message, ManagedThreadId. The order of the
        /// records is the order of the payload fields, so reordering them changes how a reader
        /// decodes the event.
        /// </summary>
        internal unsafe bool TemplateConnection(ref EventDescriptor eventDescriptor, string HostName, int Port, string UserName, string Message, int ManagedThreadId)
        {
            // Record count; it sets both the stackalloc size and the count passed to WriteEvent,
            // so both stay in step if a field is added.
            var descriptors = 5;
            // Stays true when the event is disabled, so a skipped write is reported the same way
            // as a successful one.
            bool result = true;

            // When no session listens at this level and keyword mask, nothing is allocated or
            // pinned and the method returns true at once.
            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                // For example, 16 bytes times 5 records gives 80 bytes on the stack. The memory is
                // released when the method returns, so the write has to happen inside this call.
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                // A string field counts one extra UTF-16 character for the null terminator that
                // follows a pinned string's characters. "srv01" has length 5, so the size is (5 +
                // 1) * 2 = 12 bytes, and an empty string gives 2 bytes. A null string throws here
                // before anything is written.
                userData->Size = (uint)((HostName.Length + 1) * 2);
                // Port is a by-value parameter on this method's stack frame, so its address stays
                // valid for the whole call and needs no pinning.
                userData[1].DataPointer = (ulong)(&Port);
                userData[1].Size = 4;
                userData[2].Size = (uint)((UserName.Length + 1) * 2);
                userData[3].Size = (uint)((Message.Length + 1) * 2);
                userData[4].DataPointer = (ulong)(&ManagedThreadId);
                userData[4].Size = 4;

                // Pinning keeps the garbage collector from moving the strings while native code
                // reads them. The char pointers are valid only inside this block, which is why the
                // string addresses and the WriteEvent call sit inside it while the sizes are set
                // outside.
                fixed (char* HostNamePtr = HostName)
                fixed (char* UserNamePtr = UserName)
                fixed (char* MessagePtr = Message)
                {
                    userData->DataPointer = (ulong)HostNamePtr;
                    userData[2].DataPointer = (ulong)UserNamePtr;
                    userData[3].DataPointer = (ulong)MessagePtr;

                    // Uses the base overload that takes a raw record count and pointer. Its
                    // boolean result is returned unchanged to the caller.
                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }

        /// <summary>
        /// Payload order is MethodName, UserName, Message, ManagedThreadId, ServerName,
        /// OperationHandle, for 6 * 16 = 96 bytes of records.
        /// </summary>
        internal unsafe bool TemplateRemoteCall(ref EventDescriptor eventDescriptor, string MethodName, string UserName, string Message, int ManagedThreadId, string ServerName, ushort OperationHandle)
        {
            var descriptors = 6;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->Size = (uint)((MethodName.Length + 1) * 2);
                userData[1].Size = (uint)((UserName.Length + 1) * 2);
                userData[2].Size = (uint)((Message.Length + 1) * 2);
                // The thread id sits between string fields, so its address is set here while the
                // string records get their addresses only after pinning.
                userData[3].DataPointer = (ulong)(&ManagedThreadId);
                userData[3].Size = 4;
                userData[4].Size = (uint)((ServerName.Length + 1) * 2);
                // OperationHandle is a ushort, so this record covers just 2 bytes.
                userData[5].DataPointer = (ulong)(&OperationHandle);
                userData[5].Size = 2;

                fixed (char* MethodNamePtr = MethodName)
                fixed (char* UserNamePtr = UserName)
                fixed (char* MessagePtr = Message)
                fixed (char* ServerNamePtr = ServerName)
                {
                    userData->DataPointer = (ulong)MethodNamePtr;
                    userData[1].DataPointer = (ulong)UserNamePtr;
                    userData[2].DataPointer = (ulong)MessagePtr;
                    userData[4].DataPointer = (ulong)ServerNamePtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }

        /// <summary>
        /// Payload order is Message, ManagedThreadId, MethodName.
        /// </summary>
        internal unsafe bool TemplateAssert(ref EventDescriptor eventDescriptor, string Message, int ManagedThreadId, string MethodName)
        {
            var descriptors = 3;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->Size = (uint)((Message.Length + 1) * 2);
                userData[1].DataPointer = (ulong)(&ManagedThreadId);
                userData[1].Size = 4;
                userData[2].Size = (uint)((MethodName.Length + 1) * 2);

                fixed (char* MessagePtr = Message)
                fixed (char* MethodNamePtr = MethodName)
                {
                    userData->DataPointer = (ulong)MessagePtr;
                    userData[2].DataPointer = (ulong)MethodNamePtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }

        /// <summary>
        /// Payload order is ManagedThreadId, Message, ExceptionType. Here the integer comes first,
        /// so record 0 is complete before any string is pinned.
        /// </summary>
        internal unsafe bool TemplateError(ref EventDescriptor eventDescriptor, int ManagedThreadId, string Message, string ExceptionType)
        {
            var descriptors = 3;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->DataPointer = (ulong)(&ManagedThreadId);
                userData->Size = 4;
                userData[1].Size = (uint)((Message.Length + 1) * 2);
                userData[2].Size = (uint)((ExceptionType.Length + 1) * 2);

                fixed (char* MessagePtr = Message)
                fixed (char* ExceptionTypePtr = ExceptionType)
                {
                    userData[1].DataPointer = (ulong)MessagePtr;
                    userData[2].DataPointer = (ulong)ExceptionTypePtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }

        /// <summary>
        /// This is the largest template: Producer, ID, Message, ManagedThreadId, RPCName,
        /// ServerName, UserName, OperationHandle, giving 8 * 16 = 128 bytes of records and five
        /// pinned strings.
        /// </summary>
        internal unsafe bool TemplateUpdate(ref EventDescriptor eventDescriptor, string Producer, uint ID, string Message, int ManagedThreadId, string RPCName, string ServerName, string UserName, ushort OperationHandle)
        {
            var descriptors = 8;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->Size = (uint)((Producer.Length + 1) * 2);
                // ID is a uint, 4 bytes, read from the parameter's own stack slot.
                userData[1].DataPointer = (ulong)(&ID);
                userData[1].Size = 4;
                userData[2].Size = (uint)((Message.Length + 1) * 2);
                userData[3].DataPointer = (ulong)(&ManagedThreadId);
                userData[3].Size = 4;
                userData[4].Size = (uint)((RPCName.Length + 1) * 2);
                userData[5].Size = (uint)((ServerName.Length + 1) * 2);
                userData[6].Size = (uint)((UserName.Length + 1) * 2);
                // OperationHandle is a ushort, so its size is 2.
                userData[7].DataPointer = (ulong)(&OperationHandle);
                userData[7].Size = 2;

                // All five strings stay pinned together until WriteEvent returns, because the
                // native call reads every record at once.
                fixed (char* ProducerPtr = Producer)
                fixed (char* MessagePtr = Message)
                fixed (char* RPCNamePtr = RPCName)
                fixed (char* ServerNamePtr = ServerName)
                fixed (char* UserNamePtr = UserName)
                {
                    userData->DataPointer = (ulong)ProducerPtr;
                    userData[2].DataPointer = (ulong)MessagePtr;
                    userData[4].DataPointer = (ulong)RPCNamePtr;
                    userData[5].DataPointer = (ulong)ServerNamePtr;
                    userData[6].DataPointer = (ulong)UserNamePtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }

        /// <summary>
        /// Payload order is BufferID, Message, ManagedThreadId.
        /// </summary>
        internal unsafe bool TemplateBuffer(ref EventDescriptor eventDescriptor, string BufferID, string Message, int ManagedThreadId)
        {
            var descriptors = 3;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->Size = (uint)((BufferID.Length + 1) * 2);
                userData[1].Size = (uint)((Message.Length + 1) * 2);
                userData[2].DataPointer = (ulong)(&ManagedThreadId);
                userData[2].Size = 4;

                fixed (char* BufferIDPtr = BufferID)
                fixed (char* MessagePtr = Message)
                {
                    userData->DataPointer = (ulong)BufferIDPtr;
                    userData[1].DataPointer = (ulong)MessagePtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }

        /// <summary>
        /// Payload order is SessionID, ContextID, ManagedThreadId, MethodName, Message. Only the
        /// two trailing strings need pinning.
        /// </summary>
        internal unsafe bool TemplateConnectionDetails(ref EventDescriptor eventDescriptor, int SessionID, int ContextID, int ManagedThreadId, string MethodName, string Message)
        {
            var descriptors = 5;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->DataPointer = (ulong)(&SessionID);
                userData->Size = 4;
                userData[1].DataPointer = (ulong)(&ContextID);
                userData[1].Size = 4;
                userData[2].DataPointer = (ulong)(&ManagedThreadId);
                userData[2].Size = 4;
                userData[3].Size = (uint)((MethodName.Length + 1) * 2);
                userData[4].Size = (uint)((Message.Length + 1) * 2);

                fixed (char* MethodNamePtr = MethodName)
                fixed (char* MessagePtr = Message)
                {
                    userData[3].DataPointer = (ulong)MethodNamePtr;
                    userData[4].DataPointer = (ulong)MessagePtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }

        /// <summary>
        /// Payload order is MethodName, Message, ManagedThreadId, the same shape as TemplateBuffer.
        /// </summary>
        internal unsafe bool TemplateWarning(ref EventDescriptor eventDescriptor, string MethodName, string Message, int ManagedThreadId)
        {
            var descriptors = 3;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->Size = (uint)((MethodName.Length + 1) * 2);
                userData[1].Size = (uint)((Message.Length + 1) * 2);
                userData[2].DataPointer = (ulong)(&ManagedThreadId);
                userData[2].Size = 4;

                fixed (char* MethodNamePtr = MethodName)
                fixed (char* MessagePtr = Message)
                {
                    userData->DataPointer = (ulong)MethodNamePtr;
                    userData[1].DataPointer = (ulong)MessagePtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }

        /// <summary>
        /// Payload order is ManagedThreadId, MethodName, Message, Category.
        /// </summary>
        internal unsafe bool TemplateGeneric(ref EventDescriptor eventDescriptor, int ManagedThreadId, string MethodName, string Message, string Category)
        {
            var descriptors = 4;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->DataPointer = (ulong)(&ManagedThreadId);
                userData->Size = 4;
                userData[1].Size = (uint)((MethodName.Length + 1) * 2);
                userData[2].Size = (uint)((Message.Length + 1) * 2);
                userData[3].Size = (uint)((Category.Length + 1) * 2);

                fixed (char* MethodNamePtr = MethodName)
                fixed (char* MessagePtr = Message)
                fixed (char* CategoryPtr = Category)
                {
                    userData[1].DataPointer = (ulong)MethodNamePtr;
                    userData[2].DataPointer = (ulong)MessagePtr;
                    userData[3].DataPointer = (ulong)CategoryPtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }
            return result;
        }

        /// <summary>
        /// The single 4-byte field has no string, so there is no fixed block and the write follows
        /// straight after the record is filled.
        /// </summary>
        internal unsafe bool TemplateNativeGeneric(ref EventDescriptor eventDescriptor, int ManagedThreadId)
        {
            var descriptors = 1;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->DataPointer = (ulong)(&ManagedThreadId);
                userData->Size = 4;

                result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
            }

            return result;
        }

        /// <summary>
        /// Payload order is managedThreadId, sessionId, response. Only response is pinned.
        /// </summary>
        internal unsafe bool TemplateNativeCreateSession(ref EventDescriptor eventDescriptor, int managedThreadId, int sessionId, string response)
        {
            var descriptors = 3;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->DataPointer = (ulong)(&managedThreadId);
                userData->Size = 4;
                userData[1].DataPointer = (ulong)(&sessionId);
                userData[1].Size = 4;
                userData[2].Size = (uint)((response.Length + 1) * 2);

                fixed (char* responsePtr = response)
                {
                    userData[2].DataPointer = (ulong)responsePtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }

        /// <summary>
        /// Payload order is ManagedThreadId, BufferKey, ReferenceCount. The two integers bracket
        /// the one pinned string.
        /// </summary>
        internal unsafe bool TemplateBufferKey(ref EventDescriptor eventDescriptor, int ManagedThreadId, string BufferKey, int ReferenceCount)
        {
            var descriptors = 3;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->DataPointer = (ulong)(&ManagedThreadId);
                userData->Size = 4;
                userData[1].Size = (uint)((BufferKey.Length + 1) * 2);
                userData[2].DataPointer = (ulong)(&ReferenceCount);
                userData[2].Size = 4;

                fixed (char* BufferKeyPtr = BufferKey)
                {
                    userData[1].DataPointer = (ulong)BufferKeyPtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }

        /// <summary>
        /// Both fields are 4-byte integers (an int and a uint) read from parameter addresses, so
        /// nothing is pinned.
        /// </summary>
        internal unsafe bool TemplateBufferKeyCount(ref EventDescriptor eventDescriptor, int ManagedThreadId, uint Count)
        {
            var descriptors = 2;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->DataPointer = (ulong)(&ManagedThreadId);
                userData->Size = 4;
                userData[1].DataPointer = (ulong)(&Count);
                userData[1].Size = 4;

                result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
            }

            return result;
        }

        /// <summary>
        /// Payload order is SessionID, AppDomainName. AppDomainName is the only field that needs
        /// pinning.
        /// </summary>
        internal unsafe bool TemplateBroadcast(ref EventDescriptor eventDescriptor, int SessionID, string AppDomainName)
        {
            var descriptors = 2;
            bool result = true;

            if (IsEnabled(eventDescriptor.Level, eventDescriptor.Keywords))
            {
                byte* userDataPtr = stackalloc byte[sizeof(EventData) * descriptors];
                EventData* userData = (EventData*)userDataPtr;

                userData->DataPointer = (ulong)(&SessionID);
                userData->Size = 4;
                userData[1].Size = (uint)((AppDomainName.Length + 1) * 2);

                fixed (char* AppDomainNamePtr = AppDomainName)
                {
                    userData[1].DataPointer = (ulong)AppDomainNamePtr;

                    result = WriteEvent(ref eventDescriptor, descriptors, (IntPtr)((void*)userDataPtr));
                }
            }

            return result;
        }
    }
}
