/*
 * Routed-event data that hands a TokenizedDocument to handlers of whichever routed event it is
 * raised for.
 */
using System.Windows;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    internal class DocumentTokenizedEventArgs : RoutedEventArgs
    {
        public DocumentTokenizedEventArgs(RoutedEvent routedEvent, TokenizedDocument tokenizedDocument) : base(routedEvent)
        {
                        this.TokenizedDocument = tokenizedDocument;
        }

        public TokenizedDocument TokenizedDocument { get; private set; }
    }
}
