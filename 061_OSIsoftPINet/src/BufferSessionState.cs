/*
 * Ten session states are stored in one byte and numbered from 0, so Offline is the default.
 */
namespace OSIsoft.PI.Net
{
	public enum BufferSessionState : byte
	{
		Offline,
		Dismounted,
		SendError,
		Connecting,
		Disconnected,
		NotPosting,
		Connected,
		Registered,
		SendingData,
		QueueError
	}
}
