/*
 * Hyperlink click handlers toggle four boolean flags. Two of them are attached properties stored
 * on the queue and cancel hyperlinks themselves, and two are ordinary dependency properties of the
 * control for enabling or disabling automatic recalculation. The flags work in pairs, queue with
 * cancel and enable with disable: turning one on clears its partner, so after any handler runs at
 * most one flag of each pair is true. The handlers are wired from XAML, and the named elements
 * cancelRecalculationHyperLink and backfillHyperlink come from the XAML part of this class.
 */
using OSIsoft.AN.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// Hyperlink list for the bulk recalculation operations.
    /// </summary>
    internal partial class ANBulkOperationHyperlinkList : UserControl
    {
        /// <summary>
        /// Attached rather than ordinary, so the flag lives on the hyperlink element that was
        /// clicked and can be styled there; defaults to false.
        /// </summary>
        public static readonly DependencyProperty QueueRecalculationProperty = DependencyProperty.RegisterAttached(
                    "QueueRecalculation", typeof(bool), typeof(ANBulkOperationHyperlinkList), new PropertyMetadata(false));

        public static readonly DependencyProperty CancelRecalculationProperty = DependencyProperty.RegisterAttached(
            "CancelRecalculation", typeof(bool), typeof(ANBulkOperationHyperlinkList), new PropertyMetadata(false));

        /// <summary>
        /// Ordinary dependency property stored on the control itself, read and written through the
        /// EnableAutoRecalc wrapper; defaults to false.
        /// </summary>
        public static readonly DependencyProperty EnableAutoRecalcProperty = DependencyProperty.Register(
            nameof(EnableAutoRecalc), typeof(bool), typeof(ANBulkOperationHyperlinkList), new PropertyMetadata(false));

        public static readonly DependencyProperty DisableAutoRecalcProperty = DependencyProperty.Register(
            nameof(DisableAutoRecalc), typeof(bool), typeof(ANBulkOperationHyperlinkList), new PropertyMetadata(false));
        
        public ANBulkOperationHyperlinkList()
        {
            InitializeComponent();
        }

        public bool EnableAutoRecalc
        {
            get => (bool)GetValue(EnableAutoRecalcProperty);
            set => SetValue(EnableAutoRecalcProperty, value);
        }

        public bool DisableAutoRecalc
        {
            get => (bool)GetValue(DisableAutoRecalcProperty);
            set => SetValue(DisableAutoRecalcProperty, value);
        }

        public static void SetQueueRecalculation(DependencyObject element, bool value) =>
            element?.SetValue(QueueRecalculationProperty, value);

        public static bool GetQueueRecalculation(DependencyObject element) =>
            (bool)element?.GetValue(QueueRecalculationProperty);

        public static void SetCancelRecalculation(DependencyObject element, bool value) =>
            element?.SetValue(CancelRecalculationProperty, value);

        public static bool GetCancelRecalculation(DependencyObject element) =>
            (bool)element?.GetValue(CancelRecalculationProperty);

        private void OnQueueRecalculationClicked(object sender, RoutedEventArgs e)
        {
            var hyperlink = sender as Hyperlink;
            // The cancel flag is cleared before the queue flag is toggled, so queue and cancel are
            // never both set by this handler.
            SetCancelRecalculation(cancelRecalculationHyperLink, false);
            // Toggles, so a second click on the same hyperlink turns the queue flag back off.
            SetQueueRecalculation(hyperlink, !GetQueueRecalculation(hyperlink));
        }

        private void OnCancelRecalculationClicked(object sender, RoutedEventArgs e)
        {
            var hyperlink = sender as Hyperlink;
            // Mirror of the queue handler: the queue flag on the backfill hyperlink is cleared
            // first, then this hyperlink's cancel flag is toggled.
            SetQueueRecalculation(backfillHyperlink, false);
            SetCancelRecalculation(hyperlink, !GetCancelRecalculation(hyperlink));
        }

        private void OnEnableAutoRecalculationClicked(object sender, RoutedEventArgs e)
        {
            // Toggles enable from its current value and always clears disable; a second click
            // leaves both flags false.
            SetValue(EnableAutoRecalcProperty, !EnableAutoRecalc);
            SetValue(DisableAutoRecalcProperty, false);
        }

        private void OnDisableAutoRecalculationClicked(object sender, RoutedEventArgs e)
        {
            // Same pattern as the enable handler with the roles swapped.
            SetValue(DisableAutoRecalcProperty, !DisableAutoRecalc);
            SetValue(EnableAutoRecalcProperty, false);
        }
    }
}
