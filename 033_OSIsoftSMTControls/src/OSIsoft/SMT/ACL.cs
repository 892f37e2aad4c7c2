/*
 * Converts between PI access-control-list text and ACE objects. ParseACL uses a regular expression
 * to split text such as "piadmin: A(r,w) | piworld: A(r)" into entries, and ACLString (used by
 * ToString) joins entries back with " | ". GetDefault reads a point class attribute from a server
 * and parses it, or falls back to a fixed three-entry list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace OSIsoft.SMT
{
    /// <summary>
    /// Describes a Vintage PI ACL
    /// </summary>
    public class ACL : List<ACE>
    {
        public ACL()
        {
        }

        public override string ToString()
        {
            return ACLString(this);
        }

        [System.Flags]
        public enum AccessList
        {
            Read = 1,
            Write = 2
        }

        public enum VerbList
        {
            Allow,
            Deny
        }

        public static ACL ParseACL(string ACL)
        {
            ACL result = new ACL();
            // Each match reads an optional leading '|', an identity up to ':', a verb up to '(',
            // and an access list inside parentheses. Surrounding whitespace is skipped. For
            // "piadmin: A(r,w) | piworld: A(r)" the matches are (piadmin, A, r,w) and (piworld, A,
            // r).
            Regex r = new Regex(@"\s*\|?\s*(?<Identity>[^:]*)\b\s*:\s*(?<Verb>[^(]*)\b\s*\((?<Access>[^\)]*)\)");
            MatchCollection mc = r.Matches(ACL);
            foreach (Match m in mc)
            {
                VerbList Verb;
                // Only "a" (any case) gives Allow. Every other verb text, including an empty one,
                // becomes Deny.
                if (m.Groups["Verb"].Value.ToLower() == "a")
                    Verb = VerbList.Allow;
                else
                    Verb = VerbList.Deny;

                AccessList access = 0;
                // Tokens are trimmed and lower-cased, and anything other than r or w is ignored,
                // so "(x)" or "()" gives no access bits.
                string[] astrAccess = m.Groups["Access"].Value.ToLower().Split(',');
                foreach (string s in astrAccess)
                {
                    if (s.Trim() == "r")
                        access |= AccessList.Read;
                    else if (s.Trim() == "w")
                        access |= AccessList.Write;
                }
                // Text the pattern does not match is skipped, so malformed input yields fewer
                // entries or an empty ACL, not an error.
                result.Add(new ACE(m.Groups["Identity"].Value, Verb, access));
            }
            return result;

        }

        public static string ACLString(ACL items)
        {
            StringBuilder sb = new StringBuilder();
            bool bFirst = true;
            foreach (ACE ace in items)
            {
                // The separator goes only between entries. Two entries give "piadmin: A(r,w) |
                // piworld: A(r)", which ParseACL reads back to the same entries.
                if (bFirst)
                {
                    bFirst = false;
                    sb.Append(ace.ToString());
                }
                else
                {
                    sb.AppendFormat(" | {0}", ace.ToString());
                }
            }
            return sb.ToString();
        }

        public static ACL GetDefault(PISDK.Server PIServer, string PointClass, string Attribute)
        {
            ACL result = null;
            // The fallback list is used when there is no server or the point class lookup yields
            // null.
            if (PIServer != null)
            {
                PISDK.PointClass ptClass = PIServer.PointClasses[PointClass];
                if (ptClass != null)
                {
                    result = ParseACL(((object)ptClass.PointAttributes[Attribute].Value).ToString());
                }
            }
            if (result == null)
            {
                result = new ACL();
                result.Add(new ACE("piadmin", VerbList.Allow, AccessList.Read | AccessList.Write));
                result.Add(new ACE("piadmins", VerbList.Allow, AccessList.Read));
                result.Add(new ACE("piworld", VerbList.Allow, AccessList.Read));
            }
            return result;
        }
    }


    /// <summary>
    /// An access control entry
    /// </summary>
    public class ACE
    {
        string _identity;
        ACL.VerbList _verb;
        ACL.AccessList _access;

        /// <summary>
        /// A new ACE allows read and write access for an empty identity.
        /// </summary>
        public ACE()
        {
            _identity = string.Empty;
            _verb = ACL.VerbList.Allow;
            _access = ACL.AccessList.Read | ACL.AccessList.Write;
        }

        public ACE(string Identity, ACL.VerbList Verb, ACL.AccessList Access)
        {
            this._identity = Identity;
            this._verb = Verb;
            this._access = Access;
        }

        public ACL.AccessList Access
        {
            get
            {
                return _access;
            }
            set
            {
                _access = value;
            }
        }

        public ACL.VerbList Verb
        {
            get
            {
                return _verb;
            }
            set
            {
                _verb = value;
            }
        }

        public string Identity
        {
            get
            {
                return _identity;
            }
            set
            {
                _identity = value;
            }
        }

        /// <summary>
        /// Produces the form ParseACL reads: Deny with Write only on "x" gives "x: D(w)", Read |
        /// Write gives "r,w", and no access bits give "x: A()" or "x: D()".
        /// </summary>
        public override string ToString()
        {
            string verb = string.Empty;
            switch (_verb)
            {
                case ACL.VerbList.Allow:
                    verb = "A";
                    break;
                case ACL.VerbList.Deny:
                    verb = "D";
                    break;
            }

            string access = string.Empty;
            if ((_access & ACL.AccessList.Read) == ACL.AccessList.Read)
                access = "r";

            if ((_access & ACL.AccessList.Write) == ACL.AccessList.Write)
            {
                if (string.IsNullOrEmpty(access))
                    access = "w";
                else
                    access = string.Format("{0},w", access);
            }

            return string.Format("{0}: {1}({2})", _identity, verb, access);
        }

    }

    /// <summary>
    /// Basic event args for changing ACL's
    /// </summary>
    public class ACLChangedEventArgs : EventArgs
    {
        private ACL _acl;

        public ACLChangedEventArgs(ACL ACL)
        {
            _acl = ACL;
        }
        public ACL ACL
        {
            get
            {
                return _acl;
            }
            set
            {
                _acl = value;
            }
        }
    }

}
