using NLog.Fluent;
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using Microsoft.VisualBasic.Devices;

namespace OSIsoft.AN.Library
{
	/// <summary>
	/// Helper class to Get Computer resource usage.
	/// </summary>
	internal class ANComputerInfo : IANComputerInfo
	{
		private readonly object _cpuUsageLock = new object();
		private FILETIME _prevSysKernel;
		private FILETIME _prevSysUser;
		private FILETIME _prevSysIdle;
		private bool _firstTime = true;
		private readonly ComputerInfo _computerInfo = new ComputerInfo();

		private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Fills in a FILETIME structure with information about the amount of time that the system spends: 
        ///  - executing idle threads, 
        ///  - executing kernel-mode threads 
        ///  - executing user-mode threads.
        /// </summary>
        /// <param name="idleTime"></param>
        /// <param name="kernelTime"></param>
        /// <param name="userTime"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool GetSystemTimes(out FILETIME idleTime, out FILETIME kernelTime, out FILETIME userTime);

		/// <inheritdoc />
		public double GetCurrentCPUUsage()
		{
			var currentCPUUsage = -1.00;

			try
			{
				// We call Get SystemTimes to get the current idle, kernel and user times.
				FILETIME sysIdle, sysKernel, sysUser;
				GetSystemTimes(out sysIdle, out sysKernel, out sysUser);

				lock (_cpuUsageLock)
				{
					// This is not our first time diving (prevSysKernel is not null).
					if (!_firstTime)
					{
                        // We get the last time we ran this code
                        // Based on this, and the current info, get the percentage of CPU being used
                        // we take into account the time spend in the idle state, and user/drivers.
                        var systemKernel = SubtractTimes(sysKernel, _prevSysKernel);
						var systemUser = SubtractTimes(sysUser, _prevSysUser);
						var systemIdle = SubtractTimes(sysIdle, _prevSysIdle);

						// On Windows, kernel time already includes idle time, so kernel plus user
						// is the total elapsed time and subtracting idle leaves the busy part.
						// Example: kernel 600 + user 400 with idle 300 gives 70%.
						var systemTimeDifference = systemKernel + systemUser;

						if (systemTimeDifference > 0)
						{
							currentCPUUsage = (100.0 * ((long)systemTimeDifference - (long)systemIdle)) / systemTimeDifference;
						}
					}
                    // Limit the time we have to instantiate objects, just update the
                    // instance of prevSysKernel etc
                    _prevSysKernel = sysKernel;
					_prevSysUser = sysUser;
					_prevSysIdle = sysIdle;
					_firstTime = false;
				}
			}
			catch (Exception e)
			{
				_Logger.Error().Exception(e).Message($"Error while getting Current CPU usage").Write();
				currentCPUUsage = -1.00;
			}
			return currentCPUUsage;
		}

		/// <inheritdoc />
		public double GetCurrentMemoryUsage()
		{
			var currentCPUUsage = -1.00;
			try
			{
				// The result is the used share of physical memory. Example: 16 GB total with 4 GB
				// available gives 75.
				currentCPUUsage = (_computerInfo.TotalPhysicalMemory - _computerInfo.AvailablePhysicalMemory) / (double)_computerInfo.TotalPhysicalMemory * 100;
			}
			catch (Exception e)
			{
				_Logger.Error().Exception(e).Message($"Error while getting Current Memory usage").Write();
				currentCPUUsage = -1.00;
			}
			return currentCPUUsage;
		}

		private static ulong SubtractTimes(FILETIME curTime, FILETIME prevTime)
		{
			var curTimeAsSystemTime = ((ulong)curTime.dwHighDateTime << 32) | (uint)curTime.dwLowDateTime;
			var prevTimeAsSystemTime = ((ulong)prevTime.dwHighDateTime << 32) | (uint)prevTime.dwLowDateTime;
			// The 64-bit values count 100 ns units. Subtraction is unsigned, so the current time
			// must not be earlier than the previous one.
			return curTimeAsSystemTime - prevTimeAsSystemTime;
		}
	}
}
