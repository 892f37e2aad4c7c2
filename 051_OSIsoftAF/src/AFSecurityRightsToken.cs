/*
 * Holds a security identifier together with the AF object it applies to, that object's database,
 * an optional owner id and security item, and the rights to add or remove as adjustments. Both
 * constructors fill every property, and the shorter one passes 0 as the owner id. Equality
 * compares all eight properties, but the hash leaves out SecurityOwnerId, so tokens that differ
 * only in owner are unequal yet hash alike. SecurityItemType turns the token into a service
 * top-object type, preferring the explicit security item and otherwise using the object's
 * identity.
 */
namespace OSIsoft.AF
{
    [System.Serializable]
    public struct AFSecurityRightsToken: System.IEquatable<AF.AFSecurityRightsToken>
    {
        public System.Guid DatabaseId { get; set; }

        public long SecurityId { get; set; }

        public AF.AFIdentity ObjectIdentity { get; set; }

        public System.Guid ObjectId { get; set; }

        public int SecurityOwnerId { get; set; }

        public AF.AFSecurityItem SecurityItem { get; set; }

        public AF.AFSecurityRights AddAdjustments { get; set; }

        public AF.AFSecurityRights RemoveAdjustments { get; set; }

        /// <summary>
        /// Returns a Unicode string representing the current object.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(AF.AFSupport.FormatString("{0} {1}: SecurityId={2}", this.ObjectIdentity, AF.Diagnostics.AFETWTrace.Format(this.ObjectId), this.SecurityId));
            // Each optional part is shown only when it differs from its zero or empty default, and
            // each is added with AppendLine, so every part ends with a line break; a token with
            // owner 5 and a security item prints the head, then ", SecurityOwnerId=5" and ",
            // SecurityItem=..." on lines of their own.
            if (this.SecurityOwnerId != 0)
            {
                buffer.AppendLine(AF.AFSupport.FormatString(", SecurityOwnerId={0}", this.SecurityOwnerId));
            }
            if (this.SecurityItem != 0)
            {
                buffer.AppendLine(AF.AFSupport.FormatString(", SecurityItem={0}", this.SecurityItem));
            }
            // DatabaseId is left out both when it is empty and when it equals ObjectId, so it is
            // only printed when it adds information beyond the object id.
            if (this.DatabaseId != System.Guid.Empty && this.DatabaseId != this.ObjectId)
            {
                buffer.AppendLine(AF.AFSupport.FormatString(", DatabaseId={0}", AF.Diagnostics.AFETWTrace.Format(this.DatabaseId)));
            }
            if (this.AddAdjustments != 0)
            {
                buffer.AppendLine(AF.AFSupport.FormatString(", AddAdjustments={0}", this.AddAdjustments));
            }
            if (this.RemoveAdjustments != 0)
            {
                buffer.AppendLine(AF.AFSupport.FormatString(", RemoveAdjustments={0}", this.RemoveAdjustments));
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Delegates with securityOwnerId set to 0, the value that ToString treats as having no
        /// owner.
        /// </summary>
        public AFSecurityRightsToken(System.Guid databaseId, long securityId, AF.AFIdentity objectIdentity, System.Guid objectId, AF.AFSecurityItem securityItem = AF.AFSecurityItem.Default, AF.AFSecurityRights addAdjustments = AF.AFSecurityRights.None, AF.AFSecurityRights removeAdjustments = AF.AFSecurityRights.None)
            : this(databaseId, securityId, objectIdentity, objectId, 0, securityItem, addAdjustments, removeAdjustments)
        {
        }

        public AFSecurityRightsToken(System.Guid databaseId, long securityId, AF.AFIdentity objectIdentity, System.Guid objectId, int securityOwnerId, AF.AFSecurityItem securityItem = AF.AFSecurityItem.Default, AF.AFSecurityRights addAdjustments = AF.AFSecurityRights.None, AF.AFSecurityRights removeAdjustments = AF.AFSecurityRights.None)
        {
            this.DatabaseId = databaseId;
            this.SecurityId = securityId;
            this.ObjectIdentity = objectIdentity;
            this.ObjectId = objectId;
            this.SecurityOwnerId = securityOwnerId;
            this.SecurityItem = securityItem;
            this.AddAdjustments = addAdjustments;
            this.RemoveAdjustments = removeAdjustments;
        }

        /// <summary>
        /// All eight properties must match; the checks return false at the first difference,
        /// starting with the security id.
        /// </summary>
        public bool Equals(AFSecurityRightsToken obj)
        {
            if (this.SecurityId != obj.SecurityId)
            {
                return false;
            }
            if (this.SecurityItem != obj.SecurityItem)
            {
                return false;
            }
            if (this.ObjectId != obj.ObjectId)
            {
                return false;
            }
            if (this.ObjectIdentity != obj.ObjectIdentity)
            {
                return false;
            }
            if (this.DatabaseId != obj.DatabaseId)
            {
                return false;
            }
            if (this.AddAdjustments != obj.AddAdjustments)
            {
                return false;
            }
            if (this.RemoveAdjustments != obj.RemoveAdjustments)
            {
                return false;
            }
            if (this.SecurityOwnerId != obj.SecurityOwnerId)
            {
                return false;
            }
            return true;
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public override bool Equals(object obj)
        {
            return (obj is AF.AFSecurityRightsToken && this.Equals((AF.AFSecurityRightsToken)(obj)));
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public override int GetHashCode()
        {
            // SecurityOwnerId is not part of the hash; this still agrees with Equals, since tokens
            // that Equals calls equal produce the same hash.
            return AF.AFSupport.CombineHashCodes(this.DatabaseId, this.SecurityId, this.ObjectIdentity, this.ObjectId, this.SecurityItem, this.AddAdjustments, this.RemoveAdjustments);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public static bool operator ==(AF.AFSecurityRightsToken lhs, AF.AFSecurityRightsToken rhs)
        {
            return lhs.Equals(rhs);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        public static bool operator !=(AF.AFSecurityRightsToken lhs, AF.AFSecurityRightsToken rhs)
        {
            return !lhs.Equals(rhs);
        }

        internal Service.dcTopObjects SecurityItemType
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                // An explicit security item takes precedence over the object identity; its value
                // is cast through byte, so only its low eight bits become the top-object type.
                if (this.SecurityItem != 0)
                {
                    return (Service.dcTopObjects)(byte)this.SecurityItem;
                }
                else
                {
                    // With SecurityItem left at Default (0), the type comes from converting
                    // ObjectIdentity instead.
                    return AFSerialize.AFIdentityToDCTopObjects(this.ObjectIdentity);
                }
            }
        }
    }
}
