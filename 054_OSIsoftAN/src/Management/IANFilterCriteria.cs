/*
 * Filter criteria for one ANSearchItemType that load from an AF database and a service context,
 * with cancellation, and expose the resulting ANSearchCriteria with change notification.
 */
using System.ComponentModel;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management
{
    internal interface IANFilterCriteria : INotifyPropertyChanged
    {
        ANSearchItemType ItemType { get; }

        ANSearchCriteria SearchCriteria { get; }

        void LoadFromContext(AFDatabase database, object serviceContext, CancellationToken cancellationToken);

        void RaiseSearchCriteriaChanged();
    }
}
