using System;
using System.Collections;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.Search
{
    /// <summary>
    /// The criteria shared by the searches of event frames and transfers: the time window and how it
    /// is matched, the template and category, and the list a search dialog handed back.
    /// </summary>
    public class AFBaseEventFrameCriteria : AFBaseSearchCriteria
    {
        /// <summary>How the time window of a search is matched against the event frames.</summary>
        public enum EventFrameSearchType
        {
            StartingBefore,
            StartingAfter,
            StartingBetween,
            EndingBefore,
            EndingAfter,
            EndingBetween,
            ActiveBetween,
            EntirelyBetween,
            CompletelyContainedBetween,
            StartFullyContainedBetween,
            EndFullyContainedBetween,
            FallingWithinDuration,
            FallingWithinStartTime,
            FallingWithinEndTime,
        }

        protected const string kStartTime = "*-8h";
        protected const string kEndTime = "*";

        protected AFElement mSource;
        protected AFElement mDestination;
        protected string mRestoredSourceName;
        protected string mRestoredDestinationName;
        protected AFReferenceType mReferenceType;
        protected bool mSearchUsingTimeRange = true;
        private AFElementTemplate mElementTemplate;
        private AFCategory mElementCategory;
        private string mStartTime = kStartTime;
        private string mEndTime = kEndTime;
        private string mAFStartTimeString = kStartTime;

        public AFBaseEventFrameCriteria()
        {
        }

        public AFBaseEventFrameCriteria(AFDatabase database)
            : base(database)
        {
        }

        /// <summary>Start of the time window (time text).</summary>
        public string StartTime
        {
            get { return mStartTime; }
            set { mStartTime = value ?? string.Empty; }
        }

        /// <summary>End of the time window (time text).</summary>
        public string EndTime
        {
            get { return mEndTime; }
            set { mEndTime = value ?? string.Empty; }
        }

        /// <summary>The single time of a search that goes backward or forward from one time.</summary>
        public string AFStartTimeString
        {
            get { return mAFStartTimeString; }
            set { mAFStartTimeString = value ?? string.Empty; }
        }

        /// <summary><see cref="AFStartTimeString"/> as a time.</summary>
        public AFTime AFStartTime
        {
            get { return new AFTime(string.IsNullOrEmpty(AFStartTimeString) ? kEndTime : AFStartTimeString); }
        }

        /// <summary>Whether the search uses the window from start to end time (else one time and a direction).</summary>
        public bool SearchUsingTimeRange
        {
            get { return mSearchUsingTimeRange; }
            set { mSearchUsingTimeRange = value; }
        }

        /// <summary>Whether the search is limited by the maximum count instead of a window.</summary>
        public bool SearchUsingMaxCount { get; set; }

        /// <summary>How the window is matched, when <see cref="UseEventFrameSearchType"/> is not set.</summary>
        public AFSearchMode SearchMode { get; set; } = AFSearchMode.Overlapped;

        /// <summary>How the single time is matched, when the search does not use a window.</summary>
        public AFEventFrameSearchMode EventFrameSearchMode { get; set; } = AFEventFrameSearchMode.BackwardFromStartTime;

        /// <summary>How the window is matched, when <see cref="UseEventFrameSearchType"/> is set.</summary>
        public EventFrameSearchType SearchType { get; set; } = EventFrameSearchType.ActiveBetween;

        /// <summary>Whether <see cref="SearchType"/> (rather than the search modes) says how times are matched.</summary>
        public bool UseEventFrameSearchType { get; set; }

        /// <summary>Whether only event frames still in progress are found.</summary>
        public bool InProgress { get; set; }

        /// <summary>Name of the template the found objects must be based on.</summary>
        public string TemplateName { get; set; }

        /// <summary>Query text of an advanced search.</summary>
        public string QueryString { get; set; }

        /// <summary>The template the found objects must be based on; looked up from <see cref="TemplateName"/> when not set.</summary>
        public AFElementTemplate ElementTemplate
        {
            get { return mElementTemplate ?? GetElementTemplate(TemplateName); }
            set
            {
                mElementTemplate = value;
                if (value != null)
                    TemplateName = value.Name;
            }
        }

        /// <summary>The category of the referenced elements; looked up from <see cref="AFBaseSearchCriteria.Category"/> when not set.</summary>
        public AFCategory ElementCategory
        {
            get { return mElementCategory ?? GetElementCategory(Category); }
            set
            {
                mElementCategory = value;
                if (value != null)
                    Category = value.Name;
            }
        }

        /// <summary>
        /// Points the criteria at another database: template and category are looked up again by name there.
        /// </summary>
        public override void ReconcileDatabase(AFDatabase database)
        {
            if (database == null || database == Database)
                return;
            Database = database;
            if (mElementTemplate != null)
            {
                TemplateName = mElementTemplate.Name;
                mElementTemplate = null;
            }
            if (mElementCategory != null)
            {
                Category = mElementCategory.Name;
                mElementCategory = null;
            }
        }

        /// <summary>Name of the value holding the version of the saved criteria.</summary>
        protected string GetVersionFieldName()
        {
            return GetType().Name + "Version";
        }

        /// <summary>Sets a single-time search to go forward or backward from its time.</summary>
        internal void UpdateEventFrameSearchMode(bool forward)
        {
            if (InProgress)
                EventFrameSearchMode = forward ? AFEventFrameSearchMode.ForwardInProgress : AFEventFrameSearchMode.BackwardInProgress;
            else
                EventFrameSearchMode = forward ? AFEventFrameSearchMode.ForwardFromStartTime : AFEventFrameSearchMode.BackwardFromStartTime;
        }

        /// <summary>Whether a search type matches against a window (start and end time) rather than one time.</summary>
        public static bool GetSearchUsingTimeRange(EventFrameSearchType searchType)
        {
            switch (searchType)
            {
                case EventFrameSearchType.StartingBefore:
                case EventFrameSearchType.StartingAfter:
                case EventFrameSearchType.EndingBefore:
                case EventFrameSearchType.EndingAfter:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>The window search mode that carries out a search type.</summary>
        public static AFSearchMode GetSearchMode(EventFrameSearchType searchType, bool inProgress)
        {
            if (inProgress)
                return AFSearchMode.InProgress;
            switch (searchType)
            {
                case EventFrameSearchType.StartingBetween:
                case EventFrameSearchType.StartFullyContainedBetween:
                case EventFrameSearchType.FallingWithinStartTime:
                    return AFSearchMode.StartInclusive;
                case EventFrameSearchType.EndingBetween:
                case EventFrameSearchType.EndFullyContainedBetween:
                case EventFrameSearchType.FallingWithinEndTime:
                    return AFSearchMode.EndInclusive;
                case EventFrameSearchType.EntirelyBetween:
                case EventFrameSearchType.CompletelyContainedBetween:
                case EventFrameSearchType.FallingWithinDuration:
                    return AFSearchMode.Inclusive;
                case EventFrameSearchType.ActiveBetween:
                    return AFSearchMode.Overlapped;
                default:
                    return AFSearchMode.None;
            }
        }

        /// <summary>The single-time search mode that carries out a search type.</summary>
        public static AFEventFrameSearchMode GetEventFrameSearchMode(EventFrameSearchType searchType, bool inProgress)
        {
            switch (searchType)
            {
                case EventFrameSearchType.StartingBefore:
                    return inProgress ? AFEventFrameSearchMode.BackwardInProgress : AFEventFrameSearchMode.BackwardFromStartTime;
                case EventFrameSearchType.StartingAfter:
                    return inProgress ? AFEventFrameSearchMode.ForwardInProgress : AFEventFrameSearchMode.ForwardFromStartTime;
                case EventFrameSearchType.EndingBefore:
                    return AFEventFrameSearchMode.BackwardFromEndTime;
                case EventFrameSearchType.EndingAfter:
                    return AFEventFrameSearchMode.ForwardFromEndTime;
                default:
                    return AFEventFrameSearchMode.None;
            }
        }

        /// <summary>The search type shown for a window search mode.</summary>
        public static EventFrameSearchType GetEventFrameSearchType(AFSearchMode searchMode)
        {
            switch (searchMode)
            {
                case AFSearchMode.StartInclusive:
                    return EventFrameSearchType.StartingBetween;
                case AFSearchMode.EndInclusive:
                    return EventFrameSearchType.EndingBetween;
                case AFSearchMode.Inclusive:
                    return EventFrameSearchType.EntirelyBetween;
                default:
                    return EventFrameSearchType.ActiveBetween;
            }
        }
    }
}
