using System;

namespace Castle.Components.DictionaryAdapter.Xml
{
	/// <summary>
	/// An interface to describe a map of known included types.
	/// </summary>
	internal interface IXmlIncludedTypeMap
	{
		IXmlIncludedType Default { get; }
		/// <summary>
		/// The two TryGet overloads look up by xsi type or by CLR type.
		/// </summary>
		bool TryGet(XmlName xsiType, out IXmlIncludedType includedType);
		bool TryGet(Type clrType, out IXmlIncludedType includedType);
	}
}
