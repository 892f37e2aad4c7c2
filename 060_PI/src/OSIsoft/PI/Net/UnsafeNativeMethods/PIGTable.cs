/*
 * Declares native reads over table records. GetRecords returns a change counter and a records
 * handle, and GetMapping, GetIdentity and GetSetSettings unpack one record's fields through out
 * parameters. GetMapping and GetIdentity wrap private imports that receive the display record id
 * as a 32-bit int and widen it to long for callers. Text fields come back as raw sbyte pointers
 * into native memory, and nothing here copies them.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    #region PIGTable class functions

    [SuppressUnmanagedCodeSecurity()]
    internal class PIGTable
    {
        /// <summary>
        /// The bool result is marshaled from a 4-byte Win32 BOOL; changeCounter and records are
        /// written by native code.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIGTable_GetRecords", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetRecords(IntPtr result, out uint changeCounter, out IntPtr records);

        // out variables for GetMapping call
        //   PImap_t*    record 
        //   char**      description
        //   char**      identity
        //   LONG*       type
        //   LONG*       flags
        //   int*        displayRecordId
        //   char**      principalDisplay
        //   char**      principal
        //   char**      displayRecordName

        [DllImport("PIInterop", EntryPoint = "PIGTable_GetMapping", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void GetMappingNative(IntPtr record, out sbyte* description, 
            out sbyte* identity, out int type, out int flags, 
            out int displayRecordId, out sbyte* principalDisplay, out sbyte* principal, out sbyte* displayRecordName);

        /// <summary>
        /// Calls GetMappingNative and widens its 32-bit id to long, because passing an out long
        /// straight to the import would give native code an 8-byte slot for a 4-byte write.
        /// </summary>
        public unsafe static void GetMapping(IntPtr record, out sbyte* description, 
            out sbyte* identity, out int type, out int flags, 
            out long displayRecordId, out sbyte* principalDisplay, out sbyte* principal, out sbyte* displayRecordName)
        {
            // A local 32-bit slot that matches what the native function writes.
            int id;
            GetMappingNative(record, out description, out identity, out type, out flags, out id, out principalDisplay, out principal, out displayRecordName);
            // The implicit conversion sign-extends, so 42 becomes 42L and -1 stays -1L.
            displayRecordId = id;
        }

        // out variables for GetIdentity call
        // PIident* record, 
        // char** description
        // LONG* type
        // LONG* flags
        // LONG* displayRecordId
        // LONG* invalidFlags
        // char** displayRecordName

        [DllImport("PIInterop", EntryPoint = "PIGTable_GetIdentity", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void GetIdentityNative(IntPtr record, out sbyte* description, out int type, out int flags, out int displayRecordId, out int invalidFlags, out sbyte* displayRecordName);

        /// <summary>
        /// Applies the same widening as GetMapping to GetIdentityNative's id; every other out value
        /// passes straight through.
        /// </summary>
        public unsafe static void GetIdentity(IntPtr record, out sbyte* description, out int type, out int flags, out long displayRecordId, out int invalidFlags, out sbyte* displayRecordName)
        {
            int id;
            GetIdentityNative(record, out description, out type, out flags, out id, out invalidFlags, out displayRecordName);
            displayRecordId = id;
        }

        /// <summary>
        /// The result stays a raw int instead of being marshaled to bool, so it keeps whatever
        /// value native code returns.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "PIGTable_IsWriteOperation", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IsWriteOperation(uint operation);
        // out variables for GetSetSettings call
        // PISet_t* record
        // char** setName
        // char** description
        // u_int32* archiveSize
        // u_int32* shiftType
        // u_int32* shiftOffset
        // u_int32* shiftParameter
        // u_int32* shiftPeriodCount
        // time_offset_t* timezone
        // u_int32* futureLimit

        [DllImport("PIInterop", EntryPoint = "PIGTable_GetSetSettings", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void GetSetSettings(IntPtr record, out sbyte* setName, out sbyte* description, out uint archiveSize, out uint shiftType, out uint shiftOffset, out uint shiftParameter, out uint shiftPeriodCount, out IntPtr timezone, out uint futureLimit);
    }

    #endregion
}
