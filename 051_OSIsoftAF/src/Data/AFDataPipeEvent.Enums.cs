using System;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
	#region Enums

	/// <summary>
	/// Action of a data pipe event.
	/// </summary>
	public enum AFDataPipeAction
	{
		/// <summary>
		/// These values are implicit and numbered from 0 in declaration order, so reordering them
		/// changes the stored numbers.
		/// </summary>
		Update,
		Add,
		Delete,
		Refresh,
		Insert,
	}

   /// <summary>
   /// Action taken on the previous event of a data pipe.
   /// </summary>
   public enum AFDataPipePreviousEventAction : byte
   {
      None = 0,
      PreviousEventArchived = 1,
      PreviousEventDiscarded = 2
   }

   /// <summary>
   /// Result of updating a data pipe signup.
   /// </summary>
   public enum AFDataPipeUpdateAction
   {
      /// <summary>
      /// These values are implicit as well, so their order fixes their numbers.
      /// </summary>
      Unchanged,
      Updated,
      Removed
   }
    #endregion
}
