namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// How a number is shown: in general form, with the data's display digits (Database, and
    /// EnhancedDatabase with group separators for large numbers) or by a custom mask.
    /// </summary>
    public enum FormatType
    {
        General,
        Database,
        EnhancedDatabase,
        Custom
    }
}
