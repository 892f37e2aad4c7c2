/*
 * Reads and changes two kinds of server security records, trusts and identity mappings, through PI
 * SDK RPCInvoke calls on the server's IPIDispatch interface. Trust calls pack their arguments into
 * an object array under category PIUSSS with an action name. Mapping calls go through the private
 * Dispatch helper, which wraps a NamedValues input. The list methods first search for names, then
 * fetch each record separately and sort the result with one shared PINameComparer. The check
 * methods depend on that sorted order for BinarySearch and report conflicts with message boxes.
 */
using System;
using System.Collections.Generic;
using PISDK;
using PISDKCommon;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using OSIsoft.SMT.Controls.Identities;

namespace OSIsoft.SMT.Controls.Mappings
{
   /// <summary>
   /// Static helper class to interact with server using PI SDK Dispatch RPC calls.
   /// </summary>
   public static class SDKMappingAccess
   {
      /// <summary>
      /// Shared by the sorts in GetTrusts and GetMappings and by the binary searches in the check
      /// methods. A list must be sorted with this comparer before it is searched with it.
      /// </summary>
      private static PINameComparer _piNameComparer = new PINameComparer();

      /// <summary>
      /// Makes one searchTrustRel call with the wildcard "*" to get trust names, then one
      /// listTrustRel call per name through GetTrust, so 20 trusts cost 21 round trips. A null name
      /// list yields an empty list. A failure in any GetTrust call surfaces as
      /// TrustNotFoundException, and no partial list is returned.
      /// </summary>
      public static List<Trust> GetTrusts(Server PIServer)
      {
         List<Trust> retVal = new List<Trust>();
         PIAsynchStatus ast = null;
         IPIDispatch thisDispatch = (IPIDispatch)PIServer;

         string cat = "PIUSSS";
         string act = "searchTrustRel";

         int inDimensions = 1;
         int inAction = 0;

         Array ivalues = null;
         Array ovalues = null;

         ivalues = new object[1] { "*" };

         try
         {
            // Any exception from the RPC, COM or otherwise, is wrapped in TrustRetrievalException
            // with the original kept as the inner exception.
            thisDispatch.RPCInvoke(cat, inDimensions, inAction, act, ref ivalues, out ovalues, ast);
         }
         catch (Exception ex)
         {
            throw new TrustRetrievalException(String.Format("Error retrieving trust list from server '{0}'.", PIServer.Name), ex);
         }

         // The first output element holds the names as an object array; each name is taken through
         // ToString.
         object[] list = (object[])ovalues.GetValue(0);

         act = "listTrustRel";

         if (list != null)
         {
            foreach (object v in list)
            {
               retVal.Add(GetTrust(PIServer, v.ToString()));
            }
            // Sorting here is what lets TrustAlreadyExist and ExistingTrustEditCheck run
            // BinarySearch on the returned list.
            retVal.Sort(_piNameComparer);
         }

         thisDispatch = null;
         ast = null;

         return retVal;
      }

