/*
 * Connects .NET code to the group event interface of a COM object that exposes connection points.
 * The sink helper is the callback target handed to COM, and it carries only the cookie of its
 * subscription. The provider keeps three things: the container from its constructor, the
 * connection point that Init finds by interface ID, and a list of helpers.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

// _DPIGroupEvents_SinkHelper sink helper implementation
// _DPIGroupEvents_EventProvider 

namespace PISDK
{
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	sealed public class _DPIGroupEvents_SinkHelper : _DPIGroupEvents
	{
		/// <summary>
		/// Cookie returned by Advise for this helper's subscription; it stays zero until a
		/// subscription is made.
		/// </summary>
		public int m_dwCookie;
		internal _DPIGroupEvents_SinkHelper()
		{
			m_dwCookie = 0;
		}
	}

	// _DPIGroupEvents Event Provider class implementation

	sealed internal class _DPIGroupEvents_EventProvider : _DPIGroupEvents_Event, IDisposable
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
			Guid COMGUID = new Guid(new Byte[]{38, 252, 189, 229, 100, 244, 210, 17, 189, 114, 0, 192, 79, 119, 158, 178});
			// Looks up the connection point by the GUID above. Each run also replaces the helper
			// list with an empty one.
			m_ConnectionPointContainer.FindConnectionPoint(ref COMGUID, out tmp);
			m_ConnectionPoint = tmp;
			m_aEventSinkHelpers = new ArrayList();
		}
        #endregion

        #region _DPIGroupEvents_EventProvider Members

        public _DPIGroupEvents_EventProvider(Object pContainer)
		{
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) pContainer;
		}

		public void Dispose()
		{
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
