/*
 * Six entry keys are numbered 0 to 5, with Unknown last at 5.
 */
namespace OSIsoft.PI.Net
{
	public enum FailedServerBufferConfiguration
	{
		Path,
		ServerID,
		LastAttemptTime,
		NumberOfAttempts,
		Status,
		Unknown
	}
}
