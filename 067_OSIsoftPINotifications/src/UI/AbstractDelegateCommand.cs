using System;
using System.Windows.Input;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Base of DelegateCommand and DelegateCommand&lt;T&gt;: WPF requeries CanExecute on input (RequerySuggested).
    /// </summary>
    public abstract class AbstractDelegateCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);
    }
}
