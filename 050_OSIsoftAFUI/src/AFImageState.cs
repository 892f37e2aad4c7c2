namespace OSIsoft.AF.UI;

/// <summary>
/// State bits that qualify the image shown for an object.
/// </summary>
internal enum AFImageState
{
	/// <summary>
	/// State bits start at 0x1000, leaving the low 12 bits free for an image index they can be
	/// combined with.
	/// </summary>
	None = 0,
	Dirty = 0x1000,
	CheckedOutByMe = 0x2000,
	CheckedOut = 0x4000,
	New = 0x8000,
	History = 0x10000,
	Shortcut = 0x20000,
	WeakShortcut = 0x40000,
	IsDefault = 0x80000,
	Disconnect = 0x100000,
	Find = 0x200000,
	Template = 0x400000,
	Folder = 0x800000,
	Connected = 0x1000000,
	Unsaved = 0x2000000,
	ConnectedButUnsupported = 0x4000000,
	/// <summary>
	/// Covers every state bit from 0x1000 up to 0x40000000 and none of the low 12 bits.
	/// </summary>
	Mask = 0x7FFFF000
}
