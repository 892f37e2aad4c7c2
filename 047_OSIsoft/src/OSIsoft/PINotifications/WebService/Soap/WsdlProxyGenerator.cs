/*
 * Downloads a SOAP service's WSDL and generates client proxy code from it. It then compiles that
 * code into an in-memory assembly. Control runs through DownloadServiceDescription, then the
 * ServiceDescriptionImporter, then the C# code provider. A static cache keyed by a hash of the
 * generated code lets an identical description reuse the assembly compiled earlier. Cancellation
 * is checked after the import, and it also aborts the download in progress.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Web.Services.Description;
using System.Xml.Serialization;
using Microsoft.CSharp;

namespace OSIsoft.PINotifications.WebService.Soap
{
    /// <summary>
    /// Reads the WSDL of a SOAP web service and compiles its client proxy classes in memory. An
    /// unchanged description reuses the proxy assembly built for it before.
    /// </summary>
    internal class WsdlProxyGenerator : IProxyGenerator
    {
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Maps the hash of a generated compile unit to its compiled assembly. It is static, so
        /// every generator instance shares it, and each read or write of it is made under a lock on
        /// the dictionary.
        /// </summary>
        private static readonly Dictionary<string, Assembly> _CompiledProxies = new Dictionary<string, Assembly>();

        public Assembly CreateProxyAssembly(string url, ICredentials credentials, CancellationToken cancelToken)
        {
            ServiceDescription description = DownloadServiceDescription(url, credentials, cancelToken);

            var importer = new ServiceDescriptionImporter
            {
                ProtocolName = "Soap",
                Style = ServiceDescriptionImportStyle.Client,
                CodeGenerationOptions = CodeGenerationOptions.GenerateProperties
            };
            // A single description is imported, with no app settings and no base URL given.
            importer.AddServiceDescription(description, null, null);

            var codeNamespace = new CodeNamespace();
            var compileUnit = new CodeCompileUnit();
            compileUnit.Namespaces.Add(codeNamespace);
            ServiceDescriptionImportWarnings warnings = importer.Import(codeNamespace, compileUnit);
            // Other import warnings are tolerated. Only a result with no generated code stops
            // here.
            if ((warnings & ServiceDescriptionImportWarnings.NoCodeGenerated) != 0)
                throw new WebServiceException($"No web service proxy could be generated for {url}: {warnings}");
            cancelToken.ThrowIfCancellationRequested();

            using (var provider = new CSharpCodeProvider())
            {
                // The hash is taken from the generated code rather than the URL. So two URLs that
                // describe the same service share one assembly, and a changed description gets a
                // new one.
                string hash = HashHelper.ComputeHash(provider, compileUnit);
                // The lock covers only this lookup and the store further down, not the compile
                // between them.
                lock (_CompiledProxies)
                {
                    if (_CompiledProxies.TryGetValue(hash, out Assembly cached))
                        return cached;
                }

                // These are the framework assemblies that the generated client code is compiled
                // against.
                var parameters = new CompilerParameters(new[] { "System.dll", "System.Xml.dll", "System.Web.Services.dll", "System.Data.dll" })
                {
                    GenerateInMemory = true,
                    GenerateExecutable = false
                };
                CompilerResults results = provider.CompileAssemblyFromDom(parameters, compileUnit);
                if (results.Errors.HasErrors)
                {
                    // Only the first compiler error is logged and reported.
                    var first = results.Errors[0];
                    _Logger.Debug("Compiling the proxy for {0} failed: {1}", url, first);
                    throw new WebServiceException($"The web service proxy for {url} could not be compiled: {first.ErrorText}");
                }

                lock (_CompiledProxies)
                    _CompiledProxies[hash] = results.CompiledAssembly;
                return results.CompiledAssembly;
            }
        }

        /// <summary>
        /// Returns the parsed description of the service. A URL that already contains "?wsdl", in
        /// any letter case, is fetched as it is.
        /// </summary>
        private static ServiceDescription DownloadServiceDescription(string url, ICredentials credentials, CancellationToken cancelToken)
        {
            // A service URL such as http://host/Service.asmx is asked for its description with "?WSDL".
            string descriptionUrl = url.IndexOf("?wsdl", StringComparison.OrdinalIgnoreCase) >= 0 ? url : url + "?WSDL";
            // The cancel registration is disposed before the client, so a late cancellation can't
            // call CancelAsync on a disposed WebClient.
            using (var client = new WebClient { Credentials = credentials })
            using (cancelToken.Register(client.CancelAsync))
            {
                try
                {
                    // Read synchronously: the SOAP options panel asks on the UI thread, where waiting on
                    // the task-based download deadlocks (its completion is posted back to that thread).
                    // CancelAsync aborts the request in progress either way.
                    byte[] data = client.DownloadData(descriptionUrl);
                    using (var stream = new MemoryStream(data))
                        return ServiceDescription.Read(stream);
                }
                catch (WebException) when (cancelToken.IsCancellationRequested)
                {
                    // A WebException is turned into cancellation only when the token was
                    // cancelled. Any other WebException passes to the caller unchanged.
                    throw new OperationCanceledException(cancelToken);
                }
            }
        }
    }
}
