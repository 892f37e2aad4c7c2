namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// What a view window clips its content to: the whole display, the window itself, or nothing.
    /// </summary>
    public enum Crop
    {
        Display,
        Window,
        None
    }
}
