namespace Castle.Components.DictionaryAdapter.Xml
{
	using System;

	/// <summary>
	/// Describes flags for a <see cref="IXmlCursor"/>.
	/// </summary>
	[Flags]
	internal enum CursorFlags
	{
		/// <summary>
		/// Values are distinct bits that combine with |, and AllNodes equals Elements | Attributes,
		/// which is 0x03.
		/// </summary>
		None = 0x00,

		/// <summary>
		/// List elements.
		/// </summary>
		Elements = 0x01,

		/// <summary>
		/// List attributes.
		/// </summary>
		Attributes = 0x02,

		/// <summary>
		/// List multiple xsi:types within a polymorphic collection.
		/// </summary>
		Multiple = 0x04,

		/// <summary>
		/// Modify the collection.
		/// </summary>
		Mutable = 0x08,

		/// <summary>
		/// List elements and attributes.
		/// </summary>
		AllNodes = Elements | Attributes,
	}
}
