using System;
using System.Text.RegularExpressions;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net
{
	#region ACE / ACL classes
	/// <summary>
	/// Access Control Entry - defines one set of permissions
	/// </summary>
	public class ACE : IEquatable<ACE>, IComparable<ACE>
	{
		/// <summary>
		/// ACE instance into which to parse a PI ACE string
		/// ACE()
		/// </summary>
		public ACE()
		{}
		
		/// <summary>
		/// ACE(identity, access, verb) instantiates a new Access Control Entry.
		/// </summary>
		/// <param name="identity">is a required argument containing a Windows user SID to relate to this ACE instance</param>
		/// <param name="access">is a required argument specifying the SecurityAccess to set on the ACE</param>
		/// <param name="verb">is a required argument specifying the SecurityVerb (Allow/Deny) to set on the ACE</param>
		public ACE(String identity, SecurityAccess access, SecurityVerb verb)
		{
			// A null identity is rejected because hashing, comparison and formatting use Identity
			// without any null check.
			if (null == identity)
				throw new ArgumentNullException("identity");

			Identity = identity;
			Access = access;
			Verb = verb;
		}

		/// <summary>
		/// The Identity of the ACE, containing the Windows user SID
		/// </summary>
		public String Identity { get; }

		/// <summary>
		/// The Access defined in the ACE
		/// </summary>
		public SecurityAccess Access { get; }

		/// <summary>
		/// The Verb defined in the ACE (Allow/Deny)
		/// </summary>
		public SecurityVerb Verb { get; }

		/// <summary>
		/// Comparator
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(ACE other)
		{
			if (other == null)
				throw new ArgumentNullException("other");
			if (other == this)
				return 0;
			// The sort order is identity first (ordinal, ignoring case), then access, then verb.
			int identityCompare = string.Compare(Identity, other.Identity, StringComparison.OrdinalIgnoreCase);
			int accessCompare = Access.CompareTo(other.Access);
			if (identityCompare != 0)
				return identityCompare;
			return accessCompare == 0 ? Verb.CompareTo(other.Verb) : accessCompare;
		}

		/// <summary>
		/// IEquatable
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(ACE other)
		{
			if (other == null)
				return false;
			if (other == this)
				return true;
			// Equality follows CompareTo. Two ACEs are equal when their identities match ignoring
			// case and their access and verb are the same, so "PIWorld: A(r)" equals "piworld:
			// A(r)".
			return other.CompareTo(this) == 0;
		}

		/// <summary>
		/// String for this ACE suitable for writing to PI.
		/// </summary>
		/// <returns>returns the ACE instance as an ACE string.</returns>
		public override String ToString()
		{

			String verb;
			// A verb other than Allow or Deny is written as "?". ParseACL drops any entry with
			// that letter.
			switch (Verb)
			{
				case SecurityVerb.Allow:
					verb = "A";
					break;
				case SecurityVerb.Deny:
					verb = "D";
					break;
				default:
					verb = "?";
					break;
			}

			// Read and Write give "r,w", Read alone gives "r", Write alone gives "w", and neither
			// gives an empty string.
			String access = string.Empty;
			if ((Access & SecurityAccess.Read) == SecurityAccess.Read) access = ((Access & SecurityAccess.Write) == SecurityAccess.Write) ? "r,w" : "r";
			else if ((Access & SecurityAccess.Write) == SecurityAccess.Write) access = "w";

			// For example, an entry for PIWorld with Read under Allow formats as "PIWorld: A(r)".
			// ParseACL accepts this form back.
			return Identity + ": " + verb + "(" + access + ")";
		}

		/// <summary>
		/// Standard override of the Equals method
		/// http://msdn.microsoft.com/en-us/library/ms173147(VS.80).aspx
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override Boolean Equals(object obj)
		{
			return Equals(obj as ACE);
		}
		
		/// <summary>
		/// Standard override of the GetHashCode method
		/// http://msdn.microsoft.com/en-us/library/ms173147(VS.80).aspx
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(Identity) ^ ((SecurityVerb)Access + (int)Verb).GetHashCode();
		}

	}

	/// <summary>
	/// A MODIFIABLE collection of ACE instances which support IEquatable for comparison against another instance.
	/// E.g.: IOW equality is not depdendent on ACE ORDER!
	/// Also supports parsing a PI-SDK valid ACL
	/// </summary>
	public class ACL : IList<ACE>, IEquatable<ACL>, IComparable<ACL>
	{
		/// <summary>
		/// The list keeps insertion order. ToLegacyACL reads the entries by position, while ACL
		/// equality ignores order.
		/// </summary>
		private readonly List<ACE> _acl;

		/// <summary>
		/// The default constructor
		/// ACL()
		/// </summary>
		public ACL()
		{
			_acl = new List<ACE>();
		}

		/// <summary>
		/// IEquatable
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(ACL other)
		{
			if (other == null)
				throw new ArgumentNullException("other");
			if ((object)other == (object)this)
				return 0;
			// compare individual elements for equality
			if (Count != other.Count)
			{
				// When the counts differ, the longer list ranks higher whatever its entries are.
				if (Count > other.Count)
					return 1;
				else
					return -1;
			}
			/// Compare the items without respect to order as "order doesn't matter"
			if (other.Any(item => !Contains(item))) // Are there any items in the other ACL that are not in this ACL
				return 1;
			if (this.Any(item => !other.Contains(item)))// Are there any items in this ACL that are not in the other ACL
				return -1;
			// Reaching here means each list holds every entry of the other. How many times an
			// entry occurs is not checked, so [X, X, Y] and [X, Y, Y] compare as equal.
			return 0;
		}

		/// <summary>
		/// IEquatable
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(ACL other)
		{
			if ((object)other == (object)this)
				return true;
			if ((object)other == null)
				return false;
			return CompareTo(other) == 0;
		}

		/// <summary>
		/// Implementation of IEnumerable
		/// <br>http://msdn.microsoft.com/en-us/library/9eekhta0.aspx.</br>
		/// </summary>
		/// <returns></returns>
		public IEnumerator<ACE> GetEnumerator()
		{
			return _acl.GetEnumerator();
		}

		/// <summary>
		/// Implementation of IEnumerable
		/// <br>http://msdn.microsoft.com/en-us/library/9eekhta0.aspx.</br>
		/// </summary>
		/// <returns>Enumerator</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Add an ACE instance to the ACL
		/// http://msdn.microsoft.com/en-us/library/y45ch752.aspx.
		/// </summary>
		/// <param name="item"></param>
		public void Add(ACE item)
		{
			if (null == item)
				throw new ArgumentNullException("item");
			// Entries are appended in call order, and that order decides which entry ToLegacyACL
			// treats as the owner and which as the group.
			_acl.Add(item);
		}

		/// <summary>
		/// Supported by http://msdn.microsoft.com/en-us/library/yt2hy8dk.aspx.
		/// </summary>
		public void Clear()
		{
			_acl.Clear();
		}

		/// <summary>
		/// Supported by http://msdn.microsoft.com/en-us/library/x48s69h4.aspx.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Contains(ACE item)
		{
			return _acl.Contains(item);
		}

		/// <summary>
		/// Implementation of ICollection
		/// http://msdn.microsoft.com/en-us/library/8cz49c4d.aspx.
		/// </summary>
		/// <param name="array"></param>
		/// <param name="arrayIndex"></param>
		public void CopyTo(ACE[] array, int arrayIndex)
		{
			_acl.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Implementation of ICollection
		/// http://msdn.microsoft.com/en-us/library/6ka77273.aspx.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Remove(ACE item)
		{
			if (null == item)
				throw new ArgumentNullException("item");
			return _acl.Remove(item);
		}

		/// <summary>
		/// http://msdn.microsoft.com/en-us/library/0sbxh9x8.aspx.
		/// </summary>
		public int Count => _acl.Count;

		/// <summary>
		/// http://msdn.microsoft.com/en-us/library/zz8hc29c.aspx.
		/// </summary>
		public bool IsReadOnly => false;

		/// <summary>
		/// Implementation of IList
		/// http://msdn.microsoft.com/en-us/library/a8557406.aspx.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public int IndexOf(ACE item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			return _acl.IndexOf(item);
		}

		/// <summary>
		/// Implementation of IList
		/// http://msdn.microsoft.com/en-us/library/x9454e2z.aspx.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		public void Insert(int index, ACE item)
		{
			if (null == item)
				throw new ArgumentNullException("item");
			_acl.Insert(index, item);
		}

		/// <summary>
		/// Implementation of IList
		/// http://msdn.microsoft.com/en-us/library/afef38d4.aspx.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			_acl.RemoveAt(index);
		}

		/// <summary>
		/// Implementation of IList item this[int index]
		/// http://msdn.microsoft.com/en-us/library/328s2zsk.aspx.
		/// </summary>
		/// <param name="index"></param>
		/// <returns>ACE</returns>
		public ACE this[int index]
		{
			get { return _acl[index]; }
			set { _acl[index] = value; }
		}



		/// <summary>
		/// Parse an ACLString
		/// http://www.regular-expressions.info/dotnet.html.
		/// </summary>
		/// <param name="aclString"></param>
		/// <returns></returns>
		public static ACL ParseACL(string aclString)
		{
			if (null == aclString)
				throw new ArgumentNullException("aclString");
			ACL acl = new ACL();
			// Each match is one entry of the form "identity: verb(access)", with an optional
			// leading "|" separator. For example, "piadmin: A(r,w) | PIWorld: A(r)" yields two
			// matches, and text that fits no match is skipped. An empty string yields an empty
			// ACL.
			Regex rx = new Regex(@"\s*\|?\s*(?<Identity>[^:]*)\s*:\s*(?<Verb>[^(]*)\s*\((?<Access>[^\)]*)\)");
			MatchCollection matches = rx.Matches(aclString);
			foreach (Match m in matches)
			{
				SecurityVerb verb;
				// Only the verbs "a" and "d" are accepted, in either case. An entry with any other
				// verb is dropped without an error.
				if (string.Equals(m.Groups["Verb"].Value.Trim(), "a", StringComparison.CurrentCultureIgnoreCase))
					verb = SecurityVerb.Allow;
				else if (string.Equals(m.Groups["Verb"].Value.Trim(), "d", StringComparison.CurrentCultureIgnoreCase))
					verb = SecurityVerb.Deny;
				else
					continue;
				// Rights start empty. Empty parentheses or unknown letters give an entry with no
				// access, and "r,w", "w,r" and "r, w" all give Read and Write.
				SecurityAccess access = 0;
				var accessArray = m.Groups["Access"].Value.Split(',');
				foreach (var accessInstance in accessArray)
				{
					if (string.Equals(accessInstance.Trim(), "r", StringComparison.InvariantCultureIgnoreCase))
						access |= SecurityAccess.Read;
					else if (string.Equals(accessInstance.Trim(), "w", StringComparison.InvariantCultureIgnoreCase))
						access |= SecurityAccess.Write;
				}
				// The Identity group stops only at the colon, so it can capture surrounding
				// spaces, and trimming removes them.
				acl.Add(new ACE(m.Groups["Identity"].Value.Trim(), access, verb));
			}
			return acl;
		}

		/// <summary>
		/// ToLegacyACL
		/// </summary>
		/// <param name="security"></param>
		/// <returns></returns>
		public static LegacyACL ToLegacyACL(ACL security)
		{
			string world = string.Empty;
			string group = string.Empty;
			string owner = string.Empty;
			// The legacy form is valid only for exactly three entries, in a fixed order: the owner
			// first, the group second and PIWorld last. Any other count is rejected before the
			// entries are read.
			if (security.Count != 3)
				throw new PILegacyACLException(string.Format(Resources.Localizable.LegacyACLExceptionStringFormat, Resources.Localizable.LegacyACLOnlyOneOfEachType));

			// The first ACE is the Owner
			ACE a = security[0];
			ACE b = security[1];
			ACE c = security[2];

			// The legacy form cannot express Deny, so a single Deny entry rejects the whole list.
			if (a.Verb != SecurityVerb.Allow || b.Verb != SecurityVerb.Allow || c.Verb != SecurityVerb.Allow)
				throw new PILegacyACLException(string.Format(Resources.Localizable.LegacyACLExceptionStringFormat, Resources.Localizable.LegacyACLOnlyAllowVerbSupported));

			// The last one MUST be PIWorld
			if (!string.Equals(c.Identity, "PIWorld", StringComparison.OrdinalIgnoreCase))
				throw new PILegacyACLException(string.Format(Resources.Localizable.LegacyACLExceptionStringFormat, Resources.Localizable.LegacyACLRequiresOneOfEachType));

			// The legacy form names only the owner and the group. The world entry adds rights but
			// no name.
			string ownerName = a.Identity;
			string groupName = b.Identity;

			if ((a.Access & SecurityAccess.Read) == SecurityAccess.Read) owner += "r";
			if ((a.Access & SecurityAccess.Write) == SecurityAccess.Write) owner += "w";
			if ((b.Access & SecurityAccess.Read) == SecurityAccess.Read) group += "r";
			if ((b.Access & SecurityAccess.Write) == SecurityAccess.Write) group += "w";
			if ((c.Access & SecurityAccess.Read) == SecurityAccess.Read) world += "r";
			if ((c.Access & SecurityAccess.Write) == SecurityAccess.Write) world += "w";

			// For example, "piadmin: A(r,w) | piadmins: A(r) | PIWorld: A(r)" gives the owner
			// piadmin, the group piadmins and the access string "o:rw g:r w:r". An entry with no
			// rights gives an empty letter run, as in "w:".
			string access = @"o:" + owner + @" g:" + group + @" w:" + world;

			return new LegacyACL(ownerName, groupName, access);
		}

		/// <summary>
		/// Convert an ACL to a LegacyACL.
		/// 
		/// This instance method is equiavlent to ACL.ToLegacyACL(this)
		/// </summary>
		/// <returns></returns>
		public LegacyACL ToLegacyACL()
		{
			return ToLegacyACL(this);
		}

		/// <summary>
		/// This will emit an ACLString for the instance.
		/// <seealso cref="http://stackoverflow.com/questions/2541810/in-c-how-do-i-combine-implode-a-generic-ilistt-collection-into-a-single-str"/>
		/// </summary>
		/// <param name="acl"></param>
		/// <returns></returns>
		public static String ACLString(ACL acl)
		{
			if (acl == null)
				throw new ArgumentNullException("acl");
			StringBuilder sb = new StringBuilder();
			// Entries are joined with " | " in list order, which is the separator ParseACL
			// accepts. An empty ACL gives an empty string.
			bool first = true;
			foreach (var item in acl)
			{
				if (first)
				{
					first = false;
					sb.Append(item);
				}
				else
					sb.AppendFormat(" | {0}", item);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Remove
		/// </summary>
		/// <param name="identity"></param>
		/// <returns></returns>
		public bool Remove(string identity)
		{
			if (null == identity)
				throw new ArgumentNullException("identity");
			if (null != _acl)
			{
				// Only the first entry whose identity matches, ignoring case, is removed.
				// Returning inside the loop ends the enumeration straight after the list is
				// changed.
				foreach (var item in _acl.Where(item => string.Equals(item.Identity, identity, StringComparison.CurrentCultureIgnoreCase)))
				{
					return _acl.Remove(item);
				}
			}
			return false;
		}

		/// <summary>
		/// EqualityOperator
		/// http://msdn.microsoft.com/en-us/library/53k8ybth.aspx
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static bool operator ==(ACL x, ACL y)
		{
			if ((object)x == (object)y)
				return true;
			if ((object)x == null)
				return false;
			if ((object)y == null)
				return false;
			// The operator uses the same order-independent comparison as Equals, so two lists
			// holding the same entries in a different order are ==.
			return x.CompareTo(y) == 0;
		}

		/// <summary>
		/// http://msdn.microsoft.com/en-us/library/53k8ybth.aspx
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static bool operator !=(ACL x, ACL y)
		{
			return !(x == y);
		}

		/// <summary>
		/// Override of ToString()
		/// </summary>
		/// <returns></returns>
		public override String ToString()
		{
			return ACLString(this);
		}

		/// <summary>
		/// Standard override of the Equals method
		/// http://msdn.microsoft.com/en-us/library/ms173147(VS.80).aspx
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override Boolean Equals(object obj)
		{
			return Equals(obj as ACL);
		}

		/// <summary>
		/// Standard override of the GetHashCode method
		/// http://msdn.microsoft.com/en-us/library/ms173147(VS.80).aspx
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return _acl != null ? _acl.Distinct().Aggregate(0, (h, ace) => h ^ ace.GetHashCode()) : 0;
		}

	}
	#endregion

	/// <summary>
	/// Database security
	/// </summary>
	public class DatabaseSecurity : IEquatable<DatabaseSecurity>
	{
		private DatabaseSecurity(String tableName, String description, ACL security)
		{
			Tablename = tableName;
			Description = description;
			Security = security;
		}

		/// <summary>
		/// The name of the table with which this DatabaseSecurity is associated.
		/// </summary>
		public String Tablename { get; }
		
		/// <summary>
		/// Description of the table
		/// </summary>
		public String Description { get; }
		
		/// <summary>
		/// The ACL instance associated with this table
		/// </summary>
		public ACL Security { get; }


		/// <summary>
		/// The implementation of IEquatable
		/// </summary>
		/// <param name="other">a DatabaseSecurity instance to compare to the current instance</param>
		/// <returns>Boolean indicating if the instances are equal</returns>
		public bool Equals(DatabaseSecurity other)
		{
			if (other == null)
				return false;
			if (this == other)
				return true;
			// Here the ACEs are compared in order through SequenceEqual. This differs from ACL
			// equality, so the same entries listed in another order make two instances unequal.
			return Tablename.Equals(other.Tablename) && string.Equals(Description, other.Description) && ((object)Security == null ? (object)other.Security == null : (object)other.Security != null && Security.SequenceEqual(other.Security));
		}

		private static void MinimumServerVersionBulkAccessCheck(ClientChannel channel)
		{
			// Using BulkAccess methods requires a minimum server version
			Version minVersion;
			// The check throws only when the server version is known and too old. A defaulted
			// version lets the request go ahead.
			if (!channel.ServerVersion.SupportPIGTableBulkAccess(out minVersion))
			{
				// Check if defaulted and ignore if it is defaulted. At worst this will return a no tables message.
				if (!channel.ServerVersion.IsDefault())
				{
					throw new PIVersionNotSupportedException($"Bulk database operations are not supported on pre-{minVersion} servers.  The server you are operating against is {channel.ServerVersion}.", minVersion);
				}
			}
		}

		/// <summary>
		/// Parse a IVariantTable into a DatabaseSecurity
		/// </summary>
		/// <param name="table"></param>
		/// <param name="variantTable"></param>
		/// <returns></returns>
		internal static DatabaseSecurity ParseVariantTable(String table, IVariantTable variantTable)
		{
			String description = null;
			ACL security = null;
			foreach (var pair in variantTable)
			{
				// Keys are matched ignoring case. A DispRName value replaces the table name that
				// was passed in. When the Security key is missing, Security stays null, and when
				// Description is missing, Description stays null.
				if (string.Equals(pair.Key, "Description", StringComparison.CurrentCultureIgnoreCase))
				{
					description = pair.Value.ToString();
				}
				else if (string.Equals(pair.Key, "Security", StringComparison.CurrentCultureIgnoreCase))
				{
					security = ACL.ParseACL(pair.Value.ToString());
				}
				else if (string.Equals(pair.Key, "DispRName", StringComparison.CurrentCultureIgnoreCase))
				{
					table = pair.Value.ToString();
				}
			}

			return new DatabaseSecurity(table, description, security);
		}

		/// <summary>
		/// Parse a IVariantTable into a DatabaseSecurity
		/// </summary>
		/// <param name="table"></param>
		/// <param name="variantTable"></param>
		/// <returns></returns>
		internal static DatabaseSecurity ParseLegacyVariantTable(String table, IVariantTable variantTable)
		{
			String owner = string.Empty, group = string.Empty, access = string.Empty;
			foreach (var pair in variantTable)
			{
				// Keys here are matched with exact case. DispRName is ignored, so the table name
				// that was passed in is kept.
				switch (pair.Key)
				{
					case "DispRName":
						break;
					case "Owner":
						owner = pair.Value.ToString();
						break;
					case "Group":
						group = pair.Value.ToString();
						break;
					case "Access":
						access = pair.Value.ToString();
						break;
					default:
						break;
				}
			}
			// The legacy table has no description, so an empty string is stored instead of null.
			return new DatabaseSecurity(table, string.Empty, new LegacyACL(owner, group, access).ToACL());
		}

		/// <summary>
		/// Retrieve a DatabaseSecurityCollection from PI.
		/// Initial implementation will L/O all Database Security. To L/O only Database Security changes,
		/// set changeCounter to a non-zero value and use the GetChanges()/GetChangesAsync() methods of the DatabaseSecurityCollection
		/// </summary>
		/// <param name="channel">The ClientChannel to use for this request</param>
		/// <returns>DatabaseSecurityCollection of the results</returns>
		public static DatabaseSecurityCollection GetCollection(ClientChannel channel) { return GetCollection(channel, 0L); }

		/// <summary>
		/// Retrieve a DatabaseSecurityCollection from PI.
		/// Initial implementation will L/O all Database Security. To L/O only Database Security changes,
		/// set changeCounter to a non-zero value and use the GetChanges()/GetChangesAsync() methods of the DatabaseSecurityCollection
		/// </summary>
		/// <param name="channel">The ClientChannel to use for this request</param>
		/// <param name="changeCounter">set to a non-zero value will initialize the collecton with the results, but will enable the
		/// changeCounter to be used with the DatabaseSecurityCollection.GetChanges()/GetChangesAsync() methods</param>
		/// <returns>DatabaseSecurityCollection of the results</returns>
		public static DatabaseSecurityCollection GetCollection(ClientChannel channel, Int64 changeCounter)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			MinimumServerVersionBulkAccessCheck(channel);
			// The counter is passed by reference, so the collection stores the value it holds
			// after the call, not the value the caller supplied.
			IList<DatabaseSecurity> result = PIGTableBulk<DatabaseSecurity>.Get(channel, ref changeCounter, PITableType.DatabaseSecurity, ParseVariantTable);
			DatabaseSecurityCollection collection = new DatabaseSecurityCollection()
			{
				Channel = channel,
				ChangeCounter = changeCounter
			};
			// When the server returns no result, the collection is still returned, but empty.
			if (result != null)
				collection._items = result;
			return collection;
		}

		/// <summary>
		/// Get a collection of all DatabaseSecurity in PI.
		/// </summary>
		/// <param name="channel">The PI channel to use for connecting to PI</param>
		/// <returns>An strongly typed object containing PIConstellation information: IList(string table, string description, ACL acl)</returns>
		public static IList<DatabaseSecurity> Get(ClientChannel channel)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			IVariantTableTable table;
			using (OperationHandle operationHandle = new OperationHandle(channel, PIObjectType.User, true))
			{
				ServiceOperations.ServiceOperationFactory.Operations.GetDatabaseSecurityTable(operationHandle, out table);
				// The table is disposed before the error is rethrown, so a failed read does not
				// keep it.
				if (operationHandle.Error != null)
				{
					table.Dispose();
					throw operationHandle.Error;
				}
			}
			List<DatabaseSecurity> dbs;
			try
			{
			dbs = new List<DatabaseSecurity>(table.Count);

			// The parser is chosen by the server version. Servers without Windows security give
			// owner/group/access rows, which go through the legacy parser.
			dbs.AddRange(from item in table select channel.ServerVersion.SupportWindowsSecurity(out Version _) ? ParseVariantTable(item.Key, item.Value) : ParseLegacyVariantTable(item.Key, item.Value));
			}
			finally
			{
				table.Dispose();
			}
			return dbs;
		}

		/// <summary>
		/// Get a specific piece of database security in PI.
		/// </summary>
		/// <returns>A strongly typed object containing PIConstellation information: IList(string description, ACL acl)</returns>
		/// <param name="channel">The PI channel to use for connecting to PI</param>
		/// <param name="table">the table in question</param>
		public static DatabaseSecurity Get(ClientChannel channel, string table)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			if (table == null)
				throw new ArgumentNullException("table");

			// =========================================================
			// PI Table Read Access Supported - Use PI Table Read Access
			// =========================================================
			if (channel.ServerVersion.SupportPIGTableAccess(out Version _))
			{
				// Servers without Windows security return owner/group/access fields, so those rows
				// need the legacy parser.
				if (!channel.ServerVersion.SupportWindowsSecurity(out Version _))
				{
					return PIGTable<DatabaseSecurity>.Get(channel, table, PITableType.DatabaseSecurity, ParseLegacyVariantTable);
				}
				return PIGTable<DatabaseSecurity>.Get(channel, table, PITableType.DatabaseSecurity, ParseVariantTable);
			}

			// =====================================================================
			// Fall Back On Get All - PI Table Read Access Is NOT Supported On Server
			// =====================================================================
			IVariantTableTable variantTableTable;
			using (OperationHandle operationHandle = new OperationHandle(channel, PIObjectType.User, true))
			{
				ServiceOperations.ServiceOperationFactory.Operations.GetDatabaseSecurityTable(operationHandle, out variantTableTable);
				try
				{
					if (operationHandle.Error != null)
					{
						variantTableTable.Dispose();
						throw operationHandle.Error;
					}

					// The table name is matched ignoring case, and the first match is returned.
					foreach (var kvPair in variantTableTable.Where(item => string.Equals(item.Key, table, StringComparison.InvariantCultureIgnoreCase)))
					{
						return channel.ServerVersion.SupportWindowsSecurity(out Version _) ? ParseVariantTable(kvPair.Key, kvPair.Value) : ParseLegacyVariantTable(kvPair.Key, kvPair.Value);
					}
				}
				finally
				{
					// The table is disposed on every path out of the try, including the early
					// return.
					variantTableTable.Dispose();
				}
			}

			// This point is reached only when no row matches the name.
			throw new PIObjectNotFoundException($"Table {table} not found.", null);
		}

		/// <summary>
		/// Edit the Database Security of a specified PI Table
		/// </summary>
		/// <param name="channel">The PI channel to use for connecting to PI</param>
		/// <param name="table">The name of the table</param>
		/// <param name="security">The ACL to set on the table</param>
		public static void Edit(ClientChannel channel, string table, ACL security)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			if (table == null)
				throw new ArgumentNullException("table");
			if (security == null)
				throw new ArgumentNullException("security");

			// Important: doing the boolean check, considering defaulted requests will not throw this exception.
			if (!channel.ServerVersion.SupportWindowsSecurity(out Version minVersion) && !channel.ServerVersion.IsDefault())
				throw new PIVersionNotSupportedException($"DatabaseSecurity.Edit(channel, table, security) is not supported on pre-{minVersion} servers.  The server you are operating against is {channel.ServerVersion}.", minVersion);

			// Create the table to pass in
			byte[] tableName = ((string)table).ToByteArray();
			// ToString gives the same " | "-separated text as ACLString, and this text is the form
			// sent to the server.
			byte[] aclString = security.ToString().ToByteArray();
			nint variantTablePtr = UnsafeNativeMethods.Security.CreatACL(tableName, tableName.Length, aclString, aclString.Length);

			using (OperationHandle operationHandle = new OperationHandle(channel, PIObjectType.User, true))
			using (VariantTableTable variantTable = new VariantTableTable(variantTablePtr, true))
			{
				ServiceOperations.ServiceOperationFactory.Operations.SetDatabaseSecurityTable(operationHandle, variantTable);
				if (operationHandle.Error != null)
					throw operationHandle.Error;
			}
		}

		/// <summary>
		/// Edit the Database Security of a specified PI Table
		/// </summary>
		/// <param name="channel">The PI channel to use for connecting to PI</param>
		/// <param name="table">The name of the table</param>
		/// <param name="security">A string specifying a valid server ACL.  Supported syntax: "acetype {| acetype}[Windows uses only]."
		/// ace_type := owner_ace | group_ace | world_ace
		/// owner_ace := 'o:' rights
		/// group_ace := 'g:' rights
		/// world_ace := 'w:' rights
		/// rights := [r][w]</param>
		public static void Edit(ClientChannel channel, string table, LegacyACL security)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			if (table == null)
				throw new ArgumentNullException("table");
			if (security == null)
				throw new ArgumentNullException("security");
			// Create the table to pass in
			byte[] tableArray = ((string)table).ToByteArray();

			// Create the table to pass in
			byte[] ownerArray = ((string)security.Owner).ToByteArray();
			byte[] groupArray = ((string)security.Group).ToByteArray();
			byte[] accessArray = ((string)security.Access).ToByteArray();

			// This overload does no server-version check. Owner, group and access are sent exactly
			// as the LegacyACL holds them.
			IntPtr variantTablePtr = UnsafeNativeMethods.Security.CreateLegacyACL(tableArray, tableArray.Length, ownerArray, ownerArray.Length, groupArray, groupArray.Length, accessArray, accessArray.Length);

			using (OperationHandle operationHandle = new OperationHandle(channel, PIObjectType.User, true))
			using (VariantTableTable variantTable = new VariantTableTable(variantTablePtr, true))
			{
				ServiceOperations.ServiceOperationFactory.Operations.SetDatabaseSecurityTable(operationHandle, variantTable);
				if (operationHandle.Error != null)
					throw operationHandle.Error;
			}
		}

		/// <summary>
		/// Search for Database Security based upon a filter
		/// </summary>
		/// <param name="channel"></param>
		/// <param name="filter"></param>
		/// <returns></returns>
		public static DatabaseSecurityCollection Search(ClientChannel channel, IList<BulkSearchFilter> filter)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			if (filter == null)
				throw new ArgumentNullException("filter");
			MinimumServerVersionBulkAccessCheck(channel);
			long changeCounter = 0;
			// The filter is copied, so later changes to the caller's list do not alter the filter
			// stored in the collection.
			List<BulkSearchFilter> filterCopy = filter.ToList();
			IList<DatabaseSecurity> result = PIGTableBulk<DatabaseSecurity>.Search(channel, ref changeCounter, filterCopy, PITableType.DatabaseSecurity, ParseVariantTable);
			DatabaseSecurityCollection collection = null;
			// Unlike GetCollection, a null result from the server makes this method return null
			// instead of an empty collection.
			if (result != null)
				collection = new DatabaseSecurityCollection()
				{
					Channel = channel,
					ChangeCounter = changeCounter,
					SearchFilter = filterCopy,
					_items = result
				};
			return collection;
		}

		/// <summary>
		/// Standard override of the Equals method
		/// http://msdn.microsoft.com/en-us/library/ms173147(VS.80).aspx
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override Boolean Equals(object obj)
		{
			return Equals(obj as DatabaseSecurity);
		}
		
		/// <summary>
		/// Standard override of the GetHashCode method
		/// http://msdn.microsoft.com/en-us/library/ms173147(VS.80).aspx
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash is built from ToString, which lists the entries in order. This matches the
			// order-sensitive Equals above.
			return (Tablename + Description + Security).GetHashCode();
		}
	}
}
