/*
 * Turns a bare account name into the "DOMAIN\name" form Windows reports for it, by resolving the
 * name to a SID and looking that SID back up with LookupAccountSid. Names that already contain a
 * backslash are accepted as they are. Each failure returns false, with the reason in errorMessage.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Principal;

namespace SetupDialogs
{
       public static class NormalizeUsernameHelper
        {

            [DllImport("advapi32.dll", SetLastError = true)]
            private static extern bool LookupAccountSid(string lpSystemName, [MarshalAs(UnmanagedType.LPArray)] byte[] byteArr, StringBuilder sbName, ref uint cbName, StringBuilder sbDomainname, ref uint cbDomainName, out SidType usageType);

            /// <summary>
            /// Receives the account kind from LookupAccountSid; the value is not examined
            /// afterwards.
            /// </summary>
            private enum SidType
            {
                User = 1,
                Group = 2,
                Domain = 3,
                Alias = 4,
                WellKnownGroup = 5,
                DeletedAccount = 6,
                Invalid = 7,
                Unknown = 8,
                Computer = 9
            }

            public static bool TryGetNormalizedUserName(string username, out string normalizedUsername, out string errorMessage)
            {
                if (String.IsNullOrEmpty(username))
                {
                    normalizedUsername = username;
                    errorMessage = "username is null or empty.";
                    return false;
                }
                // Any backslash marks the name as already qualified, so "CORP\svc" is returned
                // unchanged without checking that the account exists.
                string [] subs = username.Split('\\');
                if (subs.Length > 1)
                {
                    normalizedUsername = username;
                    errorMessage = String.Empty;
                    return true;
                }

                NTAccount account = new NTAccount(username);

                try
                {
                    SecurityIdentifier sid;
                    // Translate throws IdentityNotMappedException when the name cannot be
                    // resolved, and the catch below turns that into errorMessage.
                    sid = (SecurityIdentifier)account.Translate(typeof(SecurityIdentifier));
                
                    byte[] byteSID = new byte[sid.BinaryLength];

                    sid.GetBinaryForm(byteSID, 0);

                    // Both builders start at their default capacity, so a long name makes the
                    // first call fail with 122 and report the sizes it needs.
                    StringBuilder sbName = new StringBuilder();
                    uint cchName = (uint)sbName.Capacity;
                    StringBuilder sbDomainname = new StringBuilder();
                    uint cchDomainName = (uint)sbDomainname.Capacity;

                    SidType use;
                    if (LookupAccountSid(null, byteSID, sbName, ref cchName, sbDomainname, ref cchDomainName, out use))
                    {
                        errorMessage = String.Empty;
                        normalizedUsername = String.Format("{0}\\{1}", sbDomainname, sbName);
                        return true;
                    }

                    int err = Marshal.GetLastWin32Error();
                    if (err == 122) //insufficient buffer. Retry with the sizes returned by the first call.
                    {
                        sbName.EnsureCapacity((int)cchName);
                        sbDomainname.EnsureCapacity((int)cchDomainName);
                        if (LookupAccountSid(null, byteSID, sbName, ref cchName, sbDomainname, ref cchDomainName, out use))
                        {
                    errorMessage = String.Empty;
                            normalizedUsername = String.Format("{0}\\{1}", sbDomainname, sbName);
                            return true;
                        }
                        err = Marshal.GetLastWin32Error();
                    }
                    // Reached when the first call fails with another error or the retry also
                    // fails; err holds the latest Win32 code.
                    errorMessage = String.Format("Failed to normalize username {0} with error code {1}.", username, err);
                }
                catch (IdentityNotMappedException ex)
                {
                    errorMessage = ex.Message;
                }
                catch (SystemException ex)
                {
                    errorMessage = ex.Message;
                }
                
                // Every failing path ends here with an empty normalized name rather than the
                // input.
                normalizedUsername = String.Empty;
                return false;
            }
        }
}
