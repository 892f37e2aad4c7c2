namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// Error codes a data set carries from reading its data (EventDataSetBase.ErrorCode).
    /// </summary>
    public enum ArchiveReadErrorCodes
    {
        NoError = 0,

        /// <summary>The path names more than one data stream.</summary>
        AmbiguousPath = 1001,

        /// <summary>The element has no attribute of that name.</summary>
        AttributeNotFound = 1002
    }
}
