/*
 * Adapts plain delegates to the command base class: Execute forwards to the stored action, and
 * CanExecute asks the optional predicate or, when there is none, reports true. The generic form
 * checks the parameter type before calling a typed predicate.
 */
using System;

namespace OSIsoft.PINotifications.UI
{
    public class DelegateCommand : AbstractDelegateCommand
    {
        private Action<object> _execute;
        private Func<object, bool> _canExecute;

        public DelegateCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute) : this(execute)
        {
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter)
        {
            if (_canExecute == null)
            {
                return true;
            }

            return _canExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    /// <summary>
    /// Typed variant: the object parameter is cast to T before it reaches the delegates.
    /// </summary>
    public class DelegateCommand<T> : AbstractDelegateCommand
    {
        private Action<T> _execute;
        private Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute) : this(execute)
        {
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter)
        {
            if (_canExecute == null)
            {
                return true;
            }

            // A null parameter is passed to the predicate as default(T), and a parameter of any
            // other type than T yields false without calling the predicate.
            return parameter is T || parameter == null ? _canExecute(parameter == null ? default(T) : (T)parameter) : false;
        }

        public override void Execute(object parameter)
        {
            // Unlike CanExecute, there is no type check here, so a parameter that is not a T makes
            // the cast throw.
            _execute((T)parameter);
        }
    }
}
