/*
 * Event data carrying one UserCompletedActionType, set at construction and exposed read-only
 * through CompletedActionType.
 */
using System;

namespace OSIsoft.AF.UI
{
	public class UserCompletedActionsEventArgs : EventArgs
	{
		protected UserCompletedActionType mCompletedActionType;

		public UserCompletedActionsEventArgs(UserCompletedActionType completedActionType)
		{
			mCompletedActionType = completedActionType;
		}

		public UserCompletedActionType CompletedActionType
		{
			get { return (mCompletedActionType); }
		}
	}
}
