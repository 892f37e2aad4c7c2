namespace OSIsoft.AF.Asset
{
    public sealed partial class AFTableConnection : AFObject, IAFNamedObject
    {
    }
}
