/*
 * Adapts a Periodic time rule to IPeriodicWrapper. Reads and writes pass straight through to its
 * Configuration. ConfigurationUpdateSuggested fires after a write through this wrapper and also
 * when the owning analysis or template reports a time-rule change.
 */
using System;
using OSIsoft.AF;

namespace OSIsoft.AF.Time.TimeRule
{
    internal class PeriodicWrapper : IPeriodicWrapper
    {
        private readonly Periodic _periodic;

        public PeriodicWrapper(Periodic periodic)
        {
            if (periodic == null)
            {
                throw new ArgumentNullException("periodic");
            }

            _periodic = periodic;
            // Listens to the analysis when there is one, otherwise to its template. With neither,
            // only writes through Configuration raise the event.
            if (_periodic.Analysis != null)
            {
                _periodic.Analysis.Changed -= ChangedEvent;
                _periodic.Analysis.Changed += ChangedEvent;
            }
            else if (_periodic.AnalysisTemplate != null)
            {
                _periodic.AnalysisTemplate.Changed -= ChangedEvent;
                _periodic.AnalysisTemplate.Changed += ChangedEvent;
            }
        }

        public PeriodicConfigurationInfo Configuration
        {
            get
            {
                return _periodic.Configuration;
            }

            set
            {
                _periodic.Configuration = value;
                RaiseConfigurationUpdateSuggested();
            }
        }

        public event EventHandler ConfigurationUpdateSuggested;

        private void RaiseConfigurationUpdateSuggested()
        {
            var handler = ConfigurationUpdateSuggested;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void ChangedEvent(object sender, AFChangedEventArgs e)
        {
            // Changes to other parts of the owner are ignored.
            if (e.Identity == AFIdentity.TimeRule)
            {
                RaiseConfigurationUpdateSuggested();
            }
        }
    }
}
