using System.Reflection;
using System.Runtime.InteropServices;

// The attributes the help text (Program.Main, /?) and the About box (frmAbout) read.
[assembly: AssemblyTitle("AFExplorer")]
[assembly: AssemblyDescription("PI System Explorer")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("PI System Explorer")]
[assembly: AssemblyCopyright("Copyright (c) the authors")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("2.10.0.0")]
[assembly: AssemblyFileVersion("2.10.0.0")]
[assembly: AssemblyProductVersion("2.10")]
[assembly: AssemblyBuildLabel("")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Explorer.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("NotificationsUI.Tests")]
