using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Base for bindable view models. PropertyChanged is raised only when a value really changes.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Members
        
        /// <summary>
        /// Field backed Setter that raises OnPropertyChanged for the provided field.
        /// 
        /// Example:
        ///  
        ///  private bool _readOnly = false;
        ///  public bool ReadOnly
        ///  { 
        ///      get { return _readOnly; }
        ///      set 
        ///      { 
        ///          SetAndRaise(ref  _readOnly, value); 
        ///      }
        ///  }
        /// </summary>
        /// <typeparam name="T">The type of the field to be set.</typeparam>
        /// <param name="field">The field to be set. The value passed by the compiler is the current value of the field.</param>
        /// <param name="value">The a value to set the field to.</param>
        /// <param name="propertyName">Since passed by the compiler, should not be provided in code.</param>
        /// <returns>Whether value is different than current value.</returns>
        protected bool SetAndRaise<T> (ref T field, T value, [CallerMemberName]string propertyName = null)
        {
            return SetAndRaise<T>(ref field, value, EqualityComparer<T>.Default, propertyName);
        }

        /// <summary>
        /// An equal value leaves the field alone, raises nothing and returns false. A custom
        /// comparer decides what counts as unchanged.
        /// </summary>
        protected bool SetAndRaise<T>(ref T field, T value, IEqualityComparer<T> equalityComparer, [CallerMemberName]string propertyName = null)
        {
            if (!equalityComparer.Equals(field, value))
            {
                // Assigned before raising, so handlers reading the property see the new value.
                field = value;
                OnPropertyChanged(propertyName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises PropertyChanged.
        /// </summary>
        /// <param name="propertyName">Since passed by the compiler, should not be provided in code.</param>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot cause
            // a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
