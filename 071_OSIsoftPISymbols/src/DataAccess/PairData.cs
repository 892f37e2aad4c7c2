namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// The events of two data sets at one time: First from the x set, Second from the y set.
    /// </summary>
    public class PairData<TEventData>
    {
        public PairData(TEventData first, TEventData second)
        {
            First = first;
            Second = second;
        }

        public TEventData First { get; private set; }

        public TEventData Second { get; private set; }
    }
}
