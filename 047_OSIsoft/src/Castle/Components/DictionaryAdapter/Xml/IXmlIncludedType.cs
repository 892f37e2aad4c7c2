namespace Castle.Components.DictionaryAdapter.Xml
{
	using System;

	/// <summary>
	/// An interface to describe an known included type.
	/// </summary>
	internal interface IXmlIncludedType
	{
		/// <summary>
		/// Gets the Xml/Xsi type of the include.
		/// </summary>
		XmlName XsiType { get; }

		/// <summary>
		/// Gets the CLR type of the include.
		/// </summary>
		Type ClrType { get; }
	}
}
