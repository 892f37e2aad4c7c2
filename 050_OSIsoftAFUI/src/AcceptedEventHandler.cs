namespace OSIsoft.AF.UI;

/// <summary>
/// Represents the delegate signature for the acceptance event.
/// </summary>
/// <param name="sender">The object to handle.</param>
/// <param name="e">An object containing the event data.</param>
internal delegate void AcceptedEventHandler(object sender, AcceptedEventArgs e);
