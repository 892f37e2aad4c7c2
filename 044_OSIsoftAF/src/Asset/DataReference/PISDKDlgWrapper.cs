using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.AF.Asset.DataReference
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using OSIsoft.AF.Asset.DataReference.Properties;
    using PISDK;
    using PISDKCommon;

    /// <summary>
    /// Wrapper class for PISDKDlg.dll coclass. Creates an object implementing PISDKDlg.IApplication
    /// </summary>
    [ComVisible(false)]
    [SuppressMessage( "Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors" )]
    internal static class PISDKDlgWrapper
    {
        /// <summary>
        /// PISDKDlg COM object instance.
        /// </summary>
        private static Object pisdkdlg;

        /// <summary>
        /// Singleselect option enum's value.
        /// </summary>
        private const int kOptionSingleSelect = 2;

        /// <summary>
        /// PiSDKDlg dlls PROGID prefix
        /// </summary>        
        private const string kPISDKDlg = "PISDKDlg.";

        /// <summary>
        /// PISDKDlg.ApplicationObject progid.
        /// (ProgID of type returned by PISDKDlg.IApplication.ApplicationObject)
        /// </summary>
        private const string kApplicationObject = "PISDKDlg.ApplicationObject";

        /// <summary>
        /// PISDKDlg property sheet progid returned by PISDKDlg.IApplication.PIPointPropertySheet
        /// </summary>
        private const string kPIPointPropertySheet = "PISDKDlg.PIPointPropertySheet";

        /// <summary>
        /// PISDKDlg.Connections object progid returned by PISDKDlg.IApplication.Connections
        /// </summary>
        private const string kConnections = "PISDKDlg.Connections";

        /// <summary>
        /// PISDKDlg.Connections method returned by PISDKDlg.Connections.ShowConnectionDialog
        /// </summary>
        private const string kShowConnectionDialog = "ShowConnectionDialog";

        /// <summary>
        /// Property that returns the progId of the type of ApplicationObject in PISDKDlg
        /// </summary>
        private const string kTagSearch = "TagSearch";

        /// <summary>
        /// PISDKDlg.IApplication.TagSearch.Show method name
        /// </summary>
        private const string kShow = "Show";

        /// <summary>
        /// TagSearch option constant name which selects single select mode.
        /// </summary>
        private const string kSingleSelectOption = "tsoptSingleSelect";

        /// <summary>
        /// Type for PISDKDlg.ApplicationObject
        /// </summary>
        private static Type mApplicationObjectType;

#region internal methods

        /// <summary>
        /// Check if PISDKDlg.dll is installed and registered.
        /// </summary>
        public static void Validate()
        {
            // Once creation succeeds the instance is cached, and later calls skip the COM lookup.
            // A failed creation is retried on the next call.
            if (pisdkdlg != null) { return; }
            try
            {
                CreatePISDKDlg();
            }
            catch (Exception ex)
            {
                // IntPtr.Size of 4 means a 32-bit process. Any other size picks the 64-bit
                // message, and the inner exception is kept either way.
                if (IntPtr.Size != 4)
                    throw new ApplicationException(Resources.ERR_NoPISDKDialogs64Bits, ex);
                else
                    throw new ApplicationException(Resources.ERR_NoPISDKDialogs, ex);
            }
        }

        /// <summary>
        /// Creates an instance of the PISDKDlg.ApplicationObject CLSID. 
        /// (CLSID from the ProgID derived from ProgID returned from PISDKDlg.IApplication.ApplicationObject)
        /// </summary>
        private static void CreatePISDKDlg()
        {
            // This sets both the instance and its type. Both stay null when the ProgID is not
            // registered, and the callers check for that.
            pisdkdlg = GetObject(out mApplicationObjectType, kApplicationObject);
        }

        /// <summary>
        /// Read only AppObject property intanciates PISDKDlg application object 
        /// if it's not created (PISDKDlg.ApplicationObject.ApplicationObject)
        /// </summary>
        private static Object AppObject
        {
            get
            {
                if (pisdkdlg == null)
                {
                    CreatePISDKDlg();
                }
                return pisdkdlg;
            }
        }

        /// <summary>
        /// Show the Tag search dialog box.
        /// </summary>
        /// <param name="nvs">Named Values.</param>
        /// <param name="multiSelect">Boolean - indicates multiple selections.</param>
        /// <returns>List of selected PIPoints.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "4", Justification = "OK")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "5", Justification = "OK")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "6", Justification = "OK")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "7", Justification = "OK")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "8", Justification = "OK")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "9", Justification = "OK")]
        public static PointList ShowTagSearch(NamedValues nvs, bool multiSelect)
        {
            Validate();
            return ShowTagSearchInternal(nvs, multiSelect);
        }

        /// <summary>
        /// Show the Tag search dialog box.
        /// </summary>
        /// <param name="nvs">Named Values.</param>
        /// <param name="multiSelect">Boolean - indicates multiple selections.</param>
        /// <returns>List of selected PIPoints.</returns>
        private static PointList ShowTagSearchInternal(NamedValues nvs, bool multiSelect)
        {
            if ((AppObject == null) || (mApplicationObjectType == null))
            {
                ThrowNotAvailable(kApplicationObject);
            }

            // PISDKDlg.IApplication.TagSearch
            Object tagSearch = GetProperty(mApplicationObjectType, AppObject, kTagSearch);
            if (tagSearch == null)
            {
                ThrowNotAvailable(CombinePath(kApplicationObject, kTagSearch));
            }

            // Get the enum value to pich single or multiselect
            // PISDK.ITagSearchOption.tsoptMultiSelect
            // 0 => PISDK.ITagSearchOption.tsoptMultiSelect
            // 2 => PISDK.ITagSearchOption.tsoptSingleSelect
            int singleSelectOption = (multiSelect) ? 0 /*tsoptMultiSelect*/
                                                   : kOptionSingleSelect /*tsoptSingleSelec*/;

            // PISDKDlg.IApplication.TagSearch.Show(nvs, tagSearchOption)
            Object[] args = { nvs, singleSelectOption };
            // The call is late-bound through IDispatch. The cast yields null when Show returns
            // nothing or an object that is not a PointList.
            PointList selectedPoints = InvokeMethod(mApplicationObjectType, tagSearch, kShow, args) as PointList;

            return selectedPoints;
        }

        /// <summary>
        /// Shows the modal point property sheet for the point list, if one isn't already opened.
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        [SuppressMessage("Microsoft.Usage", "CA2200:RethrowToPreserveStackDetails")]
        public static void ShowPointPropertySheet(IWin32Window owner, PointList pointList)
        {
            Validate();
            ShowPointPropertySheetInternal(owner, pointList);
        }

        /// <summary>
        /// Shows the modal point property sheet for the point list, if one isn't already opened.
        /// </summary>
        /// <param name="owner">The window that owns the dialog.</param>
        private static void ShowPointPropertySheetInternal(IWin32Window owner, PointList pointList)
        {
            try
            {
                Type tmpType;
                // A new property sheet instance is created on every call; none is cached.
                Object propertySheet = GetObject(out tmpType,
                                                 kPIPointPropertySheet);

                if (propertySheet == null)
                {
                    ThrowNotAvailable(kPIPointPropertySheet);
                }

                // This is passed as Show's second argument and labelled modeless.
                int modeless = 1;
                Object[] args = {
                   pointList,
                   modeless,
                };
                
                // PISDKDlg.IApplication.PIPointPropertySheet.Show(IDispatch, bool)
                InvokeMethod(tmpType, propertySheet, kShow, args);
            }
            catch (Exception checkedExc)
            {
                // Errors are reported only when the owner is a Form, with right-to-left options
                // mirrored from it. For any other owner the exception is swallowed without a
                // message.
                Form formOwner = owner as Form;
                if (formOwner != null)
                {
                    MessageBox.Show(owner, checkedExc.Message, Resources.ERR_TagNotFound, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (formOwner.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
                }
            }
        }

        /// <summary>
        /// Show the connections dialog box.
        /// </summary>
        public static void ShowConnectionsDialog()
        {
            Validate();
            ShowConnectionsDialogInternal();
        }

        /// <summary>
        /// Show the connections dialog box.
        /// </summary>
        private static void ShowConnectionsDialogInternal()
        {
            // The Connections object is created from its own ProgID rather than obtained from the
            // application object.
            Type appObjectType;
            // PISDKDlg.IApplication.Connections
            Object connections = GetObject(out appObjectType, kConnections);

            if (connections == null)
            {
                // ThrowNotAvailable always throws, so InvokeMethod is never reached with a null
                // target.
                ThrowNotAvailable(kConnections);
            }

            // PISDKDlg.Connections.ShowConnectionDialog(false, PISDKDlg.tagConnections/tcNormal)
            InvokeMethod(appObjectType,
                     connections,
                     kShowConnectionDialog,
                     new Object[] { false, 1 });

        }
#endregion

#region Utility methods
        /// <summary>
        /// Get object and it's type. Object is instantiated if it's type is obtained through the object name.
        /// </summary>
        /// <param name="type">Out param for specified object type.</param>
        /// <param name="objectName">Object name.</param>
        /// <returns>Object instance.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "OK")]
        [SuppressMessage("Microsoft.Performance", "CA1859:Change return type of method 'GetObject' from 'Object' to a more specific type for better performance.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK")]
        private static Object GetObject(out Type type, string objectName)
        {
            type = null;
            // A null or empty name returns null and leaves type null.
            if (String.IsNullOrEmpty(objectName)) { return null; }

            // An unregistered ProgID gives a null type and a null result. CreateInstance can still
            // throw if the type exists but cannot be created.
            type = Type.GetTypeFromProgID(objectName);
            if (type != null)
                return Activator.CreateInstance(type);

            return null;
        }

        /// <summary>
        /// Get property value by invoking get on the type with the specified propertyName.
        /// </summary>
        /// <param name="type">Type on which to invoke property getter.</param>
        /// <param name="target">Object on which to invoke. Null for static types.</param>
        /// <param name="propertyName">Name of the property to retrieve value for.</param>
        /// <returns>The property value.</returns>
        private static Object GetProperty(Type type, Object target, string propertyName)
        {
            if ((type == null) || (target == null) || String.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            const BindingFlags bindingFlags = BindingFlags.GetProperty |
                                              BindingFlags.Public |
                                              BindingFlags.Instance;
            // InvariantCulture keeps late-bound argument conversion independent of the user's
            // locale.
            Object result = type.InvokeMember(propertyName,
                                              bindingFlags,
                                              null,
                                              target,
                                              null,
                                              CultureInfo.InvariantCulture);
            return result;
        }

        /// <summary>
        /// Invoke a method on a COM Object.
        /// </summary>
        /// <param name="type">Type on which to call the method.</param>
        /// <param name="target">Object to the instance of. Null for a static type.</param>
        /// <param name="memberName">Name of the method.</param>
        /// <param name="parameters">Parameters for the method.</param>
        /// <returns>Invoked method's return value.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "result")]
        private static Object InvokeMethod(Type type, Object target, string memberName, Object[] parameters)
        {
            if ((type == null) || (target == null) || (String.IsNullOrEmpty(memberName)))
            {
                return null;
            }
            // DeclaredOnly with NonPublic limits lookup to members declared on the COM wrapper
            // type itself.
            BindingFlags bindingFlags = BindingFlags.InvokeMethod |
                                        BindingFlags.NonPublic |
                                        BindingFlags.Public |
                                        BindingFlags.Instance |
                                        BindingFlags.DeclaredOnly;
            Object result = type.InvokeMember(memberName,
                                              bindingFlags,
                                              null,
                                              target,
                                              parameters,
                                              CultureInfo.InvariantCulture);

            return result;
        }

        /// <summary>
        /// Helper for combining 2 strings.
        /// </summary>
        /// <param name="str1">First half of the combined string.</param>
        /// <param name="str2">Second half of the combined string.</param>
        /// <returns>First half combined with second half.</returns>
        private static string CombinePath(string str1, string str2)
        {
            if (str1 == null)
            {
                str1 = String.Empty;
            }
            if (str2 == null)
            {
                str2 = String.Empty;
            }
            // The joining format comes from resources, so the separator between the two parts is
            // defined there.
            return String.Format(CultureInfo.InvariantCulture, Resources.FMT_ProgIDPath, str1, str2);
        }

        /// <summary>
        /// Convenience method to throw an exception if a COM object fails creation.
        /// </summary>
        /// <param name="unavailableObject">Object name.</param>
        private static void ThrowNotAvailable(string unavailableObject)
        {
            if (unavailableObject == null)
            {
                unavailableObject = String.Empty;
            }
            // This always throws. Callers rely on that instead of returning after the call.
            throw new Exception(String.Format(Resources.Culture, Resources.FMT_ObjectNotAvailable, unavailableObject));
        }
#endregion

    }
}
