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
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Explorer.Tests, PublicKey=002400000480000094000000060200000024000052534131000400000100010011cc7c4a7945aeeba555a326a43068ab0a9800341cbd1d3988b595a34a50eb50b8ae6fe84b50d6cad00127833d310b514e9ae22ebbef7c12da6132ee537ce3c587674e79c62c879e4c75ff31e4cdcf8b08df826546cf3b72f0ec4c29961fb2c2a0db420b8c01a007d14ab63c2a524464bdaf39003ab4495d496cf6e76be9438b")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("NotificationsUI.Tests, PublicKey=002400000480000094000000060200000024000052534131000400000100010011cc7c4a7945aeeba555a326a43068ab0a9800341cbd1d3988b595a34a50eb50b8ae6fe84b50d6cad00127833d310b514e9ae22ebbef7c12da6132ee537ce3c587674e79c62c879e4c75ff31e4cdcf8b08df826546cf3b72f0ec4c29961fb2c2a0db420b8c01a007d14ab63c2a524464bdaf39003ab4495d496cf6e76be9438b")]
