/*
 * Shows a security editing dialog for an AF object and writes the edited descriptor back to it.
 * UpdateSecurity reads the object's SDDL string and securable through AFHelper and picks the
 * identity that decides which rights apply. GeneralSecurity asks the Show* predicates which rights
 * fit that identity, registers each one with the shared ValbeNex access-properties object and
 * builds the generic mapping. UpdateSecurity then sets the dialog flags, title, server and owner
 * window, runs the dialog and, on OK, writes the new SDDL through AFHelper.SetSDDL. The
 * SecurityUpdated handler does the same write whenever the access-properties object raises that
 * event, using the securable, item-set flag and item kind that UpdateSecurity stored.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF;
using OSIsoft.AF.UI.Properties;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ValbeNex;


namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Owns one ValbeNex.ACLUIAccessProperties, created in the constructor and disposed either by
    /// Dispose or at the end of UpdateSecurity; the registered rights, the mapping and the SDDL are
    /// held in that object between steps.
    /// </summary>
    class AFUpdateSecurity : IDisposable
    {
        /// <summary>
        /// Right bits passed to AddAccess and ORed into the generic mapping. Each single right is
        /// its own bit, readWrite is read|write (1|2 = 3), readWriteData is readData|writeData
        /// (32|64 = 96), and all has the low sixteen bits set.
        /// </summary>
        const uint read = 1;
        const uint readData = 32;
        const uint Delete = 4;
        const uint readWrite = 3;
        const uint readWriteData = 96;
        const uint write = 2;
        const uint writeData = 64;
        const uint execute = 8;
        const uint admin = 16;
        const uint subscribe = 128;
        const uint subscribeOthers = 256;
        const uint all = 65535;
        /// <summary>
        /// Filled through out arguments of AFHelper.GetSDDL in UpdateSecurity and passed back
        /// unchanged to SetSDDL, so a write uses the same item kind and item-set flag that the read
        /// reported.
        /// </summary>
        private bool mbItemSet = false;
        private AFSecurityItem mSecurityItem = AFSecurityItem.Database;
        private IAFSecurable mSecurable = null;
        private ValbeNex.ACLUIAccessProperties mAccessProperties = null;
        public AFUpdateSecurity()
        {
            mAccessProperties = new ValbeNex.ACLUIAccessProperties();
            // Attaching here lets accessProperties_SecurityUpdated write changes whenever
            // SecurityUpdated is raised, not only when EditSecurity returns OK.
            mAccessProperties.SecurityUpdated += new SecurityUpdatedHandler(accessProperties_SecurityUpdated);
        }
        AFSecurityItem SecurityItem
        {
            get { return mSecurityItem; }
            set { mSecurityItem = value; }
        }
        IAFSecurable  Securable
        {
            get { return mSecurable; }
            set { mSecurable = value; }
        }
        bool ItemSet
        {
            get { return mbItemSet; }
            set { mbItemSet = value; }
        }

        /// <summary>
        /// Returns early when no securable has been stored yet, and skips the write when the dialog
        /// reports an empty SDDL. Children are applied exactly as ApplyToChildren reports, without
        /// the ItemSet test used on the OK path of UpdateSecurity. Errors are shown with no owner
        /// window instead of being thrown back to the event source.
        /// </summary>
        void accessProperties_SecurityUpdated(object sender)
        {
            if (null == Securable)
            {
                return;
            }
            System.String SDDL = mAccessProperties.GetSDDLForm();
            try
            {
                if (!String.IsNullOrEmpty(SDDL))
                {
                    OSIsoft.AF.UI.AFHelper.SetSDDL(Securable, SDDL, ItemSet, SecurityItem, mAccessProperties.ApplyToChildren());
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(null, null, null, ex);
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only managed state is freed; with disposing false nothing happens, and the null check
        /// plus reset makes a second call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Free other state (managed objects).
                if (mAccessProperties != null)
                {
                    mAccessProperties.Dispose();
                    mAccessProperties = null;
                }

            }

        }

        /// <summary>
        /// Starts from ItemSet and forces true for Database, Table, Collective and Root, so those
        /// identities get the container flags in UpdateSecurity even when ItemSet is false.
        /// </summary>
        bool ShowApplyToChildren(AFIdentity identity)
        {
            bool bApplyToChildren = ItemSet;
            switch (identity)
            {
                case AFIdentity.Database:
                case AFIdentity.Table:
                case AFIdentity.Collective:
                case AFIdentity.Root:
                    bApplyToChildren = true;
                    break;
            }
            return bApplyToChildren;
        }

        /// <summary>
        /// True for every identity except the listed root, folder, collection and search
        /// identities; GeneralSecurity uses it for the Write and ReadWrite entries and for the
        /// write bits of GenericWrite.
        /// </summary>
        bool ShowWrite(AFIdentity identity)
        {
            bool bAllowWriteAccess = true;
            switch (identity)
            {
                case AFIdentity.Root:
                case AFIdentity.RootFolder:
                case AFIdentity.Models:
                case AFIdentity.EventFrames:
                case AFIdentity.Transfers:
                case AFIdentity.Cases:
                case AFIdentity.TableConnections:
                case AFIdentity.UOMDatabases:
                case AFIdentity.RootFolders:
                case AFIdentity.Attributes:
                case AFIdentity.ModelSearch:
                case AFIdentity.PortSearch:
                case AFIdentity.ElementSearch:
                case AFIdentity.AttributeSearch:
                    bAllowWriteAccess = false;
                    break;
                default:
                    bAllowWriteAccess = true;
                    break;
            }
            return bAllowWriteAccess;
        }
        /// <summary>
        /// False for the listed template, category, UOM, plug-in, security and collection
        /// identities and true otherwise; both Read entries and the read bit in GenericRead and
        /// GenericExecute depend on it.
        /// </summary>
        bool ShowRead(AFIdentity identity)
        {
            bool bAllowReadAccess = true;
            switch (identity)
            {
                case AFIdentity.ElementTemplate:
                case AFIdentity.NotificationContactTemplate:
                case AFIdentity.Contact:
                case AFIdentity.Transfer:
                case AFIdentity.Case:
                case AFIdentity.Category:
                case AFIdentity.CategoryElement:
                case AFIdentity.CategoryAttribute:
                case AFIdentity.CategoryAnalysis:
                case AFIdentity.NotificationCategory:
                case AFIdentity.CategoryTable:
                case AFIdentity.ReferenceType:
                case AFIdentity.EnumerationSet:
                case AFIdentity.UOMDatabase:
                case AFIdentity.UOMClass:
                case AFIdentity.UOM:
                case AFIdentity.UOMGroup:
                case AFIdentity.PlugIn:
                case AFIdentity.PlugInAssembly:
                case AFIdentity.SecurityIdentity:
                case AFIdentity.SecurityMapping:
                case AFIdentity.Root:
                case AFIdentity.RootFolder:
                case AFIdentity.Models:
                case AFIdentity.EventFrames:
                case AFIdentity.Transfers:
                case AFIdentity.Cases:
                case AFIdentity.CategoriesAnalysis:
                case AFIdentity.TableConnections:
                case AFIdentity.UOMDatabases:
                case AFIdentity.RootFolders:
                case AFIdentity.Attributes:
                case AFIdentity.ModelSearch:
                case AFIdentity.PortSearch:
                case AFIdentity.ElementSearch:
                case AFIdentity.AttributeSearch:
                    bAllowReadAccess = false;
                    break;
                default:
                    bAllowReadAccess = true;
                    break;
            }
            return bAllowReadAccess;
        }
        /// <summary>
        /// Opt-in list: only the identities named here get the ReadData, WriteData and
        /// ReadWriteData entries and the data bits in the mapping. Root and Attributes are in it
        /// even though ShowRead and ShowWrite reject them.
        /// </summary>
        bool ShowData(AFIdentity identity)
        {
            bool bAllowDataAccess = false;
            switch (identity)
            {
                case AFIdentity.Analysis:
                case AFIdentity.Notification:
                case AFIdentity.NotificationTemplate:
                case AFIdentity.EventFrame:
                case AFIdentity.Table:
                case AFIdentity.TableConnection:
                case AFIdentity.UOMDatabase:
                case AFIdentity.UOMClass:
                case AFIdentity.Collective:
                case AFIdentity.AnalysisRule:
                case AFIdentity.TimeRule:
                case AFIdentity.Root:
                case AFIdentity.RootFolder:
                case AFIdentity.Attribute:
                case AFIdentity.Models:
                case AFIdentity.EventFrames:
                case AFIdentity.Transfers:
                case AFIdentity.Cases:
                case AFIdentity.TableConnections:
                case AFIdentity.UOMDatabases:
                case AFIdentity.RootFolders:
                case AFIdentity.Attributes:
                case AFIdentity.ModelSearch:
                case AFIdentity.PortSearch:
                case AFIdentity.ElementSearch:
                case AFIdentity.AttributeSearch:
                    bAllowDataAccess = true;
                    break;
                default:
                    bAllowDataAccess = false;
                    break;
            }
            return bAllowDataAccess;
        }
        /// <summary>
        /// Admin is offered for every identity except System, Transfers and Cases.
        /// </summary>
        bool ShowAdmin(AFIdentity identity)
        {
            bool bAllowAdminAccess = true;
            switch (identity)
            {
                case AFIdentity.System:
                case AFIdentity.Transfers:
                case AFIdentity.Cases:
                    bAllowAdminAccess = false;
                    break;
                default:
                    bAllowAdminAccess = true;
                    break;
            }
            return bAllowAdminAccess;
        }
        /// <summary>
        /// Opt-in list that decides only the Execute entries; none of the mapping lines in
        /// GeneralSecurity ORs the execute bit in.
        /// </summary>
        bool ShowExecute(AFIdentity identity)
        {
            bool bAllowExecuteAccess = false;
            switch (identity)
            {
                case AFIdentity.Analysis:
                case AFIdentity.Notification:
                case AFIdentity.NotificationTemplate:
                case AFIdentity.AnalysisRule:
                case AFIdentity.TimeRule:
                case AFIdentity.EventFrames:
                case AFIdentity.Transfers:
                case AFIdentity.Cases:
                    bAllowExecuteAccess = true;
                    break;
                default:
                    bAllowExecuteAccess = false;
                    break;
            }
            return bAllowExecuteAccess;
        }
        /// <summary>
        /// Opt-in list; a true result gives the Subscribe and SubscribeOthers entries and both bits
        /// in GenericWrite.
        /// </summary>
        bool ShowSubscribe(AFIdentity afobjectIdentity)
        {
            bool bAllowSubscribeAccess = false;
            switch (afobjectIdentity)
            {
                case AFIdentity.Analysis:
                case AFIdentity.Notification:
                case AFIdentity.NotificationContactTemplate:
                case AFIdentity.UOMClass:
                case AFIdentity.AnalysisRule:
                case AFIdentity.TimeRule:
                case AFIdentity.DeliveryChannel:
                case AFIdentity.NotificationRule:
                case AFIdentity.Attribute:
                    bAllowSubscribeAccess = true;
                    break;
                default:
                    bAllowSubscribeAccess = false;
                    break;
            }
            return bAllowSubscribeAccess;
        }
        /// <summary>
        /// Delete is offered by default and withheld for the listed identities, which include
        /// Element and ElementTemplate as well as the root, collection and search identities.
        /// </summary>
        bool ShowDelete(AFIdentity identity)
        {
            bool bAllowDeleteAccess = false;
            switch (identity)
            {
                case AFIdentity.Element:
                case AFIdentity.ElementTemplate:
                case AFIdentity.Root:
                case AFIdentity.RootFolder:
                case AFIdentity.Models:
                case AFIdentity.EventFrames:
                case AFIdentity.Transfers:
                case AFIdentity.Cases:
                case AFIdentity.TableConnections:
                case AFIdentity.UOMDatabases:
                case AFIdentity.RootFolders:
                case AFIdentity.Attributes:
                case AFIdentity.ModelSearch:
                case AFIdentity.PortSearch:
                case AFIdentity.ElementSearch:
                case AFIdentity.AttributeSearch:
                    bAllowDeleteAccess = false;
                    break;
                default:
                    bAllowDeleteAccess = true;
                    break;
            }
            return bAllowDeleteAccess;
        }

        //This is the evaluation of what rights are applicable to the specific object
        void GeneralSecurity(AFIdentity afobjectIdentity, ref GenericMapping genericMapping)
        {
            // Each predicate is evaluated once so the entry list and the mapping below agree. For
            // Root, read, write, execute, delete and subscribe are false while data and admin are
            // true, so the dialog gets All, the three data entries and Admin.
            bool bAllowReadAccess = ShowRead(afobjectIdentity);
            bool bAllowWriteAccess = ShowWrite(afobjectIdentity);
            bool bAllowAdminAccess = ShowAdmin(afobjectIdentity);
            bool bAllowExecuteAccess = ShowExecute(afobjectIdentity);
            bool bAllowDeleteAccess = ShowDelete(afobjectIdentity);
            bool bAllowSubscribeAccess = ShowSubscribe(afobjectIdentity);
            bool bAllowDataAccess = ShowData(afobjectIdentity);

            //Add the general accesses
            if (mAccessProperties == null)
            {
                // A new object made here has no SecurityUpdated handler attached and none of the
                // title or SDDL set before this call.
                mAccessProperties = new ACLUIAccessProperties();
            }
            // All is added first and unconditionally. Entries in this first pass carry the flag
            // value 131072u; the second pass below repeats them with 65536u, except Subscribe,
            // whose block adds both values at once.
            mAccessProperties.AddAccess(System.Guid.Empty, all, Resources.LABEL_SecurityAll, 131072u);
            if (bAllowReadAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, read, Resources.LABEL_SecurityRead, 131072u);
            }
            if (bAllowWriteAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, write, Resources.LABEL_SecurityWrite, 131072u);
            }
            if ((bAllowReadAccess) && (bAllowWriteAccess))
            {
                // ReadWrite is offered only when both Read and Write are.
                mAccessProperties.AddAccess(System.Guid.Empty, readWrite, Resources.LABEL_SecurityReadWrite, 131072u);
            }
            if (bAllowDataAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, readData, Resources.LABEL_SecurityReadData, 131072u);
                mAccessProperties.AddAccess(System.Guid.Empty, writeData, Resources.LABEL_SecurityWriteData, 131072u);
                mAccessProperties.AddAccess(System.Guid.Empty, readWriteData, Resources.LABEL_SecurityReadWriteData, 131072u);
            }
            if (bAllowSubscribeAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, subscribe, Resources.LABEL_SecuritySubscribe, 131072u);
                mAccessProperties.AddAccess(System.Guid.Empty, subscribeOthers, Resources.LABEL_SecuritySubscribeOthers, 131072u);
                // Both flag values for the two subscribe entries are added here, which is why the
                // second pass has no subscribe block.
                mAccessProperties.AddAccess(System.Guid.Empty, subscribe, Resources.LABEL_SecuritySubscribe, 65536u);
                mAccessProperties.AddAccess(System.Guid.Empty, subscribeOthers, Resources.LABEL_SecuritySubscribeOthers, 65536u);
            }
            if (bAllowDeleteAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, Delete, Resources.LABEL_SecurityDelete, 131072u);
            }
            if (bAllowExecuteAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, execute, Resources.LABEL_SecurityExecute, 131072u);
            }
            if (bAllowAdminAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, admin, Resources.LABEL_SecurityAdmin, 131072u);
            }

            //Add the specific accesses
            if (bAllowReadAccess)
            {
                // Same order and conditions as the first pass, without All and the subscribe
                // entries.
                mAccessProperties.AddAccess(System.Guid.Empty, read, Resources.LABEL_SecurityRead, 65536u);
            }
            if (bAllowWriteAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, write, Resources.LABEL_SecurityWrite, 65536u);
            }
            if ((bAllowReadAccess) && (bAllowWriteAccess))
            {
                mAccessProperties.AddAccess(System.Guid.Empty, readWrite, Resources.LABEL_SecurityReadWrite, 65536u);
            }
            if (bAllowDataAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, readData, Resources.LABEL_SecurityReadData, 65536u);
                mAccessProperties.AddAccess(System.Guid.Empty, writeData, Resources.LABEL_SecurityWriteData, 65536u);
                mAccessProperties.AddAccess(System.Guid.Empty, readWriteData, Resources.LABEL_SecurityReadWriteData, 65536u);
            }
            if (bAllowDeleteAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, Delete, Resources.LABEL_SecurityDelete, 65536u);
            }
            if (bAllowExecuteAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, execute, Resources.LABEL_SecurityExecute, 65536u);
            }
            if (bAllowAdminAccess)
            {
                mAccessProperties.AddAccess(System.Guid.Empty, admin, Resources.LABEL_SecurityAdmin, 65536u);
            }


            //Now compute the generic mapping
            genericMapping.GenericRead = 131072u;
            // Every field of the mapping is first assigned a base value, so bits already in the
            // passed mapping never carry over; right bits are then ORed in. GenericAll keeps its
            // base value whatever the predicates return.
            genericMapping.GenericWrite = 131072u;
            genericMapping.GenericExecute = 131080u;
            genericMapping.GenericAll = 1048575u;
            // For Analysis every predicate is true: GenericRead becomes 131072|1|32 = 131105,
            // GenericWrite 131072|3|4|96|128|256 = 131559, and GenericExecute 131080|1|32|16 =
            // 131129.
            if (bAllowReadAccess)
            {
                genericMapping.GenericRead |= read;
                genericMapping.GenericExecute |= read;
            }

            if (bAllowWriteAccess)
            {
                // Write maps to readWrite, so generic write also carries the read bit even when
                // ShowRead is false.
                genericMapping.GenericWrite |= readWrite;
            }
            if (bAllowDeleteAccess)
            {
                genericMapping.GenericWrite |= Delete;
            }
            if (bAllowDataAccess)
            {
                genericMapping.GenericRead |= readData;
                genericMapping.GenericWrite |= readWriteData;
                genericMapping.GenericExecute |= readData;
            }
            if (bAllowSubscribeAccess)
            {
                genericMapping.GenericWrite |= subscribe | subscribeOthers;
            }
            if (bAllowAdminAccess)
            {
                genericMapping.GenericExecute |= admin;
            }

        }


        /// <summary>
        /// Edit the security of the object
        /// </summary>
        /// <param name="window">Owner window of the dialog</param>
        /// <param name="afobject">OSIsoft.AF object</param>
        public void UpdateSecurity(IWin32Window window, object afobject)
        {
            //Skip objects that do not have security settings
            //Skip Transfer and Case objects
            if ((afobject is OSIsoft.AF.EventFrame.AFTransfer) || (afobject is OSIsoft.AF.Analysis.AFCase))
            {
                // Returns before the try block, with no dialog and no message.
                return;
            }
            try
            {

                string SDDL = null;
                // GetSDDL below must assign this through its out argument, so the reset only
                // stands if that call throws.
                SecurityItem = AFSecurityItem.Database;
                IAFTransactable transactable = afobject as IAFTransactable;
                if (transactable != null && transactable.IsDirty)
                {
                    // Pending edits are saved with ApplyChanges before the descriptor is read.
                    transactable.ApplyChanges();
                }
                {
                    // GetSDDL returns the securable and fills the SDDL string, the item-set flag
                    // and the item kind; the backing fields are passed because C# does not allow
                    // properties as out arguments.
                    Securable = OSIsoft.AF.UI.AFHelper.GetSDDL(afobject, out SDDL, out mbItemSet, out mSecurityItem);
                }
                if (null == Securable)
                {
                    // No securable and, further down, an empty SDDL both end in this same message
                    // box.
                    System.Windows.Forms.MessageBox.Show(window, OSIsoft.AF.UI.Properties.Resources.MSG_ObjectHasNoSecurityInformation, OSIsoft.AF.UI.Properties.Resources.TITLE_EditSecurity);
                }
                else
                {
                    if (!System.String.IsNullOrEmpty(SDDL))
                    {
                        // objectToShow drives the title for searches and the container flags;
                        // objectIdentity drives which rights GeneralSecurity offers and whether
                        // the dialog is read-only.
                        OSIsoft.AF.AFIdentity objectToShow = OSIsoft.AF.AFIdentity.None;
                        AFSearchBase search = afobject as AFSearchBase;
                        OSIsoft.AF.AFIdentity objectIdentity = OSIsoft.AF.UI.AFHelper.GetIdentity(afobject);

                        // Lists of analyses take the plural identity of their items.
                        if (objectIdentity == OSIsoft.AF.AFIdentity.Analyses)
                        {
                            var list = afobject as IAFList;
                            // When AFValid rejects the list, objectIdentity stays Analyses.
                            if (AFHelper.AFValid(list))
                            {
                                objectIdentity = OSIsoft.AF.UI.AFHelper.GetPluralIdentity(list.ItemIdentity);
                            }
                        }

                        if (search != null)
                        {
                            // For a search, the plural identity of what it searches for is shown;
                            // for anything else, or when that gives None, objectIdentity is used.
                            objectToShow = AFHelper.GetPluralIdentity(search.SearchContentsIdentity);
                        }
                        if (objectToShow == OSIsoft.AF.AFIdentity.None)
                        {
                            objectToShow = objectIdentity;
                        }
                        if (search == null)
                        {
                            // Ordinary objects are titled with their name, searches with the
                            // identity string of objectToShow.
                            mAccessProperties.SetFormTitle(OSIsoft.AF.UI.AFHelper.GetName(afobject));
                        }
                        else
                        {
                            mAccessProperties.SetFormTitle(AFHelper.GetIdentityString(objectToShow));
                        }
                        // GeneralSecurity fills this mapping through ref before SetGenericMapping
                        // passes it on.
                        GenericMapping genericMapping = new GenericMapping();
                        mAccessProperties.SetSDDLForm(SDDL);
                        GeneralSecurity(objectIdentity, ref genericMapping);
                        mAccessProperties.SetGenericMapping(genericMapping);
                        // Default flags for an editable dialog; the read-only branch below
                        // replaces them instead of extending them.
                        System.UInt32 siObject = (System.UInt32)(SIObjectInfoFlags.SIEditOwner | SIObjectInfoFlags.SIAdvanced |
                                                              SIObjectInfoFlags.SIEditEffective | SIObjectInfoFlags.SINoAdditionalPermission);

                        // The System identity is always shown read-only, as is any securable whose
                        // Security.HasAdmin is false; those get SIReadonly and SIOwnerReadonly
                        // instead of SIEditOwner and SIEditEffective.
                        bool bAdmin = (objectIdentity == OSIsoft.AF.AFIdentity.System);
                        if (!Securable.Security.HasAdmin || bAdmin)
                        {
                            siObject = (System.UInt32)(SIObjectInfoFlags.SIReadonly | SIObjectInfoFlags.SIAdvanced |
                                                              SIObjectInfoFlags.SIOwnerReadonly | SIObjectInfoFlags.SINoAdditionalPermission);
                        }
                        else
                        {
                            // Container identities also get SIContainer; every editable dialog
                            // gets SINoAclProtect and SIResetDaclTree.
                            if (ShowApplyToChildren(objectToShow))
                            {
                                siObject |= (System.UInt32)(SIObjectInfoFlags.SIContainer | SIObjectInfoFlags.SIResetDaclTree | SIObjectInfoFlags.SINoAclProtect);
                            }
                            else
                            {
                                siObject |= (System.UInt32)(SIObjectInfoFlags.SINoAclProtect | SIObjectInfoFlags.SIResetDaclTree);
                            }
                        }
                        // SINoTreeApply is ORed in for both read-only and editable dialogs.
                        siObject |= (System.UInt32)SIObjectInfoFlags.SINoTreeApply;
                        mAccessProperties.SetSIObjectInfoFlags(siObject);
                        // The server name is passed only when a non-empty FQDN is found for the
                        // object's PI System.
                        string strServer = OSIsoft.AF.UI.AFHelper.GetFQDN(OSIsoft.AF.UI.AFHelper.GetPISystem(afobject));
                        if (!System.String.IsNullOrEmpty(strServer))
                        {
                            mAccessProperties.SetServerName(strServer);
                        }

                        // The owner handle comes from the given window or, when that is null, from
                        // the active window; it is converted through Int32 to the UInt32 that
                        // EditSecurity takes.
                        UInt32 hwnd = 0;
                        if (window != null)
                        {
                            hwnd = (System.UInt32)(System.Int32)window.Handle;
                        }
                        else
                        {
                            hwnd = (System.UInt32)(System.Int32)OSIsoft.AF.UI.Win32.User32.GetActiveWindow();
                        }
                        ACLDialogResult result = mAccessProperties.EditSecurity(hwnd);
                        // Only OK writes back: the new SDDL is read from the dialog and applied to
                        // children only when ItemSet is also true.
                        if (result == ACLDialogResult.OK)
                        {
                            SDDL = mAccessProperties.GetSDDLForm();
                            OSIsoft.AF.UI.AFHelper.SetSDDL(Securable, SDDL, ItemSet, SecurityItem, (ItemSet && mAccessProperties.ApplyToChildren()));
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(window, OSIsoft.AF.UI.Properties.Resources.MSG_ObjectHasNoSecurityInformation, OSIsoft.AF.UI.Properties.Resources.TITLE_EditSecurity);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in reading, showing or writing is reported against the owner window
                // and not rethrown.
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                // Runs after every call that reaches the try, whether the dialog was accepted,
                // cancelled or threw, so the access-properties object does not outlive the call.
                if (mAccessProperties != null)
                {
                    mAccessProperties.Dispose();
                    mAccessProperties = null;
                }
            }

        }
    }
}
