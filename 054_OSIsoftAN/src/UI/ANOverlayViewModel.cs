/*
 * Backs an overlay that offers to create or paste analyses. It exposes creation commands that are
 * set from outside, whether creation is allowed and why not, a count text for the shared analysis
 * collection, and strings and an icon taken from the resources object. Any property change on the
 * collection is relayed as a change with a null property name, which WPF bindings take as all
 * properties changed, so CreatedAnalysesDetails stays current.
 */
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

namespace OSIsoft.AN.UI
{
    internal class ANOverlayViewModel : INotifyPropertyChanged
    {
        #region Fields

        private readonly ANObservableCollection<IANAnalysisConfigurable> _analyses;
        private readonly IAnalysisUIResources _resources;

        bool _isCreationSupported;

        string _noCreationReason;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of ANOverlayViewModel class.
        /// </summary>
        public ANOverlayViewModel(
            ANObservableCollection<IANAnalysisConfigurable> analyses,
            IAnalysisUIResources resources
            )
        {
            _analyses =  analyses;
            _resources = resources;

            // analyses must not be null, since subscribing dereferences it and would throw.
            _analyses.PropertyChanged += Analyses_PropertyChanged;

            // Creation starts allowed, and NoCreationReason starts null.
            _isCreationSupported = true;
        }

        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand CreateAnalysisCommand { get; set; }
        public ICommand PasteAnalysisCommand { get; set; }

        /// <summary>
        /// Specifies if new analyses may be created.
        /// </summary>
        public bool IsCreationSupported
        {
            get { return _isCreationSupported; }
            set
            {
                // Events fire only on an actual change, so setting the same value again raises
                // nothing.
                if (value != _isCreationSupported)
                {
                    _isCreationSupported = value;
                    OnPropertyChanged("IsCreationSupported");
                }
            }
        }

        /// <summary>
        /// May contain the reason (perhaps displayed as a tool-tip) if new analyses may be created.
        /// </summary>
        public string NoCreationReason
        {
            get { return _noCreationReason; }
            set
            {
                if (value != _noCreationReason)
                {
                    _noCreationReason = value;
                    OnPropertyChanged("NoCreationReason");
                }
            }
        }

        public string CreatedAnalysesDetails
        {
            // The resources object produces the text from the live collection count, recomputed on
            // every read.
            get { return _resources.GetCountText(_analyses.Count); }
        } 

        public string CreateNewAnalysisOrTemplate
        {
            get { return _resources.CreateNewAnalysisOrTemplate;}
        }

        public string NoAnalysesOrTemplatesConfigured
        {
            get {return _resources.NoAnalysesOrTemplatesConfigured;}
        }

        public ImageSource NewIconSource
        {
            get { return _resources.NewIconSource; }
        }

        void Analyses_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null name signals that all properties may have changed, which refreshes every
            // binding on this object.
            OnPropertyChanged();
        }

        void OnPropertyChanged(string propertyName = null)
        {
            // Copying the handler to a local keeps a concurrent unsubscribe from making it null
            // between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
