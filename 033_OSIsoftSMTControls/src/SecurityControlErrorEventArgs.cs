/*
 * Event data pairing a server name with an error message, raised by Security when refreshing
 * identities for the Add dialog fails.
 */
using System;

namespace OSIsoft.SMT.Controls
    {
    public class SecurityControlErrorEventArgs : EventArgs
        {
        private string _error;
        private string _server;

        public string Error
            {
            get { return _error; }
            set { _error = value; }
            }

        public string Server
            {
            get { return _server; }
            set { _server = value; }
            }

        /// <summary>
        /// Takes the server before the error, the reverse of the property order.
        /// </summary>
        public SecurityControlErrorEventArgs(string Server, string Error)
            {
            this._server = Server;
            this._error = Error;
            }
        }
    }
