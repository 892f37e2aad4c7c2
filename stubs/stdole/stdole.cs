// Stand-in for the OLE automation types library (stdole): the picture and font types that the
// interop declarations of 057 (IPictureDisp) and 020 (StdFont) pass across, with no members,
// since no caller uses any.
namespace stdole
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// A picture handed across COM, such as a display's mouse icon or a tab's icon.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPictureDisp
    {
    }

    /// <summary>
    /// A font handed across COM, such as a control's font.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface StdFont
    {
    }
}
