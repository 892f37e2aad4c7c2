/*
 * Choice between not replacing and replacing; NoReplace is value zero and so the default.
 */
namespace OSIsoft.AN.UI
{
    public enum RecalculationMode
    {
        NoReplace,
        Replace
    }
}
