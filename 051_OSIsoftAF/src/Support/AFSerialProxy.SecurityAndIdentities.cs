/*
 * Wraps the AF server's security requests on the client side: a user's rights and identities,
 * security descriptors for one object, for many objects or for the whole system, object owners,
 * and security identities and mappings. Most methods follow the same order: optionally check a
 * server capability, build dcObjectIdentity arguments, write an ETW entry when server tracing is
 * on, run the ServerProxy request inside Call, then pass the returned dcServerError to
 * PISystem.CheckServerError with the firstAttempt flag. Results are written to captured locals and
 * copied to out parameters after Call, because a lambda cannot assign the enclosing method's out
 * parameters. Some methods keep the error object after Call to read security ids, a modify date or
 * check-out state from it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Principal;
using System.Globalization;
using OSIsoft.AF.Service;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Support
{
	internal partial class AFSerialProxy : AFProxy, IDisposable
	{
		#region ISecurityProvider Methods

		#region Read Methods

		/// <summary>
		/// Sends the caller's identity to the server in three forms: a UPN built from the account
		/// name, the user SID string and a filtered list of group SID strings. It returns the
		/// server's rights array, and the server's identity ids come back through ids.
		/// </summary>
		internal int[] GetSecurityRightsAndIdentities(WindowsIdentity userIdentity, long[] securityIds, out Guid[] ids)
		{
			// Returns user principal name
			String upn = null;

			// The split is capped at two parts, so any further separators stay in the second part,
			// which is the account name.
			string[] userIdentityNameParts = userIdentity.Name.Split(UserIdentityNameSeparator, 2);
			// A name without the separator yields one part, so upn stays null and is sent as null.
			if (userIdentityNameParts.Length == 2)
			{
				// The order of the parts is swapped, so a name that splits into CORP and user1
				// becomes user1@CORP.
				upn = String.Format(CultureInfo.InvariantCulture, "{0}@{1}", userIdentityNameParts[1], userIdentityNameParts[0]);
			}

			// Returns list of user groups.
			var groups = new List<string>();
			// Only World, Anonymous and account SIDs are kept, so the group list sent to the
			// server holds a subset of the token's groups.
			foreach (SecurityIdentifier sid in userIdentity.Groups)
			{
				// AFService only needs the groups that it needs to process the current user's ACL rights
				if (sid.IsWellKnown(WellKnownSidType.WorldSid) ||
					 sid.IsWellKnown(WellKnownSidType.AnonymousSid) ||
					 sid.IsAccountSid())
					groups.Add(sid.Value);
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				// The input trace records the UPN (possibly null), the user SID, the requested
				// security ids and the filtered groups.
				buffer.AppendLine(Properties.NonTranslatable.ETW_GETSECURITYRIGHTSANDIDENTITIES, upn, userIdentity.User.Value);
				buffer.Indent();
				AFETWTrace.AddArray(buffer, securityIds, Properties.NonTranslatable.ETW_SECURITYIDS);
				AFETWTrace.AddArray(buffer, groups, Properties.NonTranslatable.ETW_GROUPS);
				buffer.Flush();
			}

			// Server call
			Guid[] retIds = null;
			// Stays null until the server call assigns it inside the lambda.
			int[] retVal = null;

			// The lambda gets the firstAttempt flag from Call and passes it on to
			// CheckServerError.
			Call(nameof(GetSecurityRightsAndIdentities), (firstAttempt) =>
			{
				// The out retIds is a captured local, not the ids parameter, because out
				// parameters cannot be used inside a lambda.
				retVal = ServerProxy.GetSecurityRightsAndIdentities(
					out dcServerError err,
					out retIds,
					210000090,
					securityIds,
					upn,
					userIdentity.User.Value,
					groups.ToArray());

				PISystem.CheckServerError(err, firstAttempt);
			});

			// Copied only after Call returns, so ids holds the value from the last run of the
			// lambda.
			ids = retIds;

			// Trace
			if (AFETWTrace.IsServerEnabled)
			{
				// The raw int rights are cast to AFSecurityRights only for the trace, so the flags
				// are logged as enum values; the returned array stays as ints.
				AFSecurityRights[] rights = Array.ConvertAll(retVal, rights2 => (AFSecurityRights)rights2);

				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				buffer.AppendLine(Properties.NonTranslatable.ETW_GETSECURITYRIGHTSANDIDENTITIES_RETURN);
				buffer.Indent();
				AFETWTrace.AddGuidArray(buffer, retIds, Properties.NonTranslatable.ETW_SECURITYIDENTITIES);
				AFETWTrace.AddArray(buffer, rights, Properties.NonTranslatable.ETW_SECURITYRIGHTS);
				buffer.Flush();
			}

			// Return Result
			return retVal;
		}

		#endregion

		#region ACL/SD Methods

		/// <summary>
		/// Unlike GetSD and GetSD2, this first calls CheckSecurityIdentitySupported(true), which
		/// runs before any trace or server call. It returns the caller's rights on the item, the
		/// ACL text and the descriptor's security id.
		/// </summary>
		internal AFSecurityRights GetACL(AFObject owner, AFSecurityItem securityItem, out string acl, out long securityId)
		{
			CheckSecurityIdentitySupported(true);
			dcObjectIdentity objIdentity = new dcObjectIdentity(owner);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETACL, securityItem, AFETWTrace.Format(objIdentity));
			}

			// These defaults hold until the server call assigns them, since the out parameters are
			// only set after Call.
			AFSecurityRights retVal = AFSecurityRights.None;
			string retSecurityDescriptor = null;
			long retSDID = 0;

			Call(nameof(GetACL), (firstAttempt) =>
			{
				// The server returns the rights as a number, which is cast to AFSecurityRights;
				// securityItem is sent as a byte.
				retVal = (AFSecurityRights)ServerProxy.GetACL(
					out retSecurityDescriptor,
					out retSDID,
					out dcServerError err,
					210000090,
					objIdentity,
					(byte)securityItem);

				PISystem.CheckServerError(err, firstAttempt);
			});

			// Copying after Call means acl and securityId reflect the last completed run of the
			// lambda.
			acl = retSecurityDescriptor;
			securityId = retSDID;

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETACL_RETURN, retVal, acl, securityId);
			}

			return retVal;
		}

		/// <summary>
		/// Returns the rights and the descriptor text for one item of owner; unlike GetSD2 it does
		/// not return a security id.
		/// </summary>
		internal AFSecurityRights GetSD(AFObject owner, AFSecurityItem securityItem, out string securityDescriptor)
		{
			dcObjectIdentity objIdentity = new dcObjectIdentity(owner);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETSD, securityItem, AFETWTrace.Format(objIdentity));
			}

			AFSecurityRights retVal = AFSecurityRights.None;
			string retSecurityDescriptor = null;

			Call(nameof(GetSD), (firstAttempt) =>
			{
				retVal = (AFSecurityRights)ServerProxy.GetSD(
					out retSecurityDescriptor,
					out dcServerError err,
					210000090,
					objIdentity,
					(byte)securityItem);

				PISystem.CheckServerError(err, firstAttempt);
			});

			securityDescriptor = retSecurityDescriptor;

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETSD_RETURN, retVal, securityDescriptor);
			}

			return retVal;
		}

		/// <summary>
		/// Same flow as GetSD, with the server also returning the descriptor's security id through
		/// retSDID.
		/// </summary>
		internal AFSecurityRights GetSD2(AFObject owner, AFSecurityItem securityItem, out string securityDescriptor, out long securityId)
		{
			dcObjectIdentity objIdentity = new dcObjectIdentity(owner);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETSD2, securityItem, AFETWTrace.Format(objIdentity));
			}

			AFSecurityRights retVal = AFSecurityRights.None;
			string retSecurityDescriptor = null;
			long retSDID = 0;

			Call(nameof(GetSD2), (firstAttempt) =>
			{
				retVal = (AFSecurityRights)ServerProxy.GetSD2(
					out retSecurityDescriptor,
					out retSDID,
					out dcServerError err,
					210000090,
					objIdentity,
					(byte)securityItem);

				PISystem.CheckServerError(err, firstAttempt);
			});

			securityDescriptor = retSecurityDescriptor;
			securityId = retSDID;

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETSD2_RETURN, retVal, securityDescriptor, securityId);
			}

			return retVal;
		}

		/// <summary>
		/// Writes acl as the descriptor of one item of owner and can apply it to children. The new
		/// security id is not a direct output of the server call and is read from the error object
		/// afterwards.
		/// </summary>
		internal AFSecurityRights SetSD(AFObject owner, AFSecurityItem securityItem, string acl, bool applyToChildren, out long securityId)
		{
			dcObjectIdentity objIdentity = new dcObjectIdentity(owner);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_SETSD, securityItem, acl, applyToChildren, AFETWTrace.Format(objIdentity));
			}

			// Declared outside the lambda so that SetSecurityId can read the last error object
			// after Call returns.
			dcServerError err = null;
			AFSecurityRights retVal = AFSecurityRights.None;

			Call(nameof(SetSD), (firstAttempt) =>
			{
				retVal = (AFSecurityRights)ServerProxy.SetSD(
					out err,
					210000090,
					objIdentity,
					(byte)securityItem,
					acl,
					applyToChildren);

				PISystem.CheckServerError(err, firstAttempt);
			});
			// Relies on err from the last run of the lambda, so this has to come after Call.
			securityId = SetSecurityId(err);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_SETSD_RETURN, securityId, retVal);
			}

			return retVal;
		}

		/// <summary>
		/// Applies acl across the whole PISystem using the given operation; the server returns only
		/// an error object, so nothing is returned here.
		/// </summary>
		internal void SetSD_All(string acl, dcSecurityOperation operation)
		{
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_SETSD_ALL, PISystem, acl, operation);
			}

			Call(nameof(SetSD_All), (firstAttempt) =>
			{
				dcServerError err = ServerProxy.SetSD_All(
					210000090,
					acl,
					(byte)operation);

				PISystem.CheckServerError(err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				// Trace Return Value
				AFETWTrace.Write(Properties.NonTranslatable.ETW_SETSD_ALL_RETURN);
			}
		}

		/// <summary>
		/// securityItems[i] pairs with objIdentities[i]; the trace loop indexes both lists by the
		/// same i, and both are sent as parallel arrays.
		/// </summary>
		internal Guid[] SetSD_Bulk(
			IList<dcObjectIdentity> objIdentities,
			IList<byte> securityItems,
			string acl,
			dcSecurityOperation operation,
			bool applyToChildren)
		{
			// An empty identity list returns null without any trace or server call, so callers
			// must handle null.
			if (objIdentities.Count == 0)
				return null;

			// Trace Input Parameters
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTraceBuffer buffer = new AFETWTraceBuffer();
				buffer.AppendLine(Properties.NonTranslatable.ETW_SETSD_BULK, acl, operation, applyToChildren, objIdentities.Count);
				buffer.Indent();
				for (int i = 0; i < objIdentities.Count; i++)
				{
					// Each item's security byte is cast back to AFSecurityItem so the trace shows
					// the enum name.
					buffer.AppendFormat(Properties.NonTranslatable.ETW_SETSD_BULK_ITEM, i, AFETWTrace.Format(objIdentities[i]), (AFSecurityItem)securityItems[i]);
					buffer.NewLine(true);
				}
				buffer.Unindent();
				buffer.Flush();
			}

			// Server Call
			Guid[] retVal = null;

			Call(nameof(SetSD_Bulk), (firstAttempt) =>
			{
				retVal = ServerProxy.SetSD_Bulk(
					out dcServerError err,
					210000090,
					objIdentities.ToArray(),
					securityItems.ToArray(),
					acl,
					(byte)operation,
					applyToChildren);

				PISystem.CheckServerError(err, firstAttempt);
			});

			// Trace Return value
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteGuidArray(retVal, Properties.NonTranslatable.ETW_SETSD_BULK_RETURN);
			}

			// Return Result
			return retVal;
		}

		/// <summary>
		/// Reads a page of ACLs starting at startIndex with at most maxCount entries; the total
		/// count is never requested.
		/// </summary>
		internal dcSecurityDescriptor[] GetACLCollection(int startIndex, int maxCount)
		{
			// The true form is called first, before tracing; the false form below returns a bool
			// that gates the server call.
			CheckSecurityIdentitySupported(true);

			bool returnTotalCount = false;
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETACLCOLLECTION, startIndex, maxCount, returnTotalCount);
			}

			dcSecurityDescriptor[] retVal = null;
			// When this returns false, no server call is made and null is returned.
			if (CheckSecurityIdentitySupported(false))
			{
				Call(nameof(GetACLCollection), (firstAttempt) =>
				{
					retVal = ServerProxy.GetACLCollection(
						out dcServerError err,
						210000090,
						startIndex,
						maxCount,
						returnTotalCount);

					PISystem.CheckServerError(err, firstAttempt);
				});
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, true, Properties.NonTranslatable.ETW_GETACLCOLLECTION_RETURN);
			}

			return retVal;
		}

		/// <summary>
		/// Same paging as GetACLCollection, but with no capability check, so the server call is
		/// always made.
		/// </summary>
		internal dcSecurityDescriptor[] GetSDCollection(int startIndex, int maxCount)
		{
			bool returnTotalCount = false;

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETSDCOLLECTION, startIndex, maxCount, returnTotalCount);
			}

			// Server Call
			dcSecurityDescriptor[] retVal = null;

			Call(nameof(GetSDCollection), (firstAttempt) =>
			{
				retVal = ServerProxy.GetSDCollection(
					out dcServerError err,
					210000090,
					startIndex,
					maxCount,
					returnTotalCount);

				PISystem.CheckServerError(err, firstAttempt);
			});

			// Trace Return value
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, true, Properties.NonTranslatable.ETW_GETSDCOLLECTION_RETURN);
			}

			// Return Result
			return retVal;
		}

		#endregion

		#region Owner Methods

		/// <summary>
		/// Fetches the server's user table with no arguments besides the shared constant passed on
		/// every call in this class.
		/// </summary>
		internal dcUser[] GetUserTable()
		{
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETUSERTABLE);
			}

			// Server Call
			dcUser[] retVal = null;

			Call(nameof(GetUserTable), (firstAttempt) =>
			{
				retVal = ServerProxy.GetUserTable(
					out dcServerError err,
					210000090);

				PISystem.CheckServerError(err, firstAttempt);
			});

			// Trace Return value
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, true, Properties.NonTranslatable.ETW_GETUSERTABLE_RETURN);
			}

			// Return Result
			return retVal;
		}

		/// <summary>
		/// Sets the owner of the object identified by objectType and ownerId, sending both the user
		/// name and the SID in binary form; returns the server's int result.
		/// </summary>
		internal int SetOwner(byte objectType, Guid ownerId, string userName, SecurityIdentifier sid)
		{
			CheckOwnerSecuritySupported(true);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_SETOWNER, userName);
			}

			// Server Call
			int retVal = 0;

			Call(nameof(SetOwner), (firstAttempt) =>
			{
				// Get byte[] that contains the SID binary form
				byte[] sidBinary = new byte[sid.BinaryLength];
				// GetBinaryForm fills the array from offset 0 with exactly BinaryLength bytes,
				// which is why the array is sized that way; the bytes are rebuilt on each run of
				// the lambda.
				sid.GetBinaryForm(sidBinary, 0);
				// Server call
				retVal = ServerProxy.SetOwner(
					out dcServerError err,
					210000090,
					objectType,
					ownerId,
					userName,
					sidBinary);

				PISystem.CheckServerError(err, firstAttempt);
			});

			// Trace Return value
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObject(retVal, Properties.NonTranslatable.ETW_SETOWNER_RETURN);
			}

			// Return Result
			return retVal;
		}

		#endregion

		#region Identity Methods

		/// <summary>
		/// Looks up one security identity by id and name, optionally checking it out for this
		/// machine. A null or empty-id result is turned into null.
		/// </summary>
		internal dcSecurityIdentity GetSecurityIdentity(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
		{
			CheckSecurityIdentitySupported(true);
			dcObjectIdentity objIdentity = new dcObjectIdentity(dcTopObjects.SecurityIdentity, id, name);
			// The machine name is sent with the request.
			string machineName = Environment.MachineName;

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETSECURITYIDENTITY, checkOut, AFETWTrace.Format(objIdentity));
			}

			// Kept outside the lambda because the check-out state is read from it after Call.
			dcServerError err = null;
			dcSecurityIdentity retVal = null;

			Call(nameof(GetSecurityIdentity), (firstAttempt) =>
			{
				retVal = ServerProxy.GetSecurityIdentity(
					out err,
					210000090,
					objIdentity,
					checkOut,
					machineName);

				PISystem.CheckServerError(err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObject(retVal, Properties.NonTranslatable.ETW_GETSECURITYIDENTITY_RETURN);
			}

			// Computed before the null check, so alreadyCheckedOut is set even when the method
			// returns null.
			alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);

			// An object with Guid.Empty as its ID counts as not found.
			if (retVal != null && retVal.ID != Guid.Empty)
			{
				return retVal;
			}

			return null;
		}

		/// <summary>
		/// Each Guid becomes an identity of type SecurityIdentity with no name; an empty ids array
		/// still produces a server call with an empty array.
		/// </summary>
		internal dcSecurityIdentity[] GetSecurityIdentities(Guid[] ids, bool checkOut)
		{
			CheckSecurityIdentitySupported(true);
			string machineName = Environment.MachineName;

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteGuidArray(ids, Properties.NonTranslatable.ETW_GETSECURITYIDENTITIES, checkOut);
			}

			dcObjectIdentity[] objIdentity = new dcObjectIdentity[ids.Length];
			for (int i = 0; i < ids.Length; i++)
				objIdentity[i] = new dcObjectIdentity(dcTopObjects.SecurityIdentity, ids[i]);

			dcSecurityIdentity[] retVal = null;

			Call(nameof(GetSecurityIdentities), (firstAttempt) =>
			{
				retVal = ServerProxy.GetSecurityIdentities(
					out dcServerError err,
					210000090,
					objIdentity,
					checkOut,
					machineName);

				PISystem.CheckServerError(err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, true, Properties.NonTranslatable.ETW_GETSECURITYIDENTITIES_RETURN);
			}

			return retVal;
		}

		/// <summary>
		/// Sends changed and deleted identities in one request and returns the server's rights
		/// array. Security ids and the modify date are read from the error object after Call.
		/// </summary>
		internal int[] ApplyChangesSecurityIdentity(dcSecurityIdentity[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
		{
			CheckSecurityIdentitySupported(true);
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArrays(changes, deletedIdentities, Properties.NonTranslatable.ETW_APPLYCHANGES_SECURITYIDENTITY);
			}

			dcServerError err = null;
			string machineName = Environment.MachineName;
			int[] dcRights = null;

			Call(nameof(ApplyChangesSecurityIdentity), (firstAttempt) =>
			{
				dcRights = ServerProxy.ApplyChangesSecurityIdentity(
					out err,
					210000090,
					changes,
					deletedIdentities,
					machineName);

				PISystem.CheckServerError(err, firstAttempt);
			});

			// Both helpers read err from the last run of the lambda, so they must follow Call.
			securityIds = SetSecurityIds(err);

			modifyDate = SetModifyDate(err);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, Properties.NonTranslatable.ETW_APPLYCHANGES_SECURITYIDENTITY_RETURN);
			}

			return dcRights;
		}

		/// <summary>
		/// Same shape as ApplyChangesSecurityIdentity but uses the server's check-in request.
		/// </summary>
		internal int[] CheckInSecurityIdentity(dcSecurityIdentity[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
		{
			CheckSecurityIdentitySupported(true);
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArrays(changes, deletedIdentities, Properties.NonTranslatable.ETW_CHECKIN_SECURITYIDENTITY);
			}

			dcServerError err = null;
			string machineName = Environment.MachineName;
			int[] dcRights = null;

			Call(nameof(CheckInSecurityIdentity), (firstAttempt) =>
			{
				dcRights = ServerProxy.CheckInSecurityIdentity(
					out err,
					210000090,
					changes,
					deletedIdentities,
					machineName);

				PISystem.CheckServerError(err, firstAttempt);
			});

			securityIds = SetSecurityIds(err);

			modifyDate = SetModifyDate(err);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, Properties.NonTranslatable.ETW_CHECKIN_SECURITYIDENTITY_RETURN);
			}

			return dcRights;
		}

		/// <summary>
		/// Deletes identities by id through the check-in request, passing null for changes. The
		/// rights and security ids it gets back are used only for the trace and are not returned.
		/// </summary>
		internal void DeleteSecurityIdentities(Guid[] deletedIdentities)
		{
			// Each Guid is wrapped as a SecurityIdentity object identity without a name.
			var deletedObjectIdentities = new dcObjectIdentity[deletedIdentities.Length];
			for (int i = 0; i < deletedIdentities.Length; i++)
			{
				deletedObjectIdentities[i] = new dcObjectIdentity(dcTopObjects.SecurityIdentity, deletedIdentities[i]);
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArrays(null, deletedObjectIdentities, Properties.NonTranslatable.ETW_CHECKIN_SECURITYIDENTITY);
			}

			dcServerError err = null;
			string machineName = Environment.MachineName;
			int[] dcRights = null;

			Call(nameof(CheckInSecurityIdentity), (firstAttempt) =>
			{
				dcRights = ServerProxy.CheckInSecurityIdentity(
					out err,
					210000090,
					null,
					deletedObjectIdentities,
					machineName);

				PISystem.CheckServerError(err, firstAttempt);
			});

			var securityIds = SetSecurityIds(err);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, Properties.NonTranslatable.ETW_CHECKIN_SECURITYIDENTITY_RETURN);
			}
		}

		/// <summary>
		/// Searches identities under the PISystem root; sorting and the result limit are packed
		/// into dcQueryOptions, and the search field is sent as an int.
		/// </summary>
		internal dcSecurityIdentity[] FindSecurityIdentities(string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{
			CheckSecurityIdentitySupported(true);
			dcObjectIdentity rootIdentity = new dcObjectIdentity(PISystem);
			dcQueryOptions queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_FINDSECURITYIDENTITIES, query, field, queryOptions, AFETWTrace.Format(rootIdentity));
			}

			dcSecurityIdentity[] retVal = null;

			Call(nameof(FindSecurityIdentities), (firstAttempt) =>
			{
				retVal = ServerProxy.FindSecurityIdentities(
					out dcServerError err,
					210000090,
					rootIdentity,
					query,
					(int)field,
					queryOptions);

				PISystem.CheckServerError(err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, Properties.NonTranslatable.ETW_FINDSECURITYIDENTITIES_RETURN);
			}

			return retVal;
		}

		/// <summary>
		/// Returns null without tracing or calling the server when the capability check with false
		/// fails, instead of calling it with true.
		/// </summary>
		internal dcSecurityIdentity[] GetSecurityIdentityList()
		{
			if (!CheckSecurityIdentitySupported(false))
				return null;

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETSECURITYIDENTITYLIST);
			}

			dcSecurityIdentity[] retVal = null;

			Call(nameof(GetSecurityIdentityList), (firstAttempt) =>
			{
				retVal = ServerProxy.GetSecurityIdentityList(
					out dcServerError err,
					210000090);

				PISystem.CheckServerError(err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, Properties.NonTranslatable.ETW_GETSECURITYIDENTITYLIST_RETURN);
			}

			return retVal;
		}

		#endregion

		#region Mapping Methods

		/// <summary>
		/// Same flow as GetSecurityIdentity, but for a security mapping: the check-out state is
		/// read from the last error object, and a null or empty-id result is returned as null.
		/// </summary>
		internal dcSecurityMapping GetSecurityMapping(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
		{
			CheckSecurityIdentitySupported(true);
			dcObjectIdentity objIdentity = new dcObjectIdentity(dcTopObjects.SecurityMapping, id, name);
			string machineName = Environment.MachineName;

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(Properties.NonTranslatable.ETW_GETSECURITYMAPPING, checkOut, AFETWTrace.Format(objIdentity));
			}

			dcServerError err = null;
			dcSecurityMapping retVal = null;

			Call(nameof(GetSecurityMapping), (firstAttempt) =>
			{
				retVal = ServerProxy.GetSecurityMapping(
					out err,
					210000090,
					objIdentity,
					checkOut,
					machineName);

				PISystem.CheckServerError(err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObject(retVal, Properties.NonTranslatable.ETW_GETSECURITYMAPPING_RETURN);
			}

			alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);

			// Guid.Empty as the ID is treated as not found, just as for identities.
			if (retVal != null && retVal.ID != Guid.Empty)
			{
				return retVal;
			}

			return null;
		}

		#endregion

		#endregion
	}
}
