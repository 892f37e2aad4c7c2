using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    public partial class AFElementCriteria
    {
        /// <summary>
        /// Points the criteria at another database: the template and category chosen as objects are
        /// kept by name, so they are looked up again in the new database.
        /// </summary>
        public override void ReconcileDatabase(AFDatabase database)
        {
            if (database == null || database == Database)
                return;
            if (mElementTemplate != null)
            {
                Template = mElementTemplate.Name;
                mElementTemplate = null;
            }
            if (mElementCategory != null)
            {
                Category = mElementCategory.Name;
                mElementCategory = null;
            }
            base.ReconcileDatabase(database);
        }
    }
}
