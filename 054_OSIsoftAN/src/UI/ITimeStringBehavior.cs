/*
 * A time held as text and as an optional DateTime, both read-only.
 */
using System;

namespace OSIsoft.AN.UI
{
    internal interface ITimeStringBehavior
    {
        string TimeString { get; }

        DateTime? DateTime { get; }
    }
}
