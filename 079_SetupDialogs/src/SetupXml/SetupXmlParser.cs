using System;
using System.Collections.Generic;
using System.Linq;

namespace SetupDialogs.SetupXml
{
    /// <summary>
    /// Matches the modules chosen for this deployment against the module elements of
    /// SetupWizardXml. From the matches it collects the module list, the service actions and the
    /// in-use file checks. All three are built once, here in the constructor.
    /// </summary>
    public class SetupXmlParser
    {
        /// <summary>
        /// Filled in the order of the modules passed to the constructor, not the order of the xml.
        /// The same list object is returned on every call, so a caller that changes it changes the
        /// parser's state.
        /// </summary>
        public List<InstallModuleInfo> ModulesToBeInstalledOrUpgraded
        {
            get { return _setupModulesToBeInstalledOrUpgraded; }
        }

        /// <summary>
        /// Constructor. Initializes a new instance of the SetupXmlParser class
        /// </summary>
        /// <param name="setupModulesToBeInstalledOrUpgraded">MSI modules giving the top level structure of the deployment.
        /// Order of modules in this list specifies the order of modules as per the deployment</param>
        /// <exception cref="System.Exception"></exception>
        public SetupXmlParser(IEnumerable<SetupIniModule> setupModulesToBeInstalledOrUpgraded)
        {
            // Note: Variables are parsed once and returned from GeMSIVariables
            // Code of Conduct: No row and column index into SetupWizardXml.xml to get variables. 
            // The order of variables in .xml does not permit this

            // Service action lists are parsed once and returned from GetServiceActionLists
            // Code of convenience: As opposed to variables,
            // service action lists can be returned in the order they are present in the .xml


            // Read and perform preliminary validation of the file
            var xml = SetupWizardXml.ReadXML();
            // Throws before any module is matched, so a malformed file never yields a partial
            // module list.
            DoPostXmlParseValidation(xml);

            // The outer loop over deployment modules keeps deployment order in the result. A
            // deployment module with no matching xml element adds nothing.
            foreach (var setupIniModuleinList in setupModulesToBeInstalledOrUpgraded)
            {
                foreach (var moduleelement in xml.ModuleList)
                {
                    // If we are indeed going to install this msi inside the .iss, then set it up now
                    if (setupIniModuleinList.ContainsNameOrUpgradeCode(moduleelement.Id))
                    {
                        Logger.LogMessage($"Processing MSI {moduleelement.Id}");
                        // Each deployment module is added at most once, because of the break after
                        // its first matching xml element. An xml element matched by two deployment
                        // modules is added once for each.
                        _setupModulesToBeInstalledOrUpgraded.Add(new InstallModuleInfo(setupIniModuleinList, moduleelement));

                        // Process service elements
                        foreach (var se in moduleelement.ServiceList)
                        {
                            // Conditions are evaluated now, once. A service action whose condition
                            // is false here is never kept, even if the condition would hold later.
                            if (se.CheckCondition())
                            {
                                m_ServiceElementList.Add(se);
                            }
                        }

                        // Process in-use check elements
                        foreach (var iu in moduleelement.InUseCheckList)
                        {
                            if (iu.CheckCondition())
                            {
                                // Process checks for files whose names are GUIDS.
                                // Only add them to the inUse checklist if the MSI version is greater than the installed version
                                if (iu.IsPathComponentGuid())
                                {
                                    // A GUID path is resolved through the installed component of
                                    // this module's upgrade code. An empty or whitespace result
                                    // adds no check at all for this element.
                                    string componentInstalledPath = MSIHelper.GetComponentPath(setupIniModuleinList.UpgradeCode, iu.Path, setupIniModuleinList.GetSetupModuleFullPath());
                                    if (!string.IsNullOrWhiteSpace(componentInstalledPath))
                                    {
                                        // Null when the installed file has no version resource,
                                        // and that case always adds the check.
                                        Version installedVersion = MSIHelper.GetFileVersionFromInstalledComponentPath(componentInstalledPath);

                                        Version msiVersion;
                                        try
                                        {
                                            // The file is looked up in the setup module by bare
                                            // file name only, not by folder.
                                            msiVersion = MSIHelper.GetFileVersionFromMSI(setupIniModuleinList.GetSetupModuleFullPath(), System.IO.Path.GetFileName(componentInstalledPath));
                                        }
                                        catch (Exception)
                                        {
                                            Logger.LogMessage($"file-in-use check will be SKIPPED for {componentInstalledPath} because {System.IO.Path.GetFileName(componentInstalledPath)} was not found in setup module {setupIniModuleinList.GetSetupModuleFullPath()}");
                                            // Skips only this in-use element; the module's
                                            // remaining elements are still processed.
                                            continue;
                                        }

                                        if ((installedVersion == null) || (msiVersion > installedVersion))
                                        {
                                            // Add the file to the in-use check list
                                            string reason = (installedVersion == null) ? "the installed file has no version resource" : $"the MSI version ({msiVersion.ToString()}) is greater than the installed version ({installedVersion.ToString()})";
                                            Logger.LogMessage($"file-in-use check will be done for {componentInstalledPath} because {reason}");
                                            CheckAddToInUseCheckList(componentInstalledPath);
                                        }
                                        else
                                        {
                                            Logger.LogMessage($"file-in-use check will be SKIPPED for {componentInstalledPath} because the MSI version ({msiVersion.ToString()}) is not greater than the installed version ({installedVersion.ToString()})");
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-GUID paths, including file masks, are added as written,
                                    // only lower-cased.
                                    CheckAddToInUseCheckList(iu.Path);
                                }
                            }
                        }

                        // Break out of the innermost for loop
                        // because the Xml moduleElement has been processed
                        break;
                    }
                }
            }
        }

        public List<ServiceElement> GetServiceActionLists()
        {
            // Returns the live list, not a copy.
            return m_ServiceElementList;
        }

        public List<string> GetInUseCheckList()
        {
            // Returns the live list, not a copy; entries are lower-case and unique.
            return m_InUseCheckList;
        }

        /// <summary>
        /// Check if an MSI will be installed or upgraded.
        /// </summary>
        /// <param name="xmlModuleId">MSI ID/List.Name</param>
        /// <returns></returns>
        public bool IsModuleBeingInstalledOrUpgraded(string xmlModuleId) 
        {
            // Case-insensitive match on the xml module Id. True only for modules matched in the
            // constructor.
            return _setupModulesToBeInstalledOrUpgraded.Any(node => String.Compare(node.SetupXmlModuleInfo.Id, xmlModuleId, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Results are cached per type on the first call. Later calls with the same type return
        /// that first list, even when wizard or parent differ.
        /// </summary>
        public List<MSIVariableViewModel> GeMSIVariables(WizardViewModel wizard, MSIVariableListViewModel MSIVariableParent, MSIVariableViewModel.KnownVariableType type)
        {
            if (!m_MSIVariableDictionary.ContainsKey(type))
            {
                m_MSIVariableDictionary.Add(type, GeMSIVariablesInternal(wizard, MSIVariableParent, type));
            }

            return m_MSIVariableDictionary[type];
        }

        private List<MSIVariableViewModel> GeMSIVariablesInternal(WizardViewModel wizard, MSIVariableListViewModel parentlist, MSIVariableViewModel.KnownVariableType type)
        {
            Logger.LogMessage($"<<<MSI VARIABLES>>> Checking for MSI variables for view with description: \"{parentlist.ViewDescription}\"");

            // Keyed by lower-cased variable name, so a variable defined under several modules
            // appears once. The first module in deployment order wins.
            Dictionary<string, MSIVariableViewModel> temp = new Dictionary<string, MSIVariableViewModel>();

            foreach (var installModule in _setupModulesToBeInstalledOrUpgraded)
            {
                foreach (var variableElement in installModule.SetupXmlModuleInfo.VariableList)
                {
                    if (variableElement.CheckCondition())
                    {
                        // A view model is created for every variable whose condition holds,
                        // including those the type filter then drops.
                        var listitem = new MSIVariableViewModel( new MSIVariableViewModel.VariableData(
                                                                installModule.SetupIniModuleInfo.Name,
                                                                variableElement.Name,
                                                                variableElement.MSIProperty,
                                                                installModule.SetupIniModuleInfo.GetInstallationType() == SetupIniModule.TypeEnum.Upgrade ? MSIVariableViewModel.InstallationTypeEnum.Upgrade : MSIVariableViewModel.InstallationTypeEnum.NewInstall)
                                                                , parentlist, wizard);

                        // A variable of another type never claims its name, so a later same-named
                        // variable of the requested type is still added.
                        if (!temp.ContainsKey(variableElement.Name.ToLowerInvariant()) && (listitem.IsKnownVariableType(type)))
                        {
                            temp.Add(variableElement.Name.ToLowerInvariant(), listitem);
                        }
                    }
                }
            }

            Logger.LogMessage($"<<<MSI VARIABLES>>>. Found {temp.Values.ToList().Count} MSI variables for view with description: \"{parentlist.ViewDescription}\"");
            return temp.Values.ToList();
        }

        /// <summary>
        /// Validations that are done after the xml file has been parsed and the data structure built
        /// </summary>
        /// <param name="xml"></param>
        void DoPostXmlParseValidation(SetupWizardXml xml)
        {
            // Validation
            if (xml.ModuleList.Count == 0)
            {
                // An empty module list is an error, not an empty result.
                throw new Exception(string.Format("No MSI elements were defined in {0}", SetupWizardXml.GetFileName()));
            }

            foreach (var msi in xml.ModuleList)
            {
                if (msi.Id == null)
                {
                    throw new Exception(string.Format("Error. Null msi.Name detected in {0}", SetupWizardXml.GetFileName()));
                }
                // Each module must define at least one of the four lists; a module with only
                // features passes.
                if ((msi.ServiceList.Count == 0) && (msi.InUseCheckList.Count == 0) && (msi.VariableList.Count == 0) && (msi.FeatureList.Count == 0))
                {
                    throw new Exception(string.Format("No service actions, in-use-check actions, MSI variable, or feature were defined for node {0} ({1})", msi.Id, SetupWizardXml.GetFileName()));
                }

                foreach (var serviceelement in msi.ServiceList)
                {
                    if (serviceelement.NameMask == null)
                    {
                        throw new Exception(string.Format("Error. Null serviceelement.NameMask detected under MSI element {0} in {1}", msi.Id, SetupWizardXml.GetFileName()));
                    }
                }

                foreach (var inuseelement in msi.InUseCheckList)
                {
                    if (inuseelement.Path == null)
                    {
                        throw new Exception(string.Format("Error. Null InUseCheckList.Path detected under MSI element {0} in {1}", msi.Id, SetupWizardXml.GetFileName()));
                    }
                }

                foreach (var variableElement in msi.VariableList)
                {
                    if (variableElement.Name == null)
                    {
                        throw new Exception(string.Format("Error. Null variable.Name detected under MSI element {0} in {1}", msi.Id, SetupWizardXml.GetFileName()));
                    }

                    if (variableElement.MSIProperty == null)
                    {
                        throw new Exception(string.Format("Error. Null variable.MSIProperty detected under MSI element {0} in {1}", msi.Id, SetupWizardXml.GetFileName()));
                    }
                }
            }
        }

        /// <summary>
        /// Add the passed-in string to the list of files to be checked for being InUse
        /// </summary>
        /// <param name="sPath">Path to file, or file masks</param>
        private void CheckAddToInUseCheckList(string sPath)
        {
            // Ensure no duplicates get into the list. Case-insensitive examination
            if (!m_InUseCheckList.Contains(sPath.ToLowerInvariant()))
            {
                // Stored lower-cased, so the duplicate test above compares lower-cased forms.
                // "C:\A.dll" and "c:\a.dll" become one entry.
                m_InUseCheckList.Add(sPath.ToLowerInvariant());
            }
        }


        // List of modules for which MSIs will be installed
        private readonly List<InstallModuleInfo> _setupModulesToBeInstalledOrUpgraded = new List<InstallModuleInfo>();

        // List of actions to perform on NT Services before and after the installation is started
        private readonly List<ServiceElement> m_ServiceElementList = new List<ServiceElement>();

        // List of files for which we have to make sure they aren't in-use
        private readonly List<string> m_InUseCheckList = new List<string>();

        // This is a lookup list containing all the MSI variables in the module. Is is a simple performance optimization and is safe for multiple enumerations
        private Dictionary<MSIVariableViewModel.KnownVariableType, List<MSIVariableViewModel>> m_MSIVariableDictionary = new Dictionary<MSIVariableViewModel.KnownVariableType, List<MSIVariableViewModel>>();
    }
}
