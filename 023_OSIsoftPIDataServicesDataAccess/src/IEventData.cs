namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Interface for event data.
	/// </summary>
	public interface IEventData
	{
		/// <summary>
		/// Gets or sets a value indicating if the event is annotated.
		/// </summary>
		bool Annotated { get; set; }

		/// <summary>
		/// Gets or sets a value indicating if the event is good.
		/// </summary>
		bool IsGood { get; set; }

		/// <summary>
		/// Gets or sets a value indicating if the event is questionable.
		/// </summary>
		bool Questionable { get; set; }

		/// <summary>
		/// Gets or sets a value indicating the Snapshot state.
		/// </summary>
		bool Snapshot { get; set; }

		/// <summary>
		/// Gets or sets a value indicating the Archive state.
		/// </summary>
		bool Archive { get; set; }

		/// <summary>
		/// Gets or sets a value indicating if the event should not replace an existing event.
		/// </summary>
		bool ArchiveNoReplace { get; set; }

		/// <summary>
		/// Gets or sets a value indicating if the event is to be deleted.
		/// </summary>
		bool ArchiveDelete { get; set; }

		/// <summary>
		/// Gets or sets a value indicating the event is being edited.
		/// </summary>
		bool ArchiveEdit { get; set; } 

		/// <summary>
		/// Gets or sets the type of update to perform when using Edit mode.
		/// </summary>
		EventUpdateType UpdateType { get; set; }

		/// <summary>
		/// Gets or sets the string value.
		/// </summary>
		string StringValue { get; set; }

		/// <summary>
		/// Gets or sets a value indicating if the event is substituted.
		/// </summary>
		bool Substituted { get; set; }

		/// <summary>
		/// Gets or sets the time.
		/// </summary>
		double Time { get; set; }

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		double Value { get; set; }
	}
}
