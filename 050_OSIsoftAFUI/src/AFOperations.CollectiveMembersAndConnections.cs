/*
 * Static UI helpers that connect, disconnect and switch members for PI Systems (AF servers), PI
 * Data Archive servers and their collectives. Most public actions share one pattern: optionally
 * fall back to the active form as owner, set a wait cursor on the control behind the window, call
 * the SDK, show any exception in an error dialog, then restore the cursor and stamp
 * AFOperations.LastOperation in a finally block. The private checks compare a snapshot of known PI
 * Systems taken before a connect with a fresh PISystems collection afterwards, to tell the user
 * about renames, duplicate names or IDs, or systems that disappeared. The chooser overloads for
 * PISystem and PIServer show ChooseCollectiveMemberDialog and then delegate to the member
 * overloads, which do the actual connect.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Text;
using System.Security.Principal;
using System.DirectoryServices.AccountManagement;


using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Win32;
using OSIsoft.AF.Asset;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.UI.Collective;
using OSIsoft.AF.Collective;


namespace OSIsoft.AF.UI
{
    /// <summary>
    /// PI System AF Operations
    /// </summary>
    public static partial class AFOperations
    {
        #region Private Methods
        /// <summary>
        /// Reports at most one rename or collision message after a connect. beforeConnect maps each
        /// PISystem known before the connect to an object array whose index 0 holds the recorded
        /// name (a string) and index 1 the recorded ID (a boxed Guid). The duplicate search runs
        /// only when the current collection is smaller than the snapshot; the rename checks run
        /// only when that search found nothing. Any exception, such as a non-Guid at index 1,
        /// propagates to the caller because this method has no try block.
        /// </summary>
        private static void CheckForSystemChange(IWin32Window window, Dictionary<PISystem, object[]> beforeConnect, PISystem system, string originalName, string originalHost, Guid originalID, bool previouslyConnected)
        {
            // Fresh collection of currently known systems; its count is compared with the snapshot
            // size.
            PISystems systems = new PISystems();

            // We should only warn about a change once
            string msg = null;

            PISystem newOriginalPISystem = null;
            PISystem newOriginalPISystemWithSameID = null;

            // A shrink means the target probably collapsed into another entry. Every other
            // snapshot entry is scanned for a recorded name equal to the target's current name
            // (case-insensitive) or, failing that, a recorded ID equal to the target's current ID.
            // If several entries match, the last one visited wins.
            if (systems.Count < beforeConnect.Count) // Must be a system was removed
            {
                foreach (var data in beforeConnect)
                {
                    // ReferenceEquals skips the target's own snapshot entry so it never matches
                    // itself.
                    if (!ReferenceEquals(system, data.Key))
                    {
                        if (string.Equals(data.Value[0] as string, system.Name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            newOriginalPISystem = data.Key;
                        }
                        else if ((Guid)data.Value[1] == system.ID)
                        {
                            newOriginalPISystemWithSameID = data.Key;
                        }
                    }
                }
                // A name collision is reported only if the name actually changed. For example,
                // originalName "SrvA" whose server now reports "SrvB", which another entry already
                // held, produces a message. The host comparison is ordinal and case-sensitive, and
                // it picks the host-aware or plain variant.
                if (newOriginalPISystem != null)
                {
                    if (!string.Equals(system.Name, originalName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (!string.Equals(system.ConnectionInfo.Host, newOriginalPISystem.ConnectionInfo.Host))
                            msg = string.Format(Properties.Resources.MSG_PISystem_DuplicateNameHost, originalName, system.ConnectionInfo.Host, system.Name, newOriginalPISystem.ConnectionInfo.Host);
                        else
                            msg = string.Format(Properties.Resources.MSG_PISystem_DuplicateName, originalName, system.ConnectionInfo.Host, system.Name, newOriginalPISystem.ConnectionInfo.Host);
                    }
                }
                else if (newOriginalPISystemWithSameID != null)
                {
                    // The ID collision message also names the other entry, because the two systems
                    // share an ID but have different names.
                    if (!string.Equals(system.ConnectionInfo.Host, newOriginalPISystemWithSameID.ConnectionInfo.Host))
                        msg = string.Format(Properties.Resources.MSG_PISystem_DuplicateIDHost, originalName, system.ConnectionInfo.Host, system.ID, newOriginalPISystemWithSameID.Name, newOriginalPISystemWithSameID.ConnectionInfo.Host);
                    else
                        msg = string.Format(Properties.Resources.MSG_PISystem_DuplicateID, originalName, system.ConnectionInfo.Host, system.ID, newOriginalPISystemWithSameID.Name);
                }
            }
            // Rename cases, checked in priority order: the target moved into a collective that has
            // a member with the old ID; the ID is unchanged since it was last connected; the
            // original name was just the host name; otherwise a generic rename.
            if ((newOriginalPISystem == null) && (newOriginalPISystemWithSameID == null))
            {
                if (!string.Equals(system.Name, originalName, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Applies only if the system was connected before and now belongs to a
                    // collective whose member lookup by the old ID yields a member.
                    if (previouslyConnected && (system.Collective != null) && (system.Collective.Members[originalID] != null))
                    {
                        // This system was moved into a collective where a member has the ID of the old system
                        msg = string.Format(Properties.Resources.MSG_PISystem_MovedToCollective, originalName, system.ConnectionInfo.Host, system.Name);
                    }
                    else if (previouslyConnected && system.ID == originalID)
                    {
                        // Same ID as before the connect, so the server itself was renamed.
                        msg = string.Format(Properties.Resources.MSG_PISystem_RenamedSinceConnected, originalName, system.ConnectionInfo.Host, system.Name);
                    }
                    else if (string.Equals(originalName, system.ConnectionInfo.Host, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Covers a system added by host name. For example, originalName "host1"
                        // equals ConnectionInfo.Host "host1", but the server reports "PlantAF".
                        msg = string.Format(Properties.Resources.MSG_PISystem_Renamed_Simple, system.ConnectionInfo.Host, system.Name);
                    }
                    else
                    {
                        msg = string.Format(Properties.Resources.MSG_PISystem_Renamed, originalName, system.ConnectionInfo.Host, system.Name);
                    }
                }
            }

            // When no branch assigned a message, nothing is shown.
            if (msg != null)
            {
                // Shown as an information message, not an error, even though the title is the
                // missing-systems title.
                DrawingHelper.ShowInfoMessage(window, Properties.Resources.TITLE_MissingPISystemsFound, null, msg);
            }
        }

        /// <summary>
        /// Lists systems that vanished across a connect. beforeConnect maps each system to the name
        /// recorded before the connect. The method returns at once if the snapshot is null or
        /// empty, or if the current collection did not shrink. Each entry whose recorded name is no
        /// longer present gets a reason from DetermineMissingReason. All reasons are joined one per
        /// line into a single error dialog.
        /// </summary>
        private static void CheckForMissingSystems(IWin32Window window, Dictionary<PISystem, string> beforeConnect, string originalName, string originalHost)
        {
            if (beforeConnect == null || (beforeConnect.Count <= 0)) { return; }
            PISystems systems = new PISystems();
            List<PISystem> afterConnect = new List<PISystem>(systems);
            // An equal or larger count means nothing disappeared, so no per-entry check is needed.
            if (beforeConnect.Count <= afterConnect.Count) { return; }
            List<string> missingMessages = new List<string>();
            // Exceptions during the scan are swallowed. Messages collected before the failure are
            // still displayed below.
            try
            {
                foreach (KeyValuePair<PISystem, string> kvp in beforeConnect)
                {
                    if (kvp.Key == null) { continue; }
                    string targetName = kvp.Value;

                    // Entries with no recorded name are skipped because there is nothing to
                    // compare against.
                    if (string.IsNullOrEmpty(targetName)) { continue; }
                    // A system whose recorded name still exists (case-insensitive) is not treated
                    // as missing, even if the object differs.
                    if (ContainsName(systems, targetName)) { continue; }

                    // kvp.Value is passed as the display name, so the user sees the name they knew
                    // before the connect.
                    string message = DetermineMissingReason(systems, kvp.Key, kvp.Value);
                    if (!string.IsNullOrEmpty(message))
                    {
                        missingMessages.Add(message);
                    }
                }
            }
            catch (Exception) { }

            if (missingMessages != null && (missingMessages.Count > 0))
            {
                StringBuilder sb = new StringBuilder();
                foreach (string msg in missingMessages)
                {
                    // DetermineMissingReason returns an empty string on failure, and such entries
                    // add no blank line.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        sb.AppendLine(msg);
                    }
                }
                if (sb.Length > 0)
                {
                    DrawingHelper.DisplayErrorMessage(window, Properties.Resources.TITLE_MissingPISystemsFound, null, sb.ToString());
                }
            }
        }

        /// <summary>
        /// Linear, case-insensitive (current culture) search by name. It returns false for a null
        /// or empty collection, an empty name, or no match, and it skips null entries.
        /// </summary>
        private static bool ContainsName(PISystems systems, string name)
        {
            if (systems == null || (systems.Count <= 0) || string.IsNullOrEmpty(name)) { return false; }
            foreach (PISystem system in systems)
            {
                if (system == null) { continue; }
                if (string.Equals(system.Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Formats a system's alias names for a message through CategoriesListDlg.GetCategoryItems.
        /// It returns an empty string for a null system or one with no aliases; the null check runs
        /// first, so AliasNames is never read on null.
        /// </summary>
        static string AliasNames(PISystem system)
        {
            if (system == null || system.AliasNames.Count <= 0) { return string.Empty; }

            return CategoriesListDlg.GetCategoryItems(new StringList(system.AliasNames));
        }

        /// <summary>
        /// Builds the explanation for one missing system. Precedence: a current system holding the
        /// same ID means a duplicate ID; otherwise a current system found by name that has aliases
        /// means a duplicate address; otherwise an unknown removal. The method returns an empty
        /// string for null arguments. Because exceptions are swallowed, it returns whatever reason
        /// had been set, possibly empty.
        /// </summary>
        private static string DetermineMissingReason(PISystems systems, PISystem missingSystem, string originalName)
        {
            if (systems == null || missingSystem == null) { return string.Empty; }

            string reason = string.Empty;
            try
            {
                // Display name: the recorded original name, falling back to the system's current
                // name.
                string targetName = !string.IsNullOrEmpty(originalName) ? originalName : missingSystem.Name;

                // Looks up by ID first, so an ID clash is reported even if the names differ.
                if (systems.Contains(missingSystem.ID))
                {
                    PISystem other = systems[missingSystem.ID];
                    reason = string.Format(Properties.Resources.FMT_DuplicatePISystemID, targetName, missingSystem.ID, other.Name);
                }
                else
                {
                    // Looks up by the missing system's current Name, not by originalName.
                    PISystem other = systems[missingSystem.Name];
                    if (other != null && other.AliasNames.Count > 0)
                    {
                        reason = string.Format(Properties.Resources.FMT_DuplicatePISystemsIPAddress, targetName, AliasNames(other));
                    }

                    // Fallback when no system with that name was found or it has no aliases.
                    if (string.IsNullOrEmpty(reason))
                    {
                        reason = string.Format(Properties.Resources.FMT_UnknownPISystemRemoval, targetName);
                    }
                }
            }
            catch (Exception) { }
            return reason;
        }
        
        /// <summary>
        /// Shows a list of strings in a modal StringListDialog. Nothing is shown for a null or
        /// empty list, and the title is set only when non-empty. Exceptions are swallowed, and the
        /// dialog is always disposed in finally.
        /// </summary>
        private static void ShowStrings(IWin32Window window, List<string> list, string title)
        {
            if (list == null || (list.Count <= 0)) { return; }

            StringListDialog dlg = null;
            try
            {
                dlg = new StringListDialog();

                if (!string.IsNullOrEmpty(title))
                {
                    dlg.Text = title;
                }
                dlg.List = list;
                dlg.ShowDialog(window);
            }
            catch (Exception) { }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Disconnects a PI System after a Yes/No confirmation. It returns false for a null system,
        /// a declined prompt, or an exception (which is shown to the user), and true once
        /// Disconnect returns. Because the early return sits inside try, LastOperation is stamped
        /// even when the user declines.
        /// </summary>
        public static bool Disconnect(IWin32Window window, PISystem system)
        {
            if (system == null) { return false; }

            Control c = null;

            try
            {
                string q = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_Disconnect, system.Name);

                if (MessageBox.Show(window, q, AFMenu.GetMenuText(AFMenu.MenuCommand.Disconnect, true),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return false;
                }

                // The wait cursor is set only after confirmation, so the question box is not shown
                // under a busy cursor. Control.FromHandle returns null for a handle that is not a
                // WinForms control, and then no cursor is changed.
                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }


                if (system != null)
                {
                    system.Disconnect();
                }
            }    
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
                return false;
            }
            finally
            {
                if (c != null)
                {
                    // Restores the default cursor rather than any previous one.
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return true;
        }

        /// <summary>
        /// Opens the SDK's connect-with-credentials prompt for a PI System. If no window is given,
        /// the active form becomes the owner of that prompt and carries the wait cursor. It returns
        /// false for a null system or on an error, otherwise true.
        /// </summary>
        public static bool ConnectAs(IWin32Window window, PISystem system)
        {
            if (system == null) { return false; }

            Control c = null;

            try
            {
                if (window == null)
                {
                    window = User32.GetActiveForm();
                }

                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }


                if (system != null)
                {
                    system.ConnectWithPrompt(window);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
                return false;
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return true;
        }

        /// <summary>
        /// Asks the PI System's collective to switch to its primary member (RequirePrimary),
        /// allowing a prompt owned by window. It does nothing for a null system or one outside a
        /// collective. Errors are shown, not returned, and LastOperation is always stamped.
        /// </summary>
        public static void ConnectToPrimary(IWin32Window window, PISystem system)
        {
            Control c = null;

            try
            {
                if (window == null)
                {
                    window = User32.GetActiveForm();
                }

                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }

                if (system != null && system.Collective != null)
                {
                    system.Collective.SwitchMember(true, window, AFConnectionPreference.RequirePrimary);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return;
        }

        /// <summary>
        /// Same flow as the PISystem overload, applied to a PI Data Archive server's collective.
        /// </summary>
        public static void ConnectToPrimary(IWin32Window window, OSIsoft.AF.PI.PIServer system)
        {
            Control c = null;

            try
            {
                if (window == null)
                {
                    window = User32.GetActiveForm();
                }

                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }

                if (system != null && system.Collective != null)
                {
                    system.Collective.SwitchMember(true, window, AFConnectionPreference.RequirePrimary);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return;
        }

        /// <summary>
        /// Lets the user pick a member of the PI System's collective with no member preselected;
        /// the null is cast to pick the AF constructor overload. Only an OK with a selection
        /// delegates to the AFCollectiveMember overload, which handles the cursor and
        /// LastOperation. The using block disposes the dialog on every path.
        /// </summary>
        public static void ConnectToMember(IWin32Window window, PISystem system)
        {
            try
            {
                if (system != null && system.Collective != null)
                {
                    using (ChooseCollectiveMemberDialog dlg = new ChooseCollectiveMemberDialog(system.Collective, (AFCollectiveMember)null))
                    {
                        if ((dlg.ShowDialog(window) == DialogResult.OK) && dlg.Member != null)
                        {
                            AFOperations.ConnectToMember(window, dlg.Member);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
        }

        /// <summary>
        /// Connects one AF collective member unless it is already connected. The login prompt is
        /// allowed only when ServerOptionsPage.AllowAFServerLoginPrompt says so. A null member
        /// still sets and resets the cursor and stamps LastOperation.
        /// </summary>
        public static void ConnectToMember(IWin32Window window, AFCollectiveMember member)
        {
            Control c = null;

            try
            {
                if (window == null)
                {
                    window = User32.GetActiveForm();
                }

                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }

                if (member != null && !member.IsConnected)
                {
                    // Processes pending window messages, such as the cursor change, before the
                    // connect blocks the UI thread.
                    Application.DoEvents();
                    member.Connect(ServerOptionsPage.AllowAFServerLoginPrompt, window);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return;
        }

        /// <summary>
        /// PI Data Archive counterpart of the chooser. The null is cast to PICollectiveMember to
        /// pick the PI constructor overload, and the result is read from PIMember instead of
        /// Member.
        /// </summary>
        public static void ConnectToMember(IWin32Window window, PIServer server)
        {
            try
            {
                if ((server != null) && (server.Collective != null))
                {
                    using (ChooseCollectiveMemberDialog dlg = new ChooseCollectiveMemberDialog(server.Collective, (PICollectiveMember)null))
                    {
                        if ((dlg.ShowDialog(window) == DialogResult.OK) && (dlg.PIMember != null))
                        {
                            AFOperations.ConnectToMember(window, dlg.PIMember);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
        }
        /// <summary>
        /// Connects a PI collective member by asking its collective to switch to that member, not
        /// by connecting the member directly. Members already connected are left alone.
        /// </summary>
        public static void ConnectToMember(IWin32Window window, PICollectiveMember member)
        {
            Control c = null;

            try
            {
                if (window == null)
                {
                    window = User32.GetActiveForm();
                }

                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }
                if (member != null && !member.IsConnected)
                {
                    Application.DoEvents();
                    member.Collective.SwitchMember(true, window, member);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return;
        }
        /// <summary>
        /// Offers to add PI Systems as secondaries to an AF collective. Candidates are systems not
        /// already in a collective on which the user has admin rights. Returns: null when the
        /// collective is null, no candidate exists (after an explanatory message) or an exception
        /// occurs; otherwise the list produced by AddSecondaries.
        /// </summary>
        public static AFNamedCollectionList<PISystem> NewMember(IWin32Window window, AFCollective collective)
        {
            Control c = null;
            AFNamedCollectionList<PISystem> result = null;
            try
            {
                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }

                if (collective != null)
                {
                    AFNamedCollectionList<PISystem> available = new AFNamedCollectionList<PISystem>();
                    foreach (PISystem system in new PISystems())
                    {
                        // Both conditions must hold: a system already in a collective, or one
                        // without admin rights, cannot be added.
                        if ((system.Collective == null) && system.Security.HasAdmin)
                        {
                            available.Add(system);
                        }
                    }

                    if (available.Count == 0)
                    {
                        // This message box has no owner window, unlike the other prompts here.
                        MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_NoExistingPISystemsToAdd,
                                                      collective.PISystem.Name), AFMenu.GetMenuText(AFMenu.MenuCommand.NewMember, true));
                        return null;
                    }
                    else if (!AddSecondaries(window, collective, null, out result))
                    {
                        // When AddSecondaries reports failure and leaves no list, an empty list is
                        // returned instead of null.
                        if (result == null)
                        {
                            result = new AFNamedCollectionList<PISystem>();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return result;
        }

        /// <summary>
        /// Starts replication for an AF collective member without confirmation. Members whose
        /// SyncStatus is None are skipped silently.
        /// </summary>
        public static void StartMemberReplication(IWin32Window window, AFCollectiveMember member)
        {
            Control c = null;

            try
            {
                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }

                if (member != null && member.SyncStatus != AFSyncStatus.None)
                {
                    member.StartReplication();
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return;
        }

        /// <summary>
        /// Stops replication for a member after a Yes/No confirmation. A declined prompt returns
        /// before the cursor changes, but finally still stamps LastOperation. A null member does
        /// nothing.
        /// </summary>
        public static void StopMemberReplication(IWin32Window window, AFCollectiveMember member)
        {
            Control c = null;

            try
            {
                if (member != null)
                {
                    string q = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_StopMemberReplication, member.Name);

                    if (MessageBox.Show(window, q, AFMenu.GetMenuText(AFMenu.MenuCommand.StopMemberReplication, true),
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        return;
                    }

                    if (window != null)
                    {
                        c = Control.FromHandle(window.Handle);
                        if (c != null)
                        {
                            c.Cursor = Cursors.WaitCursor;
                        }
                    }

                    member.StopReplication();
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return;
        }

        /// <summary>
        /// Reinitializes a member's replication, with the same confirmation, cursor and error flow
        /// as StopMemberReplication.
        /// </summary>
        public static void ReinitializeMember(IWin32Window window, AFCollectiveMember member)
        {
            Control c = null;

            try
            {
                if (member != null)
                {
                    string q = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_ReinitializeMember, member.Name);

                    if (MessageBox.Show(window, q, AFMenu.GetMenuText(AFMenu.MenuCommand.ReinitializeMember, true),
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        return;
                    }

                    if (window != null)
                    {
                        c = Control.FromHandle(window.Handle);
                        if (c != null)
                        {
                            c.Cursor = Cursors.WaitCursor;
                        }
                    }
                    member.ReinitializeReplication();
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return;
        }

        /// <summary>
        /// Lets the SDK switch the PI System's collective to any member
        /// (AFConnectionPreference.Any). Unlike the connect methods, a null window is not replaced
        /// by the active form, so no cursor changes and the SDK gets a null owner.
        /// </summary>
        public static void SwitchMember(IWin32Window window, PISystem system)
        {
            Control c = null;

            try
            {
                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }

                if (system != null && system.Collective != null)
                {
                    system.Collective.SwitchMember(true, window, AFConnectionPreference.Any);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return;
        }

        /// <summary>
        /// PI Data Archive counterpart: switches the server's collective to any member.
        /// </summary>
        public static void SwitchMember(IWin32Window window, PIServer server)
        {
            Control c = null;

            try
            {
                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }

                if (server != null && server.Collective != null)
                {
                    server.Collective.SwitchMember(true, window, AFConnectionPreference.Any);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return;
        }
        /// <summary>
        /// Convenience overload that calls the full FindParents and discards the merged context it
        /// returns.
        /// </summary>
        public static AFCollectionList<AFObject> FindParents(IWin32Window window, AFElement element, object afContext)
        {
            object mergedContext = null;
            return FindParents(window, element, afContext, out mergedContext);
        }

        /// <summary>
        /// Public wrapper that discards the exception reported by the internal overload; errors are
        /// still shown to the user.
        /// </summary>
        public static void Connect(IWin32Window window, PIServer server)
        {
            Exception ex = null;
            Connect(window, server, out ex);
        }

        /// <summary>
        /// Connects a PI Data Archive server using the connection preference from ServerOptionsPage
        /// and reports any failure through exception as well as through a dialog. A null server
        /// returns at once with exception left null. PIConnectionException is caught before the
        /// general handler so its status code can be examined.
        /// </summary>
        internal static void Connect(IWin32Window window, PIServer server, out Exception exception)
        {
            exception = null;

            Control c = null;

            if (server == null) { return; }

            try
            {
                // needed this here so that it is on the UI thread.
                if (window == null)
                {
                    window = User32.GetActiveForm();
                }

                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }
                server.Connect(true, window, ServerOptionsPage.PIServerConnectionPreference);
            }

            catch (PIConnectionException pcx)
            {
                exception = pcx;
                // For status code -10407 a help-linked message box replaces the generic error. Its
                // text depends on whether the default user is enabled, or whether login prompting
                // is unconfigured and explicit authentication is off. Each variant returns early;
                // finally still restores the cursor.
                if (pcx.StatusCode == -10407)
                {
                    try
                    {
                        if (PISDKTypes.DefaultUserEnabled)
                        {
                            string msg = string.Format("{0}\r\n\r\n{1}", DrawingHelper.ErrorMessage(pcx, true), Properties.Resources.ERR_DefaultUserConnectionNotSupported);

                            using (AFMessageBox dlg = new AFMessageBox())
                            {
                                dlg.ShowHelp = true;
                                dlg.Message = msg;
                                dlg.Text = Properties.Resources.LABEL_Error;

                                dlg.SetStandardIcon(MessageBoxIcon.Error);

                                // All three dialogs use the same help file and topic; only the
                                // second paragraph of the message differs.
                                dlg.HelpFile = "AF.chm";
                                dlg.HelpTopic = "GUID-2D1D7337-3C82-4D52-B798-01A03BE9F4EC.html";

                                dlg.ShowDialog(window);
                            }
                            return;
                        }
                        else if (String.Equals(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\PISystem\\PI-SDK\\1.0", "AllowLoginPrompt", "NOT-FOUND").ToString(),
                                                   "NOT-FOUND", StringComparison.Ordinal) &&
                                 !PIServers.AuthenticationOptions.Contains(PIAuthenticationOption.AllowExplicit))
                        {
                            // Reached when the AllowLoginPrompt registry value is absent (GetValue
                            // returned the "NOT-FOUND" default) and
                            // PIServers.AuthenticationOptions does not include AllowExplicit.
                            string msg = string.Format("{0}\r\n\r\n{1}", DrawingHelper.ErrorMessage(pcx, true), Properties.Resources.ERR_ExplicitLoginNotEnabled);

                            using (AFMessageBox dlg = new AFMessageBox())
                            {
                                dlg.ShowHelp = true;
                                dlg.Message = msg; 
                                dlg.Text = Properties.Resources.LABEL_Error;

                                dlg.SetStandardIcon(MessageBoxIcon.Error);

                                dlg.HelpFile = "AF.chm";
                                dlg.HelpTopic = "GUID-2D1D7337-3C82-4D52-B798-01A03BE9F4EC.html";

                                dlg.ShowDialog(window);
                            }
                            return;
                        }
                        else
                        {
                            // Fallback for -10407 when neither setting explains the failure.
                            string msg = string.Format("{0}\r\n\r\n{1}", DrawingHelper.ErrorMessage(pcx, true), Properties.Resources.MSG_ForMoreInformation);

                            using (AFMessageBox dlg = new AFMessageBox())
                            {
                                dlg.ShowHelp = true;
                                dlg.Message = msg;
                                dlg.Text = Properties.Resources.LABEL_Error;

                                dlg.SetStandardIcon(MessageBoxIcon.Error);

                                dlg.HelpFile = "AF.chm";
                                dlg.HelpTopic = "GUID-2D1D7337-3C82-4D52-B798-01A03BE9F4EC.html";

                                dlg.ShowDialog(window);
                            }
                            return;
                        }
                    }
                    catch { }
                }
                // Reached for any other status code, or when the special handling threw before
                // returning, because the empty catch falls through to here.
                DrawingHelper.DisplayErrorMessage(window, null, null, pcx);
            }
            catch (Exception Ex)
            {
                exception = Ex;
                DrawingHelper.DisplayErrorMessage(window, null, null, Ex);
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Dispatches by runtime type: a PIServer goes to the PI Data Archive connect, a PISystem
        /// to the three-argument overload with false. Any other AFObject, or null, is ignored
        /// silently.
        /// </summary>
        internal static void Connect(IWin32Window window, AFObject afobject)
        {
            PIServer piServer = afobject as PIServer;
            if (piServer != null)
            {
                Connect(window, piServer);
                return;
            }
            PISystem afServer = afobject as PISystem;
            if (afServer != null)
            {
                Connect(window, afServer, false);
                return;
            }
        }

        /// <summary>
        /// Opens the credentials prompt for a PI Data Archive server, owned by the active form when
        /// no window is given. It returns false for a null server or on an error, otherwise true.
        /// </summary>
        public static bool ConnectAs(IWin32Window window, PIServer server)
        {
            if (server == null) { return false; }

            Control c = null;

            try
            {
                // needed this here so that it is on the UI thread.
                if (window == null)
                {
                    window = User32.GetActiveForm();
                }

                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }
                server.ConnectWithPrompt(window);
            }
            catch (Exception Ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, Ex);
                return false;
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return true;
        }

        /// <summary>
        /// Disconnects a PI Data Archive server after a Yes/No confirmation, with the same return
        /// values and finally behavior as the PISystem overload.
        /// </summary>
        public static bool Disconnect(IWin32Window window, PIServer server)
        {
            if (server == null) { return false; }

            Control c = null;

            try
            {
                string q = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_Disconnect, server.Name);

                if (MessageBox.Show(window, q, AFMenu.GetMenuText(AFMenu.MenuCommand.Disconnect, true),
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return false;
                }

                if (window != null)
                {
                    c = Control.FromHandle(window.Handle);
                    if (c != null)
                    {
                        c.Cursor = Cursors.WaitCursor;
                    }
                }

                if (server != null)
                {
                    server.Disconnect();
                }
            }
            catch (Exception Ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, Ex);
                return false;
            }
            finally
            {
                if (c != null)
                {
                    c.Cursor = Cursors.Default;
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
            return true;

        }

        /// <summary>
        /// Overload with no help file or help topic; both are passed as empty strings.
        /// </summary>
        public static List<PIPoint> FindPIPoints(IWin32Window window, string piServerName, bool multiSelect, bool returnEntireQuery, bool allowOKWithoutSelection, PIPointCriteria piPointCriteria)
        {
            return FindPIPoints(window, piServerName, multiSelect, returnEntireQuery, allowOKWithoutSelection, piPointCriteria, string.Empty, string.Empty);
        }

        /// <summary>
        /// Passes false for the two trailing flags of the full FindPIPoints overload.
        /// </summary>
        public static List<PIPoint> FindPIPoints(IWin32Window window, string piServerName, bool multiSelect, bool returnEntireQuery, bool allowOKWithoutSelection, PIPointCriteria piPointCriteria, string helpFile, string helpTopic)
        {
            return FindPIPoints(window, piServerName, multiSelect, returnEntireQuery, allowOKWithoutSelection, piPointCriteria, helpFile, helpTopic, false, false);
        }
        #endregion
    }
}
