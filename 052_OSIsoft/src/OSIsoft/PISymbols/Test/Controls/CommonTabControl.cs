/*
 * Supplies WPF controls and a value converter. The tab control, tab item and grid splitter
 * subclasses add nothing to their base classes. BooleanToVisibilityConverter maps a bool to
 * Visible or Collapsed and back, and the parameter "not" inverts either direction.
 * RadioButtonExtended keeps a bindable IsCheckedReal property in step with IsChecked both ways,
 * using an instance flag to tell its own updates apart from user clicks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;



namespace OSIsoft.PISymbols.Test.Controls
{
    public class CommonTabControl : TabControl
    {
        public CommonTabControl()
            : base()
        {
        }
    }

    public class CommonTabItem : TabItem
    {
        public CommonTabItem()
        {
        }
    }

    public class CommonGridSplitter : GridSplitter
    {
        public CommonGridSplitter()
        {
        }
    }

    #region Converters
    public sealed class BooleanToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Any value that is not a bool counts as false, so null gives Collapsed. Example: true
        /// with "not" gives Collapsed; false with "not" gives Visible.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool bCollapse = false;

            if (value is bool)
            {
                bCollapse = (bool)value;
            }

            if (parameter != null && parameter.ToString() == "not")
            {
                bCollapse = !bCollapse;
            }

            if (bCollapse)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only Visible maps to true; Hidden, Collapsed and non-Visibility values map to false
        /// before the "not" inversion.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool bCollapse = false;

            if (value is Visibility)
            {
                if ((Visibility)value == Visibility.Visible)
                {
                    bCollapse = true;
                }
            }

            if (parameter != null && parameter.ToString() == "not")
            {
                bCollapse = !bCollapse;
            }

            return bCollapse;
        }

        #endregion
    }
    #endregion

    public class RadioButtonExtended : RadioButton
    {
        public RadioButtonExtended()
            : base()
        {
            // These handlers copy clicks into IsCheckedReal so that bindings see them. This
            // includes a button unchecked because a sibling in its group was checked.
            Checked += new RoutedEventHandler(RadioButtonExtended_Checked);
            Unchecked += new RoutedEventHandler(RadioButtonExtended_Unchecked);
        }

        void RadioButtonExtended_Unchecked(object sender, RoutedEventArgs e)
        {
            if (m_bIsChanging == false)
                this.IsCheckedReal = false;
        }

        void RadioButtonExtended_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bIsChanging == false)
                this.IsCheckedReal = true;
        }

        /// <summary>
        /// Every change, whether from a binding or from the handlers, runs IsCheckedRealChanged,
        /// which pushes the new value into IsChecked.
        /// </summary>
        public static readonly DependencyProperty IsCheckedRealProperty =
            DependencyProperty.Register("IsCheckedReal", typeof(bool?), typeof(RadioButtonExtended),
                new PropertyMetadata
                    (false, IsCheckedRealChanged)
            );

        public bool IsCheckedReal
        {
            get { return (bool)GetValue(IsCheckedRealProperty); }
            set { SetValue(IsCheckedRealProperty, value); }
        }

        /// <summary>
        /// The flag belongs to each instance. It is only set for the duration
        /// of one IsChecked assignment.
        /// </summary>
        private bool m_bIsChanging = false;

        /// <summary>
        /// Setting IsChecked raises Checked or Unchecked synchronously, and the flag makes those
        /// handlers skip writing IsCheckedReal back during its own change. A null new value sets
        /// IsChecked to null.
        /// </summary>
        public static void IsCheckedRealChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadioButtonExtended radioButton = (RadioButtonExtended)d;
            radioButton.m_bIsChanging = true;
            radioButton.IsChecked = e.NewValue as bool?;
            radioButton.m_bIsChanging = false;
        }
    }
}
