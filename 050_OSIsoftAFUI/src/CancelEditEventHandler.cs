using System;

namespace OSIsoft.AF.UI;

/// <summary>
/// Represents the method that will handle an EditCancelled event in the AF UI.
/// </summary>
/// <param name="sender">The object to handle.</param>
/// <param name="e">An object containing the event data.</param>
public delegate void CancelEditEventHandler(object sender, EventArgs e);
