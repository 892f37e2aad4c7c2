/*
 * Holds the notifications host name read from stored JSON configuration.
 */
namespace OSIsoft.PINotifications.Client
{
    class ClientConfiguration
    {
        public string HostName { get; set; }
    }
}
