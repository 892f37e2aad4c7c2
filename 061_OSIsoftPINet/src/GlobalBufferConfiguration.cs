/*
 * Eight entry keys are numbered 0 to 7, with Unknown last at 7.
 */
namespace OSIsoft.PI.Net
{
	public enum GlobalBufferConfiguration
	{
		IsBuffering,
		IsApiBuffering,
		RegCheckInterval,
		FlushCycle,
		PauseRate,
		StartUpWait,
		QueueCapacitySamplePeriod,
		Unknown
	}
}
