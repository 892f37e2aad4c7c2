using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{

   /// <summary>
/// Represents a mapping of a Windows account to a PI AF security identity.
/// </summary>
[Serializable()]
    public sealed class AFSecurityMapping : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFObjectDescription, IComparable<AFSecurityMapping>
	{

		#region "Public Properties"

		/// <summary>Gets or sets the name of this IT object.</summary>
		/// <value>The name of this IT object.</value>
		/// <remarks>This is a public property.</remarks>
		public string Name
		{
		    [DebuggerStepThrough()] get {return MyName;}
		    set {MyName = value;}
		}

		/// <summary>Gets the name, making sure the header is loaded first.</summary>
		internal override string MyName
		{
		    // The header is loaded without the deleted check, so the name of a deleted mapping can
		    // still be read.
		    [DebuggerStepThrough()] get {LoadHeader(false); return base.MyName;}
		}

		/// <summary>Gets or sets the IT object's description.</summary>
		/// <value>The IT object's description.</value>
		/// <remarks>This is a public property.</remarks>
		public string Description
		{
		    [DebuggerStepThrough()] get {LoadHeader(true); return NonNullString(_description);}
		    set {
		        // Reading Description loads the header first, so the comparison is against server
		        // state and an unchanged value causes no check-out or change event.
		        if (Description != value)
		        {
                    ValidateDescription(value);
		            // Event items are raised in finally, so listeners are still notified when the
		            // automatic check-out throws.
		            bool raisedEvents = InitEventItems();
		            try
		            {
		                // The object is checked out before the field is written, so the change is
		                // recorded against this session.
		                AutoCheckOut(null, false, true, true, true);
		                _description = value;
		            }
		            finally {RaiseEventItems(raisedEvents);}
		        }}
		}

		/// <summary>Gets or sets the account associated with the actual security principal - user or a group.</summary>
		/// <value>The account, normally stored in SID format.</value>
		/// <remarks>This can't be modified by external callers.</remarks>
		public string Account
		{
		    [DebuggerStepThrough()] get {LoadHeader(true); return _account;}
		    internal set {
		        if (Account != value)
		        {
		            bool raisedEvents = InitEventItems();
		            try
		            {
		                AutoCheckOut(null, false, true, true, true);
		                _account = value;
		            }
		            finally {RaiseEventItems(raisedEvents);}
		        }}
		}   

		/// <summary>Gets the display name of the account</summary> 
        /// <value>Gets the account name for the security principal so that they can be displayed by clients.</value>
		/// <remarks>This is resolved from the ID stored in the account property and should be used for display by clients.</remarks>
		public string AccountDisplayName
    		{
    		    [DebuggerStepThrough()] get {return GetAccountName(Account);}
    		}
    
		/// <summary>Gets or sets the security identity we're mapping to.</summary>
		/// <value>The security identity we're mapping to.</value>
		/// <remarks>This can be null if the identity is not found.</remarks>
		public AFSecurityIdentity SecurityIdentity
    		{
    		    [DebuggerStepThrough()] get {return GetSecurityIdentity(false, true);}
    		    set {
    		        // Null is rejected here; a mapping with no identity can only come from the
    		        // server or from a deleted identity.
    		        if (value == null) {throw new ArgumentNullException("value");}
    		        if (SecurityIdentity != value)
    		        {
    		            bool raisedEvents = InitEventItems();
    		            try
    		            {
    		                AutoCheckOut(null, false, true, true, true);
    		                _securityIdentityOrID = value;
    		            }
    		            finally {RaiseEventItems(raisedEvents);}
    		        }}
    		}

		#endregion

		#region "IAFNamedObject Members"

		/// <summary>Validates the name in parent collections</summary>
		protected override void ValidateNameInParentCollection(string newName) 
		{
            this.ValidateName<AFSecurityMapping>(this.ParentCollection<AFSecurityMappings>(), newName, "name");
		}

		/// <summary>Gets the encoded name for link parts.</summary>
		internal override string GetEncodedName(AFEncodeType encodeType, bool inLoad)
		{
		    // Characters that are invalid in link parts are escaped after the base encoding is
		    // applied.
		    return EscapeInvalidChararacters(base.GetEncodedName(encodeType, inLoad));
		} 

		/// <summary>Changes the name of the item in the parent collection</summary>
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			AFSecurityMappings security = this.ParentCollection<AFSecurityMappings>();
			if (security != null )
			    security.ChangeItemName(this, newName);
		}

		/// <summary>Adds the object to the parent collection</summary>
		internal override bool AddToCollection(AFCollection parentCollection)
		{
		    // The name is expanded and checked against the target collection before the base add
		    // runs, so a clash throws before the object joins it.
		    this.ExpandAndValidateName<AFSecurityMapping>(parentCollection, Name, true);
		    return base.AddToCollection(parentCollection);
		}

		#endregion

		#region "Account and Authentication"

        /// <summary>Get or sets the security identity ID which this is maps to.</summary>
	    /// <remarks>The returned ID is empty if no security identity is set.</remarks>
		private Guid SecurityIdentityID
    		{
    		    get
    		        { 
    		            // The backing field holds a resolved identity object, its Guid while
    		            // unresolved, or null; the ID is read from whichever form is present.
    		            object mappedIdentity = _securityIdentityOrID;
                        if (mappedIdentity is Guid)
    		                return (Guid)mappedIdentity;
    		            var securityIdentity = mappedIdentity as AFSecurityIdentity;
    		            if (securityIdentity != null)
    		                return securityIdentity.ID;
    		            return Guid.Empty;
    		        }
    		    set
    		        {
    		            // An empty ID means no identity, so the backing field becomes null and the
    		            // getter returns Guid.Empty.
    		            if (value == Guid.Empty)
    		                {
    		                    _securityIdentityOrID = null;
    		                }
    		            else if (SecurityIdentityID != value) // don't overwrite security identity UNLESS setting a different ID!!
    		                {
    		                    _securityIdentityOrID = value;
    		                }
    		        }
    		}	

		/// <summary>Gets the security identity this mapping refers to.</summary>
		/// <value>The security identity or null</value>
		/// <remarks>If the PISystem is not set, only an already resolved security identity is returned.</remarks> 
		internal AFSecurityIdentity GetSecurityIdentity(bool inLoad = false, bool checkDeleted = true)
    		{
    		    // Without a PISystem no lookup is possible, so only an identity object that was
    		    // already resolved is returned and a stored Guid yields null.
    		    if (PISystem == null)
    		        return _securityIdentityOrID as AFSecurityIdentity;
    		        
    		    // During a load the header is not reloaded and a deleted identity is not
    		    // re-fetched.
    		    if (!inLoad)
    		        LoadHeader(checkDeleted);
    		    var securityIdentity = _securityIdentityOrID as AFSecurityIdentity;
    		    // A deleted cached identity is swapped for its ID first, so if the lookup by ID
    		    // finds nothing the mapping keeps the ID rather than a dead object.
    		    if (!inLoad && securityIdentity != null && securityIdentity.IsDeleted) // If the security identity has been deleted, try to get it again from the PI System.
    		        {
    		            _securityIdentityOrID = securityIdentity.ID;
    		            securityIdentity = PISystem.SecurityIdentities[securityIdentity.ID];
    		            if (securityIdentity != null)
    		                _securityIdentityOrID = securityIdentity;
    		            return securityIdentity;
    		        }    
    		    if (securityIdentity != null)
    		        return securityIdentity;

    		    // An ID is resolved against the system's identity collection; on a miss the
    		    // collection is refreshed once and looked up again, and if it is still missing the
    		    // stored reference is cleared to null.
    		    if (_securityIdentityOrID is Guid)
    		    { 
    		        Guid securityIdentityID = (Guid)_securityIdentityOrID;
			    if (securityIdentityID != Guid.Empty)
    		        {
    		            if (PISystem != null)
    		                securityIdentity = PISystem.SecurityIdentities[securityIdentityID];
    		            if (securityIdentity == null) {
    		                    PISystem.SecurityIdentities.Refresh();
    		                    securityIdentity = PISystem.SecurityIdentities[securityIdentityID];
    		                }
    		            if (securityIdentity != null)
    		                _securityIdentityOrID = securityIdentity;
    		            else
    		                _securityIdentityOrID = null;
			    return securityIdentity;
    		        }
    		    }
		    return null;
    		}	

		#endregion

		#region "CSV Column Dictionary"

	    internal static StringDictionary CsvColumnDictionary
	        {
	            get
	            {
	                // The map is built on first use with no locking; two threads may each build
	                // one, and both hold the same entries.
	                if (_csvColNameDictionary == null)
	                {
	                    _csvColNameDictionary = new StringDictionary();
	                    _csvColNameDictionary[XML_DESCRIPTION_COL] = XML_DESCRIPTION_COL;
	                    // In CSV the Account key maps to the account-name column, and the identity
	                    // key maps to the mapped-identity column.
	                    _csvColNameDictionary[XML_ACCOUNT_COL] = CSV_ACCOUNTNAME_COL;
	                    _csvColNameDictionary[XML_SECURITYIDENTITY_COL] = CSV_MAPPEDIDENTITY_COL;
			    _csvColNameDictionary[CSV_MODIFYDATE_COL] = CSV_MODIFYDATE_COL;
	                }
	            return _csvColNameDictionary;
	            }            
	        }

		/// <summary>
		/// Gets the CSV columns supported by security mappings.
		/// </summary>
		[Browsable(false)]
		internal static AFCsvColumns GetCsvColumns()
		{
		    // Null comes back unchanged when the standard columns are not available.
		    AFCsvColumns columns = GetStandardCsvColumns(false);
		    if (columns != null)
		    {
		        columns.Add(new AFCsvColumn(false, string.Empty, XML_DESCRIPTION_COL, Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFSecurityMapping), typeof(string)));
		        columns.Add(new AFCsvColumn(false, string.Empty, CSV_MAPPEDIDENTITY_COL, Properties.Resources.CSVCOL_DESC_SECURITYMAPPING_IDENTITY, typeof(AFSecurityMapping), typeof(AFSecurityIdentity)));
		        columns.Add(new AFCsvColumn(false, string.Empty, CSV_ACCOUNTNAME_COL, Properties.Resources.CSVCOL_DESC_SECURITYMAPPING_PRINCIPALNAME, typeof(AFSecurityMapping), typeof(string)));
		        columns.Add(new AFCsvColumn(false, string.Empty, CSV_MODIFYDATE_COL, Properties.Resources.CSVCOL_DESC_MODIFYDATE, typeof(AFSecurityMapping), typeof(AFTime)));
		        columns.SetType(typeof(AFSecurityMapping));
		    }
		    return columns;
		}

		#endregion

		// Import/Export

		#region "Export/Import buildList"
		/// <summary>
        /// Adds the object to the export buildList.
        /// </summary>
        /// <param name="exportInfo">the export buildList.</param>
        /// <param name="includePeers">Signifies whether or not to add the object's peers to the buildList.</param>
        /// <param name="topLevelOnly">Signifies whether or not it has a top level buildList.</param>
        /// <returns>Whether or not whether the objects were added to the build list.</returns>
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly)) {
                // The mapped identity is added to the export only when all references are
                // requested, and it is added without its peers.
                if (exportInfo.AllReferences && SecurityIdentity != null) {
                    SecurityIdentity.ExportBuildList(exportInfo, false, true);
                }

                return true;
            }
            return false;
        }
		#endregion

		#region "Export/Import Methods"

		/// <summary>
		/// Writes the object into an XML document.
		/// </summary>
		internal override void ExportCore(AFExportInfo exportInfo)
		{
		 
			// XML/CSV column name mappings
		    StringDictionary colNameDictionary = null;
		    // A null dictionary makes GetColumnName return the XML names as they are.
		    if (exportInfo.UseCSV)
            {
                colNameDictionary = CsvColumnDictionary;
            }

            base.ExportCore(exportInfo);

			exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colNameDictionary, XML_DESCRIPTION_COL), Description);
			// XML stores the raw account, normally a SID; CSV writes the resolved display name
			// further down.
			if (exportInfo.UseXML)
			    {
    			exportInfo.ExportStringValue(XML_ACCOUNT_COL, Account);
			    }

			var securityIdentity = SecurityIdentity;
			if (securityIdentity != null)
			    exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colNameDictionary, XML_SECURITYIDENTITY_COL), securityIdentity.Name);

		    if (exportInfo.UseCSV)
		    {
                // Add the Object type to CSV
		        exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());

		        // Export the account name
		        exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colNameDictionary, XML_ACCOUNT_COL), AccountDisplayName);

		        var modifyDate = AFTransactable.ModifyDate;
		        // An empty modify date is skipped, since a new object has none yet.
		        if (!modifyDate.IsEmpty)
		            exportInfo.WriteElementDateTime(AFCsvColumn.GetColumnName(colNameDictionary, CSV_MODIFYDATE_COL),
		                                                (DateTime)AFTransactable.ModifyDate, PISystem?.ServerTimeZone);

		        // complete the line
		        exportInfo.ExportFinishCurrentLine(this);
		    }
		}

		/// <summary>
		/// Updates the object with the given XML node values.
		/// </summary>
		internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
		{
		    try
		    {
                Name = newName;
			
            // XML/CSV column name mappings
		    StringDictionary colNameDictionary = null;
		    if (importInfo.UseCSV)
            {
                colNameDictionary = CsvColumnDictionary;
            }

		    string colName = AFCsvColumn.GetColumnName(colNameDictionary, XML_DESCRIPTION_COL);
		    // An empty column name or a missing node leaves the property unchanged; only a
		    // non-null string value is applied.
		    string nodeVal = !string.IsNullOrEmpty(colName) ? nodeValues[colName] as string : null;
			if (nodeVal != null)
				Description = nodeVal;

            colName = AFCsvColumn.GetColumnName(colNameDictionary, XML_ACCOUNT_COL);
            nodeVal = !string.IsNullOrEmpty(colName) ? nodeValues[colName] as string : null;
            // The account is set only on a new mapping, from the SID resolved for the imported
            // name; a name that does not resolve leaves the account unset.
            if (nodeVal != null && importInfo != null)  
            {  
                if (IsNew)
                {
                    var sid = AFSecurity.GetSIDForAccountName(nodeVal);
                    if (sid != null)
                    {
                        Account = sid.Value;
                    }
                }
                else if (!string.Equals(this.AccountDisplayName, nodeVal, StringComparison.OrdinalIgnoreCase) &&
		            !string.Equals(this.Account, nodeVal, StringComparison.OrdinalIgnoreCase))
		        {
		            // Do not allow updating the account name for an existing security mapping.

		            Exception e = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_CANNOT_CHANGE_ACCOUNT, this.Name, this.AccountDisplayName, nodeVal));
		            // A true result from the progress event stops importing this object.
		            if (importInfo.RaiseProgressEvent(this, e, true))
		                return;
		        }    
            }       

		    colName = AFCsvColumn.GetColumnName(colNameDictionary, XML_SECURITYIDENTITY_COL);
		    nodeVal = !string.IsNullOrEmpty(colName) ? nodeValues[colName] as string : null;
			// An empty identity name leaves the identity unchanged.
			if (!String.IsNullOrEmpty(nodeVal))
			{
				var si = this.PISystem.SecurityIdentities[nodeVal];
                if (si == null)
                {
                    // An identity that cannot be found is reported only for CSV; XML import skips
                    // it without an error.
                    if (importInfo.UseCSV)
                    {
                        Exception e = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_SECURITY_IDENTITY_NOT_FOUND, nodeVal, Name));
                        if (importInfo.RaiseProgressEvent(this, e, true))
                            return;
                    }
                }
                else
                {
                    SecurityIdentity = si;
                }
			}
		        }
		    catch (Exception ex)
		    {
		        // Only exceptions the import treats as catchable are reported through the progress
		        // event; others are rethrown.
		        if (AFImportInfo.IsCatchableException(ex))
		        {
		            if (importInfo.RaiseProgressEvent(this, ex, true))
		                return;
		        }
		        else
		            throw;
		    }
		        }

		/// <summary>Returns whether prompting for deletion is appropriate.</summary> 
		/// <returns>True or False</returns>
		internal bool PromptForDeletion(out string promptStr)
		{
            bool shouldPrompt = false;
            promptStr = null;
            PISystem pisystem = PISystem;
		    AFSecurityIdentity mappingIdentity = SecurityIdentity;
            // Prompting is needed only when the mapping is tied to an identity on a known system.
            if (pisystem != null && mappingIdentity != null) 
		    {
                // Warn if the mapping corresponds to our identity.
		        IList<AFSecurityIdentity> identities = pisystem.CurrentUserIdentities;
                // Deleting a mapping used by the current user takes priority over the last-mapping
                // warning.
                if (identities != null && identities.Contains(mappingIdentity)) 
		            {
				        // Security Mapping contains current user.
		                promptStr = AFSupport.FormatString(Properties.Resources.MSG_IMPORT_DELETE_MYMAPPING_PROMPT, AFIdentity.SecurityMapping.ToString(), Name, Environment.NewLine, AFIdentity.SecurityIdentity.ToString(), mappingIdentity.Name, Environment.NewLine);
		                    shouldPrompt = true;
		            }
                else
                {
                    AFNamedCollectionList<AFSecurityMapping> mappings = mappingIdentity.GetSecurityMappings();
                    // A count of one means this is the identity's only mapping.
                    if (mappings != null && mappings.Count == 1)
                    {
                        promptStr = AFSupport.FormatString(Properties.Resources.MSG_IMPORT_DELETE_LAST_MAPPING_PROMPT, AFIdentity.SecurityMapping.ToString(), Name, Environment.NewLine, AFIdentity.SecurityIdentity.ToString(), mappingIdentity.Name, Environment.NewLine);
                        shouldPrompt = true;
                    }
                }
		    }
		    
		    return shouldPrompt;
		}		         

    	#endregion
    	
		#region "Accounts"

        internal string GetAccountName(String sid)
        {
            string displayName = null;
            SecurityIdentifier securityid = GetSID(sid); 
            if (securityid != null)
                {
                    // get the name on the local machine or the domain
                    displayName = AFSecurity.GetAccountNameForSID(securityid, true);
                    
                    // If it didn't resolve, try the PI System's host machine.
                    string host = null;
                    if (PISystem != null && PISystem.ConnectionInfo != null)
                        host = PISystem.ConnectionInfo.Host;

                    // GetAccountNameForSID returns the SID itself when it cannot resolve it, so a
                    // match means the name did not resolve locally and the server host is tried
                    // next.
                    if (string.Equals(sid, displayName, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(host))
                        {
                        try
                            {
                                string name = AFSecurity.GetAccountNameForSID(securityid, true, host);
                                // A name resolved on the host is written with a host prefix, such
                                // as "HOST\name".
                                if (!string.IsNullOrEmpty(name))
                                    displayName = string.Format(CultureInfo.CurrentCulture, "{0}\\{1}", host, name);
                            }
                        catch (Exception ex)
                            {
                                if (AFETWTrace.IsErrorEnabled)
                                    AFETWTrace.WriteError(ex);
                            }
                        }
                }
            // The result is null when the account is not a valid SID string.
            return displayName;
        }

        internal static SecurityIdentifier GetSID(string sid)
			{
                // Strings that do not start with "S-" return null without an exception; malformed
                // strings that do start with it are caught and traced below.
                if (string.IsNullOrEmpty(sid) || !IsValidSID(sid))
                    return null;

                try
                {
                    return new SecurityIdentifier(sid);
                }
                catch (Exception ex)
                {
                    if (AFETWTrace.IsErrorEnabled) 
                        AFETWTrace.WriteError(ex);
				}
                return null;
			}

        internal static bool IsValidSID(string sid)
		{
            if (string.IsNullOrEmpty(sid))
                return false;

            return (sid.StartsWith("S-", StringComparison.OrdinalIgnoreCase));
		}

		#endregion

		#region "Internal Constructors"

		// Used for new objects added to a collection
        private AFSecurityMapping(AFCollection parentCollection, Guid id, string name, bool skipNameValidation, bool inLoad): base(parentCollection, id) 
			{ 
			StorageForName = AFName.Create(this, name, skipNameValidation);
				_transactable = new AFTransactable(this, inLoad, false);
				_security = new AFSecurity(this);
				// New objects are checked out at once so they can be edited; loaded objects are
				// not.
				if (!inLoad)
					CheckOut(); 
			} 

		// Create a new security mapping
		internal static AFSecurityMapping Create(AFCollection parentCollection, Guid id, string name, bool skipNameValidation, bool inLoad)
		{
			parentCollection.CheckFeatureSupported(PISystemFeatures.SecurityIdentity);
			AFSecurityMapping securityMapping = new AFSecurityMapping(parentCollection, id, name, skipNameValidation, inLoad); 
			PISystem pisystem = securityMapping.PISystem;
			if (pisystem != null)
					{
					// If the cache already holds this ID, the cached instance is returned and the
					// new one is dropped.
					securityMapping = pisystem.Manager.SecurityMappings.AddObjectOrUseExisting(securityMapping) ?? securityMapping;
					}		
			return securityMapping;
		} 

		/// <summary>
        /// Creates a new AFSecurityMapping object given the IT object header.
		/// </summary>
		internal static AFSecurityMapping Create(PISystem system, AFCollection parentCollection, IdcObjectHeader header)
    		{

    		    system.CheckFeatureSupported(PISystemFeatures.SecurityIdentity, true);
    		    dcSecurityMapping data = header as dcSecurityMapping;
    		    var headerHasData = data != null;
    		    AFSecurityMapping securityMapping;
    		    
    		    if (data != null) {
    		        securityMapping = new AFSecurityMapping(system, data);
    		    } else  {
    		        securityMapping = new AFSecurityMapping(system, header.UniqueID, header.Name, true);
    		    }           

    		    if (parentCollection != null)
    		    {
    		        securityMapping.MyParentCollection = parentCollection;
    		    }

    		    // Full data updates every field; a plain header only updates the header fields.
    		    if (headerHasData) {
    		        securityMapping.UpdateData(data, header, false, true);
    		    } else {
    		        securityMapping.UpdateHeader(data, header);
    		    }
    		    
    		    // The cache may return an existing instance in place of the one just built.
    		    return system.Manager.SecurityMappings.AddObjectOrUseExisting(securityMapping);
    		}   

		// Full Constructor from value
		private AFSecurityMapping(PISystem system, dcSecurityMapping data) : base(data.ID) 
			{
				StorageForName = AFName.Create(data.Name);
				PISystem = system;
				// Built from server data, so it is marked as loaded and not new.
				_transactable = new AFTransactable(this, true, true);
				_security = new AFSecurity(this);
			}	

        // Constructor used in created new security mapping.
        private AFSecurityMapping(PISystem system, Guid id, string name, bool inLoad) : base(id) 
			{
				StorageForName = AFName.Create(this, name, inLoad);
				PISystem = system;
				_transactable = new AFTransactable(this);
				_security = new AFSecurity(this);
				if (!inLoad)
					CheckOut();
			}

		#endregion

		#region "AFTransactable"

		/// <summary>
		/// Adds or removes an event handler for changes in the data of an AFSecurityMapping object.
		/// </summary>
		public event EventHandler<AFChangedEventArgs> Changed
		{
			[DebuggerStepThrough()]
			add
			{
				_transactable.Changed += value;
				if (AFETWTrace.IsEventsEnabled)
					_transactable.WriteAddChangedEventHandler(value);
			}
			[DebuggerStepThrough()]
			remove
			{
				_transactable.Changed -= value;
				if (AFETWTrace.IsEventsEnabled)
					_transactable.WriteRemoveChangedEventHandler(value);
			}
		}


		#endregion

#region "Remote Methods"

		/// <summary>
		/// Reads the security mapping from the server and updates this object.
		/// </summary>
		internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
		{
		    dcSecurityMapping data;
		    using (AFSerialProxy proxy = GetProxy(false))
		        data = proxy.GetSecurityMapping(ID, GetMyName(), checkOut, out alreadyCheckedOut);

		    // A null reply means the mapping no longer exists on the server, so it is marked
		    // deleted, dropped from the cache, and a delete event is queued; true is still
		    // returned.
		    if (data != null)
		        return UpdateData(data, data, raiseEvents, inLoad);

		    if (AFETWTrace.IsCacheVerboseEnabled)
		        AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);
		    IsDeleted = true;
		    PISystem.Manager.SecurityMappings.RemoveObject(this, true);
		    AddChangedEvent(AFChangeAction.Delete);
		    return true;
		}

		/// <summary>
		/// Adds the objects referenced by this security mapping to the list of changes.
		/// </summary>
		internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
		{
		    base.RemoteAddReferencedObjects(changesList);
		    // The mapped identity is checked in along with the mapping when it also has pending
		    // changes.
		    changesList.AddReferenceIfNew(SecurityIdentity);
		}

		/// <summary>
		/// Checks the changes of this security mapping in to the server.
		/// </summary>
		internal override void RemoteCheckIn()
		{
		    // A deleted mapping sends only its identity in the delete list, not its field values.
		    if (IsDeleted)
		    {
		        dcObjectIdentity deletedIdentity = new dcObjectIdentity(this);
		        RemoteCheckInSecurityMapping(PISystem, null, new dcObjectIdentity[] { deletedIdentity });
		        return;
		    }

		    dcSecurityMapping changes = new dcSecurityMapping();
		    GetChanges(changes, changes, null, 0);
		    RemoteCheckInSecurityMapping(PISystem, new dcSecurityMapping[] { changes }, null);
		}

		/// <summary>
		/// Applies changed and deleted security mappings on the server.
		/// </summary>
		internal static void RemoteApplyChangesSecurityMapping(PISystem system, dcSecurityMapping[] changes, dcObjectIdentity[] deletedIdentities)
		{
		    int[] results;
		    long[] versions;
		    DateTime changeTime;
		    using (AFSerialProxy proxy = system.GetProxy(false))
		        results = proxy.ApplyChangesSecurityMapping(changes, deletedIdentities, out versions, out changeTime);

		    UpdateChangedObjects(system, false, false, changes, deletedIdentities, results, versions, changeTime);
		}

		/// <summary>
		/// Checks changed and deleted security mappings in to the server.
		/// </summary>
		internal static void RemoteCheckInSecurityMapping(PISystem system, dcSecurityMapping[] changes, dcObjectIdentity[] deletedIdentities)
		{
		    int[] results;
		    long[] versions;
		    DateTime changeTime;
		    using (AFSerialProxy proxy = system.GetProxy(false))
		        results = proxy.CheckInSecurityMapping(changes, deletedIdentities, out versions, out changeTime);

		    UpdateChangedObjects(system, true, false, changes, deletedIdentities, results, versions, changeTime);
		}

		/// <summary>
		/// Copies the local changes into the data object sent to the server.
		/// </summary>
		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
		    base.GetChanges(changes, header, parentCollection, idx);
		    dcSecurityMapping data = header as dcSecurityMapping;
		    data.Description = _description;
		    data.Account = _account;
		    // The ID is read from the backing field so no server lookup is made.
		    data.SecurityIdentityID = SecurityIdentityID;
		}

		/// <summary>
		/// Updates the local properties from the server header.
		/// </summary>
		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
		    bool changed = base.UpdateHeaderImplementation(data, header);
		    dcSecurityMapping mapping = header as dcSecurityMapping;
		    if (mapping != null)
		    {
		        // Strings are compared without regard to case, so a change in case alone is not
		        // taken as a change.
		        if (!AFSupport.StringCompare(_description, mapping.Description, true))
		        {
		            SetBool(ref changed);
		            _description = mapping.Description;
		        }
		        if (!AFSupport.StringCompare(_account, mapping.Account, true))
		        {
		            SetBool(ref changed);
		            _account = mapping.Account;
		        }
		        if (SecurityIdentityID != mapping.SecurityIdentityID)
		        {
		            SetBool(ref changed);
		            // The ID setter keeps a resolved identity when the ID is the same.
		            SecurityIdentityID = mapping.SecurityIdentityID;
		        }
		    }
		    _security.UpdateSecurityInfo(header as IdcSecurityHeader);
		    _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);
		    return changed;
		}

		/// <summary>
		/// Updates the object from the server data unless an update is already in progress.
		/// </summary>
		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
		    bool updated = false;
		    // A nested update on the same object is skipped and returns false.
		    if (AFTransactable.StartUpdateInProgress())
		    {
		        try
		        {
		            updated = base.UpdateData(data, header, raiseEvents, inLoad);
		        }
		        finally
		        {
		            AFTransactable.FinishUpdateInProgress();
		        }
		    }
		    return updated;
		}

        #region AFTransactable

		/// <summary>
		/// Gets the AFTransactable for this AFSecurityMapping object.
		/// </summary>
		/// <exclude />
	  	internal override AFTransactable AFTransactable => _transactable;



		/// <summary>
		/// Indicates whether this is a system defined IT object or not.
		/// </summary>
		bool IAFTransactable.IsSystemDefined => _transactable.IsSystemDefined;


		/// <summary>
		/// Indicates whether this AFSecurityMapping object has been created and not yet updated.
		/// </summary>
		public bool IsNew => _transactable.IsNew;


		/// <summary>Indicates whether this AFSecurityMapping object has uncommitted (non-persisted) changes.</summary>
		public bool IsDirty => _transactable.IsDirty;


		/// <summary>
		/// Gets the date this AFSecurityMapping object was created.
		/// </summary>
		AFTime IAFTransactable.CreationDate => _transactable.CreationDate;


		/// <summary>
		/// Gets the date this AFSecurityMapping object was last changed.
		/// </summary>
		AFTime IAFTransactable.ModifyDate => _transactable.ModifyDate;


		/// <summary>
		/// Gets the revision number of the current object version.
		/// </summary>
		int IAFTransactable.RevisionNumber => _transactable.RevisionNumber;


		/// <summary>
		/// Gets the check out information for this AFSecurityMapping.
		/// </summary>
		public AFCheckOutInfo CheckOutInfo => _transactable.CheckOutInfo;


		/// <summary>
		/// Checks in the changes of the AFSecurityMapping.
		/// </summary>
		public void CheckIn() => _transactable.CheckIn();


		/// <summary>
		/// Checks the current data out of the AFSecurityMapping and locks it, until it is checked back in.
		/// </summary>
		public bool CheckOut() => _transactable.CheckOut();


		/// <summary>
		/// Discards the current check out.
		/// </summary>
		public void UndoCheckOut(bool force) => _transactable.UndoCheckOut(force, null);


		/// <summary>
		/// Write all AFSecurityMapping properties to PI AF.
		/// </summary>
		public void ApplyChanges() => _transactable.ApplyChanges();


		/// <summary>
		/// Refreshes all AFSecurityMapping properties from PI AF.
		/// </summary> 
		public void Refresh() => _transactable.Refresh(false, false);


		/// <summary>
		/// Indicates whether this AFSecurityMapping object been loaded from PI AF.
		/// </summary>
		internal bool IsLoaded => _transactable.IsLoaded;

		/// <summary>
		/// Deletes a new AFSecurityMapping object from the collection list
		/// </summary>
		internal override void DeleteNewObject(AFCollectionMode mode) => this.DeleteNewObject<AFSecurityMapping>(this.ParentCollection<AFSecurityMappings>(), mode);

		/// <summary>
		/// Loads the IT definition.
		/// </summary>
		[DebuggerStepThrough()]
		private void LoadHeader(bool checkDeleted) => _transactable?.LoadHeader(checkDeleted);


		/// <summary>
		/// Loads the server properties into local properties if the server version is different.
		/// </summary>
		[DebuggerStepThrough()]
		private void Load() => _transactable?.Load(); 

		#endregion

        /// <summary>
        /// Resets the last update of the parent collection so it is reloaded when accessed next.
        /// </summary>
        internal override void ReloadParents(Boolean removeReference, object context)
            {
                var system = PISystem;
                // The system's mapping collection reloads on next access; the arguments are not
                // used.
                system?.SecurityMappings.ResetLastCollUpdate();
            }

		#endregion

        #region AFSecurity

	    internal override AFSecurity AFSecurity => _security;

	    /// <summary>
        /// Ensures the security attribute is loaded. 
        /// </summary> 
        /// <remarks>It's normally loaded with a header reload.</remarks>
        internal override void LoadSecurity()
        {
            LoadHeader(true);
        }


        /// <summary>Gets the security of this security mapping.</summary>
        public AFSecurity Security
        {
            [DebuggerStepThrough()]
            get
                {
                    LoadHeader(true);
                    return _security;
                }
        }

        /// <summary>
        /// Gets the security for the specific security item.
        /// </summary>
        [DebuggerStepThrough()]
	    public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            switch (securityItem)
                {
	                case AFSecurityItem.Default : 
	                    return Security; 
	                default : 
	                    // Only the default item has security; every other item returns null.
	                    return null; // No security defined or not found. 
	            } 
        }
	    #endregion

        /// <summary>
        /// Compares this instance with a specified <see cref="AFSecurityMapping"/> object and indicates whether this instance precedes, 
        /// follows, or appears in the same position in the sort order as the specified string. 
        /// The comparison is based on the value returned from <see cref="Name"/>.
        /// </summary>
        /// <param name="other">The <see cref="AFSecurityMapping"/> object compared against the current instance.</param>
        /// <returns>A number that is less than, equal to, or greater than zero, depending on the relative sort order of the current instance and 
        /// <paramref name="other"/>.</returns>
        int IComparable<AFSecurityMapping>.CompareTo(AFSecurityMapping other)
        {
            // Null sorts before any mapping.
            if (other == null) {return 1;}

            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }
 
    	#region "Public Static Methods"

		/// <summary>
        /// Check out security mappings
		/// </summary> 
		/// <remarks>Use this method if you wish to explicitly check out security mappings</remarks>
        public static AFNamedCollectionList<AFSecurityMapping> CheckOutSecurityMappings(PISystem system, IList<Guid> ids, object queryDate = null)
		{
			AFObject.CheckNullOrDeleted("system", system);
			
			// Nothing to do.
			if (ids == null || ids.Count == 0)
			    return new AFNamedCollectionList<AFSecurityMapping>(AFIdentity.SecurityMapping, system);
			    
			AFNamedCollectionList<AFSecurityMapping> val;
			bool eventsOn = system.InitEventItems();
			try
			{
			    // Servers below this compatibility number lack the bulk call, so each mapping is
			    // loaded and checked out one at a time.
			    if (system.ServerCompatibilityNumber < 210000000) 
			    {
					val = LoadSecurityMappings(system, ids.ToArray());
				    foreach (AFSecurityMapping mapping in val)
				    {
					    mapping.CheckOut();
					    // A mapping checked out by a different session has its this-thread
					    // check-out flag cleared.
					    if (!(mapping.CheckOutInfo?.IsCheckedOutThisSession ?? true))
						    mapping.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                    }
				    return val;
			    }   

			    dcSecurityMapping[] data;
			    using (var proxy = system.GetProxy(false))
			        data = proxy.GetSecurityMappings(ids.ToArray(), true);
              
			    AFTime time = AFTime.ResolveQueryDate(queryDate);
			    val = new AFNamedCollectionList<AFSecurityMapping>(AFIdentity.SecurityMapping, AFCollectionType.SecurityMappings, system, (OSIsoft.AF.Service.IdcObjectData[])data, time);

                // Add to temporary cache to ensure objects aren't cleaned up while caller is accessing.
                AFCache.SponsorCreated(val);      
			}
			finally {system.RaiseEventItems(eventsOn);}
			return val;
		}

		/// <summary>
        /// Deletes security mappings 
		/// </summary>
		/// <remarks> This overload allows multiple security mappings to be deleted efficiently.
		/// This overload will not fail if any or all of the ids aren't found.</remarks>
        public static void DeleteSecurityMappings(PISystem system, IList<Guid> ids)
		{
			AFObject.CheckNullOrDeleted("system", system);

			// Nothing to do.
			if (ids == null || ids.Count == 0)
			    return;

			bool eventsOn = system.InitEventItems();
			try
			{
			    // On older servers deletion goes through removal and a batch check-in; check-outs
			    // held by others are force-undone first.
			    if (system.ServerCompatibilityNumber < 210000000) 
			    {
					AFNamedCollectionList<AFSecurityMapping> mappings = LoadSecurityMappings(system, ids.ToArray());
					List<IAFTransactable> checkIn = new List<IAFTransactable>(mappings.Count);
				    foreach (AFSecurityMapping securityMapping in mappings)
				    {
						if (!(securityMapping.CheckOutInfo?.IsCheckedOutToMe ?? true))
							securityMapping.UndoCheckOut(true);
						system.SecurityMappings.Remove(securityMapping);
					    checkIn.Add(securityMapping);
				    }
					
					system.CheckIn(checkIn);
				    return;
			    }    
			        
			    using (var proxy = system.GetProxy(false))
			        proxy.DeleteSecurityMappings(ids.ToArray());
                  
				// IDs that are unknown locally or already deleted are skipped, so missing IDs do
				// not fail.
				foreach (Guid id in ids)
				    {
				    AFSecurityMapping mapping = system.Manager.SecurityMappings.FindObject(id, Guid.Empty, true);
				    if (!(mapping?.IsDeleted ?? true))
				        {
                            mapping.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
                            mapping.DeleteItem(system, false, true, true, false);
				        }
				    }
			}
			finally {system.RaiseEventItems(eventsOn);}
    		}

		/// <summary>
        /// Finds a security mapping for the given system by the unique id.
		/// </summary>
		/// <remarks>This method will return null if the security mapping isn't found or doesn't exist - it will not throw and exception.</remarks>
		/// <param name="system">the security mapping's AFSystem.</param>
		/// <param name="id">the security mapping's unique id.</param>
		/// <returns>AFSecurityMapping matching the given parameters, or null if not found.</returns>
        public static AFSecurityMapping FindSecurityMapping(PISystem system, Guid id)
		{
			AFObject.CheckNullOrDeleted("system", system);
			
			var security = system.Manager.SecurityMappings.FindObject(system, id, true);
			if (security == null) 
			    {
			        dcSecurityMapping dataObject;
			        using (var proxy = system.GetProxy(false))
			            {
			                bool alreadyCheckedOut;
			                // A null name and no check-out fetch by ID alone, without locking.
			                dataObject = proxy.GetSecurityMapping(id, null, false, out alreadyCheckedOut);
			            }
			        
			        if (dataObject != null) 
			        {
			            security = Create(system, null, dataObject);
			            AFCache.SponsorCreated(security);
			        }
			    }
			    
			if (security == null || security.IsDeleted)
			    return null;   
			
			return security;
		}

		/// <summary>
        /// Query for security mappings.
		/// </summary>
		/// <param name="system">The security mapping's AF system.</param>
		/// <param name="query">The query to use when searching - wild cards allowed.</param>
		/// <param name="field">The field to search against - name, description, etc.</param>
		/// <param name="sortField">The field to sort by - name or description.</param>
		/// <param name="sortOrder">Whether the sort is ascending or descending.</param>
		/// <param name="maxCount">The maximum number to search for e.g. 100 only.</param>
		/// <returns>An AFNamedCollectionList of security mappings or empty list if none found.</returns>
        public static AFNamedCollectionList<AFSecurityMapping> FindSecurityMappings(PISystem system, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
			AFObject.CheckNullOrDeleted("system", system);
			// Zero or a negative count is rejected before any call to the server.
			if (maxCount <= 0) {throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);}
			
            dcSecurityMapping[] securityMappings;
			using (var proxy = system.GetProxy(false))
                securityMappings = proxy.FindSecurityMappings(query, field, sortField, sortOrder, maxCount);
			
			return new AFNamedCollectionList<AFSecurityMapping>(AFIdentity.SecurityMapping, AFCollectionType.SecurityMappings, system, securityMappings);
		}

		/// <summary>
        /// Loads security mappings by ID.
		/// </summary>
		/// <param name="system">The security mapping's AF system.</param>
		/// <param name="ids">Security mapping unique IDs to load</param>
		/// <remarks>Deleted security mappings are not returned.</remarks>
        public static AFNamedCollectionList<AFSecurityMapping> LoadSecurityMappings(PISystem system, Guid[] ids)
		{
			AFObject.CheckNullOrDeleted("system", system);

			AFNamedCollectionList<AFSecurityMapping> loadedSecurityMappings = new  AFNamedCollectionList<AFSecurityMapping>( AFIdentity.SecurityMapping, system);
			if (ids == null || ids.Length == 0)
			    return loadedSecurityMappings;

			Dictionary<Guid, AFSecurityMapping> notFound = new Dictionary<Guid, AFSecurityMapping>(ids.Length);

            // Search for each id in local index.
            foreach (Guid id in ids)
            {
                var securityMapping = system.Manager.SecurityMappings.FindObject(system, id, true);
                // Mappings that are absent or not loaded are fetched from the server; loaded but
                // deleted ones are left out.
                if (!(securityMapping?.IsLoaded == true))
                    notFound[id] = securityMapping; // Null or unloaded
                else if (!securityMapping.IsDeleted)
                    loadedSecurityMappings.Add(securityMapping);
                // Don't add deleted mappings.
            }
            
            if (notFound.Count > 0)
                {
                var notFoundIds = new Guid[notFound.Count];
                notFound.Keys.CopyTo(notFoundIds, 0);       
                LoadReferencedObjects(system, notFoundIds, loadedSecurityMappings);          
                }   
			AFCache.SponsorCreated(loadedSecurityMappings);
			return loadedSecurityMappings;
		}

        #region Helper Methods

        // Internal helper methods to load objects and references, typically after being deserialized
        internal new static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFNamedCollectionList<AFSecurityMapping> list = null)
        {
            if (ids != null && ids.Count > 0)
            {
                int unloadedCount = ids.Count;
                // IDs are fetched in pages of CollectionPageSize; for example 250 IDs with a page
                // of 100 go as 100, 100, 50.
                Guid[] chunkIds = new Guid[Math.Min(unloadedCount, AFGlobalSettings.CollectionPageSize)];
                IEnumerator<Guid> enumerator = ids.GetEnumerator();
                do
                {
                    // The last chunk is shrunk to the remaining count, so no empty slots are sent.
                    if (unloadedCount < chunkIds.Length)
                        chunkIds = new Guid[unloadedCount];
                        
                    if (!AFSupport.GetNextIDChunck(enumerator, chunkIds))
                        break;
                    unloadedCount -= chunkIds.Length;
                    dcSecurityMapping[] objects;
                    
                    using (var proxy = system.GetProxy(false))
                    	objects = proxy.GetSecurityMappings(chunkIds, false);
                        
                    if (objects != null)
                    {
                        foreach (dcSecurityMapping mapping in objects)
                        {
                            // Null entries and empty IDs in the reply are ignored.
                            if ((mapping?.ID ?? Guid.Empty) != Guid.Empty)
                            {
                                AFSecurityMapping securityMapping = system.Manager.SecurityMappings.FindObject(null, mapping.ID, true);
                                if (securityMapping != null)
                                {
                                    securityMapping.UpdateData(mapping, mapping, false, true);
                                }
                                else
                                {
                                    securityMapping = Create(system, null, mapping);
                                    // A null result is only traced, and that entry is skipped.
                                    if (securityMapping == null) 
                                    {
                                        if (AFETWTrace.IsCacheVerboseEnabled)
                                            AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, (object)securityMapping);
                                        continue;
                                    }											
                                }
                                
                                if (list != null)
                                    list.Add(securityMapping);
                            }
                        }
                    }
                } while (unloadedCount > 0);
            }
        }

	    #endregion

		#endregion

		#region "Internal Storage"

		#region "Private Fields"

		private string _description;
		private string _account;
		private object _securityIdentityOrID;
		private readonly AFTransactable _transactable;
		private readonly AFSecurity _security;

		internal const string XML_DESCRIPTION_COL = "Description";
		internal const string XML_ACCOUNT_COL = "Account";
		internal const string XML_SECURITYIDENTITY_COL = "SecurityIdentity";
		private const string CSV_OBJECT_TYPE = "SecurityMapping";
		internal const string CSV_ACCOUNTNAME_COL = "MappingAccountName";
		internal const string CSV_MAPPEDIDENTITY_COL = "MappingIdentity";
		private const string CSV_MODIFYDATE_COL = "ModifyDate";

		private static StringDictionary _csvColNameDictionary;

		#endregion
                    
		#region "AFIdentity"

		internal override AFIdentity StorageForIdentity => AFIdentity.SecurityMapping;


    	#endregion

		#region "AFNamedObject"

        /// <exclude />
	    internal sealed override AFName StorageForName { get; set; }

	    #endregion

		#region "AFBase"

        internal override bool StorageForIsDeleted { get; set; }

    	#endregion

		#region "AFSecurity"
       
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

       #endregion 

		#endregion
		}
	}
