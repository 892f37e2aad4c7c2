/*
 * Connects .NET code to the state-set event interface of a COM object through its connection
 * points. The sink helper is the callback target given to COM and holds only its subscription
 * cookie. The provider keeps the container passed in, the connection point that Init finds by
 * interface ID, and a list of helpers.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

// _DStateSetsEvents_SinkHelper sink helper implementation
// _DStateSetsEvents_EventProvider 

namespace PISDK
{
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	sealed public class _DStateSetsEvents_SinkHelper : _DStateSetsEvents
	{
		/// <summary>
		/// Cookie from Advise for this helper's subscription; it is zero until a subscription is
		/// made.
		/// </summary>
		public int m_dwCookie;
		internal _DStateSetsEvents_SinkHelper()
		{
			m_dwCookie = 0;
		}
	}

	// _DStateSetsEvents Event Provider class implementation

	sealed internal class _DStateSetsEvents_EventProvider : _DStateSetsEvents_Event, IDisposable
	{
		#region Member Variables
		System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
		ArrayList m_aEventSinkHelpers;
		System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		#endregion

		#region Implementation
		private void Init()
		{ 
			System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
			Guid COMGUID = new Guid(new Byte[]{103, 169, 7, 178, 160, 243, 210, 17, 189, 113, 0, 192, 79, 119, 158, 178});
			// Gets the connection point for the GUID above from the container. Init also replaces
			// the helper list with an empty one.
			m_ConnectionPointContainer.FindConnectionPoint(ref COMGUID, out tmp);
			m_ConnectionPoint = tmp;
			m_aEventSinkHelpers = new ArrayList();
		}
        #endregion

        #region _DStateSetsEvents_EventProvider Members

        public _DStateSetsEvents_EventProvider(Object pContainer)
		{
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) pContainer;
		}

		public void Dispose()
		{
			// Invokes object's Finalize on this instance through reflection, then suppresses
			// finalization for it.
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
