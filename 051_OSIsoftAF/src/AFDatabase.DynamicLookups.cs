/*
 * Declares the update-step names and two static lookups shared by every AFDatabase; both lookups
 * start with resolvers that return null for any id and predicates that return false.
 */
namespace OSIsoft.AF
{
    public sealed partial class AFDatabase : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFChangedEvent, System.IComparable<AFDatabase>, IAFObjectContext
    {
        /// <summary>
        /// None is the first member, so it is the default value of any unset UpdateAction.
        /// </summary>
        internal enum UpdateAction 
        {
            None,
            ApplyChanges,
            CheckIn,
            UndoCheckOut,
            UndoDatabaseCheckOut,
            UndoSystemCheckOut
        }

        internal static OSIsoft.AF.Support.AFDeferredObjectLookup<OSIsoft.AF.Asset.AFElementTemplate> DynamicTemplateLookup { get; } =
            new OSIsoft.AF.Support.AFDeferredObjectLookup<OSIsoft.AF.Asset.AFElementTemplate>(id => null, obj => false);

        /// <summary>
        /// Unlike the template lookup, the resolver also receives an in-load flag, and each
        /// reference type is mapped to its RawID.
        /// </summary>
        internal static OSIsoft.AF.Support.AFDeferredObjectLookupWithLoad<OSIsoft.AF.Asset.AFReferenceType> DynamicReferenceTypeLookup { get; } =
            new OSIsoft.AF.Support.AFDeferredObjectLookupWithLoad<OSIsoft.AF.Asset.AFReferenceType> ((id, inLoad) => null, refType => refType.RawID, obj => false);
    }
}
