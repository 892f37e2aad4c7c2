/*
 * Lists the two sort directions plus a state meaning no sorting.
 */
namespace OSIsoft.PINotifications.UI
{
    enum ANColumnSortDirection
    {
        Ascending,
        Descending,
        NotSorted,
    }
}
