/*
 * Holds one Windows service's details as an XML-serializable record, taking the name, display name
 * and status from a ServiceController and the image path, startup type and account from the
 * caller.
 */
using System;
using System.ServiceProcess;
using System.Xml.Serialization;

namespace OSISoft.PISDKDiagnostics
{
    [Serializable()]
    public class PIService
    {
        [XmlAttribute()]
        public String Name;
        [XmlAttribute()]
        public String DisplayName;
        [XmlAttribute()]
        public String ImageFile;
        [XmlAttribute()]
        public ServiceControllerStatus Status;
        [XmlAttribute()]
        public String StartupType;
        [XmlAttribute()]
        public String ServiceAccount;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances when reading XML.
        /// </summary>
        public PIService() { }

        public PIService(ServiceController svcctl, String imagePath, String startType,
            String defAccount)
        {
            ImageFile = imagePath;
            Name = svcctl.ServiceName;
            // Status is read once here, so it does not follow later service state changes.
            Status = svcctl.Status;
            DisplayName = svcctl.DisplayName;
            StartupType = startType ;
            ServiceAccount = defAccount;
        }
    }
}
