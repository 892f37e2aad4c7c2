/*
 * Pairs an arbitrary value with an optional display-digits count.
 */
using System.Runtime.CompilerServices;

namespace OSIsoft.PINotifications.Formatting
{
    public class ContextualizedValue
    {
        public object Value { get; set; }

        public int? DisplayDigits { get; set; }
    }
}
