using OSIsoft.PISymbols.DataAccess;
using OSIsoft.PISymbols.LogManager;
using OSIsoft.PISymbols.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Simple control that displays PI Tags
    /// </summary>
    public class Value : ContentControl
    {
        #region Dependency Properties

        /// <summary>
        /// <see cref="RelativePosition"/> to display the PI Point name
        /// </summary>
        public static readonly DependencyProperty DisplayPointNameProperty =
            DependencyProperty.Register("DisplayPointName",
                                            typeof(RelativePosition),
                                            typeof(Value),
                                            new PropertyMetadata(RelativePosition.Below));

        /// <summary>
        /// <see cref="RelativePosition"/> to display the PI Point Timestamp
        /// </summary>
        public static readonly DependencyProperty DisplayTimestampProperty =
            DependencyProperty.Register("DisplayTimestamp",
                                            typeof(RelativePosition),
                                            typeof(Value),
                                            new PropertyMetadata(RelativePosition.Below));

        /// <summary>
        /// <see cref="Visibility"/> to display the PI Point Engineering Units
        /// </summary>
        public static readonly DependencyProperty EngineeringUnitsVisibilityProperty =
            DependencyProperty.Register("EngineeringUnitsVisibility",
                                            typeof(Visibility),
                                            typeof(Value),
                                            new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// <see cref="ShaperResult"/> that contains the PI Point data
        /// </summary>
        public static readonly DependencyProperty ItemSourceProperty =
            DependencyProperty.Register("ItemSource",
                                            typeof(ShaperResult),
                                            typeof(Value),
                                            new PropertyMetadata(null));
        #endregion

        #region Public Properties

        /// <summary>
        /// <see cref="RelativePosition"/> to display the PI Point name
        /// </summary>
        public RelativePosition DisplayPointName
        {
            get { return (RelativePosition)GetValue(DisplayPointNameProperty); }
            set { SetValue(DisplayPointNameProperty, value); }
        }
        /// <summary>
        /// <see cref="RelativePosition"/> to display the PI Point Timestamp
        /// </summary>
        public RelativePosition DisplayTimestamp
        {
            get { return (RelativePosition)GetValue(DisplayTimestampProperty); }
            set { SetValue(DisplayTimestampProperty, value); }
        }

        /// <summary>
        /// <see cref="Visibility"/> to display the PI Point Engineering Units
        /// </summary>
        public Visibility EngineeringUnitsVisibility
        {
            get { return (Visibility)GetValue(EngineeringUnitsVisibilityProperty); }
            set { SetValue(EngineeringUnitsVisibilityProperty, value); }
        }

        /// <summary>
        /// <see cref="ShaperResult"/> that contains the PI Point data
        /// </summary>
        public ShaperResult ItemSource
        {
            get { return GetValue(ItemSourceProperty) as ShaperResult; }
            set { SetValue(ItemSourceProperty, value); }
        }

        public static Style ValueContent
        {
            get
            {
                return SymbolResources.ValueContent;
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Value()
        {
            // Content is centered by default; a style or local value can override it.
            HorizontalContentAlignment = HorizontalAlignment.Center;
            // The default style key points the control at the Value template in the theme
            // resources.
            DefaultStyleKey = typeof(Value);
        }
    }
}
