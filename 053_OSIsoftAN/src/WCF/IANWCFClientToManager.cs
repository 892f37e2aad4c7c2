namespace OSIsoft.AN.WCF
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface to a channel which uses the IANClientToManagerWCFContract interface.
    /// This is a convenience for web/plugin clients to obtain a service URI and go.
    /// </summary>
    internal interface IANWCFClientToManager : IANClientToManagerWCFContract
    {
        /// <summary>
        /// Gets the Service URI being used by this channel.
        /// </summary>
        Uri ServiceUri { get; }

        /// <summary>
        /// Returns true if the specified user/domain can authenticate, false if not, or null
        /// should some part of the authentication flow return inconclusive results.
        /// </summary>
        /// <param name="getCredential">The credentials used to connect to the service</param>
        Task<bool?> AuthenticateAsync(Func<string, System.Net.NetworkCredential> getCredential);
    }
}
