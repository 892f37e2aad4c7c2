namespace OSIsoft.PISDK.Controls
{
    /// <summary>
    /// A callback for before data retrieval occurs.
    /// </summary>
    /// <param name="sender">The sender of the message</param>
    /// <param name="e">Event Arguments</param>
    public delegate void BeforeDataRetrievalHandler(object sender, object e);
}
