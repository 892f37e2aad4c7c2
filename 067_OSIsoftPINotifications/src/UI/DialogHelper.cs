/*
 * Routes event-aggregator messages from the explorer context to AF dialogs and new WPF windows.
 * The constructor subscribes three message types, and each is delivered on the UI thread.
 * Event-frame selection runs the AF find dialog against the context's current database. Its
 * handler wraps the first result in a view model and writes it back onto the message. Every dialog
 * and window is parented to the current process's main window handle. Results of modal windows are
 * also returned through the message.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI;

namespace OSIsoft.PINotifications.UI
{
    using static NLog.LogManager;
    using Logger = NLog.Logger;

    /// <summary>
    /// Manage common OSIsoft dialogs.
    /// </summary>
    public class DialogHelper
    {
        /// <summary>
        /// Initializes a new instance of the DialogHelper class.
        /// </summary>
        public DialogHelper(IPISystemExplorerContext pseContext)
        {
            _pseContext = pseContext;

            // Subscribing with strong references keeps these handlers registered even if nothing
            // else holds this instance.
            _pseContext.EventAggregator.Subscribe<ShowViewInNewWindow>(ShowViewInNewWindow, ThreadOption.UIThread, ReferenceStrength.Strong);
            _pseContext.EventAggregator.Subscribe<ShowSelectEventFrameDialog>(SelectExampleEventFrameInternal, ThreadOption.UIThread, ReferenceStrength.Strong);
            _pseContext.EventAggregator.Subscribe<ShowAuditTrailDialog>(ShowAuditTrailDialog, ThreadOption.UIThread, ReferenceStrength.Strong);
        }

        /// <summary>
        /// Open the Window to select a database event frame.
        /// The template name (if present) is used as a filter to return a list of event frames.
        /// </summary>
        public OSIsoft.AF.EventFrame.AFEventFrame ShowSelectEventFrameDialog(String templateName)
        {
            var db = _pseContext.Database;
            if (db != null)
            {
                // For template "Batch" the search string becomes "Template:Batch"; a null or empty
                // template gives an empty search string and no template filter.
                var criteria = new AFEventFrameCriteria()
                {
                    LastFullSearchString = !String.IsNullOrEmpty(templateName) ? "Template:" + templateName : String.Empty,
                    TemplateName = templateName
                };

                // Null is returned when the dialog is cancelled or nothing is found; only OK with
                // at least one result yields a frame.
                if (AFOperations.FindEventFrames(GetWin32Window(), (AFDatabase)db.AFObject, ref criteria, true, false, true, false, out AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame> eventFrames, true, false, false, false) == DialogResult.OK && eventFrames.Count > 0)
                {
                    // Only the first search result is returned.
                    return eventFrames[0];
                }
            }
            else
            {
                // A missing database is only logged, not thrown, so callers must handle the null
                // result.
                _Logger.Warn("No database was passed to ShowSelectEventFrameDialog");
            }

            return null;
        }

        public void ShowAuditTrailDialog(ShowAuditTrailDialog message)
        {
            // The target's AF object and the context's PI system are passed, with both trailing
            // string arguments left empty.
            AFOperations.ShowAuditTrailEvents(GetWin32Window(), message.AuditTarget.AFObject, _pseContext.PISystem, String.Empty, String.Empty);
        }

        public void ShowViewInNewWindow(ShowViewInNewWindow message)
        {
            var window = new Window()
            {
                Content = message.WindowContent
            };

            if (!string.IsNullOrEmpty(message.Title))
            {
                window.Title = message.Title;
            }

            // The attached property inherits down the visual tree, so views placed in the new
            // window can get this aggregator through EventAggregatorManager.GetEventAggregator.
            EventAggregatorManager.SetEventAggregator(window, _pseContext.EventAggregator);

            var wih = new WindowInteropHelper(window);
            // Owning the window by the process main window handle keeps it above the host window.
            wih.Owner = Process.GetCurrentProcess().MainWindowHandle;

            if (message.ShowModal)
            {
                // ShowDialog blocks until the window closes; its nullable result is stored on the
                // message for the publisher to read.
                var result = window.ShowDialog();
                message.Result = result;
            }
            else
            {
                window.Show();
            }
        }

        /// <summary>
        /// Internal method to handle the ShowSelectEventFrameDialog message.
        /// </summary>
        private void SelectExampleEventFrameInternal(ShowSelectEventFrameDialog message)
        {
            // When nothing is selected, message.EventFrame is left unchanged.
            var eventFrame = ShowSelectEventFrameDialog(message.TemplateConstraint);

            if (eventFrame != null)
            {
                var eventFrameVM = ViewModelFactory.CreateEventFrame(eventFrame);

                message.EventFrame = eventFrameVM;
            }
        }

        /// <summary>
        /// A new wrapper is built on each call, so it picks up whatever the main window handle is
        /// at that moment.
        /// </summary>
        Win32Window GetWin32Window()
        {
            IntPtr currentProcessMainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;

            var win32Window = new Win32Window()
            {
                Handle = currentProcessMainWindowHandle
            };

            return win32Window;
        }

        private class Win32Window : System.Windows.Forms.IWin32Window
        {
            public IntPtr Handle { get; set; }
        }

        #region Private Fields
        
        private IPISystemExplorerContext _pseContext;
        private static readonly Logger _Logger = GetCurrentClassLogger();

        #endregion

    }
}
