using System.CodeDom;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// This is the interface that AF SDK will call when event frame search is displayed.  This provides
    /// capabilites to create the search query, populate the list, etc.
    /// </summary>
    public class AFEventFrameSearches : AFBaseSearches
    {
        #region Construction and local data
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="database"></param>
        public AFEventFrameSearches(string name, AFDatabase database)
            : base(name, AFIdentity.EventFrameSearches, AFIdentity.EventFrame, database)
        {
        }

        /// <summary>
        /// Makes a copy of the list with all searches added
        /// </summary>
        /// <returns></returns>
        public override AFBaseSearches Clone()     // Must override this:
        {
            // The copy shares the same search objects rather than copies of them, and null entries
            // are dropped.
            var copy = new AFEventFrameSearches(this.Name, this.Database);
            if (this.Count > 0)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    var element = this[i];
                    if (element != null)
                    {
                        copy.Add(element);
                    }
                }
            }
            return copy;
        }

        #endregion
    }
}
