using System;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The explorer's Security dialog. Its face is the access-control editor that
    /// <see cref="AFUpdateSecurity"/> opens for the object; the editor reads the security item and
    /// the user's admin right (read-only without it) from the object itself.
    /// </summary>
    public class AFSecurityConfigDlg : IDisposable
    {
        private readonly object mSecurable;

        /// <param name="afobject">The object (null when the securable is not an AF object, e.g. a collection).</param>
        /// <param name="securable">The object or collection whose security is edited.</param>
        /// <param name="securityItem">The part of the security edited.</param>
        /// <param name="readOnly">Show only.</param>
        public AFSecurityConfigDlg(AFObject afobject, object securable, AFSecurityItem securityItem, bool readOnly)
        {
            mSecurable = securable ?? afobject;
        }

        /// <summary>Opens the editor for the object and saves what the user grants.</summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (AFUpdateSecurity update = new AFUpdateSecurity())
            {
                update.UpdateSecurity(owner, mSecurable);
            }
            return DialogResult.OK;
        }

        public void Dispose()
        {
        }
    }
}
