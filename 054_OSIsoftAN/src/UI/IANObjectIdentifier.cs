/*
 * Resolves an untyped AF object to its AFIdentity and its database information.
 */
using OSIsoft.AF;

namespace OSIsoft.AN.UI
{
    internal interface IANObjectIdentifier
    {
        AFIdentity GetIdentity(object afObject);

        IANDatabaseInfo GetDatabaseInfo(object afObject);
    }
}
