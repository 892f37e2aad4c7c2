using System.Runtime.InteropServices;

namespace OSIsoft.PISDK.Controls
{
    /// <summary>
    /// The PITagChanged event
    /// </summary>
    /// <param name="sender">The sender of the message</param>
    /// <param name="e">Event arguments</param>
    [ComVisible(true)]
    public delegate void TagChangedEventHandler(object sender, TagChangedEventArgs e);


    /// <summary>
    /// PITag Changed Event Arguments
    /// </summary>
    [ComVisible(true)]
    public struct TagChangedEventArgs
    {
        /// <summary>
        /// The point for the tag that changed.
        /// </summary>
        public global::PISDK.PIPoint PITag;

        /// <summary>
        /// A default constructor.
        /// </summary>
        /// <param name="tag">PI Tag that changed</param>
        public TagChangedEventArgs(global::PISDK.PIPoint tag)
        {
            // Only this constructor sets PITag. default(TagChangedEventArgs) leaves PITag null, so
            // handlers may receive a null point.
            this.PITag = tag;
        }
    }
}
