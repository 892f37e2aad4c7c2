namespace Castle.Components.DictionaryAdapter
{
	using System;

	/// <summary>
	/// Defines how a dictionary should handle copying.
	/// </summary>
	internal interface IDictionaryCopyStrategy
	{
		/// <summary>
		/// The selector is passed by reference, so the strategy may replace it.
		/// </summary>
		bool Copy(IDictionaryAdapter source, IDictionaryAdapter target, ref Func<PropertyDescriptor, bool> selector);
	}
}
