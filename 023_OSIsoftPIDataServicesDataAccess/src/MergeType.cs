namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Merge modes.
	/// </summary>
	public enum MergeType
	{
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Merge snapshot values.
        /// </summary>
        Snapshot = 1,

        /// <summary>
        /// Merge inside values.
        /// </summary>
        Inside = 2,

        /// <summary>
        /// Merge outside values.
        /// </summary>
        Outside = 3,

        /// <summary>
        /// Merge with count.
        /// </summary>
        Count = 4,

        /// <summary>
        /// Merge update values.
        /// </summary>
        Updates = 5,

        /// <summary>
        /// Merge outside value with extra first event.
        /// </summary>
        OutsideExtraFirstEvent = 6
	}
}
