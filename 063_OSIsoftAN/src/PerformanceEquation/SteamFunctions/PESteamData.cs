/*
 * Success result that holds the computed value, which ContinueWith unwraps and hands to the next
 * step.
 */
using System.Diagnostics;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    internal class PESteamData<A> : ISteamData<A>
    {
        [DebuggerStepThrough]
        public PESteamData(A value)
        {
            this.Value = value;
        }

        public A Value { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
    }
}
