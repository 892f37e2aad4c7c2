using System;

namespace OSIsoft.AN.Constants
{
    /// <summary>
    /// Time rule IDs
    /// </summary>
    static class TimeRuleIDs
    {
        /// <summary>
        /// Output Time - Natural time rule ID
        /// </summary>
        public static readonly Guid Natural = new Guid("D655F414-9655-4ad6-A615-182FA38200C1");

        /// <summary>
        /// Output Time - Periodic time rule ID
        /// </summary>
        public static readonly Guid Periodic = new Guid("adc23b8f-0657-4799-8f09-c4e0937fc7cc");

        /// <summary>
        /// Output Time - Update interval time rule ID
        /// </summary>
        public static readonly Guid Update = new Guid("F0FBA2AB-D7A3-4b6f-9EE7-E2CFCE5CCB95");
    }
}
