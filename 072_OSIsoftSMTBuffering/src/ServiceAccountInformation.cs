/*
 * Holds the account a buffering service runs under: its type, its name, and its password as a
 * SecureString. Each setter raises PropertyChanged through Globals.RunOnUIThread. Equals first
 * compares account types. Only WindowsUser accounts (and Domain, which has the same value) go on
 * to compare name and password. For those, both passwords are copied into unmanaged BSTRs, read as
 * managed strings, and the BSTRs are freed in a finally block.
 */
using System;
using System.ComponentModel;
using System.Security;

namespace OSIsoft.SMT.Buffering
{
    public class ServiceAccountInformation : INotifyPropertyChanged, IEquatable<ServiceAccountInformation>
    {
        private string _accountName;
        private AccountType _bufferingServiceAccountType;
        private SecureString _password;

        public AccountType BufferingServiceAccountType
        {
            get
            {
                return _bufferingServiceAccountType;
            }

            set
            {
                _bufferingServiceAccountType = value;
                OnPropertyChanged("BufferingServiceAccountType");
            }
        }

        public string AccountName
        {
            get
            {
                return _accountName;
            }

            set
            {
                _accountName = value;
                OnPropertyChanged("AccountName");
            }
        }

        public SecureString Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Passing a null other throws, because its account type is read first. For any type other
        /// than WindowsUser, matching types alone give true: two VirtualService entries with
        /// different names are equal.
        /// </summary>
        public bool Equals(ServiceAccountInformation other)
        {
            if (BufferingServiceAccountType != other.BufferingServiceAccountType)
            {
                return false;
            };

            if (BufferingServiceAccountType == AccountType.WindowsUser)
            {
                if (AccountName != other.AccountName)
                {
                    return false;
                }
                // A missing password on either side makes the result false, so a WindowsUser
                // instance with a null password is not equal even to itself.
                if (Password == null || other.Password == null)
                {
                    return false;
                }
                string pwd1 = null;
                string pwd2 = null;
                // Both pointers start at zero, so the finally block has a defined value to pass
                // even if the first conversion throws.
                IntPtr secStringPointer = IntPtr.Zero;
                IntPtr otherSecStringPointer = IntPtr.Zero;
                try
                {
                    secStringPointer = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(Password);
                    pwd1 = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(secStringPointer);

                    otherSecStringPointer = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(other.Password);
                    pwd2 = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(otherSecStringPointer);

                    // Plain string inequality here is ordinal and case-sensitive.
                    if (pwd1 != pwd2)
                    {
                        return false;
                    }
                }
                finally
                {
                    // Runs on both exits, the early false return and the fall-through to true.
                    System.Runtime.InteropServices.Marshal.FreeBSTR(secStringPointer);
                    System.Runtime.InteropServices.Marshal.FreeBSTR(otherSecStringPointer);
                    pwd1 = null;
                    pwd2 = null;
                }
            }

            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:CultureInfo.InvariantCulture")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_skipProvider")]
        [Localizable(false)]
        protected void OnPropertyChanged(string name)
        {
            Action action = () =>
            {
                // Copying the delegate to a local means an unsubscribe between the null check and
                // the call cannot cause a null invocation.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            };
            Globals.RunOnUIThread(action);
        }

        /// <summary>
        /// Values are distinct bits: 1, 2 and 4. LocalMachine and Domain are aliases, so Domain
        /// equals WindowsUser and gets the same credential checks in Equals.
        /// </summary>
        public enum AccountType
        {
            Unknown = 0,
            VirtualService = 0x01,
            WindowsUser = 0x02,
            /// <summary>
            /// A local account, which other machines do not know.
            /// </summary>
            Local = 0x04,
            // The names the buffering manager program uses: the machine's account (a virtual
            // service account or LocalSystem) and a domain account.
            LocalMachine = VirtualService,
            Domain = WindowsUser
        }
    }
}
