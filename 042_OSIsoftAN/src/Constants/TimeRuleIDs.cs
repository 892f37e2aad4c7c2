/*
 * Holds fixed GUIDs for time rule kinds, held as static readonly because a Guid cannot be declared
 * const.
 */
using System;

namespace OSIsoft.AN.Constants
{
    internal static class TimeRuleIDs
    {
        public static readonly Guid Natural = new Guid("D655F414-9655-4ad6-A615-182FA38200C1");
        public static readonly Guid Periodic = new Guid("adc23b8f-0657-4799-8f09-c4e0937fc7cc");
        public static readonly Guid Update = new Guid("F0FBA2AB-D7A3-4b6f-9EE7-E2CFCE5CCB95");
    }
}
