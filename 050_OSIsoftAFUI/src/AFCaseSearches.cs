/*
 * Holds the AFCaseSearch objects for one AFAnalysis, keyed by each search's Name and compared
 * without regard to case. PISystem and Database are read through the stored analysis and are null
 * when it is null. The insert, remove and clear overrides only defer to the base collection, which
 * keeps the key lookup in step.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A keyed collection of AFCaseSearch instances.
    /// </summary>
    internal class AFCaseSearches : System.Collections.ObjectModel.KeyedCollection<string, AFCaseSearch>
    {
        #region Construction
        /// <summary>
        /// Construction.
        /// </summary>
        public AFCaseSearches(AFAnalysis analysis)
            : base(CaseInsensitiveStringEqualityComparer.DefaultComparer, 10)
        {
            // The analysis may be null, and the properties guard for that. The threshold of 10
            // passed to the base means the lookup dictionary is only built once the collection
            // grows past 10 items; smaller sets are searched linearly.
            this.analysis = analysis;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reference to the PISystem of the analysis from which cases are found.
        /// </summary>
        /// <value>Reference to the PISystem object.</value>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [BindableAttribute(false)]
        [BrowsableAttribute(false)]
        public PISystem PISystem
        {
            get
            {
                if (analysis == null)
                {
                    return null;
                }
                else
                {
                    return analysis.PISystem;
                }
            }

        }

        /// <summary>
        /// A reference to the AFDatabase object to which this object belongs to directly or indirectly.
        /// </summary>
        /// <value>The parent AFDatabase object.</value>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [BindableAttribute(false)]
        [BrowsableAttribute(false)]
        public AFDatabase Database
        {
            get
            {
                if (analysis == null)
                {
                    return null;
                }
                else
                {
                    return analysis.Database;
                }
            }
        }
        /// <summary>
        /// An AFAnalysis reference from which cases are found. 
        /// </summary>
        /// <value>The parent analysis object.</value>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [BindableAttribute(false)]
        [BrowsableAttribute(false)]
        public AFAnalysis Analysis
        {
            get
            {
                return analysis;
            }
        }

        /// <summary>
        /// Gets the identity of the object.
        /// </summary>
        /// <value>AFIdentity.CaseSearches</value>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [BindableAttribute(false)]
        [BrowsableAttribute(false)]
        public AFIdentity Identity
        {
            get { return AFIdentity.CaseSearches; }
        }
        #endregion

        /// <summary>
        ///  Gets Key for item
        /// </summary>
        protected override string GetKeyForItem(AFCaseSearch item)
        {
            // The key is read when the item is inserted, so renaming a search afterwards does not
            // re-key it. Two searches whose names differ only in case collide, and the base
            // collection rejects the second one.
            return item.Name;
        }

        /// <summary>
        /// No extra work is done here; the base class updates both the list and the key lookup.
        /// </summary>
        protected override void InsertItem(int index, AFCaseSearch item)
        {
            // Insert item
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            // Remove item
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Clear list
            base.ClearItems();
        }

        /// <summary>
        /// Holds the analysis given at construction; there is no setter, so it is never replaced.
        /// </summary>
        private OSIsoft.AF.Analysis.AFAnalysis analysis;
    }
}
