/*
 * Extension checks on an AFValue payload: any array, or specifically an AFValue array; a null
 * value or payload yields false.
 */
using OSIsoft.AF.Asset;

namespace OSIsoft.AN
{
    internal static class DisplayValueHelper
    {
        public static bool IsArray(this AFValue value)
        {
            return value?.Value?.GetType()?.IsArray == true;
        }

        public static bool IsAFValueArray(this AFValue value)
        {
            return value?.Value?.GetType()?.IsArray == true && value.Value is AFValue[];
        }
    }
}
