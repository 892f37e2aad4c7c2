/*
 * Supplies a default attribute type plus a PI point type string to go with it.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
    internal interface IDefaultAttributeTypeProvider
    {
        AFType GetOrCreateDefaultAttributeType { get; }
        string DefaultAttributePIPointTypeInfo { get; set; }
    }
}
