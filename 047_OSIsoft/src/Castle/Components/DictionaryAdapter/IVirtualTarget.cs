namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Describes a site upon which a virtual node depends.
	/// </summary>
	internal interface IVirtualTarget<TNode, TMember>
	{
		/// <summary>
		/// Like IVirtualSite, but it also receives the member involved.
		/// </summary>
		void OnRealizing(TNode node, TMember member);
	}
}
