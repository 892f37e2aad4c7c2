// The window's saved placement and options (MainWindow.xaml.cs reads and saves them); no copy of this class came
// with the program. Defaults: the window's size in MainWindow.xaml and the command line's defaults.
namespace OSIsoft.AF.Diagnostics.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double WindowTop
        {
            get { return ((double)(this["WindowTop"])); }
            set { this["WindowTop"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double WindowLeft
        {
            get { return ((double)(this["WindowLeft"])); }
            set { this["WindowLeft"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public double WindowHeight
        {
            get { return ((double)(this["WindowHeight"])); }
            set { this["WindowHeight"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("900")]
        public double WindowWidth
        {
            get { return ((double)(this["WindowWidth"])); }
            set { this["WindowWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.WindowState WindowState
        {
            get { return ((global::System.Windows.WindowState)(this["WindowState"])); }
            set { this["WindowState"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AFGetTrace")]
        public string Provider
        {
            get { return ((string)(this["Provider"])); }
            set { this["Provider"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public byte Level
        {
            get { return ((byte)(this["Level"])); }
            set { this["Level"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public long Keywords
        {
            get { return ((long)(this["Keywords"])); }
            set { this["Keywords"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableAF
        {
            get { return ((bool)(this["EnableAF"])); }
            set { this["EnableAF"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnablePI
        {
            get { return ((bool)(this["EnablePI"])); }
            set { this["EnablePI"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LogFile
        {
            get { return ((string)(this["LogFile"])); }
            set { this["LogFile"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double LogFileMaxSize
        {
            get { return ((double)(this["LogFileMaxSize"])); }
            set { this["LogFileMaxSize"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AppendLogFile
        {
            get { return ((bool)(this["AppendLogFile"])); }
            set { this["AppendLogFile"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Timeout
        {
            get { return ((int)(this["Timeout"])); }
            set { this["Timeout"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProcessID
        {
            get { return ((string)(this["ProcessID"])); }
            set { this["ProcessID"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ThreadID
        {
            get { return ((string)(this["ThreadID"])); }
            set { this["ThreadID"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Mask
        {
            get { return ((string)(this["Mask"])); }
            set { this["Mask"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MaskPID
        {
            get { return ((string)(this["MaskPID"])); }
            set { this["MaskPID"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MaskTID
        {
            get { return ((string)(this["MaskTID"])); }
            set { this["MaskTID"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NoHeader
        {
            get { return ((bool)(this["NoHeader"])); }
            set { this["NoHeader"] = value; }
        }
    }
}
