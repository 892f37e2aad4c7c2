/*
 * Carries a trust's details, the server name and a create-new flag, plus a Cancel flag that
 * handlers can set. Every value, including the constructor's, can be replaced through its setter.
 */
using System;

namespace OSIsoft.SMT.Controls.Mappings {
    /// <summary>
    /// Event data for confirming the details of a trust.
    /// </summary>
    public class TrustOkEventArgs : EventArgs {
        bool _cancel;
        string _piServer;
        Trust _trustDetails;
        bool _createNew;

        public TrustOkEventArgs(string PIServer, Trust TrustDetails, bool CreateNew) {
            _piServer = PIServer;
            _trustDetails = TrustDetails;
            _createNew = CreateNew;
        }

        public bool CreateNew { get { return _createNew; } set { _createNew = value; } }
        /// <summary>
        /// Cancel is not set by the constructor, so it starts false.
        /// </summary>
        public bool Cancel { get { return _cancel; } set { _cancel = value; } }
        public Trust TrustDetails {get {return _trustDetails;} set {_trustDetails=value;}}
        public string PIServer      {get{return _piServer;} set{_piServer=value;}}
    }
}
