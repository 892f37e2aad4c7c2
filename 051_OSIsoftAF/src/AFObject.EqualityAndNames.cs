using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;
using System.Runtime.Serialization;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using AFPropertyResources = OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF
{
	/// <summary>
	/// AFObject is inherited by all asset framework child objects.
	/// </summary>
	public abstract partial class AFObject : IComparable<AFObject>, IComparable, IEquatable<AFObject>, ISerializable, IPIPersist
	{
		#region Static methods
		/// <summary>
		/// Search objects of tree from relative path.
		/// </summary>
		/// <param name="path">The relative path to use for the search.</param>
		/// <param name="relativeFrom">The AF object to start the relative search from.</param>
		/// <returns>
		/// The list of objects found for the path.
		/// </returns>
		/// <see cref="FindObjects(IList{AFPathToken}, AFObject)"/>
		public static IList<AFObject> FindObjects(string path, AFObject relativeFrom)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			// A null relativeFrom is allowed and means the path is not resolved relative to any
			// object.
			if (relativeFrom != default(AFObject))
			{
				CheckNullOrDeleted("relativeFrom", relativeFrom);
			}

			AFPath pathInfo = AFPath.Parse(path, relativeFrom, default(AFTime?), false, true, AFIdentity.Attribute);
			AFPath.FindObject(pathInfo, null, AFExcludedOption.UseGlobalSetting);
			return pathInfo.FoundItems;
		}

		/// <summary>
		/// Search objects of tree from relative path.
		/// </summary>
		/// <param name="pathTokens">The list of path pieces to use for the search.</param>
		/// <param name="relativeFrom">The AF object to start the relative search from.</param>
		/// <returns>
		/// The list of objects found for the path.
		/// </returns>
		/// <see cref="FindObjects(string, AFObject)"/>
		public static IList<AFObject> FindObjects(IList<AFPathToken> pathTokens, AFObject relativeFrom = null)
		{
			if (pathTokens == null)
			{
				throw new ArgumentNullException("pathTokens");
			}

			if (relativeFrom != null)
			{
				CheckNullOrDeleted("relativeFrom", relativeFrom);
			}

			AFPath pathInfo = new AFPath(pathTokens, relativeFrom, default(AFTime?), false, true);
			AFPath.FindObject(pathInfo, null, AFExcludedOption.UseGlobalSetting);
			return pathInfo.FoundItems;
		}

		#endregion

		/// <summary>
		/// Troubleshooting helper. If <see cref="IAFNamedObject"/> it returns the object name.
		/// </summary>
		/// <returns>The object name, or the type name for unnamed objects.</returns>
		[DebuggerStepThrough]
		public override string ToString()
		{
			IAFNamedObject namedObj = this as IAFNamedObject;
			// Unnamed objects fall back to the default type-name text.
			return namedObj == null ? base.ToString() : namedObj.Name;
		}
		#region Operator Overloading

		/// <summary>
		/// Defines whether two instances of an AFSDK object are equivalent. This is the ==
		/// operator in C# and the = operator in VB.NET.
		/// </summary>
		/// <param name="lhs">First AFSDK object</param>
		/// <param name="rhs">Second AFSDK object</param>
		/// <returns>is equal</returns>
		[DebuggerStepThrough]
		public static bool operator ==(AFObject lhs, AFObject rhs)
		{
			// Both null checks are by reference, so this operator never calls Equals with a null
			// receiver. Two nulls are equal; one null against a non-null is not.
			if (ReferenceEquals(rhs, null)) return ReferenceEquals(lhs, null);
			if (ReferenceEquals(lhs, null)) return false;

			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Defines whether two instances of an AFSDK object are not equivalent. This is the
		/// != operator in C# and the &lt;&gt; operator in VB.NET.
		/// </summary>
		/// <param name="lhs">First AFSDK object</param>
		/// <param name="rhs">Second AFSDK object</param>
		/// <returns>is not equal</returns>
		[DebuggerStepThrough]
		public static bool operator !=(AFObject lhs, AFObject rhs)
		{
			if (ReferenceEquals(rhs, null)) return !ReferenceEquals(lhs, null);
			if (ReferenceEquals(lhs, null)) return true;

			return !lhs.Equals(rhs);
		}

		/// <summary>
		/// Returns true if the value of the left object is less than the value of the right object
		/// </summary>
		/// <param name="lhs">The left hand side of the comparison operator.</param>
		/// <param name="rhs">The right hand side of the comparison operator.</param>
		/// <returns>True if the value of the left object is less than the value of the right object, otherwise False.</returns>
		[DebuggerStepThrough]
		public static bool operator <(AFObject lhs, AFObject rhs)
		{
			// A null sorts before any non-null. So null < x is true, null < null is false, and
			// null <= anything is true.
			if (lhs == null) return rhs != null;

			return lhs.CompareTo(rhs) < 0;
		}

		/// <summary>
		/// Returns true if the value of the left object is less than or equal to the value of the right object
		/// </summary>
		/// <param name="lhs">The left hand side of the comparison operator.</param>
		/// <param name="rhs">The right hand side of the comparison operator.</param>
		/// <returns>True if the value of the left object is less than or equal to the value of the right object, otherwise False.</returns>
		[DebuggerStepThrough]
		public static bool operator <=(AFObject lhs, AFObject rhs)
		{
			if (lhs == null) return true;

			return lhs.CompareTo(rhs) <= 0;
		}

		/// <summary>
		/// Returns true if the value of the left object is greater than the value of the right object
		/// </summary>
		/// <param name="lhs">The left hand side of the comparison operator.</param>
		/// <param name="rhs">The right hand side of the comparison operator.</param>
		/// <returns>True if the value of the left object is greater than the value of the right object, otherwise False.</returns>
		[DebuggerStepThrough]
		public static bool operator >(AFObject lhs, AFObject rhs)
		{
			if (lhs == null) return false;

			return lhs.CompareTo(rhs) > 0;
		}

		/// <summary>
		/// Returns true if the value of the left object is greater than or equal to the value of the right object
		/// </summary>
		/// <param name="lhs">The left hand side of the comparison operator.</param>
		/// <param name="rhs">The right hand side of the comparison operator.</param>
		/// <returns>True if the value of the left object is greater than or equal to the value of the right object, otherwise False.</returns>
		[DebuggerStepThrough]
		public static bool operator >=(AFObject lhs, AFObject rhs)
		{
			// With a null left side, >= holds only when the right side is also null. This matches
			// the ordering used by the < and <= operators.
			if (lhs == null) return rhs == null;

			return lhs.CompareTo(rhs) >= 0;
		}

		#endregion

		#region IEquatable<AFObject> Members

		/// <summary>
		/// Checks if both this object and the obj are equal.
		/// </summary>
		/// <param name="obj">Another AFObject to check agains this.</param>
		/// <returns>Return whether the two objects are equal.</returns>
		public bool Equals(AFObject obj)
		{
			try
			{
				// Easy checking
				if (obj == null) return false;
				if (ReferenceEquals(this, obj)) return true;

				// ID is compared first because it is the cheapest test that tells most objects
				// apart. Every later rule assumes the IDs already match.
				if (ID != obj.ID) return false;

				if (IsDeleted != obj.IsDeleted)
					return false;

				// A differing Identity means a different object unless both sides are deleted
				// categories. IsDeleted is known to match at this point, so checking this object's
				// flag covers both sides.
				if (Identity != obj.Identity)
				{
					if (IsDeleted && AFCategory.IsCategoryIdentity(Identity) && AFCategory.IsCategoryIdentity(obj.Identity))
					{
						//After deleting a category, empty category list is returned. Category child can no longer
						//determine whether it is an attribute category or event frame category. So these
						//two must be treated as the same object when comparing.
						return true;
					}

					// only objects with the same Identity can check ID's
					return false;
				}

				// if the Identity is an Attribute then we would like to stop here 
				//    since all Attributes are automatically PISystem.Attributes
				if (Identity == AFIdentity.Attribute)
					return obj.Identity == AFIdentity.Attribute;

				// If the identity is a Result, then we check the case too
				if (Identity == AFIdentity.Result)
				{
					// A result is identified by its ID together with its case, so the same ID
					// under two cases counts as two objects.
					if (obj.Identity == AFIdentity.Result)
						return Object.Equals(((AFResult)this).Case, ((AFResult)obj).Case);
					else return false;
				}

				// if the Identity is a port then we check the element as well
				if (Identity == AFIdentity.Port)
				{
					// A port is identified by its ID together with its owning element.
					if (obj.Identity == AFIdentity.Port)
						return Object.Equals(((AFPort)this).Element, ((AFPort)obj).Element);
					else return false;
				}

				// if the items are not deleted, then the right PISystem should
				//    be defined via the version. This is substantially faster than
				//    having to check the PISystem, particularly in the case of results.
				// However, if the items are deleted and come from different servers,
				//    we will get a null;
				if (!IsDeleted && this.AFVersion != null)
					return this.AFVersion.Equals(obj.AFVersion);

				// the version is not always defined.  We so have to check the PISystems
				// again.
				if (this.PISystem != null && obj.PISystem != null)
				{
					if (this.PISystem.ID != obj.PISystem.ID)
						return false;
				}

				return true;
			}
			catch
			{
				// Any exception raised while reading these properties makes the objects compare as
				// unequal rather than propagating out of Equals.
				return false;
			}
		}

		#endregion

		#region IEquatable Members

		/// <summary>
		/// Checks if both this object and the obj are equal.
		/// </summary>
		/// <param name="obj">The object to compare this obj to</param>
		/// <returns>Return whether the two objects are equal.</returns>
		[DebuggerStepThrough]
		public override bool Equals(object obj)
		{
			return Equals(obj as AFObject);
		}

		#endregion

		#region GetHashCode

		/// <summary>
		/// Returns a hash code for this AFSDK object.
		/// </summary>
		/// <returns>Returns a hash code for this AFSDKObject</returns>
		[DebuggerStepThrough]
		public override int GetHashCode()
		{
			// Only return the hash code of the obj's ID.
			return ID.GetHashCode();
		}

		#endregion

		#region IComparable Members

		/// <summary>
		/// Compares the current instance with another object of the same type.
		/// If both are IAFNamedObject, sort by name, otherwise sort by ID.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns>A value that indicates the relative order of the objects being compared. The return value has these meanings: Less than zero - This instance is less than obj. Zero - This instance is equal to obj. Greater than zero - This instance is greater than obj.
		/// </returns>
		public virtual int CompareTo(object obj)
		{
			// A null argument sorts before this instance.
			if (obj == null)
				return 1;

			// The two types must be the same or related by inheritance in either direction. Any
			// other pairing throws instead of being ordered.
			if ((this.GetType() != obj.GetType()) &&
				(!this.GetType().IsSubclassOf(obj.GetType())) &&
				(!obj.GetType().IsSubclassOf(this.GetType())))
				throw new ArgumentException(AFSupport.FormatString(
					OSIsoft.AF.Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), GetType()), "obj");

			return CompareTo(obj as AFObject);
		}

		#endregion

		#region IComparableAFObject Members

		/// <summary>
		/// Compares the current instance with another object of the same type.
		/// If both are IAFNamedObject, sort by name, otherwise sort by ID.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns>A value that indicates the relative order of the objects being compared. The return value has these meanings: Less than zero - This instance is less than obj. Zero - This instance is equal to obj. Greater than zero - This instance is greater than obj.
		/// </returns>
		public int CompareTo(AFObject obj)
		{
			if (obj == null)
				return 1;

			IAFNamedObject namedObj1 = this as IAFNamedObject;
			IAFNamedObject namedObj2 = obj as IAFNamedObject;

			// Named objects are ordered by name, ignoring case, under the current culture. Two
			// different objects with names differing only in case compare as 0, so a zero here
			// does not imply Equals.
			if ((namedObj1 != null) && (namedObj2 != null))
				return string.Compare(namedObj1.Name, namedObj2.Name, StringComparison.CurrentCultureIgnoreCase);
			else
				return (ID.CompareTo(obj.ID));
		}

		#endregion

		#region ISerializable and IPISerialize

		/// <summary>
		/// Overrides the standard serialization to call the Persist() method.
		/// </summary>
		/// <see cref="IPIPersist.Persist()"/>
		[SecurityCritical, SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info is ignored rather than reported.
			if (info == null) return;

			// The helper type is written in place of this type, so deserialization rebuilds the
			// object from the persist string alone.
			info.SetType(typeof(PIPersistSerializationHelper));
			PIPersistSerializationHelper.AddPersistString(info, Persist());
		}

		/// <summary>
		/// Returns a string that can be passed into a PIPersistObject constructor to re-create
		/// an instance of the object.
		/// </summary>
		/// <returns>The persistence string of the object.</returns>
		public virtual string Persist()
		{
			// Objects outside a PISystem can only be persisted when they are PI state sets or
			// their values; anything else throws.
			if (PISystem == null)
			{
				// When AFObject is not part of an AFSystem, either the AFObject should be one
				// of the generic enumeration objects or it should have an orphaned PISystem
				// object that's stored in a variable, for now we can handle this case by
				// checking for the generic enumeration set object types
				if ((Identity != AFIdentity.EnumerationSet || !((AFEnumerationSet)this).IsPIStateSet) &&
					(Identity != AFIdentity.EnumerationValue || !((AFEnumerationValue)this).IsPIStateSetValue))
				{
					throw new InvalidOperationException(AFPropertyResources.ERR_AFSYSTEM_NOT_DEFINED);
				}
			}

			string fullIDName = FullPathName(AFEncodeType.ID, null, false, false);
			// A leading pair of backslashes is stripped from both the ID path and the name path
			// before they are combined into the persistence chunk.
			if (fullIDName.StartsWith("\\\\", StringComparison.OrdinalIgnoreCase))
				fullIDName = fullIDName.Substring(2);

			string fullName = FullPathName(AFEncodeType.Name, null, false, false);
			if (fullName.StartsWith("\\\\", StringComparison.OrdinalIgnoreCase))
				fullName = fullName.Substring(2);

			return AFGlobalRestorer.CreatePersistenceChunk(null,
				InvariantCultureFormat("{0}\\{1}*{2}", 2, fullIDName, fullName));
		}

		#endregion

		#region ExpandAndValidateName
		
		internal static string ExpandAndValidateName(AFIdentity identity, AFObject parent, string name, string paramName = "name")
		{
			// trim off the whitespaces and check if it's empty
			name = AFSupport.TrimString(name);
			// The name is trimmed before this check, so a whitespace-only name is rejected as
			// null.
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException(paramName);

			// A trailing '*' is resolved on the server before validation, so the checks see the
			// reserved name rather than the pattern.
			name = GenerateServerUniqueName(identity, parent, name);

			string errorMessage;
			if (!ValidateName(identity, name, out errorMessage))
				throw new ArgumentException(errorMessage, paramName);

			return name;
		}

		internal bool ExpandAndValidateName(AFElementTemplate template, AFObject parent = null,
			string name = null, bool forceResolveName = false)
		{
			bool baseElementNameUpdated;
			// The resolver reports whether it handled the name. Only when it did not is the
			// current name validated here.
			if (!AFNameSubstitution.ResolveAndExpandNameInternal(this, template,
				parent, name, forceResolveName, out baseElementNameUpdated))
			{
				// if we didn't enter the resolver, validate name
				IAFNamedObject namedObj = this as IAFNamedObject;
				if (namedObj != null)
				{
					ValidateName(this, namedObj.Name, "name");
				}
			}

			return baseElementNameUpdated;
		}

		internal void ExpandAndValidateName<T>(AFCollection collection, string name, bool validate = true)
			where T : AFObject, IAFNamedObject
		{
			if (collection != null)
			{
				// A reference collection cannot resolve names, so it is only asked to validate,
				// and StorageForName is left untouched.
				if (collection.IsRefCollection)
				{
					if (validate)
					{
						// If the parent collection from an AFObjectContext is a reference collection,
						// we can not resolve name (no resource). Pass the validation to collection.
						ValidateName<T>(collection, name, "name");
					}
				}
				else if (!collection.IsUserDefined)
				{
					// only validating name for algorithmic objects
					if (ObjectContext?.ParentCollection == null)
					{
						var expandedName = ((AFNamedCollection<T>)collection).ExpandAndValidateName(name, "name", validate);
						// A new AFName is created only when the expanded text differs by ordinal
						// comparison, so an unchanged name keeps its existing instance.
						if (!StringComparer.Ordinal.Equals(expandedName, StorageForName))
						{
							StorageForName = AFName.Create(expandedName);
						}
					}
				}
			}
			else
			{
				// Without a collection the name is stored as given, even when validation is turned
				// off.
				if (validate)
					ValidateName(this, name, "name");

				StorageForName = AFName.Create(name);
			}
		}

		/// <summary>
		/// Returns a unique name for this AF object
		/// </summary>
		/// <param name="name">Base item name</param>
		/// <param name="parent">The parent collection or Element being created</param>
		/// <returns>The unique rendered name from the base item</returns>
		internal string ExpandUniqueName(string name, AFObject parent)
		{
			if (parent == null)
			{
				// Without a parent, the database is used as the naming scope, falling back to the
				// PISystem.
				parent = (MyDatabase == null) ? (AFObject)this.PISystem : MyDatabase;
			}

			return GenerateServerUniqueName(Identity, parent, name);
		}

		/// <summary>
		/// Reserves a unique name on the server when the name ends with '*'.
		/// </summary>
		/// <param name="identity">The identity of the object being named.</param>
		/// <param name="parent">The parent object of the named object.</param>
		/// <param name="name">The requested name.</param>
		/// <returns>The reserved name, or the given name if no reservation was needed.</returns>
		internal static string GenerateServerUniqueName(AFIdentity identity, AFObject parent, string name)
		{
			PISystem system = parent?.PISystem;
			// A reservation happens only for a live PISystem and a name ending in '*'. Otherwise
			// the name, including any '*', is returned unchanged.
			if (system != null && !system.IsDeleted && name.EndsWith("*", StringComparison.CurrentCultureIgnoreCase))
			{
				name = name.Substring(0, name.Length - 1);
				if (String.IsNullOrEmpty(name))
				{
					// A bare "*" gets a base name chosen for the identity before the reservation.
					name = AFNameSubstitution.GenerateBaseItemName(identity);
				}
				else if (name.Length > 1 && char.IsWhiteSpace(name[name.Length - 1]))
				{
					name += "1";
				}

				// Names are reserved on the primary server, the same one used for edits.
				system.SwitchToPrimary();
				using (AFSerialProxy proxy = system.GetProxy(true))
				{
					name = proxy.ReserveName(identity, parent.ID, name);
				}
			}

			return name;
		}
		
		#endregion ExpandAndValidateName

		#region Validate name
		
		internal static string ValidateNewName(AFObject obj, string name)
		{
			// trim off the whitespaces and check if it's empty
			name = AFSupport.TrimString(name);
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			string candidate;
			// For a pattern such as "Tank*", only "Tank" is validated, but the '*' is kept in the
			// returned name so that it can be reserved later. A lone "*" is returned without any
			// character checks.
			if (name.EndsWith("*", StringComparison.OrdinalIgnoreCase))
			{
				candidate = name.Substring(0, name.Length - 1);
				if (candidate.Length == 0)
					return name;
			}
			else
			{
				candidate = name;
			}

			ValidateName(obj, candidate, "name");
			return name;
		}
		
		/// <summary>
		/// Check if the string contains only allowed characters
		/// </summary>
		/// <param name="name">Any input string.</param>
		/// <param name="blockedCharacters">The set of characters that are not allowed.</param>
		/// <param name="errMsg">The error message if name is not valid. Null otherwise.</param>
		/// <returns>True if name is valid. False otherwise.</returns>
		internal static bool ValidateName(string name, char[] blockedCharacters, out string errMsg)
		{
			errMsg = null;

			// trim off the whitespaces and check if it's empty
			name = AFSupport.TrimString(name);
			if (String.IsNullOrEmpty(name))
			{
				errMsg = AFPropertyResources.ERR_EMPTY_ARGUMENT;
				return false;
			}

			// Names are limited to 259 characters after trimming. The error message quotes only
			// the first 50 characters.
			if (name.Length > 259)
			{
				errMsg = AFSupport.FormatString(
					AFPropertyResources.ERR_STRING_LENGTH_TOO_LONG, name.Substring(0, 50),
					259, name.Length);
				return false;
			}

			if (blockedCharacters != null)
			{
				// Only the first blocked character found is reported. The message also lists the
				// whole blocked set.
				int index = name.IndexOfAny(blockedCharacters);
				if (index >= 0)
				{
					var sb = new StringBuilder();
					foreach (char c in blockedCharacters)
					{
						sb.Append(c);
					}
					errMsg = AFSupport.FormatString(AFPropertyResources.ERR_INVALID_CHARACTER_IN_NAME,
						name[index], name, sb);
					return false;
				}
			}

			// Control characters are rejected for every identity, whatever its blocked set.
			foreach (char c in name)
			{
				if (char.IsControl(c))
				{
					errMsg = AFSupport.FormatString(AFPropertyResources.ERR_CONTROL_CHARACTER_NOT_ALLOWED_IN_NAME,
						name);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Verifies that the name is available to be used by an AF object in a collection.
		/// </summary>
		/// <param name="collection">non-user defined collection where object is being added.</param>
		/// <param name="name">name to be checked.</param>
		/// <param name="paramName">facility to specify name in errors.</param>
		internal void ValidateName<T>(AFCollection collection, string name, string paramName = "name")
			where T : AFObject, IAFNamedObject
		{
			// Unlike the static overloads, this check does not trim, so a whitespace-only name
			// reaches the collection's own validation.
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException(paramName);
			
			if (collection != null)
			{
				((AFNamedCollection<T>)collection).ValidateName(name, paramName);
			}
			else
			{
				ValidateName(this, name, paramName);
			}
		}
		
		/// <summary>
		/// Validates the name against the set of characters that are not allowed for the
		/// identity of the AF object.
		/// </summary>
		/// <param name="obj">An AF object.</param>
		/// <param name="name">The AF object name.</param>
		/// <param name="paramName">Parameter name supplied by calling code.</param>
		private static void ValidateName(AFObject obj, string name, string paramName)
		{
			// A null object falls back to the blocked characters for an unknown identity.
			var blockedCharacters = AFNameSubstitution.GetBlockedCharacters(obj?.Identity ?? AFIdentity.Unknown);
			string errorMessage;
			if (!ValidateName(name, blockedCharacters, out errorMessage))
				throw new ArgumentException(errorMessage, paramName);
		}

		#endregion Validate name

		#region Check out
		
		internal virtual AFTransactable AFTransactable
		{
			[DebuggerStepThrough]
			get
			{
				return null;
			}
		}

		#endregion

		#region Collections

		/// <summary>
		/// Check if the AFObject has been added to a collection yet.
		/// </summary>
		/// <param name="parentId">The ID of parent attribute.</param>
		/// <remarks>
		/// Returns true if it has been added to a collection, false otherwise.
		/// </remarks>
		internal virtual bool CheckIfAddedToCollection(Guid parentId)
		{
			// By default, belonging to a PISystem counts as being in a collection. Derived types
			// can use parentId to decide more narrowly.
			return (PISystem != null);
		}

		internal bool IsAddedToCollection
		{
			get
			{
				// Guid.Empty is passed because no particular parent is being asked about.
				return CheckIfAddedToCollection(Guid.Empty);
			}
		}

		#endregion

		#region Permissions & Proxies

		/// <summary>
		/// Fetches proxy from server pool and update out-dated database if required.
		/// </summary>
		/// <returns> serial proxy object.</returns>
		internal AFSerialProxy GetPrimaryProxyForEditOperation(string operationName)
		{
			// Edits fail early when the system is read-only. Read operations skip this check.
			PISystem?.VerifyNotInReadOnlyMode(operationName);

			return GetProxy(true);
		}

		/// <summary>
		/// Fetches proxy from server pool and update out-dated database if required.
		/// </summary>
		/// <returns> serial proxy object.</returns>
		internal AFSerialProxy GetPrimaryProxyForReadOperation()
		{
			return GetProxy(true);
		}

		/// <summary>
		/// Fetches proxy from server pool but does not update out-dated database.
		/// </summary>
		/// <param name="switchToPrimary">
		/// TRUE if proxy connecting to primary server should be returned; FALSE
		/// otherwise
		/// </param>
		/// <returns> serial proxy object, or null if the PISystem object is not set.</returns>
		internal AFSerialProxy GetProxy(bool switchToPrimary = false)
		{
			// This returns null when there is no PISystem, so callers must handle a missing proxy.
			if (PISystem != null)
			{
				if (MyDatabase != null)
				{
					// The disconnected check runs before the proxy is handed out.
					MyDatabase.CheckDisconnected(this);
				}

				if (switchToPrimary)
				{
					PISystem.SwitchToPrimary();
				}

				return PISystem.ProxyManager.GetSerialProxy();
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Indicates that object id is changed as the result of reload.
		/// </summary>
		/// <remarks>
		/// Go to the parent collection and update the dictionary.
		/// </remarks>
		internal virtual void UpdateIdInParentCollection(Guid oldId, Guid newId)
		{
			if (MyParentCollection != null)
				MyParentCollection.ChangeItemId(this, oldId, newId);
		}

		internal virtual void ReloadParents(bool removeReference, object context)
		{ }

		internal virtual AFObject FindCompositionParent(bool checkedOutOnly)
		{
			return this;
		}

		internal virtual bool IsCompositionReference()
		{
			return false;
		}

		internal virtual bool IsStrongReferenceCollection(AFIdentity identity)
		{
			return true;
		}

		internal virtual void SetStrongReferenceCollection(AFIdentity identity, bool value)
		{ }

		#region Version

		internal virtual AFVersion AFVersion
		{
			[DebuggerStepThrough]
			get
			{
				return null;
			}
		}

		#endregion

		#region Security

		internal virtual AFSecurity AFSecurity
		{
			[DebuggerStepThrough]
			get
			{
				return null;
			}
		}

		internal virtual void LoadSecurity()
		{ }

		#endregion

		#region MyName

		internal virtual string MyName
		{
			[DebuggerStepperBoundary, DebuggerStepThrough]
			get
			{
				return GetMyName();
			}
			set
			{
				// trim the whitespaces
				value = AFSupport.TrimString(value);

				if (MyName != value)
				{
					bool raiseEvent = InitEventItems();
					try
					{
						// A case-only rename skips the collection check, because the collection
						// would otherwise see the object's own name as a clash.
						if (!AFSupport.StringCompare(MyName, value, true))
						{
							// First validate name via collection to avoid data inconsistency in
							// child object.
							ValidateNameInParentCollection(value);
						}

						// AutoCheckOut first to make sure object can be changed in case being
						// checked in by others, and also before fire event
						AutoCheckOut(null, false, true, true, true);

						// enumeration values skip name validation
						bool skipNameValidation = this is AFEnumerationValue;

						// Name validation is skipped only for enumeration values.
						SetMyName(value, false, skipNameValidation, false);
					}
					finally
					{
						// Events collected during the rename are raised even when validation or
						// check-out throws.
						RaiseEventItems(raiseEvent);
					}
				}
			}
		}

		[DebuggerStepperBoundary, DebuggerStepThrough]
		internal string GetMyName()
		{
			// no action here need to be taken care of (check out etc)
			return StorageForName.Name;
		}

		/// <summary>
		/// Sets the underlying name for this object
		/// 
		/// This function returns a bool to indicate whether the name was actually changed.
		/// If the name did not change we don't have to go through the process of checking out the object
		/// and doing the rename.
		/// </summary>
		/// <param name="newName">new name to set internal name to</param>
		/// <param name="force">force check-out and change item name irregardless of checkout status</param>
		/// <param name="skipNameValidation">If true skip name validation, else do validation</param>
		/// <param name="inLoad">check if changing name from AFChangedEvent onload</param>
		/// <returns> True if the name actually changed. Else False </returns>
		internal bool SetMyName(string newName, bool force = false, bool skipNameValidation = false, bool inLoad = false)
		{
			// without validation a null name is stored as an empty name
			if (skipNameValidation && newName == null)
			{
				newName = string.Empty;
			}

			string myName = GetMyName();
			if (skipNameValidation || !String.IsNullOrEmpty(newName))
			{
				// The comparison is case-sensitive, so a case-only rename is still applied.
				if (!StringComparer.InvariantCulture.Equals(myName, newName))
				{
					// The item is renamed before StorageForName changes, so the collection still
					// sees the old name while it updates.
					ChangeItemName(myName, newName, force, inLoad);
					StorageForName = AFName.Create(newName);
					return true;
				}
			}

			return false;
		}
		
		protected bool SetName(string newName)
		{
			return SetMyName(newName, false, false, false);
		}
		#endregion

		#region MyDatabase
		
		internal AFDatabase MyDatabase
		{
			[DebuggerStepThrough]
			get
			{
				return ObjectContext?.Database;
			}
			set
			{
				// A database assigned as its own database keeps its current parent collection and
				// its own PISystem.
				if (this is AFDatabase && ReferenceEquals(this, value)) // Be specific about identity
				{
					ObjectContext = new AFObjectContext(PISystem, value, MyParentCollection);
					return;
				}

				AFCollection collection = ObjectContext?.ParentCollection;

				// Other objects take the PISystem of the new database while keeping their existing
				// parent collection. A null value clears the system as well.
				UpdateObjectContext(value?.PISystem, value, collection);
			}
		}

		/// <summary>
		/// Used exclusively by AFNameResource to associate element objects with effective point
		/// in time.
		/// </summary>
		internal void SetMyDatabase(PISystem system, Guid id, AFTime queryDate)
		{
			AFDatabase database = FindObjectByID(system, AFIdentity.Database, id,
				Guid.Empty, AFTime.MaxValue, true) as AFDatabase;

			// A database that cannot be found is reported as a missing read permission.
			if (database == null)
			{
				throw new SecurityException(AFSupport.FormatString(AFPropertyResources.ERR_NO_READ_PERMISSION,
					Identity, MyName));
			}

			// A query date of AFTime.MaxValue selects the current database. Earlier dates select
			// the database as it was at that time.
			if (queryDate >= AFTime.MaxValue)
			{
				MyDatabase = database;
			}
			else if (database != null)
			{
				// Because database could be a deleted database, database.FindDatabase(queryDate) will throw.
				// That's why it's not safe to call database.FindDatabase(queryDate)
				MyDatabase = database.FindDatabase(queryDate, false);
			}

			// Derived objects are notified after every call, whichever branch set the database.
			OnDatabaseUpdated();
		}
		#endregion
		
		internal virtual void OnDatabaseUpdated()
		{ }

		#region MyUOMDatabase

		internal UOMDatabase MyUOMDatabase
		{
			[DebuggerStepThrough]
			get
			{
				// The checks run from the database itself down to its unit objects. Any other type
				// yields null.
				UOMDatabase db = this as UOMDatabase;
				if (db != null)
				{
					return db;
				}
				else
				{
					UOM uom = this as UOM;
					if (uom != null)
					{
						return uom.Database;
					}

					UOMClass uomClass = this as UOMClass;
					if (uomClass != null)
					{
						return uomClass.Database;
					}

					UOMBaseClass uomBaseClass = this as UOMBaseClass;
					if (uomBaseClass != null)
					{
						return uomBaseClass.Database;
					}
				}

				return null;
			}
		}

		#endregion

		#region MyBaseElement

		internal AFBaseElement MyBaseElement
		{
			[DebuggerStepThrough]
			get
			{
				// A base element is returned as itself. Attributes and ports map to their element,
				// notification parts to their notification, and layers to their model.
				AFBaseElement baseElement = this as AFBaseElement;
				if (baseElement != null)
				{
					return baseElement;
				}

				AFAttribute attribute = this as AFAttribute;
				if (attribute != null)
				{
					return attribute.Element;
				}

				AFNotificationContact contact = this as AFNotificationContact;
				if (contact != null)
				{
					return contact.Notification;
				}

				AFNotificationContent content = this as AFNotificationContent;
				if (content != null)
				{
					return content.Notification;
				}

				AFPort port = this as AFPort;
				if (port != null)
				{
					return port.Element;
				}

				AFLayer layer = this as AFLayer;
				if (layer != null)
				{
					return layer.Model;
				}

				return null;
			}
		}

		#endregion

		#region MyElementTemplate

		internal AFElementTemplate MyElementTemplate
		{
			[DebuggerStepThrough]
			get
			{
				// A template is returned as itself. Other types map to the template they hang
				// from; all remaining types yield null.
				AFElementTemplate elementTemplate = this as AFElementTemplate;
				if (elementTemplate != null)
				{
					return elementTemplate;
				}

				AFBaseElement baseElement = this as AFBaseElement;
				if (baseElement != null)
				{
					return baseElement.Template;
				}

				AFAttributeTemplate attributeTemplate = this as AFAttributeTemplate;
				if (attributeTemplate != null)
				{
					return attributeTemplate.ElementTemplate;
				}

				AFNotificationContact contact = this as AFNotificationContact;
				if (contact != null)
				{
					return contact.NotificationTemplate;
				}

				AFNotificationContent content = this as AFNotificationContent;
				if (content != null)
				{
					return content.NotificationTemplate;
				}

				AFPort port = this as AFPort;
				if (port != null)
				{
					return port.ElementTemplate;
				}

				return null;
			}
		}

		#endregion
	}
}
