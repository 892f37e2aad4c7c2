/*
 * Loads the wizard's XML configuration into one object per MSI element, each holding lists of
 * service, in-use check, variable and feature entries, and pairs those entries with the setup
 * modules of the kit. Every entry carries a raw Condition, which CheckCondition later resolves
 * against the bitness of the operating system. Service entries turn their masks into regular
 * expressions and match them against the services installed now. SetupIniModule identifies a
 * module by its file name and upgrade code, which is what an xml Id is compared with, and
 * InstallModuleInfo holds one module from each side together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Xml.Linq;

namespace SetupDialogs.SetupXml
{
    /// <summary>
    /// SetupWizardXml.xml beside the wizard: one MSI element per setup module with the service
    /// actions, in-use checks, MSI variables and features of that module.
    /// &lt;SetupWizard&gt;&lt;MSI Id="..."&gt;&lt;Service NameMask="..." Action="WizardStops|MSIStops|WizardEnusuresStarted" /&gt;
    /// &lt;InUseCheck Path="..." /&gt;&lt;Variable Name="..." MSIProperty="..." /&gt;&lt;Feature Name="..." /&gt;&lt;/MSI&gt;&lt;/SetupWizard&gt;
    /// Every element may carry a Condition (VersionNT64 or NOT VersionNT64).
    /// </summary>
    public class SetupWizardXml
    {
        /// <summary>
        /// The list is created with the object, so a file without MSI elements leaves it empty
        /// rather than null.
        /// </summary>
        public List<ModuleElement> ModuleList { get; } = new List<ModuleElement>();

        public static string GetFileName()
        {
            return Path.Combine(PathHelper.GetWizardPath(), "SetupWizardXml.xml");
        }

        public static SetupWizardXml ReadXML()
        {
            var xml = new SetupWizardXml();
            // XDocument.Load throws if the file is missing or malformed, and nothing here catches
            // it. Only direct children of the root named exactly "MSI" are read, since XML names
            // are case-sensitive.
            foreach (var msi in XDocument.Load(GetFileName()).Root.Elements("MSI"))
            {
                // Casting a missing attribute to string gives null, so Id, NameMask, Path, Name
                // and the other fields can each be null.
                var module = new ModuleElement { Id = (string)msi.Attribute("Id") };
                // A missing Action defaults to WizardStops. Parsing ignores case and accepts
                // comma-separated names, so "WizardStops, MSIStops" becomes 3, while an unknown
                // name throws ArgumentException.
                module.ServiceList.AddRange(msi.Elements("Service").Select(e => new ServiceElement
                {
                    NameMask = (string)e.Attribute("NameMask"),
                    Action = (ServiceElement.ActionFlags)Enum.Parse(typeof(ServiceElement.ActionFlags), (string)e.Attribute("Action") ?? "WizardStops", true),
                    Condition = (string)e.Attribute("Condition"),
                }));
                // Conditions are stored as written and not evaluated here, so the lists also
                // contain entries that do not apply on this machine.
                module.InUseCheckList.AddRange(msi.Elements("InUseCheck").Select(e => new InUseCheckElement { Path = (string)e.Attribute("Path"), Condition = (string)e.Attribute("Condition") }));
                module.VariableList.AddRange(msi.Elements("Variable").Select(e => new VariableElement { Name = (string)e.Attribute("Name"), MSIProperty = (string)e.Attribute("MSIProperty"), Condition = (string)e.Attribute("Condition") }));
                module.FeatureList.AddRange(msi.Elements("Feature").Select(e => new FeatureElement { Name = (string)e.Attribute("Name"), Condition = (string)e.Attribute("Condition") }));
                xml.ModuleList.Add(module);
            }
            return xml;
        }
    }

    public class ModuleElement
    {
        public string Id;
        /// <summary>
        /// The list references are readonly and fixed when the object is created. ReadXML only
        /// fills them.
        /// </summary>
        public readonly List<ServiceElement> ServiceList = new List<ServiceElement>();
        public readonly List<InUseCheckElement> InUseCheckList = new List<InUseCheckElement>();
        public readonly List<VariableElement> VariableList = new List<VariableElement>();
        public readonly List<FeatureElement> FeatureList = new List<FeatureElement>();
    }

    public abstract class ConditionalElement
    {
        public string Condition;

        /// <summary>True without a condition; VersionNT64 holds on a 64-bit system, NOT VersionNT64 on a 32-bit one.</summary>
        public bool CheckCondition()
        {
            if (string.IsNullOrWhiteSpace(Condition))
            {
                return true;
            }
            // Surrounding spaces are trimmed and case is ignored, so " versionnt64 " matches. Any
            // other text, such as "VersionNT64 AND X", is logged and counts as not applying.
            string condition = Condition.Trim();
            if (string.Equals(condition, "VersionNT64", StringComparison.OrdinalIgnoreCase))
            {
                return Environment.Is64BitOperatingSystem;
            }
            if (string.Equals(condition, "NOT VersionNT64", StringComparison.OrdinalIgnoreCase))
            {
                return !Environment.Is64BitOperatingSystem;
            }
            Logger.LogMessage("Unknown condition {0}: element skipped", condition);
            return false;
        }
    }

    public class ServiceElement : ConditionalElement
    {
        [Flags]
        public enum ActionFlags
        {
            /// <summary>
            /// The values are distinct powers of two, so one Action can combine several, for
            /// example 5 for WizardStops and WizardEnusuresStarted together.
            /// </summary>
            WizardStops = 1,
            MSIStops = 2,
            WizardEnusuresStarted = 4
        }

        public string NameMask;
        public ActionFlags Action;

        /// <summary>Names of the services of this machine matching the masks (* and ?) of the elements with the action.</summary>
        public static IEnumerable<string> GetServiceNameList(ActionFlags action, List<ServiceElement> elements)
        {
            return GetServiceList(action, elements).Select(s => s.ServiceName);
        }

        public static IEnumerable<ServiceController> GetServiceList(ActionFlags action, List<ServiceElement> elements)
        {
            // An element qualifies when its Action shares any bit with the requested action. The
            // mask "PI*" escapes to "PI\*" and becomes "^PI.*$", while "?" matches exactly one
            // character. The anchors force a whole-name match, and a null NameMask makes
            // Regex.Escape throw.
            var masks = elements.Where(e => (e.Action & action) != 0)
                .Select(e => new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(e.NameMask).Replace("\\*", ".*").Replace("\\?", ".") + "$",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase)).ToList();
            // With no qualifying mask, the services are never listed at all.
            if (masks.Count == 0)
            {
                return Enumerable.Empty<ServiceController>();
            }
            // ToList takes a snapshot of the services at call time. Conditions are not checked
            // here, so filtering by CheckCondition has to happen before the list is passed in.
            return ServiceController.GetServices().Where(s => masks.Any(m => m.IsMatch(s.ServiceName))).ToList();
        }
    }

    public class InUseCheckElement : ConditionalElement
    {
        public string Path;

        /// <summary>A path written as a component GUID ({...}) names an installed component.</summary>
        public bool IsPathComponentGuid()
        {
            Guid guid;
            // Format "B" requires braces. "{0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0}" parses as a
            // GUID, while the same digits without braces, or a file path, are treated as a path.
            return Guid.TryParseExact(Path, "B", out guid);
        }
    }

    public class VariableElement : ConditionalElement
    {
        public string Name;
        public string MSIProperty;
    }

    public class FeatureElement : ConditionalElement
    {
        public string Name;
    }

    /// <summary>A setup module of the kit (SETUPMODULES of pisetup.ini).</summary>
    public class SetupIniModule
    {
        public enum TypeEnum
        {
            Install,
            Upgrade
        }

        private readonly string m_FullPath;

        public SetupIniModule(string fullPath)
        {
            m_FullPath = fullPath;
            // Name is the text after the last separator, so "D:\kit\Setup\x.msi" gives "x.msi".
            // With no separator, LastIndexOfAny returns -1 and the whole string is kept.
            Name = fullPath.Substring(fullPath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            // The upgrade code is looked up once, here. It may be null, which the members below
            // check for.
            UpgradeCode = SetupIniHelper.GetUpgradeCodeForModule(Name);
        }

        public string Name { get; }

        public string UpgradeCode { get; }

        public string GetSetupModuleFullPath()
        {
            return m_FullPath;
        }

        /// <summary>Whether an xml module Id names this module, by file name (with or without .msi) or upgrade code.</summary>
        public bool ContainsNameOrUpgradeCode(string id)
        {
            // For Name "x.msi", both "x" and "X.MSI" match. The upgrade code is compared as text,
            // so braces must match how it was read.
            return string.Equals(id, Name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(id, Path.GetFileNameWithoutExtension(Name), StringComparison.OrdinalIgnoreCase)
                || (UpgradeCode != null && string.Equals(id, UpgradeCode, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Upgrade when a product of the module's upgrade code is installed.</summary>
        public TypeEnum GetInstallationType()
        {
            // The installed products are queried again on every call, so the result follows
            // installs made since the object was built.
            if (UpgradeCode != null && MSIHelper.GetInstalledProductCodeList(UpgradeCode).Count > 0)
            {
                return TypeEnum.Upgrade;
            }
            return TypeEnum.Install;
        }
    }

    public class InstallModuleInfo
    {
        /// <summary>
        /// Both sides are stored exactly as given, with no null checks or consistency checks
        /// between them.
        /// </summary>
        public InstallModuleInfo(SetupIniModule setupIniModule, ModuleElement setupXmlModule)
        {
            SetupIniModuleInfo = setupIniModule;
            SetupXmlModuleInfo = setupXmlModule;
        }

        public SetupIniModule SetupIniModuleInfo { get; }

        public ModuleElement SetupXmlModuleInfo { get; }
    }
}
