/*
 * Defines helper types nested inside PISystem, and the two import hooks that create or delete the
 * system's child objects. AFAliasList keeps aliases as strings. Its public edits are passed on to
 * the owning system's parent collection and followed by AFConfigSettings.Save.
 * AFPlugInAssemblyInfo merges repeated assembly header records for one assembly ID into a single
 * entry, keeping the newest date or version, the combined load flags and a list of support
 * assemblies. ImportNodeAdd switches on AFIdentity, checks the required import values, and either
 * reports a problem through importInfo.RaiseProgressEvent and returns null, or adds the child and
 * hands it the node values. ImportRemove switches the same way to delete children, and may ask for
 * confirmation through a progress event first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Principal;
using System.Security.Policy;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Notification; 
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.PI;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;

using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;

namespace OSIsoft.AF
{
	/// <summary>
	/// Class that represents a PI AF System whose server application information
	/// is stored in an AFDatabase.
	/// </summary>
    public sealed partial class PISystem :
        AFObject,
        IAFSecurable,
		IAFNamedObject, 
        IAFObjectDescription,
        OSIsoft.AF.Time.IAFTimeSource,
        IAFChangedEvent,
        IComparable<PISystem>, IEquatable<PISystem>, IDisposable,        
        IAFObjectContext
    {
        #region Fault streaming

        /// <summary>
        /// Class representing a fault thrown from server
        /// </summary>
        public class AFStreamedFault
        {
            /// <summary>
            /// A null fault leaves Id at 0 and Data null. Otherwise Data holds the same array
            /// reference the fault carries, so later changes to that array show through this
            /// property.
            /// </summary>
            internal AFStreamedFault(dcStreamedFault fault)
            {
                if (fault != null)
                {
                    Id = fault.Id;
                    Data = fault.Data;
                }
            }

            /// <summary>
            /// Fault ID, used by the UI framework to lookup corresponding message by ID
            /// </summary>
            public int Id { get; private set; }

            /// <summary>
            /// Fault data, used by the UI framework to decide the message to display
            /// </summary>
            public byte[] Data { get; private set; }

        }

        #endregion

		#region Metadata

        #region Load enum

        /// <summary>
        /// Backed by byte, so each stored value takes a single byte rather than the default int
        /// size.
        /// </summary>
        private enum LoadStatus : byte
        {
            BegunOnThisThread,
            InProgressOnThisThread,
            InProgressOnAnotherThread,
        }
        #endregion

        #endregion

		#region Members

        /// <summary>
        /// Static value-type placeholders: an empty user name with Guid.Empty, and a null ACL with
        /// no rights. The fields are not readonly, so an assignment would change the placeholder
        /// every PISystem reads.
        /// </summary>
        private static UserTableItem EmptyUserTableItem = new UserTableItem(string.Empty, Guid.Empty);
        private static ACLTableItem EmptyACLTableItem = new ACLTableItem(null, AFSecurityRights.None);

        // default values
        internal static TimeSpan DefaultConnectionIdleTimeout = TimeSpan.FromMinutes(18);
        /// <summary>
        /// Like the 18-minute idle timeout above, these defaults are writable static fields rather
        /// than constants. Any assignment inside the assembly changes the value every later reader
        /// sees: 5 minutes, 10 seconds and 60 seconds as initialised.
        /// </summary>
        internal static TimeSpan DefaultConnectionTimeout = TimeSpan.FromMinutes(5);
        internal static TimeSpan DefaultConnectionPeriod = TimeSpan.FromSeconds(10);
        internal static TimeSpan DefaultConnectionGracePeriod = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Shared zero-length arrays can be handed out freely, because an array with no elements
        /// has nothing to modify; readonly only pins the reference.
        /// </summary>
        private static readonly long[] _emptyLongArray = new long[0];
        private static readonly object[] _emptyObjectArray = new object[0];

		#endregion

        #region PI 2015

        /// <summary>
        /// Alias list for one PISystem. Local edits are paired with calls on the system's
        /// ParentCollection. Public edits also call AFConfigSettings.Save, while the internal
        /// AddItem, RemoveItem and ClearItems only touch the list and the parent.
        /// </summary>
        internal class AFAliasList : IList<string>
        {
            #region Private Item list

            /// <summary>
            /// May be null, and ParentCollection may be null too; every parent call below checks
            /// both before use, so a detached list still stores strings locally.
            /// </summary>
            private PISystem _system;
            private List<string> _items = new List<string>();
            #endregion

            #region Constructor

            /// <summary>
            /// No aliases are loaded here; the list starts empty and is filled through Add, Insert
            /// or the internal AddItem.
            /// </summary>
            internal AFAliasList(PISystem system)
            {
                _system = system;
            }

            #endregion

            #region IList<string> Members

            /// <summary>
            /// Return the index of the specified element in the collection.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            public int IndexOf(string item)
            {
                // Uses the list's default, case-sensitive string equality, unlike Contains and
                // Remove, which ignore case. With "Plant" stored, IndexOf("plant") returns -1
                // while Contains("plant") is true.
                return _items.IndexOf(item);
            }

            /// <summary>
            /// Insert the item before the specified index.
            /// </summary>
            public void Insert(int index, string item)
            {
                // The item goes into the local list and settings are saved before the parent is
                // told. Unlike AddItem there is no duplicate check, and the parent's result is not
                // looked at. An out-of-range index throws before anything changes.
                _items.Insert(index, item);
                AFConfigSettings.Save(_system);
                if (_system != null && _system.ParentCollection!=null)
                {
                    _system.ParentCollection.AddAlias(item, _system);
                }
            }

            /// <summary>
            /// Remove the item at the specified index from the collection.
            /// </summary>
            public void RemoveAt(int index)
            {
                // Reads the text at the index, then goes through Remove, so the parent is notified
                // and settings are saved only when a case-insensitive match is removed. A bad
                // index throws from the indexer before any change.
                Remove(this[index]);
            }

            /// <summary>
            /// Return the item at the specified index in the collection.
            /// </summary>
            public string this[int index]
            {
                [System.Diagnostics.DebuggerStepThrough]
                get
                {
                    return _items[index];
                }
                set
                {
                    // reset the old one first
                    string oldAlias = _items[index];
                    // The read of the old alias above throws for a bad index before the parent is
                    // touched. The old alias is taken out of the parent before the slot is
                    // overwritten, then the new one is added after saving.
                    if(_system != null && _system.ParentCollection != null)
                    {
                        _system.ParentCollection.RemoveAlias(oldAlias);
                    }

                    // set new one
                    _items[index] = value;
                    // Saving happens between the local overwrite and the parent update, the same
                    // order Insert uses.
                    AFConfigSettings.Save(_system);
                    if (_system != null && _system.ParentCollection != null)
                    {
                        _system.ParentCollection.AddAlias(value, _system);
                    }
                }
            }

            #endregion

            #region ICollection<string> Members

            /// <summary>
            /// Add the provided item to the collection.
            /// </summary>
            public void Add(string item)
            {
                // Passing false skips the duplicate check and lets any parent exception propagate.
                // Save therefore runs only if AddItem returned normally, even when the parent
                // declined the alias and nothing was added.
                AddItem(item, false);
                AFConfigSettings.Save(_system);
            }

            /// <summary>
            /// Clear the collection.
            /// </summary>
            public void Clear()
            {
                // Saves unconditionally, even if the list was already empty.
                ClearItems();
                AFConfigSettings.Save(_system);
            }

            /// <summary>
            /// Check the collection to see if the provided item is already in the collection.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            public bool Contains(string item)
            {
                // Matching ignores case through FindItem, so "PLANT" is found when "Plant" is
                // stored.
                return !string.IsNullOrEmpty(FindItem(item));
            }

            /// <summary>
            /// Copy the collection into the supplied array starting at the provided index.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            public void CopyTo(string[] array, int arrayIndex)
            {
                _items.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Return the number of items in the collection.
            /// </summary>
            public int Count
            {
                [System.Diagnostics.DebuggerStepThrough]
                get
                {
                    return _items.Count;
                }
            }

            /// <summary>
            /// Return true if the underlying collection is read only.
            /// </summary>
            public bool IsReadOnly
            {
                [System.Diagnostics.DebuggerStepThrough]
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Remove the specified item from the collection and return success or failure.
            /// </summary>
            public bool Remove(string item)
            {
                // Settings are saved only when an item was actually removed; a miss returns false
                // and leaves the saved settings untouched.
                bool result = RemoveItem(item);
                if (result == true)
                {
                    AFConfigSettings.Save(_system);
                }
                return result;
            }

            #endregion

            #region IEnumerable<string> Members

            /// <summary>
            /// Return an enumerator for the underlyting collection.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            public IEnumerator<string> GetEnumerator()
            {
                // The enumerator walks the live list; any alias change made during enumeration
                // makes the next MoveNext throw InvalidOperationException.
                return _items.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            /// <summary>
            /// Return an enumerator for the underlyting collection.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Find the item ignore case
            /// </summary>
            private string FindItem(string item)
            {
                // Returns the stored spelling of the first case-insensitive match, or null when
                // none matches, which is what Contains and RemoveItem rely on.
                return _items.Find(key => (String.Equals(key, item, StringComparison.OrdinalIgnoreCase)));
            }

            /// <summary>
            /// Non-public add item to collection.
            /// </summary>
            internal void AddItem(string item, bool ignoreErrors)
            {
                try
                {
                    // With ignoreErrors false the duplicate check is skipped and the add is always
                    // tried. With true, an alias already present in any casing is silently
                    // ignored.
                    if (!ignoreErrors || !Contains(item))
                    {
                        bool success = true;
                        if(_system != null && _system.ParentCollection != null)
                        {
                            // The parent is asked first and may refuse by returning false. With no
                            // system or parent, success stays true and the alias is kept locally
                            // only.
                            success = _system.ParentCollection.AddAlias(item, _system, ignoreErrors);
                        }
                        if (success)
                        {
                            // Added locally only after the parent accepted it, so a parent
                            // exception or refusal leaves the list unchanged.
                            _items.Add(item);
                        }
                    }
                }
                catch (Exception)
                {
                    // In the ignoreErrors mode all exceptions are swallowed and the alias is
                    // simply not added; otherwise they are rethrown unchanged.
                    if (!ignoreErrors)
                        throw;
                }
            }

            /// <summary>
            /// Non-public remove item from collection.
            /// </summary>
            internal bool RemoveItem(string item)
            {
                // FindItem yields the stored spelling, so removal ignores case. When nothing
                // matches it yields null, List.Remove returns false, and the parent is not called.
                // The parent receives the caller's spelling, not the stored one.
                bool success = _items.Remove(FindItem(item));
                if(success && _system != null && _system.ParentCollection != null)
                {
                    _system.ParentCollection.RemoveAlias(item);
                }
                return success;
            }

            /// <summary>
            /// Non-public Clear collection.
            /// </summary>
            internal void ClearItems()
            {
                // Local items are cleared first, then the parent drops every alias it holds for
                // this system in one call.
                _items.Clear();
                if (_system != null && _system.ParentCollection != null)
                {
                    _system.ParentCollection.ClearAliases(_system);
                }
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Holds restored assembly information.
        /// </summary>
        internal class AFPlugInAssemblyInfo
            : IEquatable<AFPlugInAssemblyInfo>
        {
            /// <summary>
            /// Stays null until the first AddSupportAssembly call; the getter and
            /// RemoveSupportAssembly both handle the null case.
            /// </summary>
            private List<AFPlugIn.SupportAssembly> supportAssemblies;

            /// <summary>
            /// Construct from an assembly header.
            /// </summary>
            internal AFPlugInAssemblyInfo(dcAssemblyHeader typedHeader)
            {
                // The ID and name are copied as given, while directory, file name and version text
                // pass through NonNullString. Version is parsed separately from the raw header
                // string, so VersionString and Version can differ in form.
                this.AssemblyID = typedHeader.ID;
                this.AssemblyName = typedHeader.Name;
                this.Directory = AFObject.NonNullString(typedHeader.DirectoryName);
                this.FileName = AFObject.NonNullString(typedHeader.FileName);
                this.AssemblyTime = (AFTime)typedHeader.FileDate;
                this.VersionString = AFObject.NonNullString(typedHeader.Version);
                this.Version = OSIsoft.AF.Diagnostics.AFAdmin.GetVersion(typedHeader.Version);
                this.LoadProperties = typedHeader.AssemblyLoadProperties;
            }

            /// <summary>
            /// The unique id of the assembly.
            /// </summary>
            public Guid AssemblyID { get; private set; }
            /// <summary>
            /// The name of the assembly.
            /// </summary>
            public string AssemblyName { get; private set; }
            /// <summary>
            /// The directory where the assembly resides.
            /// </summary>
            public string Directory { get; private set; }
            /// <summary>
            /// The filename of the assembly.
            /// </summary>
            public string FileName { get; private set; }
            /// <summary>
            /// The timestamp of the assembly.
            /// </summary>
            public AFTime AssemblyTime { get; private set; }
            /// <summary>
            /// The original version string of the assembly.
            /// </summary>
            public string VersionString { get; private set; }
            /// <summary>
            /// The version of the assembly. Empty if assembly is not versioned.
            /// </summary>
            public Version Version { get; private set; }
            /// <summary>
            /// The load behavior of the assembly.
            /// </summary>
            public AFPlugIn.LoadProperties LoadProperties { get; private set; }

            /// <summary>
            /// The supporting assemblies.
            /// </summary>
            public IList<AFPlugIn.SupportAssembly> SupportAssemblies
            {
                get
                {
                    // With no support assemblies a fresh, unattached list is returned, so adding
                    // to it changes nothing here. Otherwise a read-only wrapper over the live list
                    // is returned, which reflects later internal adds and removes.
                    if (supportAssemblies == null)
                        return new List<AFPlugIn.SupportAssembly>();
                    else
                        return supportAssemblies.AsReadOnly();
                }
            }

            /// <summary>
            /// Return the display name of the assembly.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            public override string ToString()
            {
                // Joins with a backslash only when both parts are present. Directory "Lib" and
                // FileName "X.dll" give "Lib\X.dll", and an empty directory gives just "X.dll".
                if (!string.IsNullOrEmpty(FileName))
                {
                    if (!string.IsNullOrEmpty(Directory))
                        return Directory + @"\" + FileName;
                    return FileName;
                }
                // With no file name the text comes from the MSG_NULL resource, whatever the
                // directory holds.
                return OSIsoft.AF.Properties.Resources.MSG_NULL;
            }

            /// <summary>
            /// Standard object Equals override.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            public override bool Equals(object obj)
            {
                // Any object that is not an AFPlugInAssemblyInfo, including null, compares
                // unequal.
                AFPlugInAssemblyInfo aphi = obj as AFPlugInAssemblyInfo;
                if (aphi != null)
                    return Equals(aphi);
                return false;
            }

            /// <summary>
            /// Typed Equals.
            /// </summary>
            public bool Equals(AFPlugInAssemblyInfo obj)
            {
                if (obj == null)
                    return false;
                // Identity is the assembly ID alone: two records with the same ID but different
                // files or versions are equal, and GetHashCode uses the same ID so hashing agrees.
                return AssemblyID.Equals(obj.AssemblyID);
            }

            /// <summary>
            /// Standard object GetHashCode override.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            public override int GetHashCode()
            {
                return AssemblyID.GetHashCode();
            }

            /// <summary>
            /// Equality operator.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            public static bool operator ==(AFPlugInAssemblyInfo lhs, AFPlugInAssemblyInfo rhs)
            {
                // Casting to object forces a reference null check; comparing the typed operands
                // with == would call this operator again and recurse.
                if (((object)lhs) == null)
                    return ((object)rhs) == null;
                return lhs.Equals(rhs);
            }

            /// <summary>
            /// Inequality operator.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            public static bool operator !=(AFPlugInAssemblyInfo lhs, AFPlugInAssemblyInfo rhs)
            {
                // Mirrors the == operator: two nulls are not unequal, and a null left side against
                // a non-null right side is unequal.
                if (((object)lhs) == null)
                    return ((object)rhs) != null;
                return !lhs.Equals(rhs);
            }

            /// <summary>
            /// Update properties using a different assembly
            /// </summary>
            internal void UpdateAssembly(dcAssemblyHeader typedHeader)
            {
                // Merges another header for the same assembly. The file date decides first, and
                // the version is the tie-breaker.
                AFTime objectTime = (AFTime)typedHeader.FileDate;
                // A newer file date always wins and replaces the version string. Both
                // VersionString and the parsed Version are updated here.
                if (objectTime > AssemblyTime)
                {
                    AssemblyTime = objectTime;
                    VersionString = typedHeader.Version;
                    Version = OSIsoft.AF.Diagnostics.AFAdmin.GetVersion(typedHeader.Version);
                }
                else if (objectTime == AssemblyTime)
                {
                    // On an equal file date the version decides. With stored version 1.2 and
                    // incoming 1.3 at the same time, both version fields take 1.3; incoming 1.1
                    // leaves them alone. An older date never changes the version.
                    Version newVersion = OSIsoft.AF.Diagnostics.AFAdmin.GetVersion(typedHeader.Version);
                    if (newVersion > Version)
                    {
                        VersionString = typedHeader.Version;
                        Version = newVersion;
                    }
                }
                // Load flags are OR-ed in whatever the date or version comparison decided, so a
                // flag set by any merged header stays set.
                LoadProperties |= typedHeader.AssemblyLoadProperties;
            }

            /// <summary>
            /// Add a supporting assembly.
            /// </summary>
            internal void AddSupportAssembly(dcAssemblyHeader typedHeader)
            {
                // The list is created on first use, which keeps SupportAssemblies returning its
                // empty fallback until then.
                if (supportAssemblies == null)
                    supportAssemblies = new List<AFPlugIn.SupportAssembly>();
                // No duplicate check is made, so adding the same header twice stores two entries
                // with the same ID.
                supportAssemblies.Add(new AFPlugIn.SupportAssembly(
                    typedHeader.ID,
                    typedHeader.DirectoryName,
                    typedHeader.FileName,
                    (AFTime)typedHeader.FileDate,
                    typedHeader.Version,
                    typedHeader.AssemblyLoadProperties
                    ));
            }

            /// <summary>
            /// Remove a supporting assembly.
            /// </summary>
            internal void RemoveSupportAssembly(Guid assemblyID)
            {
                if (supportAssemblies != null)
                {
                    // Only the first entry with the given ID is removed. Returning right after
                    // Remove means the modified list's enumerator is never advanced, which would
                    // otherwise throw.
                    foreach (AFPlugIn.SupportAssembly supportAssembly in supportAssemblies)
                    {
                        if (supportAssembly.AssemblyID == assemblyID)
                        {
                            supportAssemblies.Remove(supportAssembly);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds a user name and its display unit-of-measure group.
        /// </summary>
        private struct UserTableItem
        {
            /// <summary>
            /// Public mutable fields on a struct: each read from a field or collection yields a
            /// copy, so changing the copy does not update the stored item.
            /// </summary>
            public string UserName;
            public Guid DisplayGroupId;

            /// <summary>
            /// Chains to the two-argument constructor, taking the user name and display group ID
            /// from the service record.
            /// </summary>
            public UserTableItem(dcUser userItem)
                : this(userItem.UserName, userItem.DisplayUOMGroupID)
            {
            }

            public UserTableItem(string userName, Guid displayGroupId)
            {
                UserName = userName;
                DisplayGroupId = displayGroupId;
            }
        }

        /// <summary>
        /// Holds an access control list and the owner rights.
        /// </summary>
        private struct ACLTableItem
        {
            /// <summary>
            /// Pairs an ACL string with the rights its owner gets; the empty placeholder uses a
            /// null ACL and AFSecurityRights.None.
            /// </summary>
            public string ACL;
            public AFSecurityRights OwnerRights;

            public ACLTableItem(string acl, AFSecurityRights ownerRights)
            {
                ACL = acl;
                OwnerRights = ownerRights;
            }
        }

		#region Protected Methods

		/// <summary>
		/// Base implementation of Import Node Add 
		/// </summary>
		internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
		{
			// An import node without an ID gets one from AFObject.NewGuid, based on this system
			// and the child's identity, so each branch below always has a non-empty ID.
			if (childID == Guid.Empty)
			{
				childID = AFObject.NewGuid(this, identity);
			}

            //
            // Create the specified child.
            // To be compatible with CSV importation, different identity should be handled differently.
            // If failed, return null here.
            // 
            switch (identity)
            {
                // Contacts marked as coming from Active Directory are refused. Any other FromAD
                // value, an unparsable one, or null node values let the contact be created.
                case AFIdentity.Contact:
                    {
                        if (nodeValues != null)
                        {
                            // The as-cast yields null when the value is missing or not a string,
                            // which skips the check.
                            string fromAD = nodeValues["FromAD"] as string;
                            if (fromAD != null)
                            {
                                bool isFromAD = false;
                                if (AFSupport.BoolTryParse(fromAD, out isFromAD))
                                {
                                    if (isFromAD)
                                    {
                                        Exception ex = new InvalidOperationException(
                                            AFSupport.FormatString(
                                                OSIsoft.AF.Properties.Resources.ERR_IMPORT_CANNOT_ADD_ACTIVEDIRECTORY_CONTACT,
                                                childName));
                                        // The refusal is reported as an exception through the
                                        // progress event and null is returned, so the caller gets
                                        // no object for this node.
                                        importInfo.RaiseProgressEvent(this, ex, true);
                                        return null;
                                    }
                                }
                            }
                        }

                        // The name goes through ExpandAndValidateName for the Contact identity
                        // before the contact is built, and the node values are then applied
                        // through ImportNodeUpdate.
                        AFContact importContact = new AFContact(
                            this,
                            childID,
                            ExpandAndValidateName(AFIdentity.Contact, this, childName, "name"),
                            false
                            );
                        if (importContact != null)
                        {
                            importContact.ImportNodeUpdate(
                                importInfo,
                                importContact.Name,
                                nodeValues);
                        }
                        return importContact;
                    }
                case AFIdentity.NotificationContactTemplate:
                    {
                        AFNotificationContactTemplate importContactTemplate = null;
                        AFContact templateContact = null;
                        // Only CSV imports look up a contact for the template. Otherwise
                        // templateContact stays null and is passed to AddInternal as is.
                        if (importInfo!=null && importInfo.UseCSV==true)
                        {
                            // CSV format doesn't support path representation
                            string templateContactName = nodeValues["Contact"] as string;
                            string templateContactID = nodeValues["ContactID"] as string;
                            // A lookup happens when either a name or an ID is given. With both
                            // empty the template is added without a contact.
                            if (!string.IsNullOrEmpty(templateContactName)
                                || !string.IsNullOrEmpty(templateContactID) )             
                            {
                                Guid contactGuid = Guid.Empty;
                                // An ID that does not parse is treated as Guid.Empty rather than
                                // failing the row.
                                if(!AFSupport.GuidTryParse(templateContactID, out contactGuid))
                                {
                                    contactGuid = Guid.Empty;
                                }
                                // The fourth argument is true exactly when no usable GUID was
                                // parsed. For example, ContactID "abc" with Contact "Ops" searches
                                // with Guid.Empty and true.
                                templateContact = AFContact.FindItem(this.PISystem, 
                                    templateContactName, 
                                    contactGuid,
                                    contactGuid.Equals(Guid.Empty));
                                if (templateContact == null)
                                {
                                    // The error names the contact by name when one was given, and
                                    // otherwise by the ID text.
                                    string templateConactNameOrID = string.IsNullOrEmpty(templateContactName) ?
                                        templateContactID : templateContactName;
                                    Exception ex = new InvalidOperationException(
                                        AFSupport.FormatString(
                                            OSIsoft.AF.Properties.Resources.ERR_IMPORT_CANNOT_ADD_CONTACT_NOT_FOUND,
                                            templateConactNameOrID,
                                            childName,
                                            this.FriendlyName()));
                                    importInfo.RaiseProgressEvent(this, ex, true);
                                    return null;
                                }
                            }
                        }                

      		            // Add the AFNotificationContact to PISystem
                        importContactTemplate = NotificationContactTemplates.AddInternal(
      		                childID,
                            templateContact,
                            childName);
      		            // The template's ImportNodeUpdate gets the name stored on the new
      		            // template, not the raw childName.
      		            if (importContactTemplate!=null)
                        {
                            importContactTemplate.ImportNodeUpdate(
      		                importInfo,
                           importContactTemplate.Name,
                               nodeValues);
      		            }
      		            return importContactTemplate;
                    }
                case AFIdentity.DeliveryFormat:
                    {
                        // Add the DeliveryFormat to PISystem
                        AFDeliveryFormat importObject = DeliveryFormats.AddImportItem(childID, childName);
      		            // Unlike the other branches, the raw childName is passed to
      		            // ImportNodeUpdate rather than the name stored on the new object.
      		            if (importObject!=null)
                        {
                            importObject.ImportNodeUpdate(
      		                importInfo,
                           childName,
                               nodeValues);
      		            }
      		            return importObject;
                    }
                // Same pattern as security identities: add by ID and name, then apply the node
                // values to the result when one was returned.
                case AFIdentity.Database:
                    {
                        // Add the database to PISystem
                        AFDatabase importDB = Databases.AddInternal(childID, childName);
                        if (importDB != null)
                        {
                            importDB.ImportNodeUpdate(importInfo, importDB.Name, nodeValues);
                        }
                        return importDB;
                    }
                // Units and unit classes are delegated entirely to the system's UOM database,
                // which does its own adding and updating.
                case AFIdentity.UOM:
				case AFIdentity.UOMClass:
					{
						return _uomDatabase.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
					}
                // When AddInternal returns null, that null is passed straight back without raising
                // a progress event.
                case AFIdentity.SecurityIdentity:
                    {
                        // Add the security identity to PISystem
                        AFSecurityIdentity importSI = SecurityIdentities.AddInternal(childID, childName);
                        if (importSI != null)
                        {
                            importSI.ImportNodeUpdate(importInfo, importSI.Name, nodeValues);
                        }
                        return importSI;
                    }
                case AFIdentity.SecurityMapping:
                    {
                        // CSV imports resolve column names through the mapping's CSV dictionary;
                        // other formats pass null to GetColumnName.
                        StringDictionary dict = null;
                        if (importInfo.UseCSV)
                        {
                            dict = AFSecurityMapping.CsvColumnDictionary;
                        }
                        // A missing or empty SecurityIdentity value stops the row with a
                        // required-field error that names the column.
                        string columnName = AFCsvColumn.GetColumnName(dict, "SecurityIdentity");
                        string secID = !string.IsNullOrEmpty(columnName) ? nodeValues[columnName] as string : null;
                        if (string.IsNullOrEmpty(secID))
                        {
                            Exception ex = new InvalidOperationException(
                                AFSupport.FormatString(
                                    OSIsoft.AF.Properties.Resources.ERR_IMPORT_REQUIRED_FIELD_MISSING,
                                    columnName,
                                    OSIsoft.AF.Properties.Resources.ENUM_AFIdentity_SecurityMapping,
                                    childName,
                                    FriendlyName()));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }

                        // The Account column is checked the same way after the identity column.
                        columnName = AFCsvColumn.GetColumnName(dict, "Account");
                        string account = !string.IsNullOrEmpty(columnName) ? nodeValues[columnName] as string : null;
                        if (string.IsNullOrEmpty(account))
                        {
                            Exception ex = new InvalidOperationException(
                                AFSupport.FormatString(
                                    OSIsoft.AF.Properties.Resources.ERR_IMPORT_REQUIRED_FIELD_MISSING,
                                    columnName,
                                    OSIsoft.AF.Properties.Resources.ENUM_AFIdentity_SecurityMapping,
                                    childName,
                                    FriendlyName()));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }

                        bool isInvalidAccount = false;
                        try
                        {
                            // An account counts as invalid when no SID resolves for it or when
                            // resolving throws; either way the row is reported and skipped.
                            isInvalidAccount = OSIsoft.AF.AFSecurity.GetSIDForAccountName(account) == null;
                        }
                        catch (Exception ex)
                        {
                            isInvalidAccount = true;
                            // The exception is written to the ETW trace only when error tracing is
                            // enabled; otherwise it is dropped.
                            if (AFETWTrace.IsErrorEnabled)
                            {
                                AFETWTrace.WriteError(ex);
                            }
                        }
                        if (isInvalidAccount)
                        {
                            Exception ex = new InvalidOperationException(
                                AFSupport.FormatString(
                                    OSIsoft.AF.Properties.Resources.ERR_IMPORT_CANNOT_ADD_MAPPING_INVALID_ACCOUNT,
                                    account,
                                    childName,
                                    FriendlyName()));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }

                        // The identity named in the row must already exist in this system;
                        // otherwise the row is reported and skipped.
                        AFSecurityIdentity securityIdentity = SecurityIdentities[secID];
                        if (securityIdentity == null)
                        {
                            Exception ex = new InvalidOperationException(
                                AFSupport.FormatString(
                                    OSIsoft.AF.Properties.Resources.ERR_IMPORT_INVALID_SECURITY_IDENTITY,
                                    secID,
                                    childName,
                                    FriendlyName()));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }

                        NTAccount ntAccount = new NTAccount(account);

                        // Add the security mapping to PISystem
                        AFSecurityMapping importSM = null;
                        // If AddInternal throws IdentityNotMappedException, the mapping is added
                        // again through SecurityMappings.Add with a host name.
                        try
                        {
                            importSM = SecurityMappings.AddInternal(childID, childName,
                                ntAccount, securityIdentity, null);
                        }

                        catch (IdentityNotMappedException)
                        {
                            // The host name comes from a DNS lookup of the connection's host, or
                            // is null when there is no connection info.
                            string hostName = ConnectionInfo != null ? System.Net.Dns.GetHostEntry(ConnectionInfo.Host).HostName : null;
                            importSM = SecurityMappings.Add(childName, ntAccount, securityIdentity, hostName);
                        }

                        if (importSM != null)
                        {
                            importSM.ImportNodeUpdate(importInfo, importSM.Name, nodeValues);
                        }
                        return importSM;
                    }
                // Unknown identities become extended properties. Load() runs before the property
                // collection is checked, and the collection is created on demand.
                case AFIdentity.Unknown:
                    {
                        // Add the extended property and update it with import data.
                        Load();
                        if (_extendedProperties == null)
                        {
                            _extendedProperties = new AFExtendedProperties(this);
                        }

                        // The property is added with a null value; its content then comes from
                        // ImportNodeUpdate using the node values.
                        AFExtendedProperty extendedProperty = _extendedProperties.AddInternal(childID, childName, null, true);
                        if(extendedProperty != null)
                        {
                            extendedProperty.ImportNodeUpdate(importInfo, extendedProperty.Name, nodeValues);
                        }
                        return extendedProperty;
                    }
                // Any other identity is ignored by returning null, the same result callers get for
                // a reported failure.
                default:
                    // not supported yet
                    return null;
            }
        }

        /// <summary>
        /// Deletes an imported child by switching on its identity, falling back to the base
        /// implementation for anything it does not handle or whose cast fails.
        /// </summary>
        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            // The first slot holds the verify-deletion text, and the second is filled with the
            // skipping message only when a prompt is raised.
            string[] messageTag = new string[2] { OSIsoft.AF.Properties.Resources.MSG_IMPORT_VERIFY_DELETION, string.Empty };
            switch (afobject.Identity)
            {
                // Contacts are deleted through their own Delete method rather than through a
                // collection on this system.
                case AFIdentity.Contact:
                    ((AFContact)afobject).Delete();
                    break;
                case AFIdentity.NotificationContactTemplate:
                    NotificationContactTemplates.Remove(afobject as AFNotificationContactTemplate);
                    break;
                case AFIdentity.Database:
                    Databases.Remove(afobject as AFDatabase);
                    break;
                // Unit deletions go to the UOM database, matching how they were added.
                case AFIdentity.UOM:
                case AFIdentity.UOMClass:
                    _uomDatabase.ImportRemove(importInfo, afobject);
                    break;
                case AFIdentity.SecurityIdentity:
                    {
                        AFSecurityIdentity securityIdentity = afobject as AFSecurityIdentity;
                        if (securityIdentity!=null)
                        {
					        // text to display in message box
                            string results = null;
					        // A true result with a message means the deletion should be confirmed
					        // first; otherwise the identity is removed without asking.
					        bool isSecurityIdentityDenied = securityIdentity.PromptForDeletion(out results);

					        if (isSecurityIdentityDenied && !String.IsNullOrEmpty(results))
                            {
						        // in PSE, show the message box
						        AFProgressEventArgs progEventArgs = new AFProgressEventArgs(
							        AFProgressStatus.PromptForContinue,                 
							        afobject.Identity,
							        afobject.ID,
							        results,
							        importInfo.ReaderCurrentLineNumber,
							        importInfo.ReaderCurrentPosition,
							        null);
						        if (progEventArgs!=null)
                                {
							        // The prompt allows continuing, and its Tag carries the two
							        // messages for the handler to show.
							        progEventArgs.CanContinue = true;
							        messageTag[1] = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_IMPORT_DELETE_SKIPPING, AFIdentity.SecurityIdentity.ToString(), securityIdentity.Name);
							        progEventArgs.Tag = messageTag;
						        }
						        // After the event returns, the handler's Cancel flag decides
						        // whether the identity is removed or skipped.
						        importInfo.RaiseProgressEvent(this, progEventArgs);
						        if (!progEventArgs.Cancel)
                                {
							        // remove
							        SecurityIdentities.Remove(securityIdentity);
						        }
					        }
					        else
                            {
						        // simply remove
                                SecurityIdentities.Remove(securityIdentity);
					        }
                            // Leaving the switch here means base.ImportRemove runs only when the
                            // object was not an AFSecurityIdentity.
                            break;
				        }
                        base.ImportRemove(importInfo, afobject);
				        break;
                    }
                case AFIdentity.SecurityMapping:
                    {
                        AFSecurityMapping securityMapping = afobject as AFSecurityMapping;
                        if (securityMapping!=null)
                        {
					        // text to display in message box
                            string results = null;
					        // Same confirm-then-remove flow as security identities, using the
					        // mapping's own PromptForDeletion text.
					        bool isSecurityMappingAffected = securityMapping.PromptForDeletion(out results);

					        if (isSecurityMappingAffected && !String.IsNullOrEmpty(results))
                            {
						        // in PSE, show the message box
						        AFProgressEventArgs progEventArgs = new AFProgressEventArgs(
							        AFProgressStatus.PromptForContinue,
							        afobject.Identity,
							        afobject.ID,
							        results,
							        importInfo.ReaderCurrentLineNumber,
							        importInfo.ReaderCurrentPosition,
							        null);
						        if (progEventArgs!=null)
                                {
							        progEventArgs.CanContinue = true;
							        messageTag[1] = AFSupport.FormatString(OSIsoft.AF.Properties.Resources.MSG_IMPORT_DELETE_SKIPPING, AFIdentity.SecurityMapping.ToString(), securityMapping.Name);
							        progEventArgs.Tag = messageTag;
						        }
						        importInfo.RaiseProgressEvent(this, progEventArgs);
						        // A cancelled prompt leaves the mapping in place; the import goes
						        // on either way.
						        if (!progEventArgs.Cancel)
                                {
							        // remove
							        SecurityMappings.Remove(securityMapping);
						        }
					        }
					        else
                            {
						        // simply remove
                                SecurityMappings.Remove(securityMapping);
					        }
                            break;
				        }
                        // Reached only when the object was not an AFSecurityMapping.
                        base.ImportRemove(importInfo, afobject);
				        break;
                    }
                case AFIdentity.Unknown:
                    // Remove the extended property
                    AFExtendedProperty extendedProperty = afobject as AFExtendedProperty;
                    // Extended properties are removed by name, so the property's Name must match
                    // its key in the collection.
                    if (extendedProperty!=null)
                    {
                        ExtendedProperties.Remove(extendedProperty.Name);
                        break;
                    }
                    base.ImportRemove(importInfo, afobject);
                    break;
                // Identities not listed, including Database-like children of other types, go to
                // the base AFObject handling.
                default:
                    base.ImportRemove(importInfo, afobject);
                    break;
            }
        }
		#endregion
    }
}
