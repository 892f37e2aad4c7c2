using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a legacy pre-2010 server SDK PI Server security identifier.
    /// </summary>
    public class LegacyACL : IEquatable<LegacyACL>, IComparable<LegacyACL>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyACL"/> class.
        /// </summary>
        public LegacyACL()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyACL"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="group">The user group.</param>
        /// <param name="access">The access.</param>
        public LegacyACL(string owner, string group, string access)
        {
            Owner = owner;
            Group = group;
            Access = access;
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        public string Owner { get; }

        /// <summary>
        /// Gets the user group.
        /// </summary>
        /// <value>
        /// The user group.
        /// </value>
        public string Group { get; }

        /// <summary>
        /// Gets the access bit mask.
        /// </summary>
        /// <value>
        /// The access bit mask.
        /// </value>
        public string Access { get; }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// <para>A value that indicates the relative order of the objects being compared. The return value has these meanings: <br />Value <br />Meaning  <br /> Less than zero  <br />This instance precedes <paramref name="other" /> in the sort order. <br /> Zero  <br />This instance occurs in the same position in the sort order as <paramref name="other" />. <br /> Greater than zero  <br />This instance follows <paramref name="other" /> in the sort order.<br /></para>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Thrown if other is null.</exception>
        public int CompareTo(LegacyACL other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            if (object.ReferenceEquals(this, other))
            {
                return 0;
            }
            // Fields compare ordinally and case-insensitively, in the order owner, group, access.
            // A null value sorts before any string. For example, ("piadmin","g1","o:rw") against
            // ("PIADMIN","g1","o:r") gives 0, 0 and then a positive value, so the first follows
            // the second.
            var ownerResults = String.Compare(Owner, other.Owner, StringComparison.OrdinalIgnoreCase);
            var groupResults = String.Compare(Group, other.Group, StringComparison.OrdinalIgnoreCase);
            var accessResults = String.Compare(Access, other.Access, StringComparison.OrdinalIgnoreCase);

            if (ownerResults != 0)
            {
                return ownerResults;
            }
            if (groupResults != 0)
            {
                return groupResults;
            }
            if (accessResults != 0)
            {
                return accessResults;
            }
            return 0;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// True if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        public bool Equals(LegacyACL other)
        {
            if (other == null)
            {
                return false;
            }
            if (object.ReferenceEquals(other, this))
            {
                return true;
            }
            // Equality follows CompareTo, so differences in letter case are ignored.
            return this.CompareTo(other) == 0;
        }

        /// <summary>
        /// Converts a legacy PI Server security object to a version 2010 server SDK PI Server security object.
        /// </summary>
        /// <param name="legacyACL">The legacy access control list to convert.</param>
        /// <returns>The PI Server security object.</returns>
        public static ACL ToACL(LegacyACL legacyACL)
        {
            var acl = new ACL();
            if (!string.IsNullOrWhiteSpace(legacyACL.Access))
            {
                // Access holds space-separated entries of the form "who:verbs". For example, Owner
                // "piadmin", Group "piusers" and Access "o:rw g:r w:" give piadmin Read|Write,
                // piusers Read, and PIWorld with no access.
                var aces = legacyACL.Access.Split(' ');
                foreach (var ace in aces)
                {
                    var values = ace.Split(':');
                    var access = SecurityAccess.None;

                    if (values.GetUpperBound(0) >= 1)
                    {
                        var verbs = values.GetValue(1).ToString().Trim();
                        // Only lowercase 'r' and 'w' count; any other character is ignored. An
                        // entry with no colon keeps access 0 but can still add an ACE.
                        for (var i = 0; i < verbs.Length; i++)
                        {
                            switch (verbs[i])
                            {
                                case 'r':
                                    access |= SecurityAccess.Read;
                                    break;
                                case 'w':
                                    access |= SecurityAccess.Write;
                                    break;
                            }
                        }
                    }

                    // The "who" letter matches case-insensitively. An "o" or "g" entry is dropped
                    // when Owner or Group is blank. PIWorld is added only when a "w" entry
                    // appears. Empty entries from repeated spaces match nothing.
                    if (!string.IsNullOrWhiteSpace(legacyACL.Owner) && values.GetValue(0).ToString().Trim().ToLower().Equals("o"))
                    {
                        acl.Add(new ACE(legacyACL.Owner, access, SecurityVerb.Allow));
                    }
                    else if (!string.IsNullOrWhiteSpace(legacyACL.Group) && values.GetValue(0).ToString().Trim().ToLower().Equals("g"))
                    {
                        acl.Add(new ACE(legacyACL.Group, access, SecurityVerb.Allow));
                    }
                    else if (values.GetValue(0).ToString().Trim().ToLower().Equals("w"))
                    {
                        acl.Add(new ACE("PIWorld", access, SecurityVerb.Allow));
                    }
                }
            }
            else
            {
                // A blank Access grants nothing, but it still lists the owner and group when they
                // are not blank, and always lists PIWorld, each with no access.
                var access = SecurityAccess.None;
                if (!string.IsNullOrWhiteSpace(legacyACL.Owner))
                {
                    acl.Add(new ACE(legacyACL.Owner, access, SecurityVerb.Allow));
                }
                if (!string.IsNullOrWhiteSpace(legacyACL.Group))
                {
                    acl.Add(new ACE(legacyACL.Group, access, SecurityVerb.Allow));
                }
                acl.Add(new ACE("PIWorld", access, SecurityVerb.Allow));
            }
            return acl;
        }

        /// <summary>
        /// Converts this legacy PI Server security object to a version 2010 server SDK PI Server security object.
        /// </summary>
        /// <returns>The PI Server security object.</returns>
        public ACL ToACL()
        {
            return ToACL(this);
        }

        /// <summary>
        /// Compares the current object using the <see cref="CompareTo(LegacyACL)" /> routine.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>
        ///   <c>true</c> if the objects are equal; otherwise <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as LegacyACL);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The case-insensitive hash matches the case-insensitive Equals. A null field hashes
            // as an empty string.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Owner ?? string.Empty)
                ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Group ?? string.Empty)
                ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Access ?? string.Empty);
        }
    }
}
