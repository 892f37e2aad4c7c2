/*
 * Turns three reports from the analysis service into a tree view with three nodes: plug-in
 * reports, the service summary and the service details. Each node loads through a function passed
 * to ANDataTreeViewModel, and that function calls the WCF client. If the call times out, fails to
 * communicate or hits a disposed client, the node gets an empty tree and the stored data stays as
 * it was. Otherwise the raw response is stored under a lock and converted to an ANDataTree, with
 * data contracts walked by reflection through TryGetNode. Refresh reloads all three nodes, and
 * Save serializes the last stored raw responses to a text file the user picks.
 */
using OSIsoft.AN.WCF;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Forms;
using System.ServiceModel;
using System.Reflection;
using System.Collections;
using System;
using System.Runtime.Serialization;
using NLog;

namespace OSIsoft.AN.UI
{
    internal class ANServiceStatisticsViewModel : ANNotifyPropertyChanged
    {
        #region Static Fields

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Property name matched case-insensitively: it is never shown as a data row, and when it
        /// is string-typed its value becomes the node's header.
        /// </summary>
        private static readonly string _DisplayName = "DisplayName";

        #endregion

        #region Private Fields

        private readonly IANClientToManagerWCFContract _client;

        private readonly ANDataTreeViewModel _pluginsNode;
        private readonly ANDataTreeViewModel _serviceSummaryNode;
        private readonly ANDataTreeViewModel _serviceDetailsNode;

        private readonly ANDataTreeViewModel[] _items;

        /// <summary>
        /// Guards the three raw-response fields below: the load functions write them one at a time,
        /// and Save reads all three together.
        /// </summary>
        private readonly object _dataLock = new object();

        /// <summary>
        /// Last raw responses, kept as received so Save can serialize the service's contracts
        /// rather than the display tree; each stays null until its node loads successfully.
        /// </summary>
        private ANCalculationEngineStatisticsDataContract _serviceStatisticsData;

        private List<ANReportData> _serviceSummaryReports;

        private ANPlugInReportsDataContract _pluginData;

        #endregion

        #region Construction

