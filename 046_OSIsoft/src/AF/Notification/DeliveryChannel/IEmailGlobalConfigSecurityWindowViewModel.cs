/*
 * Members the mail-server authentication window binds to: the mode, user name and password to
 * save, the save command, and the flags and error text of a save.
 */
using System.Security;
using System.Windows.Input;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// What the mail-server authentication window binds to.
    /// </summary>
    public interface IEmailGlobalConfigSecurityWindowViewModel
    {
        ICommand SaveAuthModeCommand { get; }
        AuthenticationMode SecurityMode { get; set; }
        string UserName { get; set; }
        SecureString SecurePassword { get; set; }
        bool IsSaving { get; }
        bool IsReadOnly { get; }
        string SaveError { get; }
    }
}
