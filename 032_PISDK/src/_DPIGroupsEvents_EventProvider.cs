/*
 * Gives .NET code a way to reach the group-collection event interface of a COM object through its
 * connection points. The provider holds the container it was built with, the connection point that
 * Init looks up by interface ID, and a list for sink helpers. Each helper records only the cookie
 * of one subscription.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

// _DPIGroupsEvents_SinkHelper sink helper implementation
// _DPIGroupsEvents_EventProvider 

namespace PISDK
{
	/// <summary>
	/// ClassInterfaceType.None means COM gets no generated class interface, so the helper is
	/// reached only through the event interface it implements. FHidden keeps it out of type library
	/// browsers.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	sealed public class _DPIGroupsEvents_SinkHelper : _DPIGroupsEvents
	{
		/// <summary>
		/// Cookie from Advise that identifies this helper's subscription; it is zero until one is
		/// made.
		/// </summary>
		public int m_dwCookie;
		internal _DPIGroupsEvents_SinkHelper()
		{
			m_dwCookie = 0;
		}
	}

	// _DPIGroupsEvents Event Provider class implementation

	sealed internal class _DPIGroupsEvents_EventProvider : _DPIGroupsEvents_Event, IDisposable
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
			Guid COMGUID = new Guid(new Byte[]{118, 169, 7, 178, 160, 243, 210, 17, 189, 113, 0, 192, 79, 119, 158, 178});
			m_ConnectionPointContainer.FindConnectionPoint(ref COMGUID, out tmp);
			m_ConnectionPoint = tmp;
			m_aEventSinkHelpers = new ArrayList();
		}
        #endregion

        #region _DPIGroupsEvents_EventProvider Members

        public _DPIGroupsEvents_EventProvider(Object pContainer)
		{
			// The cast throws InvalidCastException when the object does not implement
			// IConnectionPointContainer, so a wrong object fails here.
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
