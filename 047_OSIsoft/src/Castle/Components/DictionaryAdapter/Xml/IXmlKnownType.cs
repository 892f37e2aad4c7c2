/*
 * Pairs an XML identity's name and xsi:type with a CLR type.
 */
namespace Castle.Components.DictionaryAdapter.Xml
{
	using System;

	internal interface IXmlKnownType : IXmlIdentity
	{
		Type ClrType { get; }
	}
}
