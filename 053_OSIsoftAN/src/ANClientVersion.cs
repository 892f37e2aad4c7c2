namespace OSIsoft.AN
{
    /// <summary>
    ///  Contains the client side contract and version.
    /// </summary>
    internal enum ANClientVersion
    {
        ///<summary>
        /// Used when the client version is unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// Any version of the client prior to the client 2017.
        /// </summary>
        Pre2017,
        /// <summary>
        /// Analysis Service 2017 code.
        /// </summary>
        Client2017,
        /// <summary>
        /// Analysis Service 2017 R2 code.
        /// </summary>
        Client2017R2,
        /// <summary>
        /// Analysis Service 2018 code.
        /// </summary>
        Client2018,
        /// <summary>
        /// Analysis Service 2018 SP2 code.
        /// </summary>
        Client2018SP2,
        /// <summary>
        /// Analysis Service 2018 SP3 code.
        /// </summary>
        Client2018SP3,

        /// <summary>
        /// The analysis service 4.0 clients (2018): from these on, suspended analyses are counted
        /// apart from those in error.
        /// </summary>
        V4_0 = Client2018,
    }
}
