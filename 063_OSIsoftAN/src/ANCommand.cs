/*
 * A WPF ICommand that pairs an execute delegate with an optional can-execute check that yields a
 * ValidationResult, and exposes that result's error content as a tooltip. CanExecute caches the
 * latest result. When an observed object raises PropertyChanged for one of the listed property
 * names, the cache is cleared and both CanExecuteChanged and a "ToolTip" change are raised, so the
 * UI asks again. WithTraceAction can be chained onto a constructed command so that Execute reports
 * an action name and source before running. An optional retriever unpacks a
 * ParameterWithActionSource from the command parameter for both execution and the can-execute
 * check.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.AN
{
    internal class ANCommand : ANNotifyPropertyChanged, ICommand
    {
        /// <summary>
        /// Wraps the single observed object in a one-element array and reuses the array
        /// constructor, so the null checks and subscription happen there.
        /// </summary>
        public ANCommand(string displayName, Action<object> executionAction, Func<object, ValidationResult> canExecute, INotifyPropertyChanged objectToObserve, params string[] propertiesToUpdateOn)
          : this(displayName, executionAction, canExecute, new INotifyPropertyChanged[] {objectToObserve}, propertiesToUpdateOn)
        {
        }

        /// <summary>
        /// The bool predicate is wrapped so that false maps to the shared InvalidResult and true to
        /// ValidationResult.ValidResult. All argument checks come before the event subscription, so
        /// a throwing constructor leaves no handler attached to the observed object.
        /// </summary>
        public ANCommand(string displayName, Action<object> executionAction, Func<object, bool> canExecute, INotifyPropertyChanged objectToObserve, params string[] propertiesToUpdateOn)
        {
            if (executionAction == null)
            {
                throw new ArgumentNullException(nameof(executionAction));
            }
            this._execute = executionAction;
            this._displayName = displayName;

            if (canExecute == null)
            {
                throw new ArgumentNullException(nameof(canExecute));
            }

            this._canExecute = (parameter => ValidationResultFromBoolean(canExecute(parameter)));

            if (objectToObserve == null)
            {
                throw new ArgumentNullException(nameof(objectToObserve));
            }

            if (propertiesToUpdateOn == null)
            {
                throw new ArgumentNullException(nameof(propertiesToUpdateOn));
            }

            // The observed object's event now references this command, and nothing in this class
            // unsubscribes it.
            objectToObserve.PropertyChanged += this.ObjectToObserve_PropertyChanged;
            this._propertiesToUpdateOn = propertiesToUpdateOn;
        }

        public ANCommand(string displayName, Action<object> executionAction, Func<object, ValidationResult> canExecute, INotifyPropertyChanged[] objectsToObserve, params string[] propertiesToUpdateOn)
        {
            if (executionAction == null)
            {
                throw new ArgumentNullException(nameof(executionAction));
            }
            this._execute = executionAction;
            this._displayName = displayName;

            if (canExecute == null)
            {
                throw new ArgumentNullException(nameof(canExecute));
            }

            this._canExecute = canExecute;

            if (objectsToObserve == null)
            {
                throw new ArgumentNullException(nameof(objectsToObserve));
            }

            if (propertiesToUpdateOn == null)
            {
                throw new ArgumentNullException(nameof(propertiesToUpdateOn));
            }

            // Each element gets the same handler, so an object listed twice raises the command's
            // notifications twice per matching change.
            foreach (var objectToObserve in objectsToObserve)
            {
                objectToObserve.PropertyChanged += this.ObjectToObserve_PropertyChanged;
            }
            this._propertiesToUpdateOn = propertiesToUpdateOn;
        }

        /// <summary>
        /// No objects are observed here, so this class never raises CanExecuteChanged for such a
        /// command. A null canExecute leaves _canExecute null, which makes CanExecute return true.
        /// </summary>
        public ANCommand(string displayName, Action<object> executionAction, Func<object, bool> canExecute)
        {
            if (executionAction == null)
            {
                throw new ArgumentNullException(nameof(executionAction));
            }
            this._execute = executionAction;
            this._displayName = displayName;

            if (canExecute != null)
            {
                this._canExecute = (parameter => ValidationResultFromBoolean(canExecute(parameter)));
            }
        }
        /// <summary>
        /// A null canExecute is accepted here and has the same always-executable effect as in the
        /// bool overload.
        /// </summary>
        public ANCommand(string displayName, Action<object> executionAction, Func<object, ValidationResult> canExecute)
        {
            if (executionAction == null)
            {
                throw new ArgumentNullException(nameof(executionAction));
            }
            this._execute = executionAction;
            this._displayName = displayName;

            this._canExecute = canExecute;
        }

        /// <summary>
        /// The cast selects the bool three-argument overload, which a bare null would make
        /// ambiguous against the ValidationResult one.
        /// </summary>
        public ANCommand(string displayName, Action<object> executionAction)
            : this(displayName, executionAction, (Func<object, bool>)null)
        {
        }
        /// <summary>
        /// Its ErrorContent is null, so a plain false predicate disables the command without
        /// showing any tooltip text.
        /// </summary>
        public static readonly ValidationResult InvalidResult = new ValidationResult(false, null);

        public event EventHandler CanExecuteChanged
        {
            add { this._canExecuteChanged += value; }
            remove { this._canExecuteChanged -= value; }
        }
        private event EventHandler _canExecuteChanged;

        public string DisplayName
        {
            get { return this._displayName; }
        }
        /// <summary>
        /// Reflects only the last result computed by CanExecute. It is null before the first check,
        /// and again after an observed property change until WPF re-queries.
        /// </summary>
        public object ToolTip
        {
            get
            {
                if (this._currentValidationResult != null)
                {
                    return this._currentValidationResult.ErrorContent;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Returns this so it can be chained after construction, and a second call overwrites the
        /// earlier settings. actionToTrace is kept only as its ToString text, which IsWithTrace
        /// later compares against.
        /// </summary>
        public ANCommand WithTraceAction(Action<string, string> traceMethod, object actionToTrace, Func<object, ParameterWithActionSource> actionSourceRetriever = null)
        {
            if (traceMethod == null)
            {
                throw new ArgumentNullException(nameof(traceMethod));
            }

            if (actionToTrace == null)
            {
                throw new ArgumentNullException(nameof(actionToTrace));
            }

            _trace = traceMethod;
            _action = actionToTrace.ToString();
            _actionSourceRetriever = actionSourceRetriever;
            return this;
        }

        public override string ToString()
        {
            return this.DisplayName;
        }



        /// <summary>
        /// The check sees the unpacked parameter, the same value Execute would run with. With no
        /// _canExecute the cached result stays null and the method returns true.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (this._canExecute != null)
            {
                this._currentValidationResult = this._canExecute(ExtractActionlessParameter(parameter));
            }
            return (this._currentValidationResult == null || this._currentValidationResult.IsValid);
        }

        public void Execute(object parameter)
        {
            if (this._trace == null)
            {
                this._execute(parameter);
            }
            else
            {
                // The source defaults to empty and the raw parameter is used unless the retriever
                // supplies both. For example, a retriever returning new
                // ParameterWithActionSource(item, "Menu") leads to _trace(_action, "Menu") and
                // then _execute(item).
                string actionSource = string.Empty;
                object executionParameter = parameter;
                if (_actionSourceRetriever != null)
                {
                    var parameterWithActionSource = _actionSourceRetriever(parameter);
                    if (parameterWithActionSource != null)
                    {
                        actionSource = parameterWithActionSource.ActionSource;
                        executionParameter = parameterWithActionSource.ExecutionParameter;
                    }
                }
                // The trace runs before the action, so it is recorded even if the action throws.
                this._trace(this._action, actionSource);
                this._execute(executionParameter);
            }
        }

        internal bool IsWithTrace(object action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            // True only when a trace is attached and the string forms match, for example an enum
            // value whose ToString equals the stored text.
            return (this._trace != null && this._action != null && this._action.Equals(action.ToString()));
        }


        #region Helpers

        /// <summary>
        /// Both results are shared instances, so a repeated check allocates nothing.
        /// </summary>
        private static ValidationResult ValidationResultFromBoolean(bool isValid)
        {
            if (!isValid)
            {
                return InvalidResult;
            }
            else
            {
                return ValidationResult.ValidResult;
            }
        }

        private void ObjectToObserve_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names not in the list are ignored, including a null or empty name unless that exact
            // value is listed. The cache is cleared before raising so ToolTip never shows a stale
            // message.
            if (this._propertiesToUpdateOn.Contains(e.PropertyName))
            {
                this._currentValidationResult = null;
                this._canExecuteChanged?.Invoke(this, EventArgs.Empty);
                this.OnPropertyChanged("ToolTip");
            }
        }

        /// <summary>
        /// Mirrors the unpacking in Execute. It falls back to the raw parameter when there is no
        /// retriever or it returns null.
        /// </summary>
        private object ExtractActionlessParameter(object parameter)
        {
            if (_actionSourceRetriever == null)
                return parameter;

            var parameterWithActionSource = _actionSourceRetriever(parameter);
            if (parameterWithActionSource != null)
                return parameterWithActionSource.ExecutionParameter;

            return parameter;
        }
        #endregion

        private readonly Func<object, ValidationResult> _canExecute;
        private readonly Action<object> _execute;
        private readonly string[] _propertiesToUpdateOn;
        /// <summary>
        /// Written by CanExecute and reset to null by observed property changes. A null value
        /// counts as executable.
        /// </summary>
        private ValidationResult _currentValidationResult;
        private readonly string _displayName;

        private Action<string, string> _trace;
        private Func<object, ParameterWithActionSource> _actionSourceRetriever;
        /// <summary>
        /// Set together with _trace by WithTraceAction and never null while _trace is set.
        /// </summary>
        private string _action;

        /// <summary>
        /// Carries the real execution parameter alongside a source label that Execute passes to the
        /// trace delegate.
        /// </summary>
        public class ParameterWithActionSource
        {
            public string ActionSource { get; private set; }
            public object ExecutionParameter { get; private set; }

            public ParameterWithActionSource(object executionParameter, string actionSource)
            {
                this.ActionSource = actionSource;
                this.ExecutionParameter = executionParameter;
            }
        }
    }
}
