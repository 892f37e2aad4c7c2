/*
 * Code-behind for a WPF search control that relays three routed commands (show, OK and cancel of a
 * modal view) to ANCommand objects taken from its DataContext. Each command property casts
 * DataContext to ANFiltersProvider and its FilterCriteria to ANMultipleFilterCriteria, yielding
 * null when either cast fails. The CanExecute/Executed handler pairs read those properties on
 * every call, so they always follow the current DataContext. The OK and cancel CanExecute handlers
 * also copy the tooltip onto the routed command. A DataContext change forces WPF to requery the
 * commands, and pressing a configure button selects its list item.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using OSIsoft.AN.UI;
using System.Windows.Input;

namespace OSIsoft.AN.Management.Searching
{
    internal partial class ANSearchView : UserControl
    {
        #region Constructors 

        /// <summary>
        /// Constructs the ANSearchView.
        /// </summary>
        public ANSearchView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public ANCommand ShowModalViewCommand
        {
            get
            {
                ANFiltersProvider filterProvider = this.DataContext as ANFiltersProvider;
                if (filterProvider != null)
                {
                    ANMultipleFilterCriteria filter = filterProvider.FilterCriteria as ANMultipleFilterCriteria;
                    if (filter != null)
                        return filter.ShowModalCommand;
                }
                return null;
            }
        }

        public ANCommand OkModalViewCommand
        {
            get
            {
                ANFiltersProvider filterProvider = this.DataContext as ANFiltersProvider;
                if (filterProvider != null)
                {
                    ANMultipleFilterCriteria filter = filterProvider.FilterCriteria as ANMultipleFilterCriteria;
                    if (filter != null)
                        return filter.OkModalCommand;
                }
                return null;
            }
        }

        /// <summary>
        /// Unlike the other two, this returns the static CancelModalCommand of
        /// ANMultipleFilterCriteria, but only while the current criteria is of that type; otherwise
        /// null.
        /// </summary>
        public ANCommand CancelModalViewCommand
        {
            get
            {
                ANFiltersProvider filterProvider = this.DataContext as ANFiltersProvider;
                if (filterProvider != null)
                {
                    ANMultipleFilterCriteria filter = filterProvider.FilterCriteria as ANMultipleFilterCriteria;
                    if (filter != null)
                        return ANMultipleFilterCriteria.CancelModalCommand;
                }
                return null;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Recursively walks visual parents and returns the nearest ancestor of type T, never the
        /// child itself; returns null once GetParent reaches the root without a match.
        /// </summary>
        private static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
                return parent;

            // use recursion to proceed with next level
            return FindParent<T>(parentObject);
        }

        #endregion

        #region Command Handlers

        void ExecutedShowModalViewCommand(object sender, ExecutedRoutedEventArgs e)
        {
            ANCommand command = ShowModalViewCommand;
            if (command != null)
            {
                // Handled is set only when a command exists; with no command the event stays
                // unhandled and keeps routing to any outer binding.
                e.Handled = true;
                command.Execute(e.Parameter);
            }
        }

        void CanExecuteShowModalViewCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            ANCommand command = ShowModalViewCommand;
            if (command != null)
            {
                // With no command found, CanExecute is left to whatever outer binding answers the
                // routed event.
                e.Handled = true;
                e.CanExecute = command.CanExecute(e.Parameter);
            }
        }

        void ExecutedOkModalViewCommand(object sender, ExecutedRoutedEventArgs e)
        {
            ANCommand command = OkModalViewCommand;
            if (command != null)
            {
                e.Handled = true;
                command.Execute(e.Parameter);
            }
        }

        void CanExecuteOkModalViewCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            ANCommand command = OkModalViewCommand;
            if (command != null)
            {
                e.Handled = true;
                e.CanExecute = command.CanExecute(e.Parameter);
                // Only an ANRoutedCommand receives a tooltip: the command's tooltip is copied when
                // it is a non-empty string, otherwise set to empty, so an earlier value is always
                // overwritten.
                ANRoutedCommand cmd = e.Command as ANRoutedCommand;
                if (cmd != null)
                {
                    string toolTip = command.ToolTip as string;
                    if (!String.IsNullOrEmpty(toolTip))
                        cmd.ToolTip = toolTip;
                    else
                        cmd.ToolTip = String.Empty;
                }
            }
        }

        void ExecutedCancelModalViewCommand(object sender, ExecutedRoutedEventArgs e)
        {
            ANCommand command = CancelModalViewCommand;
            if (command != null)
            {
                e.Handled = true;
                command.Execute(e.Parameter);
            }
        }

        void CanExecuteCancelModalViewCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            ANCommand command = CancelModalViewCommand;
            if (command != null)
            {
                e.Handled = true;
                e.CanExecute = command.CanExecute(e.Parameter);
                // Same tooltip copy as in the OK handler.
                ANRoutedCommand cmd = e.Command as ANRoutedCommand;
                if (cmd != null)
                {
                    string toolTip = command.ToolTip as string;
                    if (!String.IsNullOrEmpty(toolTip))
                        cmd.ToolTip = toolTip;
                    else
                        cmd.ToolTip = String.Empty;
                }
            }
        }

        #endregion

        #region Event Handlers

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The command properties depend on DataContext, which WPF does not watch, so forcing a
            // requery makes bound controls re-run the CanExecute handlers against the new filter
            // provider.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Selects the list item that holds the pressed configure button.
        /// </summary>
        private void ConfigureButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // As a tunnelling Preview event this runs before the button handles the press, so the
            // item is already selected when the button acts.
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                // A button in an item template finds its ListBoxItem; a button outside any item
                // yields null and nothing is selected.
                ListBoxItem lvitem = FindParent<ListBoxItem>(element);
                if (lvitem != null)
                    lvitem.IsSelected = true;
            }
        }
        #endregion

    }
}
