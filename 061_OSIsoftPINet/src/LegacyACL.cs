using System;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
  /// <summary>
  /// A security bitmask used to protect data associated with a specific PI Access Control List or PIACL (Owner, Group, World).
  /// </summary>
  /// <remarks>
  ///   <para>The legacy PIACL is a 16-bit structure holding both the identity and the rights of the three main PIACL identities(owner, group, and world). The access rights (Access permissions) in the PIACL are stored in 12 bits.</para>
  ///   <para>In API version 1.3, this class has been made IEquatable and IComparable.</para>
  /// </remarks>
  public class LegacyACL : IEquatable<LegacyACL>, IComparable<LegacyACL>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LegacyACL"/> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="group">The group.</param>
    /// <param name="access">The extended access rights.</param>
    public LegacyACL(string owner, string group, string access)
    {
      this._owner = owner;
      this._group = group;
      this._access = access;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LegacyACL"/> class.
    /// </summary>
    public LegacyACL() { }

    /// <summary>
    /// Gets or sets the owner.
    /// </summary>
    /// <value>The owner.</value>
    public string Owner
    {
      get { return this._owner; }
      set { this._owner = value; }
    }

    /// <summary>
    /// Gets or sets the group.
    /// </summary>
    /// <value>The group.</value>
    public string Group
    {
      get { return this._group; }
      set { this._group = value; }
    }

    /// <summary>
    /// Gets or sets the access.
    /// </summary>
    /// <value>The access.</value>
    public string Access
    {
      get { return this._access; }
      set { this._access = value; }
    }

    /// <summary>
    /// Converts this <see cref="LegacyACL"/> into a corresponding <see cref="ACL"/> object.
    /// </summary>
    /// <returns>The converted access control list object including the security entries known by the target API version.</returns>
    public ACL ToACL()
    {
      return LegacyACL.ToACL(this);
    }

    /// <summary>
    /// Converts the specified <paramref name="legacyACL"/> to an <see cref="ACL"/> object.
    /// </summary>
    /// <param name="legacyACL">The access control list to convert.</param>
    /// <returns>The converted access control list object including the security entries known by the target API version.</returns>
    public static ACL ToACL(LegacyACL legacyACL)
    {
      SecurityAccess verb;
      ACL result = new ACL();
      if (!string.IsNullOrWhiteSpace(legacyACL._access))
      {
        // The text is split by spaces into "o:rw"-style parts; the letter before the colon picks
        // the identity.
        string[] chunk0 = legacyACL._access.Split(new char[] { ' ' });
        for (int index0 = 0; index0 < chunk0.Length; ++index0)
        {
          string text = chunk0[index0];
          string[] chunks = text.Split(new char[] { ':' });
          // The rights are reset for each part; a part with no colon gives an entry with no
          // rights.
          verb = 0;
          if (chunks.GetUpperBound(0) >= 1)
          {
            char[] letters = chunks.GetValue(1).ToString().Trim().ToCharArray();
            for (int index1 = 0; index1 < letters.Length; ++index1)
            {
              // Only lower-case 'r' and 'w' count; other letters, upper case included, are
              // skipped.
              switch (letters[index1])
              {
                case ('r'):
                  verb |= SecurityAccess.Read;
                  continue;
                case ('w'):
                  verb |= SecurityAccess.Write;
                  continue;
                default:
                  continue;
              }
            }
          }
          // An owner or group part is dropped when that identity is blank, and the world part
          // always maps to "PIWorld", so the entry count can be below three.
          if (!string.IsNullOrWhiteSpace(legacyACL._owner) && chunks.GetValue(0).ToString().Trim().ToLower().Equals("o"))
          {
            string identity = legacyACL._owner;
            result.Add(new ACE(identity, verb, SecurityVerb.Allow));
          }
          else if (!string.IsNullOrWhiteSpace(legacyACL._group) && chunks.GetValue(0).ToString().Trim().ToLower().Equals("g"))
          {
            string identity = legacyACL._group;
            result.Add(new ACE(identity, verb, SecurityVerb.Allow));
          }
          else if (chunks.GetValue(0).ToString().Trim().ToLower().Equals("w"))
          {
            string identity = "PIWorld";
            result.Add(new ACE(identity, verb, SecurityVerb.Allow));
          }
        }
      }
      else
      {
        if (!string.IsNullOrWhiteSpace(legacyACL._owner))
        {
          string identity = legacyACL._owner;
          result.Add(new ACE(identity, 0, SecurityVerb.Allow));
        }
        if (!string.IsNullOrWhiteSpace(legacyACL._group))
        {
          string identity = legacyACL._group;
          result.Add(new ACE(identity, 0, SecurityVerb.Allow));
        }
        // Without access text every identity gets no rights, and the world entry is still added.
        result.Add(new ACE("PIWorld", 0, SecurityVerb.Allow));
      }
      return result;
    }

    #region IEquatable<LegacyACL> Members

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
    public override int GetHashCode()
    {
      // Case-insensitive hashes match CompareTo, which ignores case, so equal objects hash alike.
      int hashCode1 = LegacyACL.GetTextHashCode(this._access) ^ LegacyACL.GetTextHashCode(this._group);
      return LegacyACL.GetTextHashCode(this._owner) ^ hashCode1;
    }

    /// <summary>
    /// Gets a case-insensitive hash code of the specified text, or zero if the text is null.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns>The hash code.</returns>
    private static int GetTextHashCode(string text)
    {
      return (text == null) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(text);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="other">The object to compare this instance to.</param>
    /// <returns></returns>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool Equals(LegacyACL other)
    {
      if (other == null)
        return false;

      if (object.ReferenceEquals(other, this))
        return true;

      return (this.CompareTo(other) == 0);
    }

    /// <summary>
    /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
    /// </summary>
    /// <param name="other">The <see cref="System.Object"/> to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override bool Equals(object other)
    {
      if (other == null)
        return false;

      if (object.ReferenceEquals(this, other))
        return true;

      LegacyACL legacyacl = other as LegacyACL;
      return this.Equals(legacyacl);
    }

    #endregion IEquatable<LegacyACL> Members

    #region IComparable<LegacyACL> Members

    /// <summary>
    /// Compares the current object with another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns>
    /// Zero if this object is located in the same position in the sort order as the object; less than 0 if this object precedes the object; and greater than 0 if this object follows object.
    /// </returns>
    /// <exception cref="ArgumentNullException"><paramref name="other"/> is <c>null</c>.</exception>
    public virtual int CompareTo(LegacyACL other)
    {
      if (other == null)
        throw new ArgumentNullException("other");

      if (object.ReferenceEquals(this, other))
        return 0;

      // All three comparisons run first; owner decides, then group, then the access text, all
      // ignoring case; null sorts first.
      int ownerComparison = string.Compare(this._owner, other._owner, StringComparison.OrdinalIgnoreCase);
      int groupComparison = string.Compare(this._group, other._group, StringComparison.OrdinalIgnoreCase);
      int accessComparison = string.Compare(this._access, other._access, StringComparison.OrdinalIgnoreCase);

      if (ownerComparison != 0)
        return ownerComparison;
      if (groupComparison != 0)
        return groupComparison;

      return accessComparison;
    }
    #endregion IComparable<LegacyACL> Members

    #region Fields

    string _owner;

    string _group;

    string _access;

    #endregion Fields
  }
}
