/*
 * Two dialog outcomes; OK is 2, not 1, so never treat it as a boolean.
 */
namespace ValbeNex
{
    public enum ACLDialogResult
    {
        Cancel = 0,
        OK = 2
    }
}
