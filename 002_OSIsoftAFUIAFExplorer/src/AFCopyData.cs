/*
 * Hands a command line to a running AF Explorer window through WM_COPYDATA, or starts the
 * executable with that command line when no window is registered for the channel. A channel ID is
 * the fixed GUID string, optionally followed by system and database names. A window joins a
 * channel by calling SetProperty with that ID and leaves it with RemoveProperty. SendData
 * serializes the command line into unmanaged memory and fills the static s_windowHandles list
 * through the WindowEnum callback. It then sends the data to the first listed window whose
 * property matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

#pragma warning disable CS1591
#pragma warning disable CA1707 // Identifiers should not contain underscores

namespace OSIsoft.AF.UI.AFExplorer
{
  public class AFCopyData
  {
    private const string _AFEXPLORER_CHANNELGUID = "471E0478-01CD-490d-B7B4-258B3ECE4B49";
    private const string _AFEXPLORER_PROCESSNAME = "AFExplorer.exe";
    private const int WM_COPYDATA = 0x004A;
    private static List<IntPtr> s_windowHandles;

    [Obsolete("This method has been deprecated.")]
    public static void SendData(AFDatabase database, string navigator, string path, string selection)
    {
      if (database != null)
      {
        // Builds switches in the form /System="S1" /Database="D1" /Navigator="N" /Path="P"
        // /Selection="X". Empty arguments are left out, and each switch except Selection ends with
        // a space.
        StringBuilder cmdLine = new StringBuilder();
        if (((AFObject)database) != null)
          cmdLine.AppendFormat(CultureInfo.InvariantCulture, @"/System=""{0}"" /Database=""{1}"" ", ((AFObject)database).PISystem.Name, database.Name);

        if (!string.IsNullOrEmpty(navigator))
          cmdLine.AppendFormat(CultureInfo.InvariantCulture, @"/Navigator=""{0}"" ", navigator);

        if (!string.IsNullOrEmpty(path))
          cmdLine.AppendFormat(CultureInfo.InvariantCulture, @"/Path=""{0}"" ", path);

        if (!string.IsNullOrEmpty(selection))
          cmdLine.AppendFormat(CultureInfo.InvariantCulture, @"/Selection=""{0}""", selection);

        // The channel ID uses the same system and database names as the switches, so a window
        // registered for that database matches.
        SendData(GetAFExplorerChannelID(((AFObject)database).PISystem.Name, database.Name), cmdLine.ToString(), GetAFExplorerPath());
      }
    }

    public static string GetAFExplorerChannelID(string system, string database)
    {
      // Example: system "S1" and database "D1" give the GUID followed by \\S1\D1. "S1" alone gives
      // the GUID followed by \\S1. Without a system, only the bare GUID is returned, even if a
      // database is given.
      if (!string.IsNullOrEmpty(system) && !string.IsNullOrEmpty(database))
        return _AFEXPLORER_CHANNELGUID + string.Format(CultureInfo.InvariantCulture, @"\\{0}\{1}", system, database);
      else if (!string.IsNullOrEmpty(system))
        return _AFEXPLORER_CHANNELGUID + string.Format(CultureInfo.InvariantCulture, @"\\{0}", system);

      return _AFEXPLORER_CHANNELGUID;
    }

    internal static string GetAFExplorerPath()
    {
      string path = _AFEXPLORER_PROCESSNAME;

      // Checks the current directory first, then %PIHOME64%\AF, then %PIHOME%\AF. A later
      // candidate is tried only when the earlier file does not exist, so the %PIHOME% candidate is
      // returned even when it is missing.
      if (!System.IO.File.Exists(path))
      {
        string piHome64Path = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables("%PIHOME64%"), "AF");
        if (!string.IsNullOrEmpty(piHome64Path))
          path = System.IO.Path.Combine(piHome64Path, _AFEXPLORER_PROCESSNAME);
      }

      if (!System.IO.File.Exists(path))
      {
        string piHomePath = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables("%PIHOME%"), "AF");
        if (!string.IsNullOrEmpty(piHomePath))
          path = System.IO.Path.Combine(piHomePath, _AFEXPLORER_PROCESSNAME);
      }
      return path;
    }

    /// <summary>
    /// Stores the window handle itself as the property value under the name id. SendData only tests
    /// that the value is non-zero.
    /// </summary>
    public static void SetProperty(IntPtr handle, string id)
    {
      if (!string.IsNullOrEmpty(id))
        Win32Helper.SetProp(handle, id, handle);
    }

    public static void RemoveProperty(IntPtr handle, string id)
    {
      if (!string.IsNullOrEmpty(id))
      {
        // Any exception from RemoveProp is swallowed, so cleanup never throws to the caller.
        try { Win32Helper.RemoveProp(handle, id); }
        catch (Exception) { }
      }
    }

    [Obsolete("This method has been deprecated.")]
    public static void SendData(string channelID, string commandLine, string path)
    {
      BinaryFormatter bf = new BinaryFormatter();
      System.IO.MemoryStream ms = new System.IO.MemoryStream();
      try
      {
        // 1. Put command line in shared memory
        bf.Serialize(ms, commandLine);
        ms.Flush();
        // This is the size of the serialized stream, not of the string, and it is what cbData
        // reports to the receiver.
        int arraysize = (int)ms.Length;

        if (arraysize == 0)
          throw new ArgumentException("Command line not specified");

        byte[] inData = new byte[arraysize];
        ms.Seek(0, System.IO.SeekOrigin.Begin);
        ms.Read(inData, 0, arraysize);

        // Allocate memory 
        IntPtr _ptrWnd = Marshal.AllocCoTaskMem(arraysize);

        // Copy data from to the allocated memory.
        Marshal.Copy(inData, 0, _ptrWnd, arraysize);

        // 2. Locate target window.  This will call back to our
        //    own WindowEnum function and fill in the s_windowHandles array.
        s_windowHandles = null;
        // The list is cleared before EnumWindows, so only windows found by this enumeration are
        // searched.
        if (Win32Helper.EnumWindows(new EnumWindowsProc(WindowEnum), IntPtr.Zero) != 0 && s_windowHandles != null)
        {
          // 3. Find the window with a matching Channel ID and send the data to them
          foreach (IntPtr window in s_windowHandles)
          {
            // GetProp is non-zero only on windows where SetProperty stored this exact channel ID.
            if (Win32Helper.GetProp(window, channelID) != IntPtr.Zero)
            {
              COPYDATASTRUCT cds;

              // Fill in the data structure and send to destination app
              cds = default(COPYDATASTRUCT);
              cds.cbData = arraysize;
              cds.dwData = IntPtr.Zero;
              cds.lpData = _ptrWnd;
              Win32Helper.SendMessage(window, WM_COPYDATA, IntPtr.Zero, ref cds);

              // Returning here skips the launch below, so an existing window handles the command.
              return;
            }
          }
        }

        // 4. No matching channel, need to start up AF explorer, and retrieve the current item.
        if (!string.IsNullOrEmpty(path))
        {
          using (Process newProcess = new Process())
          {
            // now launch the process (A.K.A, PI Universal Explorer)
            newProcess.StartInfo.FileName = path;
            // A new instance receives the same switches as process arguments instead of the
            // serialized copy.
            newProcess.StartInfo.Arguments = commandLine;
            newProcess.Start();
          }
        }
      }
      finally
      {
        // Runs whether the data was sent, the process was launched, or an exception was thrown.
        ms.Close();
      }
    }

    /// <summary>
    /// Returning 1 tells EnumWindows to continue, so every top-level window is collected.
    /// </summary>
    private static int WindowEnum(IntPtr hWnd, int lParam)
    {
      if (s_windowHandles == null)
        s_windowHandles = new List<IntPtr>(528);

      s_windowHandles.Add(hWnd);
      return 1;
    }

    #region COPYDATASTRUCT Def
    // Following is defined in WinUser.h
    // use to pass arbitrary data structures between applications
    // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/winui/winui/windowsuserinterface/windowing/windows/windowreference/windowmessages/wm_copydata.asp
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
      public IntPtr dwData; // Specifies data to be passed
      public int cbData; // Specifies the data size in bytes
      public IntPtr lpData; // Pointer to data to be passed
    }
    #endregion

    internal delegate int EnumWindowsProc(IntPtr hwnd, int lParam);
  }
}
