/*
 * IUnknown-based interface with one SlimFast call whose only parameter, Reserved, defaults to 0,
 * so callers may leave it out.
 */
namespace PISDKCommon;

using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)256)]
[Guid("AE619C61-1793-11D2-80EE-00A0240B7FDC")]
[InterfaceType((System.Int16)1)]
public interface ISlimFast
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SlimFast([In()] int Reserved = 0);
}
