/*
 * Implements a page where the user types a point query, chooses servers and runs a search whose
 * results fill a list view. StartSearch wakes one long-lived background worker (DoSearch) through
 * an AutoResetEvent. For each connected server the worker starts a SearchThread that runs
 * PIPoint.FindPIPoints and buffers its results in a locked list. The worker polls those threads,
 * drains up to 100 points per thread per call, and marshals each batch to the UI thread with
 * Invoke. Cancellation is cooperative: mTagSearchExitThread and each SearchThread's ExitThread are
 * polled between steps, and mFormClosing makes every UI helper a no-op. Column and criteria
 * choices are saved in user settings under keys built from SearchRegistryName.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// A user control that allows the user to search for an PI Point tags.
	/// </summary>
	public class PIPointTagSearchPage : AFPropertyPage
	{
		/// <summary>
		/// Match-all mask. The worker uses it when the query box is empty, and the second
		/// GetAttributes overload uses it as the tag value when removing a data-type criterion
		/// leaves no criteria.
		/// </summary>
		private const string kMatchAll = "*";

		#region Search Preferences Protected Members

		protected const string kSearchPreferences = "SearchPreferences";
		/// <summary>
		/// Command names that the copy handler writes and the paste handler looks for; paste
		/// compares them ignoring case.
		/// </summary>
		protected const string kAFTextSearchOption = "AFUITextSearchOption";
		protected const string kIncludeDescription = "IncludeDescription";
		#endregion Search Preferences Protected Members

		/// <summary>
		/// Vertical gap between the search box and the result view, measured once from the designer
		/// layout in the constructor; AdjustControls keeps this gap when it moves the view.
		/// </summary>
		int mSpaceBelowAdvanceSearch;

		#region Designer Members
		private System.ComponentModel.IContainer components;
		private AFLabel labelPIServers;
		private MultiSelectPIServerCtrl multiSelectPIServerCtrl;
		private AFAdvancedSearchCtrl afTagSearch;
		private AFViewControl afViewControl;
		private AFButton btnSearch;
		private AFTextBoxCtrl toolStripStatusLabel;
		/// <summary>
		/// Debounce timer (500 ms, set in InitializeComponent). Edits to the server picker restart
		/// it, and its tick pushes the selected servers into the search control.
		/// </summary>
		private System.Windows.Forms.Timer timerUpdateServers;
		private System.Windows.Forms.Panel panelServers;
		#endregion Designer Members

		#region PIPointSearchCriteria Class

		/// <summary>
		/// Snapshot of one per-server search request. SearchThread stores a clone, so later changes
		/// the page makes to its own criteria do not reach a running thread.
		/// </summary>
		internal class PIPointSearchCriteria : ICloneable
		{
			AFUITextSearchOption mAFUITextSearchOption;
			bool mIncludeDescriptions;
			AFPropertyPage mTheContainingForm;
			string mQuery;
			PIServer mPIServer;
			List<string> mAttributes;
			bool mSearchDone;

			public PIPointSearchCriteria(AFPropertyPage theContainingForm, string query, PIServer server, List<string> attributes, bool includeDescriptions, AFUITextSearchOption option)
			{
				TheContainingForm = theContainingForm;
				Query = query;
				PIServer = server;
				Attributes = attributes;
				IncludeDescriptions = includeDescriptions;
				AFUITextSearchOption = option;
			}
			#region AFUITextSearchOption Property
			/// <summary>
			/// Gets or sets the AF UI text search option type.
			/// </summary>
			[DefaultValue(null),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false),
			Category("AF"),
			Description("Gets or sets the AF UI text search option type.")]
			public AFUITextSearchOption AFUITextSearchOption
			{
				get { return mAFUITextSearchOption; }
				set { mAFUITextSearchOption = value; }
			}
			#endregion AFUITextSearchOption Property
			#region IncludeDescriptions Property
			/// <summary>
			/// Gets or sets the flag to include descriptors in the search.
			/// </summary>
			[DefaultValue(null),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false),
			Category("AF"),
			Description("Gets or sets the flag to include descriptors in the search.")]
			public bool IncludeDescriptions
			{
				get { return mIncludeDescriptions; }
				set { mIncludeDescriptions = value; }
			}
			#endregion IncludeDescriptions Property
			#region TheContainingForm Property
			/// <summary>
			/// Gets the containing form executing the search.
			/// </summary>
			[DefaultValue(null),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false),
			Category("AF"),
			Description("Gets the containing form executing the search.")]
			public AFPropertyPage TheContainingForm
			{
				get { return mTheContainingForm; }
				private set { mTheContainingForm = value; }
			}
			#endregion TheContainingForm Property
			#region Query Property
			/// <summary>
			/// Gets the query string.
			/// </summary>
			[DefaultValue(null),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false),
			Category("AF"),
			Description("Gets the query string.")]
			public string Query
			{
				get { return mQuery; }
				private set { mQuery = value; }
			}
			#endregion Query Property
			#region PIServer Property
			/// <summary>
			/// Gets the PI Data Archive used in the search.
			/// </summary>
			[DefaultValue(null),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false),
			Category("AF"),
			Description("Gets the PI Data Archive used in the search.")]
			public PIServer PIServer
			{
				get { return mPIServer; }
				private set { mPIServer = value; }
			}
			#endregion PIServer Property
			#region Attributes Property
			/// <summary>
			/// Gets or sets the AF attribute criteria used in the search.
			/// </summary>
			[DefaultValue(null),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false),
			Category("AF"),
			Description("Gets or sets the AF attribute criteria used in the search.")]
			public List<string> Attributes
			{
				get { return mAttributes; }
				set { mAttributes = value; }
			}
			#endregion Attributes Property
			#region SearchDone Property
			/// <summary>
			/// Gets or sets the search completed status.
			/// </summary>
			[DefaultValue(null),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false),
			Category("AF"),
			Description("Gets or sets the search completed status.")]
			public bool SearchDone
			{
				get { return mSearchDone; }
				set { mSearchDone = value; }
			}
			#endregion SearchDone Property
			#region ICloneable Members
			/// <summary>
			/// Clones the current object
			/// </summary>
			/// <returns></returns>
			object ICloneable.Clone()
			{
				return Clone();
			}
			#endregion ICloneable Members
			/// <summary>
			/// Performs a deep copy of the specified object.
			/// </summary>
			/// <param name="clone">Object to be cloned.</param>
			protected virtual void DeepCopy(object clone) { }
			/// <summary>
			/// MemberwiseClone is shallow: the form, server and Attributes list are shared with the
			/// source. DeepCopy does nothing here, so a subclass can override it to copy more. The
			/// page already passes a fresh attribute list for each search, so threads do not share
			/// it.
			/// </summary>
			public virtual PIPointSearchCriteria Clone()
			{
				PIPointSearchCriteria clone = MemberwiseClone() as PIPointSearchCriteria;
				DeepCopy(clone);
				return clone;
			}
		}
		#endregion PIPointSearchCriteria Class

		#region SearchThread Members

		/// <summary>
		/// Runs one FindPIPoints query against one server on its own background thread and queues
		/// results in mCombinedPoints, which the page worker drains through GetFoundPIPoints.
		/// Stopping is cooperative: ExitThread is checked between almost every step, and nothing
		/// forcibly aborts the thread.
		/// </summary>
		internal class SearchThread
		{
			/// <summary>
			/// Thread created by StartThread. It is separate from mTheThread, which is set only
			/// through TheThread and is what IsAlive reports on.
			/// </summary>
			Thread mTagSearchThread;
			bool mSearchStarted;
			Thread mTheThread;
			bool mTagSearchExitThread;
			bool mSearchExecuted;
			AFPropertyPage mTheContainingForm;
			PIPointSearchCriteria mPIPointSearchCriteria;
			/// <summary>
			/// Stays zero until DoTheSearch reaches its end without an early return or an exception
			/// return.
			/// </summary>
			TimeSpan mSearchTimeSpan = TimeSpan.Zero;

			public SearchThread(PIPointSearchCriteria piPointSearchCriteria)
			{
				PIPointSearchCriteria = piPointSearchCriteria;
			}

			/// <summary>
			/// Used to start the search thread when it is first constructed.
			/// </summary>
			public void StartThread()
			{
				// StartThread is one-shot. A second call, or a call with no criteria, starts
				// nothing.
				if (mTagSearchThread != null)
					return;

				if (PIPointSearchCriteria == null)
					return;

				mTagSearchThread = new Thread(new ThreadStart(DoSearch));
				if (mTagSearchThread != null)
				{
					mTagSearchThread.Name = "PIPointSearchThread";
					// Copies the UI culture so any localized text built on this thread matches the
					// UI. IsBackground keeps the thread from holding the process open on exit.
					mTagSearchThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
					mTagSearchThread.IsBackground = true;
					mTagSearchThread.SetApartmentState(ApartmentState.STA);
					mTagSearchThread.Start();
				}
			}
			#region SearchTimeSpan Property
			/// <summary>
			/// Gets the time span for the search execution.
			/// </summary>
			public TimeSpan SearchTimeSpan
			{
				get { return mSearchTimeSpan; }
				private set { mSearchTimeSpan = value; }
			}
			#endregion SearchTimeSpan Property
			#region AFUITextSearchOption Property
			/// <summary>
			/// Gets the AF UI text search option type.
			/// </summary>
			AFUITextSearchOption AFUITextSearchOption
			{
				// Falls back to StartsWith when no criteria are attached.
				get
				{
					if (PIPointSearchCriteria != null)
						return PIPointSearchCriteria.AFUITextSearchOption;
					else
						return AFUITextSearchOption.StartsWith;
				}
			}
			#endregion AFUITextSearchOption Property

			/// <summary>
			/// Every point this thread has already handed out. GetFoundPIPoints consults it so a
			/// point the query yields twice is appended to the view only once.
			/// </summary>
			HashSet<PIPoint> mHash = new HashSet<PIPoint>();
			/// <summary>
			/// Producer/consumer buffer filled by AddPoints and emptied by GetFoundPIPoints. The
			/// list object itself is the lock for both sides.
			/// </summary>
			List<PIPoint> mCombinedPoints = new List<PIPoint>();

			//
			// Summary:
			//     Returns the collection of PIPoints found in the thread.
			// Parameters:
			//     none.
			public List<PIPoint> GetFoundPIPoints()
			{
				// Returns at most 100 points per call, oldest first, removed under the lock, then
				// drops any point already returned earlier. For example, 250 queued points come
				// back as 100, 100 and 50 over three calls. The result is null when nothing was
				// queued, and null at any point once ExitThread is set.
				List<PIPoint> foundPoints = null;
				List<PIPoint> list = null;
				if (ExitThread)
					return null;

				lock (mCombinedPoints)
				{
					if (mCombinedPoints != null && mCombinedPoints.Count > 0)
					{
						if (mCombinedPoints.Count > 100)
						{
							list = new List<PIPoint>();
							for (int index = 0; index < 100; ++index)
							{
								if (ExitThread)
									return null;

								list.Add(mCombinedPoints[0]);

								if (ExitThread)
									return null;

								mCombinedPoints.RemoveAt(0);
							}
						}
						else
						{
							// 100 or fewer queued: takes everything at once and empties the
							// buffer.
							list = new List<PIPoint>(mCombinedPoints);
							mCombinedPoints.Clear();
						}
					}
				}
				if (ExitThread)
					return null;

				// Deduplication runs outside the lock, so the producer can keep adding while
				// earlier points are filtered.
				if (!ExitThread && list != null && list.Count > 0)
				{
					if (mHash == null)
						mHash = new System.Collections.Generic.HashSet<PIPoint>();

					foundPoints = new List<PIPoint>();
					foreach (PIPoint pPoint in list)
					{
						if (ExitThread)
							return null;

						if (!mHash.Contains(pPoint))
						{
							if (ExitThread)
								return null;

							mHash.Add(pPoint);

							if (ExitThread)
								return null;

							foundPoints.Add(pPoint);
						}
					}
				}

				return foundPoints;
			}

			/// <summary>
			/// Enumerates the lazily evaluated query and publishes points in batches of 100, so the
			/// consumer can show early results while the server is still returning more. With 250
			/// points it flushes at 100 and 200, and the last 50 go in after the loop. The lock is
			/// held only for each AddRange.
			/// </summary>
			void AddPoints(IEnumerable<PIPoint> points)
			{
				if (points == null)
					return;

				if (mCombinedPoints == null)
					mCombinedPoints = new List<PIPoint>();

				int ndx = 0;
				if (ExitThread)
					return;

				List<PIPoint> addPoints = new List<PIPoint>();
				foreach (PIPoint pPoint in points)
				{
					if (ExitThread)
						return;

					++ndx;
					addPoints.Add(pPoint);
					if ((ndx % 100) == 0)
					{
						lock (mCombinedPoints)
						{
							mCombinedPoints.AddRange(addPoints);
						}

						if (ExitThread)
							break;

						addPoints.Clear();
					}

					// Leaving the loop on exit still reaches the final flush below, which checks
					// ExitThread again before adding.
					if (ExitThread)
						break;
				}
				if (addPoints.Count > 0)
				{
					if (ExitThread)
						return;

					lock (mCombinedPoints)
					{
						mCombinedPoints.AddRange(addPoints);
					}
				}
			}

			/// <summary>
			/// Interleaves several queries by taking one point from each enumerator in turn and
			/// dropping enumerators as they finish. It flushes every 100 points, the same as the
			/// single-query overload.
			/// </summary>
			void AddPoints(List<IEnumerable<PIPoint>> foundPoints)
			{
				if (foundPoints == null || foundPoints.Count <= 0)
					return;

				if (ExitThread)
					return;

				List<IEnumerator<PIPoint>> pipointQueryEnumerators = new List<IEnumerator<PIPoint>>();
				foreach (IEnumerable<PIPoint> points in foundPoints)
				{
					if (points != null)
					{
						IEnumerator<PIPoint> pipointQueryEnumerator = points.GetEnumerator();
						if (pipointQueryEnumerator != null)
							pipointQueryEnumerators.Add(pipointQueryEnumerator);
					}
				}
				if (pipointQueryEnumerators == null || pipointQueryEnumerators.Count <= 0)
					return;

				List<PIPoint> addPoints = new List<PIPoint>();
				int ndx = 0;
				int index = 0;

				while (true)
				{
					if (ExitThread)
						return;

					if (pipointQueryEnumerators.Count <= 0)
						break;

					// index2 is clamped because removing an exhausted enumerator shifts later ones
					// left. With [A,B,C], if B ends at index2 = 1, the list becomes [A,C]; index
					// is already 2, so the next pass clamps to 1 (C) and then wraps to 0 (A).
					int index2 = Math.Max(0, Math.Min((pipointQueryEnumerators.Count - 1), index));
					++index;

					if (index >= pipointQueryEnumerators.Count)
						index = 0;

					IEnumerator<PIPoint> pipointQueryEnumerator = pipointQueryEnumerators[index2];
					if (pipointQueryEnumerator != null)
					{
						if (ExitThread)
							return;

						if (!pipointQueryEnumerator.MoveNext())
						{
							pipointQueryEnumerators.RemoveAt(index2);
							if (pipointQueryEnumerators.Count <= 0)
								break;
							continue;
						}

						if (ExitThread)
							return;

						PIPoint pPoint = pipointQueryEnumerator.Current;
						if (pPoint != null)
							addPoints.Add(pPoint);

						// ndx also counts null points, so a batch can hold fewer than 100 entries.
						++ndx;
						if ((ndx % 100) == 0)
						{
							lock (mCombinedPoints)
							{
								mCombinedPoints.AddRange(addPoints);
							}

							if (ExitThread)
								return;

							addPoints.Clear();
						}
						if (ExitThread)
							return;
					}
				}
				if (addPoints.Count > 0)
				{
					if (ExitThread)
						return;

					lock (mCombinedPoints)
					{
						mCombinedPoints.AddRange(addPoints);
					}
				}
			}

			#region event support
			/// <summary>
			/// Forwards to the page, which keeps only the first exception until the status state is
			/// cleared.
			/// </summary>
			private void SetException(Exception exception)
			{
				if (exception == null)
					return;

				PIPointTagSearchPage searchPage = PIPointSearchCriteria.TheContainingForm as PIPointTagSearchPage;
				if (searchPage != null)
				{
					searchPage.SetException(exception);
				}
			}
			/// <summary>
			/// The page overload marshals to the UI thread with Invoke, so this call blocks the
			/// search thread until the label is updated.
			/// </summary>
			private void DisplayStatusMethod(string message)
			{
				if (message == null)
					message = string.Empty;

				PIPointTagSearchPage searchPage = PIPointSearchCriteria.TheContainingForm as PIPointTagSearchPage;
				if (searchPage != null)
				{
					searchPage.DisplayStatusMethod(message);
				}
			}
			#endregion event support

			#region SearchStarted Property
			/// <summary>
			/// Gets or sets whether the search has been started.
			/// </summary>
			protected bool SearchStarted
			{
				get { return mSearchStarted; }
				set { mSearchStarted = value; }
			}
			#endregion SearchStarted Property
			#region DoSearch method
			/// <summary>
			/// SearchStarted is set first so IsAlive starts reporting the real thread state.
			/// SearchDone goes through a local because a property cannot be passed by ref.
			/// </summary>
			private void DoSearch()
			{
				SearchStarted = true;
				if (PIPointSearchCriteria == null || PIPointSearchCriteria.PIServer == null)
					return;

				bool tempSearchDone = PIPointSearchCriteria.SearchDone;
				DoTheSearch(PIPointSearchCriteria.TheContainingForm, PIPointSearchCriteria.Query, PIPointSearchCriteria.PIServer, PIPointSearchCriteria.Attributes, PIPointSearchCriteria.IncludeDescriptions, PIPointSearchCriteria.AFUITextSearchOption, ref tempSearchDone);
				PIPointSearchCriteria.SearchDone = tempSearchDone;
				// Marks execution finished even when DoTheSearch returned early (no server, empty
				// text), so ThreadRunning can drop to false.
				SearchExecuted = true;
			}

			/// <summary>
			/// Trims the text, builds the server query with the text option converted by
			/// AFGridViewBase, then enumerates it into the buffer. searchDone is set only when
			/// enumeration completes without an exception. SearchExecuted is set in both catch and
			/// finally so a failed search still counts as finished for the coordinator.
			/// </summary>
			void DoTheSearch(AFPropertyPage form, string text, PIServer server, List<string> attributes, bool includeDescriptions, AFUITextSearchOption searchOption, ref bool searchDone)
			{
				if (server == null || String.IsNullOrEmpty(text))
					return;

				IEnumerable<PIPoint> pipointQuery = null;

				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				try
				{
					if (ExitThread)
						return;

					text = text.Trim();

					pipointQuery = PIPoint.FindPIPoints(server, text, includeDescriptions, attributes, AFGridViewBase.ToSearchTextOption(searchOption));

					if (ExitThread)
					{
						DisplayStatusMethod(OSIsoft.AF.UI.Properties.Resources.MSG_UserCancelledSearch);
						return;
					}

					AddPoints(pipointQuery);
					searchDone = true;
				}
				catch (Exception ex)
				{
					SearchExecuted = true;
					// Stored on the page, where DisplayStatusMethod shows it in place of normal
					// status text.
					SetException(ex);
					if (ExitThread)
						return;
				}
				finally
				{
					SearchExecuted = true;
				}

				// Skipped by every return inside the try, so SearchTimeSpan stays zero for
				// cancelled or failed searches.
				SearchTimeSpan = stopwatch.Elapsed;
			}
			#endregion DoSearch method
			#region TheThread Property
			public Thread TheThread
			{
				get { return mTheThread; }
				set { mTheThread = value; }
			}
			#endregion TheThread Property
			#region ExitThread Property
			public bool ExitThread
			{
				get { return mTagSearchExitThread; }
				set { mTagSearchExitThread = value; }
			}
			#endregion ExitThread Property
			#region IsAlive Property
			/// <summary>
			/// Reports alive before DoSearch has begun (SearchStarted false) as long as TheThread
			/// is set, so a just-created thread is not mistaken for a finished one.
			/// </summary>
			public bool IsAlive
			{
				get
				{
					if (TheThread == null)
						return false;

					if (!SearchStarted)
						return true;

					return TheThread.IsAlive;
				}
			}
			#endregion IsAlive Property
			#region SearchDone Property
			/// <summary>
			/// Reads the criteria clone, which DoSearch updates after DoTheSearch returns.
			/// </summary>
			public bool SearchDone
			{
				get
				{
					if (PIPointSearchCriteria == null)
						return false;
					return PIPointSearchCriteria.SearchDone;
				}
			}
			#endregion SearchDone Property
			#region SearchExecuted Property
			public bool SearchExecuted
			{
				// Any one of these means production has stopped: finished, query completed, or
				// asked to exit.
				get { return mSearchExecuted || SearchDone || ExitThread; }
				private set { mSearchExecuted = value; }
			}
			#endregion SearchExecuted Property
			#region ThreadRunning Property
			/// <summary>
			/// Stays true while buffered points remain, even after production stops. A thread that
			/// finished with 150 points queued keeps the coordinator polling until two drains empty
			/// it.
			/// </summary>
			public bool ThreadRunning
			{
				get
				{
					if (PointsStillNeedProcessing)
						return true;

					return !SearchExecuted && !SearchDone && !ExitThread;
				}
			}
			#endregion ThreadRunning Property
			#region PointsStillNeedProcessing
			public bool PointsStillNeedProcessing
			{
				get
				{
					int cnt = 0;
					if (mCombinedPoints != null)
					{
						lock (mCombinedPoints)
						{
							cnt = mCombinedPoints.Count;
						}
					}
					return (cnt > 0);
				}

			}
			#endregion PointsStillNeedProcessing
			#region TheContainingForm Property
			public AFPropertyPage TheContainingForm
			{
				get { return mTheContainingForm; }
				set { mTheContainingForm = value; }
			}
			#endregion TheContainingForm Property
			#region PIPointSearchCriteria Property
			public PIPointSearchCriteria PIPointSearchCriteria
			{
				get { return mPIPointSearchCriteria; }
				// Stores a clone, so the thread owns its criteria snapshot.
				set
				{
					mPIPointSearchCriteria = (value == null) ? null : value.Clone();
				}
			}
			#endregion PIPointSearchCriteria Property
		}
		#endregion SearchThread Class

		/// <summary>
		/// Per-server search threads of the current search. KillRunningThreads empties it and sets
		/// it to null, and the next DoSearch call recreates it.
		/// </summary>
		List<SearchThread> mSearchThreads;
		/// <summary>
		/// The single coordinator thread. StartSearch creates it once and it is reused for every
		/// later search, waiting on mTagSearchAutoResetEvent between searches.
		/// </summary>
		Thread mTagSearchThread;
		/// <summary>
		/// Each Set wakes the worker for one search. Several Sets before a wait collapse into a
		/// single wake-up.
		/// </summary>
		AutoResetEvent mTagSearchAutoResetEvent;
		/// <summary>
		/// Page-wide cancel flag. ExitOccurred, DisplayStatusMethod and AppendToList all check it.
		/// StartSearch clears it just before signaling a new search.
		/// </summary>
		bool mTagSearchExitThread;

		internal delegate void DoSearchCompleteEventHandler(Object sender, EventArgs e);
		/// <summary>
		/// Created lazily in StartSearch and posted with BeginInvoke from the worker's finally
		/// block.
		/// </summary>
		DoSearchCompleteEventHandler mDoSearchComplete;

		/// <summary>
		/// Distance from the view's right edge to the client edge, measured after
		/// InitializeComponent. AdjustSearchButton keeps the view, server picker and button at this
		/// inset.
		/// </summary>
		int mRightSpaceFromBorder = 0;

		bool mClearCachedSearchResults = false;
		bool mIncludeDescription = false;
		bool mDisableServerSelection = false;
		bool mHideServerSelection = false;
		bool mEnableListContextMenu = true;
		List<string> mAttributes;

		/// <summary>
		/// Re-entrancy guard: OnCursorChanged sets Cursor, which raises CursorChanged again.
		/// </summary>
		bool mChangingCursor = false;
		/// <summary>
		/// Once true, every marshaling helper returns without calling Invoke, and OnSearchFinished
		/// skips pushing cached results.
		/// </summary>
		bool mFormClosing;

		/// <summary>
		/// Static, so it is shared by every instance. A double-click on a result sets it, and
		/// OnLoad uses it as the starting query.
		/// </summary>
		static string mLastQuery;
		#region LastSearchQuery Property
		string mLastSearchQuery;
		/// <summary>
		/// Gets or sets the search completed status.
		/// </summary>
		[DefaultValue(null),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the search completed status.")]
		public string LastSearchQuery
		{
			// Never returns null. The worker overwrites the field with each query it runs, and
			// OnLoad restores it, replacing LastQuery unless it was set to an empty string.
			get
			{
				if (mLastSearchQuery == null)
					mLastSearchQuery = "*";
				return mLastSearchQuery;
			}
			set { mLastSearchQuery = value; }
		}
		#endregion LastSearchQuery Property
		bool mReturnEntireQuery = false;

		#region ReturnEntireQuery Property
		/// <summary>
		/// Gets or sets whether the entire query selection should be returned.
		/// </summary>
		[DefaultValue(false),
		Bindable(false),
		Browsable(true),
		Category("AF"),
		Description("Specifies if the entire query selection should be returned.")]
		public bool ReturnEntireQuery
		{
			get { return mReturnEntireQuery; }
			set { mReturnEntireQuery = value; }
		}
		#endregion ReturnEntireQuery Property

		#region MultiSelect Property
		/// <summary>
		/// Gets or sets the multi-select state of the result list.
		/// </summary>
		[DefaultValue(true),
		Bindable(false),
		Browsable(true),
		Category("AF"),
		Description("Used to control multi-select on a list contained within the list.")]
		public override bool MultiSelect
		{
			// Keeps the base flag and the list view's multi-select in step.
			get { return base.MultiSelect; }
			set
			{
				base.MultiSelect = value;
				afViewControl.MultiSelect = value;
			}
		}
		#endregion MultiSelect Property

		#region Query Property
		/// <summary>
		/// Gets or sets the query string.
		/// </summary>
		[Localizable(false),
		DefaultValue(null),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the query string.")]
		public string Query
		{
			// The setter runs inside SaveInitializingState/RestoreInitializingState, the same
			// state afTagSearch_TextChanged checks through Initializing before raising
			// SearchTextChanged.
			[DebuggerStepThrough]
			get { return afTagSearch.Query; }
			set
			{
				try
				{
					SaveInitializingState(true);
					afTagSearch.Query = value;
				}
				finally
				{
					RestoreInitializingState();
				}
			}
		}
		#endregion Query Property

		#region InitialList Property
		/// <summary>
		/// Points shown when the view is first bound. It is set through the PIPoints setter and
		/// cleared by ClearCachedSearchResults.
		/// </summary>
		List<PIPoint> mInitialList = null;
		#endregion InitialList Property

		#region PIPoints Property
		/// <summary>
		/// Accumulates search results instead of the view while PopulateViewWithSearchResults is
		/// false.
		/// </summary>
		List<PIPoint> resultList;
		Control mInitialFocus;
		/// <summary>
		/// Before OnLoad finishes, the PIPoints and ClearCachedSearchResults setters only store
		/// values, because OnLoad binds the view itself.
		/// </summary>
		bool mOnLoadCompleted;
		/// <summary>
		/// Gets the list of PI points returned from the search.
		/// </summary>
		[DefaultValue(null),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets the list of PI points returned from the search.")]
		public List<PIPoint> PIPoints
		{
			// The whole result set is returned only in multi-select mode when ReturnEntireQuery is
			// set or nothing is selected. That set is the view's contents when populating,
			// otherwise resultList if it exists. In every other case the selection is returned: a
			// single point or the PIPoint members of a list, with other object types dropped.
			get
			{
				List<PIPoint> list = new List<PIPoint>();

				object sel = afViewControl.AFSelection;

				if (ReturnEntireQuery || sel == null)
				{
					if (MultiSelect)
					{
						if (PopulateViewWithSearchResults)
						{
							IList objs = afViewControl.AFObject as IList;
							if (objs != null && objs.Count > 0)
							{
								foreach (object obj in objs)
								{
									PIPoint assb = obj as PIPoint;
									if (assb != null)
										list.Add(assb);
								}
							}

							return list;
						}
						else
						{
							if (resultList != null)
								return resultList;
						}
					}
				}

				if (sel is PIPoint)
				{
					list.Add(sel as PIPoint);
				}
				else if (sel is IList)
				{
					foreach (object obj in sel as IList)
					{
						PIPoint assb = obj as PIPoint;
						if (assb != null)
							list.Add(assb);
					}
				}
				else if (sel is Array)
				{
					foreach (object obj in sel as Array)
					{
						PIPoint assb = obj as PIPoint;
						if (assb != null)
							list.Add(assb);
					}
				}
				return list;
			}
			// A null or empty value, or one given while ClearCachedSearchResults is set, only
			// clears the stored list and does not rebind the view. A non-empty list rebinds
			// immediately once loading has finished.
			internal set
			{
				mInitialList = null;
				if (!ClearCachedSearchResults && value != null && value.Count > 0)
				{
					mInitialList = value;
					if (mOnLoadCompleted)
						InitializeViewControl();
				}
			}
		}
		#endregion PIPoints Property
		#region TotalPIPoints Property
		/// <summary>
		/// Gets the list of PI points returned from the search.
		/// </summary>
		[DefaultValue(null),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets the list of PI points returned from the search.")]
		public List<PIPoint> TotalPIPoints
		{
			// Everything bound to the view, ignoring the selection.
			get
			{
				List<PIPoint> list = new List<PIPoint>();

				IList objs = afViewControl.AFObject as IList;
				if (objs != null && objs.Count > 0)
				{
					foreach (object obj in objs)
					{
						PIPoint assb = obj as PIPoint;
						if (assb != null)
							list.Add(assb);
					}
				}

				return list;
			}
		}
		#endregion TotalPIPoints Property

		#region SpaceBelowAdvanceSearch Protected Property
		/// <summary>
		/// Gets or sets the space below the PIpoint tag search control.
		/// </summary>
		protected int SpaceBelowAdvanceSearch
		{
			[DebuggerStepThrough]
			get { return mSpaceBelowAdvanceSearch; }
			set { mSpaceBelowAdvanceSearch = value; }
		}
		#endregion SpaceBelowAdvanceSearch Protected Property

		void CheckReadOnly()
		{
		}

		void piServerPicker_ConnectionChange(object sender, SelectionChangeEventArgs e)
		{
			CheckReadOnly();
		}

		#region InitialFocus Property
		/// <summary>
		/// Gets or sets the control that receives the focus on the next cycle.
		/// </summary>
		protected Control InitialFocus
		{
			get { return mInitialFocus; }
			// A non-null value schedules a post-process pass. ExecutePostProcessEvent focuses that
			// control once and then clears it.
			set
			{
				mInitialFocus = value;
				if (value != null)
					SetPostProcessEvent();
			}
		}
		#endregion InitialFocus Property

		/// <summary>
		/// Auto initialize
		/// </summary>
		public PIPointTagSearchPage()
		{
			// Initialize the designer controls and components
			InitializeComponent();

			// Measured before any layout code moves the controls, so it reflects the designer gap.
			SpaceBelowAdvanceSearch = afViewControl.Top - afTagSearch.Bottom;
			afTagSearch.ExpandedModeAFIdentity = AFIdentity.PIPoint;
			afTagSearch.AddSetMaximumQuerySizeToMenu = false;
			afTagSearch.AddIncludeChildrenToMenu = false;
			// Replaces the Contains option that InitializeComponent set on the search control.
			this.AFUITextSearchOption = AFUITextSearchOption.StartsWith;

			afTagSearch.IgnoreAtLeastOneVisibleColumnCheck = true;

			afTagSearch.TextChanged += new EventHandler(afTagSearch_TextChanged);
			afTagSearch.SearchCopyRequested += new EventHandler<AFAdvancedSearchCtrl.SearchMenuEventArgs>(afTagSearch_SearchCopyRequested);
			afTagSearch.SearchPasteRequested += new EventHandler<AFAdvancedSearchCtrl.SearchMenuEventArgs>(afTagSearch_SearchPasteRequested);

			if (mLastQuery == null)
				mLastQuery = "*";

			btnSearch.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_CancelSearch;

			// The button starts in search mode. SetToSearch compares its text with LABEL_Search,
			// so the text itself serves as the search/cancel state.
			btnSearch.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_Search;

			afViewControl.DelayApplyingSort = true;

			// ... don't want grouping
			afViewControl.ShowGroups = false;

			afViewControl.IssueOnItemSelectedImmediately = false;
			afViewControl.SelectionChanged += new EventHandler<EventArgs>(afViewControl_SelectionChanged);
			afViewControl.ShowColumnVisibilityDropDown = true;
			// Measured from the designer layout and reused by AdjustSearchButton on every resize.
			mRightSpaceFromBorder = this.ClientSize.Width - afViewControl.Right;

			#region Initial search settings
			#region Build Column List
			// The SearchColumnList getter never returns null, so in practice this is an empty-list
			// check that seeds the default columns.
			if (SearchColumnList == null || (SearchColumnList.Count <= 0))
				BuildDefaultSearchColumns();
			#endregion Build Column List		
			#region Build Criteria List
			// Criteria visibility is prepared before preferences are restored;
			// GetSearchPreferences runs BuildVisiblePIPointCriteria again and then loads the saved
			// visible-criteria list.
			BuildVisiblePIPointCriteria();
			#endregion Build Criteria List
			#region Restore user settings
			GetSearchPreferences();
			#endregion Restore user settings
			#endregion Initial search settings
			afTagSearch.EnterKeyPressed += new AFAdvancedSearchCtrl.EnterKeyPressedEventHandler(afTagSearch_EnterKeyPressed);
			afTagSearch.IncludeChildrenChanged += new AFAdvancedSearchCtrl.IncludeChildrenChangedEventHandler(afTagSearch_IncludeChildrenChanged);
			afTagSearch.CriteriaVisibilityChanged += new AFAdvancedSearchCtrl.CriteriaVisibilityChangedEventHandler(afTagSearch_CriteriaVisibilityChanged);
			afTagSearch.ReportEmptyStringImmediately = true;
			afTagSearch.AFTextSearchOptionChanged += new AFAdvancedSearchCtrl.AFTextSearchOptionChangedEventHandler(afTagSearch_AFTextSearchOptionChanged);
			this.multiSelectPIServerCtrl.TextChanged += new EventHandler(multiSelectPIServerCtrl_TextChanged);
			panelServers.BackColor = Color.Transparent;
			// Results go to the view by default. StartTheSearch(false) switches to collecting them
			// in resultList.
			this.PopulateViewWithSearchResults = true;
		}

		/// <summary>
		/// Splits the clipboard into items, applies and removes the text-option and
		/// include-description commands written by the copy handler, and joins the remaining items
		/// with the command separator as the new query.
		/// </summary>
		void afTagSearch_SearchPasteRequested(object sender, AFAdvancedSearchCtrl.SearchMenuEventArgs e)
		{
			e.Handled = true;
			string clipboard = Clipboard.GetText();
			if (String.IsNullOrEmpty(clipboard))
				return;

			List<string> tokens;
			List<string> separators;
			AFAdvancedSearchCtrl.TextLocations punctuations;

			List<string> strings = AFAdvancedSearchCtrl.SplitQuotedStrings(clipboard, out tokens, out separators, out punctuations);

			if (tokens != null && tokens.Count > 0)
			{
				// Walks backwards so RemoveAt does not shift items not yet visited. For [q,
				// optionCmd, descCmd] it removes indexes 2 and 1, leaving the query q.
				for (int i = strings.Count - 1; i >= 0; i--)
				{
					string item = strings[i];
					if (!String.IsNullOrEmpty(item))
					{
						string value = string.Empty;
						string action = AFCommandAction.SplitCommandAction(item, out value);
						if (String.Equals(action, kAFTextSearchOption, StringComparison.OrdinalIgnoreCase))
						{
							strings.RemoveAt(i);
							if (!String.IsNullOrEmpty(value))
								ApplyTextOption(value);
						}
						else if (String.Equals(action, kIncludeDescription, StringComparison.OrdinalIgnoreCase))
						{
							strings.RemoveAt(i);
							bool tempBool = true;
							// A value that does not parse as a boolean leaves the dropdown flag
							// unchanged.
							if (!String.IsNullOrEmpty(value) && Boolean.TryParse(value, out tempBool))
								IncludeDescriptionDropdown = tempBool;
						}
					}
				}
			}

			StringBuilder sb = new StringBuilder();
			foreach (string item in strings)
			{
				if (!String.IsNullOrEmpty(item))
				{
					if (sb.Length > 0)
						sb.Append(AFAdvancedSearchCtrl.CommandSeparatorCharacter);
					sb.Append(item);
				}
			}
			afTagSearch.Query = sb.ToString();

		}

		/// <summary>
		/// Enum.Parse here is case-sensitive. An unknown name throws inside the try, and the
		/// current option is kept.
		/// </summary>
		void ApplyTextOption(string action)
		{
			try
			{
				AFUITextSearchOption = (AFUITextSearchOption)Enum.Parse(typeof(AFUITextSearchOption), action);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Removes item at location together with one adjacent separator, preferring the one before
		/// it. Taking ';' as the separator, "a;b;c" with "b" at 2 gives pos 1 and endPos 2, so the
		/// result is "a;c". With "a" at 0 the trailing ';' is taken instead, giving "b;c".
		/// </summary>
		static string StripCommand(string clipboard, string item, AFAdvancedSearchCtrl.TextLocation location)
		{
			if (String.IsNullOrEmpty(clipboard))
				return string.Empty;

			if (location != null)
			{
				bool commandSeparator = false;
				int pos = location.Position;
				if ((pos > 0) && (clipboard[pos - 1] == AFAdvancedSearchCtrl.CommandSeparatorCharacter))
				{
					--pos;
					commandSeparator = true;
				}
				int endPos = pos + item.Length;
				if (!commandSeparator && (endPos < clipboard.Length) && (clipboard[endPos] == AFAdvancedSearchCtrl.CommandSeparatorCharacter))
				{
					++endPos;
				}
				clipboard = clipboard.Substring(0, pos) + clipboard.Substring(endPos);
			}
			return clipboard;
		}

		/// <summary>
		/// Writes the query, then the text option and the include-description flag as command
		/// items, so pasting into this page restores all three.
		/// </summary>
		void afTagSearch_SearchCopyRequested(object sender, AFAdvancedSearchCtrl.SearchMenuEventArgs e)
		{
			e.Handled = true;
			StringBuilder sb = new StringBuilder();
			sb.Append(afTagSearch.Query);

			sb.Append(AFAdvancedSearchCtrl.CommandSeparatorCharacter);
			AFCommandAction action = new AFCommandAction(kAFTextSearchOption, AFUITextSearchOption.ToString());
			sb.Append(action.ToString());

			sb.Append(AFAdvancedSearchCtrl.CommandSeparatorCharacter);
			action = new AFCommandAction(kIncludeDescription, IncludeDescriptionDropdown.ToString());
			sb.Append(action.ToString());

			Clipboard.SetText(sb.ToString());
		}

		void afTagSearch_TextChanged(object sender, EventArgs e)
		{
			// Suppresses the public event while the query is being set in code.
			if (Initializing)
				return;

			OnSearchTextChanged(EventArgs.Empty);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Runs after the handle exists. Any failure while adjusting the menu is ignored.
			try
			{
				SetContextMenuStrip();
			}
			catch (Exception)
			{ }
		}

		protected void SetContextMenuStrip()
		{
			// Only ever removes the menu, so setting EnableResultListContextMenu back to true
			// later does not restore it.
			if (!this.EnableResultListContextMenu)
			{
				afViewControl.ContextMenuStrip = null;
			}
		}

		#region EnableResultListContextMenu Property

		[DefaultValue(true),
		Bindable(false),
		Browsable(true),
		Category("AF"),
		Description("Used to Enable/Disable the context menu for search result list items.")]
		public bool EnableResultListContextMenu
		{
			get { return mEnableListContextMenu; }
			set { mEnableListContextMenu = value; }
		}
		#endregion EnableResultListContextMenu Property

		public override void ResetPage()
		{
			base.ResetPage();
			// The query is set to match-all after Reset so the box does not stay empty.
			this.afTagSearch.Reset();
			this.afTagSearch.Query = "*";
			this.IncludeDescriptionDropdown = false;
		}

		protected override void DoTheSecurityCheck(object inObj) { }

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// Shows a fixed help topic unless the hosting form handles help itself, and marks the
			// request handled so it is not passed up to the parent.
			if (FormWantsToOverrideHelp())
				return;

			AFHelp.ShowHelpTopic("AF.chm", "GUID-755B819E-F55A-4F33-AE13-449C1AB19753.html");
			hevent.Handled = true;
		}

		#region ClearCachedSearchResults Property
		/// <summary>
		/// Gets or sets the flag to clear any currently cached search results.
		/// </summary>
		[DefaultValue(false),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the flag to clear any currently cached search results.")]
		public bool ClearCachedSearchResults
		{
			get { return mClearCachedSearchResults; }
			// Setting true discards the initial list (rebinding the view if already loaded) and
			// the cached resultList. Setting false only stores the flag.
			set
			{
				mClearCachedSearchResults = value;
				if (value)
				{
					if (mInitialList != null && mInitialList.Count > 0)
					{
						mInitialList = null;
						if (mOnLoadCompleted)
							InitializeViewControl();
					}
					resultList = null;
				}
			}
		}
		#endregion ClearCachedSearchResults Property
		#region AFUITextSearchOption Property
		/// <summary>
		/// Gets or sets the AF UI text search option type.
		/// </summary>
		[DefaultValue(AFUITextSearchOption.StartsWith),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the AF UI text search option type.")]
		public AFUITextSearchOption AFUITextSearchOption
		{
			get
			{
				// Lives on the search control. DoSearch captures its current value into each
				// per-server criteria snapshot.
				return afTagSearch.AFUITextSearchOption;
			}
			set
			{
				afTagSearch.AFUITextSearchOption = value;
			}
		}
		#endregion AFUITextSearchOption Property
		#region IncludeDescription Property
		/// <summary>
		/// Gets or sets the flag indicating the name filter should also be applied to the PI point's description in the search.
		/// </summary>
		[DefaultValue(false),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the flag indicating the name filter should also be applied to the PI point's description in the search.")]
		public bool IncludeDescription
		{
			// Maps to the search control's IncludeChildrenChecked. IncludeDescriptionDropdown is a
			// separate field used by copy/paste, and the worker reads yet another field,
			// afTagSearch.mIncludeDescriptionInSearch.
			get { return afTagSearch.IncludeChildrenChecked; }
			set { afTagSearch.IncludeChildrenChecked = value; }
		}
		#endregion IncludeDescription Property
		#region IncludeDescriptionDropdown Property
		/// <summary>
		/// Gets or sets the flag indicating the name filter should also be applied to the PI point's description in the search.
		/// </summary>
		[DefaultValue(false),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the flag indicating the name filter should also be applied to the PI point's description in the search.")]
		public bool IncludeDescriptionDropdown
		{
			get { return mIncludeDescription; }
			set { mIncludeDescription = value; }
		}
		#endregion IncludeDescription Property

		/// <summary>
		/// Public event that is issued when the search text changes.  Note that each
		/// character added to the text box is another event.
		/// </summary>
		[Category("AF"),
		Description("Event raised when the user edits the text in the search text box.")]
		public event SearchTextChangedEventHandler SearchTextChanged;
		/// <summary>
		/// Public event that is issued when the search text changes.  Note that each
		/// character added to the text box is another event.
		/// </summary>
		public delegate void SearchTextChangedEventHandler(Object sender, EventArgs e);
		/// <summary>
		/// Specifies a method for raisng the SearchTextChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSearchTextChanged(EventArgs e)
		{
			try
			{
				// Exceptions from subscribers are swallowed so a faulty handler cannot break
				// typing in the search box.
				if (SearchTextChanged != null)
					SearchTextChanged(this, e);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Public event that is issued when the criteria changes.
		/// </summary>
		[Category("AF"),
		Description("Event raised when the user changes one or more of the criteria.")]
		public event CriteriaChangedEventHandler CriteriaChanged;
		/// <summary>
		/// Public event that is issued when the criteria changes.
		/// </summary>
		public delegate void CriteriaChangedEventHandler(Object sender, EventArgs e);
		/// <summary>
		/// Specifies a method for raisng the CriteriaChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCriteriaChanged(EventArgs e)
		{
			try
			{
				if (CriteriaChanged != null)
					CriteriaChanged(this, e);
			}
			catch (Exception)
			{
			}
		}

		internal Button SearchButton { get { return btnSearch; } }

		void multiSelectPIServerCtrl_TextChanged(object sender, EventArgs e)
		{
			// Restarts the debounce timer, so the server list reaches the search control only
			// after edits pause.
			UpdatePIServers = true;
			OnCriteriaChanged(EventArgs.Empty);
		}

		#region DisableServerSelection Property
		/// <summary>
		/// Gets or sets the flag to disable the server selection control.
		/// </summary>
		[DefaultValue(false),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the flag to disable the server selection control.")]
		public bool DisableServerSelection
		{
			get { return mDisableServerSelection; }
			set
			{
				mDisableServerSelection = value;
				multiSelectPIServerCtrl.Enabled = !value;
			}
		}
		#endregion DisableServerSelection Property
		#region HideServerSelection Property
		/// <summary>
		/// Gets or sets the flag to hide the server selection control.
		/// </summary>
		[DefaultValue(false),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the flag to hide the server selection control.")]
		public bool HideServerSelection
		{
			get { return mHideServerSelection; }
			set
			{
				mHideServerSelection = value;
				// Hiding the panel changes the vertical stacking, so a general-work pass is
				// requested to lay the controls out again.
				panelServers.Visible = !value;
				GeneralWorkRequired = true;
			}
		}
		#endregion HideServerSelection Property
		#region ServerList Property
		/// <summary>
		/// Gets or sets the server list.
		/// </summary>
		[DefaultValue(null),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the server list.")]
		public string ServerList
		{
			get { return multiSelectPIServerCtrl.Text; }
			set { multiSelectPIServerCtrl.Text = value; }
		}
		#endregion ServerList Property
		#region Attributes Property
		/// <summary>
		/// Gets or sets the AF attribute criteria used in the search.
		/// </summary>
		[DefaultValue(null),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the AF attribute criteria used in the search.")]
		public List<string> Attributes
		{
			get { return mAttributes; }
			protected set { mAttributes = value; }
		}
		#endregion Attributes Property

		/// <summary>
		/// Adds one column per non-empty name in the fixed order. Each column gets a localized
		/// display name, the raw attribute name in Tag, and consecutive OrderIndex values starting
		/// at 0.
		/// </summary>
		void BuildDefaultSearchColumns()
		{
			BuildAttributeColumnOrder();

			SearchColumnList columnList = new SearchColumnList();

			int ndx = 0;
			foreach (string attributeName in mAttributeColumnOrder)
			{
				if (String.IsNullOrEmpty(attributeName))
					continue;

				SearchColumn column = new SearchColumn(PIServerHelper.GetLocalizedPIPointAttribute(attributeName), true, true, attributeName);
				column.OrderIndex = ndx;
				columnList.Add(column);
				++ndx;
			}
			SearchColumnList = columnList;
		}

		/// <summary>
		/// No dirty tracking is wired up for child controls on this page.
		/// </summary>
		protected override void AddControlDirtyEvent(Control control) { }

		/// <summary>
		/// Raises the System.Windows.Forms.Control.CursorChanged event
		/// </summary>
		/// <param name="e">An System.EventArgs containing the event data.</param>
		protected override void OnCursorChanged(EventArgs e)
		{
			base.OnCursorChanged(e);
			if (mChangingCursor)
				return;

			// While any search holds the wait cursor (mWaitCursorCount > 0), any other cursor
			// change is forced back to the wait cursor.
			if (mWaitCursorCount > 0)
			{
				try
				{
					mChangingCursor = true;
					this.Cursor = Cursors.WaitCursor;
				}
				catch (Exception)
				{ }
				finally
				{
					mChangingCursor = false;
				}
			}
		}

		/// <summary>
		/// Stacks the controls from the top: server panel (when visible), search box with the
		/// button at its right, then the result view stretched down to the status line at the
		/// bottom. Nothing is laid out when AutoLayoutChildren is false.
		/// </summary>
		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();

			if (!AutoLayoutChildren)
				return;

			try
			{
				SuspendLayout();

				int topLoc = 0;

				if (panelServers.Visible)
				{
					try
					{
						panelServers.SuspendLayout();
						panelServers.Top = 0;

						panelServers.Width = ClientSize.Width;

						labelPIServers.Left = 3;
						multiSelectPIServerCtrl.Left = (labelPIServers.Right + labelPIServers.Margin.Right + multiSelectPIServerCtrl.Margin.Left);
						multiSelectPIServerCtrl.Width = (panelServers.ClientSize.Width - multiSelectPIServerCtrl.Left);

						// Panel height is the taller of the label and the picker plus 4 pixels.
						panelServers.Height = Math.Max(labelPIServers.Height, multiSelectPIServerCtrl.Height) + (4);
					}
					finally
					{
						panelServers.ResumeLayout();
					}
					topLoc = panelServers.Bottom + panelServers.Margin.Bottom + afTagSearch.Margin.Top;
				}

				afTagSearch.Top = topLoc;

				afTagSearch.Left = afViewControl.Left;

				btnSearch.Left = ClientSize.Width - btnSearch.Margin.Right - btnSearch.Width;

				// The search box fills the space from the view's left edge up to the button, less
				// both margins.
				afTagSearch.Width = btnSearch.Left - btnSearch.Margin.Left - afTagSearch.Margin.Right - afViewControl.Left;

				DrawingHelper.CenterInVertical(btnSearch, afTagSearch);

				topLoc = afTagSearch.Bottom + afTagSearch.Margin.Bottom + afViewControl.Margin.Top;

				toolStripStatusLabel.Top = ClientSize.Height - toolStripStatusLabel.Margin.Bottom - toolStripStatusLabel.Height;
				// View height runs from its current Top down to the status line, less both
				// margins.
				afViewControl.Height = toolStripStatusLabel.Top - toolStripStatusLabel.Margin.Top - afViewControl.Margin.Bottom - afViewControl.Top;
			}
			catch (Exception)
			{
			}
			finally
			{
				ResumeLayout();
			}
		}

		/// <summary>
		/// Sets the page exit flag and releases one wait-cursor hold. It then empties
		/// mSearchThreads under the lock and tells each snapshotted thread to exit, pausing 100 ms
		/// after each one so it can notice. Threads are signaled, not joined. The coordinator
		/// thread is kept for reuse unless disposing.
		/// </summary>
		void KillRunningThreads(bool disposing)
		{
			try
			{
				mTagSearchExitThread = true;
				SetDefaultCursor();

				// When disposing, the worker is woken so its WaitOne returns; the exit flag set
				// above makes it break out of the loop and end.
				if (disposing && mTagSearchAutoResetEvent != null)
					mTagSearchAutoResetEvent.Set();

				if (mSearchThreads != null && mSearchThreads.Count > 0)
				{
					List<SearchThread> stList = null;
					lock (mSearchThreads)
					{
						stList = new List<SearchThread>(mSearchThreads);
						mSearchThreads.Clear();
					}
					if (stList != null && stList.Count > 0)
					{
						foreach (SearchThread searchThread in stList)
						{
							if (searchThread != null && !searchThread.ExitThread)
							{
								searchThread.ExitThread = true;
								Thread.Sleep(100);
							}
						}
					}
					mSearchThreads = null;
				}
			}
			catch (Exception)
			{ }

			try
			{
				if (mTagSearchThread != null)
				{
					if (mTagSearchThread.IsAlive)
						Thread.Sleep(100);

					// Only disposal closes the event and drops the worker reference. An ordinary
					// cancel keeps both so the next search reuses them.
					if (disposing)
					{
						if (mTagSearchAutoResetEvent != null)
							mTagSearchAutoResetEvent.Close();
						mTagSearchAutoResetEvent = null;
						mTagSearchThread = null;
					}
				}
			}
			catch (Exception)
			{ }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				try
				{
					KillRunningThreads(true);
				}
				catch (Exception) { }
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Public event that is issued when the user hits the enter key on the dialog.
		/// A cancel on the event will cause the dialog to remain up.
		/// </summary>
		[Category("AF"),
		Description("Event raised when the user hits the enter key while in the text box.")]
		public event EnterKeyPressedEventHandler EnterKeyPressed;

		/// <summary>
		/// Public event handler specifying what the event looks like.
		/// </summary>
		public delegate void EnterKeyPressedEventHandler(Object sender, CancelEventArgs e);

		/// <summary>
		/// Specifies a method for raising the EnterKeyPressed event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnEnterKeyPressed(CancelEventArgs e)
		{
			if (EnterKeyPressed != null)
				EnterKeyPressed(this, e);
		}

		/// <summary>
		/// Public event that is issued when the search is started.
		/// </summary>
		[Category("AF"),
		Description("Event raised when the search is started.")]
		public event SearchStartedEventHandler SearchStarted;

		/// <summary>
		/// Public event handler specifying what the event looks like.
		/// </summary>
		public delegate void SearchStartedEventHandler(Object sender, CancelEventArgs e);

		/// <summary>
		/// Specifies a method for raising the SearchStarted event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSearchStarted(CancelEventArgs e)
		{
			// Handlers may set Cancel; StartSearch then returns before changing any state.
			if (SearchStarted != null)
			{
				SearchStarted(this, e);
			}
		}

		/// <summary>
		/// Public event that is issued when the search is finished.
		/// </summary>
		[Category("AF"),
		Description("Event raised when the search is finished.")]
		public event SearchFinishedEventHandler SearchFinished;

		/// <summary>
		/// Public event handler specifying what the event looks like.
		/// </summary>
		public delegate void SearchFinishedEventHandler(Object sender, EventArgs e);

		/// <summary>
		/// Specifies a method for raising the SearchFinished event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSearchFinished(EventArgs e)
		{
			// In collect-only mode, a cancelled search switches to populating and pushes the
			// partial resultList into the view. forceAppend is needed because the exit flag is
			// already set at this point.
			if (!mFormClosing && !PopulateViewWithSearchResults && UserCancelledTheSearch)
			{
				PopulateViewWithSearchResults = true;
				AppendToList(resultList, true);
			}
			if (SearchFinished != null)
				SearchFinished(this, e);
		}

		/// <summary>
		/// formClosing true turns every later marshaling helper into a no-op before the cancel
		/// runs.
		/// </summary>
		public void CancelTheSearch(bool formClosing)
		{
			mFormClosing = formClosing;
			CancelTheSearch();
		}

		public void StartTheSearch()
		{
			// Ignored while the worker is inside a search, so clicks during a search do not queue
			// a second one.
			if (SearchExecuting)
				return;

			StartSearch();
			SetSearchType(true);
		}

		internal bool PopulateViewWithSearchResults { get; set; }

		internal void StartTheSearch(bool populateViewWithResults)
		{
			PopulateViewWithSearchResults = populateViewWithResults;
			StartTheSearch();
		}

		protected static string LastQuery
		{
			get { return mLastQuery; }
			set { mLastQuery = value; }
		}
		/// <summary>
		/// Set true through the ref parameter each time a per-server search is started.
		/// afTagSearch_SearchChanged clears it whenever the query is non-empty.
		/// </summary>
		bool mUserExecutedSearch = false;

		/// <summary>
		/// User-added attribute columns, compared case-insensitively by StringHashEqualityComparer.
		/// </summary>
		HashSet<string> mAddedAttributeColumns;
		HashSet<string> mReservedAttributeNames;

		SearchColumnList mSearchColumnList;
		/// <summary>
		/// Sub-keys combined with GetSearchID() to form user-settings keys.
		/// </summary>
		const string kSearchColumnsSubKey = @"SearchColumnsSubKey";

		const string kSearchRegistryName = "PIPointSearchDialog";
		const string kCriteriaKey = "Criteria";
		const string kVisibleCriteriaKey = "VisibleCriteriaKey";
		string mSearchRegistryName = kSearchRegistryName;
		/// <summary>
		/// Names of the criteria buttons shown in the search control. They are saved under two
		/// keys: kCriteriaKey by SaveCriteriaButtons and kVisibleCriteriaKey by
		/// SaveSearchPreferences.
		/// </summary>
		StringList mVisiblePIPointCriteria;
		const string kIncludeDescriptionsKey = "IncludeDescriptionsKey";

		bool mAdjustTheControls;
		/// <summary>
		/// Server chosen through the PIServer setter. When null, PIServer falls back to the default
		/// server.
		/// </summary>
		PIServer mUserSetPIServer = null;
		bool mUpdatePIServers = false;
		bool mSearchChanged;

		void afTagSearch_AFTextSearchOptionChanged(object sender, EventArgs e)
		{
			// Persisting also raises CriteriaChanged, through SaveSearchPreferences.
			SaveSearchPreferences();
		}

		void afTagSearch_CriteriaVisibilityChanged(object sender, EventArgs e)
		{
			// A null result from the control keeps the previous list, so a save never writes null.
			StringList tempList = afTagSearch.GetVisibleCriteria();
			if (tempList != null)
				mVisiblePIPointCriteria = tempList;
			SaveCriteriaButtons();
		}

		void SaveCriteriaButtons()
		{
			if (mVisiblePIPointCriteria != null)
			{
				StringList.SaveEntries(UserSettings.CombineKeys(GetSearchID(), kCriteriaKey), mVisiblePIPointCriteria);
			}
		}

		void RestoreCriteriaButtons()
		{
			// Does nothing until the list has been seeded. The saved entries are read with the
			// current list as the fallback, then applied to the control.
			if (mVisiblePIPointCriteria != null)
			{
				StringList tempList = StringList.GetEntries(UserSettings.CombineKeys(GetSearchID(), kCriteriaKey), mVisiblePIPointCriteria);
				if (tempList != null)
					mVisiblePIPointCriteria = tempList;
				afTagSearch.SetVisibleCriteria(mVisiblePIPointCriteria);
			}
		}

		void BuildVisiblePIPointCriteria()
		{
			// Seeds from the control's preload criteria on the first call only.
			if (mVisiblePIPointCriteria == null)
				mVisiblePIPointCriteria = afTagSearch.GetPreloadPIPointCriteria();

			RestoreCriteriaButtons();
		}

		void afTagSearch_SearchColumnChanged(object sender, EventArgs e)
		{
			// Only a non-empty checked set replaces the columns; it is then saved and the view
			// reloaded with the new attributes.
			SearchColumnList columnList = afTagSearch.GetCheckedSearchColumns(true);
			if (columnList != null && columnList.Count > 0)
			{
				SearchColumnList = columnList;

				SaveSearchPreferences();

				ResetViewControl();
			}
		}
		/// <summary>
		/// Gets or sets the list of AF attributes for the result list.
		/// </summary>
		protected SearchColumnList SearchColumnList
		{
			get
			{
				if (mSearchColumnList == null)
					mSearchColumnList = new SearchColumnList();

				return mSearchColumnList;
			}
			set { mSearchColumnList = value; }
		}

		protected void GetSearchPreferences()
		{
			try
			{
				string searchID = GetSearchID();
				if (!String.IsNullOrEmpty(searchID))
				{
					#region SearchColumns restore
					SearchColumnList columns = SearchColumnList.RestoreSearchColumns(UserSettings.CombineKeys(searchID, kSearchColumnsSubKey), SearchColumnList);
					// A restored list is accepted only if it has at least as many columns as the
					// current one, so a shorter saved list cannot drop default columns. With 11
					// defaults, a saved list of 9 is ignored.
					if ((columns != null) && (columns.Count >= SearchColumnList.Count))
						SearchColumnList = columns;
					#endregion SearchColumns restore
				}

				BuildVisiblePIPointCriteria();
				string userKey = UserSettings.CombineKeys(searchID, kVisibleCriteriaKey);// ... get preferences key
				mVisiblePIPointCriteria = StringList.GetEntries(userKey, mVisiblePIPointCriteria);
			}
			catch (Exception)
			{ }
			finally
			{
				// Runs even when the restore throws, so display names are always localized and the
				// column order extended.
				FixupSearchColumnListNames();
			}
		}

		/// <summary>
		/// Refreshes each column's display name from the attribute name in its Tag. Then any
		/// columns beyond the fixed order's length have their tags appended to that order, so
		/// restored user-added columns keep their place. With 11 fixed names and 13 columns, the
		/// tags of columns 11 and 12 are appended.
		/// </summary>
		void FixupSearchColumnListNames()
		{
			SearchColumnList columns = SearchColumnList;
			if (columns == null || columns.Count <= 0)
				return;

			foreach (SearchColumn column in columns)
			{
				if (column == null)
					continue;

				string attributeName = column.Tag as string;
				if (!String.IsNullOrEmpty(attributeName))
				{
					try
					{
						column.Name = PIServerHelper.GetLocalizedPIPointAttribute(attributeName);
					}
					catch (Exception) { }
				}
			}

			BuildAttributeColumnOrder();
			if (mAttributeColumnOrder != null)
			{
				for (int ndx = mAttributeColumnOrder.Count; ndx < columns.Count; ++ndx)
				{
					SearchColumn column = columns[ndx];
					if (column == null)
						continue;

					string attributeName = column.Tag as string;
					if (!String.IsNullOrEmpty(attributeName))
					{
						mAttributeColumnOrder.Add(attributeName);
					}
				}
			}
		}

		/// <summary>
		/// Each key is deleted before writing, so entries left from an earlier, longer list do not
		/// survive. CriteriaChanged is raised even when there is no search ID and nothing was
		/// written.
		/// </summary>
		protected void SaveSearchPreferences()
		{
			try
			{
				string searchID = GetSearchID();
				if (!String.IsNullOrEmpty(searchID))
				{
					#region Save Column State
					string userKey = UserSettings.CombineKeys(searchID, kSearchColumnsSubKey);
					UserSettings.DeleteKey(userKey);
					SearchColumnList.SaveSearchColumns(userKey, SearchColumnList);
					#endregion Save Column State
					#region Save Visible Criteria State
					userKey = UserSettings.CombineKeys(searchID, kVisibleCriteriaKey);
					UserSettings.DeleteKey(userKey);
					StringList.SaveEntries(userKey, mVisiblePIPointCriteria);
					#endregion Save Visible Criteria State
				}
				OnCriteriaChanged(EventArgs.Empty);
			}
			catch (Exception)
			{ }
		}

		#region UpdatePIServers Property
		/// <summary>
		/// Flag representing the need to update the PI Data Archive list on the next timer tick.
		/// </summary>
		protected bool UpdatePIServers
		{
			// Setting true calls Stop then Start, restarting the 500 ms interval, so a burst of
			// edits produces one update 500 ms after the last one.
			get { return mUpdatePIServers; }
			set
			{
				mUpdatePIServers = value;
				if (value)
				{
					timerUpdateServers.Stop();
					timerUpdateServers.Start();
				}
			}
		}
		#endregion UpdatePIServers Property

		void UpdateThePIServers()
		{
			string previousStatus = null;
			try
			{
				previousStatus = toolStripStatusLabel.Text;
				Cursor = Cursors.WaitCursor;
				DisplayStatusMethod(Resources.MSG_PleaseWaitWhileAttributesAreUpdateFromServers);
				// Pumps messages so the wait cursor and status text paint before the possibly slow
				// SetPIServerList call.
				BleedWindowEvents();

				List<PIServer> servers = multiSelectPIServerCtrl.Servers;
				afTagSearch.SetPIServerList(servers);
			}
			catch (Exception)
			{ }
			finally
			{
				// Puts back the status text that was showing before the temporary message.
				if (previousStatus != null)
					DisplayStatusMethod(previousStatus);
				Cursor = Cursors.Default;
			}
		}

		void timerUpdateServers_Tick(object sender, EventArgs e)
		{
			// Postponed while the picker still has focus; the timer keeps ticking and retries.
			if (UpdatePIServers && !multiSelectPIServerCtrl.ContainsFocus)
			{
				timerUpdateServers.Stop();
				UpdatePIServers = false;
				UpdateThePIServers();
			}
		}

		static HashSet<string> mValidFloatTypeExpressions;
		static HashSet<string> mValidIntegerTypeExpressions;

		/// <summary>
		/// Runs inside the initializing state so setting the query does not raise
		/// SearchTextChanged. InitialFocus is set in finally so focus moves to the search box even
		/// on failure. mOnLoadCompleted is set last, so PIPoints assignments made earlier were only
		/// stored and are bound here by InitializeViewControl.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try
			{
				SaveInitializingState(true);
				GeneralWorkRequired = true;

				SetUserPIServer();
				SetPIServer();
				CheckReadOnly();

				NotifyOwner();

				AdjustTheControls = true;

				// Starts from the shared static query; LastSearchQuery below normally replaces it.
				afTagSearch.Query = LastQuery;

				AFMenu afmenu = afViewControl.ContextMenuStrip as AFMenu;
				if (afmenu != null)
				{
					afmenu.Opening += new CancelEventHandler(afmenu_Opening);
					afmenu.MenuItemClicked += new MenuItemClickedEventHandler(afmenu_MenuItemClicked);
				}
				UpdatePIServers = true;

				if (!String.IsNullOrEmpty(LastSearchQuery))
				{
					// Tells afTagSearch_SearchChanged to skip CriteriaChanged for the change this
					// assignment raises.
					queryLastSetDuringOnLoad = true;
					afTagSearch.Query = LastSearchQuery;
				}
				InitializeViewControl();
			}
			finally
			{
				RestoreInitializingState();
				InitialFocus = afTagSearch;
			}
			mOnLoadCompleted = true;
		}

		void afmenu_MenuItemClicked(object sender, MenuItemClickedEventArgs e)
		{
			if (sender is AFMenu)
			{
				// Menu items are identified by MergeIndex, which carries the AFMenu.MenuCommand
				// value.
				int mergeIndex = e.ClickedItem.MergeIndex;
				if (mergeIndex == (int)AFMenu.MenuCommand.AddColumn)
				{
					e.Handled = true;
					try
					{
						using (SelectPointAttributes dialog = new SelectPointAttributes())
						{
							// The dialog starts with the page's currently selected servers
							// checked. A non-empty selection adds columns and reloads attribute
							// values for the points already shown.
							dialog.InitiallyCheckedServerNames = ServerList;
							if (dialog.ShowDialog(this) == DialogResult.OK)
							{
								List<string> columns = dialog.SelectedItems;
								if (columns != null && columns.Count > 0)
								{
									AddAttributeColumns(columns);
									ResetViewControl();
								}
							}
						}
					}
					catch (Exception ex)
					{ DisplayErrorMessage(ex); }
				}
				else if (mergeIndex == (int)AFMenu.MenuCommand.RestoreOriginalColumns)
				{
					e.Handled = true;
					ClearAttributeColumns();
					ResetViewControl();
				}
			}
		}

		void afmenu_Opening(object sender, CancelEventArgs e)
		{
			// Only applies when the menu opens over the list header. AddColumn and
			// RestoreOriginalColumns are inserted at positions 0 and 1 the first time, with a
			// separator after them when other items follow.
			AFMenu afmenu = sender as AFMenu;
			if (afmenu != null && afViewControl.InListViewHeader(afmenu.Location))
			{
				ToolStripItemCollection items = null;
				if (AFMenu.FindTheMenuItem(afmenu.Items, AFMenu.MenuCommand.AddColumn, null, out items) == null)
				{
					// ... don't have one, let's add one
					afmenu.InsertMenuItem(afmenu.Items, AFMenu.MenuCommand.AddColumn, 0);
					if (AFMenu.FindTheMenuItem(afmenu.Items, AFMenu.MenuCommand.RestoreOriginalColumns, null, out items) == null)
					{
						afmenu.InsertMenuItem(afmenu.Items, AFMenu.MenuCommand.RestoreOriginalColumns, 1);
						if (afmenu.Items.Count > 2)
							afmenu.InsertSeparatorAfter(AFMenu.MenuCommand.RestoreOriginalColumns);
					}
					else if (afmenu.Items.Count > 2)
						afmenu.InsertSeparatorAfter(AFMenu.MenuCommand.AddColumn);
				}

				// Clears any earlier cancel so a non-empty header menu opens.
				if (afmenu.Items.Count > 0)
					e.Cancel = false;
			}
		}

		/// <summary>
		/// Specifies to adjust the controls after localization.
		/// </summary>
		protected override void AdjustTheControlsForLocalizationComplete()
		{
			base.AdjustTheControlsForLocalizationComplete();
			AdjustTheControls = true;
		}

		/// <summary>
		/// Flag representing the need to adjust the controls the next cycle.
		/// </summary>
		protected bool AdjustTheControls
		{
			get { return mAdjustTheControls; }
			set
			{
				mAdjustTheControls = value;
				// Setting true schedules a post-process pass; ExecutePostProcessEvent resets the
				// flag once it has laid the controls out.
				if (value)
					SetPostProcessEvent();
			}
		}

		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();

			// Without a handle the flag stays set, so the layout is retried on a later pass.
			if (AdjustTheControls && IsHandleCreated)
			{
				AdjustTheControls = false;
				AdjustControls();
			}
			if (InitialFocus != null)
			{
				InitialFocus.Focus();
				InitialFocus = null;
			}
		}
		/// <summary>
		/// Hides the child controls while moving them and shows again those listed in the returned
		/// collection. The view's bottom stays where it is while its top moves to the gap below the
		/// search box. With search bottom 60, gap 6 and view bottom 400, top becomes 66 and height
		/// 334. A non-positive height is skipped.
		/// </summary>
		private void AdjustControls()
		{
			if (!IsHandleCreated)
				return;

			List<Control> invisibleControls = null;
			try
			{
				SuspendLayout();
				afViewControl.SuspendLayout();

				invisibleControls = DrawingHelper.SetVisibility(Controls, false);
				int topLoc = afTagSearch.Bottom + SpaceBelowAdvanceSearch;

				int height = afViewControl.Bottom - topLoc;
				if (height > 0)
					afViewControl.Size = new Size(afViewControl.Width, height);

				if (topLoc >= 0)
					afViewControl.Location = new Point(afViewControl.Left, topLoc);

				afTagSearch.Width = Math.Max(0, (btnSearch.Left - afTagSearch.Left - afTagSearch.Margin.Right - btnSearch.Margin.Left));
			}
			catch (Exception)
			{
			}
			finally
			{
				afViewControl.ResumeLayout();
				ResumeLayout();
				// Called after the layout resumes. It recomputes the view from the status line and
				// repositions the button, so the view's final size is set there.
				AdjustViewControlSize();
				if (invisibleControls != null && invisibleControls.Count > 0)
				{
					DrawingHelper.SetVisibility(invisibleControls, true);
					afTagSearch.CheckTabStops();
				}
			}
		}

		/// <summary>
		/// Size changed event handler for dialog box .. override to just set flag for adjust all the subcontrols.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			AdjustTheControls = true;
		}

		private void afTagSearch_SizeChanged(object sender, EventArgs e)
		{
			AdjustTheControls = true;
		}

		#region PIServer Property
		/// <summary>
		/// Gets or sets the default PI Data Archive to use in the search.
		/// </summary>
		[DefaultValue(null),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Description("Gets or sets the default PI Data Archive to use in the search.")]
		public PIServer PIServer
		{
			get
			{
				// Falls back to AFHelper.DefaultPIServer whenever no server was set explicitly.
				if (mUserSetPIServer != null)
					return mUserSetPIServer;
				else
					return AFHelper.DefaultPIServer;
			}
			set { mUserSetPIServer = value; }
		}
		#endregion PIServer Property
		void SetUserPIServer()
		{
			// Checks the chosen server in the picker and connects to it if needed. Connection
			// errors are shown, not thrown.
			if (mUserSetPIServer != null)
			{
				multiSelectPIServerCtrl.InitializeCheckmarks(mUserSetPIServer.Name, true);
				try
				{
					if (!AFHelper.Connected(mUserSetPIServer))
						AFOperations.Connect(this, mUserSetPIServer);
				}
				catch (Exception ex)
				{ DisplayErrorMessage(ex); }
			}
		}

		void SetPIServer()
		{
			// Gives the search control AFHelper.DefaultPIServer, not the server chosen through the
			// PIServer setter.
			PIServer server = AFHelper.DefaultPIServer;
			if (server != null)
				afTagSearch.PIServer = server;
		}

		void piServerPicker_SelectionCommitted(object sender, SelectionChangeEventArgs e)
		{
			CheckReadOnly();
			SetPIServer();
		}

		#region SearchChanged Property
		/// <summary>
		/// Gets or sets the status of the search change status.
		/// </summary>
		protected bool SearchChanged
		{
			get { return mSearchChanged; }
			set { mSearchChanged = value; }
		}
		#endregion SearchChanged Property

		bool queryLastSetDuringOnLoad;

		void afTagSearch_SearchChanged(object sender, EventArgs e)
		{
			// Ignored while StartSearch is running, so changes made during search start-up do not
			// mark the query dirty.
			if (_searchHasStarted)
				return;

			// ... set a flag to indicate a search needs to be issued
			SearchChanged = true;
			// The first change after OnLoad restored the query is consumed silently; later changes
			// raise CriteriaChanged.
			if (!queryLastSetDuringOnLoad)
			{
				OnCriteriaChanged(e);
			}
			else
				queryLastSetDuringOnLoad = false;

			if (!String.IsNullOrEmpty(afTagSearch.Query))
				mUserExecutedSearch = false;
		}

		private void afTagSearch_EnterKeyPressed(object sender, CancelEventArgs e)
		{
			try
			{
				// Enter starts a search only if the query changed since the last one, the button
				// is enabled and it is in search mode. Otherwise the key goes to EnterKeyPressed
				// subscribers. Cancel is always set so the control does nothing more with the key.
				StopTagSearchTimer();
				if (SearchChanged && btnSearch.Enabled && SetToSearch)
				{
					StartSearch();
					SetSearchType(true);
				}
				else
				{
					OnEnterKeyPressed(e);
				}
			}
			finally
			{
				SearchChanged = false;
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Adds names case-insensitively, skipping empty, duplicate and reserved ones. If anything
		/// new was added, every added name without an existing column found by FindStartsWith gets
		/// a new column and a place in the column order, and the preferences are saved.
		/// </summary>
		void AddAttributeColumns(List<string> addedAttributeColumns)
		{
			if (addedAttributeColumns == null || addedAttributeColumns.Count <= 0)
				return;

			if (mAddedAttributeColumns == null)
				mAddedAttributeColumns = new HashSet<string>(new StringHashEqualityComparer());

			int origCnt = mAddedAttributeColumns.Count;
			foreach (string attributeName in addedAttributeColumns)
			{
				if (attributeName != null)
					attributeName.Trim();

				if (!String.IsNullOrEmpty(attributeName) && !mAddedAttributeColumns.Contains(attributeName) && !IsReservedAttributeName(attributeName))
					mAddedAttributeColumns.Add(attributeName);
			}
			if (mAddedAttributeColumns.Count > origCnt)
			{
				// ... change the criteria list
				SearchColumnList columns = SearchColumnList;
				List<SearchColumn> newColumns = new List<SearchColumn>();
				List<string> newAttributeColumns = new List<string>();
				foreach (string attributeName in mAddedAttributeColumns)
				{
					if (!String.IsNullOrEmpty(attributeName))
					{
						SearchColumn column = columns.FindStartsWith(attributeName, false, StringComparison.CurrentCultureIgnoreCase);
						if (column == null)
						{
							newAttributeColumns.Add(attributeName);
							column = new SearchColumn(PIServerHelper.GetLocalizedPIPointAttribute(attributeName), true, true, attributeName);
							newColumns.Add(column);
						}
					}
				}

				if (newColumns != null && newColumns.Count > 0)
				{
					columns.AddRange(newColumns);
					BuildAttributeColumnOrder();
					if (mAttributeColumnOrder != null)
						mAttributeColumnOrder.AddRange(newAttributeColumns);
					SearchColumnList = columns;
					SaveSearchPreferences();
				}
			}
		}

		/// <summary>
		/// Built once. Uses the case-insensitive comparer, so "Tag" and "tag" match.
		/// </summary>
		void BuildReservedAttributeNames()
		{
			if (mReservedAttributeNames != null)
				return;

			mReservedAttributeNames = new HashSet<string>(new StringHashEqualityComparer());
			mReservedAttributeNames.Add("tag");
			mReservedAttributeNames.Add("engunits");
			mReservedAttributeNames.Add("ptclassname");
			mReservedAttributeNames.Add("pointtype");
			mReservedAttributeNames.Add("descriptor");
			mReservedAttributeNames.Add("tag");
		}

		/// <summary>
		/// Setting the order to null makes BuildDefaultSearchColumns rebuild the fixed order, so
		/// the column list goes back to the defaults. Added names are cleared and the reset is
		/// saved.
		/// </summary>
		void ClearAttributeColumns()
		{
			try
			{
				if (mAttributeColumnOrder != null)
				{
					mAttributeColumnOrder = null;
				}

				BuildDefaultSearchColumns();
				BuildAttributeColumnOrder();

				if (mAddedAttributeColumns != null)
				{
					mAddedAttributeColumns.Clear();
				}
				SaveSearchPreferences();
			}
			catch (Exception)
			{ }
		}

		bool IsReservedAttributeName(string name)
		{
			if (String.IsNullOrEmpty(name))
				return false;

			BuildReservedAttributeNames();
			if (mReservedAttributeNames != null && mReservedAttributeNames.Contains(name))
				return true;

			return false;
		}

		/// <summary>
		/// The library's core point attributes, minus reserved and user-added names, followed by
		/// the attributes of the configured columns in display order.
		/// </summary>
		List<string> GetAttributes()
		{
			List<string> coreAttributes = AFListView.AFPIPointAttributes();
			List<string> result = new List<string>();
			foreach (string attributeName in coreAttributes)
			{
				if (!String.IsNullOrEmpty(attributeName) && !IsReservedAttributeName(attributeName))
				{
					if (mAddedAttributeColumns == null || !mAddedAttributeColumns.Contains(attributeName))
						result.Add(attributeName);
				}
			}

			List<string> configuredAttributes = GetSearchColumnAttributes();
			if (configuredAttributes != null && configuredAttributes.Count > 0)
				result.AddRange(configuredAttributes);

			return result;
		}

		/// <summary>
		/// Binds the view to the initial list, or to an empty list, passing the attribute set as
		/// the filter argument.
		/// </summary>
		void InitializeViewControl()
		{
			List<PIPoint> objs = null;
			List<string> attributes = GetAttributes();

			if (mInitialList != null && mInitialList.Count > 0)
				objs = mInitialList;
			else
				objs = new List<PIPoint>();

			afViewControl.AFSetObject(objs, null, null, attributes);
		}

		void ResetViewControl()
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				// The true argument clears the stored exception and cancelled message and resets
				// the page exit flag, so this status text is actually shown.
				DisplayStatusMethod(Resources.MSG_PleaseWaitReloadingPIPoints, true);
				BleedWindowEvents();

				List<string> attributes = GetAttributes();
				List<PIPoint> piPointList = afViewControl.GetListObject() as List<PIPoint>;

				try
				{
					// Loads the new attributes for all points already shown in one batch call. A
					// load failure is reported, but the view is still rebound below.
					if (piPointList != null && piPointList.Count > 0 && attributes != null && attributes.Count > 0)
						new PIPointList(piPointList).LoadAttributes(attributes.ToArray());
					DisplayStatusMethod(Resources.MSG_PIPointReloadComplete);
					BleedWindowEvents();
				}
				catch (Exception ex)
				{ DisplayErrorMessage(ex); }
				afViewControl.RestoreDefaultColumns();

				afViewControl.AFSetObject(piPointList, null, null, attributes);
			}
			catch (Exception ex)
			{ DisplayStatusMethod(ex.Message); }
			finally
			{ Cursor = Cursors.Default; }
		}

		#region AFSelection Property
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Bindable(false)]
		public override object AFSelection
		{
			get { return afViewControl.AFSelection; }
			set { afViewControl.AFSelection = value; }
		}
		#endregion AFSelection Property
		#region ListHasSelectedItems
		[DefaultValue(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Bindable(false)]
		public override bool ListHasSelectedItems
		{
			get { return afViewControl.ListHasSelectedItems; }
		}
		#endregion ListHasSelectedItems
		#region UserExecutedSearch
		[DefaultValue(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Bindable(false),
		Category("AF"),
		Description("Gets the status of the search execution. A true indicates the user initiated at least one search.")]
		public bool UserExecutedSearch
		{
			get { return mUserExecutedSearch; }
		}
		#endregion UserExecutedSearch

		/// <summary>
		/// Built once while the field is null: five fixed point attributes, then the localized
		/// value, timestamp and status names. FixupSearchColumnListNames and AddAttributeColumns
		/// append any further names.
		/// </summary>
		void BuildAttributeColumnOrder()
		{
			if (mAttributeColumnOrder == null)
			{
				mAttributeColumnOrder = new List<string>();

				// ... add the static portion ... just to get the order we want
				mAttributeColumnOrder.Add("descriptor");
				mAttributeColumnOrder.Add("pointsource");
				mAttributeColumnOrder.Add("pointtype");
				mAttributeColumnOrder.Add("ptclassname");
				mAttributeColumnOrder.Add("engunits");

				mAttributeColumnOrder.Add(Resources.AS_Value);
				mAttributeColumnOrder.Add(Resources.AS_TimeStamp);

				mAttributeColumnOrder.Add(Resources.AS_IsGood);
				mAttributeColumnOrder.Add(Resources.AS_Questionable);
				mAttributeColumnOrder.Add(Resources.AS_Annotated);
				mAttributeColumnOrder.Add(Resources.AS_Substituted);
			}
		}

		List<string> mAttributeColumnOrder;
		/// <summary>
		/// Validates the control's criteria. A repeated attribute throws, and a "tag" criterion
		/// alongside a tag mask throws. Otherwise a non-empty tag criterion is rebuilt with the
		/// current text option and replaced in the list at the same position. Replacements are
		/// collected first because the list cannot change while foreach enumerates it.
		/// </summary>
		List<string> GetAttributes(out List<string> tagQueries)
		{
			List<string> criteriaAttributes = new List<string>(GetAttributes());
			tagQueries = afTagSearch.TagQueries;

			#region Duplicates
			List<PIPointQuery> queries = (afTagSearch.PIPointQueries as List<PIPointQuery>);
			if (queries != null)
			{
				CheckForDuplicates(queries);
				Dictionary<PIPointQuery, PIPointQuery> replacements = new Dictionary<PIPointQuery, PIPointQuery>();

				foreach (PIPointQuery query in queries)
				{
					if (!String.IsNullOrEmpty(query.AttributeName)
						 && query.AttributeName.Equals("tag")
						 && query.AttributeValue != null)
					{
						if (tagQueries != null && tagQueries.Count >= 1)
						{
							throw new Exception(String.Format(Resources.ERR_DuplicateTagAttribute, query.ToString(),
								Resources.AS_TagMask, "tag", Resources.AS_TagMask));
						}
						else
						{
							if (!String.IsNullOrEmpty((AFValueTypedCell.GetString(query.AttributeValue))))
							{
								PIPointQuery tagQuery = AFAdvancedSearchCtrl.BuildTagAttribute(query, AFUITextSearchOption);
								if (!object.Equals(query, tagQuery))
									replacements[query] = tagQuery;
							}
						}
					}
				}
				if (replacements != null && replacements.Count > 0)
				{
					foreach (KeyValuePair<PIPointQuery, PIPointQuery> replacement in replacements)
					{
						int ndx = queries.IndexOf(replacement.Key);
						if (ndx >= 0)
						{
							queries[ndx] = replacement.Value;
						}
					}
				}
			}
			#endregion Duplicates

			return criteriaAttributes;
		}
		/// <summary>
		/// Same validation as the other overload, but also returns the criteria list. Its finally
		/// block runs even if validation threw.
		/// </summary>
		List<string> GetAttributes(out List<PIPointQuery> queries, out List<string> tagQueries)
		{
			List<string> criteriaAttributes = new List<string>(GetAttributes());
			tagQueries = afTagSearch.TagQueries;
			queries = (afTagSearch.PIPointQueries as List<PIPointQuery>);
			try
			{
				#region Duplicates
				if (queries != null)
				{
					CheckForDuplicates(queries);
					Dictionary<PIPointQuery, PIPointQuery> replacements = new Dictionary<PIPointQuery, PIPointQuery>();

					foreach (PIPointQuery query in queries)
					{
						if (!String.IsNullOrEmpty(query.AttributeName)
							 && query.AttributeName.Equals("tag")
							 && query.AttributeValue != null)
						{
							if (tagQueries != null && tagQueries.Count >= 1)
							{
								throw new Exception(String.Format(Resources.ERR_DuplicateTagAttribute, query.ToString(),
									Resources.AS_TagMask, "tag", Resources.AS_TagMask));
							}
							else
							{
								if (!String.IsNullOrEmpty((AFValueTypedCell.GetString(query.AttributeValue))))
								{
									PIPointQuery tagQuery = AFAdvancedSearchCtrl.BuildTagAttribute(query, AFUITextSearchOption);
									if (!object.Equals(query, tagQuery))
										replacements[query] = tagQuery;
								}
							}
						}
					}
					if (replacements != null && replacements.Count > 0)
					{
						foreach (KeyValuePair<PIPointQuery, PIPointQuery> replacement in replacements)
						{
							int ndx = queries.IndexOf(replacement.Key);
							if (ndx >= 0)
							{
								queries[ndx] = replacement.Value;
							}
						}
					}
				}
				#endregion Duplicates
			}
			finally
			{
				// ... if the user search something like datatype=any (with no other entries), we need to add in tag:*
				if (afTagSearch.DataTypeAnyRemoved == true)
				{
					// Only when nothing remains at all — no criteria and no tag masks — is a tag =
					// "*" criterion added.
					if (queries == null || queries.Count <= 0)
					{
						if (tagQueries == null || tagQueries.Count <= 0)
						{
							PIPointQuery query = new PIPointQuery("tag", AFSearchOperator.Equal, kMatchAll);
							if (queries == null)
								queries = new List<PIPointQuery>();
							queries.Add(query);
						}
					}
				}
			}

			return criteriaAttributes;
		}

		/// <summary>
		/// Returns column tags in the fixed order first, then any other columns in list order, with
		/// no repeats. With order [descriptor, pointsource] and columns [pointsource, X,
		/// descriptor], the result is [descriptor, pointsource, X]. An empty order falls back to
		/// plain list order.
		/// </summary>
		List<string> GetSearchColumnAttributes()
		{
			List<string> results = new System.Collections.Generic.List<string>();
			SearchColumnList columnList = SearchColumnList;
			if (columnList != null && columnList.Count > 0)
			{
				BuildAttributeColumnOrder();
				if (mAttributeColumnOrder != null && mAttributeColumnOrder.Count > 0)
				{
					HashSet<string> addedAttributeNames = new HashSet<string>(mAttributeColumnOrder);

					foreach (string attributeName in mAttributeColumnOrder)
					{
						SearchColumn column = columnList.FindTag(attributeName);
						if (column != null)
						{
							string tempAttributeName = column.Tag as String;
							if (!String.IsNullOrEmpty(tempAttributeName))
							{
								if (!results.Contains(tempAttributeName))
									results.Add(tempAttributeName);
							}
						}
					}

					foreach (SearchColumn column in columnList)
					{
						string attributeName = column.Tag as String;
						if (!String.IsNullOrEmpty(attributeName) && !addedAttributeNames.Contains(attributeName))
						{
							// ... these were added
							if (!results.Contains(attributeName))
								results.Add(attributeName);
						}
					}
				}
				else
				{
					foreach (SearchColumn column in columnList)
					{
						if (column != null)
						{
							string attributeName = column.Tag as String;
							if (!string.IsNullOrEmpty(attributeName))
							{
								if (!results.Contains(attributeName))
									results.Add(attributeName);
							}
						}
					}
				}
			}
			return results;
		}

		private void DisplayStatusMethod(string message, bool clearState)
		{
			if (clearState)
			{
				ClearStatusState();
				// Besides clearing the status state, this resets the page exit flag, which also
				// lets AppendToList add to the view again.
				mTagSearchExitThread = false;
			}
			DisplayStatusMethod(message);
		}

		private void DisplayStatusMethod(string message)
		{
			DisplayStatusMethod(message, false, false);
		}

		Exception mThrownException;

		/// <summary>
		/// Only the first exception since the last ClearStatusState is kept. DisplayStatusMethod
		/// shows it in place of any normal status.
		/// </summary>
		void SetException(Exception exception)
		{
			lock (mLockObject)
			{
				if (mThrownException == null)
					mThrownException = exception;
			}
		}
		void ClearException()
		{
			lock (mLockObject)
			{
				mThrownException = null;
			}
		}
		Exception GetException()
		{
			Exception exception = null;

			lock (mLockObject)
			{
				exception = mThrownException;
			}
			return exception;
		}
		string mCancelledMessage;
		/// <summary>
		/// The first cancellation message is kept. The status is then re-rendered with an empty
		/// message and cancelledMessageAdded set, so the current label text is combined with it.
		/// </summary>
		void SetCancelledMessage(string message)
		{
			lock (mLockObject)
			{
				if (mCancelledMessage == null)
					mCancelledMessage = message;
			}
			DisplayStatusMethod(string.Empty, false, true);
		}
		void ClearCancelledMessage()
		{
			lock (mLockObject)
			{
				mCancelledMessage = null;
			}
		}
		string GetCancelledMessage()
		{
			string result = null;
			lock (mLockObject)
			{
				result = mCancelledMessage;
			}
			return result;
		}

		private delegate void DisplayStatusMethodDelegate(string message, bool checkForSearchingString, bool cancelledMessageAdded);

		/// <summary>
		/// Marshals with Invoke, which blocks the calling thread until the label changes. Nothing
		/// is shown while closing, disposed, without a handle or with the page exit flag set. A
		/// stored exception message wins; otherwise a cancelled message is combined with the text
		/// through FMT_SearchCancelled, or shown alone if the label still held the "searching"
		/// text.
		/// </summary>
		private void DisplayStatusMethod(string message, bool checkForSearchingString, bool cancelledMessageAdded)
		{
			if (mFormClosing || !IsHandleCreated || mTagSearchExitThread || IsDisposed)
				return;

			if (message == null)
				message = string.Empty;

			try
			{
				if (this.InvokeRequired)
				{
					DisplayStatusMethodDelegate statusMethod = new DisplayStatusMethodDelegate(DisplayStatusMethod);
					this.Invoke(statusMethod, new object[] { message, checkForSearchingString, cancelledMessageAdded });
				}
				else
				{
					try
					{
						if (!toolStripStatusLabel.IsDisposed)
						{
							// With checkForSearchingString, the label is updated only while it
							// still shows the "searching" placeholder.
							if (checkForSearchingString && !string.Equals(OSIsoft.AF.UI.Properties.Resources.MSG_SearchingPleaseWait, toolStripStatusLabel.Text, StringComparison.CurrentCulture))
								return;

							Exception ex = GetException();
							if (ex == null || String.IsNullOrEmpty(ex.Message))
							{
								bool searchingPleaseWait = false;
								if ((String.IsNullOrEmpty(message)) && cancelledMessageAdded)
								{
									message = toolStripStatusLabel.Text;
									searchingPleaseWait = string.Equals(OSIsoft.AF.UI.Properties.Resources.MSG_SearchingPleaseWait, toolStripStatusLabel.Text, StringComparison.CurrentCulture);
								}
								string cancelledMessage = GetCancelledMessage();
								if (String.IsNullOrEmpty(cancelledMessage))
								{
									toolStripStatusLabel.Text = message;
								}
								else
								{
									if (searchingPleaseWait)
										toolStripStatusLabel.Text = cancelledMessage;
									else
										toolStripStatusLabel.Text = String.Format(Properties.NonTranslatable.FMT_SearchCancelled, message, cancelledMessage);
								}
							}
							else
							{
								toolStripStatusLabel.Text = ex.Message;
							}
						}
					}
					catch (Exception)
					{ }
				}
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Copies the attribute list so the new thread does not share the caller's list, snapshots
		/// the current text option, registers the thread under mSearchThreads and starts it.
		/// searchDone becomes true as soon as the search is started, not when it finishes.
		/// </summary>
		void DoSearch(string text, PIServer server, List<string> attributes, ref bool searchDone, bool includeDescriptions)
		{
			if (attributes != null)
				attributes = new List<string>(attributes);

			PIPointSearchCriteria piPointSearchCriteria = new PIPointSearchCriteria(this, text, server, attributes, includeDescriptions, AFUITextSearchOption);

			SearchThread searchThread = new SearchThread(piPointSearchCriteria);
			if (mSearchThreads == null)
				mSearchThreads = new List<SearchThread>();

			mSearchThreads.Add(searchThread);

			searchThread.StartThread();

			searchDone = true;
		}

		delegate System.Exception ConnectDelegate(PIServer server);
		/// <summary>
		/// Runs the connect on the UI thread, because AFOperations.Connect receives this page.
		/// Returns the failure or null, and returns null without trying when the page is closing or
		/// has no handle.
		/// </summary>
		Exception Connect(PIServer server)
		{
			if (mFormClosing || !IsHandleCreated)
				return null; 
			
			System.Exception ex = null;
			if (InvokeRequired)
			{
				ConnectDelegate connectDelegate = new ConnectDelegate(Connect);
				ex = Invoke(connectDelegate, new object[] { server }) as Exception;
			}
			else
			{
				AFOperations.Connect(this, server, out ex);
			}
			return ex;
		}

		delegate void CallAFSetObjectDelegate(object afobject, object afcontext, string afpath, object affilter);
		void CallAFSetObject(object afobject, object afcontext, string afpath, object affilter)
		{
			if (mFormClosing || !IsHandleCreated)
				return;

			if (InvokeRequired)
			{
				CallAFSetObjectDelegate afSetObjectDelegate = new CallAFSetObjectDelegate(CallAFSetObject);
				Invoke(afSetObjectDelegate, new object[] { afobject, afcontext, afpath, affilter });
			}
			else
			{
				try
				{
					if (!afViewControl.IsDisposed)
						afViewControl.AFSetObject(afobject, afcontext, afpath, affilter);
				}
				catch (Exception)
				{
				}
			}
		}

		delegate void AllowSortingDelegate(bool allowSorting);
		/// <summary>
		/// Also turns grouping off each time, so enabling sorting never brings groups back.
		/// </summary>
		void AllowSorting(bool allowSorting)
		{
			if (mFormClosing || !IsHandleCreated)
				return;

			if (InvokeRequired)
			{
				AllowSortingDelegate sortingDelegate = new AllowSortingDelegate(AllowSorting);
				Invoke(sortingDelegate, new object[] { allowSorting });
			}
			else
			{
				if (!afViewControl.IsDisposed)
				{
					afViewControl.ShowGroups = false;
					afViewControl.AllowSorting = allowSorting;
				}
			}
		}

		void AllowColumnSorting(bool allowColumnSorting)
		{
			if (mFormClosing || !IsHandleCreated)
				return;

			if (InvokeRequired)
			{
				AllowSortingDelegate sortingDelegate = new AllowSortingDelegate(AllowColumnSorting);
				Invoke(sortingDelegate, new object[] { allowColumnSorting });
			}
			else
			{
				if (!afViewControl.IsDisposed)
				{
					afViewControl.AllowColumnSorting = allowColumnSorting;
				}
			}
		}

		delegate void AppendToListDelegate(System.Collections.IList list, bool forceAppend);

		/// <summary>
		/// forceAppend lets OnSearchFinished append after a cancel has set the exit flag. In
		/// collect-only mode, lists of PIPoint or AFValue are accepted; values are reduced to their
		/// points before being added to resultList.
		/// </summary>
		void AppendToList(System.Collections.IList list, bool forceAppend = false)
		{
			if (mFormClosing || !IsHandleCreated || (!forceAppend && mTagSearchExitThread) || IsDisposed)
				return;

			try
			{
				if (InvokeRequired)
				{
					AppendToListDelegate appendList = new AppendToListDelegate(AppendToList);
					Invoke(appendList, new object[] { list, forceAppend });
				}
				else
				{
					if (PopulateViewWithSearchResults)
					{
						if (!afViewControl.IsDisposed)
							afViewControl.AppendToList(list);
					}
					else
					{
						IList<PIPoint> thepipoints = list as IList<PIPoint>;
						IList<AFValue> avValues = list as IList<AFValue>;
						if (thepipoints == null)
							thepipoints = avValues.Select(v => v.PIPoint).ToList();

						if (thepipoints != null)
						{
							if (resultList == null)
								resultList = new List<PIPoint>(thepipoints);
							else
								resultList.AddRange(thepipoints);
						}
					}
				}
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// The ref flag is reset only at the start of each search pass, so once closing or cancel
		/// is seen, every later check in that pass also reports exit.
		/// </summary>
		bool ExitOccurred(ref bool exitOccurred)
		{
			if (mFormClosing || mTagSearchExitThread)
				exitOccurred = true;

			return exitOccurred;
		}

		/// <summary>
		/// Built once: the constant plus prefixes of "float" with at least two letters and "*":
		/// "fl*", "flo*", "floa*", "float*". Matching ignores case in the current culture, and "f*"
		/// is not accepted.
		/// </summary>
		bool IsAnyFloat(string anyFloat)
		{
			if (String.IsNullOrEmpty(anyFloat))
				return false;

			if (mValidFloatTypeExpressions == null)
			{
				mValidFloatTypeExpressions = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
				mValidFloatTypeExpressions.Add(Properties.NonTranslatable.AS_AnyFloat);

				StringBuilder sb = new StringBuilder();
				sb.Append("float".Substring(0, 1));
				for (int ndx = 1; ndx < "float".Length; ++ndx)
				{
					char ch = "float"[ndx];
					sb.Append(ch);
					mValidFloatTypeExpressions.Add(sb.ToString() + "*");
				}
			}

			return mValidFloatTypeExpressions.Contains(anyFloat);
		}

		/// <summary>
		/// Same scheme starting from two letters: "int*", "inte*", "integ*", "intege*", "integer*";
		/// "in*" is not accepted.
		/// </summary>
		bool IsAnyInteger(string anyInteger)
		{
			if (String.IsNullOrEmpty(anyInteger))
				return false;

			if (mValidIntegerTypeExpressions == null)
			{
				mValidIntegerTypeExpressions = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
				mValidIntegerTypeExpressions.Add(Properties.NonTranslatable.AS_AnyInteger);

				StringBuilder sb = new StringBuilder();
				sb.Append("integer".Substring(0, 2));
				for (int ndx = 2; ndx < "integer".Length; ++ndx)
				{
					char ch = "integer"[ndx];
					sb.Append(ch);
					mValidIntegerTypeExpressions.Add(sb.ToString() + "*");
				}
			}

			return mValidIntegerTypeExpressions.Contains(anyInteger);
		}

		/// <summary>
		/// Equality ignores case ordinally, while the hash uses the current-culture lowercase form.
		/// </summary>
		class StringHashEqualityComparer : IEqualityComparer<string>
		{
			public bool Equals(string str1, string str2)
			{
				return String.Equals(str1, str2, StringComparison.OrdinalIgnoreCase);
			}

			public int GetHashCode(string str)
			{
				str = str.ToLower(System.Globalization.CultureInfo.CurrentCulture);
				return str.GetHashCode();
			}
		}

		/// <summary>
		/// Throws on the first attribute name seen twice, ignoring case. Criteria with empty names
		/// are skipped, and fewer than two criteria are not checked.
		/// </summary>
		void CheckForDuplicates(List<PIPointQuery> queries)
		{
			if (queries == null || queries.Count <= 1)
				return;

			HashSet<string> attributeNames = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
			foreach (PIPointQuery query in queries)
			{
				if (!String.IsNullOrEmpty(query.AttributeName))
				{
					if (attributeNames.Contains(query.AttributeName))
						throw new Exception(String.Format("The attribute '{0}' is a duplicate. Only one attribute per search is allowed", query.ToString()));
					else
						attributeNames.Add(query.AttributeName);
				}
			}
		}

		bool GetPointDataValues
		{
			get { return afViewControl.GetPointDataValues; }
		}

		/// <summary>
		/// The coordinator loop: each wake-up runs one search across all chosen servers. It then
		/// polls the per-server threads until all finish, the cap is reached or a cancel is seen.
		/// The finally block always restores sorting and posts OnDoSearchComplete, including when
		/// the pass leaves early through continue.
		/// </summary>
		void DoSearch()
		{
			// Blocks between searches. After disposal sets the event to null, the loop ends.
			while (mTagSearchAutoResetEvent != null && mTagSearchAutoResetEvent.WaitOne())
			{
				// While true, StartTheSearch ignores new requests.
				mSearchExecuting = true;
				bool userHasReachedMaxComboCount = false;
				int pipointCount = 0;

				bool exitOccurred = false;
				// Normally false here, because StartSearch clears the flag before signaling; it is
				// true on wake-up only during disposal, and then the worker thread ends.
				if (ExitOccurred(ref exitOccurred))
					break;

				if (String.IsNullOrEmpty(afTagSearch.Query))
					afTagSearch.Query = kMatchAll;

				mLastSearchQuery = afTagSearch.Query;

				Stopwatch searchTimeSpan = new Stopwatch();
				searchTimeSpan.Start();

				try
				{
					string message = OSIsoft.AF.UI.Properties.Resources.MSG_ValuesReturned;
					List<PIPoint> foundPoints = new List<PIPoint>();
					// Servers named in the query's criteria take precedence over the picker
					// selection.
					List<PIServer> servers = afTagSearch.PIServerQueries;
					if (servers == null || servers.Count <= 0)
						servers = multiSelectPIServerCtrl.Servers;
					if (servers == null || servers.Count <= 0)
					{
						SetCancelledMessage(OSIsoft.AF.UI.Properties.Resources.MSG_NoValidPIServersToSearch);
						// The continue still runs the finally block, so the button and cursor are
						// restored.
						continue;
					}

					List<string> searchAttributes = new List<string>(GetAttributes());
					// Records the attribute set used for this search on the page.
					if (searchAttributes != null)
						Attributes = new List<string>(searchAttributes);
					else
						Attributes = null;

					string query = afTagSearch.Query;
					bool includeDescriptions = (afTagSearch.mIncludeDescriptionInSearch == true);
					if (servers != null && servers.Count > 0)
					{
						foreach (PIServer server in servers)
						{
							if (server == null) continue;

							if (ExitOccurred(ref exitOccurred))
								break;

							Exception exception = null;
							if (!AFHelper.Connected(server))
								exception = Connect(server);

							// A server that still is not connected is skipped. The generic error
							// is shown only when Connect returned no exception of its own.
							if (!AFHelper.Connected(server))
							{
								if (ExitOccurred(ref exitOccurred))
									break;

								if (exception == null)
									DisplayErrorMessage(null, String.Format(Resources.ERR_UnableToConnectToPIServer, server.Name));
								continue;
							}
							else
							{
								if (ExitOccurred(ref exitOccurred))
									break;

								DoSearch(query, server, searchAttributes, ref mUserExecutedSearch, includeDescriptions);
							}
						}
					}
					else
					{
						Exception exception = null;

						if (PIServer != null)
						{
							if (!AFHelper.Connected(PIServer))
								exception = Connect(PIServer);

							if (!AFHelper.Connected(PIServer))
							{
								if (exception == null)
									DisplayErrorMessage(null, String.Format(Resources.ERR_UnableToConnectToPIServer, PIServer.Name));
							}
							else
							{
								if (!ExitOccurred(ref exitOccurred))
								{
									DoSearch(query, PIServer, searchAttributes, ref mUserExecutedSearch, includeDescriptions);
								}
							}
						}
					}

					#region wait for threads to finish.
					// Clears the view and binds the new attribute set. Sorting stays off while
					// batches are appended.
					CallAFSetObject(new List<PIPoint>(), null, null, searchAttributes);
					AllowSorting(false);
					int pipointsFound = 0;
					string pipointsCountMessage = null;
					if (!ExitOccurred(ref exitOccurred))
					{
						if (mSearchThreads != null && mSearchThreads.Count > 0)
						{
							List<SearchThread> searchThreads = null;

							// Snapshot under the lock, because KillRunningThreads can empty the
							// shared list from another thread.
							lock (mSearchThreads)
							{
								searchThreads = new List<SearchThread>(mSearchThreads);
							}

							#region while threads are running
							while (true)
							{
								HashSet<SearchThread> threadsFinished = new HashSet<SearchThread>();
								foreach (SearchThread searchThread in searchThreads)
								{
									if (threadsFinished.Contains(searchThread))
										continue;

									if (ExitOccurred(ref exitOccurred))
									{
										break;
									}
									// Read before draining: a thread reported as not running had
									// no buffered points at that moment, so removing it later
									// cannot drop results.
									bool stillSearching = searchThread.ThreadRunning;

									#region add any points found
									List<PIPoint> tempCollection = searchThread.GetFoundPIPoints();

									if (tempCollection != null && tempCollection.Count > 0)
									{
										PIPointList pipointList = null;
										IEnumerable<PIPoint> piPointEnumerator = tempCollection;
										if (piPointEnumerator != null)
											pipointList = new PIPointList(piPointEnumerator);

										if (foundPoints == null)
											foundPoints = new List<PIPoint>();

										if (ExitOccurred(ref exitOccurred))
											break;

										foundPoints.AddRange(tempCollection);

										if (ExitOccurred(ref exitOccurred))
											break;

										if (GetPointDataValues)
										{
											// ... load the attribute
											AFListResults<PIPoint, AFValue> results = pipointList?.EndOfStream();
											if (results != null && results.Count > 0)
											{
												if (UserSettings.UseDisplayDigits)
												{
													foreach (AFValue afValue in results)
													{
														string description;
														UOM unit;
														int displayDigits;
														AFHelper.GetAttributesFromPiPoint(afValue.PIPoint, null, out description, out unit, out displayDigits);
														afValue.Value = AFValue.DisplayValue(afValue.Value, displayDigits, null);
													}
												}
												AppendToList(results.ToList(), false);
											}
										}
										else
											AppendToList(tempCollection, false);

										if (ExitOccurred(ref exitOccurred))
											break;

										TimeSpan tempTimeSpan = searchTimeSpan.Elapsed;
										pipointsFound = foundPoints?.Count ?? 0;
										// MSG_ValuesReturned is formatted with the running total
										// and elapsed seconds.
										pipointsCountMessage = String.Format(message, pipointsFound, tempTimeSpan.TotalSeconds);
										DisplayStatusMethod(pipointsCountMessage);
										pipointCount += tempCollection.Count;
									}
									#endregion add any points found

									if (!stillSearching)
									{
										threadsFinished.Add(searchThread);
									}
								}//end for each

								// ... make sure we haven't hit the 1,048,575
								if (pipointCount >= 1048575)
								{
									userHasReachedMaxComboCount = true;
									break;
								}

								if (!ExitOccurred(ref exitOccurred))
								{
									foreach (SearchThread threadToRemove in threadsFinished)
									{
										searchThreads.Remove(threadToRemove);
									}
								}

								if (!ExitOccurred(ref exitOccurred) && searchThreads != null && searchThreads.Count > 0)
									continue;

								break;
							}
							#endregion while threads are running
						}
					}
					#endregion wait for threads to finishe

					// Final count is shown only when the search ended normally.
					if (!userHasReachedMaxComboCount && !ExitOccurred(ref exitOccurred))
					{
						pipointsFound = foundPoints?.Count ?? 0;
						TimeSpan tempTimeSpan = searchTimeSpan.Elapsed;
						pipointsCountMessage = String.Format(message, pipointsFound, tempTimeSpan.TotalSeconds);
						DisplayStatusMethod(pipointsCountMessage);
					}

					if (userHasReachedMaxComboCount)
					{
						// dont build dialog message box here.Normal textbox get overwritten by other logs
						SetCancelledMessage(string.Format(OSIsoft.AF.UI.Properties.Resources.MSG_MaximumSearchCountExceeded, 1048575));
					}
				}
				catch (Exception ex)
				{
					DisplayStatusMethod(ex.Message);
				}
				finally
				{
					// Runs after every pass. BeginInvoke posts completion without waiting, so the
					// worker returns to WaitOne immediately.
					NotifyOwner();
					AllowColumnSorting(false);
					AllowSorting(true);
					mSearchExecuting = false;
					if (!mFormClosing && IsHandleCreated)
					{
						BeginInvoke(mDoSearchComplete, this, EventArgs.Empty);
					}
				}
			}
		}

		#region SetToSearch Property
		bool SetToSearch
		{
			get
			{
				if (mFormClosing || !IsHandleCreated)
					return false;
				// Button text is the state: true while it reads LABEL_Search. Always false when
				// closing or without a handle.
				return (string.Equals(Resources.LABEL_Search, btnSearch.Text, StringComparison.Ordinal));
			}
		}
		#endregion SetToSearch Property

		/// <summary>
		/// true shows the cancel label. false re-enables the inputs and restores the search label.
		/// Either way the button is repositioned.
		/// </summary>
		void SetSearchType(bool showCancel)
		{
			if (showCancel)
			{
				btnSearch.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_CancelSearch;
			}
			else
			{
				SetThreadState(false);
				btnSearch.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_Search;
			}
			AdjustSearchButton();
		}

		internal bool UserCancelledTheSearch { get; private set; }

		delegate void CancelTheSearchDelegate();

		/// <summary>
		/// Marshals to the UI thread and acts only while a search is running. The cancelled message
		/// is stored before KillRunningThreads sets the exit flag; with the flag set,
		/// DisplayStatusMethod would show nothing. The wait-cursor count is forced to zero. The
		/// worker still finishes its pass and posts OnDoSearchComplete.
		/// </summary>
		void CancelTheSearch()
		{
			if (InvokeRequired)
			{
				CancelTheSearchDelegate searchDelegate = new CancelTheSearchDelegate(CancelTheSearch);
				Invoke(searchDelegate);
				return;
			}
			if (!SetToSearch)
			{
				UserCancelledTheSearch = true;
				SetCancelledMessage(OSIsoft.AF.UI.Properties.Resources.MSG_UserCancelledSearch);
				mWaitCursorCount = 0;
				this.Cursor = Cursors.Default;
				SetThreadState(false);

				KillRunningThreads(false);
				SetSearchType(false);
			}
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			StopTagSearchTimer();
			if (SetToSearch)
			{
				StartSearch();
				SetSearchType(true);
			}
			else
			{
				CancelTheSearch();
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			bool processed = true;
			// Escape is consumed only while a search is running and cancels it; otherwise it goes
			// to the base class, for example to close a dialog.
			if (keyData == (Keys.Escape))
			{
				if (!SetToSearch)
					CancelTheSearch();
				else
					processed = false;
			}
			else
				processed = false;

			return (processed || base.ProcessCmdKey(ref msg, keyData));
		}

		void SetThreadState(bool blockForThread)
		{
			if (blockForThread)
			{
				afTagSearch.Enabled = false;
				multiSelectPIServerCtrl.Enabled = false;
			}
			else
			{
				afTagSearch.Enabled = true;
				// Re-enabling keeps the server picker disabled when DisableServerSelection is set.
				multiSelectPIServerCtrl.Enabled = !DisableServerSelection;
			}
		}

		bool ListIsValid
		{
			get
			{
				// Valid when the view holds points and either ReturnEntireQuery is set or there is
				// exactly one point.
				IList objs = afViewControl.AFObject as IList;
				if (objs == null || objs.Count <= 0)
					return false;

				if (ReturnEntireQuery)
					return true;

				if (objs.Count == 1)
					return true;

				return false;
			}
		}

		delegate void NotifyOwnerDelegate();
		void NotifyOwner()
		{
			if (mFormClosing || !IsHandleCreated)
				return;

			if (this.InvokeRequired)
			{
				NotifyOwnerDelegate notifyDelegate = new NotifyOwnerDelegate(NotifyOwner);
				this.Invoke(notifyDelegate);
				return;
			}
		}

		public event EventHandler<EventArgs> SelectionChanged;

		private void afViewControl_SelectionChanged(object sender, EventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		}

		private void afViewControl_ItemSelected(object sender, SelectionChangeEventArgs e)
		{
			OnItemSelected(e);
		}

		private void statusStrip_SizeChanged(object sender, EventArgs e)
		{
			AdjustTheControls = true;
		}

		private void btnSearch_SizeChanged(object sender, EventArgs e)
		{
			if (mFormClosing || !IsHandleCreated)
				return;

			AdjustTheControls = true;
		}

		private void AdjustSearchButton()
		{
			try
			{
				SaveInitializingState(true);
				SuspendLayout();

				// Right edge is kept mRightSpaceFromBorder from the client edge. With width 500,
				// inset 12 and a 75-pixel button, the button's left becomes 413. The search box
				// shrinks only if it would overlap the button.
				int rightLocation = ClientSize.Width - mRightSpaceFromBorder;
				DrawingHelper.AdjustWidth(afViewControl, rightLocation);
				DrawingHelper.AdjustWidth(multiSelectPIServerCtrl, rightLocation);

				btnSearch.Location = new Point(rightLocation - btnSearch.Width, btnSearch.Top);

				if (DrawingHelper.OverlappingHorizontalControlsExist(afTagSearch, btnSearch))
				{
					int adjWidth = (btnSearch.Left - btnSearch.Margin.Left - afTagSearch.Margin.Right - afTagSearch.Left);
					afTagSearch.Width = adjWidth;
				}
			}
			catch (Exception)
			{ }
			finally
			{
				ResumeLayout();
				RestoreInitializingState();
			}
		}
		private void AdjustViewControlSize()
		{
			try
			{
				SaveInitializingState(true);
				SuspendLayout();

				// The view starts just below the search box and ends above the status line; a
				// negative height is clamped to 0.
				int topLoc = afTagSearch.Bottom;
				afViewControl.Top = (topLoc + afTagSearch.Margin.Bottom + afViewControl.Margin.Top);
				afViewControl.Height = Math.Max(0, toolStripStatusLabel.Top - afViewControl.Top - toolStripStatusLabel.Margin.Top - afViewControl.Margin.Bottom);

				AdjustSearchButton();
			}
			catch (Exception)
			{
			}
			finally
			{
				ResumeLayout();
				RestoreInitializingState();
			}
		}

		private void afViewControl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
		{
			// Stored in the static, so later pages start from this query.
			LastQuery = afTagSearch.Query;
			OnItemDoubleClick(e);
		}

		void ClearStatusState()
		{
			ClearException();
			ClearCancelledMessage();
		}

		#region SearchExecuting Property
		bool mSearchExecuting = false;
		/// <summary>
		/// Gets the state of the search thread.
		/// </summary>
		[DefaultValue(false),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets the state of the search thread.")]
		public bool SearchExecuting
		{
			get { return mSearchExecuting; }
		}
		#endregion SearchExecuting Property

		#region StopTagSearchTimer Method
		internal void StopTagSearchTimer()
		{
			if (afTagSearch != null)
				afTagSearch.StopTimer();
		}
		#endregion StopTagSearchTimer Method

		/// <summary>
		/// Volatile because afTagSearch_SearchChanged reads it to ignore changes raised while a
		/// search is being started.
		/// </summary>
		volatile bool _searchHasStarted = false;
		/// <summary>
		/// Order matters. Subscribers may veto first. Then status is cleared, inputs disabled and
		/// old per-server threads stopped, which also sets the exit flag and releases one
		/// wait-cursor hold. The wait cursor is then taken and the exit flag cleared so the new
		/// search is not treated as cancelled. The worker is created on first use only, and Set
		/// wakes it.
		/// </summary>
		void StartSearch()
		{
			try
			{
				_searchHasStarted = true;
				CancelEventArgs eventArgs = new CancelEventArgs();
				UserCancelledTheSearch = false;
				OnSearchStarted(eventArgs);
				if (eventArgs.Cancel)
					return;

				ClearStatusState();
				SetThreadState(true);
				KillRunningThreads(false);
				SetWaitCursor();
				mTagSearchExitThread = false;

				if (mDoSearchComplete == null)
					mDoSearchComplete = new DoSearchCompleteEventHandler(OnDoSearchComplete);

				if (mTagSearchAutoResetEvent == null)
					mTagSearchAutoResetEvent = new AutoResetEvent(false);
				if (mTagSearchThread == null)
				{
					// ... Initialize and start the worker thread.
					mTagSearchThread = new Thread(new ThreadStart(DoSearch));
					mTagSearchThread.Name = "DoSearch";
					mTagSearchThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
					mTagSearchThread.IsBackground = true;
					mTagSearchThread.SetApartmentState(ApartmentState.STA);
					mTagSearchThread.Start();
				}

				DisplayStatusMethod(Resources.MSG_SearchingPleaseWait);

				// ... Signal the worker thread to search.
				if (mTagSearchAutoResetEvent != null && mTagSearchThread != null)
					mTagSearchAutoResetEvent.Set();
			}
			catch (Exception)
			{ }
			finally
			{
				SearchChanged = false;
				// Both flags are cleared even when a subscriber cancelled or an exception was
				// swallowed.
				_searchHasStarted = false;
			}
		}

		#region helper PIPointTagSearch methods
		/// <summary>
		/// Application.DoEvents runs pending messages, including handlers and calls marshaled from
		/// the worker, so callers must allow for re-entry.
		/// </summary>
		void BleedWindowEvents()
		{
			try
			{
				Application.DoEvents();
			}
			catch (Exception) { }
		}

		protected void OnClosing(CancelEventArgs e)
		{
			// The closing flag is set first so no helper starts a new Invoke. The pumps let any
			// call a worker has already queued complete instead of waiting on a closing form.
			mFormClosing = true;
			BleedWindowEvents();
			KillRunningThreads(false);
			BleedWindowEvents();
		}

		/// <summary>
		/// Runs on the UI thread via BeginInvoke from the worker. It returns the button to search
		/// mode, releases the wait cursor, raises SearchFinished and puts focus back in the search
		/// box.
		/// </summary>
		private void OnDoSearchComplete(object sender, EventArgs e)
		{
			SetSearchType(false);
			if (mFormClosing || IsHandleCreated)
				SetDefaultCursor();

			OnSearchFinished(EventArgs.Empty);
			afTagSearch.Focus();
		}
		/// <summary>
		/// Nesting count of wait-cursor holds. The default cursor returns only at zero, and the
		/// count never goes below zero.
		/// </summary>
		int mWaitCursorCount = 0;

		delegate void SetCursorDelegate();

		void SetWaitCursor()
		{
			if (mFormClosing || !IsHandleCreated)
				return;

			if (this.InvokeRequired)
			{
				SetCursorDelegate cursorDelegate = new SetCursorDelegate(SetWaitCursor);
				this.Invoke(cursorDelegate);
				return;
			}

			// The count is increased even when the cursor was already the wait cursor, so each
			// SetWaitCursor needs a matching SetDefaultCursor.
			if (this.Cursor != Cursors.WaitCursor)
				this.Cursor = Cursors.WaitCursor;

			++mWaitCursorCount;
		}
		void SetDefaultCursor()
		{
			if (mFormClosing || !IsHandleCreated)
				return;

			if (InvokeRequired)
			{
				SetCursorDelegate cursorDelegate = new SetCursorDelegate(SetDefaultCursor);
				Invoke(cursorDelegate);
			}
			else
			{
				--mWaitCursorCount;
				if (mWaitCursorCount <= 0)
				{
					this.Cursor = Cursors.Default;
				}
				if (mWaitCursorCount < 0)
					mWaitCursorCount = 0;
			}
		}
		#endregion helper PIPointTagSearch methods

		/// <summary>
		/// The include-children toggle backs the IncludeDescription property, so changing it
		/// persists preferences.
		/// </summary>
		void afTagSearch_IncludeChildrenChanged(object sender, EventArgs e)
		{
			SaveSearchPreferences();
		}

		#region SearchRegistryName Property
		/// <summary>
		/// Gets or sets the registry name to use for persisting search data.
		/// </summary>
		[DefaultValue(null),
		Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Category("AF"),
		Description("Gets or sets the registry name to use for persisting search data.")]
		public string SearchRegistryName
		{
			get { return mSearchRegistryName; }
			set { mSearchRegistryName = value; }
		}
		#endregion SearchRegistryName Property
		/// <summary>
		/// Returns null for an empty name. GetSearchPreferences then skips restoring columns, and
		/// SaveSearchPreferences writes nothing.
		/// </summary>
		protected string GetSearchID()
		{
			string search_id = null;
			if (!String.IsNullOrEmpty(SearchRegistryName))
				search_id = SearchRegistryName;

			return search_id;
		}

		#region Component Designer generated code
		/// <summary>
		/// Designer layout. The search control starts with Contains, which the constructor
		/// overrides, and the 500 ms timer interval set here is the server-list debounce.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIPointTagSearchPage));
			this.labelPIServers = new AFLabel();
			this.multiSelectPIServerCtrl = new MultiSelectPIServerCtrl();
			this.afTagSearch = new AFAdvancedSearchCtrl();
			this.afViewControl = new AFViewControl();
			this.btnSearch = new AFButton();
			this.toolStripStatusLabel = new AFTextBoxCtrl();
			this.timerUpdateServers = new System.Windows.Forms.Timer(this.components);
			this.panelServers = new System.Windows.Forms.Panel();
			this.panelServers.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelPIServers
			// 
			resources.ApplyResources(this.labelPIServers, "labelPIServers");
			this.labelPIServers.BackColor = System.Drawing.Color.Transparent;
			this.labelPIServers.Name = "labelPIServers";
			// 
			// multiSelectPIServerCtrl
			// 
			resources.ApplyResources(this.multiSelectPIServerCtrl, "multiSelectPIServerCtrl");
			this.multiSelectPIServerCtrl.BackColor = System.Drawing.Color.Transparent;
			this.multiSelectPIServerCtrl.Name = "multiSelectPIServerCtrl";
			// 
			// afTagSearch
			// 
			resources.ApplyResources(this.afTagSearch, "afTagSearch");
			this.afTagSearch.AFUITextSearchOption = OSIsoft.AF.UI.AFUITextSearchOption.Contains;
			this.afTagSearch.Name = "afTagSearch";
			this.afTagSearch.SearchByAttribute = true;
			this.afTagSearch.SearchChanged += new AFAdvancedSearchCtrl.SearchChangedEventHandler(this.afTagSearch_SearchChanged);
			this.afTagSearch.SizeChanged += new System.EventHandler(this.afTagSearch_SizeChanged);
			// 
			// afViewControl
			// 
			resources.ApplyResources(this.afViewControl, "afViewControl");
			this.afViewControl.BackColor = System.Drawing.Color.Transparent;
			this.afViewControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.afViewControl.DisplayPathLabel = false;
			this.afViewControl.HelpContext = ((long)(0));
			this.afViewControl.HideSearchControl = true;
			this.afViewControl.Name = "afViewControl";
			this.afViewControl.ItemSelected += new ItemSelectedEventHandler(this.afViewControl_ItemSelected);
			this.afViewControl.ItemDoubleClick += new ItemDoubleClickEventHandler(this.afViewControl_ItemDoubleClick);
			// 
			// btnSearch
			// 
			resources.ApplyResources(this.btnSearch, "btnSearch");
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.SizeChanged += new System.EventHandler(this.btnSearch_SizeChanged);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// toolStripStatusLabel
			// 
			resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
			this.toolStripStatusLabel.Name = "toolStripStatusLabel";
			this.toolStripStatusLabel.ReadOnly = true;
			this.toolStripStatusLabel.TabStop = false;
			// 
			// timerUpdateServers
			// 
			this.timerUpdateServers.Interval = 500;
			this.timerUpdateServers.Tick += new System.EventHandler(this.timerUpdateServers_Tick);
			// 
			// panelServers
			// 
			resources.ApplyResources(this.panelServers, "panelServers");
			this.panelServers.Controls.Add(this.labelPIServers);
			this.panelServers.Controls.Add(this.multiSelectPIServerCtrl);
			this.panelServers.Name = "panelServers";
			// 
			// PIPointTagSearchPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.panelServers);
			this.Controls.Add(this.toolStripStatusLabel);
			this.Controls.Add(this.afTagSearch);
			this.Controls.Add(this.afViewControl);
			this.Controls.Add(this.btnSearch);
			this.Name = "PIPointTagSearchPage";
			this.panelServers.ResumeLayout(false);
			this.panelServers.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion Component Designer generated code
	}
}
