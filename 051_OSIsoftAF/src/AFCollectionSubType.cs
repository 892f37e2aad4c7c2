/*
 * Each sub-type reuses the value of the matching AFCollectionType flag, so a cast between the two
 * enums needs no remapping; None is zero.
 */
namespace OSIsoft.AF;

internal enum AFCollectionSubType
{
    None = 0x0000,
    AllowedParent = (int)AFCollectionType.AllowedParentSubType,
    AllowedChild = (int)AFCollectionType.AllowedChildSubType,
    Indirect = (int)AFCollectionType.IndirectSubType,
    Derived = (int)AFCollectionType.DerivedSubType,
    Reference = (int)AFCollectionType.ReferenceSubType,
}
