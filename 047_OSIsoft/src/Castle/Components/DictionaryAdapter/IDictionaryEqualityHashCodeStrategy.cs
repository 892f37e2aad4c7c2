namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Defines how a dictionary should perform equality and hash code testing.
	/// </summary>
	internal interface IDictionaryEqualityHashCodeStrategy
	{
		bool Equals(IDictionaryAdapter adapter1, IDictionaryAdapter adapter2);
		/// <summary>
		/// The hash is returned through the out parameter, alongside a bool result.
		/// </summary>
		bool GetHashCode(IDictionaryAdapter adapter, out int hashCode);
	}
}
