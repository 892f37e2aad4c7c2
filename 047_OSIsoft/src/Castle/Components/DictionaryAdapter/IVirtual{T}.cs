namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Describes a value that may not yet exist.
	/// </summary>
	internal interface IVirtual<T> : IVirtual
	{
		/// <summary>
		/// The new modifier hides the untyped void Realize and returns the realized value as T.
		/// </summary>
		new T Realize();

		void AddSite(IVirtualSite<T> site);
		void RemoveSite(IVirtualSite<T> site);
	}
}
