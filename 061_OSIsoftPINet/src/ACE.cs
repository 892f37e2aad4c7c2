using System;

namespace OSIsoft.PI.Net
{
  /// <summary>
  /// An access control entry.
  /// </summary>
  public class ACE : IEquatable<ACE>, IComparable<ACE>
  {
    #region Construction & desctruction

    /// <summary>
    /// Initializes a new instance of the <see cref="ACE"/> class.
    /// </summary>
    /// <param name="identity">The identity.</param>
    /// <param name="access">The access rights.</param>
    /// <param name="verb">The verb.</param>
    public ACE(string identity, SecurityAccess access, SecurityVerb verb)
    {
      // A null identity is rejected; the parameterless constructor, however, leaves it null, which
      // GetHashCode allows for.
      if (identity == null)
        throw new ArgumentNullException("identity");

      this._identity = identity;
      this._access = access;
      this._verb = verb;
    } 
    #endregion Construction & desctruction

    #region Properties

    /// <summary>
    /// Gets the identity.
    /// </summary>
    public string Identity
    {
      get { return this._identity; }
    }

    /// <summary>
    /// Gets the access.
    /// </summary>
    public SecurityAccess Access
    {
      get { return this._access; }
    }

    /// <summary>
    /// Gets the verb.
    /// </summary>
    public SecurityVerb Verb
    {
      get { return this._verb; }
    } 
    #endregion Properties

    #region Methods

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      string verb = string.Empty;
      switch (this._verb)
      {
        case (SecurityVerb.Allow):
          // Single letters match what ACL.ParseACL reads back, for example "piadmin: A(r,w)".
          verb = "A";
          break;
        case (SecurityVerb.Deny):
          verb = "D";
          break;
      }
      string right = string.Empty;
      SecurityAccess actualAccess = this._access;
      // Read is written before write, joined by a comma; an entry with no rights gives empty
      // parentheses.
      if ((actualAccess & SecurityAccess.Read) != 0)
        right = "r";
      if ((actualAccess & SecurityAccess.Write) != 0)
      {
        if (string.IsNullOrEmpty(right))
          right = "w";
        else
          right = string.Format("{0},w", right);
      }

      return string.Format("{0}: {1}({2})", this._identity, verb, right);
    }

    /// <summary>
    /// Compares the current object with another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns>
    /// Zero if this object is located in the same position in the sort order as the object; less than 0 if this object precedes the object; and greater than 0 if this object follows object.
    /// </returns>
    /// <exception cref="ArgumentNullException"><paramref name="other"/> is <c>null</c>.</exception>
    public virtual int CompareTo(ACE other)
    {
      if (other == null)
        throw new ArgumentNullException("other");

      if (object.ReferenceEquals(other, this))
        return 0;

      // Identities compare without regard to case, then by access, then by verb; both comparisons
      // run before either is tested.
      int identityComp = string.Compare(this._identity, other._identity, true);
      int accessComp = this._access.CompareTo(other._access);
      if (identityComp != 0)
        return identityComp;
      if (accessComp != 0)
        return accessComp;

      return this._verb.CompareTo(other._verb);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="other">The object to compare this instance to.</param>
    /// <returns></returns>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool Equals(ACE other)
    {
      if (other == null)
        return false;

      if (object.ReferenceEquals(other, this))
        return true;

      // Equality is the same as a zero CompareTo, so case-different identities with the same
      // rights count as equal.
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

      ACE acl = other as ACE;
      return this.Equals(acl);
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
    public override int GetHashCode()
    {
      // The identity is lowered before hashing so that case-different entries that are equal also
      // hash alike.
      if (this._identity != null)
        return this._identity.ToLowerInvariant().GetHashCode() ^
            (int)this._access ^
            (int)this._verb;

      return
        (int)this._access ^
        (int)this._verb;
    } 
    #endregion Methods

    #region Privates

    /// <summary>
    /// Initializes a new instance of the <see cref="ACE"/> class.
    /// </summary>
    public ACE() 
    { }
    #endregion Privates

    #region Fields

    private string _identity;

    private SecurityAccess _access;

    private SecurityVerb _verb;

    #endregion Fields
  }
}
