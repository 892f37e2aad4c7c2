/*
 * Reads the server's license report and its narrower views: license entries, use per user, and the
 * applications the license file allows. Each view builds its query specification from
 * VariantTableQueryFactory and runs it through PILicenseReport.Query. Query registers a temporary
 * license user, calls GetLicenseReport with that user's ID and key, and turns every table of the
 * reply into a read-only dictionary. Each view then wraps each keyed table in its own type, and
 * the specification is disposed once the results are out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The server's license report, by section (such as "General") and key. It only reads the
    /// report; it checks nothing.
    /// </summary>
    public sealed class PILicenseReport
    {
        private PILicenseReport(IReadOnlyDictionary<string, IReadOnlyDictionary<string, object>> sections)
        {
            Sections = sections;
        }

        public IReadOnlyDictionary<string, IReadOnlyDictionary<string, object>> Sections { get; }

        /// <summary>
        /// The report is keyed by section name as the server sends it, and ToDictionary throws if
        /// two sections share a key.
        /// </summary>
        internal static PILicenseReport Get(ClientChannel clientChannel)
        {
            using (var query = VariantTableQueryFactory.CreatePILicenseReportQuery())
            {
                return new PILicenseReport(Query(clientChannel, query).ToDictionary(pair => pair.Key, pair => pair.Value));
            }
        }

        /// <summary>
        /// Runs a license query under a temporary user and returns each table of the reply as a
        /// dictionary, keyed as the reply keys them.
        /// </summary>
        internal static List<KeyValuePair<string, IReadOnlyDictionary<string, object>>> Query(ClientChannel clientChannel, VariantTable specification)
        {
            // The channel is checked before any native object is created, so a null channel leaves
            // nothing to dispose.
            if (clientChannel == null)
            {
                throw new ArgumentNullException(nameof(clientChannel));
            }
            // The using blocks unwind in reverse, so the handle is closed before the temporary
            // user; the dictionaries are built before either is closed.
            using (var user = new PILicense.RegisterPILicense(clientChannel))
            using (var handle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.GetLicenseReport(handle, user.Id, user.Key, specification, out IVariantTableTable report);
                using (report)
                {
                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }
                    // ToList forces the projection while report is still open, because a lazy
                    // Select would read the reply after its using block had disposed it.
                    return report.Select(pair => new KeyValuePair<string, IReadOnlyDictionary<string, object>>(pair.Key,
                        pair.Value.ToDictionary(item => item.Key, item => item.Value))).ToList();
                }
            }
        }
    }

    /// <summary>
    /// One licensed item: its total amount, what is used and what is left.
    /// </summary>
    public sealed class PILicenseEntry
    {
        private PILicenseEntry(string name, IReadOnlyDictionary<string, object> values)
        {
            Name = name;
            // A missing key gives null rather than throwing; the amounts keep whatever type the
            // server sent, while Descriptor and Type become null when the value is not a string.
            TotalAmount = values.TryGetValue(PIConstants.PILicense.TotAmount, out object total) ? total : null;
            AmountUsed = values.TryGetValue(PIConstants.PILicense.AmtUsed, out object used) ? used : null;
            AmountLeft = values.TryGetValue(PIConstants.PILicense.AmtLeft, out object left) ? left : null;
            Descriptor = values.TryGetValue(PIConstants.PILicense.Descriptor, out object descriptor) ? descriptor as string : null;
            Type = values.TryGetValue(PIConstants.PILicense.Type, out object type) ? type as string : null;
        }

        public string Name { get; }
        public object TotalAmount { get; }
        public object AmountUsed { get; }
        public object AmountLeft { get; }
        public string Descriptor { get; }
        public string Type { get; }

        internal static IReadOnlyDictionary<string, PILicenseEntry> Get(ClientChannel clientChannel)
        {
            using (var query = VariantTableQueryFactory.CreatePILicenseEntryQuery())
            {
                // Entries are keyed by the reply table's key, which is also stored as Name.
                return PILicenseReport.Query(clientChannel, query).ToDictionary(pair => pair.Key, pair => new PILicenseEntry(pair.Key, pair.Value));
            }
        }
    }

    /// <summary>
    /// The use of the license by one user or program, as the server reports it.
    /// </summary>
    public sealed class PILicenseUser
    {
        private PILicenseUser(string name, IReadOnlyDictionary<string, object> values)
        {
            Name = name;
            Values = values;
        }

        public string Name { get; }
        public IReadOnlyDictionary<string, object> Values { get; }

        internal static IEnumerable<PILicenseUser> Get(ClientChannel clientChannel)
        {
            using (var query = VariantTableQueryFactory.CreatePILicenseUserQuery())
            {
                // Users keep the reply's order and are not keyed, so two users with the same name
                // both appear.
                return PILicenseReport.Query(clientChannel, query).Select(pair => new PILicenseUser(pair.Key, pair.Value)).ToList();
            }
        }
    }

    /// <summary>
    /// An application the license file names explicitly, with what the server reports for it.
    /// </summary>
    public sealed class PILicenseApplication
    {
        private PILicenseApplication(string name, IReadOnlyDictionary<string, object> values)
        {
            Name = name;
            Values = values;
        }

        public string Name { get; }
        public IReadOnlyDictionary<string, object> Values { get; }

        internal static IEnumerable<PILicenseApplication> CheckAllowedApplication(ClientChannel clientChannel, IEnumerable<string> allowedApplication)
        {
            using (var query = VariantTableQueryFactory.CreatePILicenseCheckAllowedAppsQuery(allowedApplication))
            {
                return Read(clientChannel, query);
            }
        }

        /// <summary>
        /// Asks about one application and picks it from the reply by a case-insensitive name match,
        /// so asking for "app1" matches a reply keyed "APP1"; the result is null when the server
        /// returns no such name.
        /// </summary>
        internal static PILicenseApplication CheckAllowedApplication(ClientChannel clientChannel, string allowedApplication)
        {
            return CheckAllowedApplication(clientChannel, new[] { allowedApplication })
                .FirstOrDefault(application => string.Equals(application.Name, allowedApplication, StringComparison.OrdinalIgnoreCase));
        }

        internal static IEnumerable<PILicenseApplication> GetAllowedApplication(ClientChannel clientChannel, PIApplicationType[] piApplicationType)
        {
            // The types are sent as their integer codes, and the array stays open until the query
            // built from it has been run and disposed.
            using (var types = new VariantArray())
            {
                foreach (var type in piApplicationType)
                {
                    types.Add((int)type);
                }
                using (var query = VariantTableQueryFactory.CreatePILicenseGetAllowedAppsQuery(types))
                {
                    return Read(clientChannel, query);
                }
            }
        }

        /// <summary>
        /// Both application queries share this method, and ToList makes sure the query has finished
        /// before the caller's using block disposes the specification.
        /// </summary>
        private static IEnumerable<PILicenseApplication> Read(ClientChannel clientChannel, VariantTable query)
        {
            return PILicenseReport.Query(clientChannel, query).Select(pair => new PILicenseApplication(pair.Key, pair.Value)).ToList();
        }
    }

    /// <summary>
    /// The kind of a connected application, as the license file lists application types; the
    /// server's numeric codes are passed through.
    /// </summary>
    public enum PIApplicationType
    {
    }
}
