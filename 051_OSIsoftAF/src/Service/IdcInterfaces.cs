/*
 * Declares the internal interfaces through which the service's data-contract classes are read:
 * small header views carry identity, parent, order, path, check-out, security, version and timing
 * fields, while the composite views (base element, element, event frame, notification objects) add
 * typed collections and find-by-Guid lookups. A contract class implements several header views at
 * once, as dcAttribute does with IdcObjectData, IdcObjectHeader and IdcParentIDHeader, often by
 * explicit members that forward to its own serialized properties.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Service
{
    // The views that the client code takes on the data contracts. Each member is the one that the
    // dc* classes implement explicitly (or publicly) and that the client code reads through the view.

    internal interface IdcObjectHeader
    {
        /// <summary>
        /// Implementers return a fixed kind rather than stored data: dcAttribute always yields
        /// AFIdentity.Attribute and dcAttributeCategory always yields AFIdentity.CategoryAttribute,
        /// so the value tells which contract sits behind the view.
        /// </summary>
        AFIdentity AFIdentity { get; }
        /// <summary>
        /// In dcAttribute and dcAttributeCategory this reads and writes the contract's ID property,
        /// so setting it here changes the serialized ID.
        /// </summary>
        Guid UniqueID { get; set; }
        /// <summary>
        /// dcAttributeCategory returns an empty string and discards any assignment, so a Name
        /// written through this view is not kept by every implementer.
        /// </summary>
        string Name { get; set; }
    }

    internal interface IdcObjectData
    {
        /// <summary>
        /// dcAttribute returns itself here, so the header and the data object can be the same
        /// instance and changes through either view are shared.
        /// </summary>
        IdcObjectHeader Header { get; }
    }

    internal interface IdcParentIDHeader
    {
        /// <summary>
        /// dcAttribute forwards this to its serialized ParentID property.
        /// </summary>
        Guid ParentID { get; set; }
    }

    internal interface IdcOrderHeader
    {
        int Order { get; set; }
    }

    internal interface IdcPathHeader : IdcObjectHeader
    {
        string Path { get; set; }
        /// <summary>
        /// Sits next to the inherited AFIdentity member; the two are separate members, and nothing
        /// here requires them to agree.
        /// </summary>
        AFIdentity Identity { get; }
    }

    internal interface IdcTransactableHeader
    {
        DateTime CreationDate { get; set; }
        bool IsSystemDefined { get; set; }
    }

    internal interface IdcCheckOutInfoHeader
    {
        bool IsCheckedOutToMe { get; set; }
        string CheckOutUserName { get; set; }
        string CheckOutMachineName { get; set; }
        DateTime CheckOutTime { get; set; }
        DateTime ModifyDate { get; set; }
        int RevisionNumber { get; set; }
    }

    internal interface IdcSecurityHeader
    {
        dcSecurityRights Security { get; set; }
        long SecurityDescriptorID { get; set; }
        string AccessControlList { get; set; }
        int SecurityOwnerId { get; set; }
    }

    internal interface IdcVersionHeader : IdcObjectHeader
    {
        Guid VersionID { get; set; }
        string Comment { get; set; }
        string Creator { get; set; }
        /// <summary>
        /// Has the same name and type as IdcTransactableHeader.CreationDate, so a class
        /// implementing both views can back them with one property or split them with explicit
        /// implementations.
        /// </summary>
        DateTime CreationDate { get; set; }
        string Modifier { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ObsoleteDate { get; set; }
        DateTime IneffectiveDate { get; set; }
        bool HasMultipleVersions { get; set; }
    }

    internal interface IdcAnnotatedHeader
    {
        bool IsAnnotated { get; set; }
    }

    internal interface IdcCategoryHeader
    {
        string Description { get; set; }
        Guid DatabaseID { get; set; }
        dcCategoryType TypeOfCategory { get; set; }
    }

    internal interface IdcBaseElementHeader : IdcObjectHeader
    {
        string Description { get; set; }
        Guid DatabaseID { get; set; }
        dcBaseElementType TypeOfElement { get; set; }
        Guid PrimaryTemplateID { get; set; }
        string CategoriesString { get; set; }
        Guid DefaultAttributeID { get; set; }
        Guid DefaultInputPortID { get; set; }
        Guid DefaultOutputPortID { get; set; }
        Guid DefaultUndirectedPortID { get; set; }
    }

    internal interface IdcEventFrameHeader
    {
        Guid AnalysisID { get; set; }
        bool AreValuesCaptured { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        bool HasChildElements { get; set; }
        bool HasChildEventFrames { get; set; }
        bool IsLocked { get; set; }
        bool IsRoot { get; set; }
    }

    internal interface IdcEventFrame : IdcBaseElement
    {
        IdcEventFrameHeader EventFrameHeader { get; }
    }

    internal interface IdcElement : IdcBaseElement
    {
        dcElementHeader ElementHeader { get; }
        dcTypedElementReference[] Elements { get; set; }
    }

    internal interface IdcAFFileData
    {
        dcFile[] Files { get; set; }
        dcFile FindFile(Guid id);
    }

    internal interface IdcExtendedProperties
    {
        dcExtendedProperty[] ExtendedProperties { get; set; }
        /// <summary>
        /// Pairs with the array form above; dcAttribute follows the same split, with a serialized
        /// AttributeCategories array beside an unserialized AttributeCategoryList that is created
        /// empty on first read instead of returning null.
        /// </summary>
        List<dcExtendedProperty> ExtendedPropertyList { get; }
        bool HasExtendedProperties { get; }
    }

    internal interface IdcBaseElement : IdcObjectData, IdcAFFileData, IdcExtendedProperties
    {
        IdcBaseElementHeader BaseElementHeader { get; }

        dcAttribute[] Attributes { get; set; }
        List<dcAttribute> AttributeList { get; }
        /// <summary>
        /// Values are lists of IdcParentIDHeader, which dcAttribute implements, so several
        /// attributes can be grouped under one Guid key.
        /// </summary>
        IDictionary<Guid, List<IdcParentIDHeader>> AttributeDict { get; }
        bool HasAttributes { get; }

        dcAttributeOverride[] AttributeOverrides { get; set; }
        List<dcAttributeOverride> AttributeOverrideList { get; }
        bool HasAttributeOverrides { get; }
        dcAttributeOverride FindAttributeOverride(Guid id);

        dcAttributeValue[] AttributeValues { get; set; }
        List<dcAttributeValue> AttributeValueList { get; }
        bool HasAttributeValues { get; }
        dcAttributeValue FindAttributeValue(Guid id);

        dcDataReference[] DataReferences { get; set; }
        List<dcDataReference> DataReferenceList { get; }
        bool HasDataReferences { get; }
        dcDataReference FindDataReference(Guid id);

        dcCategoryReference[] CategoriesElement { get; set; }
        List<dcCategoryReference> CategoriesElementList { get; }
        bool HasCategoriesElement { get; }
        List<AFCategory> CategoriesStringList { get; }
        bool HasCategoriesString { get; }

        dcPort[] Ports { get; set; }
        List<dcPort> PortList { get; }
        bool HasPorts { get; }
    }

    /// <summary>
    /// Adds the time stamp, unit-of-measure Guid and status to the value slots inherited from
    /// IdcAFValueValue.
    /// </summary>
    internal interface IdcValue : IdcAFValueValue
    {
        DateTime TimeStamp { get; set; }
        Guid UOMID { get; set; }
        dcValueStatus Status { get; set; }
    }

    internal interface IdcAFValueValue
    {
        /// <summary>
        /// Stored beside one slot per representation (raw bytes, double, Guid, long, string); the
        /// view itself does not say which slot holds the value.
        /// </summary>
        dcActualType ActualType { get; set; }
        byte[] Value { get; set; }
        double ValueDouble { get; set; }
        Guid ValueGuid { get; set; }
        long ValueInt { get; set; }
        string ValueString { get; set; }
    }

    internal interface IdcNotificationObjectData : IdcObjectData
    {
        dcNotificationContact[] NotificationContacts { get; }
        List<dcNotificationContact> NotificationContactList { get; }
        IDictionary<Guid, List<IdcParentIDHeader>> NotificationContactDict { get; }
        dcNotificationContact FindNotificationContact(Guid id);
        dcNotificationContent[] NotificationContents { get; }
        List<dcNotificationContent> NotificationContentList { get; }
    }

    internal interface IdcNotificationRuleObjectData
    {
        List<dcNotificationRuleSubscriber> SubscribersList { get; }
        Dictionary<Guid, dcNotificationRuleSubscriber> SubscriberLookup { get; }
        Dictionary<Guid, dcNotificationRuleSubscriber> ParentSubscribers { get; }
        /// <summary>
        /// Nested by two Guid keys, unlike the single-key SubscriberLookup and ParentSubscribers
        /// maps above.
        /// </summary>
        Dictionary<Guid, Dictionary<Guid, dcNotificationRuleSubscriber>> ChildSubscribers { get; }
    }

    internal interface IdcDeliveryFormatObjectData
    {
        List<dcDeliveryFormat> DeliveryFormatsList { get; }
    }
}
