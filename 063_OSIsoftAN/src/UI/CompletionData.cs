namespace OSIsoft.AN.UI
{
    /// <summary>
    /// An entry of the auto-completion list of the equation text box.
    /// </summary>
    internal class CompletionData
    {
        public CompletionData(string text, string description, int imageIndex)
        {
            Text = text;
            Description = description;
            ImageIndex = imageIndex;
        }

        public string Text { get; }

        public string Description { get; }

        /// <summary>Index of the entry's icon in the provider's image list.</summary>
        public int ImageIndex { get; }
    }
}
