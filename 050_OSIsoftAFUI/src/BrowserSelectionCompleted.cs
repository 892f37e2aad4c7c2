namespace OSIsoft.AF.UI;

/// <summary>
/// Represents a callback method to execute when a plugInNavigation finishes the selection wizard.
/// </summary>
/// <param name="plugInNavigation">The plug in navigation</param>
/// <param name="userData">An arbitrary data object</param>
public delegate void BrowserSelectionCompleted(IPlugInNavigation plugInNavigation, object userData);
