/*
 * Pairs a database with one template collection, an identity naming that kind of template list,
 * and a Type for its instances, and converts implicitly to element or analysis template
 * collections. AFTemplateTypesCollection holds these pairs for one database, keyed by each item's
 * Identity, so it can hold at most one entry per template-list identity.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using System;
using System.Collections.ObjectModel;

namespace OSIsoft.AF.UI
{
    public class AFTemplateType
    {
        #region Interface (DATA, METHODS, AND PROPERTIES)
        // Types
        public static implicit operator OSIsoft.AF.Asset.AFElementTemplates (AFTemplateType templateType) { return templateType.Collection as OSIsoft.AF.Asset.AFElementTemplates; }
        /// <summary>
        /// Both conversions use as, so each yields null when the wrapped collection is the other
        /// kind; converting a null AFTemplateType throws when Collection is read.
        /// </summary>
        public static implicit operator OSIsoft.AF.Analysis.AFAnalysisTemplates (AFTemplateType templateType) { return templateType.Collection as OSIsoft.AF.Analysis.AFAnalysisTemplates; }

        // Constructors and Destructors
        public AFTemplateType(AFDatabase db, AFCollection theCollectionObject, AFIdentity identity, Type instanceType)
        {
            this.mAFCollectionObject = theCollectionObject;
            this.mDatabase = db;
            this.mTemplateTypeIdentity = identity;
            this.mInstanceType = instanceType;
        }

        // Methods
        public override string ToString()
        {
            // Shows the display string for the template-type identity, not anything from the
            // collection.
            return AFHelper.GetIdentityString(this.mTemplateTypeIdentity);
        }

        // Properties
        public OSIsoft.AF.PISystem PISystem
        {
            get { if (this.mDatabase == null) { return null; } return this.mDatabase.PISystem; }
        }
        public AFCollection Collection
        {
            get { return this.mAFCollectionObject; }
        }
        public AFDatabase Database
        {
            get { return this.mDatabase; }
        }
        public AFIdentity Identity
        {
            get { return this.mTemplateTypeIdentity; }
        }
        public AFIdentity ItemIdentity
        {
            // Returns 0 when no collection is wrapped, rather than throwing.
            get { if (this.mAFCollectionObject != null) { return this.mAFCollectionObject.ItemIdentity; } return 0; }
        }
        public Type InstanceType
        {
            get { return this.mInstanceType; }
        }
        #endregion

        #region Implementation Members
        private AFCollection mAFCollectionObject = null;	// The collection object that wraps the templates
        private AFDatabase mDatabase = null;							// The database from which the templates came
        private AFIdentity mTemplateTypeIdentity;			    // Identifies type of template list
        /// <summary>
        /// The constructor always overwrites this default, even with null.
        /// </summary>
        private Type mInstanceType = typeof(AFObject);
        #endregion
    }

    /// <summary>
    /// This class contains a list of template types of a database, keyed by their identity.
    /// </summary>
    internal class AFTemplateTypesCollection : KeyedCollection<AFIdentity, AFTemplateType>
    {
        #region Construction
        public AFTemplateTypesCollection( AFDatabase database)
        {
            this.database = database;
        }
        #endregion

        #region Members

        public OSIsoft.AF.PISystem PISystem
        {
            get { if (this.database == null) { return null; } return this.database.PISystem; }
        }

        public AFDatabase Database
        {
            get { return this.database; } 
        }

        #endregion

        #region Properties
        /// <summary>
        /// Always TemplateTypes, whatever the collection holds.
        /// </summary>
        public AFIdentity Identity
        {
            get { return AFIdentity.TemplateTypes; }
        }
        #endregion

        #region Implementation Methods
        /// <summary>
        /// Keys come from Identity, so adding a second template type with the same identity makes
        /// KeyedCollection throw ArgumentException.
        /// </summary>
        protected override AFIdentity GetKeyForItem(AFTemplateType item)
        {
            return item.Identity;
        }
        #endregion 

        #region Implementation Members
        private AFDatabase database = null;
        #endregion
    }
}
