namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// The name column an exported row of results shows: the server, the full path or the last
    /// part of the path.
    /// </summary>
    public enum Field
    {
        Server,
        FullPath,
        PartialPath
    }
}
