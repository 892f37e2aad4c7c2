using System;
using System.Diagnostics;

namespace OSIsoft.AN.Library
{
	/// <summary>
	/// A stripped down Stopwatch that allows the caller to implement thier own storing of state.
	/// </summary>
	public struct StopwatchSlim
	{
		/// <summary>
		/// Converts Stopwatch counts to TimeSpan ticks of 100 ns; at a 10 MHz counter this is 1.0.
		/// </summary>
		private static readonly double TickFrequency = 1.0e7 / Stopwatch.Frequency;
		/// <summary>
		/// With 10000 ticks per millisecond, a 10 MHz counter gives 0.0001 ms per count.
		/// </summary>
		private static readonly double MillisecondsPerCount = (TickFrequency) / 10000.0;
		/// <summary>
		/// Gets the timestamp in its current state.
		/// </summary>
		/// <returns>int64 timer value.</returns>
		public static long CurrentTimestamp { get { return Stopwatch.GetTimestamp(); } }
		/// <summary>
		/// The start time of the earliest initialized value.
		/// </summary>
		public long StartTimestamp { get; private set; }
		/// <summary>
		/// Gets the elapsed time since the timestamp was itialized in a finite range.
		/// </summary>
		public TimeSpan Elapsed
		{
			get
			{
				// StartTimestamp is zero on a default-made struct, so Elapsed there measures from
				// the counter's origin.
				long elapsedTicks = (long)((Stopwatch.GetTimestamp() - StartTimestamp) * TickFrequency);
				var elapsed = new TimeSpan(elapsedTicks);
				// A negative span, such as from a start stamp taken later than now, reads as
				// TimeSpan.MaxValue.
				if (elapsed < TimeSpan.Zero)
					elapsed = TimeSpan.MaxValue;
				return elapsed;
			}
		}
		/// <summary>
		/// Gets the elapsed milliseconds since the timestamp was itialized in a finite range.
		/// </summary>
		public double ElapsedMilliseconds
		{
			get
			{
				return GetElapsedMilliseconds(StartTimestamp);
			}
		}
		/// <summary>
		/// Initalizes a StopwatchSlim structure with the current timestamp.
		/// </summary>
		/// <returns>StopwatchSlim structure.</returns>
		public static StopwatchSlim StartNew()
		{
			StopwatchSlim slimTimer = new StopwatchSlim();
			slimTimer.StartTimestamp = Stopwatch.GetTimestamp();
			return slimTimer;
		}
		/// <summary>
		/// Gets the elapsed ticks since the timestamp.
		/// </summary>
		/// <param name="startTimestamp">The start before you measure elapsed time.</param>
		/// <returns>Time since we began the measurement in ticks.</returns>
		public static long GetElapsedTicks(long startTimestamp)
		{
			// These are raw Stopwatch counts, not TimeSpan ticks, unless the counter runs at 10
			// MHz.
			return Stopwatch.GetTimestamp() - startTimestamp;
		}
		/// <summary>
		/// Gets the elapsed milliseconds since the timestamp in a finite result range.
		/// </summary>
		/// <param name="startTimestamp">The start before you measure elapsed time.</param>
		/// <returns>Time since we began the measurement in milliseconds.</returns>
		public static double GetElapsedMilliseconds(long startTimestamp)
		{
			var msMeasurement = (Stopwatch.GetTimestamp() - startTimestamp) * MillisecondsPerCount;
			// A negative result becomes double.MaxValue, as Elapsed does.
			if (msMeasurement < 0)
			{
				msMeasurement = double.MaxValue;
			}
			return msMeasurement;
		}
		/// <summary>
		/// Invokes the operation and measures elapsed execution time.
		/// </summary>
		/// <param name="operation">A void method.</param>
		/// <param name="elapsedTime">The return parameter which describes how long the operation took.</param>
		public static void InvokeWithMeasure(Action operation, out TimeSpan elapsedTime)
		{
			var stopwatch = StopwatchSlim.StartNew();
			// A null operation is timed as doing nothing.
			if (operation != null)
			{
				operation();
			}
			elapsedTime = stopwatch.Elapsed;
		}
		/// <summary>
		/// Invokes the operation and measures elapsed execution time.
		/// </summary>
		/// <typeparam name="T">Any arbitrary type.</typeparam>
		/// <param name="operation">A method with a return value.</param>
		/// <param name="elapsedTime">The return parameter which describes how long the operation took.</param>
		/// <returns>The result of the method.</returns>
		public static T InvokeWithMeasure<T>(Func<T> operation, out TimeSpan elapsedTime)
		{
			var stopwatch = StopwatchSlim.StartNew();
			T result = operation == null ? default(T) : operation();
			elapsedTime = stopwatch.Elapsed;
			return result;
		}
	}
}
