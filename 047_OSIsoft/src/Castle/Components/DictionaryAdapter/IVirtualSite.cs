namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Describes a site upon which a virtual node depends.
	/// </summary>
	internal interface IVirtualSite<T>
	{
		/// <summary>
		/// Hook that receives the node it depends on during realization.
		/// </summary>
		void OnRealizing(T node);
	}
}
