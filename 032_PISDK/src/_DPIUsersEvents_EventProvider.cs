/*
 * Ties .NET code to the user-collection event interface of a COM object through its connection
 * points. The sink helper is the callback object passed to COM and stores just its subscription
 * cookie. The provider keeps the container given to its constructor, the connection point found by
 * Init, and a helper list.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

// _DPIUsersEvents_SinkHelper sink helper implementation
// _DPIUsersEvents_EventProvider 

namespace PISDK
{
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	sealed public class _DPIUsersEvents_SinkHelper : _DPIUsersEvents
	{
		/// <summary>
		/// Zero until Advise returns a cookie for this helper's subscription.
		/// </summary>
		public int m_dwCookie;
		internal _DPIUsersEvents_SinkHelper()
		{
			m_dwCookie = 0;
		}
	}

	// _DPIUsersEvents Event Provider class implementation

	sealed internal class _DPIUsersEvents_EventProvider : _DPIUsersEvents_Event, IDisposable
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
			Guid COMGUID = new Guid(new Byte[]{112, 169, 7, 178, 160, 243, 210, 17, 189, 113, 0, 192, 79, 119, 158, 178});
			// Init asks the container for the connection point matching the GUID above, then
			// starts a new empty helper list.
			m_ConnectionPointContainer.FindConnectionPoint(ref COMGUID, out tmp);
			m_ConnectionPoint = tmp;
			m_aEventSinkHelpers = new ArrayList();
		}
        #endregion

        #region _DPIUsersEvents_EventProvider Members

        public _DPIUsersEvents_EventProvider(Object pContainer)
		{
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) pContainer;
		}

		public void Dispose()
		{
			// Invokes the Finalize declared on object against this instance through reflection,
			// then takes the instance off the finalization queue.
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
