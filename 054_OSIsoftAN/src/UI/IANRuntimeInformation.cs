/*
 * Observable runtime state: an effective status, an error list and a suspended flag changed by
 * SetSuspended, with UpdateEffectiveStatus to refresh the status.
 */
using System.ComponentModel;

namespace OSIsoft.AN.UI
{
    internal interface IANRuntimeInformation : INotifyPropertyChanged
    {
        ANEffectiveRuntimeStatus EffectiveRuntimeStatus { get; }

        ANObservableCollection<string> Errors { get; }

        bool IsSuspended { get; }

        void UpdateEffectiveStatus();

        void SetSuspended(bool suspended);
    }
}
