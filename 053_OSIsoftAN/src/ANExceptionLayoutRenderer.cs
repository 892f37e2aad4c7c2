using NLog.LayoutRenderers;

using System;
using System.ServiceModel;
using System.Text;

namespace OSIsoft.AN
{
    /// <summary>
    /// Renders exceptions, showing only the message of communication errors unless all details are requested
    /// </summary>
    [LayoutRenderer("anexception")]
    public class ANExceptionLayoutRenderer : ExceptionLayoutRenderer
    {
        /// <summary>
        /// Set to "true" to render all exception details
        /// </summary>
        public string ShowAllDetails { get; set; }

        /// <summary>
        /// Any value other than "true" in any case hides details, and that includes null or an
        /// unset value.
        /// </summary>
        private bool HideDetails => string.Compare(ShowAllDetails, "true", true) != 0;

        /// <summary>
        /// Appends the exception to the builder
        /// </summary>
        /// <param name="sb">the builder</param>
        /// <param name="ex">the exception</param>
        protected override void AppendToString(StringBuilder sb, Exception ex)
        {
            if ( HideDetails )
            {
                // These communication failures are logged by message only. All other exceptions,
                // and every exception when details are shown, get the full base rendering.
                if ( ex is TimeoutException || ex is CommunicationException || ex is EndpointNotFoundException )
                {
                    sb.AppendLine(ex.Message);
                    return;
                }
            }
            base.AppendToString(sb, ex);
        }
    }
}
