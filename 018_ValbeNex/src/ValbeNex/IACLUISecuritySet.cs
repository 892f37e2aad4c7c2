/*
 * A COM interface derived from IUnknown, identified by a fixed GUID, that exposes one
 * parameterless callback.
 */
using System.Runtime.InteropServices;

namespace ValbeNex
{
    [GuidAttribute("9BA5809D-AFF5-45ea-9E92-127646391906")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IACLUISecuritySet
    {
        void SecuritySet();
    }
}
