/*
 * An AF data reference whose value is a URI string built from configuration text that mixes
 * literal text, parameter substitutions and attribute references. The configuration text is the
 * stored state. Setting it clears the cached evaluation configuration, saves the change, and may
 * switch the owning attribute's type to string. GetInputs and GetValue both get the parsed
 * configuration through GetResolvedConfiguration, which builds it on demand and caches it only
 * after a security check. SetConfig and the Get*ConfigSegments methods convert between separate
 * URI parts, or display parameters, and the configuration text through the UI-side configuration
 * classes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset.DataReference
{
    [Serializable]
    [Guid(@"F56FCBB4-3A85-4AA4-A5FB-ACA7CA51A7FD")]
    [Description("URI Builder;Build URI strings.")]
    public class UriBuilderDR : AFDataReference
    {
        #region Private Members

        /// <summary>
        /// Null and empty are treated alike, because the getter returns an empty string for both.
        /// </summary>
        private string _configString;

        /// <summary>
        /// _resolvedConfiguration is set to null whenever the reference is changed.
        /// It is then not built until it is next needed.
        /// </summary>
        private UriBuilderConfigurationForEvaluation _resolvedConfiguration;

        #endregion

        #region Support Information

        [Browsable(false)]
        public override AFDataReferenceMethod SupportedMethods
        {
            // Only single and multiple value reads are offered; writing values is not.
            get { return AFDataReferenceMethod.GetValue | AFDataReferenceMethod.GetValues; }
        }
        [Browsable(false)]
        public override AFDataReferenceContext SupportedContexts
        {
            get { return AFDataReferenceContext.All; }
        }
        [Browsable(false)]
        public override AFDataMethods SupportedDataMethods
        {
            get { return DefaultSupportedDataMethods; }
        }

        protected override bool? IsSupportedDataMethod(AFDataMethods dataMethod)
        {
            return IsDefaultSupportedDataMethod(dataMethod);
        }

        #endregion

        #region ConfigString

        public override string ConfigString
        {
            get
            {
                if (string.IsNullOrEmpty(_configString))
                    return string.Empty;

                return _configString;
            }
            set
            {
                // The comparison uses the getter, so replacing null with an empty string does
                // nothing.
                if (ConfigString == value)
                    return;

                // The text and the cache reset change together under the same lock that
                // GetResolvedConfiguration uses to read them.
                lock (this)
                {
                    _configString = value;
                    _resolvedConfiguration = null; //Reset configuration
                } 

                SaveConfigChanges();

                //Check the datatype
                CheckDataType();
            }
        }

        #endregion

        /// <summary>
        /// context is not used; the inputs come from the shared resolved configuration.
        /// </summary>
        public override AFAttributeList GetInputs(object context)
        {
            return GetResolvedConfiguration().GetInputs();
        }

        /// <summary>
        /// inputAttributes is not consulted, and inputValues are matched to Attribute tokens by
        /// position.
        /// </summary>
        public override AFValue GetValue(object context,
                                         object timeContext,
                                         AFAttributeList inputAttributes,
                                         AFValues inputValues)
        {
            return GetResolvedConfiguration().Evaluate(this, context, timeContext, inputValues);
        }

        public override Type EditorType
        {
            get
            {
                return typeof (UriBuilderDRConfig);
            }
        }

        public bool IsCoresightUri
        {
            get
            {
                return UriBuilderParser.IsCoresightUri(_configString);
            }
        }
        /// <summary>
        /// Builds the text through the UI configuration object, whose Query setter drops blank
        /// pairs and appends one blank pair. Assigning ConfigString then resets the cache and runs
        /// the data type check.
        /// </summary>
        public void SetConfig(
            string scheme,
            string host,
            string port,
            string path,
            IEnumerable<KeyValuePair<string, string>> query,
            string fragment)
        {
            UriBuilderConfigurationForUI uriConfig = new UriBuilderConfigurationForUI();
            uriConfig.Scheme = scheme;
            uriConfig.Host = host;
            uriConfig.Port = port;
            uriConfig.Path = path;
            uriConfig.Query = (query == null) ? null : query.ToList();
            uriConfig.Fragment = fragment;
            ConfigString = uriConfig.ToString();
        }
        /// <summary>
        /// Builds the configuration text through the Coresight-specific class instead of from
        /// separate URI parts.
        /// </summary>
        public void SetConfig(
            string coresightWebsiteAddress,
            string coresightDisplay,
            IEnumerable<KeyValuePair<string, string>> parameters)
        {
            UriBuilderConfigurationForCoresight uriConfig = new UriBuilderConfigurationForCoresight();
            uriConfig.WebsiteAddress = coresightWebsiteAddress;
            uriConfig.DisplayPath = coresightDisplay;
            uriConfig.Parameters = parameters;
            ConfigString = uriConfig.ToString();
        }
        /// <summary>
        /// Query is never null here, because the string constructor always assigns it. List.Remove
        /// deletes one match per call, so the loop strips every blank pair, including the trailing
        /// one.
        /// </summary>
        public IDictionary<string, object> GetConfigSegments()
        {
            UriBuilderConfigurationForUI uriConfig = new UriBuilderConfigurationForUI(this.ConfigString);

            List<KeyValuePair<string, string>> query = uriConfig.Query.ToList();
            while (query.Remove(UriBuilderConfigurationForUI.BlankQueryEntry))
            {
            }

            Dictionary<string, object> segments = new Dictionary<string, object>();
            segments.Add("Scheme", uriConfig.Scheme);
            segments.Add("Host", uriConfig.Host);
            segments.Add("Port", uriConfig.Port);
            segments.Add("Path", uriConfig.Path);
            segments.Add("Query", query);
            segments.Add("Fragment", uriConfig.Fragment);
            return segments;
        }
        /// <summary>
        /// Follows the same pattern as GetConfigSegments for display parameters, stripping every
        /// BlankParameterEntry.
        /// </summary>
        public IDictionary<string, object> GetCoresightConfigSegments()
        {
            UriBuilderConfigurationForCoresight uriConfig = new UriBuilderConfigurationForCoresight(this.ConfigString);

            List<KeyValuePair<string, string>> parameters = uriConfig.Parameters.ToList();
            while (parameters.Remove(UriBuilderConfigurationForCoresight.BlankParameterEntry))
            {
            }

            Dictionary<string, object> segments = new Dictionary<string, object>();
            segments.Add("WebsiteAddress", uriConfig.WebsiteAddress);
            segments.Add("DisplayPath", uriConfig.DisplayPath);
            segments.Add("Parameters", parameters);
            return segments;
        }

        internal static string GetDefaultScheme()
        {
            return "http";
        }
        internal static IEnumerable<string> GetValidSchemes()
        {
            return new string[] { "http", "https" };
        }
        /// <summary>
        /// Returns -1 for any scheme other than http or https. The comparison ignores case.
        /// </summary>
        internal static int GetPortForScheme(string schemeString)
        {
            if (string.Equals("http", schemeString, StringComparison.OrdinalIgnoreCase))
                return 80;
            if (string.Equals("https", schemeString, StringComparison.OrdinalIgnoreCase))
                return 443;

            return -1;
        }

        internal void ValidateScheme(string schemeString)
        {
        }

        internal string SubstituteParameters(string s, object context, object timeContext)
        {
            return SubstituteParameters(s, this, context, timeContext);
        }

        /// <summary>
        /// The text is read under the lock and parsed outside it. The result is cached only when
        /// caching across security boundaries is allowed or every resolved input shares the PI
        /// system's origin. Otherwise each call parses again.
        /// </summary>
        private UriBuilderConfigurationForEvaluation GetResolvedConfiguration()
        {
            //Return the resolved configuration, if available
            UriBuilderConfigurationForEvaluation localResolvedConfiguration;
            string configString;

            lock (this)
            {
                localResolvedConfiguration = _resolvedConfiguration;
                if (localResolvedConfiguration != null)
                    return localResolvedConfiguration;

                configString = ConfigString.Trim();
            }

            localResolvedConfiguration = UriBuilderConfigurationForEvaluation.Create(this,configString);

            if (CommonDRHelper.CanCacheAcrossSecurityBoundaries(PISystem)
                || CommonDRHelper.ObjectsShareOrigin(PISystem, localResolvedConfiguration.GetInputAttributes()))
            {
                lock (this)
                {
                    // ReferenceEquals compares the re-read trimmed text with the parsed text by
                    // instance, not by content.
                    if (ReferenceEquals(ConfigString.Trim(), configString))
                    {
                        //Cache the newly resolved configuration if the datareference has not changed since the configuration was fetched.
                        _resolvedConfiguration = localResolvedConfiguration;
                    }
                }
            }

            return localResolvedConfiguration;
        }

        /// <summary>
        /// After a configuration change, this sets the attribute's type to string, or else the
        /// template's. The early returns cover initialization, attributes that belong to a
        /// template, and owners that are not currently being edited.
        /// </summary>
        private void CheckDataType()
        {
            //Initializing from definition, don't clobber user entered datatypes
            if (IsInitializing)
                return;

            // do nothing if attribute is known and does not need to be changed
            if (Attribute != null && Attribute.Template != null)
                return;
            // An element that supports transactions but has no pending edits is left unchanged.
            if (Attribute != null && Attribute.Element is OSIsoft.AF.IAFTransactable && !((OSIsoft.AF.IAFTransactable)Attribute.Element).IsDirty)
                return;
            if (Template != null && !Template.ElementTemplate.IsDirty)
                return;

            // set attribute type to string if not already string
            Type currentType = null;
            if (Attribute != null)
                currentType = Attribute.Type;
            else if (Template != null)
                currentType = Template.Type;

            // Attribute takes precedence over Template. When both are null, currentType stays null
            // and the try block changes nothing.
            if (currentType != typeof(String))
            {
                try
                {
                    if (Attribute != null)
                        Attribute.Type = typeof(string);
                    else if (Template != null)
                        Template.Type = typeof(string);
                }
                catch
                {
                    //Ignore exceptions from trying to change attribute type
                }
            }
        }
    }
}
