/*
 * Null-safe checks on an AFValue's payload: IsArray is true for any array, IsAFValueArray only for
 * an AFValue[].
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
            return value != null && value.Value?.GetType()?.IsArray == true && value.Value is AFValue[];
        }
    }
}
