using System;
using System.Windows;

namespace OSIsoft.PISymbols.Utilities
{
    /// <summary>
    /// A tool tip that carries how long the pointer must rest on its owner before it opens on its
    /// own (InitialDelay); <see cref="ToolTipService"/> applies that delay to the owner.
    /// </summary>
    public class ToolTip : System.Windows.Controls.ToolTip
    {
        public static readonly DependencyProperty InitialDelayProperty = DependencyProperty.Register(
            "InitialDelay", typeof(Duration), typeof(ToolTip), new PropertyMetadata(new Duration(TimeSpan.FromMilliseconds(400)), OnInitialDelayChanged));

        public Duration InitialDelay
        {
            get { return (Duration)GetValue(InitialDelayProperty); }
            set { SetValue(InitialDelayProperty, value); }
        }

        internal DependencyObject Owner { get; set; }

        private static void OnInitialDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var toolTip = (ToolTip)d;
            if (toolTip.Owner != null)
            {
                ToolTipService.ApplyInitialDelay(toolTip.Owner, toolTip);
            }
        }
    }
}
