/*
 * Carries the trace level passed to the recalculation processor. It is built either from a level
 * or from a command-line argument array. The level is stored as an int so that
 * GetCommandLineArguments and the string[] constructor round-trip it: the number written out as
 * text parses back to the same value.
 */
using System;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Configuration for the Recalculation Processor.
    /// </summary>
    internal class ANRecalculationProcessorConfiguration
    {
        private int _defaultTraceLevel;

        public ANRecalculationProcessorConfiguration(string[] args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args", "Recalculation processor arguments must contain default trace level");
            }

            if (args.Length == 0)
            {
                throw new ArgumentException("At least one argument is required", "args");
            }

            // Only the first argument is read and any further ones are ignored. Any integer is
            // accepted, even one matching no defined level.
            if (!int.TryParse(args[0], out _defaultTraceLevel))
            {
                throw new ArgumentException(string.Format("Invalid trace level {0}", args[0]), "args");
            }
        }

        public ANRecalculationProcessorConfiguration(AFTraceSwitchLevel defaultTraceLevel)
        {
            _defaultTraceLevel = (int)defaultTraceLevel;
        }

        public AFTraceSwitchLevel DefaultTraceLevel
        {
            get { return (AFTraceSwitchLevel)_defaultTraceLevel; }
        }
        
        public string GetCommandLineArguments()
        {
            return string.Format("{0}", _defaultTraceLevel);
        }
    }
}
