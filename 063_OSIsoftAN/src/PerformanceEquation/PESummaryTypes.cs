/*
 * Defines a set of summary statistics used during evaluation as bit flags, so several summaries
 * can be requested together in a single value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;
using OSIsoft.AN.PerformanceEquation.Parse;
using OSIsoft.AF;
using PE = OSIsoft.AN.PerformanceEquation;
using OSIsoft.AN.PerformanceEquation.Evaluation;
using OSIsoft.AN.PerformanceEquation.SteamFunctions;
using OSIsoft.AF.Time;


namespace OSIsoft.AN.PerformanceEquation
{
    namespace Evaluation
    {
        /// <summary>
        /// Each member is its own power of two, so members combine with bitwise OR; for example
        /// Average | Maximum is 1 + 4 = 5, and None (0) requests no summary.
        /// </summary>
        [FlagsAttribute]
        internal enum PESummaryTypes
        {
            /// <summary>None</summary>
            None = 0,
            /// <summary>Average</summary>
            Average = 1,
            /// <summary>Maximum</summary>
            Maximum = 4,
            /// <summary>Median</summary>
            Median = 8,
            /// <summary>Minimum</summary>
            Minimum = 16,
            /// <summary>Population Standard Deviation</summary>
            PstDev = 64,
            /// <summary>Sample Standard Deviation</summary>
            SstDev = 128,
            /// <summary>Total</summary>
            Total = 256
        };

    }
}
