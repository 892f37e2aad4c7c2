/*
 * Presents a checklist of notification templates that apply to one AF element, and creates an AF
 * notification on that element for each checked row. Templates are found by walking the element's
 * template and its base templates and matching analysis templates whose target fits them. A
 * template that already has a notification on the element is shown with that notification's name
 * and unchecked, and its Tag is swapped for a shared placeholder so creation skips it. A fixed row
 * labeled from resources creates a notification with no template. Check changes are recounted
 * later in ExecutePostProcessEvent to enable Create, and check states are saved when a search
 * starts and merged back when it ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Assign AFElement before the dialog is shown; while it is null the list holds only the
    /// no-template row and Create does nothing.
    /// </summary>
    class CreateNotificationsDialog : AFFormBase
    {
        /// <summary>
        /// Shared tag object placed on every row whose template already has a notification for the
        /// element. Because it is not an AFNotificationTemplate, CreateNotifications and
        /// RebuildList(items) ignore such rows, and GetItemsCheckState records all of them under
        /// this one key.
        /// </summary>
        private AFDisabledListViewItem mAFDisabledListViewItem = new AFDisabledListViewItem();

        /// <summary>
        /// Templates whose rows carry the shared placeholder tag, so RebuildList(items) can list them again.
        /// </summary>
        private HashSet<AFNotificationTemplate> mDisabledTemplates = new HashSet<AFNotificationTemplate>();

        #region Constructors

        /// <summary>
        /// Hooks the check events and the search-change event on the list page's view. If the view
        /// is not an AFListView, the check handlers are not attached, and every other method that
        /// casts the view likewise does nothing.
        /// </summary>
        public CreateNotificationsDialog()
        {
            InitializeComponent();
            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                listView.OwnerDraw = true;
                listView.ItemCheck += new ItemCheckEventHandler(listView_ItemCheck);
                listView.ItemChecked += new ItemCheckedEventHandler(listView_ItemChecked);
            }
            
            // Lets check states survive entering and leaving search mode; see
            // afListPage_BeforeSearchChanged.
            afListPage.BeforeSearchChanged += afListPage_BeforeSearchChanged;

             SetDefaultRegistryKey();

             // don't adjust the location of these controls
             Control[] excludedControls = new Control[] {
                btnSelectAll,
                btnSelectNone,
                this.btnShowNotifications,
                this.btnCreate,
                this.btnCancel
            };

            // These five buttons are positioned by AdjustTheControlsForLocalization below rather
            // than by the base class's layout adjustment.
            AddExcludedFromLayoutAdjustmentControl(excludedControls);
        }
        #endregion Constructors

        /// <summary>
        /// After the base adjustment, this spreads the left button pair and the right button trio
        /// apart when they overlap, pulls the trio back inside the client area, and widens the form
        /// if the pair then runs into the trio. Example: if btnCancel.Right is 410 and
        /// ClientSize.Width is 400, the overlap is 10 and all three right buttons move 10 pixels
        /// left.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            // Initializing stays set for the whole method, so a nested call made while it runs
            // returns here instead of laying out again.
            if (Initializing)
                return;

            if (!AutoLayoutChildren)
                return;

            // Any layout exception is swallowed; the finally block still resumes layout and clears
            // Initializing, so later calls are not blocked.
            try
            {
                Initializing = true;

                this.SuspendLayout();

                // Fix the two buttons on the left if they need to be squished together.

                Control[] twoControls = new Control[]
                {
                    btnSelectAll,
                    btnSelectNone,
                };

                if (DrawingHelper.OverlappingHorizontalControlsExist(twoControls))
                {
                    DrawingHelper.LayoutControlsHorizontal(twoControls, -1, true);
                }

                // Fix the three buttons on the right if they need to be squished together.

                Control[] threeControls = new Control[]
                {
                    btnShowNotifications,
                    btnCreate,
                    btnCancel
                };

                if (DrawingHelper.OverlappingHorizontalControlsExist(threeControls))
                {
                    DrawingHelper.LayoutControlsHorizontal(threeControls, -1, true);

                    // We are making these controls narrower (another exception). So we don't need to increase
                    // the width of the form if the controls fit. 

                    if (btnCancel.Right > this.ClientSize.Width)
                    {
                        // The whole trio shifts by the same amount, which keeps the spacing
                        // LayoutControlsHorizontal gave it.
                        int overLap = btnCancel.Right - this.ClientSize.Width;
                        foreach (Control control in threeControls)
                        {
                            if (control != null)
                                control.Left -= overLap;
                        }
                    }
                }

                // Fix the middle two controls if they overlap. 

                if (btnSelectNone.Right > btnShowNotifications.Left)
                {
                    // Example: with btnSelectNone.Right at 180 and btnShowNotifications.Left at
                    // 170, both MinimumSize.Width and Width grow by 10. Raising the minimum keeps
                    // the user from shrinking the form back to where the buttons collide.
                    int overLap = btnSelectNone.Right - btnShowNotifications.Left;
                    this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width + overLap, this.MinimumSize.Height);
                    this.Width += overLap;
                }
            }
            catch (Exception) { }
            finally
            {
                this.ResumeLayout();
                Initializing = false;
            }
        }

        /// <summary>
        /// Label editing is forced off so template names in the first column cannot be edited in
        /// place, and AdjustControlsForLocalization is enabled only after the base load has run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            afListPage.LabelEdit = false;
            this.AdjustControlsForLocalization = true;
        }

        void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
        }

        void listView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
        }

        void listView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
        }

        #region Properties

        /// <summary>
        /// True while the list page is in search mode. It is updated at the end of
        /// afListPage_BeforeSearchChanged, so inside that handler it still holds the previous mode.
        /// </summary>
        protected bool Searching
        {
            get
            {
                return mSearching;
            }
            set
            {
                mSearching = value;
            }
        }

        /// <summary>
        /// On the switch into search mode, this saves each row's check state keyed by Tag. On the
        /// switch out, it reads the states of the rows shown during the search, writes them over
        /// the saved copy, and rebuilds the list from the merged map without a server query.
        /// Example: saved {A: true, B: true}; during the search only A shows and the user unchecks
        /// it, giving {A: false}; the merge yields {A: false, B: true}. Events with no change of
        /// mode only reassign Searching.
        /// </summary>
        void afListPage_BeforeSearchChanged(object sender, SearchChangeEventArgs e)
        {
            if (!Searching && e.Searching)
            {
                this.mBeforeSearchItemsCheckState = GetItemsCheckState();
            }
            else if (Searching && !e.Searching)
            {
                Dictionary<object, bool> afterSearchingItemsCheckState = GetItemsCheckState();
                // The saved map cannot be null here, because it was set on entering search and
                // GetItemsCheckState always returns a new dictionary. OverrideEntry therefore
                // changes it in place, and its return value can be dropped.
                OverrideEntry(this.mBeforeSearchItemsCheckState, afterSearchingItemsCheckState);
                RebuildList(this.mBeforeSearchItemsCheckState);
            }
            Searching = e.Searching;
        }

        #region AFElement
        private AFElement mElement = null;

        /// <summary>
        /// The element that notifications are created for. InitializeShowDialog reads it to build
        /// both the template list and the existing-notification map, so it must be set before the
        /// dialog is shown.
        /// </summary>
        [DefaultValue(null)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("The AF element.")]
        public AFElement AFElement
        {
            get
            {
                return mElement;
            }
            set
            {
                mElement = value;
            }
        }
        #endregion AFElement
        #endregion Properties

        #region Methods

        #region AdjustItemsCheckBox

        private bool mCheckItemChecked;
        /// <summary>
        /// Setting this true asks the base form for a post-process event; ExecutePostProcessEvent
        /// then clears it and recounts the checked rows. The recount is deferred because ItemCheck
        /// is raised before the item's Checked value changes.
        /// </summary>
        protected bool CheckItemChecked
        {
            get
            {
                return mCheckItemChecked;
            }
            set
            {
                mCheckItemChecked = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        private bool mRebuildTheList;
        protected bool RebuildTheList
        {
            get
            {
                return mRebuildTheList;
            }
            set
            {
                mRebuildTheList = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        private bool mUndoingCheck;
        /// <summary>
        /// Guard set by listView_ItemChecked while it reverts a check, so the check events raised
        /// by its own write return early instead of recursing.
        /// </summary>
        protected bool UndoingCheck
        {
            get
            {
                return mUndoingCheck;
            }
            set
            {
                mUndoingCheck = value;
            }
        }

        /// <summary>
        /// Rows tagged with an AFNotification cannot stay checked: the check is undone and the
        /// state image is reset to index 0, all under the UndoingCheck guard.
        /// </summary>
        void listView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (this.UndoingCheck)
                return;

            if (e.Item != null && e.Item.Tag is AFNotification)
            {
                try
                {
                    UndoingCheck = true;
                    e.Item.Checked = false;
                    e.Item.StateImageIndex = 0;
                }
                catch (Exception) { }
                finally
                {
                    UndoingCheck = false;
                }
            }
        }
        /// <summary>
        /// Check changes on rows tagged with an AFNotification are ignored. Any other check change
        /// schedules a recount that enables or disables Create.
        /// </summary>
        void listView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (UndoingCheck)
                return;

            ListView listView = sender as ListView;
            if (listView != null)
            {
                // e.Index is the row whose check is about to change.
                ListViewItem item = listView.Items[e.Index];
                if (item != null)
                {
                    if (item.Tag is AFNotification)
                        return;
                }
            }

            this.CheckItemChecked = true;
        }
        /// <summary>
        /// Clears the request flag first through the setter, which does not schedule a new event
        /// when set to false, then recounts.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();

            if (this.CheckItemChecked)
            {
                this.CheckItemChecked = false;
                CheckIfItemIsChecked();
            }
        }
        #endregion AdjustItemsCheckBox
        /// <summary>
        /// Splits the client width evenly over the template, description and existing-notification
        /// columns. With integer division, a width of 601 gives three columns of 200.
        /// </summary>
        private void AddColumns()
        {
            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                int width = this.ClientSize.Width;
                listView.Columns.Add(Properties.Resources.TITLE_NotificationTemplate, width / 3);
                listView.Columns.Add(Properties.Resources.TITLE_Description, width / 3);
                listView.Columns.Add(Properties.Resources.TITLE_Notification, width / 3);
            }
        }

        #region AnItemSelected
        /// <summary>
        /// The setter also drives btnCreate.Enabled, so the button is enabled exactly when this
        /// value is true.
        /// </summary>
        protected bool AnItemIsChecked
        {
            get
            {
                return mAnItemIsChecked;
            }
            set
            {
                mAnItemIsChecked = value;
                btnCreate.Enabled = value;
            }
        }

        /// <summary>
        /// Resets to false, then sets true and stops at the first checked row. The no-template row
        /// counts too, so checking only that row enables Create.
        /// </summary>
        private void CheckIfItemIsChecked()
        {
            AnItemIsChecked = false;

            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    if (item != null)
                    {
                        if (item.Checked)
                        {
                            AnItemIsChecked = true;
                            return;
                        }
                    }
                }
            }
        }
        #endregion AnItemSelected

        #region BuildList
        /// <summary>
        /// Returns the notification templates whose AnalysisTemplate is an analysis template with
        /// Target.IsTypeOf(template) true. It returns null when there are none, when the template
        /// lacks a PISystem or Database, or when AutoCreateNotificationsEnabled is off. Every
        /// element template is scanned for each matching analysis template, so the cost grows with
        /// their product. The dictionary works as a set, so a template matched twice is listed
        /// once.
        /// </summary>
        private static Dictionary<AFNotificationTemplate, object>.KeyCollection GetAssociatedNotificationTemplates(AFElementTemplate template)
        {
            if (template == null || template.PISystem == null || template.Database == null || !template.PISystem.AutoCreateNotificationsEnabled)
            {
                return null;
            }

            Dictionary<AFNotificationTemplate, object> notificationTemplates = new Dictionary<AFNotificationTemplate, object>();
            AFDatabase database = template.Database;
            foreach (AFAnalysisTemplate analysisTemplate in database.AnalysisTemplates)
            {
                if (analysisTemplate.Target != null && analysisTemplate.Target.IsTypeOf(template))
                {
                    foreach (AFElementTemplate notificationElementTemplate in database.ElementTemplates)
                    {
                        AFNotificationTemplate notificationTemplate = notificationElementTemplate as AFNotificationTemplate;
                        if (notificationTemplate != null)
                        {
                            if (analysisTemplate.Equals(notificationTemplate.AnalysisTemplate))
                            {
                                notificationTemplates[notificationTemplate] = null;
                            }
                        }
                    }
                }
            }

            if (notificationTemplates != null && notificationTemplates.Count > 0)
                return notificationTemplates.Keys;

            return null;
        }

        /// <summary>
        /// Collects the results of GetAssociatedNotificationTemplates for the element's template
        /// and for each BaseTemplate up the chain until it is null, merging them without
        /// duplicates. The result is empty, never null, when AFElement or its template is missing.
        /// </summary>
        private Dictionary<AFNotificationTemplate, object>.KeyCollection GetNotificationTemplates()
        {
            Dictionary<AFNotificationTemplate, object> associatedNotificationTemplates
                = new Dictionary<AFNotificationTemplate, object>();
            // get associated notification templates based on comparing analysis templates
            if (AFElement != null && AFElement.Template != null)
            {
                AFElementTemplate template = AFElement.Template;
                while (template != null)
                {
                    Dictionary<AFNotificationTemplate, object>.KeyCollection notificationTemplates
                        = GetAssociatedNotificationTemplates(template);
                    if (notificationTemplates != null && notificationTemplates.Count > 0)
                    {
                        foreach (AFNotificationTemplate notificationTemplate in notificationTemplates)
                        {
                            if (notificationTemplate != null)
                            {
                                associatedNotificationTemplates[notificationTemplate] = null;
                            }
                        }
                    }
                    // walk baseTemplates
                    template = template.BaseTemplate;
                }
            }
            return associatedNotificationTemplates.Keys;

        }
        /// <summary>
        /// Returns an empty string for null input or when the image lookup throws, so a missing
        /// image does not stop a row from being built.
        /// </summary>
        protected string GetStateImageKey(object inObj)
        {
            string stateImageKey = string.Empty;
            try
            {
                if (inObj != null)
                {
                    stateImageKey = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, inObj);
                }
            }
            catch (Exception)
            { }
            return stateImageKey;
        }
        private bool AllItemsChecked()
        {
            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    if (item != null)
                    {
                        if (!item.Checked)
                            return false;
                    }
                }
                if (Searching && this.mBeforeSearchItemsCheckState != null && this.mBeforeSearchItemsCheckState.Count > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Check states keyed by row Tag, saved when search mode begins and merged and replayed
        /// when it ends.
        /// </summary>
        private Dictionary<object, bool> mBeforeSearchItemsCheckState = null;
        /// <summary>
        /// Backs Select All and Select None, and sets every row in the view, including the
        /// no-template row.
        /// </summary>
        private void SetCheckBoxes(bool check)
        {
            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    if (item != null)
                    {
                        item.Checked = check;
                    }
                }
            }
        }

        private void SetCheckedItems(Dictionary<object, bool> itemsCheckState)
        {
            if (itemsCheckState == null || itemsCheckState.Count <= 0)
                return;

            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    if (item != null && item.Tag != null)
                    {
                        if (itemsCheckState.ContainsKey(item.Tag))
                        {
                            item.Checked = itemsCheckState[item.Tag];
                        }
                        else
                        {
                            item.Checked = false;
                        }
                    }
                }
            }
        }
        #endregion BuildList

        #region AssociatedNotificationTemplateCollection
        /// <summary>
        /// Notifications whose analysis targets AFElement, filled by BuildNotificationList.
        /// </summary>
        private AFNamedCollectionList<AFNotification> mNotifications;
        protected AFNamedCollectionList<AFNotification> Notifications 
        { 
            get
            {
                return mNotifications;
            }
            set 
            {
                mNotifications = value;
            }
        }
        /// <summary>
        /// Maps each notification template to the element's existing notification built from it.
        /// AddNotificationTemplate reads it through GetNotification to mark templates that are
        /// already used.
        /// </summary>
        private Dictionary<AFNotificationTemplate, AFNotification> mNotificationTemplates = null;

        protected Dictionary<AFNotificationTemplate, AFNotification> NotificationTemplates {
            get
            {
                return mNotificationTemplates;
            }
            set
            { 
                mNotificationTemplates = value;
            }
        }

        /// <summary>
        /// Queries every notification in the element's database, sorted by name with no count
        /// limit. It keeps those for which AFValid holds and whose Analysis.Target equals the
        /// element. A null element gives an empty list rather than null.
        /// </summary>
        private static AFNamedCollectionList<AFNotification> FindNotifications(AFBaseElement element)
        {
            AFNamedCollectionList<AFNotification> notifications = new AFNamedCollectionList<AFNotification>();
            if (element != null)
            {
                var notificationsFound = AFNotification.FindNotifications(element.Database, null, AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, Int32.MaxValue);
                if (notificationsFound != null && notificationsFound.Count > 0)
                {
                    foreach (AFNotification notification in notificationsFound)
                    {
                        if (AFValid(notification) &&
                            notification.Analysis != null && Object.Equals(element,notification.Analysis.Target))
                        {
                            notifications.Add(notification);
                        }
                    }
                }
            }
            return notifications;
        }
        /// <summary>
        /// Rebuilds both mNotifications and mNotificationTemplates. When two notifications come
        /// from the same template, the later one in name order overwrites the earlier: of N1 and
        /// N2, the map keeps N2.
        /// </summary>
        private void BuildNotificationList(AFElement element)
        {
            if (element != null)
            {
                mNotifications = FindNotifications(element);
            }
            else
            {
                mNotifications = new AFNamedCollectionList<AFNotification>();
            }

            mNotificationTemplates = new Dictionary<AFNotificationTemplate, AFNotification>();

            foreach (AFNotification notification in mNotifications)
            {
                if (AFValid(notification))
                {
                    AFNotificationTemplate notificationTemplate = notification.Template as AFNotificationTemplate;
                    if (AFValid(notificationTemplate))
                        mNotificationTemplates[notificationTemplate] = notification;
                }
            }
        }

        /// <summary>
        /// Returns null for a null template, an empty or unbuilt map, or a template with no
        /// notification on the element.
        /// </summary>
        private AFNotification GetNotification(AFNotificationTemplate template)
        {
            if (template == null)
                return null;

            if (mNotificationTemplates == null || mNotificationTemplates.Count <= 0)
                return null;

            if (mNotificationTemplates.ContainsKey(template))
                return mNotificationTemplates[template];

            return null;
        }
        #endregion AssociatedNotificationTemplateCollection

        #region Fill ListView
        /// <summary>
        /// Maps each row's Tag to its Checked value. Rows with a null Tag, such as the no-template
        /// row, are skipped. All rows sharing the placeholder tag collapse into one entry, which
        /// holds the value of the last such row.
        /// </summary>
        private Dictionary<object, bool> GetItemsCheckState()
        {
            Dictionary<object, bool> itemsCheckState = new Dictionary<object, bool>();
            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    if (item != null && item.Tag != null)
                    {
                        itemsCheckState[item.Tag] = item.Checked;
                    }
                }
            }
            return itemsCheckState;
        }
        /// <summary>
        /// Builds template rows only; a null template returns null here.
        /// </summary>
        private ListViewItem AddNotificationTemplate(AFListView listView, AFNotificationTemplate template)
        {
            return AddNotificationTemplate(listView, template, false);
        }
        /// <summary>
        /// Builds a row for a template but does not add it to the view; callers add the returned
        /// rows in one AddRange. A template that already has a notification gets that
        /// notification's name and is unchecked, and its Tag is replaced by the placeholder and
        /// recorded in mDisabledTemplates. Other templates are checked by default and get an empty
        /// third column. With a null template and the flag true, the resource-labeled row is added
        /// straight to the view and returned. An exception leaves whatever was built so far,
        /// possibly null.
        /// </summary>
        private ListViewItem AddNotificationTemplate(AFListView listView, AFNotificationTemplate template, bool addNoNotificationTemplate)
        {
            if (listView == null || (template == null && !addNoNotificationTemplate))
                return null;

            ListViewItem listViewItem = null;

            try
            {
                if (template != null)
                {
                    listViewItem = new ListViewItem(AFHelper.GetName(template));
                    if (listViewItem != null)
                    {
                        listViewItem.Tag = template;
                        listViewItem.ImageKey = this.GetStateImageKey(template);
                        listViewItem.SubItems.Add(template.Description);
                        AFNotification notification = this.GetNotification(template);
                        if (notification != null)
                        {
                            listViewItem.SubItems.Add(AFHelper.GetName(notification));
                            listViewItem.Checked = false;
                            listViewItem.StateImageIndex = 0;
                            // From here on the row no longer carries its template, so
                            // mDisabledTemplates is the only way RebuildList(items) can show it
                            // again.
                            listViewItem.Tag = this.mAFDisabledListViewItem;
                            mDisabledTemplates.Add(template);
                        }
                        else
                        {
                            listViewItem.SubItems.Add(string.Empty);
                            listViewItem.Checked = true;
                        }
                    }
                }
                else
                {
                    // This row has no Tag, so CreateNotifications recognises it by its text.
                    listViewItem = listView.Items.Add(Properties.Resources.LABEL_NoNotificationTemplate);
                }
            }
            catch (Exception)
            {
            }
            return listViewItem;
        }

        /// <summary>
        /// Refills the view from a Tag-to-checked map. It adds the no-template row first, then each
        /// key that is an AFNotificationTemplate with its saved check, then every template in
        /// mDisabledTemplates. Non-template keys such as the placeholder are skipped. When the map
        /// is empty, only the no-template row is added.
        /// </summary>
        private void RebuildList(Dictionary<object, bool> items)
        {
            // rebuild list without fetching data from server again
            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                try
                {
                    listView.SuspendLayout();
                    listView.BeginUpdate();
                    listView.Items.Clear();
                    AddNotificationTemplate(listView, null, true);
                    if (items != null && items.Count > 0)
                    {
                        List<ListViewItem> itemsToLoad = new List<ListViewItem>();
                        foreach (KeyValuePair<object, bool> pair in items)
                        {
                            AFNotificationTemplate template = pair.Key as AFNotificationTemplate;
                            if (template != null)
                            {
                                ListViewItem item = AddNotificationTemplate(listView, template);
                                if (item != null)
                                {
                                    // Replaces the default check that AddNotificationTemplate gave
                                    // the row with the saved one.
                                    item.Checked = pair.Value;
                                    itemsToLoad.Add(item);
                                }
                            }
                        }

                        foreach (AFNotificationTemplate disabledTemplate in mDisabledTemplates)
                        {
                            ListViewItem item = AddNotificationTemplate(listView, disabledTemplate);
                            if (item != null)
                            {
                                itemsToLoad.Add(item);
                            }
                        }

                        if (itemsToLoad.Count > 0)
                        {
                            listView.Items.AddRange(itemsToLoad.ToArray());
                        }
                    }
                }
                catch (Exception)
                { }
                finally
                {
                    // Sorting and ending the update run in finally, so the view is redrawn even if
                    // filling it threw.
                    listView.Sort();
                    listView.EndUpdate();
                    listView.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Copies each override into items, replacing an existing value or adding a new key, and
        /// returns items. If overrides is null or empty, items is returned unchanged; if items is
        /// null, overrides itself is returned. Example: items {A: true, B: true} with overrides {A:
        /// false, C: true} becomes {A: false, B: true, C: true}.
        /// </summary>
        private static Dictionary<object, bool> OverrideEntry(Dictionary<object, bool> items, Dictionary<object, bool> overrides)
        {
            if (overrides == null || overrides.Count <= 0)
                return items;

            if (items == null)
                return overrides;

            foreach (var pair in overrides)
            {
                if (pair.Key == null)
                    continue;

                if (items.ContainsKey(pair.Key))
                {
                    items[pair.Key] = pair.Value;
                }
                else
                {
                    items.Add(pair.Key, pair.Value);
                }
            }
            return items;
        }

        /// <summary>
        /// Full rebuild: queries the database again through GetNotificationTemplates and lists
        /// every associated template with its default check, after the no-template row.
        /// Existing-notification markings come from mNotificationTemplates as last built by
        /// BuildNotificationList.
        /// </summary>
        private void RebuildList()
        {
            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                try
                {
                    Dictionary<object, bool> items = GetItemsCheckState();
                    listView.SuspendLayout();
                    listView.BeginUpdate();
                    listView.Items.Clear();
                    AddNotificationTemplate(listView, null, true);
                    Dictionary<AFNotificationTemplate, object>.KeyCollection notificationTemplates = GetNotificationTemplates();
                    List<ListViewItem> itemsToLoad = new List<ListViewItem>();
                    foreach (AFNotificationTemplate template in notificationTemplates)
                    {
                        ListViewItem item = AddNotificationTemplate(listView, template);
                        if (item != null)
                        {
                            itemsToLoad.Add(item);
                        }
                    }
                    if (itemsToLoad.Count > 0)
                    {
                        listView.Items.AddRange(itemsToLoad.ToArray());
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    listView.Sort();
                    listView.EndUpdate();
                    listView.ResumeLayout();
                }
            }
        }

        #endregion Fill ListView

        #region UpdateColumns

        void InitializeSorting()
        {
            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                // Column 0 holds the template names, so rows sort by template name.
                listView.InitializeSorting(0);    // NotificationTemplate column
            }
        }
        #endregion UpdateColumns

        #endregion Methods

        #region AFFormBase Implementation

        /// <summary>
        /// The order matters. BuildNotificationList fills the map that AddNotificationTemplate
        /// reads, so it must run before RebuildList, and the columns are added before the rows are
        /// filled. The final CheckItemChecked request sets Create's initial enabled state from the
        /// default checks.
        /// </summary>
        protected override void InitializeShowDialog()
        {
            btnShowNotifications.Visible = false;

            base.InitializeShowDialog();

            BuildNotificationList(this.AFElement);

            AddColumns();
            RebuildList();

            if (this.AFElement != null)
            {
                // The caption names the element when one is set; otherwise the resource caption
                // stays.
                this.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.FMT_CreateNotificationsForElement, AFHelper.GetName(this.AFElement));
            }

            InitializeSorting();
            this.CheckItemChecked = true;
        }

        #endregion AFFormBase Implementation

        #region Event Handlers

        private bool NoCheckedObjectsExist()
        {
            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView == null || listView.Items.Count <= 0)
                return true;
            return false;
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            this.SetCheckBoxes(true);
        }

        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            this.SetCheckBoxes(false);
        }

        /// <summary>
        /// Gathers the checked rows whose Tag is an AFNotificationTemplate, plus the no-template
        /// row, matched by its resource text under the current culture. It then constructs one
        /// AFNotification on AFElement with no template if that row is checked, and one for each
        /// checked template. Rows whose template already has a notification carry the placeholder
        /// tag and are skipped even when checked. Nothing happens when AFElement is null.
        /// </summary>
        private void CreateNotifications()
        {
            if (AFElement == null)
                return;

            AFListView listView = this.afListPage.ListView as AFListView;
            if (listView != null)
            {
                bool noNotificationTemplate = false;
                List<AFNotificationTemplate> templatesForCheckedItems = new List<AFNotificationTemplate>();
                foreach (ListViewItem item in listView.Items)
                {
                    if (item != null)
                    {
                        if (item.Checked)
                        {
                            if (item.Tag is AFNotificationTemplate)
                            {
                                AFNotificationTemplate notificationTemplate = item.Tag as AFNotificationTemplate;
                                if (notificationTemplate != null)
                                {
                                    templatesForCheckedItems.Add(notificationTemplate);
                                }
                            }
                            else if (string.Equals(item.Text,
                                Properties.Resources.LABEL_NoNotificationTemplate, System.StringComparison.CurrentCulture))
                            {
                                noNotificationTemplate = true;
                            }
                        }
                    }
                }
                if (noNotificationTemplate)
                {
                    new AFNotification(AFElement.Database, "notification*", null, AFElement);
                }
                foreach (AFNotificationTemplate t in templatesForCheckedItems)
                {
                    if (t != null)
                    {
                        new AFNotification(this.AFElement.Database, "notification*", t, AFElement);
                    }
                }
            }
        }
        /// <summary>
        /// btnCreate carries DialogResult.OK, so the dialog closes after a click that succeeds. On
        /// an exception, the error is shown, the list is rebuilt from the database, and
        /// DialogResult is reset to None so the dialog stays open.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                CreateNotifications();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
                RebuildList();
                this.DialogResult = DialogResult.None;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btnShowAllUsers_Click(object sender, EventArgs e)
        {
            RebuildList();
        }
        /// <summary>
        /// Lists the notifications found for AFElement. If none are found, it lists every
        /// notification in the element's database instead, and shows a message box only when that
        /// is empty too. Nothing selected in the list is used afterwards.
        /// </summary>
        private void btnShowNotifications_Click(object sender, EventArgs e)
        {
            if (AFElement != null)
            {
                AFNamedCollectionList<AFNotification> result
                        = AFNotification.FindNotificationsByElement(AFElement,
                            AFSortField.Name, AFSortOrder.Ascending, Int32.MaxValue);

                if (result == null || result.Count <= 0)
                {
                    result = AFNotification.FindNotifications(AFElement.Database, null,
                        AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, Int32.MaxValue);
                }

                if (result != null && result.Count > 0)
                {
                    object nothingSelected = null;
                    AFOperations.ShowList(this as IWin32Window, Properties.Resources.TITLE_Notification, result,
                        null, null, null, false, ref nothingSelected);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(this as IWin32Window,
                        string.Format(System.Globalization.CultureInfo.CurrentCulture, "No notifications exist for {0}", AFElement.Name),
                        string.Format(System.Globalization.CultureInfo.CurrentCulture, "Notifications for {0}", AFElement.Name));
                }
            }
        }
        
        #endregion Event Handlers

        /// <summary>
        /// Disposes the designer's component container, which owns the tooltip, before the base
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateNotificationsDialog));
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnSelectNone = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.btnShowNotifications = new System.Windows.Forms.Button();
            this.afListPage = new OSIsoft.AF.UI.AFListPage();
            this.SuspendLayout();
            // 
            // btnCreate
            // 
            resources.ApplyResources(this.btnCreate, "btnCreate");
            this.btnCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCreate.Name = "btnCreate";
            this.toolTip.SetToolTip(this.btnCreate, resources.GetString("btnCreate.ToolTip"));
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // btnSelectNone
            // 
            resources.ApplyResources(this.btnSelectNone, "btnSelectNone");
            this.btnSelectNone.Name = "btnSelectNone";
            this.toolTip.SetToolTip(this.btnSelectNone, resources.GetString("btnSelectNone.ToolTip"));
            this.btnSelectNone.UseVisualStyleBackColor = true;
            this.btnSelectNone.Click += new System.EventHandler(this.btnSelectNone_Click);
            // 
            // btnSelectAll
            // 
            resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
            this.btnSelectAll.Name = "btnSelectAll";
            this.toolTip.SetToolTip(this.btnSelectAll, resources.GetString("btnSelectAll.ToolTip"));
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // btnShowNotifications
            // 
            resources.ApplyResources(this.btnShowNotifications, "btnShowNotifications");
            this.btnShowNotifications.Name = "btnShowNotifications";
            this.toolTip.SetToolTip(this.btnShowNotifications, resources.GetString("btnShowNotifications.ToolTip"));
            this.btnShowNotifications.UseVisualStyleBackColor = true;
            this.btnShowNotifications.Click += new System.EventHandler(this.btnShowNotifications_Click);
            // 
            // afListPage
            // 
            resources.ApplyResources(this.afListPage, "afListPage");
            this.afListPage.BackColor = System.Drawing.Color.Transparent;
            this.afListPage.CheckBoxes = true;
            this.afListPage.DisplayPathLabel = false;
            this.afListPage.HelpContext = ((long)(0));
            this.afListPage.HideSearchControl = true;
            this.afListPage.HideSelection = false;
            this.afListPage.LabelEdit = false;
            this.afListPage.Name = "afListPage";
            this.afListPage.UseCompatibleStateImageBehavior = false;
            this.afListPage.View = System.Windows.Forms.View.Details;
            // 
            // CreateNotificationsDialog
            // 
            this.AcceptButton = this.btnCreate;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnShowNotifications);
            this.Controls.Add(this.afListPage);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.btnSelectNone);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCreate);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateNotificationsDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btnSelectNone;
        private System.Windows.Forms.Button btnSelectAll;
        /// <summary>
        /// List page hosting the checkbox view. Every method reaches the view by casting ListView
        /// to AFListView.
        /// </summary>
        private AFListPage afListPage;
        private System.Windows.Forms.Button btnShowNotifications;

        /// <summary>
        /// Backs AnItemIsChecked, whose setter also drives btnCreate.Enabled.
        /// </summary>
        private bool mAnItemIsChecked = false;
        /// <summary>
        /// Backs Searching and starts false, so the first search event with Searching true takes
        /// the snapshot.
        /// </summary>
        private bool mSearching = false;
    }
}
