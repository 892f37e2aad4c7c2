/*
 * Sort state of a column; NotSorted is last, so the default value is Ascending.
 */
namespace OSIsoft.AN.UI
{
    internal enum ANColumnSortDirection
    {
        Ascending,
        Descending,
        NotSorted
    }
}
