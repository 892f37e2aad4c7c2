namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// Shows numbers by the custom mask in Format (a .NET number format, with an optional
    /// parenthesized negative section such as "(0.00)").
    /// </summary>
    public class CustomFormatter : BaseFormatter
    {
        public CustomFormatter()
        {
            FormatType = FormatType.Custom;
        }

        public CustomFormatter(CustomFormatter copy)
            : base(copy)
        {
        }

        public override BaseFormatter DeepCopy()
        {
            return new CustomFormatter(this);
        }
    }
}
