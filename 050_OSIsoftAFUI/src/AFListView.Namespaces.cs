// AFListView.ColumnsAndPIDisplay.cs imports OSIsoft.AF.UI.AFExplorer, the namespace of the AF Explorer plug-in
// library (002, OSIsoft.AF.UI.AFExplorer.dll), which is built on this library and so cannot be
// referenced from it. Nothing in this library uses a type of that namespace; declaring it here
// (without types) lets the using directive resolve. The namespace merges with 002's in programs
// that reference both.
namespace OSIsoft.AF.UI.AFExplorer
{
}
