/*
 * Holds a settable item type and a configuration-database flag alongside an IANFilterCriteria,
 * with property change notification.
 */
using System.ComponentModel;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management
{
    internal interface IANFilterCriteriaProvider : INotifyPropertyChanged
    {
        ANSearchItemType ItemType { get; set; }

        IANFilterCriteria FilterCriteria { get; }

        bool IsConfigurationDB { get; set; }
    }
}