      /// <summary>
      /// Fetches one trust with listTrustRel and copies its properties into a new Trust whose Name
      /// is the requested name. Keys are matched case-insensitively after ToLower. Keys not handled
      /// here are ignored, and any property the server does not return keeps its Trust default.
      /// </summary>
      public static Trust GetTrust(Server PIServer, string TrustName)
      {
         PIAsynchStatus ast = null;
         IPIDispatch thisDispatch = (IPIDispatch)PIServer;

         string cat = "PIUSSS";
         string act = "listTrustRel";

         int inDimensions = 1;
         int inAction = 0;

         Array ivalues = null;
         Array ovalues = null;

         ivalues = new object[1] { TrustName };

         try
         {
            thisDispatch.RPCInvoke(cat, inDimensions, inAction, act, ref ivalues, out ovalues, ast);
         }
         catch (Exception ex)
         {
            throw new TrustNotFoundException(String.Format("Error retrieving trust details for trust '{0}' on server '{1}'.", TrustName, PIServer.Name), ex);
         }

         // Expects the first output element to be a NamedValues collection mapping property names
         // to values.
         NamedValues NV = (NamedValues)ovalues.GetValue(0);

         Trust retVal = new Trust();

         retVal.Name = TrustName;
         foreach (NamedValue nv in NV)
         {
            switch (nv.Name.ToLower())
            {
               case "description":
                  retVal.Description = nv.Value.ToString();
                  break;
               case "appname":
                  retVal.AppName = nv.Value.ToString();
                  break;
               case "domain":
                  retVal.Domain = nv.Value.ToString();
                  break;
               case "ipaddr":
                  // Addresses may come back as numbers, so ParseIPAddr turns them into dotted
                  // text; netmask below is handled the same way.
                  retVal.IPAddr = ParseIPAddr(nv.Value);
                  break;
               case "iphost":
                  retVal.IPHost = nv.Value.ToString();
                  break;
               case "netmask":
                  retVal.NetMask = ParseIPAddr(nv.Value);
                  break;
               case "osuser":
                  retVal.OSUser = nv.Value.ToString();
                  break;
               case "piuser":
                  retVal.PIUser = nv.Value.ToString();
                  break;
               case "flags":
                  // Only the Disabled bit is read; any other bits in the flags value are dropped.
                  Flags flags = (Flags)nv.Value;
                  retVal.Disabled = (flags & Flags.Disabled) == Flags.Disabled;
                  break;
            }
         }
         return retVal;
      }


      /// <summary>
      /// Sends editTrustRel with the trust name as the first argument and a NamedValues of every
      /// other property as the second, so empty fields are written too.
      /// </summary>
      public static void EditTrust(Server piServer, Trust TrustToEdit)
      {

         PIAsynchStatus ast = null;
         IPIDispatch thisDispatch = (IPIDispatch)piServer;

         string cat = "PIUSSS";
         string act = "editTrustRel";

         int inDimensions = 1;
         int inAction = 0;

         Array ivalues = null;
         Array ovalues = null;

         ivalues = new object[2];
         ivalues.SetValue(TrustToEdit.Name, 0);

         NamedValues AppInfo = new NamedValues();

         object oValue = TrustToEdit.AppName;
         AppInfo.Add("AppName", ref oValue);

         oValue = TrustToEdit.Domain;
         AppInfo.Add("Domain", ref oValue);

         oValue = TrustToEdit.IPAddr;
         AppInfo.Add("IPAddr", ref oValue);

         oValue = TrustToEdit.IPHost;
         AppInfo.Add("IPHost", ref oValue);

         oValue = TrustToEdit.NetMask;
         AppInfo.Add("NetMask", ref oValue);

         oValue = TrustToEdit.OSUser;
         AppInfo.Add("OSUser", ref oValue);

         oValue = TrustToEdit.PIUser;
         AppInfo.Add("PIUser", ref oValue);

         oValue = TrustToEdit.Description;
         AppInfo.Add("Description", ref oValue);

         // Drops the first three characters of the reported version, and the rest must parse as
         // System.Version. Text that does not parse makes the Version constructor throw before any
         // RPC is sent.
         string verString = piServer.ServerVersion.Version.Substring(3);
         Version curVer = new Version(verString);
         Version ver = new Version(3, 4, 380, 30);
         if (curVer >= ver)
         {
            // Built from zero, so the Disabled bit is the only flag ever sent.
            Flags newFlags = (Flags)0;
            if (TrustToEdit.Disabled) newFlags |= Flags.Disabled;
            oValue = (int)newFlags;
            AppInfo.Add("Flags", ref oValue);
         }

         ivalues.SetValue(AppInfo, 1);

         try
         {
            thisDispatch.RPCInvoke(cat, inDimensions, inAction, act, ref ivalues, out ovalues, ast);
         }
         catch (Exception ex)
         {
            throw new TrustEditException(String.Format("Error editing trust {0} on server {1}.", TrustToEdit.Name, piServer.Name), ex);
         }
         finally
         {
            ast = null;
            thisDispatch = null;
         }
      }

