using System;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.AN.PerformanceEquation.ViewModel
{
    /// <summary>
    /// The enum type for Time Range Type in the Test dialog for Performance Equation
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
    internal enum TimeTrueTypeEnum
    {
        /// <summary>Clock</summary>
        clock,
        /// <summary>Natural</summary>
        natural
    }
}
