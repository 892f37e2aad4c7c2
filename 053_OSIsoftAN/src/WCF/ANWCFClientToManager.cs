using System;
using System.ServiceModel;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// WCF client for communicating with the manager service host.
    /// </summary>
    internal class ANWCFClientToManager : ANClientToManagerWCFClient, IANWCFClientToManager
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ANWCFClientToManager" /> class.
        /// </summary>
        /// <param name="wcfConfigurator">The WCF configurator.</param>
        public ANWCFClientToManager(IANWCFClientConfigurator<IANClientToManagerWCFContract> wcfConfigurator)
            : base(wcfConfigurator)
        { }

        #endregion Constructor

        #region IANWCFClientToManager Implementation

        /// <summary>
        /// Explicit implementation that forwards to the base ServiceUri.
        /// </summary>
        Uri IANWCFClientToManager.ServiceUri => ServiceUri;

        #endregion IANWCFClientToManager Implementation
    }
}
