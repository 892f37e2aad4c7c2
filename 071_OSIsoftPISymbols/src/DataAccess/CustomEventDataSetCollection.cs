using OSIsoft.PIDataServices.DataAccess;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// CustomEventDataSetCollection
    /// </summary>
    public class CustomEventDataSetCollection : EventDataSetCollectionBase<EventDataVisual, SymbolEventDataSet>
    {
        /// <summary>
        /// Construction a new CustomEventDataSetCollection
        /// </summary>
        public CustomEventDataSetCollection()
        {
        }
    }
}
