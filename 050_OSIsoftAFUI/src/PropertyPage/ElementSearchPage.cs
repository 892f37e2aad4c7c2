/*
 * Backs an element search page whose criteria and result list are created on first use and tied to
 * the page's Database. ReadCriteria pulls criteria out of the afSearch box and keeps them.
 * FindObjects runs AFElementCriteriaCtrl.FindElements on the criteria it is given and stores the
 * results. ApplyCriteria pushes the kept criteria back into the box. When ReturnSearchObject is
 * set, every FindObjects call also builds an AFElementSearch that holds both the criteria and the
 * results. Setting ElementCriteria can give the page its database, and setting Elements hands the
 * list to ShowResults at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// The page of the element search dialog: elements of a database found by the search box and its
    /// element criteria (name, template, category, root, attribute values).
    /// </summary>
    public class ElementSearchPage : AFCriteriaSearchPage
    {
        /// <summary>
        /// Handlers take the same sender and EventArgs pair as EventHandler, but they are
        /// subscribed through this delegate type.
        /// </summary>
        public delegate void SearchChangedHandler(object sender, EventArgs e);

        /// <summary>
        /// Stays null until ElementCriteria is first read or ReadCriteria returns criteria, and
        /// ApplyCriteria does nothing while it is null.
        /// </summary>
        private AFElementCriteria mElementCriteria;
        private AFNamedCollectionList<AFElement> mElements;
        private AFElementSearch mElementSearchObject;

        /// <summary>The user changed the search since the last search.</summary>
        public event SearchChangedHandler SearchChanged;

        public ElementSearchPage() : base(AFIdentity.Element)
        {
            Name = "ElementSearchPage";
        }

        /// <summary>The element criteria of the search box.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFElementCriteria ElementCriteria
        {
            get
            {
                // The criteria are built against whatever Database is at first read, and the same
                // instance is returned afterwards even if Database changes.
                if (mElementCriteria == null)
                    mElementCriteria = new AFElementCriteria(Database, true);
                return mElementCriteria;
            }
            set
            {
                mElementCriteria = value;
                // The page adopts the criteria's database only when it has none, so a database the
                // page already has is never replaced.
                if (value != null && value.Database != null && Database == null)
                    Database = value.Database;
                // With null, ApplyCriteria skips the box, so the box keeps its previous criteria
                // while the getter will later create fresh ones.
                ApplyCriteria();
            }
        }

        /// <summary>The elements found by the last search (or given to the page).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFNamedCollectionList<AFElement> Elements
        {
            get
            {
                if (mElements == null)
                    mElements = new AFNamedCollectionList<AFElement>(Database);
                return mElements;
            }
            set
            {
                mElements = value;
                // ShowResults gets the value as given, null included, and a null field makes the
                // getter return a new empty list later.
                ShowResults(value);
            }
        }

        /// <summary>The saved search made of the criteria of the last search (when <see cref="AFCriteriaSearchPage.ReturnSearchObject"/> is set).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFElementSearch ElementSearchObject
        {
            get { return mElementSearchObject; }
            set { mElementSearchObject = value; }
        }

        protected override AFBaseSearchCriteria Criteria
        {
            get { return ElementCriteria; }
        }

        protected override string ObjectsName
        {
            get { return Properties.Resources.IDENTITY_Elements; }
        }

        protected override AFBaseSearchCriteria ReadCriteria()
        {
            afSearch.Database = Database;
            AFElementCriteria criteria = afSearch.GetElementCriteria();
            if (criteria != null)
            {
                // Criteria that the box returns without a database are given the page's database.
                if (criteria.Database == null)
                    criteria.Database = Database;
                // Only non-null criteria are kept; a null result leaves the earlier criteria in
                // place but is still returned.
                mElementCriteria = criteria;
            }
            return criteria;
        }

        protected override IList FindObjects(AFBaseSearchCriteria criteria)
        {
            AFElementCriteria elementCriteria = (AFElementCriteria)criteria;
            // A null result from the search becomes an empty list, so neither the return value nor
            // Elements is null after a search.
            mElements = AFElementCriteriaCtrl.FindElements(elementCriteria) ?? new AFNamedCollectionList<AFElement>(Database);
            if (ReturnSearchObject)
            {
                // A new search object is built for each search and replaces the previous one;
                // without ReturnSearchObject the old one is left unchanged.
                AFElementSearch search = new AFElementSearch(Database);
                search.AFElementCriteria = elementCriteria;
                search.Elements = mElements;
                mElementSearchObject = search;
            }
            return mElements;
        }

        protected override void ApplyCriteria()
        {
            if (mElementCriteria != null)
                afSearch.AFElementCriteria = mElementCriteria;
        }

        protected override void OnSearchChanged(EventArgs e)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot lead to calling null.
            SearchChangedHandler handler = SearchChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
