using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// A ListView that wires up a Columns selection context menu on RightClick.
    /// </summary>
    internal class ListViewWithColumnContextMenu : ListView
    {
        private ListViewItemCollectionEX _items;
        private ColumnHeaderCollectionEx _chceColumns;
        private System.Windows.Forms.ContextMenuStrip _defaultContextMenu;
        private System.Collections.IComparer _itmSorter;
        /// <summary>
        /// Each instance has its own settings object. LoadCachedContextMenuState sets its
        /// SettingsKey, so several lists can keep separate hidden-column sets.
        /// </summary>
        private OSIsoft.PISDKControls.Properties.Settings _settings = new OSIsoft.PISDKControls.Properties.Settings();

        #region Constructors
        public ListViewWithColumnContextMenu()

        {

            _chceColumns  = new ColumnHeaderCollectionEx(this);

            _items = new ListViewItemCollectionEX(this);

            // Mono keeps a list view's items and columns in the collection objects themselves, so
            // the list view is given these two as its own, to show what they hold.
            foreach (System.Reflection.FieldInfo field in typeof(ListView).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
            {
                if (field.FieldType == typeof(ListView.ListViewItemCollection))
                    field.SetValue(this, _items);
                else if (field.FieldType == typeof(ListView.ColumnHeaderCollection))
                    field.SetValue(this, _chceColumns);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Resets columns to the default.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            _chceColumns.Clear();
        }

        /// <summary>
        /// Suspend multiple changes.
        /// Prevents paint, layout and event logic during update
        /// </summary>
        public new void BeginUpdate()
        {
            // Turn off the items sorter to speed up updating
            base.BeginUpdate();
            // Items.BeginUpdate keeps every column visible until the matching EndUpdate, so these
            // two calls must pair.
            Items.BeginUpdate();
            // The sorter is stashed and removed so that items added during the update are not
            // re-sorted one by one. EndUpdate puts it back.
            if (this.ListViewItemSorter != null)
            {
                _itmSorter = this.ListViewItemSorter;
                ListViewItemSorter = null;
            }
        }

        /// <summary>
        /// Resume normal operation after a call to BeginUpdate.
        /// </summary>
        public new void EndUpdate()
        {
            base.EndUpdate();
            Items.EndUpdate();
            if (_itmSorter != null)
            {
                ListViewItemSorter = _itmSorter;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Call this at Form_OnLoad after adding all needed columns to load cached context menu state.
        /// </summary>
        /// <param name="Name">Name used to access the property setting group.</param>
        public void LoadCachedContextMenuState(string Name)
        {
            try
            {
                // SettingsKey picks the stored group read here and written again by Dispose, so
                // the same Name must be used on every load.
                _settings.SettingsKey = Name;
                System.Collections.Specialized.StringCollection hidden;
                try
                {
                    // If this read fails, the list is treated as having nothing hidden.
                    hidden = _settings.HiddenColumns;
                }
                catch
                {
                    hidden = new System.Collections.Specialized.StringCollection();
                }

                //Hide columns based on property
                if (hidden != null && hidden.Count > 0)
                {
                    // An empty or null list changes nothing, so columns that are already hidden
                    // stay hidden. The loop stops at index 1, so the first column is never hidden
                    // or re-shown here. The outer catch swallows any exception, and columns
                    // already processed keep their new state.
                    for (int x = _chceColumns.ColumnCount - 1; x > 0; x--)
                    {
                        ColumnHeaderEx c = _chceColumns[x];
                        if (hidden.Contains(c.Name))
                        {
                            c.Visible = false;
                            _chceColumns.ColumnVisibleChanged(c, null);
                        }
                        else if (!c.Visible)
                            c.Visible = true;
                    }
                }
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Property that allows control to intercept the context menu
        /// Any other implementation should use this in conjunction with the Column hide/show context menu.
        /// </summary>
        public override System.Windows.Forms.ContextMenuStrip ContextMenuStrip
        {
            get
            {
                // This returns the caller's menu rather than base.ContextMenuStrip, because
                // WndProc swaps the base menu between this menu and the column menu.
                return _defaultContextMenu;
            }
            set
            {
                _defaultContextMenu = value;
                base.ContextMenuStrip = value;
            }
        }

        /// <summary>
        /// Return the ColumnHeaderCollectionEx.
        /// </summary>
        public new ColumnHeaderCollectionEx Columns { get { return _chceColumns; } }
        
        /// <summary>
        /// Return the collection of list view items
        /// </summary>
        public new ListViewItemCollectionEX Items { get { return _items; } }

        private bool _showColumnContextMenu = true;
        /// <summary>
        /// Indicates if the Column context menu will be displayed
        /// </summary>
        public bool ShowColumnContextMenu {
            get { return _showColumnContextMenu; }
            set { _showColumnContextMenu = value; }
        }

        /// <summary>
        /// Indicates if the control is double buffered.
        /// </summary>
        protected override bool DoubleBuffered
        {
            get { return base.DoubleBuffered; }
            set { base.DoubleBuffered = value; }
        }

        #endregion
        #region winAPICalls
        private const int WM_MOUSEACTIVATE = 0x21;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_GETDLGCODE = 0x87;
        #endregion

        #region winAPIImports
        //From uxtheme.dll
        //HRESULT SetWindowTheme(
        //              __in HWND hwnd,
        //              __in_opt LPCWSTR pszSubAppName,
        //             __in_opt LPCWSTR pszSubIdList
        //);
        [System.Runtime.InteropServices.DllImport("uxtheme.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);
        #endregion

        #region WndProcHandler
        ///<summary>
        /// Override Windows WndProc method to intercept and do processing of generate our own events
        ///</summary>
        ///<param name="m">Windows Message.</param>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
           if( _showColumnContextMenu)
           {
                // Every mouse activation arms the column menu. A WM_RBUTTONDOWN delivered to this
                // window then restores the default menu, so the column menu stays only when the
                // button-down does not arrive here. Each swap is made before base processing, so
                // the base sees the chosen menu.
                switch( m.Msg)
                {
                    // Dialog-code queries also restore the default menu.
                    case WM_GETDLGCODE:
                        base.ContextMenuStrip = _defaultContextMenu;
                        base.WndProc(ref m); //pass the key back to the base to continue processing
                        break;
                    case WM_MOUSEACTIVATE:
                        //Switch to the column context menu
                        base.ContextMenuStrip = _chceColumns.ColumnContextMenu;
                        base.WndProc(ref m);
                        break;
                    case WM_RBUTTONDOWN:
                        //Hide the ColumnContextMenu
                        base.ContextMenuStrip = _defaultContextMenu;
                        base.WndProc(ref m);
                        break;
                    // Double buffering is switched on at the first timer message, and later ticks
                    // set the same value again.
                    case 0x113: //WM_TIMER
                        DoubleBuffered = true;
                        base.WndProc(ref m);
                        break;
                    default:
                        base.WndProc(ref m);
                        break;
                }
            }
            else
                base.WndProc(ref m);
    }
        #endregion

        #region DisposeMethods
        //bool to indicate if this element has been disposed
        private bool _disposed = false;

        ///<summary>
        /// Override the dispose event to save disabled menu items state.
        ///</summary>
        ///<param name="disposing">Indicated dispose called from code or Disposing event.</param>
        protected override void Dispose(bool disposing)
        {
            // The flag makes the hidden-column save run only once, even if Dispose is called
            // again.
            if (!_disposed)
            {
                StringCollection hidden = new StringCollection();
                // Columns are indexed by the column menu's item count, so menu items and columns
                // must stay one-to-one and in the same order.
                for (int x = 0; x < _chceColumns.ColumnContextMenu.Items.Count; x++)
                {
                    ColumnHeaderEx c = _chceColumns[x];
                    if (!c.Visible)
                        hidden.Add(c.Name);
                }
                _settings.HiddenColumns = hidden;
                // Save failures are ignored so that disposal always goes on to the base class.
                try
                {
                    _settings.Save();
                }
                catch
                {
                    //ignore
                }
                _disposed = true;
            }
            //Then call teh base class method
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Override OnHandle created to set XPStyle for Vista or greater
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            System.OperatingSystem os = System.Environment.OSVersion;
            // Major version 6 and up covers Vista and later. The theme call needs the window
            // handle, so it must follow base.OnHandleCreated.
            if (os.Platform == PlatformID.Win32NT && os.Version.Major >= 6)
                SetWindowTheme(this.Handle, "explorer", null);
 
        }

        internal void ColumnsUpdated()
        {
            Items.UpdateColumnStatusList();
        }

        /// <summary>
        /// This calls the base BeginUpdate directly, so unlike BeginUpdate it leaves the sorter and
        /// column visibility untouched.
        /// </summary>
        internal void StopUpdating()
        {
            base.BeginUpdate();
        }

        internal void StartUpdating()
        {
            base.EndUpdate();
        }
    }



}
