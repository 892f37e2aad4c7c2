using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// The view displaying instances of the <c>ANAnalysesManagementViewModel</c> class.
    /// </summary>
    /// <remarks>
    /// The view hosts the Analyses grid and a collapsible details panel below it. The height of 
    /// the details panel is remembered when the panel is collapsed or resized with the splitter 
    /// and restored when the panel is expanded again.
    /// </remarks>
    internal partial class ANAnalysesManagementView
    {
        /// <summary>
        /// Read-only dependency property: only this assembly can set it, through the key.
        /// </summary>
        internal static readonly DependencyPropertyKey MinDetailsHeightPropertyKey = DependencyProperty.RegisterReadOnly("MinDetailsHeight",
            typeof(double), typeof(ANAnalysesManagementView), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MinDetailsHeightProperty = ANAnalysesManagementView.MinDetailsHeightPropertyKey.DependencyProperty;

        /// <summary>
        /// Gets the minimum height of the details panel in pixels.
        /// </summary>
        /// <remarks>
        /// This property is set to 210 pixels when the view is constructed.
        /// </remarks>
        public double MinDetailsHeight
        {
            get { return (double)GetValue(ANAnalysesManagementView.MinDetailsHeightProperty); }
            internal set { SetValue(ANAnalysesManagementView.MinDetailsHeightPropertyKey, value); }
        }

        /// <summary>
        /// Gets or sets the details panel height prior to the Expander's Collapsed event.
        /// </summary>
        internal double PreCollapsedHeight { get; set; }

        public ANAnalysesManagementView()
        {
            InitializeComponent();

            // Seeds the remembered height with the minimum, so the first expand opens at 210
            // pixels.
            this.MinDetailsHeight = 210;
            this.PreCollapsedHeight = this.MinDetailsHeight;
            // Auto keeps the row sized to the expander header until there is content to show.
            this._detailsRow.Height = GridLength.Auto;
        }

        /// <summary>
        /// An empty details context or a collapsed panel shrinks the row to Auto; a context
        /// arriving where there was none restores the remembered pixel height.
        /// </summary>
        private void ANAnalysisDetailView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || double.IsNaN(this.PreCollapsedHeight) || !this._detailsExpander.IsExpanded)
            {
                this._detailsRow.Height = GridLength.Auto;
            }
            else if (e.OldValue == null && e.NewValue != null)
            {
                this._detailsRow.Height = new GridLength(this.PreCollapsedHeight, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Records the height the user dragged to, so a later expand returns to it.
        /// </summary>
        private void HorizontalSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.PreCollapsedHeight = this._detailsRow.ActualHeight;
        }

        /// <summary>
        /// NaN means no height was ever recorded, so the row falls back to Auto.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            if (!double.IsNaN(this.PreCollapsedHeight))
            {
                this._detailsRow.Height = new GridLength(this.PreCollapsedHeight, GridUnitType.Pixel);
            }
            else
            {
                this._detailsRow.Height = GridLength.Auto;
            }
        }

        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // ActualHeight is read before the row is switched to Auto, because afterwards it would
            // report only the collapsed header height.
            this.PreCollapsedHeight = this._detailsRow.ActualHeight;
            this._detailsRow.Height = GridLength.Auto;
        }
    }
}
