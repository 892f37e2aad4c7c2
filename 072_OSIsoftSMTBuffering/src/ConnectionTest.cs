/*
 * Holds the string fields of a PI connection result for data binding. Status, Authentication and
 * PIIdentities raise PropertyChanged only when their value actually changes, and the raise is
 * posted through Globals.RunOnUIThread. ReadXMLFile rebuilds an instance from XML with
 * XmlSerializer, which relies on the parameterless constructor and public setters.
 */
using System;
using System.ComponentModel;
using System.IO;
using OSIsoft.SMT.Buffering;
using System.Xml;
using OSIsoft.PI.Net;

namespace OSIsoft.SMT.Buffering
{
    public class ConnectionTest : INotifyPropertyChanged
    {
        private enum NodeType
        {
            Unknown,
            Server,
            Port,
            Status,
            Authentication,
            Principals,
            PIIdentities
        };

        /// <summary>
        /// Assigns the backing fields directly, so building an instance raises no change
        /// notifications.
        /// </summary>
        public ConnectionTest(string server, string port, string status, string authentication,string principals, string piIdentities)
        {
            Server = server;
            Port = port;
            _status = status;
            _authentication = authentication;
            Principals = principals;
            _piIdentities = piIdentities;
        }

        /// <summary>
        /// Needed by XmlSerializer in ReadXMLFile.
        /// </summary>
        public ConnectionTest()
        {
        }

        public string Server { get; set; }
        public string Port { get; set; }
        public string Status
        {
            get => _status;
            set
            {
                // String != compares by value, so setting the same text again raises nothing.
                if (value != _status)
                {
                    _status = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        public string Authentication
        {
            get => _authentication;

            set
            {
                if (value != _authentication)
                {
                    _authentication = value;
                    OnPropertyChanged(nameof(Authentication));
                }
            }
        }

        public string Principals { get; set; }

        public string PIIdentities
        {
            get => _piIdentities;

            set
            {
                if (_piIdentities != value)
                {
                    _piIdentities = value;
                    OnPropertyChanged(nameof(PIIdentities));
                }
            }
        }

        public string ServerVersion { get; set; }

        #region Private Variables
        private string _status;
        private string _authentication;
        private string _piIdentities;
        #endregion

        public static ConnectionTest ReadXMLFile(string filename)
        {
            var xmlReaderSettings = new System.Xml.XmlReaderSettings();
            // DTDs are parsed, but entity expansion is capped at 1024 characters. With XmlResolver
            // set to null, external entities and DTDs are not fetched.
            xmlReaderSettings.DtdProcessing = System.Xml.DtdProcessing.Parse;
            xmlReaderSettings.MaxCharactersFromEntities = 1024;
            xmlReaderSettings.XmlResolver = null;
            XmlReader reader = XmlReader.Create(filename, xmlReaderSettings);
            try
            {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(ConnectionTest));
            // Deserialize throws when the root element or content doesn't fit ConnectionTest. The
            // finally block closes the reader in that case too.
            return (ConnectionTest)serializer.Deserialize(reader);

            }
            finally
            {
                reader.Close();
            }
        }

        #region INotifyPropertyChanged
        [System.ComponentModel.Localizable(false)]
        protected void OnPropertyChanged(string name)
        {
            Action a = () =>
            {
                // Reads the handler when the action runs on the UI thread, not when the property
                // was set.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            };

            Globals.RunOnUIThread(a);
        }
        /// <summary>
        /// Property changed event handler
        /// </summary>
        public  event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
