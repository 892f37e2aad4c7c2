namespace OSIsoft.AF
{
    /// <summary>
    /// Used to determine the type of operation when calling AFSecurity.WriteToStream or
    /// AFSecurity.ExportSecurity or AFOutputSecuritySettings.
    /// </summary>
    public enum AFSecurityOperation : byte
    {
        /// <summary>
        /// An operation that will replace all security related items.
        /// </summary>
        Replace = 0,

        /// <summary>
        /// An operation that will update all security related items.
        /// </summary>
        Update = 4,

        /// <summary>
        /// An operation that will merge all existing security related items with the incoming ones.
        /// </summary>
        Merge = 1,

        /// <summary>
        /// An operation that will only update security information.
        /// </summary>
        NoReplace = 2,
    }
}
