using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents a private interface used by COM classes to save state.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If a COM class has custom state needed to be persisted, this class needs to
    /// implement this persistence interface.
    /// </para>
    /// <para>
    /// PISDK is a component-based persistence mechanism for both PISDK (and PI) objects and
    /// at the same time supporting the existing .NET persistence mechanism - XML serialization.
    /// </para>
    /// </remarks>
    [ComImport]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("BA451DA2-EA7F-11D3-BDC5-00C04F779EB2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    internal interface IPIRestorer
    {
        /// <summary>
        /// Rebuilds an object from a string made by IPIPersist.Persist; the string and context are
        /// marshalled as BSTR and COM interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object RestoreObject([In, MarshalAs(UnmanagedType.BStr)] string persistenceData, [In, MarshalAs(UnmanagedType.Interface)] object pnvsContext);
        /// <summary>
        /// Restores servers from persisted data into pServers, reporting problems through pErrors;
        /// the parameter order belongs to the COM vtable and must not change.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RestoreServers([In, MarshalAs(UnmanagedType.BStr)] string persistenceData, [In, MarshalAs(UnmanagedType.Interface)] object pErrors, [In, MarshalAs(UnmanagedType.Interface)] object pnvsContext, [In, MarshalAs(UnmanagedType.Interface)] object pServers);
    }
}
