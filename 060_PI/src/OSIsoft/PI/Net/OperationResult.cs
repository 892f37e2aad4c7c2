using System;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Associates an object with its status from an operation
	/// </summary>
	public class OperationResult<T>
	{
		/// <summary>
		/// Position is the object's index in the list passed to the operation.
		/// </summary>
		internal OperationResult(T obj, PIStatus status, int position)
		{
			Object = obj;
			Status = status;
			Position = position;
		}

		/// <summary>
		/// Returns the object
		/// </summary>
		public T Object { get; }

		/// <summary>
		/// Returns the status
		/// </summary>
		public PIStatus Status { get; }

		/// <summary>
		/// Returns the position of the object
		/// </summary>
		public int Position { get; }
	}
}
