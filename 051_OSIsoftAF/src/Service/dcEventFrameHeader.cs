using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Service
{
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcEventFramePathHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcEventFrameStringKeyHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcEventFrameGuidKeyHeader))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcEventFrameHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
        internal class dcEventFrameHeader : object, System.Runtime.Serialization.IExtensibleDataObject, IdcEventFrameHeader, IdcBaseElementHeader, IdcObjectHeader, IdcTransactableHeader, IdcCheckOutInfoHeader, IdcSecurityHeader, IdcAnnotatedHeader {
            
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            private string AccessControlListField;
            private string AcknowledgedByField;
            private System.DateTime AcknowledgedDateField;
            private System.Guid AnalysisIDField;
            private bool AnnotatedField;
            private bool AreValuesCapturedField;
            private bool CanBeAcknowledgedField;
            private string CategoriesStringField;
            private string CheckOutMachineNameField;
            private System.DateTime CheckOutTimeField;
            private string CheckOutUserNameField;
            private System.DateTime CreationDateField;
            private System.Guid DatabaseIDField;
            private System.Guid DefaultAttributeIDField;
            private string DescriptionField;
            private System.DateTime EndTimeField;
            private bool HasChildElementsField;
            private bool HasChildEventFramesField;
            private bool HasDataReferenceField;
            private System.Guid IDField;
            private bool IsCheckedOutToMeField;
            private bool IsLockedField;
            private bool IsRootField;
            private bool IsSystemDefinedField;
            private System.DateTime ModifiedDateField;
            private string NameField;
            private System.Guid Parent2IDField;
            private System.Guid Parent2ReferenceTypeIDField;
            private System.Guid ParentIDField;
            private System.Guid ParentReferenceTypeIDField;
            private System.Guid PrimaryReferencedElementField;
            private System.Guid PrimaryTemplateIDField;
            private int RevisionNumberField;
            private int SecurityField;
            private long SecurityDescriptorIDField;
            private int SecurityOwnerField;
            private byte SeverityField;
            private System.DateTime StartTimeField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string AccessControlList {
                get {
                    return this.AccessControlListField;
                }
                set {
                    this.AccessControlListField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal string AcknowledgedBy {
                get {
                    return this.AcknowledgedByField;
                }
                set {
                    this.AcknowledgedByField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.DateTime AcknowledgedDate {
                get {
                    return this.AcknowledgedDateField;
                }
                set {
                    this.AcknowledgedDateField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.Guid AnalysisID {
                get {
                    return this.AnalysisIDField;
                }
                set {
                    this.AnalysisIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal bool Annotated {
                get {
                    return this.AnnotatedField;
                }
                set {
                    this.AnnotatedField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal bool AreValuesCaptured {
                get {
                    return this.AreValuesCapturedField;
                }
                set {
                    this.AreValuesCapturedField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal bool CanBeAcknowledged {
                get {
                    return this.CanBeAcknowledgedField;
                }
                set {
                    this.CanBeAcknowledgedField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal string CategoriesString {
                get {
                    return this.CategoriesStringField;
                }
                set {
                    this.CategoriesStringField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal string CheckOutMachineName {
                get {
                    return this.CheckOutMachineNameField;
                }
                set {
                    this.CheckOutMachineNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.DateTime CheckOutTime {
                get {
                    return this.CheckOutTimeField;
                }
                set {
                    this.CheckOutTimeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal string CheckOutUserName {
                get {
                    return this.CheckOutUserNameField;
                }
                set {
                    this.CheckOutUserNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.DateTime CreationDate {
                get {
                    return this.CreationDateField;
                }
                set {
                    this.CreationDateField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Guid DatabaseID {
                get {
                    return this.DatabaseIDField;
                }
                set {
                    this.DatabaseIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.Guid DefaultAttributeID {
                get {
                    return this.DefaultAttributeIDField;
                }
                set {
                    this.DefaultAttributeIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal string Description {
                get {
                    return this.DescriptionField;
                }
                set {
                    this.DescriptionField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.DateTime EndTime {
                get {
                    return this.EndTimeField;
                }
                set {
                    this.EndTimeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal bool HasChildElements {
                get {
                    return this.HasChildElementsField;
                }
                set {
                    this.HasChildElementsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal bool HasChildEventFrames {
                get {
                    return this.HasChildEventFramesField;
                }
                set {
                    this.HasChildEventFramesField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal bool HasDataReference {
                get {
                    return this.HasDataReferenceField;
                }
                set {
                    this.HasDataReferenceField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Guid ID {
                get {
                    return this.IDField;
                }
                set {
                    this.IDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal bool IsCheckedOutToMe {
                get {
                    return this.IsCheckedOutToMeField;
                }
                set {
                    this.IsCheckedOutToMeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal bool IsLocked {
                get {
                    return this.IsLockedField;
                }
                set {
                    this.IsLockedField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal bool IsRoot {
                get {
                    return this.IsRootField;
                }
                set {
                    this.IsRootField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal bool IsSystemDefined {
                get {
                    return this.IsSystemDefinedField;
                }
                set {
                    this.IsSystemDefinedField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.DateTime ModifiedDate {
                get {
                    return this.ModifiedDateField;
                }
                set {
                    this.ModifiedDateField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string Name {
                get {
                    return this.NameField;
                }
                set {
                    this.NameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.Guid Parent2ID {
                get {
                    return this.Parent2IDField;
                }
                set {
                    this.Parent2IDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.Guid Parent2ReferenceTypeID {
                get {
                    return this.Parent2ReferenceTypeIDField;
                }
                set {
                    this.Parent2ReferenceTypeIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.Guid ParentID {
                get {
                    return this.ParentIDField;
                }
                set {
                    this.ParentIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.Guid ParentReferenceTypeID {
                get {
                    return this.ParentReferenceTypeIDField;
                }
                set {
                    this.ParentReferenceTypeIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.Guid PrimaryReferencedElement {
                get {
                    return this.PrimaryReferencedElementField;
                }
                set {
                    this.PrimaryReferencedElementField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal System.Guid PrimaryTemplateID {
                get {
                    return this.PrimaryTemplateIDField;
                }
                set {
                    this.PrimaryTemplateIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal int RevisionNumber {
                get {
                    return this.RevisionNumberField;
                }
                set {
                    this.RevisionNumberField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal int Security {
                get {
                    return this.SecurityField;
                }
                set {
                    this.SecurityField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal long SecurityDescriptorID {
                get {
                    return this.SecurityDescriptorIDField;
                }
                set {
                    this.SecurityDescriptorIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal int SecurityOwner {
                get {
                    return this.SecurityOwnerField;
                }
                set {
                    this.SecurityOwnerField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
            internal byte Severity {
                get {
                    return this.SeverityField;
                }
                set {
                    this.SeverityField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.DateTime StartTime {
                get {
                    return this.StartTimeField;
                }
                set {
                    this.StartTimeField = value;
                }
            }
            
            AFIdentity OSIsoft.AF.Service.IdcObjectHeader.AFIdentity {
                get {
                    return AFIdentity.EventFrame;
                }
            }
            
            Guid OSIsoft.AF.Service.IdcObjectHeader.UniqueID {
                get {
                    return this.ID;
                }
                set {
                    this.ID = value;
                }
            }
            
            string OSIsoft.AF.Service.IdcObjectHeader.Name {
                get {
                    return this.Name;
                }
                set {
                    this.Name = value;
                }
            }
            
            string OSIsoft.AF.Service.IdcBaseElementHeader.Description {
                get {
                    return this.Description;
                }
                set {
                    this.Description = value;
                }
            }
            
            Guid OSIsoft.AF.Service.IdcBaseElementHeader.DatabaseID {
                get {
                    return this.DatabaseID;
                }
                set {
                    this.DatabaseID = value;
                }
            }
            
            dcBaseElementType OSIsoft.AF.Service.IdcBaseElementHeader.TypeOfElement {
                get {
                    return dcBaseElementType.EventFrame;
                }
                set {
                    // No ops
                }
            }
            
            Guid OSIsoft.AF.Service.IdcBaseElementHeader.PrimaryTemplateID {
                get {
                    return this.PrimaryTemplateID;
                }
                set {
                    this.PrimaryTemplateID = value;
                }
            }
            
            string OSIsoft.AF.Service.IdcBaseElementHeader.CategoriesString {
                get {
                    return this.CategoriesString;
                }
                set {
                    this.CategoriesString = value;
                }
            }
            
            Guid OSIsoft.AF.Service.IdcBaseElementHeader.DefaultAttributeID {
                get {
                    return this.DefaultAttributeID;
                }
                set {
                    this.DefaultAttributeID = value;
                }
            }
            
            Guid OSIsoft.AF.Service.IdcBaseElementHeader.DefaultInputPortID {
                get {
                    return Guid.Empty;
                }
                set {
                    // No ops
                }
            }

            Guid OSIsoft.AF.Service.IdcBaseElementHeader.DefaultOutputPortID {
                get {
                    return Guid.Empty;
                }
                set {
                    // No ops
                }
            }

            Guid OSIsoft.AF.Service.IdcBaseElementHeader.DefaultUndirectedPortID {
                get {
                    return Guid.Empty;
                }
                set {
                    // No ops
                }
            }

            Guid OSIsoft.AF.Service.IdcEventFrameHeader.AnalysisID {
                get {
                    return this.AnalysisID;
                }
                set {
                    this.AnalysisID = value;
                }
            }
            
            bool OSIsoft.AF.Service.IdcEventFrameHeader.HasChildEventFrames {
                get {
                    return this.HasChildEventFrames;
                }
                set {
                    this.HasChildEventFrames = value;
                }
            }

            bool OSIsoft.AF.Service.IdcEventFrameHeader.HasChildElements {
                get {
                    return this.HasChildElements;
                }
                set {
                    this.HasChildElements = value;
                }
            }

            bool OSIsoft.AF.Service.IdcEventFrameHeader.AreValuesCaptured {
                get {
                    return this.AreValuesCaptured;
                }
                set {
                    this.AreValuesCaptured = value;
                }
            }

            bool OSIsoft.AF.Service.IdcEventFrameHeader.IsLocked {
                get {
                    return this.IsLocked;
                }
                set {
                    this.IsLocked = value;
                }
            }

            bool OSIsoft.AF.Service.IdcEventFrameHeader.IsRoot {
                get {
                    return this.IsRoot;
                }
                set {
                    this.IsRoot = value;
                }
            }

            DateTime OSIsoft.AF.Service.IdcEventFrameHeader.StartTime {
                get {
                    return this.StartTime;
                }
                set {
                    this.StartTime = value;
                }
            }

            DateTime OSIsoft.AF.Service.IdcEventFrameHeader.EndTime {
                get {
                    return this.EndTime;
                }
                set {
                    this.EndTime = value;
                }
            }

            bool OSIsoft.AF.Service.IdcCheckOutInfoHeader.IsCheckedOutToMe {
                get {
                    return this.IsCheckedOutToMe;
                }
                set {
                    this.IsCheckedOutToMe = value;
                }
            }

            string OSIsoft.AF.Service.IdcCheckOutInfoHeader.CheckOutUserName {
                get {
                    return this.CheckOutUserName;
                }
                set {
                    this.CheckOutUserName = value;
                }
            }

            string OSIsoft.AF.Service.IdcCheckOutInfoHeader.CheckOutMachineName {
                get {
                    return this.CheckOutMachineName;
                }
                set {
                    this.CheckOutMachineName = value;
                }
            }

            DateTime OSIsoft.AF.Service.IdcCheckOutInfoHeader.CheckOutTime {
                get {
                    return this.CheckOutTime;
                }
                set {
                    this.CheckOutTime = value;
                }
            }
            
            DateTime OSIsoft.AF.Service.IdcCheckOutInfoHeader.ModifyDate {
                get {
                    return this.ModifiedDate;
                }
                set {
                    this.ModifiedDate = value;
                }
            }
            
            int OSIsoft.AF.Service.IdcCheckOutInfoHeader.RevisionNumber {
                get {
                    return this.RevisionNumber;
                }
                set {
                    this.RevisionNumber = value;
                }
            }

            DateTime OSIsoft.AF.Service.IdcTransactableHeader.CreationDate {
                get {
                    return this.CreationDate;
                }
                set {
                    this.CreationDate = value;
                }
            }
            
            bool OSIsoft.AF.Service.IdcTransactableHeader.IsSystemDefined {
                get {
                    return this.IsSystemDefined;
                }
                set {
                    this.IsSystemDefined = value;
                }
            }

            dcSecurityRights OSIsoft.AF.Service.IdcSecurityHeader.Security {
                get {
                    return ((dcSecurityRights)(this.Security));
                }
                set {
                    this.Security = ((int)(value));
                }
            }
            
            long OSIsoft.AF.Service.IdcSecurityHeader.SecurityDescriptorID {
                get {
                    return this.SecurityDescriptorID;
                }
                set {
                    this.SecurityDescriptorID = value;
                }
            }

            string OSIsoft.AF.Service.IdcSecurityHeader.AccessControlList {
                get {
                    return this.AccessControlList;
                }
                set {
                    this.AccessControlList = value;
                }
            }

            int OSIsoft.AF.Service.IdcSecurityHeader.SecurityOwnerId {
                get {
                    return this.SecurityOwner;
                }
                set {
                    this.SecurityOwner = value;
                }
            }
            
            public bool IsAnnotated {
                get {
                    return this.Annotated;
                }
                set {
                    this.Annotated = value;
                }
            }
            
            internal AFSeverity AFSeverity {
                [System.Diagnostics.DebuggerStepThrough()]
                get {
                    return ((AFSeverity)(this.Severity));
                }
                [System.Diagnostics.DebuggerStepThrough()]
                set {
                    this.Severity = ((byte)(value));
                }
            }
        }
}