      /// <summary>
      /// Checks its arguments before any server call. Null arguments throw ArgumentNullException,
      /// and an empty new name or one equal to the current name throws ArgumentOutOfRangeException.
      /// The equality test is case-sensitive, so renaming "Trust" to "trust" passes and reaches the
      /// server.
      /// </summary>
      public static void RenameTrust(Server piServer, Trust ExistingTrust, string NewTrustName)
      {
         if (piServer == null)
         {
            throw new ArgumentNullException("piServer");
         }
         if (ExistingTrust == null)
         {
            throw new ArgumentNullException("ExistingTrust");
         }
         if (NewTrustName == null)
         {
            throw new ArgumentNullException("NewTrustName");
         }
         if (NewTrustName == String.Empty)
         {
            throw new ArgumentOutOfRangeException("NewTrustName", "New trust name cannot be blank.");
         }
         if (ExistingTrust.Name == NewTrustName)
         {
            throw new ArgumentOutOfRangeException("NewTrustName", "New trust name must be different then existing name.");
         }
         PIAsynchStatus ast = null;
         IPIDispatch thisDispatch = (IPIDispatch)piServer;

         string cat = "PIUSSS";
         string act = "renameTrustRel";

         int inDimensions = 1;
         int inAction = 0;

         Array ivalues = null;
         Array ovalues = null;

         // renameTrustRel takes the current name first and the new name second.
         ivalues = new object[2];
         ivalues.SetValue(ExistingTrust.Name, 0);
         ivalues.SetValue(NewTrustName, 1);

         try
         {
            thisDispatch.RPCInvoke(cat, inDimensions, inAction, act, ref ivalues, out ovalues, ast);
         }
         catch (Exception ex)
         {
            throw new TrustRenameException(String.Format("Error renaming trust from {0} to {1} on server {2}.", ExistingTrust.Name, NewTrustName, piServer.Name), ex);
         }
         finally
         {
            thisDispatch = null;
            ast = null;
         }
      }

      /// <summary>
      /// Sends deleteTrustRel with only the trust name; no other Trust field is used.
      /// </summary>
      public static void RemoveTrust(Server piServer, Trust TrustToRemove)
      {
         PIAsynchStatus ast = null;
         IPIDispatch thisDispatch = (IPIDispatch)piServer;

         string cat = "PIUSSS";
         string act = "deleteTrustRel";

         int inDimensions = 1;
         int inAction = 0;

         Array ivalues = null;
         Array ovalues = null;

         ivalues = new object[1];
         ivalues.SetValue(TrustToRemove.Name, 0);

         try
         {
            thisDispatch.RPCInvoke(cat, inDimensions, inAction, act, ref ivalues, out ovalues, ast);
         }
         catch (Exception ex)
         {
            throw new TrustDeleteException(String.Format("Error deleting trust {0} from server {1}.", TrustToRemove.Name, piServer.Name), ex);
         }
         finally
         {
            ast = null;
            thisDispatch = null;
         }
      }

