/*
 * A filter type shown under a display name with its ANFilteredGroup list and an IsLoading flag;
 * ReloadAsync refills it from a database and service context with cancellation.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF;

namespace OSIsoft.AN.Management
{
    internal interface IANFilterTypeViewModel : INotifyPropertyChanged
    {
        string DisplayName { get; }

        IEnumerable<ANFilteredGroup> Groups { get; }

        bool IsLoading { get; }

        Task ReloadAsync(AFDatabase database, object serviceContext, CancellationToken cancellationToken);
    }
}
