using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI;

/// <summary>
/// Method that gets called whenever a user presses a key within the grid view
/// </summary>
/// <param name="sender">sender of the event</param>
/// <param name="e">event arguments</param>
[SuppressMessage("Microsoft.Usage", "CA2235:MarkAllNonSerializableFields", Justification = "Shouldn't serialize any UI objects")]
public delegate void DataGridKeyPressedEventHandler(object sender, KeyEventArgs e);
