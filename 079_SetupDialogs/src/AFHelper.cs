/*
 * Gathers what the setup dialogs need to know about the default AF server. It reads the server
 * name from the AFSDK.config file under the program data folder and checks whether an apps service
 * registry value exists. HideAFServerVariable combines these two lookups with the installation
 * state to decide whether the AF server field is hidden. A missing file or registry value counts
 * as "not set" rather than as a failure. The two help strings hold the text for the optional and
 * required forms of the AF server prompt.
 */
namespace SetupDialogs
{
    using DataArchive;
    using System;
    using System.IO;
    using System.Xml.XPath;

    public static class AFHelper
    {
        public static string GetAFSDKConfigPath()
        {
            // The relative part uses backslashes, so the result is a Windows path. Nothing here
            // checks that the file exists; a missing file shows up as an exception in
            // GetDefaultAFServerName.
            var afSDKConfigPath = Path.Combine(PathHelper.GetProgramDataPath(), @"OSIsoft\AF\AFSDK.config");
            return afSDKConfigPath;
        }

        public static string GetDefaultAFServerName()
        {
            try
            {
                var myXPathDoc = new XPathDocument(GetAFSDKConfigPath());
                var myNavigator = myXPathDoc.CreateNavigator();
                // The XPath string() function yields the name attribute of the first
                // DefaultPISystem element anywhere in the document. When there is no such element
                // it yields an empty string, so that case returns empty rather than throwing.
                var afServerNameXPathString = "string(//DefaultPISystem/@name)";
                var name = myNavigator.Evaluate(afServerNameXPathString).ToString();
                return name;
            }
            catch(Exception exception)
            {
                // A missing or malformed config file ends up here. The error goes only to the
                // console, and the caller gets an empty name.
                Console.WriteLine("Exception occurred while getting AF Server name. Error: {0}", exception.Message);
            }

            return String.Empty;
        }

        /// <summary>
        ///     Determines whether AFAppsService has already been installed.
        /// </summary>
        public static bool DoesAFAppsServiceAlreadyExist()
        {
            try
            {
                // With a null default, GetValue returns null both when the key is missing and when
                // only the value is missing, so both mean not installed. Any exception, such as
                // denied access, also reads as not installed.
                var registryValue = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\AF Server\Services", "AppsService", null);
                if (registryValue == null)
                {
                    return false;
                }

                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        ///     Determines whether we should hide the AF Server name in setup dialogs.
        /// </summary>
        public static bool HideAFServerVariable()
        {
            // Outside the data archive kit, the prompt is hidden when the apps service is
            // registered or a default AF server is already configured. Inside the kit, the
            // secondary-node and upgrade checks below apply instead.
            if (!SetupKit.DoesSetupIniCorrespondToPiDataArchiveKit())
            {
                if (DoesAFAppsServiceAlreadyExist())
                {
                    Logger.LogMessage("AFAppsService exists and this is not a PI Data Archive installation. Do not prompt for the default AF Server from setup.");
                    return true;
                }

                if (!String.IsNullOrWhiteSpace(GetDefaultAFServerName()))
                {
                    // GetDefaultAFServerName is called a second time here, so the config file is
                    // read again just for the log text.
                    Logger.LogMessage("The default AF Server is already defined to be {0}. Do not prompt for the default AF Server from setup.", GetDefaultAFServerName());
                    return true;
                }

                return false;
            }

            if (InstallationState.IsSecondaryNode())
            {
                Logger.LogMessage("This is a secondary PI Data Archive node. Do not prompt for AF Server.");
                return true;
            }

            var nonBufferedWithoutSqlPlus = new Version("3.4.385.0");
            if (InstallationState.IsDataArchiveInstalled() && (Versioning.GetPIServerVersion() > nonBufferedWithoutSqlPlus))
            {
                Logger.LogMessage("This is an upgrade from 3.4.385 or greater. Do not prompt for AF Server.");
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Optional default AFServer help string.
        /// </summary>
        public static string HelpStringAFServerOptional
        {
            get
            {
                return "Optional. Please specify the network name of the default PI AF server. For example: myassetserver.mycompany.com. " +
                    "If you do not know your Asset server name, then you can leave this field blank.";
            }
        }

        /// <summary>
        ///     Required default AFServer help string.
        /// </summary>
        public static string HelpStringAFServerRequired
        {
            get
            {
                return "Please specify the network name of the default PI AF server. For example: myassetserver.mycompany.com.";
            }
        }
    }
}
