// Stand-in for the COM client library's global restorer (coclass PIGlobalRestorer of PISDKCommon),
// built into OSIsoft.PISDKCommon in place of the [ComImport] shell. It hands a persistence string
// (IPIPersist.Persist of a stand-in object, "<library>:<kind>:<data>") to the IPIRestorer of the
// library named in front, created by its class name.
namespace PISDKCommon
{
    using System;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    public class PIGlobalRestorerClass : PIGlobalRestorer
    {
        /// <summary>The libraries whose objects can be restored, by the name their strings start with.</summary>
        private static readonly string[][] Restorers =
        {
            new[] { "PISDK", "PISDK.PISDKClass, OSIsoft.PISDK" },
        };

        public object RestoreObject(string persistenceData, NamedValues pnvsContext = null)
        {
            return RestorerFor(persistenceData).RestoreObject(persistenceData, pnvsContext);
        }

        public NamedValues RestoreServers(string persistenceData, out PIErrors hErrors, NamedValues pnvsContext = null)
        {
            NamedValues servers = new NamedValuesClass();
            PIErrorsClass errors = new PIErrorsClass();
            hErrors = errors;
            RestorerFor(persistenceData).RestoreServers(persistenceData, errors, pnvsContext, servers);
            return servers;
        }

        private static IPIRestorer RestorerFor(string persistenceData)
        {
            int colon = (persistenceData ?? "").IndexOf(':');
            string library = colon > 0 ? persistenceData.Substring(0, colon) : "";
            foreach (string[] restorer in Restorers)
            {
                if (restorer[0] == library)
                    return (IPIRestorer)Activator.CreateInstance(Type.GetType(restorer[1], true));
            }
            throw new COMException("Not a persistence string of a known library: " + persistenceData, ComErrors.E_INVALIDARG);
        }
    }
}
