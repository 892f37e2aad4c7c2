using System;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Win32;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.Data;
using OSIsoft.AF.Collective;

namespace OSIsoft.AF.UI
{
  /// <summary>
  /// Utility methods for AF top-level operations such as refresh, check in, import, etc.
  /// </summary>
  public static partial class AFOperations
  { 

    #region Import/Export

    /// <summary>
    /// Exports the specified object.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="afobject">The object to export.</param>
    /// <param name="afcontext">The context of the object.</param>
    public static void Export(IWin32Window window, Object afobject, Object afcontext)
    {
      ExportDialog childDlg = null;
      SaveFileDialog saveFileDlg = null;
      try
      {
        if (afobject is AFLibrary)
        {
          string libName = AFHelper.GetName(afobject);
          char[] invalidFileChars = System.IO.Path.GetInvalidFileNameChars();
          if (libName.IndexOfAny(invalidFileChars) >= 0)
          {
            foreach (char invalid in invalidFileChars)
            {
              libName = libName.Replace(invalid, '_');
            }
          }

          saveFileDlg = new SaveFileDialog();
          saveFileDlg.Filter = Properties.Resources.FMT_DefaultXMLFilter;
          saveFileDlg.FilterIndex = 1;
          saveFileDlg.FileName = libName + Properties.Resources.FMT_DefaultXMLExtension;
          if (saveFileDlg.ShowDialog() == DialogResult.OK)
          {
            try
            {
              AFLibrary lib = afobject as AFLibrary;
              string fileName = saveFileDlg.FileName;
              lib.PISystem.ExportXml(lib, PIExportMode.None, fileName, null, null, null);
            }
            catch (Exception exc)
            {
              DrawingHelper.DisplayErrorMessage(window, null, null, exc);
            }
          }
        }
        else
        {
          childDlg = new ExportDialog();
          childDlg.ShowDialog(window, afobject, afcontext);
        }
      }
      catch (Exception exc)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, exc);
      }
      finally
      {
        if (childDlg != null)
        {
          childDlg.Dispose();
        }
        if (saveFileDlg != null)
        {
          saveFileDlg.Dispose();
        }

        // record this so we won't allow reselect
        LastOperation = DateTime.UtcNow;
      }
    }

    /// <summary>
    /// Shows the load library dialog.
    /// </summary>
    /// <param name="window">The parent window.</param>
    /// <param name="database">The database.</param>
    public static void LoadLibrary(IWin32Window window, AFDatabase database)
    {
      if (database != null && database.PISystem.Libraries.Count == 0)
      {
        // warn user
        MessageBox.Show(
          window,
          String.Format(System.Globalization.CultureInfo.CurrentCulture,
            Properties.Resources.MSG_NoLibraries,
            database.PISystem.Name),
          Properties.Resources.MENU_LoadLibrary,
          MessageBoxButtons.OK, MessageBoxIcon.Warning
          );


        return;
      }

      LoadLibraryDialog childDlg = null;
      try
      {
        childDlg = new LoadLibraryDialog();
        childDlg.ShowDialog(window, database);
      }
      catch (Exception exc)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, exc);
      }
      finally
      {
        if (childDlg != null)
        {
          childDlg.Dispose();
        }

        // record this so we won't allow reselect
        LastOperation = DateTime.UtcNow;
      }
    } 
    #endregion

    #region Check In/Out

    /// <summary>
    /// Shows the check in dialog.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF database.</param>
    /// <param name="includePISystemObjects">if set to <c>true</c> [include pi system objects].</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult ShowCheckInDialog(IWin32Window window, AFDatabase database, bool includePISystemObjects)
    {
      DialogResult retVal = DialogResult.Cancel;
      CheckInDialog childDlg = null;

      try
      {
        User32.ShowWaitCursor(window, true);

        childDlg = new CheckInDialog();
        childDlg.Database = database;
        childDlg.IncludePISystemObjects = includePISystemObjects;
        retVal = childDlg.ShowDialog(window);
      }
      catch (Exception exc)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, exc);
      }
      finally
      {
        if (childDlg != null)
        {
          childDlg.Dispose();
        }

        User32.ShowWaitCursor(window, false);

        // record this so we won't allow reselect
        LastOperation = DateTime.UtcNow;
      }

      return retVal;
    }

    /// <summary>
    /// Shows the undo check out dialog.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF database.</param>
    /// <param name="includePISystemObjects">if set to <c>true</c> [include pi system objects].</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult ShowUndoCheckOutDialog(IWin32Window window, AFDatabase database, bool includePISystemObjects)
    {
      DialogResult retVal = DialogResult.Cancel;
      CheckInDialog childDlg = null;
      User32.GetControlFromWindow(window);

      try
      {
        User32.ShowWaitCursor(window, true);

        childDlg = new CheckInDialog();
        childDlg.ActAsUndoCheckOut = true;
        childDlg.Database = database;
        childDlg.IncludePISystemObjects = includePISystemObjects;
        retVal = childDlg.ShowDialog(window);
      }
      catch (Exception exc)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, exc);
      }
      finally
      {
        if (childDlg != null)
        {
          childDlg.Dispose();
        }

        User32.ShowWaitCursor(window, false);

        // record this so we won't allow reselect
        LastOperation = DateTime.UtcNow;
      }

      return retVal;
    } 
    #endregion

    #region Library

    /// <summary>
    /// Shows the save library dialog.
    /// </summary>
    /// <param name="window">The parent window.</param>
    /// <param name="database">The database.</param>
    public static void SaveAsLibrary(IWin32Window window, AFDatabase database)
    {
      SaveLibraryDialog childDlg = null;
      try
      {
        childDlg = new SaveLibraryDialog();
        childDlg.ShowDialog(window, database);
      }
      catch (Exception exc)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, exc);
      }
      finally
      {
        if (childDlg != null)
        {
          childDlg.Dispose();
        }

        // record this so we won't allow reselect
        LastOperation = DateTime.UtcNow;
      }
    }
    #endregion

    #region Refresh

    /// <summary>
    /// Refreshes the specified object view.
    /// </summary>
    /// <param name="afobject">The view.</param>
    /// <returns>True if refresh is complete.</returns>
    public static bool Refresh(Object afobject)
    {
      return Refresh(afobject, false);
    }

    /// <summary>
    /// Refreshes the specified object view.
    /// </summary>
    /// <param name="afobject">The view.</param>
    /// <param name="bApplyChanges">if set to <c>true</c> [apply changes].</param>
    /// <returns>True if refresh is complete.</returns>
    public static bool Refresh(Object afobject, bool bApplyChanges)
    {
      return Refresh(afobject, bApplyChanges, false);
    }

    /// <summary>
    /// Refreshes the specified object view.
    /// </summary>
    /// <param name="afobject">The view.</param>
    /// <param name="bApplyChanges">if set to <c>true</c> [apply changes].</param>
    /// <param name="refreshPiSystems">if set to <c>true</c>, the function will refresh PISystems after Diconnect.</param>
    /// <returns>True if refresh is complete.</returns>
    public static bool Refresh(Object afobject, bool bApplyChanges, bool refreshPiSystems)
    {
      // Cleared on every call, before the null check, so even a Refresh(null) that returns false
      // has already turned off new event frame updates.
      AllowNewEventFrameUpdate = false;
      
      if (afobject == null)
        return false;

      bool retVal = false;
      try
      {
        // Every search gets its state reset here. Transfer searches then re-run at once below, and
        // all other searches go on to the generic refresh paths.
        if (afobject is AFSearchBase)
        { // if searching of any kind, force a reset search
          AFSearchBase search = afobject as AFSearchBase;
          search.ResetSearch();
        }

        // A transfer search returns right after re-running. It skips the deleted check, the
        // apply-changes prompt, and the generic refresh.
        if (afobject is AFTransferSearch)
        {
          AFTransferSearch ats = afobject as AFTransferSearch;
          ats.DoSearch(true, null);
          return true;
        }

        if (afobject is AFDatabases)
        {
          // The collection's PISystem is read before the null check below. The null check only
          // guards the Databases.Refresh call, and later lines still dereference system without a
          // check.
          PISystem system = (afobject as AFDatabases).PISystem;

          // fixup in case the default database has been deleted in a difference client
          PISystems systemsRef = new PISystems(true);
          PISystem systemReference = systemsRef[system.Name];
          if (system != null)
          {
            system.Databases.Refresh();
          }
          // A full system refresh runs only when the default database differs. Otherwise
          // refreshing the database list is enough.
          if (system.Databases.DefaultDatabase != systemReference.Databases.DefaultDatabase)
          {
            system.Refresh();
          }
           
          (afobject as AFDatabases).Sort();
          return true;
        }

        if (afobject is PISystems)
        {
          (afobject as PISystems).Refresh();
          (afobject as PISystems).Sort(); // just in case name has changed for the default db
          return true;
        }

        // Note: AFCollectiveMember is not an IAFTransactable object
        if (afobject is AFCollectiveMember)
        {
          AFCollectiveMember member = afobject as AFCollectiveMember;
          if (member != null && member.Collective != null)
          {
            member.Collective.Refresh();
          }
        }
        else if (afobject is AFCollectiveMembers)
        {
          AFCollectiveMembers members = afobject as AFCollectiveMembers;
          if (members != null && members.Collective != null)
          {
            members.Collective.Refresh();
          }
        }
        else if (afobject is PIServers)
        {
          (afobject as PIServers).Refresh();
          return true;
        }

        // A deleted object is reported as refreshed without prompting or calling Refresh on it.
        if (AFHelper.IsDeleted(afobject))
        {
          return true;
        }

        // This starts at CancelRefresh so that, unless ApplyChangesCancel sets a result, the Save
        // branch below never runs.
        AFApplyChangesResult result = AFApplyChangesResult.CancelRefresh;
        // Both ApplyChangesCancel and the save step run only when bApplyChanges is true. Returning
        // true from ApplyChangesCancel aborts the refresh and reports false.
        if (bApplyChanges && ApplyChangesCancel(null, afobject, ref result))
        {
          return false;
        }
        else if (bApplyChanges == true && result == AFApplyChangesResult.ApplyChanges)
        {
          ApplyChanges(afobject);
        }

        // Refreshing a single PISystem rebuilds the whole PISystems collection rather than the one
        // object.
        if (afobject is PISystem)
        {
          PISystems systems = new PISystems();
          systems.Refresh(true, true);
          retVal = true;
        }
        else if (afobject is PIServer)
        {
          PIServer server = afobject as PIServer;
          if (server != null)
          {
            server.Refresh();
            retVal = true;
          }
        }
        else if (afobject is AFDatabase)
        {
          // With refreshPiSystems set, a database refresh is widened to every PISystem. This
          // matches the PISystem branch above.
          if (refreshPiSystems)
          {
            PISystems systems = new PISystems();
            systems.Refresh(true, true);
            retVal = true;
          }
          else
          {
            AFDatabase database = afobject as AFDatabase;
            if (database != null)
            {
              database.Refresh(true);
              retVal = true;
            }
          }
        }
        else if (afobject is IAFTransactable)
        {
          IAFTransactable transObj = afobject as IAFTransactable;
          if (transObj != null)
          {
            transObj.Refresh();
            retVal = true;
          }
        }
        else
        {
          // This is the fallback for types not matched above. Any public parameterless method
          // named Refresh is invoked through reflection. If more than one public Refresh overload
          // exists, GetMethod throws an AmbiguousMatchException, and nothing here catches it.
          System.Reflection.MethodInfo refreshMethod = afobject.GetType().GetMethod("Refresh");
          if (refreshMethod != null)
          {
            refreshMethod.Invoke(afobject, null);
            retVal = true;
          }
          else if (afobject is IAFList)
          {
            IAFTransactable tobj = AFHelper.GetTransactableObject(afobject);
            if (tobj != null)
            {
              // Pending edits on the owning transactable object are applied before the refresh, so
              // they are not lost when it reloads.
              if (tobj.IsDirty)
              {
                tobj.ApplyChanges();
              }
              tobj.Refresh();
            }
            else if ((afobject as IAFList).ItemIdentity == AFIdentity.System)
            {
              PISystems systems = AFHelper.PISystems;
              if (systems != null)
              {
                systems.Refresh();
              }
            }
          }

          // sort refreshed collections
          IAFList listObj = afobject as IAFList;
          // check to make sure the state of list is okay
          if (AFValid(listObj) && !AFHelper.PagedCollection(listObj))
          {
            if (listObj.Parent is AFDatabase || listObj.Parent is PISystem)
            {
              listObj.Sort();
            }
          }
        }

      }
      finally
      {
        // record this so we won't allow reselect
        LastOperation = DateTime.UtcNow;
      }

      // This stays false when the fallback finds no Refresh method, including the IAFList path,
      // which refreshes data but never sets it.
      return retVal;
    }

    #endregion

    #region Rename

    /// <summary>
    /// Renames the specified object.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="afobject">The object.</param>
    /// <param name="newName">New name of the object.</param>
    /// <returns>True if rename is complete.</returns>
    public static bool Rename(IWin32Window window, Object afobject, string newName)
    {
      if (AFValid(afobject) == false)
      {
        return false;
      }

      // Surrounding whitespace is trimmed before the empty check. A name made only of spaces
      // therefore opens the name prompt instead of being applied.
      newName = newName.Trim();

      if (String.IsNullOrEmpty(newName))
      {
        if (GetNewName(window, afobject, ref newName) == DialogResult.Cancel)
          return false;
      }

      bool retVal = true;
      try
      {
        // Objects other than searches are renamed through any writable Name property. If no such
        // property exists, nothing changes, but the method still returns true.
        if (!(afobject is AFSearchBase))
        {
          Type concreteType = afobject.GetType();
          System.Reflection.PropertyInfo info = concreteType.GetProperty("Name");
          if (info != null && info.CanWrite)
          {
            info.SetValue(afobject, newName, null);
          }
        }
        else
        {
          AFSearchBase search = afobject as AFSearchBase;
          // Searches reserved for internal use are never renamed. The method returns false with no
          // message.
          if (AFSearchBase.IsSpecialInternalUse(search))
          {
            return false;
          }

          if (search.ValidName(newName))
          {
            search.Rename(newName);
          }
          else
          {
            retVal = false;
            string errStr = String.Format(Properties.Resources.ERR_InvalidSearchName, newName);
            DrawingHelper.DisplayErrorMessage(window, null, null, errStr);
          }
        }
        // The timestamp is recorded only on the success and rejected-name paths. Exceptions skip
        // it.
        LastOperation = DateTime.UtcNow;
      }
      catch (Exception)
      {
        retVal = false;
        // report a hidden excluded attribute with the same name
        if (null != afobject && false == ShowExcludedAttributes)
        {
          AFAttribute attr = afobject as AFAttribute;
          if (null != attr &&
            null == attr.Template &&
            attr.Element.Attributes[newName].IsExcluded)
          {
            throw new System.Exception(
              String.Format(System.Globalization.CultureInfo.CurrentUICulture,
                            Properties.Resources.ERR_ExcludedAttributeWithSameName,
                            newName));
          }
        }

        // rethrow for any other Rename problems
        throw;
      }

      return retVal;
    }

    /// <summary>
    /// Pseudo Rename: user can type a new name for the object, nothing is actually renamed here
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="afobject">The object.</param>
    /// <param name="name">The A user name for the object.</param>
    /// <returns>DialogResult.OK if the new name is selected.</returns>
    public static DialogResult GetNewName(IWin32Window window, Object afobject, ref string name)
    {
      // Cancel is also what the caller gets if the dialog throws. In that case name is left
      // unchanged.
      DialogResult retVal = DialogResult.Cancel;
      GetNameDialog dlg = null;

      try
      {
        dlg = new GetNameDialog();
        dlg.AFObject = afobject;
        dlg.NewName = name;

        retVal = dlg.ShowDialog(window);
        if (retVal == DialogResult.OK)
        {
          name = dlg.NewName;
        }
      }
      catch (Exception)
      {
        // do nothing
      }
      finally
      {
        if (dlg != null)
        {
          dlg.Dispose();
          dlg = null;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Gets user input text.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="title">The title.</param>
    /// <param name="textMessage">The text message.</param>
    /// <param name="userText">The user text.</param>
    /// <returns>DialogResult.OK if the user text is received.</returns>
    public static DialogResult GetUserText(IWin32Window window, String title, String textMessage, ref string userText)
    {
      DialogResult retVal = DialogResult.Cancel;

      try
      {
        using (EnterTextDialog dlg = new EnterTextDialog())
        {
          dlg.Title = title;
          dlg.UserText = userText;
          dlg.TextMessage = textMessage;

          // userText is updated only on OK. On cancel or error it keeps the value passed in.
          retVal = dlg.ShowDialog(window);
          if (retVal == DialogResult.OK)
          {
            userText = dlg.UserText;
          }
        }
      }
      catch (Exception)
      {
        // do nothing
      }

      return retVal;
    } 

    #endregion

    #region Recycle Bin

    /// <summary>
    /// Shows the properties dialog for the view and optionally sets browse path.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="afobject">The AF object.</param>
    /// <param name="afcontext">The AF context.</param>
    /// <param name="afpath">The AF path.</param>
    /// <param name="affilter">The AF filter.</param>
    /// <param name="afselection">The AF selection.</param>
    /// <param name="recycleDlg">The recycle dialog.</param>
    /// <returns>The dialog result.</returns>
    internal static DialogResult ShowPropertiesRecyleWindow(IWin32Window window, Object afobject, Object afcontext, string afpath, Object affilter, Object afselection, AFPropertySheet recycleDlg)
    {
      DialogResult retVal = DialogResult.Cancel;
      // When no sheet is passed, the cached mRecycleDlg is reused if it exists.
      if (recycleDlg == null)
      {
        recycleDlg = mRecycleDlg;
      }

      // An existing sheet is only retargeted to the new object. It is not shown again, so the
      // result stays Cancel.
      if (recycleDlg != null)
      {
        try
        {
          // ArmApplicationExit runs before the existing sheet is retargeted.
          ArmApplicationExit();
          recycleDlg.PropertiesDisplay = true;
          recycleDlg.AFSetObject(afobject, afcontext, afpath, affilter);
          if (afselection != null)
          {
            recycleDlg.AFSelection = afselection;
          }
        }
        catch (Exception exc)
        {
          DrawingHelper.DisplayErrorMessage(window, null, null, exc);
        }
      }
      else
      {
        try
        {
          // create a new one
          mRecycleDlg = new AFPropertySheet();
          mRecycleDlg.PropertiesDisplay = true;
          mRecycleDlg.MultiSelect = false;
          mRecycleDlg.AFSetObject(afobject, afcontext, afpath, affilter);
          if (afselection != null)
          {
            mRecycleDlg.AFSelection = afselection;
          }
          // The new sheet stays in mRecycleDlg while it is modal, so calls made during that time
          // retarget it instead of opening a second one.
          retVal = mRecycleDlg.ShowDialog(window);
        }
        catch (Exception exc)
        {
          DrawingHelper.DisplayErrorMessage(window, null, null, exc);
        }
        finally
        {
          // The cache is cleared after the dialog closes, so the next call creates a fresh sheet.
          if (mRecycleDlg != null)
          {
            mRecycleDlg.Dispose();
            mRecycleDlg = null;
          }
        }
      }

      return retVal;
    }
    #endregion

    #region Event Frames

    /// <summary>
    /// Displays the event frame search dialog.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The database.</param>
    /// <param name="cases">The event frames.</param>
    /// <param name="multiSelect">if set to <c>true</c> [multi select].</param>
    /// <param name="persistUserData">if set to <c>true</c> [persist user data].</param>
    /// <param name="persistDataName">Name of the persisted data.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindCases(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFCase> cases,
                                  bool multiSelect, bool persistUserData, String persistDataName)
    {
      // The out list starts empty, so callers get an empty list rather than null on cancel or
      // error.
      cases = new AFNamedCollectionList<AFCase>();
      DialogResult retVal = DialogResult.Cancel;
      CaseSearchDialog dlg = null;
      try
      {
        dlg = new CaseSearchDialog();
        if (database != null)
        {
          dlg.Database = database;
        }

        dlg.MultiSelect = multiSelect;

        // Saved criteria are loaded before the dialog is shown. With an empty persistDataName, the
        // dialog's default registry location is used.
        if (persistUserData)
        {
          if (!String.IsNullOrEmpty(persistDataName))
          {
            dlg.RegistryLocation = persistDataName;
          }
          dlg.CollectSearchCriteria();
        }

        dlg.ReturnEntireQuery = false;
        retVal = dlg.ShowDialog(window);

        if (retVal == DialogResult.OK)
        {
          // Criteria are saved only when the user confirms with OK.
          if (persistUserData)
            dlg.SaveSearchCriteria();

          cases = dlg.Cases;
        }
      }
      catch (Exception exc)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, exc);
      }
      finally
      {
        if (dlg != null)
        {
          dlg.Dispose();
          dlg = null;
        }
      }

      return retVal;
    }
    #endregion

    #region AF PISystem/Database Picker Methods

    /// <summary>
    /// Displays the database connect dialog.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="systemName">Name of the system.</param>
    /// <param name="databaseName">Name of the database.</param>
    /// <param name="allowDatabaseSelection">if set to <c>true</c> [allow database selection].</param>
    /// <param name="dialogResult">The dialog result.</param>
    /// <returns>The specified AF database.</returns>
    public static AFDatabase ConnectToDatabase(IWin32Window window,
                                               String systemName,
                                               String databaseName,
                                               bool allowDatabaseSelection,
                                               out DialogResult dialogResult)
    {
      AFDatabase database = null;
      dialogResult = DialogResult.Cancel;

      // No owner window is passed, so this dialog is not parented to the window argument. The null
      // check can never fail after a constructor call. Unlike the other pickers, this method lets
      // exceptions reach the caller, though the finally still disposes the dialog.
      ConnectDatabaseDialog dlg = new ConnectDatabaseDialog(systemName, databaseName);
      if (dlg != null)
      {
        try
        {
          dlg.AllowSelectDBEnable = allowDatabaseSelection;
          dialogResult = dlg.ShowDialog();
          if (dialogResult == DialogResult.OK)
          {
            database = dlg.Database;
          }
        }
        finally
        {
          dlg.Dispose();
        }
      }

      return database;
    }

    /// <summary>
    /// Displays database search dialog.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="system">The AF PI System.</param>
    /// <param name="initialDatabase">The initial database.</param>
    /// <returns>The AF Database selected by the user, null if the user selected cancel.</returns>
    public static AFDatabase SelectDatabase(IWin32Window window, PISystem system, AFDatabase initialDatabase)
    {
      AFDatabase database = null;
      DatabaseSearchDialog dlg = null;
      try
      {
        dlg = new DatabaseSearchDialog();

        // A null system or initial database leaves the dialog's own defaults in place.
        if (system != null)
          dlg.PISystem = system;

        if (initialDatabase != null)
          dlg.Database = initialDatabase;

        if (dlg.ShowDialog(window) == DialogResult.OK)
          database = dlg.Database;
      }
      catch (Exception exc)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, exc);
      }
      finally
      {
        if (dlg != null)
        {
          dlg.Dispose();
          dlg = null;
        }
      }

      return database;
    }

    /// <summary>
    /// Displays database search dialog.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="system">The AF PI System.</param>
    /// <param name="initialDatabase">The initial database.</param>
    /// <param name="helpFile">The help file.</param>
    /// <param name="helpTopic">The help topic.</param>
    /// <returns>The AF Database selected by the user, null if the user selected cancel.</returns>
    public static AFDatabase SelectDatabase(IWin32Window window, PISystem system, AFDatabase initialDatabase, string helpFile, string helpTopic)
    {
      AFDatabase database = null;
      DatabaseSearchDialog dlg = null;
      try
      {
        dlg = new DatabaseSearchDialog();

        // Help is set only when both the file and the topic are non-empty.
        if (!String.IsNullOrEmpty(helpFile) && !String.IsNullOrEmpty(helpTopic))
        {
          dlg.SetHelp(helpFile, helpTopic);
        }

        if (system != null)
          dlg.PISystem = system;

        if (initialDatabase != null)
          dlg.Database = initialDatabase;

        if (dlg.ShowDialog(window) == DialogResult.OK)
          database = dlg.Database;
      }
      catch (Exception exc)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, exc);
      }
      finally
      {
        if (dlg != null)
        {
          dlg.Dispose();
          dlg = null;
        }
      }

      return database;
    }
    #endregion

    #region AF Element Picking Methods

    /// <summary>
    /// Displays the element query dialog (simple search).
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="elements">The elements found.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="persistUserData">True to store last search criteria.</param>
    /// <param name="persistDataName">The key name to store the last search criteria.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindElements(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFElement> elements,
                                            bool multiSelect, bool persistUserData, String persistDataName)
    {
      // This overload allows switching both PISystem and database, and enables the result list
      // menu.
      return FindElements(window, database, out elements, multiSelect, true, true, true, persistUserData, persistDataName);
    }

    /// <summary>
    /// Displays the element query dialog (simple search).
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="elements">The elements found.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="allowPISystemSelection">True if user can pick a different PI System.</param>
    /// <param name="allowDBSelection">True if user can pick a different Database.</param>
    /// <param name="enableListMenu">The enable list menu.</param>
    /// <param name="persistUserData">True to store last search criteria.</param>
    /// <param name="persistDataName">The key name to store the last search criteria.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindElements(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFElement> elements,
                                                   bool multiSelect, bool allowPISystemSelection, bool allowDBSelection, bool enableListMenu,
                                                   bool persistUserData, String persistDataName)
    {
      // This assignment is redundant, because the called overload assigns the out parameter again
      // before it returns.
      elements = new AFNamedCollectionList<AFElement>();
      return FindElements(window, database, out elements, multiSelect, allowPISystemSelection, allowDBSelection, enableListMenu, persistUserData, persistDataName, String.Empty, String.Empty);
    }

    /// <summary>
    /// Displays the element query dialog with the result list context menu enabled.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="criteria">The element criteria.</param>
    /// <param name="setCriteria">True to initialize the dialog with the given criteria.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="userMustSelectBeforeLeaving">True if the user must select before leaving.</param>
    /// <param name="returnEntireQuery">True to return the entire query result.</param>
    /// <param name="elements">The elements found.</param>
    /// <param name="allowPISystemSelection">True if user can pick a different PI System.</param>
    /// <param name="allowDBSelection">True if user can pick a different Database.</param>
    /// <param name="helpFile">The help file.</param>
    /// <param name="helpTopic">The help topic.</param>
    /// <param name="showConnections">The show connections flag.</param>
    /// <param name="criteriaInitiallyOpened">True if the criteria are initially opened.</param>
    /// <param name="resultsInitiallyClosed">True if the results are initially closed.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindElements(IWin32Window window, AFDatabase database, ref AFElementCriteria criteria, bool setCriteria,
                                            bool multiSelect, bool userMustSelectBeforeLeaving, bool returnEntireQuery,
                                            out AFNamedCollectionList<AFElement> elements,
                                            bool allowPISystemSelection, bool allowDBSelection,
                                            string helpFile, string helpTopic, bool showConnections,
                                            bool criteriaInitiallyOpened, bool resultsInitiallyClosed)
    {
      // The trailing true turns on the result list context menu, as the summary says.
      return FindElements(window, database, ref criteria, setCriteria, multiSelect, userMustSelectBeforeLeaving, returnEntireQuery, out elements,
                          allowPISystemSelection, allowDBSelection, helpFile, helpTopic, showConnections,
                          criteriaInitiallyOpened, resultsInitiallyClosed, true);
    }

    /// <summary>
    /// Displays the element query dialog.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="criteria">The element criteria.</param>
    /// <param name="setCriteria">True to initialize the dialog with the given criteria.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="userMustSelectBeforeLeaving">True if the user must select before leaving.</param>
    /// <param name="returnEntireQuery">True to return the entire query result.</param>
    /// <param name="elements">The elements found.</param>
    /// <param name="allowPISystemSelection">True if user can pick a different PI System.</param>
    /// <param name="allowDBSelection">True if user can pick a different Database.</param>
    /// <param name="helpFile">The help file.</param>
    /// <param name="helpTopic">The help topic.</param>
    /// <param name="showConnections">The show connections flag.</param>
    /// <param name="criteriaInitiallyOpened">True if the criteria are initially opened.</param>
    /// <param name="resultsInitiallyClosed">True if the results are initially closed.</param>
    /// <param name="enableListMenu">The enable list menu.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindElements(IWin32Window window, AFDatabase database, ref AFElementCriteria criteria, bool setCriteria,
                                            bool multiSelect, bool userMustSelectBeforeLeaving, bool returnEntireQuery,
                                            out AFNamedCollectionList<AFElement> elements,
                                            bool allowPISystemSelection, bool allowDBSelection,
                                            string helpFile, string helpTopic, bool showConnections,
                                            bool criteriaInitiallyOpened, bool resultsInitiallyClosed, bool enableListMenu)
    {
      elements = new AFNamedCollectionList<AFElement>();
      DialogResult retVal = DialogResult.Cancel;
      ElementQueryDialog dlg = null;

      try
      {
        dlg = new ElementQueryDialog();
        // Database is assigned even when null, unlike the search dialogs, which keep their own
        // default in that case.
        dlg.Database = database;
        if (!String.IsNullOrEmpty(helpFile) && !String.IsNullOrEmpty(helpTopic))
        {
          dlg.SetHelp(helpFile, helpTopic);
        }
        if (setCriteria)
        {
          dlg.ElementCriteria = criteria;
          // The supplied criteria are tied to the target database before the dialog uses them.
          dlg.ElementCriteria.ReconcileDatabase(database);
        }

        // The enable flags are applied only when a database is given. With null, the dialog's
        // defaults stay in place.
        if (database != null)
        {
          dlg.EnablePISystem = allowPISystemSelection;
          dlg.EnableDatabase = allowDBSelection;
        }

        dlg.MultiSelect = multiSelect;
        dlg.ReturnEntireQuery = returnEntireQuery;
        dlg.UserMustSelectBeforeLeaving = userMustSelectBeforeLeaving;
        dlg.ShowConnections = showConnections;
        dlg.CriteriaInitiallyOpened = criteriaInitiallyOpened;
        dlg.ResultsInitiallyClosed = resultsInitiallyClosed;
        dlg.EnableResultListContextMenu = enableListMenu;
        
        retVal = dlg.ShowDialog(window);

        if (retVal == DialogResult.OK)
        {
          // criteria is replaced only on OK. On cancel the caller's criteria object is left as it
          // was.
          criteria = dlg.ElementCriteria;
          elements = dlg.Elements;
        }
      }
      catch (Exception)
      {
        // do nothing
      }
      finally
      {
        if (dlg != null)
        {
          dlg.Dispose();
          dlg = null;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Displays the element query dialog and returns the search object used.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="criteria">The element criteria.</param>
    /// <param name="setCriteria">True to initialize the dialog with the given criteria.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="userMustSelectBeforeLeaving">True if the user must select before leaving.</param>
    /// <param name="returnEntireQuery">True to return the entire query result.</param>
    /// <param name="elements">The elements found.</param>
    /// <param name="elementSearchObject">The element search object.</param>
    /// <param name="allowPISystemSelection">True if user can pick a different PI System.</param>
    /// <param name="allowDBSelection">True if user can pick a different Database.</param>
    /// <param name="helpFile">The help file.</param>
    /// <param name="helpTopic">The help topic.</param>
    /// <param name="showConnections">The show connections flag.</param>
    /// <param name="criteriaInitiallyOpened">True if the criteria are initially opened.</param>
    /// <param name="resultsInitiallyClosed">True if the results are initially closed.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindElements(IWin32Window window, AFDatabase database, ref AFElementCriteria criteria, bool setCriteria,
                                            bool multiSelect, bool userMustSelectBeforeLeaving, bool returnEntireQuery,
                                            out AFNamedCollectionList<AFElement> elements, out AFElementSearch elementSearchObject,
                                            bool allowPISystemSelection, bool allowDBSelection,
                                            string helpFile, string helpTopic, bool showConnections,
                                            bool criteriaInitiallyOpened, bool resultsInitiallyClosed)
    {
      elements = new AFNamedCollectionList<AFElement>();
      elementSearchObject = null;
      DialogResult retVal = DialogResult.Cancel;
      ElementQueryDialog dlg = null;

      try
      {
        dlg = new ElementQueryDialog();
        dlg.Database = database;
        if (!String.IsNullOrEmpty(helpFile) && !String.IsNullOrEmpty(helpTopic))
        {
          dlg.SetHelp(helpFile, helpTopic);
        }
        if (setCriteria)
        {
          dlg.ElementCriteria = criteria;
          dlg.ElementCriteria.ReconcileDatabase(database);
        }

        if (database != null)
        {
          dlg.EnablePISystem = allowPISystemSelection;
          dlg.EnableDatabase = allowDBSelection;
        }

        dlg.MultiSelect = multiSelect;
        dlg.ReturnEntireQuery = returnEntireQuery;
        dlg.UserMustSelectBeforeLeaving = userMustSelectBeforeLeaving;
        dlg.ShowConnections = showConnections;
        dlg.CriteriaInitiallyOpened = criteriaInitiallyOpened;
        dlg.ResultsInitiallyClosed = resultsInitiallyClosed;
        // This makes the dialog keep its search object so it can be handed back to the caller.
        dlg.ReturnSearchObject = true;

        retVal = dlg.ShowDialog(window);

        if (retVal == DialogResult.OK)
        {
          criteria = dlg.ElementCriteria;
          elements = dlg.Elements;
          // elementSearchObject stays null unless the user confirms.
          elementSearchObject = dlg.ElementSearchObject;
        }
      }
      catch (Exception)
      {
        // do nothing
      }
      finally
      {
        if (dlg != null)
        {
          dlg.Dispose();
          dlg = null;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Displays the element query dialog.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="elements">The elements found.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="allowPISystemSelection">True if user can pick a different PI System.</param>
    /// <param name="allowDBSelection">True if user can pick a different Database.</param>
    /// <param name="enableListMenu">The enable list menu.</param>
    /// <param name="persistUserData">True to store last search criteria.</param>
    /// <param name="persistDataName">The key name to store the last search criteria.</param>
    /// <param name="helpFile">The help file.</param>
    /// <param name="helpTopic">The help topic.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindElements(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFElement> elements,
                                            bool multiSelect, bool allowPISystemSelection, bool allowDBSelection, bool enableListMenu,
                                            bool persistUserData, String persistDataName,
                                            string helpFile, string helpTopic)
    {
      elements = new AFNamedCollectionList<AFElement>();
      DialogResult retVal = DialogResult.Cancel;
      ElementSearchDialog dlg = null;

      try
      {
        dlg = new ElementSearchDialog();
        if (!String.IsNullOrEmpty(helpFile) && !String.IsNullOrEmpty(helpTopic))
        {
          dlg.SetHelp(helpFile, helpTopic);
        }

        if (database != null)
        {
          dlg.Database = database;
        }

        dlg.MultiSelect = multiSelect;

        if (persistUserData)
        {
          if (!String.IsNullOrEmpty(persistDataName))
          {
            dlg.RegistryLocation = persistDataName;
          }
          dlg.CollectSearchCriteria();
        }

        dlg.EnablePISystem = allowPISystemSelection;
        dlg.EnableDatabase = allowDBSelection;
        dlg.EnableResultListContextMenu = enableListMenu;
        dlg.ReturnEntireQuery = false;
        retVal = dlg.ShowDialog(window);

        if (retVal == DialogResult.OK)
        {
          if (persistUserData)
            dlg.SaveSearchCriteria();

          elements = dlg.Elements;
        }
      }
      catch (Exception exc)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, exc);
      }
      finally
      {
        if (dlg != null)
        {
          dlg.Dispose();
          dlg = null;
        }
      }

      return retVal;
    } 
    #endregion

    #region AF Attribute Picking Methods

    /// <summary>
    /// Displays the attribute query dialog (simple search).
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="attributes">The attributes found.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="persistUserData">True to store last search criteria.</param>
    /// <param name="persistDataName">The key name to store the last search criteria.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindAttributes(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFAttribute> attributes,
                                              bool multiSelect, bool persistUserData, String persistDataName)
    {
      // By default, both PISystem and database selection are allowed.
      return FindAttributes(window, database, out attributes, multiSelect, true, true, persistUserData, persistDataName);
    }

    /// <summary>
    /// Displays the attribute query dialog (simple search).
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="attributes">The attributes found.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="allowPISystemSelection">True if user can pick a different PI System.</param>
    /// <param name="allowDBSelection">True if user can pick a different Database.</param>
    /// <param name="persistUserData">True to store last search criteria.</param>
    /// <param name="persistDataName">The key name to store the last search criteria.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindAttributes(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFAttribute> attributes,
                                                bool multiSelect, bool allowPISystemSelection, bool allowDBSelection,
                                                bool persistUserData, String persistDataName)
    {
      attributes = new AFNamedCollectionList<AFAttribute>();
      return FindAttributes(window, database, out attributes, multiSelect, allowPISystemSelection, allowDBSelection, persistUserData, persistDataName, String.Empty, String.Empty);
    }

    /// <summary>
    /// Displays the attribute query dialog (simple search).
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="attributes">The attributes found.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="allowPISystemSelection">True if user can pick a different PI System.</param>
    /// <param name="allowDBSelection">True if user can pick a different Database.</param>
    /// <param name="persistUserData">True to store last search criteria.</param>
    /// <param name="persistDataName">The key name to store the last search criteria.</param>
    /// <param name="helpFile">The help file.</param>
    /// <param name="helpTopic">The help topic.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindAttributes(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFAttribute> attributes,
                                                bool multiSelect, bool allowPISystemSelection, bool allowDBSelection,
                                                bool persistUserData, String persistDataName,
                                                string helpFile, string helpTopic)
    {
      // This passes false for userMustSelectBeforeLeaving, so the user may leave without picking.
      return FindAttributes(window, database, out attributes, multiSelect, allowPISystemSelection, allowDBSelection, persistUserData, persistDataName, false, helpFile, helpTopic);
    }

    /// <summary>
    /// Displays the attribute query dialog (simple search) with the default help.
    /// </summary>
    public static DialogResult FindAttributes(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFAttribute> attributes,
                                                bool multiSelect, bool allowPISystemSelection, bool allowDBSelection,
                                                bool persistUserData, String persistDataName, bool userMustSelectBeforeLeaving)
    {
      return FindAttributes(window, database, out attributes, multiSelect, allowPISystemSelection, allowDBSelection, persistUserData, persistDataName, userMustSelectBeforeLeaving, null, null);
    }

    /// <summary>
    /// Displays the attribute query dialog (simple search).
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="attributes">The attributes found.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="allowPISystemSelection">True if user can pick a different PI System.</param>
    /// <param name="allowDBSelection">True if user can pick a different Database.</param>
    /// <param name="persistUserData">True to store last search criteria.</param>
    /// <param name="persistDataName">The key name to store the last search criteria.</param>
    /// <param name="userMustSelectBeforeLeaving">if set to <c>true</c> [user must select before leaving].</param>
    /// <param name="helpFile">The help file.</param>
    /// <param name="helpTopic">The help topic.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindAttributes(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFAttribute> attributes,
                                                bool multiSelect, bool allowPISystemSelection, bool allowDBSelection,
                                                bool persistUserData, String persistDataName, bool userMustSelectBeforeLeaving,
                                                string helpFile, string helpTopic)
    {
      attributes = new AFNamedCollectionList<AFAttribute>();
      DialogResult retVal = DialogResult.Cancel;
      AttributeSearchDialog dlg = null;

      try
      {
        dlg = new AttributeSearchDialog();
        if (!String.IsNullOrEmpty(helpFile) && !String.IsNullOrEmpty(helpTopic))
        {
          dlg.SetHelp(helpFile, helpTopic);
        }

        if (database != null)
        {
          dlg.Database = database;
        }

        dlg.MultiSelect = multiSelect;
        dlg.EnablePISystem = allowPISystemSelection;
        dlg.EnableDatabase = allowDBSelection;

        if (persistUserData)
        {
          if (!String.IsNullOrEmpty(persistDataName))
          {
            dlg.RegistryLocation = persistDataName;
          }
          dlg.CollectSearchCriteria();
        }

        dlg.ReturnEntireQuery = false;
        dlg.UserMustSelect = userMustSelectBeforeLeaving;

        retVal = dlg.ShowDialog(window);

        if (retVal == DialogResult.OK)
        {
          if (persistUserData)
            dlg.SaveSearchCriteria();

          attributes = new AFNamedCollectionList<AFAttribute>(dlg.Attributes);
        }
      }
      catch (Exception exc)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, exc);
      }
      finally
      {
        if (dlg != null)
        {
          dlg.Dispose();
          dlg = null;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Displays the attribute transfer query dialog.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="attributes">The attributes found.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="persistUserData">True to store last search criteria.</param>
    /// <param name="persistDataName">The key name to store the last search criteria.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindTransferAttributes(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFAttribute> attributes,
                                                           bool multiSelect, bool persistUserData, String persistDataName)
    {
      return FindTransferAttributes(window, database, out attributes, multiSelect, true, true, persistUserData, persistDataName);
    }

    /// <summary>
    /// Displays the attribute transfer query dialog.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="database">The AF Database to query.</param>
    /// <param name="attributes">The attributes found.</param>
    /// <param name="multiSelect">True if allow to select more than one.</param>
    /// <param name="allowPISystemSelection">True if user can pick a different PI System.</param>
    /// <param name="allowDBSelection">True if user can pick a different Database.</param>
    /// <param name="persistUserData">True to store last search criteria.</param>
    /// <param name="persistDataName">The key name to store the last search criteria.</param>
    /// <returns>The dialog result.</returns>
    public static DialogResult FindTransferAttributes(IWin32Window window, AFDatabase database, out AFNamedCollectionList<AFAttribute> attributes,
                                                     bool multiSelect, bool allowPISystemSelection, bool allowDBSelection, 
                                                     bool persistUserData, String persistDataName)
    {
      // This assignment is redundant, because the called overload assigns the out parameter.
      attributes = new AFNamedCollectionList<AFAttribute>();
      // Empty help file and topic mean no help is set on the dialog.
      return FindTransferAttributes(window, database, out attributes, multiSelect, allowPISystemSelection, allowDBSelection, persistUserData, persistDataName, String.Empty, String.Empty);
    }

    #endregion

  } // end class
} // end namespace
