namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// Trace set properties that name where a data set's data comes from, by their display
    /// context names; the values are the data access property codes (PropertyType) they are
    /// stored under in a trace set's Properties.
    /// </summary>
    public enum Properties
    {
        /// <summary>The data server (PropertyType.ServerName).</summary>
        pi_server = 13,

        /// <summary>The tag (PropertyType.TagName).</summary>
        tag = 14,

        /// <summary>The conditions the data was found by, such as an event frame search (PropertyType.Filter).</summary>
        Conditions = 22,

        /// <summary>The element the data belongs to (PropertyType.ModContext).</summary>
        Scope = 81,

        /// <summary>The path of the data stream (PropertyType.PathName).</summary>
        Path = 82,

        /// <summary>The data stream's name (PropertyType.DatasetName).</summary>
        stream = 91
    }
}
