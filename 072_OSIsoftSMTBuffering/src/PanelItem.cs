using System;
using System.CodeDom;
using System.ComponentModel;
using System.Windows.Threading;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Class for page items
    /// </summary>
    public class PanelItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Enumeration representing the pages in the buffering configuration.
        /// </summary>
        public enum Pages
        {
            /// <summary>
            /// Welcome Page
            /// </summary>
            Welcome,

            /// <summary>
            /// Detected PI Servers page
            /// </summary>
            DetectedPIServers,

            /// <summary>
            /// List of PI Servers page
            /// </summary>
            SelectPIServers,

            /// <summary>
            /// Windows Security page
            /// </summary>
            WindowsSecurity,

            /// <summary>
            /// PI Security page
            /// </summary>
            PISecurity,

            /// <summary>
            /// Buffering configuration page
            /// </summary>
            BufferingConfiguration,

            /// <summary>
            /// Services to restart page
            /// </summary>
            ServicesRestart,

            /// <summary>
            /// Connection verification page
            /// </summary>
            ConnectionVerification,
        };

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="page"></param>
        /// <param name="isCurrentPage"></param>
        public PanelItem(Pages page, bool isCurrentPage = false)
        {
            // The fields are set directly, so construction raises no PropertyChanged.
            _page = page;
            _isCurrentPage = isCurrentPage;
        }

        /// <summary>
        /// Page associated with item
        /// </summary>
        public Pages Page
        {
            get => _page;

            // Page raises no notification, so a binding does not see a change made after it first
            // reads the value.
            set => _page = value;
        }

        /// <summary>
        /// Whether this item is the current page
        /// </summary>
        public bool IsCurrentPage
        {
            get => _isCurrentPage;

            set
            {
                // Notifies only on an actual change, so setting the same value again triggers no
                // UI update.
                if (_isCurrentPage != value)
                {
                    _isCurrentPage = value;
                    OnPropertyChanged(nameof(IsCurrentPage));
                }
            }
        }

        /// <summary>
        /// PropertyChange event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Trigger PropertyChange
        /// </summary>
        /// <param name="name"></param>
        [System.ComponentModel.Localizable(false)]
        protected void OnPropertyChanged(string name)
        {
            // Handlers run through Globals.RunOnUIThread, which keeps binding updates on the UI
            // thread.
            Action a = () =>
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            };

            Globals.RunOnUIThread(a);
        }

        /// <summary>
        /// Private variables
        /// </summary>
        private bool _isCurrentPage;
        private Pages _page;
    }
}
