namespace Castle.Components.DictionaryAdapter.Xml
{
	using System;

	/// <summary>
	/// Exposes semantic information about a dictionary behavior.
	/// </summary>
	internal interface IXmlBehaviorSemantics<in T>
	{
		/// <summary>
		/// T is contravariant, so semantics written for a base behavior type also serve derived
		/// types.
		/// </summary>
		string GetLocalName(T behavior);
		string GetNamespaceUri(T behavior);
		Type GetClrType(T behavior);
	}
}
