/*
 * Wraps a PIPointTagSearchPage in a dialog with OK and Cancel, and most options are passed
 * straight through to the page. Setting PIPointCriteria loads its server list, its name filter (or
 * DefaultFilter) and its description flag into the page. OK, or a double-click on a result,
 * collects points from the page. If any points were collected or AllowOKWithoutSelection is set,
 * they become PIPoints, and the page's query, servers, description flag and points are written
 * back into the criteria, which are created if none were given. Cancel closes without touching
 * PIPoints or the criteria.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI.Search
{
    /// <summary>
    /// The PI point search dialog: the tag search page (servers, search box, found points) with OK
    /// and Cancel. It starts from <see cref="PIPointCriteria"/> and keeps the search made in them on
    /// OK; <see cref="PIPoints"/> gives the chosen points (or, with <see cref="ReturnEntireQuery"/>,
    /// every point found).
    /// </summary>
    internal class AFPIPointSearchDialog : AFDialogForm
    {
        /// <summary>The name filter a new search starts with.</summary>
        internal const string DefaultFilter = "*";

        private readonly PIPointTagSearchPage searchPage;
        private readonly Button btnOK;
        private readonly Button btnCancel;
        /// <summary>
        /// Null until the caller sets it or until the first accepted OK creates one.
        /// </summary>
        private PIPointCriteria mPIPointCriteria;
        /// <summary>
        /// Starts empty so PIPoints is never null, and each accepted OK replaces it with a new
        /// list.
        /// </summary>
        private List<PIPoint> mPIPoints = new List<PIPoint>();

        public AFPIPointSearchDialog()
        {
            SuspendLayout();
            searchPage = new PIPointTagSearchPage { Name = "searchPage", Dock = DockStyle.Fill };
            btnOK = new Button { Name = "btnOK", Text = Properties.Resources.BTN_OK };
            btnOK.Click += btnOK_Click;
            btnCancel = new Button { Name = "btnCancel", Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(3) };
            // With right-to-left flow, the first control added sits rightmost, so Cancel ends up
            // to the right of OK.
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(searchPage);
            // WinForms docks the last-added control first, so the bottom button bar is placed
            // before the page and the page fills only the space above it.
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(640, 480);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "AFPIPointSearchDialog";
            Text = Properties.Resources.TITLE_PIPoint;
            ResumeLayout(false);
            // A double-click goes through the same click handler as OK, including its check for an
            // empty selection.
            searchPage.ItemDoubleClick += delegate { btnOK.PerformClick(); };
        }

        /// <summary>The delimiter between the name filter and the servers in a stored filter.</summary>
        internal static char NameFilterDelimiter
        {
            get { return PIPointCriteria.NameFilterDelimiter; }
        }

        /// <summary>A stored filter: the name filter followed by the servers it searches.</summary>
        internal static string BuildNameFilter(string nameFilter, string piServerNames)
        {
            // For example, ("sin*", null) gives "sin*", while (null, "srvA") gives the delimiter
            // followed by "srvA", because a null name filter becomes empty.
            if (string.IsNullOrEmpty(piServerNames))
                return nameFilter ?? string.Empty;
            return (nameFilter ?? string.Empty) + NameFilterDelimiter + piServerNames;
        }

        /// <summary>
        /// When this is false, OK with no points collected returns early and the dialog stays open.
        /// </summary>
        public bool AllowOKWithoutSelection { get; set; }

        public bool ReturnEntireQuery
        {
            // This and the options below live only on the search page; the dialog keeps no copy of
            // them.
            get { return searchPage.ReturnEntireQuery; }
            set { searchPage.ReturnEntireQuery = value; }
        }

        public bool MultiSelect
        {
            get { return searchPage.MultiSelect; }
            set { searchPage.MultiSelect = value; }
        }

        public bool DisableServerSelection
        {
            get { return searchPage.DisableServerSelection; }
            set { searchPage.DisableServerSelection = value; }
        }

        public bool HideServerSelection
        {
            get { return searchPage.HideServerSelection; }
            set { searchPage.HideServerSelection = value; }
        }

        public bool ClearCachedSearchResults
        {
            get { return searchPage.ClearCachedSearchResults; }
            set { searchPage.ClearCachedSearchResults = value; }
        }

        public bool EnableResultListContextMenu
        {
            get { return searchPage.EnableResultListContextMenu; }
            set { searchPage.EnableResultListContextMenu = value; }
        }

        /// <summary>The server searched first.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PIServer PIServer
        {
            get { return searchPage.PIServer; }
            set { searchPage.PIServer = value; }
        }

        /// <summary>The criteria the search starts from; on OK they hold the search made.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PIPointCriteria PIPointCriteria
        {
            get { return mPIPointCriteria; }
            set
            {
                mPIPointCriteria = value;
                // Setting null only clears the stored criteria; the page keeps its current
                // servers, query and description flag.
                if (value == null)
                    return;
                // An empty server list leaves the page's servers unchanged.
                if (!string.IsNullOrEmpty(value.PIServerList))
                    searchPage.ServerList = value.PIServerList;
                // An empty or null name filter starts the search with "*".
                searchPage.Query = string.IsNullOrEmpty(value.NameFilter) ? DefaultFilter : value.NameFilter;
                searchPage.IncludeDescription = value.IncludeDescription;
            }
        }

        /// <summary>The chosen points (with <see cref="ReturnEntireQuery"/>: all points found).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<PIPoint> PIPoints
        {
            get { return mPIPoints; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<PIPoint> points = new List<PIPoint>();
            if (ReturnEntireQuery)
            {
                // In whole-query mode the points come from everything the page found, not from the
                // selection.
                if (searchPage.PIPoints != null)
                    points.AddRange(searchPage.PIPoints);
            }
            else
            {
                // The selection is either a single point or an enumerable; any item that is not a
                // PIPoint is skipped, so a selection of two points and one other object yields 2
                // points.
                object selection = searchPage.AFSelection;
                IEnumerable many = selection as IEnumerable;
                if (selection is PIPoint)
                    points.Add((PIPoint)selection);
                else if (many != null)
                    foreach (object item in many)
                        if (item is PIPoint)
                            points.Add((PIPoint)item);
            }
            // Returning without setting DialogResult keeps the form open, and PIPoints and the
            // criteria stay as they were.
            if (points.Count == 0 && !AllowOKWithoutSelection)
                return;

            mPIPoints = points;
            if (mPIPointCriteria == null)
                mPIPointCriteria = new PIPointCriteria();
            // The criteria object the caller set is changed in place, so the caller sees the new
            // search through its own reference.
            mPIPointCriteria.NameFilter = searchPage.Query;
            mPIPointCriteria.PIServerList = searchPage.ServerList;
            mPIPointCriteria.IncludeDescription = searchPage.IncludeDescription;
            // The criteria and PIPoints share this one list instance.
            mPIPointCriteria.PIPoints = points;
            // Setting DialogResult on a modal form closes it, and the caller receives OK.
            DialogResult = DialogResult.OK;
        }
    }
}
