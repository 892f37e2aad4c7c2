using System;

namespace OSIsoft.AF.UI;

/// <summary>
/// Represents the delegate signature for the event handler for a DirtyChanged event.
/// </summary>
/// <param name="sender">The sender.</param>
/// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
public delegate void DirtyChangeEventHandler(object sender, EventArgs e);
