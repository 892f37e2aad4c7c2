namespace PBSymLib {
    /// <summary>
    /// Specifies the attachment position of an HTML or image
    /// popup relative to the symbol/part to which it is attached
    /// </summary>
    public enum pbAttachmentPosition
    {
        /// <summary>
        /// To the left of the linked part
        /// </summary>
        pbAPLeft,
        /// <summary>
        /// To the right of the linked part
        /// </summary>
        pbAPRight,
        /// <summary>
        /// Above the linked part
        /// </summary>
        pbAPTop,
        /// <summary>
        /// Below the linked part
        /// </summary>
        pbAPBottom
    }
}
