/*
 * Finds event frames with the same flow as the element search page. The criteria and result list
 * are created on first read against the page's Database. ReadCriteria takes criteria from the
 * afSearch box, and FindObjects runs AFEventFrameSearchCriteria.FindEventFrames and stores the
 * results. ApplyCriteria pushes the kept criteria back into the box. ReadCriteria also carries the
 * UseEventFrameSearchType flag from the criteria it already holds onto each newly read set, so the
 * flag is not taken from the box once criteria exist. With ReturnSearchObject set, each search
 * also produces an AFEventFrameSearch holding the criteria and the results.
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
    /// The page of the event frame search dialog: event frames of a database found by the search box
    /// and its event frame criteria (name, template, time range, search mode, referenced element).
    /// </summary>
    public class EventFrameSearchPage : AFCriteriaSearchPage
    {
        /// <summary>
        /// Stays null until first read or until a ReadCriteria that returns criteria, and
        /// ApplyCriteria skips the box while it is null.
        /// </summary>
        private AFEventFrameCriteria mEventFrameCriteria;
        private AFNamedCollectionList<AFEventFrame> mEventFrames;
        private AFEventFrameSearch mEventFrameSearchObject;

        public EventFrameSearchPage() : base(AFIdentity.EventFrame)
        {
            Name = "EventFrameSearchPage";
        }

        /// <summary>The event frame criteria of the search box.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFEventFrameCriteria EventFrameCriteria
        {
            get
            {
                if (mEventFrameCriteria == null)
                    mEventFrameCriteria = new AFEventFrameCriteria(Database, true);
                return mEventFrameCriteria;
            }
            set
            {
                mEventFrameCriteria = value;
                // The page takes the criteria's database only if it has none of its own.
                if (value != null && value.Database != null && Database == null)
                    Database = value.Database;
                ApplyCriteria();
            }
        }

        /// <summary>The event frames found by the last search (or given to the page).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFNamedCollectionList<AFEventFrame> EventFrames
        {
            get
            {
                if (mEventFrames == null)
                    mEventFrames = new AFNamedCollectionList<AFEventFrame>(Database);
                return mEventFrames;
            }
            set
            {
                mEventFrames = value;
                // The list is shown as soon as it is assigned; a null value leaves the getter to
                // create an empty list later.
                ShowResults(value);
            }
        }

        /// <summary>The saved search made of the criteria of the last search (when <see cref="AFCriteriaSearchPage.ReturnSearchObject"/> is set).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFEventFrameSearch EventFrameSearchObject
        {
            get { return mEventFrameSearchObject; }
            set { mEventFrameSearchObject = value; }
        }

        protected override AFBaseSearchCriteria Criteria
        {
            get { return EventFrameCriteria; }
        }

        protected override string ObjectsName
        {
            get { return Properties.Resources.IDENTITY_EventFrames; }
        }

        protected override AFBaseSearchCriteria ReadCriteria()
        {
            afSearch.Database = Database;
            AFEventFrameCriteria criteria = afSearch.GetEventFrameCriteria();
            if (criteria != null)
            {
                if (criteria.Database == null)
                    criteria.Database = Database;
                // The cached flag overwrites what the box produced, so it survives every re-read;
                // on the first read, with nothing cached, the box's value stays.
                if (mEventFrameCriteria != null)
                    criteria.UseEventFrameSearchType = mEventFrameCriteria.UseEventFrameSearchType;
                // A null result from the box keeps the earlier criteria but is still returned to
                // the caller.
                mEventFrameCriteria = criteria;
            }
            return criteria;
        }

        protected override IList FindObjects(AFBaseSearchCriteria criteria)
        {
            AFEventFrameCriteria eventFrameCriteria = (AFEventFrameCriteria)criteria;
            // A null search result is replaced by an empty list bound to the page's database.
            mEventFrames = AFEventFrameSearchCriteria.FindEventFrames(eventFrameCriteria) ?? new AFNamedCollectionList<AFEventFrame>(Database);
            if (ReturnSearchObject)
            {
                // This replaces any earlier search object; when ReturnSearchObject is off, the
                // last one built stays as it was.
                AFEventFrameSearch search = new AFEventFrameSearch(Database);
                search.AFEventFrameCriteria = eventFrameCriteria;
                search.EventFrames = mEventFrames;
                mEventFrameSearchObject = search;
            }
            return mEventFrames;
        }

        protected override void ApplyCriteria()
        {
            if (mEventFrameCriteria != null)
                afSearch.AFEventFrameCriteria = mEventFrameCriteria;
        }
    }
}
