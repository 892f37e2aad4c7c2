/*
 * Lets the user choose a concrete, non-template event frame as the content example, and keeps a
 * most-recent-first list of earlier choices. The shared context's frame is mirrored into the
 * selection whenever that frame is not a template. The Search command raises a dialog request
 * through the event aggregator and reads the chosen frame back off the request object. A
 * user-driven selection turns editing off and then announces the new example.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    public class EventFrameSelectionViewModel : ViewModelBase, IEventFrameSelection
    {
        private EventFrameViewModel _selectedEf = null;
        private IPISystemExplorerContext _pseContext;
        private EventFrameContext _efContext;

        public EventFrameSelectionViewModel(IPISystemExplorerContext systemContext, EventFrameContext efContext)
        {
            if (systemContext == null)
            {
                throw new ArgumentNullException("systemContext");
            }

            if (efContext == null)
            {
                throw new ArgumentNullException("efContext");
            }

            _efContext = efContext;
            _pseContext = systemContext;

            PreviousEventFrames = new ObservableCollection<EventFrameViewModel>();

            // Shows any non-template frame already in the context before the change handler is
            // attached.
            ShowSelectedEventFrame();

            _efContext.EventFrameChanged += ContextEventFrameChanged;
            SearchCommand = new DelegateCommand(
            (o) =>
            {
                // The result is read from sef as soon as RaiseEvent returns, so a choice takes
                // effect only if EventFrame is filled by then. If it is still null, the selection
                // is left unchanged.
                var sef = new ShowSelectEventFrameDialog() { TemplateConstraint = _efContext.TemplateName };
                systemContext.EventAggregator.RaiseEvent(sef);

                if (sef.EventFrame != null)
                {
                    SelectedEventFrame = sef.EventFrame;
                }
            });
        }

        public string DisplayName
        {
            get { return LocalizedResources.N_EventFrame; }
        }

        public IList<EventFrameViewModel> PreviousEventFrames { get; private set; }

        public ICommand SearchCommand { get; set; }

        /// <summary>
        /// Untyped entry point for the view. A value that is not an EventFrameViewModel becomes
        /// null and clears the selection.
        /// </summary>
        public object SelectedItem
        {
            get { return _selectedEf; }
            set
            {
                SelectedEventFrame = value as EventFrameViewModel;
            }
        }

        public EventFrameViewModel SelectedEventFrame
        {
            get { return _selectedEf; }

            set
            {
                // No == operator is defined for EventFrameViewModel, so this is a reference check,
                // while Remove uses Equals. For example, with the list [A, B, C], selecting C
                // gives [C, A, B].
                if (value != _selectedEf)
                {
                    if (value != null)
                    {
                        PreviousEventFrames.Remove(value);
                        PreviousEventFrames.Insert(0, value);
                    }
                    _selectedEf = value;
                    OnPropertyChanged("SelectedEventFrame");
                    OnPropertyChanged("SelectedItem");

                    // Editing is switched off before the new example is announced, so edits are
                    // not applied to the new sample.
                    _pseContext.EventAggregator.RaiseEvent(new ChangeIsEditingContentEventFrame() { IsEditing = false });
                    _pseContext.EventAggregator.RaiseEvent(new SetContentExampleEventFrame() { EventFrame = _selectedEf });
                }
            }
        }

        /// <summary>
        /// Re-announces the current example, which may be null, and returns the aggregator's task.
        /// </summary>
        public System.Threading.Tasks.Task OptionSelected()
        {
            return _pseContext.EventAggregator.RaiseEventAsync(new SetContentExampleEventFrame() { EventFrame = _selectedEf });
        }

        void ContextEventFrameChanged(object sender, EventArgs e)
        {
            ShowSelectedEventFrame();
        }

        /// <summary>
        /// Template frames are ignored here. The field is written directly, which bypasses the
        /// setter, so no aggregator events are raised and a new frame is appended at the end of the
        /// list rather than moved to the front.
        /// </summary>
        private void ShowSelectedEventFrame()
        {
            if (_efContext.EventFrame != null && !_efContext.EventFrame.IsTemplate)
            {
                _selectedEf = _efContext.EventFrame;
                if (_selectedEf != null && !PreviousEventFrames.Contains(_selectedEf))
                {
                    PreviousEventFrames.Add(_selectedEf);
                }
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged("SelectedEventFrame");
            }
        }
    }
}
