using System;
using System.Windows.Forms;
using System.ServiceProcess;

namespace OSIsoft.PISDKControls
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      // These calls must run before any window is created. SetCompatibleTextRenderingDefault
      // throws once a window exists.
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      Form f = new BufferingSetupForm();

      Application.Run(f);
    }
  }
}
