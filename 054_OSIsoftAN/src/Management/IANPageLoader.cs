/*
 * Loads items of one ANSearchItemType from ANSearchCriteria, asynchronously, either as paged items
 * or as a raw AFObject sequence, and has a ClearItems call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OSIsoft.AF;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management
{
    internal interface IANPageLoader
    {
        ANSearchItemType ItemType { get; }

        Task<IANPagedItems> LoadFromCriteriaAsync(ANSearchCriteria searchCriteria);

        Task<IEnumerable<AFObject>> LoadRawObjectsFromCriteriaAsync(ANSearchCriteria searchCriteria);

        void ClearItems();
    }
}
