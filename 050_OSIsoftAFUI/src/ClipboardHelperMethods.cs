namespace OSIsoft.AF.UI;

/// <summary>
/// Methods for ClipboardHelper
/// </summary>
public interface ClipboardHelperMethods
{
	/// <summary>
	/// Is AF Object on Clipboard
	/// </summary>
	bool IsAFObjectOnClipboard { get; }

	/// <summary>
	/// Is AF Object Header on Clipboard
	/// </summary>
	bool IsAFObjectHeaderOnClipboard { get; }
}
