namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System;

    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotificationRuleTemplate", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcNotificationRuleTemplate : IdcNotificationRuleObjectData, IdcObjectData, IdcDeliveryFormatObjectData, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Collections.Generic.List<dcCategoryReference> _categoriesList;
        
        private System.Collections.Generic.List<dcNotificationRuleSubscriber> _subscribersLst;

        private System.Collections.Generic.List<AFCategory> _categoriesStringList;

        private System.Collections.Generic.List<dcDeliveryFormat> _deliveryFormatsList;

        private System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber> _subscriberLookup;

        private System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber> _parentSubscribers;

        private System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber>> _childSubscribers;
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private dcCategoryReference[] CategoriesNotificationField;
        
        private System.Guid[] DefaultDeliveryFormatsField;
        
        private dcDeliveryFormat[] DeliveryFormatsField;

        private dcNotificationRuleTemplateHeader HeaderField;
        
        private dcNotificationRuleSubscriber[] SubscribersField;
        
        IdcObjectHeader IdcObjectData.Header {
            get {
                return this.Header;
            }
        }

        internal System.Collections.Generic.List<dcCategoryReference> CategoriesNotificationRuleList {
            get {
                if (this._categoriesList == null) {
                    this._categoriesList = new System.Collections.Generic.List<dcCategoryReference>();
                }
                return this._categoriesList;
            }
        }

        internal System.Collections.Generic.List<dcNotificationRuleSubscriber> SubscribersList {
            get {
                if (this._subscribersLst == null) {
                    this._subscribersLst = new System.Collections.Generic.List<dcNotificationRuleSubscriber>();
                }
                return this._subscribersLst;
            }
        }
        
        internal System.Collections.Generic.List<AFCategory> CategoriesStringList {
            get {
                if (this._categoriesStringList == null) {
                    this._categoriesStringList = new System.Collections.Generic.List<AFCategory>();
                }
                return this._categoriesStringList;
            }
        }

        System.Collections.Generic.List<dcDeliveryFormat> IdcDeliveryFormatObjectData.DeliveryFormatsList {
            get {
                return this.DeliveryFormatsList;
            }
        }

        internal System.Collections.Generic.List<dcDeliveryFormat> DeliveryFormatsList {
            get {
                if (this._deliveryFormatsList == null) {
                    this._deliveryFormatsList = new System.Collections.Generic.List<dcDeliveryFormat>();
                }
                return this._deliveryFormatsList;
            }
        }

        System.Collections.Generic.List<dcNotificationRuleSubscriber> IdcNotificationRuleObjectData.SubscribersList {
            get {
                return this.SubscribersList;
            }
        }

        internal System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber> SubscriberLookup {
            get {
                if ((this._subscriberLookup == null)) {
                    this._subscriberLookup = new System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber>();
                    if ((this.Subscribers != null)) {
                        foreach (dcNotificationRuleSubscriber Subscriber in this.Subscribers) {
                            this._subscriberLookup.Add(Subscriber.ID, Subscriber);
                        }
                    }
                }
                return this._subscriberLookup;
            }
        }
        
        System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber> IdcNotificationRuleObjectData.SubscriberLookup {
            get {
                return this.SubscriberLookup;
            }
        }
        
        System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber> IdcNotificationRuleObjectData.ParentSubscribers {
            get {
                return this.ParentSubscribers;
            }
        }
        
        internal System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber> ParentSubscribers {
            get {
                this.LoadParentAndChildSubscriberCollections();
                return this._parentSubscribers;
            }
        }
        
        System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber>> IdcNotificationRuleObjectData.ChildSubscribers {
            get {
                return this.ChildSubscribers;
            }
        }
        
        internal System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber>> ChildSubscribers {
            get {
                this.LoadParentAndChildSubscriberCollections();
                return this._childSubscribers;
            }
        }

        private void LoadParentAndChildSubscriberCollections() {
            bool ParentChildColsNeedInit = false;
            if ((this._childSubscribers == null)) {
                ParentChildColsNeedInit = true;
                this._childSubscribers = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber>>();
            }
            if ((this._parentSubscribers == null)) {
                ParentChildColsNeedInit = true;
                this._parentSubscribers = new System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber>();
            }
            if (ParentChildColsNeedInit && (this.Subscribers != null)) {
                foreach (dcNotificationRuleSubscriber Subscriber in this.Subscribers) {
                    if ((Subscriber.ParentSubscriberID != System.Guid.Empty)) {
                        System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber> ChildSubscribers;
                        if (!this._childSubscribers.TryGetValue(Subscriber.ParentSubscriberID, out ChildSubscribers)) {
                            ChildSubscribers = new System.Collections.Generic.Dictionary<System.Guid, dcNotificationRuleSubscriber>();
                            this._childSubscribers.Add(Subscriber.ParentSubscriberID, ChildSubscribers);
                        }
                        ChildSubscribers.Add(Subscriber.ID, Subscriber);
                    }
                    else {
                        this._parentSubscribers.Add(Subscriber.ID, Subscriber);
                    }
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcCategoryReference[] CategoriesNotification {
            get {
                return this.CategoriesNotificationField;
            }
            set {
                this.CategoriesNotificationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid[] DefaultDeliveryFormats {
            get {
                return this.DefaultDeliveryFormatsField;
            }
            set {
                this.DefaultDeliveryFormatsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcDeliveryFormat[] DeliveryFormats {
            get {
                return this.DeliveryFormatsField;
            }
            set {
                this.DeliveryFormatsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcNotificationRuleTemplateHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcNotificationRuleSubscriber[] Subscribers {
            get {
                return this.SubscribersField;
            }
            set {
                this.SubscribersField = value;
            }
        }
    }
}
