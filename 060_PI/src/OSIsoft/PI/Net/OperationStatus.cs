using System;
using System.Collections.Generic;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Represents the return status of an operation involving a collection of <typeparamref name="T"/> objects
	/// </summary>
	public class OperationStatus<T> : PIStatus
	{
		/// <summary>
		/// Null whenever no warning was recorded; Add creates the list on first use, so Warnings is
		/// never an empty collection.
		/// </summary>
		private List<OperationResult<T>> _warnings;

		private OperationStatus(PIStatus status, IReadOnlyList<T> objects, Predicate<int> isGood, Func<int, T, OperationResult<T>> createOperationResult)
			: base(status.Code, PIObjectType.Unknown)
		{
			switch (Type)
			{
				case PIStatusType.Warning:
					_warnings = new List<OperationResult<T>>();

					// Walks from the last item to the first, so warnings are listed in descending
					// position order.
					for (var i = objects.Count - 1; i >= 0; i--)
					{
						if (isGood(i))
							continue;
						
						var result = createOperationResult(i, objects[i]);
						_warnings.Add(result);
					}

					// Fix it if there are no warnings
					if (_warnings.Count == 0)
					{
						_warnings = null;
						// A warning status with no failing items is reset to success, keeping
						// Warnings null to match.
						Code = 0;
					}

					break;

				default:
					_warnings = null;
					break;
			}
		}

		internal OperationStatus()
			: base(0, PIObjectType.Unknown)
		{
			_warnings = null;
		}

		internal OperationStatus(int statusCode)
			: base(statusCode, PIObjectType.Unknown)
		{
			_warnings = null;
		}

		internal OperationStatus(PIStatus status)
			: this(status.Code)
		{
		}

		/// <summary>
		/// A null statuses array counts every item as good, and a nonzero code at index i marks
		/// that item.
		/// </summary>
		internal OperationStatus(PIStatus status, IReadOnlyList<T> objects, Int32Array statuses)
			: this(status, objects, i => statuses == null || statuses[i] == 0,
				(i, obj) => new OperationResult<T>(obj,new PIStatus(statuses[i], PIObjectType.Unknown), i))
		{
		}

		/// <summary>
		/// Returns the warnings. Returns null if there were no warnings. This will never be an empty collection.
		/// Each record in this collection indicates that the operation succeeded, but with a warning.
		/// </summary>
		public IReadOnlyCollection<OperationResult<T>> Warnings => _warnings;

		internal void Add(T obj, PIStatus status, int position)
		{
			if (_warnings == null)
			{
				_warnings = new List<OperationResult<T>>();
			}

			_warnings.Add(new OperationResult<T>(obj, status, position));
		}
    }
}
