using System;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// A collection that tells when a batch of updates is complete.
    /// </summary>
    public interface IObservableCollectionEx
    {
        event EventHandler OnUpdatesComplete;

        void FireUpdatesCompleteEvent();
    }
}
