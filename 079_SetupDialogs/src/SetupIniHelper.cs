/*
 * Reads and writes a setup INI file whose path is fixed once in the static constructor, plus the
 * PIHOME entry of a separate pipc.ini. Most readers pass "UNKNOWN" as the default and treat that
 * text coming back, in any case, as a missing key; depending on the method this either throws or
 * returns null, an empty string or the text itself. Module lookups walk the SETUPMODULES keys 1
 * through NUMSETUPMODULES NUM and match "\" plus the short name as a case-insensitive substring.
 * The found index is the key used in the DisabledSetupModules and
 * DisableAutomaticApplicationShutdown sections. Runtime parameters for an MSI are rebuilt on each
 * append: the caller's parameters come first, then the surviving old ones, and the whole line is
 * quoted and written back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Management;

namespace SetupDialogs
{
    public static class SetupIniHelper
    {

        // The kernel32 profile calls, through the buffering configuration's NativeMethods, which answer
        // them off Windows as well.
        private static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            // The count returned by the profile call is cast to int, and every caller ignores it;
            // callers read the result from the StringBuilder instead.
            return (int)OSIsoft.SMT.Buffering.Configuration.NativeMethods.GetPrivateProfileString(section, key, def, retVal, (uint)size, filePath);
        }
        private static long WritePrivateProfileString(string section, string key, string val, string filePath)
        {
            // The bool result is mapped to 1 or 0, so callers can detect a failed write by
            // comparing with 0, as SaveServicesToStartAtEndOfInstallation does.
            return OSIsoft.SMT.Buffering.Configuration.NativeMethods.WritePrivateProfileString(section, key, val, filePath) ? 1 : 0;
        }
        /// <summary>
        /// SetLastError is set so that the parameterless Win32Exception thrown in CommandLineToArgs
        /// reports this call's error code.
        /// </summary>
        [DllImport("shell32.dll", SetLastError = true)]
        private static extern IntPtr CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine, out int pNumArgs);

        /// <summary>
        /// Every read and write in this class targets this path, except the PIHOME lookup, which
        /// reads pipc.ini.
        /// </summary>
        private static string _SetupIniFullPath;
        static SetupIniHelper()
        {
            // Substring(0, 3) takes the drive root of the system directory. For
            // "C:\Windows\system32" it gives "C:\", so the file is "C:\pisetup.ini".
            // Off Windows there is no system drive: the PISETUP_INI setting names the file there.
            string systemDirectory = Environment.SystemDirectory;
            _SetupIniFullPath = string.IsNullOrEmpty(systemDirectory) ? Environment.GetEnvironmentVariable("PISETUP_INI")
                : System.IO.Path.Combine(systemDirectory.Substring(0, 3), "pisetup.ini");
        }

        public static void AppendSetupKitParameter(String name, String value)
        {
            // The write result is not checked, so the message below is logged even if the write
            // fails.
            WritePrivateProfileString("SETUPKIT", name, value, _SetupIniFullPath);
            Logger.LogMessage(String.Format("SETUPKIT parameteter : Name: {0}. Value: {1}", name, value));
        }

        public static void DisableAutomaticApplicationShutdownForSetupModule(string module)
        {
            // GetSetupModuleIndex throws when the module is not listed, so nothing is written or
            // logged in that case.
            int index = GetSetupModuleIndex(module);
            // The key is the module's 1-based position as invariant text; for the third listed
            // module this writes 3=TRUE.
            WritePrivateProfileString("DisableAutomaticApplicationShutdown", index.ToString(CultureInfo.InvariantCulture), "TRUE", _SetupIniFullPath);
            Logger.LogMessage(String.Format("Restart manager has been disabled for setup module: {0}. index: {1}", module, index));
        }

        public static void DisableInstallationForSetupModule(string module, bool disable)
        {
            int index = GetSetupModuleIndex(module);
            // Passing false writes FALSE under the key rather than removing it.
            WritePrivateProfileString("DisabledSetupModules", index.ToString(CultureInfo.InvariantCulture), disable ? "TRUE" : "FALSE", _SetupIniFullPath);
        }

        public static string GetSetupKitName()
        {
            StringBuilder str = new StringBuilder(255);
            int i = GetPrivateProfileString("SETUPKIT", "NAME", "UNKNOWN", str, 255, _SetupIniFullPath);
            // Unlike the other readers, a missing NAME comes back as the literal "UNKNOWN" rather
            // than as an error or null.
            return str.ToString();
        }

        public static string GetSetupKitDisplayName()
        {
            StringBuilder str = new StringBuilder(255);
            int i = GetPrivateProfileString("SETUPKIT", "DISPLAYNAME", "UNKNOWN", str, 255, _SetupIniFullPath);
            return str.ToString();
        }

        private static int GetNumSetupModules()
        {
            StringBuilder str = new StringBuilder(255);
            int i = GetPrivateProfileString("NUMSETUPMODULES", "NUM", "UNKNOWN", str, 255, _SetupIniFullPath);
            // The comparison ignores case, so a stored value of "unknown" is also treated as
            // missing.
            if (String.Compare(str.ToString(), "UNKNOWN", true) == 0)
            {
                throw new Exception(String.Format("Failed to read the number of setup modules from {0}", _SetupIniFullPath));
            }
            // Convert.ToInt32 throws FormatException on non-numeric text. The loops below call
            // this method on every iteration, so the file is re-read each time.
            return Convert.ToInt32(str.ToString());

        }

        private static String GetCommandLine(int index)
        {
            StringBuilder str = new StringBuilder(255);
            int i = GetPrivateProfileString("COMMANDLINE", index.ToString(), "UNKNOWN", str, 255, _SetupIniFullPath);
            if (String.Compare(str.ToString(), "UNKNOWN", true) == 0)
            {
                // A missing command line becomes empty, so the switch search in
                // GetSetupModuleNameListWithQbMinusOrQnOnCommandLine finds nothing for that
                // module.
                return "";
            }
            return str.ToString();
        }

        private static string GetSetupModule(int index)
        {
            StringBuilder str = new StringBuilder(255);
            int i = GetPrivateProfileString("SETUPMODULES", index.ToString(), "UNKNOWN", str, 255, _SetupIniFullPath);
            // A missing entry returns "UNKNOWN", which cannot contain the "\" search pattern, so
            // the lookups below simply skip it.
            return str.ToString();
        }

        public static string GetUpgradeCodeForModule(string sModuleName)
        {
            StringBuilder str = new StringBuilder(255);
            int i = GetPrivateProfileString("UPGRADECODE", sModuleName, "UNKNOWN", str, 255, _SetupIniFullPath);
            if (String.Compare(str.ToString(), "UNKNOWN", true) != 0)
            {
                return str.ToString();
            }
            // null signals that no upgrade code is stored for this module name.
            return null;
        }

        public static string GetPreviousDataArchiveVersionString()
        {
            StringBuilder str = new StringBuilder(1024);
            int i = GetPrivateProfileString("PISERVER", "PREVDATAARCHIVEVERSION", "UNKNOWN", str, 1024, _SetupIniFullPath);
            if (String.Compare(str.ToString(), "UNKNOWN", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // This reader throws InvalidOperationException, where GetNumSetupModules throws a
                // plain Exception for the same missing-key case.
                throw new InvalidOperationException(String.Format("Failed to read PREVDATAARCHIVEVERSION from {0}", _SetupIniFullPath));
            }
            return str.ToString();
        }

        public static void SaveServicesToStartAtEndOfInstallation(List<string> servicenamelist)
        {
            StringBuilder str = new StringBuilder();
            foreach (var servicename in servicenamelist)
            {
                if (str.Length != 0)
                {
                    str.Append(",");
                }
                // Names are lowercased and comma-joined; ["PIBufss", "PINetMgr"] becomes
                // "pibufss,pinetmgr", and an empty list writes an empty value.
                str.Append(servicename.ToLowerInvariant());
            }


            Logger.LogMessage(String.Format("Saving services that need to be started at end of installation: {0}", str.ToString()));
            if (WritePrivateProfileString("SERVICES", "START_SERVICES", str.ToString(), _SetupIniFullPath) == 0)
            {
                // A failed write is only logged, with the error code and its message; the method
                // does not throw, so installation continues.
                int errorcode = Marshal.GetLastWin32Error();
                string errormsg = new System.ComponentModel.Win32Exception(errorcode).Message;
                Logger.LogMessage(String.Format("Error {0} : {1}. Failed to write START_SERVICES to {2}", errorcode, errormsg, _SetupIniFullPath));
            }
        }

        public static List<string> GetServicesToStartAtEndOfInstallation()
        {
            Logger.LogMessage("Getting list of stopped services");

            var servicenamelist = new List<string>();
            const int bufsize = 2048;
            StringBuilder str = new StringBuilder(bufsize);
            // The 2048-character buffer bounds how much of the comma-separated list is read back.
            int i = GetPrivateProfileString("SERVICES", "START_SERVICES", "UNKNOWN", str, bufsize, _SetupIniFullPath);
            if (String.Compare(str.ToString(), "UNKNOWN", true) != 0)
            {
                // Entries are split on commas, blank entries are dropped, and the rest are trimmed
                // and lowercased. For example, "a, B,,c" yields ["a", "b", "c"]. A missing key or
                // an empty stored value yields an empty list.
                foreach (var part in str.ToString().Split(new char[] { ',' }))
                {
                    if (!String.IsNullOrWhiteSpace(part))
                    {
                        servicenamelist.Add(part.ToLowerInvariant().Trim());
                    }
                }
            }
            return servicenamelist;
        }

        public static string GetPIHOMEWithBackSlash()
        {
            var p = GetPIHOMENoBackSlash();
            var separator = Path.DirectorySeparatorChar;
            // If PIHOME is missing, p is null, and the concatenation yields the separator
            // character alone.
            return p + separator;
        }

        public static string GetPIHOMENoBackSlash()
        {
            const int bufsize = 256;
            StringBuilder str = new StringBuilder(bufsize);
            // This reads the file named "pipc.ini", not the setup file held in _SetupIniFullPath.
            int i = GetPrivateProfileString("PIPC", "PIHOME", "UNKNOWN", str, bufsize, "pipc.ini");
            if (String.Compare(str.ToString(), "UNKNOWN", true) != 0)
            {
                // All trailing backslashes are removed, so "D:\PIPC\\" becomes "D:\PIPC".
                return str.ToString().TrimEnd(new [] {'\\'});
            }
            return null;
        }

        public static string[] CommandLineToArgs(String commandLine)
        {
            // This function converts string command line to argument list as Environment.GetCommandLineArgs() would do
            // Environment.GetCommandLineArgs is not appropriate since if our CA is called out-of-proc, it will return args as if we were msiexec.exe
            // Generally we only really need the command line as specified in the parameter, hence this function
            int numargs;
            IntPtr ptrToSplitArgs = CommandLineToArgvW(commandLine, out numargs);
            if (ptrToSplitArgs == IntPtr.Zero)
                throw new System.ComponentModel.Win32Exception();
            try
            {
                // The call returns an array of pointers to Unicode strings. Entry i is read at
                // byte offset i * IntPtr.Size, which is 8 per entry in a 64-bit process.
                var splitArgs = new string[numargs];
                for (int i = 0; i < splitArgs.Length; i++)
                {
                    IntPtr ptrToSplitArg = Marshal.ReadIntPtr(ptrToSplitArgs, i * IntPtr.Size);
                    splitArgs[i] = Marshal.PtrToStringUni(ptrToSplitArg);
                }
                return splitArgs;
            }
            finally
            {
                // The pointer table and the strings come back as one block, so a single free
                // releases all of them, even if the copy loop throws.
                Marshal.FreeHGlobal(ptrToSplitArgs);
            }
        }

        private static string GetRuntimeParameters(string MSIName)
        {
            const int bufSize = 1024;
            StringBuilder str = new StringBuilder(bufSize);
            int i = GetPrivateProfileString("RUNTIME_PARAMETERS", MSIName, "UNKNOWN", str, bufSize, _SetupIniFullPath);
            if (String.Compare(str.ToString(), "UNKNOWN", true) != 0)
            {
                return (str.ToString());
            }
            // A missing entry becomes empty, which makes GetExistingRunParametersNotInList return
            // at once.
            return string.Empty;
        }

        private static string FormatSingleRuntimeParameterForOutput(string MSIName, string ParamName, string ParamValue, Boolean bAllowWhiteSpaceForParamValue)
        {
            string sAdjustedParamValue = ParamValue;

            // A null value is kept as null, which means a bare flag with no "=".
            if(sAdjustedParamValue != null) {
                sAdjustedParamValue = sAdjustedParamValue.Trim();
                // Trailing backslashes and whitespace are stripped in turn until neither remains.
                // For example, " C:\Data\ \ " becomes "C:\Data\ \", then "C:\Data\", then
                // "C:\Data". A backslash left before the closing quote would be read as escaping
                // that quote when the stored line is split again by CommandLineToArgs.
                while (sAdjustedParamValue.EndsWith("\\"))
                {
                    sAdjustedParamValue = sAdjustedParamValue.TrimEnd(new [] {'\\'});
                    sAdjustedParamValue = sAdjustedParamValue.Trim();
                }
            }

            StringBuilder retbldr = new StringBuilder();
            // There are three possible outputs: a null value gives " NAME"; a non-blank value, or
            // any value when blanks are allowed, gives " NAME=\"value\""; a blank value when
            // blanks are not allowed gives an empty string, which drops the parameter.
            if(sAdjustedParamValue == null) {
                retbldr.Append(" ");
                retbldr.Append(ParamName.Trim());
            } else if(!String.IsNullOrWhiteSpace(sAdjustedParamValue) ||
                        bAllowWhiteSpaceForParamValue)
            {
                retbldr.Append(" ");
                retbldr.Append(ParamName.Trim());
                retbldr.Append("=");
                retbldr.Append("\"");
                retbldr.Append(sAdjustedParamValue);
                retbldr.Append("\"");
            } else {
                Logger.LogMessage(String.Format("RUNTIME_PARAMETER for {0} : If {1} exists, it will be removed", MSIName, ParamName));
            }

            string sRet = retbldr.ToString();

            return sRet;
        }

        private static string FormatRuntimeParametersForOutput(string MSIName, List<SetupIniRuntimeParameter> MSIRuntimeParameterList)
        {
            StringBuilder retbldr = new StringBuilder();

            // Parameters are emitted in list order, each with its own leading space from
            // FormatSingleRuntimeParameterForOutput.
            foreach(SetupIniRuntimeParameter SetupIniRuntimeParameter in MSIRuntimeParameterList) {
                retbldr.Append(FormatSingleRuntimeParameterForOutput(MSIName,
                                                                        SetupIniRuntimeParameter.GetVariableName(),
                                                                        SetupIniRuntimeParameter.GetVariableValue(),
                                                                        SetupIniRuntimeParameter.AreBlankValuesAllowed()));
            }

            string sRet = retbldr.ToString();

            return sRet;
        }

        private static string GetExistingRunParametersNotInList(string MSIName, List<SetupIniRuntimeParameter> MSIRuntimeParameterList) {

            // first, go parse the existing RUNTIME_PARAMETER
            // unfortunately, the existing format has a space before
            // every parameter, including the first, and there is no
            // trailing space.
            // there may also be extraneous white space.
            // there may also be extraenous "mixed slashes" which are
            // semantically incorrect - the closing of a double-quoted
            // parameter and the first parameter

            // first try parsing to get the complete list of previous runtime parameters
            string sPrevMSIRuntimeParameter = GetRuntimeParameters(MSIName);
            if(String.IsNullOrWhiteSpace(sPrevMSIRuntimeParameter)) {
                return string.Empty;
            }

            string[] splitargs;
            // This call throws Win32Exception if the split fails. CommandLineToArgvW treats the
            // first token as a program name, which is why the loop starts at 1.
            splitargs = CommandLineToArgs(sPrevMSIRuntimeParameter);

            // next, write a new output format list of runtime parameters
            StringBuilder retbldr = new StringBuilder();

            for(int i = 1; i < splitargs.Count(); i++) {
                string thisarg = splitargs[i];
                if(String.IsNullOrWhiteSpace(thisarg)) {
                    continue;
                }

                // Only an "=" after the first character marks a name=value argument; text such as
                // "=x" goes to the bare-flag branch.
                if(thisarg.IndexOf("=") > 0) {
                    // for now just assume that this is a
                    // quoted parameter - parameter="parameter value"
                    // we'll just preserve the value as it is,
                    // not doing any quotes internal checking
                    // be careful not to throw any exception
                    // if the caller's list already specifies it
                    Boolean chgeParam = false;
                    // Every caller parameter is checked, with no early exit; any single match is
                    // enough to drop the old argument.
                    foreach(SetupIniRuntimeParameter setupiniruntimeparam in MSIRuntimeParameterList) {
                        // Matching is a case-insensitive prefix test on "name=", so only an
                        // existing parameter with the same name is claimed and dropped from the
                        // output.
                        if(thisarg.Trim().ToLowerInvariant().StartsWith(setupiniruntimeparam.GetVariableName().Trim().ToLowerInvariant() + "=", StringComparison.Ordinal)) {
                            chgeParam = true;
                        }
                    }
                    if(!chgeParam)
                    {
                        string[] splitparam;
                        // Splitting on the first '=' only keeps any further '=' in the value.
                        // For "A=x=y" the output is A="x=y".
                        splitparam = thisarg.Split(new char[] {'='}, 2);
                        if(splitparam.Length == 1) {
                            retbldr.Append(FormatSingleRuntimeParameterForOutput(MSIName, splitparam[0], string.Empty, true));
                        } else {
                            // Existing values pass false for blanks, so an old argument "A=" with
                            // an empty value is dropped and logged rather than written as A="".
                            retbldr.Append(FormatSingleRuntimeParameterForOutput(MSIName, splitparam[0], splitparam[1], false));
                        }
                    }
                    else
                    {
                        // The replaced argument is only logged here; its new form has already been
                        // produced by FormatRuntimeParametersForOutput.
                        Logger.LogMessage(string.Format("RUNTIME_PARAMETER for {0} : Altered exisiting parameter. Old value was {1}.", MSIName, thisarg));
                    }
                } else {
                    Boolean chgeParam = false;
                    foreach(SetupIniRuntimeParameter setupiniruntimeparam in MSIRuntimeParameterList) {
                        // A bare flag is dropped only when a caller parameter has the same name,
                        // ignoring case.
                        if(thisarg.Trim().ToLowerInvariant() == setupiniruntimeparam.GetVariableName().Trim().ToLowerInvariant()) {
                            chgeParam = true;
                        }
                    }
                    if(!chgeParam) {
                        // A null value makes FormatSingleRuntimeParameterForOutput emit the flag
                        // alone, without "=" or quotes.
                        retbldr.Append(FormatSingleRuntimeParameterForOutput(MSIName, thisarg, null, false));
                    }
                    else {
                        Logger.LogMessage(string.Format("RUNTIME_PARAMETER for {0} : Altered exisiting parameter. Old value was {1}.", MSIName, thisarg));
                    }
                }
            }

            string sRet = retbldr.ToString();

            return sRet;
        }

        public static void AppendRuntimeParameter(String MSIName, SetupIniRuntimeParameter MSIRuntimeParameter, string sContext)
        {

            List<SetupIniRuntimeParameter> MSIRuntimeParameterList = new List<SetupIniRuntimeParameter>();
            // A single parameter is wrapped in a list so it follows exactly the same
            // merge-and-write path as a batch.
            MSIRuntimeParameterList.Add(MSIRuntimeParameter);

            AppendRuntimeParameters(MSIName, MSIRuntimeParameterList, sContext);
        }

        public static void AppendRuntimeParameters(String MSIName, List<SetupIniRuntimeParameter> MSIRuntimeParameterList, string sContext)
        {
            StringBuilder buildstr = new StringBuilder();

            // the parameter must be quoted because it may have spaces in it and we have to know
            // how to parse it correctly - when we write it out, we add a leading " - but we need
            // to add a trailing " too
            // we also need to preserve any existing parameters on the line
            buildstr.Append("\"");
            buildstr.Append(FormatRuntimeParametersForOutput(MSIName, MSIRuntimeParameterList));
            buildstr.Append(GetExistingRunParametersNotInList(MSIName, MSIRuntimeParameterList));
            buildstr.Append("\"");

            // The result of the write is not checked; the log line below records the intended
            // value either way.
            WritePrivateProfileString("RUNTIME_PARAMETERS", MSIName, buildstr.ToString(), _SetupIniFullPath);
            Logger.LogMessage(String.Format("RUNTIME_PARAMETER for {0} : Value: {1}. Context: {2}", MSIName, buildstr.ToString(), sContext));
        }

        public static List<string> GetSetupModuleNameListWithQbMinusOrQnOnCommandLine()
        {
            List<string> SetupModuleNameList = new List<string>();

            // The bound is re-read from the file on each pass. The method throws if NUM is missing
            // and returns an empty list when NUM is 0.
            for ( int i = 1; i <= GetNumSetupModules(); i++ )
            {
                // This is a plain case-insensitive substring test on the module's command line, so
                // "/qb-" and "/QN" both match, as does any other text containing "qn".
                if ( GetCommandLine(i).IndexOf("qb-", System.StringComparison.InvariantCultureIgnoreCase)>=0  ||
                     GetCommandLine(i).IndexOf("qn", System.StringComparison.InvariantCultureIgnoreCase)>=0  )
                {
                    SetupModuleNameList.Add(GetSetupModule(i));
                }
            }

            return SetupModuleNameList;
        }

        public static string GetSetupModuleFullPath(string shortname)
        {
            // The leading "\" means the short name must start a path segment: "\pibufss.msi"
            // matches "...\pibufss.msi" but not "...\xpibufss.msi".
            String searchpattern = "\\" + shortname;
            for (int i = 1; i <= GetNumSetupModules(); i++)
            {
                if (GetSetupModule(i).IndexOf(searchpattern, System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    // The first matching module wins, and its entry is read from the file a second
                    // time to build the return value.
                    return GetSetupModule(i);
                }
            }
            throw new Exception(String.Format("Failed to get full setup module path for {0}", shortname));
        }

        public static int GetSetupModuleIndex(string shortname)
        {
            String searchpattern = "\\" + shortname;
            for (int i = 1; i <= GetNumSetupModules(); i++)
            {
                if (GetSetupModule(i).IndexOf(searchpattern, System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    // This 1-based index is the key written by DisableInstallationForSetupModule
                    // and DisableAutomaticApplicationShutdownForSetupModule.
                    return i;
                }
            }
            // A name that is not found throws here, using the same message text as
            // GetSetupModuleFullPath.
            throw new Exception(String.Format("Failed to get full setup module path for {0}", shortname));
        }

        public static bool DoesSetupBundleIncludeMsi(string shortname)
        {
            String searchpattern = "\\" + shortname;
            for (int i = 1; i <= GetNumSetupModules(); i++)
            {
                if (GetSetupModule(i).IndexOf(searchpattern, System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            // An absent module returns false instead of throwing, although a missing NUM still
            // throws from GetNumSetupModules.
            return false;
        }


        public static bool DoesSetupBundleIncludePIbufss()
        {

            // The method returns true if either the 32-bit or the x64 package name appears among
            // the setup modules.
            if(DoesSetupBundleIncludeMsi("pibufss.msi") ||
                DoesSetupBundleIncludeMsi("pibufss_x64.msi")) {
                return true;
            }

            return false;
        }

    }
}
