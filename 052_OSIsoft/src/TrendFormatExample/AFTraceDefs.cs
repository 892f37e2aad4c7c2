/*
 * Exposes a public way to raise a Reset change notification, signalling listeners that the whole
 * trace collection changed.
 */
using OSIsoft.PISymbols.Symbols;
using System.Collections.Specialized;

namespace TrendFormatExample
{
    internal class AFTraceDefs : TraceDefs
    {
        public void UpdateTheTraces()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
