using System.ComponentModel;

namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Supports obtaining a down-level <see cref="IBindingList"/> view.
	/// </summary>
	internal interface IBindingListSource
	{
		/// <summary>
		/// Gets the implementor viewed as a <see cref="IBindingList"/>.
		/// </summary>
		IBindingList AsBindingList { get; }
	}
}
