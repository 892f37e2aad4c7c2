/*
 * Moves buffer queue files for each server whose queue path changed, and publishes progress
 * through change-notifying properties that a bound window can display. MoveQueueFiles first calls
 * Globals.WaitForConfigurationToLoad. Then, for each list entry that has a queue GUID, it stops
 * buffering and polls the session until the state is StoppingRequested. It then dismounts the
 * queues, polls until the state is Dismounted, and moves the matching files from ExistingQueuePath
 * to NewQueuePath. A finally block then sends Go. Every step updates Status, ServerName, Source,
 * Destination and the server counters. MoveQueueFiles reads only what the constructor stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using OSIsoft.PI.Net;
using OSIsoft.SMT.Buffering.Properties;

namespace OSIsoft.SMT.Buffering.BufferingManagerSettings
{
    /// <summary>
    /// State for one move run: the inputs given to the constructor plus the values the window binds
    /// to while MoveQueueFiles works through the servers.
    /// </summary>
    public class MoveQueueFilesModelView : INotifyPropertyChanged
    {
        #region Constructors
        /// <summary>
        /// Only stores its arguments and starts no work. With a null or empty list,
        /// ShowTotalServers stays false, and MoveQueueFiles returns right after the configuration
        /// wait without touching any server.
        /// </summary>
        public MoveQueueFilesModelView(Window owner, TaskScheduler contextUI, List<BufferSettings.BufferServerQueuePathInfo> serversWithQueuePathChange, DateTime? lastLoadTime)
        {
            Owner = owner;
            ContextUI = contextUI;

            if (serversWithQueuePathChange == null || serversWithQueuePathChange.Count < 1)
                ShowTotalServers = false;

            _serversWithQueuePathChange = serversWithQueuePathChange;
            _lastLoadTime = lastLoadTime;
        }
        #endregion

        #region External Properties
        public TaskScheduler ContextUI { get; set; }
        public Window Owner { get; set; }
        #endregion

        #region Internal Fields
        int _currentServer;
        /// <summary>
        /// Passed unchanged to Globals.WaitForConfigurationToLoad at the start of MoveQueueFiles.
        /// </summary>
        DateTime? _lastLoadTime = null;
        /// <summary>
        /// Starts empty rather than null, so a bound text shows nothing before the first file.
        /// </summary>
        string _destination = string.Empty;
        string _serverName;
        /// <summary>
        /// Read only by MoveQueueFiles. The Files property of each entry is overwritten with the
        /// files found for that entry.
        /// </summary>
        List<BufferSettings.BufferServerQueuePathInfo> _serversWithQueuePathChange;
        bool _showFile;
        bool _showTotalServers;
        string _source = string.Empty;
        string _status;
        int _totalServers;
        #endregion

        #region Public External API
        /// <summary>
        /// Each property below raises PropertyChanged only when its value really changes. Assigning
        /// the same value again, as the loop does when it clears Source and Destination, raises no
        /// event.
        /// </summary>
        public string ServerName
        {
            get { return _serverName; }
            set
            {
                if (_serverName != value)
                {
                    _serverName = value;
                    OnPropertyChanged("ServerName");
                }
            }
        }
        public string Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged("Status");
                }
            }
        }
        public bool ShowFile
        {
            get { return _showFile; }
            set
            {
                if (_showFile != value)
                {
                    _showFile = value;
                    OnPropertyChanged("ShowFile");
                }
            }
        }
        public string Source
        {
            get { return _source; }
            set
            {
                if (_source != value)
                {
                    _source = value;
                    OnPropertyChanged("Source");
                }
            }
        }
        public string Destination
        {
            get { return _destination; }
            set
            {
                if (_destination != value)
                {
                    _destination = value;
                    OnPropertyChanged("Destination");
                }
            }
        }
        public int TotalServers
        {
            get { return _totalServers; }
            set
            {
                if (value != _totalServers)
                {
                    _totalServers = value;
                    OnPropertyChanged("TotalServers");
                }
            }
        }
        /// <summary>
        /// Numbered from 1 in list order. Entries skipped for an empty QueueGUID still use up a
        /// number.
        /// </summary>
        public int CurrentServer
        {
            get { return _currentServer; }
            set
            {
                if (_currentServer != value)
                {
                    _currentServer = value;
                    OnPropertyChanged("CurrentServer");
                }
            }
        }
        /// <summary>
        /// Set true by MoveQueueFiles only once it knows the list holds at least one entry.
        /// </summary>
        public bool ShowTotalServers
        {
            get { return _showTotalServers; }
            set
            {
                if (value != _showTotalServers)
                {
                    _showTotalServers = value;
                    OnPropertyChanged("ShowTotalServers");
                }
            }
        }
        #endregion

        #region INotifyPropertyChange
        public event PropertyChangedEventHandler PropertyChanged;
        [System.ComponentModel.Localizable(false)]
        protected void OnPropertyChanged(string name)
        {
            // The handler is copied into a local first. A subscriber removed between the null
            // check and the call then cannot make the call hit null.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        /// <summary>
        /// Runs the whole move synchronously on the calling thread. It sleeps in 10-second steps
        /// and shows message boxes, so the caller blocks until all servers are handled, the user
        /// declines to keep waiting, or an exception escapes.
        /// </summary>
        public void MoveQueueFiles()
        {
            //First we need to wait for the configuration to load
            Status = Resources.Waiting_for_configuration_changes_to_be_applied___;

            // When the wait reports false, the run ends with Status still at the waiting message
            // and no server touched.
            if (!Globals.WaitForConfigurationToLoad(_lastLoadTime, false))
            {
                return;
            }

            // Covers a null list as well as an empty one. Either gives 0 and the method returns.
            int Total = _serversWithQueuePathChange == null ? 0 : _serversWithQueuePathChange.Count();
            if (Total > 0)
            {
                this.TotalServers = Total;
                this.ShowTotalServers = true;
            }
            else
            {
                return;
            }

            // Now that everything has been verified, we can proceed with moving the files.
            int CurrentCount = 0;
            foreach (BufferSettings.BufferServerQueuePathInfo buff in _serversWithQueuePathChange)
            {
                // The count rises before the GUID check. With three entries where the second has
                // no GUID, CurrentServer shows 1 and then 3.
                CurrentCount++;

                // An entry without a GUID is skipped entirely: no stop, no move and no restart,
                // because this check lies outside the try/finally.
                if (!String.IsNullOrEmpty(buff.QueueGUID))
                {
                    // Every exit from this try runs the finally that sends Go. That includes a
                    // continue after a failed stop or dismount, a return after the user declines
                    // to wait, an exception, and normal completion. So buffering is restarted even
                    // when the stop itself failed.
                    try
                    {
                        CurrentServer = CurrentCount;
                        Source = string.Empty;
                        Destination = string.Empty;
                        ServerName = buff.PhysicalServerName;
                        Status = Resources.Stopping_buffering;

                        Globals.WriteMessage(string.Format(Resources.Stopping_buffering_for_server__0_, buff.PhysicalServerName), 175, false);

                        //First we need to stop buffering
                        try
                        {
                            // Asks the buffer subsystem to stop this logical/physical server pair,
                            // with a five-minute timeout.
                            SecurityCriticalCommands.SetControlState(OSIsoft.PI.Net.BufferControlCommand.Stop,
                                buff.LogicalServerName,
                                buff.PhysicalServerName,
                                new TimeSpan(0, 5, 0));
                        }
                        catch (Exception ex)
                        {
                            // The continue skips the dismount and the move for this server, but
                            // the finally still sends Go before the next entry.
                            Globals.WriteMessage(string.Format(Resources.Unable_to_stop_buffering_for_server__0_____1_, buff.PhysicalServerName, ex.Message), 176, false);
                            //do not continue since we are unable to stop the buffering
                            continue;
                        }

                        // Polls the buffer session until this physical server reports
                        // StoppingRequested. When the result is missing or has no State, the first
                        // miss sleeps 10 seconds and raises counter to 1; the next miss asks the
                        // user. Yes resets counter to 0, so another 10-second sleep comes before
                        // the next question. Two misses in a row therefore cost 10 seconds and one
                        // prompt. No returns from the whole method.
                        bool wait = true;
                        int counter = 0;
                        do
                        {
                            IReadOnlyDictionary<string, global::OSIsoft.PI.Net.BufferSession.LogicalServerSession> listResult = null;
                            try
                            {
                                // A failure here is only logged. listResult stays null and the
                                // pass is handled like a session that was not returned.
                                listResult = global::OSIsoft.PI.Net.Buffer.GetSession(System.Globalization.CultureInfo.CurrentCulture.LCID);
                            }
                            catch (Exception ex)
                            {
                                Globals.WriteMessage(string.Format(Resources.Error_retrieving_buffer_session_information_from_PI_Buffer_Subsystem____0_, ex.Message), 177, true);
                            }

                            // All three lookups must succeed: a session list, the logical server
                            // in it, and the physical server under that.
                            if (listResult != null && listResult.ContainsKey(buff.LogicalServerName) && listResult[buff.LogicalServerName].PhysicalServersSessions.ContainsKey(buff.PhysicalServerName))
                            {
                                OSIsoft.PI.Net.BufferSession.PhysicalServerSessionCollection col = listResult[buff.LogicalServerName].PhysicalServersSessions[buff.PhysicalServerName];

                                if (col.Contains(PhysicalServerBufferSession.State))
                                {

                                    // The State entry's Value is cast straight to
                                    // BufferSessionState.
                                    BufferSessionState state = (BufferSessionState)col[PhysicalServerBufferSession.State].Value;

                                    // Only StoppingRequested ends this wait.
                                    if (state == BufferSessionState.StoppingRequested)
                                    {
                                        wait = false;
                                        Globals.WriteMessage(string.Format(Resources.Buffer_state_has_been_set_to_Not_Posting_for_server___0___, buff.PhysicalServerName), 178, false);
                                    }
                                }
                                else if (counter != 0)
                                {
                                    Globals.WriteMessage(string.Format(Resources.Session_information_for_server___0___does_not_contain_expected_results_, buff.PhysicalServerName), 179, false);

                                    if (MessageBoxResult.No == MessageBox.Show(string.Format(Resources.Session_information_for_server___0___does_not_contain_expected_results___Would_you_like_to_continue_waiting_, buff.PhysicalServerName), Buffering.Properties.NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Error))
                                    {
                                        // Returning ends the whole run, so the servers after this
                                        // one are not processed. The finally still restarts this
                                        // one.
                                        return;
                                    }
                                    else
                                        counter = 0;
                                }
                                else
                                {
                                    //wait ten seconds
                                    System.Threading.Thread.Sleep(10000);
                                    counter++;
                                }
                            }
                            else
                            {
                                if (counter != 0)
                                {
                                    Globals.WriteMessage(string.Format(Resources.Session_information_for_server___0___was_not_returned_, buff.PhysicalServerName), 180, false);

                                    if (MessageBoxResult.No == MessageBox.Show(string.Format(Resources.Session_information_for_server___0___was_not_returned___Would_you_like_to_continue_waiting_, buff.PhysicalServerName), Buffering.Properties.Resources.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Error))
                                    {
                                        return;
                                    }
                                    else
                                        counter = 0;
                                }
                                else
                                {
                                    //wait ten seconds
                                    System.Threading.Thread.Sleep(10000);
                                    counter++;
                                }
                            }

                        } while (wait);

                        // Clears the file display left over from the previous server before the
                        // dismount step.
                        Source = string.Empty;
                        Destination = string.Empty;

                        //Second, we now need to dismount buffer queue files
                        Status = Resources.Dismounting_queue_files;
                        Globals.WriteMessage(string.Format(Resources.Dismounting_queue_files__0_, buff.PhysicalServerName), 181, false);
                        try
                        {
                            // Same command path as the stop, now asking for a dismount with the
                            // same five-minute timeout.
                            SecurityCriticalCommands.SetControlState(OSIsoft.PI.Net.BufferControlCommand.Dismount,
                                buff.LogicalServerName,
                                buff.PhysicalServerName,
                                new TimeSpan(0, 5, 0));
                        }
                        catch (Exception ex)
                        {
                            // The log entry carries both paths and the GUID. The user sees a
                            // separate message, and after the finally restarts buffering, the loop
                            // moves on to the next server.
                            Globals.WriteMessage(string.Format(Resources.Unable_to_dismount_buffer_queue_files_for_server__0_____1___details,
                                buff.PhysicalServerName,
                                ex.Message,
                                buff.ExistingQueuePath,
                                buff.NewQueuePath,
                                buff.QueueGUID), 182, true);
                            MessageBox.Show(string.Format(Resources.Unable_to_dismount_buffer_queues_for_server__0____Please_check_the_windows_event_log, buff.PhysicalServerName, ex.Message),
                                NonLocalizable.Buffering_Manager,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);

                            continue;
                        }

                        // The same polling rules as the stop wait apply, but this loop ends only
                        // when the state is Dismounted.
                        wait = true;
                        while (wait)
                        {
                            IReadOnlyDictionary<string, global::OSIsoft.PI.Net.BufferSession.LogicalServerSession> listResult = null;
                            try
                            {
                                listResult = global::OSIsoft.PI.Net.Buffer.GetSession(System.Globalization.CultureInfo.CurrentCulture.LCID);
                            }
                            catch (Exception ex)
                            {
                                Globals.WriteMessage(string.Format(Resources.Error_retrieving_buffer_session_information_from_PI_Buffer_Subsystem____0_, ex.Message), 183, true);
                            }

                            if (listResult != null && listResult.ContainsKey(buff.LogicalServerName) && listResult[buff.LogicalServerName].PhysicalServersSessions.ContainsKey(buff.PhysicalServerName))
                            {
                                OSIsoft.PI.Net.BufferSession.PhysicalServerSessionCollection col = listResult[buff.LogicalServerName].PhysicalServersSessions[buff.PhysicalServerName];

                                if (col.Contains(PhysicalServerBufferSession.State))
                                {

                                    BufferSessionState state = (BufferSessionState)col[PhysicalServerBufferSession.State].Value;

                                    if (state == BufferSessionState.Dismounted)
                                    {
                                        wait = false;
                                        Globals.WriteMessage(string.Format(Resources.Buffer_state_has_been_set_to_Dismounted_for_server___0___, buff.PhysicalServerName), 184, false);
                                    }
                                }
                                else if (counter != 0)
                                {
                                    Globals.WriteMessage(string.Format(Resources.Session_information_for_server___0___does_not_contain_expected_results_, buff.PhysicalServerName), 185, false);

                                    if (MessageBoxResult.No == MessageBox.Show(string.Format(Resources.Session_information_for_server___0___does_not_contain_expected_results___Would_you_like_to_continue_waiting_, buff.PhysicalServerName), NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Error))
                                    {
                                        return;
                                    }
                                    else
                                        counter = 0;
                                }
                                else
                                {
                                    //wait ten seconds
                                    System.Threading.Thread.Sleep(10000);
                                    counter++;
                                }
                            }
                            else
                            {
                                if (counter != 0)
                                {
                                    Globals.WriteMessage(string.Format(Resources.Session_information_for_server___0___was_not_returned_, buff.PhysicalServerName), 186, false);

                                    if (MessageBoxResult.No == MessageBox.Show(string.Format(Resources.Session_information_for_server___0___was_not_returned___Would_you_like_to_continue_waiting_, buff.PhysicalServerName), NonLocalizable.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Error))
                                    {
                                        return;
                                    }
                                    else
                                        counter = 0;
                                }
                                else
                                {
                                    //wait 10 seconds
                                    System.Threading.Thread.Sleep(10000);
                                    counter++;
                                }
                            }
                        };

                        //Third, we need to move queue files
                        List<String> fileCollection = new List<string>(Directory.GetFiles(buff.ExistingQueuePath, string.Format(NonLocalizable.pibufq__0___dat, buff.QueueGUID)));

                        fileCollection.AddRange(Directory.GetFiles(buff.ExistingQueuePath, string.Format(NonLocalizable.pibufr__0___dat, buff.QueueGUID)));

                        // Replaces Files on the shared entry, so anyone else holding the list sees
                        // the files found here.
                        buff.Files = fileCollection;


                        if (buff.Files == null || buff.Files.Count == 0)
                        {
                            Globals.WriteMessage(string.Format(Resources.No_buffer_queue_files_found_in_directory___0___for_server___1___, buff.ExistingQueuePath, buff.PhysicalServerName), 187, false);
                        }
                        else
                        {
                            Globals.WriteMessage(string.Format(Resources._0__buffer_queue_files_found_in_directory___1___for_server___2___, buff.Files.Count, buff.ExistingQueuePath, buff.PhysicalServerName), 188, false);
                        }

                        // Set once per server. Destination then holds the new queue directory for
                        // all of that server's files.
                        ShowFile = true;
                        Destination = buff.NewQueuePath;

                        // fileCounter rises before the existence check, so skipped files still
                        // count. With 5 files where the second has vanished, Status shows "1 of 5"
                        // and then "3 of 5".
                        int fileCounter = 0;
                        int totalFiles = buff.Files.Count;
                        foreach (string file in buff.Files)
                        {
                            fileCounter++;

                            // A file listed earlier may be gone by the time it is reached. It is
                            // logged and skipped rather than treated as an error.
                            if (!File.Exists(file))
                            {
                                Globals.WriteMessage(string.Format(Resources.File___0___no_longer_exists__skipping_, file), 189, false);

                                continue;
                            }

                            Status = string.Format(Resources.Moving_file__0__of__1_, fileCounter, totalFiles);

                            Source = System.IO.Path.GetFileName(file);

                            if (Source == null)
                            {
                                Globals.WriteMessage(string.Format(Resources.Unable_to_get_file_name_for_file___0___, file), 190, false);

                                MessageBox.Show(string.Format(Resources.Unable_to_get_file_name_for_file___0__Please_manually_move,
                                   file), NonLocalizable.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);

                                continue;
                            }

                            // The target keeps the original file name inside NewQueuePath.
                            string destination = System.IO.Path.Combine(buff.NewQueuePath, Source);

                            Globals.WriteMessage(string.Format(Resources.Moving_file__3__of__4__Server___1__From___0__To___2_, file, buff.PhysicalServerName, destination, fileCounter, totalFiles), 191, false);

                            // File.Move throws when the target exists, so an existing file is
                            // deleted first. If the delete fails, the source file stays in the old
                            // directory and the user is told.
                            if (File.Exists(destination))
                            {
                                Globals.WriteMessage(string.Format(Resources.File___0___already_exists__removing_, destination), 192, false);

                                // The File exists, attempt to delete it before moving the file
                                try
                                {
                                    File.Delete(destination);
                                }
                                catch (Exception ex)
                                {
                                    Globals.WriteMessage(string.Format(Resources.There_was_an_error_removing_a_pre_existing_file___0____skipping____1_, destination, ex.Message), 193, false);

                                    MessageBox.Show(string.Format(Resources.Destinatino_file___0___for_server___1___already_exists_and_cannot_be_remove____2_, destination, buff.PhysicalServerName, ex.Message),
                                        NonLocalizable.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);

                                    continue;
                                }
                            }

                            try
                            {
                                // A failed move is logged and shown, the user is asked to move the
                                // file by hand, and the loop carries on with the next file.
                                File.Move(file, destination);
                            }
                            catch (Exception ex)
                            {
                                Globals.WriteMessage(string.Format(Resources.There_was_an_error_moving_file___0____skipping____1_, file, ex.Message), 194, false);

                                MessageBox.Show(string.Format(Resources.File___0___for_server___1___cannot_be_moved____2__manually, file, buff.PhysicalServerName, ex.Message),
                                    NonLocalizable.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);

                                continue;
                            }
                        }
                    }
                    finally
                    {
                        //Finally...regardless of what happened.  We need to start the buffering again.                      
                        Status = Resources.Restarting_buffering;
                        Globals.WriteMessage(string.Format(Resources.Restarting_Buffering_on_server___0___, buff.PhysicalServerName), 195, false);
                        try
                        {
                            // Sends Go with a five-minute timeout. A failure is logged and shown
                            // but not rethrown, so the run continues with the next server.
                            SecurityCriticalCommands.SetControlState(OSIsoft.PI.Net.BufferControlCommand.Go,
                                buff.LogicalServerName,
                                buff.PhysicalServerName,
                                new TimeSpan(0, 5, 0));
                        }
                        catch (Exception ex)
                        {
                            string body = string.Format(Resources.Unable_to_mount_buffer_queues_and_start_buffering_for_server__0____Please_manually_start,
                                    buff.PhysicalServerName, ex.Message);
                            Globals.WriteMessage(body, 196, true);
                            MessageBox.Show(body,
                               NonLocalizable.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
            return;
        }
    }
}
