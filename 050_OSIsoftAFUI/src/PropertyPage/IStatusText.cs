namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>A view tab's control that gives the text for the explorer's status line itself.</summary>
    public interface IStatusText
    {
        /// <summary>The text for the status line.</summary>
        string GetStatusText();
    }
}
