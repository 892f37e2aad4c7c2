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
    [Guid("BA451DA1-EA7F-11D3-BDC5-00C04F779EB2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface IPIPersist
    {
        /// <summary>
        /// COM method returning the object state as a BSTR string; the layout is fixed by the
        /// interface Guid.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string Persist();
    }
}
