using OSIsoft.AF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.UI.Dialog;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Represents the group row containing the forward, back, and page number links
	/// </summary>
	public class AFGridViewPageRow : AFGridViewGroupRow
	{
		#region Construction

		/// <summary>
		/// Constructor to use AFGridViewPageRow as a header
		/// </summary>
		/// <param name="gridView">Reference to its parent <see cref="AFGridViewBase"/></param>
		public AFGridViewPageRow(AFGridViewBase gridView) : base(gridView)
		{
		}

		/// <summary>
		/// Constructor to use AFGridViewPageRow as a group
		/// </summary>
		/// <param name="gridViewCellParent">Reference to its parent <see cref="IGridViewCellParent"/></param>
		public AFGridViewPageRow(IGridViewCellParent gridViewCellParent) : base(gridViewCellParent)
		{
			GridViewCellParent = gridViewCellParent;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <filterpriority>2</filterpriority>
		public override void Dispose()
		{
			// Font disposal errors are swallowed so that base.Dispose always runs.
			try
			{
				if (mLinkFont != null)
				{
					mLinkFont.Dispose();
					mLinkFont = null;
				}
			}
			catch (Exception)
			{ }
			base.Dispose();
		}

		#endregion


		#region Public Members

		private AFSearchBase mAFSearchBase;
		/// <summary>
		/// Get or set <see cref="AFSearchBase"/> associated with this row
		/// </summary>
		public AFSearchBase AFSearchBase
		{
			get { return mAFSearchBase; }
			set { mAFSearchBase = value; }
		}

		private const int kLinkSpacing = 4;

		/// <summary>
		/// True if this <see cref="AFGridViewGroupRow"/> has a
		/// <see cref="AFGridViewPageRow"/> object.
		/// </summary>
		public override bool IsPageRow
		{
			get { return true; }
		}

		/// <summary>
		/// This should always return false, and setting the value should have no effect.
		/// </summary>
		public override bool ReadOnly
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// This should always return true, and setting the value should have no effect.
		/// </summary>
		public override bool Visible
		{
			get { return true; }
			set { }
		}

		/// <summary>
		/// Tooltip for tool tip displayed when the cursor hovers over the item.
		/// </summary>
		public override string ToolTip
		{
			get
			{
				// The tooltip is built once from resources and cached. Assigning to it is ignored.
				if (string.IsNullOrEmpty(mToolTip))
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendLine(Properties.Resources.TT_PageRowEnter);
					sb.AppendLine(Properties.Resources.TT_PageRowPreviousNext);
					sb.AppendLine(Properties.Resources.TT_PageRowHomeEnd);
					mToolTip = sb.ToString();
				}

				return mToolTip;
			}
			set { }
		}
		#endregion

		/// <summary>
		/// Starting index of the page
		/// </summary>
		public int StartingIndex
		{
			get
			{
				// When a search is attached, its values take precedence. The stored field is then
				// still written by the setter but not read.
				if (BaseSearchCriteria != null)
					return BaseSearchCriteria.StartingIndex;
				else
					return mStartingIndex;

			}
			set
			{ mStartingIndex = value; }
		}
		protected int mStartingIndex;

		/// <summary>
		/// The total number of items this row represents
		/// </summary>
		public int TotalItemCount
		{
			get
			{
				if (BaseSearchCriteria != null)
					return BaseSearchCriteria.TotalCount;
				else
					return mTotalItemCount;
			}
			set
			{
				// Changing the total invalidates the cached page count.
				mMaximumPageCount = 0;
				mTotalItemCount = value;
			}
		}
		protected int mTotalItemCount;


		/// <summary>
		/// The row should display the page starting from the ItemCount to (ItemCount + PageSize -1)
		/// </summary>
		public int PageSize
		{
			get
			{
				if (BaseSearchCriteria != null)
					return BaseSearchCriteria.MaximumQueryCount;
				else
					return mPageSize;
			}
			set
			{
				// Changing the page size invalidates the cached page count.
				mMaximumPageCount = 0;
				mPageSize = value;
			}
		}
		protected int mPageSize;

		/// <summary>
		/// True if this is the initial <see cref="AFGridViewPageRow"/> within this <see cref="AFGridView"/>
		/// </summary>
		public bool InitialPageRow { get; set; }

		/// <summary>
		/// Defines the last index for paging; one less than TotalItemCount.
		/// </summary>
		protected int LastIndex { get { return TotalItemCount - 1; } }

		private int mMaximumPageCount;

		/// <summary>
		/// The maximum number of pages.
		/// </summary>
		protected int MaximumPageCount
		{
			get
			{
				if (PageSize <= 0) return 0;
				// Zero means "not computed". The TotalItemCount and PageSize setters reset it to
				// zero, so the count is rebuilt on the next read.
				if (mMaximumPageCount <= 0)
				{
					// clear PageNumberMaximumString so that it will be recalculated
					mPageNumberMeasurementString = null;
					mMaximumPageCount = GetMaximumPageCount(TotalItemCount, PageSize);
				}
				return mMaximumPageCount;
			}
		}

		private static int GetMaximumPageCount(int totalItemCount, int pageSize)
		{
			if (pageSize <= 0 || totalItemCount <= 0) return 0;
			// This is a ceiling division. For example, 95 items with pageSize 10 give 9 full pages
			// plus 1 partial page, so 10. Zero items or a non-positive size give 0.
			var maximumPageCount = totalItemCount / pageSize;
			if (totalItemCount % pageSize != 0) { maximumPageCount += 1; }
			return maximumPageCount;
		}

		private const string kZero = "0";

		private string mPageNumberMeasurementString;

		/// <summary>
		/// String of zeros for measuring
		/// </summary>
		protected string PageNumberMeasurementString
		{
			get
			{
				if (string.IsNullOrEmpty(mPageNumberMeasurementString))
				{
					if (MaximumPageCount > 0)
					{
						// This is the digit count of the largest page number. For example, 1234
						// pages give 4, so the string is "0000". It is used only as a width sample
						// so that every page slot gets the same width. With no pages it stays
						// null.
						var numberOfDigits = Convert.ToInt32(Math.Floor(Math.Log10(MaximumPageCount)) + 1);
						StringBuilder sb = new StringBuilder();
						for (int i = 0; i < numberOfDigits; i++)
							sb.Append(kZero);
						mPageNumberMeasurementString = sb.ToString();
					}
				}
				return mPageNumberMeasurementString;
			}
		}

		/// <summary>
		/// Flag denoting whether to use a string of the form ">=n of >=n" in the case of approximate total count being returned from the server. 
		/// This is useful when the user wants to query n objects, and the server can yield some of them at a faster rate by approximating the total count.
		/// </summary>
		internal bool UseApproximateTotalCountLabel
		{
			get
			{
				return mUseApproximateTotalCountLabel;
			}

			set
			{
				mUseApproximateTotalCountLabel = value;
			}
		}
		private bool mUseApproximateTotalCountLabel;


		/// <summary>
		/// Do the page dialog
		/// </summary>
		/// <param name="window"></param>
		/// <param name="startingIndex"></param>
		/// <param name="pageSize"></param>
		/// <param name="totalItemCount"></param>
		/// <returns></returns>
		public static int GetStartingIndexDlg(IWin32Window window, int startingIndex, int pageSize, int totalItemCount)
		{
			return GetStartingIndexDlg(window, startingIndex, pageSize, totalItemCount, false);
		}

		public static int GetStartingIndexDlg(IWin32Window window, int startingIndex, int pageSize, int totalItemCount, bool useApproximateTotalCountLabel)
		{
			int returnValue = -1;
			// A non-positive page size returns -1 before any dialog is created. Cancel, or an
			// exception while showing the dialog, also falls through to -1.
			if (pageSize <= 0) return returnValue;
			AFSelectPageNumberDialog dlg = null;
			try
			{
				var maximumPageCount = GetMaximumPageCount(totalItemCount, pageSize);
				dlg = new AFSelectPageNumberDialog();
				dlg.CurrentPage = GetCurrentPage(startingIndex, pageSize);
				dlg.LastPage = maximumPageCount;
				dlg.PageSize = pageSize;
				dlg.TotalCount = totalItemCount;
				dlg.UseApproximateTotalCountLabel = useApproximateTotalCountLabel;
				if (dlg.ShowDialog(window) == System.Windows.Forms.DialogResult.OK)
					return (Math.Max(dlg.CurrentPage - 1, 0) * pageSize);
			}
			catch (Exception)
			{ }
			finally
			{
				// The dialog is disposed on every path, including the early return of a chosen
				// index.
				if (dlg != null)
				{
					dlg.Dispose();
					dlg = null;
				}
			}

			return returnValue;
		}

		private int GetStartingIndexDlg()
		{
			return GetStartingIndexDlg(ParentControl, StartingIndex, PageSize, TotalItemCount, UseApproximateTotalCountLabel);
		}

		internal enum LinkCommand
		{
			Unknown,
			Previous,
			Next,
			PagingDialog,
			Home,
			End,
			Initialize,
			PageNumber,
		}

		internal static LinkCommand GetLinkCommand(string activeLink)
		{
			int value = 0;
			LinkCommand linkCommand = LinkCommand.Unknown;
			if (string.IsNullOrEmpty(activeLink)) { return linkCommand; }
			// Comparisons are against localized resource strings using the current culture. Any
			// other text that parses as a positive integer counts as a page number, so 0 and
			// negatives map to Unknown.
			if (string.Equals(Previous, activeLink, StringComparison.CurrentCulture))
				linkCommand = LinkCommand.Previous;
			else if (string.Equals(Next, activeLink, StringComparison.CurrentCulture))
				linkCommand = LinkCommand.Next;
			else if (string.Equals(Next, activeLink, StringComparison.CurrentCulture))
				linkCommand = LinkCommand.Next;
			else if (string.Equals(PagingDialog, activeLink, StringComparison.CurrentCulture))
				linkCommand = LinkCommand.PagingDialog;
			else if (string.Equals(Home, activeLink, StringComparison.CurrentCulture))
				linkCommand = LinkCommand.Home;
			else if (string.Equals(End, activeLink, StringComparison.CurrentCulture))
				linkCommand = LinkCommand.End;
			else if (string.Equals(Initialize, activeLink, StringComparison.CurrentCulture))
				linkCommand = LinkCommand.Initialize;
			else if (Int32.TryParse(activeLink, out value))
			{
				if (value > 0)
					linkCommand = LinkCommand.PageNumber;
			}

			return linkCommand;
		}

		/// <summary>
		/// PageNumber maps to an empty string because a page link has no fixed text; its text is
		/// the number itself.
		/// </summary>
		internal static string GetLinkCommand(LinkCommand linkCommand)
		{
			string value = string.Empty;
			switch (linkCommand)
			{
				case LinkCommand.Previous:
					value = Previous;
					break;

				case LinkCommand.Next:
					value = Next;
					break;

				case LinkCommand.PagingDialog:
					value = PagingDialog;
					break;

				case LinkCommand.Home:
					value = Home;
					break;

				case LinkCommand.End:
					value = End;
					break;

				case LinkCommand.Initialize:
					value = Initialize;
					break;

				case LinkCommand.Unknown:
				case LinkCommand.PageNumber:
				default:
					value = string.Empty;
					break;
			}

			return value;
		}

		/// <summary>
		/// Get localized string for Previous link.
		/// </summary>
		public static string Previous { get { return Properties.Resources.LINK_Previous; } }

		/// <summary>
		/// Get localized string for Next link.
		/// </summary>
		public static string Next { get { return Properties.Resources.LINK_Next; } }

		/// <summary>
		/// Get string for paging link.
		/// </summary>
		public static string PagingDialog { get { return Properties.NonTranslatable.LINK_DotDotDot; } }

		/// <summary>
		/// Get localized string for Home link.
		/// </summary>
		public static string Home { get { return Properties.Resources.LINK_Home; } }

		/// <summary>
		/// Get localized string for End link.
		/// </summary>
		public static string End { get { return Properties.Resources.LINK_End; } }

		/// <summary>
		/// Get localized string for the first link shown with its starting page number.
		/// </summary>
		public static string Initialize { get { return Properties.Resources.LINK_Initialize; } }

		/// <summary>
		/// Return the starting index
		/// </summary>
		/// <param name="window">window to be owned for any dialogs</param>
		/// <param name="activeLink">display string of the active link</param>
		/// <param name="startingIndex">current starting index</param>
		/// <param name="pageSize">maximum query count</param>
		/// <param name="totalItemCount">total count</param>
		/// <returns></returns>
		public static int GetStartingIndex(IWin32Window window, string activeLink, int startingIndex, int pageSize, int totalItemCount)
		{
			// Here we should just return -1 so that the search criteria will not change
			return GetStartingIndex(window, activeLink, startingIndex, pageSize, totalItemCount, false, false);
		}


		/// <summary>
		/// Allow forcing of the next link to always show to support scenarios where multiple pages will be requested and we do not want to retrieve a page just to verify the next link should be active.
		/// </summary>
		/// <param name="window"></param>
		/// <param name="activeLink"></param>
		/// <param name="startingIndex"></param>
		/// <param name="pageSize"></param>
		/// <param name="totalItemCount"></param>
		/// <param name="forceShowOfNext"></param>
		/// <returns></returns>
		public static int GetStartingIndex(IWin32Window window, string activeLink, int startingIndex, int pageSize, int totalItemCount, bool forceShowOfNext)
		{
			// Here we should just return -1 so that the search criteria will not change
			return GetStartingIndex(window, activeLink, startingIndex, pageSize, totalItemCount, forceShowOfNext, false);
		}

		public static int GetStartingIndex(IWin32Window window, string activeLink, int startingIndex, int pageSize, int totalItemCount, bool forceShowOfNext, bool useApproximateTotalCountLabel)
		{
			// Here we should just return -1 so that the search criteria will not change
			int returnValue = -1;
			if (string.IsNullOrEmpty(activeLink)) { return returnValue; }

			// A null or empty link, or one that matches nothing and does not parse, returns -1.
			// Callers treat -1 as "leave the starting index unchanged".
			if (string.Equals(activeLink, Properties.Resources.LINK_Initialize, StringComparison.CurrentCulture))
				return 0;
			else if (string.Equals(activeLink, Previous, StringComparison.CurrentCulture))
				return Math.Max(0, startingIndex - pageSize);
			else if (string.Equals(activeLink, Next, StringComparison.CurrentCulture))
			{
				// In this situation the starting index is already the last page of results.
				// The next link shows up even if the user has results on the given page only.
				// This is because we do not know the total count until we request another page of 
				// results from the server.  In this situation, we want the next link to return empty.
				// It is likely that SDK should return an empty result in this situation so that the UI can determine
				// that the next link does nothing and does not need to be active.
				if (forceShowOfNext)
				{
					// The total is not trusted here, so the start advances a full page with no
					// upper bound.
					startingIndex += pageSize;
				}
				// Don't bother returning additional pages when there are no results
				else if (pageSize > 0)
				{
					// This is the start of the last full page boundary. For example, 95 items with
					// pageSize 10 give 90, and 100 items with pageSize 10 give 100. When the
					// current start already equals it, Next stays where it is.
					int maxPageStart = (totalItemCount / pageSize) * pageSize;
					// We know in this situation we have a single result, which means SDK has told us the total count
					// is "1 or more".
					if (totalItemCount == int.MinValue)
						totalItemCount = 1;

					if (maxPageStart != startingIndex)
						return Math.Min(totalItemCount - 1, startingIndex + pageSize); // use totalItemCount-1 to avoid empty query on last page
					else
						return startingIndex;
				}
				return startingIndex;
			}
			else if (string.Equals(activeLink, PagingDialog, StringComparison.CurrentCulture))
				return GetStartingIndexDlg(window, startingIndex, pageSize, totalItemCount, useApproximateTotalCountLabel);
			else if (string.Equals(activeLink, Home, StringComparison.CurrentCulture))
				return 0;
			else if (string.Equals(activeLink, End, StringComparison.CurrentCulture))
				activeLink = GetMaximumPageCount(totalItemCount, pageSize).ToString(CultureInfo.CurrentCulture);

			int page = -1;
			// At this point we have a page number if we've be caught by parsing
			if (pageSize > 0 && Int32.TryParse(activeLink, out page))
			{
				// Page links are 1-based and indexes are 0-based. For example, page 3 with
				// pageSize 25 gives starting index 50.
				page--; // The active link is zero based.
				return (page * pageSize);
			}

			// It failed to match any of the links.
			return -1;
		}

		/// <summary>
		/// this method is called by AFGridView during the mouse click, change the page to the one the user selected,
		/// if return value is null, call GetStartingIndex() and create a new query to retrieve the data. 
		/// </summary>
		/// <param name="window">window to be owned for any dialogs</param>
		/// <param name="activeLink">display string of the active link</param>
		/// <returns></returns>
		public IAFList UpdatePage(IWin32Window window, string activeLink)
		{
			if (BaseSearchCriteria == null)
				throw new InvalidOperationException("The property BaseSearchCriteria is null");

			return null;
		}

		/// <summary>
		/// Update the AFGridViewPageRow for whatever action should occur based on the currently active link
		/// </summary>
		/// <param name="activeLink"></param>
		/// <returns></returns>
		public int GetStartingIndex(string activeLink)
		{
			Control control = this.ParentControl;
			if (BaseSearchCriteria != null)
			{
				// The search writes the new index into the field through the out parameter. The
				// return value is still read back through StartingIndex, which reports the
				// search's own index.
				BaseSearchCriteria.UpdatePage(control, activeLink, out mStartingIndex);
				return StartingIndex;
			}
			else
				return GetStartingIndex(control, activeLink, StartingIndex, PageSize, TotalItemCount, ForceShowOfNext, UseApproximateTotalCountLabel);
		}

		/// <summary>
		/// Format the paint that is displayed in the group row.
		/// </summary>
		/// <param name="value">Object value to be formatted using the the formatter from the CellStyle</param>
		/// <returns>Formatted string</returns>
		public override string GetPaintString(object value)
		{
			return string.Empty;
		}

		/// <summary>
		/// Label object for identifying the row or type.
		/// </summary>
		public override object Tag
		{
			get
			{
				return base.Tag;
			}

			set
			{
				base.Tag = value;
			}
		}

		/// <summary>
		/// The IList that was used to generate this AFGridViewPage row.
		/// </summary>
		public IAFList AFList
		{
			get
			{
				return mAFList;
			}
			set
			{
				mAFList = value;
			}
		}
		protected IAFList mAFList;

		private bool mPageCountsUpdated;

		/// <summary>
		/// True if items in the navigation links have been updated based on last update call. Not guaranteed to be an accurate reflection of the entire grid.
		/// </summary>
		/// <remarks>
		/// This property gets set to true the set of events happens. The update call was called and the items were able to updated.
		/// The only case where this can not be relied on is when the items in the grid have changed since the last update.
		/// </remarks>
		public bool PageCountsUpdated
		{
			get
			{
				return mPageCountsUpdated;
			}
			set
			{
				mPageCountsUpdated = value;
			}
		}

		/// <summary>
		/// Returns the first index of of the page that contains the given index
		/// </summary>
		/// <param name="index">Zero based index to test against pageSize</param>
		/// <param name="pageSize">Size of the page</param>
		/// <returns>
		/// Valid index on success.
		/// -1 if index or pageSize are invalid.
		/// </returns>
		public static int GetStartingIndex(int index, int pageSize)
		{
			if (index < 0 || pageSize <= 0)
				return -1;
			else
				return ((GetPageNumber(index, pageSize) - 1) * pageSize);
		}

		/// <summary>
		/// Returns the page number that contains the given index
		/// </summary>
		/// <param name="index">Zero based index to test against pageSize</param>
		/// <param name="pageSize">Size of the page</param>
		/// <returns>
		/// Valid page number on success.
		/// -1 if index or pageSize are invalid.
		/// </returns>
		public static int GetPageNumber(int index, int pageSize)
		{
			if (index < 0 || pageSize <= 0)
				return -1;
			else
				return (index / pageSize) + 1;
		}

		/// <summary>
		/// Returns the page number for the given index.
		/// </summary>
		/// <param name="index">Zero based collection index</param>
		/// <returns>
		/// Valid page number on success.
		/// -1 if index or this.PageSize are invalid.
		/// </returns>
		public int GetPageNumber(int index)
		{
			// Use the internal method to perform the actual calculation.
			if (index < 0 || PageSize <= 0)
				return -1;
			else
				return (index / this.PageSize) + 1;
		}

		/// <summary>
		/// Returns the starting collection index for the given index
		/// </summary>
		/// <param name="index">Zero based collection index</param>
		/// <returns>
		/// Valid collection index on success.
		/// -1 if index or PageSize are invalid.
		/// </returns>
		public int GetStartingIndex(int index)
		{
			int value = GetStartingIndex(index, PageSize);
			// The result is clamped to LastIndex so an index past the end never yields a page
			// start beyond the last item. For example, with 95 items and pageSize 10, index 120
			// gives 120, which is clamped to 94.
			return (value > LastIndex) ? LastIndex : value;
		}

		/// <summary>
		/// Indicates whether the given index
		/// </summary>
		/// <param name="index"></param>
		/// <param name="pageNumber"></param>
		/// <returns></returns>
		protected bool InPage(int index, int pageNumber)
		{
			// The index is clamped into 0..LastIndex before the page test.
			if (index < 0) index = 0;
			if (index > LastIndex) index = LastIndex;
			// if page is max int then get the last page
			if (pageNumber == int.MaxValue) { pageNumber = MaximumPageCount; }
			// Page numbers are 1-based. Both 0 and 1 map to the first page, which is why
			// PreviousVisible can pass 0.
			pageNumber = Math.Max(pageNumber - 1, 0);// Adjust to be zero based

			int firstPageIndex = 0;
			int lastPageIndex = 0;
			if (pageNumber != int.MaxValue)
			{
				if (PageSize > 0)
				{
					// For example, page index 2 with PageSize 10 covers items 20..29.
					firstPageIndex = pageNumber * PageSize;
					lastPageIndex = firstPageIndex + PageSize - 1;
				}
			}
			else
			{
				// In this case the page must be the last page.
				// The last query is usually smaller, meaning the last index used in a query can be less then (totalCount-1).
				// Therefore compute the index of the first item in the last page.
				firstPageIndex = TotalItemCount / PageSize * PageSize;
				lastPageIndex = LastIndex;
			}

			return firstPageIndex <= index && index <= lastPageIndex;
		}

		/// <summary>
		/// Determines whether the Previous link should be visible or caught as an exception
		/// </summary>
		protected bool PreviousVisible
		{
			// Previous is hidden while the start lies on the first page, and also when there is no
			// size or there are no items.
			get { return (!InPage(StartingIndex, 0)) && PageSize > 0 && TotalItemCount > 0; }
		}

		internal bool ForceShowOfNext
		{
			get
			{
				return mForceShowOfNext;
			}

			set
			{
				mForceShowOfNext = value;
			}
		}
		private bool mForceShowOfNext;

		/// <summary>
		/// Determines whether the Next link should be visible or caught as an exception
		/// </summary>
		protected bool NextVisible
		{
			// DE14801 - Overriding the page size check for this special case
			get { return (((!InPage(LastIndex, CurrentPage)) && PageSize > 0 && TotalItemCount > 0) || ForceShowOfNext); }
		}

		/// <summary>
		/// Determines whether the centered ellipsis should be visible.
		/// </summary>
		protected bool EllipsesVisible
		{
			get { return true; }
		}

		/// <summary>
		/// Font of the text that is not the link.
		/// </summary>
		/// <param name="groupRowStyle"></param>
		/// <returns></returns>
		protected Font NonLinkFont(DataGridViewCellStyle groupRowStyle)
		{
			if (StyleFontChanged(groupRowStyle))
				return groupRowStyle.Font;
			else
				return GetGridFont();
		}

		/// <summary>
		/// Font of the text that is the link.
		/// </summary>
		/// <param name="defaultFont"></param>
		/// <returns></returns>
		protected Font LinkFont(Font defaultFont)
		{
			// The flag makes the lookup run only once, even when it produces no font. Otherwise
			// every paint and every hit test would retry it.
			if (mLinkFont == null && !mAttemptedToGetLinkFont)
			{
				mAttemptedToGetLinkFont = true;
				Font baseFont = null;
				if (GridViewCellParent != null)
					baseFont = GridViewCellParent.Font;
				else if (this.GridView != null)
					baseFont = GridView.Font;

				// Attempt to get the link font by applying underline to the base font.
				if (baseFont != null)
				{
					Font tempLinkFont = AFTextBoxCtrl.GetNewStyle(baseFont, FontStyle.Underline);
					// An equal result means underline could not be applied. The default font is
					// used instead, and the row does not keep a reference to it.
					if (!object.Equals(baseFont, tempLinkFont))
						mLinkFont = tempLinkFont;
				}
			}

			if (mLinkFont != null)
				return mLinkFont;
			else
				return defaultFont;
		}

		/// <summary>
		/// Width of the page number in pixels
		/// </summary>
		/// <param name="font">Font used to draw the text</param>
		/// <returns></returns>
		protected int GetPageNumberWidth(Font font)
		{
			// The width is sampled from the all-zero string for the widest page number, plus
			// spacing, so every page slot is the same width.
			return TextRenderer.MeasureText(PageNumberMeasurementString, font).Width + kLinkSpacing;
		}

		/// <summary>
		/// How may digits can be displayed.
		/// </summary>
		/// <remarks>
		/// This should be refactored to calculate the page locations.
		/// </remarks>
		/// <param name="avaliableWidth"></param>
		/// <param name="font"></param>
		/// <returns></returns>
		protected int GetMaxPageNumbersDisplayed(int avaliableWidth, Font font)
		{
			int pageWidth = GetPageNumberWidth(font);
			// For example, 300 pixels available with a 30-pixel slot gives 10, capped by the page
			// count.
			if (pageWidth > 0)
				return Math.Min(MaximumPageCount, avaliableWidth / pageWidth);
			else
				return 0;
		}


		/// <summary>
		/// Current page calculated from the starting index
		/// </summary>
		/// <param name="startingIndex"></param>
		/// <param name="pageSize"></param>
		/// <returns></returns>
		public static int GetCurrentPage(int startingIndex, int pageSize)
		{
			if (pageSize <= 0)
				return 0;
			// A negative start is treated as 0. For example, start 45 with pageSize 10 gives page
			// 5. A non-positive size gives page 0.
			if (startingIndex <= 0)
				startingIndex = 0;
			return (startingIndex / pageSize) + 1;
		}

		/// <summary>
		/// Gets the current page based on the starting index
		/// </summary>
		protected int CurrentPage
		{
			get { return GetCurrentPage(StartingIndex, PageSize); }
		}

		/// <summary>
		/// The owner string is generated from the AFGridViewPageRow.Tag and the AFGridViewPageRow.AFIdentity
		/// 
		/// The tag will be the necessary string when this row is set as a group header.
		/// 
		/// If the tag is set, the owner string will be "'amigo' servers", where 'amigo' is the tag, and 'servers' is the plural of AFIdentity.PIServer.
		/// If the tag is not set, the owner string will be an empty string.
		/// </summary>
		protected string GetOwnerString()
		{
			string value = null;
			if (Tag != null)
			{
				// 0 is the starting identity here; Unknown is what selects the search's identity
				// as the fallback.
				AFIdentity identity = 0;
				if (AFList != null)
					identity = AFList.ItemIdentity;
				if (identity == AFIdentity.Unknown && BaseSearchCriteria != null)
					identity = BaseSearchCriteria.SearchAFIdentity;

				// Without an identity, the owner string is only the tag in the localized
				// single-value format.
				string afIdentityString = identity != AFIdentity.Unknown ? AFHelper.GetIdentityString(AFHelper.GetPluralIdentity(identity)) : string.Empty;
				string tagString = Tag.ToString();
				if (!string.IsNullOrEmpty(afIdentityString))
					value = string.Format(CultureInfo.CurrentCulture, Properties.NonTranslatable.LABEL_PageRowTagAndIdentity, tagString, afIdentityString);
				else
					value = string.Format(CultureInfo.CurrentCulture, Properties.Resources.LABEL_PageRowTag, tagString);
			}
			else
				value = string.Empty;
			return value;
		}

		/// <summary>
		/// Clear the active link.
		/// </summary>
		public void ClearActiveLink()
		{
			// Clear the currently Active Link
			this.ActiveLinkString = null;
		}

		/// <summary>
		/// Get the active link.
		/// </summary>
		/// <returns></returns>
		public string GetActiveLink()
		{
			return this.ActiveLinkString;
		}

		/// <summary>
		/// String of the active link.
		/// 
		/// This is separated from the href property so that it may be accessed even when the href is invalid
		/// </summary>
		protected string ActiveLinkString
		{
			get { return mActiveLinkString; }
			set { mActiveLinkString = value; }
		}
		private string mActiveLinkString;

		/// <summary>
		/// Get the highlighted foreground color for this row.
		/// </summary>
		/// <param name="groupRowStyle"></param>
		/// <returns></returns>
		protected Color GetForeColor(DataGridViewCellStyle groupRowStyle)
		{
			Color foreColor = groupRowStyle.ForeColor;
			// A per-row style replaces the group style. Focus and selection then decide the color
			// in a different order than for the shared style.
			bool hasCustomColor = UseIndividualRowColor && RowCellStyle != null;
			if (hasCustomColor)
				groupRowStyle = RowCellStyle.RowStyle;
			bool hasFocus = HasFocus;
			if (hasFocus && !hasCustomColor)
			{
				if ((Selected && RowSelected) || Highlighted)
				{
					foreColor = groupRowStyle.SelectionForeColor;
					// A row that is highlighted but not selected takes the owning row's highlight
					// color instead of the selection color.
					if (OwningRow != null && Highlighted && !Selected)
						foreColor = OwningRow.ForegroundHighlightColor;
				}
			}
			else if (hasCustomColor)
			{
				if (Selected && hasFocus)
					foreColor = groupRowStyle.SelectionForeColor;
				else if (OwningRow != null && Highlighted)
					foreColor = OwningRow.ForegroundHighlightColor;
			}
			else if (Highlighted)
				foreColor = groupRowStyle.SelectionForeColor;

			return foreColor;
		}

		/// <summary>
		/// Adjust the rectangle to compensate for shift.
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		protected Rectangle AdjustShiftDistance(Rectangle rect)
		{
			var kShiftDistance = GetShiftDistance();
			if (kShiftDistance > 0)
			{
				// The rectangle moves right by the shift, and the width shrinks by one less than
				// the shift. For example, a shift of 10 moves it 10 pixels and narrows it by 9.
				rect.Offset(kShiftDistance, 0);
				// the with shifted twice in the group
				rect.Width -= kShiftDistance - 1;
				// DE14421 - For some reason we needed to make the width one shorter 
				// to allow for the whole link to be shown.  This worked for LTR but it broke RTL so we
				// switched to doing it for both.
			}
			return rect;
		}

		private bool mAttemptedToGetLinkFont;
		private Font mLinkFont;

		/// <summary>
		/// Calculate the field positions from the cell bounds and the appropriate fonts for painting.
		/// </summary>
		/// <param name="cellBounds"></param>
		/// <param name="font"></param>
		/// <param name="linkFont"></param>
		protected void GetFieldPositions(Rectangle cellBounds, Font font, Font linkFont)
		{
			// PERF: Consider caching the calculations of the cellBounds and the font.  These things will likely never change
			mFieldPositions = new Dictionary<string, FieldPositions>();

			// Now display the events and their indices.
			// Prepare the bounds for the text and such.
			Rectangle drawingCellBounds = GetDrawingRectangle(cellBounds);

			// Layout starts inside the shifted rectangle so that the links line up with the
			// shifted group content.
			Rectangle styleRect = AdjustShiftDistance(drawingCellBounds);
			var windowWidth = styleRect.Width;
			int left = styleRect.Left;
			string paintString = GetOwnerString();
			int offset = 0;

			if (!string.IsNullOrEmpty(paintString))
			{
				int width = TextRenderer.MeasureText(paintString, font).Width;
				styleRect = new Rectangle(styleRect.X, styleRect.Y, Math.Max(0, width), styleRect.Height);
				// The owner text is stored as a field so that drawing can look up its rectangle.
				// It is not a link, because hit testing never checks it.
				mFieldPositions.Add(paintString, new FieldPositions(true, styleRect));
				left += width + kLinkSpacing;
				offset = kLinkSpacing;
			}

			// Paint Page Number links
			int prevLeft = 0;
			if (PreviousVisible)
			{
				prevLeft = left + offset;
				int width = TextRenderer.MeasureText(Properties.Resources.LINK_Previous, linkFont).Width;
				styleRect = new Rectangle(prevLeft, styleRect.Y, Math.Max(0, width), styleRect.Height);
				mFieldPositions.Add(Properties.Resources.LINK_Previous, new FieldPositions(true, styleRect));
				left += width + kLinkSpacing;
				offset = kLinkSpacing;
			}
			bool isNextVisible = NextVisible;
			// The width includes kLinkSpacing so the reservation matches the space Next consumes
			// when it is laid out later.
			int nextWidth = isNextVisible ? TextRenderer.MeasureText(Properties.Resources.LINK_Next, linkFont).Width + kLinkSpacing : 0;

			bool isEllipsesVisible = EllipsesVisible;
			int ellipsesWidth = isEllipsesVisible ? TextRenderer.MeasureText(Properties.NonTranslatable.LINK_DotDotDot, linkFont).Width + kLinkSpacing : 0;

			// Width left for page numbers after the owner text, Previous, the ellipsis and Next
			// are reserved. It can be zero or negative, which gives zero page numbers.
			int availablePageWidth = windowWidth - (left + nextWidth + ellipsesWidth);

			int maxPageNumbersDisplayed = GetMaxPageNumbersDisplayed(availablePageWidth, linkFont);
			int currentPageValue = CurrentPage;
			// This centres the page-number window on the current page. For example, with 20 pages,
			// 5 numbers that fit and the current page 18: startIndex is 16, minPageWithFullDisplay
			// is 15, start is 16 and the range is 16..20.
			int startIndex = currentPageValue - (maxPageNumbersDisplayed / 2);

			// This is the lowest first page that still leaves room for a full window before the
			// last page. With 20 pages and 5 slots it is 15, so the window never starts so late
			// that it shows fewer numbers than fit.
			int minPageWithFullDisplay = Math.Max(1, this.MaximumPageCount - maxPageNumbersDisplayed);
			// We can always display all of the pages - the range is the smaller of 1:Max and the maxPageNumbersDisplayed + StartIndex
			// So create the range of pages equal to the size of the maximum pages displayed starting with the smallest of minPageWithFullDisplay and startIndex
			int start = Math.Max(startIndex, minPageWithFullDisplay);
			int end = Math.Max(0, start + maxPageNumbersDisplayed - 1);
			int endValue = Math.Min(MaximumPageCount, end);

			prevLeft = left + offset;
			var pageWidth = GetPageNumberWidth(linkFont);
			// Ensure the size of the range is the same maximum pages displayed. If its not recalculate to make it so.
			if ((endValue - start + 1) < maxPageNumbersDisplayed)
			{
				// If clamping to MaximumPageCount shortened the range, the window is pulled back
				// so that it ends on the last page.
				start = MaximumPageCount - maxPageNumbersDisplayed + 1;
			}

			// See if Current page value is to the LEFT or is beyond the box
			if (currentPageValue < start)
			{
				if (maxPageNumbersDisplayed > 1)
				{
					// Make it center with one to the left
					start = Math.Max(1, currentPageValue - 1);
				}
				else
				{
					// Put it in the center if the max is 1
					start = currentPageValue;
				}
				// endValue must be recomputed because start moved. Without this the loop would
				// still end at the old window's last page.
				endValue = Math.Min(MaximumPageCount, start + maxPageNumbersDisplayed - 1);
			}

			for (int i = start; i <= endValue; i++)
			{
				paintString = i.ToString(CultureInfo.CurrentCulture);
				styleRect = new Rectangle(prevLeft, styleRect.Y, Math.Max(0, pageWidth), styleRect.Height);
				// Every link is keyed by its display text, and Dictionary.Add throws on a
				// duplicate key. The owner string, the Previous, Next and "..." texts and every
				// page number must therefore all differ.
				mFieldPositions.Add(paintString, new FieldPositions(true, styleRect, i));
				// left advances by pageWidth alone, with no spacing, because kLinkSpacing is
				// already included inside GetPageNumberWidth. prevLeft chains from the previous
				// rectangle's X so the numbers sit edge to edge.
				left += pageWidth;
				offset = kLinkSpacing;
				prevLeft = styleRect.X + pageWidth;
			}
			// Paint Last ...
			if (isEllipsesVisible)
			{
				prevLeft = left + offset;
				var width = TextRenderer.MeasureText(Properties.NonTranslatable.LINK_DotDotDot, linkFont).Width;
				styleRect = new Rectangle(prevLeft, styleRect.Y, Math.Max(0, width), styleRect.Height);
				mFieldPositions.Add(Properties.NonTranslatable.LINK_DotDotDot, new FieldPositions(true, styleRect));
				left += width + kLinkSpacing;
				offset = kLinkSpacing;
			}
			// Paint Next if it goes beyond what is currently displayed.
			// This logic should be revisited to fix the reference to page count.

			if (isNextVisible)
			{
				prevLeft = left + offset;
				var width = TextRenderer.MeasureText(Properties.Resources.LINK_Next, linkFont).Width;
				styleRect = new Rectangle(prevLeft, styleRect.Y, Math.Max(0, width), styleRect.Height);
				mFieldPositions.Add(Properties.Resources.LINK_Next, new FieldPositions(true, styleRect));
				left += width + kLinkSpacing;
				offset = kLinkSpacing;
			}
		}

		/// <summary>
		/// Hook for reporting the various positions; currently does nothing.
		/// </summary>
		/// <param name="context"></param>
		private void PrintFieldPositions(string context)
		{
			return;
		}

		/// <summary>
		/// Color used to highlight hot links the way they are in a browser.
		/// </summary>
		private Color LinkHighlightColor
		{
			get { return SystemColors.HotTrack; }
		}

		/// <summary>
		/// Draws the rectangle around the link.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="inRect"></param>
		/// <param name="groupRowStyle"></param>
		/// <param name="active"></param>
		private void DrawLinkRectangle(Graphics graphics, Rectangle inRect, DataGridViewCellStyle groupRowStyle, bool active)
		{
			#region variable declarations

			Pen pen = null;
			Brush brush = null;

			#endregion

			try
			{
				// Both the pen and the brush are disposed in the finally block, even if drawing
				// throws.
				pen = new Pen(GetActivePenColor(groupRowStyle));
				// The outline is inset one pixel at the top and three in height so it fits inside
				// the row's grid lines.
				Rectangle rect = new Rectangle(inRect.Left, inRect.Top + 1, inRect.Width, inRect.Height - 3);
				if (active)
				{
					brush = new SolidBrush(GetActiveColor(groupRowStyle));
					graphics.FillRectangle(brush, rect);
				}
				graphics.DrawRectangle(pen, rect);
			}
			finally
			{
				if (pen != null)
				{
					pen.Dispose();
					pen = null;
				}
				if (brush != null)
				{
					brush.Dispose();
					brush = null;
				}
			}
		}

		/// <summary>
		/// Draws the links.
		/// </summary>
		/// <remarks>
		/// This call should be refactored in a common method that handles all of the painting accept
		/// for the current page.
		/// </remarks>
		/// <param name="graphics"></param>
		/// <param name="cellBounds"></param>
		/// <param name="groupRowStyle"></param>
		/// <param name="gridLineColor"></param>
		protected override void DrawForeground(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle groupRowStyle, Color gridLineColor)
		{
			Font font = NonLinkFont(groupRowStyle);
			Font linkFont = LinkFont(font);

			// First, determine the positions of the following fields
			GetFieldPositions(cellBounds, font, linkFont);
			PrintFieldPositions("DrawForeground");
			// The dictionary is rebuilt on each call, so this guard only matters if layout leaves
			// it unset.
			if (mFieldPositions == null) return;

			StringFormat stringVisualize = GetStringFormat(DataGridViewContentAlignment.MiddleLeft);
			stringVisualize.FormatFlags |= StringFormatFlags.NoWrap;
			TextFormatFlags flags = DrawingHelper.ConvertFlags(stringVisualize);
			if (ShowWordEllipsis)
				flags |= TextFormatFlags.WordEllipsis;

			Color foreColor = GetForeColor(groupRowStyle);

			// Then, start drawing, skipping the exceptions.

			// Draw the Owning Control description
			string paintString = GetOwnerString();
			if (!string.IsNullOrEmpty(paintString) && mFieldPositions.ContainsKey(paintString) && mFieldPositions[paintString].Visible)
			{
				Rectangle styleRect = mFieldPositions[paintString].Rectangle;
				AFGridViewCellBase.DrawText(graphics, paintString, font, styleRect, foreColor, flags | TextFormatFlags.NoPrefix, GridView);
			}


			// Paint Page Number links
			paintString = Properties.Resources.LINK_Previous;
			if (PreviousVisible && mFieldPositions.ContainsKey(paintString) && mFieldPositions[paintString].Visible)
			{
				// Plain Equals is used, so only the exact text set by IsOverLink highlights a
				// link.
				bool isActive = paintString.Equals(ActiveLinkString);
				Color pageColor = foreColor;
				Rectangle styleRect = mFieldPositions[paintString].Rectangle;
				if (isActive)
					DrawLinkRectangle(graphics, styleRect, groupRowStyle, true);
				AFGridViewCellBase.DrawText(graphics, paintString, linkFont,
					styleRect, pageColor, flags, GridView);
			}

			int currentPageValue = CurrentPage;
			StringFormat stringVisualizePageNumber = null;
			try
			{
				// Display pages from 1 to End
				stringVisualizePageNumber = GetStringFormat(DataGridViewContentAlignment.MiddleRight);
				stringVisualizePageNumber.FormatFlags |= StringFormatFlags.NoWrap;
				TextFormatFlags flagsPageNumber = DrawingHelper.ConvertFlags(stringVisualizePageNumber);

				foreach (KeyValuePair<string, FieldPositions> kv in mFieldPositions)
				{
					// Paint Page numbers
					if (kv.Value.PageNumber >= 0 && kv.Value.Visible)
					{
						paintString = kv.Key;
						bool isActive = paintString.Equals(ActiveLinkString);
						// The current page is drawn in the non-link font and always outlined, but
						// filled only when it is also under the cursor.
						bool isCurrentPage = (kv.Value.PageNumber == currentPageValue);
						Font pageFont = isCurrentPage ? font : linkFont;
						Color pageColor = foreColor;
						Rectangle styleRect = mFieldPositions[paintString].Rectangle;
						if (isActive || isCurrentPage)
							DrawLinkRectangle(graphics, styleRect, groupRowStyle, isActive);
						AFGridViewCellBase.DrawText(graphics, paintString, pageFont,
							styleRect, pageColor, flagsPageNumber, GridView);

					}
				}
				// Paint Last ...
				paintString = Properties.NonTranslatable.LINK_DotDotDot;
				if (EllipsesVisible && mFieldPositions.ContainsKey(paintString) && mFieldPositions[paintString].Visible)
				{
					bool isActive = paintString.Equals(ActiveLinkString);
					Color pageColor = foreColor;
					Rectangle styleRect = mFieldPositions[paintString].Rectangle;
					if (isActive)
						DrawLinkRectangle(graphics, styleRect, groupRowStyle, true);
					AFGridViewCellBase.DrawText(graphics, paintString, linkFont,
						styleRect, pageColor, flags, GridView);
				}
				// Paint Next if it goes beyond what is currently displayed.
				// This logic should be revisited to fix the reference to page count.
				paintString = Properties.Resources.LINK_Next;
				if (NextVisible && mFieldPositions.ContainsKey(paintString) && mFieldPositions[paintString].Visible)
				{
					bool isActive = paintString.Equals(ActiveLinkString);
					Color pageColor = foreColor;
					Rectangle styleRect = mFieldPositions[paintString].Rectangle;
					if (isActive)
						DrawLinkRectangle(graphics, styleRect, groupRowStyle, true);
					AFGridViewCellBase.DrawText(graphics, paintString, linkFont,
						styleRect, pageColor, flags, GridView);
				}

			}
			finally
			{
				if (stringVisualizePageNumber != null)
				{
					stringVisualizePageNumber.Dispose();
					stringVisualizePageNumber = null;
				}
				if (stringVisualize != null)
				{
					stringVisualize.Dispose();
					stringVisualize = null;
				}
			}
		}

		/// <summary>
		/// Determines whether the given location is on a link in the PageRow
		/// </summary>
		/// <param name="horizontalLocation">X coordinate test relative to the FE start to test against.</param>
		/// <param name="left">First x position of the row</param>
		/// <param name="groupRowStyle">Style to be used for the group row.</param>
		/// <param name="windowWidth">Width of the window for this row</param>
		/// <returns></returns>
		public bool IsOverLink(int horizontalLocation, int left, DataGridViewCellStyle groupRowStyle, int windowWidth)
		{
			// The active link is cleared first, so moving off every link leaves nothing
			// highlighted.
			this.ActiveLinkString = null;
			Font font = NonLinkFont(groupRowStyle);
			Font linkFont = LinkFont(font);
			var drawingCellBounds = new Rectangle(left, 0, windowWidth, this.Height);

			// Get the current field positions
			GetFieldPositions(drawingCellBounds, font, linkFont);
			PrintFieldPositions("IsOverLink");
			if (mFieldPositions == null) return false;

			// Need to test the intersection with each rectangle in the page box
			string paintString = Properties.Resources.LINK_Previous;
			if (PreviousVisible && mFieldPositions.ContainsKey(paintString) && mFieldPositions[paintString].Visible)
			{
				Rectangle styleRect = mFieldPositions[paintString].Rectangle;
				// Both edges are inclusive, so a point on a shared boundary matches whichever link
				// is checked first.
				if (styleRect.X <= horizontalLocation && horizontalLocation <= styleRect.Right)
				{
					ActiveLinkString = paintString;
					return true;
				}
			}

			int currentPageValue = CurrentPage;

			foreach (KeyValuePair<string, FieldPositions> kv in mFieldPositions)
			{
				var page = kv.Value.PageNumber;
				// The current page is skipped, so it never becomes an active link and clicking it
				// does nothing.
				if (page >= 0 && kv.Value.Visible && page != currentPageValue)
				{
					paintString = kv.Key;
					Rectangle styleRect = mFieldPositions[paintString].Rectangle;
					if (styleRect.X <= horizontalLocation && horizontalLocation <= styleRect.Right)
					{
						ActiveLinkString = kv.Key;
						return true;
					}
				}
			}
			paintString = Properties.NonTranslatable.LINK_DotDotDot;
			if (EllipsesVisible && mFieldPositions.ContainsKey(paintString) && mFieldPositions[paintString].Visible)
			{
				Rectangle styleRect = mFieldPositions[paintString].Rectangle;
				if (styleRect.X <= horizontalLocation && horizontalLocation <= styleRect.Right)
				{
					ActiveLinkString = paintString;
					return true;
				}
			}

			paintString = Properties.Resources.LINK_Next;
			if (NextVisible && mFieldPositions.ContainsKey(paintString) && mFieldPositions[paintString].Visible)
			{
				Rectangle styleRect = mFieldPositions[paintString].Rectangle;
				if (styleRect.X <= horizontalLocation && horizontalLocation <= styleRect.Right)
				{
					ActiveLinkString = paintString;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Overridden Paint routine.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="scrollableGraphics"></param>
		/// <param name="cellBounds"></param>
		/// <param name="groupRowStyle"></param>
		/// <param name="cellStyle"></param>
		/// <param name="gridLineColor"></param>
		/// <param name="clipRect"></param>
		public override void Paint(Graphics graphics, Graphics scrollableGraphics, Rectangle cellBounds, DataGridViewCellStyle groupRowStyle,
			DataGridViewCellStyle cellStyle, Color gridLineColor, Rectangle clipRect)
		{
			// The background is painted first so that the links and the open/closed glyph draw
			// over it.
			DrawBackground(graphics, cellBounds, groupRowStyle, gridLineColor, clipRect);
			DrawForeground(graphics, cellBounds, groupRowStyle, gridLineColor);
			PaintOpenedClosed(graphics, cellBounds, groupRowStyle);
		}

		/// <summary>
		/// Color of active link rectangle.
		/// </summary>
		/// <remarks>Color includes alpha</remarks>
		/// <param name="groupRowStyle">Default style for a group row</param>
		/// <returns></returns>
		private Color GetActiveColor(DataGridViewCellStyle groupRowStyle)
		{
			// In high contrast the fill uses the system hot-track color instead of a translucent
			// back color.
			if (SystemInformation.HighContrast)
				return SystemColors.HotTrack;

			Color color = groupRowStyle.BackColor;
			// Alpha 170 of 255 keeps the active fill partly see-through over the row background.
			color = Color.FromArgb(kActiveColorAlpha, color);
			return color;
		}

		/// <summary>
		/// Color of pen outlining the active link.
		/// </summary>
		/// <param name="groupRowStyle">Default style for a group row</param>
		/// <returns></returns>
		private Color GetActivePenColor(DataGridViewCellStyle groupRowStyle)
		{
			return SystemColors.HotTrack; // The only way the pen is visible is in situations where the colors are not very close
		}

		/// <summary>
		/// Color for rectangle covering the paging region.
		/// </summary>
		/// <param name="groupRowStyle">Default style for a group row</param>
		/// <returns></returns>
		private Color GetBackgroundColor(DataGridViewCellStyle groupRowStyle)
		{
			Color color = groupRowStyle.BackColor;
			if (DrawSelected || Highlighted)
				color = groupRowStyle.SelectionBackColor;

			int alpha;
			// In high contrast the color's own alpha is kept so that the background is not washed
			// out by the 90 alpha.
			if (SystemInformation.HighContrast)
				alpha = color.A;
			else
				alpha = kBackgroundColorAlpha;

			color = Color.FromArgb(alpha, color);
			return color;
		}

		private const int kActiveColorAlpha = 170;
		private const int kBackgroundColorAlpha = 90;

		/// <summary>
		/// Set whether to draw grid lines.
		/// </summary>
		internal bool DrawGridLines { get { return mDrawGridLines; } set { mDrawGridLines = value; } }
		private bool mDrawGridLines = true;

		/// <summary>
		/// Draw the background of the paging region.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="cellBounds"></param>
		/// <param name="groupRowStyle"></param>
		/// <param name="gridLineColor"></param>
		/// <param name="clipRect"></param>
		protected override void DrawBackground(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle groupRowStyle, Color gridLineColor, Rectangle clipRect)
		{
			Rectangle drawingCellBounds = GetDrawingRectangle(cellBounds);

			Rectangle backgroundRect = drawingCellBounds;
			// The rectangle is widened one pixel to the left so its outline meets the neighbouring
			// cell's grid line.
			backgroundRect.Offset(-1, 0);
			backgroundRect.Width += 1;

			// Nothing is drawn when the cell lies outside the clip rectangle.
			if (DrawingHelper.Intersects(clipRect, cellBounds))
			{
				Brush brush = null;
				Pen pen = null;

				try
				{
					brush = BackBrush(GetBackgroundColor(groupRowStyle));
					graphics.FillRectangle(brush, backgroundRect);

					// The pen is created even when grid lines are off, and is disposed with the
					// brush in the finally block.
					pen = GetGridLinePen(gridLineColor);
					if (DrawGridLines)
						graphics.DrawRectangle(pen, backgroundRect);
				}
				finally
				{
					if (brush != null)
					{
						brush.Dispose();
						brush = null;
					}
					if (pen != null)
					{
						pen.Dispose();
						pen = null;
					}
				}
			}
		}

		private Dictionary<String, FieldPositions> mFieldPositions;
		private OSIsoft.AF.UI.Search.AFBaseSearchCriteria BaseSearchCriteria { get { return mAFSearchBase != null ? mAFSearchBase.BaseSearchCriteria : null; } }
	}
}
