using System;
using System.Windows;
using System.ComponentModel;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// An abstract base class defining properties of a Style dispenser.
    /// </summary>
    public abstract class StyleDispenser : FrameworkElement, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Used both as the property name in PropertyChanged and as the parameter name when no
        /// style can be supplied.
        /// </summary>
        protected const string StylePalettePropertyString = "StylePalette";

        // Set this true before we're in a good state to dynamically call FireStylesChanged()
        private bool initialized = false;

        /// <summary>
        /// Returns style from style palette. See derived class for implementation details;
        /// </summary>
        /// <param name="trace">
        /// A trace passed to the dispenser for obtaining relative path information.
        /// </param>
        public abstract void SetStyleFor(Trace trace, string uniqueId);

        /// <summary>
        /// Implementations drop all per-id rotation state; FireStylesChanged relies on this.
        /// </summary>
        public abstract void ResetStyles();

        public abstract void ResetStyles(string uniqueId);

        #region StylePalette Public Property

        // Backing for StylePalette.
        public static readonly DependencyProperty StylePaletteProperty =
            DependencyProperty.Register("StylePalette", typeof(StylePalette),
            typeof(StyleDispenser), new PropertyMetadata(null, StylePalettePropertyChangedCallback));

        /// <summary>
        /// Gets or sets a StylePalette filed with styles.
        /// </summary>
        /// <value>StylePalette that needs to be set with Styles for the specific implementation.</value>
        public StylePalette StylePalette
        {
            get { return GetValue(StylePaletteProperty) as StylePalette; }
            set { SetValue(StylePaletteProperty, value); }
        }

        // StylePalette property's dependancy callback.
        private static void StylePalettePropertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            StyleDispenser styleDispenser = d as StyleDispenser;

            // if we are initialized, call FireStylesChanged to re-sync everything
            if (styleDispenser != null)
            {
                // The first non-null palette only sets the flag. Every later change, including
                // clearing it, fires FireStylesChanged.
                if (styleDispenser.initialized)
                {   
                    styleDispenser.FireStylesChanged();
                }
                else
                {
                    if (e.NewValue != null) {
                        // If StylePalette is not null, then we consider ourselves initialized and it's OK
                        // to call FireStylesChanged() next time.
                        styleDispenser.initialized = true;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Fires an event if the filtering rules are changed.
        /// </summary>
        protected void FireStylesChanged()
        {
            // Resetting before notifying means listeners that reassign styles in response start
            // each id from the first style again.
            ResetStyles();                  // Always when styles are changed, reset the style dispenser.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(StylePalettePropertyString));
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// An event that's fired when the property is changing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the value runs the palette callback, which fires FireStylesChanged if a
                // palette had been set before.
                ClearValue(StylePaletteProperty);
            }
        }
        #endregion
    }
}
