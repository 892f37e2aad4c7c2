/*
 * Exposes an AFValue as an object, a string, an integer or an enumeration value for discrete
 * aggregation. Ordering comes from ComparableConverter<AFValue>, which needs AFValue to implement
 * IComparable<AFValue>. The selectors are explicit interface implementations, so they are reached
 * only through the interfaces, for example via GetImplicitValueConverter.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Aggregate;
using OSIsoft.AF.Data.Measurement;

namespace OSIsoft.AF.Data
{
    internal sealed class DiscreteValueConverter : ComparableConverter<AFValue>,
                                     IFieldSelector<AFValue, object>, 
                                     IFieldSelector<AFValue, string>, 
                                     IFieldSelector<AFValue, int>,
                                     IFieldSelector<AFValue, AFEnumerationValue>
    {
        public DiscreteValueConverter()
        {
        }

        #region IFieldSelector<AFValue, *>
        string IFieldSelector<AFValue, string>.Select(AFValue item)
        {
            return item.ToString();
        }

        AFEnumerationValue IFieldSelector<AFValue, AFEnumerationValue>.Select(AFValue item)
        {
            // A value that is not an enumeration value gives null rather than throwing.
            return item.Value as AFEnumerationValue;
        }

        int IFieldSelector<AFValue, int>.Select(AFValue item)
        {
            // Relies on AFValue's own integer conversion for the underlying value.
            return item.ValueAsInt32();
        }

        object IFieldSelector<AFValue, object>.Select(AFValue item)
        {
            return item.Value;
        }
        #endregion
    }
}
