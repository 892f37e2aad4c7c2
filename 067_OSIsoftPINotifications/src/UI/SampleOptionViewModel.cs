namespace OSIsoft.PINotifications.UI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using OSIsoft.AN.UI.WPF;

    /// <summary>
    /// The sample option view model
    /// </summary>
    public class SampleOptionViewModel : ViewModelBase
    {
        private IEventFrameSelection _selectedViewModel;
        private EventFrameTemplateSelectionViewModel _templateSelectionViewModel;
        private EventFrameSelectionViewModel _eventFrameSelectionViewModel;
        private EventFrameContext _efContext;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="systemContext">The system context</param>
        /// <param name="efContext">The event frame context</param>
        public SampleOptionViewModel(IPISystemExplorerContext systemContext, EventFrameContext efContext)
        {
            _efContext = efContext;
            _templateSelectionViewModel = new EventFrameTemplateSelectionViewModel(systemContext, efContext);
            _eventFrameSelectionViewModel = new EventFrameSelectionViewModel(systemContext, efContext);

            // The order here is relied on by UpdateOptionForEventFrame, which picks options by
            // index.
            SampleOptions = new ObservableCollection<IEventFrameSelection>
            {
                _templateSelectionViewModel,
                _eventFrameSelectionViewModel
            };

            // Runs before subscribing, so the initial selection is made with firstTime set and
            // defaults to the template option even when the context has no event frame yet.
            UpdateOptionForEventFrame(true);

            // Later context changes only move the selection when an event frame is present; a null
            // event frame leaves the current choice unchanged.
            _efContext.EventFrameChanged += ContextEventFrameChanged;
        }

        /// <summary>
        /// Gets a collection of sample options
        /// </summary>
        public IList<IEventFrameSelection> SampleOptions { get; private set; }

        /// <summary>
        /// Gets or sets the selected sample option
        /// </summary>
        public IEventFrameSelection SelectedSampleOption
        {
            get
            {
                return _selectedViewModel;
            }
            set
            {
                // OptionSelected is called only when the value actually changes and is not null.
                if (SetAndRaise(ref _selectedViewModel, value, "SelectedSampleOption"))
                {
                    if (_selectedViewModel != null)
                    {
                        _selectedViewModel.OptionSelected();
                    }
                }
            }
        }

        private void ContextEventFrameChanged(object sender, EventArgs e)
        {
            UpdateOptionForEventFrame();
        }

        private void UpdateOptionForEventFrame(bool firstTime = false)
        {
            int selection;
            if (null != _efContext.EventFrame)
            {
                // if the context was already set, then use the context to set the selection
                if (_efContext.EventFrame.IsTemplate)
                {
                    selection = 0;
                }
                else
                {
                    selection = 1;
                }
            }
            // if context was not set and it's the first time, then default to the template option
            else if (firstTime)
            {
                selection = 0;
            }
            // otherwise, don't modify the selection
            else return;

            // Index 0 is the template option and 1 the event frame option, matching the order
            // SampleOptions is filled in the constructor; reordering that list changes which
            // option each context selects.
            var option = this.SampleOptions[selection];
            // Assigns the field through SetAndRaise rather than the property, so a context-driven
            // change raises the notification but does not call OptionSelected on the option.
            SetAndRaise(ref _selectedViewModel, option, "SelectedSampleOption");
            return;
        }
    }
}
