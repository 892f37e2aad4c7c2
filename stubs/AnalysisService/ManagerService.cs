// Stand-in for the analysis service's manager: the operations of the client-to-manager contract
// that the clients in this code use (service status, analysis states and counts, recalculation
// permission, queued recalculations and their jobs, service configuration, runtime information),
// answered from the PI System's own analyses and from the jobs this stand-in runs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.AN;
using OSIsoft.AN.Service;
using OSIsoft.AN.WCF;

namespace AnalysisServiceStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal sealed class ManagerService : IANClientToManagerWCFContract, IDisposable
    {
        private static readonly string[] Fields = { "id", "name", "path", "status", "lastTriggerTime", "lastError" };

        private readonly PISystem _system;
        private readonly string _hostName;
        private readonly DateTime _startTime = DateTime.UtcNow;
        private readonly ConcurrentDictionary<Guid, RecalculationJob> _jobs = new ConcurrentDictionary<Guid, RecalculationJob>();
        private readonly ConcurrentDictionary<Guid, CancellationJobStatus> _cancellations = new ConcurrentDictionary<Guid, CancellationJobStatus>();

        public ManagerService(PISystem system, string hostName)
        {
            _system = system ?? throw new ArgumentNullException(nameof(system));
            _hostName = hostName;
        }

        internal IEnumerable<RecalculationJob> Jobs => _jobs.Values;

        // Status

        public ANServiceStatusDataContract GetServiceStatus()
        {
            // Always reports the same version, with Running and Calculating, and both times set to
            // when this object was made, whatever the analyses are doing. The real service reports
            // its own version and state.
            return new ANServiceStatusDataContract(_hostName, ANServiceVersion.Analysis2018SP3, _startTime,
                ANServiceRunningStatus.Running, _startTime, ANCalculationServiceStatus.Calculating);
        }

        /// <summary>
        /// Always NoData, where the real service returns the statistics of its calculation engine.
        /// </summary>
        public ANCalculationEngineStatisticsDataContract GetServiceStatistics() => ANCalculationEngineStatisticsDataContract.NoData;

        public ANGroupRunningAnalysesDataContract GetRunningAnalyses()
        {
            return new ANGroupRunningAnalysesDataContract(_hostName,
                AllAnalyses().Where(a => StatusOf(a) == AnalysisStatusInService.Running).Select(a => a.ID).ToList());
        }

        public IList<KeyValuePair<AnalysisStatusInService, int>> GetAnalysesStatusCounts(string databaseName)
        {
            return AnalysesOf(databaseName)
                .GroupBy(StatusOf)
                .Select(g => new KeyValuePair<AnalysisStatusInService, int>(g.Key, g.Count()))
                .ToList();
        }

        public ANAnalysisStates FindAnalysesStatesByPage(string databaseName, int pageIndex, int pageSize, AnalysisStatusInService status, out int count)
        {
            var matching = AnalysesOf(databaseName).Where(a => StatusOf(a) == status).OrderBy(a => a.Name).ToList();
            count = matching.Count;
            return new ANAnalysisStates(matching.Skip(pageIndex * pageSize).Take(pageSize).Select(StateOf));
        }

        public ANAnalysisStates GetStateForAnalyses(ANAnalysisStateRequestList stateRequestList)
        {
            var ids = stateRequestList?.Items?.SelectMany(r => r.AnalysisIDs).Distinct().ToArray() ?? new Guid[0];
            if (ids.Length == 0)
            {
                return new ANAnalysisStates();
            }
            return new ANAnalysisStates(AFAnalysis.FindAnalyses(_system, ids).Select(StateOf));
        }

        /// <summary>
        /// This and the other operations that return NotServed answer every call with a fault,
        /// where the real service answers them.
        /// </summary>
        public ANAnalysisServiceLoadData GetServiceLoad() => throw NotServed(nameof(GetServiceLoad));

        // Recalculation

        public bool CheckRecalculationPermission() => true;

        public QueueAnalysesForRecalculationResponse QueueRecalculationForTimeRange(IEnumerable<Guid> analyses, AFTimeRange timeRange, ANRecalculationMode mode, bool recalculateDependent)
        {
            // The clients write analyses and their inputs in other processes: take in their changes first.
            // The analyses are taken from their databases' lists: one found by its ID alone (AFAnalysis.FindAnalyses)
            // in a process that has not listed its database stops its target's check-in ("Already exists").
            _system.Refresh();
            var ids = new HashSet<Guid>(analyses ?? Enumerable.Empty<Guid>());
            var found = AllAnalyses().Where(a => ids.Contains(a.ID));
            // recalculateDependent is never used, so only the listed analyses run. The real
            // service, given true, also recalculates the analyses that depend on their outputs.
            var job = new RecalculationJob(found.ToList(), timeRange, mode, ServiceSecurityContext.Current?.PrimaryIdentity?.Name);
            _jobs[job.Id] = job;
            job.Start();
            return new QueueAnalysesForRecalculationResponse { JobId = job.Id };
        }

        public QueueAnalysesForRecalculationResponse QueueRecalculation(ANRecalculationCriteria recalculationCriteria)
        {
            var database = _system.Databases[recalculationCriteria.SearchCriteria.DatabaseContext];
            var analyses = ANUniversalFinder.FindItems<AFAnalysis>(recalculationCriteria.SearchCriteria, System.Threading.CancellationToken.None, database).Items;
            return QueueRecalculationForTimeRange(analyses.Select(a => a.ID), recalculationCriteria.TimeRange, recalculationCriteria.Mode, recalculationCriteria.RecalculateDependentAnalyses);
        }

        public GetJobStatusResponse GetJobStatus(Guid id)
        {
            return new GetJobStatusResponse { Status = _jobs.TryGetValue(id, out var job) ? job.GetStatus() : null };
        }

        public GetJobStatusesResponse GetJobStatuses()
        {
            return new GetJobStatusesResponse
            {
                Statuses = _jobs.Values.Select(j => j.GetStatus()).ToArray(),
                CancellationStauses = _cancellations.Values.ToArray(),
            };
        }

        public CancelRecalculationResponse CancelRecalculationForJob(Guid jobId)
        {
            if (!_jobs.TryGetValue(jobId, out var job))
            {
                return new CancelRecalculationResponse();
            }
            return Cancel(new[] { job }, jobId);
        }

        public CancelRecalculationResponse CancelRecalculationForAnalyses(IEnumerable<Guid> analyses)
        {
            var ids = new HashSet<Guid>(analyses ?? Enumerable.Empty<Guid>());
            return Cancel(_jobs.Values.Where(j => j.Analyses.Any(a => ids.Contains(a.ID))).ToList(), null);
        }

        public void CancelRecalculationRequests(ANRecalculationCancelRequestList recalculationCancelRequestList)
        {
            CancelRecalculationForAnalyses(recalculationCancelRequestList?.Items?.Select(r => r.ID));
        }

        public CancelRecalculationResponse CancelRecalculationForSearchCriteria(ANSearchCriteria searchCriteria)
        {
            var database = _system.Databases[searchCriteria.DatabaseContext];
            return CancelRecalculationForAnalyses(ANUniversalFinder.FindItems<AFAnalysis>(searchCriteria, System.Threading.CancellationToken.None, database).Items.Select(a => a.ID));
        }

        private CancelRecalculationResponse Cancel(ICollection<RecalculationJob> jobs, Guid? queuedJobId)
        {
            var cancel = new CancellationJobStatus
            {
                CancelJobId = Guid.NewGuid(),
                QueuedJobId = queuedJobId ?? Guid.Empty,
                SubmitTime = DateTime.UtcNow,
                RequestedBy = ServiceSecurityContext.Current?.PrimaryIdentity?.Name,
            };
            cancel.CancellationCount = jobs.Sum(j => j.Cancel());
            cancel.IsComplete = true;
            _cancellations[cancel.CancelJobId] = cancel;
            return new CancelRecalculationResponse { CancelJobId = cancel.CancelJobId, QueuedJobId = queuedJobId };
        }

        public ANValidatedRecalculationSetList GetAnalysesToBeRecalculated(ANRecalculationTriggerDataContract trigger) => throw NotServed(nameof(GetAnalysesToBeRecalculated));

        public QueueAnalysesForRecalculationResponse QueueAnalysesForRecalculation(ANValidatedRecalculationSetList recalculationSet, bool needToSortByRank = false) => throw NotServed(nameof(QueueAnalysesForRecalculation));

        public ANValidatedRecalculationSetList VerifyAnalysesForRecalculation(ANUnvalidatedRecalculationSet recalculationSets) => throw NotServed(nameof(VerifyAnalysesForRecalculation));

        // Configuration

        public ANServiceConfigurationDataContract GetServiceConfiguration()
        {
            var store = new ANGlobalConfigurationStore(_system);
            if (store.TryGetValue("ServiceConfiguration", out string xml))
            {
                var read = ANDataIO.GetSerializer<ANServiceConfigurationDataContract>(ANDataIO.SerializerTypes.DataContract).DeserializeFromString(xml);
                if (read.IsGood)
                {
                    return read.Deserialized;
                }
            }
            return new ANServiceConfigurationDataContract();
        }

        public void UpdateServiceConfiguration(ANServiceConfigurationDataContract serviceConfiguration)
        {
            var written = ANDataIO.GetSerializer<ANServiceConfigurationDataContract>(ANDataIO.SerializerTypes.DataContract).SerializeToString(serviceConfiguration, out string xml);
            if (!written.IsGood)
            {
                throw new FaultException<ANClientToManagerFault>(new ANClientToManagerFault(written.ErrorMessage), written.ErrorMessage);
            }
            new ANGlobalConfigurationStore(_system).SetValue("ServiceConfiguration", xml);
        }

        public void UpdateGlobalConfiguration()
        {
            _system.Refresh();
        }

        /// <summary>
        /// Always an empty set of plug-in reports. The list returned by GetReportsForService below
        /// is always empty too.
        /// </summary>
        public ANPlugInReportsDataContract GetReportsForPlugins() => new ANPlugInReportsDataContract(_hostName, Enumerable.Empty<ANPlugInReportDataContract>());

        public List<ANReportData> GetReportsForService() => new List<ANReportData>();

        public string TestExternalSystemConnection(string system, Uri endpointUri) => throw NotServed(nameof(TestExternalSystemConnection));

        // Runtime information

        public ICollection<string> GetFields() => Fields.ToList();

        /// <summary>
        /// The fields (separated by blanks or commas) of the analyses that meet the query: terms
        /// field:value (value in quotes where it holds blanks, * and ? as wildcards), all of which
        /// must hold; an empty query selects every analysis.
        /// </summary>
        public string GetAnalysesRuntimeInformation(string query, string fields)
        {
            var requested = (fields ?? string.Empty).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            var unknown = requested.FirstOrDefault(f => !Fields.Contains(f, StringComparer.OrdinalIgnoreCase));
            if (unknown != null)
            {
                return new XElement("Error", "Unknown field: " + unknown).ToString();
            }

            var terms = Regex.Matches(query ?? string.Empty, @"(\w+):(?:'([^']*)'|""([^""]*)""|(\S+))")
                .Cast<Match>()
                .Select(m => new { Field = m.Groups[1].Value, Pattern = Wildcard(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value) })
                .ToList();
            var data = new XElement("Data");
            foreach (var analysis in AllAnalyses())
            {
                if (terms.All(t => t.Pattern.IsMatch(FieldOf(analysis, t.Field) ?? string.Empty)))
                {
                    data.Add(new XElement("Analysis", requested.Select(f => new XElement(f, FieldOf(analysis, f)))));
                }
            }
            return data.ToString();
        }

        public void Dispose()
        {
            foreach (var job in _jobs.Values)
            {
                job.Cancel();
            }
            // The service stops once the running evaluations have ended.
            foreach (var job in _jobs.Values)
            {
                job.Wait(TimeSpan.FromSeconds(30));
            }
        }

        private string FieldOf(AFAnalysis analysis, string field)
        {
            RecalculationJob last = LastJobOf(analysis);
            switch (field.ToLowerInvariant())
            {
                case "id": return analysis.ID.ToString();
                case "name": return analysis.Name;
                case "path": return analysis.GetPath();
                case "status": return StatusOf(analysis).ToString();
                case "lasttriggertime": return last?.LastEvaluation(analysis)?.ToString("o");
                case "lasterror": return last?.ErrorOf(analysis);
                default: return null;
            }
        }

        private static Regex Wildcard(string pattern)
        {
            return new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
        }

        private IEnumerable<AFAnalysis> AllAnalyses() => _system.Databases.Cast<AFDatabase>().SelectMany(d => d.Analyses.Cast<AFAnalysis>());

        private IEnumerable<AFAnalysis> AnalysesOf(string databaseName)
        {
            var database = _system.Databases[databaseName];
            return database == null ? Enumerable.Empty<AFAnalysis>() : database.Analyses.Cast<AFAnalysis>();
        }

        private RecalculationJob LastJobOf(AFAnalysis analysis)
        {
            return _jobs.Values.Where(j => j.Analyses.Any(a => a.ID == analysis.ID)).OrderBy(j => j.SubmitTime).LastOrDefault();
        }

        /// <summary>
        /// Enabled analyses run, others are stopped; one whose last recalculation failed is in error.
        /// </summary>
        private AnalysisStatusInService StatusOf(AFAnalysis analysis)
        {
            if (analysis.Status != AFStatus.Enabled)
            {
                return AnalysisStatusInService.Stopped;
            }
            return LastJobOf(analysis)?.ErrorOf(analysis) != null ? AnalysisStatusInService.Error : AnalysisStatusInService.Running;
        }

        private ANAnalysisState StateOf(AFAnalysis analysis)
        {
            return new ANAnalysisState(analysis.ID, new ANAnalysisRuntimeStatus(analysis.ID, analysis.Name, analysis.Database?.Name, StatusOf(analysis)));
        }

        private static FaultException NotServed(string operation)
        {
            return new FaultException<ANClientToManagerFault>(new ANClientToManagerFault(operation + " is not served by the analysis service stand-in"), operation);
        }
    }
}
