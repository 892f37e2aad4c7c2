namespace OSIsoft.AF.UI
{
    /// <summary>Handles <see cref="AFPagingRowCtrl.ShowPageCalled"/>: a page of the list is to be shown.</summary>
    public delegate void ShowPageCalledEventHandler(object sender, ShowPageEventArgs e);
}
