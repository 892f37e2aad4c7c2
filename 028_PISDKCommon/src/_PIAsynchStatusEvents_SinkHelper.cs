/*
 * Receives event calls from the COM source after the event provider registers it with Advise, and
 * forwards each call to the one delegate it carries. The provider sets a status or a progress
 * delegate, never both, so the other event arrives here with a null delegate and is ignored. The
 * cookie field holds the Advise cookie the provider later passes to Unadvise.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _PIAsynchStatusEvents_SinkHelper : _PIAsynchStatusEvents
	{

		public _PIAsynchStatusEvents_OnStatusChangeEventHandler m_OnStatusChangeDelegate;

		public _PIAsynchStatusEvents_OnProgressChangeEventHandler m_OnProgressChangeDelegate;

		/// <summary>
		/// Zero until the provider stores the value returned by Advise.
		/// </summary>
		public int m_dwCookie;

		public void OnStatusChange(PISDKCommon.CallStatusConstants A_1)
		{
			// Null when this helper was created for a progress handler, so the call is dropped.
			if (m_OnStatusChangeDelegate != null)
			{
				m_OnStatusChangeDelegate(A_1);
			}
		}

		public void OnProgressChange(double A_1)
		{
			if (m_OnProgressChangeDelegate != null)
			{
				m_OnProgressChangeDelegate(A_1);
			}
		}


		internal _PIAsynchStatusEvents_SinkHelper()
		{
			m_dwCookie = 0;

			m_OnStatusChangeDelegate = null;
			m_OnProgressChangeDelegate = null;
		}
 
	}
}
