/*
 * Drives a function help display in which OverloadViewModel, built from the DataContext's
 * function, holds the overload being shown and FocusedArgumentIndex picks one of its arguments.
 * Changing the index or the focused argument recomputes the read-only FocusedArgument and
 * re-measures the argument grid, while a new overload view model only re-measures the function
 * grid. Arrow keys and the arrow mouse handlers step through overloads and then refresh
 * FocusedArgument, because the stepped-to overload can have a different argument list.
 */
using OSIsoft.AN.PerformanceEquation.BuiltinFunctions;
using OSIsoft.AN.PerformanceEquation.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    internal partial class PEFunctionHelpControl
    {
        #region Public Properties

        public static readonly DependencyProperty IsExampleShownProperty =
          DependencyProperty.Register(
          "IsExampleShown",
          typeof(bool),
          typeof(PEFunctionHelpControl),
          new PropertyMetadata(true));

        public static readonly DependencyProperty ShowOverloadsProperty =
                  DependencyProperty.Register(
                  "ShowOverloads",
                  typeof(bool),
                  typeof(PEFunctionHelpControl),
                  new PropertyMetadata(true));

        /// <summary>
        /// The key stays private, so only this class can set FocusedArgument, through SetValue with
        /// the key; outside code sees only the public FocusedArgumentProperty.
        /// </summary>
        private static readonly DependencyPropertyKey FocusedArgumentPropertyKey =
            DependencyProperty.RegisterReadOnly(
            "FocusedArgument",
            typeof(PEFunctionArgument),
            typeof(PEFunctionHelpControl),
            new FrameworkPropertyMetadata(null, OnArgumentChanged));

        public static readonly DependencyProperty FocusedArgumentProperty = FocusedArgumentPropertyKey.DependencyProperty;

        /// <summary>
        /// The default of -1 means no argument is focused, because UpdateFocusedArgument turns any
        /// negative index into a null FocusedArgument.
        /// </summary>
        public static readonly DependencyProperty FocusedArgumentIndexProperty =
            DependencyProperty.Register(
            "FocusedArgumentIndex",
            typeof(int),
            typeof(PEFunctionHelpControl),
            new FrameworkPropertyMetadata(-1, OnArgumentChanged));

        /// <summary>
        /// Its change callback only invalidates the function grid's measure; it does not recompute
        /// FocusedArgument.
        /// </summary>
        public static readonly DependencyProperty OverloadViewModelProperty =
            DependencyProperty.Register(
            "OverloadViewModel",
            typeof(PEFunctionOverloadViewModel),
            typeof(PEFunctionHelpControl),
            new PropertyMetadata(null, OnFunctionChanged));

        public static readonly DependencyProperty IsVerticalControlProperty =
          DependencyProperty.Register(
          "IsVerticalControl",
          typeof(bool),
          typeof(PEFunctionHelpControl),
          new PropertyMetadata(false));

        #endregion

        public PEFunctionHelpControl()
        {
            InitializeComponent();
            this.DataContextChanged += PEFunctionToolTipControl_DataContextChanged;
        }
        public bool IsExampleShown
        {
            get { return (bool)GetValue(IsExampleShownProperty); }
            set { SetValue(IsExampleShownProperty, value); }
        }

        public bool ShowOverloads
        {
            get { return (bool)GetValue(ShowOverloadsProperty); }
            set { SetValue(ShowOverloadsProperty, value); }
        }

        public PEFunctionArgument FocusedArgument
        {
            get { return (PEFunctionArgument)GetValue(FocusedArgumentProperty); }
        }

        /// <summary>
        /// Gets or sets the focused <see cref="PEFunction"/> argument
        /// When the argument changes, the tooltip re-arranges itself with the focused argument res-sized and re-arranged.
        /// </summary>
        /// <remarks>
        /// If the index is out of range for the focused overload, the FocussedArgument is set to <c>null</c>
        /// </remarks>
        public int FocusedArgumentIndex
        {
            get { return (int)GetValue(FocusedArgumentIndexProperty); }
            set { SetValue(FocusedArgumentIndexProperty, value); }
        }

        public PEFunctionOverloadViewModel OverloadViewModel
        {
            get
            {
                return (PEFunctionOverloadViewModel)GetValue(OverloadViewModelProperty);
            }
            set
            {
                SetValue(OverloadViewModelProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the focused argument is displayed towards the bottom
        /// of a narrow control.
        /// </summary>
        /// <remarks>This property is false by default.</remarks>
        public bool IsVerticalControl
        {
            get { return (bool)GetValue(IsVerticalControlProperty); }
            set { SetValue(IsVerticalControlProperty, value); }
        }

        private static void OnFunctionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as PEFunctionHelpControl;
            if (control != null)
            {
                control._functionGrid.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Shared by FocusedArgumentIndex and FocusedArgument, so the SetValue inside
        /// UpdateFocusedArgument re-enters here once; the re-entry sets the same argument again,
        /// WPF raises no callback for an unchanged value, and the recursion stops there.
        /// </summary>
        private static void OnArgumentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as PEFunctionHelpControl;
            if (control != null)
            {
                control.UpdateFocusedArgument();
                control._argumentGrid.InvalidateMeasure();
            }
        }

       /// <summary>
       /// Down and Right both go to the next overload, and Left and Up both go to the previous one;
       /// any other key is left unhandled and keeps routing.
       /// </summary>
       private void PEFunctionToolTipControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Right)
            {
                MoveToNextOverload(sender, e);
            }
            if (e.Key == Key.Left || e.Key == Key.Up)
            {
                MoveToPreviousOverload(sender, e);
            }
        }

        /// <summary>
        /// Falls back to null when there is no overload view model or the index is out of range;
        /// for example, index 2 with two arguments fails the check Count 2 &gt; 2, so
        /// FocusedArgument becomes null.
        /// </summary>
        private void UpdateFocusedArgument()
        {
            if (OverloadViewModel != null && FocusedArgumentIndex >= 0 && OverloadViewModel.Arguments.Count > FocusedArgumentIndex)
            {
                SetValue(FocusedArgumentPropertyKey, OverloadViewModel.Arguments[FocusedArgumentIndex]);
            }
            else
            {
                SetValue(FocusedArgumentPropertyKey, null);
            }
        }

        private void LeftArrow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MoveToPreviousOverload(sender, e);
        }

        private void RightArrow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MoveToNextOverload(sender, e);
        }
        /// <summary>
        /// Calls OverloadViewModel directly, so a view model must already be set. Refreshing after
        /// the move keeps FocusedArgument pointing into the new overload's arguments, and marking
        /// the event handled stops the key or mouse event from routing further.
        /// </summary>
        private void MoveToNextOverload(object sender, RoutedEventArgs e)
        {
            OverloadViewModel.MoveToNextOverload();
            UpdateFocusedArgument();
            e.Handled = true;
        }

        private void MoveToPreviousOverload(object sender, RoutedEventArgs e)
        {
            OverloadViewModel.MoveToPreviousOverload();
            UpdateFocusedArgument();
            e.Handled = true;
        }

        /// <summary>
        /// OverloadViewModel is replaced only when the new DataContext is a PEFunctionViewModel
        /// with a non-null Function; any other DataContext leaves the previous overload view model
        /// in place. Setting it raises OnFunctionChanged.
        /// </summary>
        private void PEFunctionToolTipControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = DataContext as PEFunctionViewModel;
            if (viewModel != (PEFunctionViewModel)null && viewModel.Function != null)
            {
                OverloadViewModel = new PEFunctionOverloadViewModel(viewModel.Function);
            }
        }
    }
}
