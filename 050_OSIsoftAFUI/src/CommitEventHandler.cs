namespace OSIsoft.AF.UI;

/// <summary>
/// Represents the method that will handle a commit event in the AF UI.
/// </summary>
/// <param name="sender">The object handling the commit event.</param>
/// <param name="e">The arguments passed to the commit event.</param>
public delegate void CommitEventHandler(object sender, CommitEventArgs e);
