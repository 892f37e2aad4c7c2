// Stand-in for the ActiveX Data Objects interop library (ADODB): the record set that 057's data
// set interfaces take in UpdateData, with no members, since no caller uses any.
namespace ADODB
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// A set of records handed across COM.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Recordset
    {
    }
}
