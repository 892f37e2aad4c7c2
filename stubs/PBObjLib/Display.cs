// Stand-in for the display program's object library (PBObjLib): the display object that the host hands
// the time range control with its display times (056 DelGetDisplayTimes, ChangeDRDlg). The control
// calls no member of it.
namespace PBObjLib
{
    public interface Display
    {
    }
}