      /// <summary>
      /// Uses the same argument layout as EditTrust: the name, then the property NamedValues with
      /// the same version-gated Flags entry. It calls addTrustRel instead and wraps failures in
      /// TrustAddException.
      /// </summary>
      public static void CreateTrust(Server piServer, Trust TrustToAdd)
      {

         PIAsynchStatus ast = null;
         IPIDispatch thisDispatch = (IPIDispatch)piServer;

         string cat = "PIUSSS";
         string act = "addTrustRel";

         int inDimensions = 1;
         int inAction = 0;

         Array ivalues = null;
         Array ovalues = null;

         ivalues = new object[2];
         ivalues.SetValue(TrustToAdd.Name, 0);

         NamedValues AppInfo = new NamedValues();

         object oValue = TrustToAdd.AppName;
         AppInfo.Add("AppName", ref oValue);

         oValue = TrustToAdd.Domain;
         AppInfo.Add("Domain", ref oValue);

         oValue = TrustToAdd.IPAddr;
         AppInfo.Add("IPAddr", ref oValue);

         oValue = TrustToAdd.IPHost;
         AppInfo.Add("IPHost", ref oValue);

         oValue = TrustToAdd.NetMask;
         AppInfo.Add("NetMask", ref oValue);

         oValue = TrustToAdd.OSUser;
         AppInfo.Add("OSUser", ref oValue);

         oValue = TrustToAdd.PIUser;
         AppInfo.Add("PIUser", ref oValue);

         oValue = TrustToAdd.Description;
         AppInfo.Add("Description", ref oValue);

         string verString = piServer.ServerVersion.Version.Substring(3);
         Version curVer = new Version(verString);
         Version ver = new Version(3, 4, 380, 30);
         if (curVer >= ver)
         {
            Flags newFlags = (Flags)0;
            if (TrustToAdd.Disabled) newFlags |= Flags.Disabled;
            oValue = (int)newFlags;
            AppInfo.Add("Flags", ref oValue);
         }

         ivalues.SetValue(AppInfo, 1);

         try
         {
            thisDispatch.RPCInvoke(cat, inDimensions, inAction, act, ref ivalues, out ovalues, ast);
         }
         catch (Exception ex)
         {
            throw new TrustAddException(String.Format("Error adding trust {0} to server {1}.", TrustToAdd.Name, piServer.Name), ex);
         }
         finally
         {
            thisDispatch = null;
            ast = null;
         }
      }


      /// <summary>
      /// Returns false after showing a message box when the edited trust's new name collides with
      /// another trust or its details duplicate another trust; otherwise it returns true.
      /// TrustsToSearch must be sorted with the shared comparer for the name lookup. The sense is
      /// the opposite of TrustAlreadyExist, which returns true on a conflict.
      /// </summary>
      public static bool ExistingTrustEditCheck(List<Trust>TrustsToSearch, string PIServerName, Trust TrustToCheck, Trust ExistingTrust)
      {
         // Check if name already exists
         if (String.Compare(TrustToCheck.Name, ExistingTrust.Name, true) != 0)
         {
            // Runs only when the name changed ignoring case, so keeping the name, or changing only
            // its case, is never a collision with the trust itself.
            int test = TrustsToSearch.BinarySearch(TrustToCheck, _piNameComparer);

            if (test >= 0)
            {
               MessageBox.Show(String.Format("Trust name '{0}' already in use on server '{1}'.", TrustToCheck.Name, PIServerName), "Trust Already Exists", MessageBoxButtons.OK, MessageBoxIcon.Information);
               return false;
            }
         }

         // Check if duplicate trust already specified
         foreach (Trust trust in TrustsToSearch)
         {
            // Skips the trust being edited, matched case-insensitively by its current name, so it
            // is not reported as a duplicate of itself.
            if (String.Compare(trust.Name, ExistingTrust.Name, true) != 0)
            {
               if (CompareTrustDetails(trust, TrustToCheck))
               {
                  MessageBox.Show(String.Format("Trust record must differ by more than the Trust name and the PI user. The trust information specified matches '{0}' on server '{1}'.", trust.Name, PIServerName), "Invalid Trust Specified", MessageBoxButtons.OK, MessageBoxIcon.Information);
                  return false;
               }
            }
         }
         return true;
      }

      /// <summary>
      /// Treats two trusts as duplicates when AppName, Domain, IPAddr, IPHost, NetMask and OSUser
      /// are equal by ordinal string comparison and Trust1 is enabled. Name, PIUser, Description
      /// and Trust2's Disabled state play no part, and a disabled Trust1 never matches. Callers
      /// pass the stored trust as Trust1.
      /// </summary>
      public static bool CompareTrustDetails(Trust Trust1, Trust Trust2)
      {
         if (Trust1.AppName == Trust2.AppName &&
           Trust1.Domain == Trust2.Domain &&
           Trust1.IPAddr == Trust2.IPAddr &&
           Trust1.IPHost == Trust2.IPHost &&
           Trust1.NetMask == Trust2.NetMask &&
           Trust1.OSUser == Trust2.OSUser &&
           !Trust1.Disabled)
         {
            return true;
         }
         return false;

      }

