/*
 * Lets the user choose an event frame template as the content example. The constructor starts
 * loading all templates from the database on a worker task. When loading completes, it shows the
 * context's frame if that frame is a template. While the context has a template name, the
 * displayed list is narrowed to templates with exactly that name. OptionSelected waits for the
 * load, picks the first displayed template when the list is locked and nothing is chosen, and then
 * announces the example.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    public class EventFrameTemplateSelectionViewModel : ViewModelBase, IEventFrameSelection
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        private IPISystemExplorerContext _pseContext;
        private EventFrameContext _efContext;
        /// <summary>
        /// The full list from the database. It is empty until loading finishes and is then replaced
        /// as a whole, not changed in place.
        /// </summary>
        private IReadOnlyList<EventFrameViewModel> _allTemplates;
        /// <summary>
        /// A new collection is built on every filter change rather than the old one being edited,
        /// so bindings learn of it through the EventFrameTemplates notification.
        /// </summary>
        private ObservableCollection<EventFrameViewModel> _displayedTemplates;
        private EventFrameViewModel _selectedEfTemplate;
        private Task _loadingTask;

        public EventFrameTemplateSelectionViewModel(IPISystemExplorerContext systemContext, EventFrameContext efContext)
        {
            _pseContext = systemContext;
            _efContext = efContext;
            _allTemplates = new List<EventFrameViewModel>();
            _displayedTemplates = new ObservableCollection<EventFrameViewModel>();
            _efContext.EventFrameChanged += ContextEventFrameChanged;
            _efContext.TemplateNameChanged += ContextTemplateNameChanged;

            // The task is kept so that OptionSelected can wait for the templates before it picks a
            // default.
            _loadingTask = LoadEventFrameTemplates(systemContext.Database).ContinueWithOnUI(t => { ShowSelectedEventFrameTemplate(); });
        }

        public string DisplayName
        {
            get { return LocalizedResources.N_EventFrameTemplate; }
        }

        public IReadOnlyList<EventFrameViewModel> EventFrameTemplates
        {
            get { return _displayedTemplates; }
        }

        public bool IsLocked
        {
            // The list is locked whenever the context carries a non-empty template name. The value
            // is read live, so no field needs to be kept in sync.
            get { return !string.IsNullOrEmpty(_efContext.TemplateName); }
        }

        public EventFrameViewModel SelectedEventFrame
        {
            get { return SelectedEventFrameTemplate; }
            set { SelectedEventFrameTemplate = value; }
        }

        public EventFrameViewModel SelectedEventFrameTemplate
        {
            get { return _selectedEfTemplate; }

            set
            {
                // Aggregator events go out only when SetAndRaise reports an actual change.
                // Re-selecting the current template raises nothing.
                if (SetAndRaise(ref _selectedEfTemplate, value, "SelectedEventFrameTemplate"))
                {

                    // As in the event frame selector, editing is switched off before the new
                    // example goes out, so edits are not applied to the wrong sample.
                    _pseContext.EventAggregator.RaiseEvent(new ChangeIsEditingContentEventFrame() { IsEditing = false });
                    _pseContext.EventAggregator.RaiseEvent(new SetContentExampleEventFrame() { EventFrame = _selectedEfTemplate });
                }
            }
        }

        internal Task LoadingTask
        {
            get { return _loadingTask; }
        }

        public async Task OptionSelected()
        {
            try
            {
                // A failed load is logged and swallowed, so the example is still announced,
                // possibly from an empty list.
                await _loadingTask;
            }
            catch (Exception X)
            {
                _Logger.Error(X, "Error awaiting loading task in OptionSelected");
            }

            // For example, when the list is locked to "Boiler", two templates match and none is
            // selected, the first one is taken. SetAndRaise is called directly so that no
            // editing-off message is sent; the announcement follows below.
            if (IsLocked && _selectedEfTemplate == null && _displayedTemplates.Count > 0)
            {
                SetAndRaise(ref _selectedEfTemplate, _displayedTemplates[0], "SelectedEventFrameTemplate");
            }

            await _pseContext.EventAggregator.RaiseEventAsync(new SetContentExampleEventFrame() { EventFrame = _selectedEfTemplate });
        }

        void ContextEventFrameChanged(object sender, EventArgs e)
        {
            ShowSelectedEventFrameTemplate();
        }

        private async Task LoadEventFrameTemplates(IANDatabase database)
        {
            // Only the database query runs through Task.Run. The assignment and filtering happen
            // after the await.
            IReadOnlyList<EventFrameViewModel> result = await Task.Run(() => { return database.GetEventFrameTemplates(); });
            _allTemplates = result;
            UpdateDisplayedTemplates();
        }

        /// <summary>
        /// IsLocked reads the name live, so announcing it and filtering again is all that a name
        /// change needs.
        /// </summary>
        private void ContextTemplateNameChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("IsLocked");
            UpdateDisplayedTemplates();
        }

        private void UpdateDisplayedTemplates()
        {
            _displayedTemplates = new ObservableCollection<EventFrameViewModel>();
            _displayedTemplates.AddRange(GetFilteredTemplates());
            OnPropertyChanged("EventFrameTemplates");
        }

        private IEnumerable<EventFrameViewModel> GetFilteredTemplates()
        {
            foreach (var template in _allTemplates)
            {
                // Plain string equality, which is case-sensitive. A lock on "Boiler" keeps
                // "Boiler" and drops "boiler".
                if (!IsLocked || (template.Name == _efContext.TemplateName))
                {
                    yield return template;
                }
            }
        }

        /// <summary>
        /// Writes the field directly, so showing a template from the context sends no editing or
        /// example messages.
        /// </summary>
        private void ShowSelectedEventFrameTemplate()
        {
            // Keep showing currently selected event frame unless it is a template and a new template is selected
            if (_efContext.EventFrame != null && _efContext.EventFrame.IsTemplate)
            {
                _selectedEfTemplate = _efContext.EventFrame;
                OnPropertyChanged("SelectedEventFrameTemplate");
            }
        }
    }
}
