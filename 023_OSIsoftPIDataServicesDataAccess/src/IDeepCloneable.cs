namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Marks a type as valid for a deep copy.
	/// </summary>
    public interface IDeepCloneable
    {
		/// <summary>
		/// Creates a deep copy of the object.
		/// </summary>
		/// <returns>A object of the type being cloned.</returns>
		object DeepClone();
    }
}
