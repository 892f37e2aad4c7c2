/*
 * Declares a contract for objects that take a configuration value of type T.
 */
namespace Castle.Components.DictionaryAdapter.Xml
{
	/// <summary>
	/// Configure
	/// </summary>
	internal interface IConfigurable<T>
	{
		void Configure(T value);
	}
}
