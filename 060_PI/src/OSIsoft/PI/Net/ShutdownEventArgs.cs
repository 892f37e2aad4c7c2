/*
 * Carries the session and producer IDs for a shutdown event; both are fixed at construction.
 */
namespace OSIsoft.PI.Net
{
	internal class ShutdownEventArgs
	{
		public int SessionID { get; private set; }
		public int ProducerID { get; private set; }

		public ShutdownEventArgs(int sessionID, int producerID)
		{
			SessionID = sessionID;
			ProducerID = producerID;
		}
	}
}
