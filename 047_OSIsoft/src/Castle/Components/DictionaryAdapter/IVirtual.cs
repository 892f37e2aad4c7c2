namespace Castle.Components.DictionaryAdapter
{
	using System;

	/// <summary>
	/// Describes a value that may not yet exist.
	/// </summary>
	internal interface IVirtual
	{
		/// <summary>
		/// Gets an indication of whether the target exists.
		/// </summary>
		bool IsReal { get; }

		/// <summary>
		/// Realizes the value.
		/// </summary>
		void Realize();

		/// <summary>
		/// Subscribers are notified through this event, and IsReal reports whether the target
		/// exists yet.
		/// </summary>
		event EventHandler Realized;
	}
}
