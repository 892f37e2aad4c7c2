/*
 * Collects the distinct PI servers, by name and version, that one or more analyses write their
 * outputs to. It also exposes the servers below version 3.4.390 and a warning text that lists
 * their names. Every change goes through the OutputPIServers setter, which recomputes the warning
 * before raising change notifications for the full list and the older-server list. Duplicates
 * across outputs and analyses collapse in hash sets, which rely on the name-and-version equality
 * of ANPIServerViewModel.
 */
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using System;
using OSIsoft.AF.PI;
using System.Collections.ObjectModel;

namespace OSIsoft.AN.UI
{
    class ANOutputPIServersViewModel : ANNotifyPropertyChanged
    {
        /// <summary>
        /// A null analysis leaves an empty list, and the warning stays null until the first update.
        /// </summary>
        public ANOutputPIServersViewModel(IANAnalysisViewable analysis)
        {
            _outputPIServers = new ObservableCollection<ANPIServerViewModel>();

            if (analysis != null)
            {
                UpdateOutputPIServers(new[] { analysis });
            }
        }

        public ANOutputPIServersViewModel(IEnumerable<IANAnalysisViewable> analyses)
        {
            _outputPIServers = new ObservableCollection<ANPIServerViewModel>();

            if (analyses != null)
            {
                UpdateOutputPIServers(analyses);
            }
        }

        private ObservableCollection<ANPIServerViewModel> _outputPIServers;

        public ObservableCollection<ANPIServerViewModel> OutputPIServers
        {
            get { return _outputPIServers; }
            private set
            {
                _outputPIServers = value;
                // The warning reads OutputPre390PIServers, so it must be recomputed from the new
                // list before listeners are told.
                UpdateOldPIServersWarningMessage();

                OnPropertyChanged("OutputPIServers");
                OnPropertyChanged("OutputPre390PIServers");
            }
        }

        public ObservableCollection<ANPIServerViewModel> OutputPre390PIServers
        {
            get
            {
                if (OutputPIServers != null)
                {
                    // Filters by string comparison of the version text: for example "3.4.385"
                    // sorts before "3.4.390" and is kept, while "3.4.390" itself is not. Each read
                    // builds a new collection.
                    return new ObservableCollection<ANPIServerViewModel>(_outputPIServers.Where(x => x.VersionNumber.CompareTo("3.4.390") < 0));
                }

                return null;
            }
        }

        private string _oldPIServersWarning;

        public string OldPIServersWarning
        {
            get { return _oldPIServersWarning; }
            private set
            {
                _oldPIServersWarning = value;

                OnPropertyChanged("OldPIServersWarning");
            }
        }

        public void UpdateOutputPIServers(IEnumerable<IANAnalysisViewable> analyses)
        {
            if (analyses != null)
            {
                var outputServers = new HashSet<ANPIServerViewModel>();

                foreach (var analysis in analyses)
                {
                    // UnionWith drops servers already found for an earlier analysis.
                    outputServers.UnionWith(GetOutputServersFromAnalysis(analysis));
                }

                OutputPIServers = new ObservableCollection<ANPIServerViewModel>(outputServers);
            }
            else
            {
                // A null input clears the list, which also makes the older-server list null and
                // the warning empty.
                OutputPIServers = null;
            }
        }

        internal void SetOutputPIServers(IEnumerable<ANPIServerViewModel> servers)
        {
            // A null argument leaves the current list untouched, unlike UpdateOutputPIServers.
            if (servers != null)
            {
                var hashedOutputServers = new HashSet<ANPIServerViewModel>(servers);

                OutputPIServers = new ObservableCollection<ANPIServerViewModel>(hashedOutputServers);
            }
        }

        private static IEnumerable<ANPIServerViewModel> GetOutputServersFromAnalysis(IANAnalysisViewable analysis)
        {
            var outputServers = new HashSet<ANPIServerViewModel>();
            var outputs = analysis.AnalysisVerifier.GetOutputs();
            foreach (var output in outputs)
            {
                try
                {
                    // Outputs with no data reference or no PI point are skipped.
                    if (output.DataReference != null && output.DataReference.PIPoint != null)
                    {
                        outputServers.Add(new ANPIServerViewModel(output.DataReference.PIPoint.Server.Name, output.DataReference.PIPoint.Server.ServerVersion));
                    }
                    else
                        continue;
                }
                catch (Exception)
                {
                    // Any exception while reading one output's server drops only that output, so
                    // the other outputs are still collected.
                    continue;
                }
            }

            return outputServers;
        }

        private void UpdateOldPIServersWarningMessage()
        {
            if (OutputPre390PIServers != null && OutputPre390PIServers.Count > 0)
            {
                // Names are sorted before joining, so servers B and A give "A, B" in the localized
                // warning.
                OldPIServersWarning = string.Format(LocalizedResources.P_PreBackfillWarning, string.Join(", ", OutputPre390PIServers.Select(x => x.Name).OrderBy(x => x).ToArray()));
            }
            else
            {
                OldPIServersWarning = string.Empty;
            }
        }
    }
}
