/*
 * Imports AF objects from CSV text into a database, uploads and removes plug-in and support
 * assemblies on the server, reads and writes Active Directory settings, runs streamed queries and
 * change searches, and defines PISystem equality and change events. The CSV import reads the
 * headings and then walks the rows. For each row, the identity and parent columns pick a parent
 * object, the row's columns are gathered into a case-insensitive dictionary and passed to that
 * parent's import processing, and any deferred changes left at the end are reported. Events raised
 * during an import collect on the shared EventQueue, which is opened with InitEventItems and
 * flushed with RaiseEventItems in a finally block. Plug-in removal and Active Directory updates
 * call the server first and only then change the locally held copies.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading.Tasks;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

using Microsoft.VisualBasic.FileIO;

namespace OSIsoft.AF
{
    /// <summary>
    ///   Represents an instance of the OSIsoft PI System.
    /// </summary>
    public sealed partial class PISystem :
        AFObject,
        IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFTimeSource, IAFChangedEvent,
        IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
    {
        /// <summary>
        /// Shared queue that the Add*Event methods fill and that import flushes in its finally
        /// block, so handlers run after an operation rather than partway through it.
        /// </summary>
        internal AFEventQueue EventQueue { get; private set; }
        #region Obsolete Members

        /// <summary>
        /// Each obsolete member below only forwards to its replacement. SubSystems builds a new
        /// PISubSystems wrapper on every read.
        /// </summary>
        [System.Obsolete("Replace with 'ServerVersion'.")]
        [Browsable(false)]
        public string Version { [DebuggerStepThrough()] get { return this.ServerVersion; } }

        [System.Obsolete("Replace with ConnectionInfo.IsConnected.")]
        [Browsable(false)]
        public bool IsConnected { [DebuggerStepThrough()] get { return this.ConnectionInfo.IsConnected; } }

        [System.Obsolete("Replace with ConnectionInfo.Host.")]
        [Browsable(false)]
        public string MachineName { [DebuggerStepThrough()] get { return this.ConnectionInfo.Host; } }

        [System.Obsolete("Replace with ConnectionInfo.Port.")]
        [Browsable(false)]
        public int Port { [DebuggerStepThrough()] get { return this.ConnectionInfo.Port; } }

        [System.Obsolete("Replace with ConnectionInfo.Protocol.")]
        [Browsable(false)]
        public string Protocol { [DebuggerStepThrough()] get { return this.ConnectionInfo.Protocol.ToString(); } }

        [System.Obsolete("Replace with PISystem.UOMDatabase or PISystem.Databases.")]
        [Browsable(false)]
        public PISubSystems SubSystems { [DebuggerStepThrough()] get { return new PISubSystems(this); } }

        [System.Obsolete("This property has been replaced by ServerTimeZone.")]
        [Browsable(false)]
        public TimeZone TimeZone { [DebuggerStepThrough()] get { return this.ServerTimeZone; } }

        #endregion

        #region AFSDK 2.0 Methods

        /// <summary>
        /// Returns how many rows produced an imported object; skipped, failed or not-found rows add
        /// nothing. A null txtParser or reader returns 0 with no other work. The targetDB and
        /// PreserveUniqueIDs checks throw to the caller, but the mode checks inside the try are
        /// caught by the general handler and reported as progress errors. Per-row problems go to
        /// the progress handler, whose true return value ends the row loop.
        /// </summary>
        private int ImportCsv(AFDatabase targetDB, PIImportMode importMode, CultureInfo culture,
            TextFieldParser txtParser, EventHandler<AFProgressEventArgs> handler)
        {
            int count = 0;

            if (txtParser != null)
            {
                AFCsvReader reader = AFCsvReader.Create(txtParser, culture);
                if (reader != null)
                {
                    AFImportInfo importInfo = new AFImportInfo(importMode, false, targetDB, reader, handler);
                    if (importInfo != null)
                    {
                        // The software version stamped on the import comes from the assembly's
                        // file version attribute when present, otherwise from the assembly name
                        // version; System.Version throws if the string cannot be parsed.
                        Assembly asm = Assembly.GetExecutingAssembly();
                        AssemblyFileVersionAttribute fileVer = Attribute.GetCustomAttribute(asm, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                        string version = String.Empty;
                        if (fileVer != null)
                            version = fileVer.Version.ToString();
                        else
                            version = asm.GetName().Version.ToString();

                        importInfo.SoftwareVersion = new System.Version(version);

                        if (culture != null)
                            importInfo.Culture = culture;

                        // A null target falls back to the system's default database; if that is
                        // also null the import cannot start.
                        if (targetDB == null)
                            targetDB = this.DefaultDatabase;

                        if (targetDB == null)
                            throw new ArgumentNullException("targetDB");

                        // Preserving unique IDs is only allowed when the mode both allows creation
                        // and checks in automatically.
                        if ((!importInfo.AllowCreate) || (!importInfo.AutoCheckIn))
                            if (importInfo.PreserveUniqueIDs)
                                throw new ArgumentException(Resources.ERR_MUST_SET_ALLOWCREATE_WITH_PRESERVEUNIQUEIDS, "importMode");

                        // Opens event collection for the import; the returned flag is handed back
                        // to RaiseEventItems in the finally block so queued events are released
                        // exactly once, even on failure.
                        bool raiseEvents = this.EventQueue.InitEventItems();
                        try
                        {
                            // Exactly one format must be chosen: CSV and XML together, or neither,
                            // is rejected.
                            if (importInfo.UseCSV && importInfo.UseXML)
                                throw new ArgumentException(Resources.ERR_CANNOT_SET_USEXML_AND_USECSV_MODES, "importMode");

                            if ((!importInfo.UseCSV) && (!importInfo.UseXML))
                                throw new ArgumentException(Resources.ERR_MUST_SPECIFY_IMPORT_EXPORT_FORMAT, "importMode");

                            // A delete import may neither create nor update objects.
                            if (importInfo.DeleteOperation)
                            {
                                if (importInfo.AllowCreate)
                                    throw new ArgumentException(Resources.ERR_CANNOT_SET_DELETEOPERATION_AND_ALLOWCREATE,
                                        "importMode");
                                if (importInfo.AllowUpdate)
                                    throw new ArgumentException(Resources.ERR_CANNOT_SET_DELETEOPERATION_AND_ALLOWUPDATE, "importMode");
                            }

                            // With no headings, such as an empty file, no rows are read, but the
                            // finally block still closes the reader and sends a completion status.
                            string[] headings = importInfo.ReaderGetHeadings();
                            if ((headings != null) && (headings.GetLength(0) > 0))
                            {
                                // Required columns are checked once, before any row is read.
                                VerifyRequiredColumns(headings);
                                // Each pass starts at a new row; the inner do-while further down
                                // reads the rest of that row's columns.
                                while (importInfo.Read())
                                {
                                    bool skipLine = false;
                                    // The Name value is read up front because every progress
                                    // message for the row names the object.
                                    string name = importInfo.ReaderGetAttribute("Name");

                                    // A row without a value in the identity column cannot be typed
                                    // and takes the else branch, which reports a missing heading
                                    // and skips the row.
                                    string identity = importInfo.ReaderGetAttribute(CSV_IDENTITY_COL);
                                    if (!String.IsNullOrEmpty(identity))
                                    {
                                        AFIdentity importIdentity = AFObject.IdentityFromImportName(identity);
                                        bool hasParentColumn = false;
                                        string parentPath = importInfo.ReaderGetAttribute(CSV_PARENT_COL, out hasParentColumn);
                                        // Without a parent column, only the security identity,
                                        // mapping and their collections may be imported; any other
                                        // type records the row as unprocessed, sends a progress
                                        // message and then an error.
                                        if ((!hasParentColumn)
                                            && ((importIdentity != AFIdentity.SecurityIdentities)
                                                && ((importIdentity != AFIdentity.SecurityIdentity)
                                                    && ((importIdentity != AFIdentity.SecurityMappings)
                                                        && (importIdentity != AFIdentity.SecurityMapping)))))
                                        {
                                            importInfo.IncrementImportedCounts(false, AFIdentity.Unknown);
                                            AFProgressEventArgs newEvent = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.Unknown, Guid.Empty,
                                                AFSupport.FormatString(Resources.MSG_PROCESSING_SHORT, name));
                                            importInfo.RaiseProgressEvent(this, newEvent);
                                            // The handler can set CancelNext on the progress event
                                            // to stop the whole import here.
                                            if (newEvent.CancelNext)
                                                break;

                                            Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_REQUIRED_HEADING_NOT_FOUND,
                                                CSV_PARENT_COL));
                                            // A true return from reporting the error stops the
                                            // import; otherwise the row is just skipped.
                                            if (importInfo.RaiseProgressEvent(this, ex, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true))
                                                break;

                                            skipLine = true;
                                        }
                                        else
                                        {
                                            // Change parent path for referenced templates or analyses (used references)
                                            if ((importIdentity != AFIdentity.ElementTemplate)
                                                && (!identity.Contains(NonTranslatable.ATTRIBUTE_TEMPLATE_TYPE))
                                                && (identity.Contains(NonTranslatable.TEMPLATE_STR)))
                                            {
                                                // Analysis rules, and the analysis-template extended
                                                // property, owned by a template have their parent
                                                // path adjusted with the element template as the
                                                // owning type.
                                                if ((importIdentity == AFIdentity.AnalysisRule)
                                                    || ((importIdentity == AFIdentity.Unknown)
                                                        && (identity.Equals(NonTranslatable.ANALYSIS_TEMPLATE_EXTENDED_PROPERTY, StringComparison.OrdinalIgnoreCase))))
                                                {
                                                    parentPath = AFAnalysis.AdjustImportPathForAnalysis(AFIdentity.ElementTemplate, parentPath);
                                                }
                                                else if ((importIdentity != AFIdentity.AnalysisTemplate)
                                                         || !String.IsNullOrEmpty(parentPath))
                                                {
                                                    // Other template-owned objects get their path
                                                    // wrapped by the template path format with an empty
                                                    // second part; an analysis template with an empty
                                                    // path is left empty.
                                                    parentPath = AFSupport.FormatString(NonTranslatable.FMT_TEMPLATE_PATH, parentPath, "");
                                                }
                                            }
                                            else if ((importIdentity == AFIdentity.AnalysisRule)
                                                     || ((importIdentity == AFIdentity.Unknown)
                                                         && (identity.Equals(NonTranslatable.ANALYSIS_EXTENDED_PROPERTY, StringComparison.OrdinalIgnoreCase))))
                                            {
                                                // Element-level analyses and the analysis extended
                                                // property have their parent path adjusted with the
                                                // element as the owning type.
                                                parentPath = AFAnalysis.AdjustImportPathForAnalysis(AFIdentity.Element, parentPath);
                                            }
                                            else if ((importIdentity == AFIdentity.CategoryAttribute)
                                                     && (identity.Contains(NonTranslatable.ATTRIBUTE_TEMPLATE_TYPE)))
                                            {
                                                // For an attribute-template category the path is
                                                // split at the first pipe, e.g. "T1|C1" gives "T1"
                                                // and "|C1" with the pipe kept, and both parts are
                                                // formatted as a template path. A pipe at position
                                                // 0, or none at all, leaves the path unchanged.
                                                int pipeLocation = parentPath.IndexOf('|');
                                                if (pipeLocation > 0)
                                                {
                                                    string templatePath = parentPath.Substring(0, pipeLocation);
                                                    string categoryPath = parentPath.Substring(pipeLocation);
                                                    parentPath = AFSupport.FormatString(NonTranslatable.FMT_TEMPLATE_PATH, templatePath, categoryPath);
                                                }
                                            }

                                            // Reports whether FindImportParent resolved the parent
                                            // by the parent-ID column; the flag is passed through
                                            // to ImportProcessNode.
                                            bool isGuidFromParentIdColumn = false;
                                            Guid parentGuid = Guid.Empty;
                                            // An unreadable parent GUID leaves Guid.Empty, so the
                                            // parent is then looked up by path alone.
                                            try
                                            {
                                                parentGuid = importInfo.ReaderGetAttributeAsGuid(CSV_PARENT_UNIQUEID_COL);
                                            }
                                            catch
                                            {
                                                // Ignore the failure if the Guid cannot be parsed.
                                            }
                                            AFObject importParent = FindImportParent(targetDB, parentPath, parentGuid, importIdentity,
                                                name, identity, out isGuidFromParentIdColumn);
                                            if (importParent != null)
                                            {
                                                // A parent was found but no path was given: an
                                                // analysis template only gets a warning and is still
                                                // imported, while an analysis is reported as an
                                                // error and skipped.
                                                if (String.IsNullOrEmpty(parentPath))
                                                {
                                                    if (importIdentity == AFIdentity.AnalysisTemplate)
                                                    {
                                                        AFProgressEventArgs newEvent = new AFProgressEventArgs(AFProgressStatus.InProgress, importIdentity, Guid.Empty,
                                                            AFSupport.FormatString(Resources.MSG_IMPORT_WARNING_TARGET_NOT_SET, importInfo.ReaderCurrentLineNumber, identity, name, CSV_PARENT_COL));
                                                        importInfo.RaiseProgressEvent(this, newEvent);
                                                    }
                                                    else if (importIdentity == AFIdentity.Analysis)
                                                    {
                                                        if (importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_TARGET_NOT_SET, identity, name, CSV_PARENT_COL)), true))
                                                            break;
                                                        skipLine = true;
                                                    }
                                                }

                                                // An unknown identity is accepted only for
                                                // extended-property rows; any other unknown type is
                                                // an error and the row is skipped.
                                                if (((importIdentity == AFIdentity.Unknown) && (!identity.EndsWith("ExtendedProperty", StringComparison.OrdinalIgnoreCase))))
                                                {
                                                    if (importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_INVALID_OBJECT_TYPE, identity, name)), true))
                                                        break;
                                                    skipLine = true;
                                                }

                                                if (!skipLine)
                                                {
                                                    // The parent is stored on importInfo before
                                                    // processing starts so that the node processing can
                                                    // find it.
                                                    importInfo.ImportObject = importParent;
                                                    ListDictionary overrideValues = new ListDictionary(System.StringComparer.OrdinalIgnoreCase);
                                                    if (overrideValues != null)
                                                    {
                                                        // Collects every remaining column of the current
                                                        // object until the reader reaches the object end.
                                                        // Names compare case-insensitively, so a repeated
                                                        // column name keeps the last value read.
                                                        do
                                                        {
                                                            string columnName = importInfo.ReaderCurrentNodeName;
                                                            string columnValue = importInfo.ReadString();
                                                            overrideValues[columnName] = columnValue;
                                                        } while (!importInfo.ReaderAtObjectEnd(null) && importInfo.Read());

                                                        // In delete mode the next operation is marked as a
                                                        // delete, so node processing removes the object
                                                        // instead of creating or updating it.
                                                        if (importInfo.DeleteOperation)
                                                            importInfo.NextOperation = XML_OPERATION_DELETE;

                                                        bool breakOut;
                                                        // Only a non-null result counts toward the return
                                                        // value and gets its ImportEnd call with the same
                                                        // column values.
                                                        AFObject obj = importParent.ImportProcessNode(importInfo, overrideValues, true, -1, false, isGuidFromParentIdColumn, out breakOut);
                                                        if (obj != null)
                                                        {
                                                            obj.ImportEnd(importInfo, overrideValues);
                                                            count++;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (!String.IsNullOrEmpty(parentPath))
                                            {
                                                // When deleting, a parent that cannot be found means
                                                // there is nothing to delete, so it is only a
                                                // notice; for other modes it is an error that the
                                                // handler may use to stop the import.
                                                if (importInfo.DeleteOperation)
                                                {
                                                    AFProgressEventArgs newEvent = new AFProgressEventArgs(AFProgressStatus.InProgress, importIdentity, Guid.Empty,
                                                        AFSupport.FormatString(Resources.MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND, identity, name));
                                                    importInfo.RaiseProgressEvent(this, newEvent);
                                                    skipLine = true;
                                                }
                                                else
                                                {
                                                    if (importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_PARENT_NOT_FOUND, parentPath)), true))
                                                        break;
                                                    skipLine = true;
                                                }
                                            }
                                            else
                                            {
                                                // No parent was found and no path was given, so the
                                                // row is skipped without any message.
                                                skipLine = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The row is counted as not imported under an unknown type
                                        // and the handler gets a progress message before the
                                        // missing-heading error.
                                        importInfo.IncrementImportedCounts(false, AFIdentity.Unknown);
                                        AFProgressEventArgs newEvent = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.Unknown, Guid.Empty,
                                            AFSupport.FormatString(Resources.MSG_PROCESSING_SHORT, name));
                                        importInfo.RaiseProgressEvent(this, newEvent);
                                        if (newEvent.CancelNext)
                                            break;

                                        Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_REQUIRED_HEADING_NOT_FOUND,
                                            CSV_IDENTITY_COL));
                                        if (importInfo.RaiseProgressEvent(this, ex, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition, true))
                                            break;
                                        skipLine = true;
                                    }

                                    if (skipLine)
                                    {
                                        // Discards the unread rest of a skipped row so the next
                                        // Read starts on a new row.
                                        importInfo.ReaderSkip();
                                        skipLine = false;
                                    }
                                }

                                // Clearing the pending identity and processing final deferred
                                // changes lets references resolve against objects created later in
                                // the file.
                                importInfo.SetNextIdentity(AFIdentity.Unknown);
                                importInfo.ProcessFinalDeferredChanges();
                                if (importInfo.HasDeferredChanges)
                                    foreach (AFDeferredChange change in importInfo.DeferredChanges)
                                    {
                                        if (change != null)
                                        {
                                            object[] data = change.ChangeData;
                                            // A deferred change carrying an object and a message
                                            // is reported against that object with its original
                                            // line and position; any other non-null data gets a
                                            // generic could-not-process error.
                                            if ((data[0] != null) && (data[0] is AFObject) && (data[1] is string))
                                            {
                                                Exception ex = new InvalidOperationException((string)data[1]);
                                                importInfo.RaiseProgressEvent(data[0] as AFObject, ex, change.OriginalLineNumber, change.OriginalPosition, true);
                                            }
                                            else if (data[1] != null)
                                            {
                                                Exception ex = new InvalidOperationException(Resources.ERR_IMPORT_ERROR_OCCURRED + "\r\n" + Resources.ERR_IMPORT_UNABLE_TO_PROCESS_ALL_CHANGES);
                                                importInfo.RaiseProgressEvent(this, ex, change.OriginalLineNumber, change.OriginalPosition, true);
                                            }
                                        }
                                    }
                            }
                        }
                        catch (OperationCanceledException imcex)
                        {
                            // A cancellation carrying an inner exception is passed on to the
                            // caller. A plain cancellation keeps the work done so far, checking it
                            // in when the mode checks in automatically and otherwise only applying
                            // it.
                            if (imcex.InnerException != null)
                                throw;

                            if ((importInfo != null) && (importInfo.AutoCheckIn))
                                importInfo.CheckIn();
                            else
                                importInfo.ApplyChanges();
                        }
                        catch (Exception ex)
                        {
                            // Any other failure goes to the progress handler instead of being
                            // thrown, so the finally block still reports the final status.
                            importInfo.RaiseProgressEvent(this, ex, true);
                        }
                        finally
                        {
                            // The final status is chosen in order: any errors first, then
                            // cancellation, then plain completion, each with a delete-specific
                            // message when deleting.
                            importInfo.CloseReader();
                            if (importInfo.HasEventHandler)
                            {
                                string msg = String.Empty;
                                if (importInfo.ErrorCount > 0)
                                {
                                    if (importInfo.DeleteOperation)
                                        msg = Resources.MSG_IMPORT_DELETE_COMPLETE_WITH_ERRORS;
                                    else
                                        msg = Resources.MSG_ACTION_COMPLETE_WITH_ERRORS;

                                    AFProgressEventArgs newEvent = new AFProgressEventArgs(AFProgressStatus.CompleteWithErrors, this.Identity, this.ID, msg);
                                    importInfo.RaiseProgressEvent(this, newEvent);
                                }
                                else if (importInfo.Canceled)
                                {
                                    if (importInfo.DeleteOperation)
                                        msg = Resources.MSG_IMPORT_DELETE_CANCELED;
                                    else
                                        msg = Resources.MSG_ACTION_CANCELED;

                                    AFProgressEventArgs newEvent = new AFProgressEventArgs(AFProgressStatus.Canceled, this.Identity, this.ID, msg);
                                    importInfo.RaiseProgressEvent(this, newEvent);
                                }
                                else
                                {
                                    if (importInfo.DeleteOperation)
                                        msg = Resources.MSG_IMPORT_DELETE_COMPLETE;
                                    else
                                        msg = Resources.MSG_ACTION_COMPLETE;

                                    AFProgressEventArgs newEvent = new AFProgressEventArgs(AFProgressStatus.Complete, this.Identity, this.ID, msg);
                                    importInfo.RaiseProgressEvent(this, newEvent);
                                }
                            }
                            // Releases the events queued during the import, paired with
                            // InitEventItems above.
                            this.EventQueue.RaiseEventItems(raiseEvents);
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Sets new assembly into the PISystem server instance.
        /// </summary>
        /// <param name="filePath">Full path to an assembly to update/store.
        /// E.g., &lt;ROOT&gt;/PlugIns/OSIsoft.AF.xDA.OPC.DI.dll</param>
        /// <param name="force">[in] Boolean value that determines whether the upload is forced.</param>
        /// <returns>Count of uploaded PlugIn objects.</returns>
        public int UploadPlugInAssembly(string filePath, bool force)
        {
            try
            {
                return AFPlugIn.UploadFile(this, filePath, force);
            }
            catch (ReflectionTypeLoadException ex)
            {
                StringBuilder errorMsgBuilder = new StringBuilder(ex.Message);
                foreach (Exception innerEx in ex.LoaderExceptions)
                {
                    errorMsgBuilder.AppendFormat(CultureInfo.CurrentCulture, "\n  >> {0}", innerEx.Message);
                }
                throw new InvalidOperationException(
                    AFSupport.FormatString(Resources.ERR_LOAD_ASSEMBLY_WITH_MESSAGE, filePath, errorMsgBuilder.ToString()), ex);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_LOAD_ASSEMBLY, filePath, ex.Message), ex);
            }
        }

        /// <summary>
        /// Sets new assembly into the PISystem server instance.
        /// </summary>
        /// <param name="filePath">Full path to an assembly to update/store.
        /// E.g., &lt;ROOT&gt;/PlugIns/OSIsoft.AF.xDA.OPC.DI.dll</param>
        public void UploadPlugInSupportAssembly(Guid ownerAssemblyID, string directoryName, string filePath, bool force)
        {
            AFObject.ValidateString(this.Name, "directoryName", directoryName, 260, false);

            try
            {
                AFPlugIn.UploadSupportAssembly(this, ownerAssemblyID, directoryName, filePath, force);
            }
            catch (ReflectionTypeLoadException ex)
            {
                StringBuilder errorMsgBuilder = new StringBuilder(ex.Message);
                foreach (Exception innerEx in ex.LoaderExceptions)
                {
                    errorMsgBuilder.AppendFormat(CultureInfo.CurrentCulture, "\n  >> {0}", innerEx.Message);
                }
                throw new InvalidOperationException(
                    AFSupport.FormatString(Resources.ERR_LOAD_ASSEMBLY_WITH_MESSAGE, filePath, errorMsgBuilder.ToString()), ex);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_LOAD_ASSEMBLY, filePath, ex.Message), ex);
            }
        }

        /// <summary>
        /// Removes an assembly from the PISystem server instance.
        /// </summary>
        public void RemovePlugInAssembly(Guid assemblyID)
        {
            if (assemblyID == Guid.Empty)
            {
                throw new ArgumentNullException("assemblyID");
            }
            try
            {
                using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("RemovePlugInAssembly"))
                {
                    proxy.RemoveAssembly(assemblyID);
                }

                this.RemoveAssembly(assemblyID);

                // Walking each list from the end keeps the index correct after Remove shifts later
                // items down.
                for (int i = this.DataReferencePlugIns.Count - 1; i >= 0; i--)
                {
                    AFPlugIn plugIn = this.DataReferencePlugIns[i];
                    if (plugIn.AssemblyID.Equals(assemblyID))
                        this.DataReferencePlugIns.Remove(plugIn);
                }
                for (int i = this.AnalysisRulePlugIns.Count - 1; i >= 0; i--)
                {
                    AFPlugIn plugIn = this.AnalysisRulePlugIns[i];
                    if (plugIn.AssemblyID.Equals(assemblyID))
                        this.AnalysisRulePlugIns.Remove(plugIn);
                }
                for (int i = this.TimeRulePlugIns.Count - 1; i >= 0; i--)
                {
                    AFPlugIn plugIn = this.TimeRulePlugIns[i];
                    if (plugIn.AssemblyID.Equals(assemblyID))
                        this.TimeRulePlugIns.Remove(plugIn);
                }
                for (int i = this.DeliveryChannelPlugIns.Count - 1; i >= 0; i--)
                {
                    AFPlugIn plugIn = this.DeliveryChannelPlugIns[i];
                    if (plugIn.AssemblyID.Equals(assemblyID))
                        this.DeliveryChannelPlugIns.Remove(plugIn);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_REMOVE_ASSEMBLY,
                    assemblyID, ex.Message), ex);
            }
        }

        /// <summary>
        /// Removes an assembly from the PISystem server instance.
        /// </summary>
        public void RemovePlugInSupportAssembly(Guid ownerPlugInID, Guid assemblyID)
        {
            try
            {
                using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("RemovePlugInSupportAssembly"))
                {
                    proxy.RemoveAssembly(assemblyID);
                }

                AFPlugIn plugIn = AFPlugIn.FindPlugIn(this, ownerPlugInID);
                if (plugIn != null)
                    this.RemoveSupportAssembly(plugIn.AssemblyID, assemblyID);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_REMOVE_ASSEMBLY,
                    assemblyID, ex.Message), ex);
            }
        }

        /// <summary>
        /// Returns PISystem Active Directory properties.
        /// </summary>
        /// <returns>PISystem Active Directory properties.</returns>
        public AFActiveDirectoryProperties GetActiveDirectoryProperties()
        {
            // Connecting and refreshing first reloads the Active Directory fields from the server,
            // so the returned snapshot is current.
            Connect();
            Refresh();
            return new AFActiveDirectoryProperties()
            {
                DomainController = _domainController,
                UserFolder = _userFolder,
                ImpersonateUser = _impersonateUser,
                ReturnAllPersons = _returnPersons,
                UseGlobalCatalog = _useGlobalCatalog,
                AccountName = _activeDirectoryAccountName
            };
        }

        /// <summary>
        /// Sets PISystem Active Directory properties.
        /// </summary>
        /// <param name="properties">PISystem Active Directory properties.
        /// If null, nothing is changed.</param>
        public void SetActiveDirectoryProperties(AFActiveDirectoryProperties properties)
        {
            // The server is updated before the local fields, so a failed remote call leaves the
            // local copy unchanged.
            if (properties == null) return;

            RemoteSetADProperties(properties);

            _domainController = properties.DomainController;
            _userFolder = properties.UserFolder;
            _impersonateUser = properties.ImpersonateUser;
            _returnPersons = properties.ReturnAllPersons;
            _useGlobalCatalog = properties.UseGlobalCatalog;

            // The account and password are sent only when the caller set the account; otherwise
            // only the other settings change.
            if (properties.AccountWasSet)
            {
                // Only set the Account if we have one
                using (SecureString password = properties.AccountPassword)
                {
                    byte[] encryptedPassword = null;
                    // A non-null password is encrypted for the server's compatibility number and
                    // must fit in 128 bytes; a null password sends a null byte array with the
                    // account name.
                    if (password != null)
                    {
                        if (password.Length > 56)
                            ValidateSerializedByteArray("AccountPassword", "<Password>", new byte[133], 128);
                        encryptedPassword = OSIsoft.AF.Service.dcServerCommon.EncryptPassword(AFSupport.SecureStringToString(password), this.PISystem.ServerCompatibilityNumber);
                        ValidateSerializedByteArray("AccountPassword", "<Password>", encryptedPassword, 128);
                    }
                    // The password is cleared from the properties object once it is encrypted, and
                    // the using block disposes the SecureString.
                    properties.ResetPassword();

                    using (AFSerialProxy proxy = GetProxy(false))
                    {
                        proxy.SetADAccount(properties.AccountName, encryptedPassword);
                    }
                }
                _activeDirectoryAccountName = properties.AccountName;
            }

            // Queues a Changed event for this system; it is delivered only when events are enabled
            // and a handler is subscribed.
            AddChangedEvent(AFChangeAction.Change);
        }
        #endregion

        #region Operations

        /// <summary>
        /// Queries the server database with the parameters held in the given stream.
        /// </summary>
        /// <param name="input">A stream that contains the query parameters.
        /// Cannot be null.</param>
        /// <returns>Stream containing the result objects.</returns>
        [Browsable(false)]
        public Stream QueryDatabase(Stream input)
        {
            // Connects lazily when no connection info exists yet; the streamed proxy is disposed
            // as soon as the call returns.
            if (input == null)
                throw new ArgumentNullException("input");

            if (_connectionInfo == null)
                Connect();
            AFConnectionProtocol protocol = _connectionInfo.Protocol;
            {
                using (AFStreamedProxy streamedProxy = ProxyManager.GetStreamedProxy())
                {
                    return streamedProxy.QueryDatabase(input);
                }
            }
        }

        /// <summary>
        /// Queries the server database asynchronously with the parameters held in the given stream.
        /// </summary>
        /// <param name="input">A stream that contains the query parameters.
        /// Cannot be null.</param>
        /// <returns>A task running querying the database.</returns>
        [Browsable(false)]
        public Task<Stream> QueryDatabaseAsync(Stream input)
        {
            // Connects lazily like QueryDatabase, but the proxy must outlive this method because
            // the query is still running when the task is returned.
            if (input == null)
                throw new ArgumentNullException("input");

            if (_connectionInfo == null)
                Connect();
            AFConnectionProtocol protocol = _connectionInfo.Protocol;
            {
                AFStreamedProxy streamedProxy = ProxyManager.GetStreamedProxy();
                Task<Stream> queryTask;
                try
                {
                    queryTask = streamedProxy.QueryDatabaseAsync(input);
                }
                catch
                {
                    ((IDisposable)streamedProxy).Dispose();
                    throw;
                }
                // The proxy stays open until the query task has finished.
                queryTask.ContinueWith(t => ((IDisposable)streamedProxy).Dispose(), TaskContinuationOptions.ExecuteSynchronously);
                return queryTask;
            }
        }

        /// <summary>
        /// Executes a command on the server using non-persisted parameters
        /// </summary>
        /// <param name="command">Command to execute</param>
        /// <param name="args">Arguments to the command</param>
        /// <returns>Result of the command</returns>
        [Browsable(false)]
        internal string[] ExecuteCommand(int command, params string[] args)
        {
            using (AFSerialProxy proxy = ProxyManager.GetSerialProxy())
            {
                return proxy.ExecuteCommand(command, args);
            }
        }
        #endregion Operations

        #region Obsolete Change Methods

        [Browsable(false)]
        [System.Obsolete("This method has been replaced with FindChangedItems(bool,int,object,out object).")]
        public IList<AFChangeInfo> FindChangedItems(bool searchSandBox, AFTime sinceTime, out AFTime lastUpdateTime)
        {
            return FindChangedItems(AFIdentity.Unknown, searchSandBox, sinceTime, out lastUpdateTime);
        }

        [Browsable(false)]
        [System.Obsolete("This method has been replaced with FindChangedItems(AFIdentity,bool,int,object,out object).")]
        public IList<AFChangeInfo> FindChangedItems(AFIdentity identity, bool searchSandBox, AFTime sinceTime, out AFTime lastUpdateTime)
        {
            dcObjectChange[] changes;
            using (AFSerialProxy proxy = GetProxy(false))
            {
                DateTime lastUpdateUtc;
                changes = proxy.FindChanges(this, identity, searchSandBox, 1000, sinceTime.UtcTime, out lastUpdateUtc);
                lastUpdateTime = (AFTime)lastUpdateUtc;
            }

            if (changes == null)
                return null;

            List<AFChangeInfo> changeInfos = new List<AFChangeInfo>(changes.Length);
            foreach (dcObjectChange change in changes)
            {
                changeInfos.Add(new AFChangeInfo(this, change));
            }
            return changeInfos;
        }
        #endregion

        #region IComparable<PISystem> Members

        /// <summary>
        /// Any instance sorts after null; otherwise systems are ordered by name, ignoring case in
        /// the current culture.
        /// </summary>
        int IComparable<PISystem>.CompareTo(PISystem other)
        {
            if ((object)other == null) return 1; // We are greater than null.
            return String.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion 

        #region IEquatable

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>True if equal, false otherwise.</returns>
        public bool Equals(PISystem obj)
        {
            try
            {
                if (!base.Equals((AFObject)obj)) return false;
                return AFSupport.StringCompare(this.Name, obj.Name, true);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>True if equal, false otherwise.</returns>
        [DebuggerStepThrough()]
        public override bool Equals(object obj)
        {
            return Equals(obj as PISystem);
        }

        /// <summary>
        /// Serves as a hash function for a particular type, suitable for use in hashing 
        /// algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>A hash code for the current Object.</returns>
        [DebuggerStepThrough()]
        public override int GetHashCode()
        {
            return AFSupport.CombineHashCodes(
                base.GetHashCode(),
                this.Name.ToUpperInvariant().GetHashCode());
        }

        /// <summary>
        /// Compares two Objects for equivalence on a field by field basis.
        /// </summary>
        /// <param name="lhs">The LHS operand.</param>
        /// <param name="rhs">The RHS operand.</param>
        /// <returns>True if equal, false otherwise.</returns>
        [DebuggerStepThrough()]
        public static bool operator ==(PISystem lhs, PISystem rhs)
        {
            // Two nulls are equal; a null left side never equals a non-null right side. Otherwise
            // Equals decides.
            if ((object)lhs == null) return (object)rhs == null; // If lhs is null, they are only equal if rhs is also null
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Compares two Objects for inequality.
        /// </summary>
        /// <param name="lhs">The LHS operand.</param>
        /// <param name="rhs">The RHS operand.</param>
        /// <returns>False if equal, true otherwise.</returns>
        [DebuggerStepThrough()]
        public static bool operator !=(PISystem lhs, PISystem rhs)
        {
            if ((object)lhs == null) return (object)rhs != null; // If lhs is null, they are only not equal if rhs is not null.
            return !lhs.Equals(rhs);
        }

        #endregion


        #region Events

        /// <summary>
        /// Occurs when the connection state changes.
        /// </summary>
        public event EventHandler ConnectChanged;

        /// <summary>
        /// Occurs when a change is made to this object.
        /// </summary>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            // Adding or removing a handler is traced to ETW when event tracing is on.
            [DebuggerStepThrough()]
            add
            {
                _changed += value;
                if (AFETWTrace.IsEventsEnabled) { AFETWTrace.WriteAddEventHandler(NonTranslatable.ETW_CHANGED_EVENT, this, this._changed, value); }
            }
            [DebuggerStepThrough()]
            remove
            {
                _changed -= value;
                if (AFETWTrace.IsEventsEnabled) { AFETWTrace.WriteRemoveEventHandler(NonTranslatable.ETW_CHANGED_EVENT, this, this._changed, value); }
            }
        }
        private event EventHandler<AFChangedEventArgs> _changed;

        /// <summary>
        /// Queues a connection-change entry with null arguments, only when events are enabled and
        /// someone listens to ConnectChanged.
        /// </summary>
        internal void AddConnectChanged()
        {
            if (!EventQueue.EventsEnabled)
                return;

            if (this.ConnectChanged != null)
                EventQueue.AddEvent(this as PISystem, null);
        }

        internal override void AddChangedEvent(AFChangeAction action)
        {
            if (!EventQueue.EventsEnabled)
                return;

            if (this._changed != null)
            {
                AFChangedEventArgs newArgs = new AFChangedEventArgs(action);
                EventQueue.AddEvent(this as PISystem, newArgs);
            }
        }

        /// <summary>
        /// A parent ID equal to this system's own ID is sent as Guid.Empty, so the event shows the
        /// sub-object as a direct child of the system.
        /// </summary>
        internal override void AddSubObjectChangedEvent(AFChangeAction action, AFIdentity identity, Guid id, Guid parentID, bool setDirty = false)
        {
            if (!EventQueue.EventsEnabled)
                return;

            if (this._changed == null)
                return;

            if (parentID == this.ID)
                parentID = Guid.Empty;

            AFChangedEventArgs newArgs = new AFChangedEventArgs(action, identity, id, parentID);
            EventQueue.AddEvent(this as PISystem, newArgs);
        }

        /// <summary>
        /// Maps a system-level action onto a sub-object action: Delete becomes SubObjectRemove,
        /// Refresh becomes SubObjectRefresh, and CheckOut and every other action become
        /// SubObjectChange.
        /// </summary>
        internal void AddSystemSubObjectChangedEvent(AFChangeAction action, AFIdentity identity, Guid id)
        {
            AFChangeAction subAction;
            switch (action)
            {
                case AFChangeAction.CheckOut:
                    subAction = AFChangeAction.SubObjectChange;
                    break;
                case AFChangeAction.Delete:
                    subAction = AFChangeAction.SubObjectRemove;
                    break;
                case AFChangeAction.Refresh:
                    subAction = AFChangeAction.SubObjectRefresh;
                    break;
                default:
                    subAction = AFChangeAction.SubObjectChange;
                    break;
            }
            AddSubObjectChangedEvent(subAction, identity, id, Guid.Empty, false);
        }

        internal void RaiseConnectChanged(AFETWTraceBuffer buffer)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot cause a null invocation.
            EventHandler temp = ConnectChanged;
            if (temp != null)
            {
                if (buffer != null) { AFETWTrace.WriteEvents(buffer, NonTranslatable.ETW_CONNECTCHANGED_EVENT, temp.GetInvocationList()); }
                temp(this, EventArgs.Empty);
            }
        }

        internal void RaiseChanged(AFETWTraceBuffer buffer, AFChangedEventArgs e)
        {
            // Same local copy as RaiseConnectChanged. The handler list is written to the trace
            // buffer only when a buffer is given, before the handlers run.
            EventHandler<AFChangedEventArgs> temp = this._changed;
            if (temp != null)
            {
                if (buffer != null) { AFETWTrace.WriteEvents(buffer, NonTranslatable.ETW_CHANGED_EVENT, temp.GetInvocationList()); }
                temp(this, e);
            }
        }

        #endregion //Events
    }//class PISystem
}
