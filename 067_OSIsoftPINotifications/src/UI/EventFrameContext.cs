/*
 * Holds the event frame and template name that the selectors and content objects share. It raises
 * the matching change event only when a newly set value differs from the stored one.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PINotifications.UI
{
    public class EventFrameContext
    {
        private EventFrameViewModel _ef;
        private string _templateName;

        public event EventHandler EventFrameChanged;
        public event EventHandler TemplateNameChanged;

        public EventFrameViewModel EventFrame
        {
            get { return _ef; }
            set
            {
                // Uses EventFrameViewModel.Equals, so another instance with the same Id and
                // IsTemplate counts as unchanged and raises nothing.
                if (!EqualityComparer<EventFrameViewModel>.Default.Equals(value, _ef))
                {
                    _ef = value;
                    EventFrameChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public string TemplateName
        {
            get { return _templateName; }
            set
            {
                // Ordinal string comparison, so null and an empty string count as different
                // values.
                if (value != _templateName)
                {
                    _templateName = value;
                    TemplateNameChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
