using System.Diagnostics;

namespace OSIsoft.AN.Library
{
    /// <summary>
    /// Provide information about a process
    /// </summary>
    internal class ANProcessInfo : IANProcessInfo
    {
        /// <summary>
        /// Process instance that must be valid for the lifetime 
        /// of this helper class
        /// Must clean up instance after usage
        /// </summary>
        private readonly Process _process;

        /// <summary>
        /// Use this as the baseline for getting process usage in context to specific point in time
        /// </summary>
        private long _totalTimeTicksAtLastCall;

        /// <summary>
        /// System Time ticks used at last call for getting process usage stats
        /// </summary>
        private long _ticksAtLastCall;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="process"></param>
        public ANProcessInfo(Process process)
        {
            Validate.NotNull(process, nameof(process));
            _process = process;
        }

        /// <inheritdoc />
        public double PercentCPU
        {
            get
            {
                // Ticks are counted from the process start time. The first call compares against
                // zero, so it returns the average over the whole process lifetime.
                var systemTimeTicks = System.DateTime.UtcNow.Ticks - _process.StartTime.ToUniversalTime().Ticks;
                var totalTimeTicks = _process.TotalProcessorTime.Ticks;
                // This is not divided by the processor count, so a busy multi-core process can
                // report more than 100. Example: 2 s of CPU over 1 s of wall time gives 200.
                var percent = (totalTimeTicks - _totalTimeTicksAtLastCall) / (double)(systemTimeTicks - _ticksAtLastCall);
                _totalTimeTicksAtLastCall = totalTimeTicks; 
                _ticksAtLastCall = systemTimeTicks;
                // Calls are not synchronized; concurrent callers share and overwrite the baseline.
                return percent * 100;
            }
        }

        /// <inheritdoc />
        public double PrivateMemoryMB
        {
            get
            {
                long bytes = 0;
                try
                {
                    // If the platform doesn't support this value, 0 MB is reported rather than an
                    // error.
                    bytes = _process.PrivateMemorySize64;
                }
                catch (System.PlatformNotSupportedException)
                {
                }

                // Convert bytes to megabytes.
                return bytes / 1024.0 / 1024.0;
            }
        }

        /// <inheritdoc />
        public double VirtualMemoryMB
        {
            get
            {
                long bytes = 0;
                try
                {
                    // If the platform doesn't support this value, 0 MB is reported here too.
                    bytes = _process.VirtualMemorySize64;
                }
                catch (System.PlatformNotSupportedException)
                {
                }

                // Convert bytes to megabytes.
                return bytes / 1024.0 / 1024.0;
            }
        }


        /// <inheritdoc />
        public void Refresh() => _process.Refresh();
    }
}
