namespace OSIsoft.AF.Asset
{
    public sealed partial class AFTable : AFObject, IAFNamedObject
    {
    }
}