      /// <summary>
      /// Returns true after showing a message box when the new trust's name is already in the list
      /// or its details duplicate an existing trust; false means it can be added. The name lookup
      /// is a BinarySearch, so the list must be sorted with the shared comparer, as GetTrusts
      /// returns it.
      /// </summary>
      public static bool TrustAlreadyExist(List<Trust>TrustsToSearch, string PIServerName, Trust TrustToCheck)
      {
         // Check if name already exists
         int test = TrustsToSearch.BinarySearch(TrustToCheck, _piNameComparer);

         if (test >= 0)
         {
            MessageBox.Show(String.Format("Trust name '{0}' already in use on '{1}'.", TrustToCheck.Name, PIServerName), "Trust Already Exists", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
         }

         // Check if duplicate trust already specified
         foreach (Trust existingTrust in TrustsToSearch)
         {
            if (CompareTrustDetails(existingTrust, TrustToCheck))
            {
               MessageBox.Show(String.Format("Trust record must differ by more than the Trust name and the PI user. The trust information specified matches '{0}' on server '{1}'.", existingTrust.Name, PIServerName), "Invalid Trust Specified", MessageBoxButtons.OK, MessageBoxIcon.Information);
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Makes one PIGTDispatch call in category piptss with a three-element input: the fixed value
      /// 14, the table operation as an int, and the caller's NamedValues. Exceptions are not
      /// wrapped here. The public callers catch only COMException, so other exception types reach
      /// their callers unchanged.
      /// </summary>
      private static NamedValues Dispatch(Server PIServer, TableOperation tableOperation, NamedValues Input)
      {
         PIAsynchStatus ast = null;
         IPIDispatch thisDispatch = (IPIDispatch)PIServer;

         string cat = "piptss";
         string act = "PIGTDispatch";

         int inDimensions = 1;
         int inAction = 0;

         Array ivalues = null;
         Array ovalues = null;

         ivalues = new object[3];
         ivalues.SetValue(14, 0);
         ivalues.SetValue((int)tableOperation, 1);
         ivalues.SetValue(Input, 2);

         try
         {
            thisDispatch.RPCInvoke(cat, inDimensions, inAction, act, ref ivalues, out ovalues, ast);
         }
         finally
         {
            thisDispatch = null;
            ast = null;
         }

         // The result is the first output element cast to NamedValues.
         return (NamedValues)ovalues.GetValue(0);
      }

      /// <summary>
      /// Searches with DispRName "*" and treats each returned entry's name as a mapping name. It
      /// then calls GetMapping for each one and sorts by the shared comparer. One failed GetMapping
      /// throws MappingNotFoundException, and the whole list is lost.
      /// </summary>
      public static List<IdentityMapping> GetMappings(Server PIServer)
      {
         NamedValues NV = new NamedValuesClass();
         object v = "*";
         NV.Add("DispRName", ref v);

         NamedValues TimeZones = null;

         try
         {
            TimeZones = SDKMappingAccess.Dispatch(PIServer, TableOperation.Search, NV);
         }
         catch (COMException ex)
         {
            throw new MappingRetrievalException(String.Format("Error retrieving mapping list from server '{0}'.", PIServer.Name), ex);
         }

         List<IdentityMapping> retVal = new List<IdentityMapping>(TimeZones.Count);

         foreach (NamedValue nv in TimeZones)
         {
            retVal.Add(SDKMappingAccess.GetMapping(PIServer, nv.Name));
         }

         retVal.Sort(_piNameComparer);

         return retVal;
      }

      /// <summary>
      /// Lists one mapping by name, passing DispRFlags 16 with the request, and fills a new
      /// IdentityMapping from the returned properties. Keys match case-insensitively; unknown keys
      /// are ignored and missing ones leave their defaults.
      /// </summary>
      public static IdentityMapping GetMapping(Server PIServer, string MappingName)
      {
         NamedValues NV = new NamedValuesClass();
         object n = MappingName;
         NV.Add("DispRName", ref n);
         n = 16;
         NV.Add("DispRFlags", ref n);
         NamedValues TimeZone = null;

         try
         {
            TimeZone = SDKMappingAccess.Dispatch(PIServer, TableOperation.List, NV);
         }
         catch (COMException ex)
         {
            throw new MappingNotFoundException(String.Format("Error retrieving mapping '{0}' from server '{1}'.", MappingName, PIServer.Name), ex);
         }

         IdentityMapping retVal = new IdentityMapping();
         retVal.Name = MappingName;

         foreach (NamedValue nv in TimeZone)
         {
            switch (nv.Name.ToLower())
            {
               case "piident":
                  retVal.Identity = nv.Value.ToString();
                  break;
               case "desc":
                  retVal.Description = nv.Value.ToString();
                  break;
               case "type":
                  // Maps -1 to NotSpecified and 1 to Windows; any other code, such as 2, becomes
                  // Unknown rather than throwing.
                  int type = (int)nv.Value;
                  switch (type)
                  {
                     case -1:
                        retVal.Type = Type.NotSpecified;
                        break;
                     case 1:
                        retVal.Type = Type.Windows;
                        break;
                     default:
                        retVal.Type = Type.Unknown;
                        break;
                  }
                  break;
               case "flags":
                  Flags flags = (Flags)nv.Value;
                  retVal.Disabled = (flags & Flags.Disabled) == Flags.Disabled;
                  break;
               case "principaldisp":
                  retVal.PrincipalName = nv.Value.ToString();
                  break;
               // "principal" fills SID while "principaldisp" fills PrincipalName;
               // PopulateNamedValuesFromMapping sends SID back as Principal whenever it has one.
               case "principal":
                  retVal.SID = nv.Value.ToString();
                  break;
               case "disprid":
                  // A negative value makes Convert.ToUInt32 throw OverflowException.
                  retVal.ID = Convert.ToUInt32(nv.Value);
                  break;
            }
         }

         return retVal;
      }

      /// <summary>
      /// Creates the mapping and then reads it back by name, so the returned object holds what the
      /// server stored, including its ID. If the read fails after the create call returned, the
      /// caller gets MappingNotFoundException.
      /// </summary>
      public static IdentityMapping CreateMapping(Server PIServer, IdentityMapping NewMapping)
      {
         try
         {
            SDKMappingAccess.Dispatch(PIServer, TableOperation.Create, PopulateNamedValuesFromMapping(NewMapping));
         }
         catch (COMException ex)
         {
            throw new MappingCreateException(String.Format("Error creating mapping for Windows account '{0}' on server '{1}'.", NewMapping.PrincipalName, PIServer.Name), ex);
         }

         return SDKMappingAccess.GetMapping(PIServer, NewMapping.Name);
      }

      /// <summary>
      /// Renames first, which does nothing when the names are equal, then sends the edit keyed by
      /// the new name, so the edit has to follow the rename. A rename failure throws
      /// MappingRenameException before any edit. An edit failure leaves the rename in place.
      /// </summary>
      public static IdentityMapping EditMapping(Server PIServer, string ExistingMappingName, IdentityMapping NewMappingProperties)
      {
         SDKMappingAccess.RenameMapping(PIServer, ExistingMappingName, NewMappingProperties.Name);

         try
         {
            SDKMappingAccess.Dispatch(PIServer, TableOperation.Edit, PopulateNamedValuesFromMapping(NewMappingProperties));
         }
         catch (COMException ex)
         {
            throw new MappingEditException(String.Format("Error editing mapping for Windows account '{0}' on server '{1}'.", NewMappingProperties.PrincipalName, PIServer.Name), ex);
         }

         return SDKMappingAccess.GetMapping(PIServer, NewMappingProperties.Name);
      }
      /// <summary>
      /// Deletes by name alone; a COM failure becomes MappingDeleteException.
      /// </summary>
      public static void RemoveMapping(Server PIServer, string MappingName)
      {
         NamedValues NV = new NamedValuesClass();
         object n = MappingName;
         NV.Add("DispRName", ref n);

         try
         {
            SDKMappingAccess.Dispatch(PIServer, TableOperation.Delete, NV);
         }
         catch (COMException ex)
         {
            throw new MappingDeleteException(String.Format("Error deleting mapping '{0}' from server '{1}'.", MappingName, PIServer.Name), ex);
         }
      }

      public static void RenameMapping(Server PIServer, string ExistingMappingName, string NewMappingName)
      {
         // The comparison is case-sensitive, so changing only the case of the name still sends a
         // Rename.
         if (ExistingMappingName != NewMappingName)
         {
            NamedValues NV = new NamedValuesClass();
            object n = ExistingMappingName;
            NV.Add("DispRName", ref n);
            
            n = NewMappingName;
            NV.Add("DispNewRName", ref n);

            try
            {
               SDKMappingAccess.Dispatch(PIServer, TableOperation.Rename, NV);
            }
            catch (COMException ex)
            {
               throw new MappingRenameException(String.Format("Error renaming mapping '{0}' to '{1}' on server '{2}'.", ExistingMappingName, NewMappingName, PIServer.Name), ex);
            }
         }
      }

      /// <summary>
      /// Builds the NamedValues sent for Create and Edit. When the mapping has no SID, it tries to
      /// resolve PrincipalName as a Windows account and stores the SID back on the passed object,
      /// so the caller's mapping changes. Principal is then the SID when known, else the principal
      /// name, else an empty string.
      /// </summary>
      private static NamedValues PopulateNamedValuesFromMapping(IdentityMapping value)
      {
         NamedValues NV = new NamedValuesClass();

         object v = value.Name;
         NV.Add("DispRName", ref v);

         v = value.Description;
         NV.Add("Desc", ref v);

         Flags flags = (Flags)0;
         if (value.Disabled) flags |= Flags.Disabled;
         v = (int)flags;
         NV.Add("Flags", ref v);

         if (String.IsNullOrEmpty(value.SID))
         {
            // This is a Windows account, we must look up the SID from the user name

            NTAccount acc = new NTAccount(value.PrincipalName);
            try
            {
               // Only IdentityNotMappedException is caught; other exceptions from Translate
               // propagate past the COMException handlers in CreateMapping and EditMapping.
               SecurityIdentifier accSID = (SecurityIdentifier)acc.Translate(typeof(SecurityIdentifier));
               value.SID = accSID.Value;
            }
            catch (IdentityNotMappedException)
            {
               // Swallow this exception so that we will fall back to using the Principal Name
               // instead of the SID
            }

         }

         if (!String.IsNullOrEmpty(value.SID))
         {
            v = value.SID;
         }
         else if (!String.IsNullOrEmpty(value.PrincipalName))
         {
            v = value.PrincipalName;
         }
         else
         {
            v = String.Empty;
         }

         NV.Add("Principal", ref v);

         v = value.Identity;
         NV.Add("PIIdent", ref v);

         // The Type enum is sent as its integer value; GetMapping recognizes only -1 and 1 when
         // reading it back.
         v = (int)value.Type;
         NV.Add("Type", ref v);

         return NV;
      }



      public static string ParseIPAddr(object oIPAddress)
      {
         // IPAddress as double or int because that is what is usually returned.

         if (oIPAddress is int || oIPAddress is Double)
         {
            // A double goes through Convert.ToUInt32, which rounds to the nearest integer and
            // throws OverflowException for negative or too-large values.
            UInt32 IPAddress = (oIPAddress is int) ? unchecked((UInt32)(int)oIPAddress) : Convert.ToUInt32(oIPAddress);

            return Convert.ToByte(IPAddress % 256) + "." +
                   Convert.ToByte(Convert.ToUInt32(IPAddress / 256) % 256) + "." +
                   Convert.ToByte(Convert.ToUInt32(IPAddress / (256 * 256)) % 256) + "." +
                   Convert.ToByte(Convert.ToUInt32(IPAddress / (256 * 256 * 256)) % 256);
         }
         else
         {
            return oIPAddress.ToString();
         }
      }
   }
}
