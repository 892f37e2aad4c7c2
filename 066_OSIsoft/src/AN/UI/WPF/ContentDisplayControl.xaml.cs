using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.AF;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.UI;
using OSIsoft.AN.Notification;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Interaction logic for ANFileContentControl.xaml
    /// </summary>
    public sealed partial class ANFileContentControl : ANFormatUIBase
    {
        private bool _readOnly;
        private bool _isInitializing;

        public ANFileContentControl()
        {
            InitializeComponent();
            // With handledEventsToo true, these run even when a child element has already marked
            // the drag event handled.
            wrapPanelContent.AddHandler(UIElement.DropEvent, new DragEventHandler(this.stackPanel1_Drop), true);
            wrapPanelContent.AddHandler(UIElement.DragOverEvent, new DragEventHandler(this.stackPanel1_DragOver), true);
        }

        public event EventHandler<EventArgs> Modified;

        private IList<ContentData> _content = new List<ContentData>();

        /// <summary>
        /// The getter returns the live list, so Add and Remove go straight into the panel's data.
        /// Setting it rebuilds every item, and null gives an empty list.
        /// </summary>
        public IList<ContentData> Contents
        {
            get { return _content; }
            set { if (value != null)
                {
                    // Need to make our own, separate copy
                    _content = new List<ContentData>(value);
                }
                else
                {
                    _content = new List<ContentData>();
                }
                Refresh();
            }
        }

        /// <summary>
        /// Returns true when added to UI and content list successfully
        /// Returns false when already exist in UI or any errors while adding
        /// </summary>
        /// <param name="contentData"> The data to add</param>
        /// <returns></returns>
        public bool AddFileContent(ContentData contentData)
        {
            if (contentData != null)
            {
                // Duplicates are found with the list's Contains, which uses ContentData equality,
                // and are rejected without touching the UI.
                if (Contents.Contains(contentData))
                {
                    return false;
                }

                // The UI item is created first. The data is added only if that succeeds, so list
                // and panel stay in step.
                if (AddContentToUI(contentData) != null)
                {
                    Contents.Add(contentData);
                    if (!_isInitializing)
                    {
                        OnModified();
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the base, this only stores a flag and does not disable the control. Items already
        /// shown keep the read-only state they were built with until Refresh.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        protected override void ContentUpdated(Guid contentID, Guid oldContentID, AFChangeAction changeAction)
        {
            Refresh();
        }

        private void stackPanel1_DragOver(object sender, DragEventArgs e)
        {
            if (IsReadOnly)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            // Setting effect=none has 2 effect, display message "forbidden" and the event.handled needs to be true to avoid further process
            // If not setting none, the event will be eventally handled by somewhere which will allow drop
            if (e.Data.GetDataPresent(typeof(ContentData)))
            {
                ContentData content = (ContentData)e.Data.GetData(typeof(ContentData));
                if (Contents.Contains(content))
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
                else if (content != null)
                {
                    e.Effects = content.Property == NotificationContactTemplateProperty.WebPageTemplate ? DragDropEffects.Copy : DragDropEffects.None;
                    e.Handled = true;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
        }

        private void stackPanel1_Drop(object sender, DragEventArgs e)
        {
            if (IsReadOnly)
            {
                return;
            }
            if (e.Data.GetDataPresent(typeof(ContentData)))
            {

                ContentData content = (ContentData)e.Data.GetData(typeof(ContentData));
                // A rejected or duplicate drop stays unhandled, so outer elements can still react
                // to it.
                e.Handled = AddFileContent(content);
            }
        }

        private void contentDisplay_DeleteClicked(object sender, EventArgs e)
        {
            if (sender is ANContentDisplay)
            {
                var theSender = sender as ANContentDisplay;
                // Removes the first entry equal to this item's data, then its visual.
                Contents.Remove(theSender.FileData); // remove data
                wrapPanelContent.Children.Remove(theSender); // remove the actual UI
                if (!_isInitializing)
                {
                    OnModified();
                }
            }
        }

        /// <summary>
        /// Refresh the content list and UI from _content
        /// </summary>
        private void Refresh()
        {
            wrapPanelContent.Children.Clear();
            if (_content != null && _content.Count > 0)
            {
                try
                {
                    // Rebuilding from existing data is not a user edit, so Modified must not fire
                    // here. The finally block keeps the flag from staying set if adding an item
                    // throws.
                    _isInitializing = true;
                    foreach (var content in _content)
                    {
                        AddContentToUI(content);
                    }
                }
                finally
                {
                    _isInitializing = false;
                }

            }
        }

        private void OnModified()
        {
            EventHandler<EventArgs> handler = Modified;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// This API is used to add one file content to the actual UI:
        /// 1. Instantiate new UI Control
        /// 2. Add this UI to wrappanel
        /// DO NOT change the content of this object.
        /// Update UI only.
        /// </summary>
        /// <param name="content"></param>
        private ANContentDisplay AddContentToUI(ContentData content)
        {
            if (content != null)
            {
                var ui = new ANContentDisplay(IsReadOnly)
                {
                    FileData = content,
                };
                // Read-only items get no delete handler, so clicking them cannot change Contents.
                if (!IsReadOnly)
                {
                    ui.DeleteClicked += contentDisplay_DeleteClicked;
                }
                wrapPanelContent.Children.Add(ui);
                return ui;
            }
            else return null;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            var context = FormatContextManager.GetFormatContext(this);
            // Files cannot be added in the global message format context.
            if (context is GlobalMessageFormatContext)
            {
                return;
            }
            var helper = new FormatFileHelper(context);
            var contentData = helper.GetFileContent();
            if (contentData != null)
            {
                AddFileContent(contentData);
            }
        }
    }
}
