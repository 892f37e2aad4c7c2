/*
 * A named AF object that reports whether it is checked out to the current user and can be checked
 * in.
 */
using OSIsoft.AF;

internal interface IANTransactableObject : IAFNamedObject
{
    bool IsCheckedOutToMe { get; }

    void CheckIn();
}
