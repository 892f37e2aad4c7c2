namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Base of the WPF delivery-format editors that take inserted content directly
    /// (MessageAndContentView hands them the content chosen in the content pane; other editors are
    /// reached through IInsertContent).
    /// </summary>
    public abstract class ANWPFDeliveryFormatEditor2 : ANFormatUIBase
    {
        public abstract void InsertContent(ContentData contentData);
    }
}
