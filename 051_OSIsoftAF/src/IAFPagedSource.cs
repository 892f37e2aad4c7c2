/*
 * The page provider that IAFPagedCollection receives through SetSource.
 */
namespace OSIsoft.AF;

internal interface IAFPagedSource<T> where T : AFObject
{
    IAFCollectionPage<T> GetItemsPage(int page, bool loadFromServer);
}
