namespace OSIsoft.AF.UI;

/// <summary>
/// Represents the method that will handle a button press event in the AF UI.
/// </summary>
/// <param name="sender">The object to handle.</param>
/// <param name="e">An object containing the event data.</param>
public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
