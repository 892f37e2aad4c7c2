using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Provides callbacks when executing the XamlFormatProcessor to retrieve additional information
    /// about the format proccessor
    /// </summary>
    internal class XamlFormatProcessorCallbacks
    {
        /// <summary>
        /// Event handler for generating image for the provided url.
        /// </summary>
        public event EventHandler<GenerateImageEventArgs> GenerateImage;

        /// <summary>
        /// Raises the GenerateImage event for the provided url
        /// </summary>
        /// <param name="url">Url of the content to render as an image</param>
        /// <param name="options">Options used to generate the image</param>
        /// <returns>The identifier assigned to the generated image</returns>
        public string OnGenerateImage(string url, ImageGenerationOptions options)
        {
            // The id is returned even when no handler is attached, so callers always get an
            // identifier. They cannot tell whether an image was requested.
            var id = Guid.NewGuid().ToString();
            // The delegate is copied to a local so that a handler unsubscribing between the null
            // check and the call cannot cause a null invocation.
            var gidHandler = GenerateImage;
            if (gidHandler != null)
            {
                var args = new GenerateImageEventArgs(url, options, id);
                gidHandler(this, args);
            }

            return id;
        }
    }

    /// <summary>
    /// Passes the required information for generating an image in the XAMLFormatProcessorCallbacks.OnGenerateImage event
    /// </summary>
    internal class GenerateImageEventArgs : EventArgs
    {
        /// <summary>
        /// options must be non-null because its members are read directly. The id is created by the
        /// caller.
        /// </summary>
        public GenerateImageEventArgs(string url, ImageGenerationOptions options, string id)
        {
            Url = url;
            Target = options.Target;
            ImageFormat = options.ImageFormat;
            ViewPortWidth = options.ViewPortWidth;
            ViewPortHeight = options.ViewPortHeight;
            Identifier = id;
        }

        public string Url { get; }

        public LinkTarget Target { get; }

        public ImageFormat? ImageFormat { get; }

        public int? ViewPortWidth { get; }

        public int? ViewPortHeight { get; }

        public string Identifier { get; }
    }

    /// <summary>
    /// Provides the ability to customise how XAML strings are generated from XamlTag(s)
    /// </summary>
    internal class XamlTextFormatter : IFormatProvider, ICustomFormatter
    {
        #region Methods

        #region Public

        /// <summary>
        /// Override of IFormatProvider.GetFormat
        /// </summary>
        /// <param name="formatType"></param>
        /// <returns>Returns the ICustomFormatter of this class</returns>
        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
                return this;
            
            return null;
        }

        /// <summary>
        /// Escapes the xml string if the provided parameters indicate that this class is responsible.
        /// This is responsible for escaping the XAML generated from the XamlTag(s).
        /// </summary>
        /// <param name="format">User defined string format.</param>
        /// <param name="arg">User object to format.</param>
        /// <param name="formatProvider">A provider that can supply the format of this formatter</param>
        /// <returns>Returns null if not responsible for formatting the user object. Currently only to format the `X` token and if a string.</returns>
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // Only formatting requested through this provider instance is handled. Returning null
            // lets other formatters take over.
            if (!formatProvider.Equals(this))
                return null;
            
            // Only the "X" format token is handled. A null format is not handled.
            if (!"X".Equals(format))
                return null;

            // Escapes the five XML special characters (&lt; &gt; &amp; " ') so the text can be
            // embedded in XAML. Non-string arguments return null.
            if (arg is string)
                return System.Security.SecurityElement.Escape(arg as string);

            return null;
        }

        #endregion

        #endregion
    }
}
