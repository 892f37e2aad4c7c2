using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
  /// <summary>
  /// An access control list.
  /// </summary>
  public class ACL : IList<ACE>, IEquatable<ACL>, IComparable<ACL>
  {
    #region Construction & desctruction

    /// <summary>
    /// Initializes a new instance of the <see cref="ACL"/> class.
    /// </summary>
    public ACL()
    {
      this._acl = new List<ACE>();
    } 
    #endregion Construction & desctruction

    #region Methods

    #region Access control list conversion methods

    /// <summary>
    /// Parses the ACL.
    /// </summary>
    /// <param name="acl">The access control list.</param>
    /// <returns>The parsed access control list.</returns>
    public static ACL ParseACL(string acl)
    {
      if (acl == null)
        throw new ArgumentNullException("aclString");

      // The raw list text goes to debug output before parsing.
      Debug.WriteLine(acl);

      ACL list = new ACL();
      // Entries look like "identity: verb(rights)", optionally led by '|'; text that fits no entry
      // is skipped without an error.
      foreach (Match entry in new Regex(@"\s*\|?\s*(?<Identity>[^:]*)\s*:\s*(?<Verb>[^(]*)\s*\((?<Access>[^\)]*)\)").Matches(acl))
      {
        SecurityVerb verb;
        // Only "a" or "d" in any case is accepted as a verb; an entry with any other verb is
        // dropped rather than failing the whole parse.
        if (string.Equals(entry.Groups["Verb"].Value.Trim(), "a", StringComparison.InvariantCultureIgnoreCase))
          verb = SecurityVerb.Allow;
        else if (string.Equals(entry.Groups["Verb"].Value.Trim(), "d", StringComparison.InvariantCultureIgnoreCase))
          verb = SecurityVerb.Deny;
        else
          continue;

        SecurityAccess access = 0;
        // Unknown rights letters are ignored, so "(x)" gives an entry with no rights.
        string[] actual = entry.Groups["Access"].Value.Split(new char[] { ',' });
        for (int index = 0; index < actual.Length; ++index)
        {
          string a = actual[index];
          if (string.Equals(a.Trim(), "r", StringComparison.InvariantCultureIgnoreCase))
            access |= SecurityAccess.Read;
          else if (string.Equals(a.Trim(), "w", StringComparison.InvariantCultureIgnoreCase))
            access |= SecurityAccess.Write;
        }
        // Entries keep their input order and duplicates are not merged.
        list.Add(new ACE(entry.Groups["Identity"].Value.Trim(), access, verb));
      }
      return list;
    }

    /// <summary>
    /// Returns the string representation of the specified access control list.
    /// </summary>
    /// <param name="acl">The access control list.</param>
    /// <returns>String representation of the ACL.</returns>
    public static string ACLString(ACL acl)
    {
      if (acl == null)
        throw new ArgumentNullException("acl");

      StringBuilder s = new StringBuilder();
      bool firstTime = true;
      foreach (ACE entry in acl)
      {
        // Entries are joined with " | " so that ParseACL can read the result back.
        if (firstTime)
        {
          firstTime = false;
          s.Append(entry.ToString());
        }
        else
          s.AppendFormat(" | {0}", entry.ToString());
      }

      return s.ToString();
    }

    /// <summary>
    /// Returns the string representation of this access control list.
    /// </summary>
    /// <returns>String representation of the ACL.</returns>
    public override string ToString()
    {
      return ACL.ACLString(this);
    } 
    #endregion Access control list conversion methods

    #region IList<ACE> Members

    /// <summary>
    /// Gets or sets the <see cref="ACE"/> at the specified index.
    /// </summary>
    /// <value></value>
    public virtual ACE this[int index]
    {
      get { return this._acl[index]; }
      set { this._acl[index] = value; }
    }

    /// <summary>
    /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"/>.
    /// </summary>
    /// <returns>The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"/></returns>
    public virtual int Count
    {
      get { return this._acl.Count; }
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only.
    /// </summary>
    /// <returns>True if the <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only; otherwise, false.</returns>
    public virtual bool IsReadOnly
    {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      get { return false; }
    }

    /// <summary>
    /// Adds the specified access control entry to the access control list.
    /// </summary>
    /// <param name="item">The item.</param>
    public virtual void Add(ACE item)
    {
      if (item == null)
        throw new ArgumentNullException("item");

      this._acl.Add(item);
    }

    /// <summary>
    /// Removes all access control entries from the access control list.
    /// </summary>
    public virtual void Clear()
    {
      this._acl.Clear();
    }

    /// <summary>
    /// Determines whether the specified access control list contains a specific access control entry.
    /// </summary>
    /// <param name="item">The entry.</param>
    /// <returns></returns>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool Contains(ACE item)
    {
      return this._acl.Contains(item);
    }

    /// <summary>
    /// Copies the access control entries stored in the access control list to a one-dimensional Array instance at the specified index.
    /// </summary>
    /// <param name="array">The one-dimensional <see cref="T:System.Array"/> that is the destination of the access control entries copied from the access control list. The <see cref="T:System.Array"/> must have zero-based indexing.</param>
    /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
    public virtual void CopyTo(ACE[] array, int arrayIndex)
    {
      this._acl.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Searches for the specified access control entry and returns the zero-based index of the first occurrence within the access control list.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns></returns>
    public virtual int IndexOf(ACE item)
    {
      if (item == null)
        throw new ArgumentNullException("item");

      return this._acl.IndexOf(item);
    }

    /// <summary>
    /// Inserts an access control entry into the access control list at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
    /// <param name="item">The item.</param>
    public virtual void Insert(int index, ACE item)
    {
      if (item == null)
        throw new ArgumentNullException("item");

      this._acl.Insert(index, item);
    }

    /// <summary>
    /// Removes the first occurrence of a specific access control entry from the access control list.
    /// </summary>
    /// <param name="identity">The identity of the item to remove.</param>
    /// <returns></returns>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool Remove(string identity)
    {
      if (identity == null)
        throw new ArgumentNullException("identity");

      List<ACE> list = this._acl;
      if (list != null)
      {
        foreach (ACE current in list)
        {
          // Matching by identity here uses the current culture, unlike the compare in ACE, which
          // uses string.Compare with case ignored.
          if (string.Equals(current.Identity, identity, StringComparison.CurrentCultureIgnoreCase))
            return this._acl.Remove(current);
        }
      }
      return false;
    }

    /// <summary>
    /// Removes the first occurrence of a specific access control entry from the access control list.
    /// </summary>
    /// <param name="item">The item to remove.</param>
    /// <returns></returns>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool Remove(ACE item)
    {
      if (item == null)
        throw new ArgumentNullException("item");

      return this._acl.Remove(item);
    }

    /// <summary>
    /// Removes the <see cref="ACE"/> at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the entry to remove.</param>
    public virtual void RemoveAt(int index)
    {
      this._acl.RemoveAt(index);
    } 
    #endregion IList<ACE> Members

    #region IComparable<ACL> Members

    /// <summary>
    /// Compares the current object with another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns>
    /// Zero if this object is located in the same position in the sort order as the object; less than 0 if this object precedes the object; and greater than 0 if this object follows object.
    /// </returns>
    /// <exception cref="ArgumentNullException"><paramref name="other"/> is <c>null</c>.</exception>
    public virtual int CompareTo(ACL other)
    {
      if (other == null)
        throw new ArgumentNullException("other");

      if (object.ReferenceEquals(this, other))
        return 0;

      // A longer list sorts after a shorter one; for example, 3 entries against 2 gives 1.
      if (this.Count != other.Count)
      {
        int result = 1;
        if (this.Count <= other.Count)
          result = -result;
        return result;
      }

      // Membership uses ACE equality, so order does not matter; for lists of equal length that
      // differ, the answer depends on which side lacks an entry.
      foreach (ACE entry in other)
      {
        if (!this.Contains(entry))
          return 1;
      }

      foreach (ACE entry in this)
      {
        if (!other.Contains(entry))
          return -1;
      }

      return 0;
    } 
    #endregion IComparable<ACL> Members

    #region IEquatable<ACL> Members

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="other">The object to compare this instance to.</param>
    /// <returns></returns>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool Equals(ACL other)
    {
      if (object.ReferenceEquals(other, this))
        return true;

      if (object.ReferenceEquals(other, null))
        return false;

      // This check can never be true on an instance call.
      if (object.ReferenceEquals(null, this))
        return false;

      return (this.CompareTo(other) == 0);
    } 
    #endregion IEquatable<ACL> Members

    #region General purpose comparison methods

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static bool operator ==(ACL x, ACL y)
    {
      if (object.ReferenceEquals(x, y))
        return true;

      if (object.ReferenceEquals(x, null))
        return false;

      if (object.ReferenceEquals(null, y))
        return false;

      return (x.CompareTo(y) == 0);
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static bool operator !=(ACL x, ACL y)
    {
      return !(x == y);
    } 
    #endregion General purpose comparison methods

    #region Legacy (implemented for compatibility with the former PI RPC) methods

    /// <summary>
    /// Converts this <see cref="ACL"/> object to a <see cref="LegacyACL"/> object.
    /// </summary>
    /// <returns>The converted <see cref="LegacyACL"/> object.</returns>
    public LegacyACL ToLegacyACL()
    {
      return ACL.ToLegacyACL(this);
    }

    /// <summary>
    /// Converts the <see cref="ACL"/> object to a <see cref="LegacyACL"/> object.
    /// </summary>
    /// <param name="security">The security.</param>
    /// <returns>The converted <see cref="LegacyACL"/> object.</returns>
    public static LegacyACL ToLegacyACL(ACL security)
    {
      string w = string.Empty;
      string g = string.Empty;
      string o = string.Empty;

      // The legacy form holds exactly owner, group and world, in that order, so any other number
      // of entries cannot be converted.
      if (security.Count != 3)
        throw new PILegacyACLException(string.Format(Localizable.LegacyACLExceptionStringFormat, Localizable.LegacyACLOnlyOneOfEachType));

      ACE entry0 = security[0];
      ACE entry1 = security[1];
      ACE entry2 = security[2];

      if ((entry0.Verb == SecurityVerb.Allow) && (entry1.Verb == SecurityVerb.Allow) && (entry2.Verb == SecurityVerb.Allow))
      {
        // Only the third entry is checked by name; the first two are taken as owner and group
        // whatever they are called.
        if (string.Equals(entry2.Identity, "PIWorld", StringComparison.OrdinalIgnoreCase))
        {
          LegacyACL result = new LegacyACL();
          result.Owner = entry0.Identity;
          result.Group = entry1.Identity;

          if ((entry0.Access & SecurityAccess.Read) != 0)
            o += "r";
          if ((entry0.Access & SecurityAccess.Write) != 0)
            o += "w";
          if ((entry1.Access & SecurityAccess.Read) != 0)
            g += "r";
          if ((entry1.Access & SecurityAccess.Write) != 0)
            g += "w";
          if ((entry2.Access & SecurityAccess.Read) != 0)
            w += "r";
          if ((entry2.Access & SecurityAccess.Write) != 0)
            w += "w";

          // Rights become text such as "o:rw g:r w:" which LegacyACL.ToACL reads back.
          result.Access = String.Format("o:{0} g:{1} w:{2}", o, g, w);

          return result;
        }
        else
          throw new PILegacyACLException(string.Format(Localizable.LegacyACLExceptionStringFormat, Localizable.LegacyACLRequiresOneOfEachType));
      }
      else
        throw new PILegacyACLException(string.Format(Localizable.LegacyACLExceptionStringFormat, Localizable.LegacyACLOnlyAllowVerbSupported));
    } 
    #endregion Legacy (implemented for compatibility with the former PI RPC) methods

    #region IEnumerable<ACE> Members

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
    /// </returns>
    protected virtual IEnumerator<ACE> GetEnumerator()
    {
      return this._acl.GetEnumerator();
    } 
    #endregion IEnumerable<ACE> Members

    #region IEnumerable<ACE> Members

    IEnumerator<ACE> IEnumerable<ACE>.GetEnumerator()
    {
      return this.GetEnumerator();
    }
    #endregion

    #region IEnumerable Membershide

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
    /// </returns>
    protected virtual IEnumerator GetEnumeratorOld()
    {
      return this._acl.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumeratorOld();
    }
    #endregion
    #endregion Methods

    #region Fields

    List<ACE> _acl;
    #endregion Fields
  }
}
