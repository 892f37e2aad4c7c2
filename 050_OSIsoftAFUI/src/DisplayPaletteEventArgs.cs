namespace OSIsoft.AF.UI
{
	using System;

    /// <summary>
    /// Passes either the category name or the diagnostics string as an argument in resonse to a display request.
    /// </summary>
    public class DisplayPaletteEventArgs : EventArgs
    {
        /// <summary>
        /// Show-versus-activate request passed to palette subscribers; the name is passed through
        /// as given, including null.
        /// </summary>
        protected bool mForceVisible;
        protected string mDesiredPaletteName;
        /// <summary>
        /// Initializes a new instance of the DisplayPaletteEventArgs class. Clients should code this in a subscriber
        /// to the OSIsoft.AF.UI.TimeKeeper.DisplayPalette event which is raised from clicking on the time buttons in the Data Palette.
        /// </summary>
        /// <param name="forceVisible">
        /// To force the client to show the palette.
        /// </param>
        /// <param name="desiredPaletteName">
        /// The name of the category from which to select.
        /// </param>
        public DisplayPaletteEventArgs(bool forceVisible, string desiredPaletteName)
        {
            ForceVisible = forceVisible;
            // The name is stored without checks; null or empty is left to subscribers to handle.
            DesiredPaletteName = desiredPaletteName;
        }

        /// <summary>
        /// This is true if a palette should be made visible, false if only the Category should be made active.
        /// </summary>
        public bool ForceVisible
        {
            get
            {
                return mForceVisible;
            }

            set
            {
                // When false, subscribers only switch the active category and leave palette
                // visibility as it is.
                mForceVisible = value;
            }
        }

        /// <summary>
        /// This is a non-localized string that is the name of the Data Palette to activate/make visible.
        /// The name can be the AFDataMethod.Namespace with which the palette category is associated
        /// or it can be contained within our diagnostics string.
        /// </summary>
        public string DesiredPaletteName
        {
            get
            {
                return mDesiredPaletteName;
            }

            set
            {
                // Matched by subscribers as non-localized text, so it should not come from
                // localized resources.
                mDesiredPaletteName = value;
            }
        }
    }   //End of DisplayPaletteEventArgs class
}
