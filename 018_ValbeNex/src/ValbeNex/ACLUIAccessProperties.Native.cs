using System;
using System.Windows.Forms;
using ACLEditor;

namespace ValbeNex
{
    /// <summary>
    /// The native half of the wrapper: builds the editor's access list from AddAccess, opens the
    /// access-control editor over a private security information object and takes back what it
    /// sets. The Windows editor (aclui EditSecurity) is replaced by the WinForms editor in
    /// stubs/ACLEditor.
    /// </summary>
    public partial class ACLUIAccessProperties
    {
        // Managed counterparts of mpPrivateAccess and mpPrivateSecurityInfo.
        private SecurityAccess[] mPrivateAccessCollection;

        private PrivateSecurityInfo mPrivateSecurityInfo;

        /// <summary>
        /// Shows the editor owned by the window hwnd. OK when the editor saved a descriptor (by OK
        /// or Apply), so the caller writes back GetSDDLForm(); else Cancel.
        /// </summary>
        public ACLDialogResult EditSecurity(uint hwnd)
        {
            FreePrivateAccessCollection();
            mPrivateAccessCollection = new SecurityAccess[mAccessList.Count];
            for (int i = 0; i < mAccessList.Count; i++)
            {
                ACLUSIAccess access = (ACLUSIAccess)mAccessList[i];
                mPrivateAccessCollection[i] = new SecurityAccess(access.mGuid, access.mMask, access.mName, access.mFlags);
            }
            mPrivateSecurityInfo = new PrivateSecurityInfo(this, mPrivateAccessCollection);
            mSecurityUpdatedInvoked = false;
            // The caller passes the handle through Int32, so it is widened back the same way.
            AclUI.EditSecurity(hwnd == 0 ? null : Control.FromHandle(new IntPtr((int)hwnd)), mPrivateSecurityInfo);
            return mSecurityUpdatedInvoked ? ACLDialogResult.OK : ACLDialogResult.Cancel;
        }

        /// <summary>
        /// Takes the descriptor the editor set into mSDDLForm and mbApplyToChildren. False when the
        /// editor has set nothing since the last call.
        /// </summary>
        private bool UpdateSecurityInformation()
        {
            string sddl;
            bool applyToChildren;
            if (mPrivateSecurityInfo == null || !mPrivateSecurityInfo.TakeSecurity(out sddl, out applyToChildren))
            {
                return false;
            }
            mSDDLForm = sddl;
            mbApplyToChildren = applyToChildren;
            mSecurityUpdatedInvoked = true;
            return true;
        }

        private void FreePrivateAccessCollection()
        {
            mPrivateAccessCollection = null;
            mPrivateSecurityInfo = null;
        }
    }
}
