using System;

namespace OSIsoft.PI.Collections
{
	/// <summary>
	/// Callback delegate used internally for dispose.
	/// </summary>
	public delegate	void DisposeHandler (bool disposing);
	/// <summary>
	/// Callback delegate used internally for getting <see cref="SearchResult"/>.
	/// </summary>
	public delegate bool GetItemHandler<T> (ref Int32 position, out T item);
	/// <summary>
	/// Callback delegate used internally for reset.
	/// </summary>
	public delegate	void ResetHandler ();
}
