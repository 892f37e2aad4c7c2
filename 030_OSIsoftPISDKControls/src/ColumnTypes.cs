namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// How ListViewColumnSorter compares the texts of a column; a column without a type, or of
    /// another type, is compared as text.
    /// </summary>
    public enum ColumnTypes
    {
        Numeric,
        DateTime,
        Version,
        PercentageString,
        FileSize
    }
}
