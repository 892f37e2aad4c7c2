/*
 * Holds four settable values for an interface (file name without extension, service ID, PI server
 * and port); the four-argument constructor only assigns them.
 */
namespace OSIsoft.SMT.Buffering
{
    public class InterfaceInformation
    {
        public InterfaceInformation()
        {
        }
        public InterfaceInformation(string fileWithoutExtension, string serviceID, string piServer, int port)
        {
            FileWithoutExtension = fileWithoutExtension;
            ServiceID = serviceID;
            PIServer = piServer;
            Port = port;
        }

        public string FileWithoutExtension { get; set; }
        public string ServiceID { get; set; }
        public string PIServer { get; set; }
        public int Port { get; set; }
    }
}
