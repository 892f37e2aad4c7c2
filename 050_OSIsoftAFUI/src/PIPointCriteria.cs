/*
 * Holds the filter for a PI point search and runs it against a given PI server. The name filter
 * may carry a server list after a '|' delimiter. The NameFilter setter splits that off into
 * PIServerList. The instance Find, QuickSearch and UpdatePage return null, so the actual search
 * runs through the static FindPIPoints. The point lists are assigned from outside and read back
 * through GetLastSearchResults. Saving and restoring go through UserSettings keyed by a name that
 * defaults to ToString().
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.UI.Search;


namespace OSIsoft.AF.UI
{
	public class PIPointCriteria : AFBaseSearchCriteria
	{
		#region Private Data

        private string				mServerList;
        private bool				mIncludeDescription = false;
        [NonSerialized]
        private const char          kNameFilterDelimiter = '|';

        /// <summary>
        /// The point lists start null and are filled by callers after a search; this class only
        /// stores them and reads them back.
        /// </summary>
        [NonSerialized]
        private List<PIPoint>       mPIPoints = null;
        [NonSerialized]
        private List<string>        mPIPointAttributes = null;
        [NonSerialized]
        private List<PIPoint>       mTotalPIPointsFound = null;
        

		#endregion
		#region Constructors

        public PIPointCriteria () : base()
        {
        }

		public PIPointCriteria(AFDatabase database):base(database)
		{
			Database = database;
		}

		public void CopyTo(PIPointCriteria inObj)
		{
			if (inObj == null)
			{
				return;
			}
			AFBaseSearchCriteria.CopyFields(this, inObj);
		}

		public PIPointCriteria Clone ()
		{
			PIPointCriteria		criteria = MemberwiseClone() as PIPointCriteria;

			this.DeepCopy(criteria);

			return criteria;
		}
		#endregion
		#region Private Properties

        /// <summary>
        /// Setting "Tank*|S1" stores "Tank*" as the filter and "S1" as PIServerList. Without a
        /// delimiter, the filter is stored as given and the existing PIServerList is kept.
        /// </summary>
        public override string NameFilter
        {
            get
            {
                return base.NameFilter;
            }
            set
            {
                string          serverList = string.Empty;
                base.NameFilter = GetNameFilter(value, out serverList);

                if (String.IsNullOrEmpty(serverList) == false)
                {
                    this.PIServerList = serverList;
                }
            }
        }

        internal static char NameFilterDelimiter { get{ return kNameFilterDelimiter;} }
        
        
        /// <summary>
        /// The server part is split off only when the input holds exactly one delimiter. "A|B|C"
        /// splits into three parts, so it comes back whole with an empty server list. Null or empty
        /// input returns an empty string.
        /// </summary>
        public static string GetNameFilter(string nameFilter, out string piServerList)
        {
            piServerList = string.Empty;
            if (string.IsNullOrEmpty(nameFilter))
                return string.Empty;

            string[]        splitNames = nameFilter.Split(new char[] { kNameFilterDelimiter });

            if (splitNames != null && splitNames.Length == 2)     
            {
                nameFilter = splitNames[0];
                piServerList = splitNames[1];
            }

            return nameFilter;
        }
        public string PIServerList
        {
            get{return mServerList;}
            set{mServerList = value;}
        }

		#endregion
		#region Public Properties

		public override AFIdentity SearchAFIdentity
		{
            get { return AFIdentity.PIPoint; }
		}

        public bool IncludeDescription
        {
            get { return mIncludeDescription; }
            set { mIncludeDescription = value; }
        }

        public List<PIPoint> PIPoints
        {
            get { return mPIPoints; }
            set { mPIPoints = value; }
        }


        public List<string> PIPointAttributes
        {
            get { return mPIPointAttributes; }
            set { mPIPointAttributes = value; }
        }

        public List<PIPoint> TotalPIPointsFound
        {
            get{return mTotalPIPointsFound;}
            set{mTotalPIPointsFound = value;}
        }

        /// <summary>
        /// Use this when initializing the grid after a search.  
        /// </summary>
        /// <returns></returns>
        public List<PIPoint> GetLastSearchResults()
        {
            // Prefers the full result set when it holds anything, and falls back to PIPoints
            // otherwise, which may be null.
            if ((TotalPIPointsFound != null) && (TotalPIPointsFound.Count > 0))
                return TotalPIPointsFound;

            return PIPoints;
        }
        #endregion
		#region AFBaseSearchCriteria Overrides

		//Update the page for viewing
		public override IAFList UpdatePage(System.Windows.Forms.IWin32Window window, string activeLink, out int startingIndex)
		{
            // Paging is not done here: this always returns null with a starting index of 0.
            startingIndex = 0;
            return null;
        }

		public override IAFList QuickSearch()
		{
			IAFList				data = null;
			return(data);
		}

		public override IAFList Find()
		{
			IAFList				data = null;
			return(data);
		}

        /// <summary>
        /// Returns null, not an empty sequence, when the criteria or the server is missing.
        /// </summary>
        public static IEnumerable<PIPoint> FindPIPoints(PIPointCriteria criteria, PIServer server)
		{
            //Check that criteria is not null
            if (criteria == null)
            {
                return null;
            }

            if (server == null)
            {
                return null;
            }

            string   filter = criteria.NameFilter;

            filter = filter.Trim();
            // The trimmed filter, the optional attribute names and the text search option are
            // handed to PIPoint.FindPIPoints. AFGridViewBase.ToSearchTextOption converts the
            // option first.
            return PIPoint.FindPIPoints(server, filter, true, criteria.PIPointAttributes, AFGridViewBase.ToSearchTextOption(criteria.TextSearchOption));
		}
		#endregion
		#region Saving / Restoring

		public override bool PersistedDataExists(string name)
		{
            if (String.IsNullOrEmpty(name) == true)
            {
                name = this.ToString();
            }

            //Check verion
            if (UserSettings.NewVersionPersisted(name, this) == true)
            {
                //Check if data exists from a newer version
                return true;
            }
            return false;
        }

		public override void SaveCriteria(string name)
		{
            if (String.IsNullOrEmpty(name) == true)
            {
                name = this.ToString();
            }
            // Uses the same name-defaulting as the attribute criteria, so an unnamed save and an
            // unnamed restore share the ToString() key.
            UserSettings.SaveClass(name, this, Database);
		}

		public override void RestoreCriteria(string name)
		{
            if (String.IsNullOrEmpty(name) == true)
            {
                name = this.ToString();
            }
            // Restores into this existing instance rather than creating a new one.
            UserSettings.RestoreClass(name, this.GetType(), this, true, Database);
		}

        #endregion
    }
}
