/*
 * Looks up known types by XML identity or by CLR type, and also exposes a default known type.
 */
using System;

namespace Castle.Components.DictionaryAdapter.Xml
{
	internal interface IXmlKnownTypeMap
	{
		IXmlKnownType Default { get; }
		bool TryGet(IXmlIdentity xmlNode, out IXmlKnownType knownType);
		bool TryGet(Type clrType, out IXmlKnownType knownType);
	}
}
