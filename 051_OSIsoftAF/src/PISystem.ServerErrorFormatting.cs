/*
 * Turns one error record returned by the AF service into a .NET exception that carries a readable,
 * resource-based message and diagnostic data. FormatException maps the record's ErrorNumber
 * through one large switch that picks a localized message template and fills it from the record's
 * name, ID and object-type fields. Connection failures are the only group that can flag the
 * collective member as unavailable and the only group marked retryable. Every other branch leaves
 * the exception to be built after the switch, as a SecurityException for permission-style errors
 * or an InvalidOperationException otherwise. The record's raw fields are then copied into
 * Exception.Data before the retry flag is set and the exception is returned.
 */
using System;
using System.Security;
using System.ServiceModel;

using OSIsoft.AF.Search;
using OSIsoft.AF.Time;


namespace OSIsoft.AF
{
	public sealed partial class PISystem : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFTimeSource, IAFChangedEvent, IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
	{
		/// <summary>
		/// Builds and returns an exception for err without throwing it, so the caller decides
		/// whether to throw, retry or log. firstAttempt only matters for the connection-failure
		/// group, where it decides whether the collective member is switched away from. The
		/// returned exception is never null, because every path through the switch either creates
		/// one or leaves exception null for the fallback after the switch.
		/// </summary>
		private System.Exception FormatException(OSIsoft.AF.Service.dcServerError err, bool firstAttempt)
		{
			// Starts from the server's raw text. The connection-failure group wraps this original
			// text inside its template, so it must be read before any branch overwrites msg.
			string msg = err.Message;
			// Enum.GetName gives the declared member name of the object type, or null when the
			// numeric value is not a defined dcObjectType member. Several templates receive this
			// value as the object-kind word.
			string identity = Enum.GetName(typeof(OSIsoft.AF.Service.dcObjectType), err.ObjectType);
			// Name of the object type on the other side of a relationship, used by foreign-key and
			// UOM-reference messages and stored under "OtherObjectType" in the Data dictionary.
			string otherIdentity = Enum.GetName(typeof(OSIsoft.AF.Service.dcObjectType), err.OtherObjectType);
			// Sub-object type name, used only by the *_SUBOBJECT templates. Those are chosen when
			// SubObjectType is not None.
			string subObjectIdentity = Enum.GetName(typeof(OSIsoft.AF.Service.dcObjectType), err.SubObjectType);
			if (err.ObjectType != OSIsoft.AF.Service.dcObjectType.None && err.ErrorNumber != 60001)
			{
				identity = Enum.GetName(typeof(OSIsoft.AF.Service.dcObjectType), err.ObjectType);
			}

			// Set only by the permission and security-mapping cases. After the switch it decides
			// between SecurityException and InvalidOperationException.
			bool isSecurityError = false;

			// Stays null unless the connection-failure group creates a specific exception type. A
			// null value here is what triggers the fallback construction after the switch.
			Exception exception = null;

			// Declared nullable, but this method only ever assigns false or true. It becomes true
			// only in the connection-failure group.
			bool? isRetryable = false;
			// The raw integer error number is cast to dcErrorNumber. Any value that matches none
			// of the listed labels, defined or not, falls to the default branch.
			switch ((OSIsoft.AF.Service.dcErrorNumber)err.ErrorNumber)
			{
				// All seven SQL connection and login failures share one message template and one
				// retry behaviour.
				case OSIsoft.AF.Service.dcErrorNumber.SqlExpressCannotConnect:
				case OSIsoft.AF.Service.dcErrorNumber.SqlExpressServiceNotStarted:
				case OSIsoft.AF.Service.dcErrorNumber.SqlServerServiceNotStarted:
				case OSIsoft.AF.Service.dcErrorNumber.SqlServerCannotConnect:
				case OSIsoft.AF.Service.dcErrorNumber.SqlServerConnectionRefused:
				case OSIsoft.AF.Service.dcErrorNumber.SqlServerLoginFailed:
				case OSIsoft.AF.Service.dcErrorNumber.SqlServerTransportError:
					// The server's original message is embedded in the cannot-connect template
					// rather than replaced, so the underlying SQL text stays visible to the user.
					msg = AFSupport.FormatString(Properties.Resources.DCERR_CANNOT_CONNECT_MESSAGE, msg);

					// Only consider a cannot connect error a "switch" error in rare cases that are explicitly handled
					if (firstAttempt && PISystem.CollectiveMember != null)
					{
						// On the first attempt with a collective member available, the failure is
						// reported as a CommunicationException. That exception is handed to the
						// member's switch-message routine, and the member is then marked
						// unavailable. A retry made with firstAttempt false skips all three steps
						// and gets the SQL-specific type below.
						exception = new CommunicationException(msg);
						PISystem.CollectiveMember.GenerateSwitchMemberMessage(exception);
						PISystem.CollectiveMember.IsAvailable = false;
					}
					else
					{
						// Later attempts, or systems with no collective member, get an
						// AFSqlCommunicationException and leave the member's availability
						// untouched.
						exception = new AFSqlCommunicationException(msg);
					}

					// The connection-failure group is the only one that sets this flag. Every
					// other case leaves it false.
					isRetryable = true;
					break;
				// The next three cases substitute only the object name into their templates. The
				// type, ID and other-object fields are not shown in the message, although they
				// still go into Data below.
				case OSIsoft.AF.Service.dcErrorNumber.DatabaseNotFound:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_DATABASE, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AccessDenied:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ACCESS_DENIED_TO_TABLE, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.InvalidPassword:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_INVALID_TABLE_PASSWORD, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ServerFeatureNotEnabledExternalAFTable:
					// These cases use the resource string as-is, with no FormatString call. Any
					// placeholders in such a resource would therefore appear literally.
					msg = Properties.Resources.DCERR_FEATURE_NOT_ENABLED_EXTERNAL_AFTABLE;
					break;
				// Fourteen foreign-key error numbers share one decision tree. First, delete versus
				// insert: "DELETE STATEMENT" in the message wins even when the operation is
				// CHECKIN. Next, check-in versus other operations. Then whether the other object's
				// name is a placeholder. Finally, sub-object versus none, and whether an ID is
				// known.
				case OSIsoft.AF.Service.dcErrorNumber.ForeignKeyViolation:
				case OSIsoft.AF.Service.dcErrorNumber.FkRawCheckout:
				case OSIsoft.AF.Service.dcErrorNumber.FkRawDatabase:
				case OSIsoft.AF.Service.dcErrorNumber.FkRawExternal:
				case OSIsoft.AF.Service.dcErrorNumber.FkRawInternalObject:
				case OSIsoft.AF.Service.dcErrorNumber.FkRawInternalSubtable:
				case OSIsoft.AF.Service.dcErrorNumber.FkRawInternalVersion:
				case OSIsoft.AF.Service.dcErrorNumber.FkSandboxCheckout:
				case OSIsoft.AF.Service.dcErrorNumber.FkSandboxDatabase:
				case OSIsoft.AF.Service.dcErrorNumber.FkSandboxExternal:
				case OSIsoft.AF.Service.dcErrorNumber.FkSandboxInternalObject:
				case OSIsoft.AF.Service.dcErrorNumber.FkSandboxInternalSubtable:
				case OSIsoft.AF.Service.dcErrorNumber.FkSandboxInternalVersion:
					// Upper-casing with the invariant culture makes this substring test
					// case-insensitive and independent of the current locale. A message containing
					// "The delete statement conflicted" still takes the delete branch.
					if (err.Message.ToUpperInvariant().Contains("DELETE STATEMENT"))
					{
						// A delete conflict names both objects. The sub-object variant adds the
						// sub-object type between the two.
						if (err.SubObjectType == OSIsoft.AF.Service.dcObjectType.None)
						{
							msg = AFSupport.FormatString(Properties.Resources.DCERR_FKDELETE_CONSTRAINT, identity, err.ObjectName, otherIdentity, err.OtherObjectName);
						}
						else
						{
							msg = AFSupport.FormatString(Properties.Resources.DCERR_FKDELETE_CONSTRAINT_SUBOBJECT, identity, err.ObjectName, subObjectIdentity, otherIdentity, err.OtherObjectName);
						}
					}
					else if (err.Operation == OSIsoft.AF.Service.dcOperation.CHECKIN)
					{
						// "Not Found" or "Unknown", in any letter case, is treated as carrying no
						// usable name for the referenced object. The message then identifies that
						// object by its ID, or by its type alone when no ID is present.
						if (string.Equals(err.OtherObjectName, "Not Found", StringComparison.OrdinalIgnoreCase) || string.Equals(err.OtherObjectName, "Unknown", StringComparison.OrdinalIgnoreCase))
						{
							if (err.SubObjectType == OSIsoft.AF.Service.dcObjectType.None)
							{
								// Guid.Empty stands for no ID. For example, OtherObjectID empty
								// with SubObjectType None selects
								// DCERR_FKINSERT_CONSTRAINT_CHECKIN_NO_ID, with three arguments
								// instead of four.
								if (err.OtherObjectID != Guid.Empty)
								{
									msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_CHECKIN, identity, err.ObjectName, otherIdentity, err.OtherObjectID);
								}
								else
								{
									msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_CHECKIN_NO_ID, identity, err.ObjectName, otherIdentity);
								}
							}
							else
							{
								if (err.OtherObjectID != Guid.Empty)
								{
									msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_CHECKIN, identity, err.ObjectName, subObjectIdentity, otherIdentity, err.OtherObjectID);
								}
								else
								{
									msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_CHECKIN_NO_ID, identity, err.ObjectName, subObjectIdentity, otherIdentity);
								}
							}
						}
						else
						{
							// The referenced object has a real name, so the *_NAME templates show
							// it instead of an ID.
							if (err.SubObjectType == OSIsoft.AF.Service.dcObjectType.None)
							{
								msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_CHECKIN_NAME, identity, err.ObjectName, otherIdentity, err.OtherObjectName);
							}
							else
							{
								msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_CHECKIN_NAME, identity, err.ObjectName, subObjectIdentity, otherIdentity, err.OtherObjectName);
							}
						}
					}
					else
					{
						// Same four-way split as the check-in branch above, but with the
						// non-check-in templates. The resource names differ only by the missing
						// _CHECKIN suffix.
						if (string.Equals(err.OtherObjectName, "Not Found", StringComparison.OrdinalIgnoreCase) || string.Equals(err.OtherObjectName, "Unknown", StringComparison.OrdinalIgnoreCase))
						{
							if (err.SubObjectType == OSIsoft.AF.Service.dcObjectType.None)
							{
								if (err.OtherObjectID != Guid.Empty)
								{
									msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT, identity, err.ObjectName, otherIdentity, err.OtherObjectID);
								}
								else
								{
									msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_NO_ID, identity, err.ObjectName, otherIdentity);
								}
							}
							else
							{
								if (err.OtherObjectID != Guid.Empty)
								{
									msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_SUBOBJECT, identity, err.ObjectName, subObjectIdentity, otherIdentity, err.OtherObjectID);
								}
								else
								{
									msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_NO_ID, identity, err.ObjectName, subObjectIdentity, otherIdentity);
								}
							}
						}
						else
						{
							if (err.SubObjectType == OSIsoft.AF.Service.dcObjectType.None)
							{
								msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_NAME, identity, err.ObjectName, otherIdentity, err.OtherObjectName);
							}
							else
							{
								msg = AFSupport.FormatString(Properties.Resources.DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_NAME, identity, err.ObjectName, subObjectIdentity, otherIdentity, err.OtherObjectName);
							}
						}
					}

					break;
				// Primary-key and already-exists errors share one pair of templates. Only the
				// plain variant includes err.ID; the sub-object variant passes the sub-object type
				// name instead.
				case OSIsoft.AF.Service.dcErrorNumber.PrimaryKeyViolation:
				case OSIsoft.AF.Service.dcErrorNumber.PkRaw:
				case OSIsoft.AF.Service.dcErrorNumber.PkSandbox:
				case OSIsoft.AF.Service.dcErrorNumber.ObjectAlreadyExists:
					if (err.SubObjectType == OSIsoft.AF.Service.dcObjectType.None)
					{
						msg = AFSupport.FormatString(Properties.Resources.DCERR_PKINSERT_CONSTRAINT, identity, err.ObjectName, err.ID);
					}
					else
					{
						msg = AFSupport.FormatString(Properties.Resources.DCERR_PKINSERT_CONSTRAINT_SUBOBJECT, identity, err.ObjectName, subObjectIdentity);
					}
					break;
				case OSIsoft.AF.Service.dcErrorNumber.DuplicateKeyConstraint:
					// Check-in uses the *_CHECKIN templates regardless of whether err.ID is empty.
					// Only the non-check-in path has a separate NO_ID variant.
					if (err.Operation == OSIsoft.AF.Service.dcOperation.CHECKIN)
					{
						if (err.SubObjectType == OSIsoft.AF.Service.dcObjectType.None)
						{
							msg = AFSupport.FormatString(Properties.Resources.DCERR_KEY_CONSTRAINT_CHECKIN, identity, err.ObjectName, err.ID);
						}
						else
						{
							msg = AFSupport.FormatString(Properties.Resources.DCERR_KEY_CONSTRAINT_SUBOBJECT_CHECKIN, identity, err.ObjectName, subObjectIdentity);
						}
					}
					else
					{
						// For example, SubObjectType None with ID empty skips this branch and the
						// next one picks DCERR_KEY_CONSTRAINT_NO_ID. Any non-None sub-object type
						// goes to the SUBOBJECT template whatever the ID.
						if (err.SubObjectType == OSIsoft.AF.Service.dcObjectType.None && err.ID != Guid.Empty)
						{
							msg = AFSupport.FormatString(Properties.Resources.DCERR_KEY_CONSTRAINT, identity, err.ObjectName, err.ID);
						}
						else if (err.SubObjectType == OSIsoft.AF.Service.dcObjectType.None)
						{
							msg = AFSupport.FormatString(Properties.Resources.DCERR_KEY_CONSTRAINT_NO_ID, identity, err.ObjectName);
						}
						else
						{
							msg = AFSupport.FormatString(Properties.Resources.DCERR_KEY_CONSTRAINT_SUBOBJECT, identity, err.ObjectName, subObjectIdentity);
						}
					}
					break;
				case OSIsoft.AF.Service.dcErrorNumber.Unexpected_SQL:
					// The server message is wrapped in the generic unexpected-error template,
					// without the error number.
					msg = AFSupport.FormatString(Properties.Resources.DCERR_UNEXPECTED, err.Message);
					break;
				// C# evaluates case labels without regard to their position, so this default still
				// catches only the numbers not listed anywhere in the switch, including the cases
				// after it.
				default:
					// Numbers at or above 50000 use the raise-error template, and lower ones the
					// SQL template. For example, 50000 selects DCERR_UNEXPECTED_RAISE_ERROR and
					// 49999 selects DCERR_UNEXPECTED_SQL. Both templates receive the number and
					// the server message.
					if (err.ErrorNumber >= 50000)
					{
						msg = AFSupport.FormatString(Properties.Resources.DCERR_UNEXPECTED_RAISE_ERROR, err.ErrorNumber, err.Message);
					}
					else
					{
						msg = AFSupport.FormatString(Properties.Resources.DCERR_UNEXPECTED_SQL, err.ErrorNumber, err.Message);
					}
					break;
				// ObjectIsLocked is classed as a security error and becomes a SecurityException.
				// ObjectLocked and CheckedOutToAnotherUser further down are not, and become
				// InvalidOperationException.
				case OSIsoft.AF.Service.dcErrorNumber.ObjectIsLocked:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_OBJECT_ISLOCKED, identity, err.ObjectName, err.ID);
					break;
				// Each missing-permission case marks the result as a security error. It formats
				// the same three arguments, type name, object name and ID, into its own template.
				case OSIsoft.AF.Service.dcErrorNumber.UserDoesNotHaveWriteRights:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_USER_DOES_NOT_HAVE_WRITE_RIGHTS, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UserDoesNotHaveDeleteRights:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_USER_DOES_NOT_HAVE_DELETE_RIGHTS, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UserDoesNotHaveAdminRights:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_USER_DOES_NOT_HAVE_ADMIN_RIGHTS, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UserDoesNotHaveAdminRightsOnPISystem:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_USER_DOES_NOT_HAVE_ADMIN_RIGHTS_ON_PISYSTEM, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UserDoesNotHaveExecuteRights:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_USER_DOES_NOT_HAVE_EXECUTE_RIGHTS, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UserDoesNotHaveReadRights:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_USER_DOES_NOT_HAVE_READ_RIGHTS, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UserDoesNotHaveReadDataRights:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_USER_DOES_NOT_HAVE_READDATA_RIGHTS, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UserDoesNotHaveWriteDataRights:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_USER_DOES_NOT_HAVE_WRITEDATA_RIGHTS, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UserDoesNotHaveAnnotateRights:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_USER_DOES_NOT_HAVE_ANNOTATE_RIGHTS, identity, err.ObjectName, err.ID);
					break;
				// The two security-identity cases are also security errors, but their templates
				// take only the object name.
				case OSIsoft.AF.Service.dcErrorNumber.SecurityNameInUse:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_SECURITY_NAME_IN_USE, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.SecurityRequiresOneToOne:
					isSecurityError = true;
					msg = AFSupport.FormatString(Properties.Resources.DCERR_SECURITY_REQUIRES_ONE_TO_ONE, err.ObjectName);
					break;
				// From here on, the non-security object-state cases mostly use the type, name and
				// ID triple. They end up as InvalidOperationException.
				case OSIsoft.AF.Service.dcErrorNumber.DatabaseDoesNotExist:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_DATABASE_DOES_NOT_EXIST, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.IdenticalEffectiveDate:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_IDENTICAL_EFFECTIVE_DATE, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ObjectNotCheckedOut:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_OBJECT_NOT_CHECKED_OUT, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ObjectLocked:
				case OSIsoft.AF.Service.dcErrorNumber.CheckedOutToAnotherUser:
					// Both codes share one template that adds the user holding the lock as a
					// fourth argument, taken from err.LockedByUser.
					msg = AFSupport.FormatString(Properties.Resources.DCERR_OBJECT_LOCKED, identity, err.ObjectName, err.ID, err.LockedByUser);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.DuplicateID:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_DUPLICATE_UNIQUE_ID, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.DuplicateUniqueName:
					// DuplicateUniqueName deliberately reuses the same template as the
					// non-check-in, known-ID path of DuplicateKeyConstraint.
					msg = AFSupport.FormatString(Properties.Resources.DCERR_KEY_CONSTRAINT, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.NullCanonicalUOM:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_NULL_CANONICAL_UOM, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UnsupportedCollectionIdentity:
					identity = Enum.GetName(typeof(OSIsoft.AF.Service.dcObjectType), err.ObjectType);
					msg = AFSupport.FormatString(Properties.Resources.DCERR_UNSUPPORTED_COLLECTION_IDENTITY, identity);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.NullAFDatabase:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_NULL_AFDATABASE, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UnsupportedObjectType:
					// The procedure-related cases put err.Procedure into the message.
					// UnsupportedObjectType also adds the object type name.
					msg = AFSupport.FormatString(Properties.Resources.DCERR_UNSUPPORTED_OBJECT_TYPE, err.Procedure, identity);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.MultipleObjectsNotSupported:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_MULTIPLE_OBJECTS_NOT_SUPPORTED, err.Procedure);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.StoredProcedureNotImplemented:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_STORED_PROCEDURE_NOT_IMPLEMENTED, err.Procedure);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ObjectDoesNotExistOnCheckOut:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_OBJECT_DOES_NOT_EXIST, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ObjectDoesNotExistOnDelete:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_OBJECT_DOES_NOT_EXIST_DELETE, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ObjectDoesNotExistOnUndoCheckout:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_OBJECT_DOES_NOT_EXIST_UNDO, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.MustCheckInOneVersion:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_MUST_CHECK_IN_ONE_VERSION, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.StartTimeLaterThanEndTime:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_STARTTIME_LATER_THAN_ENDTIME, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyUOMCircularReferenceUOM:
					// The Verify* cases pass the object name and, where the template needs it, the
					// other object's name. No type names or IDs are included.
					msg = AFSupport.FormatString(Properties.Resources.DCERR_UOM_CIRCULAR_REFERENCE_UOM, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementCannotConvertToModel:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_CANNOT_CONVERT, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyModelCannotConvertToElement:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_MODEL_CANNOT_CONVERT, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementMaxConnections:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_PORT_MAX_CONNECTIONS, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementPortType:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_PORT_TYPE, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementPortRemove:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_PORT_REMOVE, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementPortCategory:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_PORT_ALLOWED_ELEMENT_CATEGORIES, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementAllowedElementTemplate:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_ALLOWED_ELEMENT_TEMPLATE, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementAllowedElementTypes:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_ALLOWED_ELEMENT_TYPES, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementTemplateMaxConnections:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_PORT_MAX_CONNECTIONS, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementTemplatePortType:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_PORT_TYPE, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementTemplatePortRemove:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_PORT_REMOVE, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementTemplatePortCategory:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_PORT_ALLOWED_ELEMENT_CATEGORIES, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementTemplateAllowedElementTemplate:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_ALLOWED_ELEMENT_TEMPLATE, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementTemplateAllowedElementTypes:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_ALLOWED_ELEMENT_TYPES, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementTemplateDefaultInputPortMissing:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_DEFAULT_INPUT_PORT_MISSING, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementTemplateDefaultOutputPortMissing:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_DEFAULT_OUTPUT_PORT_MISSING, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyTransferDefaultInputPortMissing:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_TRANSFER_DEFAULT_INPUT_PORT_MISSING, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyTransferDefaultOutputPortMissing:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_TRANSFER_DEFAULT_OUTPUT_PORT_MISSING, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementTemplateDefaultInputPortWrong:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_DEFAULT_INPUT_PORT_WRONG, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyElementTemplateDefaultOutputPortWrong:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_DEFAULT_OUTPUT_PORT_WRONG, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyTransferDefaultInputPortWrong:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_TRANSFER_DEFAULT_INPUT_PORT_WRONG, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyTransferDefaultOutputPortWrong:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_TRANSFER_DEFAULT_OUTPUT_PORT_WRONG, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.VerifyEnumerationDuplicateValue:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ENUMERATION_DUPLICATE_VALUE, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.CannotCheckInIndependentOfTemplate:
					// Template-dependency and version-lock cases return to the type, name and ID
					// triple. The template-lock case below also adds the other template's name and
					// ID.
					msg = AFSupport.FormatString(Properties.Resources.DCERR_CANNOT_CHECKIN_WITHOUT_TEMPLATE, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.CannotUndoCheckOutIndependentOfTemplate:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_CANNOT_UNDOCHECKOUT_WITHOUT_TEMPLATE, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ElementLockedByAnotherTemplate:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_LOCKED_BY_ANOTHER_TEMPLATE, identity, err.ObjectName, err.ID, err.OtherObjectName, err.OtherObjectID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ElementLockedByAnotherVersion:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_OBJECT_LOCKED_BY_ANOTHER_VERSION, identity, err.ObjectName, err.ID);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.CannotDeleteReferencedUOM:
					// The UOM name comes first, followed by the type and name of the object that
					// still references it.
					msg = AFSupport.FormatString(Properties.Resources.DCERR_UOM_REFERENCED_BY_ANOTHER_OBJECT, err.ObjectName, otherIdentity, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.InvalidNumberOfQueries:
					// This template receives the server's raw message text rather than any object
					// fields.
					msg = AFSupport.FormatString(Properties.Resources.DCERR_INVALID_NUMBER_OF_QUERIES, err.Message);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.CannotMakeChangesOnSecondaryServer:
					// Collective and SQL Express restrictions substitute only the object name.
					msg = AFSupport.FormatString(Properties.Resources.DCERR_CANNOT_MAKE_CHANGES_ON_SECONDARY, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.PrimaryCollectiveMemberCannotUseSQLExpress:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_PRIMARY_COLLECTIVEMEMBER_CANNOT_USE_SQLEXPRESS, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.SchemaCompatibilityVersionErr:
					// Schema, file, feature and sandbox restrictions below mostly use fixed
					// resource strings with no substitution. The blocked-extension case is the
					// exception and inserts the object name.
					msg = Properties.Resources.DCERR_SCHEMA_COMPATIBILITY_VERSION;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AFFileExceedsMaxLength:
					msg = Properties.Resources.DCERR_AFFILE_EXCEEDSMAXLENGTH;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AFFileExtBlocked:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_AFFILE_BLOCKED, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AFFileExtAllFilesBlocked:
					msg = Properties.Resources.DCERR_AFFILE_ALLFILESBLOCKED;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AFFileExtBlankNotAllowed:
					msg = Properties.Resources.DCERR_AFFILE_BLANKNOTALLOWED;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AFFileExtInvalidChar:
					msg = Properties.Resources.DCERR_AFFILE_INVALIDCHAR;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AFFileFailedValidation:
					msg = Properties.Resources.DCERR_AFFILE_FAILEDVALIDATION;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AFSecurityCheckInvalidObjType:
					msg = Properties.Resources.DCERR_SECURITYCHECK_INVALIDTYPE;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ServerFeatureReadOnlyNotifications:
					msg = Properties.Resources.DCERR_NOTIFICATIONS_READONLY_MODE;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ServerFeatureNotEnabledNotificationRules:
					msg = Properties.Resources.DCERR_FEATURE_NOT_ENABLED_NOTIFICATION_RULE;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ServerFeatureNotEnabledNotifications:
					msg = Properties.Resources.DCERR_FEATURE_NOT_ENABLED_NOTIFICATION;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ValueSandboxFiltersNotSupported:
					msg = Properties.Resources.DCERR_VALUE_SANDBOX_NOT_SUPPORTED;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.EFSearchSandboxFiltersNotSupported:
					msg = Properties.Resources.DCERR_EFSEARCH_SANDBOX_NOT_SUPPORTED;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AllDescendantsSandboxFiltersNotSupported:
					msg = Properties.Resources.DCERR_ALLDESC_SANDBOX_NOT_SUPPORTED;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.FilterNotSupported:
					// Unlike identity, casting and calling ToString prints the numeric value when
					// the object type is not a defined member, instead of yielding null.
					msg = AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_FILTER, err.ObjectName, ((OSIsoft.AF.Service.dcObjectType)err.ObjectType).ToString());
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ObjectFieldNotSupported:
					msg = AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_FIELD, err.ObjectName, ((OSIsoft.AF.Service.dcObjectType)err.ObjectType).ToString());
					break;
				case OSIsoft.AF.Service.dcErrorNumber.SearchTypeNotSupported:
					msg = AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_TYPE, ((OSIsoft.AF.Service.dcObjectType)err.ObjectType).ToString());
					break;
				case OSIsoft.AF.Service.dcErrorNumber.MultipleDatabasesNotSupported:
					msg = Properties.Resources.DCERR_MULTIPLE_DATABASES_NOT_SUPPORTED;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.PISystemDenyWorldAdminNotAllowed:
					msg = Properties.Resources.DCERR_DENY_WORLD_ADMIN_NOT_SUPPORTED;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.InOperatorOnlyForValueSearch:
					msg = Properties.Resources.DCERR_IN_OPERATOR_ONLY_FOR_VALUE_SEARCH;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.SecurityMappingNotAllowed:
					// The security-mapping cases report the other object's name and are not
					// flagged as security errors.
					msg = AFSupport.FormatString(Properties.Resources.ERR_SECURITY_MAPPING_NOTALLOWED, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.SecurityMappingReadOnly:
					msg = AFSupport.FormatString(Properties.Resources.ERR_SECURITY_MAPPING_READONLY, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.InOperatorOnlyForValueAndElementSearch:
					msg = Properties.Resources.DCERR_IN_OPERATOR_ONLY_FOR_VALUE_AND_ELEMENT_SEARCH;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.MultipleRootSearchFiltersNotSupported:
					msg = Properties.Resources.DCERR_MULTIPLE_ROOT_SEARCH_FILTERS_NOT_SUPPORTED;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AttributeSearchParentTypeNotSpecified:
					msg = Properties.Resources.DCERR_ATTRIBUTESEARCH_NO_PARENT_TYPE;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.NestedFilterNotSupported:
					msg = AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_NESTED_FILTER, err.ObjectName, ((OSIsoft.AF.Service.dcObjectType)err.ObjectType).ToString());
					break;
				case OSIsoft.AF.Service.dcErrorNumber.NestedDepthExceedsMaximum:
					msg = AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_INVALID_NESTED_DEPTH, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.AttributeSearchParentTypeSpecifiedMultiple:
					msg = Properties.Resources.DCERR_ATTRIBUTESEARCH_MULTIPLE_PARENT_TYPE;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.OperatorNotValidForFilter:
					// For this error the ObjectType field carries a search-operator value. It is
					// cast to AFSearchOperator and rendered as text, while ObjectName supplies the
					// filter name.
					msg = AFSupport.FormatString(Properties.Resources.ERR_SEARCHQUERY_FORMAT_OPERATOR, OSIsoft.AF.Search.AFSearchTokenBase.SearchOperatorToText((AFSearchOperator)err.ObjectType, false), err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.ObjectFromBaseTemplateOnly:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_ELEMENT_TEMPLATE_IS_BASE_TEMPLATE_ONLY, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.CannotConvertReferencedElementTemplateToBaseTemplateOnly:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_CANNOT_CONVERT_ELEMENT_TEMPLATE_IN_USE, err.ObjectName, err.OtherObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UOMCaseSensitiveConflict:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_UOMCASESENSITIVE_CONFLICT, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UOMCaseSensitiveReference:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_UOMCASESENSITIVE_REFERENCE, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.UOMCaseSensitiveUpdateFailed:
					msg = AFSupport.FormatString(Properties.Resources.DCERR_UOMCASESENSITIVE_UPDATEFAILED, err.ObjectName);
					break;
				case OSIsoft.AF.Service.dcErrorNumber.SearchQueryTooComplexRefTypeRoot:
					// Search-complexity cases use fixed resource strings with no arguments.
					msg = Properties.Resources.DCERR_SEARCHQUERY_TOOCOMPLEX_REFTYPEROOT;
					break;
				case OSIsoft.AF.Service.dcErrorNumber.SearchQueryTooComplexRefTypeOr:
					msg = Properties.Resources.DCERR_SEARCHQUERY_TOOCOMPLEX_REFTYPEOR;
					break;
			}

			// Every case except the connection-failure group reaches here with exception still
			// null.
			if (exception == null)
			{
				// For example, UserDoesNotHaveReadRights produces a SecurityException, and
				// DatabaseNotFound produces an InvalidOperationException.
				if (isSecurityError)
				{
					exception = new SecurityException(msg);
				}
				else
				{
					exception = new InvalidOperationException(msg);
				}
			}

			// Error number -2 gets a reduced set of Data entries. All other numbers, including
			// those from the default branch, get the full set below.
			if (err.ErrorNumber == -2)
			{
				// Source is overwritten only when a procedure name exists. Otherwise the exception
				// keeps whatever Source it already has.
				if (!string.IsNullOrEmpty(err.Procedure))
				{
					exception.Source = err.Procedure;
				}

				// For -2, the LockedByUser field's content is stored under "ServerStackTrace", and
				// the number is stored under "Number" instead of "ErrorNumber".
				exception.Data.Add("ServerStackTrace", err.LockedByUser);
				exception.Data.Add("Number", err.ErrorNumber);
			}
			else
			{
				// The keys within this branch are distinct, which matters because IDictionary.Add
				// throws on a key already present in the exception's Data.
				exception.Data.Add("ErrorNumber", err.ErrorNumber);
				exception.Data.Add("SQLMessage", err.Message);

				// Identity and ID go under the class's shared column-name constants rather than
				// literal strings. identity may be null when the object type is undefined.
				exception.Data.Add(CSV_IDENTITY_COL, identity);
				exception.Data.Add("ObjectName", err.ObjectName);
				exception.Data.Add(CSV_UNIQUEID_COL, err.ID);

				// SubObjectType is stored as the raw field value here, not as the resolved name
				// held in subObjectIdentity.
				exception.Data.Add("LockedByUser", err.LockedByUser);
				exception.Data.Add("Procedure", err.Procedure);
				exception.Data.Add("SubObjectType", err.SubObjectType);
				exception.Data.Add("User", err.User);

				// The other object's type is stored as its resolved name, which is null for an
				// undefined value. Its name and ID are stored as they came from the server.
				exception.Data.Add("OtherObjectType", otherIdentity);
				exception.Data.Add("OtherObjectName", err.OtherObjectName);
				exception.Data.Add("OtherObjectUniqueID", err.OtherObjectID);
			}

			// Applies the retry flag computed in the switch. It is true only for the
			// connection-failure group, and false for every other error number.
			exception.SetIsRetryable(isRetryable, false);
			// The caller receives the exception unthrown, with its message, Data entries and retry
			// flag already set.
			return exception;
		}
	}
}
