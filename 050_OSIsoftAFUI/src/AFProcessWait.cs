/*
 * Tracks local copies of AF files opened in external programs, so that saved edits go back to AF
 * and the copies are cleaned up afterwards. Add registers a thread-pool wait on the viewing
 * process and, for edits or the first file, a FileSystemWatcher on the file's directory filtered
 * to its name. All the maps are keyed by path or by Process and are shared by the watcher events
 * and the wait callback. On a write, fileWatcher_Changed uploads the content to the AFFile of the
 * owning attribute or attribute template. On process exit or deletion, RemoveFile drops the
 * tracking and may delete the copy. The FileChanging and RemoveCalledOnFile flags postpone a
 * removal that arrives during an upload until the upload ends.
 */
using OSIsoft.AF.Asset;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Describes one opened file: the process showing it, the AFFile it came from, its local path
    /// and whether it was opened for editing. The same instance is stored as the value in both the
    /// Processes and Files maps and is passed as the wait callback's state.
    /// </summary>
    internal class AFProcessWaitInfo
    {
        /// <summary>
        /// When true, AddFile always creates a watcher for the file, even if other watchers already
        /// exist.
        /// </summary>
        protected bool mEdit;
        protected string mFileName;
        /// <summary>
        /// When non-null, RemoveFile leaves the local copy on disk instead of deleting it.
        /// </summary>
        protected AFFile mAFFile;
        protected Process mProcess;
        protected ProcessWaitHandle mProcessWaitHandle;
        /// <summary>
        /// Filled in by AddProcess; Dispose uses it with mProcessWaitHandle to cancel the pending
        /// wait.
        /// </summary>
        protected RegisteredWaitHandle mRegisteredWaitHandle;

        public AFProcessWaitInfo()
            : base()
        {
        }

        public AFProcessWaitInfo(Process process, AFFile afFile, string fileName, bool bEdit)
            : base()
        {
            Process = process;
            AFFile = afFile;
            FileName = fileName;
            Edit = bEdit;
        }

        public bool Edit
        {
            get { return mEdit; }
            set { mEdit = value; }
        }

        public AFFile AFFile
        {
            get { return mAFFile; }
            set { mAFFile = value; }
        }

        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }

        public Process Process
        {
            get { return mProcess; }
            set { mProcess = value; }
        }

        public RegisteredWaitHandle RegisteredWaitHandle
        {
            get { return mRegisteredWaitHandle; }
            set { mRegisteredWaitHandle = value; }
        }

        public ProcessWaitHandle ProcessWaitHandle
        {
            get { return mProcessWaitHandle; }
            set { mProcessWaitHandle = value; }
        }
    }

    /// <summary>
    /// Exposes a process's native handle as a WaitHandle, so ThreadPool.RegisterWaitForSingleObject
    /// can signal when the process exits. With a null process no handle is assigned.
    /// </summary>
    internal class ProcessWaitHandle : WaitHandle
    {
        public ProcessWaitHandle(Process ProcessToWaitFor)
            : base()
        {
            if (ProcessToWaitFor != null)
            {
                // ownsHandle is false, so disposing this wrapper does not close the handle, which
                // stays owned by the Process object.
                SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(ProcessToWaitFor.Handle, false);
            }
        }
    }

    /// <summary>
    /// Keeps three maps in step: Files and FileWatcherCollection keyed by full local path, and
    /// Processes keyed by the Process instance. Each map is created lazily on first use, so any of
    /// them can be null.
    /// </summary>
    internal class AFProcessWait : IDisposable
    {
        private HybridDictionary mFiles;
        private HybridDictionary mProcesses;
        private HybridDictionary mFileWatcherCollection;
        /// <summary>
        /// Set by RemoveFile when it is called while an upload runs; fileWatcher_Changed then
        /// performs the removal itself in its finally block.
        /// </summary>
        private bool mRemoveCalledOnFile;
        /// <summary>
        /// True for the duration of fileWatcher_Changed; while set, RemoveFile only records the
        /// request.
        /// </summary>
        private bool mFileChanging;

        public AFProcessWait()
            : base()
        {
        }

        /// <summary>
        /// Each watcher is unhooked before it is disposed, and each per-entry failure is swallowed
        /// so one bad entry does not stop the rest. Both maps are then set to null, which makes a
        /// later ProcessCallback return at once and RemoveFile return before touching files. The
        /// Files map is not cleared here and no local copy is deleted.
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                if (FileWatcherCollection != null && FileWatcherCollection.Count > 0)
                {
                    foreach (System.Collections.DictionaryEntry entry in FileWatcherCollection)
                    {
                        FileSystemWatcher fileWatcher = entry.Value as FileSystemWatcher;
                        try
                        {
                            if (fileWatcher != null)
                            {
                                RemoveEvents(fileWatcher);
                                fileWatcher.Dispose();
                            }
                        }
                        catch
                        {
                        }
                    }
                    FileWatcherCollection.Clear();
                    FileWatcherCollection = null;
                }
            }
            catch (Exception)
            {
            }
            try
            {
                if (Processes != null && Processes.Count > 0)
                {
                    foreach (System.Collections.DictionaryEntry entry in Processes)
                    {
                        AFProcessWaitInfo processWaitInfo = entry.Value as AFProcessWaitInfo;
                        try
                        {
                            if (processWaitInfo != null && processWaitInfo.RegisteredWaitHandle != null && processWaitInfo.ProcessWaitHandle != null)
                            {
                                // Cancels the pending wait so ProcessCallback is no longer queued
                                // for this process.
                                processWaitInfo.RegisteredWaitHandle.Unregister(processWaitInfo.ProcessWaitHandle);
                            }
                        }
                        catch
                        {
                        }
                    }
                    Processes.Clear();
                    Processes = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the process handle is signalled, that is, when the
        /// process exits. The wait is registered once with an infinite timeout, so it fires a
        /// single time. It removes the process entry and then hands the path to RemoveFile, which
        /// defers the removal if an upload is in progress.
        /// </summary>
        public void ProcessCallback(object state, bool timedOut)
        {
            // Processes is null after Dispose, so a late callback does nothing.
            if (Processes == null)
            {
                return;
            }
            try
            {
                AFProcessWaitInfo processWaitInfo = state as AFProcessWaitInfo;
                if (processWaitInfo != null)
                {
                    Process process = processWaitInfo.Process;
                    if (process != null && Processes.Contains(process))
                    {
                        Processes.Remove(process);
                    }
                    string fileName = processWaitInfo.FileName;
                    if (fileName != null)
                    {
                        RemoveFile(fileName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected bool RemoveCalledOnFile
        {
            get { return mRemoveCalledOnFile; }
            set { mRemoveCalledOnFile = value; }
        }

        /// <summary>
        /// A path not found in Files keeps deleteFile true, so an existing file at that path is
        /// still deleted. If Files is null, the method returns after dropping the watcher and
        /// deletes nothing. Lookups use exact, case-sensitive keys.
        /// </summary>
        private void RemoveFile(string fileName)
        {
            if (System.String.IsNullOrEmpty(fileName))
            {
                return;
            }
            // A Deleted event or process exit during an upload lands here; fileWatcher_Changed
            // calls this method again once FileChanging is cleared.
            if (FileChanging)
            {
                RemoveCalledOnFile = true;
                return;
            }
            try
            {
                if (FileWatcherCollection == null)
                {
                    return;
                }
                if (FileWatcherCollection.Contains(fileName))
                {
                    FileSystemWatcher fileWatcher = FileWatcherCollection[fileName] as FileSystemWatcher;
                    if (fileWatcher != null)
                    {
                        // Handlers are detached before disposal so no event for this path reaches
                        // the handlers afterwards.
                        RemoveEvents(fileWatcher);
                        fileWatcher.Dispose();
                    }
                    FileWatcherCollection.Remove(fileName);
                }
                if (Files == null)
                {
                    return;
                }
                bool deleteFile = true;
                if (Files.Contains(fileName))
                {
                    AFProcessWaitInfo processWaitInfo = Files[fileName] as AFProcessWaitInfo;
                    // Example: an entry whose AFFile is set gives false, so the copy stays on
                    // disk; a null entry or a null AFFile gives true, so the copy is deleted.
                    deleteFile = ((processWaitInfo == null) || (processWaitInfo.AFFile == null));
                    Files.Remove(fileName);
                }
                if (deleteFile)
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private HybridDictionary FileWatcherCollection
        {
            get { return mFileWatcherCollection; }
            set { mFileWatcherCollection = value; }
        }

        private HybridDictionary Processes
        {
            get { return mProcesses; }
            set { mProcesses = value; }
        }

        private HybridDictionary Files
        {
            get { return mFiles; }
            set { mFiles = value; }
        }

        /// <summary>
        /// Hooks the three events this class reacts to: writes, deletions and renames of the
        /// watched file.
        /// </summary>
        private void AddEvents(FileSystemWatcher fileWatcher)
        {
            if (fileWatcher == null)
            {
                return;
            }
            try
            {
                fileWatcher.Changed += new FileSystemEventHandler(fileWatcher_Changed);
                fileWatcher.Deleted += new FileSystemEventHandler(fileWatcher_Deleted);
                fileWatcher.Renamed += new RenamedEventHandler(fileWatcher_Renamed);
            }
            catch (Exception)
            {
            }
        }

        private void RemoveEvents(FileSystemWatcher fileWatcher)
        {
            if (fileWatcher == null)
            {
                return;
            }
            try
            {
                // Removing with freshly built delegates works because delegates compare equal when
                // target and method match.
                fileWatcher.Changed -= new FileSystemEventHandler(fileWatcher_Changed);
                fileWatcher.Deleted -= new FileSystemEventHandler(fileWatcher_Deleted);
                fileWatcher.Renamed -= new RenamedEventHandler(fileWatcher_Renamed);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Watches the file's directory with Filter set to the bare file name, so only events for
        /// that name are raised. The file must already exist, or no watcher is made. The watcher is
        /// stored under the full path, the same key Files uses, so RemoveFile and GetFileWatcher
        /// can find it.
        /// </summary>
        private void AddFileWatcher(string path)
        {
            if (System.String.IsNullOrEmpty(path))
            {
                return;
            }
            try
            {
                if (!File.Exists(path))
                {
                    return;
                }
                string fileName = Path.GetFileName(path);
                if (System.String.IsNullOrEmpty(fileName))
                {
                    return;
                }
                string directory = Path.GetDirectoryName(path);
                if (System.String.IsNullOrEmpty(directory))
                {
                    return;
                }
                FileSystemWatcher fileWatcher = new FileSystemWatcher(directory);
                if (FileWatcherCollection == null)
                {
                    // NotifyFilter leaves out LastAccess, so merely reading the file does not
                    // raise Changed; AFFileStillValid only uploads when the
                    // write time is newer than the record's change date.
                    FileWatcherCollection = new HybridDictionary();
                }
                fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
                fileWatcher.Filter = fileName;
                AddEvents(fileWatcher);
                // Events are enabled only after the handlers are attached, so every raised event
                // has a handler.
                fileWatcher.EnableRaisingEvents = true;
                FileWatcherCollection[path] = fileWatcher;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves both the Files entry and the watcher entry from the old path to the new one and
        /// updates FileName. Later Changed events and ProcessCallback then find the file under its
        /// new path. The watcher's Filter is left unchanged.
        /// </summary>
        private void fileWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                // Some programs like NotePad will create an empty file, do the save.
                // Then delete the original file, the one we are watching, and then
                // Rename the file that had the save to be the original.
                // This little sleep here is to make sure everything is done
                // before we start our work.
                Thread.Sleep(250);
                string oldFileName = e.OldFullPath;
                if (!System.String.IsNullOrEmpty(oldFileName))
                {
                    if (Files != null)
                    {
                        if (Files.Contains(oldFileName))
                        {
                            AFProcessWaitInfo processWaitInfo = Files[oldFileName] as AFProcessWaitInfo;
                            Files.Remove(oldFileName);
                            if (processWaitInfo != null)
                            {
                                processWaitInfo.FileName = e.FullPath;
                            }
                            // A null entry is still carried over to the new key.
                            Files[e.FullPath] = processWaitInfo;
                        }
                    }
                    if (FileWatcherCollection != null)
                    {
                        if (FileWatcherCollection.Contains(oldFileName))
                        {
                            FileSystemWatcher fileWatcher = FileWatcherCollection[oldFileName] as FileSystemWatcher;
                            FileWatcherCollection.Remove(oldFileName);
                            FileWatcherCollection[e.FullPath] = fileWatcher;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// With an upload in progress, RemoveFile only sets the deferred-removal flag.
        /// </summary>
        private void fileWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            if (System.String.IsNullOrEmpty(e.FullPath))
            {
                return;
            }
            RemoveFile(e.FullPath);
        }

        /// <summary>
        /// Shows the exception through DrawingHelper; a null exception is ignored.
        /// </summary>
        private void DisplayError(Exception ex)
        {
            if (ex == null)
            {
                return;
            }
            DrawingHelper.ShowErrorMessage(null, ex, true);
        }

        /// <summary>
        /// Returns null when no watcher map exists or when the path has no entry.
        /// </summary>
        private FileSystemWatcher GetFileWatcher(string fileName)
        {
            FileSystemWatcher fileWatcher = null;
            if (FileWatcherCollection != null && FileWatcherCollection.Contains(fileName))
            {
                fileWatcher = FileWatcherCollection[fileName] as FileSystemWatcher;
            }
            return fileWatcher;
        }

        /// <summary>
        /// Uploads the local copy only when the value now on the owner still has the same name as
        /// the opened AFFile, compared ordinally and case-sensitively, and the file was written
        /// after that AFFile's change date. Example: last write at 10:05 UTC against a ChangeDate
        /// of 10:00 UTC opens, uploads and returns true; an equal or older time returns false with
        /// no upload. bResult is set before Upload, so an upload error is shown and true is still
        /// returned. A name mismatch throws, is caught below, is shown, and gives false.
        /// </summary>
        private bool AFFileStillValid(string fileName, AFFile afFile, AFProcessWaitInfo processWaitInfo)
        {
            if (System.String.IsNullOrEmpty(fileName))
            {
                return false;
            }
            if (processWaitInfo == null)
            {
                return false;
            }
            bool bResult = false;
            FileStream stream = null;
            try
            {
                // afFile is the value currently stored on the owner, while processWaitInfo.AFFile
                // is the one that was opened.
                if (String.Equals(afFile.Name, processWaitInfo.AFFile.Name))
                {
                    DateTime dtLastWriteTimeUtc = File.GetLastWriteTimeUtc(fileName);
                    DateTime dtLastWriteAFTimeUtc = processWaitInfo.AFFile.ChangeDate.UtcTime;
                    if (dtLastWriteTimeUtc > dtLastWriteAFTimeUtc)
                    {
                        stream = File.OpenRead(fileName);
                        if (stream != null)
                        {
                            bResult = true;
                            FileSystemWatcher fileWatcher = null;
                            try
                            {
                                fileWatcher = GetFileWatcher(fileName);
                                if (fileWatcher != null)
                                {
                                    // Event raising is switched off for the duration of the upload
                                    // and switched back on in the finally block below.
                                    fileWatcher.EnableRaisingEvents = false;
                                }
                                processWaitInfo.AFFile.Upload(afFile.Name, stream);
                            }
                            catch (Exception ex)
                            {
                                // Nulling the stream keeps the outer finally from closing it a
                                // second time.
                                if (stream != null)
                                {
                                    stream.Close();
                                    stream.Dispose();
                                    stream = null;
                                }
                                DisplayError(ex);
                            }
                            finally
                            {
                                if (fileWatcher != null)
                                {
                                    fileWatcher.EnableRaisingEvents = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_AFFileNamesNoLongerMatch, AFHelper.GetName(afFile.Owner)));
                }
            }
            catch (Exception ex)
            {
                DisplayError(ex);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                    stream = null;
                }
            }
            return bResult;
        }

        /// <summary>
        /// A null attribute, which happens when the owner is a template, returns false so
        /// fileWatcher_Changed moves on to the template path. If the attribute's current value is
        /// no longer an AFFile, the method throws, and fileWatcher_Changed catches and shows it.
        /// After a successful check, the opened AFFile is written back as the attribute's value.
        /// </summary>
        private bool UploadAttribute(AFAttribute attribute, AFProcessWaitInfo processWaitInfo, string fileName)
        {
            if (attribute == null)
            {
                return false;
            }
            if (processWaitInfo == null)
            {
                return false;
            }
            if (System.String.IsNullOrEmpty(fileName))
            {
                return false;
            }
            bool bResult = false;
            if (attribute != null)
            {
                AFValue afValue = attribute.GetValue();
                if (afValue != null && afValue.Value is AFFile)
                {
                    AFFile afFile = (AFFile)afValue.Value;
                    bool sameFile = AFFileStillValid(fileName, afFile, processWaitInfo);
                    if (sameFile)
                    {
                        bResult = true;
                        // Just set the new AFFile on the value for this attribute
                        // Ignore the units for now, since an AFFile probably should
                        // not have units.
                        AFPropertyPage.SetValue(attribute, processWaitInfo.AFFile, null, null);
                    }
                }
                else
                {
                    throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_OwnerNoLongerHasAnAFFile, AFHelper.GetName(processWaitInfo.AFFile.Owner)));
                }
            }
            return bResult;
        }

        /// <summary>
        /// Mirrors UploadAttribute for an attribute template: the value is read with
        /// GetValue(null), and the opened AFFile is written back with SetValue when the check
        /// succeeds.
        /// </summary>
        private bool UploadAttributeTemplate(AFAttributeTemplate template, AFProcessWaitInfo processWaitInfo, string fileName)
        {
            if (template == null)
            {
                return false;
            }
            if (processWaitInfo == null)
            {
                return false;
            }
            if (System.String.IsNullOrEmpty(fileName))
            {
                return false;
            }
            bool bResult = false;
            if (template != null)
            {
                object obValue = template.GetValue(null);
                if (obValue is AFFile)
                {
                    AFFile afFile = (AFFile)obValue;
                    bool sameFile = AFFileStillValid(fileName, afFile, processWaitInfo);
                    if (sameFile)
                    {
                        bResult = true;
                        // Just set the new AFFile on the value for this attribute
                        // Ignore the units for now, since an AFFile probably should
                        // not have units.
                        template.SetValue(processWaitInfo.AFFile, null);
                    }
                }
                else
                {
                    throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_OwnerNoLongerHasAnAFFile, AFHelper.GetName(processWaitInfo.AFFile.Owner)));
                }
            }
            return bResult;
        }

        protected bool FileChanging
        {
            get { return mFileChanging; }
            set { mFileChanging = value; }
        }

        /// <summary>
        /// Runs on a watcher thread for each write to a watched file. It tries the owner as an
        /// attribute first, then as an attribute template. A successful upload keeps the copy; no
        /// upload or any error leads to RemoveFile in the finally block. FileChanging shields the
        /// whole span, so a Deleted event or process exit arriving meanwhile is only recorded.
        /// </summary>
        private void fileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            bool bRemove = true;
            string fullFileName = e.FullPath;
            try
            {
                FileChanging = true;
                // Some programs like NotePad will create an empty file, do the save.
                // Then delete the original file, the one we are watching, and then
                // Rename the file that had the save to be the original.
                // This little sleep here is to make sure everything is done
                // before we start our work.
                Thread.Sleep(250);
                if (!System.String.IsNullOrEmpty(fullFileName) && Files.Contains(fullFileName))
                {
                    AFProcessWaitInfo processWaitInfo = Files[fullFileName] as AFProcessWaitInfo;
                    if (processWaitInfo != null)
                    {
                        AFAttribute attribute = processWaitInfo.AFFile.Owner as AFAttribute;
                        bool uploaded = UploadAttribute(attribute, processWaitInfo, fullFileName);
                        if (uploaded)
                        {
                            // The return still runs the finally block, where a deferred removal
                            // can still happen.
                            bRemove = false;
                            // We don't want to remove the file in any case
                            return;
                        }
                        AFAttributeTemplate attribTemplate = processWaitInfo.AFFile.Owner as AFAttributeTemplate;
                        uploaded = UploadAttributeTemplate(attribTemplate, processWaitInfo, fullFileName);
                        if (uploaded)
                        {
                            bRemove = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(ex);
            }
            finally
            {
                FileChanging = false;
                // Did we call removeFile while the file was changing?
                // If so, and the file didn't change, it could not
                // have had the chance to remove itself.
                bRemove = (RemoveCalledOnFile || bRemove);
                if (bRemove && !System.String.IsNullOrEmpty(fullFileName))
                {
                    RemoveFile(e.FullPath);
                }
                // Cleared so the next Changed event does not inherit an old removal request.
                RemoveCalledOnFile = false;
            }
        }

        /// <summary>
        /// Stores the info under the Process instance and registers a one-shot wait with no
        /// timeout, so ProcessCallback runs exactly once when the process ends. Failures while
        /// registering are swallowed, which leaves the map entry without wait handles.
        /// </summary>
        private void AddProcess(Process process, AFProcessWaitInfo processWaitInfo)
        {
            if (process == null)
            {
                return;
            }
            if (Processes == null)
            {
                Processes = new HybridDictionary();
            }
            try
            {
                Processes[process] = processWaitInfo;
                ProcessWaitHandle processWaitHandle = new ProcessWaitHandle(process);
                processWaitInfo.RegisteredWaitHandle = ThreadPool.RegisterWaitForSingleObject(processWaitHandle, new WaitOrTimerCallback(ProcessCallback), processWaitInfo, -1, true);
                processWaitInfo.ProcessWaitHandle = processWaitHandle;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Records the path, overwriting any earlier entry for the same path. A watcher is created
        /// only for edits or while no watcher map exists yet. A later read-only file therefore gets
        /// no watcher and is removed only when its process exits.
        /// </summary>
        private void AddFile(string fileName, AFProcessWaitInfo processWaitInfo)
        {
            if (System.String.IsNullOrEmpty(fileName))
            {
                return;
            }
            if (Files == null)
            {
                Files = new HybridDictionary();
            }
            Files[fileName] = processWaitInfo;
            if ((processWaitInfo.Edit) || (FileWatcherCollection == null))
            {
                // Adding the watcher is expensive, add if we are editing or if we don't have
                // a watcher yet.
                AddFileWatcher(fileName);
            }
        }

        /// <summary>
        /// Nothing is recorded unless the info, its process and its file name are all present. The
        /// process wait is registered before the file entry is added.
        /// </summary>
        public void Add(AFProcessWaitInfo processWaitInfo)
        {
            if (processWaitInfo == null)
            {
                return;
            }
            if (processWaitInfo.Process == null)
            {
                return;
            }
            if (System.String.IsNullOrEmpty(processWaitInfo.FileName))
            {
                return;
            }
            AddProcess(processWaitInfo.Process, processWaitInfo);
            AddFile(processWaitInfo.FileName, processWaitInfo);
        }

        /// <summary>
        /// Scans every key with a case-insensitive comparison, unlike the exact-key lookups used
        /// elsewhere. Example: a query for C:\Temp\A.txt matches a stored c:\temp\a.txt.
        /// </summary>
        public bool ContainsFile(string fileName)
        {
            if (System.String.IsNullOrEmpty(fileName))
            {
                return false;
            }
            if (Files == null || Files.Count <= 0)
            {
                return false;
            }
            foreach (System.Collections.DictionaryEntry entry in Files)
            {
                string file = entry.Key as string;
                if (!System.String.IsNullOrEmpty(file) && fileName.Equals(file, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
