/*
 * Contract for showing Win32 common dialogs or WPF windows, returning their nullable result, and
 * reporting errors.
 */
using Microsoft.Win32;
using System;
using System.Windows;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public interface IDialogService
    {
        Nullable<bool> ShowDialog(CommonDialog dialog);
        Nullable<bool> ShowDialog(Window window);
                
        void ShowErrorMessage(string message);
    }
}
