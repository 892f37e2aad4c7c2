using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace OSIsoft.AF.UI
{
   /// <summary>
   /// Support to show help topics, search help topics, and get the help file for the AF SDK.
   /// </summary>
   // ReSharper disable InconsistentNaming
   public static class AFHelp
   // ReSharper restore InconsistentNaming
   {
      #region External methods

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Displays a file using the HTML Help system.
      /// </summary>
      /// <param name="handle">Parent window handle.</param>
      /// <param name="file">HTML Help file name and optional buffer window name.</param>
      /// <param name="command">Command indicating how to display the HTML Help file.</param>
      /// <param name="dwData">Command-specific data.</param>
      // ReSharper disable IdentifierTypo
      // ReSharper disable InconsistentNaming
      [DllImport("hhctrl.ocx", CharSet = CharSet.Unicode, EntryPoint = "HtmlHelp")]
      [return: MarshalAs (UnmanagedType.U1)]
      private static extern bool HtmlHelpNative (IntPtr handle, string file, Int32 command, string dwData);

      // Where the HTML Help system is not installed (hhctrl.ocx missing, as on Mono) help is not shown.
      private static bool HtmlHelp (IntPtr handle, string file, Int32 command, string dwData)
      {
         try { return HtmlHelpNative (handle, file, command, dwData); }
         catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException) { return false; }
      }
      // ReSharper restore InconsistentNaming

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Displays a file using the HTML Help system.
      /// </summary>
      /// <param name="handle">Parent window handle.</param>
      /// <param name="file">HTML Help file name and optional buffer window name.</param>
      /// <param name="command">Command indicating how to display the HTML Help file.</param>
      /// <param name="dwData">Command-specific data.</param>
      // ReSharper restore InconsistentNaming
      [DllImport ("hhctrl.ocx", CharSet = CharSet.Unicode, EntryPoint = "HtmlHelp")]
      [return: MarshalAs (UnmanagedType.U1)]
      private static extern bool HtmlHelpNative (IntPtr handle, string file, Int32 command, Int32 dwData);

      private static bool HtmlHelp (IntPtr handle, string file, Int32 command, Int32 dwData)
      {
         try { return HtmlHelpNative (handle, file, command, dwData); }
         catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException) { return false; }
      }
      // ReSharper restore IdentifierTypo

      #endregion

      #region Constants

      private const Int32 HH_DISPLAY_TOPIC = 0;
      private const Int32 HH_DISPLAY_TOC = 1;
      private const Int32 HH_DISPLAY_INDEX = 2;
      private const Int32 HH_DISPLAY_SEARCH = 3;
      private const Int32 HH_HELP_CONTEXT = 15;

      private const string
         ksHelpFile = "AF.chm";

      private const string
         ksAFSDKHelpFile = "AFSDK.chm";

      private const string
         ksPIPCSubDirectory = "PIPC";

      private const string
         ksHelpSubDirectory = "Help";

      #endregion

      /// <summary>
      /// Resolved paths are cached for the life of the process. A help file installed or moved
      /// later is not picked up until restart.
      /// </summary>
      private static string sResolvedHelpFile;
      private static string sResolvedAFSDKHelpFile;

      // ---------------------------------------------------------------------------------------------
      private static string ProgramFilesX86FolderPath
      {
         get
         {
            // IntPtr.Size is 8 only in a 64-bit process, which reads the ProgramFiles(x86)
            // variable. A 32-bit process on 64-bit Windows already gets the x86 folder from
            // SpecialFolder.ProgramFiles.
            if (IntPtr.Size == 8)
            {
               // 64 bit OS
               return Environment.GetEnvironmentVariable ("ProgramFiles(x86)");
            }
            else
            {
               // 32 bit OS
               return Environment.GetFolderPath (Environment.SpecialFolder.ProgramFiles);
            }
         }
      }

      // -------------------------------------------------------------------------------------------------
      /// <summary>
      /// Searches for the path to a file installed with the PI System.
      /// </summary>
      /// <remarks>In this context, file is in the same directory as AF.chm.</remarks>
      /// <param name="baseFileName">A base file name to look for.</param>
      /// <returns>Full path file name to file in a PI Help directory or the base file name if the search fails.</returns>
      // -------------------------------------------------------------------------------------------------
      public static string FindHelpFile (string baseFileName)
      {
         // The search order is PIHOME\Help, then the x86 Program Files PIPC\Help folder, then the
         // bare file name. Each directory is searched by culture through FindHelpFileInDirectory.
         string helpFileFullPath = string.Empty;

         try
         {
            // First check if the PIHOME environment variable is defined, if so look in the help path beneath it 
            string pihomeEnvironmentVariable = Environment.GetEnvironmentVariable ("PIHOME");
             
            // If like us, they redirect their install "temp" directory to be a different drive, sometimes a
            // "secondary", drive - they might put PIHOME there and not install in the "program files" directory.
            if (!String.IsNullOrEmpty (pihomeEnvironmentVariable))
            {
               if (Directory.Exists (pihomeEnvironmentVariable))
               {
                  helpFileFullPath =
                  	FindHelpFileInDirectory (Path.Combine (pihomeEnvironmentVariable, 
                  	                                      	ksHelpSubDirectory), baseFileName);
               }
            }

            // FindHelpFileInDirectory returns an empty string on a miss, so an empty path here
            // means PIHOME was unset or missing, or it held no matching file.
            if (String.IsNullOrEmpty (helpFileFullPath) || (!File.Exists (helpFileFullPath)))
            {
               // In the past PIHOME was defined as the PIPC subdirectory, but since 2009 the installation is
               // everything is installed in a "PIPC" and PIHOME is the root install directory.
               // First look to see if PIPC exists - and if so use it.
               // If that fails try looking in the "Program Files" or "Program Files (x86)" path instead
               string folderPath = ProgramFilesX86FolderPath;

               if (!String.IsNullOrEmpty (folderPath))
               {
                  if (Directory.Exists (folderPath))
                  {
                     string pipcDirectory = Path.Combine (folderPath, ksPIPCSubDirectory);

                     if (Directory.Exists (pipcDirectory))
                     {
                        helpFileFullPath =
                        	FindHelpFileInDirectory (Path.Combine (pipcDirectory,
                        	                                       	ksHelpSubDirectory), baseFileName);
                     }
                  }
               }
            }

            // The bare name leaves the lookup to HTML Help itself.
            if (String.IsNullOrEmpty (helpFileFullPath) || (!File.Exists (helpFileFullPath)))
            {
               // If that fails just provide the file name and allow the help library to sort things out
               helpFileFullPath = baseFileName;
            }
         }
         catch
         {
            // Do Nothing - getting a Path to help is not critical
         }

         // If an exception was swallowed, this returns whatever was found so far, which can be the
         // empty string rather than baseFileName.
         return (helpFileFullPath);
      }

      // -------------------------------------------------------------------------------------------------
      // helpPath is root location of the "Localized" Help folders
      // baseFileName is the .chm file sought after
      // -------------------------------------------------------------------------------------------------
      private static string FindHelpFileInDirectory (string helpPath, string baseFileName)
      {
         string helpFileFullPath = String.Empty;

         // With UI culture it-IT and AF.chm, this tries Help\it-IT\AF.chm, then Help\it\AF.chm,
         // then Help\AF.chm, and returns the first that exists.
         if (Directory.Exists (helpPath))
         {
            // Look for a like named sub directory as the current UICulture
            // Look first for exact culture name e.g. look for It-It folder
            CultureInfo uiCulture = CultureInfo.CurrentUICulture;
            string helpCulturePath = Path.Combine (helpPath, uiCulture.Name);

            if (Directory.Exists (helpCulturePath))
            {
               // This subdirectory exists - look for the specific file being requested here as well
               helpFileFullPath = Path.Combine (helpCulturePath, baseFileName);

               if (File.Exists (helpFileFullPath))
               {
                  // We found and return the path
                  return helpFileFullPath;
               }
            }

            // Step back in the culture list to the parent and look again
            // e.g. if the culture name was It-It then now look for It
            while (uiCulture != null)
            {
               // The invariant culture's Parent is itself, so uiCulture never becomes null here.
               // The loop ends through the break below once the invariant level is reached.
               uiCulture = uiCulture.Parent;

               // For the invariant culture, Name is empty and Path.Combine yields helpPath itself.
               helpCulturePath = Path.Combine (helpPath, uiCulture.Name);

               if (Directory.Exists (helpCulturePath))
               {
                  helpFileFullPath = Path.Combine (helpCulturePath, baseFileName);

                  if (File.Exists (helpFileFullPath))
                  {
                     // We found and return the path
                     return helpFileFullPath;
                  }
               }

               // Walking continues only while a further, non-invariant parent exists. Otherwise
               // the code falls through to the root folder check.
               if (
               	(uiCulture != uiCulture.Parent)
               	&& (uiCulture.Parent != CultureInfo.InvariantCulture)) continue;

               // At this point uiCulture should be equal to the InvariantCulture
               // So try to use that since US English is also the Invariant Culture
               helpFileFullPath = Path.Combine (helpPath, baseFileName);

               if (File.Exists (helpFileFullPath))
               {
                  // We found and return the path
                  return helpFileFullPath;
               }
               // Otherwise break out of while loop since we've used all culture possibilities
               break;
            }
         }

         // Otherwise just return empty string if no file was found
         return (String.Empty);
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Determines the path to the AF SDK help file, AF.chm.
      /// </summary>
      /// <returns>The path to AF.chm.</returns>
      // ---------------------------------------------------------------------------------------------
      public static string HelpFile
      {
         get
         {
            // FindHelpFile never returns null, so a fallback to the bare name is cached too and is
            // not searched again.
            if (sResolvedHelpFile == null)
            {
               sResolvedHelpFile = FindHelpFile (ksHelpFile);
            }

            return sResolvedHelpFile;
         }
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Determines the path to the AFSDK SDK help file, AFSDK.chm.
      /// </summary>
      /// <returns>The path to AFSDK.chm.</returns>
      // ---------------------------------------------------------------------------------------------
      public static string AFSDKHelpFile
      {
         get
         {
            if (sResolvedAFSDKHelpFile == null)
            {
               sResolvedAFSDKHelpFile = FindHelpFile (ksAFSDKHelpFile);
            }

            return sResolvedAFSDKHelpFile;
         }
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Displays the AFSDK help file, AFSDK.chm.
      /// </summary>
      // ---------------------------------------------------------------------------------------------
      public static void ShowHelpAFSDK ()
      {
         ShowHelpToc (AFSDKHelpFile);
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Displays the default help for the help file.
      /// </summary>
      // ---------------------------------------------------------------------------------------------
      public static void ShowHelpToc ()
      {
         ShowHelpToc (HelpFile);
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Displays the default topic of the specified help file.
      /// </summary>
      /// <param name="url">The file name of the help file.</param>
      // ---------------------------------------------------------------------------------------------
      public static void ShowHelpToc (string url)
      {
         // A null or empty url falls back to the resolved AF.chm path.
         if (String.IsNullOrEmpty (url)) url = HelpFile;

         // HH_DISPLAY_TOPIC with no topic opens the file's default topic. The zero handle gives
         // the help window no owner.
         HtmlHelp (new IntPtr (0), url, HH_DISPLAY_TOPIC, 0);
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Displays the help topic of the default help AF SDK html help file, AF.chm.
      /// </summary>
      /// <remarks>
      /// In order to display the help topic, the topic's unique IDH must be passed as the topic parameter.
      /// </remarks>
      /// <param name="topic">The topic's id.</param>
      // ---------------------------------------------------------------------------------------------
      public static void ShowHelpTopic (string topic)
      {
         ShowHelpTopic (HelpFile, topic);
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Displays the help topic of the specified html help file.
      /// </summary>
      /// <remarks>
      /// In order to display the help topic, the topic's unique IDH must be passed as the topic parameter.
      /// </remarks>
      /// <param name="url">The file name of the help file.</param>
      /// <param name="topic">The topic's id.</param>
      // ---------------------------------------------------------------------------------------------			
      public static void ShowHelpTopic (string url, string topic)
      {
         if (String.IsNullOrEmpty (url)) url = HelpFile;

         // A url with no backslash is treated as a bare file name, as ApplyChangesDialog passes
         // "AF.chm". The topic is then opened through AF.chm's resolved path rather than through
         // the name alone.
         if (url.IndexOf ('\\') < 0)
         {
            // With IE11 for some reason it is important to pause on the initial call to
            // open the help file.  If you don't pause and use .NET Thread, the global .NET thread
            // appears to spin at 100% so the thread sleep causes .NET to return processing to
            // WinDows allowing the help file to "finish being rendered" before moving on to use it. 
            IntPtr handle;
            handle = new IntPtr (0);
            // This call opens AF.chm with the topic as given. When url names AF.chm itself, such
            // as "AF.chm" against a resolved path ending in AF.chm, it is the only call made.
            HtmlHelp (handle, HelpFile, HH_DISPLAY_TOPIC, topic);
            Thread.Sleep(100);
            
            // the second call appears more important to establish that the help context
            // switch to the new URL happens before popping up the the specific help topic.
            // -- sleeping does not help appreciably after trying to investigate it, but
            // -- laeave them in anyway
            if (!HelpFile.EndsWith(url, StringComparison.OrdinalIgnoreCase))
            {
               // For another bare name, "name::/topic" asks HTML Help for the topic inside that
               // file while AF.chm's window is already open.
               HtmlHelp (handle, HelpFile, HH_DISPLAY_TOPIC, url + "::/" + topic);
               Thread.Sleep(100);

               // Try a third call on the same file again with the popup window to make
               // sure the desired topic in indeed popped up.
               HtmlHelp (handle, HelpFile, HH_DISPLAY_TOPIC, topic);
               Thread.Sleep(100);
               HtmlHelp (handle, HelpFile, HH_DISPLAY_TOPIC, url + "::/" + topic);
            }
         }
         else
         {
            // A url containing a backslash is taken as a full path and opened directly, with no
            // pause.
            HtmlHelp (new IntPtr (0), url, HH_DISPLAY_TOPIC, topic);
         }
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Displays the help topic of the default help file.
      /// </summary>
      /// <param name="context">A unique numeric ID that the multimedia reference file and 
      /// the database call (the database where the research software will look for the number) use to refer 
      /// to a specific topic.</param>
      // ---------------------------------------------------------------------------------------------
      public static void ShowHelpContext (int context)
      {
         ShowHelpContext (HelpFile, context);
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Displays the help topic of the specified file.
      /// </summary>
      /// <param name="url">The file name of the help file.</param>
      /// <param name="context">A unique numeric ID that the multimedia reference file and 
      /// the database call (the database where the research software will look for the number) use to refer 
      /// to a specific topic.</param>
      // ---------------------------------------------------------------------------------------------
      public static void ShowHelpContext (string url, int context)
      {
         if (String.IsNullOrEmpty (url)) url = HelpFile;

         // HH_HELP_CONTEXT takes the numeric id as dwData, so the Int32 overload of HtmlHelp is
         // used here.
         HtmlHelp (new IntPtr (0), url, HH_HELP_CONTEXT, context);
      }
   }
}
