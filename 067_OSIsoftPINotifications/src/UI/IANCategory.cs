using OSIsoft.AF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// UI Category interface
    /// </summary>
    public interface IANCategory : IANObject, IAFNamedObject
    {
        /// <summary>
        /// Category description
        /// </summary>
        string Description { get; set; }
    }
}
