using System;
using System.Collections.Generic;
using System.Data;
using PISDK;
using PISDKCommon;

namespace OSIsoft.PISDK.Controls
{
    public partial class PIArchiveEditor
    {
        /// <summary>
        /// Creates what the designer code does not: the SDK object, the default time range, the
        /// table behind the grid (the grid's own columns bind Value, Time and the three flags; the
        /// other columns keep the value object, the dirty mark, the key into piValues and the
        /// annotations) and its change handlers.
        /// </summary>
        private void localInit()
        {
            piSDK = new global::PISDK.PISDKClass();
            useSrvPickList = true;
            retrAttributes = new NamedValuesClass();
            callReplaceValueRowKeys = new List<int>();
            checkStartEndTimes();

            dTable = new DataTable("ArchiveEvents");
            dTable.Columns.Add("Value", typeof(object));
            dTable.Columns.Add("Time", typeof(object));
            dTable.Columns.Add("Questionable", typeof(object));
            dTable.Columns.Add("Annotated", typeof(object));
            dTable.Columns.Add("Substituted", typeof(object));
            dTable.Columns.Add("Dirty", typeof(int)).DefaultValue = 0;
            dTable.Columns.Add("PKey", typeof(int));
            dTable.Columns.Add("PIObj", typeof(object));
            dTable.Columns.Add("PIValue", typeof(object));
            dTable.ColumnChanged += new DataColumnChangeEventHandler(dTable_ColChanged);
            dTable.TableNewRow += new DataTableNewRowEventHandler(dTable_TableNewRow);
            dTable.RowDeleting += new DataRowChangeEventHandler(row_Deleting);
            eventList.AutoGenerateColumns = false;
            initDataGrid(false);
        }

        /// <summary>
        /// Reads what the selected server supports: annotations, and the replace and remove calls
        /// (version 3.4 or later), and enables the tag search for it.
        /// </summary>
        private void updateServerCapabilites()
        {
            isSupportedServer = isReplaceValueCallSupported = isDeleteValueCallSupported = false;
            string srvName = UseSrvPickList ? servPickList1.SelectedServerName : (string)servers.SelectedItem;
            if (!String.IsNullOrEmpty(srvName))
            {
                global::PISDK.Server srv = Utility.openServerByName(piSDK, srvName);
                int major = 0, minor = 0, build = 0, release = 0;
                if (srv != null)
                {
                    Utility.getServerVersion(srv, ref major, ref minor, ref build, ref release);
                    isSupportedServer = major >= 3;
                    isReplaceValueCallSupported = isDeleteValueCallSupported = major > 3 || (major == 3 && minor >= 4);
                }
            }
            tagSearchBut.Enabled = useSrvPickList || (serverList != null && serverList.Length != 0);
        }

        /// <summary>
        /// True when the client library buffers the writes to servers: the environment option
        /// BUFFERING is on and NOPISDKBUFFERING is not.
        /// </summary>
        internal static bool IsSDKBufferingEnabled(global::PISDK.PISDKClass sdk)
        {
            bool buffering = false, noSDKBuffering = false;
            try
            {
                foreach (NamedValue option in ((IPISDKOptions)sdk).GetEnvironmentOptions())
                {
                    if (option.Name.Equals("BUFFERING", StringComparison.OrdinalIgnoreCase))
                        buffering = Convert.ToInt32(option.Value) != 0;
                    else if (option.Name.Equals("NOPISDKBUFFERING", StringComparison.OrdinalIgnoreCase))
                        noSDKBuffering = Convert.ToInt32(option.Value) != 0;
                }
            }
            catch (Exception) { }
            return buffering && !noSDKBuffering;
        }

        /// <summary>
        /// An annotation saved in the shared annotation editor: the row of that value takes the new
        /// annotations and its Annotated mark.
        /// </summary>
        private void piAnnotationEditor_AnnotationChanged(object sender, PIAnnotationEditor.AnnotationChangedEventArgs e)
        {
            if (e.piValue == null || piValues == null)
                return;
            bool loading = isLoading;
            isLoading = true;
            try
            {
                foreach (DataRow dRow in dTable.Rows)
                {
                    int pkey = (int)dRow["PKey"];
                    if (pkey > 0 && pkey <= piValues.Count && piValues[pkey].TimeStamp.UTCSeconds == e.piValue.TimeStamp.UTCSeconds)
                    {
                        bool annotated = e.changeAction != PIAnnotationEditor.ChangeAction.DeleteAll;
                        dRow["PIObj"] = annotated ? ((PIAnnotationEditor)sender).Annotations : DBNull.Value;
                        if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
                            dRow["Annotated"] = annotated ? 1 : 0;
                        else
                            dRow["Annotated"] = annotated;
                        break;
                    }
                }
            }
            catch (Exception ex) { reportError(ex, "AnnotationChanged"); }
            isLoading = loading;
        }

        /// <summary>
        /// Opens the tag search on the servers in use; the tag picked becomes the current tag and
        /// its events are loaded.
        /// </summary>
        private void tagSearchBut_Click(object sender, EventArgs e)
        {
            if (cancelNextClick)
            {
                cancelNextClick = false;
                return;
            }
            try
            {
                if (tSearch == null)
                    tSearch = new TagSearch();
                string[] srvNames = UseSrvPickList ? new string[] { servPickList1.SelectedServerName } : serverList;
                PointList found = tSearch.showTagSearch(srvNames, SearchOptions.SingleSelect | SearchOptions.DisableServerPickList);
                if (found != null && found.Count > 0)
                {
                    tagChanged = true;
                    PITag = found[1];
                    EnableFwdButtonIfFutureTag();
                    if (this.tagChangedEvent != null)
                        tagChangedEvent(this, new TagChangedEventArgs(piPoint));
                }
            }
            catch (Exception ex) { reportError(ex, "TagSearch"); }
        }
    }
}