        public ANServiceStatisticsViewModel(IANClientToManagerWCFContract client)
        {
            _client = client;

            _pluginsNode = new ANDataTreeViewModel(
                name: "Plug-ins",
                loadFunc: () => GetPluginNodeData()
            );

            _serviceSummaryNode = new ANDataTreeViewModel(
                name: "Service summary",
                loadFunc: () => GetServiceSummaryNodeData()
            );

            _serviceDetailsNode = new ANDataTreeViewModel(
                name: "Service details",
                loadFunc: () => GetServiceDetailsNodeData()
            );

            _items = new ANDataTreeViewModel[]
            {
                _pluginsNode,
                _serviceSummaryNode,
                _serviceDetailsNode
            };

            // Passes IsLoading and CanRefresh from each child node on to this view model so that
            // the command below can react to them.
            foreach (var i in _items)
            {
                MapPropertyChanged(i, propertyNames: new string[]
                {
                    "IsLoading",
                    "CanRefresh"
                });
            }

            // The command re-queries CanExecute whenever this object raises a change for
            // CanRefresh.
            RefreshCommand = new ANCommand(
                displayName: "Refresh",
                command: unused => Refresh(),
                canExecuteHandler: unused => CanRefresh,
                notifier: this,
                propertyNames: new string[]
                {
                    "CanRefresh"
                }
            );

            SaveCommand = new ANCommand(
                displayName: "Save",
                command: unused => Save()
            );
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// A tree of data for us to display in a tree view.
        /// </summary>
        public IEnumerable<ANDataTreeViewModel> Items { get { return _items; } }

        /// <summary>
        /// Command to refresh the data in the dialog.
        /// </summary>
        public ICommand RefreshCommand { get; private set; }

        /// <summary>
        /// Command to save the data to a text file.
        /// </summary>
        public ICommand SaveCommand { get; private set; }

        #endregion

        #region CanRefresh (for RefreshCommand CanExecute)

        private bool CanRefresh
        {
            get
            {
                // True only when none of the three nodes is loading, so a refresh cannot start
                // while any load is still running.
                return _items.All(i => !i.IsLoading);
            }
        }

        #endregion

        #region GetNameForPluginReport (for data)

        /// <summary>
        /// Adds the report's source postfix when there is one, so that two reports from one plug-in
        /// get different names; for example "Alpha" with postfix "#2" gives "Alpha#2", and a null
        /// or empty postfix gives just "Alpha".
        /// </summary>
        private static string GetNameForPluginReport(ANPlugInReportDataContract plugInReport)
        {
            if (!string.IsNullOrEmpty(plugInReport.Report.SourcePostFix))
            {
                return plugInReport.PlugInName + plugInReport.Report.SourcePostFix;
            }
            else
            {
                return plugInReport.PlugInName;
            }
        }

        #endregion

        #region GetNodeDataFrom functions (for data)

        /// <summary>
        /// Builds a leaf node with no children and one name/value row for each entry in the
        /// report's NamedValues.
        /// </summary>
        private static ANDataTree GetNodeDataFromTelemetryReport(string name, ANReportData report)
        {
            return new ANDataTree(
                name: name,
                children: ANDataTree.Empty.Children,
                data: report.NamedValues
                    .Select(kvPair => ANNameValue.FromKeyValuePair(kvPair))
            );
        }

        /// <summary>
        /// Reads public instance properties. ExtensionDataObject and DisplayName properties are
        /// skipped, nested contracts and enumerables become child nodes (added only when they have
        /// data), and every other value, null included, becomes a row.
        /// </summary>
        private static ANDataTree GetNodeDataFromReflection(string name, object node)
        {
            if (node == null)
            {
                return new ANDataTree(name, ANDataTree.Empty.Children, ANDataTree.Empty.Data);
            }

            var properties = node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
            var data = new List<ANNameValue>();
            var children = new List<ANDataTree>();

            foreach (var property in properties.Where(p => typeof(ExtensionDataObject) != p.PropertyType && string.Compare(p.Name, _DisplayName, ignoreCase: true) != 0))
            {
                var value = property.GetValue(node);

                if (TryGetNode(property.Name, value, out var childNode))
                {
                    if (childNode.HasData)
                    {
                        children.Add(childNode);
                    }
                }
                else
                {
                    data.Add(new ANNameValue(property.Name, value));
                }
            }

            // The header comes from a string DisplayName property if there is one; otherwise a
            // node with exactly one row folds it into its name, e.g. a lone Count of 5 gives
            // "Count = 5" and drops the incoming name.
            var displayProperty = properties.FirstOrDefault(property => string.Compare(property.Name, _DisplayName, ignoreCase: true) == 0);

            if (displayProperty != null && displayProperty.PropertyType == typeof(string))
            {
                // if there is a property called *DisplayName*, we will use it as this node's header
                name = displayProperty.GetValue(node)?.ToString() ?? name;
            }
            else if (data.Count == 1)
            {
                // if there is only one property for this node, we will inline it with the node name
                name = data[0].Name + " = " + data[0].Value;
                // The value now appears in the header, so the row is removed to avoid showing it
                // twice.
                data.Clear();
            }

            return new ANDataTree(name, children, data);
        }

        /// <summary>
        /// Names items by their position counting from 1. Null items are skipped but still use up a
        /// number, so [a, null, b] gives entries "1" and "3".
        /// </summary>
        private static ANDataTree GetNodeDataFromEnumerable(string name, IEnumerable list)
        {
            var data = new List<ANNameValue>();
            var children = new List<ANDataTree>();

            var index = 0;
            foreach (var enumeratee in list)
            {
                index++;

                if (enumeratee != null)
                {
                    var enumerateeName = index.ToString();

                    if (TryGetNode(enumerateeName, enumeratee, out var childNode))
                    {
                        if (childNode.HasData)
                        {
                            children.Add(childNode);
                        }
                    }
                    else
                    {
                        // check if the type has a Key/Value member, for example in case of Tuple
                        try
                        {
                            // Late binding tries to read Key and Value, which works for
                            // KeyValuePair entries such as dictionary items; if either member is
                            // missing, the binder exception below falls back to a row named by the
                            // index.
                            dynamic namedValue = enumeratee;
                            string namedValueKey = namedValue.Key.ToString();
                            object namedValueValue = namedValue.Value;

                            if (TryGetNode(namedValueKey, namedValueValue, out childNode))
                            {
                                if (childNode.HasData)
                                {
                                    children.Add(childNode);
                                }
                            }
                            else
                            {
                                data.Add(new ANNameValue(namedValueKey, namedValueValue));
                            }
                        }
                        catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
                        {
                            data.Add(new ANNameValue(enumerateeName, enumeratee));
                        }
                    }
                }
            }

            return new ANDataTree(name, children, data);
        }

        /// <summary>
        /// Returns true for any object whose type has DataContractAttribute, and for any
        /// IEnumerable except string, so a string is never split into characters. Null and every
        /// other value return false, which callers take to mean "show as a plain row".
        /// </summary>
        private static bool TryGetNode(string name, object value, out ANDataTree nodeData)
        {
            if (value == null)
            {
                nodeData = null;

                return false;
            }
            else if (Attribute.IsDefined(value.GetType(), typeof(DataContractAttribute)))
            {
                nodeData = GetNodeDataFromReflection(name, value);

                return true;
            }
            else if (!(value is string) && value is IEnumerable)
            {
                nodeData = GetNodeDataFromEnumerable(name, value as IEnumerable);

                return true;
            }

            nodeData = null;

            return false;
        }

        #endregion

        #region TryCallAndTrapErrors (for loading)

        /// <summary>
        /// Only timeouts, communication failures and disposed-object errors are trapped, each
        /// giving false and default(T); any other exception reaches the caller.
        /// </summary>
        private static bool TryCallAndTrapErrors<T>(Func<T> action, out T result)
        {
            try
            {
                result = action.Invoke();

                return true;
            }
            catch (TimeoutException)
            {
                result = default(T);
                return false;
            }
            catch (CommunicationException)
            {
                result = default(T);
                return false;
            }
            catch (ObjectDisposedException)
            {
                // could not make a valid call to the service

                result = default(T);
                return false;
            }
        }

        #endregion

        #region GetData from service (for loading)

        private ANDataTree GetPluginNodeData()
        {
            // On failure the method returns here, before the lock, so the previously stored
            // plug-in data is kept for Save.
            if (!TryCallAndTrapErrors(() => _client.GetReportsForPlugins(), out var pluginData))
            {
                // the service went down
                return ANDataTree.Empty;
            }

            lock (_dataLock)
            {
                // A successful call stores its result even when it is null, so a later Save
                // reflects what the service returned.
                _pluginData = pluginData;
            }

            if (pluginData == null)
            {
                return ANDataTree.Empty;
            }

            // Skips reports that have no Report or no named values, and sorts the rest by plug-in
            // name so the tree order stays the same between refreshes.
            var pluginReports = pluginData.Reports
                .Where(report => report.Report != null && report.Report.NamedValues.Any())
                .OrderBy(report => report.PlugInName);

            return new ANDataTree(
                name: null,
                children: pluginReports.Select(r => GetNodeDataFromTelemetryReport(GetNameForPluginReport(r), r.Report)),
                data: ANDataTree.Empty.Data
            );
        }

        private ANDataTree GetServiceDetailsNodeData()
        {
            if (!TryCallAndTrapErrors(() => _client.GetServiceStatistics(), out var statistics))
            {
                // the service went down
                return ANDataTree.Empty;
            }

            lock (_dataLock)
            {
                _serviceStatisticsData = statistics;
            }

            if (statistics == null)
            {
                return ANDataTree.Empty;
            }
            
            // The empty name is replaced when the statistics contract has a string DisplayName
            // property or only one row.
            return ANServiceStatisticsViewModel.GetNodeDataFromReflection(string.Empty, statistics);
        }

        private ANDataTree GetServiceSummaryNodeData()
        {
            if (!TryCallAndTrapErrors(() => _client.GetReportsForService(), out var serviceReports))
            {
                // the service went down
                return ANDataTree.Empty;
            }

            lock (_dataLock)
            {
                _serviceSummaryReports = serviceReports;
            }

            // A null or empty list gives an empty node.
            if (serviceReports == null || serviceReports.Count == 0)
            {
                return ANDataTree.Empty;
            }
            
            return new ANDataTree(
                name: null,
                children: serviceReports.Select(r => GetNodeDataFromTelemetryReport(r.Source, r)),
                data: ANDataTree.Empty.Data
            );
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Each node reloads through its own load function; the order here only sets which service
        /// call starts first.
        /// </summary>
        private void Refresh()
        {
            _pluginsNode.Refresh();
            _serviceSummaryNode.Refresh();
            _serviceDetailsNode.Refresh();
        }

        #endregion

        #region Save

        private bool Save()
        {
            // If the user cancels the dialog, nothing is written and the method returns false.
            if (ANDrawingHelper.ShowSaveDialog("analysisServiceStatistics", ".txt", "Text documents (.txt)|*.txt", out var fileName) != DialogResult.OK)
            {
                return false;
            }

            AnalysisServiceStatistics statistics;

            // Copies the three references under the lock and serializes outside it. A node that
            // never loaded successfully contributes null.
            lock (_dataLock)
            {
                statistics = new AnalysisServiceStatistics
                {
                    PlugInStatistics = _pluginData,
                    ServiceSummary = _serviceSummaryReports,
                    ServiceStatistics = _serviceStatisticsData,
                };
            }

            var result = ANDataIO.GetSerializer<AnalysisServiceStatistics>().SerializeToFile(statistics, fileName);

            // A failed write is logged and shown to the user; the result's IsGood flag is also
            // what the method returns.
            if (!result.IsGood)
            {
                _Logger.Error(result.Error);
                ANDrawingHelper.DisplayErrorMessage(null, "Error saving file", "Error saving file", result.ErrorMessage);
            }

            return result.IsGood;
        }

        #endregion
    }
}
