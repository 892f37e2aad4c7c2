/*
 * An ICommand that runs the supplied delegates. Without a canExecute delegate, the command always
 * reports that it can execute. Each CanExecuteChanged subscriber is stored locally and also on
 * CommandManager.RequerySuggested. Subscribers are therefore notified both by WPF's own requery
 * and by an explicit RaiseCanExecuteChanged.
 */
using System;
using System.Windows.Input;

namespace OSIsoft.PINotifications.Formatting.UI
{
    internal class DelegateCommand : ICommand
    {
        private EventHandler _canExecuteChanged;
        #region Constructors

        public DelegateCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region Command Members

        private Action<object> _execute;
        /// <summary>
        /// This default applies only when the one-argument constructor is used. The two-argument
        /// constructor replaces it with whatever it is given.
        /// </summary>
        private Func<object, bool> _canExecute = _ => true;

        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                _canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// Notifies only the handlers added to this command, not every command that listens to
        /// CommandManager.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
