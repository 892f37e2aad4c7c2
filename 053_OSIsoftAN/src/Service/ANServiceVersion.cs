namespace OSIsoft.AN.Service
{
    /// <summary>
    /// This class defines service versions.
    /// These versions are used in methods handling changes between minor releases
    /// </summary>
    internal enum ANServiceVersion
    {
        /// <summary>
        /// This version of an Analysis Engine Service represents Analysis 2014 behavior
        /// </summary>
        Analysis2014,

        /// <summary>
        /// This version of an Analysis Engine Service represents Analysis 2014 R2 behavior
        /// </summary>
        Analysis2014R2,

        /// <summary>
        /// This version of an Analysis Engine Service represents Analysis 2015 behavior
        /// </summary>
        Analysis2015,

        /// <summary>
        /// This version of an Analysis Engine Service represents Analysis 2015 R2 behavior
        /// </summary>
        Analysis2015R2,

        /// <summary>
        /// This version of an Analysis Engine Service represents Analysis 2016 R2 behavior
        /// </summary>
        Analysis2016R2,

        /// <summary>
        /// This version of an Analysis Engine Service represents Analysis 2017 behavior
        /// </summary>
        Analysis2017,

        /// <summary>
        /// This version of an Analysis Engine Service represents Analysis 2017 R2 behavior
        /// </summary>
        Analysis2017R2,

        /// <summary>
        /// This version of an Analysis Engine Service represents Analysis 2018 behavior
        /// </summary>
        Analysis2018,

        /// <summary>
        /// This version of an Analysis Engine Service represents Analysis 2018 SP2 behavior
        /// </summary>
        Analysis2018SP2,

        /// <summary>
        /// This version of an Analysis Engine Service represents Analysis 2018 SP3 behavior
        /// </summary>
        Analysis2018SP3,

        /// <summary>
        /// No service answered, so its version is not known (below every version; the management UI).
        /// </summary>
        Unavailable = -1,
    }
}
