using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AF.UI.WPF
{
	/// <summary>
	/// A View Model command. An implementation of ICommand.
	/// </summary>
	public class AFCommand : ICommand, INotifyPropertyChanged
	{
		private readonly string _displayName;
		private readonly Func<object, ValidationResult> _canExecute;
		private readonly Action<object> _execute;
		private readonly string[] _propertiesToUpdateOn;
		private ValidationResult _currentValidationResult;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="displayName">Display or Menu Option string</param>
		/// <param name="executionAction">Action to be performed on Execution of command.</param>
		/// <param name="canExecute">Function that determines if the command can be executed.</param>
		/// <param name="objectToObserve">optional parameter which tells the class that the passed object should be used to determine whether CanExecute is computed.</param>
		/// <param name="propertiesToUpdateOn">Object's properties for which when change is notified, we should reevaluate CanExecute.</param>
		public AFCommand(string displayName, Action<object> executionAction, Func<object, System.Windows.Controls.ValidationResult> canExecute, INotifyPropertyChanged objectToObserve, params string[] propertiesToUpdateOn)
		{
			// All arguments are required. A null one throws before the command subscribes to the
			// observed object.
			_displayName = displayName;

			this._execute = executionAction;
			if (executionAction == null)
			{
				throw new ArgumentNullException("executionAction");
			}

			this._canExecute = canExecute;
			if (canExecute == null)
			{
				throw new ArgumentNullException("canExecute");
			}

			if (objectToObserve == null)
			{
				throw new ArgumentNullException("objectToObserve");
			}

			if (propertiesToUpdateOn == null)
			{
				throw new ArgumentNullException("propertiesToUpdateOn");
			}

			// The observed object's event holds this command for as long as that object lives. No
			// unsubscribe exists.
			objectToObserve.PropertyChanged += ObjectToObserve_PropertyChanged;
			_propertiesToUpdateOn = propertiesToUpdateOn;
		}

		/// <summary>
		/// Gets the string representing menu option
		/// </summary>
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
		}

		/// <summary>
		/// Gets the tooltip that is displayed
		/// </summary>
		public object ToolTip
		{
			get
			{
				// Reflects the result cached by the last CanExecute call, or null after a watched
				// property changes.
				return _currentValidationResult != null && _currentValidationResult.ErrorContent != null ? _currentValidationResult.ErrorContent.ToString() : null;
			}
		}

		/// <summary>
		/// Returns whether the command can be executed or not.
		/// </summary>
		/// <param name="parameter">optional parameter</param>
		/// <returns></returns>
		public Boolean CanExecute(object parameter)
		{
			if (this._canExecute != null)
			{
				_currentValidationResult = _canExecute.Invoke(parameter);
			}

			// A null result, meaning no validation has run yet, counts as executable.
			return _currentValidationResult == null || _currentValidationResult.IsValid;
		}

		/// <summary>
		/// Function that performs an action when invoked
		/// </summary>
		/// <param name="parameter">optional parameter</param>
		public void Execute(object parameter)
		{
			this._execute.Invoke(parameter);
		}

		/// <summary>
		/// Event for canExecute canges
		/// </summary>
		public event EventHandler CanExecuteChanged;
		/// <summary>
		/// Event for property change
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Property changed function
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void ObjectToObserve_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the listed property names trigger requery. With an empty list this never fires.
			if (_propertiesToUpdateOn.Contains(e.PropertyName))
			{
				// Clears the cached result so ToolTip does not show a stale error until CanExecute
				// runs again.
				this._currentValidationResult = null;
				var handler = this.CanExecuteChanged;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
				this.OnPropertyChanged("ToolTip");
			}
		}

		#region INotifyPropertyChanged

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}

		}

		private void OnCanExecuteChanged()
		{
			EventHandler handler = this.CanExecuteChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
