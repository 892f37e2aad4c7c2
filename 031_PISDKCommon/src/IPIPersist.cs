/*
 * IUnknown-based interface with one method, Persist, which takes no arguments and returns a BSTR
 * string from the implementing object.
 */
namespace PISDKCommon;

using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)256)]
[Guid("BA451DA1-EA7F-11D3-BDC5-00C04F779EB2")]
[InterfaceType((System.Int16)1)]
public interface IPIPersist
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string Persist();
}
