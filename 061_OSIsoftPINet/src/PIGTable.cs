using OSIsoft.PI.Net;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Stores methods that are commonly performed on PITablGet tables.
	/// </summary>
	public class PIGTable<T>
	{
		public PIGTable()
		{
		}
	}
}
