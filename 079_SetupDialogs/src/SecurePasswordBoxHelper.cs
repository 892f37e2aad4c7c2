/*
 * Lets a PasswordBox bind its contents in both directions as a SecureString through the attached
 * EncryptedPassword property. Typing raises PasswordChanged, which stores the box's SecurePassword
 * in the property. When the binding sets the property, the text is written back into the box and
 * the caret moves to the end; PasswordChanged is detached during that write so it does not loop
 * back. The handler is attached only inside OnPasswordPropertyChanged, so a box sends typed text
 * to the property only after the property has been set on it once. SecureStringToString supplies
 * the plain text in a pinned string that is zeroed when released.
 */
using System;
using System.Security;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace SetupDialogs
{
    public static class SecurePasswordHelper
    {
        /// <summary>
        /// Binds two-way by default and updates the source on each change. The coerce callback
        /// returns the value unchanged, and the default is one SecureString instance created at
        /// registration.
        /// </summary>
        public static readonly DependencyProperty EncryptedPasswordProperty =
            DependencyProperty.RegisterAttached("EncryptedPassword", typeof(SecureString), typeof(SecurePasswordHelper),
                new FrameworkPropertyMetadata(new SecureString(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordPropertyChanged, (o, value) => value, true, System.Windows.Data.UpdateSourceTrigger.PropertyChanged));

        public static SecureString GetEncryptedPassword(DependencyObject obj)
        {
            return (SecureString)obj.GetValue(EncryptedPasswordProperty);
        }

        public static void SetEncryptedPassword(DependencyObject obj, SecureString value)
        {
            obj.SetValue(EncryptedPasswordProperty, value);
        }

        private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox != null)
            {
                // Detaching first keeps the Password assignment below from raising PasswordChanged
                // and writing a new SecureString back into the property.
                passwordBox.PasswordChanged -= PasswordChanged;

                var password = (SecureString)e.NewValue;
                using (var u = new SecureStringToString(password))
                {
                    passwordBox.Password = u.String;
                    // A null or empty password puts the caret at 0; otherwise it goes to the
                    // password's length, the end of the text.
                    var caretPosition = string.IsNullOrEmpty(u.String) ? 0 : password.Length;
                    passwordBox.SetSelectionOrCaretPosition(caretPosition);
                }

                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        /// <summary>
        /// Looked up from the first PasswordBox seen and then reused for every later box.
        /// </summary>
        static MethodInfo _select;
        private static void SetSelectionOrCaretPosition(this PasswordBox passwordBox, int start, int length = 0)
        {
            if (_select == null)
            {
                // Finds the non-public instance method named Select and calls it with the start
                // and length.
                _select = passwordBox.GetType().GetMethod("Select", BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            }
            _select.Invoke(passwordBox, new object[] { start, length });
        }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            // Each change replaces the property value with the box's current SecurePassword.
            if (passwordBox != null)
                SetEncryptedPassword(passwordBox, passwordBox.SecurePassword);
        }

    }

    /// <summary>
    /// Exposes a SecureString's contents as an ordinary string whose memory is pinned, so it can be
    /// overwritten with zeros later. Dispose zeroes and unpins that string, but String still
    /// returns the same instance, now all zero characters.
    /// </summary>
    public class SecureStringToString : IDisposable
    {
        public SecureString SecureString 
        {
            get { return _secureString; }
            // A new value first zeroes and unpins the previous copy, then builds the new one.
            set 
            { 
                _secureString = value;
                UpdateStringValue();
            }
        }
            
        public string String {
            get { return _string; }
            protected set { _string = value; }
        }
        string _string;
        SecureString _secureString;
        GCHandle _gch;

        public SecureStringToString()
        { 
        }

        public SecureStringToString(SecureString ss)
        {
            SecureString = ss;
        }

        /// <summary>
        /// Creates a zero-filled string of the right length, pins it, and copies the characters
        /// into it from a BSTR. The text therefore is only ever held in that pinned string.
        /// </summary>
        unsafe void UpdateStringValue ()
        {
            Deallocate();

            if (SecureString == null)
                return;
            
            int length = SecureString.Length;
            String = new string('\x0000', length);
            _gch = new GCHandle();
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
		    // Doing the allocation inside an empty try's finally keeps an asynchronous abort from
		    // landing between allocating the handle and storing it.
		    try {} finally { _gch = GCHandle.Alloc(String, GCHandleType.Pinned); }
			
			IntPtr stringPtr = IntPtr.Zero;
			
			// The cleanup delegate runs even if the copy throws, so the BSTR is zeroed and freed
			// in every case.
			System.Runtime.CompilerServices.RuntimeHelpers.ExecuteCodeWithGuaranteedCleanup(
			    b => 
					{ 
                        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
				        try {} finally {	stringPtr = Marshal.SecureStringToBSTR(SecureString);	}
			            var sourcePtr = (char*)stringPtr;
			            var targetPtr = (char*)_gch.AddrOfPinnedObject();
			            // Copies exactly length characters, the SecureString's length, without
			            // relying on the BSTR terminator.
			            for(var i = 0; i<length;i++)	targetPtr[i] = sourcePtr[i];
						return;
                    }, 
				(b, exceptionThrown) => 
					{ 
				        if(stringPtr != IntPtr.Zero)	Marshal.ZeroFreeBSTR(stringPtr); 
						return; 
                    }, null
				);
        }

        unsafe void Deallocate ()
        {
            // IsAllocated is false for a default or already freed handle, so a second Deallocate,
            // or one after a null SecureString, does nothing.
            if (_gch.IsAllocated) {
                int length = String.Length;
                var ptr = (char*)_gch.AddrOfPinnedObject();
                // The characters are overwritten before the handle is freed, so the text is gone
                // before the string is unpinned.
                for (int i = 0; i < length; i++)
                    ptr[i] = '\x0000';
                _gch.Free();
            }
        }

        #region IDisposable implementation
        public void Dispose ()
        {
            Deallocate();
        }
        #endregion
    }
}
