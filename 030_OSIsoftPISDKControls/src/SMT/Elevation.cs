/*
 * Relaunches the running program with administrator rights when it needs them. RestartAsAdmin
 * checks the Windows version and the current role, then asks the user through a TaskDialog. On
 * consent it calls LaunchElevatedProcess with the entry assembly's path and the runas verb.
 * RestartSMTAsAdmin builds the command-line arguments and the dialog text for that call. A true
 * result tells the caller to carry on in this process, and false tells it to stop.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OSISoft.PISDKDiagnostics;

namespace OSIsoft.PISDKControls.SMT
{
    public static class Elevation
    {
        /// <summary>
        /// Returns true before Windows major version 6, when already in the Administrators role, or
        /// when the elevated launch fails. Returns false when the user picks anything but the first
        /// option, or when the launch succeeds.
        /// </summary>
        public static bool RestartAsAdmin(System.Windows.Forms.Form FormToClose, string WindowTitle, string MainInstructions,string Option1, string Option2, string Arguments)
        {
            //Determine the OS, only show for Vista or higher.
            if ((Environment.OSVersion.Version.Major >= 6) && !IsAdmin())
            {
               
                TaskDialog taskDialog = new TaskDialog();
                taskDialog.WindowTitle = WindowTitle;
                taskDialog.MainIcon = TaskDialogIcon.Shield;
                taskDialog.MainInstruction = MainInstructions;
                taskDialog.CommonButtons = TaskDialogCommonButtons.Cancel;
                taskDialog.PositionRelativeToWindow = true;
                List<TaskDialogButton> tmpData = new List<TaskDialogButton>(2);
                TaskDialogButton button1 = new TaskDialogButton(101, Option1);
                TaskDialogButton button2 = new TaskDialogButton(102, Option2);
                tmpData.Add(button1);
                tmpData.Add(button2);
                taskDialog.Buttons = tmpData.ToArray();
                taskDialog.UseCommandLinks = true;
                // Button 102, the second option, is the default, so pressing Enter does not
                // restart.
                taskDialog.DefaultButton = 102;
                
                if (taskDialog.Show(FormToClose) == 101)
                {
                    System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
                    IntPtr ownerHandle = FormToClose != null ? FormToClose.Handle : IntPtr.Zero;
                    if (LaunchElevatedProcess(ownerHandle, assembly.ManifestModule.FullyQualifiedName, Arguments))
                    {
                        // Exit is called only when a form was given. With a null form the new
                        // process starts and this one keeps running, while false still tells the
                        // caller to stop.
                        if (FormToClose != null)
                        {
                            System.Windows.Forms.Application.Exit();
                        }
                        return false;
                    }
                    else
                        return true;
                }
                else
                {
                    //User clicked Cancel
                    return false;
                }
            }
            else 
                return true;
        }

        public static bool RestartSMTAsAdmin(System.Windows.Forms.Form AppToClose, string Plugin, List<string> SelectedServers)
        {
            StringBuilder sb = new StringBuilder();

            if (!String.IsNullOrEmpty(Plugin))
            {
                // Example: plugin Points with servers A and B gives -startupplugin "Points"
                // -startupservers A B. With no plugin, the string starts with a space.
                sb.AppendFormat("-startupplugin \"{0}\"", Plugin);
            }
            if (SelectedServers != null && SelectedServers.Count > 0)
            {
                sb.Append(" -startupservers");
                foreach (string srv in SelectedServers)
                {
                    sb.AppendFormat(" {0}", srv);
                }
            }
           
            return RestartAsAdmin(AppToClose, "PI System Management Tools", "This task requires PI-SMT to have elevated permissions.",
                "Restart under different credentials\nSaves the current state and then restarts PI-SMT. You will be prompted to change your user account.",
                "Cancel the task and return to PI-SMT", sb.ToString());
   

        }
    
        //LaunchElevatedProcess wraps the Process.Start call in a try/catch block, and returns the result.
        public static bool LaunchElevatedProcess(IntPtr Handle, string FullyQualifiedName, string Arguments)
        {   //use RunAs verb to execute the specified executable file with the specified arguments, elevated        
            string Folder = string.Empty;
            string File = string.Empty;

            // Splits at the last backslash, so C:\Apps\smt.exe gives folder C:\Apps and file
            // smt.exe. A path with no backslash leaves both empty, and a trailing backslash leaves
            // the file empty.
            if (FullyQualifiedName.Contains("\\"))
            {
                int split = FullyQualifiedName.LastIndexOf('\\');
                Folder = FullyQualifiedName.Substring(0, split);
                if (FullyQualifiedName.Length > (split + 1))
                    File = FullyQualifiedName.Substring(split + 1);
            }

            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
            // UseShellExecute must be true for the runas verb to take effect, and with it Windows
            // shows the elevation prompt.
            psi.UseShellExecute = true;
            psi.WorkingDirectory = Folder;
            psi.FileName = File;
            psi.Verb = "runas";
            psi.Arguments = Arguments;
            psi.ErrorDialog = true;
            psi.ErrorDialogParentHandle = Handle;
            
            // Any exception from Process.Start gives false, including the one raised when the user
            // declines the elevation prompt.
            try
            {
                System.Diagnostics.Process.Start(psi);
                return true;
            }
            catch{ return false; }
           
        }

        public static bool IsAdmin()
        {
            System.Security.Principal.WindowsIdentity id = System.Security.Principal.WindowsIdentity.GetCurrent();
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(id);
            // Under UAC, a non-elevated process of an administrator account is normally not
            // reported in this role, so the dialog still appears for such users.
            return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }
    }
}
