/*
 * Declares the COM interface of the directory object picker: Initialize takes a dsopInitInfo, then
 * InvokeDialog returns the selection as an IDataObject.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace OSIsoft.AF.UI.ActiveDirectory
{
    [ComImport]
    [Guid("0c87e64e-3b7a-11d2-b9e0-00c04fd8dbf7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IDSObjectPicker
    {
        void Initialize([In] ref dsopInitInfo InitInfo);
        void InvokeDialog([In] IntPtr hwndParent, ref IDataObject ppdoSelection);
    }
}
