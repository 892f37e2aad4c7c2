namespace OSIsoft.AF
{
    /// <summary>
    /// Represents a PI access control list (ACL) entry.
    /// </summary>
    public struct AFSecurityEntry: System.IEquatable<AF.AFSecurityEntry>
    {
        /// <summary>
        /// Specifies the name portion of the security entry.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Specifies the identity associated with the security entry.
        /// </summary>
        public AF.AFSecurityIdentity Identity { get; private set; }

        /// <summary>
        /// This member is true if this security entry represents access allowed.
        /// </summary>
        public bool AllowAccess { get; private set; }

        /// <summary>
        /// Returns a set of rights (or permissions) associated with this ACL entry.
        /// </summary>
        public AF.AFSecurityRights Rights { get; private set; }

        /// <summary>
        /// Returns a String that represents the current Object.
        /// </summary>
        public override string ToString()
        {
            // Output has the form Name:A(rights) or Name:D(rights). For example, an allow entry
            // named Admins with Read and Write gives "Admins:A(r,w)". A null Name gives an empty
            // prefix.
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(this.Name);
            if (this.AllowAccess)
            {
                buffer.Append(":A");
            }
            else
            {
                buffer.Append(":D");
            }
            buffer.Append("(");
            // Letters always appear in this fixed order, whatever the flag values. Rights without
            // a letter here are not shown.
            if ((this.Rights & AFSecurityRights.Read) != 0)
            {
                buffer.Append("r,");
            }
            if ((this.Rights & AFSecurityRights.Write) != 0)
            {
                buffer.Append("w,");
            }
            if ((this.Rights & AFSecurityRights.ReadData) != 0)
            {
                buffer.Append("rd,");
            }
            if ((this.Rights & AFSecurityRights.WriteData) != 0)
            {
                buffer.Append("wd,");
            }
            if ((this.Rights & AFSecurityRights.Delete) != 0)
            {
                buffer.Append("d,");
            }
            if ((this.Rights & AFSecurityRights.Execute) != 0)
            {
                buffer.Append("x,");
            }
            if ((this.Rights & AFSecurityRights.Admin) != 0)
            {
                buffer.Append("a,");
            }
            if ((this.Rights & AFSecurityRights.Subscribe) != 0)
            {
                buffer.Append("s,");
            }
            if ((this.Rights & AFSecurityRights.SubscribeOthers) != 0)
            {
                buffer.Append("so,");
            }
            if ((this.Rights & AFSecurityRights.Annotate) != 0)
            {
                buffer.Append("an,");
            }
            // Drops the comma after the last right. With no rights the last character is '(', so
            // an empty set prints as "()".
            if (buffer.Length > 1 && buffer[buffer.Length - 1] == ',')
            {
                buffer.Remove(buffer.Length - 1, 1);
            }
            buffer.Append(")");
            return buffer.ToString();
        }

        /// <summary>
        /// Identity stays at its default here. Only the name, allow flag and rights are set.
        /// </summary>
        internal AFSecurityEntry(string name, bool allowAccess, AF.AFSecurityRights rights)
        {
            this.Name = name;
            this.AllowAccess = allowAccess;
            this.Rights = rights;
        }

        /// <summary>
        /// The name is taken from identity, so identity must not be null.
        /// </summary>
        internal AFSecurityEntry(AF.AFSecurityIdentity identity, bool isAllow, AF.AFSecurityRights rights)
            : this(identity.Name, isAllow, rights)
        {
            this.Identity = identity;
        }

        /// <summary>
        /// Returns true if obj is equal to the current object in value.
        /// </summary>
        /// <param name="obj">The <see cref="AF.AFSecurityEntry"/> to compare with the current object.</param>
        public bool Equals(AFSecurityEntry obj)
        {
            if (this.AllowAccess != obj.AllowAccess)
            {
                return false;
            }
            if (this.Rights != obj.Rights)
            {
                return false;
            }
            // Names match ignoring case, using ordinal rules. GetHashCode uses the same comparer,
            // so entries that are equal hash alike.
            if (!string.Equals(this.Name, obj.Name, System.StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (this.Identity != obj.Identity)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        [System.Diagnostics.DebuggerStepThrough()]
        public override bool Equals(object obj)
        {
            return (obj is AF.AFSecurityEntry && this.Equals((AF.AFSecurityEntry)(obj)));
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public override int GetHashCode()
        {
            // A null Name hashes as 0, which keeps the hash defined for a default-constructed
            // entry.
            int nameHash = this.Name == null ? 0 : System.StringComparer.OrdinalIgnoreCase.GetHashCode(this.Name);
            return AF.AFSupport.CombineHashCodes(nameHash, this.Identity, this.AllowAccess, this.Rights);
        }

        /// <summary>
        /// Returns true if lhs is equal to rhs in value, false otherwise.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static bool operator ==(AF.AFSecurityEntry lhs, AF.AFSecurityEntry rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Returns true if lhs is not equal to rhs in value, false otherwise.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static bool operator !=(AF.AFSecurityEntry lhs, AF.AFSecurityEntry rhs)
        {
            return !lhs.Equals(rhs);
        }
    }
}
